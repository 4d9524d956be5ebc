/*
 * Reads and writes voltage settings on IR35201-based regulators over SMBus, turning raw register
 * bytes into TuningConfigData and converting saved values back into register bytes. The
 * constructor resolves the SMBus base address and loads the register layout for the voltage group,
 * and only a fully built instance is marked supported. Read and Write each take the named mutex
 * when one is set, call UnlockPassword, do their register I/O, and call LockPassword only if the
 * unlock step reported it. After reading, the voltage items are post-processed to decide which
 * Vcore static-VID fields are editable and to pair low and high values.
 */
namespace Norrano.VeldeNo.PowerManagement.Voltage.Intel
{
    using Norrano.ComputerSystemHardware.BIOS.EasyMethods.GroupNumber.Intel;
    using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;
    using Norrano.VeldeNo.Common;
    using Norrano.VeldeNo.PowerManagement;
    using Norrano.VeldeNo.PowerManagement.InternationalRectifier.Security;
    using Norrano.VeldeNo.PowerManagement.PowerRegisterFomular;
    using Norrano.VeldeNo.PowerManagement.Voltage.Intel.BasinFalls;
    using System;
    using System.Collections.Generic;
    using System.Threading;

    /// <summary>
    /// Each byte read goes through the SMBusCommand made in the constructor, and each byte write
    /// goes through the inherited Write2PowerRegister overloads.
    /// </summary>
    public class IntelPlatformIRVoltageRegulator : IntelBaseVoltageRegulator
    {
        /// <summary>
        /// Both arguments are zero, so the SMBus base address is read from the platform and group
        /// number 0 is passed to the group converter.
        /// </summary>
        public IntelPlatformIRVoltageRegulator()
            : this(0, 0)
        {
        }

        public IntelPlatformIRVoltageRegulator(uint targetSMBusBaseAddress)
            : this(targetSMBusBaseAddress, 0)
        {
        }

        /// <summary>
        /// Each early return leaves IsSupported not set to true and some fields null, which Read
        /// and Write check before touching hardware.
        /// </summary>
        public IntelPlatformIRVoltageRegulator(uint targetSMBusBaseAddress, uint targetGroupNumber)
        {
            uint ownSMBusBasevalue = 0;
            EasyVoltageGroupNumber = targetGroupNumber;

            // A zero address means the base address is read from the platform instead.
            if (targetSMBusBaseAddress == 0)
            {
                if (!SMBusBaseAddress.Instance.Read(true, out ownSMBusBasevalue))
                {
                    // The base address could not be read, so m_smbusCommandManager stays null and
                    // Read and Write return false.
                    return;
                }
            }
            else
            {
                ownSMBusBasevalue = targetSMBusBaseAddress;
            }
            m_smbusCommandManager = new SMBusCommand(ownSMBusBasevalue);

            m_powerRegisters = new List<PowerRegister>();
            // An unknown group or a failed layout load ends construction here.
            if (!InitPowerRegisterObject(targetGroupNumber, ref m_powerRegisters))
            {
                return;
            }
            // A layout that loads but has no registers is treated as unsupported too.
            if (m_powerRegisters.Count == 0)
            {
                return;
            }

            m_IRPPasswordKeeper = new IRPPasswordKeeper();
            // Starts at 2, and SetupEditable4VoltageData can only ever change it to 1.
            VCoreDVIDMode = 2;
            IsSupported = true;
        }

