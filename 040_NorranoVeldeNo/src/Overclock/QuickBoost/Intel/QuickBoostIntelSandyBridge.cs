/*
 * Prepares QuickBoost for SandyBridge processors without checking the processor's code name. The
 * constructor always builds the managers, a generic ratio manager and a SandyBridge BCLK helper,
 * then reads the unlock state, the setup table and the XMP memory settings. Any failure sets
 * IsSupport to false, and SetLevel and GetLevel delegate directly to the base class.
 */
using System.Collections.Generic;
using Norrano.Processor;
using Norrano.Processor.Intel;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock;
using Norrano.VeldeNo.Common.Overclock.QuickBoost;
using Norrano.VeldeNo.Processor.Intel.Ratio;

namespace Norrano.VeldeNo.Overclock.QuickBoost.Intel
{
    class QuickBoostIntelSandyBridge : QuickBoostIntelBase
    {
        public QuickBoostIntelSandyBridge()
        {
            int memoryMode = 0;
            int memorySpeed = 0;

            try
            {
                this.m_ezSetupTableMgr = EasySetupTableManagement.Instance;
                this.m_overclockAdvancedMgr = new OverclockAdvancedControl(this.m_ezSetupTableMgr);
                this.m_cpuRatioMgr = new IntelCpuRatio();

                this.m_ezSetupDatas = new List<TuningConfigData>();
                this.m_intelBclk = new QuickBoostIntelBclk(IntelCodeNames.SandyBridge);
                // A flex ratio of 7 marks the processor as unlocked. A failure in this read also
                // skips the setup-table and XMP queries that follow.
                this.Unlocked = (this.m_cpuRatioMgr.FlexRatio == 7) ? true : false;

                //Retrieve OC table
                this.RetrieveEasySetupTable(ref this.m_ezSetupDatas);
                //Retrieve XMP
                this.RetrieveXMPInfos(out memoryMode, out memorySpeed);
                this.XmpMode = memoryMode;
                this.MemorySpeed = memorySpeed;
            }//try
            catch
            {
                this.IsSupport = false;
            }
        }


        public override void SetLevel(QuickBoostLevels newLevel)
        {
            this.UpdateNewLevel(newLevel);
        }

        public override void GetLevel(out QuickBoostLevels pLevel)
        {
            this.RetrieveCurrentLevel(out pLevel);
        }
    }
}
