namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Intel.IT86XX
{
    /// <summary>
    /// <para>The Intel Temperature Input Types.</para>
    /// </summary>
    /// <remarks>
    ///     <para><see cref="TemperatureInputTypes"/></para>
    /// </remarks>
    internal enum IntelTemperatureInputTypes
    {
        /// <summary>
        /// Members after System1 count up by one, so CPU is 4 and EC_TEMP2 is 11. Inserting a
        /// member shifts every value after it.
        /// </summary>
        Unknown = 0,
        System1 = 1,
        System2,
        PCH,
        CPU,
        VRMMOS,
        PCIEX16,
        PCIEX16_1,
        PCIEX16_2,
        PCIEX8,
        EC_TEMP1,
        EC_TEMP2
    }
}
