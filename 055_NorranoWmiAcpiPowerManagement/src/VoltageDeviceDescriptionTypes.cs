/*
 * Enumerates the category codes attached to application IDs and the kinds of their dependent
 * items.
 */
namespace Norrano.WmiAcpi.PowerManagement
{
	/// <summary>
	/// アプリケーションコードの区分け用データ
	/// </summary>
	public enum VoltageConfigurationTypes
	{
		None = 0,
		USB_Voltage = 1,
		/// <summary>
		/// The board placement Read methods assign these three values to their entries.
		/// </summary>
		PP_Frequency = 2,
		PP_Phase = 3,
		PP_Voltage = 4,
		OC_Frequency = 5,
		OC_Memory = 6,
		OC_Graphic = 7,
		OC_Cores = 8,
		OC_PerCore = 9,
		OC_Voltage = 10,
		OC_PerCoreVoltage = 11,
		OC_Power = 12,
		OC_Uncore = 13,
	}

	/// <summary>
	/// アプリケーションコードの依存データの区分け用
	/// </summary>
	internal enum VoltageDeviceItemTypes
	{
		Unknown = 0,
		Auto,
		Setting,
	}
}
