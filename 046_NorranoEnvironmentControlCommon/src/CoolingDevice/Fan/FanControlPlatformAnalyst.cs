/*
 * Sorts a motherboard group number into a fan control generation: First, Second, Third, or
 * Unknown. It uses numeric ranges for each vendor, plus a list of exceptions. The one-argument
 * Interpret gets the vendor from ProcessorInterpretor.GetManuature, while the two-argument form
 * lets the caller pass it in. The result is Unknown for any vendor other than Intel or AMD and for
 * numbers that fall outside every range.
 */
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.Processor;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    public static class FanControlPlatformAnalyst
    {
        public static FanControlGenerations Interpret(ulong motherboardGroupNumber)
        {
            ProcessorVendors nativeProcessorVendor = ProcessorVendors.Unknown;
            uint nativeProcessServer = 0;
            ProcessorInterpretor.GetManuature(out nativeProcessorVendor,
                                              out nativeProcessServer);
            return Interpret(nativeProcessorVendor,
                             motherboardGroupNumber);
        }

        /// <summary>
        /// Vendor dispatch only; everything except INTEL and AMD stays Unknown.
        /// </summary>
        public static FanControlGenerations Interpret(ProcessorVendors cpuVendor,
                                                      ulong motherboardGroupNumber)
        {
            FanControlGenerations temp_generation = FanControlGenerations.Unknown;

            switch (cpuVendor)
            {
                case ProcessorVendors.INTEL:
                    temp_generation = Interpret4IntelPlatform(motherboardGroupNumber);
                    break;

                case ProcessorVendors.AMD:
                    temp_generation = Interpret4AmdPlatform(motherboardGroupNumber);
                    break;

                default:
                    break;
            }

            return temp_generation;
        }

        /// <summary>
        /// Checks run from the top range down, so the first match wins.
        /// </summary>
        private static FanControlGenerations Interpret4IntelPlatform(ulong motherboardGroupNumber)
        {
            FanControlGenerations temp_generation = FanControlGenerations.Unknown;

            // All values from 0x70020407 upward are Third.
            if (motherboardGroupNumber >= 0x70020407UL)
            {
                temp_generation = FanControlGenerations.Third;
            }
            else if ((motherboardGroupNumber >= 0x10020407UL)
                    && (motherboardGroupNumber < 0x70000000UL))
            {
                // Inside the Second range, exactly 0x61020407 is Third; for example, 0x65020407
                // gives Second.
                if (motherboardGroupNumber == 0x61020407UL)
                {
                    temp_generation = FanControlGenerations.Third;
                }
                else
                {
                    temp_generation = FanControlGenerations.Second;
                }
            }
            else if ((motherboardGroupNumber > 0)
                    && (motherboardGroupNumber < 65535))
            {
                temp_generation = FanControlGenerations.First;
            }

            return temp_generation;
        }

        /// <summary>
        /// Same range layout as the Intel path, but with a higher Third threshold and an explicit
        /// list of exceptions.
        /// </summary>
        private static FanControlGenerations Interpret4AmdPlatform(ulong motherboardGroupNumber)
        {
            FanControlGenerations temp_generation = FanControlGenerations.Unknown;

            AmdMotherboardGroupIdentification temp_motherboardGroupNumber = AmdMotherboardGroupIdentification.MGID_Unknown;

            // All values from 0x80000000 upward are Third.
            if (motherboardGroupNumber >= 0x80000000UL)
            {
                temp_generation = FanControlGenerations.Third;
            }
            else if ((motherboardGroupNumber >= 0x10020507UL))
            {
                temp_motherboardGroupNumber = (AmdMotherboardGroupIdentification)motherboardGroupNumber;

                // These fourteen AMD ids are classed Third even though they fall in the Second
                // range.
                if ((temp_motherboardGroupNumber == AmdMotherboardGroupIdentification.MGID_32030507)
                    || (temp_motherboardGroupNumber == AmdMotherboardGroupIdentification.MGID_32020507)
                    || (temp_motherboardGroupNumber == AmdMotherboardGroupIdentification.MGID_31030507)
                     || (temp_motherboardGroupNumber == AmdMotherboardGroupIdentification.MGID_61050607)
                     || (temp_motherboardGroupNumber == AmdMotherboardGroupIdentification.MGID_32040607)
                     || (temp_motherboardGroupNumber == AmdMotherboardGroupIdentification.MGID_32050607)
                      || (temp_motherboardGroupNumber == AmdMotherboardGroupIdentification.MGID_61020507)
                     || (temp_motherboardGroupNumber == AmdMotherboardGroupIdentification.MGID_61030507)
                     || (temp_motherboardGroupNumber == AmdMotherboardGroupIdentification.MGID_61040507)
                     || (temp_motherboardGroupNumber == AmdMotherboardGroupIdentification.MGID_60060507)
                     || (temp_motherboardGroupNumber == AmdMotherboardGroupIdentification.MGID_60060607)
                     || (temp_motherboardGroupNumber == AmdMotherboardGroupIdentification.MGID_71030507)
                      || (temp_motherboardGroupNumber == AmdMotherboardGroupIdentification.MGID_71020507)
                      || (temp_motherboardGroupNumber == AmdMotherboardGroupIdentification.MGID_71050607))
                {
                    temp_generation = FanControlGenerations.Third;
                }
                else
                {
                    temp_generation = FanControlGenerations.Second;
                }
            }
            else if ((motherboardGroupNumber > 0)
                    && (motherboardGroupNumber < 65535))
            {
                temp_generation = FanControlGenerations.First;
            }

            return temp_generation;
        }
    }
}
