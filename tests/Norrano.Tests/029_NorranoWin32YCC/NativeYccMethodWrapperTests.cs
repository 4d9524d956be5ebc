using System;
using System.Collections.Generic;
using Norrano.Win32.YCC;
using Norrano.Win32.YCC.IO;
using Xunit;

namespace Norrano.Tests.Win32YCC
{
    /// <summary>
    /// The YCC driver layer through its static wrapper, over the native stand-in board
    /// (stubs/board.ini: an Intel 300-series chipset, an 8-core CPU).
    /// </summary>
    public class NativeYccMethodWrapperTests
    {
        private const uint LpcBridgeConfigAddress = 0x8000F800;   // bus 0, device 31, function 0, register 0

        [Fact]
        public void PciConfigurationRead_LpcBridge_GivesTheBoardIds()
        {
            NativeYccMethodWrapper.gb_outpd(0xCF8, LpcBridgeConfigAddress);

            Assert.Equal(0xA3058086u, NativeYccMethodWrapper.gb_inpd(0xCFC));
        }

        [Fact]
        public void ReadMSR_SeededRegister_GivesTheBoardValue()
        {
            ulong value;

            Assert.Equal(0u, NativeYccMethodWrapper.ReadMSR(0xCE, out value));
            Assert.Equal(0x24u, (value >> 8) & 0xFF);     // MSR_PLATFORM_INFO: non-turbo ratio 36
            Assert.Equal(0x08u, (value >> 40) & 0xFF);    // minimum ratio 8, above bit 31
        }

        [Fact]
        public void WriteMSR_ThenReadMSR_GivesWhatWasWritten()
        {
            ulong original, written = 0x0000000000002A00, read;

            NativeYccMethodWrapper.ReadMSR(0x199, out original);
            try
            {
                Assert.Equal(0u, NativeYccMethodWrapper.WriteMSR(0x199, ref written));
                Assert.Equal(0u, NativeYccMethodWrapper.ReadMSR(0x199, out read));

                Assert.Equal(written, read);
            }
            finally
            {
                NativeYccMethodWrapper.WriteMSR(0x199, ref original);   // the board state is shared by every test
            }
        }

        [Fact]
        public void WriteMSR64_TwoEntries_ReadMSR64GivesLowAndHighHalves()
        {
            var written = new List<ulong> { 0x0000082F, 0x00000001 };
            var read = new List<ulong>();
            ulong original, whole;

            NativeYccMethodWrapper.ReadMSR(0x620, out original);
            try
            {
                Assert.Equal(0u, NativeYccV2Methods.WriteMSR64(0x620, written));
                Assert.Equal(0u, NativeYccV2Methods.ReadMSR64(0x620, ref read));
                Assert.Equal(written, read);

                NativeYccMethodWrapper.ReadMSR(0x620, out whole);
                Assert.Equal(0x000000010000082FUL, whole);

                Assert.Equal(1u, NativeYccV2Methods.WriteMSR64(0x620, new List<ulong> { 1, 2, 3 }));
            }
            finally
            {
                NativeYccMethodWrapper.WriteMSR(0x620, ref original);
            }
        }

        [Fact]
        public void PortWrite_ThenRead_ThroughCmosIndexAndData()
        {
            NativeYccMethodWrapper.gb_outp(0x70, 0x40);
            NativeYccMethodWrapper.gb_outp(0x71, 0x5A);
            NativeYccMethodWrapper.gb_outp(0x70, 0x41);
            NativeYccMethodWrapper.gb_outp(0x71, 0x00);

            NativeYccMethodWrapper.gb_outp(0x70, 0x40);
            Assert.Equal(0x5A, NativeYccMethodWrapper.gb_inp(0x71));
        }

        [Fact]
        public void PortRead_NothingDecodes_GivesIdleBus()
        {
            Assert.Equal(0xFF, NativeYccMethodWrapper.gb_inp(0x3F0));
        }

        [Fact]
        public void UnsafeMemoryStream_EcamWindow_SameAsPortConfigurationSpace()
        {
            var stream = new UnsafeMemoryStream();
            bool ok;

            Assert.True(stream.MountMemory(0xE0000000UL + (31UL << 15), 0x100));
            try
            {
                Assert.Equal(0xA3058086u, stream.ReadUInt32(0, out ok));
                Assert.True(ok);
                Assert.False(stream.WriteUInt32(0xFE, 0));   // crosses the end of the window
            }
            finally
            {
                stream.UnmountMemory();
            }

            Assert.Equal(0UL, stream.MapMemoryLength);
        }
    }
}
