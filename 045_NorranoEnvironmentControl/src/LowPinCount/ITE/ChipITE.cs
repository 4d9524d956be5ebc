/*
 * Maps ITE chip models to their 16-bit identifier values, with Unknown as zero, and numbers the
 * selectable Port 80 output sources.
 */
namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
	internal enum ChipModels : ushort
	{
		IT8620E = 0x8620,
		IT8628E = 0x8628,
		IT8728F = 0x8728,
		IT8790F = 0x8790,
		IT8791E = 0x8733,
		IT8686E = 0x8686,
		Unknown = 0
	}

	internal enum Port80OutputTypes : int
	{
		None = 0, Port80 = 1, TEMPIN1 = 2, TEMPIN2 = 3, TEMPIN3 = 4, VIN0 = 5, VIN1 = 6
	}
}
