/*
 * Holds two offset tables, one for temperature entries and one for fan PWM duty entries. To turns
 * a sensor type and an index into the offset from the matching table. Each table is created empty
 * in the constructor and kept for the life of the object. The setters copy values into it through
 * ITEDataConverter, and Clear empties it in place, so lists returned by the getters stay in step.
 * To returns -1 for a type with no table here or for an index past the end of its table.
 */
using System;
using System.Collections.Generic;

using Norrano.EnvironmentControl.Common.HardwareMonitor;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.Data
{
    /// <summary>
    /// 
    /// </summary>
    public class ITEEmulationSpaceOffset
    {
        /// <summary>
        /// Position is the temperature sensor index and each value is that sensor's offset.
        /// </summary>
        private List<Int32> m_temperatureSpaceOffsets;
        /// <summary>
        /// Position is the fan index used with SensorTypes.Control, and each value is the PWM duty
        /// offset for that fan.
        /// </summary>
        private List<Int32> m_fanPwmDutySpaceOffsets;

        /// <summary>
        /// 
        /// </summary>
        public ITEEmulationSpaceOffset()
        {
            // Neither field has an initializer, so both checks always pass and both lists are
            // always created.
            if (m_temperatureSpaceOffsets == null)
            {
                m_temperatureSpaceOffsets = new List<Int32>();
            }

            if (m_fanPwmDutySpaceOffsets == null)
            {
                m_fanPwmDutySpaceOffsets = new List<Int32>();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public List<Int32> Temperature
        {
            get
            {
                // This returns the live backing list. Adding to it or removing from it through
                // this reference changes the table that To reads.
                if (m_temperatureSpaceOffsets == null)
                {
                    return null;
                }
                else
                {
                    return m_temperatureSpaceOffsets;
                }
            }
            set
            {
                // Replaces the contents, not the list. Assigning the getter's own list back has no
                // effect.
                ITEDataConverter.CopyValue(value, ref m_temperatureSpaceOffsets);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public List<Int32> FanPwm
        {
            get
            {
                if (m_fanPwmDutySpaceOffsets == null)
                {
                    return null;
                }
                else
                {
                    return m_fanPwmDutySpaceOffsets;
                }
            }
            set
            {
                ITEDataConverter.CopyValue(value, ref m_fanPwmDutySpaceOffsets);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="targetSensorType"></param>
        /// <param name="targetSensorIndex"></param>
        /// <returns></returns>
        public int To(SensorTypes targetSensorType, int targetSensorIndex)
        {
            // The result stays -1 unless a table entry is found, so callers can tell a missing
            // entry apart from offset 0.
            int targetRAMOffset = -1;
            int numOfConfigurations = 0;

            switch (targetSensorType)
            {
                case SensorTypes.Temperature:
                    {
                        // With temperature offsets {0x30, 0x31}, To(Temperature, 1) gives 0x31.
                        // Index 2, or any index on an empty table, gives -1.
                        numOfConfigurations = m_temperatureSpaceOffsets.Count;

                        if (numOfConfigurations > 0 &&
                            targetSensorIndex < numOfConfigurations)
                        {
                            targetRAMOffset = m_temperatureSpaceOffsets[targetSensorIndex];
                        }
                    }
                    break;

                // Control reads the PWM duty table. With {0x40, 0x41}, To(Control, 0) gives 0x40.
                case SensorTypes.Control:
                    {
                        numOfConfigurations = m_fanPwmDutySpaceOffsets.Count;

                        if (numOfConfigurations > 0 &&
                            targetSensorIndex < numOfConfigurations)
                        {
                            targetRAMOffset = m_fanPwmDutySpaceOffsets[targetSensorIndex];
                        }
                    }
                    break;

                // Voltage, Fan and any other type have no table in this class, so the result stays
                // -1.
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
            // Empties both tables in place. References obtained earlier from the getters then see
            // empty lists.
            if (m_temperatureSpaceOffsets.Count > 0)
            {
                m_temperatureSpaceOffsets.Clear();
            }

            if (m_fanPwmDutySpaceOffsets.Count > 0)
            {
                m_fanPwmDutySpaceOffsets.Clear();
            }
        }
    }
}
