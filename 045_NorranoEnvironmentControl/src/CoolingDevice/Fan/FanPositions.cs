/*
 * Fan header positions with fixed values 0 to 32. CPU is cast to int for the control and
 * tachometer index of the first IT8686E placement, so its value must stay 0 to match the literal
 * indexes 1-4 that follow it.
 */
namespace Norrano.EnvironmentControl.CoolingDevice.Fan
{
    /// <summary>
    /// <para>The Fan Position.</para>
    /// </summary>
    internal enum FanPositions
    {
        CPU = 0,
        System = 1,
        System1 = 2,
        System1VRM = 3, System1Pump = 4,
        System2 = 5, 
        System2VRM = 6, System2Pump = 7,
        Fan2Pump = 8,
        System2A2B = 9,
        System3 = 10,
        System3Pump = 11,
        System3A3B = 12,
        Fan3Pump = 13,
        CPUOPT = 14,
        System4 = 15, System4Pump = 16, Fan4Pump = 17,
        System5Pump = 18, System5PumpA = 19,
        System6Pump = 20, System6PumpA = 21,
        System7Pump = 22,
        System8Pump = 23,
        MOS = 24,
        VRM = 25,
        PCH = 26,
        DDR = 27,
        HPWRPump = 28,
        VRM1 = 29,
        VRM2 = 30,
        PT = 31,
        M2 = 32
    }
}
