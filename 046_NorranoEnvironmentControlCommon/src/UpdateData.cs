/*
 * Copies the user-adjustable alert settings from one SystemAlertDataConfig into another. The copy
 * happens only when both objects describe the same alert, which means the same Type, DeviceUUID
 * and SelectingRangeType. It writes into the destination's nested SelectionRange and ValueRange
 * objects in place rather than replacing them.
 */
using System;

namespace Norrano.EnvironmentControl.Common
{
    using Norrano.EnvironmentControl.Common.HardwareMonitor;
    using SystemAlert = Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert;
    public static class UpdateData
    {
        /// <summary>
        /// Neither ref parameter is reassigned; all changes go to the objects they refer to.
        /// </summary>
        public static void Refresh(ref SystemAlert.SystemAlertDataConfig destinationData, ref SystemAlert.SystemAlertDataConfig sourceData)
        {
            // Null input or any identity mismatch returns silently, leaving the destination
            // unchanged and giving the caller no signal.
            if (destinationData == null || sourceData == null) return;
            
            if (destinationData.Type != sourceData.Type) return;
            
            if (destinationData.DeviceUUID != sourceData.DeviceUUID) return;

            if (destinationData.SelectingRangeType != sourceData.SelectingRangeType) return;

            destinationData.EnableAudio = sourceData.EnableAudio;

            // SelectionRange precision is copied whatever the range type is.
            destinationData.SelectionRange.Precision = sourceData.SelectionRange.Precision;

            // Copies only the limits that the range type uses. LowerLimit copies LowerValue and
            // leaves UpperValue alone, and a value outside the three cases copies neither limit.
            switch (destinationData.SelectingRangeType)
            {
                case TuningSelectingRangeTypes.Both:
                    destinationData.SelectionRange.UpperValue = sourceData.SelectionRange.UpperValue;
                    destinationData.SelectionRange.LowerValue = sourceData.SelectionRange.LowerValue;
                    break;
                case TuningSelectingRangeTypes.LowerLimit:
                    destinationData.SelectionRange.LowerValue = sourceData.SelectionRange.LowerValue;
                    break;
                case TuningSelectingRangeTypes.UpperLimit:
                    destinationData.SelectionRange.UpperValue = sourceData.SelectionRange.UpperValue;
                    break;
            }

            // The whole ValueRange is copied field by field every time the identity checks pass.
            destinationData.ValueRange.Precision = sourceData.ValueRange.Precision;
            destinationData.ValueRange.BaseValue = sourceData.ValueRange.BaseValue;
            destinationData.ValueRange.Increment = sourceData.ValueRange.Increment;
            destinationData.ValueRange.MaximumValue = sourceData.ValueRange.MaximumValue;
        }
    }
}
