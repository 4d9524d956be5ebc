using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Norrano.NativeAPI;
using Norrano.Processor;
using Norrano.ComputerSystemHardware.PCI;

namespace Norrano.ComputerSystemHardware.Mainboard
{
    /// <summary>
    /// The mainboard: model and BIOS version from the mainboard library (MFCMB.dll commands 2 and 16),
    /// and the chipset series from the PCI ID of the LPC/eSPI bridge (Intel bus 0 device 0x1F function 0,
    /// AMD device 0x14 function 3), read through 038's PCI configuration access. Written after
    /// 040's Norrano.VeldeNo.Mainboard.Motherboard, with the series this part's SeriesChipsets names.
    /// </summary>
    public class Motherboard
    {
        private const int VAL_MB_COMMAND_MODEL = 2;
        private const int VAL_MB_COMMAND_BIOS_VERSION = 16;

        /// <summary>
        /// Device IDs (upper 16 bits of the bridge's dword 0; vendor 0x8086) of the Intel bridges per series.
        /// </summary>
        private static readonly Dictionary<UInt32, SeriesChipsets> m_intelSeries = new Dictionary<UInt32, SeriesChipsets>()
        {
            { 0x8CC4, SeriesChipsets.Intel_Z97Series }, { 0x8CC6, SeriesChipsets.Intel_H97Series },
            { 0x8C44, SeriesChipsets.Intel_Z87Series }, { 0x8C46, SeriesChipsets.Intel_Z85Series },
            { 0x8C5C, SeriesChipsets.Intel_H81Series }, { 0x8C49, SeriesChipsets.Intel_H86Series },
            { 0x8C4A, SeriesChipsets.Intel_H87Series }, { 0x8C4C, SeriesChipsets.Intel_Q85Series },
            { 0x8C4E, SeriesChipsets.Intel_Q87Series }, { 0x8C50, SeriesChipsets.Intel_B85Series },
            { 0x8D47, SeriesChipsets.Intel_X99Series },
            // 100 series (Z170; H110, H170, Q170, Q150, B150)
            { 0xA145, SeriesChipsets.Intel_Z100Series },
            { 0xA143, SeriesChipsets.Intel_H100Series }, { 0xA144, SeriesChipsets.Intel_H100Series },
            { 0xA146, SeriesChipsets.Intel_H100Series }, { 0xA147, SeriesChipsets.Intel_H100Series },
            { 0xA148, SeriesChipsets.Intel_H100Series },
            // 200 series (Z270, Z370; H270, Q270, Q250, B250) and X299
            { 0xA2C5, SeriesChipsets.Intel_Z200Series }, { 0xA2C9, SeriesChipsets.Intel_Z200Series },
            { 0xA2C4, SeriesChipsets.Intel_H200Series }, { 0xA2C6, SeriesChipsets.Intel_H200Series },
            { 0xA2C7, SeriesChipsets.Intel_H200Series }, { 0xA2C8, SeriesChipsets.Intel_H200Series },
            { 0xA2D2, SeriesChipsets.Intel_X299Series },
            // 300 series (Z390; H310, H370, Q370, B360)
            { 0xA305, SeriesChipsets.Intel_Z300Series },
            { 0xA303, SeriesChipsets.Intel_H300Series }, { 0xA304, SeriesChipsets.Intel_H300Series },
            { 0xA306, SeriesChipsets.Intel_H300Series }, { 0xA308, SeriesChipsets.Intel_H300Series },
            // 400 series (Z490; H470, Q470, B460, H410)
            { 0x0685, SeriesChipsets.Intel_Z400Series },
            { 0x0684, SeriesChipsets.Intel_H400Series }, { 0x0687, SeriesChipsets.Intel_H400Series },
            { 0xA3C8, SeriesChipsets.Intel_H400Series }, { 0xA3DA, SeriesChipsets.Intel_H400Series },
            // 500 series (Z590; H570, Q570, B560, H510)
            { 0x4385, SeriesChipsets.Intel_Z500Series },
            { 0x4384, SeriesChipsets.Intel_H500Series }, { 0x4386, SeriesChipsets.Intel_H500Series },
            { 0x4387, SeriesChipsets.Intel_H500Series }, { 0x4388, SeriesChipsets.Intel_H500Series },
            // 600 series (Z690; H670, B660, H610)
            { 0x7A84, SeriesChipsets.Intel_Z600Series },
            { 0x7A85, SeriesChipsets.Intel_H600Series }, { 0x7A86, SeriesChipsets.Intel_H600Series },
            { 0x7A87, SeriesChipsets.Intel_H600Series },
            // 700 series (Z790; H770, B760)
            { 0x7A04, SeriesChipsets.Intel_Z700Series },
            { 0x7A05, SeriesChipsets.Intel_H700Series }, { 0x7A06, SeriesChipsets.Intel_H700Series },
        };

        public Motherboard()
        {
            this.Model = RetrieveText(VAL_MB_COMMAND_MODEL);
            this.BiosVersion = RetrieveText(VAL_MB_COMMAND_BIOS_VERSION);
        }

        public string Model { get; protected set; }

        public string BiosVersion { get; protected set; }

        /// <summary>
        /// Picks the bridge by the CPU vendor; Unknow when the bridge reads zero or no series matches.
        /// </summary>
        public static void GetSeriesChipsets(ref SeriesChipsets pChipsetInfo)
        {
            GenericCPU cpu = new GenericCPU();
            UInt32 seriesNumber = 0;

            pChipsetInfo = SeriesChipsets.Unknow;

            if (cpu.Vendor == ProcessorVendors.Intel)
            {
                seriesNumber = RetrieveBridgeId(0x1F, 0x0);
                if (seriesNumber == 0 || seriesNumber == 0xFFFFFFFF || (seriesNumber & 0xFFFF) != 0x8086)
                {
                    return;
                }

                SeriesChipsets chipset;
                if (m_intelSeries.TryGetValue(seriesNumber >> 16, out chipset))
                {
                    pChipsetInfo = chipset;
                }
                return;
            }

            seriesNumber = RetrieveBridgeId(0x14, 0x3);
            if (seriesNumber == 0 || seriesNumber == 0xFFFFFFFF)
            {
                return;
            }

            // AMD bridges of one generation share an ID; 040 tells the FM2+ platform by the CPU family
            // (15h with an extended model from 0x10 up, and 16h).
            if (String.Compare(cpu.ExtFamily, "15") == 0)
            {
                if (int.Parse(cpu.ExtModel, NumberStyles.HexNumber) >= 0x10)
                {
                    pChipsetInfo = SeriesChipsets.AMD_FM2PlusSeries;
                }
            }
            else if (String.Compare(cpu.ExtFamily, "16") == 0)
            {
                pChipsetInfo = SeriesChipsets.AMD_FM2PlusSeries;
            }
        }

        private static string RetrieveText(int command)
        {
            StringBuilder bufReserved = new StringBuilder(255);
            StringBuilder bufText = new StringBuilder(255);

            NativeMbApi.GBFunc(command, 0, bufReserved, bufText);
            return bufText.ToString().Trim();
        }

        /// <summary>
        /// Dword 0 (device ID in the upper 16 bits, vendor ID in the lower) of bus 0, the given device and function.
        /// </summary>
        private static UInt32 RetrieveBridgeId(UInt32 device, UInt32 function)
        {
            return PCIConfigurationSpaceAccess.ReadUInt32(new PCIAddress(0, device, function), 0x00);
        }
    }
}
