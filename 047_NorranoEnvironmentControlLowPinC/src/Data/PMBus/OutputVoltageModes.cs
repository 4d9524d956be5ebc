/*
 * Names the three output voltage modes as the codes 0, 1 and 2.
 */
namespace Norrano.EnvironmentControl.LowPinCount.ITE.Data.PMBus
{
    #region Enumeration Implementation
    internal enum OutputVoltageModes
    {
        Linear = 0x00,
        VID = 0x01,
        Direct = 0x02
    }
    #endregion
}
