using System.Management;

namespace Norrano.WinRegistry.WMI
{
    /// <summary>
    /// The data of a WMI RegistryKeyChangeEvent: the hive and the key that changed.
    /// </summary>
    public class RegistryKeyChangeEvent
    {
        public string Hive { get; private set; }

        public string KeyPath { get; private set; }

        public RegistryKeyChangeEvent(ManagementBaseObject eventObject)
        {
            Hive = eventObject["Hive"] as string;
            KeyPath = eventObject["KeyPath"] as string;
        }
    }
}
