/*
 * Holds a fan's PWM percentage and RPM as an observable value that raises PropertyChanged only
 * when a property actually changes. Clone copies both values into a new instance. Ordering
 * compares RPM alone, while equality needs both values to match.
 */
using System;
using System.ComponentModel;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    public class FanSpeedData: INotifyPropertyChanged, IComparable<FanSpeedData>, IEquatable<FanSpeedData>
    {
        public FanSpeedData()
        {
            PwmPercetage = 0.0f;
            RPM = 0.0f;
        }

        private float m_pwmPercetage;
        public float PwmPercetage
        {
            get { return this.m_pwmPercetage; }
            set
            {
                // The float comparison is exact, so setting 50.0 when the field already holds 50.0
                // raises no notification.
                if (this.m_pwmPercetage != value)
                {
                    this.m_pwmPercetage = value;
                    this.onPropertyChanged(this, "PwmPercetage");
                }
            }
        }

        private float m_rpm;
        public float RPM
        {
            get { return this.m_rpm; }
            set
            {
                if (this.m_rpm != value)
                {
                    this.m_rpm = value;
                    this.onPropertyChanged(this, "RPM");
                }
            }
        }


        /// <summary>
        /// The copy is set through the setters, but the new instance has no subscribers yet, so no
        /// event is heard. It returns object, so callers must cast.
        /// </summary>
        public object Clone()
        {
            FanSpeedData ret = new FanSpeedData();
            ret.PwmPercetage = this.PwmPercetage;
            ret.RPM = this.RPM;

            return ret;
        }

        #region Interface <INotifyPropertyChanged>
        public event PropertyChangedEventHandler PropertyChanged;

        protected void onPropertyChanged(object sender, string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(sender, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Interface <IComparable>
        /// <summary>
        /// This is an explicit implementation, reached only through
        /// IComparable&lt;FanSpeedData&gt;, for example by List.Sort. PWM is ignored, so two
        /// readings at 1200 RPM with 40 and 60 percent PWM sort as equal while Equals returns
        /// false.
        /// </summary>
        int IComparable<FanSpeedData>.CompareTo(FanSpeedData other)
        {
            if (other.RPM > this.RPM)
                return -1;

            if (other.RPM == this.RPM)
                return 0;

            return 1;
        }
        #endregion

        #region Interface <IEquatable>
        public bool Equals(FanSpeedData other)
        {
            bool ret = false;

            if (this.PwmPercetage != other.PwmPercetage)
                return ret;

            if (this.RPM != other.RPM)
                return ret;

            ret = true;

            return ret;
        }
        #endregion
    }
}
