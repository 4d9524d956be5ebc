/*
 * Holds one fan reading as a PWM percentage and an RPM, notifies listeners when either changes,
 * and orders readings by RPM alone.
 */
using System;
using System.ComponentModel;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan
{
    public class FanSpeedData : INotifyPropertyChanged, IComparable<FanSpeedData>
    {
        private float m_pwmPercetage;
        private float m_rpm;

        /// <summary>
        /// The fields already start at 0, so these assignments see no change and raise no
        /// notification.
        /// </summary>
        public FanSpeedData()
        {
            this.PwmPercetage = 0;
            this.RPM = 0;
        }

        public float PwmPercetage
        {
            get
            {
                return m_pwmPercetage;
            }
            set
            {
                // Exact float comparison, so reassigning the same value raises nothing.
                if (m_pwmPercetage != value)
                {
                    m_pwmPercetage = value;
                    this.onPropertyChanged(this, "PwmPercetage");
                }
            }
        }

        public float RPM
        {
            get
            {
                return m_rpm;
            }
            set
            {
                if (m_rpm != value)
                {
                    m_rpm = value;
                    this.onPropertyChanged(this, "RPM");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The name string must match the property's name for listeners to react.
        /// </summary>
        private void onPropertyChanged(object sender, String propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(sender, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Explicit implementation, reached only through IComparable&lt;FanSpeedData&gt; such as a
        /// default sort; PWM is ignored, so readings at 1200 and 900 RPM sort 900 first.
        /// </summary>
        int IComparable<FanSpeedData>.CompareTo(FanSpeedData other)
        {
            if (other.RPM > this.RPM)
                return -1;
            else if (other.RPM == this.RPM)
                return 0;
            else
                return 1;
        }
    }
}
