/*
 * Holds the latest monitor readings in four lists: voltages and temperatures as Single values, and
 * fan speeds and fan PWM duty as Int32 values. Each list is created once in the constructor and
 * never replaced. Setters copy the incoming values into it through ITEDataConverter, and Clear
 * empties all four in place. A list returned by a getter therefore keeps reflecting later
 * assignments and clears.
 */
using System;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.Data
{
    public class ITEHardwareMonitorContainer
    {
        /// <summary>
        /// These are the backing lists. Only CopyValue and Clear change them, and neither replaces
        /// them.
        /// </summary>
        private List<Single> m_voltageValues;
        private List<Single> m_temperatureValues;
        private List<Int32> m_fanSpeedValues;
        private List<Int32> m_fanPwmDutyValues;

        /// <summary>
        /// The fields have no initializer, so all four checks pass and all four lists are always
        /// created.
        /// </summary>
        public ITEHardwareMonitorContainer()
        {
            if (m_voltageValues == null)
            {
                m_voltageValues = new List<Single>();
            }

            if (m_temperatureValues == null)
            {
                m_temperatureValues = new List<Single>();
            }

            if (m_fanSpeedValues == null)
            {
                m_fanSpeedValues = new List<Int32>();
            }

            if (m_fanPwmDutyValues == null)
            {
                m_fanPwmDutyValues = new List<Int32>();
            }
        }

        public List<Single> Voltage
        {
            get
            {
                // The getter returns the live list, not a copy. Adding to it changes the
                // container's voltage readings.
                if (m_voltageValues == null)
                {
                    return null;
                }
                else
                {
                    return m_voltageValues;
                }
            }
            set
            {
                // Replaces the stored voltages with the given ones in order. The old values are
                // dropped even when the new list is empty.
                ITEDataConverter.CopyValue(value, ref m_voltageValues);
            }
        }

        public List<Single> Temperature
        {
            get
            {
                if (m_temperatureValues == null)
                {
                    return null;
                }
                else
                {
                    return m_temperatureValues;
                }
            }
            set
            {
                // Replaces the temperatures by copying. Assigning the container's own list back
                // has no effect.
                ITEDataConverter.CopyValue(value, ref m_temperatureValues);
            }
        }

        public List<Int32> Fan
        {
            get
            {
                if (m_fanSpeedValues == null)
                {
                    return null;
                }
                else
                {
                    return m_fanSpeedValues;
                }
            }
            set
            {
                // Fan speeds are stored as whole numbers, unlike voltages and temperatures.
                ITEDataConverter.CopyValue(value, ref m_fanSpeedValues);
            }
        }

        public List<Int32> FanPwm
        {
            get
            {
                if (m_fanPwmDutyValues == null)
                {
                    return null;
                }
                else
                {
                    return m_fanPwmDutyValues;
                }
            }
            set
            {
                // PWM duty values are copied in the same way as the other three lists.
                ITEDataConverter.CopyValue(value, ref m_fanPwmDutyValues);
            }
        }

        /// <summary>
        /// Empties all four lists while keeping the same list objects. The Count checks only skip
        /// Clear on lists that are already empty.
        /// </summary>
        public void Clear()
        {
            if (m_voltageValues.Count > 0)
            {
                m_voltageValues.Clear();
            }

            if (m_temperatureValues.Count > 0)
            {
                m_temperatureValues.Clear();
            }

            if (m_fanSpeedValues.Count > 0)
            {
                m_fanSpeedValues.Clear();
            }

            if (m_fanPwmDutyValues.Count > 0)
            {
                m_fanPwmDutyValues.Clear();
            }
        }
    }
}
