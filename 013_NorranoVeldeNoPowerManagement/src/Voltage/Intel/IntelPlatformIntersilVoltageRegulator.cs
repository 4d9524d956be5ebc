/*
 * Reads and writes voltage settings of a voltage regulator reached over SMBus, turning raw
 * register bytes or words into tuning configuration entries and back. The constructor picks an
 * SMBus base address and loads a list of power register descriptions for the group number. It
 * marks the object supported only when that list is non-empty. Read walks the registers, switching
 * page where needed, reads every setting address and converts the raw values by each register's
 * formula type, then adjusts editability and relative links on the resulting list. Write matches
 * each voltage-type save entry to a register by application ID, computes raw values and hands them
 * to the base class write methods. Both Read and Write hold a named system mutex, when a name is
 * set, for the whole device access.
 */
namespace Norrano.VeldeNo.PowerManagement.Voltage.Intel
{
    using System;
    using System.Collections.Generic;
    using System.Threading;

    using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;
    using Norrano.ComputerSystemHardware.BIOS.EasyMethods.GroupNumber.Intel;
    using Norrano.VeldeNo.Common;
    using Norrano.VeldeNo.PowerManagement.Voltage.Intel.BasinFalls;
    using Norrano.VeldeNo.PowerManagement.PowerRegisterFomular;
    using Norrano.Utilities;

    /// <summary>
    /// Intel platform intersil voltage regulator class.
    /// </summary>
    public class IntelPlatformIntersilVoltageRegulator : IntelBaseVoltageRegulator
    {
        /// <summary>
        /// Application IDs paired by SetupRelative4VoltageData: an entry with ID 15 is linked to
        /// the one with ID 16, and an entry with ID 20 to the one with ID 21, through
        /// ApplicationId4Relative.
        /// </summary>
        private const int VoltageApplicationId = 15;
        private const int RelativeVoltageApplicationId = 16;
        private const int PhaseApplicationId = 20;
        private const int RelativePhaseApplicationId = 21;

        /// <summary>
        /// Constructor for Intel platform intersil voltage regulator class.
        /// </summary>
        /// 
        /// <remarks>
        /// In this function, we will initalize all class variables with empty value and check if current environment could take advantage of this class functions or not.
        /// </remarks>
        public IntelPlatformIntersilVoltageRegulator() : this(0) { }

        /// <summary>
        /// Constructor for Intel platform intersil voltage regulator class.
        /// </summary>
        /// 
        /// <param name="targetSMBusBaseAddress">Assign target SMBus base address for override system default SMBus base address.</param> 
        public IntelPlatformIntersilVoltageRegulator(uint targetSMBusBaseAddress) : this(targetSMBusBaseAddress, 0) { }

        /// <summary>
        /// Constructor for Intel platform ISL69138 voltage regulator class.
        /// </summary>
        /// 
        /// <param name="targetSMBusBaseAddress">Assign target SMBus base address for override system default SMBus base address.</param> 
        /// <param name="targetGroupNumber">Assign target voltage regulator group number.</param> 
        public IntelPlatformIntersilVoltageRegulator(uint targetSMBusBaseAddress, uint targetGroupNumber)
        {
            uint tmpSMBusBaseAddress = 0;
            // The group number is stored before any early return, so it is kept even when the
            // regulator ends up unsupported.
            this.EasyVoltageGroupNumber = targetGroupNumber;

            // A zero target address means the system SMBus base address is read instead. When that
            // read fails the constructor returns before the command manager and register list
            // exist, so IsSupported is never set and Read and Write stop at their checks.
            if (targetSMBusBaseAddress == 0)
            {
                if (!SMBusBaseAddress.Instance.Read(true, out tmpSMBusBaseAddress))
                {
                    return;
                }
            }
            else
            {
                tmpSMBusBaseAddress = targetSMBusBaseAddress;
            }

            this.m_smbusCommandManager = new SMBusCommand(tmpSMBusBaseAddress);
            this.m_powerRegisters = new List<PowerRegister>();
            // The register list is filled from a placement table chosen by group number, with a
            // probe-based fallback; a failed fill or an empty list leaves IsSupported unset.
            if (!this.InitPowerRegisterObject(targetGroupNumber, ref this.m_powerRegisters))
            {
                return;
            }

            if (this.m_powerRegisters.Count == 0)
            {
                return;
            }

            // Both assignments are reached only with at least one power register loaded.
            // VCoreDVIDMode starts at 2 here; SetupEditable4VoltageData may later switch it to 1,
            // and nothing in this class sets it back to 2.
            this.VCoreDVIDMode = 2;
            // View this platform intersil voltage regulator is supported or not.
            this.IsSupported = true;
        }

