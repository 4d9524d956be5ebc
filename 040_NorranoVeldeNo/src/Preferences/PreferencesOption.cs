/*
 * Numbers the preference sections: Overclock 0, SmartFan 1, ApplyButton 2.
 */
namespace Norrano.VeldeNo.Preferences
{
    public enum PreferencesOption
    {
        Overclock = 0x0,
        SmartFan = 0x1,
        ApplyButton = 0x2
    }
}
