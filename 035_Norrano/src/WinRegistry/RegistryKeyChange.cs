using Microsoft.Win32;
using Norrano.WinRegistry.WMI;
using System;
using System.Management;

namespace Norrano.WinRegistry
{
    /// <summary>
    /// Watches one registry key through WMI (RegistryKeyChangeEvent in root\default).
    /// The key path is taken as the WQL filter wants it, backslashes doubled.
    /// </summary>
    public class RegistryKeyChange : IDisposable
    {
        private readonly ManagementEventWatcher m_watcher;

        public event EventHandler<RegistryKeyChangedEventArgs> RegistryKeyChanged;

        public RegistryKeyChange(RegistryKey hive, string keyPath)
        {
            WqlEventQuery query = new WqlEventQuery(string.Format(
                "SELECT * FROM RegistryKeyChangeEvent WHERE Hive='{0}' AND KeyPath='{1}'", hive.Name, keyPath));
            m_watcher = new ManagementEventWatcher(new ManagementScope(@"root\default"), query);
            m_watcher.EventArrived += Watcher_EventArrived;
        }

        public void Start()
        {
            m_watcher.Start();
        }

        public void Stop()
        {
            m_watcher.Stop();
        }

        public void Dispose()
        {
            m_watcher.EventArrived -= Watcher_EventArrived;
            m_watcher.Dispose();
        }

        private void Watcher_EventArrived(object sender, EventArrivedEventArgs e)
        {
            RegistryKeyChanged?.Invoke(this, new RegistryKeyChangedEventArgs(new RegistryKeyChangeEvent(e.NewEvent)));
        }
    }
}
