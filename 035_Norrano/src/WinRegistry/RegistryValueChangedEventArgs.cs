using Norrano.WinRegistry.WMI;
using System;

namespace Norrano.WinRegistry
{
    public class RegistryValueChangedEventArgs : EventArgs
    {
        public RegistryValueChangeEvent RegistryValueChangeData { get; private set; }

        public RegistryValueChangedEventArgs(RegistryValueChangeEvent data)
        {
            RegistryValueChangeData = data;
        }
    }
}
