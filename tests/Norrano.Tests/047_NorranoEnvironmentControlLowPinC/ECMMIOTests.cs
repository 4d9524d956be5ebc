using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT86xxModel.MMIO;
using Norrano.Win32.YCC.IO;
using Xunit;

namespace Norrano.Tests.EnvironmentControlLowPinCount
{
    /// <summary>
    /// The ITE EC MMIO classes over the stand-in's physical memory: each test seeds its own bank-0 window
    /// (ECMMIO register value 0x6A: 0xFA100000, 0x6B: 0xFB100000) with the vendor byte 0x90 at 0x58.
    /// </summary>
    public class ECMMIOTests
    {
        private static void WriteBank0(uint baseAddress, int offset, byte value)
        {
            var memory = new NativeYccUnmanagedMemoryStream();

            Assert.True(memory.Mount(baseAddress, 0x100));
            try
            {
                memory.WriteByte(0x58, 0x90);
                memory.WriteByte(offset, value);
            }
            finally
            {
                memory.Unmount();
            }
        }

        private static byte ReadBank0(uint baseAddress, int offset)
        {
            var memory = new NativeYccUnmanagedMemoryStream();
            bool success;

            Assert.True(memory.Mount(baseAddress, 0x100));
            try
            {
                return memory.ReadByte(offset, out success);
            }
            finally
            {
                memory.Unmount();
            }
        }

        [Fact]
        public void IT8688ECMMIO_AutomaticModeAndClosedLoop_KeepTheOtherPwmControlBits()
        {
            WriteBank0(0xFA100000, 0x15, 0x05);    // PWMC_Fan1: manual, closed loop, sensor 1
            WriteBank0(0xFA100000, 0x16, 0x81);    // PWMC_Fan2: automatic, sensor 1
            var controller = new IT8688ECMMIO(ChipModels.IT8688E, 0, 0x6A);

            Assert.True(controller.SetFanControlPWMModeOperationSelection(0, FanControlPWMModeOperationSelection.Automatic));
            Assert.True(controller.EnableTachometerClosedLoopMode(1, true));

            Assert.Equal(0x85, ReadBank0(0xFA100000, 0x15));
            Assert.Equal(0x85, ReadBank0(0xFA100000, 0x16));
        }

        [Fact]
        public void IT8689ECMMIOeSPI_AutomaticMode_KeepsTheOtherPwmControlBits()
        {
            WriteBank0(0xFB100000, 0x15, 0x05);    // PWMC_Fan1: manual, closed loop, sensor 1
            var controller = new IT8689ECMMIOeSPI(ChipModels.IT8689E, 0, 0x6B);

            Assert.True(controller.SetFanControlPWMModeOperationSelection(0, FanControlPWMModeOperationSelection.Automatic));

            Assert.Equal(0x85, ReadBank0(0xFB100000, 0x15));
        }
    }
}