        /// <summary>
        /// Read voltage data from device.
        /// </summary>
        /// 
        /// <param name="pCurrentTuningConfigDatas">Assign list object for tuning configuration item voltage data.</param>
        /// 
        /// <returns>Returns with true for successful. Otherwise the return value is false.</returns>
        public override bool Read(ref List<TuningConfigData> pCurrentTuningConfigDatas)
        {
            bool result = false;
            List<byte> byteValues = null;
            List<ushort> wordValues = null;
            byte tmpByte = 0;
            ushort tmpWord = 0;
            bool newCreate = false;
            Mutex storageAccessMutexObject = null;
            bool initialOwner = false;

            // A null list gives false. The caller's list is cleared before the support checks, so
            // an unsupported or unready regulator still leaves the caller with an empty list along
            // with false.
            if (pCurrentTuningConfigDatas == null) { return result; }
            if (pCurrentTuningConfigDatas.Count > 0) { pCurrentTuningConfigDatas.Clear(); }
            if (!this.IsSupported) { return result; }
            if (this.m_powerRegisters == null) { return result; }
            if (this.m_powerRegisters.Count == 0) { return result; }
            if (this.m_smbusCommandManager == null) { return result; }

            try
            {
                // The named mutex serializes device access with any other code, in this or another
                // process, that opens a mutex under the same name. initialOwner is always false
                // here, so the inner condition is always true and WaitOne blocks until the mutex
                // is free, with no timeout.
                if (!string.IsNullOrEmpty(this.MutexName) || !string.IsNullOrWhiteSpace(this.MutexName))
                {
                    storageAccessMutexObject = new Mutex(initialOwner, this.MutexName, out newCreate);
                    if (!(initialOwner && newCreate))
                    {
                        storageAccessMutexObject.WaitOne();
                    }
                }

                // The two buffers are shared by all registers; each access mode branch clears its
                // buffer first, so values from the previous register never mix into the next one.
                byteValues = new List<byte>();
                wordValues = new List<ushort>();

                // Registers are processed in list order and each contributes at most one entry to
                // the output.
                foreach (PowerRegister powerRegisterItem in this.m_powerRegisters)
                {
                    // Registers with a page command location get their page selected before their
                    // addresses are read, so the reads below address that register's page.
                    if (powerRegisterItem.PageCommandLocation != PowerRegisterPageCommandLocations.NULL)
                    {
                        this.SwitchPage(powerRegisterItem);
                    }

                    // This statement is used for reading setting values from device.
                    switch (powerRegisterItem.AccessMode)
                    {
                        // Each setting address of the register is read in order; a register with
                        // two setting addresses gives two raw values, in the same order as
                        // SettingAddress.
                        case PowerRegisterAccessModes.Byte:
                            byteValues.Clear();
                            foreach (PowerRegisterAddressDescription addressDescriptionItem in powerRegisterItem.SettingAddress)
                            {
                                tmpByte = 0;
                                result = this.m_smbusCommandManager.ReadByte(powerRegisterItem.SlaveAddress, addressDescriptionItem.Address, out tmpByte);
                                // A failed read stops the loop, and the register is then skipped,
                                // so no value is built from an incomplete list.
                                if (result)
                                {
                                    byteValues.Add(tmpByte);
                                }
                                else
                                {
                                    break;
                                }
                            }
                            break;

                        case PowerRegisterAccessModes.Word:
                            wordValues.Clear();
                            foreach (PowerRegisterAddressDescription addressDescriptionItem in powerRegisterItem.SettingAddress)
                            {
                                tmpByte = 0;
                                result = this.m_smbusCommandManager.ReadWord(powerRegisterItem.SlaveAddress, addressDescriptionItem.Address, out tmpWord);
                                if (result)
                                {
                                    wordValues.Add(tmpWord);
                                }
                                else
                                {
                                    break;
                                }
                            }
                            break;
                    }

                    // A register is used only when every setting address was read. After a failed
                    // read the count is short and the register is skipped, leaving it absent from
                    // the output: with two setting addresses and the second read failing, 1 is not
                    // 2 and the loop moves on.
                    if ((powerRegisterItem.AccessMode == PowerRegisterAccessModes.Byte ? byteValues.Count : wordValues.Count) != powerRegisterItem.SettingAddress.Count) { continue; }

                    TuningConfigData voltageData = null;

                    // This statement is used for generating power register tuning configuration item object stored voltage data.
                    switch (powerRegisterItem.FormulaType)
                    {
                        // Index lookup formulas use only the first raw value; the other formulas
                        // receive the whole list of raw values.
                        case PowerRegisterFomular.PowerRegisterFormulaTypes.IndexNumericLookupTable:
                        case PowerRegisterFomular.PowerRegisterFormulaTypes.IndexNumericLookupTableBySteping5:
                            switch (powerRegisterItem.AccessMode)
                            {
                                case PowerRegisterAccessModes.Byte:
                                    result = this.GenerateVoltageIndexNumericLookupTable(powerRegisterItem, byteValues[0], out voltageData);
                                    break;

                                case PowerRegisterAccessModes.Word:
                                    result = this.GenerateVoltageIndexNumericLookupTable(powerRegisterItem, wordValues[0], out voltageData);
                                    break;
                            }
                            break;

                        case PowerRegisterFomular.PowerRegisterFormulaTypes.LeftShift1bitFirstArrayAndAddTogether:
                        case PowerRegisterFomular.PowerRegisterFormulaTypes.MultiplyBySteping:
                        case PowerRegisterFomular.PowerRegisterFormulaTypes.MultiplyBySteping5:
                        case PowerRegisterFomular.PowerRegisterFormulaTypes.MultiplyBySteping10:
                            switch (powerRegisterItem.AccessMode)
                            {
                                case PowerRegisterAccessModes.Byte:
                                    result = this.GenerateVoltageTuningConfigData(powerRegisterItem, byteValues, out voltageData);
                                    break;

                                case PowerRegisterAccessModes.Word:
                                    result = this.GenerateVoltageTuningConfigData(powerRegisterItem, wordValues, out voltageData);
                                    break;
                            }
                            break;

                        // Lookup tables and unknown formula types produce no entry; result turns
                        // false only for this register and is overwritten later.
                        case PowerRegisterFomular.PowerRegisterFormulaTypes.LookupTable:
                        default:
                            result = false;
                            break;
                    }

                    // An entry is added only when its generator succeeded and returned an object.
                    if (result && voltageData != null)
                    {
                        pCurrentTuningConfigDatas.Add(voltageData);
                    }
                }

                // Post-processing runs on the finished list: editability first, then relative
                // links. result is set to true however many registers were skipped, so true means
                // the pass finished without an exception, not that every register was read.
                this.SetupEditable4VoltageData(ref pCurrentTuningConfigDatas);
                this.SetupRelative4VoltageData(ref pCurrentTuningConfigDatas);

                result = true;
            }
            catch
            {
                // Any exception, from the SMBus calls or the mutex, becomes false; entries added
                // before it stay in the caller's list.
                result = false;
            }
            finally
            {
                // The mutex is released and closed whenever it was created, including after an
                // exception, so other holders of the same name are not left waiting.
                if (storageAccessMutexObject != null)
                {
                    storageAccessMutexObject.ReleaseMutex();

                    storageAccessMutexObject.Close();
                    storageAccessMutexObject = null;
                }
            }

            return result;
        }

