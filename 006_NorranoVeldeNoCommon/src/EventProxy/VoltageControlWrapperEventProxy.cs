using System;
using Norrano.VeldeNo.Common.Overclock.Voltage;

namespace Norrano.VeldeNo.Common.EventProxy
{
    /// <summary>
    /// A proxy class to bring the event handler inside the destination process.
    /// </summary>
    [Serializable]
    public class VoltageControlWrapperEventProxy : MarshalByRefObject, IVoltageControlEventHandler
    {
        /// <summary>
        /// Raised in this process when a remote source calls LocallyHandleTuningConfigDataChanged
        /// through the remoting proxy.
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// Raises the specified event to local process
        /// </summary>
        public void LocallyHandleTuningConfigDataChanged(object sender, EventArgs e)
        {
            // Skipped when nothing subscribed, so a callback with no listeners is a no-op and does
            // not throw.
            if (Changed != null)
            {
                Changed(sender, e);
            }
        }

        /// <summary>
        /// initial lifetime service
        /// </summary>
        public override object InitializeLifetimeService()
        {
            // A null lease means the remoting lifetime service never expires this object, so
            // remote callbacks keep working for the life of the process.
            return null;
        }
    }
}
