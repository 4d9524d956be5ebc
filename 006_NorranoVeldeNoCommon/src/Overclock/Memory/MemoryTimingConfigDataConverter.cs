/*
 * Converts between raw timing data and pick-list entries for the UI. The ToControlConfigData
 * methods clear the destination, then pass each source entry, optionally filtered by channel,
 * through Translate2ConfigData. That method lists every allowed value as a display string and
 * points CurrentIndex and ActiveIndex at the current one. ToSaveTunningConfigData and
 * FindDifferent go the other way: RetrieveCurrentValue walks the ranges in the same order to turn
 * a picked index into a raw value. The forward and backward walks must stay in step, or picked
 * indexes map to the wrong raw values.
 */
namespace Norrano.VeldeNo.Common.Overclock.Memory
{
    using System.Collections.Generic;

    public class MemoryTimingConfigDataConverter
    {
        /// <summary>
        /// Converts every entry with no channel filter and leaves Type at the constructor's 0. The
        /// destination is cleared even when the source is empty, so an empty source leaves an empty
        /// collection.
        /// </summary>
        public void ToControlConfigData(ref List<MemoryTimingConfigData> pSrcDatas, ref ControlMemoryTimingConfigDataCollection pDestDatas)
        {
            if (pDestDatas.Count > 0) { pDestDatas.Clear(); }
            if (pSrcDatas.Count == 0) { return; }

            foreach (MemoryTimingConfigData single in pSrcDatas)
            {
                ControlMemoryTimingConfigData _destDatas = new ControlMemoryTimingConfigData();
                MemoryTimingConfigData _data = single;
                this.Translate2ConfigData(ref _data, ref _destDatas);
                pDestDatas.Add(_destDatas);
            }
        }

        /// <summary>
        /// Keeps only ChannelA entries and tags them Type 1.
        /// </summary>
        public void ToControlConfigDataA(ref List<MemoryTimingConfigData> pSrcDatas, ref ControlMemoryTimingConfigDataCollection pDestDatas)
        {
            if (pDestDatas.Count > 0) { pDestDatas.Clear(); }
            if (pSrcDatas.Count == 0) { return; }

            foreach (MemoryTimingConfigData single in pSrcDatas)
            {
                if (single.Channel != MemoryChannel.ChannelA) { continue; }

                ControlMemoryTimingConfigData _destDatas = new ControlMemoryTimingConfigData();
                MemoryTimingConfigData _data = single;
                this.Translate2ConfigData(ref _data, ref _destDatas);
                _destDatas.Type = 1;
                pDestDatas.Add(_destDatas);
            }
        }

        /// <summary>
        /// Keeps only ChannelB entries and tags them Type 2.
        /// </summary>
        public void ToControlConfigDataB(ref List<MemoryTimingConfigData> pSrcDatas, ref ControlMemoryTimingConfigDataCollection pDestDatas)
        {
            if (pDestDatas.Count > 0) { pDestDatas.Clear(); }
            if (pSrcDatas.Count == 0) { return; }

            foreach (MemoryTimingConfigData single in pSrcDatas)
            {
                if (single.Channel != MemoryChannel.ChannelB) { continue; }

                ControlMemoryTimingConfigData _destDatas = new ControlMemoryTimingConfigData();
                MemoryTimingConfigData _data = single;
                this.Translate2ConfigData(ref _data, ref _destDatas);
                _destDatas.Type = 2;
                pDestDatas.Add(_destDatas);
            }
        }

        /// <summary>
        /// Keeps only ChannelMutual entries and tags them Type 1.
        /// </summary>
        public void ToControlConfigDataALL(ref List<MemoryTimingConfigData> pSrcDatas, ref ControlMemoryTimingConfigDataCollection pDestDatas)
        {
            if (pDestDatas.Count > 0) { pDestDatas.Clear(); }
            if (pSrcDatas.Count == 0) { return; }

            foreach (MemoryTimingConfigData single in pSrcDatas)
            {
                if (single.Channel != MemoryChannel.ChannelMutual) { continue; }

                ControlMemoryTimingConfigData _destDatas = new ControlMemoryTimingConfigData();
                MemoryTimingConfigData _data = single;
                this.Translate2ConfigData(ref _data, ref _destDatas);
                _destDatas.Type = 1;
                pDestDatas.Add(_destDatas);
            }
        }

