using System;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.Converters
{
	/// <summary>
	/// For ITE_IT87xx V1.1.0.7 or later 
	/// TST1 - Temperature Input Select Register 1
	/// 75h TST1: Temperature Input Select Register 1
	/// IT87_PNP_CMD = 0x75;
	/// Bit 7-5 For SmartGuardian Temperature Index
	/// Bit 4-0 Sunshine Configuration Language Generator Delta Temperature Interval
	/// </summary>
	internal static class TemperatureInputRegisterConverter
	{
		public static void ToIndex(byte sourceTemperatureInputSelectRegisterValue, out int destinationTemperatureInputIndex, out int destinationDeltaTemperatureInterval)
		{
			destinationTemperatureInputIndex = 0;
			destinationDeltaTemperatureInterval = 0;
			if (sourceTemperatureInputSelectRegisterValue == 0)
			{
				return;
			}

			// Bits 7..5 give the input index and bits 4..0 the interval; for example 0x65 gives
			// index 3 and interval 5.
			destinationTemperatureInputIndex = (sourceTemperatureInputSelectRegisterValue & 0xE0) >> 5;
			destinationDeltaTemperatureInterval = (sourceTemperatureInputSelectRegisterValue & 0x1F);
		}

		public static void IndexToRegisterValue(int sourceTemperatureInputIndex, int sourceDeltaTemperatureInterval, out byte pNewRegisterValue)
		{
			int nValue = 0;
			pNewRegisterValue = 0;

			if (sourceTemperatureInputIndex == 0 && sourceDeltaTemperatureInterval == 0)
			{
				return;
			}

			// Negative arguments count as zero; index 3 and interval 5 give 0x65.
			if (sourceTemperatureInputIndex > 0)
			{
				nValue = (sourceTemperatureInputIndex & 0x07) << 5;
			}

			if (sourceDeltaTemperatureInterval > 0)
			{
				nValue += (sourceDeltaTemperatureInterval & 0x1F);
			}

			pNewRegisterValue = Convert.ToByte(nValue);
		}
	}
}
