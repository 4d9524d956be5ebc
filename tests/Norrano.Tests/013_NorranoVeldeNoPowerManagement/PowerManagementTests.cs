using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Linq;

using Microsoft.Win32;
using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;
using Norrano.Diagnostics;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.PowerManagement;
using Norrano.VeldeNo.PowerManagement.PowerRegisterFomular;
using Norrano.VeldeNo.PowerManagement.Voltage.USB.Intel;
using Norrano.Win32.YCC;
using Norrano.WinRegistry;
using Xunit;

using UsbX299Placement = Norrano.VeldeNo.PowerManagement.Voltage.USB.Intel.BasinFalls.IntelX299SeriesPowerRegisterPlacementManagement;

namespace Norrano.Tests.VeldeNo.PowerManagement
{
    /// <summary>
    /// 013 over the stand-in board's voltage regulators (stubs/board.ini, "voltage regulators"):
    /// IR3520x controllers at SMBus 0x74 / 0x7E, NCT3933 DACs for the USB DAC-UP ports.
    /// </summary>
    [Collection("Stand-in board")]
    public class PowerManagementTests
    {
        [Fact]
        public void VoltagesAreReadFromTheX299Regulators_AndWrittenThroughTheirFormulaAndIndexTable()
        {
            new HardwareAid().WriteProcessor("Intel", 0x00050654);   // Skylake-X: the X299 (Basin Falls) placement
            Assert.True(SMBusBaseAddress.Instance.Read(out uint ioBase));
            SMBusCommand smbus = new SMBusCommand(ioBase);
            try
            {
                PowerManagementBase regulator = new PlatformVoltageManagement();   // as 040 reaches them
                Assert.True(regulator.IsSupported);

                List<TuningConfigData> read = new List<TuningConfigData>();
                Assert.True(regulator.Read(ref read));
                Assert.Equal(105000u, read.Single(d => d.ApplicationId == 9).CurrentValue);     // VCCSA: 0xE3 0x69, 0xE5 bit 7 clear: 210 x 5 mV
                Assert.Equal(100000u, read.Single(d => d.ApplicationId == 12).CurrentValue);    // PCH core: index 0, the table base
                Assert.Single(read, d => d.ApplicationId == 89);                                 // DRAM CH(C/D) and DDRVPP CH(C/D)
                Assert.Single(read, d => d.ApplicationId == 25);                                 // share a chip, not an id

                Assert.True(regulator.Write(new List<SaveTunningConfigData>()
                {
                    new SaveTunningConfigData() { ApplicationId = 9, Type = TuningConfigDataType.Voltage, CurrentValue = 110500 },
                    new SaveTunningConfigData() { ApplicationId = 12, Type = TuningConfigDataType.Voltage, CurrentValue = 98000 }
                }));
                Assert.True(smbus.ReadByte(0x76, 0xE3, out byte high));
                Assert.True(smbus.ReadByte(0x76, 0xE5, out byte low));
                Assert.Equal(0x6E, high);                              // 221 = 0x6E << 1 + 1
                Assert.Equal(0x80, low);
                Assert.True(smbus.ReadByte(0x2A, 0x03, out byte index));
                Assert.Equal(0x81, index);                             // one step below the base: bit 7 set

                Assert.True(regulator.Read(ref read));
                Assert.Equal(110500u, read.Single(d => d.ApplicationId == 9).CurrentValue);
                Assert.Equal(98000u, read.Single(d => d.ApplicationId == 12).CurrentValue);
            }
            finally
            {
                smbus.WriteByte(0x76, 0xE3, 0x69);
                smbus.WriteByte(0x76, 0xE5, 0x00);
                smbus.WriteByte(0x2A, 0x03, 0x00);
                new HardwareAid().WriteProcessor(string.Empty, 0);   // nothing recorded (Mono may not have written the key out yet, so it is not deleted)
            }
        }

        [Fact]
        public void AUsbDacUpPortIsSetThroughItsDac_AndAVoltageBelowFiveVoltsSwitchesItsPowerOff()
        {
            new HardwareAid().WriteProcessor("Intel", 0x00050654);   // Skylake-X
            Assert.True(SMBusBaseAddress.Instance.Read(out uint ioBase));
            SMBusCommand smbus = new SMBusCommand(ioBase);
            try
            {
                IntelPlatformUsbVoltageRegulator regulator = new IntelPlatformUsbVoltageRegulator();
                Assert.True(regulator.IsSupported);

                Assert.True(regulator.Write(new List<SaveTunningConfigData>()
                {
                    new SaveTunningConfigData() { ApplicationId = 112, Type = TuningConfigDataType.USB_Voltage, CurrentValue = 520000 },
                    new SaveTunningConfigData() { ApplicationId = 114, Type = TuningConfigDataType.USB_Voltage, CurrentValue = 490000 }
                }));
                Assert.True(smbus.ReadByte(0x28, 0x01, out byte rear));
                Assert.Equal(0x02, rear);                               // 5.2 V: index 2
                Assert.Equal(0u, PadRegister(0xFDAE0458) & 1);          // front B: off

                List<TuningConfigData> read = new List<TuningConfigData>();
                Assert.True(regulator.Read(ref read));
                Assert.Equal(520000u, read.Single(d => d.ApplicationId == 112).CurrentValue);
                Assert.Equal(490000u, read.Single(d => d.ApplicationId == 114).CurrentValue);   // off
            }
            finally
            {
                smbus.WriteByte(0x28, 0x01, 0x00);
                IntPtr pad = NativeYccMethodWrapper.MapMem(0xFDAE0458, 4);
                Marshal.WriteInt32(pad, 1);
                NativeYccMethodWrapper.UnMapMem(pad, 4);
                new HardwareAid().WriteProcessor(string.Empty, 0);   // nothing recorded (Mono may not have written the key out yet, so it is not deleted)
            }
        }

