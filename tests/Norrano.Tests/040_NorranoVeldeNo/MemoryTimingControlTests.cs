using System.Collections.Generic;
using System.Linq;

using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;
using Norrano.Diagnostics;
using Norrano.VeldeNo.Common.Overclock.Memory;
using Norrano.VeldeNo.Overclock.Memory;
using Norrano.Win32.YCC;
using Xunit;

namespace Norrano.Tests.VeldeNo
{
    /// <summary>
    /// 040's DRAM timings on the stand-in board's Coffee Lake (stubs/board.ini, "memory controller
    /// timings"): read from the MCHBAR registers, written through the overclocking mailbox.
    /// </summary>
    [Collection("Stand-in board")]
    public class MemoryTimingControlTests
    {
        private static Dictionary<MemoryTimingParameters, int> Read(MemoryTimingControl control)
        {
            List<MemoryTimingConfigData> list = new List<MemoryTimingConfigData>();
            control.GetConfig(ref list);
            return list.ToDictionary(d => d.Register, d => d.CurrentValue);
        }

        [Fact]
        public void TheTimingsAreReadFromTheMemoryControllerRegisters()
        {
            new HardwareAid().WriteProcessor("Intel", 0x000906ED);   // Coffee Lake, as [cpuid.0x1]
            try
            {
                MemoryTimingControl control = new MemoryTimingControl();
                Assert.True(control.IsSupported);

                List<MemoryTimingConfigData> list = new List<MemoryTimingConfigData>();
                control.GetConfig(ref list);

                Assert.Equal(new[] { MemoryTimingParameters.tCL, MemoryTimingParameters.tRP, MemoryTimingParameters.tRAS,
                    MemoryTimingParameters.tRTP, MemoryTimingParameters.tCKE, MemoryTimingParameters.tFAW, MemoryTimingParameters.tRFC },
                    list.Select(d => d.Register).ToArray());
                Assert.Equal(new[] { 15, 15, 36, 8, 6, 23, 374 }, list.Select(d => d.CurrentValue).ToArray());
                Assert.All(list, d => Assert.True(d.IsEditable));               // the mailbox takes realtime timing commands
                Assert.All(list, d => Assert.Equal(MemoryChannel.ChannelA, d.Channel));
            }
            finally
            {
                new HardwareAid().WriteProcessor(string.Empty, 0);
            }
        }

        [Fact]
        public void ASetWritesEachEditableTimingIntoItsRegisterField_AndSkipsTheOthers()
        {
            new HardwareAid().WriteProcessor("Intel", 0x000906ED);
            MemoryTimingControl control = new MemoryTimingControl();
            List<MemoryTimingConfigData> restore = new List<MemoryTimingConfigData>();
            control.GetConfig(ref restore);
            try
            {
                List<MemoryTimingConfigData> set = new List<MemoryTimingConfigData>()
                {
                    new MemoryTimingConfigData() { Register = MemoryTimingParameters.tCL, CurrentValue = 16, IsEditable = true },
                    new MemoryTimingConfigData() { Register = MemoryTimingParameters.tRFC, CurrentValue = 420, IsEditable = true },
                    new MemoryTimingConfigData() { Register = MemoryTimingParameters.tRP, CurrentValue = 17, IsEditable = false },
                };
                control.SetConfig(ref set);

                Dictionary<MemoryTimingParameters, int> read = Read(control);
                Assert.Equal(16, read[MemoryTimingParameters.tCL]);
                Assert.Equal(420, read[MemoryTimingParameters.tRFC]);
                Assert.Equal(15, read[MemoryTimingParameters.tRP]);             // not editable: not written
                Assert.Equal(0x01700000u, ReadPhysical(0xFED14070));             // tCWL 11 beside tCL 16 kept
                Assert.Equal(0x01A42080u, ReadPhysical(0xFED1423C));             // tREFI 8320 beside tRFC 420 kept
            }
            finally
            {
                control.SetConfig(ref restore);
                new HardwareAid().WriteProcessor(string.Empty, 0);
            }
        }

        [Fact]
        public void WithNoModuleInChannelAsSlots_ChannelBsRegisterBlockIsRead()
        {
            new HardwareAid().WriteProcessor("Intel", 0x000906ED);
            Assert.True(SMBusBaseAddress.Instance.Read(out uint ioBase));
            SMBusCommand smbus = new SMBusCommand(ioBase);
            try
            {
                WritePhysical(0xFED14470, 0x01710000);                  // channel B's ODT: tCL 17
                smbus.WriteByte(0x6C, 0x00, 0x00);                       // SPD page 0
                smbus.WriteByte(0xA0, 0x00, 0x00);                       // slot 0 reads empty (slot 1 is)

                Assert.Equal(17, Read(new MemoryTimingControl())[MemoryTimingParameters.tCL]);
            }
            finally
            {
                smbus.WriteByte(0x6C, 0x00, 0x00);
                smbus.WriteByte(0xA0, 0x00, 0x23);
                WritePhysical(0xFED14470, 0x016F0000);
                new HardwareAid().WriteProcessor(string.Empty, 0);
            }
        }

        [Fact]
        public void AProcessorWithoutARegisterLayoutIsNotSupported_AndGetAndSetLeaveEverythingAsItWas()
        {
            new HardwareAid().WriteProcessor("AMD", 0x00800F82);     // Zen+ on AM4: only FM2 has a layout
            try
            {
                MemoryTimingControl control = new MemoryTimingControl();
                Assert.False(control.IsSupported);

                List<MemoryTimingConfigData> list = new List<MemoryTimingConfigData>()
                {
                    new MemoryTimingConfigData() { Register = MemoryTimingParameters.tCL, CurrentValue = 20, IsEditable = true },
                };
                control.GetConfig(ref list);
                control.SetConfig(ref list);
                Assert.Single(list);
                Assert.Equal(0x016F0000u, ReadPhysical(0xFED14070));
            }
            finally
            {
                new HardwareAid().WriteProcessor(string.Empty, 0);
            }
        }

        private static unsafe void WritePhysical(uint address, uint value)
        {
            System.IntPtr p = NativeYccMethodWrapper.MapMem(address, 4);
            try
            {
                *(uint*)p.ToPointer() = value;
            }
            finally
            {
                NativeYccMethodWrapper.UnMapMem(p, 4);
            }
        }

        internal static unsafe uint ReadPhysical(uint address)
        {
            System.IntPtr p = NativeYccMethodWrapper.MapMem(address, 4);
            try
            {
                return *(uint*)p.ToPointer();
            }
            finally
            {
                NativeYccMethodWrapper.UnMapMem(p, 4);
            }
        }
    }
}