        /// <summary>
        /// Returns true once every register has been tried, even if some were skipped; returns
        /// false for a null list, an unsupported or unready instance, or any exception.
        /// </summary>
        public override bool Read(ref List<TuningConfigData> pCurrentTuningConfigDatas)
        {
            bool result = false;

            bool previousUnlock = false;
            List<byte> powerRegisterPartValues = null;
            byte value = 0;

            bool createNew = false;
            Mutex mutex = null;
            bool initialOwner = false;

            if (pCurrentTuningConfigDatas == null)
            {
                return result;
            }
            // The list is emptied before the support checks, so on those early returns the caller
            // gets an empty list.
            if (pCurrentTuningConfigDatas.Count > 0)
            {
                pCurrentTuningConfigDatas.Clear();
            }
            if (!IsSupported)
            {
                return result;
            }
            if (m_powerRegisters == null)
            {
                return result;
            }
            if (m_powerRegisters.Count == 0)
            {
                return result;
            }
            if (m_smbusCommandManager == null)
            {
                return result;
            }
            // The keeper is recreated here if it is missing; the other missing fields make Read
            // return false.
            if (m_IRPPasswordKeeper == null)
            {
                m_IRPPasswordKeeper = new IRPPasswordKeeper();
            }

            try
            {
                // The condition holds whenever MutexName is neither null nor empty; a named Mutex
                // is shared system-wide, which serializes SMBus access across processes.
                if (!string.IsNullOrEmpty(MutexName) || !string.IsNullOrWhiteSpace(MutexName))
                {
                    mutex = new Mutex(initialOwner, MutexName, out createNew);
                    // initialOwner is always false here, so WaitOne always runs and the mutex is
                    // held until finally.
                    if (!(initialOwner && createNew))
                    {
                        mutex.WaitOne();
                    }
                }

                previousUnlock = false;
                // previousUnlock records whether the matching LockPassword call is needed after
                // the I/O.
                UnlockPassword(m_powerRegisters, out previousUnlock);

                powerRegisterPartValues = new List<byte>();
                foreach (PowerRegister powerRegister in m_powerRegisters)
                {
                    // One buffer is reused for every register, so it is cleared before that
                    // register's bytes are collected.
                    powerRegisterPartValues.Clear();

                    foreach (PowerRegisterAddressDescription addrItem in powerRegister.SettingAddress)
                    {
                        value = 0;
                        result = m_smbusCommandManager.ReadByte(powerRegister.SlaveAddress, addrItem.Address, out value);
                        // A failed read stops the loop, and the register is then skipped, so no
                        // value is built from an incomplete list.
                        if (result)
                        {
                            powerRegisterPartValues.Add(value);
                        }
                        else
                        {
                            break;
                        }
                    }

                    // A register is only converted when every one of its setting addresses was
                    // read.
                    if (powerRegisterPartValues.Count != powerRegister.SettingAddress.Count)
                    {
                        continue;
                    }
                    TuningConfigData tuningConfigData = null;
                    switch (powerRegister.FormulaType)
                    {
                        case PowerRegisterFormulaTypes.IndexNumericLookupTableBySteping5:
                        case PowerRegisterFormulaTypes.IndexNumericLookupTable:
                            // Only the first byte read is passed, whatever the register's access
                            // mode.
                            result = GenerateVoltageIndexNumericLookupTable(powerRegister, powerRegisterPartValues[0], out tuningConfigData);
                            break;
                        case PowerRegisterFormulaTypes.MultiplyBySteping:
                        case PowerRegisterFormulaTypes.LeftShift1bitFirstArrayAndAddTogether:
                            // All bytes are passed, in SettingAddress order, for the formula to
                            // combine.
                            result = GenerateVoltageTuningConfigData(powerRegister, powerRegisterPartValues, out tuningConfigData);
                            break;
                        case PowerRegisterFormulaTypes.MultiplyBySteping5:
                        case PowerRegisterFormulaTypes.LookupTable:
                        // These formula types and any others produce no item, so those registers
                        // are missing from the output.
                        default:
                            result = false;
                            break;
                    }
                    if (result && tuningConfigData != null)
                    {
                        pCurrentTuningConfigDatas.Add(tuningConfigData);
                    }
                }

                // Relocks only when the unlock step reported it, before the list is
                // post-processed.
                if (previousUnlock)
                {
                    LockPassword(m_powerRegisters);
                }

                // Editable flags are set first, then relative pairs; both need the complete list,
                // so they run after the loop.
                SetupEditable4VoltageData(ref pCurrentTuningConfigDatas);
                SetupRelative4VoltageData(ref pCurrentTuningConfigDatas);
                // Overrides the last per-register result, so a skipped register does not make Read
                // fail.
                result = true;
            }
            catch
            {
                // Any exception, such as a Convert overflow in a helper, gives false; the finally
                // block still releases the mutex.
                result = false;
            }
            finally
            {
                // The mutex is only non-null when WaitOne was called, so ReleaseMutex is paired
                // with that wait.
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }

            return result;
        }

