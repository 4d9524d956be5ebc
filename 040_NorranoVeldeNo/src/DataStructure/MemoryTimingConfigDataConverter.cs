/*
 * Turns raw memory timing register data into UI items and back. The ToControlConfigData variants
 * clear the destination, pick source entries by channel and call Translate2ConfigData, which
 * expands each register's value ranges into display strings and selects the entry matching the
 * current raw value. ToSaveTunningConfigData walks the UI items, finds each register in the raw
 * list and uses RetrieveCurrentValue to turn the chosen index back into a raw value. The two
 * helpers must enumerate ranges the same way so an index means the same value in both directions.
 */
using System;
using System.Collections.Generic;

namespace Norrano.VeldeNo.DataStructure
{
    public class MemoryTimingConfigDataConverter
    {
        /// <summary>
        /// Matches the -1 that FindData.IndexOf returns for a missing register or value.
        /// </summary>
        private const int VAR_DATANOTFOUND = -1;

        #region Methods

        public void ToControlConfigData(ref List<MemoryTimingConfigData> pSrcDatas, ref ControlMemoryTimingConfigDataCollection pDestDatas)
        {
            // The destination is emptied first, so an empty source leaves an empty collection.
            if (pDestDatas.Count > 0)
                pDestDatas.Clear();

            if (pSrcDatas.Count == 0)
                return;

            foreach(MemoryTimingConfigData src in pSrcDatas)
            {
                ControlMemoryTimingConfigData dest = new ControlMemoryTimingConfigData();
                // A local copy is needed because a foreach iteration variable cannot be passed by
                // ref.
                MemoryTimingConfigData mttConfigData = src;

                Translate2ConfigData(ref mttConfigData, ref dest);
                pDestDatas.Add(dest);
            }

        }

        public void ToControlConfigDataA(ref List<MemoryTimingConfigData> pSrcDatas, ref ControlMemoryTimingConfigDataCollection pDestDatas)
        {
            if (pDestDatas.Count > 0)
                pDestDatas.Clear();

            if (pSrcDatas.Count == 0)
                return;

            foreach (MemoryTimingConfigData src in pSrcDatas)
            {
                // Only ChannelA entries are kept, each marked with Type 1.
                if (src.Channel == MemoryChannel.ChannelA)
                {
                    ControlMemoryTimingConfigData dest = new ControlMemoryTimingConfigData();
                    MemoryTimingConfigData mttConfigData = src;

                    Translate2ConfigData(ref mttConfigData, ref dest);
                    dest.Type = 1;
                    pDestDatas.Add(dest);
                }
            }

        }

        public void ToControlConfigDataB(ref List<MemoryTimingConfigData> pSrcDatas, ref ControlMemoryTimingConfigDataCollection pDestDatas)
        {
            if (pDestDatas.Count > 0)
                pDestDatas.Clear();

            if (pSrcDatas.Count == 0)
                return;

            foreach (MemoryTimingConfigData src in pSrcDatas)
            {
                // Only ChannelB entries are kept, each marked with Type 2.
                if (src.Channel == MemoryChannel.ChannelB)
                {
                    ControlMemoryTimingConfigData dest = new ControlMemoryTimingConfigData();
                    MemoryTimingConfigData mttConfigData = src;

                    Translate2ConfigData(ref mttConfigData, ref dest);
                    dest.Type = 2;
                    pDestDatas.Add(dest);
                }
            }
        }

        public void ToControlConfigDataAB(ref List<MemoryTimingConfigData> pSrcDatas, ref ControlMemoryTimingConfigDataCollection pDestDatas)
        {
            if (pDestDatas.Count > 0)
                pDestDatas.Clear();

            if (pSrcDatas.Count == 0)
                return;

            foreach (MemoryTimingConfigData src in pSrcDatas)
            {
                // Keeps every channel except ChannelC and ChannelD, marking each with Type 1.
                if(src.Channel != MemoryChannel.ChannelC && src.Channel != MemoryChannel.ChannelD)
                {
                    ControlMemoryTimingConfigData dest = new ControlMemoryTimingConfigData();
                    MemoryTimingConfigData mttConfigData = src;

                    Translate2ConfigData(ref mttConfigData, ref dest);
                    dest.Type = 1;
                    pDestDatas.Add(dest);                    
                }
            }
        }

        public void ToControlConfigDataCD(ref List<MemoryTimingConfigData> pSrcDatas, ref ControlMemoryTimingConfigDataCollection pDestDatas)
        {
            if (pDestDatas.Count > 0)
                pDestDatas.Clear();

            if (pSrcDatas.Count == 0)
                return;

            foreach (MemoryTimingConfigData src in pSrcDatas)
            {
                // Keeps every channel except ChannelA and ChannelB, marking each with Type 2.
                if (src.Channel != MemoryChannel.ChannelA && src.Channel != MemoryChannel.ChannelB)
                {
                    ControlMemoryTimingConfigData dest = new ControlMemoryTimingConfigData();
                    MemoryTimingConfigData mttConfigData = src;

                    Translate2ConfigData(ref mttConfigData, ref dest);
                    dest.Type = 2;
                    pDestDatas.Add(dest);
                }
            }

        }

