/*
 * Moves memory timing data between device-side MemoryTimingConfigData lists and control-side
 * ControlMemoryTimingConfigData collections. The five ToControlConfigData methods clear the
 * destination and then copy all entries or those of selected channels. Each copied entry goes
 * through Translate2ConfigData, which expands every value range into display strings and records
 * the index of the current value. ToSaveTunningConfigData goes the other way: it matches control
 * entries to source entries by register and turns each chosen index back into a raw value with
 * RetrieveCurrentValue. That walk must count options exactly as Translate2ConfigData adds them.
 */
using System;
using System.Collections.Generic;

namespace Norrano.VeldeNo.Common
{
    public class MemoryTimingConfigDataConverter
    {
        /// <summary>
        /// Copies every entry whatever its channel and leaves Type unset. The destination is
        /// cleared before the empty-source check, so an empty source still leaves an empty
        /// collection.
        /// </summary>
        public void ToControlConfigData(ref List<MemoryTimingConfigData> pSrcDatas, ref ControlMemoryTimingConfigDataCollection pDestDatas)
        {
            if (pDestDatas.Count > 0)
            {
                pDestDatas.Clear();
            }

            if (pSrcDatas.Count == 0)
            {
                return;
            }

            ControlMemoryTimingConfigData destData;
            MemoryTimingConfigData srcData;

            foreach (MemoryTimingConfigData data in pSrcDatas)
            {
                destData = new ControlMemoryTimingConfigData();
                srcData = data;
                // srcData copies the loop variable because a foreach iteration variable cannot be
                // passed by ref.
                Translate2ConfigData(ref srcData, ref destData);
                pDestDatas.Add(destData);
            }
        }
        /// <summary>
        /// Keeps only ChannelA entries and marks them Type 1. ChannelMutual entries are dropped
        /// here, unlike in ToControlConfigDataAB.
        /// </summary>
        public void ToControlConfigDataA(ref List<MemoryTimingConfigData> pSrcDatas, ref ControlMemoryTimingConfigDataCollection pDestDatas)
        {
            if (pDestDatas.Count > 0)
            {
                pDestDatas.Clear();
            }

            if (pSrcDatas.Count == 0)
            {
                return;
            }

            ControlMemoryTimingConfigData destData;
            MemoryTimingConfigData srcData;

            foreach (MemoryTimingConfigData data in pSrcDatas)
            {
                if (data.Channel != MemoryChannel.ChannelA)
                {
                    continue;
                }
                destData = new ControlMemoryTimingConfigData();

                srcData = data;
                Translate2ConfigData(ref srcData, ref destData);
                destData.Type = 1;
                pDestDatas.Add(destData);
            }
        }
        /// <summary>
        /// Keeps only ChannelB entries and marks them Type 2.
        /// </summary>
        public void ToControlConfigDataB(ref List<MemoryTimingConfigData> pSrcDatas, ref ControlMemoryTimingConfigDataCollection pDestDatas)
        {
            if (pDestDatas.Count > 0)
            {
                pDestDatas.Clear();
            }

            if (pSrcDatas.Count == 0)
            {
                return;
            }

            ControlMemoryTimingConfigData destData;
            MemoryTimingConfigData srcData;

            foreach (MemoryTimingConfigData data in pSrcDatas)
            {
                if (data.Channel != MemoryChannel.ChannelB)
                {
                    continue;
                }
                destData = new ControlMemoryTimingConfigData();

                srcData = data;
                Translate2ConfigData(ref srcData, ref destData);
                destData.Type = 2;
                pDestDatas.Add(destData);
            }
        }

