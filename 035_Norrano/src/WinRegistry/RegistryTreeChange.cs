using Microsoft.Win32;
using System;
using System.Management;

namespace Norrano.WinRegistry
{
    /// <summary>
    /// Raised by RegistryTreeChange when a key below the watched root changes.
    /// </summary>
    public class RegistryTreeChangedEventArgs : EventArgs
    {
        public RegistryTreeChangedEventArgs(ManagementBaseObject data)
        {
            this.RegistryTreeChangeData = data;
        }

        public ManagementBaseObject RegistryTreeChangeData { get; private set; }
    }

    /// <summary>
    /// Watches a registry tree through WMI's RegistryTreeChangeEvent, as RegistryKeyChange and
    /// RegistryValueChange watch a key and a value. Used by GvVGAConfigSync (021).
    /// </summary>
    public class RegistryTreeChange : IDisposable
    {
        private readonly ManagementEventWatcher m_watcher;

        public event EventHandler<RegistryTreeChangedEventArgs> RegistryTreeChanged;

        public RegistryTreeChange(RegistryKey hive, string rootPath)
        {
            WqlEventQuery query = new WqlEventQuery(string.Format(
                "SELECT * FROM RegistryTreeChangeEvent WHERE Hive='{0}' AND RootPath='{1}'", hive.Name, rootPath));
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
            RegistryTreeChanged?.Invoke(this, new RegistryTreeChangedEventArgs(e.NewEvent));
        }
    }
}
