namespace Norrano.ComputerSystemHardware.BIOS.EasyMethods.GroupNumber.Intel
{
    /// <summary>
    /// EasyVoltage board groups named by what sets them apart (013's Coffee Lake fault-protection
    /// manager compares them with EasyVoltageGroupIdentificationConverter.To). IGPUVoltageLevel is
    /// the one 300-series (Coffee Lake) group of EasyVoltageGroupIdentification, 311 (0x137).
    /// </summary>
    public enum GroupIdentification
    {
        IGPUVoltageLevel = EasyVoltageGroupIdentification.EVGID_137
    }
}
