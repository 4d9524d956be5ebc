/*
 * Each name is its value in hexadecimal, for example 0x74CD = 29901 and 0x191 = 401. An entry
 * without an explicit value takes the previous value plus one, so a new entry must keep that step
 * or set its own value.
 */
namespace Norrano.ComputerSystemHardware.BIOS.EasyMethods.GroupNumber.Intel
{
    public enum EasyVoltageGroupIdentification
    {
        EVGID_Unknown = 0,

        EVGID_74CD = 29901,
        EVGID_74CE,
        EVGID_74CF,
        EVGID_74D0,
        EVGID_74D1,
        EVGID_74D2,
        EVGID_74D3,
        EVGID_74D4,
        EVGID_74D5,
        /// <summary>
        /// Restarts at 29932, so 29910 through 29931 are undefined; EVGID_74ED is 29933.
        /// </summary>
        EVGID_74EC = 29932,
        EVGID_74ED,
        EVGID_74F5 = 29941,
        EVGID_74F6,
        EVGID_74F7,
        EVGID_74F8,
        EVGID_74F9,
        EVGID_74FA,
        EVGID_137 = 311,
        EVGID_191 = 401,
        EVGID_192,
        EVGID_193,
        EVGID_194,
        EVGID_195,
        EVGID_196,
        EVGID_197,
        EVGID_198,
        EVGID_199,
        EVGID_19A,
        EVGID_19B,
        EVGID_19C,
        EVGID_19D,
        EVGID_19E,
        EVGID_19F,
        EVGID_1A0,
        EVGID_1A1,
        EVGID_1A2,
        EVGID_1A3,
        EVGID_1A4,
        EVGID_1A5,
        EVGID_1A6,
        EVGID_1A7,
        EVGID_1A8,
        EVGID_1A9,
        EVGID_1F5 = 501,
        /// <summary>
        /// Here 502 is skipped: EVGID_1F7 is set to 503, and the run ends with EVGID_201 at 513.
        /// </summary>
        EVGID_1F7 = 503,
        EVGID_1F8,
        EVGID_1F9,
        EVGID_1FA,
        EVGID_1FB,
        EVGID_1FC,
        EVGID_1FD,
        EVGID_1FE,
        EVGID_1FF,
        EVGID_200,
        EVGID_201
    }
}
