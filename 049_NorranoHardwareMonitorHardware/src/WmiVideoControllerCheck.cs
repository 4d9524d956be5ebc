using System;
using System.Timers;

namespace Norrano.HardwareMonitor.Hardware
{
    namespace GraphicsCard
    {
        /// <summary>
        ///  hardware monitor timer class
        /// </summary>
        public class WmiVideoControllerCheck
        {
            /// <summary>
            /// get or set the timer interval
            /// </summary>
            public double Interval
            {
                get
                {
                    return m_interval;
                }
                set
                {
                    if (m_interval == value)
                    {
                        return;
                    }
                    m_interval = value;
                    // A stopped or never started timer only stores the value, and the next Start
                    // picks it up.
                    if (!IsRunning())
                    {
                        return;
                    }
                    // Restarting resets the countdown, so the next tick comes a full new interval
                    // after this call.
                    StartTimer(m_interval);
                }
            }
            /// <summary>
            /// get the current status of object
            /// </summary>
            public bool IsDisposed { get; protected set; }
            /// <summary>
            /// the driver unavailable to available state changed event
            /// </summary>
            public event EventHandler<WmiVideoControllerDriverAvailabilityChangedEventArgs> DriverAvailabilityChanged;
            /// <summary>
            /// constructor
            /// </summary>
            public WmiVideoControllerCheck()
            {
                // The default interval is 5 seconds, given as 5000 ms because System.Timers.Timer
                // takes milliseconds.
                m_interval = TimeSpan.FromSeconds(5).TotalMilliseconds;
                m_hardwareMonitorTimer = null;
                m_videoControllerInspector = null;
                IsDisposed = false;
            }
            /// <summary>
            /// Start the timer
            /// </summary>
            /// <returns>the result</returns>
            public bool Start()
            {
                var bSucceed = false;
                if(m_videoControllerInspector == null)
                {
                    m_videoControllerInspector = new WmiVideoControllerInspection();
                }
                // No timer is created or started when a video controller is already found, and false is
                // returned.
                if(m_videoControllerInspector.IsAnyExist())
                {
                    return bSucceed;
                }
                try
                {
                    StartTimer(Interval);
                    bSucceed = true;
                }
                catch
                {
                    // Any exception from creating or starting the timer is reported as false
                    // rather than thrown.
                    bSucceed = false;
                }
                return bSucceed;
            }
            /// <summary>
            /// Stop the timer
            /// </summary>
            public void Stop()
            {
                if(m_hardwareMonitorTimer == null)
                {
                    return;
                }
                m_hardwareMonitorTimer.Stop();
            }

            /// <summary>
            /// check current timer is started
            /// </summary>
            /// <returns>checking result</returns>
            public bool IsRunning()
            {
                var bSucceed = false;
                
                if(m_hardwareMonitorTimer == null)
                {
                    return bSucceed;
                }
                bSucceed = m_hardwareMonitorTimer.Enabled;
                return bSucceed;
            }
            /// <summary>
            /// check current driver exist
            /// </summary>
            /// <returns>checking result</returns>
            public bool IsAnyExist()
            {
                if (m_videoControllerInspector == null)
                {
                    m_videoControllerInspector = new WmiVideoControllerInspection();
                }
                return m_videoControllerInspector.IsAnyExist();
            }

            /// <summary>
            /// Releases all resources used by this object.
            /// </summary>
            public void Dispose()
            {       
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            /// <summary>
            ///  do the stuff
            /// </summary>
            /// <param name="bDriverExist">driver exist info</param>
            protected void OnDriverAvailabilityChanged(bool bDriverExist)
            {
                // With no subscribers, no event args are allocated.
                if (DriverAvailabilityChanged == null)
                {
                    return;
                }
                var data = new WmiVideoControllerDriverAvailabilityChangedEventArgs();
                data.DriverAvailabile = bDriverExist;
                DriverAvailabilityChanged(this, data);
            }
            /// <summary>
            /// do the stuff to clean the resource
            /// </summary>
            /// <param name="bDisposing"></param>
            protected virtual void Dispose(bool bDisposing)
            {
                // Once disposed, repeated calls do nothing.
                if (IsDisposed == true)
                    return;
                if (bDisposing)
                {
                    if (m_hardwareMonitorTimer != null)
                    {
                        m_hardwareMonitorTimer.Stop();
                        m_hardwareMonitorTimer.Dispose();
                        m_hardwareMonitorTimer = null;
                    }
                }
                IsDisposed = true;
            }
            /// <summary>
            /// start the timer
            /// </summary>
            /// <param name="newInterval">the interval</param>
            private void StartTimer(double newInterval)
            {
                // The Elapsed handler is attached only when the timer is created, so restarts
                // never attach it twice.
                if (m_hardwareMonitorTimer == null)
                {
                    m_hardwareMonitorTimer = new Timer();
                    m_hardwareMonitorTimer.Elapsed += HardwareMonitorTimer_Elapsed;
                }
                else
                {
                    m_hardwareMonitorTimer.Enabled = false;
                }
                m_hardwareMonitorTimer.Interval = newInterval;
                m_hardwareMonitorTimer.Start();
            }

            /// <summary>
            /// event handler
            /// </summary>
            /// <param name="sender">sender object ref</param>
            /// <param name="e">event args</param>
            private void HardwareMonitorTimer_Elapsed(object sender, ElapsedEventArgs e)
            {
                Timer sender_op = null;

                sender_op = sender as Timer;
                if (sender_op == null)
                {
                    return;
                }
                // Stopping before the WMI query keeps AutoReset from raising another tick while
                // this one is still querying. The Start below restarts the countdown, so ticks are
                // the interval plus the query time apart: 5000 ms plus a 300 ms query gives about
                // 5300 ms.
                sender_op.Stop();
                // Polling ends at the first tick that finds a video controller. Listeners then get
                // one notification carrying true, and the timer stays stopped. Until that happens,
                // the timer is restarted after each check.
                if(IsAnyExist())
                {
                    OnDriverAvailabilityChanged(true);
                    return;
                }
                sender_op.Start();
            }
            /// <summary>
            /// instance variable
            /// </summary>
            private double          m_interval;
            private System.Timers.Timer  m_hardwareMonitorTimer;
            private WmiVideoControllerInspection m_videoControllerInspector;
        }
    }
}
