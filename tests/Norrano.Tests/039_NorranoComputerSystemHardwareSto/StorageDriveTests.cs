using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Norrano.ComputerSystemHardware.Storage;
using Norrano.ComputerSystemHardware.Storage.Controllers;
using Norrano.ComputerSystemHardware.Storage.Controllers.Generic.PCIe;
using Norrano.ComputerSystemHardware.Storage.Win32.PCIe;
using Norrano.ComputerSystemHardware.Storage.Win32.SATA;
using Xunit;

namespace Norrano.Tests.Storage
{
    /// <summary>
    /// The SSD tools over the storage stand-ins (ToolBoxDLL, GtNvme) and the drives of
    /// stubs/board.ini: 0 Phison PS5012 NVMe, 1 Phison PS3111 SATA, 2 another make's NVMe (generic
    /// library), 3 Phison PS3108 SATA.
    /// </summary>
    public class StorageDriveTests
    {
        private static List<CommonIdentifyData> Scan(StorageBusInterfaceTypes bus)
        {
            List<CommonIdentifyData> found = new List<CommonIdentifyData>();
            new StorageControllerManagement().GetSummary(8, bus, ref found);
            return found;
        }

        private static float Smart(List<SmartAttribute> attributes, byte id)
        {
            return attributes.First(a => a.Identifier == id).DecodeValue;
        }

        [Fact]
        public void Phison_NVMe_drive_is_identified_and_its_SMART_log_and_endurance_read()
        {
            PCIeIdentifyData drive = Assert.IsType<PCIeIdentifyData>(Assert.Single(Scan(StorageBusInterfaceTypes.PCIe)));
            Assert.Equal(0, drive.PhysicalAddress);
            Assert.Equal("GP-GSM2NE3256GNTD", drive.ModelNumber);
            Assert.Equal("SN19435612345A", drive.SerialNumber);
            Assert.Equal("ECFM12.2", drive.FirmwareRevision);
            Assert.Equal(5012, drive.ControllerID);
            Assert.Equal(238.47, drive.Capacity, 2);                 // 500118192 blocks of 512 bytes, in GiB
            Assert.Equal(0xFFFFFFFFu, drive.GlobaleNamespaceID);     // no per-namespace log
            Assert.True(drive.OptionalNVMCommandSupported.HasFlag(OptionalNVMCommandSupportTypes.DatasetManagement));

            NorranoPhisonDiskDrive disk = new NorranoPhisonDiskDrive(drive);
            Assert.True(disk.IsSupported);
            Assert.Equal(StorageBusInterfaceTypes.PCIe, disk.BusInterface);
            Assert.Equal(StorageManufacturers.Norrano, disk.Manufacturer);

            List<SmartAttribute> smart = new List<SmartAttribute>();
            Assert.True(disk.ReadSmart(ref smart));
            Assert.Equal(Enumerable.Range(1, 15).Select(i => (byte)i), smart.Select(a => a.Identifier));
            Assert.Equal(308f, Smart(smart, 0x02));                 // composite temperature, Kelvin
            Assert.Equal(2500000f, Smart(smart, 0x07));             // data units written
            Assert.Equal(1234f, Smart(smart, 0x0C));                // power-on hours

            float endurance;
            Assert.True(disk.ReadEndurance(out endurance));
            Assert.Equal(100f, endurance);
        }

        [Fact]
        public void Phison_SATA_drives_are_identified_from_ATA_IDENTIFY_and_their_SMART_decoded()
        {
            List<CommonIdentifyData> drives = Scan(StorageBusInterfaceTypes.SATA);
            Assert.Equal(new[] { 1, 3 }, drives.Select(d => d.PhysicalAddress));

            SATAIdentifyData drive = Assert.IsType<SATAIdentifyData>(drives[0]);
            Assert.Equal("GP-GSTFS31256GTND", drive.ModelNumber);
            Assert.Equal("SN1234567890AB", drive.SerialNumber);
            Assert.Equal("SBFM61.3", drive.FirmwareRevision);
            Assert.Equal(3111, drive.ControllerID);                  // from the "SBFM" revision
            Assert.Equal(256d, drive.Capacity);
            Assert.True(drive.Capabilities.HasFlag(SATACapabilityTypes.NCQ));
            Assert.Equal(SATADataSetManagementCommandSupportTypes.Trim, drive.DataSetManagementCommandSupported);
            Assert.True(drive.SerialATAFeaturesSupported.HasFlag(SATAFeaturesSupportTypes.DEVSLP));
            Assert.Equal(new[] { SATACommandAndFeatureSetEnableTypes.Smart, SATACommandAndFeatureSetEnableTypes.APM }, drive.CommandAndFeatureSetsEnabled.ToArray());
            Assert.Equal(3108, drives[1].ControllerID);              // "S8" development revision
            Assert.Equal(4000d, drives[1].Capacity);                 // 7814037168 sectors, a count above 32 bits

            NorranoPhisonDiskDrive disk = new NorranoPhisonDiskDrive(drive);
            List<SmartAttribute> smart = new List<SmartAttribute>();
            Assert.True(disk.ReadSmart(ref smart));
            Assert.Equal(1234f, Smart(smart, 9));                    // power-on hours
            Assert.Equal(120f, Smart(smart, 12));                    // power cycles
            Assert.Equal(33f, Smart(smart, 194));                    // temperature
            Assert.Equal(97f, Smart(smart, 231));                    // life left

            float endurance;
            Assert.True(disk.ReadEndurance(out endurance));
            Assert.Equal(97f, endurance);
        }

