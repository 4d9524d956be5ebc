using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.CoordinateSystem;
using Norrano.Win32.YCC.IO;
using Xunit;

namespace Norrano.Tests.EnvironmentControlLowPinCount
{
    /// <summary>
    /// The ITE H2RAM smart-fan classes over the stand-in's physical memory: each test seeds its own
    /// window (IT8795E register value 0x21: 0xFC310000, fan space at +0x900).
    /// </summary>
    public class H2RamCoordinateSystemTests
    {
        [Fact]
        public void V0100_Update_GivesTheFanDutiesAsControlData()
        {
            var memory = new NativeYccUnmanagedMemoryStream();
            Assert.True(memory.Mount(0xFC310900, 0x100));
            try
            {
                memory.WriteByte(0x00, 1);        // content version 1.0
                memory.WriteByte(0x01, 0);
                memory.WriteByte(0x16, 0x80);     // PWM1..PWM3 duties
                memory.WriteByte(0x18, 0x40);
                memory.WriteByte(0x1A, 0x20);
            }
            finally
            {
                memory.Unmount();
            }
            var controller = new ITH2RamSmartFanCoordinateSystemV0100(ChipModels.IT8795E, 0x0A40, 0x21, 1);
            var duties = new List<float>();
            var speeds = new List<float>();

            controller.Update();
            controller.GetHardwareMonitor(SensorTypes.Control, ref duties);
            controller.GetHardwareMonitor(SensorTypes.Fan, ref speeds);

            Assert.Equal(new[] { 128f, 64f, 32f }, duties);
            Assert.Empty(speeds);                 // V0100 lists no fan speed offsets
        }
    }
}