        public void ToSaveTunningConfigData(ref ControlMemoryTimingConfigDataCollection pSrcDatas, ref List<MemoryTimingConfigData> pDestDatas)
        {
            int i = 0;
            int iCurrentValue = 0;
            // Nothing is written when either list is empty; UI items whose register is missing
            // from the raw list are skipped and keep their ActiveIndex.
            if (pSrcDatas.Count == 0)
                return;

            if (pDestDatas.Count == 0)
                return;

            foreach (ControlMemoryTimingConfigData src in pSrcDatas)
            {
                // Only the first raw entry with a matching register is updated.
                i = FindData.IndexOf(src.Register, ref pDestDatas);
                if (i != VAR_DATANOTFOUND)
                {
                    MemoryTimingConfigData dest = pDestDatas[i];
                    // RetrieveCurrentValue resets the value to 0 first, so an index past the last
                    // entry stores 0. An index of -1 keeps the raw value as it is.
                    RetrieveCurrentValue(dest, src.CurrentIndex, ref iCurrentValue);
                    dest.CurrentValue = iCurrentValue;

                    //Save active index.
                    src.ActiveIndex = src.CurrentIndex;
                }
            }
        }
        #endregion Methods

        #region Event Operations
        /// <summary>
        /// Appends to the destination's Parameters, so the destination should arrive with an empty
        /// collection, as a new instance does. Example: Precision 10 and a range 100 to 120 step 5
        /// give "10", "10.5", "11", "11.5", "12"; a CurrentValue of 110 gives target 11, found at
        /// index 2, which becomes both CurrentIndex and ActiveIndex.
        /// </summary>
        protected virtual void Translate2ConfigData(ref MemoryTimingConfigData pSrcData, ref ControlMemoryTimingConfigData pDestData)
        {
            float baseValue = 0.0f;
            float result = 0.0f;
            float value = 0.0f;
            float targetValue = 0.0f;
            bool bTemp = false;

            ControlMemoryTimingConfigData dest = pDestData;

            pDestData.Register = pSrcData.Register;
            pDestData.IsEditable = pSrcData.IsEditable; 

            foreach (MemoryTimingValueRange tvr in pSrcData.ValueRanges )
            {
                baseValue = tvr.Precision == 0 ? 1 : tvr.Precision;
                // The target is scaled by the first range's Precision only; later ranges do not
                // change it.
                if (!bTemp)
                {
                    value = pSrcData.CurrentValue;
                    targetValue = value / baseValue;
                    bTemp = true;
                }

                // A range with Increment 0 or equal bounds yields a single entry, its BaseValue.
                if (tvr.Increment == 0 || tvr.BaseValue == tvr.MaximumValue)
                {
                    value = tvr.BaseValue;
                    result = value / baseValue;
                    // The text uses the current culture, and FindData.IndexOf later compares the
                    // target's own ToString text against it, so the lookup depends on both being
                    // formatted the same way.
                    dest.Parameters.Add(result.ToString());
                }
                else
                {
                    for (int i = tvr.BaseValue; i <= tvr.MaximumValue; i += tvr.Increment)
                    {
                        value = i;
                        result = value / baseValue;
                        dest.Parameters.Add(result.ToString());
                    }

                }
            }

            ParameterStringCollection pTemp = dest.Parameters;
            // With no value ranges Parameters stays empty, the lookup returns -1 and both indices
            // become -1.
            dest.CurrentIndex = FindData.IndexOf(targetValue, ref pTemp);
            dest.ActiveIndex = dest.CurrentIndex;
        }

        /// <summary>
        /// Walks the ranges in the same order and with the same single-entry test as
        /// Translate2ConfigData; for example index 2 in the example above counts 100 and 105, then
        /// returns 110.
        /// </summary>
        private void RetrieveCurrentValue(MemoryTimingConfigData dataSource, int currentValueIndex, ref int pCurrentValue)
        {
            int itemCount = 0;
            bool bFind = false;
            pCurrentValue = 0;
            // CurrentIndex is -1 when Translate2ConfigData found no matching string, so there is
            // no index to map.
            if (currentValueIndex == VAR_DATANOTFOUND) { pCurrentValue = dataSource.CurrentValue; return; }
            foreach (MemoryTimingValueRange tvr in dataSource.ValueRanges)
            {
                if (tvr.Increment == 0 || tvr.BaseValue == tvr.MaximumValue)
                {
                    if (itemCount != currentValueIndex)
                    {
                        itemCount++;
                        continue;
                    }
                    // Leaving the outer loop here is what stops the search after a single-entry
                    // match.
                    pCurrentValue = tvr.BaseValue;
                    break;
                }

                for (int i = tvr.BaseValue; i <= tvr.MaximumValue; i += tvr.Increment)
                {
                    if (itemCount != currentValueIndex)
                    {
                        itemCount++;
                    }
                    else
                    {
                        pCurrentValue = i;
                        bFind = true;
                        break;
                    }
                }

                if (bFind)
                {
                    break;
                }
            }
        }
        #endregion Event Operations
    }
}
