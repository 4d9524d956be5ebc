using Norrano.VeldeNo.Common;
using System;
using System.Diagnostics;
using System.Collections.Generic;

namespace Norrano.VeldeNo.Processor.Intel.Voltage
{
    class IntelCpuVoltageArrowlake : IntelCpuVoltageSkylake
    {
        private const uint MSR_POWER_SKU_UNIT = 0x606; //1542
        private const uint MSR_POWER_LIMIT = 0x610; //1552
        private const uint OVERCLOCKING_VOLTAGE_COMMAND_READ = 0x10;
        private const uint OVERCLOCKING_VOLTAGE_COMMAND_WRITE = 0x11;

        private bool bMultiThread = false;
        private uint PCoreCount { get; set; }

        private uint ECoreCount { get; set; }

        private uint ThreadCount { get; set; }


        public IntelCpuVoltageArrowlake() : base()
        { }

        public override void SetVoltage(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            UpdateVoltageData(ref pSaveTunningConfigDatas);
        }

        public override void GetVoltage(ref List<TuningConfigData> pTunningConfigDatas)
        {
            RetrieveVoltageData(ref pTunningConfigDatas);
        }

        public override void SetPower (ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            UpdatePowerData(ref pSaveTunningConfigDatas);
        }

        public override void GetPower (ref List<TuningConfigData> pTunningConfigDatas)
        {
            RetrievePowerData(ref pTunningConfigDatas);
        }

        public override void GetPerCoersVoltage (ref List<TuningConfigData> pTunningConfigDatas)
        {
            CheckCoreCount(out uint PCore, out uint ECore);
            PCoreCount = PCore;
            ECoreCount = ECore;
            Norrano.Processor.ProcessorInterpretor.GetCoreThreadCountFromMsr(out uint BigCoreNumber, out uint ThreadNumber);
            if(ThreadNumber>BigCoreNumber)
            {
                bMultiThread = true;
            }
            ThreadCount = ThreadNumber;
            RetrievePerCoresVoltageData(ref pTunningConfigDatas);
        }

        public override void SetPerCoersVoltage (ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            UpdatePerCoresVoltageData(ref pSaveTunningConfigDatas);
        }

        protected virtual void GenerateData(IntelOverclockMainboxDomainIDsSkylakeX mailboxCommand, out TuningConfigDataEx newModeData)
        {
            TuningValueRange newValueRange;
            TuningSafeguardFeatures defaultFeatures = 0;

            newModeData = null;

            if(mailboxCommand == IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE)
            {
                newModeData = new TuningConfigDataEx();

                newModeData.ApplicationId = 0x8170;
                newModeData.ActiveValue = 0x80000000;
                newModeData.CurrentValue = 0x80000000;
                newModeData.DefaultValue = 0x80000000;
                newModeData.IsAutoOption = false;
                newModeData.IsDVIDBaseValueExists = false;
                newModeData.IsEditable = true;
                newModeData.IsSignSymbol = false;
                newModeData.IsUsingFormula = false;
                newModeData.IsSpecialIndexBase33MHZ = false;
                newModeData.SpecialString = "0=Auto,1=Dynamic Offset,2=Static";
                newModeData.Title = "CPU Internal VCore Mode";
                newModeData.Type = TuningConfigDataType.CychAndHanging;
                newModeData.SafeguardFlags = defaultFeatures;

                newValueRange = new TuningValueRange();
                newValueRange.BaseValue = Convert.ToUInt32(0x80000000);
                newValueRange.Increment = Convert.ToUInt32(1);
                newValueRange.MaximumValue = Convert.ToUInt32(0x80000002);
                newValueRange.Precision = Convert.ToUInt32(0);
                newModeData.ValueRanges.Add(newValueRange);
            }
        }