        /// <summary>
        /// Writes each voltage item whose ApplicationId matches a loaded register; returns false
        /// for null or empty input, an unready instance, any failed matched write, or an exception.
        /// </summary>
        public override bool Write(List<SaveTunningConfigData> newSaveTuningConfigDatas)
        {
            bool result = false;
            int powerRegisterIndex = -1;
            bool writeFailed = false;

            bool previousUnlock = false;

            bool createNew = false;
            Mutex mutex = null;
            bool initialOwner = false;


            // Unlike Read, a missing password keeper is not recreated here.
            if (newSaveTuningConfigDatas == null || newSaveTuningConfigDatas.Count == 0)
            {
                return result;
            }
            if (!IsSupported)
            {
                return result;
            }
            if (m_powerRegisters == null)
            {
                return result;
            }
            if (m_powerRegisters.Count == 0)
            {
                return result;
            }
            if (m_smbusCommandManager == null)
            {
                return result;
            }

            try
            {
                if (!string.IsNullOrEmpty(MutexName) || !string.IsNullOrWhiteSpace(MutexName))
                {
                    mutex = new Mutex(initialOwner, MutexName, out createNew);
                    if (!(initialOwner && createNew))
                    {
                        mutex.WaitOne();
                    }
                }

                previousUnlock = false;
                UnlockPassword(m_powerRegisters, out previousUnlock);

                // Items of other types and items with no matching register are skipped without
                // affecting the result.
                foreach (SaveTunningConfigData saveTunningConfigData in newSaveTuningConfigDatas)
                {
                    if (saveTunningConfigData.Type != TuningConfigDataType.Voltage)
                    {
                        continue;
                    }
                    powerRegisterIndex = PowerRegisterFinder.IndexOf(m_powerRegisters, saveTunningConfigData.ApplicationId);
                    if (powerRegisterIndex == -1)
                    {
                        continue;
                    }
                    // Formula types other than these four write nothing and leave writeFailed
                    // unchanged, so input with no writable match returns true.
                    switch (m_powerRegisters[powerRegisterIndex].FormulaType)
                    {
                        case PowerRegisterFormulaTypes.MultiplyBySteping:
                        case PowerRegisterFormulaTypes.LeftShift1bitFirstArrayAndAddTogether:
                            result = Write2PowerRegister(m_powerRegisters[powerRegisterIndex], saveTunningConfigData);
                            // writeFailed is sticky: one failure makes the whole call fail while
                            // later items are still written.
                            writeFailed |= !result;
                            break;
                        case PowerRegisterFormulaTypes.IndexNumericLookupTable:
                        case PowerRegisterFormulaTypes.IndexNumericLookupTableBySteping5:
                            result = Write2PowerRegister4IndexNumericLookupTable(m_powerRegisters[powerRegisterIndex], saveTunningConfigData);
                            writeFailed |= !result;
                            break;
                    }
                }

                // Relocks only when the unlock step reported it.
                if (previousUnlock)
                {
                    LockPassword(m_powerRegisters);
                }

                // False when the write of a matched item failed.
                result = !writeFailed;
            }
            catch
            {
                result = false;
            }
            finally
            {
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }

            return result;
        }

        /// <summary>
        /// Set to 2 in the constructor; 1 marks that static VID is active, which flips which of the
        /// two static-VID items is editable.
        /// </summary>
        protected int VCoreDVIDMode { get; set; }

        /// <summary>
        /// Maps the numeric group to an identification first; Undefine yields false with the list
        /// untouched.
        /// </summary>
        private bool InitPowerRegisterObject(uint targetGroupNumber, ref List<PowerRegister> pCurrentPowerRegisters)
        {
            bool result = false;
            EasyVoltageGroupIdentification targetGroupId = 0;

            targetGroupId = EasyVoltageGroupIdentificationConverter.To(targetGroupNumber);
            if (targetGroupId != EasyVoltageGroupIdentification.Undefine)
            {
                result = InitPowerRegisterObject(targetGroupId, ref pCurrentPowerRegisters);
            }

            return result;
        }

