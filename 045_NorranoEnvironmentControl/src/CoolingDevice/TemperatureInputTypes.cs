/*
 * Temperature input kinds numbered explicitly from 0 to 15. IntelTemperatureInputTypes reuses many
 * of these names with different numbers, for example CPU is 5 here and 4 there.
 */
namespace Norrano.EnvironmentControl.CoolingDevice
{
    /// <summary>
    /// <para>The Types of the Temperature Input.</para>
    /// </summary>
    internal enum TemperatureInputTypes
    {
        None = 0,
        System = 1,
        System1 = 2,
        System2 = 3,
        PCH = 4,
        CPU = 5,
        VRMMOS = 6,
        VRMMOS2 = 7,
        VSOCMOS = 8,
        PCIEX16 = 9,
        PCIEX16_1 = 10,
        PCIEX16_2 = 11,
        PCIEX8 = 12,
        PCIEX4 = 13,
        EC_TEMP1 = 14,
        EC_TEMP2 = 15,
    }
}
