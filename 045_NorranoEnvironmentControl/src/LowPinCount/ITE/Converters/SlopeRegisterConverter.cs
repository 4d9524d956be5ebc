using System;
using System.Collections.Generic;

using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.Converters
{
	/// <summary>
	/// Slope Control Registers work to set the slope PWM output curve of
	/// the temperature-to-fan speed control function. Defines the number of output changes
	/// per one degree Celsius. I (or Dr) means the change in output duty cycle. T (or DT)
	/// means the change in temperature.
	/// </summary>
	internal static class SlopeRegisterConverter
	{
		public static bool IsEnableExtraVector(byte sourceValue)
		{
			// Bit 7 marks the extra vector as enabled; bits 6..0 carry the slope.
			return (sourceValue & 0x80) == 0x80;
		}

		public static int ToSlope(byte sourceValue)
		{
			int nRet = 0;
			if (sourceValue == 0)
			{
				return nRet;
			}

			// Drops bit 7 so the extra-vector flag never reaches the slope value.
			nRet = (sourceValue & 0x7F);
			return nRet;
		}

		/// <summary>
		/// Turns each extra-vector slope into a register delta: the new value is the slope minus
		/// the main value minus every earlier delta. Example: main 10 and slopes 30, 50 give 20,
		/// then 50-20-10 = 20.
		/// </summary>
		public static void To(int mainValue4SlopeRegister, List<FanExtraVectorConfig> sourceExtraVectorConfig, ref List<int> pNewSlopeRegisterValues)
		{
			FanExtraVectorConfig oEvConfig = null;
			int nExtraVectorSlope = 0;
			int nCurrentSlopeValue = 0;

			if (pNewSlopeRegisterValues == null)
			{
				return;
			}

			if (pNewSlopeRegisterValues.Count > 0)
			{
				pNewSlopeRegisterValues.Clear();
			}

			// An empty config list leaves the output list cleared.
			if (sourceExtraVectorConfig.Count == 0)
			{
				return;
			}

			for (int i = 0; i < sourceExtraVectorConfig.Count; i++)
			{
				oEvConfig = sourceExtraVectorConfig[i];
				nExtraVectorSlope = ITEConverter.Slope2SlopePwm(oEvConfig.Slope, false);
				if (i == 0)
				{
					nCurrentSlopeValue = nExtraVectorSlope - mainValue4SlopeRegister;
					pNewSlopeRegisterValues.Add(nCurrentSlopeValue);
				} 
				else
				{
					for (int j = 0; j < i; j++)
					{
						if (j == 0)
						{
							nCurrentSlopeValue = nExtraVectorSlope - pNewSlopeRegisterValues[j];
						}
						else
						{
							nCurrentSlopeValue = nCurrentSlopeValue - pNewSlopeRegisterValues[j];
						}
					}
					
					nCurrentSlopeValue = nCurrentSlopeValue - mainValue4SlopeRegister;
					pNewSlopeRegisterValues.Add(nCurrentSlopeValue);
				}
			}
		}


		public static byte ToRegisterValue(bool bEnableExtraVector, int sourceSlopeValue)
		{
			int nValue = 0;
			byte cRet = 0;
			if ((!bEnableExtraVector) && (sourceSlopeValue == 0))
			{
				return cRet;
			}

			// Only bits 6..0 are kept, so slopes above 127 wrap, e.g. 130 becomes 2.
			nValue = sourceSlopeValue & 0x7F;
			if (bEnableExtraVector)
			{
				cRet = Convert.ToByte(nValue | 0x80);
			}
			else
			{
				cRet = Convert.ToByte(nValue);
			}

			return cRet;
		}


		/// <summary>
		/// The sign bit represents whether the slope is positive or negative. 
		/// Negative numbers (0x81 ~ 0xFF) can be calculated by -128 + register data bit0-6. 
		/// When bit0-6 is zero and the bit7 is one, the temperature detected value is smaller than the threshold. 
		/// </summary>
		/// <param name="bPositiveSlope"></param>
		/// <param name="sourceSlopeValue"></param>
		/// <returns></returns>
		public static byte ToRegisterValue4ExtraVector(bool bPositiveSlope, int sourceSlopeValue)
		{
			int nValue = 0;
			byte cRet = 0;
			// Zero always encodes as 0x00, whatever the sign, so a negative zero (0x80) is never
			// produced.
			if (sourceSlopeValue == 0)
			{
				return cRet;
			}

			nValue = sourceSlopeValue & 0x7F;
			if (!bPositiveSlope)
			{
				cRet = Convert.ToByte(nValue | 0x80);
			}
			else
			{
				cRet = Convert.ToByte(nValue);
			}

			return cRet;
		}

		/// <summary>
		/// The sign bit represents whether the slope is positive or negative. 
		/// Negative numbers (0x81 ~ 0xFF) can be calculated by -128 + register data bit0-6. 
		/// When bit0-6 is zero and the bit7 is one, the temperature detected value is smaller than the threshold. 
		/// </summary>
		/// <param name="sourceValue"></param>
		/// <returns></returns>
		public static int ToSlope4ExtraVector(byte sourceValue)
		{
			int nRet = 0;
			int nSourceValue = 0;

			if (sourceValue == 0)
			{
				return nRet;
			}

			nSourceValue = sourceValue;
			// Bit 7 is read as a plain negative sign on the 7-bit magnitude, so 0x85 gives -5.
			if ((nSourceValue & 0x80) == 0x80)
			{
				nRet = sourceValue & 0x7F;
				nRet *= -1;
			}
			else
			{
				nRet = sourceValue & 0x7F;
			}

			return nRet;
		}
	}
}
