using System;

namespace VeldeNoEngineService
{
    /// <summary>
    /// The Changed event the VeldeNo server objects raise after each write: each subscribed client
    /// module is called on its own, so a client that is gone can't hold up the others; it is dropped.
    /// </summary>
    public abstract class ChangedEventWrapper : MarshalByRefObject
    {
        public event EventHandler Changed;

        protected void OnChanged()
        {
            EventHandler handlers = Changed;
            if (handlers == null) return;

            foreach (EventHandler handler in handlers.GetInvocationList())
            {
                try
                {
                    handler.BeginInvoke(this, EventArgs.Empty, EndChanged, handler);
                }
                catch
                {
                    Changed -= handler;
                }
            }
        }

        private void EndChanged(IAsyncResult result)
        {
            EventHandler handler = (EventHandler)result.AsyncState;
            try
            {
                handler.EndInvoke(result);
            }
            catch
            {
                Changed -= handler;
            }
        }

        // Published for the life of the service.
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
