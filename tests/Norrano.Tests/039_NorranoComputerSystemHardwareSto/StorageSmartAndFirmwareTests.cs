using System;
using System.Collections.Generic;
using System.IO;
using Norrano.ComputerSystemHardware.Storage;
using Norrano.ComputerSystemHardware.Storage.Controllers;
using Norrano.ComputerSystemHardware.Storage.Controllers.Phison;
using Xunit;

namespace Norrano.Tests.Storage
{
    /// <summary>
    /// 039's SMART raw values and firmware updates over the drives of stubs/board.ini (see
    /// StorageDriveTests): 0 Phison PS5012 NVMe, 1 Phison PS3111 SATA.
    /// </summary>
    public class StorageSmartAndFirmwareTests
    {
        private static List<CommonIdentifyData> Scan(StorageBusInterfaceTypes bus)
        {
            List<CommonIdentifyData> found = new List<CommonIdentifyData>();
            new StorageControllerManagement().GetSummary(8, bus, ref found);
            return found;
        }

        private static void WithImage(int length, Action<string> use)
        {
            string folder = Path.Combine(Path.GetTempPath(), "storage_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string image = Path.Combine(folder, "firmware.bin");
                File.WriteAllBytes(image, new byte[length]);
                use(image);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void Five_and_six_byte_raw_values_keep_their_upper_bytes()
        {
            Assert.Equal(0x0504030201L, DiskDriveConverter.LeftShift5(new byte[] { 0x01, 0x02, 0x03, 0x04, 0x05 }));
            Assert.Equal(0x060504030201L, DiskDriveConverter.LeftShift6(new byte[] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06 }));
        }

        [Fact]
        public void An_onboard_Phison_SATA_drive_offers_firmware_update()
        {
            CommonIdentifyData drive = Scan(StorageBusInterfaceTypes.SATA)[0];

            Assert.True(drive.FeatureFlag.HasFlag(StorageControllerFeatureTypes.FirmwareUpdate));
        }

        [Fact]
        public void Firmware_write_on_a_PCIe_controller_without_a_download_routine_fails()
        {
            CommonIdentifyData drive = Scan(StorageBusInterfaceTypes.PCIe)[0];
            drive.ControllerID = (int)PhisonControllerChipModels.PS5016;

            WithImage(16, image =>
            {
                Assert.False(new NorranoPhisonDiskDrive(drive).WriteFirmware(image));
                Assert.False(new NorranoDiskDrive(drive).WriteFirmware(image));
            });
        }
    }
}
