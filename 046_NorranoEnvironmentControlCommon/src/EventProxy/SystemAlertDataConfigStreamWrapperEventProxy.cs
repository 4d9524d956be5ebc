/*
 * Forwards alert profile Changed, Created and Deleted notifications to local subscribers: each
 * LocallyHandle method re-raises its matching event with the same sender and arguments.
 */
using System;
using Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert;

namespace Norrano.EnvironmentControl.Common.EventProxy
{
    [Serializable]
    public class SystemAlertDataConfigStreamWrapperEventProxy : MarshalByRefObject, ISystemAlertDataConfigStreamEventHandler
    {
        public event SystemAlertEventHandler Changed;
        public event SystemAlertEventHandler Created;
        public event SystemAlertEventHandler Deleted;

        public void LocallyHandleChanged(object sender, SystemAlertEventArgs e)
        {
            // An event with no subscribers is null, and invoking it would throw, so the call is
            // skipped.
            if (Changed != null)
            {
                Changed(sender, e);
            }
        }

        public void LocallyHandleCreated(object sender, SystemAlertEventArgs e)
        {
            if (Created != null)
            {
                Created(sender, e);
            }
        }

        public void LocallyHandleDeleted(object sender, SystemAlertEventArgs e)
        {
            if (Deleted != null)
            {
                Deleted(sender, e);
            }
        }

        /// <summary>
        /// Returning null gives the remoting lease no expiry, so the proxy is not disconnected when
        /// a default lease would time out.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
