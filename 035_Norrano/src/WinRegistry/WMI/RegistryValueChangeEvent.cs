using System.Management;

namespace Norrano.WinRegistry.WMI
{
    /// <summary>
    /// The data of a WMI RegistryValueChangeEvent: the hive, the key and the value that changed.
    /// </summary>
    public class RegistryValueChangeEvent
    {
        public string Hive { get; private set; }

        public string KeyPath { get; private set; }

        public string ValueName { get; private set; }

        public RegistryValueChangeEvent(ManagementBaseObject eventObject)
        {
            Hive = eventObject["Hive"] as string;
            KeyPath = eventObject["KeyPath"] as string;
            ValueName = eventObject["ValueName"] as string;
        }
    }
}
