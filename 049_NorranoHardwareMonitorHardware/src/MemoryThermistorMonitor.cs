/*
 * Polls a DDR memory temperature through a DDRPmICWrapper on a System.Timers.Timer and publishes
 * it through DataAvailable, or returns it on demand through Read. Start and Read both call
 * InitObjects, which creates the wrapper once and reports whether it is supported; when it is not,
 * Start creates no timer and Read returns an empty list. Each tick stops the timer, reads one
 * entry titled "DDR" into a fresh list, raises the event with cloned items, and restarts only
 * while Status remains Running. Interval changes, Start, Stop, reads, ticks and Dispose share one
 * lock object.
 */
using Norrano.ComputerSystemHardware.Memory.PMIC;
using System;
using System.Collections.Generic;
using System.Timers;

namespace Norrano.HardwareMonitor.Hardware
{
    namespace Memory
    {
        /// <summary>
        ///  hardware monitor timer class
        /// </summary>
        public class MemoryThermistorMonitor : IThermistorMonitor, IDisposable
        {
            /// <summary>
            /// the event property
            /// </summary>
            public event EventHandler<TemperatureSensorDataAvailableEventArgs> DataAvailable;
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
                    // Setting the same value again returns here and does not restart a running
                    // timer.
                    if (m_interval == value)
                    {
                        return;
                    }
                    m_interval = value;
                    // A timer that is neither enabled nor marked Running just keeps the new value
                    // for the next Start.
                    if (!IsRunning())
                    {
                        return;
                    }
                    lock (m_resourceReadLocker)
                    {
                        // Restarts with the new interval, so the next tick is one full new
                        // interval away.
                        StartTimer(m_interval);
                        Status = HardwareMonitorTimerStatus.Running;
                    }
                }
            }
            /// <summary>
            /// get the current status of object
            /// </summary>
            public bool IsDisposed { get; protected set; }
            /// <summary>
            /// get the current status of timer 
            /// </summary>
            public HardwareMonitorTimerStatus Status { get; private set; }
            /// <summary>
            /// constructor
            /// </summary>
            public MemoryThermistorMonitor()
            {
                // Default of 5000 ms, the unit the timer's Interval uses.
                m_interval = TimeSpan.FromSeconds(5).TotalMilliseconds;
                m_hardwareMonitorTimer = null;
                m_ddrPmicManager = null;
                // Created once and never replaced; every method that touches the timer, the status
                // or the wrapper takes it.
                m_resourceReadLocker = new object();
                Status = HardwareMonitorTimerStatus.Stopped;
                IsDisposed = false;
            }

            /// <summary>
            /// Start the timer
            /// </summary>
            /// <returns>the result</returns>
            public bool Start()
            {
                var bSucceed = false;
                // An unsupported wrapper means no timer is created, Status is unchanged and false
                // is returned.
                if(!InitObjects())
                {
                    return bSucceed;
                }
                lock (m_resourceReadLocker)
                {
                    try
                    {
                        StartTimer(Interval);
                        bSucceed = true;
                        Status = HardwareMonitorTimerStatus.Running;
                    }
                    catch (Exception)
                    {
                        // An exception from creating or starting the timer, such as an interval of
                        // zero or less, leaves Status unchanged and returns false.
                        bSucceed = false;
                    }
                }
                return bSucceed;
            }
            /// <summary>
            /// Stop the timer
            /// </summary>
            public void Stop()
            {
                // There is no timer until a successful Start, so there is nothing to stop.
                if (m_hardwareMonitorTimer == null)
                {
                    return;
                }
                lock (m_resourceReadLocker)
                {
                    m_hardwareMonitorTimer.Stop();
                    // Set under the lock, so a later tick returns without reading and does not
                    // restart the timer.
                    Status = HardwareMonitorTimerStatus.Stopped;
                }
            }

