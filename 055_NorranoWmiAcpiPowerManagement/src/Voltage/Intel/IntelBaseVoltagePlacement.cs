/*
 * Base for Intel board voltage tables. It holds the application IDs that Intel board subclasses
 * place into their lists, and a Read that returns false without producing entries.
 */
namespace Norrano.WmiAcpi.PowerManagement.Voltage.Intel
{
    using System.Collections.Generic;

    /// <summary>
    /// Z370VoltagePlacement and X299GVoltagePlacement derive from this class and override Read. The
    /// constants are protected, so they are reached through derived placements.
    /// </summary>
    internal class IntelBaseVoltagePlacement : EasyVoltagePlacementManagementBase
    {
        #region AppID declaration

        protected const uint APPID_CPU_VCORE = 5;
        protected const uint APPID_CPU_DVID = 6;
        protected const uint APPID_SYSTEM_AGENT = 9;
        protected const uint APPID_GFX_CORE = 10;
        protected const uint APPID_GFX_DVID_ID = 11;
        protected const uint APPID_PCH_CORE = 12;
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

        /// <summary>
        /// VCCIO2 sets bit 28, since 0x10000000 + 99 = 268435555, far above every other id here.
        /// </summary>
        protected const uint APPID_CPU_VCCIO2 = 0x10000000 + 99;

        protected const byte APPID_VCCVTT = 109; // XTU-3048
        protected const byte APPID_VCCDMI_PEG = 110; // XTU-3100
        protected const uint APPID_USB_DAC = 112;
        protected const uint APPID_GAMING_HEADSET1 = 113;
        protected const uint APPID_GAMING_HEADSET2 = 114;
        protected const uint APPID_VCC_SUBSTAINED = 115;
        protected const uint APPID_VCC_PLL = 116;
        protected const uint APPID_VCC_PLL_OC = 117;
        protected const uint APPID_VCC_VCCIN_AUX = 120; // XTU-3042

        // CPU (for Alderlake and Raptorlake)
        protected const uint APPID_CPU_EXTERNAL_VRIN = 4101;     // 4096+5 VCore + 0
        protected const uint APPID_CPU_EXTERNAL_VRIN_DVID = 4102;// 4096+6 VCore + 1
        protected const uint APPID_CPU_VNNAON = 4105;   //   4096+9 VDDIO + 0

        // Coffee Lake
        protected const uint APPID_CPU_VCC1P05 = 0x100 + 5;
        /// <summary>
        /// The Coffee Lake ids pair a low byte of 5 or 12 (the CPU VCore and PCH core ids) with a
        /// multiple of 0x100: 0x100+5 = 261, 0x100+12 = 268, and so on up to 0x500+12 = 1292.
        /// </summary>
        protected const uint APPID_CPU_VCC1P8V = 0x100 + 12;
        protected const uint APPID_CPU_VDD2 = 0x200 + 5;
        protected const uint APPID_PCH_V0P82 = 0x200 + 12;
        protected const uint APPID_CPU_V1P8 = 0x300 + 5;
        protected const uint APPID_VCC1P8_QUIET = 0x400 + 5;
        protected const uint APPID_VCCIO = 0x400 + 12;
        protected const uint APPID_PCH18V = 0x500 + 12;
        /// <summary>
        /// DDR5 ids start at 0x10000 (65536), add 16 per DIMM slot, and then add 1, 3 or 4 for VDD,
        /// VDDQ and VPP. For example, DIMM2 VPP is 65536 + 32 + 4 = 65572.
        /// </summary>
        protected const uint APPID_DDR5_DIMM0_VDD = 0x10000 + 1; // OCObios-DDR5
        protected const uint APPID_DDR5_DIMM0_VDDQ = 0x10000 + 3;
        protected const uint APPID_DDR5_DIMM0_VPP = 0x10000 + 4;
        protected const uint APPID_DDR5_DIMM1_VDD = 0x10000 + 16 + 1;
        protected const uint APPID_DDR5_DIMM1_VDDQ = 0x10000 + 16 + 3;
        protected const uint APPID_DDR5_DIMM1_VPP = 0x10000 + 16 + 4;
        protected const uint APPID_DDR5_DIMM2_VDD = 0x10000 + 32 + 1;
        protected const uint APPID_DDR5_DIMM2_VDDQ = 0x10000 + 32 + 3;
        protected const uint APPID_DDR5_DIMM2_VPP = 0x10000 + 32 + 4;
        protected const uint APPID_DDR5_DIMM3_VDD = 0x10000 + 48 + 1;
        protected const uint APPID_DDR5_DIMM3_VDDQ = 0x10000 + 48 + 3;
        protected const uint APPID_DDR5_DIMM3_VPP = 0x10000 + 48 + 4;

        #endregion AppID declaration

        /// <summary>
        /// Returns false and leaves the list untouched, so Intel boards get entries only through an
        /// override such as Z370 or X299G.
        /// </summary>
        public override bool Read(ref List<VoltageDeviceDescription> pVoltageDeviceDescriptions)
        {
            return false;
        }
    } // IntelBaseVoltagePlacement

} // Norrano.WmiAcpi.PowerManagement.Voltage.Intel.IntelBaseVoltagePlacement
