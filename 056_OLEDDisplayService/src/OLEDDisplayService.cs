/*
 * Runs as a Windows service that enables an OLED display and, every five seconds, reads the
 * processor's base clock and ratio and writes them to the display. OnStart checks support, enables
 * the display and starts one timer. Each tick stops the timer, confirms the display is still
 * enabled, does one read and write, and restarts the timer only if nothing threw. Power events
 * stop the timer on suspend, and on resume re-enable the display and restart the timer. The
 * display and the processor monitor are reached through their shared Instance objects.
 */
using System;
using System.IO.Ports;
using System.ServiceProcess;
using System.Timers;
using Norrano.EnvironmentControl.HardwareMonitor;
using Norrano.EnvironmentControl.HardwareMonitor.Screen;

namespace OLEDDisplayService
{
    public partial class OLEDDisplayService : ServiceBase
    {
        #region "Const Field"
        private const string STR_EVENT_SOURCE = "OLED Display Service";
        private const string STR_EVENT_SOURCE_LOGNAME = "ContosoOLEDDisplayService";
        /// <summary>
        /// Refresh period in milliseconds, so 5000.0 gives one display update about every five
        /// seconds.
        /// </summary>
        private const double VAL_REFRESH_TIMER_INTERVAL = 5000.0;
        #endregion

        #region "Members"
        // timer
        private System.Timers.Timer m_reFreshTimer;
        #endregion

        #region "Constructor"
        public OLEDDisplayService()
        {
            // Power handling is switched on here, before the service starts, so that OnPowerEvent
            // receives suspend and resume notices.
            InitializeComponent();
            
            // handle power event
            this.CanHandlePowerEvent = true;
        }

        #endregion

        #region "Method"
        protected override void OnStart(string[] args)
        {
            // When the display is not supported, the service stops without enabling the display or
            // creating the timer.
            if (false == this.OLEDDisplayCheckSupported())
            {
                // stop service
                this.Stop();

                return;
            }

            // set oled display's status is Enabled
            this.OLEDDisplayEnable(true);
            // start timer
            this.StartReFreshTimer(VAL_REFRESH_TIMER_INTERVAL);
        }

        protected override void OnStop()
        {
            // no operation
        }

        protected override bool OnPowerEvent(PowerBroadcastStatus powerStatus)
        {
            switch (powerStatus)
            {
                case PowerBroadcastStatus.Suspend:
                    {
                        // Only the timer is stopped; the display's enabled state is left as it is.
                        this.StopReFreshTimer();

                        break;
                    }
                case PowerBroadcastStatus.ResumeSuspend:
                    {
                        // The display is re-enabled before refreshing restarts, because the tick
                        // handler stops the service when the display reports disabled.
                        this.OLEDDisplayEnable(true);

                        // This also restarts a timer that a failed refresh left stopped, since a
                        // stopped timer reports Enabled as false.
                        if (false == this.CheckReFreshTimerRunning())
                        {
                            this.StartReFreshTimer(VAL_REFRESH_TIMER_INTERVAL);
                        }

                        break;
                    }
                default:
                    {
                        break;
                    }
            }

            return base.OnPowerEvent(powerStatus);
        }

        private void StartReFreshTimer(double newInterval)
        {
            // The timer is created once and reused; a later call stops and starts the existing
            // timer, keeping its first interval and ignoring newInterval.
            if (null == this.m_reFreshTimer)
            {
                // create
                this.m_reFreshTimer = new System.Timers.Timer();
                // set interval
                this.m_reFreshTimer.Interval = newInterval;
                // add handler
                this.m_reFreshTimer.Elapsed += new ElapsedEventHandler(this.ReFreshTimer_Elapsed);
            }
            else
            {
                // stop timer
                this.m_reFreshTimer.Stop();
            }

            // start timer
            this.m_reFreshTimer.Start();
        }

        private void StopReFreshTimer()
        {
            if (null != this.m_reFreshTimer)
            {
                // stop timer
                this.m_reFreshTimer.Stop();
            }
        }

