/*
 * Maps each monitored sensor, given by its type and index, to an offset from one of four tables:
 * voltage, temperature, fan speed and fan PWM duty. A caller fills the tables through the
 * properties, then calls To with a SensorTypes value and an index. To returns the offset, or -1
 * when the type has no table here or the index is past the end of its table. The four lists are
 * created in the constructor and never replaced. Setters copy values into them through
 * ITEDataConverter, and Clear empties them in place, so lists returned by the getters stay in step
 * with the object.
 */
using System;
using System.Collections.Generic;

using Norrano.EnvironmentControl.Common.HardwareMonitor;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.Data
{
    /// <summary>
    /// 
    /// </summary>
    public class ITEHardwareMonitorSpaceOffset
    {
        /// <summary>
        /// Voltage offsets, with list position as the voltage sensor index.
        /// </summary>
        private List<Int32> m_voltageSpaceOffsets;
        /// <summary>
        /// Temperature offsets, with list position as the temperature sensor index.
        /// </summary>
        private List<Int32> m_temperatureSpaceOffsets;
        /// <summary>
        /// Fan speed offsets, read when To is called with SensorTypes.Fan.
        /// </summary>
        private List<Int32> m_fanSpeedSpaceOffsets;
        /// <summary>
        /// Fan PWM duty offsets, read when To is called with SensorTypes.Control.
        /// </summary>
        private List<Int32> m_fanPwmDutySpaceOffsets;

        /// <summary>
        /// 
        /// </summary>
        public ITEHardwareMonitorSpaceOffset()
        {
            // None of the fields has an initializer, so each check passes and all four lists are
            // always created here.
            if (m_voltageSpaceOffsets == null)
            {
                m_voltageSpaceOffsets = new List<Int32>();
            }

            if (m_temperatureSpaceOffsets == null)
            {
                m_temperatureSpaceOffsets = new List<Int32>();
            }

            if (m_fanSpeedSpaceOffsets == null)
            {
                m_fanSpeedSpaceOffsets = new List<Int32>();
            }

            if (m_fanPwmDutySpaceOffsets == null)
            {
                m_fanPwmDutySpaceOffsets = new List<Int32>();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public List<Int32> Voltage
        {
            get
            {
                // The backing list is never null after construction, so this always returns the
                // live list.
                if (m_voltageSpaceOffsets == null)
                {
                    return null;
                }
                else
                {
                    return m_voltageSpaceOffsets;
                }
            }
            set
            {
                // Assigning {0x20, 0x21, 0x22} clears the old voltage offsets and copies these
                // three in order, so voltage sensor 2 then maps to 0x22.
                ITEDataConverter.CopyValue(value, ref m_voltageSpaceOffsets);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public List<Int32> Temperature
        {
            get
            {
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
                // Copies the given temperature offsets into the existing list, dropping the old
                // ones.
                ITEDataConverter.CopyValue(value, ref m_temperatureSpaceOffsets);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public List<Int32> Fan
        {
            get
            {
                if (m_fanSpeedSpaceOffsets == null)
                {
                    return null;
                }
                else
                {
                    return m_fanSpeedSpaceOffsets;
                }
            }
            set
            {
                // Copies fan speed offsets into the existing list; the PWM duty table is left
                // unchanged.
                ITEDataConverter.CopyValue(value, ref m_fanSpeedSpaceOffsets);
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
                // Copies PWM duty offsets into the existing list; the fan speed table is left
                // unchanged.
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
            // The result stays -1 unless a matching table entry is found.
            int targetRAMOffset = -1;
            int numOfConfigurations = 0;

            // Each case reads only its own table, so filling one table never changes lookups for
            // another type.
            switch (targetSensorType)
            {
                case SensorTypes.Voltage:
                    {
                        numOfConfigurations = m_voltageSpaceOffsets.Count;

                        // Together, the count test and the index test return -1 for an empty table
                        // or for an index at or past the end. With voltage offsets {0x20, 0x21},
                        // To(Voltage, 1) gives 0x21 and To(Voltage, 2) gives -1.
                        if (numOfConfigurations > 0 &&
                            targetSensorIndex < numOfConfigurations)
                        {
                            targetRAMOffset = m_voltageSpaceOffsets[targetSensorIndex];
                        }
                    }
                    break;

                case SensorTypes.Temperature:
                    {
                        numOfConfigurations = m_temperatureSpaceOffsets.Count;

                        if (numOfConfigurations > 0 &&
                            targetSensorIndex < numOfConfigurations)
                        {
                            targetRAMOffset = m_temperatureSpaceOffsets[targetSensorIndex];
                        }
                    }
                    break;

                // Fan and Control use separate tables, so the same index can give different
                // offsets for speed and for duty.
                case SensorTypes.Fan:
                    {
                        numOfConfigurations = m_fanSpeedSpaceOffsets.Count;

                        if (numOfConfigurations > 0 &&
                            targetSensorIndex < numOfConfigurations)
                        {
                            targetRAMOffset = m_fanSpeedSpaceOffsets[targetSensorIndex];
                        }
                    }
                    break;

                // Control reads the PWM duty table. With {0x60}, To(Control, 0) gives 0x60.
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

                // Any SensorTypes value without a case here leaves the result at -1.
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
            // Empties all four tables while keeping the same list objects.
            if (m_voltageSpaceOffsets.Count > 0)
            {
                m_voltageSpaceOffsets.Clear();
            }

            if (m_temperatureSpaceOffsets.Count > 0)
            {
                m_temperatureSpaceOffsets.Clear();
            }

            if (m_fanSpeedSpaceOffsets.Count > 0)
            {
                m_fanSpeedSpaceOffsets.Clear();
            }

            if (m_fanPwmDutySpaceOffsets.Count > 0)
            {
                m_fanPwmDutySpaceOffsets.Clear();
            }
        }
    }
}
