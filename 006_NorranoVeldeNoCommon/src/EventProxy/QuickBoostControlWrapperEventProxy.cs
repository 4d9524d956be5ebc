using System;
using Norrano.VeldeNo.Common.Overclock.QuickBoost;

namespace Norrano.VeldeNo.Common.EventProxy
{
    /// <summary>
    /// A proxy class to bring the event handler inside the destination process.
    /// </summary>
    [Serializable]
    public class QuickBoostControlWrapperEventProxy : MarshalByRefObject, IQuickBoostControlEventHandler
    {
        /// <summary>
        /// Raised in this process with the level arguments passed unchanged from the remote caller.
        /// </summary>
        public event QuickBoostLevelChangedEventHandler LevelChanged;

        /// <summary>
        /// Raises the specified event to local process
        /// </summary>
        public void LocallyHandleQuickBoostLevelChanged(object sender, QuickBoostLevelChangedEventArgs e)
        {
            // Skipped when nothing subscribed, so a callback with no listeners is a no-op and does
            // not throw.
            if (LevelChanged != null)
            {
                LevelChanged(sender, e);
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
