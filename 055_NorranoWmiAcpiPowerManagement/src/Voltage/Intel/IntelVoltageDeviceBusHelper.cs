/*
 * Sets the bus flags for Intel boards from the motherboard group number: a value of 8 or more sets
 * SMBus plus I2C and builds the DDR5 table into m_deviceBusRelativeTable, while smaller nonzero
 * values set SMBus alone.
 */
using System.Runtime.CompilerServices;

using Norrano.SystemInformation.Mainboard;

namespace Norrano.WmiAcpi.PowerManagement.Voltage.Intel
{
    class IntelVoltageDeviceBusHelper : VoltageDeviceBusHelperBase
    {
        #region Constructor
        public IntelVoltageDeviceBusHelper()
        {
            ulong ullMotherboardGroupID = 0;
            int iMotherboardGroupID = 0;

            MotherboardGroupNumber.Instance.GetGroupNumber(out ullMotherboardGroupID);

            // A zero group ID returns early, leaving Flags and the relative table untouched.
            if (ullMotherboardGroupID == 0)
            {
                return;
            }

            MotherboardGroupConverter.To(ullMotherboardGroupID, out iMotherboardGroupID);

            if (iMotherboardGroupID >= 8)
            {
                Flags = VoltageBusTypes.SMBus | VoltageBusTypes.I2C;
                GenerateDDR5Table(ref m_deviceBusRelativeTable);
            }
            else
            {
                Flags = VoltageBusTypes.SMBus;
            }
        }
        #endregion
    }
}
