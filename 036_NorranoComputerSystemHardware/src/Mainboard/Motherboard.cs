using Norrano.ComputerSystemHardware.BIOS.BDR;
using Norrano.Processor;
using Norrano.Win32.YCC;
using System;

namespace Norrano.ComputerSystemHardware.Mainboard
{
    /// <summary>
    /// The board model and firmware version from the BIOS data record, and the chipset series
    /// from the platform controller hub's LPC bridge (PCI 0:31.0): its device ID names the series.
    /// </summary>
    public class Motherboard
    {
        /// <summary>
        /// Intel LPC bridge device IDs and the series each belongs to.
        /// </summary>
        private static readonly ushort[][] INTEL_LPC_DEVICE_IDS = new ushort[][]
        {
            new ushort[] { 0x8CC4, 0x8CC6 },                                 // 9 series
            new ushort[] { 0x8C44, 0x8C46, 0x8C49, 0x8C4A, 0x8C4C, 0x8C4E, 0x8C50, 0x8C5C }, // 8 series
            new ushort[] { 0x8D47 },                                         // X99
            new ushort[] { 0xA143, 0xA144, 0xA145, 0xA146, 0xA147, 0xA148, 0xA149, 0xA14A }, // 100 series
            new ushort[] { 0xA2C4, 0xA2C5, 0xA2C6, 0xA2C7, 0xA2C8, 0xA2C9 }, // 200 series
            new ushort[] { 0xA2D2, 0xA2D3 },                                 // X299
            new ushort[] { 0xA303, 0xA304, 0xA305, 0xA306, 0xA308, 0xA309, 0xA30A }, // 300 series
            new ushort[] { 0x0684, 0x0685, 0x0687, 0xA3C8, 0xA3DA },         // 400 series
            new ushort[] { 0x4384, 0x4385, 0x4386, 0x4387, 0x4388 },         // 500 series
            new ushort[] { 0x7A84, 0x7A85, 0x7A86, 0x7A87, 0x7A88 },         // 600 series
            new ushort[] { 0x7A04, 0x7A05, 0x7A06, 0x7A0C, 0x7A0D },         // 700 series
        };

        private static readonly SeriesChipsets[] INTEL_SERIES = new SeriesChipsets[]
        {
            SeriesChipsets.Intel_Z97Series,
            SeriesChipsets.Intel_Z87Series,
            SeriesChipsets.Intel_X99Series,
            SeriesChipsets.Intel_Z100Series,
            SeriesChipsets.Intel_Z200Series,
            SeriesChipsets.Intel_X299Series,
            SeriesChipsets.Intel_Z300Series,
            SeriesChipsets.Intel_Z400Series,
            SeriesChipsets.Intel_Z500Series,
            SeriesChipsets.Intel_Z600Series,
            SeriesChipsets.Intel_Z700Series,
        };

        private const uint VAL_PCI_CONFIG_ADDRESS_LPC_BRIDGE = 0x8000F800;
        private const ushort VAL_INTEL_VENDOR_ID = 0x8086;

        public Motherboard()
        {
            string model;
            string biosVersion;

            new BIOSDataRecordAid().GetMotherboardInfo(out model, out biosVersion);
            this.Model = model;
            this.BiosVersion = biosVersion;
        }

        public string Model { get; protected set; }

        public string BiosVersion { get; protected set; }

        /// <summary>
        /// The series of an Intel chipset; an AMD board (whose FCH reports one ID for every series)
        /// or an unlisted bridge gives Unknow.
        /// </summary>
        public static void GetSeriesChipsets(ref SeriesChipsets pChipsetInfo)
        {
            ProcessorVendors vendor;
            uint signature;

            pChipsetInfo = SeriesChipsets.Unknow;
            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out vendor, out signature);
            if (vendor != ProcessorVendors.Intel)
            {
                return;
            }

            NativeYccMethodWrapper.gb_outpd(0x0CF8, VAL_PCI_CONFIG_ADDRESS_LPC_BRIDGE);
            uint deviceVendorId = NativeYccMethodWrapper.gb_inpd(0x0CFC);
            if ((deviceVendorId & 0xFFFF) != VAL_INTEL_VENDOR_ID)
            {
                return;
            }

            ushort deviceId = (ushort)(deviceVendorId >> 16);
            for (int series = 0; series < INTEL_LPC_DEVICE_IDS.Length; series++)
            {
                if (Array.IndexOf(INTEL_LPC_DEVICE_IDS[series], deviceId) >= 0)
                {
                    pChipsetInfo = INTEL_SERIES[series];
                    return;
                }
            }
        }
    }
}
