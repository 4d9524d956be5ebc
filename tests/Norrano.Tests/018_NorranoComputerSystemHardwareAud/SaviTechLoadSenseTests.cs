using Norrano.ComputerSystemHardware.Audio.Amplifiers.Savitech;
using Xunit;

namespace Norrano.Tests.ComputerSystemHardware.Audio
{
    public class SaviTechLoadSenseTests
    {
        [Fact]
        public void TheJackCountersAndImpedanceLiveInTheAmplifiersRegistryKey()
        {
            using (SaviTechLoadSense loadSense = new SaviTechLoadSense())
            {
                Assert.Equal(@"SOFTWARE\SAVITECH\SVLoadSense\NORRANO\JDSense", loadSense.Subkey);
                Assert.True(loadSense.IsExist());

                uint before, after, impedance;
                Assert.True(loadSense.ReadJackPlug(out before));
                Assert.True(loadSense.WriteJackPlug());
                Assert.True(loadSense.ReadJackPlug(out after));
                Assert.Equal(before + 1, after);

                Assert.True(loadSense.WriteJackImpedance(32));
                Assert.True(loadSense.ReadJackImpedance(out impedance));
                Assert.Equal(32u, impedance);
            }
        }
    }
}
