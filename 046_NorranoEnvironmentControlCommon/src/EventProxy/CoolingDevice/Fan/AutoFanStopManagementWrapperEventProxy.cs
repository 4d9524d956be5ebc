/*
 * Relays Changed and PollingTimeChanged events, re-raising each with its original sender and
 * arguments. Returning null from InitializeLifetimeService gives a remoting proxy an unlimited
 * lease.
 */
using System;

namespace Norrano.EnvironmentControl.Common.EventProxy.CoolingDevice.Fan
{
    [Serializable]
    public class AutoFanStopManagementWrapperEventProxy : MarshalByRefObject
    {
        public void LocallyHandleChanged(object sender, EventArgs e)
        {
            // The null check skips raising the event when it has no subscribers.
            if (this.Changed != null)
            {
                Changed(sender, e);
            }
        }
        public void LocallyHandlePollingTimeChanged(object sender, EventArgs e)
        {
            if (this.PollingTimeChanged != null)
            {
                PollingTimeChanged(sender, e);
            }
        }
        /// <summary>
        /// In .NET Remoting, a null lease means the object is not disconnected when a lease
        /// expires.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
        public event EventHandler Changed;
        public event EventHandler PollingTimeChanged;
    }
}
