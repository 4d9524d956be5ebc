using System;
using System.Collections.Generic;
using Norrano.ComputerSystemHardware.BIOS.EasyMethods;
using Norrano.VeldeNo.Common;

namespace Norrano.VeldeNo.EasyFunctions
{
    /// <summary>
    /// The one Easy Setup table of the process (EasySetupTableManagement.Instance), shared by the
    /// overclock managers: read from the firmware when first asked for.
    /// </summary>
    public class EasySetupTableManagement : EasySetupTable
    {
        private static readonly Lazy<EasySetupTableManagement> s_instance = new Lazy<EasySetupTableManagement>(() => new EasySetupTableManagement());

        private EasySetupTableManagement()
            : base()
        {
        }

        public static EasySetupTableManagement Instance
        {
            get { return s_instance.Value; }
        }

        /// <summary>
        /// As the older table, but the Ratio group gives the table's CPU ratio item on every
        /// processor: the older table gives it on Intel only for Nehalem/Sandy Bridge, while the
        /// newer managers read it on their own processors (the Coffee Lake preset steps from it).
        /// </summary>
        public override void GetData(EasySetupControlTypes controlType, ref List<TuningConfigData> pTunningConfigDatas)
        {
            int count = pTunningConfigDatas.Count;
            base.GetData(controlType, ref pTunningConfigDatas);
            if (controlType != EasySetupControlTypes.Ratio || pTunningConfigDatas.Count > count)
            {
                return;
            }

            List<EasySetupDeviceDescription> items = new List<EasySetupDeviceDescription>();
            m_easySetupMgr.GetCurrentValue(ref items);
            foreach (EasySetupDeviceDescription item in items)
            {
                if (item.Attribute.cApplicationId == (byte)EasyBinary.BIOS.SETUP_ITEM_KEY.CPU_RATIO)
                {
                    EasySetupDeviceDescription description = item;
                    TuningConfigData data = new TuningConfigData();
                    RetrieveConfiguration(ref description, ref data);
                    data.Type = TuningConfigDataType.CpuCoreRatio;
                    data.Hint = string.Format("{0} displayed for this element in the user interface", data.Title);
                    pTunningConfigDatas.Add(data);
                    break;
                }
            }
        }

        /// <summary>
        /// Application ids of the setup items the Skylake presets read (the ids SETUP_ITEM_KEY
        /// names where the item is the same; nothing tells the others: they follow from 0x80 in
        /// the order the presets list them).
        /// </summary>
        public enum EasySetupSettingIDs
        {
            BCLK = EasyBinary.BIOS.SETUP_ITEM_KEY.BCLK_ADJUST,
            CPU_MIN_RATIO = EasyBinary.BIOS.SETUP_ITEM_KEY.CPU_RATIO,
            CPU_MAX_RATIO = EasyBinary.BIOS.SETUP_ITEM_KEY.CORE1_RATIOS,
            MEMORY = EasyBinary.BIOS.SETUP_ITEM_KEY.DRAM_RATIO,
            XMP = EasyBinary.BIOS.SETUP_ITEM_KEY.XMP_PROFILE,
            GRAPHIC = EasyBinary.BIOS.SETUP_ITEM_KEY.IGPU_FREQUENCY,
            INITIAL_VCORE = EasyBinary.BIOS.SETUP_ITEM_KEY.VCORE_VOLT_VALUE,
            INITIAL_LLC = EasyBinary.BIOS.SETUP_ITEM_KEY.HYDRA_CPU_LLC_VALUE,
            DMI_SPEED = 0x80,
            AI_TWEAK,
            EXTREME_BCLK,
            EXTREME_DRAM,
            EXTREME_IA_CORE,
            EXTREME_CPU_GFX,
            EXTREME_RING,
            EXTREME_RMT,
            EXTREME_MRC_FT,
            EXTREME_SERVER_FASTBOOT,
            EXTREME_OLTPB_LLC1,
            EXTREME_OLTPB_LLC2,
            EXTREME_OLTPB_CORE1,
            EXTREME_OLTPB_CORE2,
            EXTREME_SPECINT_CORE1,
            EXTREME_SPECINT_CORE2,
            EXTREME_SPECINT_FT,
            EXTREME_SPECINT_PRE,
            EXTREME_SPECINT_HIT,
            EXTREME_DECODER,
            INITIAL_VCCSA,
            INITIAL_VDRAM
        }
    }
}
