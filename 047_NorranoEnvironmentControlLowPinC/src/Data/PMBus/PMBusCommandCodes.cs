/*
 * PMBus command codes, each the byte sent before a register access on a power supply: page
 * selection, fault clearing, status reads, telemetry, revision and manufacturer strings.
 */
namespace Norrano.EnvironmentControl.LowPinCount.ITE.Data.PMBus {
    public enum PMBusCommandCodes {

        /// <summary>
        /// PAGE selects which output rail the later paged commands address.
        /// </summary>
        PAGE = 0x00,
        CLEAR_FAULTS = 0x03,
        /// <summary>
        /// VOUT_MODE gives the exponent or format needed to scale READ_VOUT.
        /// </summary>
        VOUT_MODE = 0x20,
        STATUS_WORD = 0x79,
        STATUS_VOUT = 0x7A,
        STATUS_IOUT = 0x7B,
        STATUS_INPUT = 0x7C,
        STATUS_TEMPERATURE = 0x7D,
        STATUS_FANS_1_2 = 0x81,
        READ_VIN = 0x88                    ,
        READ_IIN = 0x89,
        READ_VOUT = 0x8B,
        READ_IOUT = 0x8C,
        READ_TEMPERATURE_1 = 0x8D,
        READ_TEMPERATURE_2 = 0x8E,
        READ_TEMPERATURE_3 = 0x8F,
        READ_FAN_SPEED_1 = 0x90,
        READ_FAN_SPEED_2 = 0x91,
        READ_FAN_SPEED_3 = 0x92,
        READ_FAN_SPEED_4 = 0x93,
        READ_POUT = 0x96,
        READ_PIN = 0x97,
        PMBUS_REVISION = 0x98,
        MFR_ID = 0x99,
        MFR_MODEL = 0x9A,
        MFR_REVISION = 0x9B
    }

}
