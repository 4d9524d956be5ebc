using System;
using System.ServiceProcess;

namespace Norrano.Engine.EnvironmentControl.HardwareMonitor.Log
{
    /// <summary>
    /// Facade for callers: reads and writes the saved recording range and controls the service,
    /// returning defaults when members are null.
    /// </summary>
    public class HardwareMonitorRecordServiceWrapper
    {
        #region Variables of member
        private LogRecordTimeRange m_logTimeRange = null;
        private HardwareMonitorRecordServiceControl m_serviceMgr = null;
        #endregion

        #region Constructors and Destructor
        /// <summary>
        /// Initializes a new instance of the <see cref="HardwareMonitorRecordServiceWrapper"/> class.
        /// </summary>
        public HardwareMonitorRecordServiceWrapper()
        {
            InitObjects();
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Clears the config.
        /// </summary>
        public void ClearConfig()
        {
            if(m_logTimeRange == null)
            {
                return;
            }

            m_logTimeRange.Clear();
        }

        /// <summary>
        /// Reads the config.
        /// </summary>
        /// <param name="pStartTime">The start time.</param>
        /// <param name="pRecordInterval">The record interval.</param>
        /// <param name="pRecordDuration">The record duration.</param>
        /// <param name="pRemainTime">The remain time.</param>
        public void ReadConfig(out DateTime pStartTime, out int pRecordInterval, out int pRecordDuration, out TimeSpan pRemainTime)
        {
            // The out values are set first so callers get zero interval, duration and remaining
            // time when there is no time range.
            pStartTime = DateTime.Now;
            pRecordInterval = 0;
            pRecordDuration = 0;
            pRemainTime = new TimeSpan(0);

            if (m_logTimeRange == null)
            {
                return;
            }

            m_logTimeRange.ReadConfig(out pStartTime, out pRecordInterval, out pRecordDuration, out pRemainTime);
        }

        /// <summary>
        /// Writes the config.
        /// </summary>
        /// <param name="startTime">The start time.</param>
        /// <param name="recordInterval">The record interval.</param>
        /// <param name="recordDuration">The record duration.</param>
        public void WriteConfig(DateTime startTime, int recordInterval, int recordDuration)
        {
            if (m_logTimeRange == null)
            {
                return;
            }

            m_logTimeRange.WriteConfig(startTime, recordInterval, recordDuration);
        }

        /// <summary>
        /// Reads the remain time.
        /// </summary>
        /// <param name="pRemainTime">The remain time span.</param>
        public void ReadRemainTime(out TimeSpan pRemainTime)
        {
            pRemainTime = new TimeSpan(0);

            if (m_logTimeRange == null)
            {
                return;
            }

            m_logTimeRange.ReadRemainTime(out pRemainTime);
        }

        /// <summary>
        /// Determines whether [is service install].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is service install]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsServiceInstall()
        {
            if (m_serviceMgr == null)
            {
                return false;
            }

            return m_serviceMgr.IsInstall();
        }

        /// <summary>
        /// Determines whether [is service running].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is service running]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsServiceRunning()
        {
            bool bRet = false;
            if (m_serviceMgr == null)
            {
                return bRet;
            }

            try
            {
                bRet = (m_serviceMgr.Status == ServiceControllerStatus.Running);
            }
            catch
            {
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Starts the service.
        /// </summary>
        /// <returns></returns>
        public bool StartService()
        {
            bool bRet = false;

            if (m_serviceMgr == null)
            {
                return bRet;
            }

            try
            {
                // Start waits at most a few seconds and swallows errors, so this reports whether
                // the service is Running right afterwards.
                m_serviceMgr.Start();
                bRet = (m_serviceMgr.Status == ServiceControllerStatus.Running);
            }
            catch
            {
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Stops the service.
        /// </summary>
        public void StopService()
        {
            if (m_serviceMgr == null)
            {
                return;
            }
            // Unlike StartService, this has no try block around the call.
            m_serviceMgr.Stop();
        }
        #endregion

        #region Private
        private void InitObjects()
        {
            if (m_logTimeRange == null)
            {
                m_logTimeRange = new LogRecordTimeRange();
            }

            if (m_serviceMgr == null)
            {
                m_serviceMgr = new HardwareMonitorRecordServiceControl();
            }
        }
        #endregion
    }
}
