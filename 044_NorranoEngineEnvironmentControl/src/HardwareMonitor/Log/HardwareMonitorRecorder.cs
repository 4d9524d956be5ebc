using Norrano.Diagnostics;
using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Timers;

namespace Norrano.Engine.EnvironmentControl.HardwareMonitor.Log
{
    public class HardwareMonitorRecorder
    {
        #region Constants
        /// <summary>
        /// Default sampling interval in seconds, as StartHardwareMonitorTimer converts it; used
        /// whenever a zero interval is passed in or read from the configuration.
        /// </summary>
        private const int VAL_DEFAULT_RECORD_INTERVAL = 5;
        /// <summary>
        /// Default duration in hours, held in RecordDuration until a Start overload overwrites it.
        /// </summary>
        private const int VAL_DEFAULT_RECORD_DURATION = 1;
        private const int VAL_DEFAULT_RECORD_INTERVAL_MAX = 30;
        private const int VAL_DEFAULT_RECORD_DURATION_MAX = 24;
        private const double VAL_TIMESPANAXIS_DEFAULT_MAXIMUM = 60.0;
        /// <summary>
        /// Delay in milliseconds between a power resume and the call to Continue: 5000 ms is 5 s.
        /// </summary>
        private const int VAL_POWER_RESUME_WAIT_TIME = 5000;
        private const int VAL_MAX_RETRY_GET_HWMDATAS = 3;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the record start time.
        /// </summary>
        /// <value>The record start.</value>
        public DateTime RecordStartTime { get; set; }

        /// <summary>
        /// Gets or sets the record stop time.
        /// </summary>
        /// <value>The record stop.</value>
        public DateTime RecordStopTime { get; set; }

        /// <summary>
        /// Gets or sets the record interval.
        /// </summary>
        /// <value>The record interval.</value>
        public int RecordInterval { get; set; }

        /// <summary>
        /// Gets or sets the record duration.
        /// </summary>
        /// <value>The record duration.</value>
        public int RecordDuration { get; set; }

        /// <summary>
        /// Gets whether the external temperature sensors have been searched for.
        /// </summary>
        /// <value>True once the search has been done.</value>
        public bool FindExternalTemperatureSensor { get; protected set; }

        /// <summary>
        /// Gets exist.
        /// </summary>
        /// <value>True if an external temperature sensor exists.</value>
        public bool ExternalTemperatureSensorExist { get; protected set; }

        /// <summary>
        /// Gets count.
        /// </summary>
        /// <value>The external temperature sensor count.</value>
        public int ExternalTemperatureSensorCount { get; protected set; }
        #endregion

        #region Events
        /// <summary>
        /// Raised from HandleRunRecorderCompleted; at the natural end of a run this happens on the
        /// duration timer's thread-pool thread.
        /// </summary>
        public event RunRecorderCompletedEventHandler RunRecorderCompleted;
        #endregion

        #region Variables of member
        /// <summary>
        /// Source of all readings; ResumeTimer_Elapsed replaces it, and every user checks it for
        /// null because InitObjects swallows construction failures.
        /// </summary>
        private HardwareMonitorControlModule m_hardwareMonitorMgr = null;
        private Timer m_powerResumeTimer = null;
        /// <summary>
        /// Its existence and Enabled state define whether a run is active, as IsRunning reports.
        /// </summary>
        private Timer m_recordDurationTimer = null;
        private Timer m_hwMonitorTimer = null;
        /// <summary>
        /// Serializes the sampling callback and the stop-record write, so their log writes never
        /// interleave on the timers' thread-pool threads.
        /// </summary>
        private object m_historyRecordLock = null;
        private LogRecord m_logWriter = null;
        /// <summary>
        /// Holds the saved start time, interval, duration and remaining time, and its
        /// IntervalChanged event retunes the sampling timer. StopHardwareMonitorTimer replaces it
        /// with a new instance each time it runs.
        /// </summary>
        private LogRecordTimeRange m_logTimeRange = null;
        #endregion

