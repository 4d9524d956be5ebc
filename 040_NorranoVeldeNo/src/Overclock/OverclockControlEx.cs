/*
 * Exposes processor overclocking controls behind one object: core and uncore ratios, base clock,
 * memory ratio and voltages. At construction it picks vendor- and die-specific managers. The
 * constructor reads the vendor, then one init routine creates a ratio manager, an ICC manager for
 * the base clock, a voltage controller and, on Haswell and HaswellE, a CPU voltage manager; the
 * ratio managers and Haswell-family ICC managers share one EasySetupTable. Most getters zero or
 * null their outputs and return early when the needed manager is missing. Setters report through
 * bRebootSystem whether a restart is needed.
 */
using Norrano.Processor;
using System;
using System.Collections.Generic;
using Norrano.VeldeNo.CPU;
using Norrano.VeldeNo.DataStructure;
using Norrano.VeldeNo.EasyFunctions;

namespace Norrano.VeldeNo.Overclock
{
    public class OverclockControlEx
    {
        /// <summary>
        /// Set by an init routine to an IntelCPU or AmdCPU; public methods branch on its Vendor and
        /// cast it to read the die code name.
        /// </summary>
        private GenericCPU m_processorInfo;
        /// <summary>
        /// Created before vendor detection, so it is non-null once the constructor returns; shared
        /// with ratio and Haswell-family ICC managers and used directly for base clock and memory
        /// data.
        /// </summary>
        private EasySetupTable m_easySetupMgr;
        private VoltageControl m_voltageMgr;
        /// <summary>
        /// Set only on Haswell and HaswellE; when null, CPU voltage reads and writes are skipped.
        /// </summary>
        private IntelCpuVoltageHaswell m_cpuVoltageMgr;
        /// <summary>
        /// When null, the ratio getters return their zeroed outputs.
        /// </summary>
        private CpuRatio m_cpuRatioMgr;
        /// <summary>
        /// Null when initialisation stopped before it was created; the base clock methods then
        /// return without output.
        /// </summary>
        private IccBase m_iccMgr;
        /// <summary>
        /// Filled once during initialisation from the ICC manager's first base clock read.
        /// </summary>
        private IXTELIO_ICC_BASE_CLOCK_RANGES m_iccclkRanges;

        /// <summary>
        /// Supported starts false and only an init routine that runs to its end sets it true; both
        /// init routines swallow their own exceptions, so an unrecognised die still yields a
        /// constructed object, with Supported false and managers possibly null.
        /// </summary>
        public OverclockControlEx()
        {
            this.Supported = false;
            try
            {
                // Created first because the ratio managers and Haswell-family ICC managers built
                // during initialisation receive it.
                this.m_easySetupMgr = new EasySetupTable();

                // GenericCPU is used only to read the vendor; any vendor other than Intel takes
                // the AMD path.
                GenericCPU cpu = new GenericCPU();
                if (cpu.Vendor == ProcessorVender.Intel)
                {
                    InitIntelObjects();
                }
                else
                {
                    InitAmdObjects();
                }
            }
            catch
            {
                throw;
            }
            
        }

        /// <summary>
        /// True only when an init routine finished for a recognised die code name.
        /// </summary>
        public bool Supported { get; set; }

        /// <summary>
        /// True only on HaswellE.
        /// </summary>
        public bool IsAutoQuickBoost { get; protected set; }

        public bool IsPentiumK { get; protected set; }

        /// <summary>
        /// Only Intel Haswell supplies an uncore ratio; other Intel dies leave the zeroed outputs
        /// and AMD throws NotImplementedException. The ratio manager is cast to the Haswell type to
        /// reach its uncore call, and Convert.ToInt32 throws OverflowException if the unsigned
        /// value exceeds int.MaxValue.
        /// </summary>
        public void GetUncoreRatio(ref int pRatioValue, ref CpuRatioRange pRatioRange)
        {
            UInt32 ulValue = 0;

            // Outputs are zeroed first so early returns and unsupported branches hand back a
            // defined empty result.
            pRatioValue = 0;
            pRatioRange.RatioMax = 0x0;
            pRatioRange.RatioMin = 0x0;
            pRatioRange.Step = 0x0;
            
            if (this.m_cpuRatioMgr == null)
            {
                return;
            }

            try
            {
                if (this.m_processorInfo.Vendor == ProcessorVender.Intel)
                {
                    IntelCPU cpuInfo = this.m_processorInfo as IntelCPU;
                    if(cpuInfo.DieCodeName == IntelCodeName.Haswell)
                    {
                        IntelCpuRatioHaswell utilMgr = this.m_cpuRatioMgr as IntelCpuRatioHaswell;

                        utilMgr.GetUncoreRatio(ref ulValue, ref  pRatioRange);
                        pRatioValue = Convert.ToInt32(ulValue);
                    }                   
                }
                else if (this.m_processorInfo.Vendor == ProcessorVender.AMD)
                {
                    throw new NotImplementedException();
                }
            }
            catch
            {
                throw;
            }        
        }