        protected virtual void GenerateData(
            IntelOverclockMainboxDomainIDsSkylakeX mailboxCommand,
            IntelOverclockMainboxVoltageTargetModes mode,
            out TuningConfigDataEx newModeData)
        {
            ulong outputValue = 0;
            TuningConfigData newConfigData = null;
            TuningValueRange newValueRange;
            TuningSafeguardFeatures defaultFeatures = 0;

            newModeData = null;
            // Skip GT_SILCE and SYSTEM_AGENT, since these command does not exist
            if (
                (mailboxCommand == IntelOverclockMainboxDomainIDsSkylakeX.GT_SLICE) ||
                (mailboxCommand == IntelOverclockMainboxDomainIDsSkylakeX.SYSTEM_AGENT))
            {
                return;
            }

            newModeData = new TuningConfigDataEx();
            newValueRange = new TuningValueRange();

            newModeData.Type = TuningConfigDataType.CychAndHanging;
            newModeData.IsUsingFormula = true;
            newModeData.IsEditable = false;
            newModeData.Unit = "V";
            outputValue |= (1UL << 36);
            outputValue |= ((ulong)mailboxCommand << 40);
            outputValue |= (1ul << 63);

            // Write mailbox
            this.m_overclockingMailboxManager.Write(outputValue);

            // Read back as offset value
            this.m_overclockingMailboxManager.Read(out outputValue);

            RetrieveValueRange(mailboxCommand, mode, ref newValueRange);

            newModeData.ValueRanges.Add(newValueRange);
            newConfigData = newModeData;
            RetrieveBasicConfig(mailboxCommand, mode, outputValue, ref newConfigData);

            // Safeguard Features
            RetrieveSafeguardFeatures(out defaultFeatures);
            newModeData.SafeguardFlags = defaultFeatures;
        }

        protected virtual void RetrieveSafeguardFeatures(out TuningSafeguardFeatures cpuSafeguardFeature)
        {
            cpuSafeguardFeature = 0;
        }

        private void RetrievePowerData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            ulong RawValue64 = 0;
            uint PowerUnit = 1;
            uint LongPowerLimit = 0;

            TuningConfigData pPowerTotalConfigData = null;
            TuningValueRange pPowerTotalValueRange = null;
            if (pTunningConfigDatas == null)
            {
                return;
            }

            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }
#if !DEBUG
            try
            {
#endif
                // Create memory
                pPowerTotalConfigData = new TuningConfigData();
                pPowerTotalValueRange = new TuningValueRange();
                // Get Power Total Data
                pPowerTotalConfigData.Type = TuningConfigDataType.CychAndHardware;
                pPowerTotalConfigData.IsUsingFormula = true;
                pPowerTotalConfigData.IsEditable = true;
                pPowerTotalConfigData.Unit = "W";

                // Power total value range
                Norrano.Win32.YCC.NativeYccMethodWrapper.ReadMSR(MSR_POWER_SKU_UNIT, out RawValue64);
                PowerUnit = (uint)(RawValue64 & 15);
                pPowerTotalValueRange.BaseValue = 296;
                pPowerTotalValueRange.MaximumValue = 0x7fff;
                pPowerTotalValueRange.Precision = (uint)Math.Pow(2, PowerUnit);
                pPowerTotalValueRange.Increment = 1;

                pPowerTotalConfigData.ValueRanges.Add(pPowerTotalValueRange);

                // Basic configuration
                pPowerTotalConfigData.ApplicationId = 0x2000;
                pPowerTotalConfigData.Title = String.Format("Power Limit");
                pPowerTotalConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pPowerTotalConfigData.Title);
                pPowerTotalConfigData.IsAutoOption = false;

                // Power total data
                RawValue64 = 0;
                Norrano.Win32.YCC.NativeYccMethodWrapper.ReadMSR(MSR_POWER_LIMIT, out RawValue64);
                LongPowerLimit = (uint)(RawValue64 & 0x7fff);
                pPowerTotalConfigData.CurrentValue = LongPowerLimit;
                pPowerTotalConfigData.ActiveValue = LongPowerLimit;
                pPowerTotalConfigData.DefaultValue = LongPowerLimit;

                pTunningConfigDatas.Add(pPowerTotalConfigData);
#if !DEBUG
            }
            catch
            {
                throw;
            }
#endif
        }

        private void UpdatePowerData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            ulong RawValue64 = 0;
            ulong PowerLimit = 0;

