/*
 * Enums naming processor vendors, code names and socket types; in each family except the vendor
 * one, Unknown is zero and the last member, NumberFields, has a value equal to the number of
 * members before it.
 */
using Norrano.EasyFunctions.NativeAPI;
namespace Norrano.EasyFunctions.CPU
{
	internal enum IntelCodeName
	{
		Unknown,
		SandyBridge,
		IvyBridge,
		SandyBridgeE,
		IvyBridgeE,
		Haswell,
		NumberFields
	}

	internal enum IntelSocketType
	{
		Unknown,
		LGA2011,
		LGA1155,
		LGA1150,
		NumberFields
	}

	internal enum AmdCodeName
	{
		Unknown,
		Zambezi,
		Trinity,
		Richland,
		NumberFields
	}

	internal enum AmdSocketType
	{
		Unknown,
		AM3Plus,
		FM2,
		FM2Plus,
		NumberFields
	}

	internal enum ProcessorVender
	{
		Intel,
		AMD
	}
}
