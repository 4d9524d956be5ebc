/*
 * Base for Intel USB voltage placements that holds the application IDs subclasses list; its Read
 * returns false without touching the list, so subclasses override it.
 */
using System.Collections.Generic;

using Norrano.WmiAcpi.PowerManagement.Data;

namespace Norrano.WmiAcpi.PowerManagement.Voltage.USB.Intel
{
    class IntelBaseUsbVoltagePlacement : EasyVoltagePlacementManagementBase
    {
        protected const uint APPID_USB_DAC = 0x00000070u;
        protected const uint APPID_GAMING_HEADSET1 = 0x00000071u;
        protected const uint APPID_GAMING_HEADSET2 = 0x00000072u;
        public override bool Read(ref List<VoltageDeviceDescription> pVoltageDeviceDescriptions)
        {
            return false;
        }
    }
}
