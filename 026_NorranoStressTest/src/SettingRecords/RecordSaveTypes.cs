/*
 * Chooses where setting records are saved; the enum's default value, zero, is Unknow.
 */
namespace Norrano.StressTest.SettingRecords
{
    public enum RecordSaveTypes
    {
        Unknow = 0,
        WindowsRegistry,
        File,
    }
}
