using System;

namespace Norrano.EnvironmentControl.Common.Mainboard.GroupNumber
{
    /// <summary>
    /// What a motherboard group number tells of its board, vendor-neutral: the platform series,
    /// the special case, and the counts of fan controls, temperature inputs and voltage inputs.
    /// The Intel and AMD descriptions add the processor code name and socket.
    /// </summary>
    [Serializable]
    public class MotherboardGroupIdentificationBasicDescription : ICloneable
    {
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