        private bool CheckReFreshTimerRunning()
        {
            bool bRetVal = false;

            if (null == this.m_reFreshTimer)
            {
                return bRetVal;
            }
            // Enabled is false after Stop and also while a tick is being handled, because the
            // handler stops the timer first.
            bRetVal = this.m_reFreshTimer.Enabled;

            return bRetVal;
        }

        private void ReFreshTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            System.Timers.Timer oOLEDReFreshTimer = null;
            bool bRefreshFailed = false;            
            float cpuBaseClock = 0f;
            uint cpuRatio = 0;

            // get timer
            oOLEDReFreshTimer = sender as System.Timers.Timer;
            // Stopping the timer before working keeps a slow read or write from overlapping the
            // next tick, and the next five seconds count from the restart.
            if (null == oOLEDReFreshTimer)
            {
                return;
            }
            // stop timer
            oOLEDReFreshTimer.Stop();

            // check oled display's status
            if (false == this.OLEDDisplayCheckEnable())
            {
                // stop service
                this.Stop();

                return;
            }

            try
            {
                // A NotSupportedException from the clock read or any exception from the write
                // reaches the catch; a false return from the write does not.
                this.CPUMSRReadClock(out cpuBaseClock, out cpuRatio);
                this.OLEDDisplayWriteClock(cpuBaseClock, cpuRatio);
            }
            catch (Exception)
            {
                bRefreshFailed = true;
            }

            // start timer
            if (false == bRefreshFailed)
            {
                // After an exception the timer stays stopped, so refreshing pauses until a resume
                // power event restarts it.
                oOLEDReFreshTimer.Start();
            }
        }

        #region "Windows API"
        public bool OLEDDisplayCheckSupported()
        {
            bool bRetVal = false;

            OLEDDisplay oDisplay = null;

            oDisplay = OLEDDisplay.Instance;
            if (null == oDisplay)
            {
                return bRetVal;
            }
            bRetVal = oDisplay.IsSupported;

            return bRetVal;
        }

        private bool OLEDDisplayCheckEnable()
        {
            bool bRetVal = false;

            OLEDDisplay oDisplay = null;

            oDisplay = OLEDDisplay.Instance;
            // Support is checked again on each call, so an unsupported display counts as disabled
            // and the tick handler then stops the service.
            if ((null == oDisplay) || (false == oDisplay.IsSupported))
            {
                return bRetVal;
            }
            bRetVal = oDisplay.IsEnable();

            return bRetVal;
        }

        private bool OLEDDisplayEnable(bool bEnable)
        {
            bool bRetVal = false;

            OLEDDisplay oDisplay = null;

            oDisplay = OLEDDisplay.Instance;
            if ((null == oDisplay) || (false == oDisplay.IsSupported))
            {
                return bRetVal;
            }
            bRetVal = oDisplay.Enable(bEnable);

            return bRetVal;
        }

        private bool OLEDDisplayWriteClock(float cpuBaseClock, uint cpuRatio)
        {
            bool bRetVal = false;

            OLEDDisplay oDisplay = null;

            oDisplay = OLEDDisplay.Instance;
            if ((null == oDisplay) || (false == oDisplay.IsSupported))
            {
                return bRetVal;
            }
            // The boolean result is returned, but the tick handler does not use it.
            bRetVal = oDisplay.WriteCPU(cpuBaseClock, cpuRatio);

            return bRetVal;
        }
        #endregion

        #region "MSR Helper Function"
        private void CPUMSRReadClock(out float pCurrentBaseClock, out uint pCurrentCorePStateRatio)
        {
            ProcessorHardwareMonitor oHardwareMonitor = null;
            // The outputs are zeroed first, so they are set when the monitor is unsupported too.
            pCurrentBaseClock = 0f;
            pCurrentCorePStateRatio = 0;

            oHardwareMonitor = ProcessorHardwareMonitor.Instance;
            if ((null == oHardwareMonitor) || (false == oHardwareMonitor.IsSupported))
            {
                // Throwing instead of returning lets the tick handler treat a missing or
                // unsupported monitor as a failed refresh.
                throw new NotSupportedException();
            }

            // do operation
            oHardwareMonitor.ReadClock(out pCurrentBaseClock, out pCurrentCorePStateRatio);
        }
        #endregion
        #endregion
    }
}
