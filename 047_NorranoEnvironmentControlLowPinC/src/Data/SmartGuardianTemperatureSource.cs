namespace Norrano.EnvironmentControl.LowPinCount.ITE.Data
{
    /// <summary>
    /// The temperature input of a SmartGuardian fan; ITH2RamSmartFanCoordinateSystemV0100 reports an
    /// unassigned temperature input with NotAssigned, where its IT57xx sibling reports 8 (the
    /// temperature input selection is a nibble; the inputs it names are 0 to 7).
    /// </summary>
    public enum SmartGuardianTemperatureSource
    {
        NotAssigned = 8
    }
}