            /// <summary>
            /// check current timer is started
            /// </summary>
            /// <returns>checking result</returns>
            public bool IsRunning()
            {
                var bSucceed = false;
                var bStatus = false;

                if (m_hardwareMonitorTimer == null)
                {
                    return bSucceed;
                }
                var bEnable = m_hardwareMonitorTimer.Enabled;
                bStatus = Status == HardwareMonitorTimerStatus.Running;
                // Enabled, or else marked Running; mid-tick the timer is stopped but Status is
                // Running, so the result is true.
                bSucceed = bEnable ? true : bStatus;
                return bSucceed;
            }
            /// <summary>
            /// do the stuff to get the latest sensor data
            /// </summary>
            /// <param name="pCurrentTemperatureSensorDatas">the sensor data container</param>
            public void Read(ref List<TemperatureSensorData> pCurrentTemperatureSensorDatas)
            {
                // A null container is ignored.
                if (pCurrentTemperatureSensorDatas == null)
                {
                    return;
                }
                if (pCurrentTemperatureSensorDatas.Count > 0)
                {
                    pCurrentTemperatureSensorDatas.Clear();
                }
                // The wrapper is created here if no Start has run; when it is unsupported the
                // already cleared container stays empty.
                if(!InitObjects())
                {
                    return;
                }
                lock (m_resourceReadLocker)
                {
                    // Taken under the lock, so a manual read never runs at the same time as a
                    // tick's read of the same wrapper.
                    RetrieveTemperatureSensorDatas(ref pCurrentTemperatureSensorDatas);
                }
            }
            /// in order to implement IDisposable interface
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
            /// <param name="sender">the sender</param>
            /// <param name="newTemperatureSensorDatas">the new sensor data container</param>
            protected void OnDataAvailable(object sender, List<TemperatureSensorData> newTemperatureSensorDatas)
            {
                // A local copy of the delegate, so a handler that unsubscribes after the null
                // check cannot leave a null to invoke.
                EventHandler<TemperatureSensorDataAvailableEventArgs> always_nullable_dataavailable = null;
                TemperatureSensorDataAvailableEventArgs oSensorDatasUpdate = null;

                // No event for an empty list, such as one left empty when the wrapper was missing.
                if (newTemperatureSensorDatas.Count == 0)
                {
                    return;
                }
                always_nullable_dataavailable = DataAvailable;
                if (always_nullable_dataavailable == null)
                {
                    return;
                }
                oSensorDatasUpdate = new TemperatureSensorDataAvailableEventArgs();
                foreach (TemperatureSensorData item in newTemperatureSensorDatas)
                {
                    // Handlers receive clones, not the entries built by the tick.
                    oSensorDatasUpdate.Data.Add((TemperatureSensorData)item.Clone());
                }
                if (oSensorDatasUpdate.Data.Count > 0)
                {
                    // Runs on the timer thread inside the tick's lock; other threads calling Read,
                    // Stop or Dispose wait for handlers to return.
                    always_nullable_dataavailable(sender, oSensorDatasUpdate);
                }
            }
            /// <summary>
            /// do the stuff to clean the resource
            /// </summary>
            /// <param name="bDisposing"></param>
            protected virtual void Dispose(bool bDisposing)
            {
                // The lock makes the disposed check and the release one step, so concurrent
                // Dispose calls release the timer once.
                lock (m_resourceReadLocker)
                {
                if (IsDisposed == true)
                    return;
                // The timer is stopped, disposed and cleared only on the Dispose() path.
                if (bDisposing)
                {
                    if (m_hardwareMonitorTimer != null)
                    {
                        m_hardwareMonitorTimer.Stop();
                        m_hardwareMonitorTimer.Dispose();
                        m_hardwareMonitorTimer = null;
                    }
                }
                // Stopped makes a tick that fires later return without reading.
                Status = HardwareMonitorTimerStatus.Stopped;
                IsDisposed = true;
                }
            }
            /// <summary>
            /// init necessary objects
            /// </summary>
            /// <returns></returns>
            private bool InitObjects()
            {
                // The wrapper is created on the first Start or Read and reused after that.
                if (m_ddrPmicManager == null)
                {
                    m_ddrPmicManager = new DDRPmICWrapper();
                }
                // Support is asked of the wrapper on every call, not cached here.
                return m_ddrPmicManager.IsSupported;
            }
            /// <summary>
            /// get the latest sensor data
            /// </summary>
            /// <param name="pCurrentTemperatureSensorDatas">the sensor data container</param>
            private void RetrieveTemperatureSensorDatas(ref List<TemperatureSensorData> pCurrentTemperatureSensorDatas)
            {
                // An int local, because ReadTemperature gives its reading through an int out
                // parameter, which is stored in Value as is.
                var DdrThermistorValue = 0;
                TemperatureSensorData oSensorData = null;

                if (pCurrentTemperatureSensorDatas == null)
                {
                    return;
                }
                if (pCurrentTemperatureSensorDatas.Count > 0)
                {
                    pCurrentTemperatureSensorDatas.Clear();
                }
                // Guards a call made before InitObjects has created the wrapper; the container is
                // then left empty.
                if (m_ddrPmicManager == null)
                {
                    return;
                }
                // Every read yields exactly one entry, titled "DDR".
                oSensorData = new TemperatureSensorData();
                m_ddrPmicManager.ReadTemperature(out DdrThermistorValue);
                oSensorData.Title = "DDR";
                oSensorData.Value = DdrThermistorValue;
                pCurrentTemperatureSensorDatas.Add(oSensorData);
            }
            /// <summary>
            /// start the timer
            /// </summary>
            /// <param name="newInterval">the interval</param>
            private void StartTimer(double newInterval)
            {
                // The timer is created and Elapsed is wired on the first call only, so the handler
                // is attached once.
                if (m_hardwareMonitorTimer == null)
                {
                    m_hardwareMonitorTimer = new Timer();
                    m_hardwareMonitorTimer.Elapsed += HardwareMonitorTimer_Elapsed;
                }
                else
                {
                    // Disabled before the interval changes, so Start begins a fresh countdown.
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
                List<TemperatureSensorData> CurrentTemperatureSensorDatas = null;

                sender_op = sender as Timer;
                if (sender_op == null)
                {
                    return;
                }
                lock (m_resourceReadLocker)
                {
                    // Stopped first, so no tick fires while this reading and its event run; the
                    // timer is restarted at the end.
                    sender_op.Stop();
                    // A tick that fired just before Stop or Dispose took the lock returns here
                    // without reading.
                    if (Status == HardwareMonitorTimerStatus.Stopped)
                    {
                        return;
                    }
                    CurrentTemperatureSensorDatas = new List<TemperatureSensorData>();
                    RetrieveTemperatureSensorDatas(ref CurrentTemperatureSensorDatas);                   
                    OnDataAvailable(this, CurrentTemperatureSensorDatas);
                    // Checked after the event because a handler on this thread can call Stop
                    // through the reentrant lock.
                    if (Status == HardwareMonitorTimerStatus.Running)
                    {
                        sender_op.Start();
                    }
                }
            }
            /// <summary>
            /// instance variable
            /// </summary>
            private double          m_interval;
            private System.Timers.Timer  m_hardwareMonitorTimer;
            /// <summary>
            /// Created in InitObjects; Dispose leaves it untouched.
            /// </summary>
            private DDRPmICWrapper m_ddrPmicManager;
            private object m_resourceReadLocker;
        }
    }
}
