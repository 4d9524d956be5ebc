/*
 * Maps PMBus command codes to display text. ToUnit returns the unit symbol for a reading, and
 * ToTitle returns a readable label for it. The two methods cover different sets of codes. ToUnit
 * knows only the READ_ codes for input and output voltage, current and power, temperatures 1 to 3
 * and fan speeds 1 to 4. ToTitle also names the revision and manufacturer codes, and for any other
 * code it falls back to the enum's name instead of returning nothing.
 */
using Norrano.EnvironmentControl.Common.PMBus;
using System;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.Data
{
    static class PMBusText
    {
        /// <summary>
        /// Returns a unit string for measurement codes. Any code not listed here, such as
        /// PMBUS_REVISION or MFR_ID, gets an empty string.
        /// </summary>
        public static String ToUnit(PMBusCommandCodes commandCode)
        {
            // Stays empty unless one of the listed cases below assigns a unit.
            String targetText = String.Empty;
            switch (commandCode)
            {
                case PMBusCommandCodes.READ_VIN:
                    {
                        targetText = "V";
                        break;
                    }

                case PMBusCommandCodes.READ_IIN:
                    {
                        targetText = "A";
                        break;
                    }

                // Input and output voltage both use "V", and input and output current both use
                // "A"; only the titles tell them apart.
                case PMBusCommandCodes.READ_VOUT:
                    {
                        targetText = "V";
                        break;
                    }

                case PMBusCommandCodes.READ_IOUT:
                    {
                        targetText = "A";
                        break;
                    }

                // All three temperature sensors share one unit, the single-character
                // degrees-Celsius sign rather than a degree mark followed by C.
                case PMBusCommandCodes.READ_TEMPERATURE_1:
                case PMBusCommandCodes.READ_TEMPERATURE_2:
                case PMBusCommandCodes.READ_TEMPERATURE_3:
                    {
                        targetText = "℃";
                        break;
                    }

                // All four fan speed readings are reported in revolutions per minute.
                case PMBusCommandCodes.READ_FAN_SPEED_1:
                case PMBusCommandCodes.READ_FAN_SPEED_2:
                case PMBusCommandCodes.READ_FAN_SPEED_3:
                case PMBusCommandCodes.READ_FAN_SPEED_4:
                    {
                        targetText = "RPM";
                        break;
                    }

                // Output power and input power both report in watts.
                case PMBusCommandCodes.READ_POUT:
                    {
                        targetText = "W";
                        break;
                    }

                case PMBusCommandCodes.READ_PIN:
                    {
                        targetText = "W";
                        break;
                    }
            } //switch

            return targetText;

        }//public static String ToUnit(PMBusCommandCodes commandCode)

        /// <summary>
        /// Returns a label for the code. Unlike ToUnit, this method never returns an empty string
        /// for an unlisted code, because the default case supplies the enum's name.
        /// </summary>
        public static String ToTitle(PMBusCommandCodes commandCode)
        {
            String targetText = String.Empty;
            switch (commandCode)
            {
                // Input readings (VIN, IIN, PIN) are labelled as AC input.
                case PMBusCommandCodes.READ_VIN:
                    {
                        targetText = "AC Input Voltage";
                        break;
                    }

                case PMBusCommandCodes.READ_IIN:
                    {
                        targetText = "AC Input Current";
                        break;
                    }

                // Output readings (VOUT, IOUT, POUT) are labelled as the DC 12V output.
                case PMBusCommandCodes.READ_VOUT:
                    {
                        targetText = "DC 12V Output Voltage";
                        break;
                    }

                case PMBusCommandCodes.READ_IOUT:
                    {
                        targetText = "DC 12V Output Current";
                        break;
                    }

                // Each temperature and fan code gets its own numbered label, whereas ToUnit groups
                // them under one unit.
                case PMBusCommandCodes.READ_TEMPERATURE_1:
                    {
                        targetText = "Temperature 1";
                        break;
                    }

                case PMBusCommandCodes.READ_TEMPERATURE_2:
                    {
                        targetText = "Temperature 2";
                        break;
                    }

                case PMBusCommandCodes.READ_TEMPERATURE_3:
                    {
                        targetText = "Temperature 3";
                        break;
                    }

                case PMBusCommandCodes.READ_FAN_SPEED_1:
                    {
                        targetText = "Fan 1";
                        break;
                    }

                case PMBusCommandCodes.READ_FAN_SPEED_2:
                    {
                        targetText = "Fan 2";
                        break;
                    }

                case PMBusCommandCodes.READ_FAN_SPEED_3:
                    {
                        targetText = "Fan 3";
                        break;
                    }

                case PMBusCommandCodes.READ_FAN_SPEED_4:
                    {
                        targetText = "Fan 4";
                        break;
                    }

                case PMBusCommandCodes.READ_POUT:
                    {
                        targetText = "DC 12V Output Power";
                        break;
                    }

                case PMBusCommandCodes.READ_PIN:
                    {
                        targetText = "AC Input Power";
                        break;
                    }

                // The revision and manufacturer codes have titles but no units, so ToUnit returns
                // an empty string for them.
                case PMBusCommandCodes.PMBUS_REVISION:
                    {
                        targetText = "PMBus Revision";
                        break;
                    }

                case PMBusCommandCodes.MFR_ID:
                    {
                        targetText = "Manufacture";
                        break;
                    }

                case PMBusCommandCodes.MFR_MODEL:
                    {
                        targetText = "Model";
                        break;
                    }

                case PMBusCommandCodes.MFR_REVISION:
                    {
                        targetText = "Revision";
                        break;
                    }

                // Any code not listed above is shown by its enum name, for example "PAGE".
                default:
                    {
                        targetText = commandCode.ToString();
                        break;
                    }

            } //switch

            return targetText;
        }//public static String ToTitle(PMBusCommandCodes commandCode)

    }//class PMBusText
}//namespace
