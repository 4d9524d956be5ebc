/*
 * Splits text on a string separator without dropping empty pieces: into two parts, into a
 * caller-supplied list, or back into one string with the separators removed. A null sourceString
 * throws in the first two methods because Length is read before any null check.
 */
using Norrano.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Norrano.Utilities
{
    public static class StringToken
    {
        public static void Split(string sourceString, string separator, ref string destPart1, ref string destPart2)
        {
            // Split the string by separator into an array of substrings.
            var strParts = default(string[]);

            // Initialize destination strings.
            destPart1 = destPart2 = string.Empty;
            if (sourceString.Length == 0)
            {
                return;
            }

            strParts = sourceString.Split(new string[] { separator }, StringSplitOptions.None);

            if (strParts.Count() == 0)
            {
                return;
            }

            destPart1 = strParts[0];

            // The second part is kept only when exactly two pieces exist: "a=b" gives "a" and "b",
            // but "a=b=c" gives "a" and an empty string.
            destPart2 = (strParts.Count() == 2) ? strParts[1] : string.Empty;
        }

        public static void Split(string sourceString, string separator, ref List<string> destinationTable)
        {
            // Split the string by separator into an array of substrings.
            var strParts = default(string[]);

            // A null list returns without change; otherwise the list is cleared first, so an empty
            // source leaves it empty.
            if (destinationTable == null)
            {
                return;
            }

            // Remove any existing items from the destination table.
            if (destinationTable.Count > 0)
            {
                destinationTable.Clear();
            }

            if (sourceString.Length == 0)
            {
                return;
            }

            strParts = sourceString.Split(new string[] { separator }, StringSplitOptions.None);

            if (strParts.Count() == 0)
            {
                return;
            }

            // Empty pieces are kept: "a,,b" split on "," adds "a", "" and "b".
            foreach (var part in strParts)
                destinationTable.Add(part);
        }

        public static void SplitAndJoin(string sourceString, string separator, out string pDestinationString)
        {
            var strParts = default(string[]);
            pDestinationString = string.Empty;

            if (string.IsNullOrEmpty(sourceString) == true || string.IsNullOrEmpty(sourceString) == true)
            {
                return;
            }

            strParts = sourceString.Split(new string[] { separator }, StringSplitOptions.None);

            if (strParts.Count() == 0)
            {
                return;
            }

            // Joining with no separator removes every occurrence of it, e.g. "a-b-c" with "-"
            // gives "abc".
            pDestinationString = string.Join("", strParts);
        }

    }
}
