/*
 * Holds one alert profile notification: the file system change kind, the profile save type, the
 * path and the name.
 */
using System;
using System.IO;

namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert
{
    [Serializable]
    public class SystemAlertEventArgs : EventArgs
    {
        public WatcherChangeTypes ChangeType { set; get; }
        
        public ProfileSaveTypes SaveType { set; get; }
        
        public string Path { set; get; }

        public string Name { set; get; }
    }
}
