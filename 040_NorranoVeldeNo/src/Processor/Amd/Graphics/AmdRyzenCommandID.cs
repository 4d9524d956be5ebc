/*
 * Numbers the Ryzen tuning commands 0 to 15 in order; MAX_CMD, 16, follows the last and equals
 * their count.
 */
namespace Norrano.VeldeNo.Processor.Amd.Graphics
{
    public enum AmdRyzenCommandID
    {
        eVDDIO = 0,
        eVTT = 1,
        eMemClock = 2,
        eTcl = 3,
        eTrcdrd = 4,
        eTrcdwr = 5,
        eTras = 6,
        eTrp = 7,
        eProcODT = 8,
        eTrc = 9,
        eTcwl = 10,
        eSMT = 11,
        eDwnCoreConfig = 12,
        eMemoryInterleaveMode = 13,

        eFCLK_OCFLAG = 14,
        eSetSOCVid = 15,

        MAX_CMD = 16,
    }
}
