/*
 * Maps a raw value to its position in the flat list of values spanned by a sequence of
 * TuningValueRange entries, returning -1 when it is absent or the list is empty.
 */
using System.Collections.Generic;

namespace Norrano.VeldeNo.DataStructure
{
    public static class FindValueRange
    {
        private const int VAL_DATANOTFOUND = -1;

        public static int IndexOf(uint targetValue, ref List<TuningValueRange> pTuningValueRanges)
        {
            int result = 0;
            bool bFind = false;

            if (pTuningValueRanges.Count == 0)
            {
                result = VAL_DATANOTFOUND;
                return result;
            }

            foreach (TuningValueRange tvr in pTuningValueRanges)
            {
                // A range with Increment 0, or with Increment 1 and equal bounds, counts as
                // exactly one entry, its BaseValue.
                if (tvr.Increment == 0 || (tvr.Increment == 1 && tvr.BaseValue == tvr.MaximumValue))
                {
                    if (targetValue != tvr.BaseValue)
                    {
                        result++;
                        continue;
                    }
                    else
                    {
                        bFind = true;
                        break;
                    }
                }

                // Each step counts one entry across ranges; for example ranges {100, step 0} and
                // {200 to 400 step 100} give 100, 200, 300, 400, so 300 maps to index 2.
                for(uint i = tvr.BaseValue; i <= tvr.MaximumValue; i += tvr.Increment)
                {
                    if (targetValue != i)
                    {
                        result++;
                    }
                    else
                    {
                        bFind = true;
                        break;
                    }
                }

                if (bFind)
                {
                    break;
                }
            }

            if (!bFind)
            {
                result = VAL_DATANOTFOUND;
            }

            return result;
        }
    }
}
