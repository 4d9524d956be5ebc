/*
 * Holds a PwmPercetage value and an RPM value, and raises PropertyChanged with the property's name
 * only when an assignment actually changes the stored value.
 */
using System.ComponentModel;

namespace Norrano.VeldeNo.Fan
{
    public class FanSpeedData : INotifyPropertyChanged
    {
        float m_pwmPercetage = 0.0f;
        float m_rpm = 0.0f;

        public event PropertyChangedEventHandler PropertyChanged;

        public FanSpeedData()
        {
            // Both fields already start at 0, so these assignments raise no event.
            PwmPercetage = 0.0f;
            RPM = 0.0f;
        }

        public float PwmPercetage
        {
            get { return m_pwmPercetage; }
            set
            {
                if (m_pwmPercetage != value)
                {
                    m_pwmPercetage = value;
                    // The name passed must match the property name exactly, or listeners keyed on
                    // it will not see the change.
                    onPropertyChanged(this, "PwmPercetage");
                }
            }
        }

        public float RPM
        {
            get { return m_rpm; }
            set
            {
                if (m_rpm != value)
                {
                    m_rpm = value;
                    onPropertyChanged(this, "RPM");
                }
            }
        }

        private void onPropertyChanged(object sender, string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(sender, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
