/*
 * Splits text on a separator string, either into two parts or into a list. Empty pieces are kept
 * because StringSplitOptions.None is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Norrano.VeldeNo.Common
{
    public static class StringToken
    {
        /// <summary>
        /// sourceString must not be null, because its Length is read. Both parts are cleared first.
        /// Part two is set only when the separator occurs exactly once, so "10 mV" gives "10" and
        /// "mV", while "1 2 3" gives "1" and an empty second part.
        /// </summary>
        public static void Split(string sourceString, string separator, ref string destPart1, ref string destPart2)
        {
            string[] tmpString;

            destPart1 = destPart2 = string.Empty;
            if (sourceString.Length == 0)
                return;

            tmpString = sourceString.Split(new string[] { separator }, StringSplitOptions.None);
            if (tmpString.Count() == 0)
            {
                return;
            }

            destPart1 = tmpString[0];
            destPart2 = (tmpString.Count() == 2) ? tmpString[1] : string.Empty;
        }

        /// <summary>
        /// Returns without change for a null list. Otherwise it clears the list and adds every
        /// piece, so "a,,b" split on "," gives "a", "" and "b".
        /// </summary>
        public static void Split(string sourceString, string separator, ref List<string> destinationTable)
        {
            string[] tmpString;

            if (destinationTable == null)
                return;

            if (destinationTable.Count > 0)
                destinationTable.Clear();

            if (sourceString.Length == 0)
                return;

            tmpString = sourceString.Split(new string[] { separator }, StringSplitOptions.None);
            if (tmpString.Count() == 0)
            {
                return;
            }
            foreach (string data in tmpString)
            {
                destinationTable.Add(data);
            }
        }
    }
}
