/*
 * Finds the position of an entry in an index-to-voltage table, such as the one GenerateTable
 * builds, by register index or by voltage. Every miss returns -1.
 */
using System;
using System.Collections.Generic;

namespace Norrano.VeldeNo.PowerManagement.PowerRegisterFomular
{
    public class IndexNumericLookupItemFinder
    {
        public static int IndexOf(List<IndexNumericLookupItem> sourceData, int targetIndex)
        {
            int _index = -1;

            if (sourceData.Count == 0)
                return _index;
            if (targetIndex < 0)
                return _index;

            // FindIndex returns the first match, so if an index appears twice, the earlier entry
            // in list order wins.
            _index = sourceData.FindIndex(a => a.Index == targetIndex);

            return _index;
        }

        public static int IndexOf(List<IndexNumericLookupItem> sourceData, double targetVoltageValue)
        {
            int _index = -1;

            if (sourceData.Count == 0)
                return _index;

            // Uses exact double equality. The tables store voltages rounded to three decimals, so
            // the target must be rounded the same way or it will not be found.
            _index = sourceData.FindIndex(a => a.VoltageValue == targetVoltageValue);

            return _index;
        }        
    }


}
