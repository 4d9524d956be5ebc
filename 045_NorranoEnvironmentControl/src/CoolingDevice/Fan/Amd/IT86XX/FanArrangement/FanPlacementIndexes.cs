namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Amd.IT86XX.FanArrangement
{
    /// <summary>
    /// Register index of each PWM output of the Super I/O, as the AM4/AM5 fan placement tables name them
    /// (PWM1 is the first output, index 0, as the tables beside them write it).
    /// </summary>
    internal enum FanSpeedControlNumbers
    {
        PWM1 = 0,
        PWM2 = 1,
        PWM3 = 2,
        PWM4 = 3,
        PWM5 = 4,
        PWM6 = 5
    }

    /// <summary>
    /// Register index of each fan control output (Fan1 is index 0).
    /// </summary>
    internal enum FanControlIndex
    {
        Fan1ControlIndex = 0,
        Fan2ControlIndex = 1,
        Fan3ControlIndex = 2,
        Fan4ControlIndex = 3,
        Fan5ControlIndex = 4,
        Fan6ControlIndex = 5
    }

    /// <summary>
    /// Register index of each fan tachometer input (Fan1 is index 0).
    /// </summary>
    internal enum FanTachometerInputIndex
    {
        Fan1InputIndex = 0,
        Fan2InputIndex = 1,
        Fan3InputIndex = 2,
        Fan4InputIndex = 3,
        Fan5InputIndex = 4,
        Fan6InputIndex = 5
    }

    /// <summary>
    /// Temperature input a fan follows. The indexes are the Super I/O inputs of the AM4 temperature tables
    /// (AmdAm4Ax570SeriesRefreshTemperatureInputPlacementManagement): 0 the system sensor, 2 the CPU (PECI/SB-TSI agent),
    /// 3 and 4 the on-board thermal sensors after it (4 is the VRM MOS sensor that the MOS fan follows).
    /// </summary>
    internal enum TemperatureInputIndex
    {
        SystemTemperatureIndex = 0,
        PECIAgentTemperatureIndex = 2,
        OnBoardTS0TemperatureIndex = 3,
        OnBoardTS1TemperatureIndex = 4
    }
}
