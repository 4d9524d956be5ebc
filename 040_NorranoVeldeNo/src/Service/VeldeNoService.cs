/*
 * Controls the Windows service named VeldeNoService through one ServiceController created in the
 * constructor. Start and Stop refresh the cached status, act only from a suitable state, wait up
 * to VAL_TIMEOUT_WAIT_FOR_STATUS seconds, and write the outcome or any exception to the console.
 * Pause and Continue instead poll once a second for the same limit, and they let exceptions
 * propagate. IsInstall probes for the service by reading its status.
 */
using System;
using System.ServiceProcess;
using System.Threading;

namespace Norrano.VeldeNo.Service
{
    /// <summary>
    /// Wraps the Windows service controller for VeldeNoService; when the service is not installed,
    /// Start and Stop write the error to the console rather than throwing.
    /// </summary>
    public class VeldeNoService
    {
        #region Constants

        private const string    STR_NAME_SERVICE        = @"VeldeNoService";
        /// <summary>
        /// Seconds: used both as the WaitForStatus timeout and as the most one-second polls that
        /// Pause and Continue make.
        /// </summary>
        private const int       VAL_TIMEOUT_WAIT_FOR_STATUS = 6;

        #endregion

        #region Class field

        private ServiceController m_serviceMgr;

        #endregion

        #region Constructor

        public VeldeNoService()
        {
            this.ServiceName = STR_NAME_SERVICE;
            InitObjects(this.ServiceName);
        }

        #endregion

        #region Properties

        public string ServiceName { get; protected set; }

        /// <summary>
        /// Refreshes first so the value reflects the service now rather than the last cached state;
        /// for a service that is not installed the read throws instead of returning a status.
        /// </summary>
        public ServiceControllerStatus Status
        {
            get
            {
                if (m_serviceMgr == null)
                    return ServiceControllerStatus.Stopped;

                this.m_serviceMgr.Refresh();
                return this.m_serviceMgr.Status;
            }
        }

        #endregion

        #region Public method
        public void Start()
        {
            if (m_serviceMgr == null)
                return;


            this.m_serviceMgr.Refresh();
            // Only a fully Stopped service is started; Running, Paused or pending states return
            // silently.
            if (m_serviceMgr.Status != ServiceControllerStatus.Stopped)
                return;

            try
            {
                this.m_serviceMgr.Start();
                // If Running is not reached in time, WaitForStatus throws
                // System.ServiceProcess.TimeoutException, which the catch below writes to the
                // console.
                this.m_serviceMgr.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(VAL_TIMEOUT_WAIT_FOR_STATUS));
                System.Console.WriteLine("The {0} service status is now set to {1}.", this.ServiceName, m_serviceMgr.Status.ToString());
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }


        public void Stop()
        {
            if (m_serviceMgr == null)
                return;


            this.m_serviceMgr.Refresh();
            // Any state other than Stopped, including Paused or a pending state, goes on to a stop
            // request.
            if (m_serviceMgr.Status == ServiceControllerStatus.Stopped)
                return;

            try
            {
                this.m_serviceMgr.Stop();
                this.m_serviceMgr.Refresh();
                this.m_serviceMgr.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(VAL_TIMEOUT_WAIT_FOR_STATUS));

                System.Console.WriteLine("The {0} service status is now set to {1}.", this.ServiceName, m_serviceMgr.Status.ToString());
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }


        public void Continue()
        {
            if (m_serviceMgr == null)
                return;

            // When the service does not accept pause and continue, the call returns without a
            // request or console output.
            if (m_serviceMgr.CanPauseAndContinue == false)
                return;

            m_serviceMgr.Continue();

            // Polls every second, up to the status wait timeout, while the state stays Paused.
            int waited = 0;
            while (m_serviceMgr.Status == ServiceControllerStatus.Paused && waited < VAL_TIMEOUT_WAIT_FOR_STATUS)
            {
                Thread.Sleep(1000);
                m_serviceMgr.Refresh();
                waited++;
            }
            Console.WriteLine("Status = " + m_serviceMgr.Status);
        }


        public void Pause()
        {
            if (m_serviceMgr == null)
                return;

            // No pause request is sent to a service that cannot pause; nothing is printed in that
            // case.
            if (m_serviceMgr.CanPauseAndContinue == false)
                return;

            m_serviceMgr.Pause();

            // Polls every second until Paused, giving up after the status wait timeout.
            int waited = 0;
            while (m_serviceMgr.Status != ServiceControllerStatus.Paused && waited < VAL_TIMEOUT_WAIT_FOR_STATUS)
            {
                Thread.Sleep(1000);
                m_serviceMgr.Refresh();
                waited++;
            }
            Console.WriteLine("Status = " + m_serviceMgr.Status);
        }


        public bool IsInstall()
        {
            bool chkReinstall = false;


            if (m_serviceMgr == null)
                return chkReinstall;


            try
            {
                // Reading Status queries the service control manager; for a service that is not
                // installed it throws, and the catch turns that into false.
                var status = m_serviceMgr.Status;
                chkReinstall = true;

            }
            catch
            {
                chkReinstall = false;
            }

            return chkReinstall;
        }
        #endregion

        #region Private methods
        private void InitObjects( string serviceName )
        {
            if( m_serviceMgr == null )
            {
                m_serviceMgr = new ServiceController( serviceName );
            }
        }
        #endregion
    }
}