        /// <summary>
        /// Drops ChannelC and ChannelD entries, so ChannelA, ChannelB, ChannelMutual and any other
        /// channel pass, all tagged Type 1.
        /// </summary>
        public void ToControlConfigDataAB(ref List<MemoryTimingConfigData> pSrcDatas, ref ControlMemoryTimingConfigDataCollection pDestDatas)
        {
            if (pDestDatas.Count > 0) { pDestDatas.Clear(); }
            if (pSrcDatas.Count == 0) { return; }

            foreach (MemoryTimingConfigData single in pSrcDatas)
            {
                if ((single.Channel == MemoryChannel.ChannelC)
                   || (single.Channel == MemoryChannel.ChannelD))
                {
                    continue;
                }

                ControlMemoryTimingConfigData _destDatas = new ControlMemoryTimingConfigData();
                MemoryTimingConfigData _data = single;
                this.Translate2ConfigData(ref _data, ref _destDatas);
                _destDatas.Type = 1;
                pDestDatas.Add(_destDatas);
            }
        }

        /// <summary>
        /// Drops ChannelA and ChannelB entries, so ChannelC, ChannelD, ChannelMutual and any other
        /// channel pass, all tagged Type 2.
        /// </summary>
        public void ToControlConfigDataCD(ref List<MemoryTimingConfigData> pSrcDatas, ref ControlMemoryTimingConfigDataCollection pDestDatas)
        {
            if (pDestDatas.Count > 0) { pDestDatas.Clear(); }
            if (pSrcDatas.Count == 0) { return; }

            foreach (MemoryTimingConfigData single in pSrcDatas)
            {
                if ((single.Channel == MemoryChannel.ChannelA)
                   || (single.Channel == MemoryChannel.ChannelB))
                {
                    continue;
                }

                ControlMemoryTimingConfigData _destDatas = new ControlMemoryTimingConfigData();
                MemoryTimingConfigData _data = single;
                this.Translate2ConfigData(ref _data, ref _destDatas);
                _destDatas.Type = 2;
                pDestDatas.Add(_destDatas);
            }
        }

        /// <summary>
        /// Writes the picked values back into the raw entries in place. Each control entry is
        /// matched by Register alone, and its picked index is turned into a raw value. Its
        /// ActiveIndex is then set to CurrentIndex, so IsChanged becomes false. Entries with no
        /// match are left alone, and an empty list on either side does nothing.
        /// </summary>
        public void ToSaveTunningConfigData(ref ControlMemoryTimingConfigDataCollection pSrcDatas, ref List<MemoryTimingConfigData> pDestDatas)
        {
            int _foundIndex = 0;
            int _value = 0;

            if (pSrcDatas.Count == 0) { return; }
            if (pDestDatas.Count == 0) { return; }

            foreach (ControlMemoryTimingConfigData data in pSrcDatas)
            {
                _foundIndex = FindData.IndexOf(data.Register, ref pDestDatas);

                if (_foundIndex != -1)
                {
                    MemoryTimingConfigData single = pDestDatas[_foundIndex];
                    this.RetrieveCurrentValue(single, data.CurrentIndex, out _value);
                    single.CurrentValue = _value;
					data.ActiveIndex = data.CurrentIndex;
                }
            }
        }

        /// <summary>
        /// Builds a fresh list with one cloned raw entry per control entry whose Register is found,
        /// carrying the raw value of the picked index; cloning leaves sourceData unchanged. A null
        /// or empty source on either side returns before destniationData is cleared.
        /// </summary>
        public void FindDifferent(
            List<MemoryTimingConfigData> sourceData,
            List<ControlMemoryTimingConfigData> sourceControlData,
            ref List<MemoryTimingConfigData> destniationData)
        {
            int _foundIndex = 0;
            int _value = 0;

            if (null == sourceData || sourceData.Count == 0) { return; }
            if (null == sourceControlData || sourceControlData.Count == 0) { return; }
            if (null == destniationData) { return; }
            if (destniationData.Count > 0) { destniationData.Clear(); }

            foreach (ControlMemoryTimingConfigData data in sourceControlData)
            {
                _foundIndex = FindData.IndexOf(data.Register, ref sourceData);

                if (_foundIndex != -1)
                {
                    MemoryTimingConfigData single = (MemoryTimingConfigData)sourceData[_foundIndex].Clone();
                    this.RetrieveCurrentValue(single, data.CurrentIndex, out _value);
                    single.CurrentValue = _value;
                    destniationData.Add(single);
                }
            }
        }

