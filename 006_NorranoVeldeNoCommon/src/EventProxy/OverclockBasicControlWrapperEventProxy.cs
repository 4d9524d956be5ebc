using System;
using Norrano.VeldeNo.Common.Overclock;

namespace Norrano.VeldeNo.Common.EventProxy
{
    /// <summary>
    /// A proxy class to bring the event handler inside the destination process.
    /// </summary>
    [Serializable]
    public class OverclockBasicControlWrapperEventProxy : MarshalByRefObject, IOverclockBasicControlEventHandler
    {
        public event EventHandler Changed;

        /// <summary>
        /// Raises the specified event to local process
        /// </summary>
        public void LocallyHandleChanged(object sender, EventArgs e)
        {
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
            return null;
        }
    }
}
