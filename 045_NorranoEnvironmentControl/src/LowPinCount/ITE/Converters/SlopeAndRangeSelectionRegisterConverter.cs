using System;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.Converters
{
	/// <summary>
	/// The TSRS register is the slope and range selection register of the CPU, M/B and TMPIN2
	/// Temperature Sensor Inputs.
	/// 0xC6~0xC8 TSRS Registers
	/// Bit7 Sign Bit, 0 means Positive Bit, 1 means Negative Bit
	/// Bit6-Bit0 Range Selection Bit. Decimal digit.
	/// The TSRS register determines whether the related temperature detected value is above or
	/// below the threshold and how wide the temperature range is.
	/// </summary>
	/// <remarks>
	/// IT8772 LRM V0.4.4
	/// Page 51 of 186
	/// SIGN BIT
	/// This bit represents whether the slope is positive or negative.
	/// Negative numbers (0x81 ~ 0xFF) can be calculated by -128 + register data bit0-6.
	/// When bit0-6 is zero and the bit7 is one, the temperature detected value is smaller than the threshold.
	/// When the TS_DETECT is zero, the hardware will run at FAN_MIN.
	/// </remarks>
	internal static class SlopeAndRangeSelectionRegisterConverter
	{
		public static bool IsPositiveSlopeSelection(byte sourceValue)
		{
			// Bit 7 clear means a positive slope.
			return (sourceValue & 0x80) == 0x00;
		}

		public static int ToRangeSelection(byte sourceValue)
		{
			return Convert.ToInt32(sourceValue & 0x7F);
		}

		public static byte ToRegisterValue(bool bPositiveSlopeSelection, int sourceRangeSelection)
		{
			int nValue = 0;
			byte cRet = 0;
			// Only a positive zero range encodes as 0x00; a negative zero still gives 0x80.
			if (bPositiveSlopeSelection && sourceRangeSelection == 0)
			{
				return cRet;
			}
			
			// The range is masked to 7 bits; values above 127 wrap.
			nValue = sourceRangeSelection & 0x7F;
			if(!bPositiveSlopeSelection)
			{
				cRet = Convert.ToByte(nValue | 0x80);
			}
			else
			{
				cRet = Convert.ToByte(nValue);
			}

			return cRet;
		}
	}
}
