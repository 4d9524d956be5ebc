/*
 * Selects where profiles are saved: the Windows registry (0) or a file (1).
 */
namespace Norrano.GraphicsCard.Common.Profiles
{
    public enum ProfileSaveTypes : int
    {
        WindowsRegistry = 0,
        File = 1
    }
}
