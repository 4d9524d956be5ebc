/*
 * Adds Running and Stopped notifications to the engine process start and stop provided by the base
 * class. After a real start or kill, it waits about 500 ms on a timer and then raises the matching
 * event. A call that finds no process manager, or finds the process already in the requested
 * state, returns without raising anything.
 */
using System;

namespace Norrano.Engine.GraphicsCard.ServiceProcess
{
    using System.Threading.Tasks;

    public class GraphicsCardServiceAsynchronizeManagement : GraphicsCardServiceManagement, IDisposable
    {
        public GraphicsCardServiceAsynchronizeManagement()
            : base()
        {
        }

        public event EventHandler Running;
        public event EventHandler Stopped;

        #region IDisposable Implements...
        public bool IsDisposed { get; protected set; }
        #endregion IDisposable Implements.

        public override void Start()
        {
            if (null == m_appProcessMgr)
            {
                return;
            }

            if (m_appProcessMgr.IsProcessExist())
            {
                return;
            }

            m_appProcessMgr.Start(true);

            // Start returns before the event fires. Running is raised from the continuation after
            // the delay, not on the caller's stack.
            Action action = () => OnRunning(this, EventArgs.Empty);
            Execute(action, 500);
        }

        public override void Stop()
        {
            if (null == m_appProcessMgr)
            {
                return;
            }

            if (!m_appProcessMgr.IsProcessExist())
            {
                return;
            }

            m_appProcessMgr.Kill();

            Action action = () => OnStopped(this, EventArgs.Empty);
            Execute(action, 500);
        }

        #region IDisposable Implements...
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only sets the flag; the events and the process manager are left as they are.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                IsDisposed = true;
            }
        }
        #endregion

        protected void OnRunning(object sender, EventArgs e)
        {
            if (null == Running)
            {
                return;
            }

            Running(sender, e);
        }

        protected void OnStopped(object sender, EventArgs e)
        {
            if (null == Stopped)
            {
                return;
            }

            Stopped(sender, e);
        }

        /// <summary>
        /// Because this is async void, the caller cannot await it or observe completion, and an
        /// exception thrown by the action surfaces on the continuation's context, not in Start or
        /// Stop.
        /// </summary>
        public async void Execute(Action action, int timeoutInMilliseconds)
        {
            await Task.Delay(timeoutInMilliseconds);
            action.Invoke();
        }

        private void Process_Exited(object sender, EventArgs e)
        {
            this.OnStopped(this, e);
        }
    }
}
