using System.ComponentModel;

namespace Norrano.AutoGreen
{
    /// <summary>
    /// One Bluetooth device of the list: its name and address ("XX:XX:XX:XX:XX:XX"), whether
    /// Windows has it paired (Authenticated), and whether it is the user's chosen device
    /// (IsSelected) and watched (IsActive). Raises PropertyChanged for the list's bindings.
    /// </summary>
    public class BluetoothDeviceInfo : INotifyPropertyChanged
    {
        private bool m_isSelected;
        private bool m_isActive;
        private bool m_authenticated;

        public BluetoothDeviceInfo(string name, string address, bool authenticated)
        {
            Name = name;
            Address = address;
            m_authenticated = authenticated;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name { get; private set; }

        public string Address { get; private set; }

        public bool IsSelected
        {
            get { return m_isSelected; }
            set { SetField(ref m_isSelected, value, "IsSelected"); }
        }

        public bool IsActive
        {
            get { return m_isActive; }
            set { SetField(ref m_isActive, value, "IsActive"); }
        }

        public bool Authenticated
        {
            get { return m_authenticated; }
            set { SetField(ref m_authenticated, value, "Authenticated"); }
        }

        private void SetField(ref bool field, bool value, string propertyName)
        {
            if (field == value)
            {
                return;
            }

            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
