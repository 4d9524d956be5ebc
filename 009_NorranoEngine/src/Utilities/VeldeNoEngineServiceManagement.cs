/*
 * Wraps a ServiceController for the fixed service name "VeldeNoEngineService" and exposes status,
 * start, stop, pause, continue and an install check. The constructor creates the controller once.
 * Each operation reads status from the controller before deciding what to do, then waits up to
 * VAL_TIMEOUT_WAIT_FOR_STATUS for the target state. Start and Stop catch exceptions and write them
 * to the console; Continue and Pause do not catch them.
 */
using System;
using System.Threading;
using System.ServiceProcess;
using Norrano.Diagnostics;
using Norrano.VeldeNo.Common;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Remoting.Channels.Tcp;

namespace Norrano.Engine.Utilities
{
    [Serializable]
    public class VeldeNoEngineServiceManagement
    {
        #region Constant
        private const string STR_NAME_SERVICE = "VeldeNoEngineService";
        /// <summary>
        /// Used as seconds for WaitForStatus in Start() and Stop(), and as the number of one-second
        /// polls in Continue and Pause, so each waits about 6 s.
        /// </summary>
        private const int VAL_TIMEOUT_WAIT_FOR_STATUS = 6;
        #endregion


        #region ContextManipulation

        /// <summary>
        /// Creating a ServiceController does not check that the service exists, which is why
        /// IsInstall probes Status.
        /// </summary>
        protected System.ServiceProcess.ServiceController m_serviceMgr;

        #endregion

        #region Constructor

        public VeldeNoEngineServiceManagement()
        {
            this.ServiceName = STR_NAME_SERVICE;
            InitObjects(this.ServiceName);
        }

        #endregion

        #region Public Method


        public string ServiceName { get; protected set; }

        /// <summary>
        /// ServiceController caches its status, so Refresh is called on every read. A null
        /// controller reads as Stopped, and a service that isn't installed makes this throw.
        /// </summary>
        public ServiceControllerStatus Status
        {
            get
            {
                if (this.m_serviceMgr == null)
                {
                    return ServiceControllerStatus.Stopped;
                }
                m_serviceMgr.Refresh();
                return m_serviceMgr.Status;
            }
        }

        public void Start()
        {
            try
            {
                this.Start(VAL_TIMEOUT_WAIT_FOR_STATUS);
            }
            catch (Exception ex)
            {

                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Acts only from Stopped, so calling it on a running or pending service is a no-op. A
        /// WaitForStatus timeout throws, is caught and logged, and may leave the service still
        /// starting.
        /// </summary>
        public virtual void Start(double timeout)
        {
            if (this.m_serviceMgr == null)
            {
                return;
            }

            this.m_serviceMgr.Refresh();
            if (this.m_serviceMgr.Status != ServiceControllerStatus.Stopped)
            {
                return;
            }

            try
            {
                this.m_serviceMgr.Start();
                m_serviceMgr.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(timeout));

                Console.WriteLine("The {0} service status is now set to {1}.", this.ServiceName, this.m_serviceMgr.Status.ToString());
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// The Refresh after Stop updates the cached status before waiting; a timeout after 6 s is
        /// caught and logged.
        /// </summary>
        public void Stop()
        {
            if (this.m_serviceMgr == null)
            {
                return;
            }

            this.m_serviceMgr.Refresh();
            if (m_serviceMgr.Status == ServiceControllerStatus.Stopped)
            {
                return;
            }

            try
            {
                this.m_serviceMgr.Stop();
                m_serviceMgr.Refresh();
                m_serviceMgr.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(VAL_TIMEOUT_WAIT_FOR_STATUS));

                Console.WriteLine("The {0} service status is now set to {1}.", this.ServiceName, this.m_serviceMgr.Status.ToString());
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Polls up to 6 times, one second apart, while the status reads Paused, and returns after
        /// that even if the service has not resumed.
        /// </summary>
        public void Continue()
        {
            if (this.m_serviceMgr == null)
            {
                return;
            }

            if (!m_serviceMgr.CanPauseAndContinue)
            {
                return;
            }


            m_serviceMgr.Continue();
            int waited = 0;
            while (m_serviceMgr.Status == ServiceControllerStatus.Paused && waited < VAL_TIMEOUT_WAIT_FOR_STATUS)
            {
                System.Threading.Thread.Sleep(1000);
                m_serviceMgr.Refresh();
                waited++;
            }
            Console.WriteLine("Status = " + m_serviceMgr.Status);
        }

        /// <summary>
        /// Polls up to 6 times, one second apart, until the status reads Paused, and returns after
        /// that whatever the state.
        /// </summary>
        public void Pause()
        {
            if (this.m_serviceMgr == null)
            {
                return;
            }


            if (!m_serviceMgr.CanPauseAndContinue)
            {
                return;
            }

            m_serviceMgr.Pause();
            int waited = 0;
            while (m_serviceMgr.Status != ServiceControllerStatus.Paused && waited < VAL_TIMEOUT_WAIT_FOR_STATUS)
            {
                System.Threading.Thread.Sleep(1000);
                m_serviceMgr.Refresh();
                waited++;
            }
            Console.WriteLine("Status = " + m_serviceMgr.Status);
        }
        #endregion

        #region Internal Method


        /// <summary>
        /// Reading Status of a service that doesn't exist throws InvalidOperationException, so the
        /// read itself is the probe and its value is discarded.
        /// </summary>
        public bool IsInstall()
        {
            bool result = false;

            if (this.m_serviceMgr == null)
            {
                return result;
            }

            try
            {
                ServiceControllerStatus status = this.m_serviceMgr.Status;
                result = true;
            }
            catch //Handle for the service not install.
            {
                result = false;
            }

            return result;
        }

        private void InitObjects(string serviceName)
        {
            if (m_serviceMgr == null)
            {
                this.m_serviceMgr = new System.ServiceProcess.ServiceController(serviceName);
            }
        }
        #endregion
    }
}
