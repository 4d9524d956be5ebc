using System.Collections.Generic;

using Norrano.ComputerSystemHardware.BIOS.EasyMethods;
using Norrano.VeldeNo.Common;

namespace Norrano.VeldeNo.EasyFunctions.Voltage
{
    /// <summary>
    /// The CPU, chipset and memory voltages the BIOS EasyVoltage table lists (the application IDs
    /// of 040's older VoltageControl: Vcore, VTT, PLL, system agent, graphics, PCH, DRAM rails and
    /// references, VCCIN, VCCIO and the Skylake rails), as Voltage tuning items; the CPU VL and
    /// USB DAC-UP items are left to their own regulators. Used by 040 (EasyVoltageManagement).
    /// </summary>
    public class EasyVoltageRegulator : EasyVoltageBase
    {
        private static readonly byte[] VoltageApplicationIds =
        {
            0x05, 0x06, 0x07, 0x08, 0x09, 0x0A, 0x0B, 0x0C, 0x0D,                   // CPU Vcore, dynamic Vcore, VTT, PLL, system agent, GFX core/DVID, PCH core/1.5 V
            0x0E, 0x0F, 0x10, 0x11, 0x12, 0x13, 0x14, 0x15, 0x16, 0x17, 0x18, 0x19, // DRAM channels AB/CD: data TX ref, voltage, termination, data ref, address ref, VPP
            0x53, 0x54, 0x55, 0x56, 0x57, 0x58, 0x59, 0x5A, 0x5B, 0x5C,             // the same DRAM rails (SBE)
            0x5D, 0x62, 0x6D, 0x6E, 0x73, 0x74, 0x75,                               // VCCIN, VCCIO, VCCVTT, VCCDMI/PEG, VCC sustained, VCC PLL, VCC PLL OC
        };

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
                if (System.Array.IndexOf(VoltageApplicationIds, item.Attribute.ApplicationId) < 0)
                {
                    continue;
                }

                TuningConfigData tuningConfigData = new TuningConfigData();
                RetrieveConfiguration(ref item, ref tuningConfigData);
                pTunningConfigDatas.Add(tuningConfigData);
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
