/*
 * Looks up a register in a list by application ID or by title and returns its position, or -1 when
 * there is none. Each lookup returns the first match, so when IDs or titles are duplicated, later
 * entries are never found.
 */
using System;
using System.Collections.Generic;

namespace Norrano.VeldeNo.PowerManagement
{
    public static class PowerRegisterFinder
    {
        //Find the Index of the data with Application ID
        public static Int32 IndexOf(List<PowerRegister> sourceData, Int32 targetApplicationID)
        {
            Int32 Index = -1;

            if (sourceData.Count == 0)
            {
                return Index;
            }

            // Negative IDs return -1 without searching, while ID 0, the constructor default, is
            // searched like any other.
            if (targetApplicationID < 0)
            {
                return Index;
            }

            Index = sourceData.FindIndex(delegate (PowerRegister a)
            {
                return (a.ApplicationId == targetApplicationID);
            });

            return Index;
        }

        //Find the Index of the data with Title
        public static Int32 IndexOf(List<PowerRegister> sourceData, string targetTitle)
        {
            Int32 Index = -1;

            if (sourceData.Count == 0)
            {
                return Index;
            }

            // Titles that are only whitespace, such as "  ", are rejected too, and matching
            // ignores case.
            if (string.IsNullOrEmpty(targetTitle) ||
                string.IsNullOrWhiteSpace(targetTitle))
            {
                return Index;
            }

            Index = sourceData.FindIndex(delegate (PowerRegister a)
            {
                return (string.Compare(a.Title, targetTitle,
                    StringComparison.InvariantCultureIgnoreCase) == 0);
            });

            return Index;
        }
    }
}
