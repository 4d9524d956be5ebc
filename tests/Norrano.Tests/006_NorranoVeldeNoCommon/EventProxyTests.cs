using Norrano.VeldeNo.Common.EventProxy;
using Norrano.VeldeNo.Common.Overclock.QuickBoost;
using Xunit;

namespace Norrano.Tests.VeldeNo.Common
{
    public class EventProxyTests
    {
        [Fact]
        public void TheQuickBoostProxyHandsTheRemoteLevelChangeToItsLocalSubscribers()
        {
            QuickBoostControlWrapperEventProxy proxy = new QuickBoostControlWrapperEventProxy();
            object sender = new object();
            QuickBoostLevels received = QuickBoostLevels.Unknow;
            object from = null;
            proxy.LevelChanged += (s, e) => { from = s; received = e.NewLevel; };

            proxy.LocallyHandleQuickBoostLevelChanged(sender, new QuickBoostLevelChangedEventArgs { NewLevel = QuickBoostLevels.PerformanceMode });

            Assert.Same(sender, from);
            Assert.Equal(QuickBoostLevels.One, received);
            Assert.Null(proxy.InitializeLifetimeService());
        }
    }
}
