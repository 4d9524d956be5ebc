/*
 * Defines enumerations for install modes (Normal, Quiet) and application kinds (Service,
 * Application).
 */
using Microsoft.Win32;
using System.Management;
using System.ServiceProcess;

namespace InstUpd
{
    public enum AppInstallModes
    {
        Normal,
        Quiet
    }

    public enum AppType
    {
        Service,
        Application
    }
}
