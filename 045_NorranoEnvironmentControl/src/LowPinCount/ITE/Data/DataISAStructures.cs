/*
 * Groups enums for output-voltage encoding modes, PMBus command byte codes, and fan-control output
 * and PWM operation choices.
 */
namespace Norrano.EnvironmentControl.LowPinCount.ITE.Data
{
	/// <summary>
	/// Numbering follows the mode field of the PMBus VOUT_MODE byte: 0 linear, 1 VID, 2 direct.
	/// </summary>
	internal enum OutputVoltageModes : int
	{
		Linear = 0, VID = 1, Direct = 2
	}

	internal enum PMBusCommandCodes : int
	{
		/// <summary>
		/// Values are the standard PMBus command bytes; PAGE selects which output later paged
		/// commands address.
		/// </summary>
		PAGE = 0x00,
		CLEAR_FAULTS = 0x03,
		VOUT_MODE = 0x20,
		STATUS_WORD = 0x79,
		STATUS_VOUT = 0x7a,
		STATUS_IOUT = 0x7b,
		STATUS_INPUT = 0x7c,
		STATUS_TEMPERATURE = 0x7d,
		STATUS_FANS_1_2 = 0x81,
		READ_VIN = 0x88,
		READ_IIN = 0x89,
		READ_VOUT = 0x8b,
		READ_IOUT = 0x8c,
		READ_TEMPERATURE_1 = 0x8d,
		READ_TEMPERATURE_2 = 0x8e,
		READ_TEMPERATURE_3 = 0x8f,
		READ_FAN_SPEED_1 = 0x90,
		READ_FAN_SPEED_2 = 0x91,
		READ_FAN_SPEED_3 = 0x92,
		READ_FAN_SPEED_4 = 0x93,
		READ_POUT = 0x96,
		READ_PIN = 0x97,
		PMBUS_REVISION = 0x98,
		MFR_ID = 0x99,
		MFR_MODEL = 0x9a,
		MFR_REVISION = 0x9b
	}

	public enum FanControlOutputModeSelection : int
	{
		OnOffMode = 0, SmartGuardianMode = 1
	}
	public enum FanControlPWMModeOperationSelection : int
	{
		Software = 0, Automatic = 1
	}
}
