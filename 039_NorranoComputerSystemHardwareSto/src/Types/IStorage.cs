using System.Collections.Generic;

namespace Norrano.ComputerSystemHardware.Storage
{
    /// <summary>
    /// The drive jobs GenericDiskDrive and its vendor subclasses carry out.
    /// </summary>
    public interface IStorage
    {
        void GetLogicalDrives(ref List<string> pAvailableLogicalDrives);

        bool ReadSmart(ref List<SmartAttribute> pCurrentSmartAttributes);

        bool ReadEndurance(out float pCurrentEndurance);

        bool SecureErase();

        bool WriteFirmware(string newFirmwareBinaryFilePath);
    }
}
