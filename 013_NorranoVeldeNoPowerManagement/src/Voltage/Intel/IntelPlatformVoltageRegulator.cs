/*
 * Reads and writes voltage settings held in power-regulator chips over SMBus on Intel platforms.
 * The constructor resolves the SMBus base address, builds the SMBus command object and loads the
 * register placement list that matches the detected processor; IsSupported becomes true only when
 * all of that succeeds. Read and Write follow the same sequence: unlock every register the
 * password keeper supports, transfer bytes through m_smbusCommandManager, then relock the same
 * registers. Each lock change is followed by a 100 ms pause. Read turns raw bytes into
 * TuningConfigData per formula type, and Write turns tuning values back into register bytes.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.PowerManagement.PowerRegisterFomular;
using Norrano.VeldeNo.PowerManagement.InternationalRectifier.Security;
using Norrano.VeldeNo.PowerManagement.Voltage.Intel.BasinFalls;
using Norrano.Processor;
using Norrano.Processor.Intel;
using Norrano.VeldeNo.PowerManagement;

namespace Norrano.VeldeNo.PowerManagement.Voltage.Intel
{
    /// <summary>
    /// Holds the SMBus command object and the power register list in inherited fields; both must be
    /// set by the constructor before Read or Write do any bus traffic.
    /// </summary>
    public class IntelPlatformVoltageRegulator : IntelBaseVoltageRegulator
    {
        #region Non-public Members
        /// <summary>
        /// Created in the constructor and created again lazily by Read or Write if it is null, so
        /// both paths can always unlock and relock.
        /// </summary>
        protected IRPPasswordKeeper m_IRPPasswordKeeper;
        #endregion
        #region Constructors
        /// <summary>
        /// Passing 0 makes the constructor read the base address from the motherboard instead of
        /// using a caller value.
        /// </summary>
        public IntelPlatformVoltageRegulator()
            : this(0)
        {
        }
        public IntelPlatformVoltageRegulator(UInt32 targetSMBusBaseAddress)
        {
            #region Retrieve target Motherboard's SM Bus Base Address if user didn't specify valid SMBus Address
            // Any early return below skips the last line of the constructor, leaving IsSupported
            // not set true, and Read and Write then return false at once.
            SMBusBaseAddress motherboardSMBusBaseAddress = null;
            UInt32 targetBaseAddress = 0;
            // A zero address means "not specified"; a nonzero one is used as given, with no check
            // against the motherboard.
            if (targetSMBusBaseAddress == 0)
            {
                motherboardSMBusBaseAddress = new SMBusBaseAddress();
                if (!motherboardSMBusBaseAddress.Read(out targetBaseAddress))
                {
                    return;
                }
            }
            else
            {
                targetBaseAddress = targetSMBusBaseAddress;
            }
            #endregion
            #region Construct SMBusCommand object
            m_smbusCommandManager = new SMBusCommand(targetBaseAddress);
            #endregion
            #region Construct and Initialize PowerRegisterObjects
            m_powerRegisters = new List<PowerRegister>();
            // Fills m_powerRegisters from the placement table for the detected processor; failure
            // or an empty list both leave the object unsupported.
            if (!InitPowerRegisterObject(ref m_powerRegisters))
            {
                return;
            }
            if (m_powerRegisters.Count == 0)
            {
                return;
            }
            #endregion
            #region Construct IRP Password Keeper
            // The keeper is created only after registers exist, since unlocking works per register
            // slave address.
            m_IRPPasswordKeeper = new IRPPasswordKeeper();
            #endregion
            this.IsSupported = true;
        }
        #endregion
        #region Methods
        #region Override Methods
        public override bool Read(ref List<TuningConfigData> pCurrentTuningConfigDatas)
        {
            bool isOK = false;
            bool isIRPSupport = false;
            List<byte> rawDataList = null;
            byte rawData = 0;
            // A null list cannot be filled, so the method returns false without touching hardware.
            if (pCurrentTuningConfigDatas == null)
            {
                return isOK;
            }
            // The caller's list is cleared first, so on return it holds only entries produced by
            // this call.
            if (pCurrentTuningConfigDatas.Count > 0)
            {
                pCurrentTuningConfigDatas.Clear();
            }
            if (!this.IsSupported)
            {
                return isOK;
            }
            if (m_powerRegisters == null)
            {
                return isOK;
            }
            if (m_powerRegisters.Count == 0)
            {
                return isOK;
            }
            if (m_smbusCommandManager == null)
            {
                return isOK;
            }
            if (m_IRPPasswordKeeper == null)
            {
                m_IRPPasswordKeeper = new IRPPasswordKeeper();
            }
            try
            {
                #region unlock int 3500 if int3500 exist
                isIRPSupport = false;
                // Scans registers in list order and unlocks each one the keeper supports. The scan
                // stops at the first NCT3933 or Unknown model, so registers listed after such a
                // chip are not unlocked here.
                foreach (PowerRegister pPowerRegister in m_powerRegisters)
                {
                    if (pPowerRegister.ChipModel == PowerRegisterModels.NCT3933)
                    {
                        break;
                    }
                    else if (pPowerRegister.ChipModel == PowerRegisterModels.Unknown)
                    {
                        break;
                    }
                    if (m_IRPPasswordKeeper.IsSupport(pPowerRegister.SlaveAddress))
                    {
                        // Recorded so the relock pass runs only when at least one unlock happened.
                        isIRPSupport = true;
                        m_IRPPasswordKeeper.Unlock(pPowerRegister.SlaveAddress);
                        // The 100 ms pause follows each unlock before the next bus access.
                        Thread.Sleep(100);
                    }
                }
                #endregion
                // One buffer is reused for every register and cleared at the start of each
                // iteration.
                rawDataList = new List<byte>();
                TuningConfigData newTuningConfigData = null;
                foreach (PowerRegister pPowerRegister in m_powerRegisters)
                {
                    #region Get raw data from hardware registers
                    rawDataList.Clear();
                    foreach (PowerRegisterAddressDescription pAddressDescription in pPowerRegister.SettingAddress)
                    {
                        // A failed read stops the loop, and the register is then skipped, so no
                        // value is built from an incomplete list.
                        rawData = 0;
                        isOK = m_smbusCommandManager.ReadByte(pPowerRegister.SlaveAddress, pAddressDescription.Address, out rawData);
                        if (!isOK)
                        {
                            break;
                        }
                        else
                        {
                            rawDataList.Add(rawData);
                        }
                    }
                    // A register whose reads did not all succeed is skipped, and no entry is added
                    // for it.
                    if (rawDataList.Count != pPowerRegister.SettingAddress.Count)
                    {
                        continue;
                    }
                    #endregion
                    #region Generate TuningConfigData for one power register
                    newTuningConfigData = null;
                        // IndexNumericLookupTable decodes from the first byte only, while the two
                        // other supported formula types pass all bytes to the shared generator.
                        // LookupTable and any other type produce no entry.
                        switch (pPowerRegister.FormulaType)
                        {
                            case PowerRegisterFormulaTypes.IndexNumericLookupTable:
                                {
                                    isOK = this.GenerateVoltageIndexNumericLookupTable(pPowerRegister, rawDataList[0], out newTuningConfigData);
                                    break;
                                }
                            case PowerRegisterFormulaTypes.LeftShift1bitFirstArrayAndAddTogether:
                                {
                                    isOK = GenerateVoltageTuningConfigData(pPowerRegister, rawDataList, out newTuningConfigData);
                                    break;
                                }
                            case PowerRegisterFormulaTypes.MultiplyBySteping:
                                {
                                    isOK = GenerateVoltageTuningConfigData(pPowerRegister, rawDataList, out newTuningConfigData);
                                    break;
                                }
                            case PowerRegisterFormulaTypes.LookupTable:
                            default:
                                isOK = false;
                                break;
                        }
                    #endregion
                    #region Add TuningConfigData into the list
                    // A failed or null result drops only this register's entry; the loop goes on
                    // with the next register.
                    if (isOK)
                    {
                        if (newTuningConfigData != null)
                        {
                            pCurrentTuningConfigDatas.Add(newTuningConfigData);
                        }
                    }
                    #endregion
                }
                #region Relock INT3500
                if (isIRPSupport)
                {
                    // Uses the same stop conditions as the unlock pass, so it visits the same
                    // registers that pass visited.
                    foreach (PowerRegister pPowerRegister in m_powerRegisters)
                    {
                        if (pPowerRegister.ChipModel == PowerRegisterModels.NCT3933)
                        {
                            break;
                        }
                        else if (pPowerRegister.ChipModel == PowerRegisterModels.Unknown)
                        {
                            break;
                        }
                        if (m_IRPPasswordKeeper.IsSupport(pPowerRegister.SlaveAddress))
                        {
                            m_IRPPasswordKeeper.ReLock(pPowerRegister.SlaveAddress);
                            Thread.Sleep(100);
                        }
                    }
                }
                #endregion
                // The result is true once the loop completes, even when some registers were
                // skipped; callers learn which registers were read from the entries in the list.
                isOK = true;
            }
            catch
            {
                // Any exception turns the result into false and skips the remaining steps,
                // including the relock pass.
                isOK = false;
            }
            return isOK;
        }
        /// <summary>
        /// Only entries of type Voltage whose ApplicationId matches a placed register are written,
        /// and the rest are ignored. False when the write of a matched entry failed.
        /// </summary>
        public override bool Write(List<SaveTunningConfigData> newSaveTuningConfigDatas)
        {
            bool isOK = false;
            int idx = -1;
            bool isIRPSupport = false;
            bool isWriteFailed = false;
            // An empty list returns false before any chip is unlocked.
            if (newSaveTuningConfigDatas.Count == 0)
            {
                return isOK;
            }
            if (!this.IsSupported)
            {
                return isOK;
            }
            if (m_powerRegisters == null)
            {
                return isOK;
            }
            if (m_powerRegisters.Count == 0)
            {
                return isOK;
            }
            if (m_smbusCommandManager == null)
            {
                return isOK;
            }
            if (m_IRPPasswordKeeper == null)
            {
                m_IRPPasswordKeeper = new IRPPasswordKeeper();
            }
            try
            {
                #region unlock int 3500 if int3500 exist
                isIRPSupport = false;
                // Same unlock scan as in Read, with the same early stop at an NCT3933 or Unknown
                // model.
                foreach (PowerRegister pPowerRegister in m_powerRegisters)
                {
                    if (pPowerRegister.ChipModel == PowerRegisterModels.NCT3933)
                    {
                        break;
                    }
                    else if (pPowerRegister.ChipModel == PowerRegisterModels.Unknown)
                    {
                        break;
                    }
                    if (m_IRPPasswordKeeper.IsSupport(pPowerRegister.SlaveAddress))
                    {
                        isIRPSupport = true;
                        m_IRPPasswordKeeper.Unlock(pPowerRegister.SlaveAddress);
                        Thread.Sleep(100);
                    }
                }
                #endregion
                #region Write data to hardware registers
                // This list is not used by the loop below; each write builds its own byte data.
                List<byte> pSettingData = new List<byte>();
                foreach (SaveTunningConfigData pSaveTuningConfigData in newSaveTuningConfigDatas)
                {
                    // Entries of any other type are skipped without affecting the result.
                    if (pSaveTuningConfigData.Type == TuningConfigDataType.Voltage)
                    {
                        // Matches by ApplicationId; -1 means no placed register carries that id,
                        // and the entry is ignored.
                        idx = PowerRegisterFinder.IndexOf(m_powerRegisters, pSaveTuningConfigData.ApplicationId);
                        if (idx != -1)
                        {
                            // Formula types that are not written below leave the entry as done.
                            isOK = true;
                            // IndexNumericLookupTable goes through the table-based writer; the
                            // other two supported formulas share the voltage-to-bytes writer.
                            switch (m_powerRegisters[idx].FormulaType)
                            {
                                case PowerRegisterFormulaTypes.IndexNumericLookupTable:
                                    {
                                        isOK = this.Write2PowerRegister4IndexNumericLookupTable(m_powerRegisters[idx], pSaveTuningConfigData);
                                        break;
                                    }
                                case PowerRegisterFormulaTypes.LeftShift1bitFirstArrayAndAddTogether:
                                    {
                                        isOK = this.Write2PowerRegister(m_powerRegisters[idx], pSaveTuningConfigData);
                                        break;
                                    }
                                case PowerRegisterFormulaTypes.MultiplyBySteping:
                                    {
                                        isOK = this.Write2PowerRegister(m_powerRegisters[idx], pSaveTuningConfigData);
                                        break;
                                    }
                                default:
                                    break;
                            }
                            // A failure is remembered, but the loop continues, so later entries
                            // are still written.
                            if (!isOK)
                            {
                                isWriteFailed = true;
                            }
                        }
                    }
                }
                #endregion
                #region Relock INT3500
                // Relocks only when the unlock pass unlocked something, visiting registers in the
                // same order and with the same stop rules.
                if (isIRPSupport)
                {
                    foreach (PowerRegister pPowerRegister in m_powerRegisters)
                    {
                        if (pPowerRegister.ChipModel == PowerRegisterModels.NCT3933)
                        {
                            break;
                        }
                        else if (pPowerRegister.ChipModel == PowerRegisterModels.Unknown)
                        {
                            break;
                        }
                        if (m_IRPPasswordKeeper.IsSupport(pPowerRegister.SlaveAddress))
                        {
                            m_IRPPasswordKeeper.ReLock(pPowerRegister.SlaveAddress);
                            Thread.Sleep(100);
                        }
                    }
                }
                #endregion
                // True only when no matched entry failed, including when no entry matched at all.
                isOK = !isWriteFailed;
            }
            catch
            {
                isOK = false;
            }
            return isOK;
        }
        #endregion
        #region Non-public Methods
        /// <summary>
        /// Fills the list through the placement manager chosen by the processor code name; the
        /// caller still checks for an empty list.
        /// </summary>
        private bool InitPowerRegisterObject(ref List<PowerRegister> pCurrentPowerRegisters)
        {
            bool isOK = false;
            #region Retrieve processor information
            ProcessorVendors procVendor = ProcessorVendors.Unknown;
            UInt32 procSignature = 0;
            IntelCodeNames intelCodeName = IntelCodeNames.SkylakeX;
            // Only the signature feeds the code name lookup; the vendor value returned here is not
            // examined.
            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out procVendor, out procSignature);
            IntelCPUParser.ToCodeName(procSignature, out intelCodeName);
            #endregion
            // Only SkylakeX and KabylakeX map to a placement table, the X299 series manager. Any
            // other code name returns false, so the regulator stays unsupported.
            switch (intelCodeName)
            {
                case IntelCodeNames.SkylakeX:
                case IntelCodeNames.KabylakeX:
                    {
                        IntelBasePowerRegisterPlacementManagement pPowerRegister = new IntelX299SeriesPowerRegisterPlacementManagement();
                        isOK = pPowerRegister.Read(ref pCurrentPowerRegisters);
                        break;
                    }
                default:
                    isOK = false;
                    break;
            }
            return isOK;
        }
        /// <summary>
        /// CurrentValue is in tuning units (volts x DefaultPrecision): 105,000 gives 1.05 V. A value of
        /// zero or less writes nothing and returns false.
        /// </summary>
        private bool Write2PowerRegister(PowerRegister sourcePowerRegister, SaveTunningConfigData sourceSaveTunningConfigData)
        {
            bool isOK = false;
            double newVoltage = 0;
            List<byte> newPowerRegisterValue = null;
            newPowerRegisterValue = new List<byte>();
            if (sourceSaveTunningConfigData.CurrentValue > 0)
            {
                // Divides by DefaultPrecision to get volts, then the formula calculator turns
                // volts into the byte list for this register's formula type.
                newVoltage = Convert.ToDouble(sourceSaveTunningConfigData.CurrentValue) / TuningValueRangeConvertor.DefaultPrecision;
                isOK = PowerRegisterFormulaCalculator.CalculateRegisterValue(sourcePowerRegister, newVoltage, ref newPowerRegisterValue);
                if (!isOK)
                {
                    return isOK;
                }
                // Hands the computed bytes to the list overload, which writes them to the
                // register.
                isOK = Write2PowerRegister(sourcePowerRegister, newPowerRegisterValue);
            }
            return isOK;
        }
        private bool Write2PowerRegister4IndexNumericLookupTable(PowerRegister sourcePowerRegister, SaveTunningConfigData sourceSaveTunningConfigData)
        {
            bool isOK = false;
            double newVoltage = 0;
            List<IndexNumericLookupItem> pIndexNumericLookupItems = null;
            int idx = 0;
            pIndexNumericLookupItems = new List<IndexNumericLookupItem>();
            // Builds the index-to-voltage table for this register; a build failure returns false
            // before any write.
            isOK = IndexNumericLookupTableConvertor.GenerateTable(sourcePowerRegister, ref pIndexNumericLookupItems);
            if (!isOK)
            {
                return isOK;
            }
            // An empty table returns the true from GenerateTable, and nothing is written.
            if (pIndexNumericLookupItems.Count == 0)
            {
                return isOK;
            }
            // With IsDVIDExist set, the byte is a signed step offset from DefaultValue rather than
            // a table index.
            if (sourcePowerRegister.IsDVIDExist)
            {
                byte newPowerRegisterValue = 0;
                newVoltage = Convert.ToDouble(sourceSaveTunningConfigData.CurrentValue) / TuningValueRangeConvertor.DefaultPrecision;
                // At or above the default, the byte is the step count. For example, with default
                // 1.00 V and step 0.01 V, a target of 1.05 V gives 0.05 / 0.01 = 5.
                if (newVoltage >= sourcePowerRegister.DefaultValue)
                {
                    newVoltage = newVoltage - sourcePowerRegister.DefaultValue;
                    newVoltage = newVoltage / sourcePowerRegister.StepValue;
                }
                else
                {
                    // Below the default, the step count is stored as 256 minus the steps, in two's
                    // complement form. For example, 0.98 V with the same values gives 2 steps, and
                    // 255 − 2 + 1 = 254.
                    newVoltage = sourcePowerRegister.DefaultValue - newVoltage;
                    newVoltage = newVoltage / sourcePowerRegister.StepValue;
                    newVoltage = 255 - newVoltage + 1;
                }
                // Convert.ToByte rounds to the nearest integer and throws OverflowException for
                // results outside 0 to 255. In Write that exception is caught and the result
                // becomes false.
                newPowerRegisterValue = Convert.ToByte(newVoltage);
                // idx is still 0 on this path, so the computed byte is always written.
                if (idx != -1)
                {
                    isOK = Write2PowerRegister(sourcePowerRegister, newPowerRegisterValue);
                    if (!isOK)
                    {
                        return isOK;
                    }
                }
            }
            else
            {
                // Without the offset byte, the target voltage is matched against the table, and
                // the matching item's index is the byte written.
                newVoltage = Convert.ToDouble(sourceSaveTunningConfigData.CurrentValue) / TuningValueRangeConvertor.DefaultPrecision;
                idx = Norrano.VeldeNo.PowerManagement.PowerRegisterFomular.IndexNumericLookupItemFinder.IndexOf(pIndexNumericLookupItems, newVoltage);
                // When no item matches, nothing is written, and the true from GenerateTable is
                // returned.
                if (idx != -1)
                {
                    isOK = Write2PowerRegister(sourcePowerRegister, pIndexNumericLookupItems[idx].Index);
                    if (!isOK)
                    {
                        return isOK;
                    }
                }
            }
            return isOK;
        }
        #endregion

        #endregion
    }
}
