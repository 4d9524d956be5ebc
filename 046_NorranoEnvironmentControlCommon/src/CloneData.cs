/*
 * Copies the fixed-mode and smart-mode fan settings of one SmartFanConfig into another in place,
 * overwriting field values on the destination's existing objects rather than replacing them. Every
 * guard runs before the first write, so a null argument, a null FixedModeConfig on either side or
 * differing SmartModeConfig counts leaves the destination untouched. After that, Mode,
 * SwHardwareMonitor and the eight FixedModeConfig fields are copied, then the same eight fields
 * entry by entry across SmartModeConfig.
 */
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

namespace Norrano.EnvironmentControl.Common
{
    /// <summary>
    /// 複製資料類別。
    /// </summary>
	public static class CloneData
	{
        /// <summary>
        /// 複製 dataConfig 到目的地的集合。
        /// </summary>
        /// <param name="destinationData">目的地。</param>
        /// <param name="sourceData">欲複製的資料集合。</param>
		public static void Copy(SmartFanConfig destinationData, SmartFanConfig sourceData)
		{
			if (sourceData == null) return;
			
			if (destinationData == null) return;

			// Equal counts keep sourceData.SmartModeConfig[i] in range in the loop below, which
			// walks the destination's count.
			if (sourceData.SmartModeConfig.Count != destinationData.SmartModeConfig.Count) return;

			// Either side without a FixedModeConfig copies nothing.
			if (destinationData.FixedModeConfig == null || sourceData.FixedModeConfig == null) return;
						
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

			// Entries pair by position: with three entries and a null source entry at index 1,
			// destination entries 0 and 2 are overwritten and entry 1 keeps its old values.
			for (int i = 0; i < destinationData.SmartModeConfig.Count; i++)
			{
				SmartGuardianFanConfig sourceConfig = sourceData.SmartModeConfig[i];

				if (sourceConfig == null) continue;

				SmartGuardianFanConfig destination = destinationData.SmartModeConfig[i];

				if (destination == null) continue;
				
				destination.DeltaTemperature = sourceConfig.DeltaTemperature;
				
				destination.FanSpeed = sourceConfig.FanSpeed;

				destination.Slope = sourceConfig.Slope;
				
				destination.StartPWM = sourceConfig.StartPWM;
				
				destination.TargetZoneBoundary = sourceConfig.TargetZoneBoundary;
				
				destination.TemperatureLimitValueOfFanFullSpeed = sourceConfig.TemperatureLimitValueOfFanFullSpeed;
				
				destination.TemperatureLimitValueOfFanOff = sourceConfig.TemperatureLimitValueOfFanOff;
				
				destination.TemperatureLimitValueOfFanStart = sourceConfig.TemperatureLimitValueOfFanStart;
			}
		}
	}
}
