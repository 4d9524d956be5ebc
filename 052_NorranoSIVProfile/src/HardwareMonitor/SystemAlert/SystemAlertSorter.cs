/*
 * Gives a list of alert configurations of one sensor type consecutive SequenceNumber values, and
 * reorders the list to match those numbers. Rearrange reads the first entry's Type and sends
 * voltage lists to SortByVoltageTitle and temperature and flow lists to SortByTitle with fixed
 * title keywords. Any other type goes to Sort4Generic, which numbers entries in their current
 * order. The title sorters sort alphabetically, pin one title first, push titles containing a
 * keyword to the end, then sort by the new numbers. Each non-empty path reports start plus the
 * list count through its out parameter, so a caller can number several groups one after another.
 */
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert
{
    /// <summary>
    /// Holds no state. The sorting methods change the caller's list in place and write
    /// SequenceNumber on its items.
    /// </summary>
    static class SystemAlertSorter
    {
        /// <summary>
        /// Only the first item's Type is read, so that one entry picks the strategy for the whole
        /// list.
        /// </summary>
        public static void Rearrange(ref List<SystemAlertDataConfig> targetSystemAlertDataConfigs, int startSequenceNumber, out int pNextStartSequenceNumber)
        { 
            var senserType = SensorTypes.None;
            // Set before the guards so that a null or empty list reports that no numbers were
            // used, and the next group starts at the same number.
            pNextStartSequenceNumber = startSequenceNumber;
            if (targetSystemAlertDataConfigs == null)
            {
                return;
            }
            if (targetSystemAlertDataConfigs.Count == 0)
            {
                return;
            }
            senserType = targetSystemAlertDataConfigs[0].Type;
            switch (senserType)
            {
                case SensorTypes.Voltage:
                    SortByVoltageTitle(ref targetSystemAlertDataConfigs, startSequenceNumber, out pNextStartSequenceNumber);
                    break;
                case SensorTypes.Temperature:
                    // Example with start 10 and titles System, EC_TEMP, CPU, MOS: CPU gets 10, MOS
                    // 11, System 12 and EC_TEMP 13, and the out value is 14.
                    SortByTitle("CPU", "EC_TEMP", ref targetSystemAlertDataConfigs, startSequenceNumber, out pNextStartSequenceNumber);
                    break;
                case SensorTypes.Flow:
                    SortByTitle("CPU", "HPWR Pump", ref targetSystemAlertDataConfigs, startSequenceNumber, out pNextStartSequenceNumber);
                    break;
                default:
                    // Numbers the entries in their existing order without sorting them.
                    Sort4Generic(ref targetSystemAlertDataConfigs, startSequenceNumber, out pNextStartSequenceNumber);
                    break;
            }
        }

        /// <summary>
        /// Numbers voltage entries with CPU Vcore first, or CPU VRIN when Vcore is absent, and
        /// titles containing "+" last. It then moves Internal CPU Vcore to sit after the last title
        /// containing CPU.
        /// </summary>
        private static void SortByVoltageTitle(ref List<SystemAlertDataConfig> targetSystemAlertDataConfigs, int startSequenceNumber, out int pNextStartSequenceNumber)
        {
            string firstTitle = string.Empty;
            int secondTitleIndex = 0;
            int lastIndex = 0;
            pNextStartSequenceNumber = startSequenceNumber;

            // CPU VRIN is looked up only when no CPU Vcore entry is found.
            var result = SystemAlertDataConfig.IndexOf("CPU Vcore", ref targetSystemAlertDataConfigs);
            if (result >= 0)
            {
                firstTitle = "CPU Vcore";
            }

            if (result < 0)
            {
                result = SystemAlertDataConfig.IndexOf("CPU VRIN", ref targetSystemAlertDataConfigs);
                if (result >= 0)
                {
                    firstTitle = "CPU VRIN";
                }
            }
            else
            {
                firstTitle = "CPU Vcore";
            }

            //Sort
            SortByTitle(firstTitle, "+", ref targetSystemAlertDataConfigs, startSequenceNumber, out pNextStartSequenceNumber);
            //Internal CPU Vcore
            secondTitleIndex = SystemAlertDataConfig.IndexOf("Internal CPU Vcore", ref targetSystemAlertDataConfigs);
            // Without an Internal CPU Vcore entry, the numbers from SortByTitle are left as they
            // are.
            if (secondTitleIndex >= 0)
            {
                // Target slot is one past the last title containing CPU anywhere, which may be the
                // Internal entry itself.
                lastIndex = FindPrefixKeywordLastIndex(targetSystemAlertDataConfigs, "CPU") + 1;
                if (lastIndex < targetSystemAlertDataConfigs.Count)
                {
                    var autoSetupSystemAlertTreeModels = targetSystemAlertDataConfigs[secondTitleIndex];
                    targetSystemAlertDataConfigs.RemoveAt(secondTitleIndex);
                    // RemoveAt shifts later items up by one, so an item that sat before the target
                    // goes in at lastIndex - 1. Example: with CPU-containing titles ending at 4,
                    // lastIndex is 5. An item at 3 is removed and inserted at 4, which places it
                    // after the former index-4 item.
                    targetSystemAlertDataConfigs.Insert(secondTitleIndex < lastIndex ? lastIndex - 1 : lastIndex, autoSetupSystemAlertTreeModels);
                }
                // The move breaks the order of the numbers SortByTitle gave, so the list is
                // renumbered from start in its new order. This also runs when no move took place.
                Sort4Generic(ref targetSystemAlertDataConfigs, startSequenceNumber, out pNextStartSequenceNumber);
            }
        }

        /// <summary>
        /// Gives numbers start, start+1 and so on in current list order. Example: start 5 with
        /// three items gives 5, 6, 7 and an out value of 8.
        /// </summary>
        private static void Sort4Generic(ref List<SystemAlertDataConfig> targetSystemAlertDataConfigs, int startSequenceNumber, out int pNextStartSequenceNumber)
        { 
            int tempSequenceNumber = 0;
            pNextStartSequenceNumber = startSequenceNumber;
            if (targetSystemAlertDataConfigs == null)
            {
                return;
            }
            if (targetSystemAlertDataConfigs.Count < 0)
            {
                return;
            }
            pNextStartSequenceNumber = startSequenceNumber + targetSystemAlertDataConfigs.Count;
            tempSequenceNumber = startSequenceNumber;
            foreach (var itemSystemAlertDataConfig in targetSystemAlertDataConfigs)
            {
                itemSystemAlertDataConfig.SequenceNumber = tempSequenceNumber++;
            }
        }

        /// <summary>
        /// Sorts by title using invariant culture and gives start to the entry whose title equals
        /// firstTitle, ignoring case. Entries whose titles contain secondTitle get the last
        /// numbers, and all others fill the gap in alphabetical order. The final sort by
        /// SequenceNumber then puts the list in that order.
        /// </summary>
        private static void SortByTitle(string firstTitle, string secondTitle, ref List<SystemAlertDataConfig> targetSystemAlertDataConfigs, int startSequenceNumber, out int pNextStartSequenceNumber)
        {
            int firstTitleIndex = -1;
            int secondTitleIndex = -1;
            var firstTitleSequenceNumber = 0;
            var secondTitleSequenceNumber = 0;
            SystemAlertDataConfig firstTitleObj = null;
            List<SystemAlertDataConfig> secondTitleObjs = null;

            pNextStartSequenceNumber = startSequenceNumber;
            if (targetSystemAlertDataConfigs == null)
            {
                return;
            }
            if (targetSystemAlertDataConfigs.Count < 0)
            {
                return;
            }
            if (targetSystemAlertDataConfigs[0].Type == SensorTypes.None)
            {
                return;
            }
            pNextStartSequenceNumber = startSequenceNumber + targetSystemAlertDataConfigs.Count;
            //Key step
            targetSystemAlertDataConfigs.Sort((x, y) => string.Compare(x.Title, y.Title, StringComparison.InvariantCulture));
            //Do First Title
            firstTitleObj = targetSystemAlertDataConfigs.FirstOrDefault(s => string.Compare(s.Title, firstTitle, true, CultureInfo.InvariantCulture) == 0);
            if (firstTitleObj != null)
            {
                // The match found by FirstOrDefault is the first one in alphabetical order, so any
                // other entry with the same title counts as an ordinary entry.
                firstTitleIndex = targetSystemAlertDataConfigs.IndexOf(firstTitleObj);
                if (firstTitleIndex >= 0)
                {
                    targetSystemAlertDataConfigs[firstTitleIndex].SequenceNumber = startSequenceNumber;
                }
            }
            //Do Second Title
            secondTitleObjs = targetSystemAlertDataConfigs.FindAll(s => s.Title.IndexOf(secondTitle, StringComparison.InvariantCultureIgnoreCase) >= 0);
            if (secondTitleObjs != null && secondTitleObjs.Count >= 0)
            {
                // With k keyword matches, they start at start + Count - k, so they take the top k
                // numbers. Example: Count 4 and one match with start 10 gives 13.
                secondTitleSequenceNumber = startSequenceNumber + (targetSystemAlertDataConfigs.Count - secondTitleObjs.Count);
                foreach (var itemSecondTitle in secondTitleObjs)
                {
                    secondTitleIndex = -1;
                    secondTitleIndex = targetSystemAlertDataConfigs.IndexOf(itemSecondTitle);
                    if (secondTitleIndex != -1)
                    {
                        targetSystemAlertDataConfigs[secondTitleIndex].SequenceNumber = secondTitleSequenceNumber++;
                    }
                }
            }
            //Do others
            firstTitleSequenceNumber = firstTitleIndex >= 0 ? startSequenceNumber + 1 : startSequenceNumber;
            // Others start at start + 1 when the first title was found, otherwise at start.
            for (int i = 0; i < targetSystemAlertDataConfigs.Count; i++)
            {
                // Skips the pinned title and every keyword entry, because each already has its
                // number.
                if (i != firstTitleIndex && targetSystemAlertDataConfigs[i].Title.IndexOf(secondTitle, StringComparison.InvariantCultureIgnoreCase) < 0)
                {
                    targetSystemAlertDataConfigs[i].SequenceNumber = firstTitleSequenceNumber++;
                }
            }

            // Final Key step
            targetSystemAlertDataConfigs.Sort((s1, s2) => s1.SequenceNumber.CompareTo(s2.SequenceNumber));
        }

        /// <summary>
        /// Works like SortByTitle, but the keyword entries come straight after the first title
        /// instead of at the end.
        /// </summary>
        private static void SortByTitle4Follow(string firstTitle, string secondTitle, ref List<SystemAlertDataConfig> targetSystemAlertDataConfigs, int startSequenceNumber, out int pNextStartSequenceNumber)
        {
            int firstTitleIndex = -1;
            int secondTitleIndex = -1;
            var secondTitleSequenceNumber = 0;
            var firstTitleSequenceNumber = 0;
            SystemAlertDataConfig firstTitleObj = null;
            List<SystemAlertDataConfig> secondTitleObjs = null;

            pNextStartSequenceNumber = startSequenceNumber;
            if (targetSystemAlertDataConfigs == null)
            {
                return;
            }
            if (targetSystemAlertDataConfigs.Count < 0)
            {
                return;
            }
            if (targetSystemAlertDataConfigs[0].Type == SensorTypes.None)
            {
                return;
            }
            pNextStartSequenceNumber = startSequenceNumber + targetSystemAlertDataConfigs.Count;
            //Key step
            targetSystemAlertDataConfigs.Sort((x, y) => string.Compare(x.Title, y.Title, StringComparison.InvariantCulture));
            //Do First Title
            firstTitleObj = targetSystemAlertDataConfigs.FirstOrDefault(s => string.Compare(s.Title, firstTitle, true, CultureInfo.InvariantCulture) == 0);
            if (firstTitleObj != null)
            {
                firstTitleIndex = targetSystemAlertDataConfigs.IndexOf(firstTitleObj);
                if (firstTitleIndex >= 0)
                {
                    targetSystemAlertDataConfigs[firstTitleIndex].SequenceNumber = startSequenceNumber;
                }
            }
            //Do Second Title
            secondTitleObjs = targetSystemAlertDataConfigs.FindAll(s => s.Title.IndexOf(secondTitle, StringComparison.InvariantCultureIgnoreCase) >= 0);
            if (secondTitleObjs != null && secondTitleObjs.Count >= 0)
            {
                // Keyword entries take start+1 onward, in alphabetical order.
                secondTitleSequenceNumber = startSequenceNumber + 1;
                foreach (var itemSecondTitle in secondTitleObjs)
                {
                    secondTitleIndex = -1;
                    secondTitleIndex = targetSystemAlertDataConfigs.IndexOf(itemSecondTitle);
                    if (secondTitleIndex != -1)
                    {
                        targetSystemAlertDataConfigs[secondTitleIndex].SequenceNumber = secondTitleSequenceNumber++;
                    }
                }
            }
            //Do others
            if (secondTitleObjs != null && secondTitleObjs.Count >= 0)
            {
                // The remaining entries start after the first title and all k keyword entries.
                // Example: start 10 with two keyword matches puts the first ordinary entry at 13.
                firstTitleSequenceNumber = startSequenceNumber + secondTitleObjs.Count + 1;
            }
            else
            {
                firstTitleSequenceNumber = startSequenceNumber + 1;
            }
            for (int i = 0; i < targetSystemAlertDataConfigs.Count; i++)
            {
                if (i != firstTitleIndex && targetSystemAlertDataConfigs[i].Title.IndexOf(secondTitle, StringComparison.InvariantCultureIgnoreCase) < 0)
                {
                    targetSystemAlertDataConfigs[i].SequenceNumber = firstTitleSequenceNumber++;
                }
            }

            // Final Key step
            targetSystemAlertDataConfigs.Sort((s1, s2) => s1.SequenceNumber.CompareTo(s2.SequenceNumber));
        }

        /// <summary>
        /// Returns the position of the last entry whose title contains the given text, ignoring
        /// case. It returns -1 for an empty list, for blank text or when nothing matches.
        /// </summary>
        private static int FindPrefixKeywordLastIndex(List<SystemAlertDataConfig> sourceSystemAlertDataConfigs, string targetPrefixString)
        {
            int result = -1;
            List<SystemAlertDataConfig> targetSystemAlertDataConfigs = null;

            if (sourceSystemAlertDataConfigs.Count == 0)
            {
                return result;
            }
            if (string.IsNullOrEmpty(targetPrefixString) || string.IsNullOrWhiteSpace(targetPrefixString))
            {
                return result;
            }
            // Matches the text anywhere in the title, not only at its start.
            targetSystemAlertDataConfigs = sourceSystemAlertDataConfigs.FindAll(s => s.Title.IndexOf(targetPrefixString, StringComparison.InvariantCultureIgnoreCase) >= 0);
            if (targetSystemAlertDataConfigs.Count == 0)
            {
                return result;
            }
            // FindAll keeps list order, so Last is the match furthest down the list.
            result = sourceSystemAlertDataConfigs.IndexOf(targetSystemAlertDataConfigs.Last());

            return result;
        }
    }
}
