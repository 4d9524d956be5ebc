/*
 * Finds a value's position in the flat run of steps made by a list of TuningValueRange items, each
 * stepping from BaseValue to MaximumValue by Increment, or returns -1 when the value is not found.
 */
namespace Norrano.VeldeNo.Common
{
	using System.Collections.Generic;

	public static class FindValueRange
	{
		const int VAL_DATANOTFOUND = -1;

		public static int IndexOf(uint targetValue, ref List<TuningValueRange> pTuningValueRanges)
		{
			var nResult = 0;
			var bFind = false;

			if (pTuningValueRanges.Count == 0)
			{
				nResult = VAL_DATANOTFOUND;
			}
			else
			{
				foreach (var itemData in pTuningValueRanges)
				{
					// Increment 0, or a single-value range, counts as one step at BaseValue.
					// Ranges {0 to 10 step 5} and {20} give steps 0, 5, 10, 20, so 20 yields 3.
					if (itemData.Increment == 0 || (itemData.Increment == 1 && itemData.BaseValue == itemData.MaximumValue))
					{
						if (targetValue != itemData.BaseValue)
						{
							nResult++;							  
							continue;
						}
						
						bFind = true;
						break;
					}

					for (var i = itemData.BaseValue; i <= itemData.MaximumValue; i += itemData.Increment)
					{
						if (targetValue != i)
						{
							nResult++;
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
					nResult = VAL_DATANOTFOUND;
				}
			}

			return nResult;
		}
	}
}
