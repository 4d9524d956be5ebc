/*
 * Motherboard query command codes, each pinned to an explicit integer value.
 */
namespace Norrano.NativeAPI
{
    public enum MotherboardApiCommand
    {
        #region Command for Motherboard

        Model = 2,
        BiosVersion = 16,

        #endregion
    }
}
