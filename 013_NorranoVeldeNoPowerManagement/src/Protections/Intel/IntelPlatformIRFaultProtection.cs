/*
 * Drives an IR voltage regulator's protection registers over the SMBus. The constructor resolves
 * the bus base address, loads the register layout for the group number and marks the object
 * supported only when that layout has entries. Read and Write share one sequence. Each checks the
 * same guards, takes the named mutex when MutexName is set, unlocks the device password, and does
 * byte-wise SMBus I/O per register. Each relocks only if the device had been locked, then releases
 * the mutex in finally. Read turns raw bytes into TuningConfigData, and Write turns saved values
 * into register bytes through a lookup table.
 */
namespace Norrano.VeldeNo.PowerManagement.Protections.Intel
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using Norrano.VeldeNo.Common;
    using Norrano.VeldeNo.PowerManagement.InternationalRectifier.Security;
    using Norrano.VeldeNo.PowerManagement.PowerRegisterFomular;
    using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;

    public class IntelPlatformIRFaultProtection : IntelBaseFaultProtection
    {
        /// <summary>
        /// Group 0 passes through the same conversion as any other number. If it converts to
        /// Unknown, no layout is loaded and IsSupported is never set.
        /// </summary>
        public IntelPlatformIRFaultProtection()
            : this(0, 0)
        {
        }

        public IntelPlatformIRFaultProtection(UInt32 targetSMBusBaseAddress)
            : this(targetSMBusBaseAddress, 0)
        {
        }

        public IntelPlatformIRFaultProtection(UInt32 targetSMBusBaseAddress, UInt32 targetGroupNumber)
        {
            UInt32 smBusBaseAddress = 0;

            // The group number is stored first, so it is kept even when a later step returns
            // early.
            this.EasyVoltageGroupNumber = targetGroupNumber;
            // A base address of 0 means the real address is read from hardware. If that read
            // fails, m_smbusCommandManager stays null, which makes both Read and Write return
            // false.
            if (targetSMBusBaseAddress == 0)
            {
                if (!SMBusBaseAddress.Instance.Read(true, out smBusBaseAddress))
                {
                    return;
                }
            }
            else
            {
                smBusBaseAddress = targetSMBusBaseAddress;
            }

            this.m_smbusCommandManager = new SMBusCommand(smBusBaseAddress);
            this.m_powerRegisters = new List<PowerRegister>();
            // An unknown group or a failed layout read returns here, before the password keeper is
            // created and before IsSupported is set.
            if (!this.InitPowerRegisterObject(targetGroupNumber, ref this.m_powerRegisters))
            {
                return;
            }
            // A layout read can succeed yet yield no registers, and that case is treated as
            // unsupported.
            if (this.m_powerRegisters.Count == 0)
            {
                return;
            }
            this.m_IRPPasswordKeeper = new IRPPasswordKeeper();
            this.IsSupported = true;
        }

        #region |   Implement  IPowerRegulatorManager   |
        public override bool Read(ref List<TuningConfigData> pCurrentTuningConfigDatas)
        {
            bool isSuccessful = false;
            Byte element = 0;
            List<Byte> values = null;
            Boolean pwdLocked = false;
            Boolean notExist = false;
            Mutex mutex = null;
            Boolean initiallyOwned = false;

            if (pCurrentTuningConfigDatas == null)
            {
                return isSuccessful;
            }
            // The caller's list is cleared before the guards below. A false result therefore still
            // leaves it empty rather than holding stale data.
            if (pCurrentTuningConfigDatas.Count>0) 
            {
                pCurrentTuningConfigDatas.Clear();
            }

            if (!this.IsSupported)
            {
                return isSuccessful;
            }
            if (this.m_powerRegisters == null)
            {
                return isSuccessful;
            }
            if (this.m_powerRegisters.Count == 0)
            {
                return isSuccessful;
            }
            if (this.m_smbusCommandManager == null)
            {
                return isSuccessful;
            }
            try
            {
                // The named mutex serializes this I/O with any process that opens the same name.
                // Because initiallyOwned is false, the test below is always true, so WaitOne
                // always runs and blocks until the mutex is free.
                if ((!String.IsNullOrEmpty(this.MutexName)) || (!String.IsNullOrWhiteSpace(this.MutexName)))
                {
                    mutex = new Mutex(initiallyOwned, this.MutexName, out notExist);
                    if (!(initiallyOwned & notExist))
                    {
                        mutex.WaitOne();
                    }
                }

                pwdLocked = false;
                // pwdLocked reports the lock state found here, so the device can be put back the
                // same way afterwards.
                this.UnlockPassword(this.m_powerRegisters, out pwdLocked);
                
                values = new List<byte>();
                foreach (PowerRegister powerRegister in this.m_powerRegisters)
                {
                    values.Clear();
                    // One byte is read for each setting address, in list order. A failed read
                    // stops the loop, and the register is then skipped, so no value is built
                    // from an incomplete list.
                    foreach (PowerRegisterAddressDescription address in powerRegister.SettingAddress)
                    {
                        element = 0;
                        // isSuccessful is reused for each byte and each conversion, so its value
                        // after the loop means nothing until it is set below.
                        isSuccessful = this.m_smbusCommandManager.ReadByte(powerRegister.SlaveAddress, address.Address, out element);
                        if (!isSuccessful)
                        {
                            break;
                        }
                        else 
                        {
                            values.Add(element);
                        }
                    }

                    if (values.Count != powerRegister.SettingAddress.Count)
                    {
                        continue;
                    }
                    TuningConfigData tuningConfigData = null;
                    // Registers whose bytes fail to convert are left out without ending the loop.
                    // The output list can therefore be shorter than m_powerRegisters.
                    isSuccessful = this.GenerateVoltageProtectionTuningConfigData(powerRegister, values, out tuningConfigData);
                    if (isSuccessful & (tuningConfigData != null))
                    {
                        pCurrentTuningConfigDatas.Add(tuningConfigData);
                    }
                }

                // Relocking happens only when the password was found locked, so an unlocked device
                // stays unlocked.
                if (pwdLocked) 
                {
                    this.LockPassword(this.m_powerRegisters);
                }

                // Inside the try, only an exception makes the result false. Registers skipped
                // because of a failed read or conversion still give true.
                isSuccessful = true;
            }
            catch
            {
                isSuccessful = false;
            }
            finally
            {
                // Runs on success and on exception alike, so the mutex is released whenever it was
                // created.
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }
            return isSuccessful;
        }

        /// <summary>
        /// Returns false when a lookup or a register write of an entry failed; skipped entries do
        /// not count. Only entries of a supported type whose ApplicationId matches a register are
        /// written.
        /// </summary>
        public override bool Write(List<SaveTunningConfigData> newSaveTuningConfigDatas)
        {
            bool isSuccessful = false;
            Int32 indexOf = -1;
            UInt32 calculatedValue = 0;
            List<Byte> values = null;
            Boolean pwdLocked = false;
            Boolean notExist = false;
            Mutex mutex = null;
            Boolean initiallyOwned = false;
            Boolean writeFailed = false;

            // An empty list returns false at once, so nothing is locked or unlocked.
            if ((newSaveTuningConfigDatas == null) || (newSaveTuningConfigDatas.Count == 0))
            {
                return isSuccessful;
            }
            if (!this.IsSupported)
            {
                return isSuccessful;
            }
            if (this.m_powerRegisters == null)
            {
                return isSuccessful;
            }
            if (this.m_powerRegisters.Count == 0)
            {
                return isSuccessful;
            }
            if (this.m_smbusCommandManager == null)
            {
                return isSuccessful;
            }
            try
            {
                // Same mutex handling as in Read: WaitOne always runs when MutexName is set.
                if ((!String.IsNullOrEmpty(this.MutexName)) || (!String.IsNullOrWhiteSpace(this.MutexName)))
                {
                    mutex = new Mutex(initiallyOwned, this.MutexName, out notExist);
                    if (!(initiallyOwned & notExist))
                    {
                        mutex.WaitOne();
                    }
                }
                
                pwdLocked = false;
                this.UnlockPassword(this.m_powerRegisters, out pwdLocked);

                // One list is reused for all entries and cleared for each matched register.
                values = new List<byte>();

                foreach (SaveTunningConfigData saveTuningConfigData in newSaveTuningConfigDatas)
                {
                    if (this.CheckTypeSupport(saveTuningConfigData.Type))
                    {
                        // The register is matched by ApplicationId. No match gives -1, and the
                        // entry is skipped without setting writeFailed.
                        indexOf = PowerRegisterFinder.IndexOf(this.m_powerRegisters, saveTuningConfigData.ApplicationId);
                        if (indexOf!=-1) 
                        {
                            values.Clear();
                            if (this.m_powerRegisters[indexOf].FormulaType == PowerRegisterFormulaTypes.LookupTable)
                            {
                                // The lookup table turns the requested value into one raw value
                                // spanning every setting address of the register.
                                isSuccessful = PowerRegisterFormulaCalculator.CalculateRegisterValue4LookupTable(this.m_powerRegisters[indexOf], Convert.ToInt32(saveTuningConfigData.CurrentValue), out calculatedValue);
                                if (isSuccessful)
                                {
                                    UInt32 calculatedValueElement = 0;
                                    for (int j = 0; j < this.m_powerRegisters[indexOf].SettingAddress.Count; j++)
                                    {
                                        // Splits the raw value most-significant byte first, so the
                                        // first setting address gets the highest byte. Example:
                                        // with 2 addresses and 0x1234, j=0 shifts by 8 to give
                                        // 0x12, and j=1 shifts by 0 to give 0x34.
                                        calculatedValueElement = ((calculatedValue >> ((this.m_powerRegisters[indexOf].SettingAddress.Count - j - 1) * 8)) & 0xFF);
                                        values.Add(Convert.ToByte(calculatedValueElement));
                                    }
                                }
                                else
                                {
                                    writeFailed = true;
                                }
                            }

                            // Only lookup-table registers fill values. Other formula types leave
                            // the list empty, so the check below skips the write.
                            if (isSuccessful)
                            {
                                if (values.Count != 0)
                                {
                                    isSuccessful = this.Write2PowerRegister(this.m_powerRegisters[indexOf], values);
                                    if (!isSuccessful)
                                    {
                                        writeFailed = true;
                                    }
                                }
                            }
                        }
                    }
                }

                if (pwdLocked) 
                {
                    this.LockPassword(this.m_powerRegisters);
                }
                // Failures are gathered across all entries rather than stopping at the first, so
                // later entries are still written after an earlier one fails.
                isSuccessful = !writeFailed;
            }
            catch
            {
                isSuccessful = false;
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
            return isSuccessful;
        }
        #endregion

        #region	|	Private funtions	|
        /// <summary>
        /// A number that converts to Unknown returns false without a layout being loaded, which
        /// stops the constructor before IsSupported is set.
        /// </summary>
        private Boolean InitPowerRegisterObject(UInt32 targetGroupNumber, ref List<PowerRegister> pCurrentPowerRegisters)
        {
            Boolean isSuccessful = false;
            Norrano.ComputerSystemHardware.BIOS.EasyMethods.GroupNumber.Intel.EasyVoltageGroupIdentification groupID = Norrano.ComputerSystemHardware.BIOS.EasyMethods.GroupNumber.Intel.EasyVoltageGroupIdentification.Unknown;
            groupID = Norrano.ComputerSystemHardware.BIOS.EasyMethods.GroupNumber.Intel.EasyVoltageGroupIdentificationConverter.To(targetGroupNumber);
            if (groupID != Norrano.ComputerSystemHardware.BIOS.EasyMethods.GroupNumber.Intel.EasyVoltageGroupIdentification.Unknown)
            {
                isSuccessful = this.InitPowerRegisterObject(groupID, ref pCurrentPowerRegisters);
            }
            return isSuccessful;
        }
        private Boolean InitPowerRegisterObject(Norrano.ComputerSystemHardware.BIOS.EasyMethods.GroupNumber.Intel.EasyVoltageGroupIdentification targetGroupId, ref List<PowerRegister> pCurrentPowerRegisters)
        {
            Boolean isSuccessful = false;
            // IRS35201V1F and IRS35201V3F share one layout, while V8F, V32F and V33F each have
            // their own. Any other identification, including the Intersil ones, gives false.
            switch (targetGroupId)
            {
                case Norrano.ComputerSystemHardware.BIOS.EasyMethods.GroupNumber.Intel.EasyVoltageGroupIdentification.IRS35201V1F:
                case Norrano.ComputerSystemHardware.BIOS.EasyMethods.GroupNumber.Intel.EasyVoltageGroupIdentification.IRS35201V3F:
                    isSuccessful = new BasinFalls.IR35201PowerRegisterPlacementManagement().Read(ref pCurrentPowerRegisters);
                    break;
                case Norrano.ComputerSystemHardware.BIOS.EasyMethods.GroupNumber.Intel.EasyVoltageGroupIdentification.IRS35201V8F:
                    isSuccessful = new BasinFalls.IR35201_08PowerRegisterPlacementManagement().Read(ref pCurrentPowerRegisters);
                    break;
                case Norrano.ComputerSystemHardware.BIOS.EasyMethods.GroupNumber.Intel.EasyVoltageGroupIdentification.IRS35201V32F:
                    isSuccessful = new BasinFalls.IR35201_32PowerRegisterPlacementManagement().Read(ref pCurrentPowerRegisters);
                    break;
                case Norrano.ComputerSystemHardware.BIOS.EasyMethods.GroupNumber.Intel.EasyVoltageGroupIdentification.IRS35201V33F:
                    isSuccessful = new BasinFalls.IR35201_33PowerRegisterPlacementManagement().Read(ref pCurrentPowerRegisters);
                    break;
                default:
                    isSuccessful = false;
                    break;
            }
            return isSuccessful;
        }

        /// <summary>
        /// Only TypeI, TypeII and TypeIII entries reach the register lookup in Write. Entries of
        /// any other type are skipped and do not count as failures.
        /// </summary>
        private Boolean CheckTypeSupport(TuningConfigDataType sourceTuningConfigDataType)
        {
            Boolean isSupported = false;

            switch (sourceTuningConfigDataType)
            {
                case TuningConfigDataType.TypeI:
                case TuningConfigDataType.TypeII:
                case TuningConfigDataType.TypeIII:
                    isSupported = true;
                    break;
                default:
                    isSupported = false;
                    break;
            }
            return isSupported;
        }
        #endregion
    }
}
