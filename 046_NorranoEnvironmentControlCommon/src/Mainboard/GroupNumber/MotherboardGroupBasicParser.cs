using System;

namespace Norrano.EnvironmentControl.Common.Mainboard.GroupNumber
{
    /// <summary>
    /// Decodes a motherboard group number. The number is read as hexadecimal digits PSFFTTVV
    /// (for example 0x61020407): P the platform series, S the special case, FF the fan control
    /// count, TT the temperature input count and VV the voltage input count.
    /// </summary>
    public static class MotherboardGroupBasicParser
    {
        /// <summary>
        /// Always gives a description; group number 0 gives one whose fields are all 0.
        /// </summary>
        public static void ToDescription(ulong targetGroupNumber, out MotherboardGroupIdentificationBasicDescription pNewDescription)
        {
            pNewDescription = new MotherboardGroupIdentificationBasicDescription
            {
                GroupNumber = targetGroupNumber,
                PlatformNumber = (byte)((targetGroupNumber >> 28) & 0x0F),
                SpecialCaseNumber = (byte)((targetGroupNumber >> 24) & 0x0F),
                FanControlCount = (int)((targetGroupNumber >> 16) & 0xFF),
                TemperatureInputCount = (int)((targetGroupNumber >> 8) & 0xFF),
                VoltageInputCount = (int)(targetGroupNumber & 0xFF),
            };
        }
    }
}
