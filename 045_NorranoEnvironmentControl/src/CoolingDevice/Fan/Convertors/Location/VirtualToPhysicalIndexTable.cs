/*
 * Maps virtual indexes to physical ones using a list: a virtual index is a position in the list,
 * and the value stored at that position is the physical index. Add appends in call order and skips
 * values already present, so each physical index appears once and the reverse lookup has one
 * answer. Both lookups return -1 when there is no match.
 */
using System;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Convertors.Location
{
    internal class VirtualToPhysicalIndexTable
    {
        #region MEMBERs

        /// <summary>
        /// Position is the virtual index; for example, after Add(3), Add(5), Add(3) the list holds
        /// [3, 5].
        /// </summary>
        private List<int> m_virtual2physicalTable;

        #endregion

        #region CONSTRUCTORs
        public VirtualToPhysicalIndexTable()
        {
            this.m_virtual2physicalTable = new List<Int32>();
        }
        #endregion

        #region METHODs
        public int Count
        {
            get
            {
                return this.m_virtual2physicalTable.Count;
            }
        }

        public void Add(int physicalIndex)
        {
            if (this.m_virtual2physicalTable.Count > 0)
            {
                if (this.m_virtual2physicalTable.IndexOf(physicalIndex) != -1)
                {
                    return;
                }
            }

            this.m_virtual2physicalTable.Add(physicalIndex);
        }

        public void Clear()
        {
            if (this.m_virtual2physicalTable.Count > 0)
            {
                this.m_virtual2physicalTable.Clear();
            }
        }

        public int Virtual2PhysicalIndex(int virtualIndex)
        {
            int physicalIndex = -1;

            // A negative index or one at or past Count gives -1; with [3, 5], index 1 gives 5 and
            // index 2 gives -1.
            if (virtualIndex < 0 || virtualIndex >= this.m_virtual2physicalTable.Count)
            {
                return physicalIndex;
            }

            physicalIndex = this.m_virtual2physicalTable[virtualIndex];

            return physicalIndex;
        }

        public int Physical2VirtualIndex(int physicalIndex)
        {
            int virtualIndex = 0;
            int findResult = -1;

            // Because Add refuses duplicates, IndexOf finds the only match; with [3, 5], 5 gives 1
            // and 7 gives -1.
            virtualIndex = this.m_virtual2physicalTable.IndexOf(physicalIndex);

            if (virtualIndex == -1)
            {
                return findResult;
            }

            findResult = virtualIndex;

            return findResult;
        }
        #endregion
    }
}
