/*
 * Codes which hardware or firmware change was seen, from none (0) to external graphics (5).
 */
namespace Norrano.VeldeNo.Diagnostics
{
    public enum HadwareChangeStatus
    {
        HwChange_None = 0,
        HwChange_Processor = 1,
        HwChange_BiosVersion = 2,
        HwChange_MotherboardModel = 3,
        HwChange_OnBoardVGA = 4,
        HwChange_ExternalVGA = 5
    }
}
