namespace Norrano.VeldeNo.PowerManagement.Policy
{
    /// <summary>
    /// The Windows power plans (schemes) the ratio classes switch between. The callers name them
    /// in several ways; the aliases follow each caller's use (mode 0 / default plan, mode 1 / high
    /// performance plan).
    /// </summary>
    public enum PowerPlans
    {
        PowerSaver = 1,
        Balanced = 2,
        HighPerformance = 3,

        POWERPLAN2 = Balanced,
        POWERPLAN3 = HighPerformance,
        PowerPlanPowerSaver = PowerSaver,
        PowerPlanBalanced = Balanced,
        PowerPlanPerformance = HighPerformance,
        PerformancePowerPlanID = Balanced,
        HighPerformancePowerPlanID = HighPerformance,
        MaximumPowerEfficiency = PowerSaver,
        MaximumPerformance = HighPerformance
    }
}
