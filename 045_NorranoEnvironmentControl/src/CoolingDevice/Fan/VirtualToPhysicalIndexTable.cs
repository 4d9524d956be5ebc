/*
 * Maps dense virtual fan indices to physical chip fan indices with a single list. A fan's virtual
 * index is its list position, and the stored value is its physical index. Add keeps only the first
 * occurrence of a physical index, so virtual indices follow the order of first insertion. Both
 * lookups report -1 when nothing matches.
 */
namespace Norrano.EnvironmentControl.CoolingDevice.Fan
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal class VirtualToPhysicalIndexTable
    {
        private List<int> m_virtual2physicalTable = null;

        //
        //  Constructing the class with default empty virtual2physicalTable
        //
        public VirtualToPhysicalIndexTable()
        {
            this.m_virtual2physicalTable = new List<int>();
        }

        //
        //  Gets the count of all the configured chip fans.
        //
        public Int32 Count
        {
            get { return m_virtual2physicalTable.Count; }
        }

        //
        //  Inserts the fan index value to the table.
        //
        public void Add(int physicalIndex)
        {
            Int32 virtualIndex = 0;

            // For example Add(3), Add(1), Add(3) leaves [3, 1]: virtual 0 is physical 3 and
            // virtual 1 is physical 1, and the second Add(3) returns at the IndexOf check.
            if (m_virtual2physicalTable.Count > 0)
            {
                virtualIndex = m_virtual2physicalTable.IndexOf(physicalIndex);

                if (virtualIndex != -1)
                {
                    return;
                }
            }

            m_virtual2physicalTable.Add(physicalIndex);
        }

        //
        //  Clears the virtual2physicalTable object.
        //
        public void Clear()
        {
            if (m_virtual2physicalTable.Count > 0)
            {
                m_virtual2physicalTable.Clear();
            }
        }

        //
        //  The get virtual 2 physical index mapping.
        //
        public int Virtual2PhysicalIndex(int virtualIndex)
        {
            int physicalIndex = -1;

            // Only indices at or past Count are answered with -1. Callers must pass a non-negative
            // index, since the list indexer throws for negatives.
            if (virtualIndex >= m_virtual2physicalTable.Count)
            {
                return physicalIndex;
            }

            physicalIndex = m_virtual2physicalTable[virtualIndex];

            return physicalIndex;
        }

        //
        //  The get Physical 2 Virtual index mapping.
        //
        public int Physical2VirtualIndex(int physicalIndex)
        {
            int virtualIndex = 0;
            int physical2VirtualIndex = -1;

            virtualIndex = m_virtual2physicalTable.IndexOf(physicalIndex);
            if (virtualIndex == -1)
            {
                return physical2VirtualIndex;
            }

            physical2VirtualIndex = virtualIndex;

            return physical2VirtualIndex;
        }
    }
}
