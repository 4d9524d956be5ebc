using System;

namespace Norrano.SystemInformation.Mainboard
{
	/// <summary>
	/// What a board's LED group number (MotherboardGroupNumber.GetLedNumber, SMI function 101)
	/// tells about the board; its only caller (034's FanPositionTemperatureInPanel) reads the
	/// form factor. The number's lowest hexadecimal digit is the MotherboardLedFormFactors value
	/// (e.g. 0x...4 = ATX). A digit no member has is passed
	/// through unnamed, which the caller treats as an unknown form factor.
	/// </summary>
	public class MotherboardLedInfo
	{
		public MotherboardLedInfo(UInt64 ledNumber)
		{
			FormFactor = (MotherboardLedFormFactors)(ledNumber & 0x0F);
		}

		public MotherboardLedFormFactors FormFactor { get; private set; }
	}
}