        /// <summary>
        /// Drops only ChannelC and ChannelD, so ChannelMutual, ChannelA and ChannelB entries all
        /// pass, each with Type 1.
        /// </summary>
        public void ToControlConfigDataAB(ref List<MemoryTimingConfigData> pSrcDatas, ref ControlMemoryTimingConfigDataCollection pDestDatas)
        {
            if (pDestDatas.Count > 0)
            {
                pDestDatas.Clear();
            }

            if (pSrcDatas.Count == 0)
            {
                return;
            }

            ControlMemoryTimingConfigData destData;
            MemoryTimingConfigData srcData;

            foreach (MemoryTimingConfigData data in pSrcDatas)
            {
                if (data.Channel == MemoryChannel.ChannelC || data.Channel == MemoryChannel.ChannelD)
                {
                    continue;
                }

                destData = new ControlMemoryTimingConfigData();

                srcData = data;
                Translate2ConfigData(ref srcData, ref destData);
                destData.Type = 1;
                pDestDatas.Add(destData);
            }
        }
        /// <summary>
        /// Drops only ChannelA and ChannelB, so ChannelMutual, ChannelC and ChannelD entries all
        /// pass, each with Type 2.
        /// </summary>
        public void ToControlConfigDataCD(ref List<MemoryTimingConfigData> pSrcDatas, ref ControlMemoryTimingConfigDataCollection pDestDatas)
        {
            if (pDestDatas.Count > 0)
            {
                pDestDatas.Clear();
            }

            if (pSrcDatas.Count == 0)
            {
                return;
            }

            ControlMemoryTimingConfigData destData;
            MemoryTimingConfigData srcData;

            foreach (MemoryTimingConfigData data in pSrcDatas)
            {
                if (data.Channel == MemoryChannel.ChannelA || data.Channel == MemoryChannel.ChannelB)
                {
                    continue;
                }

                destData = new ControlMemoryTimingConfigData();

                srcData = data;
                Translate2ConfigData(ref srcData, ref destData);
                destData.Type = 2;
                pDestDatas.Add(destData);
            }
        }
        /// <summary>
        /// Writes each control entry's chosen index back into the source entry with the same
        /// Register, changing pDestDatas in place. Control entries with no match are skipped.
        /// Nothing happens when either list is empty.
        /// </summary>
        public void ToSaveTunningConfigData(ref ControlMemoryTimingConfigDataCollection pSrcDatas, ref List<MemoryTimingConfigData> pDestDatas)
        {
            int iFindIndex = 0;
            int iRetVal = 0;

            if (pSrcDatas.Count == 0)
            {
                return;
            }
            if (pDestDatas.Count == 0)
            {
                return;
            }

            MemoryTimingConfigData destData;
            foreach (ControlMemoryTimingConfigData data in pSrcDatas)
            {
                //find index
                iFindIndex = FindData.IndexOf(data.Register, ref pDestDatas);
                // An index of -1 is treated as no entry with this register.
                if (iFindIndex != -1)
                {

                    destData = pDestDatas[iFindIndex];

                    //translate datas
                    RetrieveCurrentValue(destData, data.CurrentIndex, out iRetVal);
                    // An index past the end of all ranges stores 0; an index of -1 keeps the raw
                    // value.
                    destData.CurrentValue = iRetVal;

                    // After a save, ActiveIndex equals CurrentIndex, marking the index that was
                    // just written.
                    data.ActiveIndex = data.CurrentIndex;
                }
            }
        }
        /// <summary>
        /// Copies Register and IsEditable, then appends one display string per raw option. A range
        /// whose Increment is 0, or whose BaseValue equals MaximumValue, adds only BaseValue
        /// divided by the precision. Any other range adds every step. For example, Base 5, Max 9,
        /// Increment 2 and Precision 0 give "5", "7" and "9". CurrentIndex is where
        /// FindData.IndexOf places the scaled current value in that list, and ActiveIndex starts
        /// equal to it.
        /// </summary>
        protected virtual void Translate2ConfigData(ref MemoryTimingConfigData pSrcData, ref ControlMemoryTimingConfigData pDestData)
        {
            float precisionV = 0;
            float uiDisplayV = 0;

            float originalV = 0;
            float normalV = 0;
            bool originalVFounded = false;

            ControlMemoryTimingConfigData destData = pDestData;

            pDestData.Register = pSrcData.Register;
            pDestData.IsEditable = pSrcData.IsEditable;

            foreach (MemoryTimingValueRange data in pSrcData.ValueRanges)
            {
                // A Precision of 0 is read as 1, so the raw values are shown unscaled.
                precisionV = (data.Precision == 0) ? 1 : data.Precision;
                // normalV is taken only once, with the first range's precision, so later ranges
                // never change how the current value is looked up. With no ranges at all, normalV
                // stays 0.
                if (!originalVFounded)
                {
                    originalV = pSrcData.CurrentValue * 1;
                    normalV = originalV / precisionV;
                    originalVFounded = true;
                }
                if (data.Increment == 0 || (data.BaseValue == data.MaximumValue))
                {
                    originalV = data.BaseValue * 1;
                    uiDisplayV = originalV / precisionV;
                    destData.Parameters.Add(uiDisplayV.ToString());
                }
                else
                {
                    // Stops at the last step not above MaximumValue. For example, Base 1, Max 10
                    // and Increment 4 give 1, 5 and 9.
                    for (int i = data.BaseValue; i <= data.MaximumValue; i += data.Increment)
                    {
                        originalV = i * 1;
                        uiDisplayV = originalV / precisionV;
                        destData.Parameters.Add(uiDisplayV.ToString());
                    }
                }
            }

            ParameterStringCollection parameters = destData.Parameters;
            // The index found here is what ToSaveTunningConfigData later passes to
            // RetrieveCurrentValue, where -1 means keep the raw value.
            destData.CurrentIndex = FindData.IndexOf(normalV, ref parameters);
            destData.ActiveIndex = destData.CurrentIndex;
        }

        /// <summary>
        /// Walks the same ranges in the same order as Translate2ConfigData, counting entries, and
        /// returns the raw value at currentValueIndex. Both walks must change together or saved
        /// indexes map to wrong values. An index past the last entry leaves 0, and an index of -1
        /// (a raw value in no option) gives the data's own value.
        /// </summary>
        private void RetrieveCurrentValue(MemoryTimingConfigData dataSource, int currentValueIndex, out int pCurrentValue)
        {
            int iCurIndex = 0;
            pCurrentValue = 0;
            if (currentValueIndex == -1) { pCurrentValue = dataSource.CurrentValue; return; }
            // For example, with ranges {single 5} and {1 to 9 step 4}, index 0 gives 5 and index 1
            // gives 1. Index 2 gives 5 from the second range and index 3 gives 9.
            foreach (MemoryTimingValueRange data in dataSource.ValueRanges)
            {
                // A single-value range counts as one index, matching the one string
                // Translate2ConfigData adds for it.
                if (data.Increment == 0 || (data.BaseValue == data.MaximumValue))
                {
                    if (iCurIndex == currentValueIndex)
                    {
                        pCurrentValue = data.BaseValue;
                        return;
                    }
                    iCurIndex++;
                    continue;
                }
                // Each step of a stepped range counts as one index, in the same order and with the
                // same bounds as the expansion loop.
                for (int i = data.BaseValue; i <= data.MaximumValue; i += data.Increment)
                {
                    if (iCurIndex != currentValueIndex)
                    {
                        iCurIndex++;
                        continue;
                    }

                    pCurrentValue = i; ;
                    return;
                }
            }
        }
    }
}
