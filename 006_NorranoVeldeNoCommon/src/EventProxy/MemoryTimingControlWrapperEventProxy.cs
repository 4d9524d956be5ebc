using System;
using Norrano.VeldeNo.Common.Overclock.Memory;

namespace Norrano.VeldeNo.Common.EventProxy
{
    /// <summary>
    /// A proxy class to bring the event handler inside the destination process.
    /// </summary>
    [Serializable]
    public class MemoryTimingControlWrapperEventProxy : MarshalByRefObject, IMemoryTimingControlEventHandler
    {
        /// <summary>
        /// Raised in this process when a remote source calls LocallyHandleChanged through the
        /// remoting proxy.
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// Raises the specified event to local process
        /// </summary>
        public void LocallyHandleChanged(object sender, EventArgs e)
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
            // A null lease means the remoting lifetime service never expires this object, so the
            // remote side can call back for as long as the process lives.
            return null;
        }
    }
}
