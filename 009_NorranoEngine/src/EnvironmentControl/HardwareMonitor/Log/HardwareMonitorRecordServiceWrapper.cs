using System;

namespace Norrano.Engine.EnvironmentControl.HardwareMonitor.Log
{
    /// <summary>
    /// Provides a class that helps you to control HardwareMonitor recorder on the shell mode.
    /// </summary>
    public class HardwareMonitorRecordServiceWrapper
    {
        /// <summary>
        /// Both helpers are created once in the constructor and never replaced, so the null guards
        /// below only matter if that creation is changed.
        /// </summary>
        private LogRecordTimeRange m_logTimeRange = null;
        private HardwareMonitorRecordServiceControl m_serviceMgr = null;

        #region Public methods of HardwareMonitorRecordServiceWrapper

        /// <summary>
        /// The HardwareMonitorRecordServiceWrapper's constructor.
        /// </summary>
        public HardwareMonitorRecordServiceWrapper ()
        {
            // Initializes the inner objects.
            this.InitObjects ();
        }

        /// <summary>
        /// Clear the config of HardwareMonitor recorder.
        /// </summary>
        public void ClearConfig ()
        {
            // Check the resources that is needed.
            if (this.m_logTimeRange == null)
            {
                // Clearing with no time-range object is a silent no-op rather than an error.
                return;
            }

            // Clear data section in the configure file.
            this.m_logTimeRange.Clear ();
        }

        /// <summary>
        /// Read config (start time, record interval, record duration and remain) of HardwareMonitor recoder.
        /// </summary>
        /// <param name="pStartTime">give a DataTime variable for getting start time config.</param>
        /// <param name="pRecordInterval">give a int variable for getting record interval config (unit is second).</param>
        /// <param name="pRecordDuration">give a int variable for getting record duration config (unit is second).</param>
        /// <param name="pRemainTime">give a TimeSpan variable for getting remain time config.</param>
        public void ReadConfig (out DateTime pStartTime, out int pRecordInterval, out int pRecordDuration, out TimeSpan pRemainTime)
        {
            // Set the default values to the output arguments.
            pStartTime = DateTime.Now;
            // The outputs are set before the null guard because out parameters must be assigned on
            // every path; callers get now, 0, 0 and zero when nothing can be read.
            pRecordInterval = 0;
            pRecordDuration = 0;
            pRemainTime = TimeSpan.Zero;

            // Check the resources that is needed.
            if (this.m_logTimeRange == null)
            {
                return;
            }

            // Read the configure data.
            this.m_logTimeRange.ReadConfig (out pStartTime, out pRecordInterval, out pRecordDuration, out pRemainTime);
        }

        /// <summary>
        /// Write config (start time, record interval, record duration) of HardwareMonitor recoder.
        /// </summary>
        /// <param name="startTime">give a value for setting HardwareMonitor recorder's start time.</param>
        /// <param name="recordInterval">give a value for setting HardwareMonitor recorder's record interval (unit is second).</param>
        /// <param name="recordDuration">give a value for setting HardwareMonitor recorder's record duration  (unit is second).</param>
        public void WriteConfig (DateTime startTime, int recordInterval, int recordDuration)
        {
            // Check the resources that is needed.
            if (this.m_logTimeRange == null)
            {
                // With no time-range object the new schedule is dropped without any signal to the
                // caller.
                return;
            }

            // Write the configure data.
            this.m_logTimeRange.WriteConfig (startTime, recordInterval, recordDuration);
        }

        /// <summary>
        /// Read remain time config of HardwareMonitor recoder.
        /// </summary>
        /// <param name="pRemainTime">give the result of remain time by referenece.</param>
        public void ReadRemainTime (out TimeSpan pRemainTime)
        {
            // Set default values to the output arguments.
            pRemainTime = TimeSpan.Zero;

            // Check the resources that is needed.
            if (this.m_logTimeRange == null)
            {
                // A zero remain time here can mean either nothing left or nothing read; callers
                // cannot tell the two apart.
                return;
            }

            // Read the configure data.
            this.m_logTimeRange.ReadRemainTime (out pRemainTime);
        }

        /// <summary>
        /// Returns a value indicating whether the HardwareMonitor recoder's service is installed on the current machine.
        /// </summary>
        /// <returns>True if the service is installed; otherwise, false.</returns>
        public bool IsServiceInstall ()
        {
            // Check the resources that is needed.
            if (this.m_serviceMgr == null)
            {
                // A missing service controller is reported as not installed.
                return false;
            }

            // Check the service isntall state.
            return this.m_serviceMgr.IsInstall ();
        }

        /// <summary>
        /// Returns a value indicating whether the HardwareMonitor recoder's service is runnung.
        /// </summary>
        /// <returns>True if the service status is 'ServiceControllerStatus.Running'; otherwise, false.</returns>
        public bool IsServiceRunning ()
        {
            // Set default value to the output argument.
            bool isRunning = false;

            // Check the resources that is needed.
            if (this.m_serviceMgr == null)
            {
                return isRunning;
            }

            // Get the service running state.
            try
            {
                // Reading the status can throw when the service is not installed, so any failure
                // is reported as not running.
                isRunning = this.m_serviceMgr.Status == System.ServiceProcess.ServiceControllerStatus.Running;
            }
            catch
            {
                isRunning = false;
            }

            return isRunning;
        }

        /// <summary>
        /// Start service.
        /// </summary>
        /// <returns>True if the service status is 'ServiceControllerStatus.Running'; otherwise, false.</returns>
        public bool StartService ()
        {
            // Set default value to the method's return result.
            bool isChanged = false;

            // Check the resources that is needed.
            if (this.m_serviceMgr == null)
            {
                return isChanged;
            }

            // Start service.
            try
            {
                // The status is read right after the start request, so a service still in
                // StartPending gives false even when the start later succeeds.
                this.m_serviceMgr.Start ();
                isChanged = this.m_serviceMgr.Status == System.ServiceProcess.ServiceControllerStatus.Running;
            }
            catch
            {
                isChanged = false;
            }

            // Return result.
            return isChanged;
        }

        /// <summary>
        /// Stop service.
        /// </summary>
        public void StopService ()
        {
            // Check the resources that is needed.
            if (this.m_serviceMgr == null)
            {
                // Unlike start, stop is not wrapped in a try block, so exceptions from the service
                // controller reach the caller.
                return;
            }

            // Stop service.
            this.m_serviceMgr.Stop ();
        }
        #endregion

        #region Private methods of HardwareMonitorRecordServiceWrapper
        /// <summary>
        /// Initilize objects for HardwareMonitorRecordServiceWrapper.
        /// </summary>
        private void InitObjects ()
        {
            // The guards keep this safe to call more than once without replacing existing objects.
            if (this.m_logTimeRange == null)
            {
                this.m_logTimeRange = new LogRecordTimeRange ();
            }

            if (this.m_serviceMgr == null)
            {
                this.m_serviceMgr = new HardwareMonitorRecordServiceControl ();
            }
        }
        #endregion
    }
}
