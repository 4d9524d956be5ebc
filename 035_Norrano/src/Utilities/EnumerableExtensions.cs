/*
 * Counts the items of a non-generic sequence by enumerating it once; a null source throws when the
 * foreach starts.
 */
using System.Collections;

namespace Norrano.Utilities
{
    public static class EnumerableExtensions
    {
        public static int Count(this IEnumerable source)
        {
            int retVal = 0;
            foreach (var subEntry in source)
            {
                retVal += 1;
            }

            return retVal;
        }
    }
}
