/*
 * Fills a caller-supplied TuningConfigData from a native min/max/step record and a current value
 * in native units. Identity fields are always set, the three values reset to zero and ranges
 * cleared. A range and values are filled only when the record's buffer length is zero; otherwise
 * the object keeps zero values, no ranges and its previous IsEditable.
 */
using Norrano.VeldeNo.Common;
using System;

using DataStucts = Norrano.Win32.Processor.Amd;

namespace Norrano.VeldeNo.Processor.Amd.Graphics
{
    //Convert GARMMinMaxStepInfo to Tuning Structure
    public static class GARMMinMaxStepInfoConverter
    {
        /// <summary>
        /// Returns without change when destinationData is null; the ref argument is never replaced.
        /// </summary>
        public static void To(
            Int32 sourceApplicationId, 
            String sourceTitle, TuningConfigDataType sourceDataType, String sourceUnit, 
            Double sourceCurrentValue, 
            DataStucts.GARMMinMaxStepInfo sourceData,
           ref TuningConfigData destinationData)
        {
            UInt32 tuningValue = 0;
            TuningValueRange aNewValueRange = null;

            if (destinationData is null)
            {
                return;
            }
        
            destinationData.ApplicationId = sourceApplicationId;
            destinationData.Title = sourceTitle;
            destinationData.Type = sourceDataType;
            destinationData.Unit = sourceUnit;

            destinationData.CurrentValue = 0;
            destinationData.ActiveValue = 0;
            destinationData.DefaultValue = 0;

            destinationData.ValueRanges.Clear();

            if (sourceData.uBuffLen == 0)
            {
                // A range is added and editing allowed only when writable with a positive step; a
                // step of zero or below marks the value read-only.
                if (sourceData.bIsWritable == true && sourceData.fStep > 0)
                {
                    TuningValueRangeConvertor.ToTuningValueRange(sourceData.fMinimum, sourceData.fMaximum, sourceData.fStep, out aNewValueRange);

                    destinationData.ValueRanges.Add(aNewValueRange);
                    destinationData.IsEditable = true;
                }
                else
                {
                    destinationData.IsEditable = false;
                }

                // Current values of zero or below stay 0; for example, 1.1 is converted, while
                // -0.2 gives 0. Current, active and default all receive the same number.
                if(sourceCurrentValue > 0)
                {
                    TuningValueRangeConvertor.ToTuningValue(sourceCurrentValue, out tuningValue);
                }

                destinationData.CurrentValue = tuningValue;
                destinationData.ActiveValue = tuningValue;
                destinationData.DefaultValue = tuningValue;
            }
        }
    }
}
