/*
 * Holds the Windows WM_POWERBROADCAST message number and the suspend, resume and power-status
 * event codes it carries.
 */
using System.ServiceProcess;

namespace MB.CPNT.EZTune
{
	class CommonPowerManagement
    {
        public const int WM_POWERBROADCAST = 536;
        public const int PBT_APMPOWERSTATUSCHANGE = 10;
        public const int PBT_APMRESUMESUSPEND = 7;
        public const int PBT_APMSUSPEND = 4;
    }
}
