/*
 * Maps an external sensor, given by a SensorExternalTypes value and an index, to an offset. The
 * only type handled is GPU, which reads a table of temperature offsets. The table is created in
 * the constructor and kept. The Temperature setter copies values into it and Clear empties it, so
 * the list returned by the getter tracks later changes.
 */
using System;
using System.Collections.Generic;

using Norrano.EnvironmentControl.Common.HardwareMonitor;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.Data
{
    /// <summary>
    /// 
    /// </summary>
    public class ITESensorExternalSpaceOffset
    {
        /// <summary>
        /// GPU temperature offsets, with list position as the GPU sensor index.
        /// </summary>
        private List<Int32> m_gpuTemperatureInSpaceOffsets;

        /// <summary>
        /// 
        /// </summary>
        public ITESensorExternalSpaceOffset()
        {
            // Created here without a guard, so the list always exists before any setter or To
            // call.
            m_gpuTemperatureInSpaceOffsets = new List<Int32>();
        }

        /// <summary>
        /// 
        /// </summary>
        public List<Int32> Temperature
        {
            get
            {
                if (m_gpuTemperatureInSpaceOffsets == null)
                {
                    return null;
                }
                else
                {
                    return m_gpuTemperatureInSpaceOffsets;
                }
            }
            set
            {
                // Replaces the GPU offsets by copying. Assigning the getter's own list back has no
                // effect.
                ITEDataConverter.CopyValue(value, ref m_gpuTemperatureInSpaceOffsets);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sensorExternalType"></param>
        /// <param name="targetSensorIndex"></param>
        /// <returns></returns>
        public int To(SensorExternalTypes sensorExternalType, int targetSensorIndex)
        {
            // The result stays -1 unless the GPU table has an entry at the given index.
            int targetRAMOffset = -1;
            int numOfConfigurations = 0;

            switch (sensorExternalType)
            {
                case SensorExternalTypes.GPU:
                    {
                        numOfConfigurations = m_gpuTemperatureInSpaceOffsets.Count;

                        // With offsets {0x50, 0x51}, To(GPU, 0) gives 0x50. To(GPU, 2), or any
                        // call on an empty table, gives -1.
                        if (numOfConfigurations > 0 &&
                            targetSensorIndex < numOfConfigurations)
                        {
                            targetRAMOffset = m_gpuTemperatureInSpaceOffsets[targetSensorIndex];
                        }
                    }
                    break;

                // Every other external sensor type gives -1.
                default:
                    {

                    }
                    break;
            }

            return targetRAMOffset;
        }

        /// <summary>
        /// 
        /// </summary>
        public void Clear()
        {
            // Empties the table but keeps the same list object.
            if (m_gpuTemperatureInSpaceOffsets.Count > 0)
            {
                m_gpuTemperatureInSpaceOffsets.Clear();
            }
        }
    }
}
