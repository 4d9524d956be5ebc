using System.Collections.Generic;
using System.Linq;

using Norrano.Diagnostics;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock.Voltage;
using Norrano.VeldeNo.Overclock;
using Xunit;

namespace Norrano.Tests.VeldeNo
{
    /// <summary>
    /// 040's PowerProtectionControl on a Haswell: no VRM register placement is known for it, so the
    /// protections come from the BIOS EasyVoltage table (stubs/board.ini, [memory.easy_cpuvoltage]: the
    /// CPU load line, application id 27, level 2 of 0-4).
    /// </summary>
    [Collection("BIOS Easy tables")]
    public class PowerProtectionControlTests
    {
        private const int LoadLine = 27;

        private static void SetLoadLine(PowerProtectionControl control, uint level)
        {
            List<SaveTunningConfigData> save = new List<SaveTunningConfigData> { new SaveTunningConfigData { ApplicationId = LoadLine, CurrentValue = level, IsEditable = true } };
            control.SetData(PowerProtectionTypes.LoadLine, ref save);
        }

        [Fact]
        public void OnAHaswell_TheLoadLineIsReadFromTheBiosEasyVoltageTable_AndWrittenBack()
        {
            new HardwareAid().WriteProcessor("Intel", 0x000306C3);   // family 6 model 0x3C: Haswell
            PowerProtectionControl control = null;
            try
            {
                control = new PowerProtectionControl();
                Assert.True(control.IsSupport());

                List<TuningConfigData> read = new List<TuningConfigData>();
                control.GetData(PowerProtectionTypes.LoadLine, ref read);
                TuningConfigData loadLine = read.Single();         // the voltage protections only: not the voltages, not the USB item
                Assert.Equal(LoadLine, loadLine.ApplicationId);
                Assert.Equal(TuningConfigDataType.PP_Voltage, loadLine.Type);
                Assert.Equal(2u, loadLine.CurrentValue);

                control.GetData(PowerProtectionTypes.Phase, ref read);
                Assert.Empty(read);

                SetLoadLine(control, 4);
                control.GetData(PowerProtectionTypes.LoadLine, ref read);
                Assert.Equal(4u, read.Single().CurrentValue);
            }
            finally
            {
                if (control != null)
                {
                    SetLoadLine(control, 2);
                }
                new HardwareAid().WriteProcessor(string.Empty, 0);   // nothing recorded (Mono may not have written the key out yet, so it is not deleted)
            }
        }
    }
}
