/*
 * Copies a smart-fan configuration into an existing destination object field by field. Only values
 * are written; the destination's FixedModeConfig and SmartModeConfig entries are never reassigned,
 * so other code holding those nested objects sees the new values. Copy checks both sides first. It
 * then writes the mode, the hardware-monitor flag, the eight fixed-mode fields, and the same eight
 * fields for each smart-mode entry at the matching position.
 */
using Norrano.EnvironmentControl.LowPinCount;
using System;
using System.Linq;

namespace Norrano.EnvironmentControl.DataStructure
{
    public static class CloneData
    {
        /// <summary>
        /// Returns with nothing written when either side is null, the smart-mode entry counts
        /// differ, or either side has no fixed-mode config. All of these checks run before the
        /// first write.
        /// </summary>
        public static void Copy(SmartFanConfig destinationData, SmartFanConfig sourceData)
        {
            if (sourceData == null
                || destinationData == null)
            {
                return;
            }

            // Both SmartModeConfig collections are read here without a null check, so callers must
            // supply them. Equal counts let the loop below use one index for both sides.
            if (sourceData.SmartModeConfig.Count != destinationData.SmartModeConfig.Count)
            {
                return;
            }

            if (destinationData.FixedModeConfig == null || sourceData.FixedModeConfig == null)
            {
                return;
            }

            // Only these two top-level properties are assigned on destinationData itself. Every
            // other write goes into nested objects the destination already owns.
            destinationData.Mode = sourceData.Mode;
            destinationData.SwHardwareMonitor = sourceData.SwHardwareMonitor;

            destinationData.FixedModeConfig.DeltaTemperature = sourceData.FixedModeConfig.DeltaTemperature;
            destinationData.FixedModeConfig.FanSpeed = sourceData.FixedModeConfig.FanSpeed;
            destinationData.FixedModeConfig.Slope = sourceData.FixedModeConfig.Slope;
            destinationData.FixedModeConfig.StartPWM = sourceData.FixedModeConfig.StartPWM;
            destinationData.FixedModeConfig.TargetZoneBoundary = sourceData.FixedModeConfig.TargetZoneBoundary;
            destinationData.FixedModeConfig.TemperatureLimitValueOfFanFullSpeed = sourceData.FixedModeConfig.TemperatureLimitValueOfFanFullSpeed;
            destinationData.FixedModeConfig.TemperatureLimitValueOfFanOff = sourceData.FixedModeConfig.TemperatureLimitValueOfFanOff;
            destinationData.FixedModeConfig.TemperatureLimitValueOfFanStart = sourceData.FixedModeConfig.TemperatureLimitValueOfFanStart;

            // Entries are paired by position. A null entry on either side is skipped without
            // error, and the destination entry at that position keeps its old values. Example:
            // with three entries and source[1] null, entries 0 and 2 are copied and entry 1 is
            // left unchanged.
            for (int count = 0; count < destinationData.SmartModeConfig.Count; count++)
            {
                SmartGuardianFanConfig sourceModeConfig = sourceData.SmartModeConfig[count];
                if (sourceModeConfig != null)
                {
                    SmartGuardianFanConfig destinationModeConfig = destinationData.SmartModeConfig[count];
                    if (destinationModeConfig != null)
                    {
                        destinationModeConfig.DeltaTemperature = sourceModeConfig.DeltaTemperature;
                        destinationModeConfig.FanSpeed = sourceModeConfig.FanSpeed;
                        destinationModeConfig.Slope = sourceModeConfig.Slope;
                        destinationModeConfig.StartPWM = sourceModeConfig.StartPWM;
                        destinationModeConfig.TargetZoneBoundary = sourceModeConfig.TargetZoneBoundary;
                        destinationModeConfig.TemperatureLimitValueOfFanFullSpeed = sourceModeConfig.TemperatureLimitValueOfFanFullSpeed;
                        destinationModeConfig.TemperatureLimitValueOfFanOff = sourceModeConfig.TemperatureLimitValueOfFanOff;
                        destinationModeConfig.TemperatureLimitValueOfFanStart = sourceModeConfig.TemperatureLimitValueOfFanStart;
                    }
                }
            }
        }
    }
}