        /// <summary>
        /// Works for every supported die through the shared ratio-manager call; outputs stay zero
        /// when no manager exists.
        /// </summary>
        public void GetProcessorRatio(ref UInt32 pRatioValue, ref CpuRatioRange pRatioRange)
        {
            UInt32 ulValue = 0;

            pRatioValue = 0;
            pRatioRange.RatioMax = 0x0;
            pRatioRange.RatioMin = 0x0;
            pRatioRange.Step = 0x0;

            if (this.m_cpuRatioMgr == null)
            {
                return;
            }

            try
            {
                m_cpuRatioMgr.GetRatio(ref ulValue, ref pRatioRange);
                pRatioValue = ulValue;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Both vendor branches make the same call, passing the thread count with the ratio, and
        /// the manager decides whether a restart is needed. This method expects m_cpuRatioMgr to
        /// exist, that is, Supported to be true; other vendors leave bRebootSystem false.
        /// </summary>
        public void SetProcessorRatio(UInt32 ratioValue, out bool bRebootSystem)
        {
            bRebootSystem = false;

            try
            {
                if (this.m_processorInfo.Vendor == ProcessorVender.Intel)
                {
                    this.m_cpuRatioMgr.SetRatio(ratioValue, this.m_processorInfo.ThreadCount, out bRebootSystem);                   
                }
                else if (this.m_processorInfo.Vendor == ProcessorVender.AMD)
                {
                    this.m_cpuRatioMgr.SetRatio(ratioValue, this.m_processorInfo.ThreadCount, out bRebootSystem);                  
                }
            }
            catch
            {        
                throw;
            }
        }

        /// <summary>
        /// Mirrors GetUncoreRatio: only Haswell writes, AMD throws NotSupportedException, and other
        /// Intel dies return silently. Convert.ToUInt32 throws OverflowException for a negative
        /// ratioValue such as -1 before the manager is reached.
        /// </summary>
        public void SetUncoreRatio(int ratioValue)
        {
            UInt32 ulValue = 0;

            try
            {
                if (this.m_processorInfo.Vendor == ProcessorVender.Intel)
                {                  
                    IntelCPU cpuInfo = this.m_processorInfo as IntelCPU;
                    if (cpuInfo.DieCodeName == IntelCodeName.Haswell)
                    {
                        ulValue = Convert.ToUInt32(ratioValue);

                        IntelCpuRatioHaswell utilMgr = this.m_cpuRatioMgr as IntelCpuRatioHaswell;
                        utilMgr.SetUncoreRatio(ref ulValue);                       
                    }                    
                }
                else if (this.m_processorInfo.Vendor == ProcessorVender.AMD)
                {
                    throw new NotSupportedException();
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Starts from the easy-setup description of the base clock, then overwrites its current
        /// and active values with the live ICC reading scaled by 100, so 100.0 becomes 10000 and
        /// 102.5 becomes 10250. A reading of zero or less keeps the easy-setup values.
        /// pBclkConfigData stays null when there is no ICC manager or the easy-setup lookup yields
        /// nothing.
        /// </summary>
        public void GetProcessorBaseClock(out TuningConfigData pBclkConfigData)
        {
            float newVale = 0.0f;
            float fValue = 0.0f;
            pBclkConfigData = null;

            if (this.m_iccMgr == null)
            {
                return;
            }

            try
            {
                this.m_easySetupMgr.GetBaseClock(out pBclkConfigData);

                if(pBclkConfigData == null)
                {
                    return;
                }

                IXTELIO_ICC_BASE_CLOCK_RANGES clockRanges;
                this.m_iccMgr.GetCurrentBaseClock(out newVale, out clockRanges);
                if (newVale > 0)
                {
                    fValue = newVale * 100;
                    // Convert.ToUInt32 rounds the float to the nearest integer, so 9999.6 becomes
                    // 10000 rather than 9999.
                    pBclkConfigData.CurrentValue = Convert.ToUInt32(fValue);
                    pBclkConfigData.ActiveValue = pBclkConfigData.CurrentValue;
                }

                // Editability comes from the ICC manager's disabled flag, not from the easy-setup
                // data.
                pBclkConfigData.IsEditable = !this.m_iccMgr.IsClockDisabled;
               
            }
            catch
            {
                throw;
            }      
        }

        /// <summary>
        /// Validates the requested scaled value against the first range of the current
        /// configuration, then divides by that range's Precision to get the value the ICC manager
        /// takes; with Precision 100, a CurrentValue of 10300 becomes 103.0. A missing
        /// configuration or empty range list returns with bRebootSystem false, and an out-of-range
        /// value throws ArgumentException. This overload writes even when the value equals the
        /// current one.
        /// </summary>
        public void SetProcessorBaseClock(SaveTunningConfigData bclkConfigData, out bool bRebootSystem)
        {
            float fValue = 0.0f;

            bRebootSystem = false;
            
            if (this.m_iccMgr == null)
            {
                return;
            }

            try
            {
                TuningConfigData oldbclkConfigData;
                this.GetProcessorBaseClock(out oldbclkConfigData);

                if(oldbclkConfigData == null)
                {
                    return;
                }

                if (oldbclkConfigData.ValueRanges.Count == 0)
                {
                    return;
                }

                // Both bounds are inclusive, so BaseValue and MaximumValue themselves pass.
                if ((bclkConfigData.CurrentValue < oldbclkConfigData.ValueRanges[0].BaseValue) ||
                    (bclkConfigData.CurrentValue > oldbclkConfigData.ValueRanges[0].MaximumValue)
                    )
                {
                    throw new ArgumentException();
                }

                fValue = (float)((double)bclkConfigData.CurrentValue / (double)oldbclkConfigData.ValueRanges[0].Precision);       
                this.m_iccMgr.SetCurrentBaseClock(fValue, out bRebootSystem);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Takes an unscaled frequency and multiplies it by Precision only to check it against the
        /// range and the current value, then passes the unscaled frequency to the ICC manager. With
        /// Precision 100, 103.0 is checked as 10300; if the current value is already 10300 the
        /// method returns without writing and bRebootSystem stays false.
        /// </summary>
        public void SetProcessorBaseClock(float newClockFrequency, out bool bRebootSystem)
        {
            float fValue = 0.0f;
            float newValue = 0.0f;
            
            bRebootSystem = false;

            if (this.m_iccMgr == null)
            {
                return;
            }

            try
            {
                TuningConfigData oldbclkConfigData;

                this.GetProcessorBaseClock(out oldbclkConfigData);

                if (oldbclkConfigData == null)
                {
                    return;
                }

                if (oldbclkConfigData.ValueRanges.Count == 0)
                {
                    return;
                }

                fValue = newClockFrequency * oldbclkConfigData.ValueRanges[0].Precision;

                if ((fValue < (float)oldbclkConfigData.ValueRanges[0].BaseValue) ||
                    (fValue > (float)oldbclkConfigData.ValueRanges[0].MaximumValue)
                    )
                {
                    throw new ArgumentException();
                }

                // This is exact float equality against the integer current value, so a scaled
                // value with a fractional part never matches and always proceeds to a write.
                if (fValue == oldbclkConfigData.CurrentValue)
                {
                    return;
                }

                newValue = newClockFrequency;
                this.m_iccMgr.SetCurrentBaseClock(newValue, out bRebootSystem);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Delegates entirely to the easy-setup table, which exists from construction onward, so no
        /// manager check is needed.
        /// </summary>
        public void GetMemoryRatio(out TuningConfigData pMemoryConfigData)
        {
            try
            {
                this.m_easySetupMgr.GetMemoryRatio(out pMemoryConfigData);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Skips the write when the requested value equals the current one. Otherwise it wraps the
        /// single entry in the list SetData takes and always reports that a reboot is required
        /// after a write.
        /// </summary>
        public void SetMemoryRatio(SaveTunningConfigData memoryConfigData, out bool bRebootSystem)
        {
            List<SaveTunningConfigData> newmemoryConfigDatas = new List<SaveTunningConfigData>();

            bRebootSystem = false;

            try
            {
                TuningConfigData oldmemoryConfigData;

                GetMemoryRatio(out oldmemoryConfigData);

                if (oldmemoryConfigData.CurrentValue == memoryConfigData.CurrentValue)
                {
                    return;
                }

                newmemoryConfigDatas.Add(memoryConfigData);
                this.m_easySetupMgr.SetData(EASY_SETUP_CONTROL_TYPE.Memory, ref newmemoryConfigDatas);
                
                bRebootSystem = true;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Replaces the caller's list contents with CPU voltage entries followed by general voltage
        /// entries, so general entries shift by the number of CPU entries. On dies without a CPU
        /// voltage manager only general entries appear. The list must be non-null, because its
        /// Count is read first.
        /// </summary>
        public void GetVoltageData(ref List<TuningConfigData> pTuningConfigDatas)
        {
            List<TuningConfigData> cpuTuningConfigDatas = new List<TuningConfigData>();
            List<TuningConfigData> voltageTuningConfigDatas = new List<TuningConfigData>();

            if (pTuningConfigDatas.Count > 0)
            {
                pTuningConfigDatas.Clear();
            }

            //Get cpu voltage
            RetreieveCpuVoltageData(ref cpuTuningConfigDatas);

            RetreieveVoltageData(ref voltageTuningConfigDatas);

            foreach (TuningConfigData cpuVoltage in cpuTuningConfigDatas)
            {
                pTuningConfigDatas.Add(cpuVoltage);
            }

            foreach (TuningConfigData dimmVoltage in voltageTuningConfigDatas)
            {
                pTuningConfigDatas.Add(dimmVoltage);
            }
        }

        /// <summary>
        /// The same list goes to both updaters, CPU voltage first, then general voltage. Each
        /// updater rejects an empty list with ArgumentException only when its manager exists.
        /// </summary>
        public void SetVoltageData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            //Update CPU voltage
            UpdaqteCpuVoltageData(ref pSaveTunningConfigDatas);

            UpdaqteVoltageData(ref pSaveTunningConfigDatas);
        }


        /// <summary>
        /// Chooses managers by die code name. Each branch creates a ratio manager, a VoltageControl
        /// and an ICC manager, then reads the base clock once to cache its ranges in
        /// m_iccclkRanges, discarding the frequency. An unrecognised die throws
        /// PlatformNotSupportedException, which the catch below swallows, so Supported stays false
        /// and the managers stay null. Any other exception here is swallowed the same way, possibly
        /// after some managers were already assigned.
        /// </summary>
        private bool InitIntelObjects()
        {
            bool bRet = false;
            float FValue = 0.0f;
            IntelCPU cpuInfo = null;
            
            try
            {
                this.m_processorInfo = new IntelCPU();

                cpuInfo = this.m_processorInfo as IntelCPU;

                this.IsAutoQuickBoost = false;
                this.IsPentiumK = false;

                if (cpuInfo.DieCodeName == IntelCodeName.SandyBridge)
                {
                    this.m_cpuRatioMgr = new IntelCpuRatio(this.m_easySetupMgr);
                    this.m_voltageMgr = new VoltageControl();
                    this.m_iccMgr = new IntelIcc();
                    this.m_iccMgr.GetCurrentBaseClock(out FValue, out this.m_iccclkRanges);
                }
                else if (cpuInfo.DieCodeName == IntelCodeName.IvyBridge)
                {
                    this.m_cpuRatioMgr = new IntelCpuRatioIvyBridge(this.m_easySetupMgr);
                    this.m_voltageMgr = new VoltageControl();
                    this.m_iccMgr = new IntelIcc();
                    this.m_iccMgr.GetCurrentBaseClock(out FValue, out this.m_iccclkRanges);
                }
                else if (cpuInfo.DieCodeName == IntelCodeName.Haswell)
                {
                   
                    this.m_cpuRatioMgr = new IntelCpuRatioHaswell(this.m_easySetupMgr);
                    this.m_voltageMgr = new VoltageControl();
                    this.m_cpuVoltageMgr = new IntelCpuVoltageHaswell();
                    this.m_iccMgr = new IntelIccHaswell(this.m_easySetupMgr);
                    this.m_iccMgr.GetCurrentBaseClock(out FValue, out this.m_iccclkRanges);

                    // A separately constructed IntelCpuRatio supplies FlexRatio; a dual-core part
                    // with FlexRatio 7 is flagged IsPentiumK.
                    IntelCpuRatio utilMgr = new IntelCpuRatio();
                    if (this.m_cpuRatioMgr.CoreCount == 2 && utilMgr.FlexRatio == 7)
                    {
                        this.IsPentiumK = true;
                    }
                }
                else if (cpuInfo.DieCodeName == Norrano.VeldeNo.CPU.IntelCodeName.HaswellE)
                {
                    this.m_cpuRatioMgr = new IntelCpuRatioHaswellE(this.m_easySetupMgr);
                    this.m_voltageMgr = new VoltageControl();
                    this.m_cpuVoltageMgr = new IntelCpuVoltageHaswellE();
                    this.m_iccMgr = new IntelIccHaswellE(this.m_easySetupMgr);
                    this.m_iccMgr.GetCurrentBaseClock(out FValue, out this.m_iccclkRanges);

                    this.IsAutoQuickBoost = true;
                }
                else
                {
                    throw new System.PlatformNotSupportedException("Unknown CodeName Intel CPU");
                }
      
                this.Supported = true;
            }
            catch
            {
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Accepts four AMD die code names; anything else throws and is swallowed as in
        /// InitIntelObjects. No CPU voltage manager is created, so the CPU voltage steps in
        /// GetVoltageData and SetVoltageData do nothing on AMD.
        /// </summary>
        private bool InitAmdObjects()
        {
            bool bRet = false;
            float FValue = 0.0f;
            AmdCPU cpuInfo = null;

            try
            {
                this.m_processorInfo = new AmdCPU();

                cpuInfo = this.m_processorInfo as AmdCPU;

                this.IsAutoQuickBoost = false;
                this.IsPentiumK = false;

                if (cpuInfo.DieCodeName == AmdCodeName.Richland
                    || cpuInfo.DieCodeName == AmdCodeName.Trinity
                    || cpuInfo.DieCodeName == AmdCodeName.Kaveri
                    || cpuInfo.DieCodeName == Norrano.VeldeNo.CPU.AmdCodeName.Godavari)
                {
                    this.m_cpuRatioMgr = new AmdCpuRatio(this.m_easySetupMgr);
                    this.m_voltageMgr = new VoltageControl();
                    this.m_iccMgr = new AmdIcc();
                    this.m_iccMgr.GetCurrentBaseClock(out FValue, out this.m_iccclkRanges);
                }
                else
                {
                    throw new System.PlatformNotSupportedException("Unknown CodeName Intel CPU");
                }


                this.Supported = true;
            }
            catch
            {
                bRet = false;
            }

            return bRet;
        }


        
        /// <summary>
        /// Leaves the list untouched when there is no voltage manager; otherwise it clears the list
        /// so the manager fills it from empty.
        /// </summary>
        private void RetreieveVoltageData(ref List<TuningConfigData> pTuningConfigDatas)
        {
            if (this.m_voltageMgr == null)
            {                
                return;
            }

            if (pTuningConfigDatas.Count > 0)
            {
                pTuningConfigDatas.Clear();
            }    

            try
            {
                this.m_voltageMgr.GetData(VoltageControlTypes.Voltage, ref pTuningConfigDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The missing-manager check comes before the empty-list check, so an empty list is
        /// rejected only when a manager would have used it.
        /// </summary>
        private void UpdaqteVoltageData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            if (this.m_voltageMgr == null)
            {
                return;
            }
            
            if (pSaveTunningConfigDatas.Count == 0)
            {
                throw new ArgumentException();
            }

            try
            {
                this.m_voltageMgr.SetData(VoltageControlTypes.Voltage, ref pSaveTunningConfigDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Follows the same pattern as RetreieveVoltageData, using the CPU voltage manager that
        /// only Haswell and HaswellE create.
        /// </summary>
        private void RetreieveCpuVoltageData(ref List<TuningConfigData> pTuningConfigDatas)
        {
            if (this.m_cpuVoltageMgr == null)
            {
                return;
            }

            if(pTuningConfigDatas.Count > 0)
            {
                pTuningConfigDatas.Clear();
            }
            try
            {
                this.m_cpuVoltageMgr.GetVoltage(ref pTuningConfigDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Parses the text before the first space with Convert.ToSingle under the current culture,
        /// so "1.250 V" gives 1.25; a source without a space is parsed whole.
        /// </summary>
        private void ConvertString2Float(string source, out float destination)
        {
            string[] separators = { " " };
            string[] tokens = source.Split(separators, StringSplitOptions.None);

            destination = Convert.ToSingle(tokens[0]);
        }

        /// <summary>
        /// Returns silently on dies without a CPU voltage manager, before the empty-list check.
        /// </summary>
        private void UpdaqteCpuVoltageData(ref List<SaveTunningConfigData> pTuningConfigDatas)
        {
            if (this.m_cpuVoltageMgr == null)
            {
                return;
            }

            if (pTuningConfigDatas.Count == 0)
            {
                throw new ArgumentException();
            }

            try
            {
                this.m_cpuVoltageMgr.SetVoltage(ref pTuningConfigDatas);
            }
            catch
            {
                throw;
            }
        }


        
    }
}
