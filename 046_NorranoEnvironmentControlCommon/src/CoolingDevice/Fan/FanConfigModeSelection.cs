/*
 * Decides, for a motherboard group id and a fan control index, whether that fan header is set up
 * in TachometerMode or SmartFanMode. The ulong overload reads the CPU vendor through
 * ProcessorInterpretor.GetManuature and casts the id to the Intel or AMD enum, handing off to the
 * matching overload. Each vendor overload returns false for a zero id or an index at or past the
 * FanControlCount that MotherboardGroupBasicParser decodes from the id. Otherwise it returns true,
 * with TachometerMode for specific board and index pairs and SmartFanMode for everything else. The
 * out value is set to SmartFanMode before any check, so every false return also carries
 * SmartFanMode.
 */
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.Processor;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    public static class FanConfigModeSelection
    {
        /// <summary>
        /// Unlike the typed overloads, a zero id here returns true, and so does an unrecognised
        /// vendor, both with SmartFanMode.
        /// </summary>
        public static bool GetFanConfigMode(ulong motherboardID, int fanControlIndex,
                                            out FanConfigMode destinationConfigMode)
        {
            bool bRest = false;
            ProcessorVendors nativeCpuVedorName = ProcessorVendors.Unknown;
            uint nativePorcessorServer = 0;

            // Assigned first so the out parameter holds SmartFanMode on every early return.
            destinationConfigMode = FanConfigMode.SmartFanMode;

            // A zero id counts as success at this level, while the vendor overloads treat it as
            // failure.
            if (motherboardID == 0)
            {
                bRest = true;
                return bRest;
            }

            // The vendor is queried on every call; the second out value is not used.
            ProcessorInterpretor.GetManuature(out nativeCpuVedorName,
                                              out nativePorcessorServer);

            switch (nativeCpuVedorName)
            {
                case ProcessorVendors.INTEL:
                    bRest = GetFanConfigMode((MotherboardGroupIdentification)motherboardID,
                                             fanControlIndex,
                                             out destinationConfigMode);
                    break;

                case ProcessorVendors.AMD:
                    bRest = GetFanConfigMode((AmdMotherboardGroupIdentification)motherboardID,
                                             fanControlIndex,
                                             out destinationConfigMode);
                    break;

                // Vendors other than Intel and AMD get true with the SmartFanMode default.
                default:
                    bRest = true;
                    break;
            }

            return bRest;
        }

        /// <summary>
        /// AMD overload; callers can use it directly to skip the vendor lookup.
        /// </summary>
        public static bool GetFanConfigMode(AmdMotherboardGroupIdentification motherboardID, int fanControlIndex,
                                            out FanConfigMode destinationConfigMode)
        {
            bool bRest = false;

            MotherboardGroupIdentificationBasicDescription tempDesc = null;

            destinationConfigMode = FanConfigMode.SmartFanMode;

            // Zero is rejected with false before the id is parsed.
            if (motherboardID == 0)
            {
                return bRest;
            }

            // The decoded FanControlCount bounds the index; tempDesc is used without a null check.
            MotherboardGroupBasicParser.ToDescription((ulong)motherboardID,
                                                      out tempDesc);
            // Upper bound only: with FanControlCount 5, indexes 0 to 4 pass and 5 returns false; a
            // negative index passes and falls through to SmartFanMode.
            if (fanControlIndex >= tempDesc.FanControlCount)
            {
                return bRest;
            }
            // From here on the result is always true; only the mode still varies.
            bRest = true;

            switch (motherboardID)
            {
                // For these three boards, only index 3 is a tachometer header.
                case AmdMotherboardGroupIdentification.MGID_40050607:
                case AmdMotherboardGroupIdentification.MGID_4008090B:
                case AmdMotherboardGroupIdentification.MGID_4208090B:

                    if (fanControlIndex == 3)
                    {
                        destinationConfigMode = FanConfigMode.TachometerMode;
                    }
                    else
                    {
                        destinationConfigMode = FanConfigMode.SmartFanMode;
                    }

                    break;

                // Indexes 0, 3 and 4 are tachometer headers on this board.
                case AmdMotherboardGroupIdentification.MGID_4308090B:

                    if ((fanControlIndex == 0) || (fanControlIndex == 3 || fanControlIndex == 4))
                    {
                        destinationConfigMode = FanConfigMode.TachometerMode;
                    }
                    else
                    {
                        destinationConfigMode = FanConfigMode.SmartFanMode;
                    }
                    break;

                // Only index 2 is a tachometer header on this board.
                case AmdMotherboardGroupIdentification.MGID_40030407:
                    if (fanControlIndex == 2)
                    {
                        destinationConfigMode = FanConfigMode.TachometerMode;
                    }
                    else
                    {
                        destinationConfigMode = FanConfigMode.SmartFanMode;
                    }

                    break;

                // On these two boards, indexes 3 and 7 are tachometer headers.
                case AmdMotherboardGroupIdentification.MGID_5008090B:
                case AmdMotherboardGroupIdentification.MGID_5108090B:
                    if (fanControlIndex == 3 || fanControlIndex == 7)
                    {
                        destinationConfigMode = FanConfigMode.TachometerMode;
                    }
                    else
                    {
                        destinationConfigMode = FanConfigMode.SmartFanMode;
                    }

                    break;

                // Indexes 1 and 3 are tachometer headers on this board.
                case AmdMotherboardGroupIdentification.MGID_5208090B:
                    if (fanControlIndex == 1 || fanControlIndex == 3)
                    {
                        destinationConfigMode = FanConfigMode.TachometerMode;
                    }
                    else
                    {
                        destinationConfigMode = FanConfigMode.SmartFanMode;
                    }

                    break;

                // Any AMD board not listed uses SmartFanMode for every valid index.
                default:
                    destinationConfigMode = FanConfigMode.SmartFanMode;
                    break;
            }

            return bRest;
        }

        /// <summary>
        /// Intel overload with the same checks; only MGID_6508090B has a tachometer header, at
        /// index 4.
        /// </summary>
        public static bool GetFanConfigMode(MotherboardGroupIdentification motherboardID, int fanControlIndex,
                                            out FanConfigMode destinationConfigMode)
        {
            bool bRest = false;

            MotherboardGroupIdentificationBasicDescription tempDesc = null;

            destinationConfigMode = FanConfigMode.SmartFanMode;

            if (motherboardID == 0)
            {
                return bRest;
            }

            MotherboardGroupBasicParser.ToDescription((ulong)motherboardID,
                                                      out tempDesc);
            if (fanControlIndex >= tempDesc.FanControlCount)
            {
                return bRest;
            }
            bRest = true;

            switch (motherboardID)
            {
                case MotherboardGroupIdentification.MGID_6508090B:
                    if (fanControlIndex == 4)
                    {
                        destinationConfigMode = FanConfigMode.TachometerMode;
                    }
                    else
                    {
                        destinationConfigMode = FanConfigMode.SmartFanMode;
                    }

                    break;

                default:
                    destinationConfigMode = FanConfigMode.SmartFanMode;
                    break;
            }

            return bRest;
        }
    }
}
