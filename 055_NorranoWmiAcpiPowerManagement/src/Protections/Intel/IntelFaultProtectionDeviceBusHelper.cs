/*
 * Picks the Intel bus type from the motherboard. The group number is converted to a platform
 * value: 0x08 or above selects I2C and lower values select SMBus, so platform 7 gives SMBus and
 * platform 8 gives I2C. A zero group number stops the constructor before Flags is assigned.
 * ToBusType returns Flags for any nonzero ID, and None for ID 0 or when Flags is None.
 */
using System;

using Norrano.WmiAcpi.PowerManagement;

namespace Norrano.WmiAcpi.PowerManagement.Protections.Intel
{
    using Norrano.SystemInformation.Mainboard;

    internal class IntelFaultProtectionDeviceBusHelper : VoltageDeviceBusHelperBase
    {
      public IntelFaultProtectionDeviceBusHelper()
      {
        UInt64 ModelNumber = 0x00;
        int platform = 0;
        VoltageBusTypes busType = VoltageBusTypes.None;

        MotherboardGroupNumber.Instance.GetGroupNumber(out ModelNumber);

        if (ModelNumber == 0x00) { return; }
        MotherboardGroupConverter.To(ModelNumber, out platform);

        if (platform >= 0x08) { busType = VoltageBusTypes.I2C;  }
        else { busType = VoltageBusTypes.SMBus; }

        Flags = busType;
      }

      public override VoltageBusTypes ToBusType(uint targetApplicationID)
      {
        VoltageBusTypes ret = VoltageBusTypes.None;

        if ( targetApplicationID == 0x00 ) { return ret; }
        if (Flags == VoltageBusTypes.None) { return ret; }

        ret = Flags;

        return ret;
      }
    }
}
