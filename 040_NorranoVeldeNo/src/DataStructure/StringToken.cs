/*
 * Splits a string on an exact separator string, either into two parts or into a list supplied by
 * the caller. Empty pieces are kept because StringSplitOptions.None is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace Norrano.VeldeNo.DataStructure
{
    public static class StringToken
    {

        public static void Split(string sourceString, string separator, ref string destPart1, ref string destPart2)
        {
            destPart1 = destPart2 = String.Empty;

            if (sourceString.Length == 0)
            { return; }

            string[] structResult = sourceString.Split(new string[] { separator }, StringSplitOptions.None);

            if (structResult.Count() == 0)
            {return;}

            destPart1 = structResult[0];
            // With more than two pieces the rest is dropped rather than joined: "a:b:c" split on
            // ":" gives "a" and "". With no separator, "abc" gives "abc" and "".
            destPart2 = (structResult.Count() == 2 ? structResult[1] : String.Empty);
        }

        public static void Split(string sourceString, string separator, ref List<string> destinationTable)
        {
            // A null list is ignored. Otherwise the list is cleared first, so its old contents are
            // gone even when sourceString is empty.
            if (destinationTable == null)
            { return; }

            if (destinationTable.Count > 0)
            { destinationTable.Clear(); }

            if(sourceString.Length == 0)
            {return;}

            string[] structResult = sourceString.Split(new string[] { separator }, StringSplitOptions.None);

            if (structResult.Count() == 0)
            { return; }

            foreach(string val in structResult)
            {
                destinationTable.Add(val);
            }
        }

    }
}
