using System.Collections.Generic;

using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;
using Norrano.Diagnostics;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.PowerManagement;
using Norrano.VeldeNo.PowerManagement.PowerRegisterFomular;
using Xunit;

namespace Norrano.Tests.VeldeNo.PowerManagement
{
    [Collection("Stand-in board")]
    public class PowerRegisterWriteTests
    {
        [Fact]
        public void AStepBelowTheBaseOfAStepping5Register_IsItsTwosComplement()
        {
            PowerRegister register = new PowerRegister()
            {
                DefaultValue = 1.0, MinimumValue = 0.9, MaximumValue = 1.1, StepValue = 0.01,
                FormulaType = PowerRegisterFormulaTypes.IndexNumericLookupTableBySteping5
            };
            register.IndexNumericLookupTable.BaseValue = 1.0;
            register.IndexNumericLookupTable.Type = IndexNumericLookupTableTypes.TwoComplementForDecrementPowerValue;
            List<IndexNumericLookupItem> table = new List<IndexNumericLookupItem>();

            Assert.True(IndexNumericLookupTableConvertor.GenerateTable(register, ref table));

            Assert.Equal(5u, table[IndexNumericLookupItemFinder.IndexOf(table, 1.01)].Index);
            Assert.Equal(251u, table[IndexNumericLookupItemFinder.IndexOf(table, 0.99)].Index);   // -5
            Assert.Equal(246u, table[IndexNumericLookupItemFinder.IndexOf(table, 0.98)].Index);   // -10
        }

        [Fact]
        public void AProtectionLevelBeyondItsList_IsNotWritten_AndTheWriteFails()
        {
            new HardwareAid().WriteProcessor("Intel", 0x000506E3);   // Skylake: the X299 protection placement
            Assert.True(SMBusBaseAddress.Instance.Read(out uint ioBase));
            SMBusCommand smbus = new SMBusCommand(ioBase);
            try
            {
                PowerManagementBase protection = new PlatformFaultProtectionManagement();

                Assert.False(protection.Write(new List<SaveTunningConfigData>()
                {
                    new SaveTunningConfigData() { ApplicationId = 27, Type = TuningConfigDataType.PP_Voltage, CurrentValue = 6 }   // six load line levels: 0..5
                }));
                Assert.True(smbus.ReadByte(0x74, 0xEB, out byte register));
                Assert.Equal(0x6C, register);
            }
            finally
            {
                new HardwareAid().WriteProcessor(string.Empty, 0);   // nothing recorded (Mono may not have written the key out yet, so it is not deleted)
            }
        }
    }
}
