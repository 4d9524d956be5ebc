/*
 * Specialises the generic disk drive for one controller family. The constructor derives the
 * manufacturer from the model number and sets the sensor count and feature flags according to the
 * bus interface. Secure erase is dispatched by bus, and only the PCIe path sends a command to the
 * drive.
 */
using Norrano.ComputerSystemHardware.Storage.Controllers;
using Norrano.ComputerSystemHardware.Storage.Controllers.Innogrit.PCIe;
using System.IO;

namespace Norrano.ComputerSystemHardware.Storage
{
    public class NorranoInnogritDiskDrive : GenericDiskDrive
    {
        public NorranoInnogritDiskDrive(CommonIdentifyData identifyDeviceData) : base(identifyDeviceData)
        {
            // The manufacturer is derived from the model number using the Version2 naming rules.
            Manufacturer = ProductNamingConventionBase.CreateInstance(ProductNamingRules.Version2).ToManufacturer(identifyDeviceData.ModelNumber);

            switch (BusInterface)
            {
                case StorageBusInterfaceTypes.SATA:
                    TemperatureSensorCount = 0;
                    break;

                case StorageBusInterfaceTypes.PCIe:
                    TemperatureSensorCount = 1;
                    // Only PCIe drives get the SecureErase flag added to IdentifyDeviceData, and
                    // SecureErase checks this flag before sending anything.
                    IdentifyDeviceData.FeatureFlag |= StorageControllerFeatureTypes.SecureErase;
                    break;

                default: 
                    TemperatureSensorCount = 0;
                    break;
            }
        }

        public override bool WriteFirmware(string newFirmwareBinaryFilePath)
        {
            bool output = false;

            // Both IsSupported and the existence of the firmware file are checked before the bus
            // switch is reached.
            if (!IsSupported) return output;

            if (!File.Exists(newFirmwareBinaryFilePath)) return output;

            switch (BusInterface)
            {
                case StorageBusInterfaceTypes.SATA:
                    break;
                case StorageBusInterfaceTypes.PCIe:
                    break;
                default:break;
            }

            output = false;

            return output;
        }

        public override bool SecureErase()
        {
            // SATA and unrecognised buses leave this result false, so no erase is attempted on
            // them.
            bool output = false;

            if (!IsSupported) return output;

            switch (BusInterface)
            {
                case StorageBusInterfaceTypes.SATA:
                    break;
                case StorageBusInterfaceTypes.PCIe:
                    // The erase is sent only when the flag set in the constructor is present. It
                    // counts as a success only when InnogritPCIeCommand.SecureErase returns 0.
                    if ((IdentifyDeviceData.FeatureFlag & StorageControllerFeatureTypes.SecureErase) == StorageControllerFeatureTypes.SecureErase)
                    {
                        output = (InnogritPCIeCommand.SecureErase(IdentifyDeviceData) == 0);
                    }
                    break;
                default:
                    output = false;
                    break;
            }
            return output;
        }
    }
}
