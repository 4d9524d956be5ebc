namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
    /// <summary>
    /// Maps a PMBus read command code to its display unit.
    /// </summary>
    static class ITEPMBusUnit
    {
        //
        // Summary:
        //     Converts the CommandCode/Word Address value to the corresponding unit string.
        //
        // Parameters:
        //   commandCode:
        //     The CommandCode/ Word Address.
        //
        // Returns:
        //     The string of the corresponding unit.
        public static string ToUnit(byte commandCode)
        {
            // Codes not listed in the switch return an empty string rather than null.
            string unit = string.Empty;

            switch (commandCode)
            {
                case 0x88:      // ReadVin
                case 0x8B:      // ReadVout
                    unit = "V";
                    break;

                case 0x89:      // ReadIin
                case 0x8C:      // ReadIout
                    unit = "A";
                    break;

                case 0x8D:      // ReadTemperature1
                case 0x8E:      // ReadTemperature2
                case 0x8F:      // ReadTemperature3
                    unit = "℃";
                    break;

                case 0x90:      // ReadFanSpeed1
                case 0x91:      // ReadFanSpeed2
                case 0x92:      // ReadFanSpeed3
                case 0x93:      // ReadFanSpeed4
                    unit = "RPM";
                    break;

                case 0x96:      // ReadPIn
                case 0x97:      // ReadPOut
                    unit = "W";
                    break;
            }

            return unit;
        }
    }
}
