/*
 * Reduces per-module SPD records to a single XMP option shared by every module. A record counts
 * only when it reports exactly one profile. A count of two, zero or anything else stops agreement,
 * and the result stays None unless every record yields the same single option.
 */
using System.Collections.Generic;

namespace Norrano.ComputerSystemHardware.Memory.ExtremeMemoryProfile
{
    public static class ExtremeMemoryProfileConverter
    {
        public static bool FindExtremeMemoryProfileOption(List<MemorySPDInfo> sourceDatas, out ExtremeMemoryProfileOptions pSupportExtremeMemoryProfileOption)
        {
            bool bResult = false;
            bool bOverXMP2 = false;
            List<ExtremeMemoryProfileOptions> sameOptions = null;
            ExtremeMemoryProfileOptions lookupFlag = ExtremeMemoryProfileOptions.Unknown;

            pSupportExtremeMemoryProfileOption = ExtremeMemoryProfileOptions.None;

            // An empty list returns false. Every other path returns true, so true means the list
            // was examined, not that an option was found.
            if (sourceDatas.Count == 0)
            {
                return bResult;
            }

            sameOptions = new List<ExtremeMemoryProfileOptions>();

            foreach (MemorySPDInfo item in sourceDatas)
            {
                switch (item.XMP_Count)
                {
                    // With a count of 1, XMP1 is chosen when both support flags are 1. If neither
                    // flag is set, the loop stops.
                    case 1:
                        if (item.XMP1_Support == 1)
                        {
                            sameOptions.Add(ExtremeMemoryProfileOptions.XMP1);
                        }
                        else if (item.XMP2_Support == 1)
                        {
                            sameOptions.Add(ExtremeMemoryProfileOptions.XMP2);
                        }
                        else
                        {
                            bOverXMP2 = true;
                        }
                        break;
                    // Records with a count of 2 add nothing to sameOptions, so any such record
                    // makes the count check below fail and the result stay None.
                    case 2:
                        if (item.XMP1_Support == 1)
                        {
                            lookupFlag = ExtremeMemoryProfileOptions.XMP1;
                        }

                        if (item.XMP2_Support == 1)
                        {
                            lookupFlag |= ExtremeMemoryProfileOptions.XMP2;
                        }

                        if (lookupFlag == ExtremeMemoryProfileOptions.Unknown)
                        {
                            bOverXMP2 = true;
                        }
                        break;
                    default:
                        bOverXMP2 = true;
                        break;
                }

                // Stopping early leaves sameOptions shorter than sourceDatas, which also leads to
                // None.
                if (bOverXMP2)
                {
                    break;
                }
            }

            bResult = true;

            if (sameOptions.Count == 0)
            {
                return bResult;
            }

            // For example, three records that are all count 1 with XMP1 give XMP1. Two matching
            // records plus one count-2 record give only two entries against three records, so the
            // result is None.
            if (sourceDatas.Count != sameOptions.Count)
            {
                return bResult;
            }

            // The first entry is taken as representative once every entry matches it.
            foreach (ExtremeMemoryProfileOptions option in sameOptions)
            {
                // Any entry that differs from the first, such as one XMP2 among XMP1 entries, ends
                // with None.
                if (option != sameOptions[0])
                {
                    return bResult;
                }
            }

            pSupportExtremeMemoryProfileOption = sameOptions[0];
            return bResult;
        }
    }
}
