/*
 * Wraps a single ServiceController for the fixed service name so the service can be started,
 * stopped, paused and continued, and its state read. The constructor creates the controller once
 * and every method shares it. Each method refreshes or polls the cached status before acting.
 * Start and Stop wait up to VAL_TIMEOUT_WAIT_FOR_STATUS seconds for the target state and swallow
 * every exception, so callers learn the outcome only by reading Status afterwards. Pause and
 * Continue instead poll once a second for the same limit and print the final status.
 */
using System;
using System.ServiceProcess;
using System.Threading;

namespace Norrano.Engine.EnvironmentControl.HardwareMonitor.Log
{
    public class HardwareMonitorRecordServiceControl
    {
        #region Constants
        /// <summary>
        /// Name handed to ServiceController; it must match the name under which the service is
        /// installed.
        /// </summary>
        const string STR_NAME_SERVICE = "HwmRecordService";
        /// <summary>
        /// Seconds: the WaitForStatus limit in Start and Stop, and the number of one-second polls
        /// in Pause and Continue, so each waits about 3 s at most.
        /// </summary>
        const int VAL_TIMEOUT_WAIT_FOR_STATUS = 3;
        #endregion

        #region Properties
        /// <summary>
        /// Gets the name of the service.
        /// </summary>
        /// <value>The name of the service.</value>
        public string ServiceName { get; protected set; }

        /// <summary>
        /// Gets the status.
        /// </summary>
        /// <value>The status.</value>
        public ServiceControllerStatus Status
        {
            get
            {
                // Without a controller the service is reported as Stopped instead of throwing.
                if (m_serviceMgr == null)
                {
                    return ServiceControllerStatus.Stopped;
                }
                // ServiceController caches Status, so Refresh is needed for each read to reflect
                // the service's current state.
                m_serviceMgr.Refresh();
                return m_serviceMgr.Status;
            }
        }
        #endregion
        #region Members
        ServiceController m_serviceMgr = null;
        #endregion

        #region Constructors and Destructor
        /// <summary>
        /// Initializes a new instance of the <see cref="HardwareMonitorRecordServiceControl"/> class.
        /// </summary>
        public HardwareMonitorRecordServiceControl()
        {
            ServiceName = STR_NAME_SERVICE;
            InitObjects(ServiceName);
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Starts this instance.
        /// </summary>
        public void Start()
        {
            if (m_serviceMgr == null)
            {
                return;
            }

            m_serviceMgr.Refresh();
            // Only a Stopped service is started; running, paused or pending states return without
            // any action.
            if (m_serviceMgr.Status != ServiceControllerStatus.Stopped)
            {
                return;
            }

            try
            {
                m_serviceMgr.Start();
                // If the service is not Running within 3 s, WaitForStatus throws; the empty catch
                // hides this and skips the console line.
                m_serviceMgr.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(VAL_TIMEOUT_WAIT_FOR_STATUS));
                Console.WriteLine("The {0} service status is now set to {1}.", ServiceName, m_serviceMgr.Status.ToString());
            }
            catch
            {
            }
        }

        /// <summary>
        /// Stops this instance.
        /// </summary>
        public void Stop()
        {
            if (m_serviceMgr == null)
            {
                return;
            }

            m_serviceMgr.Refresh();
            // Any state other than Stopped, including paused or pending, is sent a stop command.
            if (m_serviceMgr.Status == ServiceControllerStatus.Stopped)
            {
                return;
            }

            try
            {
                m_serviceMgr.Stop();
                m_serviceMgr.Refresh();
                m_serviceMgr.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(VAL_TIMEOUT_WAIT_FOR_STATUS));
                Console.WriteLine("The {0} service status is now set to {1}.", ServiceName, m_serviceMgr.Status.ToString());
            }
            catch
            {
            }
        }

        /// <summary>
        /// Continues this instance.
        /// </summary>
        public void Continue()
        {
            if (m_serviceMgr == null)
            {
                return;
            }

            // A service that does not accept pause and continue is left untouched.
            if (!m_serviceMgr.CanPauseAndContinue)
            {
                return;
            }

            m_serviceMgr.Continue();
            // Polls every second, up to the status wait timeout, while the service stays Paused.
            int waited = 0;
            while (m_serviceMgr.Status == ServiceControllerStatus.Paused && waited < VAL_TIMEOUT_WAIT_FOR_STATUS)
            {
                Thread.Sleep(1000);
                m_serviceMgr.Refresh();
                waited++;
            }
            Console.WriteLine("Status = " + m_serviceMgr.Status.ToString());
        }

        /// <summary>
        /// Pauses this instance.
        /// </summary>
        public void Pause()
        {
            if (m_serviceMgr == null)
            {
                return;
            }

            if (!m_serviceMgr.CanPauseAndContinue)
            {
                return;
            }

            // Unlike Start and Stop, this call and the polling are not inside a try, so exceptions
            // from the controller reach the caller.
            m_serviceMgr.Pause();
            // Polls every second until Paused, giving up after the status wait timeout.
            int waited = 0;
            while (m_serviceMgr.Status != ServiceControllerStatus.Paused && waited < VAL_TIMEOUT_WAIT_FOR_STATUS)
            {
                Thread.Sleep(1000);
                m_serviceMgr.Refresh();
                waited++;
            }
            Console.WriteLine("Status = " + m_serviceMgr.Status.ToString());
        }

        /// <summary>
        /// Determines whether this instance is install.
        /// </summary>
        /// <returns></returns>
        public bool IsInstall()
        {
            bool bRet = false;

            if (m_serviceMgr == null)
            {
                return bRet;
            }

            try
            {
                // Reading Status queries the service manager and throws when the named service
                // cannot be found, for example when it is not installed; the catch turns that into
                // false.
                var status = m_serviceMgr.Status;
                bRet = true;
            }
            catch
            {
                bRet = false;
            }

            return bRet;
        }
        #endregion

        #region Private methods
        private void InitObjects(string serviceName)
        {
            if (m_serviceMgr == null)
            {
                // The controller is created only once; a second call keeps the existing one.
                m_serviceMgr = new ServiceController(serviceName);
            }
        }
        #endregion
    }
}
