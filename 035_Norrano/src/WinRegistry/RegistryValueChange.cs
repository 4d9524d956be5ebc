using Microsoft.Win32;
using Norrano.WinRegistry.WMI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;

namespace Norrano.WinRegistry
{
    /// <summary>
    /// Watches values of one registry key through WMI (RegistryValueChangeEvent in root\default).
    /// The key path is taken as the WQL filter wants it, backslashes doubled.
    /// </summary>
    public class RegistryValueChange : IDisposable
    {
        private readonly ManagementEventWatcher m_watcher;

        public event EventHandler<RegistryValueChangedEventArgs> RegistryValueChanged;

        public RegistryValueChange(RegistryKey parentKey, string subKey, string valueName)
            : this(parentKey, subKey, new List<string> { valueName })
        {
        }

        public RegistryValueChange(RegistryKey parentKey, string subKey, List<string> valueNames)
        {
            string values = string.Join(" OR ", valueNames.Select(name => string.Format("ValueName='{0}'", name)));
            WqlEventQuery query = new WqlEventQuery(string.Format(
                "SELECT * FROM RegistryValueChangeEvent WHERE Hive='{0}' AND KeyPath='{1}' AND ({2})", parentKey.Name, subKey, values));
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
            RegistryValueChanged?.Invoke(this, new RegistryValueChangedEventArgs(new RegistryValueChangeEvent(e.NewEvent)));
        }
    }
}
