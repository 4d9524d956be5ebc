/*
 * Fills a caller's list with the two USB voltage entries of this board family, each with type
 * USB_Voltage and capability 1; a null list returns false, and earlier contents are cleared so no
 * stale entries remain.
 */
using System.Collections.Generic;

using Norrano.WmiAcpi.PowerManagement.Data;

namespace Norrano.WmiAcpi.PowerManagement.Voltage.USB.Intel.CoffeeLake
{
    class Z370VoltagePlacement : IntelBaseUsbVoltagePlacement
    {
        #region Methods
        public override bool Read(ref List<VoltageDeviceDescription> pVoltageDeviceDescriptions)
        {
            bool bResult = false;

            if (pVoltageDeviceDescriptions == null)
            {
                return bResult;
            }

            if (pVoltageDeviceDescriptions.Count > 0)
            {
                pVoltageDeviceDescriptions.Clear();
            }

            pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription { ApplicationID = APPID_USB_DAC, Type = VoltageConfigurationTypes.USB_Voltage, Capability = 1 });
            pVoltageDeviceDescriptions.Add(new VoltageDeviceDescription { ApplicationID = APPID_GAMING_HEADSET1, Type = VoltageConfigurationTypes.USB_Voltage, Capability = 1 });

            // True once both entries are in place; the null list is the only way to get false
            // here.
            bResult = true;
            return bResult;

        }
        #endregion
    }
}
