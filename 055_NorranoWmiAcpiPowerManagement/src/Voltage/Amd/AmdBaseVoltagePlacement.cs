/*
 * Base for AMD board voltage tables. It declares the application IDs that board subclasses place
 * into VoltageDeviceDescription entries, and gives a Read that returns false without producing any
 * entries.
 */
namespace Norrano.WmiAcpi.PowerManagement.Voltage.Amd
{
    using System.Collections.Generic;

    /// <summary>
    /// Derives from EasyVoltagePlacementManagementBase. TRX40VoltagePlacement and
    /// X570VoltagePlacement override Read and reach these constants through protected access.
    /// </summary>
    internal class AmdBaseVoltagePlacement : EasyVoltagePlacementManagementBase
    {
        #region APPID

        protected const uint APPID_CPU_VCORE = 5;
        protected const uint APPID_CPU_DVID = 6;
        /// <summary>
        /// Second-CPU ids add 0x20000 (131072) to the first CPU's id, so VCore 5 becomes 131077 and
        /// DVID 6 becomes 131078. The GFX1 ids below follow the same rule and come to 131082 and
        /// 131083.
        /// </summary>
        protected const uint APPID_CPU1_VCORE = 0x20000 + 5;
        protected const uint APPID_CPU1_DVID = 0x20000 + 6;
        protected const uint APPID_SYSTEM_AGENT = 9;
        protected const uint APPID_GFX_CORE = 10;
        protected const uint APPID_GFX_DVID_ID = 11;
        protected const uint APPID_GFX1_CORE = 0x20000 + 10;
        protected const uint APPID_GFX1_DVID_ID = 0x20000 + 11;
        protected const uint APPID_PCH_CORE = 12;
        /// <summary>
        /// Values 15, 16 and 20 here, and 109 and 110 further down, are typed byte while their
        /// neighbours are uint; all of these values fit in a byte.
        /// </summary>
        protected const byte APPID_DRAM_VOLTAGE_AB = 15;
        protected const byte APPID_DRAM_TERM_AB = 16;
        protected const byte APPID_DRAM_VOLTAGE_CD = 20;
        protected const uint APPID_DRAM_TERM_CD = 21;
        protected const uint APPID_DDRVPP_VOLTAGE_AB = 24;
        protected const uint APPID_DDRVPP_VOLTAGE_CD = 25;
        protected const uint APPID_DRAM_VOLTAGE_AB_SBE = 84;
        protected const uint APPID_DRAM_TERM_AB_SBE = 85;
        protected const uint APPID_DRAM_VOLTAGE_CD_SBE = 89;
        protected const uint APPID_CPU_VCCIO = 98; // XTU-3024
        protected const byte APPID_VCCVTT = 109; // XTU-3048
        protected const byte APPID_VCCDMI_PEG = 110; // XTU-3100
        protected const uint APPID_USB_DAC = 112;
        protected const uint APPID_GAMING_HEADSET1 = 113;
        protected const uint APPID_GAMING_HEADSET2 = 114;
        protected const uint APPID_VCC_SUBSTAINED = 115;
        protected const uint APPID_VCC_PLL = 116;
        protected const uint APPID_VCC_PLL_OC = 117;

        // Ryzen 3000 series
        protected const uint APPID_VCC_SA = 124;
        protected const uint APPID_VDDIO_MEM = 121;
        protected const uint APPID_VDD_MISC_S5 = 122;
        protected const uint APPID_VDD_MISC = 123;

        // X570
        protected const uint APPID_PCH_PM_VDD1V = 0x100 + 12;
        /// <summary>
        /// The X570 PCH ids keep 12, the PCH core id, in the low byte and add multiples of 0x100:
        /// 0x100+12 = 268, 0x200+12 = 524, and so on up to 0x500+12 = 1292.
        /// </summary>
        protected const uint APPID_PCH_PM_1V8 = 0x200 + 12;
        protected const uint APPID_PCH_PM_1V8_S5 = 0x300 + 12;
        protected const uint APPID_PCH_PM2_VDD1V = 0x400 + 12;
        protected const uint APPID_PCH_PM2_1V_S5 = 0x500 + 12;
        #endregion APPID

        /// <summary>
        /// Returns false and leaves the list as given, which is the same result the board overrides
        /// return for a null list. No entries are produced at this level.
        /// </summary>
        public override bool Read(ref List<VoltageDeviceDescription> pVoltageDeviceDescriptions)
        {
            return false;
        }
    } // AmdBaseVoltagePlacement
} // Norrano.WmiAcpi.PowerManagement.Voltage.Amd.AmdBaseVoltagePlacement
