namespace Norrano.WmiAcpi.PowerManagement.Voltage.Amd
{
    using Norrano.SystemInformation.Mainboard;

    /// <summary>
    /// Picks the voltage bus types from the board group number; DDR5 groups also get I2C and a DDR5
    /// device-bus table.
    /// </summary>
    internal class AmdVoltageDeviceBusHelper : VoltageDeviceBusHelperBase
    {
        public AmdVoltageDeviceBusHelper()
        {
            ulong groupNum = 0;
            int lyCompareGroupNum = 0;

            MotherboardGroupNumber.Instance.GetGroupNumber(out groupNum);

            // With group 0 Flags stay unset and no table is built.
            if (groupNum == 0)
            {
                return; // Flags should be 0 as we cannot know whether it's DDR5 platform or not.
            }

            MotherboardGroupConverter.To(groupNum, out lyCompareGroupNum);

            // group 9 is X670x (DDR5), and group 8 is X570x (DDR4)
            if (lyCompareGroupNum >= 9)
            {
                // Group 9 and above add I2C to SMBus and fill the DDR5 table; older groups get
                // SMBus only.
                Flags = VoltageBusTypes.SMBus | VoltageBusTypes.I2C;
                GenerateDDR5Table(ref m_deviceBusRelativeTable);
                return;
            }
            else
            {
                Flags = VoltageBusTypes.SMBus;
            }
        } // AmdVoltageDeviceBusHelper
    } // AmdVoltageDeviceBusHelper
} // Norrano.WmiAcpi.PowerManagement.Voltage.Amd
