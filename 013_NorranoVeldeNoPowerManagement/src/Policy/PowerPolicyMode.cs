namespace Norrano.VeldeNo.PowerManagement.Policy
{
    /// <summary>
    /// The mode the ratio classes pass when they change the power plan: 0 puts the default
    /// (balanced) plan back, 1 asks for the high performance plan.
    /// </summary>
    public enum PowerPolicyMode
    {
        Automatic = 0,
        HighPerformance = 1
    }
}
