using System.Collections.Generic;

using Norrano.ComputerSystemHardware.BIOS.EasyMethods;
using Norrano.VeldeNo.Common;

namespace Norrano.VeldeNo.EasyFunctions.Voltage
{
    /// <summary>
    /// The USB DAC-UP port voltages the BIOS EasyVoltage table lists (application IDs 0x70 USB
    /// DAC, 0x71 and 0x72 gaming headsets), as USB_Voltage tuning items; written back through
    /// UpdateSettingData. Used by 027 (EasyUsbVoltageManagement).
    /// </summary>
    public class EasyUsbVoltageRegulator : EasyVoltageBase
    {
        private const byte APPID_USB_DAC = 0x70;
        private const byte APPID_GAMING_HEADSET1 = 0x71;
        private const byte APPID_GAMING_HEADSET2 = 0x72;

        public override void GetData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            List<EasyVoltageDeviceDescription> descriptions = new List<EasyVoltageDeviceDescription>();

            if (!IsSupported)
            {
                throw new System.NotSupportedException();
            }

            m_easyVoltageMgr.GetCurrentValue(ref descriptions);
            foreach (EasyVoltageDeviceDescription description in descriptions)
            {
                EasyVoltageDeviceDescription item = description;
                switch (item.Attribute.ApplicationId)
                {
                    case APPID_USB_DAC:
                    case APPID_GAMING_HEADSET1:
                    case APPID_GAMING_HEADSET2:
                        TuningConfigData tuningConfigData = new TuningConfigData();
                        RetrieveConfiguration(ref item, ref tuningConfigData);
                        tuningConfigData.Type = TuningConfigDataType.USB_Voltage;
                        pTunningConfigDatas.Add(tuningConfigData);
                        break;
                }
            }
        }

        public override void SetData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            if (!IsSupported)
            {
                throw new System.NotSupportedException();
            }

            UpdateSettingData(ref pSaveTunningConfigDatas);
        }
    }
}
