/*
 * Maps virtual fan indices to physical control and tachometer indices using two independent
 * tables. Control entries live in a dictionary keyed by physical control index, with the fan's
 * speed control mode as the value, and a control entry's virtual index is its key's position in
 * the dictionary's enumeration. Tachometer indices live in a list whose positions are their
 * virtual indices. Adding a control entry also adds its tachometer, but each table skips its own
 * duplicates, so the two numberings can diverge. Out-of-range or unknown indices give -1 or
 * Unkwon.
 */
namespace Norrano.EnvironmentControl.CoolingDevice.Fan
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

    internal class VirtualToPhysicalIndexTableEx
    {
        private Dictionary<int, FanSpeedControlModes> m_virtual2physicalTable = null; // Control Index
        private List<int> m_virtual2PhysicalFanTachometerTable = null;

        //
        //  Constructing the class with default empty virtual2physicalTable
        //
        public VirtualToPhysicalIndexTableEx()
        {
            this.m_virtual2physicalTable = new Dictionary<int, FanSpeedControlModes>();
            this.m_virtual2PhysicalFanTachometerTable = new List<int>();
        }

        //
        //  Gets the count of all the configured chip fans.
        // 
        public Int32 Count
        {
            get
            {
                if (m_virtual2physicalTable == null)
                {
                    return 0;
                }

                return m_virtual2physicalTable.Count;
            }
        }

        public Int32 FanTachometerCount
        {
            get
            {
                if (m_virtual2PhysicalFanTachometerTable == null)
                {
                    return 0;
                }

                return m_virtual2PhysicalFanTachometerTable.Count;
            }
        }

        /// <summary>
        /// Uses the control index as the tachometer index too and leaves the mode Unkwon.
        /// </summary>
        public void Add(int physicalControlIndex)
        {
            this.Add(physicalControlIndex, physicalControlIndex, FanSpeedControlModes.Unkwon);
        }

        public void Add(int physicalControlIndex, FanSpeedControlModes mode)
        {
            this.Add(physicalControlIndex, physicalControlIndex, mode);
        }

        public void Add(int physicalControlIndex, int physicalTachometerIndex, FanSpeedControlModes mode)
        {
            // A control index that is already present aborts the whole call, so its tachometer is
            // not added either. Add(2, 5, m) then Add(4, 5, m) gives control keys 2 and 4 but the
            // single tachometer 5, so virtual tachometer 1 maps to -1.
            if (m_virtual2physicalTable.ContainsKey(physicalControlIndex))
            {
                return;
            }

            m_virtual2physicalTable.Add(physicalControlIndex, mode);
            this.AddFanTachometer(physicalTachometerIndex);
        }

        public void AddFanTachometer(int physicalTachometerIndex)
        {
            if (m_virtual2PhysicalFanTachometerTable.IndexOf(physicalTachometerIndex) != -1)
            {
                return;
            }

            m_virtual2PhysicalFanTachometerTable.Add(physicalTachometerIndex);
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

            if (m_virtual2PhysicalFanTachometerTable.Count > 0)
            {
                m_virtual2PhysicalFanTachometerTable.Clear();
            }
        }

        //
        //  The get virtual 2 physical index mapping.
        //
        public int Virtual2PhysicalIndex(int virtualControlIndex)
        {
            int physicalIndex = -1;

            // Positions past the end give -1, and the index must not be negative. The key list is
            // rebuilt on each call, and position N in it is virtual index N.
            if (virtualControlIndex >= m_virtual2physicalTable.Count)
            {
                return physicalIndex;
            }

            List<int> keys = m_virtual2physicalTable.Keys.ToList();

            physicalIndex = keys[virtualControlIndex];

            return physicalIndex;
        }

        //
        //  The get Physical 2 Virtual index mapping.
        //
        public int Physical2VirtualIndex(int physicalControlIndex)
        {
            int virtualIndex = 0;
            int physical2VirtualIndex = -1;

            // Absent keys return -1 early. For a present key, its position in a fresh key list is
            // the virtual index, so for keys 2, 4, 6 the key 6 maps to virtual 2.
            if (m_virtual2physicalTable.ContainsKey(physicalControlIndex) == false)
            {
                return physical2VirtualIndex;
            }

            List<int> keys = m_virtual2physicalTable.Keys.ToList();

            virtualIndex = keys.IndexOf(physicalControlIndex);
            if (virtualIndex == -1)
            {
                return physical2VirtualIndex;
            }

            physical2VirtualIndex = virtualIndex;

            return physical2VirtualIndex;
        }

        public int Virtual2PhysicalTachometerIndex(int virtualFanTachometerIndex)
        {
            int physicalIndex = -1;

            if (virtualFanTachometerIndex >= m_virtual2PhysicalFanTachometerTable.Count)
            {
                return physicalIndex;
            }

            physicalIndex = m_virtual2PhysicalFanTachometerTable[virtualFanTachometerIndex];

            return physicalIndex;
        }

        public int Physical2VirtualTachometerIndex(int physicalFanTachometerIndex)
        {
            int virtualIndex = 0;
            int physical2VirtualIndex = -1;

            virtualIndex = m_virtual2PhysicalFanTachometerTable.IndexOf(physicalFanTachometerIndex);
            if (virtualIndex == -1)
            {
                return physical2VirtualIndex;
            }

            physical2VirtualIndex = virtualIndex;

            return physical2VirtualIndex;
        }

        public void GetFanSpeedControlMode(int virtualControlIndex, out FanSpeedControlModes pMode)
        {
            // Initializes
            pMode = FanSpeedControlModes.Unkwon;

            if (virtualControlIndex >= m_virtual2physicalTable.Count)
            {
                return;
            }

            // Dictionary values enumerate in the same order as their keys, so the value at this
            // position is the mode of the fan whose key Virtual2PhysicalIndex returns for the same
            // index.
            List<FanSpeedControlModes> values = m_virtual2physicalTable.Values.ToList();

            pMode = values[virtualControlIndex];
        }

        public void ChangeFanControlIndex(
            int virtualControlIndex,
            int physicalControlIndex,
            int physicalTachometerIndex,
            FanSpeedControlModes newMode)
        {
            int x = 0;

            // A position past the end returns silently. A negative position skips the duplicate
            // test below and matches no slot in the rebuild loop, so the table comes back
            // unchanged.
            if (virtualControlIndex >= m_virtual2physicalTable.Count)
            {
                return;
            }


            // Reusing the key already at this position is allowed and only changes its mode. For
            // keys 2, 4, 6, moving position 1 to key 6 throws because 6 sits at position 2, while
            // moving it to key 8 gives 2, 8, 6.
            if (virtualControlIndex >= 0 &&
                m_virtual2physicalTable.ContainsKey(physicalControlIndex) &&
                this.Physical2VirtualIndex(physicalControlIndex) != virtualControlIndex)
            {
                throw new ArgumentException("The physical control index is already used by another fan.", "physicalControlIndex");
            }

            // The entries are copied because the live dictionary is cleared and then refilled from
            // the copy in its enumeration order, with x counting positions so that the replacement
            // lands at virtualControlIndex.
            Dictionary<int, FanSpeedControlModes> newTable = new Dictionary<int, FanSpeedControlModes>();

            foreach (KeyValuePair<int, FanSpeedControlModes> item in this.m_virtual2physicalTable)
            {
                newTable.Add(item.Key, item.Value);
            }

            m_virtual2physicalTable.Clear();

            foreach (KeyValuePair<int, FanSpeedControlModes> item in newTable)
            {
                if (x == virtualControlIndex)
                {
                    // A physicalControlIndex used under another position was rejected before the
                    // table was cleared.
                    m_virtual2physicalTable.Add(physicalControlIndex, newMode);
                }
                else
                {
                    m_virtual2physicalTable.Add(item.Key, item.Value);
                }

                x++;
            }
        }
    }
}
