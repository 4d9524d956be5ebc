/*
 * Turns a PMBus command code into display text. ToUnit gives a unit symbol for the read commands
 * that report measurements, and an empty string for every other code. ToTitle gives a fixed
 * English title for those read commands and for a few identification commands. For any other code
 * ToTitle falls back to the enum member name, so it never returns an empty string.
 */
using System;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.Data.PMBus
{
    /// <summary>
    /// 
    /// </summary>
    internal static class PMBusText
    {

        /// <summary>
        /// 
        /// </summary>
        /// <param name="commandCode"></param>
        /// <returns></returns>
        public static String ToUnit(PMBusCommandCodes commandCode)
        {
            // The empty string is the result for codes with no unit, such as PAGE or MFR_ID.
            String unit = String.Empty;

            switch (commandCode)
            {
                // Input and output voltage readings both use volts.
                case PMBusCommandCodes.READ_VIN:
                case PMBusCommandCodes.READ_VOUT:
                    {
                        unit = "V";
                    }
                    break;

                // Input and output current readings both use amperes.
                case PMBusCommandCodes.READ_IIN:
                case PMBusCommandCodes.READ_IOUT:
                    {
                        unit = "A";
                    }
                    break;

                // All three temperature readings use the single degree Celsius character U+2103,
                // not a degree sign followed by C. Any code that compares unit strings must use
                // the same character.
                case PMBusCommandCodes.READ_TEMPERATURE_1:
                case PMBusCommandCodes.READ_TEMPERATURE_2:
                case PMBusCommandCodes.READ_TEMPERATURE_3:
                    {
                        unit = "℃";
                    }
                    break;


                // All four fan speed readings use revolutions per minute.
                case PMBusCommandCodes.READ_FAN_SPEED_1:
                case PMBusCommandCodes.READ_FAN_SPEED_2:
                case PMBusCommandCodes.READ_FAN_SPEED_3:
                case PMBusCommandCodes.READ_FAN_SPEED_4:
                    {
                        unit = "RPM";
                    }
                    break;

                // Input and output power readings both use watts.
                case PMBusCommandCodes.READ_POUT:
                case PMBusCommandCodes.READ_PIN:
                    {
                        unit = "W";
                    }
                    break;

                default:
                    {

                    }
                    break;
            }

            return unit;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="commandCode"></param>
        /// <returns></returns>
        public static String ToTitle(PMBusCommandCodes commandCode)
        {
            // Titles are fixed English text, with no localization.
            String title = String.Empty;

            switch (commandCode)
            {
                // Input readings are titled as AC input.
                case PMBusCommandCodes.READ_VIN:
                    {
                        title = "AC Input Voltage";
                    }
                    break;

                case PMBusCommandCodes.READ_IIN:
                    {
                        title = "AC Input Current";
                    }
                    break;

                // Output voltage, current and power are titled as a 12 V DC output for every
                // device, whatever value is read.
                case PMBusCommandCodes.READ_VOUT:
                    {
                        title = "DC 12V Output Voltage";
                    }
                    break;

                case PMBusCommandCodes.READ_IOUT:
                    {
                        title = "DC 12V Output Current";
                    }
                    break;

                // Each temperature and fan reading is titled with its number, so a list of several
                // readings stays distinguishable.
                case PMBusCommandCodes.READ_TEMPERATURE_1:
                    {
                        title = "Temperature 1";
                    }
                    break;

                case PMBusCommandCodes.READ_TEMPERATURE_2:
                    {
                        title = "Temperature 2";
                    }
                    break;

                case PMBusCommandCodes.READ_TEMPERATURE_3:
                    {
                        title = "Temperature 3";
                    }
                    break;


                case PMBusCommandCodes.READ_FAN_SPEED_1:
                    {
                        title = "Fan 1";
                    }
                    break;


                case PMBusCommandCodes.READ_FAN_SPEED_2:
                    {
                        title = "Fan 2";
                    }
                    break;


                case PMBusCommandCodes.READ_FAN_SPEED_3:
                    {
                        title = "Fan 3";
                    }
                    break;


                case PMBusCommandCodes.READ_FAN_SPEED_4:
                    {
                        title = "Fan 4";
                    }
                    break;

                case PMBusCommandCodes.READ_POUT:
                    {
                        title = "DC 12V Output Power";
                    }
                    break;

                case PMBusCommandCodes.READ_PIN:
                    {
                        title = "AC Input Power";
                    }
                    break;

                // The revision and manufacturer codes get titles here, but ToUnit gives them no
                // unit.
                case PMBusCommandCodes.PMBUS_REVISION:
                    {
                        title = "PMBus Revision";
                    }
                    break;

                case PMBusCommandCodes.MFR_ID:
                    {
                        title = "Manufacture";
                    }
                    break;

                case PMBusCommandCodes.MFR_MODEL:
                    {
                        title = "Model";
                    }
                    break;

                case PMBusCommandCodes.MFR_REVISION:
                    {
                        title = "Revision";
                    }
                    break;

                default:
                    {
                        // Falls back to the enum name, so an unlisted code such as PAGE gets the
                        // title "PAGE".
                        title = commandCode.ToString();
                    }
                    break;
            }

            return title;
        }
    }
}
