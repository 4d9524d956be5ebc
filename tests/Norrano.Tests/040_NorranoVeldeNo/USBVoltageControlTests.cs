using System.Collections.Generic;
using System.Linq;

using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Overclock;
using Xunit;

namespace Norrano.Tests.VeldeNo
{
    /// <summary>
    /// 040's USBVoltageControl over the stand-in board's BIOS EasyVoltage table: of its items only the USB
    /// DAC-UP port (application id 0x70, 5.000 V, stubs/board.ini [memory.easy_usbdacup]) is taken.
    /// </summary>
    [Collection("BIOS Easy tables")]
    public class USBVoltageControlTests
    {
        private const int UsbDac = 0x70;

        private static void SetUsbDac(USBVoltageControl control, uint millivolts)
        {
            List<SaveTunningConfigData> save = new List<SaveTunningConfigData> { new SaveTunningConfigData { ApplicationId = UsbDac, CurrentValue = millivolts, IsEditable = true } };
            control.SetData(ref save);
        }

        [Fact]
        public void TheUsbDacVoltageIsRead_WrittenAndReadBack()
        {
            USBVoltageControl control = new USBVoltageControl();
            Assert.True(control.IsSupport());
            try
            {
                List<TuningConfigData> read = new List<TuningConfigData>();
                control.GetData(ref read);
                TuningConfigData dac = read.Single();
                Assert.Equal(UsbDac, dac.ApplicationId);
                Assert.Equal(5000u, dac.CurrentValue);

                SetUsbDac(control, 5200);
                read.Clear();
                control.GetData(ref read);
                Assert.Equal(5200u, read.Single().CurrentValue);
            }
            finally
            {
                SetUsbDac(control, 5000);
            }
        }
    }
}
