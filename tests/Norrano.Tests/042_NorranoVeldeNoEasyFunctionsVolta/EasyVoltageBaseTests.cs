using System.Collections.Generic;
using Norrano.ComputerSystemHardware.BIOS.EasyMethods;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.EasyFunctions.Voltage;
using Xunit;

namespace Norrano.Tests.VeldeNo.EasyFunctions.Voltage
{
    /// <summary>
    /// 042's EasyVoltageBase over the stand-in board's EasyVoltage table (SMI function 98: CPU Vcore and
    /// DRAM voltage, 1200 mV each). The base class is abstract; BoardVoltages is the shortest subclass that
    /// hands its list jobs to the base class's conversions.
    /// </summary>
    [Collection("BIOS Easy tables")]
    public class EasyVoltageBaseTests
    {
        private class BoardVoltages : EasyVoltageBase
        {
            public override void GetData(ref List<TuningConfigData> pTunningConfigDatas)
            {
                List<EasyVoltageDeviceDescription> devices = new List<EasyVoltageDeviceDescription>();
                m_easyVoltageMgr.GetCurrentValue(ref devices);
                foreach (EasyVoltageDeviceDescription device in devices)
                {
                    EasyVoltageDeviceDescription d = device;
                    TuningConfigData data = new TuningConfigData();
                    RetrieveConfiguration(ref d, ref data);
                    pTunningConfigDatas.Add(data);
                }
            }

            public override void SetData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
            {
                UpdateSettingData(ref pSaveTunningConfigDatas);
            }
        }

        private static TuningConfigData Vcore(BoardVoltages voltages)
        {
            List<TuningConfigData> items = new List<TuningConfigData>();
            voltages.GetData(ref items);
            return items.Find(i => i.ApplicationId == 1);
        }

        private static void SetVcore(BoardVoltages voltages, uint millivolts)
        {
            List<SaveTunningConfigData> save = new List<SaveTunningConfigData> { new SaveTunningConfigData { ApplicationId = 1, CurrentValue = millivolts, IsEditable = true } };
            voltages.SetData(ref save);
        }

        [Fact]
        public void AVoltageItemIsReadAsTuningData_WrittenAndReadBack()
        {
            BoardVoltages voltages = new BoardVoltages();
            Assert.True(voltages.IsSupported);
            try
            {
                TuningConfigData vcore = Vcore(voltages);
                Assert.Equal(TuningConfigDataType.Voltage, vcore.Type);
                Assert.Equal(1200u, vcore.CurrentValue);
                Assert.Equal(500u, vcore.ValueRanges[0].BaseValue);
                Assert.Equal(1800u, vcore.ValueRanges[0].MaximumValue);
                Assert.True(vcore.IsEditable);

                SetVcore(voltages, 1250);
                Assert.Equal(1250u, Vcore(voltages).CurrentValue);

                // a reading outside the item's ranges is shown as the default
                SetVcore(voltages, 1900);
                Assert.Equal(1200u, Vcore(voltages).CurrentValue);
            }
            finally
            {
                SetVcore(voltages, 1200);
            }
        }
    }
}
