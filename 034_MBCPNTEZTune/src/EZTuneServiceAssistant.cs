/*
 * Queries one fixed Windows service by exact name through ServiceController. It reports whether
 * the service is installed, reads its status and can block until a wanted status is reached. Every
 * call enumerates all services afresh.
 */
using System.Linq;
using System.ServiceProcess;

namespace MB.CPNT.EZTune
{
    class EZTuneServiceAssistant
    {
        public const string STR_NAME_SERVICE = "VeldeNoEngineService";

        public static bool IsInstall()
        {
            bool result = false;
            string srvName = EZTuneServiceAssistant.STR_NAME_SERVICE;
            // The name match uses ordinary string equality, so it is case-sensitive.
            ServiceController target = ServiceController.GetServices().FirstOrDefault(s => s.ServiceName == srvName);

            if (target == null)
            {
                result = false;
            }
            else
            {
                result = true;
            }

            return result;
        }

        public static bool IsRunning()
        {
            bool result = false;
            ServiceControllerStatus currentStatus = ServiceControllerStatus.Stopped;

            currentStatus = EZTuneServiceAssistant.GetStatus();

            // A service that is still starting counts as running.
            if (currentStatus == ServiceControllerStatus.Running || currentStatus == ServiceControllerStatus.StartPending)
            {
                result = true;
            }

            return result;
        }

        public static ServiceControllerStatus GetStatus()
        {
            ServiceControllerStatus result = ServiceControllerStatus.Stopped;
            string srvName = EZTuneServiceAssistant.STR_NAME_SERVICE;
            ServiceController target = ServiceController.GetServices().FirstOrDefault(s => s.ServiceName == srvName);

            if (target == null)
            {
                // A service that is not installed is reported as Stopped, which looks the same
                // here as an installed service that is stopped.
                return result;
            }

            // Refresh makes Status reflect the current state rather than a cached value.
            target.Refresh();
            result = target.Status;

            return result;
        }

        public static void WaitForStatus(ServiceControllerStatus desiredStatus)
        {
            string srvName = EZTuneServiceAssistant.STR_NAME_SERVICE;
            ServiceController target = ServiceController.GetServices().FirstOrDefault(s => s.ServiceName == srvName);

            if (target == null)
            {
                return;
            }

            // Waits with no timeout, so the call blocks until the status is reached; it returns at
            // once only when the service is absent.
            target.WaitForStatus(desiredStatus);
        }

    }
}
