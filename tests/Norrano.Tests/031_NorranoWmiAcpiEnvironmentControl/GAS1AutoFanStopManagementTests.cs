using Norrano.WmiAcpi.EnvironmentControl.CoolingDevice.Fan.AutoFanStopMode;
using Xunit;

namespace Norrano.Tests.WmiAcpi.EnvironmentControl
{
    public class GAS1AutoFanStopManagementTests
    {
        // Auto fan stop job as 045 calls it: one shared manager; without the firmware method
        // (no WMI here) it is unsupported and every read/write fails with zeroed outputs.
        [Fact]
        public void Instance_WithoutFirmwareInterface_IsSharedAndRefusesReadsAndWrites()
        {
            GAS1AutoFanStopManagement manager = GAS1AutoFanStopManagement.Instance;
            int off, on;
            uint status;

            Assert.Same(manager, GAS1AutoFanStopManagement.Instance);
            Assert.False(manager.IsSupported);
            Assert.False(manager.IsEnable(0));
            Assert.False(manager.Enable(0, true));
            Assert.False(manager.ReadStatus(0, out status));
            Assert.Equal(0u, status);
            Assert.False(manager.ReadTemperatureLimit(0, out off, out on));
            Assert.Equal(0, off + on);
            Assert.False(manager.WriteTemperatureLimit(0, 40, 50));
        }
    }
}
