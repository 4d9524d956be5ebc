namespace Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel
{
    using Processor;
    using Processor.Intel;

    /// <summary>
    /// Intel-specific description that adds the processor code name and socket to the shared group
    /// data.
    /// </summary>
    public class MotherboardGroupIdentificationDescription : MotherboardGroupIdentificationBasicDescription
    {
        public IntelCodeNames CodeName { get; set; }

        public IntelSocketTypes SocketType { get; set; }

        public override object Clone()
        {
            return new MotherboardGroupIdentificationDescription
            {
                GroupNumber = base.GroupNumber,
                PlatformNumber = base.PlatformNumber,
                SpecialCaseNumber = base.SpecialCaseNumber,
                FanControlCount = base.FanControlCount,
                TemperatureInputCount = base.TemperatureInputCount,
                VoltageInputCount = base.VoltageInputCount,
                CodeName = this.CodeName,
                SocketType = this.SocketType,
            };
        }
    }
}
