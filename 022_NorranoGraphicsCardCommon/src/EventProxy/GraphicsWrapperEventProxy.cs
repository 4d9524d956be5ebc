/*
 * Relays vendor configuration-changed events through MarshalByRefObject proxies, so a subscriber
 * in another application domain can attach to a proxy's Changed event. LocallyHandleChanged has
 * the matching handler signature, so it can be attached to a wrapper's Changed event and re-raises
 * with the same sender and arguments. The NVIDIA and AMD proxies are identical apart from their
 * event types.
 */
namespace Norrano.GraphicsCard.Common.EventProxy
{
    using System;

    using Norrano.GraphicsCard.Common.Nvidia;
    using Norrano.GraphicsCard.Common.Amd;

    [Serializable]
    public class NvidiaGeForceGraphicsWrapperEventProxy : MarshalByRefObject
    {
        public event NvidiaGeForceConfigChangedEventHandler Changed;

        public void LocallyHandleChanged(object sender, NvidiaGeForceConfigChangedEventArgs e)
        {
            // Returning early when nobody has subscribed avoids invoking a null delegate.
            if (null == this.Changed) return;
            this.Changed(sender, e);
        }

        // Returns null to give this proxy an infinite remoting lifetime.
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }

    [Serializable]
    public class AmdRadeonGraphicsWrapperEventProxy : MarshalByRefObject
    {
        public event AmdRadeonConfigChangedEventHandler Changed;

        public void LocallyHandleChanged(object sender, AmdRadeonConfigChangedEventArgs e)
        {
            if (null == this.Changed) return;
            this.Changed(sender, e);
        }

        // Returns null to give this proxy an infinite remoting lifetime.
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
