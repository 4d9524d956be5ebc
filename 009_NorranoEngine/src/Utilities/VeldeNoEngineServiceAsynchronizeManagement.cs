/*
 * Watches a Windows service through the ServiceController `m_serviceMgr` held by the base class,
 * and raises `Running` and `Stopped` when the service reaches those states. The constructor starts
 * a monitor BackgroundWorker, seeded with the current `Status`, that waits in turn for `Running`
 * and `Stopped`; it reports each confirmed arrival as progress, and the progress handler turns
 * that into the matching event. A second worker, given one target state, polls `Status` every 100
 * ms until it matches or is cancelled, then signals an AutoResetEvent so a restart can wait for
 * the old run. `Start` acts only on a service that is exactly `Stopped`, and `Dispose` cancels and
 * disposes both workers and the controller.
 */
using System;
using System.ComponentModel;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using System.ServiceProcess;
using System.Security.Principal;
using System.Threading;
using System.Timers;

namespace Norrano.Engine.Utilities
{
    [Serializable()]
    public class VeldeNoEngineServiceAsynchronizeManagement : VeldeNoEngineServiceManagement, IDisposable
    {
        #region Fields

        /// <summary>
        /// Worker for a single wait on one target state. `StartAsyncProcedure` creates it on first
        /// use and reuses it afterwards.
        /// </summary>
        BackgroundWorker m_serviceControlBackgroundWorker;
        /// <summary>
        /// Set by the control worker whenever its poll loop ends. `StartAsyncProcedure` waits on it
        /// after cancelling a busy run, so the old loop can finish before the worker is restarted.
        /// </summary>
        AutoResetEvent m_resetEvent;
        /// <summary>
        /// Worker started from the constructor that keeps running until it is cancelled, reporting
        /// each `Running` or `Stopped` transition it confirms.
        /// </summary>
        BackgroundWorker m_serviceMonitorBackgroundWorker;

        #endregion

        #region Events

        /// <summary>
        /// Raised with `this` as sender and the worker's event args, so handlers can read the
        /// reported state from `UserState`.
        /// </summary>
        public event EventHandler Running;
        public event EventHandler Stopped;

        #endregion

        #region Constructor/Destructor