        #region Constructors and Destructor
        /// <summary>
        /// Initializes a new instance of the <see cref="HardwareMonitorRecorder"/> class.
        /// </summary>
        public HardwareMonitorRecorder()
        {
            RecordStartTime = DateTime.Now;
            RecordStopTime = RecordStartTime;
            RecordInterval = VAL_DEFAULT_RECORD_INTERVAL;
            RecordDuration = VAL_DEFAULT_RECORD_DURATION;

            FindExternalTemperatureSensor = false;
            ExternalTemperatureSensorExist = false;
            ExternalTemperatureSensorCount = 0;

            // Passing null makes InitObjects create and initialize its own monitor manager.
            InitObjects(null);
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="HardwareMonitorRecorder"/> class.
        /// </summary>
        ~HardwareMonitorRecorder()
        {
            // The finalizer disposes only the time range; timers and the manager are left as they
            // are.
            if (m_logTimeRange != null)
            {
                m_logTimeRange.Dispose();
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Starts this instance.
        /// </summary>
        /// <returns></returns>
        public bool Start()
        {
            bool bRet = false;


            if (m_logTimeRange == null)
            {
                return bRet;
            }

            try
            {
                string startTimeSpec = System.DateTime.Now.ToString();

                DateTime startTime;
                int recordInterval;
                int recordDuration;
                TimeSpan remainTime;

                // Reads the saved run. A zero remaining time means there is nothing to resume: the
                // method returns false and the finally block raises the completed event.
                m_logTimeRange.ReadConfig(out startTime, out recordInterval, out recordDuration, out remainTime);
                if (remainTime == System.TimeSpan.Zero)
                {
                    return bRet;
                }
                // A stored zero interval falls back to 5 seconds, but a stored zero duration
                // aborts the start.
                if (recordInterval == 0)
                {
                    recordInterval = VAL_DEFAULT_RECORD_INTERVAL;
                }
                if (recordDuration == 0)
                {
                    return bRet;
                }

                bRet = Start(startTime, recordInterval, recordDuration, remainTime);
            }
            catch
            {
                bRet = false;
            }
            finally
            {
                // This also runs for the early returns inside the try, so any false result
                // notifies subscribers once.
                if (!bRet)
                {
                    HandleRunRecorderCompleted();
                }
            }

            return bRet;
        }

        /// <summary>
        /// Starts the specified record interval.
        /// </summary>
        /// <param name="recordInterval">The record interval.</param>
        /// <param name="recordDuration">The record duration.</param>
        /// <returns></returns>
        public bool Start(int recordInterval, int recordDuration)
        {
            bool bRet = false;

            DateTime startTime = DateTime.Now;
            DateTime stoptTime = DateTime.Now;
            TimeSpan remainTime = new TimeSpan(0);

            // Duration is checked before interval: 0 hours fails and raises the completed event,
            // while 0 seconds becomes 5.
            if (recordDuration == 0)
            {
                return bRet;
            }
            if (recordInterval == 0)
            {
                recordInterval = VAL_DEFAULT_RECORD_INTERVAL;
            }

            try
            {
                // Adding and then subtracting the same start time leaves just the duration. For
                // example, recordDuration 2 gives a remainTime of 2 hours, so the duration timer
                // is created with 7,200,000 ms.
                remainTime = startTime + System.TimeSpan.FromHours(recordDuration) - startTime;
                bRet = Start(startTime, recordInterval, recordDuration, remainTime);
            }
            catch
            {
                bRet = false;
            }
            finally
            {
                if (!bRet)
                {
                    HandleRunRecorderCompleted();
                }
            }

            return bRet;
        }

        /// <summary>
        /// Starts the specified start time.
        /// </summary>
        /// <param name="startTime">The start time.</param>
        /// <param name="recordInterval">The record interval.</param>
        /// <param name="recordDuration">The record duration.</param>
        /// <param name="remainTime">The remain time.</param>
        /// <returns></returns>
        public bool Start(DateTime startTime, int recordInterval, int recordDuration, TimeSpan remainTime)
        {
            bool bRet = false;

            // An active run is reported as success, and the new arguments are ignored.
            if (IsRunning())
            {
                bRet = true;
                return bRet;
            }

            // This overload returns false here without raising the completed event; only its
            // callers raise it.
            if (remainTime == System.TimeSpan.Zero)
            {
                return bRet;
            }

            // The properties are set before the timers start, so HandleRunRecorderCompleted and
            // the parameterless StartHardwareMonitorTimer see this run's values. The stop time is
            // the start time plus remainTime, so a 90-minute remainder ends 90 minutes after
            // startTime.
            RecordStartTime = startTime;
            RecordStopTime = RecordStartTime + remainTime;
            RecordInterval = recordInterval;
            RecordDuration = recordDuration;

            try
            {
                // The duration timer starts first. If the sampling timer then fails, the duration
                // timer is stopped so IsRunning does not report a run that has no sampling.
                bRet = StartRecordDurationTimer(remainTime);
                if (!bRet)
                {
                    return bRet;
                }
                bRet = StartHardwareMonitorTimer(recordInterval);
                if (!bRet)
                {
                    StopRecordDurationTimer();
                    return bRet;
                }

                // The run is saved to the time range only after both timers are running.
                m_logTimeRange.Initial(startTime, recordInterval, recordDuration);
            }
            catch
            {
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Continues this instance.
        /// </summary>
        /// <returns></returns>
        public bool Continue()
        {
            bool bRet = false;
            TimeSpan remainTime = new TimeSpan(0);

            if (IsRunning())
            {
                bRet = true;
                return bRet;
            }
            if (m_logTimeRange == null)
            {
                return bRet;
            }

            try
            {
                // Only the remaining time is read, so sampling restarts with the RecordInterval
                // this object already holds. A zero remainder counts as success with nothing to
                // do, and no completed event is raised.
                m_logTimeRange.ReadRemainTime(out remainTime);
                if (remainTime == System.TimeSpan.Zero)
                {
                    bRet = true;
                    return bRet;
                }

                // The completed event is raised by the finally block only if a timer fails to start.
                bRet = StartHardwareMonitorTimer() && StartRecordDurationTimer(remainTime);
            }
            catch
            {
                bRet = false;
            }
            finally
            {
                if (!bRet)
                {
                    HandleRunRecorderCompleted();
                }
            }

            return bRet;
        }

        /// <summary>
        /// Stops this instance.
        /// </summary>
        public void Stop()
        {
            // Nothing happens unless the duration timer is enabled, so a second Stop, or a Stop
            // after the natural end, writes no extra stop record. Stop does not raise
            // RunRecorderCompleted.
            if (!CheckRecordDurationTimerRunning())
            {
                return;
            }

            // Sampling stops before the zeroed stop record is written, so no normal sample can
            // follow it in the log.
            StopHardwareMonitorTimer();
            StopRecordDurationTimer();
            HandleStop4WritingStopFlag();
        }

        /// <summary>
        /// Determines whether this instance is running.
        /// </summary>
        /// <returns></returns>
        public bool IsRunning()
        {
            // Only the duration timer counts; the sampling timer's state is not considered.
            return CheckRecordDurationTimerRunning();
        }
        #endregion

        #region Private methods
        /// <summary>
        /// An injected manager always replaces the current one. Otherwise a manager is created only
        /// when none exists, and is initialized with the named source type when it reports a
        /// different one.
        /// </summary>
        private void InitObjects(HardwareMonitorControlModule oHardwareMonitorManager)
        {
            // Any exception leaves the remaining fields null; the other methods test each field
            // for null before using it.
            try
            {
                if (oHardwareMonitorManager != null)
                {
                    m_hardwareMonitorMgr = oHardwareMonitorManager;
                }
                else if (m_hardwareMonitorMgr == null)
                {
                    m_hardwareMonitorMgr = new HardwareMonitorControlModule();
                    if (m_hardwareMonitorMgr.SourceType != HardwareMonitorSourceTypes.Aida64)
                    {
                        m_hardwareMonitorMgr.Initialize(HardwareMonitorSourceTypes.Aida64);
                    }
                }

                if (m_logWriter == null)
                {
                    m_logWriter = new LogRecord();
                }

                if (m_logTimeRange == null)
                {
                    m_logTimeRange = new LogRecordTimeRange();
                    // Subscribed once per new time range; StopHardwareMonitorTimer unsubscribes
                    // before it disposes the instance.
                    m_logTimeRange.IntervalChanged += LogTimeRange_IntervalChanged;
                }

                if (m_historyRecordLock == null)
                {
                    m_historyRecordLock = new object();
                }
            }
            catch
            {
            }
        }

        private void InitEventHandles()
        {
            // Subscribes this object to system power mode notifications; SystemEvents keeps the
            // handler until it is removed.
            SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;
        }

        private void HandleRunRecorderCompleted()
        {
            // With no subscribers, no event data is built.
            if (RunRecorderCompleted == null)
            {
                return;
            }

            var args = new HardwareMonitorRecorderStatusEventArgs();
            args.BeginTime = RecordStartTime;
            args.EndTime = RecordStopTime;
            // RemainTime is filled with the time elapsed since BeginTime, not the time left: a run
            // begun 40 minutes ago reports 40 minutes.
            args.RemainTime = DateTime.Now - args.BeginTime;
            args.Interval = RecordInterval;
            args.Duration = RecordDuration;
            RunRecorderCompleted(this, args);
        }

        private void LogTimeRange_IntervalChanged(object sender, LogRecordIntervalEventArgs e)
        {
            // Restarts sampling at the new interval in seconds and stores it in RecordInterval; a
            // zero value is ignored.
            StartHardwareMonitorTimer(e.NewValue);
        }

        /// <summary>
        /// Writes one final record with the current sensor set but every value set to 0, marking in
        /// the log where sampling stopped.
        /// </summary>
        private void HandleStop4WritingStopFlag()
        {
            HardwareMonitoredDataCollection oHardwareMonitoredDataCollection = null;

            if (m_hardwareMonitorMgr == null)
            {
                return;
            }
            if (m_logWriter == null)
            {
                return;
            }

            lock (m_historyRecordLock)
            {
                try
                {
                    oHardwareMonitoredDataCollection = new HardwareMonitoredDataCollection();
                    m_hardwareMonitorMgr.GetCurrentMonitoredData(ref oHardwareMonitoredDataCollection, false, false);

                    // When the source returns no readings, no stop record is written.
                    if (oHardwareMonitoredDataCollection.Count == 0)
                    {
                        return;
                    }

                    foreach (var data in oHardwareMonitoredDataCollection)
                    {
                        data.Value = 0;
                    }

                    m_logWriter.Log(ref oHardwareMonitoredDataCollection);
                }
                catch (Exception ex)
                {
                    DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Warning);
                }
            }
        }

        /// <summary>
        /// Suspend ends the run through Stop. Resume defers the restart by
        /// VAL_POWER_RESUME_WAIT_TIME through the resume timer. StatusChange only logs to the
        /// console.
        /// </summary>
        private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            Console.WriteLine("SystemEvents_PowerModeChanged: enter");
            switch (e.Mode)
            {
                case PowerModes.Suspend:
                    {
                        Console.WriteLine("\tPowerModes.Suspend");
                        Stop();
                        break;
                    }
                case PowerModes.Resume:
                    {
                        Console.WriteLine("\tPowerModes.Resume");
                        StartPowerResumeTimer();
                        break;
                    }
                case PowerModes.StatusChange:
                    {
                        Console.WriteLine("\tPowerModes.StatusChange");
                        break;
                    }
            }
            Console.WriteLine("SystemEvents_PowerModeChanged: exit");
        }

        /// <summary>
        /// Duration in hours: 1 becomes 3,600,000 ms. An existing timer is only restarted with the
        /// interval it was created with, so the argument sizes a new timer only.
        /// </summary>
        private bool StartRecordDurationTimer(int recordDuration)
        {
            bool bRet = false;
            double elapsedMSec = 0.0;

            if (recordDuration == 0)
            {
                return bRet;
            }

            try
            {
                if (m_recordDurationTimer == null)
                {
                    elapsedMSec = System.TimeSpan.FromHours(recordDuration).TotalMilliseconds;
                    m_recordDurationTimer = new System.Timers.Timer(elapsedMSec);
                    m_recordDurationTimer.Elapsed += RecordDurationTimer_Elapsed;
                    // The timer repeats by default, but RecordDurationTimer_Elapsed disposes it on
                    // its first tick, so a run ends once.
                    m_recordDurationTimer.Start();
                }
                else
                {
                    m_recordDurationTimer.Stop();
                    m_recordDurationTimer.Start();
                }

                bRet = true;
            }
            catch
            {
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// A 90-minute remainder becomes 5,400,000 ms. An interval beyond Int32.MaxValue ms makes
        /// the Timer constructor throw, and the catch returns false. As in the hours overload, an
        /// existing timer keeps its original interval.
        /// </summary>
        private bool StartRecordDurationTimer(TimeSpan remainTime)
        {
            bool bRet = false;
            double elapsedMSec = 0.0;

            if (remainTime == System.TimeSpan.Zero)
            {
                return bRet;
            }

            try
            {
                if (m_recordDurationTimer == null)
                {
                    elapsedMSec = remainTime.TotalMilliseconds;
                    m_recordDurationTimer = new System.Timers.Timer(elapsedMSec);
                    m_recordDurationTimer.Elapsed += RecordDurationTimer_Elapsed;
                    m_recordDurationTimer.Start();
                }
                else
                {
                    m_recordDurationTimer.Stop();
                    m_recordDurationTimer.Start();
                }

                bRet = true;
            }
            catch
            {
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Nulling the field makes IsRunning false and lets the next start create a timer with the
        /// new length.
        /// </summary>
        private void StopRecordDurationTimer()
        {
            if (m_recordDurationTimer == null)
            {
                return;
            }

            m_recordDurationTimer.Stop();
            m_recordDurationTimer.Dispose();
            m_recordDurationTimer = null;
        }

        private bool CheckRecordDurationTimerRunning()
        {
            bool bRet = false;
            if (m_recordDurationTimer == null)
            {
                return bRet;
            }
            bRet = m_recordDurationTimer.Enabled;
            return bRet;
        }

        /// <summary>
        /// Runs on a thread-pool thread. It stops the duration timer first, writes the stop record
        /// only if sampling was still active, raises completion, and then clears the saved
        /// configuration so a later parameterless Start finds no remaining time.
        /// </summary>
        private void RecordDurationTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                StopRecordDurationTimer();

                if (CheckHardwareMonitorTimerRunning())
                {
                    StopHardwareMonitorTimer();
                    HandleStop4WritingStopFlag();
                }

                HandleRunRecorderCompleted();

                // When sampling was stopped above, this clears the replacement instance created by
                // StopHardwareMonitorTimer.
                if (m_logTimeRange != null)
                {
                    m_logTimeRange.Clear();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Uses the interval this object holds; a zero interval fails instead of falling back to
        /// the default.
        /// </summary>
        private bool StartHardwareMonitorTimer()
        {
            bool bRet = false;

            if (RecordInterval == 0)
            {
                return bRet;
            }

            bRet = StartHardwareMonitorTimer(RecordInterval);

            return bRet;
        }

        /// <summary>
        /// The interval is in seconds, so 5 becomes 5000 ms. An existing timer is stopped, given
        /// the new interval and restarted, so the next tick comes a full interval later.
        /// </summary>
        private bool StartHardwareMonitorTimer(int recordInterval)
        {
            bool bRet = false;
            double elapsedMSec = 0.0;

            if (recordInterval == 0)
            {
                return bRet;
            }

            try
            {
                // Stored before the timer is created, so RecordInterval changes even if the timer
                // then fails.
                RecordInterval = recordInterval;
                elapsedMSec = System.TimeSpan.FromSeconds(recordInterval).TotalMilliseconds;
                if (m_hwMonitorTimer == null)
                {
                    m_hwMonitorTimer = new System.Timers.Timer(elapsedMSec);
                    m_hwMonitorTimer.Elapsed += HardwareMonitorTimerTimer_Elapsed;
                    m_hwMonitorTimer.Start();
                }
                else
                {
                    m_hwMonitorTimer.Stop();
                    m_hwMonitorTimer.Interval = elapsedMSec;
                    m_hwMonitorTimer.Start();
                }

                bRet = true;
            }
            catch
            {
                bRet = false;
            }

            return bRet;
        }

        private void StopHardwareMonitorTimer()
        {
            if (m_hwMonitorTimer != null)
            {
                m_hwMonitorTimer.Stop();
                m_hwMonitorTimer.Dispose();
                m_hwMonitorTimer = null;
            }

            // Disposes the time range on every stop and creates a fresh one for later use.
            if (m_logTimeRange != null)
            {
                m_logTimeRange.IntervalChanged -= LogTimeRange_IntervalChanged;
                m_logTimeRange.Dispose();
                m_logTimeRange = null;
                // InitObjects keeps the current manager and log writer, so only the time range is
                // new and subscribed again.
                InitObjects(null);
            }
        }

        private bool CheckHardwareMonitorTimerRunning()
        {
            bool bRet = false;
            if (m_hwMonitorTimer == null)
            {
                return bRet;
            }
            bRet = m_hwMonitorTimer.Enabled;
            return bRet;
        }

        /// <summary>
        /// Runs on a thread-pool thread for each tick; overlapping ticks wait on the lock. An empty
        /// reading logs nothing and postpones the sensor scan to a later tick.
        /// </summary>
        private void HardwareMonitorTimerTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            int nExternalTemperatureDeviceCount = 0;
            HardwareMonitoredDataCollection oHardwareMonitoredDataCollection = null;

            if (m_historyRecordLock == null)
            {
                return;
            }
            if (m_hardwareMonitorMgr == null)
            {
                return;
            }
            if (m_logWriter == null)
            {
                return;
            }

            try
            {
                lock (m_historyRecordLock)
                {
                    oHardwareMonitoredDataCollection = new HardwareMonitoredDataCollection();
                    m_hardwareMonitorMgr.GetCurrentMonitoredData(ref oHardwareMonitoredDataCollection, false, false);

                    if (oHardwareMonitoredDataCollection.Count == 0)
                    {
                        return;
                    }

                    if (!FindExternalTemperatureSensor)
                    {
                        // The flag is set before the scan, so the scan happens only once per
                        // recorder; later sensor changes do not update the count.
                        FindExternalTemperatureSensor = true;

                        foreach (var hardwareMonitoredData in oHardwareMonitoredDataCollection)
                        {
                            // Counts temperature readings whose device the manager accepts through
                            // IsSubzeroTemperatureDeviceUUID: two such readings give Exist true
                            // and Count 2.
                            if (hardwareMonitoredData.Type == SensorTypes.Temperature
                                    && m_hardwareMonitorMgr.IsSubzeroTemperatureDeviceUUID(hardwareMonitoredData.DeviceUUID) == true)
                            {
                                if (!ExternalTemperatureSensorExist)
                                {
                                    ExternalTemperatureSensorExist = true;                                
                                }
                                nExternalTemperatureDeviceCount++;
                            }
                        }

                        ExternalTemperatureSensorCount = nExternalTemperatureDeviceCount;
                    }
                    else
                    {
                        if (ExternalTemperatureSensorExist)
                        {
                            nExternalTemperatureDeviceCount = ExternalTemperatureSensorCount;
                        }
                    }

                    // The same collection instance is passed to the writer by reference.
                    m_logWriter.Log(ref oHardwareMonitoredDataCollection);
                }
            }
            catch (Exception ex)
            {
                DebugConsole.WriteLine(ex.ToString(), EventLogEntryType.Warning);
            }
        }

        /// <summary>
        /// A repeated resume restarts the 5 s wait instead of adding a second timer.
        /// </summary>
        private bool StartPowerResumeTimer()
        {
            bool bRet = false;
            try
            {
                if (m_powerResumeTimer == null)
                {
                    m_powerResumeTimer = new System.Timers.Timer(VAL_POWER_RESUME_WAIT_TIME);
                    m_powerResumeTimer.Elapsed += ResumeTimer_Elapsed;
                    m_powerResumeTimer.Start();
                }
                else
                {
                    m_powerResumeTimer.Stop();
                    m_powerResumeTimer.Start();
                }

                bRet = true;
            }
            catch
            {
                bRet = false;
            }

            return bRet;
        }

        private void StopPowerResumeTimer()
        {
            if (m_powerResumeTimer == null)
            {
                return;
            }

            m_powerResumeTimer.Stop();
            m_powerResumeTimer.Dispose();
            m_powerResumeTimer = null;
        }

        private bool CheckPowerResumeTimerRunning()
        {
            bool bRet = false;
            if (m_powerResumeTimer == null)
            {
                return bRet;
            }
            bRet = m_powerResumeTimer.Enabled;
            return bRet;
        }

        private void ResumeTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopping the timer first makes the delay fire only once.
            StopPowerResumeTimer();
            try
            {
                // Nulling the manager forces InitObjects to build and initialize a new one,
                // because it creates a manager only when the field is null.
                m_hardwareMonitorMgr = null;

                InitObjects(null);

                // Continue resumes only when no run is active and the saved remaining time is
                // nonzero.
                Continue();
            }
            catch
            {
            }
        }
        #endregion
    }
}