        /// <summary>
        /// The three SVID modes share one IR35201 layout, while the _32 and _33 variants load their
        /// own; any other group yields false.
        /// </summary>
        private bool InitPowerRegisterObject(EasyVoltageGroupIdentification targetGroupId, ref List<PowerRegister> pCurrentPowerRegisters)
        {
            bool result = false;

            switch (targetGroupId)
            {
                case EasyVoltageGroupIdentification.BasinFalls_IR35201_Vcore_And_Vcpu_Svid1320Mode:
                case EasyVoltageGroupIdentification.BasinFalls_IR35201_Vcore_And_Vcpu_Svid2020Mode:
                case EasyVoltageGroupIdentification.BasinFalls_IR35201_Vcore_And_Vcpu_Svid2120Mode:
                    result = new IR35201PowerRegisterPlacementManagement().Read(ref pCurrentPowerRegisters);
                    break;
                case EasyVoltageGroupIdentification.BasinFalls_IR35201_32_Vcore_Ivccin:
                    result = new IR35201_32PowerRegisterPlacementManagement().Read(ref pCurrentPowerRegisters);
                    break;
                case EasyVoltageGroupIdentification.BasinFalls_IR35201_33_Vcore_Igpu_VccST_VccGT:
                    result = new IR35201_33PowerRegisterPlacementManagement().Read(ref pCurrentPowerRegisters);
                    break;
                default:
                    result = false;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Converts the saved integer back to a real value and lets the formula calculator produce
        /// the register bytes.
        /// </summary>
        private bool Write2PowerRegister(PowerRegister sourcePowerRegister, SaveTunningConfigData sourceSaveTunningConfigData)
        {
            bool result = false;
            double currentValue = 0;

            List<byte> registerValues = null;
            registerValues = new List<byte>();

            // A value of zero or less writes nothing and returns false.
            if (sourceSaveTunningConfigData.CurrentValue > 0)
            {
                // The saved value is an integer scaled by DefaultPrecision, so dividing by it
                // gives the real value the formula works with.
                currentValue = Convert.ToDouble(sourceSaveTunningConfigData.CurrentValue) / TuningValueRangeConvertor.DefaultPrecision;
                result = PowerRegisterFormulaCalculator.CalculateRegisterValue(sourcePowerRegister, currentValue, ref registerValues);
                if (!result)
                {
                    return result;
                }
                result = base.Write2PowerRegister(sourcePowerRegister, registerValues);
            }

            return result;
        }

        /// <summary>
        /// Turns the saved value into a table index and writes it as one byte or one word,
        /// depending on the register's access mode.
        /// </summary>
        private bool Write2PowerRegister4IndexNumericLookupTable(PowerRegister sourcePowerRegister, SaveTunningConfigData sourceSaveTunningConfigData)
        {
            bool result = false;

            uint voltageIndex = 0;

            // Registers with DVID set find the index by stepping from the default entry; the
            // others look the value up directly.
            if (sourcePowerRegister.IsDVIDExist)
            {
                result = RetrieveVoltageIndex4IndexNumericLookupTableWithDVIDBaseValueExist(sourcePowerRegister, sourceSaveTunningConfigData, out voltageIndex);
                if (!result)
                {
                    return result;
                }
            }
            else
            {
                result = RetrieveVoltageIndex4IndexNumericLookupTable(sourcePowerRegister, sourceSaveTunningConfigData, out voltageIndex);
                if (!result)
                {
                    return result;
                }
            }

            // Convert.ToByte throws above 255 and Convert.ToUInt16 above 65535; Write's catch
            // turns that into false.
            switch (sourcePowerRegister.AccessMode)
            {
                case PowerRegisterAccessModes.Byte:
                    result = base.Write2PowerRegister(sourcePowerRegister, Convert.ToByte(voltageIndex));
                    break;
                case PowerRegisterAccessModes.Word:
                    result = base.Write2PowerRegister(sourcePowerRegister, Convert.ToUInt16(voltageIndex));
                    break;
                default:
                    result = false;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Builds the register's index/value table and returns the Index field of the entry that
        /// matches the saved value.
        /// </summary>
        private bool RetrieveVoltageIndex4IndexNumericLookupTable(PowerRegister sourcePowerRegister, SaveTunningConfigData sourceSaveTunningConfigData, out uint destinationVoltageIndex)
        {
            bool result = false;

            double currentValue = 0;
            List<IndexNumericLookupItem> indexNumericLookupTable = null;
            int foundIndexNumericLookupItem = 0;

            destinationVoltageIndex = 0;

            indexNumericLookupTable = new List<IndexNumericLookupItem>();
            result = IndexNumericLookupTableConvertor.GenerateTable(sourcePowerRegister, ref indexNumericLookupTable);
            if (!result)
            {
                return result;
            }
            if (indexNumericLookupTable.Count == 0)
            {
                return result;
            }

            result = false;
            // The value is unscaled the same way as in Write2PowerRegister before it is looked up.
            currentValue = Convert.ToDouble(sourceSaveTunningConfigData.CurrentValue) / TuningValueRangeConvertor.DefaultPrecision;
            foundIndexNumericLookupItem = IndexNumericLookupItemFinder.IndexOf(indexNumericLookupTable, currentValue);
            if (foundIndexNumericLookupItem < 0)
            {
                return result;
            }
            // The finder's result is bounds-checked on both sides before the table is indexed.
            if (foundIndexNumericLookupItem >= indexNumericLookupTable.Count)
            {
                return result;
            }

            result = true;
            destinationVoltageIndex = indexNumericLookupTable[foundIndexNumericLookupItem].Index;

            return result;
        }

        /// <summary>
        /// Finds the index by counting increments from the default value and moving that many
        /// entries from the table's default entry.
        /// </summary>
        private bool RetrieveVoltageIndex4IndexNumericLookupTableWithDVIDBaseValueExist(PowerRegister sourcePowerRegister, SaveTunningConfigData sourceSaveTunningConfigData, out uint destinationVoltageIndex)
        {
            bool result = false;

            TuningConfigData tuningConfigData = null;

            uint valueDifference = 0;
            List<IndexNumericLookupItem> indexNumericLookupTable = null;
            int campareDefaultIndex = 0;
            int foundIndexNumericLookupItem = 0;

            destinationVoltageIndex = 0;

            if (!sourcePowerRegister.IsDVIDExist)
            {
                return result;
            }

            // Raw value 0 is passed only to get the item's DefaultValue and ValueRanges; its
            // CurrentValue is not used.
            result = GenerateVoltageIndexNumericLookupTable4DVIDBaseValueExist(sourcePowerRegister, 0, out tuningConfigData);
            if (!result)
            {
                return result;
            }
            if (tuningConfigData == null)
            {
                return result;
            }
            // Returns true with destinationVoltageIndex left at 0, so the caller writes index 0
            // when the value equals the default.
            if (tuningConfigData.DefaultValue == sourceSaveTunningConfigData.CurrentValue)
            {
                result = true;
                return result;
            }
            if (tuningConfigData.ValueRanges.Count == 0)
            {
                return result;
            }
            // A zero increment would make the division below fail, so it returns true with index 0
            // as well.
            if (tuningConfigData.ValueRanges[0].Increment == 0)
            {
                result = true;
                return result;
            }

            indexNumericLookupTable = new List<IndexNumericLookupItem>();
            result = IndexNumericLookupTableConvertor.GenerateTable(sourcePowerRegister, ref indexNumericLookupTable);
            if (!result)
            {
                return result;
            }
            if (indexNumericLookupTable.Count == 0)
            {
                return result;
            }

            result = false;

            // The starting entry comes from the register's own ValueRange.DefaultValue, not from
            // the generated item's default.
            campareDefaultIndex = IndexNumericLookupItemFinder.IndexOf(indexNumericLookupTable, sourcePowerRegister.ValueRange.DefaultValue);
            if (campareDefaultIndex < 0)
            {
                return result;
            }

            // For example, with a default of 1000, a value of 1030 and an increment of 10, the
            // difference is 3 and the index is the default entry plus 3; unsigned division
            // truncates, so 1035 also gives 3.
            if (sourceSaveTunningConfigData.CurrentValue > tuningConfigData.DefaultValue)
            {
                valueDifference = (sourceSaveTunningConfigData.CurrentValue - tuningConfigData.DefaultValue) / tuningConfigData.ValueRanges[0].Increment;
                foundIndexNumericLookupItem = campareDefaultIndex + Convert.ToInt32(valueDifference);
            }
            else
            {
                valueDifference = (tuningConfigData.DefaultValue - sourceSaveTunningConfigData.CurrentValue) / tuningConfigData.ValueRanges[0].Increment;
                foundIndexNumericLookupItem = campareDefaultIndex - Convert.ToInt32(valueDifference);
            }
            // Stepping below the first entry or past the last entry fails.
            if (foundIndexNumericLookupItem < 0)
            {
                result = false;
                return result;
            }
            if (foundIndexNumericLookupItem >= indexNumericLookupTable.Count)
            {
                return result;
            }

            result = true;
            destinationVoltageIndex = indexNumericLookupTable[foundIndexNumericLookupItem].Index;

            return result;
        }

        #region 判斷手動設定或DVID路徑

        /// <summary>
        /// Sets VCoreDVIDMode from the static-VID items, then marks which of those two items may
        /// not be edited; it never sets IsEditable back to true.
        /// </summary>
        private void SetupEditable4VoltageData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            bool mode1 = false;
            if (pTunningConfigDatas == null)
            {
                return;
            }
            if (pTunningConfigDatas.Count == 0)
            {
                return;
            }

            // mode1 is only seen if the Enable item comes before the StartValue item in the list;
            // otherwise VCoreDVIDMode stays as it was.
            foreach (TuningConfigData tuningConfigData in pTunningConfigDatas)
            {
                if (tuningConfigData.ApplicationId == (uint)PowerRegisterApplication.VCore_VCPU_StaticVID_Enable)
                {
                    if (tuningConfigData.CurrentValue == tuningConfigData.DefaultValue)
                    {
                        mode1 = true;
                    }
                }
                if (tuningConfigData.ApplicationId == (uint)PowerRegisterApplication.VCore_VCPU_StaticVID_StartValue)
                {
                    if (tuningConfigData.CurrentValue != tuningConfigData.DefaultValue)
                    {
                        if (mode1)
                        {
                            // Nothing resets the mode to 2, so once set to 1 it stays 1 for later
                            // reads on this instance.
                            VCoreDVIDMode = 1;
                        }
                    }
                }

            }

            // In mode 1 the Enable item is locked; in any other mode the StartValue item is
            // locked.
            foreach (TuningConfigData tuningConfigData in pTunningConfigDatas)
            {
                switch (tuningConfigData.ApplicationId)
                {
                    case (uint)PowerRegisterApplication.VCore_VCPU_StaticVID_Enable:
                        if (VCoreDVIDMode == 1)
                        {
                            tuningConfigData.IsEditable = false;
                        }
                        break;
                    case (uint)PowerRegisterApplication.VCore_VCPU_StaticVID_StartValue:
                        if (VCoreDVIDMode != 1)
                        {
                            tuningConfigData.IsEditable = false;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Links each low-value item to its high-value partner through ApplicationId4Relative, for
        /// the S3 VID pair and the 1.05V SA TrueVID pair.
        /// </summary>
        private void SetupRelative4VoltageData(ref List<TuningConfigData> pTunningConfigDatas)
        {


            int youngerIndex = 0;
            int olderIndex = 0;
            if (pTunningConfigDatas == null)
            {
                return;
            }
            if (pTunningConfigDatas.Count == 0)
            {
                return;
            }

            // The link is only set when both items of a pair were produced by Read.
            youngerIndex = FindData.IndexOf((int)PowerRegisterApplication.VCore_S3VID_LowValue, ref pTunningConfigDatas);
            if (youngerIndex != -1)
            {
                olderIndex = FindData.IndexOf((int)PowerRegisterApplication.VCore_S3VID_HighValue, ref pTunningConfigDatas);
                if (olderIndex != -1)
                {
                    TuningConfigData youngerTuningConfigData = pTunningConfigDatas[youngerIndex];
                    TuningConfigData olderTuningConfigData = pTunningConfigDatas[olderIndex];
                    if (youngerTuningConfigData != null && olderTuningConfigData != null)
                    {
                        youngerTuningConfigData.ApplicationId4Relative = olderTuningConfigData.ApplicationId;
                    }
                }
            }

            youngerIndex = FindData.IndexOf((int)PowerRegisterApplication.VCore_TrueVID_LowValue_1_05VSA, ref pTunningConfigDatas);
            if (youngerIndex != -1)
            {
                olderIndex = FindData.IndexOf((int)PowerRegisterApplication.VCore_TrueVID_HighValue_1_05VSA, ref pTunningConfigDatas);
                if (olderIndex != -1)
                {
                    TuningConfigData youngerTuningConfigData = pTunningConfigDatas[youngerIndex];
                    TuningConfigData olderTuningConfigData = pTunningConfigDatas[olderIndex];
                    if (youngerTuningConfigData != null && olderTuningConfigData != null)
                    {
                        youngerTuningConfigData.ApplicationId4Relative = olderTuningConfigData.ApplicationId;
                    }
                }
            }
        }

        #endregion
    }
}
