/*
 * Assigns display sequence numbers to a group of system alert entries and reorders the list to
 * follow them. Rearrange picks a strategy from the first entry's sensor type. Voltages,
 * temperatures and fans are sorted by title, with a chosen title placed first when present and
 * titles containing a keyword pushed last; anything else is numbered in its current order. For a
 * non-empty list each strategy numbers from startSequenceNumber and reports startSequenceNumber
 * plus the entry count through pNextStartSequenceNumber, so a caller can number several groups
 * back to back. The list is reordered in place, and the entries' SequenceNumber fields are
 * overwritten.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert
{
    internal static class SystemAlertSorter
    {
        /// <summary>
        /// Only the first entry's Type decides the strategy, so any entries of other types in the
        /// same list are handled by that same rule. The out value equals startSequenceNumber when
        /// the list is null or empty.
        /// </summary>
        static public void Rearrange(ref List<SystemAlertDataConfig> targetSystemAlertDataConfigs, int startSequenceNumber, out int pNextStartSequenceNumber)
        {
            SensorTypes sensorType = SensorTypes.None;
            pNextStartSequenceNumber = startSequenceNumber;
            if (targetSystemAlertDataConfigs == null)
            {
                return;
            }
            if (targetSystemAlertDataConfigs.Count == 0)
            {
                return;
            }
            sensorType = targetSystemAlertDataConfigs[0].Type;
            switch (sensorType)
            {
                case SensorTypes.Voltage:
                    SystemAlertSorter.SortByVoltageTitle(ref targetSystemAlertDataConfigs, startSequenceNumber, out pNextStartSequenceNumber);
                    break;
                case SensorTypes.Temperature:
                    // Temperatures: an entry titled exactly CPU, ignoring case, comes first, and
                    // titles containing EC_TEMP come last.
                    SystemAlertSorter.SortByTitle("CPU", "EC_TEMP", ref targetSystemAlertDataConfigs, startSequenceNumber, out pNextStartSequenceNumber);
                    break;
                case SensorTypes.Fan:
                    // Fans: an entry titled CPU comes first, and titles containing HPWR Pump come
                    // last.
                    SystemAlertSorter.SortByTitle("CPU", "HPWR Pump", ref targetSystemAlertDataConfigs, startSequenceNumber, out pNextStartSequenceNumber);
                    break;
                default:
                    SystemAlertSorter.Sort4Generic(ref targetSystemAlertDataConfigs, startSequenceNumber, out pNextStartSequenceNumber);
                    break;
            }
        }

        /// <summary>
        /// Voltages: CPU Vcore is placed first, or CPU VRIN when there is no CPU Vcore, and titles
        /// containing + go last. Afterwards an Internal CPU Vcore entry is moved to just after the
        /// last title containing CPU, and the whole list is renumbered in its new order.
        /// </summary>
        static private void SortByVoltageTitle(ref List<SystemAlertDataConfig> targetSystemAlertDataConfigs, int startSequenceNumber, out int pNextStartSequenceNumber)
        {
            var title = String.Empty;
            var dataConfigsIdx = 0;
            var replaceIdx = 0;
            pNextStartSequenceNumber = startSequenceNumber;
            dataConfigsIdx = FindData.IndexOf("CPU Vcore", ref targetSystemAlertDataConfigs);
            if (dataConfigsIdx >= 0)
            {
                title = "CPU Vcore";
            }
            if (dataConfigsIdx < 0)
            {
                if (FindData.IndexOf("CPU VRIN", ref targetSystemAlertDataConfigs) >= 0)
                {
                    title = "CPU VRIN";
                }
            }
            else
            {
                title = "CPU Vcore";
            }
            SystemAlertSorter.SortByTitle(title, "+", ref targetSystemAlertDataConfigs, startSequenceNumber, out pNextStartSequenceNumber);
            dataConfigsIdx = FindData.IndexOf("Internal CPU Vcore", ref targetSystemAlertDataConfigs);
            if (dataConfigsIdx >= 0)
            {
                // replaceIdx is the slot after the last title containing CPU; when that entry is
                // already last, replaceIdx equals Count and nothing moves.
                replaceIdx = FindPrefixKeywordLastIndex(targetSystemAlertDataConfigs, "CPU") + 1;
                if (replaceIdx < targetSystemAlertDataConfigs.Count)
                {
                    var tempConfig = targetSystemAlertDataConfigs[dataConfigsIdx];
                    targetSystemAlertDataConfigs.RemoveAt(dataConfigsIdx);
                    // RemoveAt shifts later items left, so an insert point behind the removed slot
                    // drops by one. Example: moving index 2 with the last CPU title at 4 gives
                    // replaceIdx 5, and after removal the entry goes in at 4, right after that
                    // title. If the moved entry is itself the last CPU title, it lands back in its
                    // own slot.
                    targetSystemAlertDataConfigs.Insert(dataConfigsIdx < replaceIdx ? replaceIdx - 1 : replaceIdx, tempConfig);
                }
                // The order has changed since SortByTitle numbered the list, so numbers are
                // reassigned consecutively in the new order; without an Internal CPU Vcore entry,
                // SortByTitle's numbering stands.
                SystemAlertSorter.Sort4Generic(ref targetSystemAlertDataConfigs, startSequenceNumber, out pNextStartSequenceNumber);
            }
        }

        /// <summary>
        /// Numbers entries in their current list order without reordering them. For example, start
        /// 20 with three entries gives 20, 21, 22 and a next start of 23.
        /// </summary>
        static private void Sort4Generic(ref List<SystemAlertDataConfig> targetSystemAlertDataConfigs, int startSequenceNumber, out int pNextStartSequenceNumber)
        {
            var sequenceNumber = 0;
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
            sequenceNumber = startSequenceNumber;
            foreach (var config in targetSystemAlertDataConfigs)
            {
                config.SequenceNumber = sequenceNumber++;
            }
        }

        /// <summary>
        /// Sorts by title, then splits the list into three blocks. The entry whose title equals
        /// firstTitle, ignoring case, gets startSequenceNumber; entries whose titles contain
        /// secondTitle, ignoring case, take the last numbers; all others fill the middle in title
        /// order. Example with start 10 and titles CPU, EC_TEMP, GPU, System: CPU 10, GPU 11,
        /// System 12, EC_TEMP 13, next start 14.
        /// </summary>
        static private void SortByTitle(string firstTitle, string secondTitle, ref List<SystemAlertDataConfig> targetSystemAlertDataConfigs, int startSequenceNumber, out int pNextStartSequenceNumber)
        {
            var firstItemIdx = -1;
            var secondItemIdx = -1;
            var secondTempSequence = 0;
            var temp2SequenceNumber = 0;
            SystemAlertDataConfig firstItem = null;
            List<SystemAlertDataConfig> secondConfigs = null;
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
            // The title sort fixes the order inside the middle and last blocks, because each block
            // is numbered in list order.
            targetSystemAlertDataConfigs.Sort((x, y) => String.Compare(x.Title, y.Title, StringComparison.InvariantCulture));
            firstItem = targetSystemAlertDataConfigs.FirstOrDefault(s => String.Compare(s.Title, firstTitle,
                                                                                         true,
                                                                                         CultureInfo.InvariantCulture) == 0);
            if (firstItem != null)
            {
                // FirstOrDefault gives the first match after sorting, so if several titles equal
                // firstTitle, only that one is placed first.
                firstItemIdx = targetSystemAlertDataConfigs.IndexOf(firstItem);
                if (firstItemIdx >= 0)
                {
                    targetSystemAlertDataConfigs[firstItemIdx].SequenceNumber = startSequenceNumber;
                }
            }
            secondConfigs = targetSystemAlertDataConfigs.FindAll(s => s.Title.IndexOf(secondTitle,
                                                                                      StringComparison.InvariantCultureIgnoreCase) >= 0);
            if (secondConfigs != null && secondConfigs.Count >= 0)
            {
                // The last block starts after all other entries; with 4 entries, 1 of them
                // containing secondTitle, and start 10, it starts at 13.
                secondTempSequence = startSequenceNumber + (targetSystemAlertDataConfigs.Count - secondConfigs.Count);
                foreach (var config in secondConfigs)
                {
                    secondItemIdx = -1;
                    secondItemIdx = targetSystemAlertDataConfigs.IndexOf(config);
                    if (secondItemIdx != -1)
                    {
                        targetSystemAlertDataConfigs[secondItemIdx].SequenceNumber = secondTempSequence++;
                    }
                }
            }
            // The middle block starts one past firstTitle's slot. If there is no first match, it
            // starts at startSequenceNumber instead.
            temp2SequenceNumber = firstItemIdx >= 0 ? startSequenceNumber + 1 : startSequenceNumber;
            for (int i = 0; i < targetSystemAlertDataConfigs.Count; i++)
            {
                if (i != firstItemIdx && targetSystemAlertDataConfigs[i].Title.IndexOf(secondTitle, StringComparison.InvariantCultureIgnoreCase) < 0)
                {
                    targetSystemAlertDataConfigs[i].SequenceNumber = temp2SequenceNumber++;
                }
            }
            // Reorders the list by the assigned numbers so each entry's position matches its
            // SequenceNumber.
            targetSystemAlertDataConfigs.Sort((s1, s2) => s1.SequenceNumber.CompareTo(s2.SequenceNumber));
        }

        /// <summary>
        /// Same as SortByTitle, except that titles containing secondTitle follow right after the
        /// firstTitle entry instead of going last, and the rest come after them. Example with start
        /// 0, secondTitle Pump and titles CPU, Pump1, Pump2, Sys: CPU 0, Pump1 1, Pump2 2, Sys 3.
        /// </summary>
        static private void SortByTitle4Follow(string firstTitle, string secondTitle, ref List<SystemAlertDataConfig> targetSystemAlertDataConfigs, int startSequenceNumber, out int pNextStartSequenceNumber)
        {
            var firstItemIdx = -1;
            var secondItemIdx = -1;
            var secondTempSequence = 0;
            var temp2SequenceNumber = 0;
            SystemAlertDataConfig firstItem = null;
            List<SystemAlertDataConfig> secondConfigs = null;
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
            targetSystemAlertDataConfigs.Sort((x, y) => String.Compare(x.Title, y.Title, StringComparison.InvariantCulture));
            firstItem = targetSystemAlertDataConfigs.FirstOrDefault(s => String.Compare(s.Title, firstTitle,
                                                                                         true,
                                                                                         CultureInfo.InvariantCulture) == 0);
            if (firstItem != null)
            {
                firstItemIdx = targetSystemAlertDataConfigs.IndexOf(firstItem);
                if (firstItemIdx >= 0)
                {
                    targetSystemAlertDataConfigs[firstItemIdx].SequenceNumber = startSequenceNumber;
                }
            }
            secondConfigs = targetSystemAlertDataConfigs.FindAll(s => s.Title.IndexOf(secondTitle,
                                                                                      StringComparison.InvariantCultureIgnoreCase) >= 0);
            if (secondConfigs != null && secondConfigs.Count >= 0)
            {
                // This block always starts at startSequenceNumber + 1, the slot after the
                // firstTitle entry.
                secondTempSequence = startSequenceNumber + 1;
                foreach (var config in secondConfigs)
                {
                    secondItemIdx = -1;
                    secondItemIdx = targetSystemAlertDataConfigs.IndexOf(config);
                    if (secondItemIdx != -1)
                    {
                        targetSystemAlertDataConfigs[secondItemIdx].SequenceNumber = secondTempSequence++;
                    }
                }
            }
            if (secondConfigs != null && secondConfigs.Count >= 0)
            {
                // The remaining entries start after the first entry and all secondTitle matches;
                // with two matches and start 0, they start at 3.
                temp2SequenceNumber = startSequenceNumber + secondConfigs.Count + 1;
            }
            else
            {
                temp2SequenceNumber = startSequenceNumber + 1;
            }
            for (int i = 0; i < targetSystemAlertDataConfigs.Count; i++)
            {
                if (i != firstItemIdx && targetSystemAlertDataConfigs[i].Title.IndexOf(secondTitle, StringComparison.InvariantCultureIgnoreCase) < 0)
                {
                    targetSystemAlertDataConfigs[i].SequenceNumber = temp2SequenceNumber++;
                }
            }
            targetSystemAlertDataConfigs.Sort((s1, s2) => s1.SequenceNumber.CompareTo(s2.SequenceNumber));
        }

        /// <summary>
        /// Returns the index in sourceSystemAlertDataConfigs of the last entry whose title contains
        /// targetPrefixString anywhere, ignoring case. It returns -1 for an empty list, a blank
        /// keyword or no match. FindAll keeps list order, so its last element is the match with the
        /// highest index.
        /// </summary>
        static private int FindPrefixKeywordLastIndex(List<SystemAlertDataConfig> sourceSystemAlertDataConfigs, string targetPrefixString)
        {
            var resultIdx = -1;
            List<SystemAlertDataConfig> prefixConfigs = null;
            if (sourceSystemAlertDataConfigs.Count == 0)
            {
                return resultIdx;
            }
            if (String.IsNullOrEmpty(targetPrefixString) || String.IsNullOrWhiteSpace(targetPrefixString))
            {
                return resultIdx;
            }
            prefixConfigs = sourceSystemAlertDataConfigs.FindAll(s => s.Title.IndexOf(targetPrefixString,
                                                                                      StringComparison.InvariantCultureIgnoreCase) >= 0);
            if (prefixConfigs.Count == 0)
            {
                return resultIdx;
            }
            resultIdx = sourceSystemAlertDataConfigs.IndexOf(prefixConfigs.Last());
            return resultIdx;
        }
    }
}
