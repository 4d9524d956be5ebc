/*
 * Describes one supported NAND part as four settable fields and offers static lookups over lists
 * of such entries. IndexOf finds the first entry whose NandID equals a given ID string, ignoring
 * case, and the support table parser uses it to map an ID to its Note. IndexOfNandFlashID scans a
 * list of ID strings for the first one that is neither all 00 nor all FF bytes. It builds those
 * two patterns with NandFlashIDPattern, sized by GetLength from the first entry. Clone copies all
 * four fields and Equals compares them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Norrano.ComputerSystemHardware.Storage.NANDFlash
{
    public class NandFlashInfo : ICloneable, IEquatable<NandFlashInfo>
    {
        /// <summary>
        /// find target from NandFlashInfo.NandID value.
        /// </summary>
        /// <param name="sourceData"> list of source </param>
        /// <param name="targetNandFlashID"> target NandFlash ID, a stirng value </param>
        /// <returns>the index of target, -1 means not found</returns>
        public static int IndexOf(List<NandFlashInfo> sourceData, string targetNandFlashID)
        {
            // -1 is the result for a null or empty list, a blank target, and no match.
            int index = -1;
            int soueceCount = 0;
            StringComparison strCompare = StringComparison.InvariantCultureIgnoreCase;

            if (sourceData == null || sourceData.Count == 0)
            {
                return index;
            }

            if (string.IsNullOrEmpty(targetNandFlashID) || string.IsNullOrWhiteSpace(targetNandFlashID))
            {
                return index;
            }

            soueceCount = sourceData.Count;

            for (int i = 0; i < soueceCount; i++)
            {
                // Entries whose NandID is null, empty or whitespace are skipped, so they can never
                // match.
                if (string.IsNullOrEmpty(sourceData[i].NandID))
                {
                    continue;
                }
                if (string.IsNullOrWhiteSpace(sourceData[i].NandID))
                {
                    continue;
                }
                // The comparison covers the whole string, ignoring case, so separators must match
                // too: "2c c3" equals "2C C3" but not "2C, C3".
                if (string.Compare(sourceData[i].NandID, targetNandFlashID, strCompare) != 0)
                {
                    continue;
                }
                
                index = i;
                
                // Stopping at the first match means a duplicate later in the list is never
                // returned.
                break;
            }

            return index;
        }
        
        /// <summary>
        /// find target from targetNandFlashIDs.
        /// </summary>
        /// <param name="targetNandFlashIDs"> target NandFlash IDs, a stirng of list value </param>
        /// <returns>the index of target, -1 means not found</returns>
        public static int IndexOfNandFlashID(List<string> targetNandFlashIDs)
        {
            int index = -1;
            int targetCount = 0;
            int length = 0;
            NandFlashIDPattern pattern = null;
            StringComparison strCompare = StringComparison.InvariantCultureIgnoreCase;
            
            if (targetNandFlashIDs == null || targetNandFlashIDs.Count == 0)
            {
                return index;
            }

            targetCount = targetNandFlashIDs.Count;
            // Every entry is judged against patterns sized from the first entry, so an entry with
            // a different byte count equals neither pattern and counts as valid.
            length = GetLength(targetNandFlashIDs[0]);
            pattern = new NandFlashIDPattern();
            pattern.ByteCount = length;

            for (int i = 0; i < targetCount; i++)
            {
                // For a first entry of 3 bytes, the patterns are "00 00 00" and "FF FF FF", and
                // any entry equal to either, ignoring case, is skipped.
                if (string.Compare(targetNandFlashIDs[i], pattern.Default, strCompare) == 0)
                {
                    continue;
                }
                if (string.Compare(targetNandFlashIDs[i], pattern.Invalid, strCompare) == 0)
                {
                    continue;
                }
                
                index = i;
                break;
            }
            
            return index;
        }

        public static int GetLength(string targetNandFlashID)
        {
            int length = 0;
            
            if (string.IsNullOrEmpty(targetNandFlashID) || string.IsNullOrWhiteSpace(targetNandFlashID))
            {
                return length;
            }

            // The count is the number of pieces after splitting on single spaces. "2C C3 08" gives
            // 3 and "2C, C3" still gives 2, but "2C  C3" with two spaces gives 3.
            length = targetNandFlashID.Split(' ').Count();
            
            return length;
        }
        
        public string MID { get; set; }

        public string NandID { get; set; }

        public uint FlashVendorNumber { get; set; }

        public string Note { get; set; }
        
        /// <summary>
        /// COPY the members of this into a new NandFlashInfo instance.
        /// </summary>
        /// <returns>a new NandFlashInfo instance that is a copy of this instance</returns>
        public virtual object Clone()
        {
            // Every field is a string or a number, so the copy shares no mutable state with this
            // instance.
            return new NandFlashInfo
            {
                MID = MID,
                NandID = NandID,
                FlashVendorNumber = FlashVendorNumber,
                Note = Note,
            };
        }

        public bool Equals(NandFlashInfo other)
        {
            bool result = false;
            StringComparison strCompare = StringComparison.InvariantCultureIgnoreCase;
            
            // FlashVendorNumber must match exactly, while MID, NandID and Note are compared
            // ignoring case, and the first difference returns false.
            if (FlashVendorNumber != other.FlashVendorNumber)
            {
                return result;
            }
            if (string.Compare(MID, other.MID, strCompare) != 0)
            {
                return result;
            }
            if (string.Compare(NandID, other.NandID, strCompare) != 0)
            {
                return result;
            }
            if (string.Compare(Note, other.Note, strCompare) != 0)
            {
                return result;
            }

            result = true;
            
            return result;
        }
    }
}