        public VeldeNoEngineServiceAsynchronizeManagement()
        {
            IsDisposed = false;

            // The base `Status` at construction picks the first state the monitor waits for. For
            // example, if the service is `Stopped`, the monitor first waits for `Running`.
            StartWork4ServiceMonitor(Status);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Becomes true after the first `Dispose` call, and any later call returns at once.
        /// </summary>
        public bool IsDisposed { get; protected set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Refreshes the controller first, so the check uses the live status and not a cached one.
        /// Any state other than `Stopped` (StartPending, Running, Paused and so on) makes the call
        /// a no-op. A failure in `ServiceController.Start` is written to the console and is not
        /// rethrown, so callers get no error signal.
        /// </summary>
        public override void Start(double timeout)
        {
            if (null == m_serviceMgr)
            {
                return;
            }

            m_serviceMgr.Refresh();
            if (ServiceControllerStatus.Stopped != m_serviceMgr.Status)
            {
                return;
            }

            try
            {
                // Start the service, and if the service cannot be started, then fail with an exception.
                //
                m_serviceMgr.Start();

                // Confirm the service was started by printing a message to the console. 
                Console.WriteLine("The {0} service status is now set to {1}.",
                    ServiceName, m_serviceMgr.Status.ToString());
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        /// <summary>
        /// Only requests cancellation and does not wait. The worker notices on its next poll,
        /// within about 100 ms, and then sets `m_resetEvent`.
        /// </summary>
        public void CencelServiceControlNotify()
        {
            if (null == m_serviceControlBackgroundWorker)
            {
                return;
            }

            m_serviceControlBackgroundWorker.CancelAsync();
        }

        /// <summary>
        /// Returns false when the control worker has never been created.
        /// </summary>
        public bool IsServiceControlBackgroundWorkerRunning()
        {
            if (null == m_serviceControlBackgroundWorker)
            {
                return false;
            }

            return m_serviceControlBackgroundWorker.IsBusy;
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Event Handling Method

        /// <summary>
        /// Forwards to `Running` subscribers with `this` as sender, replacing the incoming sender.
        /// The call is a no-op when there are no subscribers.
        /// </summary>
        protected void OnRunning(object sender, RunWorkerCompletedEventArgs e)
        {
            if (null == Running)
            {
                return;
            }

            Running(this, e);
        }
        protected void OnStopped(object sender, RunWorkerCompletedEventArgs e)
        {
            if (null == Stopped)
            {
                return;
            }

            Stopped(this, e);
        }

        /// <summary>
        /// Overload used by the monitor's progress path. The `ProgressChangedEventArgs` are passed
        /// through unchanged, so `UserState` still holds the state.
        /// </summary>
        protected void OnRunning(object sender, ProgressChangedEventArgs e)
        {
            if (null == Running)
            {
                return;
            }

            Running(this, e);
        }
        protected void OnStopped(object sender, ProgressChangedEventArgs e)
        {
            if (null == Stopped)
            {
                return;
            }

            Stopped(this, e);
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// With `disposing` false only the flag is set, and no worker or controller is touched.
        /// `CancelAsync` does not wait, so a worker loop may still be running when its worker is
        /// disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (IsDisposed)
            {
                return;
            }

            if (disposing)
            {
                if (null != m_serviceMgr)
                {
                    m_serviceMgr.Dispose();
                }

                if (null != m_serviceControlBackgroundWorker)
                {
                    if (m_serviceControlBackgroundWorker.IsBusy)
                    {
                        m_serviceControlBackgroundWorker.CancelAsync();
                    }
                    m_serviceControlBackgroundWorker.Dispose();
                }

                if (null != m_serviceMonitorBackgroundWorker)
                {
                    if (m_serviceMonitorBackgroundWorker.IsBusy)
                    {
                        m_serviceMonitorBackgroundWorker.CancelAsync();
                    }
                    m_serviceMonitorBackgroundWorker.Dispose();
                }
            }

            IsDisposed = true;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Waits asynchronously for `Stopped` or `Running` only, and only when the matching event
        /// has a subscriber. Any other target, or no subscriber, returns without starting anything.
        /// A busy run is cancelled and given up to 2 s to signal; `Reset` then clears the event so
        /// the next wait starts unsignalled.
        /// </summary>
        private void StartAsyncProcedure(ServiceControllerStatus targetState)
        {
            bool bIsRegistered = false;

            switch (targetState)
            {
                case ServiceControllerStatus.Stopped:
                    bIsRegistered = (null != Stopped);
                    break;
                case ServiceControllerStatus.Running:
                    bIsRegistered = (null != Running);
                    break;
                default:
                    break;
            }

            if (false == bIsRegistered)
            {
                return;
            }

            if (null == m_serviceControlBackgroundWorker)
            {
                m_serviceControlBackgroundWorker = new BackgroundWorker();
            }

            if (null == m_resetEvent)
            {
                m_resetEvent = new AutoResetEvent(false);
            }

            if (m_serviceControlBackgroundWorker.IsBusy)
            {
                m_serviceControlBackgroundWorker.CancelAsync();

                m_resetEvent.WaitOne(TimeSpan.FromSeconds(2.0));
                m_resetEvent.Reset();
            }

            m_serviceControlBackgroundWorker.WorkerSupportsCancellation = true;
            m_serviceControlBackgroundWorker.WorkerReportsProgress = false;
            m_serviceControlBackgroundWorker.DoWork += new DoWorkEventHandler(ServiceControlBackgroundWorker_DoWork);
            m_serviceControlBackgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(ServiceControlBackgroundWorker_RunWorkerCompleted);

            // The target travels as `e.Argument` and is cast back to `ServiceControllerStatus` in
            // `ServiceControlBackgroundWorker_DoWork`.
            m_serviceControlBackgroundWorker.RunWorkerAsync(targetState);
        }

        /// <summary>
        /// Polls the base `Status` every 100 ms. For example, with target `Running` while the
        /// service is StartPending, it loops until `Status` reads `Running`, stores `Running` in
        /// `e.Result` and exits. Cancellation exits with no result. Both paths reach the `Set`
        /// below.
        /// </summary>
        private void ServiceControlBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker bw = null;
            ServiceControllerStatus stopStatus = ServiceControllerStatus.Stopped;

            stopStatus = (ServiceControllerStatus)e.Argument;
            bw = sender as BackgroundWorker;
            if (null == bw)
            {
                return;
            }

            while (!bw.CancellationPending)
            {
                if (Status == stopStatus)
                {
                    e.Result = stopStatus;
                    break;
                }

                Thread.Sleep(100);
            }
            // Signals on both the match path and the cancelled path, which lets
            // `StartAsyncProcedure`'s `WaitOne` return before its 2 s timeout.
            m_resetEvent.Set();
        }
        private void ServiceControlBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }


        /// <summary>
        /// Returns at once when the monitor is already busy, so only one monitor loop runs per
        /// instance.
        /// </summary>
        private void StartWork4ServiceMonitor(ServiceControllerStatus currentState)
        {
            if (null == m_serviceMonitorBackgroundWorker)
            {
                m_serviceMonitorBackgroundWorker = new BackgroundWorker();
            }

            if (m_serviceMonitorBackgroundWorker.IsBusy)
            {
                return;
            }

            m_serviceMonitorBackgroundWorker.WorkerSupportsCancellation = true;
            m_serviceMonitorBackgroundWorker.WorkerReportsProgress = true;
            m_serviceMonitorBackgroundWorker.DoWork += new DoWorkEventHandler(ServiceMonitorBackgroundWorker_DoWork);
            m_serviceMonitorBackgroundWorker.ProgressChanged += new ProgressChangedEventHandler(ServiceMonitorBackgroundWorker_ProgressChanged);
            m_serviceMonitorBackgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(ServiceMonitorBackgroundWorker_RunWorkerCompleted);

            m_serviceMonitorBackgroundWorker.RunWorkerAsync(currentState);
        }
        /// <summary>
        /// The loop sees cancellation only after its current `WaitForStatus` returns, which can
        /// take up to 5 s.
        /// </summary>
        private void StopWork4ServiceMonitor()
        {
            if (null == m_serviceMonitorBackgroundWorker)
            {
                return;
            }

            if (false == m_serviceMonitorBackgroundWorker.IsBusy)
            {
                return;
            }

            m_serviceMonitorBackgroundWorker.CancelAsync();
        }

        /// <summary>
        /// Turns the starting state into the first state to wait for. Stopped, StartPending,
        /// ContinuePending and Paused wait for `Running`; Running and StopPending wait for
        /// `Stopped`; PausePending waits for `Paused`. Any other value ends the worker without
        /// monitoring.
        /// </summary>
        private void ServiceMonitorBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            bool bIsMonintorCurrentStatus = false;
            BackgroundWorker bw = null;
            ServiceControllerStatus wantedState = ServiceControllerStatus.Stopped;
            ServiceControllerStatus currentState = ServiceControllerStatus.Stopped;
            ServiceControllerStatus targetState = ServiceControllerStatus.Stopped;

            bw = sender as BackgroundWorker;
            if (null == bw)
            {
                return;
            }

            wantedState = (ServiceControllerStatus)e.Argument;
            currentState = wantedState;
            switch (wantedState)
            {
                case ServiceControllerStatus.StopPending:
                    targetState = ServiceControllerStatus.Stopped;
                    bIsMonintorCurrentStatus = true;
                    break;
                case ServiceControllerStatus.Stopped:
                    targetState = ServiceControllerStatus.Running;
                    bIsMonintorCurrentStatus = true;
                    break;
                case ServiceControllerStatus.StartPending:
                    targetState = ServiceControllerStatus.Running;
                    bIsMonintorCurrentStatus = true;
                    break;
                case ServiceControllerStatus.Running:
                    targetState = ServiceControllerStatus.Stopped;
                    bIsMonintorCurrentStatus = true;
                    break;
                case ServiceControllerStatus.ContinuePending:
                    targetState = ServiceControllerStatus.Running;
                    bIsMonintorCurrentStatus = true;
                    break;
                case ServiceControllerStatus.PausePending:
                    targetState = ServiceControllerStatus.Paused;
                    bIsMonintorCurrentStatus = true;
                    break;
                case ServiceControllerStatus.Paused:
                    targetState = ServiceControllerStatus.Running;
                    bIsMonintorCurrentStatus = true;
                    break;
                default:
                    bIsMonintorCurrentStatus = false;
                    break;
            }

            if (false == bIsMonintorCurrentStatus)
            {
                return;
            }

            try
            {
                // Each wait is capped at 5 s so cancellation is checked at least that often. The
                // timeout exception from `WaitForStatus` is swallowed, and the loop simply checks
                // again.
                TimeSpan serviceControlTimeout = TimeSpan.FromMilliseconds(5000.0);
                while (!bw.CancellationPending)
                {
                    try
                    {
                        m_serviceMgr.WaitForStatus(targetState, serviceControlTimeout);
                    }
                    catch
                    {
                    }

                    // On a match, the target flips after a report: `Stopped` is reported and the
                    // next wait is for `Running`, and vice versa. As a result, each start or stop
                    // is reported once rather than on every pass.
                    if (Status == targetState)
                    {
                        currentState = targetState;
                        switch(currentState)
                        {
                            case ServiceControllerStatus.Stopped:
                                m_serviceMgr.Refresh();
                                // If the refreshed controller disagrees with `Status`, the target
                                // stays the same and the loop waits again without reporting.
                                if (ServiceControllerStatus.Stopped != m_serviceMgr.Status)
                                {
                                    continue;
                                }

                                bw.ReportProgress(0, currentState);

                                targetState = ServiceControllerStatus.Running;

                                continue;
                            case ServiceControllerStatus.Running:
                                m_serviceMgr.Refresh();
                                if (ServiceControllerStatus.Running == m_serviceMgr.Status)
                                {
                                    bw.ReportProgress(0, currentState);

                                    targetState = ServiceControllerStatus.Stopped;
                                }

                                continue;
                            // Reaching `Paused` raises no event and only sets the next wait to
                            // `Running`.
                            case ServiceControllerStatus.Paused:
                                targetState = ServiceControllerStatus.Running;

                                continue;
                            default:
                                continue;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Any exception that escapes the loop ends monitoring for good. It is only logged,
                // and no event reports it.
                Console.WriteLine(exception);
            }
        }
        /// <summary>
        /// `UserState` carries the confirmed state. `Stopped` raises `Stopped`, `Running` raises
        /// `Running`, and other values are ignored.
        /// </summary>
        private void ServiceMonitorBackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            ServiceControllerStatus stopStatus = ServiceControllerStatus.Stopped;
            stopStatus = (ServiceControllerStatus)e.UserState;

            switch (stopStatus)
            {
                case ServiceControllerStatus.Stopped:
                    OnStopped(this, e);
                    break;
                case ServiceControllerStatus.Running:
                    OnRunning(this, e);
                    break;
            }
        }
        private void ServiceMonitorBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }
        #endregion
    }
}