        [Fact]
        public void Secure_erase_formats_an_E12_drive_and_is_refused_for_a_PS3108()
        {
            List<CommonIdentifyData> nvme = Scan(StorageBusInterfaceTypes.PCIe);
            Assert.True(new NorranoPhisonDiskDrive(nvme[0]).SecureErase());

            CommonIdentifyData ps3108 = Scan(StorageBusInterfaceTypes.SATA).Single(d => d.PhysicalAddress == 3);
            Assert.False(new NorranoPhisonDiskDrive(ps3108).SecureErase());
        }

        [Fact]
        public void Firmware_is_downloaded_and_committed_only_from_an_existing_file()
        {
            NorranoPhisonDiskDrive disk = new NorranoPhisonDiskDrive(Scan(StorageBusInterfaceTypes.PCIe)[0]);
            string folder = Path.Combine(Path.GetTempPath(), "storage_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string image = Path.Combine(folder, "ECFM12.3.bin");
                File.WriteAllBytes(image, new byte[] { 0x50, 0x53, 0x35, 0x30, 0x31, 0x31, 0x32, 0x2E, 0x33 });

                Assert.True(disk.WriteFirmware(image));
                Assert.False(disk.WriteFirmware(Path.Combine(folder, "ECFM12.4.bin")));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Theory]
        [InlineData("GP-GSM2NE3256GNTD", StorageManufacturers.Norrano)]
        [InlineData("GP-X100", StorageManufacturers.Norrano)]
        [InlineData("GP-ASM2NE6500GTTD", StorageManufacturers.Seltevia)]
        [InlineData("ABCDEFGHIgp-ars120", StorageManufacturers.Seltevia)]   // prefix at index 9
        [InlineData("XGP-GSM2NE3256", StorageManufacturers.Unknown)]        // prefix at index 1
        [InlineData("KINGSTON SA2000M8", StorageManufacturers.Unknown)]
        public void Brand_gate_takes_the_maker_from_the_model_prefix(string model, StorageManufacturers maker)
        {
            PCIeIdentifyData identify = new PCIeIdentifyData
            {
                ModelNumber = model,
                VendorID = 0x1987,
                ConnectInterface = 3,
                FeatureFlag = StorageControllerFeatureTypes.Summary
            };
            NorranoPhisonDiskDrive disk = new NorranoPhisonDiskDrive(identify);

            Assert.Equal(maker, disk.Manufacturer);
            Assert.Equal(maker == StorageManufacturers.Seltevia ? StorageManufacturers.Seltevia : StorageManufacturers.Norrano,
                DiskDriveConverter.ToBackgroundStyle(new List<GenericDiskDrive> { disk }));
        }

        [Fact]
        public void Generic_NVMe_drive_is_found_only_by_the_generic_library_and_its_SMART_read()
        {
            List<CommonIdentifyData> found = new List<CommonIdentifyData>();
            List<DiskDriveInfo> drives = new List<DiskDriveInfo> { new DiskDriveInfo { Index = 0 }, new DiskDriveInfo { Index = 2 } };
            Assert.Equal(0, GenericPCIeScaner.Find(drives, ref found));

            CommonIdentifyData drive = Assert.Single(found);
            Assert.Equal(2, drive.PhysicalAddress);
            Assert.Equal("Stand-in NVMe SSD 500GB", drive.ModelNumber);
            Assert.Equal(StorageControllerVendors.Samsung, StorageDataConverter.ToControllerVendor(drive.VendorID));

            GenericDiskDrive disk = new GenericDiskDrive(drive);
            Assert.Equal(StorageBusInterfaceTypes.PCIe, disk.BusInterface);
            List<SmartAttribute> smart = new List<SmartAttribute>();
            Assert.True(disk.ReadSmart(ref smart));
            Assert.Equal(313f, smart.First(a => a.Identifier == 0x02).DecodeValue);
            Assert.Equal(321f, smart.First(a => a.Identifier == 0x0C).DecodeValue);
        }
    }
}
