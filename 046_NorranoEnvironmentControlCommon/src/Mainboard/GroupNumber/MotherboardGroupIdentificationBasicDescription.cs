using System;

namespace Norrano.EnvironmentControl.Common.Mainboard.GroupNumber
{
    /// <summary>
    /// What a motherboard group number tells of its board, vendor-neutral: the platform series,
    /// the special case, and the counts of fan controls, temperature inputs and voltage inputs.
    /// The Intel and AMD descriptions add the processor code name and socket.
    /// The number is read as hexadecimal digits PSFFTTVV (for example 0x61020407): P the platform
    /// series, S the special case, FF the fan control count, TT the temperature input count and
    /// VV the voltage input count.
    /// </summary>
    [Serializable]
    public class MotherboardGroupIdentificationBasicDescription : ICloneable
    {
        public MotherboardGroupIdentificationBasicDescription()
        {
        }

        public MotherboardGroupIdentificationBasicDescription(ulong groupNumber)
        {
            this.GroupNumber = groupNumber;
            this.PlatformNumber = (byte)((groupNumber >> 28) & 0x0F);
            this.SpecialCaseNumber = (byte)((groupNumber >> 24) & 0x0F);
            this.FanControlCount = (int)((groupNumber >> 16) & 0xFF);
            this.TemperatureInputCount = (int)((groupNumber >> 8) & 0xFF);
            this.VoltageInputCount = (int)(groupNumber & 0xFF);
        }

        public ulong GroupNumber { get; set; }

        public byte PlatformNumber { get; set; }

        public byte SpecialCaseNumber { get; set; }

        public int FanControlCount { get; set; }

        public int TemperatureInputCount { get; set; }

        public int VoltageInputCount { get; set; }

        public virtual object Clone()
        {
            return new MotherboardGroupIdentificationBasicDescription
            {
                GroupNumber = this.GroupNumber,
                PlatformNumber = this.PlatformNumber,
                SpecialCaseNumber = this.SpecialCaseNumber,
                FanControlCount = this.FanControlCount,
                TemperatureInputCount = this.TemperatureInputCount,
                VoltageInputCount = this.VoltageInputCount,
            };
        }
    }
}
