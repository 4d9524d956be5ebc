/*
 * Keeps an ordered list of distinct physical indexes, so that a position in the list serves as the
 * virtual index. Add appends only values not already present. Each physical index therefore maps
 * to exactly one virtual index, and the two lookups undo each other. Either lookup returns -1 when
 * no mapping exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Norrano.VeldeNo.Fan
{
    internal class VirtualToPhysicalIndexTable
    {
        private List<Int32> m_virtual2physicalTable = null;

        public VirtualToPhysicalIndexTable() // ctor
        {
            if (m_virtual2physicalTable == null)
            {
                m_virtual2physicalTable = new List<Int32>();
            }
        }

        public Int32 Count
        {
            get { return m_virtual2physicalTable.Count; }
        }

        /// <summary>
        /// Example: Add(2), Add(5), Add(2) leaves [2, 5], so virtual 1 maps to physical 5 and the
        /// repeated 2 is ignored.
        /// </summary>
        public void Add(Int32 physicalIndex)
        {
            Int32 foundIndex = 0;

            if (m_virtual2physicalTable.Count > 0)
            {
                foundIndex = m_virtual2physicalTable.IndexOf(physicalIndex);
                // available element is found
                if (foundIndex != -1)
                {
                    return;
                }
            }

            m_virtual2physicalTable.Add(physicalIndex);
        }

        // clear the contents of InnerTable
        public void Clear()
        {
            if (m_virtual2physicalTable.Count > 0)
            {
                m_virtual2physicalTable.Clear();
            }
        }


        /// <summary>
        /// Transform Virtual Index to Physical Index
        /// </summary>
        /// <param name="virtualIndex"></param>
        /// <returns></returns>
        public Int32 Virtual2PhysicalIndex(Int32 virtualIndex)
        {
            Int32 retPhysicalIndex = -1; // defualt value

            // An index at or past Count returns -1. A negative index passes this check, and the
            // list indexer throws ArgumentOutOfRangeException.
            if (virtualIndex >= m_virtual2physicalTable.Count)
            {
                return retPhysicalIndex;
            }

            retPhysicalIndex = m_virtual2physicalTable[virtualIndex];

            return retPhysicalIndex;
        }

        /// <summary>
        /// Transform Physical Index to Virtual Index
        /// </summary>
        /// <param name="physicalIndex"></param>
        /// <returns></returns>
        public Int32 Physical2VirtualIndex(Int32 physicalIndex)
        {
            Int32 foundIndex = 0;
            Int32 retVirtualIndex = -1; // default value

            // With [2, 5], physical 5 gives virtual 1 and physical 7 gives -1.
            foundIndex = m_virtual2physicalTable.IndexOf(physicalIndex);
            if (foundIndex == -1)
            {
                return retVirtualIndex;
            }

            retVirtualIndex = foundIndex;

            return retVirtualIndex;
        }
    }
}
