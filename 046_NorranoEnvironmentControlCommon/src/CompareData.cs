using System;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

namespace Norrano.EnvironmentControl.Common
{
    /// <summary>
    /// 比較資料類別。
    /// </summary>
	public static class CompareData
	{
        /// <summary>
        /// 比較兩個 SmartGuardianFanConfig 內容是否一致。
        /// </summary>
        /// <param name="dataConfigA">比較元 A</param>
        /// <param name="dataConfigB">比較元 B</param>
        /// <returns>回傳 A 是否等於 B。</returns>
        public static bool CompareDataConfig(SmartGuardianFanConfig dataConfigA, SmartGuardianFanConfig dataConfigB)
		{
			bool isEqual = false;

			float slopeDiffVal = 0.0f;

			//DeltaTemperature
			if (dataConfigA.DeltaTemperature != dataConfigB.DeltaTemperature) return isEqual;

			//StartPWM
			if (dataConfigA.StartPWM != dataConfigB.StartPWM) return isEqual;

			//TargetZoneBoundary
			if (dataConfigA.TargetZoneBoundary != dataConfigB.TargetZoneBoundary) return isEqual;

			//TemperatureLimitValueOfFanFullSpeed
			if (dataConfigA.TemperatureLimitValueOfFanFullSpeed != dataConfigB.TemperatureLimitValueOfFanFullSpeed) return isEqual;

			//TemperatureLimitValueOfFanOff
			if (dataConfigA.TemperatureLimitValueOfFanOff != dataConfigB.TemperatureLimitValueOfFanOff) return isEqual;

			//TemperatureLimitValueOfFanStart
			if (dataConfigA.TemperatureLimitValueOfFanStart != dataConfigB.TemperatureLimitValueOfFanStart) return isEqual;

			//Slope
			if (dataConfigA.Slope != dataConfigB.Slope)
			{
				if (dataConfigA.Slope > dataConfigB.Slope)
				{
					slopeDiffVal = dataConfigA.Slope - dataConfigB.Slope;
				}
				else
				{
					slopeDiffVal = dataConfigB.Slope - dataConfigA.Slope;
				}

				// The difference is rounded to two decimals before the test, so tiny float noise
				// such as 0.1600001 counts as 0.16 and still passes as equal.
				slopeDiffVal = (float)Math.Round(slopeDiffVal, 2, MidpointRounding.AwayFromZero);

				// Slopes within 0.16 of each other are treated as equal; for example 1.00 and 1.16
				// match, while 1.00 and 1.17 do not.
				if (slopeDiffVal > 0.16) return isEqual;

			}

			isEqual = true;

			return isEqual;
		}