        /// <summary>
        /// Write tuning configuration item objects whose type field value is 10 (voltage).
        /// </summary>
        /// 
        /// <param name="newSaveTuningConfigDatas">Assign save tuning configuration item object.</param>
        /// 
        /// <returns>Returns with true for successful. Otherwise the return value is false.</returns>
        /// <remarks>
        /// For updating data stored in voltage regulator must cling to EasyMethods specification.
        /// </remarks>
        public override bool Write(List<SaveTunningConfigData> newSaveTuningConfigDatas)
        {
            bool result = false;
            bool writeFailed = false;
            int tmpFindPowerRegisterObjectIndex = -1;
            bool newCreate = false;
            Mutex storageAccessMutexObject = null;
            bool initialOwner = false;

            // Null or empty input and an unready regulator give false without touching the device
            // or the mutex.
            if (newSaveTuningConfigDatas == null || newSaveTuningConfigDatas.Count == 0) { return result; }
            if (!this.IsSupported) { return result; }
            if (this.m_powerRegisters == null) { return result; }
            if (this.m_powerRegisters.Count == 0) { return result; }
            if (this.m_smbusCommandManager == null) { return result; }

            try
            {
                if (!string.IsNullOrEmpty(this.MutexName) || !string.IsNullOrWhiteSpace(this.MutexName))
                {
                    storageAccessMutexObject = new Mutex(initialOwner, this.MutexName, out newCreate);
                    if (!(initialOwner && newCreate))
                    {
                        storageAccessMutexObject.WaitOne();
                    }
                }

                // Entries are written in list order under one hold of the mutex. If no entry
                // matches a register, the call still returns true.
                foreach (SaveTunningConfigData saveTuningConfigDataItem in newSaveTuningConfigDatas)
                {
                    // Only entries whose Type converts to the Voltage application ID are handled;
                    // others are skipped silently.
                    if ((TuningApplicationIdEnum)saveTuningConfigDataItem.Type != TuningApplicationIdEnum.Voltage) { continue; }

                    // The register is matched by the entry's ApplicationId; an entry with no
                    // matching register is skipped and is not counted as a failure.
                    tmpFindPowerRegisterObjectIndex = PowerRegisterFinder.IndexOf(this.m_powerRegisters, saveTuningConfigDataItem.ApplicationId);
                    if (tmpFindPowerRegisterObjectIndex == -1) { continue; }

                    // The register's formula type selects the writer: computed formulas go through
                    // the access-mode dispatcher, index lookup formulas through the index writer.
                    switch (this.m_powerRegisters[tmpFindPowerRegisterObjectIndex].FormulaType)
                    {
                        case PowerRegisterFomular.PowerRegisterFormulaTypes.LeftShift1bitFirstArrayAndAddTogether:
                        case PowerRegisterFomular.PowerRegisterFormulaTypes.MultiplyBySteping:
                        case PowerRegisterFomular.PowerRegisterFormulaTypes.MultiplyBySteping5:
                        case PowerRegisterFomular.PowerRegisterFormulaTypes.MultiplyBySteping10:
                            result = this.Write2PowerRegister(this.m_powerRegisters[tmpFindPowerRegisterObjectIndex], saveTuningConfigDataItem);
                            // A failed write marks the whole call as failed but does not stop the
                            // loop, so later entries are still written.
                            if (!result) { writeFailed = true; continue; }
                            break;

                        case PowerRegisterFomular.PowerRegisterFormulaTypes.IndexNumericLookupTable:
                        case PowerRegisterFomular.PowerRegisterFormulaTypes.IndexNumericLookupTableBySteping5:
                            result = this.Write2PowerRegister4IndexNumericLookupTable(this.m_powerRegisters[tmpFindPowerRegisterObjectIndex], saveTuningConfigDataItem);
                            if (!result) { writeFailed = true; }
                            break;

                        // Lookup-table registers and unknown formula types are skipped here
                        // without marking a failure.
                        case PowerRegisterFomular.PowerRegisterFormulaTypes.LookupTable:
                        default:
                            continue;
                    }
                }

                // False when the write of a matched entry failed.
                result = !writeFailed;
            }
            catch
            {
                // An exception after some entries were written returns false while those writes
                // stay on the device.
                result = false;
            }
            finally
            {
                if (storageAccessMutexObject != null)
                {
                    storageAccessMutexObject.ReleaseMutex();

                    storageAccessMutexObject.Close();
                    storageAccessMutexObject = null;
                }
            }

            return result;
        } 

        /// <summary>
        /// Decides which voltage entry stays editable: 2 after construction, 1 once
        /// SetupEditable4VoltageData finds the DVID mode entry in use. With 1 the VCore entry is
        /// made read-only, otherwise the DVID mode entry is.
        /// </summary>
        protected int VCoreDVIDMode { get; set; }

#region Write voltage data to specified device address for Intel platform

