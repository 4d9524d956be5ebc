using System;

namespace InstUpd
{
    /// <summary>
    /// The product an installer run is about: its program GUID (the key of its uninstall record)
    /// and the InstallShield response file used for a silent run.
    /// </summary>
    public class AppInfo : ICloneable
    {
        public AppInfo()
        {
            ProgramGuid = string.Empty;
            UpgradeIss = string.Empty;
        }

        public string ProgramGuid { get; set; }
        public string UpgradeIss { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
