/*
 * Prepares QuickBoost for IvyBridge and IvyBridgeE processors by detecting the code name in the
 * constructor and setting up the managers that the base-class level routines use. Detection reads
 * the processor signature, tries a second lookup when the first returns zero, and stops before any
 * manager is created for other code names. For a supported processor the constructor picks the
 * matching ratio manager, reads the unlock state and the setup table, and records the XMP memory
 * mode and speed. SetLevel and GetLevel delegate to the base class and rethrow any exception.
 */
using System;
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
    class QuickBoostIntelIvyBridge : QuickBoostIntelBase
    {
        public QuickBoostIntelIvyBridge()
        {
            int memoryMode = 0;
            int memorySpeed = 0;
            ProcessorVendors CPUVendor = ProcessorVendors.Intel;
            UInt32 CPUManuSig = 0x00;
            IntelCodeNames CPUCodeName = IntelCodeNames.Unknown;

            // Any exception during detection or setup sets IsSupport to false.
            try
            {
                //Retrieve processor manufacturer;
                //Look up TuningProcessorControl.cs to check the method-GetProcessorManufacturerByPreparation.
                ProcessorInterpretor.GetProcessorManufacturerByPreparation(out CPUVendor, out CPUManuSig);
                if (CPUManuSig == 0x0)
                { ProcessorInterpretor.GetManuature(out CPUVendor, out CPUManuSig); }
                //Retrieve target CPU codename
                IntelCPUParser.ToCodeName(CPUManuSig, out CPUCodeName);
                //Check QucikBoost support status;
                if (!this.CheckSupportStatus(CPUCodeName))
                {
                    return;
                }
                this.m_ezSetupTableMgr = EasySetupTableManagement.Instance;
                this.m_overclockAdvancedMgr = new OverclockAdvancedControl(this.m_ezSetupTableMgr);
                this.m_ezSetupDatas = new List<TuningConfigData>();
                // The BCLK helper is always built for IvyBridge, even on an IvyBridgeE processor;
                // only the ratio manager follows the exact code name.
                this.m_intelBclk = new QuickBoostIntelBclk(IntelCodeNames.IvyBridge);
                switch (CPUCodeName)
                {
                    case IntelCodeNames.IvyBridge:
                        this.m_cpuRatioMgr = new IntelCpuRatioIvyBridge(this.m_ezSetupTableMgr);
                        break;
                    case IntelCodeNames.IvyBridgeE:
                        this.m_cpuRatioMgr = new IntelCpuRatioIvyBridgeE(this.m_ezSetupTableMgr);
                        break;
                    default :
                        break;
                }
                // This read needs the ratio manager chosen by the switch, and a flex ratio of 7
                // means unlocked.
                this.Unlocked = (this.m_cpuRatioMgr.FlexRatio == 7) ? true : false;
                // The setup table is read into m_ezSetupDatas here, at construction.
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
            try
            {
                this.UpdateNewLevel( newLevel);
            }
            catch
            {
                throw;
            }
        }

        public override void GetLevel(out QuickBoostLevels pLevel)
        {
            try
            {
                this.RetrieveCurrentLevel(out pLevel);
            }
            catch
            {
                throw;
            }
        }

        //Check CPU codename
        private bool CheckSupportStatus(IntelCodeNames sourceCpuCodeName)
        {
            // Only IvyBridge and IvyBridgeE pass. Any other code name makes the constructor return
            // before any manager is created.
            bool blSupport = false;

            if ((sourceCpuCodeName == IntelCodeNames.IvyBridge) ||
                (sourceCpuCodeName == IntelCodeNames.IvyBridgeE))
            {
                blSupport = true;
            }
            else
            {
                blSupport = false;
            }

            return blSupport;
        }

    }
}