        static uint PadRegister(uint address)
        {
            IntPtr pad = NativeYccMethodWrapper.MapMem(address, 4);
            try { return (uint)Marshal.ReadInt32(pad); }
            finally { NativeYccMethodWrapper.UnMapMem(pad, 4); }
        }

        [Fact]
        public void FaultProtectionsAreReadFromTheVcoreController_AndALoadLineLevelIsWrittenIntoItsFieldOnly()
        {
            new HardwareAid().WriteProcessor("Intel", 0x000506E3);   // Skylake: the X299 protection placement
            Assert.True(SMBusBaseAddress.Instance.Read(out uint ioBase));
            SMBusCommand smbus = new SMBusCommand(ioBase);
            try
            {
                PowerManagementBase protection = new PlatformFaultProtectionManagement();   // as 040 reaches them
                Assert.True(protection.IsSupported);

                List<TuningConfigData> read = new List<TuningConfigData>();
                Assert.True(protection.Read(ref read));
                TuningConfigData loadLine = read.Single(d => d.ApplicationId == 27);
                Assert.Equal(TuningConfigDataType.PP_Voltage, loadLine.Type);
                Assert.Equal(0u, loadLine.CurrentValue);            // 0x0C: Standard, the first item
                Assert.StartsWith("0=Standard,1=Low,", loadLine.SpecialString);
                Assert.Equal(2u, read.Single(d => d.ApplicationId == 45).CurrentValue);   // phase control 0x444000 over 0x2C-0x2E: "Perf"
                Assert.Equal(TuningConfigDataType.PP_Frequency, read.Single(d => d.ApplicationId == 38).Type);

                Assert.True(protection.Write(new List<SaveTunningConfigData>()
                {
                    new SaveTunningConfigData() { ApplicationId = 27, Type = TuningConfigDataType.PP_Voltage, CurrentValue = 4 }   // Turbo, 0x02
                }));
                Assert.True(smbus.ReadByte(0x74, 0xEB, out byte register));
                Assert.Equal(0x62, register);                      // bits 7:5 kept

                Assert.True(protection.Read(ref read));
                Assert.Equal(4u, read.Single(d => d.ApplicationId == 27).CurrentValue);
            }
            finally
            {
                smbus.WriteByte(0x74, 0xEB, 0x6C);
                new HardwareAid().WriteProcessor(string.Empty, 0);   // nothing recorded (Mono may not have written the key out yet, so it is not deleted)
            }
        }

        [Fact]
        public void AUsbPortRegisterConvertsThroughItsVoltageTable_AndAnIndexOutsideItIsLockedAtTheDefault()
        {
            List<PowerRegister> registers = new List<PowerRegister>();
            Assert.True(new UsbX299Placement().Read(ref registers));
            PowerRegister rear = registers.Single(r => r.ApplicationId == 112);

            Assert.True(PowerRegisterDataConverter.ToUSBVoltageTuningConfigData(rear, 0x02, out TuningConfigData data));
            Assert.Equal(520000u, data.CurrentValue);               // index 2 of 5.0, 5.1, 5.2, 5.3 V
            Assert.Equal(500000u, data.DefaultValue);
            Assert.True(data.IsEditable);
            Assert.Equal(new uint[] { 490000, 500000 }, data.ValueRanges.Select(r => r.BaseValue));

            Assert.True(PowerRegisterDataConverter.ToUSBVoltageTuningConfigData(rear, 0x09, out data));
            Assert.False(data.IsEditable);                          // no such index: the default, locked
        }

        [Fact]
        public void AnIndexTableRaisesBit7ForStepsBelowItsBase_AndSortsByVoltage()
        {
            PowerRegister pchCore = new PowerRegister()
            {
                DefaultValue = 1.0, MinimumValue = 0.8, MaximumValue = 1.3, StepValue = 0.02,
                FormulaType = PowerRegisterFormulaTypes.IndexNumericLookupTable
            };
            pchCore.IndexNumericLookupTable.BaseValue = 1.0;
            pchCore.IndexNumericLookupTable.Type = IndexNumericLookupTableTypes.RaiseBit7ForDecrementPowerValue;
            List<IndexNumericLookupItem> table = new List<IndexNumericLookupItem>();

            Assert.True(IndexNumericLookupTableConvertor.GenerateTable(pchCore, ref table));

            Assert.Equal(26, table.Count);
            Assert.Equal(0.8, table[0].VoltageValue);
            Assert.Equal(0x8Au, table[0].Index);
            Assert.Equal(0x81u, table[IndexNumericLookupItemFinder.IndexOf(table, 0.98)].Index);
            Assert.Equal(0x00u, table[IndexNumericLookupItemFinder.IndexOf(table, 1.0)].Index);
            Assert.Equal(15u, table.Last().Index);
        }
    }
}
