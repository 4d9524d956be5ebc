using System.Collections.Generic;
using System.Linq;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.EasyFunctions.Voltage;
using Xunit;

namespace Norrano.Tests.VeldeNo.EasyFunctions.Voltage
{
    /// <summary>
    /// 042's EasyVoltageRegulator over the stand-in board's EasyVoltage table: of its items (ids 0x01, 0x02,
    /// the USB DAC 0x70, the CPU system agent 0x09 and the load line 0x1B) only the system agent is one of the
    /// CPU/chipset/DRAM voltage ids it takes.
    /// </summary>
    [Collection("BIOS Easy tables")]
    public class EasyVoltageRegulatorTests
    {
        private const int SystemAgent = 0x09;

        private static void SetSystemAgent(EasyVoltageRegulator regulator, uint millivolts)
        {
            List<SaveTunningConfigData> save = new List<SaveTunningConfigData> { new SaveTunningConfigData { ApplicationId = SystemAgent, CurrentValue = millivolts, IsEditable = true } };
            regulator.SetData(ref save);
        }

        [Fact]
        public void OnlyTheVoltageItemsAreRead_AndTheSystemAgentVoltageIsWrittenBack()
        {
            EasyVoltageRegulator regulator = new EasyVoltageRegulator();
            Assert.True(regulator.IsSupported);
            try
            {
                List<TuningConfigData> read = new List<TuningConfigData>();
                regulator.GetData(ref read);
                TuningConfigData systemAgent = read.Single();
                Assert.Equal(SystemAgent, systemAgent.ApplicationId);
                Assert.Equal(TuningConfigDataType.Voltage, systemAgent.Type);
                Assert.Equal(1050u, systemAgent.CurrentValue);

                SetSystemAgent(regulator, 1100);
                read.Clear();
                regulator.GetData(ref read);
                Assert.Equal(1100u, read.Single().CurrentValue);
            }
            finally
            {
                SetSystemAgent(regulator, 1050);
            }
        }
    }
}