        /// <summary>
        /// 比較 dataConfigA、dataConfigB 內容是否一致。
        /// </summary>
        /// <param name="dataConfigA">集合 A</param>
        /// <param name="dataConfigB">集合 B</param>
        /// <returns>回傳 A、B 集合是否一致。</returns>
        public static bool CompareDataConfig(SmartGuardianFanConfigCollection dataConfigA, SmartGuardianFanConfigCollection dataConfigB)
		{
			bool isEqual = false;

			float slopeDiffVal = 0.0f;

			// An empty first collection always returns false, even when the second collection is
			// empty too.
			if (dataConfigA.Count == 0) return isEqual;
			
			if (dataConfigA.Count != dataConfigB.Count) return isEqual;
			
			for (int i = 0; i < dataConfigA.Count; i++)
			{
				SmartGuardianFanConfig configA = dataConfigA[i];
				
				SmartGuardianFanConfig configB = dataConfigB[i];

				//StartPWM
				if (configA.StartPWM != configB.StartPWM) return isEqual;

				//TemperatureLimitValueOfFanFullSpeed
				if (configA.TemperatureLimitValueOfFanFullSpeed != configB.TemperatureLimitValueOfFanFullSpeed) return isEqual;

				//TemperatureLimitValueOfFanOff
				if (configA.TemperatureLimitValueOfFanOff != configB.TemperatureLimitValueOfFanOff) return isEqual;

				//TemperatureLimitValueOfFanStart
				if (configA.TemperatureLimitValueOfFanStart != configB.TemperatureLimitValueOfFanStart) return isEqual;

				//Slope
				if (configA.Slope != configB.Slope)
				{
					if (configA.Slope > configB.Slope)
					{
						slopeDiffVal = configA.Slope - configB.Slope;
					}
					else
					{
						slopeDiffVal = configB.Slope - configA.Slope;
					}

					slopeDiffVal = (float)Math.Round(slopeDiffVal, 2, MidpointRounding.AwayFromZero);

					// The collection tolerance is 0.1, tighter than the 0.16 used for a single
					// config; for example 0.50 and 0.60 match here, but 0.50 and 0.61 do not.
					if (slopeDiffVal > 0.1) return isEqual;

					// When slopes differ but fall within tolerance, the entry still matches only
					// if both full-speed limits are equal.
					if (configA.TemperatureLimitValueOfFanFullSpeed != configB.TemperatureLimitValueOfFanFullSpeed) return isEqual;
				}
			}

			isEqual = true;
			
			return isEqual;
		}
		
		/// <summary>
		/// 比較兩個 SmartFanControlConfig 內容是否一致。
		/// </summary>
		/// <param name="dataConfigA">比較元 A</param>
		/// <param name="dataConfigB">比較元 B</param>
		/// <returns>回傳 A 是否等於 B。</returns>
		public static bool CompareDataConfig(SmartFanControlConfig dataConfigA, SmartFanControlConfig dataConfigB)
		{
			bool isEqual = false;
			
			FanExtraVectorConfig dataConfig = null;

			// FanConfig is compared first; the extra vectors are checked only when it matches.
			isEqual = CompareData.CompareDataConfig(dataConfigA.FanConfig, dataConfigB.FanConfig);
			
			if (isEqual == false) return isEqual;
			
            // If the vector counts differ, this returns false.
            if (dataConfigA.ExtraVectorConfigs.Count != dataConfigB.ExtraVectorConfigs.Count) return false;
			
            for (int idx = 0; idx < dataConfigA.ExtraVectorConfigs.Count; idx++)
            {
                FanExtraVectorConfig current = dataConfigA.ExtraVectorConfigs[idx];

                dataConfig = dataConfigB.ExtraVectorConfigs[idx];

				isEqual = CompareData.CompareDataConfig(current, dataConfig);

				// Stops at the first vector that differs, so isEqual holds the result of the last
				// comparison made.
				if (isEqual == false) break;
			}
			
			return isEqual;
		}
		
		/// <summary>
		/// 比較兩個 FanExtraVectorConfig 內容是否一致。
		/// </summary>
		/// <param name="dataConfigA">比較元 A</param>
		/// <param name="dataConfigB">比較元 B</param>
		/// <returns>回傳 A 是否等於 B。</returns>
		public static bool CompareDataConfig(FanExtraVectorConfig dataConfigA, FanExtraVectorConfig dataConfigB)
		{
			bool isEqual = false;
			
			//StartLimit
            if (dataConfigA.StartLimit != dataConfigB.StartLimit) return isEqual;
			
			//Slope
			if (dataConfigA.Slope != dataConfigB.Slope) return isEqual;

			//TemperatureInputSelection
            if (dataConfigA.TemperatureInputSelection != dataConfigB.TemperatureInputSelection) return isEqual;
			
			//RangeSelection
            if (dataConfigA.RangeSelection != dataConfigB.RangeSelection) return isEqual;
			
			//FullLimit
            if (dataConfigA.FullLimit != dataConfigB.FullLimit) return isEqual;

			isEqual = true;

			return isEqual;
		}
	}
}
