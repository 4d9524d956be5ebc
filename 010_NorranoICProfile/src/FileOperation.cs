/*
 * Declares the enums shared across the profile code: which application a stored profile belongs
 * to, which serialization format it uses, and two file-naming styles.
 */
namespace Norrano.IC.Profile
{
    public enum ICAPPTypes
    {
        None = 0,
        Performance,
        Fan,
        FanBox,
        RGBMemory,
        RGBStorageAIC,
        RGBStorageMdot2,
        RGBMotherboard,
        RGBMonitor,
        RGBUsbEnclosure,
        RGBUsbDongle,
        RGBVideoCaptureBox,
        RGBAddonCard,
        RGBCorsairGenericDevice,
    }

    public enum ICDataFormats
    {
        None = 0, 
        XML,
        JSON
    }

    public enum ICFileNamingTypes
    {
        DateTimeFormat = 0,
        NumberFormat
    }
}