#if !DEBUG
            try
            {
#endif
                // MSR power total
                foreach (SaveTunningConfigData pNewConfig in pSaveTunningConfigDatas)
                {
                    if (pNewConfig.IsEditable && pNewConfig.ApplicationId == 0x2000)
                    {
                        // Read setting values, if any
                        Norrano.Win32.YCC.NativeYccMethodWrapper.ReadMSR(MSR_POWER_LIMIT, out RawValue64);
                        // Clear old power limit values, keep the other fields
                        RawValue64 &= 0xffff8000ffff8000;
                        // Add new power value
                        PowerLimit = pNewConfig.CurrentValue;
                        RawValue64 |= PowerLimit;
                        // Save again for short window
                        RawValue64 |= (PowerLimit << 32);
                        // Write data back
                        Norrano.Win32.YCC.NativeYccMethodWrapper.WriteMSR(MSR_POWER_LIMIT, ref RawValue64);
                    }
                }
#if !DEBUG
            }
            catch
            {
                throw;
            }
#endif
        }

        private void RetrieveVoltageData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            uint ActiveValue = 0x80000000;

            if (pTunningConfigDatas == null)
            {
                return;
            }

            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }

            if(m_overclockingMailboxManager == null)
            {
                return;   
            }
#if !DEBUG
            try
            {
#endif
                if (false == m_overclockingMailboxManager.Lock(true))
                {
                    return;
                }

                // Loop for all domains, retrieve the mode first, then Adaptive and Override
                foreach (IntelOverclockMainboxDomainIDsSkylakeX command in Enum.GetValues(typeof(IntelOverclockMainboxDomainIDsSkylakeX)))
                {
                    TuningConfigDataEx cpuNewModeData = null;
                    GenerateData(command, out cpuNewModeData);

                    if (cpuNewModeData != null)
                    {
                        pTunningConfigDatas.Add(cpuNewModeData);
                    }

                    for (IntelOverclockMainboxVoltageTargetModes mode = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive;
                            mode >= IntelOverclockMainboxVoltageTargetModes.Override;
                            mode--)
                    {
                        TuningConfigDataEx cpuNewVoltageData = null;
                        GenerateData(command, mode, out cpuNewVoltageData);

                        if (cpuNewVoltageData != null)
                        {
                            if (cpuNewVoltageData.IsEditable)
                            {
                                // Adaptive
                                if (mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
                                {
                                    ActiveValue = 2147483650;
                                }
                                // Override
                                if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
                                {
                                    ActiveValue = 2147483649;
                                }
                            }

                            pTunningConfigDatas.Add(cpuNewVoltageData);
                        }
                    }
                }

                if (pTunningConfigDatas.Count > 0)
                {
                    pTunningConfigDatas[0].ActiveValue = ActiveValue;
                    pTunningConfigDatas[0].CurrentValue = ActiveValue;
                    pTunningConfigDatas[0].IsEditable = true;
                }

                if (ActiveValue == 0x80000001)
                {
                    if (pTunningConfigDatas.Count >= 3)
                    {
                        pTunningConfigDatas[2].IsEditable = true;
                    }
                    if (pTunningConfigDatas.Count >= 2)
                    {
                        pTunningConfigDatas[1].IsEditable = false;
                    }
                }
                else if (ActiveValue == 0x80000002)
                {
                    if (pTunningConfigDatas.Count >= 3)
                    {
                        pTunningConfigDatas[2].IsEditable = false;
                    }
                    if (pTunningConfigDatas.Count >= 2)
                    {
                        pTunningConfigDatas[1].IsEditable = true;
                    }
                }
#if !DEBUG
            }
            catch
            {
                throw;
            }

            finally
            {
#endif
                m_overclockingMailboxManager.Unlock();
#if !DEBUG
            }
#endif
        }

        private void RetrieveValueRange(
            IntelOverclockMainboxDomainIDsSkylakeX command, 
            IntelOverclockMainboxVoltageTargetModes mode, 
            ref TuningValueRange pTuningValueRange
        )
        {
            pTuningValueRange.BaseValue = 0;
            pTuningValueRange.MaximumValue = 2000;
            pTuningValueRange.Increment = 1;
            pTuningValueRange.Precision = 1000;

            if (mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
            {
                pTuningValueRange.BaseValue = 1100;
                pTuningValueRange.MaximumValue = 1800;
            }

            if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
            {
                pTuningValueRange.BaseValue = 700;
                pTuningValueRange.MaximumValue = 1400;
                pTuningValueRange.BaseValue -= 1000;
                pTuningValueRange.MaximumValue -= 1000;
            }
        }

        private void RetrieveBasicConfig(
            IntelOverclockMainboxDomainIDsSkylakeX command,
            IntelOverclockMainboxVoltageTargetModes mode,
            ulong mailboxValue,
            ref TuningConfigData pTunningConfigData)
        {
            ulong unitValue = 0;

            switch (command)
            {
                case IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE:
                    if (mode == IntelOverclockMainboxVoltageTargetModes.PcuAdaptive)
                    {
                        pTunningConfigData.ApplicationId = 0x1100;
                        pTunningConfigData.Title = String.Format("Internal CPU Vcore");
                        pTunningConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                        pTunningConfigData.IsAutoOption = true;

                        unitValue = ((mailboxValue >> 8) & 0x7ff);

                        if (unitValue == 0)
                        {
                            // 1331 in 1/1024 V units reads back as 1300 mV.
                            unitValue = 1331;
                        }
                        pTunningConfigData.ApplicationId4Relative = 0x8170;  // related offset id
                        pTunningConfigData.IsEditable = false;   // can not edit vcore in adaptive mode
                    }
                    else if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
                    {
                        pTunningConfigData.ApplicationId = 0x1101;
                        pTunningConfigData.Title = String.Format("CPU Internal Vcore Offset");
                        pTunningConfigData.Hint = String.Format("{0} displayed for this element in the user interface", pTunningConfigData.Title);
                        pTunningConfigData.IsSignSymbol = true;
                        pTunningConfigData.ApplicationId4Relative = 0x8170;  // related adaptive id
                        pTunningConfigData.IsEditable = false;               // can not edit vcore in adaptive mode
                    }
                    break;
                case IntelOverclockMainboxDomainIDsSkylakeX.GT_SLICE:
                    break;
                case IntelOverclockMainboxDomainIDsSkylakeX.LLC_RING:
                    break;
                case IntelOverclockMainboxDomainIDsSkylakeX.SYSTEM_AGENT:
                    break;
            }

            if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
            {
                // Signed value, -1000mV to +999mV
                unitValue = ((mailboxValue >> 21) & 0x7ff);
                if (unitValue == 0)
                {
                    unitValue = 0;
                }
                else
                {
                    // Negative values (0x400 and up) are sign-extended to 64 bits
                    if (unitValue >= 0x400)
                        unitValue |= 0xFFFFFFFFFFFFF800;
                }
            }

            TuningValueRange pNewValueRange = pTunningConfigData.ValueRanges[0];
            uint resultIndex = 0;

            // Calculate unit value to DVID unit
            if (unitValue != 0)
            {
                // A negative offset is converted by its magnitude and the sign restored
                if ((long)unitValue < 0)
                    unitValue = (ulong)(-((-(long)unitValue * 1000) / 1024 + 1));
                else
                    unitValue = ((unitValue * 1000) / 1024 + 1);
            }

            RetrieveCurrentValueFromValueRange((int)unitValue, ref pNewValueRange, out resultIndex);

            if (resultIndex > pNewValueRange.MaximumValue && resultIndex < 0x80000000)
            {
                resultIndex = pNewValueRange.MaximumValue;
            }
            if (mode == IntelOverclockMainboxVoltageTargetModes.Override)
            {
                if ((int)pNewValueRange.BaseValue > (int)resultIndex)
                {
                    // BIOS may report negative offset
                    resultIndex = 1300;
                }
            }
            else if (resultIndex <= 0)
            {
                resultIndex = 0;
            }

            pTunningConfigData.DefaultValue = 1300;
            pTunningConfigData.CurrentValue = resultIndex + pNewValueRange.BaseValue;
            pTunningConfigData.ActiveValue = resultIndex + pNewValueRange.BaseValue;
            if (pTunningConfigData.CurrentValue == 0 || pTunningConfigData.CurrentValue == pTunningConfigData.DefaultValue)
            {

            }
            else
            {
                pTunningConfigData.IsEditable = true;
            }

        }

        private void RetrieveCurrentValueFromValueRange(
            int targetIndex,
            ref TuningValueRange pTuningValueRange,
            out uint pTargetValue
        )
        {
            int index = 0;
            pTargetValue = 0;

            for (int i = (int)pTuningValueRange.BaseValue;
                    i < pTuningValueRange.MaximumValue;
                    i += (int)pTuningValueRange.Increment
            )
            {
                if (i != targetIndex)
                {
                    index += 1;
                }   
                else
                {
                    pTargetValue = (UInt32)index;
                    break;
                }
            }
        }

        private void UpdateVoltageData(
            ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            IntelOverclockMainboxVoltageTargetModes targetMode = 
                IntelOverclockMainboxVoltageTargetModes.Override;

            IntelOverclockMainboxDomainIDsSkylakeX command = 
                IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE;

            ulong outputValue = 0;
            ulong overrideValue = 0;
            ulong writeValue = 0;
            ulong adaptiveOverrideValue = 0;

            int modeFlg = 0;
#if !DEBUG
            try
            {
#endif
                if (m_overclockingMailboxManager == null)
                {
                    m_overclockingMailboxManager = new Norrano.VeldeNo.Processor.Intel.Mailbox.OverclockingMailbox();
                }

                if (false == m_overclockingMailboxManager.Lock(true))
                {
                    return;
                }

                foreach (SaveTunningConfigData pNewConfig in pSaveTunningConfigDatas)
                {
                    if (pNewConfig.IsEditable)
                    {
                        switch (pNewConfig.ApplicationId)
                        {
                            case 0x1100:
                                command = IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE;
                                targetMode = IntelOverclockMainboxVoltageTargetModes.PcuAdaptive;
                                break;
                            case 0x1101:
                                command = IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE;
                                targetMode = IntelOverclockMainboxVoltageTargetModes.Override;
                                break;
                            case 0x1102:
                                break;
                            case 0x1103:
                                break;
                            case 0x1104:
                                break;
                            case 0x1105:
                                break;
                            case 0x1106:
                                break;
                        }


                        writeValue = 0;
                        outputValue = 0;
                        modeFlg = 0x1100;

                        if ((pNewConfig.ApplicationId & modeFlg) == modeFlg)
                        {
                            if(targetMode == IntelOverclockMainboxVoltageTargetModes.Override)
                            {
                                overrideValue = ((ulong)((long)(int)pNewConfig.CurrentValue * 1024 / 1000) & 0x7ff);
                                outputValue |= 0x1100000000;
                                outputValue |= ((ulong)command << 40);
                                outputValue |= 0x8000000000000000;
                                outputValue |= (overrideValue << 21);

                                adaptiveOverrideValue = 0;
                                // Read the setting from CPU first, then save the adaptive setting
                                writeValue |= 0x1000000000;
                                writeValue |= ((ulong)command << 40);
                                writeValue |= 0x8000000000000000;
                                // Write mailbox
                                this.m_overclockingMailboxManager.Write(writeValue);
                                // Read back adaptive offset value
                                this.m_overclockingMailboxManager.Read(out writeValue);

                                // There is a HW behavior change for Summit Ridge, without this, the system will shut down in the second cycle 
                                if (overrideValue == 0)
                                {
                                    writeValue &= 0xfffff;
                                } else
                                {
                                    writeValue &= 0x1fffff;
                                }

                                // Copy the Recevied data except the Offset vlaue
                                outputValue |= writeValue;
                            } else
                            {
                                if (command == IntelOverclockMainboxDomainIDsSkylakeX.GT_SLICE)
                                {
                                    continue;
                                }

                                if(pNewConfig.CurrentValue == 1300)
                                {
                                    overrideValue = 0;
                                }
                                else
                                {
                                    overrideValue = ((pNewConfig.CurrentValue) * 1024 / 1000);
                                }
                                outputValue |= 0x1100000000;
                                outputValue |= ((ulong)command << 40);
                                outputValue |= 0x8000000000000000;
                                outputValue |= (overrideValue << 8);

                                writeValue = 0;
                                // Read the setting from CPU first, then save the overrided setting
                                writeValue |= 0x1000000000;
                                writeValue |= ((ulong)command << 40);
                                writeValue |= 0x8000000000000000;
                                // Write mailbox
                                this.m_overclockingMailboxManager.Write(writeValue);
                                // Read back adaptive offset value
                                this.m_overclockingMailboxManager.Read(out writeValue);

                                // There is a HW behavior change for Summit Ridge, without this, the system will shut down in the second cycle 
                                if (overrideValue == 0)
                                {
                                    writeValue &= 0xff;
                                    outputValue |= writeValue;
                                    outputValue &= 0xFFFFFFFFFFEFFFFF;
                                } else
                                {
                                    writeValue &= 0x800ff;
                                    outputValue |= writeValue;
                                }
                            }

                            // Write mailbox
                            this.m_overclockingMailboxManager.Write(outputValue);
                        }

                    }
                }
#if !DEBUG            
            }
            catch
            {
                throw;
            }
            finally
            {
#endif
                m_overclockingMailboxManager.Unlock();
#if !DEBUG
            }
#endif
        }

        private void RetrievePerCoresVoltageData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            int Increment;
            if (bMultiThread== true)
                Increment = 2;
            else Increment = 1;
            ulong outputValue;

            int i;
            if (pTunningConfigDatas == null)
            {
                return;
            }

            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }

            if (m_overclockingMailboxManager == null)
            {
                return;
            }
            TuningConfigData cpuNewModeData = new TuningConfigData();
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;
#if !DEBUG
            try
            {
#endif
                if (false == m_overclockingMailboxManager.Lock(true))
                {
                    return;
                }


                {
                    cpuNewModeData.ApplicationId = 0x1100;
                    cpuNewModeData.Title = String.Format("Internal PCore Vcore");
                    cpuNewModeData.Hint = String.Format("{0} displayed for this element in the user interface", cpuNewModeData.Title);
                    cpuNewModeData.IsAutoOption = true;
                    i = 0;
                    while(i<PCoreCount)
                    {
                        Process.GetCurrentProcess().ProcessorAffinity = (System.IntPtr)(1L << i);

                        outputValue = 0;
                        outputValue |= (1UL << 36);
                        outputValue |= (0UL << 40);
                        outputValue |= (1ul << 63);

                        // Write mailbox
                        this.m_overclockingMailboxManager.Write(outputValue);

                        // Read back as offset value
                        this.m_overclockingMailboxManager.Read(out outputValue);

                        ulong unitValue = ((outputValue >> 8) & 0x7ff);

                        cpuNewModeData.IsEditable = true;

                        cpuNewModeData.ApplicationId4Relative = 0x8170;  // related offset id
                        cpuNewModeData.IsEditable = false;   // can not edit vcore in adaptive mode

                        i += Increment;
                    }

                    Process.GetCurrentProcess().ProcessorAffinity = (System.IntPtr)(1L << i);

                    outputValue = 0;
                    outputValue |= (1UL << 36);
                    outputValue |= (0UL << 40);
                    outputValue |= (1ul << 63);
                    // Write mailbox
                    this.m_overclockingMailboxManager.Write(outputValue);

                    // Read back as offset value
                    this.m_overclockingMailboxManager.Read(out outputValue);

                    ulong unitValue1 = ((outputValue >> 8) & 0x7ff);

                    cpuNewModeData.IsEditable = true;

                    cpuNewModeData.ApplicationId4Relative = 0x8170;  // related offset id
                    cpuNewModeData.IsEditable = false;   // can not edit vcore in adaptive mode

                }


#if !DEBUG
            }
            catch
            {
                throw;
            }
            finally
            {
#endif
                Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
                m_overclockingMailboxManager.Unlock();
#if !DEBUG
            }
