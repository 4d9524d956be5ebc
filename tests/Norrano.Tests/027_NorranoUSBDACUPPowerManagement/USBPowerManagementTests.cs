using System.Collections.Generic;
using System.Linq;

using Microsoft.Win32;
using Norrano.Diagnostics;
using Norrano.USBDACUP.PowerManagement;
using Norrano.VeldeNo.Common;
using Norrano.WinRegistry;
using Xunit;

namespace Norrano.Tests.USBDACUP.PowerManagement
{
    /// <summary>
    /// 027 through its public entry on the stand-in board. Under Mono the processor's identity comes from
    /// 035's HardwareAid cache (the WMI query behind it is Windows itself), so each test records one.
    /// </summary>
    [Collection("BIOS Easy tables")]
    public class USBPowerManagementTests
    {
        private const int UsbDac = 0x70;

        private static bool WriteUsbDac(USBPowerManagement usb, uint millivolts)
        {
            return usb.Write(new List<SaveTunningConfigData> { new SaveTunningConfigData { ApplicationId = UsbDac, CurrentValue = millivolts } });
        }

        [Fact]
        public void OnAKabyLake_TheUsbDacVoltageIsSetInTheBiosEasyVoltageTable_AndReadBack()
        {
            new HardwareAid().WriteProcessor("Intel", 0x000906E9);   // family 6 model 0x9E stepping 9: Kaby Lake, a listed generation
            USBPowerManagement usb = new USBPowerManagement();
            try
            {
                Assert.True(usb.IsSupported);
                Assert.True(WriteUsbDac(usb, 5200));

                List<TuningConfigData> read = new List<TuningConfigData>();
                Assert.True(usb.Read(ref read));
                TuningConfigData dac = read.Single();                   // the table's USB item only, not Vcore or DRAM
                Assert.Equal(UsbDac, dac.ApplicationId);
                Assert.Equal(TuningConfigDataType.USB_Voltage, dac.Type);
                Assert.Equal(5200u, dac.CurrentValue);
                Assert.Equal(5000u, dac.DefaultValue);
            }
            finally
            {
                WriteUsbDac(usb, 5000);
                new HardwareAid().WriteProcessor(string.Empty, 0);   // nothing recorded (Mono may not have written the key out yet, so it is not deleted)
            }
        }

        [Fact]
        public void OnTheBoardsCoffeeLake_TheEmbeddedControllerBackendHasNoPortTable_SoNothingIsSupported()
        {
            new HardwareAid().WriteProcessor("Intel", 0x000906ED);   // the board's CPUID signature: Coffee Lake, not listed
            try
            {
                List<TuningConfigData> read = new List<TuningConfigData>();
                USBPowerManagement usb = new USBPowerManagement();

                Assert.False(usb.IsSupported);
                Assert.False(usb.Read(ref read));
            }
            finally
            {
                new HardwareAid().WriteProcessor(string.Empty, 0);   // nothing recorded (Mono may not have written the key out yet, so it is not deleted)
            }
        }
    }
}