        /// <summary>
        /// Virtual, so a derived converter can change how values are listed. Each range adds its
        /// options in list order, which RetrieveCurrentValue must mirror.
        /// </summary>
        protected virtual void Translate2ConfigData(ref MemoryTimingConfigData pSrcData, ref ControlMemoryTimingConfigData pDestData)
        {
            float _precision = 0f;
            float _value = 0f;
            float _current = 0f;
            bool _isRetrieveCurrent = false;
            // Alias of pDestData; both names refer to the same object.
            ControlMemoryTimingConfigData _destDataRef = pDestData;

            pDestData.Channel = pSrcData.Channel;
            pDestData.Register = pSrcData.Register;
            pDestData.IsEditable = pSrcData.IsEditable;

            foreach (MemoryTimingValueRange var in pSrcData.ValueRanges)
            {
                // Precision
                _precision = (var.Precision == 0) ? 1 : var.Precision;

                // Current value
                if (!_isRetrieveCurrent)
                {
                    // The current value is scaled once, by the first range's Precision; a raw 1250
                    // with Precision 100 becomes 12.5.
                    _current = pSrcData.CurrentValue / _precision;
                    _isRetrieveCurrent = true;
                }

                // Value list 
                if ((var.Increment == 0) || (var.BaseValue == var.MaximumValue))
                {
                    // A range with Increment 0 or equal ends contributes just its BaseValue, which
                    // also keeps a zero step out of the loop below.
                    _value = var.BaseValue / _precision;
                    _destDataRef.Parameters.Add(_value.ToString());
                }
                else
                {
                    // Inclusive stepped list: BaseValue 1000, Increment 250, MaximumValue 1500 and
                    // Precision 100 give 10, 12.5 and 15; a MaximumValue off the step grid is not
                    // listed, so 1000 to 1600 by 250 also stops at 15.
                    for (int i = var.BaseValue; i <= var.MaximumValue; i += var.Increment)
                    {
                        _value = i / _precision;
                        // The strings use the current culture's number format, so the decimal
                        // separator can differ between systems.
                        _destDataRef.Parameters.Add(_value.ToString());
                    }
                }
            }

            // Find current value index
            ParameterStringCollection _destDataRefTemp = _destDataRef.Parameters;
            // The index is looked up from the scaled current value among the strings just added,
            // and ActiveIndex is then set to the same index, so a fresh entry reports IsChanged
            // false.
            _destDataRef.CurrentIndex = FindData.IndexOf(_current, ref _destDataRefTemp);

			// ActiveIndex
			_destDataRef.ActiveIndex = _destDataRef.CurrentIndex;
        }

        /// <summary>
        /// Walks the ranges in the same order as Translate2ConfigData to turn a list index back
        /// into a raw value; an index past the end gives 0, and an index of -1 (a raw value in no
        /// option) gives the data's own value.
        /// </summary>
        private void RetrieveCurrentValue(MemoryTimingConfigData dataSource, int currentValueIndex, out int pCurrentValue)
        {
            // Counts list positions across all ranges in the order Translate2ConfigData added
            // them.
            int _index = 0;

            pCurrentValue = 0;
            if (currentValueIndex == -1) { pCurrentValue = dataSource.CurrentValue; return; }

            foreach (MemoryTimingValueRange var in dataSource.ValueRanges)
            {
                // Increment 0 occupies one position holding BaseValue, matching the single entry
                // listed for such a range.
                if (var.Increment == 0)
                {
                    if (_index == currentValueIndex) { pCurrentValue = var.BaseValue; return; }
                    _index++;
                    continue;
                }

                // Take ranges {BaseValue 5, Increment 0} and {BaseValue 10, Increment 2,
                // MaximumValue 14}: positions 0 to 3 hold 5, 10, 12 and 14, so index 2 returns 12.
                // Values stay raw, not divided by Precision.
                for (int i = var.BaseValue; i <= var.MaximumValue; i += var.Increment)
                {
                    if (_index != currentValueIndex)
                    {
                        _index++;
                        continue;
                    }
                    else
                    {
                        pCurrentValue = i;
                        return;
                    }
                }
            }
        }
    }
}
