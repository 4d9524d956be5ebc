namespace MB.CPNT.EZTune.Overclock
{
    /// <summary>
    /// The processor line of the overclock status panel.
    /// </summary>
    public class ProcessorSummary
    {
        public string Name { get; set; }
    }
}