        /// <summary>
        /// This method is used for updating vendor smbus register parameter value.
        /// </summary>
        /// 
        /// <param name="sourcePowerRegister">Assign power register object.</param>
        /// <param name="newPowerValues">Assign console specified update power register parameter values.</param>
        /// 
        /// <returns>Returns with true for successful. Otherwise return value is false.</returns> 
        protected override bool Write2PowerRegister(PowerRegister sourcePowerRegister, List<byte> newPowerValues)
        {
            // Writes byte register values. The two-value formula writes both bytes unmasked to the
            // first two setting addresses; the other formulas do a read-modify-write per setting
            // address, keeping the bits outside ValueMask.
            bool result = false;
            byte registerCurrentValue = 0;
            int tmpValue = 0;
            int tmpShiftIndex = 0;

            // Empty values, a register with no setting addresses or a read-only register give
            // false before any bus access.
            if (newPowerValues.Count == 0) { return result; }
            if (sourcePowerRegister.SettingAddress.Count == 0) { return result; }
            if (sourcePowerRegister.IsReadOnly) { return result; }

            try
            {
                switch (sourcePowerRegister.FormulaType)
                {
                    case PowerRegisterFomular.PowerRegisterFormulaTypes.LeftShift1bitFirstArrayAndAddTogether:
                        // This formula needs exactly two values; any other count leaves result
                        // false with nothing written. The second write is attempted only after the
                        // first succeeded, and no page switch or masking is done.
                        if (newPowerValues.Count == 2)
                        {
                            result = this.m_smbusCommandManager.WriteByte(sourcePowerRegister.SlaveAddress, sourcePowerRegister.SettingAddress[0].Address, newPowerValues[0]);
                            if (result)
                            {
                                result = this.m_smbusCommandManager.WriteByte(sourcePowerRegister.SlaveAddress, sourcePowerRegister.SettingAddress[1].Address, newPowerValues[1]);
                            }

                            // For the four listed chip models AckISVLoltage runs after the pair of
                            // writes, even when a write failed; its outcome does not change
                            // result.
                            if(sourcePowerRegister.ChipModel == PowerRegisterModels.ISL69133 ||
                                sourcePowerRegister.ChipModel == PowerRegisterModels.ISL69138 ||
                                sourcePowerRegister.ChipModel == PowerRegisterModels.ISL95866_VRA ||
                                sourcePowerRegister.ChipModel == PowerRegisterModels.ISL95866_VRB)
                            {
                                AckISVLoltage(sourcePowerRegister);
                            }                      
                        }
                        break;

                    case PowerRegisterFomular.PowerRegisterFormulaTypes.MultiplyBySteping:
                    case PowerRegisterFomular.PowerRegisterFormulaTypes.MultiplyBySteping5:
                    case PowerRegisterFomular.PowerRegisterFormulaTypes.MultiplyBySteping10:
                    case PowerRegisterFomular.PowerRegisterFormulaTypes.IndexNumericLookupTable:
                    case PowerRegisterFomular.PowerRegisterFormulaTypes.IndexNumericLookupTableBySteping5:
                        // Each setting address pairs with the value at the same index, so
                        // newPowerValues needs at least as many items as there are setting
                        // addresses; a shorter list throws, which the catch turns into false after
                        // earlier addresses were already written.
                        for (int powerAddressIndex = 0; powerAddressIndex < sourcePowerRegister.SettingAddress.Count; powerAddressIndex++)
                        {
                            if (sourcePowerRegister.PageCommandLocation != PowerRegisterPageCommandLocations.NULL)
                            {
                                this.SwitchPage(sourcePowerRegister);
                            }

                            // A failed read returns false at once; addresses written earlier in
                            // this loop keep their new values.
                            result = this.m_smbusCommandManager.ReadByte(sourcePowerRegister.SlaveAddress, sourcePowerRegister.SettingAddress[powerAddressIndex].Address, out registerCurrentValue);
                            if (!result) { return result; }

                            // ~ValueMask & 0xFF keeps only the bits outside the mask, so the AND
                            // clears the field and preserves the rest. For mask 0x0F and current
                            // 0xA7: ~0x0F & 0xFF = 0xF0, and 0xA7 & 0xF0 = 0xA0.
                            tmpValue = Convert.ToByte(~sourcePowerRegister.SettingAddress[powerAddressIndex].ValueMask & 0xFF);
                            registerCurrentValue &= Convert.ToByte(tmpValue);

                            // The new value is shifted by the index IndexOfBitSet returns for the
                            // mask, placing it inside the field; a negative index leaves it
                            // unshifted. If the helper returns 4 for mask 0xF0, a value of 0x3
                            // becomes 0x30.
                            tmpShiftIndex = BitWiseHelper.IndexOfBitSet(sourcePowerRegister.SettingAddress[powerAddressIndex].ValueMask);
                            if (tmpShiftIndex >= 0)
                            {
                                newPowerValues[powerAddressIndex] <<= tmpShiftIndex;
                            }

                            // Merging with the preserved bits gives the final byte: kept bits 0x07
                            // with shifted value 0x30 write 0x37. The caller's list entry is
                            // overwritten in place, so the list holds merged values afterwards.
                            newPowerValues[powerAddressIndex] |= registerCurrentValue;

                            // result holds the outcome of the latest write, and the next iteration
                            // replaces it.
                            result = this.m_smbusCommandManager.WriteByte(sourcePowerRegister.SlaveAddress, sourcePowerRegister.SettingAddress[powerAddressIndex].Address, newPowerValues[powerAddressIndex]);

                            // The acknowledgement follows each single address write for the four
                            // listed models, not only the last one.
                            if (sourcePowerRegister.ChipModel == PowerRegisterModels.ISL69133 || 
                                sourcePowerRegister.ChipModel == PowerRegisterModels.ISL69138||
                                sourcePowerRegister.ChipModel == PowerRegisterModels.ISL95866_VRA ||
                                sourcePowerRegister.ChipModel == PowerRegisterModels.ISL95866_VRB)
                            {
                                AckISVLoltage(sourcePowerRegister);
                            }
                        }
                        break;
                    default:
                        result = false;
                        break;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Write voltage data to specified device address.
        /// </summary>
        /// 
        /// <param name="sourcePowerRegister">Assign power register object.</param>
        /// <param name="newPowerValues">Assign console specified update power register parameter values.</param>
        /// 
        /// <returns>Returns with true for successful. Otherwise return value is false.</returns>
        protected override bool Write2PowerRegister(PowerRegister sourcePowerRegister, List<ushort> newPowerValues)
        {
            // Word-wide counterpart of the byte version, using ReadWord and WriteWord with a
            // 16-bit mask; here only the first two listed chip models receive AckISVLoltage.
            bool result = false;
            ushort registerCurrentValue = 0;
            int tmpValue = 0;
            int tmpShiftIndex = 0;

            if (newPowerValues.Count == 0) { return result; }
            if (sourcePowerRegister.SettingAddress.Count == 0) { return result; }
            if (sourcePowerRegister.IsReadOnly) { return result; }

            try
            {
                switch (sourcePowerRegister.FormulaType)
                {
                    case PowerRegisterFomular.PowerRegisterFormulaTypes.LeftShift1bitFirstArrayAndAddTogether:
                        // As in the byte version, exactly two words are required and they are
                        // written unmasked, the second only after the first succeeded.
                        if (newPowerValues.Count == 2)
                        {
                            result = this.m_smbusCommandManager.WriteWord(sourcePowerRegister.SlaveAddress, sourcePowerRegister.SettingAddress[0].Address, newPowerValues[0]);
                            if (result)
                            {
                                result = this.m_smbusCommandManager.WriteWord(sourcePowerRegister.SlaveAddress, sourcePowerRegister.SettingAddress[1].Address, newPowerValues[1]);
                            }
                            if (sourcePowerRegister.ChipModel == PowerRegisterModels.ISL69133 || sourcePowerRegister.ChipModel == PowerRegisterModels.ISL69138)
                            {
                                AckISVLoltage(sourcePowerRegister);
                            }                            
                        }
                        break;

                    case PowerRegisterFomular.PowerRegisterFormulaTypes.MultiplyBySteping:
                    case PowerRegisterFomular.PowerRegisterFormulaTypes.MultiplyBySteping5:
                    case PowerRegisterFomular.PowerRegisterFormulaTypes.MultiplyBySteping10:
                    case PowerRegisterFomular.PowerRegisterFormulaTypes.IndexNumericLookupTable:
                    case PowerRegisterFomular.PowerRegisterFormulaTypes.IndexNumericLookupTableBySteping5:
                        for (int powerAddressIndex = 0; powerAddressIndex < sourcePowerRegister.SettingAddress.Count; powerAddressIndex++)
                        {
                            if (sourcePowerRegister.PageCommandLocation != PowerRegisterPageCommandLocations.NULL)
                            {
                                this.SwitchPage(sourcePowerRegister);
                            }

                            result = this.m_smbusCommandManager.ReadWord(sourcePowerRegister.SlaveAddress, sourcePowerRegister.SettingAddress[powerAddressIndex].Address, out registerCurrentValue);
                            if (!result) { return result; }

                            // ~ValueMask & 0xFFFF clears the field and keeps the other bits of the
                            // word: for mask 0x0FF0 and current 0x1234, ~0x0FF0 & 0xFFFF = 0xF00F
                            // and the kept part is 0x1004.
                            tmpValue = Convert.ToUInt16(~sourcePowerRegister.SettingAddress[powerAddressIndex].ValueMask & 0xFFFF);
                            registerCurrentValue &= Convert.ToUInt16(tmpValue);

                            tmpShiftIndex = BitWiseHelper.IndexOfBitSet(sourcePowerRegister.SettingAddress[powerAddressIndex].ValueMask);
                            if (tmpShiftIndex >= 0)
                            {
                                // Shifted into the field as in the byte version; the merged word
                                // replaces the caller's list entry before it is written.
                                newPowerValues[powerAddressIndex] <<= tmpShiftIndex;
                            }

                            newPowerValues[powerAddressIndex] |= registerCurrentValue;

                            result = this.m_smbusCommandManager.WriteWord(sourcePowerRegister.SlaveAddress, sourcePowerRegister.SettingAddress[powerAddressIndex].Address, newPowerValues[powerAddressIndex]);

                            if (sourcePowerRegister.ChipModel == PowerRegisterModels.ISL69133 || sourcePowerRegister.ChipModel == PowerRegisterModels.ISL69138)
                            {
                                AckISVLoltage(sourcePowerRegister);
                            }
                        }
                        break;

                    default:
                        result = false;
                        break;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        } 
#endregion

        /// <summary>
        /// This method is used for initializing list object stored powe rregister object.
        /// </summary> 
        /// 
        /// <param name="targetGroupId">The specified parameter is used for retrieving supported power register.</param> 
        /// <param name="pCurrentPowerRegisters">The specified parameter is stored supported power register object.</param> 
        /// 
        /// <returns>Returns with true for successful. Otherwise the return value is false.</returns>
        /// 
        /// <remarks>
        ///  About ISL69138_09 power register, due to BIOS not exist group number field descritption is based on EasyMethods_v1.4 specification.
        /// </remarks>
        private bool InitPowerRegisterObject(EasyVoltageGroupIdentification targetGroupId, ref List<PowerRegister> pCurrentPowerRegisters)
        {
            // Maps a known group identification to the placement table whose Read fills the list;
            // an unmapped group gives false and leaves the list as it was.
            bool result = false;

            switch (targetGroupId)
            {
                // These four groups share one placement table.
                case EasyVoltageGroupIdentification.StandardQi:
                case EasyVoltageGroupIdentification.Generic5Pin5PhaseDoublerISL69138:
                case EasyVoltageGroupIdentification.Generic4Pin7PhaseDoublerISL69138:
                case EasyVoltageGroupIdentification.Generic5Pin7PhaseDoublerISL69138:
                    result = new ISL69138PowerRegisterPlacementManagement().Read(ref pCurrentPowerRegisters);
                    break;

                case EasyVoltageGroupIdentification.Generic5Pin5PhaseDoublerISL69158:
                    result = new ISL69138_09PowerRegisterPlacementManagement().Read(ref pCurrentPowerRegisters);
                    break;

                // A raw group value with no named member selects the third placement table.
                case (EasyVoltageGroupIdentification)29904:
                    result = new ISL95866PowerRegisterPlacementManagement().Read(ref pCurrentPowerRegisters);
                    break;

                default:
                    result = false;
                    break;
            }

            return result;
        }

        /// <summary>
        /// This method is used for initializing list object stored power register object.
        /// </summary>
        /// 
        /// <param name="targetGroupNumber">The specified parameter is used for retrieving supported power register.</param> 
        /// <param name="pCurrentPowerRegisters">The specified parameter is stored supported power register object.</param> 
        /// 
        /// <returns>Returns with true for successful. Otherwise the return value is false.</returns> 
        /// 
        /// <remarks>
        ///  About Generic5Pin5PhaseDoublerISL69158 power register, due to BIOS not exist group number field descritption is based on EasyMethods_v1.4 specification.
        /// </remarks>
        private bool InitPowerRegisterObject(uint targetGroupNumber, ref List<PowerRegister> pCurrentPowerRegisters)
        {
            bool result = false;
            EasyVoltageGroupIdentification convertResult = 0;
            
            // A converted value of 0 skips the group lookup. The probe-based fallback runs
            // whenever the group path did not succeed: after a 0 result, an unmapped group or a
            // failed table read.
            convertResult = EasyVoltageGroupIdentificationConverter.To(targetGroupNumber);
            if (convertResult != 0)
            {
                result = this.InitPowerRegisterObject(convertResult, ref pCurrentPowerRegisters);
            }

            if (result) { return result; }
            result = this.InitPowerRegisterObject(ref pCurrentPowerRegisters);

            return result;
        }

        /// <summary>
        /// This method is used for initializing list object stored power register object.
        /// </summary>
        /// 
        /// <param name="pCurrentPowerRegisters">The specified parameter is stored supported power register object.</param> 
        /// 
        /// <returns>Returns with true for successful. Otherwise the return value is false.</returns>
        private bool InitPowerRegisterObject(ref List<PowerRegister> pCurrentPowerRegisters)
        {
            bool result = false;

            // The vendor finder is asked whether data at the given arguments decodes in byte mode;
            // if so the first placement table is read, otherwise the third. This path always
            // attempts a table read, so its result is that read's result.
            if (PowerManagementVendorFinder.Instance.IsDecodeData(0x8C, 0x20, PowerRegisterAccessModes.Byte))
            {
                result = new ISL69138PowerRegisterPlacementManagement().Read(ref pCurrentPowerRegisters);
            }
            else
            {
                result = new ISL95866PowerRegisterPlacementManagement().Read(ref pCurrentPowerRegisters);
            }
            
            return result;
        }

#region Write voltage data to specified device address for Intel platform

        /// <summary>
        /// Write2PowerRegister.
        /// </summary>
        private bool Write2PowerRegister(PowerRegister sourcePowerRegister, SaveTunningConfigData sourceSaveTunningConfigData)
        {
            bool result = false;

            // Dispatches by access mode; any mode other than Byte or Word leaves result false.
            switch (sourcePowerRegister.AccessMode)
            {
                case PowerRegisterAccessModes.Byte:
                    result = this.WriteByte2PowerRegister(sourcePowerRegister, sourceSaveTunningConfigData);
                    break;

                case PowerRegisterAccessModes.Word:
                    result = this.WriteWord2PowerRegister(sourcePowerRegister, sourceSaveTunningConfigData);
                    break;
            }

            return result;
        }

        /// <summary>
        /// WriteByte2PowerRegister
        /// </summary>
        private bool WriteByte2PowerRegister(PowerRegister sourcePowerRegister, SaveTunningConfigData sourceSaveTunningConfigData)
        {
            bool result = false;
            double calculatedValue = 0;
            List<byte> registerValue = null;

            // This statement is used for per processing the specified parameters.
            if (sourcePowerRegister.AccessMode != PowerRegisterAccessModes.Byte) { return result; }
            registerValue = new List<byte>();

            // A saved value of 0 is rejected without any bus access. Otherwise it is scaled to
            // real units by dividing by DefaultPrecision, then the register's BaseValue is
            // subtracted before the formula calculator turns it into raw bytes: if
            // DefaultPrecision is 1000, a saved 1250 with a base value of 0.5 gives 0.75.
            if (sourceSaveTunningConfigData.CurrentValue > 0)
            {
                calculatedValue = Convert.ToDouble(sourceSaveTunningConfigData.CurrentValue) / TuningValueRangeConvertor.DefaultPrecision;
                calculatedValue -= sourcePowerRegister.ValueRange.BaseValue;
                result = PowerRegisterFormulaCalculator.CalculateRegisterValue(sourcePowerRegister, calculatedValue, ref registerValue);
                if (!result) { return result; }

                // base calls the base class implementation, not the read-modify-write override in
                // this class.
                result = base.Write2PowerRegister(sourcePowerRegister, registerValue);
            }
            else
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// WriteWord2PowerRegister
        /// </summary>
        private bool WriteWord2PowerRegister(PowerRegister sourcePowerRegister, SaveTunningConfigData sourceSaveTunningConfigData)
        {
            bool result = false;
            double calculatedValue = 0;
            List<ushort> registerValue = null;

            registerValue = new List<ushort>();

            // Same scaling as the byte path except that no base value is subtracted; the access
            // mode is not rechecked because the dispatcher already chose Word.
            if (sourceSaveTunningConfigData.CurrentValue > 0)
            {
                calculatedValue = Convert.ToDouble(sourceSaveTunningConfigData.CurrentValue) / TuningValueRangeConvertor.DefaultPrecision;
                result = PowerRegisterFormulaCalculator.CalculateRegisterValue(sourcePowerRegister, calculatedValue, ref registerValue);
                if (!result) { return result; }

                result = base.Write2PowerRegister(sourcePowerRegister, registerValue);
            }
            else
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Write2PowerRegister4IndexNumericLookupTable.
        /// </summary>
        /// <remarks>
        /// If power register formula type is Norrano::VeldeNo::PowerManagement::PowerRegisterFomular::PowerRegisterFormulaTypes::IndexNumericLookupTable, then use index numeric lookup table to retrieve the voltage index to write.
        /// </remarks>
        private bool Write2PowerRegister4IndexNumericLookupTable(PowerRegister sourcePowerRegister, SaveTunningConfigData sourceSaveTunningConfigData)
        {
            bool result = false;
            uint retrievedVoltageIndex = 0;

            // Registers with DVID pick the index by stepping from the default's position in the
            // table; others look the scaled value up directly. Any lookup failure returns before
            // the bus is touched.
            if (sourcePowerRegister.IsDVIDExist)
            {
                result = this.RetrieveVoltageIndex4IndexNumericLookupTableWithDVIDBaseValueExist(sourcePowerRegister, sourceSaveTunningConfigData, out retrievedVoltageIndex);
                if (!result) { return result; }
            }
            else
            {
                result = this.RetrieveVoltageIndex4IndexNumericLookupTable(sourcePowerRegister, sourceSaveTunningConfigData, out retrievedVoltageIndex);
                if (!result) { return result; }
            }

            switch (sourcePowerRegister.AccessMode)
            {
                case PowerRegisterAccessModes.Byte:
                    // Convert.ToByte throws for an index above 255, and ToUInt16 above 65535; the
                    // exception reaches Write's catch and the call reports false.
                    result = base.Write2PowerRegister(sourcePowerRegister, Convert.ToByte(retrievedVoltageIndex));
                    break;

                case PowerRegisterAccessModes.Word:
                    result = base.Write2PowerRegister(sourcePowerRegister, Convert.ToUInt16(retrievedVoltageIndex));
                    break;
            }

            // The acknowledgement runs after the write for the two listed models, whether or not
            // the write succeeded.
            if (sourcePowerRegister.ChipModel == PowerRegisterModels.ISL69133 || sourcePowerRegister.ChipModel == PowerRegisterModels.ISL69138)
            {
                AckISVLoltage(sourcePowerRegister);
            }

            return result;
        }

        /// <summary>
        /// RetrieveVoltageIndex4IndexNumericLookupTable
        /// </summary>
        private bool RetrieveVoltageIndex4IndexNumericLookupTable(PowerRegister sourcePowerRegister, SaveTunningConfigData sourceSaveTunningConfigData, out uint destinationVoltageIndex)
        {
            bool result = false;
            double settingValue = 0;
            List<IndexNumericLookupItem> tmpIndexNumericLookupItems = null;
            int tmpIndex = 0;

            destinationVoltageIndex = 0;

            // Builds the index-to-value table for the register, scales the saved value by
            // DefaultPrecision and takes the table item matching it. A failed table build, an
            // empty table or an out-of-range position gives false with index 0.
            tmpIndexNumericLookupItems = new List<IndexNumericLookupItem>();
            result = IndexNumericLookupTableConvertor.GenerateTable(sourcePowerRegister, ref tmpIndexNumericLookupItems);
            if (!result) { return result; }

            if (tmpIndexNumericLookupItems.Count == 0) { return result; }
            settingValue = Convert.ToDouble(sourceSaveTunningConfigData.CurrentValue) / TuningValueRangeConvertor.DefaultPrecision;
            // result is reset because a successful table build alone must not count as a match.
            result = false;
            tmpIndex = IndexNumericLookupItemFinder.IndexOf(tmpIndexNumericLookupItems, settingValue);
            if (tmpIndex < 0) { return result; }
            if (tmpIndex >= tmpIndexNumericLookupItems.Count) { return result; }

            result = true;
            destinationVoltageIndex = tmpIndexNumericLookupItems[tmpIndex].Index;

            return result;
        }

        /// <summary>
        /// Finds the index to write by moving from the table position of the register's default by
        /// whole increments, for registers that carry DVID.
        /// </summary>
        private bool RetrieveVoltageIndex4IndexNumericLookupTableWithDVIDBaseValueExist(PowerRegister sourcePowerRegister, SaveTunningConfigData sourceSaveTunningConfigData, out uint destinationVoltageIndex)
        {
            bool result = false;
            TuningConfigData tmpTuningConfigData = null;
            uint moveStepCount = 0;
            List<IndexNumericLookupItem> tmpIndexNumericLookupItems = null;
            int tmpIndex = 0;
            int retrieveVoltageIndex = 0;

            destinationVoltageIndex = 0;

            if (!sourcePowerRegister.IsDVIDExist) { return result; }
            // Generating an entry from raw value 0 supplies the entry's default and increment used
            // below.
            result = this.GenerateVoltageIndexNumericLookupTable4DVIDBaseValueExist(sourcePowerRegister, 0x00, out tmpTuningConfigData);
            if (!result) { return result; }
            if (tmpTuningConfigData == null) { return result; }

            // When the saved value equals the default, or the increment is 0, the method succeeds
            // with index 0, so the caller writes raw index 0.
            if (tmpTuningConfigData.DefaultValue == sourceSaveTunningConfigData.CurrentValue)
            {
                result = true;

                return result;
            }

            if (tmpTuningConfigData.ValueRanges.Count == 0) { return result; }
            if (tmpTuningConfigData.ValueRanges[0].Increment == 0)
            {
                result = true;
                return result;
            }

            tmpIndexNumericLookupItems = new List<IndexNumericLookupItem>();
            result = IndexNumericLookupTableConvertor.GenerateTable(sourcePowerRegister, ref tmpIndexNumericLookupItems);
            if (!result) { return result; }
            if (tmpIndexNumericLookupItems.Count == 0) { return result; }

            // The starting position is the table item matching the register's
            // ValueRange.DefaultValue; no match gives false.
            tmpIndex = IndexNumericLookupItemFinder.IndexOf(tmpIndexNumericLookupItems, sourcePowerRegister.ValueRange.DefaultValue);
            if (tmpIndex < 0) { return false; }

            // Steps are whole increments, truncated by integer division. For default 1000,
            // increment 100 and saved 1350 the step count is 3; with the default at position 10
            // the result is position 13, and a saved 700 gives position 7.
            if (sourceSaveTunningConfigData.CurrentValue > tmpTuningConfigData.DefaultValue)
            {
                moveStepCount = (sourceSaveTunningConfigData.CurrentValue - tmpTuningConfigData.DefaultValue) / tmpTuningConfigData.ValueRanges[0].Increment;
                retrieveVoltageIndex = tmpIndex + Convert.ToInt32(moveStepCount);
            }
            else
            {
                moveStepCount = (tmpTuningConfigData.DefaultValue - sourceSaveTunningConfigData.CurrentValue) / tmpTuningConfigData.ValueRanges[0].Increment;
                retrieveVoltageIndex = tmpIndex - Convert.ToInt32(moveStepCount);
            }

            // A position outside the table gives false rather than being clamped to the nearest
            // end.
            if (retrieveVoltageIndex < 0 || retrieveVoltageIndex >= tmpIndexNumericLookupItems.Count)
            {
                result = false;
                return result;
            }

            result = true;
            destinationVoltageIndex = tmpIndexNumericLookupItems[retrieveVoltageIndex].Index;

            return result;
        }
#endregion

#region Setup tuning configuration item special field value

        /// <summary>
        /// Setup editable field (Is Editable) for tuning configuration item voltage data.
        /// </summary>
        /// <remarks>
        /// There are two types of voltage adjustment for Intel platform， one is static voltage and another is adptive voltage. <br />
        /// Static voltage is a vcore voltage value located within the EasyMethod specification ExtremeTABLE format. <br />
        /// Static voltage is a field [DVID Mode] value located within the EasyMethod specification ExtremeTABLE format. <br />
        /// And also ratio value, when ratio value is over 39, adaptive voltage will enable automatically.<br />
        /// Static voltage is a single setting description value. Adaptive voltage is a vcore offset value located within the EasyMethod specification ExtremeTABLE format.<br />
        /// [ TYPE currentValue defaultValue precision flags tuningstep defaultStep unit minStep maxStep offset formatstr ]<br />
        /// [ int 0x00005996 0x00006854 1000.000 0 1 1 V 0 5 0 %0.3f ]
        /// 
        /// Standard setting:
        /// Voltage field description:<br />
        /// [ TYPE currentValue defaultValue precision flags tuningstep defaultStep unit minStep maxStep offset formatstr ]<br />
        /// [ int 5996 5996 1000000.000 2 1 1 V 0 1104 0 %0.3f ]<br />
        /// DVID mode field description:<br />
        /// [ TYPE currentValue defaultValue precision flags tuningstep defaultStep unit minStep maxStep offset formatstr ]<br />
        /// [ int 0x00000000 0x00000000 1.000 0 1 1 2 0 2 0 %d ]<br />
        /// Setup class variable VCoreDVIDMode's value is 1.<br />
        /// 
        /// Adaptive setting:
        /// Voltage field description:<br />
        /// [ TYPE currentValue defaultValue precision flags tuningstep defaultStep unit minStep maxStep offset formatstr ]<br />
        /// [ int 90000 5996 1000000.000 2 1 1 V 0 1104 0 %0.3f ]<br />
        /// DVID mode field description:<br /> 
        /// [ TYPE currentValue defaultValue precision flags tuningstep defaultStep unit minStep maxStep offset formatstr ]<br />
        /// [ int 1 1 1.000 0 0 1 2 0 2 0 %d ]<br />
        /// Setup class variable VCoreDVIDMode’s value is 2.<br />
        /// </remarks>
        private void SetupEditable4VoltageData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            // The first loop sets a flag once any VCore entry shows its default or 90000; a DVID
            // mode entry that differs from its default then switches VCoreDVIDMode to 1. The flag
            // is checked as entries are visited, so a DVID mode entry listed before the VCore
            // entry does not see it, and the flag is never cleared.
            bool storeCheckResult = false;

            if (pTunningConfigDatas == null) { return; }
            if (pTunningConfigDatas.Count == 0) { return; }

            foreach(TuningConfigData tuningConfigDataItem in pTunningConfigDatas)
            {
                if(tuningConfigDataItem.ApplicationId == (int)TuningApplicationIdEnum.VCore)
                {
                    if(tuningConfigDataItem.CurrentValue == tuningConfigDataItem.DefaultValue || tuningConfigDataItem.CurrentValue == 90000)
                    {
                        storeCheckResult = true;
                    }
                }

                if(tuningConfigDataItem.ApplicationId == (int)TuningApplicationIdEnum.DVIDMode && tuningConfigDataItem.CurrentValue != tuningConfigDataItem.DefaultValue)
                {
                    if(storeCheckResult)
                    {
                        this.VCoreDVIDMode = 1;
                    }
                }
            }

            // Entries are only made read-only here, never editable: in mode 1 the VCore entry,
            // otherwise the DVID mode entry. Since the mode is not set back to 2 in this class,
            // once it is 1 later reads keep the VCore entry locked.
            foreach (TuningConfigData tuningConfigDataItem in pTunningConfigDatas)
            {
                switch (tuningConfigDataItem.ApplicationId)
                {
                    case (int)TuningApplicationIdEnum.VCore:
                        if (this.VCoreDVIDMode == 1) { tuningConfigDataItem.IsEditable = false; }
                        break;

                    case (int)TuningApplicationIdEnum.DVIDMode:
                        if (this.VCoreDVIDMode != 1) { tuningConfigDataItem.IsEditable = false; }
                        break;
                }
            }
        }

        /// <summary>
        /// Setup relative value.
        /// </summary>
        /// <remarks>
        ///  Voltage use relative voltage value which used application ID is equaled 16.<br />
        ///  Phase use relative phase value which used application ID is equaled 21.
        /// </remarks> 
        private void SetupRelative4VoltageData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            int findVoltageIndex = 0;
            int findRelativeVoltageIndex = 0;

            if (pTunningConfigDatas == null) { return; }
            if (pTunningConfigDatas.Count == 0) { return; }

            // A pair is linked only when both IDs are present; the first entry then stores the
            // second entry's ApplicationId, and nothing changes otherwise.
            findVoltageIndex = FindData.IndexOf(VoltageApplicationId, ref pTunningConfigDatas);
            if (findVoltageIndex != -1)
            {
                findRelativeVoltageIndex = FindData.IndexOf(RelativeVoltageApplicationId, ref pTunningConfigDatas);
                if (findRelativeVoltageIndex != -1)
                {
                    TuningConfigData voltageData = pTunningConfigDatas[findVoltageIndex];
                    TuningConfigData relativeVoltageData = pTunningConfigDatas[findRelativeVoltageIndex];
                    if (voltageData != null && relativeVoltageData != null)
                    {
                        voltageData.ApplicationId4Relative = relativeVoltageData.ApplicationId;
                    }
                }
            }

            // The same search variables are reused for the phase pair, with the same rule as the
            // voltage pair.
            findVoltageIndex = FindData.IndexOf(PhaseApplicationId, ref pTunningConfigDatas);
            if (findVoltageIndex != -1)
            {
                findRelativeVoltageIndex = FindData.IndexOf(RelativePhaseApplicationId, ref pTunningConfigDatas);
                if (findRelativeVoltageIndex != -1)
                {
                    TuningConfigData voltageData = pTunningConfigDatas[findVoltageIndex];
                    TuningConfigData relativeVoltageData = pTunningConfigDatas[findRelativeVoltageIndex];
                    if (voltageData != null && relativeVoltageData != null)
                    {
                        voltageData.ApplicationId4Relative = relativeVoltageData.ApplicationId;
                    }
                }
            }
        }
#endregion
    }
}