#endif
        }

        private void UpdatePerCoresVoltageData
        (ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            IntelOverclockMainboxDomainIDsSkylakeX command =
                IntelOverclockMainboxDomainIDsSkylakeX.IA_CORE;

            ulong outputValue = 0;
            ulong overrideValue = 0;
            ulong writeValue = 0;
            ulong adaptiveOverrideValue = 0;

            int Increment;
            if (bMultiThread == true)
                Increment = 2;
            else Increment = 1;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;
#if !DEBUG
            try
            {
#endif

                if (m_overclockingMailboxManager == null)
                {
                    m_overclockingMailboxManager = new Norrano.VeldeNo.Processor.Intel.Mailbox.OverclockingMailbox();
                }

                if (false == m_overclockingMailboxManager.Lock(true))
                {
                    return;
                }



                int core = 0;
                foreach (SaveTunningConfigData pNewConfig in pSaveTunningConfigDatas)
                {
                    if (pNewConfig.IsEditable && pNewConfig.ApplicationId==0x1101)
                    {
                        Process.GetCurrentProcess().ProcessorAffinity = (System.IntPtr)(1L << core);
                        writeValue = 0;
                        outputValue = 0;

                        overrideValue = ((ulong)((long)(int)pNewConfig.CurrentValue * 1024 / 1000) & 0x7ff);
                        outputValue |= 0x1100000000;
                        outputValue |= ((ulong)command << 40);
                        outputValue |= 0x8000000000000000;
                        outputValue |= (overrideValue << 21);

                        adaptiveOverrideValue = 0;
                        // Read the setting from CPU first, then save the adaptive setting
                        writeValue |= 0x1000000000;
                        writeValue |= ((ulong)command << 40);
                        writeValue |= 0x8000000000000000;
                        // Write mailbox
                        this.m_overclockingMailboxManager.Write(writeValue);
                        // Read back adaptive offset value
                        this.m_overclockingMailboxManager.Read(out writeValue);


                        // There is a HW behavior change for Summit Ridge, without this, the system will shut down in the second cycle 
                        if (overrideValue == 0)
                        {
                            writeValue &= 0xfffff;
                        }
                        else
                        {
                            writeValue &= 0x1fffff;
                        }

                        // Copy the Recevied data except the Offset vlaue
                        outputValue |= writeValue;

                        // Write mailbox
                        this.m_overclockingMailboxManager.Write(outputValue);

                        core += Increment ;
                    }
                }

#if !DEBUG
            }
            catch
            {
                throw;
            }
            finally
            {
#endif

                Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
                m_overclockingMailboxManager.Unlock();
#if !DEBUG
            }
#endif
        }

        private bool CheckCoreCount(out uint BigCores, out uint SmallCores)
        {
            bool PropertyRet = false;
            ulong MsrResult;
            BigCores = 0;
            SmallCores = 0;
            uint TotalCore = 0;

            Norrano.Win32.YCC.NativeYccMethodWrapper.ReadMSR(0x1ad, out MsrResult);
            for (int i = 8; i > 2; i -= 2)
            {
                if (Convert.ToInt32((MsrResult >> (8 * (i - 1))) & 0xFF) != 0)
                {
                    BigCores = Convert.ToUInt32(i);
                    break;
                }
            }

            Norrano.Win32.YCC.NativeYccMethodWrapper.ReadMSR(0x35, out MsrResult);
            TotalCore = ((uint)MsrResult >> 16) & 0xFF;

            if (TotalCore > BigCores)
            {
                SmallCores = TotalCore - BigCores;
            }
            else
            {
                BigCores = TotalCore;
                SmallCores = 0;
            }

            if (BigCores == 0 && SmallCores == 0)
            {
                PropertyRet = false; ;
            }
            else
            {
                PropertyRet = true;
            }

            return PropertyRet;
        }
    }
}
