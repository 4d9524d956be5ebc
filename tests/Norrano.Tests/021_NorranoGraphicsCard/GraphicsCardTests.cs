using Microsoft.Win32;
using Norrano.GraphicsCard.Synchronization;
using Norrano.WinRegistry;
using Xunit;

namespace Norrano.Tests.GraphicsCard
{
    public class GraphicsCardTests
    {
        [Fact]
        public void GvVGAConfigSync_WritesOffsetsWithinInt16AndReadsThemBack()
        {
            string topPath, vgaPath;
            RegistryNorranoKeyPath.Get("VGA", true, out topPath, out vgaPath);
            Registry.LocalMachine.CreateSubKey(vgaPath).Dispose();
            const uint deviceVendorId = 0x248410DE, subSystemId = 0x404F1458;

            using (GvVGAConfigSync sync = new GvVGAConfigSync())
            {
                Assert.True(sync.Write(deviceVendorId, subSystemId, 7, 100, 200, 10, 5, 2, false));
                Assert.False(sync.Write(deviceVendorId, subSystemId, 7, 40000, 200, 10, 5, 2, false)); // beyond Int16

                int engine, memory, voltage, power, temperature;
                bool fanAuto;
                Assert.True(sync.Read(deviceVendorId, subSystemId, 7, out engine, out memory, out voltage, out power, out temperature, out fanAuto));
                Assert.Equal(new[] { 100, 200, 10, 5, 2 }, new[] { engine, memory, voltage, power, temperature });
                Assert.False(fanAuto);
            }
        }
    }
}
