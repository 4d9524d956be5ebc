using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Norrano.ComputerSystemHardware.Storage;
using Norrano.ComputerSystemHardware.Storage.USBControllers;
using Norrano.ComputerSystemHardware.Storage.Win32.SATA;
using Xunit;

namespace Norrano.Tests.Storage
{
    /// <summary>
    /// The drives of stubs/board.ini as the Windows disk driver gives them (kernel32 CreateFile /
    /// DeviceIoControl on \\.\PhysicalDriveN, the stand-in bin/libkernel32.so that
    /// Norrano.dll.config maps): 0 a Phison NVMe, 1 a Phison PS3111 SATA, 5 an NVMe in a USB
    /// enclosure behind a JMicron bridge.
    /// </summary>
    public class StorageDeviceIoTests
    {
        [Fact]
        public void AtaSmart_enables_and_reads_the_SMART_attribute_table_of_a_SATA_drive()
        {
            AtaSmart ata = new AtaSmart();
            IntPtr handle = ata.OpenDrive(1);
            Assert.NotEqual(IntPtr.Zero, handle);
            try
            {
                Assert.True(ata.EnableSmart(handle, 1));
                DriveAttributeValue[] values = ata.ReadSmartData(handle, 1);
                Assert.Equal(new byte[] { 0x01, 0x09, 0x0C, 0xA8, 0xAA, 0xAD, 0xC0, 0xC2, 0xDA, 0xE7, 0xF1 }, values.Select(v => v.Identifier));
                Assert.Equal(1234, BitConverter.ToInt32(values[1].RawValue, 0));     // power-on hours
                Assert.Equal(0x0032, values[1].StatusFlags);
                Assert.Equal(67, values[7].AttrValue);                                // temperature, current value
            }
            finally
            {
                Assert.True(ata.CloseHandle(handle));
            }
        }

        [Fact]
        public void AtaSmart_gets_no_attributes_from_an_NVMe_drive_and_no_handle_for_a_missing_one()
        {
            AtaSmart ata = new AtaSmart();
            Assert.Equal(IntPtr.Zero, ata.OpenDrive(9));

            IntPtr handle = ata.OpenDrive(0);
            Assert.NotEqual(IntPtr.Zero, handle);
            Assert.False(ata.EnableSmart(handle, 0));
            Assert.Empty(ata.ReadSmartData(handle, 0));
            Assert.True(ata.CloseHandle(handle));
        }

        [Fact]
        public void An_NVMe_drive_behind_a_JMicron_bridge_is_identified_and_its_SMART_log_read_through_the_bridge()
        {
            // In the product DiskDriveFinder.FindUASPController lists the USB drives from WMI, which
            // Mono lacks; the test starts at the call that follows it, the bridge identify.
            MethodInfo identify = typeof(USBControllerManagement).GetMethod("ReadNVMeIdentifyData", BindingFlags.Instance | BindingFlags.NonPublic);
            Func<int, USBIdentifyData> read = index => (USBIdentifyData)identify.Invoke(new USBControllerManagement(),
                new object[] { USBControllerVendors.JMicron, new USBDiskDriveInfo { Index = index } });

            Assert.Null(read(9));
            USBIdentifyData drive = read(5);
            Assert.Equal("Stand-in USB NVMe SSD 1TB", drive.ModelNumber);
            Assert.Equal("JM20231108001", drive.SerialNumber);
            Assert.Equal("1.2.0.4", drive.FirmwareRevision);
            Assert.Equal(0x1E4B, drive.VendorID);

            NorranoJMicroExternalDiskDrive disk = new NorranoJMicroExternalDiskDrive(drive);
            Assert.Equal(StorageBusInterfaceTypes.USB_NVME, disk.BusInterface);
            List<SmartAttribute> smart = new List<SmartAttribute>();
            Assert.True(disk.ReadSmart(ref smart));
            Assert.Equal(318f, smart.First(a => a.Identifier == 0x02).DecodeValue);   // composite temperature, Kelvin
            Assert.Equal(456f, smart.First(a => a.Identifier == 0x0C).DecodeValue);   // power-on hours
        }
    }
}
