/*
 * Drives an IT86xx-family hardware monitor whose registers are split into banks, with register 6
 * carrying the two-bit bank number in bits 5 and 6. Each public operation takes an optional named
 * mutex, switches to bank 0 for the main fan, temperature and PWM registers, and switches to bank
 * 2 when it needs the per-fan extra vector registers. A finally block then selects a bank again
 * and releases the mutex, so an exception inside the operation still leads to both steps. The Init
 * methods build the register address tables that the protected helpers read while the right bank
 * is selected. Smart Guardian settings are split in two: the main slope and delta temperature live
 * in bank 0, and up to three extra vectors live in bank 2 as signed slope changes relative to the
 * main slope.
 */
using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE.Converters;
using System.Threading;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT86xxModel
{
    /// <summary>
    /// Overrides several base operations so that each runs under the bank-selection mutex with the
    /// needed bank selected; the register reads and writes inside them reach the bank chosen by the
    /// most recent SelectBank call.
    /// </summary>
    public class IT86XXBase  : IT8XXXBase
    {
        /// <summary>
        /// Address of the register whose bits 5 and 6 hold the current bank number; SelectBank
        /// reads it and rewrites it with the other six bits kept as they were.
        /// </summary>
        protected const byte SMI_MASK_REGISTER3 = 6;

        /// <summary>
        /// One FanExtraVectorGroupRegister per fan control index, filled by
        /// InitFanExtraVectorRegisters. List position equals fan control index, because only
        /// indexes above 6 are ever left out and those come last. Every helper that uses the list
        /// returns early when it is null, empty or shorter than the index.
        /// </summary>
        protected List<FanExtraVectorGroupRegister> m_fanControlExtraVectorRegisters;

        /// <summary>
        /// Bank number last written or confirmed by SelectBank; it is left unchanged when the read
        /// of register 6 or the bank write fails.
        /// </summary>
        public int BankIndex { get; protected set; }

        /// <summary>
        /// Name of the mutex that serializes bank switching; when it is null or empty no mutex is
        /// taken and bank changes from concurrent callers are not coordinated.
        /// </summary>
        public string MutexName4BankSelection { get; protected set; }

        /// <summary>
        /// Writes the main Smart Guardian settings with an empty extra vector list, which makes the
        /// three-argument overload switch off every extra vector of this fan control instead of
        /// writing any.
        /// </summary>
        public override bool SetFanSmartGuardianConfig(int fanControlIndex, SmartGuardianFanConfig fanConfig)
        {
            List<FanExtraVectorConfig> fanExtraVectorConfigs = new List<FanExtraVectorConfig>();
            return SetFanSmartGuardianConfig(fanControlIndex, fanConfig, fanExtraVectorConfigs);
        }

        /// <summary>
        /// Reads the main Smart Guardian settings from bank 0 and then the extra vectors from bank
        /// 2. The main slope register value returned by the first step is what turns the stored
        /// slope changes into absolute slopes in the second, so the two steps must run in this
        /// order. Exceptions are swallowed, leaving whatever was filled in before the failure.
        /// </summary>
        public virtual void GetFanSmartGuardianConfig(int fanControlIndex, ref SmartGuardianFanConfig pFanConfig,
            ref List<FanExtraVectorConfig> pFanExtraVectorConfigs)
        {
            byte newBankIndex = 0;
            byte pPreviousBankIndex = 0;
            int mainValue4SlopeRegister = 0;
            bool bCreatedNew = false;
            Mutex mutex = null;
            bool initiallyOwned = false;
            try
            {
                // True whenever the name is neither null nor empty. A named mutex is used so that
                // every holder of the same name, in this process or another, waits its turn before
                // touching the bank register.
                if (!String.IsNullOrEmpty(MutexName4BankSelection) || !String.IsNullOrWhiteSpace(MutexName4BankSelection))
                {
                    // initiallyOwned is false, so the condition below is always true and the call
                    // always blocks in WaitOne until the mutex is free.
                    mutex = new Mutex(initiallyOwned, MutexName4BankSelection, out bCreatedNew);
                    if (!(initiallyOwned && bCreatedNew))
                    {
                        mutex.WaitOne();
                    }
                }

                // Bank 0 holds the main Smart Guardian registers; pPreviousBankIndex records the
                // bank that was active before, for the finally block.
                newBankIndex = 0;
                SelectBank(newBankIndex, out pPreviousBankIndex);
                RetrieveFanSmartGuardianConfig(fanControlIndex, ref pFanConfig, out mainValue4SlopeRegister);

                // Switching to bank 2 overwrites pPreviousBankIndex with the bank just left, which
                // is 0 once the first switch has run, so the finally block goes back to bank 0
                // rather than to the bank found on entry.
                newBankIndex = 2;
                SelectBank(newBankIndex, out pPreviousBankIndex);
                Read4FanExtraVector(fanControlIndex, mainValue4SlopeRegister, ref pFanExtraVectorConfigs);
                return;
            }
            catch (System.Exception)
            {
                return;
            }
            finally
            {
                // Selects the bank named by the last SelectBank call whenever it differs from the
                // one requested; nothing is switched when both are 0, which is also the case when
                // an exception hit before any bank was selected.
                if (newBankIndex != pPreviousBankIndex)
                {
                    newBankIndex = pPreviousBankIndex;
                    pPreviousBankIndex = 0;
                    SelectBank(newBankIndex, out pPreviousBankIndex);
                }

                // Release comes after the bank restore so the restore still happens while the
                // mutex is held; mutex is null here when no name was set or the constructor threw.
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }
        }

        /// <summary>
        /// Writes the main settings to bank 0, then in bank 2 either rewrites and re-enables the
        /// extra vectors or, for a null or empty list, only disables them. Returns true when no
        /// exception escaped; the results of the individual steps, kept in ignore, don't change it.
        /// </summary>
        public virtual bool SetFanSmartGuardianConfig(int fanControlIndex, SmartGuardianFanConfig fanConfig,
            List<FanExtraVectorConfig> fanExtraVectorConfigs)
        {
            bool bResult = false;
            byte newBankIndex = 0;
            byte pPreviousBankIndex = 0;
            bool ignore = false;
            Mutex mutex = null;
            int mainValue4SlopeRegister = 0;
            bool bCreatedNew = false;
            bool initiallyOwned = false;
            try
            {
                if (!String.IsNullOrEmpty(MutexName4BankSelection) || !String.IsNullOrWhiteSpace(MutexName4BankSelection))
                {
                    mutex = new Mutex(initiallyOwned, MutexName4BankSelection, out bCreatedNew);
                    if (!(initiallyOwned && bCreatedNew))
                    {
                        mutex.WaitOne();
                    }
                }

                newBankIndex = 0;
                // The update's result goes to ignore, so a failed bank 0 write still goes on to
                // bank 2.
                ignore = SelectBank(newBankIndex, out pPreviousBankIndex);
                ignore = UpdateFanSmartGuardianConfig(fanControlIndex, fanConfig);

                newBankIndex = 2;
                ignore = SelectBank(newBankIndex, out pPreviousBankIndex);

                // Vectors are disabled before their registers are rewritten and enabled only after
                // all writes, so the enable bits are clear during the rewrite. If
                // Write2FanExtraVector throws, the catch below returns false and the vectors stay
                // disabled.
                if (fanExtraVectorConfigs != null && fanExtraVectorConfigs.Count > 0)
                {
                    EnableFanExtraVector(fanControlIndex, false);
                    // The main slope is converted to its register form here because
                    // Read4FanExtraVector rebuilds each vector's absolute slope by adding the
                    // stored values to this register value, so Write2FanExtraVector needs it to
                    // compute what to store.
                    mainValue4SlopeRegister = Converters.ITEConverter.Slope2SlopePwm(fanConfig.Slope, false);
                    Write2FanExtraVector(fanControlIndex, mainValue4SlopeRegister, fanConfig.DeltaTemperature, fanExtraVectorConfigs);
                    EnableFanExtraVector(fanControlIndex, true);
                }
                else
                {
                    // A null or empty list only clears the enable bits; the vector registers keep
                    // their old contents.
                    EnableFanExtraVector(fanControlIndex, false);
                }

                bResult = true;
            }
            catch (System.Exception)
            {
                bResult = false;
            }
            finally
            {
                if (newBankIndex != pPreviousBankIndex)
                {
                    newBankIndex = pPreviousBankIndex;
                    pPreviousBankIndex = 0;
                    ignore = SelectBank(newBankIndex, out pPreviousBankIndex);
                }

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }

            return bResult;
        }


        /// <summary>
        /// Reads the temperature input selection from bank 0 only. The out value starts at 0 and
        /// stays 0 if an exception occurs before the helper runs, while the helper itself sets -1
        /// for an invalid index or a failed read.
        /// </summary>
        public override void GetTemperatureInputSelection(int fanControlIndex, bool bIgnoreActualFanControlRegisterCount, out int pTemperatureInputSelection)
        {
            byte newBankIndex = 0;
            byte pPreviousBankIndex = 0;
            bool bCreatedNew = false;
            Mutex mutex = null;
            bool initiallyOwned = false;

            pTemperatureInputSelection = 0;
            try
            {
                if (!String.IsNullOrEmpty(MutexName4BankSelection) || !String.IsNullOrWhiteSpace(MutexName4BankSelection))
                {
                    mutex = new Mutex(initiallyOwned, MutexName4BankSelection, out bCreatedNew);
                    if (!(initiallyOwned && bCreatedNew))
                    {
                        mutex.WaitOne();
                    }
                }

                newBankIndex = 0;
                SelectBank(newBankIndex, out pPreviousBankIndex);
                RetrieveTemperatureInputSelection(fanControlIndex, bIgnoreActualFanControlRegisterCount, 
                    out pTemperatureInputSelection);

                return;
            }
            catch (System.Exception)
            {
                return;
            }
            finally
            {
                if (newBankIndex != pPreviousBankIndex)
                {
                    newBankIndex = pPreviousBankIndex;
                    pPreviousBankIndex = 0;
                    SelectBank(newBankIndex, out pPreviousBankIndex);
                }

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }
        }

        /// <summary>
        /// Changes the temperature input in the bank 0 PWM control register, then copies the same
        /// selection into every enabled extra vector in bank 2. When the bank 0 update fails it
        /// returns false before bank 2 is touched; the finally block still runs for that early
        /// return.
        /// </summary>
        public override bool SetTemperatureInputSelection(int fanControlIndex, bool bIgnoreActualFanControlRegisterCount, int newTemperatureInputSelection)
        {
            bool bResult = false;
            byte newBankIndex = 0;
            byte pPreviousBankIndex = 0;
            bool ignore = false;
            Mutex mutex = null;
            bool bCreatedNew = false;
            bool initiallyOwned = false;

            try
            {
                if (!String.IsNullOrEmpty(MutexName4BankSelection) || !String.IsNullOrWhiteSpace(MutexName4BankSelection))
                {
                    mutex = new Mutex(initiallyOwned, MutexName4BankSelection, out bCreatedNew);
                    if (!(initiallyOwned && bCreatedNew))
                    {
                        mutex.WaitOne();
                    }
                }

                newBankIndex = 0;
                ignore = SelectBank(newBankIndex, out pPreviousBankIndex);
                bResult = UpdateTemperatureInputSelection(fanControlIndex, bIgnoreActualFanControlRegisterCount,
                    newTemperatureInputSelection);
                if (!bResult)
                {
                    return bResult;
                }

                // The extra vector write's own result is not checked; bResult at this point is
                // still the bank 0 result.
                newBankIndex = 2;
                ignore = SelectBank(newBankIndex, out pPreviousBankIndex);
                WriteTemperatureInputSelection4FanExtraVector(fanControlIndex, newTemperatureInputSelection);
                if (!bResult)
                {
                    return bResult;
                }
            }
            catch (System.Exception)
            {
                bResult = false;
            }
            finally
            {
                if (newBankIndex != pPreviousBankIndex)
                {
                    newBankIndex = pPreviousBankIndex;
                    pPreviousBankIndex = 0;
                    ignore = SelectBank(newBankIndex, out pPreviousBankIndex);
                }

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }

            return bResult;
        }


        /// <summary>
        /// Refreshes the cached control values in m_controlValues from bank 0 and then reads the
        /// PWM mode of the fan control; the out value stays Automatic when an exception occurs.
        /// </summary>
        public override void GetFanControlPWMModeOperationSelection(int fanControlIndex, out FanControlPWMModeOperationSelection pPWMModeOperationSelection)
        {
            byte newBankIndex = 0;
            byte pPreviousBankIndex = 0;
            bool bCreatedNew = false;
            Mutex mutex = null;
            bool initiallyOwned = false;

            pPWMModeOperationSelection = FanControlPWMModeOperationSelection.Automatic;
            try
            {
                if (!String.IsNullOrEmpty(MutexName4BankSelection) || !String.IsNullOrWhiteSpace(MutexName4BankSelection))
                {
                    mutex = new Mutex(initiallyOwned, MutexName4BankSelection, out bCreatedNew);
                    if (!(initiallyOwned && bCreatedNew))
                    {
                        mutex.WaitOne();
                    }
                }

                newBankIndex = 0;
                SelectBank(newBankIndex, out pPreviousBankIndex);
                UpdateBufferData4PWMControl(ref m_controlValues);
                ReadRegister4FanControlPWMModeOperationSelection(fanControlIndex, out pPWMModeOperationSelection);
                return;
            }
            catch (System.Exception)
            {
                return;
            }
            finally
            {
                if (newBankIndex != pPreviousBankIndex)
                {
                    newBankIndex = pPreviousBankIndex;
                    pPreviousBankIndex = 0;
                    SelectBank(newBankIndex, out pPreviousBankIndex);
                }

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }
        }

        /// <summary>
        /// Writes the PWM mode in bank 0 and returns that write's result, or false on an exception.
        /// </summary>
        public override bool SetFanControlPWMModeOperationSelection(int fanControlIndex, FanControlPWMModeOperationSelection newPWMModeOperationSelection)
        {
            bool bResult = false;
            byte newBankIndex = 0;
            byte pPreviousBankIndex = 0;
            Mutex mutex = null;
            bool bCreatedNew = false;
            bool initiallyOwned = false;

            try
            {
                if (!String.IsNullOrEmpty(MutexName4BankSelection) || !String.IsNullOrWhiteSpace(MutexName4BankSelection))
                {
                    mutex = new Mutex(initiallyOwned, MutexName4BankSelection, out bCreatedNew);
                    if (!(initiallyOwned && bCreatedNew))
                    {
                        mutex.WaitOne();
                    }
                }

                newBankIndex = 0;
                SelectBank(newBankIndex, out pPreviousBankIndex);
                bResult = WriteRegister4FanControlPWMModeOperationSelection(fanControlIndex, newPWMModeOperationSelection);
                // Refreshing after the write lets m_controlValues reflect the mode just written.
                UpdateBufferData4PWMControl(ref m_controlValues);
            }
            catch (System.Exception)
            {
                bResult = false;
            }
            finally
            {
                if (newBankIndex != pPreviousBankIndex)
                {
                    newBankIndex = pPreviousBankIndex;
                    pPreviousBankIndex = 0;
                    SelectBank(newBankIndex, out pPreviousBankIndex);
                }

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }

            return bResult;
        }

        /// <summary>
        /// Reads the tachometer closed loop flag from bank 0; any exception gives false.
        /// </summary>
        public override bool IsEnableTachometerClosedLoopMode(int fanControlIndex)
        {
            bool bResult = false;
            byte newBankIndex = 0;
            byte pPreviousBankIndex = 0;
            Mutex mutex = null;
            bool bCreatedNew = false;
            bool initiallyOwned = false;

            try
            {
                if (!String.IsNullOrEmpty(MutexName4BankSelection) || !String.IsNullOrWhiteSpace(MutexName4BankSelection))
                {
                    mutex = new Mutex(initiallyOwned, MutexName4BankSelection, out bCreatedNew);
                    if (!(initiallyOwned && bCreatedNew))
                    {
                        mutex.WaitOne();
                    }
                }

                newBankIndex = 0;
                SelectBank(newBankIndex, out pPreviousBankIndex);
                ReadRegister4EnableTachometerClosedLoopMode(fanControlIndex, out bResult);
            }
            catch (System.Exception)
            {
                bResult = false;
            }
            finally
            {
                if (newBankIndex != pPreviousBankIndex)
                {
                    newBankIndex = pPreviousBankIndex;
                    pPreviousBankIndex = 0;
                    SelectBank(newBankIndex, out pPreviousBankIndex);
                }
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }
            return bResult;
        }

        /// <summary>
        /// Writes the tachometer closed loop flag in bank 0 and returns the write's result, or
        /// false on an exception.
        /// </summary>
        public override bool EnableTachometerClosedLoopMode(int fanControlIndex, bool bEnable)
        {
            bool bResult = false;
            byte newBankIndex = 0;
            byte pPreviousBankIndex = 0;
            Mutex mutex = null;
            bool bCreatedNew = false;
            bool initiallyOwned = false;

            try
            {
                if (!String.IsNullOrEmpty(MutexName4BankSelection) || !String.IsNullOrWhiteSpace(MutexName4BankSelection))
                {
                    mutex = new Mutex(initiallyOwned, MutexName4BankSelection, out bCreatedNew);
                    if (!(initiallyOwned && bCreatedNew))
                    {
                        mutex.WaitOne();
                    }
                }

                newBankIndex = 0;
                SelectBank(newBankIndex, out pPreviousBankIndex);
                bResult = WriteRegister4EnableTachometerClosedLoopMode(fanControlIndex, bEnable);
                // Refreshing after the write lets m_controlValues reflect the flag just written.
                UpdateBufferData4PWMControl(ref m_controlValues);
            }
            catch (System.Exception)
            {
                bResult = false;
            }
            finally
            {
                if (newBankIndex != pPreviousBankIndex)
                {
                    newBankIndex = pPreviousBankIndex;
                    pPreviousBankIndex = 0;
                    SelectBank(newBankIndex, out pPreviousBankIndex);
                }

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }

            return bResult;
        }


        /// <summary>
        /// Refreshes each requested cache (voltages, temperatures, fan speeds, control values)
        /// under one bank 0 selection and one mutex hold. Returns true when no exception occurs,
        /// even if every flag is false and nothing was read.
        /// </summary>
        public override bool Update(bool bUpdateVoltage, bool bUpdateTemperature, bool bUpdateFanSpeed, bool bUpdatePWMControl)
        {
            bool bResult = false;
            byte newBankIndex = 0;
            byte pPreviousBankIndex = 0;
            Mutex mutex = null;
            bool bCreatedNew = false;
            bool initiallyOwned = false;

            try
            {
                if (!String.IsNullOrEmpty(MutexName4BankSelection) || !String.IsNullOrWhiteSpace(MutexName4BankSelection))
                {
                    mutex = new Mutex(initiallyOwned, MutexName4BankSelection, out bCreatedNew);
                    if (!(initiallyOwned && bCreatedNew))
                    {
                        mutex.WaitOne();
                    }
                }

                newBankIndex = 0;
                SelectBank(newBankIndex, out pPreviousBankIndex);

                if (bUpdateVoltage)
                {
                    UpdateBufferData4Voltage(ref m_voltages);
                }

                if (bUpdateTemperature)
                {
                    UpdateBufferData4Temperature(ref m_temperatures);
                }

                if (bUpdateFanSpeed)
                {
                    UpdateBufferData4Fan(ref m_fanSpeeds);
                }

                if (bUpdatePWMControl)
                {
                    UpdateBufferData4PWMControl(ref m_controlValues);
                }
                bResult = true;
            }
            catch (System.Exception)
            {
                bResult = false;
            }
            finally
            {
                if (newBankIndex != pPreviousBankIndex)
                {
                    newBankIndex = pPreviousBankIndex;
                    pPreviousBankIndex = 0;
                    SelectBank(newBankIndex, out pPreviousBankIndex);
                }

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }
            return bResult;
        }


        /// <summary>
        /// Decodes the temperature input from bits 3 to 5 of the fan's PWM control register.
        /// Returns -1 for an index at or above ActualFanControlRegisterCount or the register list
        /// size, or for a failed read. Example: a register value of 0x9A gives (0x9A &amp; 0x38)
        /// &gt;&gt; 3 = 3.
        /// </summary>
        protected override void RetrieveTemperatureInputSelection(int fanControlIndex, bool bIgnoreActualFanControlRegisterCount, out int pTemperatureInputSelection)
        {
            bool sucess = false;
            byte pwmControlRegister = 0;
            byte data = 0;
            int newSelection = 0;

            pTemperatureInputSelection = -1;
            if (fanControlIndex >= this.ActualFanControlRegisterCount)
            {
                return;
            }

            if (m_pwmControlRegisters == null || fanControlIndex >= m_pwmControlRegisters.Count)
            {
                return;
            }

            pwmControlRegister = System.Convert.ToByte(m_pwmControlRegisters[fanControlIndex]);
            data = ReadByte(pwmControlRegister, out sucess);
            if (!sucess)
            {
                return;
            }

            newSelection = (data & 0x38) >> 3;
            pTemperatureInputSelection = newSelection;
        }

        /// <summary>
        /// Writes a new temperature input into bits 3 to 5 of the fan's PWM control register while
        /// keeping the other bits. Rejects an index out of range or a selection at or above
        /// TemperatureCount; a negative selection falls through and is written as 0.
        /// </summary>
        protected override bool UpdateTemperatureInputSelection(int fanControlIndex, bool bIgnoreActualFanControlRegisterCount, int newTemperatureInputSelection)
        {
            bool bResult = false;
            bool sucess = false;
            byte pwmControlRegister = 0;
            byte oldData = 0;
            byte newData = 0;
            byte newDataByMask = 0;
            int newDataByMask4Selection = 0;

            if (fanControlIndex >= this.ActualFanControlRegisterCount)
            {
                return bResult;
            }

            if (m_pwmControlRegisters == null || fanControlIndex >= m_pwmControlRegisters.Count)
            {
                return bResult;
            }

            if (newTemperatureInputSelection >= TemperatureCount)
            {
                return bResult;
            }

            try
            {
                pwmControlRegister = System.Convert.ToByte(m_pwmControlRegisters[fanControlIndex]);
                oldData = ReadByte(pwmControlRegister, out sucess);
                if (!sucess)
                {
                    return bResult;
                }

                // Only the low three bits fit in the field; a selection of 0 or below leaves the
                // value at 0.
                if (newTemperatureInputSelection > 0)
                {
                    newDataByMask4Selection = newTemperatureInputSelection & 0x7;
                }

                // Returns true without writing when the field already holds the selection.
                if (((oldData & 0x38) >> 3) == newDataByMask4Selection)
                {
                    bResult = true;
                    return bResult;
                }

                // Mask 0xC7 clears bits 3 to 5. Example: old value 0x9A with selection 5 gives
                // 0x9A & 0xC7 = 0x82, then 0x82 | (5 << 3) = 0xAA.
                newDataByMask = System.Convert.ToByte(oldData & 0xc7);
                if (newDataByMask4Selection > 0)
                {
                    newData = System.Convert.ToByte(newDataByMask | (newDataByMask4Selection << 3));
                }
                else
                {
                    newData = newDataByMask;
                }

                sucess = WriteByte(pwmControlRegister, newData);

                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Fills the Smart Guardian automatic mode register table with five fan groups, each of
        /// seven consecutive addresses in the field order shown, starting at 0x60, 0x68, 0x70, 0x78
        /// and 0xA0. Clearing first means a repeated call rebuilds the table rather than appending
        /// duplicates.
        /// </summary>
        protected virtual void InitSmartGuardianAutomaticModeRegisters()
        {
            if (m_smartGuardianAutomaticModeRegisters == null)
            {
                m_smartGuardianAutomaticModeRegisters = new List<SmartGuardianFanAutomaticModeRegister>();
            }

            if (m_smartGuardianAutomaticModeRegisters.Count > 0)
            {
                m_smartGuardianAutomaticModeRegisters.Clear();
            }

            m_smartGuardianAutomaticModeRegisters.Add(new SmartGuardianFanAutomaticModeRegister()
            {
                TemperatureLimitValueOfOff = 0x60,
                TemperatureLimitValueOfFanStart = 0x61,
                TemperatureLimitValueOfFullSpeed = 0x62,
                StartPwm = 0x63,
                Control = 0x64,
                DeltaTemperature = 0x65,
                TargetZone = 0x66
            });
            m_smartGuardianAutomaticModeRegisters.Add(new SmartGuardianFanAutomaticModeRegister()
            {
                TemperatureLimitValueOfOff = 0x68,
                TemperatureLimitValueOfFanStart = 0x69,
                TemperatureLimitValueOfFullSpeed = 0x6a,
                StartPwm = 0x6b,
                Control = 0x6c,
                DeltaTemperature = 0x6d,
                TargetZone = 0x6e
            });
            m_smartGuardianAutomaticModeRegisters.Add(new SmartGuardianFanAutomaticModeRegister()
            {
                TemperatureLimitValueOfOff = 0x70,
                TemperatureLimitValueOfFanStart = 0x71,
                TemperatureLimitValueOfFullSpeed = 0x72,
                StartPwm = 0x73,
                Control = 0x74,
                DeltaTemperature = 0x75,
                TargetZone = 0x76
            });
            m_smartGuardianAutomaticModeRegisters.Add(new SmartGuardianFanAutomaticModeRegister()
            {
                TemperatureLimitValueOfOff = 0x78,
                TemperatureLimitValueOfFanStart = 0x79,
                TemperatureLimitValueOfFullSpeed = 0x7a,
                StartPwm = 0x7b,
                Control = 0x7c,
                DeltaTemperature = 0x7d,
                TargetZone = 0x7e
            });
            m_smartGuardianAutomaticModeRegisters.Add(new SmartGuardianFanAutomaticModeRegister()
            {
                TemperatureLimitValueOfOff = 0xa0,
                TemperatureLimitValueOfFanStart = 0xa1,
                TemperatureLimitValueOfFullSpeed = 0xa2,
                StartPwm = 0xa3,
                Control = 0xa4,
                DeltaTemperature = 0xa5,
                TargetZone = 0xa6
            });
        }

        /// <summary>
        /// Builds one extra vector group per fan control index up to ActualFanControlRegisterCount.
        /// The list is cleared first, so it always reflects the current count rather than growing
        /// on repeated calls.
        /// </summary>
        protected virtual void InitFanExtraVectorRegisters()
        {
            if (m_fanControlExtraVectorRegisters == null)
            {
                m_fanControlExtraVectorRegisters = new List<FanExtraVectorGroupRegister>();
            }

            if (m_fanControlExtraVectorRegisters.Count > 0)
            {
                m_fanControlExtraVectorRegisters.Clear();
            }

            for (int loopFanControlIndex = 0; loopFanControlIndex < this.ActualFanControlRegisterCount; loopFanControlIndex++)
            {
                FanExtraVectorGroupRegister newFanControlExtraVectorRegister = null;
                RetrieveFanExtraVectorRegister(loopFanControlIndex, out newFanControlExtraVectorRegister);

                // Null is only returned above index 6; index 6 still adds a group with no
                // registers, which the helpers treat as nothing to do.
                if (newFanControlExtraVectorRegister != null)
                {
                    m_fanControlExtraVectorRegisters.Add(newFanControlExtraVectorRegister);
                }
            }
        }

        /// <summary>
        /// Returns the bank 2 extra vector addresses for one fan control. Indexes 0 to 5 each get
        /// three vectors in a 16-byte block at 0x10 * (index + 1), with start limit, slope,
        /// temperature input and range selection at offsets 0 to 3, 4 to 7 and 8 to 0xB, plus a
        /// full limit at offset 0xC for the third vector. Index 6 yields a group with no registers
        /// added; any other index yields null. Example: index 2 starts at 0x30 and its full limit
        /// is 0x3C.
        /// </summary>
        protected virtual void RetrieveFanExtraVectorRegister(int fanControlIndex, out FanExtraVectorGroupRegister pNewFanControlExtraVectorRegister)
        {
            pNewFanControlExtraVectorRegister = null;

            if (fanControlIndex < 0 || fanControlIndex > 6)
            {
                return;
            }

            pNewFanControlExtraVectorRegister = new FanExtraVectorGroupRegister();
            pNewFanControlExtraVectorRegister.BankNumber = 0x2;
            switch (fanControlIndex)
            {
                case 0:
                    // The first two vectors set FullLimit to 0; only the third vector's full limit
                    // is ever read or written, since Write2FanExtraVector and Read4FanExtraVector
                    // check for register index 2.
                    pNewFanControlExtraVectorRegister.Registers.Add(new FanExtraVectorRegister() { StartLimit = 0x10, Slope = 0x11, TemperatureInput = 0x12, RangeSelection = 0x13, FullLimit = 0x0 });
                    pNewFanControlExtraVectorRegister.Registers.Add(new FanExtraVectorRegister() { StartLimit = 0x14, Slope = 0x15,TemperatureInput = 0x16,RangeSelection = 0x17,FullLimit = 0x0});
                    pNewFanControlExtraVectorRegister.Registers.Add(new FanExtraVectorRegister() { StartLimit = 0x18, Slope = 0x19,TemperatureInput = 0x1a,RangeSelection = 0x1b,FullLimit = 0x1c});
                    break;
                case 1:
                    pNewFanControlExtraVectorRegister.Registers.Add(new FanExtraVectorRegister() { StartLimit = 0x20, Slope = 0x21, TemperatureInput = 0x22, RangeSelection = 0x23, FullLimit = 0x0 });
                    pNewFanControlExtraVectorRegister.Registers.Add(new FanExtraVectorRegister() { StartLimit = 0x24, Slope = 0x25, TemperatureInput = 0x26, RangeSelection = 0x27, FullLimit = 0x0 });
                    pNewFanControlExtraVectorRegister.Registers.Add(new FanExtraVectorRegister() { StartLimit = 0x28, Slope = 0x29, TemperatureInput = 0x2a, RangeSelection = 0x2b, FullLimit = 0x2c });
                    break;
                case 2:
                    pNewFanControlExtraVectorRegister.Registers.Add(new FanExtraVectorRegister() { StartLimit = 0x30, Slope = 0x31, TemperatureInput = 0x32, RangeSelection = 0x33, FullLimit = 0x0 });
                    pNewFanControlExtraVectorRegister.Registers.Add(new FanExtraVectorRegister() { StartLimit = 0x34, Slope = 0x35, TemperatureInput = 0x36, RangeSelection = 0x37, FullLimit = 0x0 });
                    pNewFanControlExtraVectorRegister.Registers.Add(new FanExtraVectorRegister() { StartLimit = 0x38, Slope = 0x39, TemperatureInput = 0x3a, RangeSelection = 0x3b, FullLimit = 0x3c });
                    break;
                case 3:
                    pNewFanControlExtraVectorRegister.Registers.Add(new FanExtraVectorRegister() { StartLimit = 0x40, Slope = 0x41, TemperatureInput = 0x42, RangeSelection = 0x43, FullLimit = 0x0 });
                    pNewFanControlExtraVectorRegister.Registers.Add(new FanExtraVectorRegister() { StartLimit = 0x44, Slope = 0x45, TemperatureInput = 0x46, RangeSelection = 0x47, FullLimit = 0x0 });
                    pNewFanControlExtraVectorRegister.Registers.Add(new FanExtraVectorRegister() { StartLimit = 0x48, Slope = 0x49, TemperatureInput = 0x4a, RangeSelection = 0x4b, FullLimit = 0x4c });
                    break;
                case 4:
                    pNewFanControlExtraVectorRegister.Registers.Add(new FanExtraVectorRegister() { StartLimit = 0x50, Slope = 0x51, TemperatureInput = 0x52, RangeSelection = 0x53, FullLimit = 0x0 });
                    pNewFanControlExtraVectorRegister.Registers.Add(new FanExtraVectorRegister() { StartLimit = 0x54, Slope = 0x55, TemperatureInput = 0x56, RangeSelection = 0x57, FullLimit = 0x0 });
                    pNewFanControlExtraVectorRegister.Registers.Add(new FanExtraVectorRegister() { StartLimit = 0x58, Slope = 0x59, TemperatureInput = 0x5a, RangeSelection = 0x5b, FullLimit = 0x5c });
                    break;
                case 5:
                    pNewFanControlExtraVectorRegister.Registers.Add(new FanExtraVectorRegister() { StartLimit = 0x60, Slope = 0x61, TemperatureInput = 0x62, RangeSelection = 0x63, FullLimit = 0x0 });
                    pNewFanControlExtraVectorRegister.Registers.Add(new FanExtraVectorRegister() { StartLimit = 0x64, Slope = 0x65, TemperatureInput = 0x66, RangeSelection = 0x67, FullLimit = 0x0 });
                    pNewFanControlExtraVectorRegister.Registers.Add(new FanExtraVectorRegister() { StartLimit = 0x68, Slope = 0x69, TemperatureInput = 0x6a, RangeSelection = 0x6b, FullLimit = 0x6c });
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Sets or clears bit 7 of every vector's slope register for the fan control, writing only
        /// registers whose bit differs from the request. A failed read skips that register;
        /// exceptions propagate to the public caller's catch.
        /// </summary>
        protected virtual void EnableFanExtraVector(int fanControlIndex, bool bEnable)
        {
            bool sucess = false;
            byte oldData = 0;
            byte newData = 0;
            FanExtraVectorGroupRegister groupRegister = null;

            if (m_fanControlExtraVectorRegisters == null || m_fanControlExtraVectorRegisters.Count == 0)
            {
                return;
            }

            if (fanControlIndex >= m_fanControlExtraVectorRegisters.Count)
            {
                return;
            }

            try
            {
                groupRegister = m_fanControlExtraVectorRegisters[fanControlIndex];
                if (groupRegister == null)
                {
                    return;
                }

                if (groupRegister.Registers.Count == 0)
                {
                    return;
                }

                foreach (FanExtraVectorRegister loopRegister in groupRegister.Registers)
                {
                    // Bit 7 of the slope register is the enable flag; the low seven bits hold the
                    // slope magnitude, as ReadSlope4FanExtraVector decodes them.
                    oldData = ReadByte(loopRegister.Slope, out sucess);
                    if (sucess && ((oldData & 0x80) == 0x80) != bEnable)
                    {
                        if (bEnable)
                        {
                            newData = System.Convert.ToByte(oldData | 0x80);
                        }
                        else
                        {
                            // XOR clears bit 7 here because this branch is reached only when the
                            // bit is set and disabling was asked. Example: 0x85 becomes 0x05.
                            newData = System.Convert.ToByte(oldData ^ 0x80);
                        }

                        WriteByte(loopRegister.Slope, newData);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Reports whether the first vector's slope register has bit 7 set. Besides the group list
        /// it also bounds the index with FanControlRegisterCount, and false covers every failure as
        /// well as a disabled vector.
        /// </summary>
        protected virtual bool Check4EnableFanExtraVector(int fanControlIndex)
        {
            bool bResult = false;
            bool sucess = false;
            byte data = 0;
            FanExtraVectorGroupRegister groupRegister = null;

            if (fanControlIndex >= this.FanControlRegisterCount)
            {
                return bResult;
            }

            if (m_fanControlExtraVectorRegisters == null || m_fanControlExtraVectorRegisters.Count == 0)
            {
                return bResult;
            }

            if (fanControlIndex >= m_fanControlExtraVectorRegisters.Count)
            {
                return bResult;
            }

            try
            {
                groupRegister = m_fanControlExtraVectorRegisters[fanControlIndex];
                if (groupRegister == null)
                {
                    return bResult;
                }

                if (groupRegister.Registers.Count == 0)
                {
                    return bResult;
                }

                data = ReadByte(groupRegister.Registers[0].Slope, out sucess);
                if (!sucess)
                {
                    return bResult;
                }

                bResult = (data & 0x80) > 0;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Converts the configs into per-vector slope changes with SlopeRegisterConverter.To and
        /// writes each vector's slope magnitude, start limit, temperature input, range selection
        /// and, for the third vector, full limit. The loop runs over the group's registers and
        /// indexes fanExtraVectorConfigs and the change list by the same position, so both must
        /// hold at least as many entries as the group has vectors; fewer throws
        /// ArgumentOutOfRangeException, which is rethrown.
        /// </summary>
        protected virtual void Write2FanExtraVector(int fanControlIndex, int mainValue4SlopeRegister, int mainValue4DeltaTemperatureIntervalRegister,
            List<FanExtraVectorConfig> fanExtraVectorConfigs)
        {
            FanExtraVectorGroupRegister groupRegister = null;
            FanExtraVectorRegister extraVectorRegister = null;
            FanExtraVectorConfig extraVectorConfig = null;

            bool newRangeSelection = true;
            int value4SlopeRegister = 0;
            int positiveValue = 0;
            List<int> extraVectorChanges = null;

            bool sucess = false;
            byte temperatrueInputRegisterValue = 0;
            int oldTemperatureInputSelection = 0;
            int oldDeltaTemperatureInterval = 0;

            if (m_fanControlExtraVectorRegisters == null || m_fanControlExtraVectorRegisters.Count == 0)
            {
                return;
            }

            if (fanControlIndex >= m_fanControlExtraVectorRegisters.Count)
            {
                return;
            }

            if (fanExtraVectorConfigs == null ||
                fanExtraVectorConfigs.Count == 0)
            {
                return;
            }

            try
            {
                groupRegister = m_fanControlExtraVectorRegisters[fanControlIndex];
                if (groupRegister == null)
                {
                    return;
                }

                extraVectorChanges = new List<int>();
                // An empty change list returns before any register is written.
                SlopeRegisterConverter.To(mainValue4SlopeRegister, fanExtraVectorConfigs, ref extraVectorChanges);
                if (extraVectorChanges.Count == 0)
                {
                    return;
                }

                for (int loopRegisterIndex = 0; loopRegisterIndex < groupRegister.Registers.Count; loopRegisterIndex++)
                {
                    newRangeSelection = true;
                    value4SlopeRegister = 0;
                    positiveValue = 0;
                    extraVectorRegister = groupRegister.Registers[loopRegisterIndex];
                    extraVectorConfig = fanExtraVectorConfigs[loopRegisterIndex];
                    value4SlopeRegister = extraVectorChanges[loopRegisterIndex];

                    // The sign of the change picks the range selection while the slope register
                    // receives only the magnitude. Example: -6 writes magnitude 6 with range
                    // selection false, while 0 keeps range selection true with magnitude 0.
                    if (value4SlopeRegister < 0)
                    {
                        newRangeSelection = false;
                        positiveValue = value4SlopeRegister * -1;
                    }
                    else if (value4SlopeRegister > 0)
                    {
                        newRangeSelection = true;
                        positiveValue = value4SlopeRegister;
                    }

                    WriteByte(extraVectorRegister.Slope, SlopeRegisterConverter.ToRegisterValue(false, positiveValue));
                    // Convert.ToByte throws OverflowException for a start limit outside 0 to 255,
                    // which ends the loop with the earlier vectors already written.
                    WriteByte(extraVectorRegister.StartLimit, System.Convert.ToByte(extraVectorConfig.StartLimit));

                    // A negative selection in the config means keep the current temperature input,
                    // decoded from the register without checking the read status. Either way the
                    // selection is re-encoded with the main delta temperature passed in, so every
                    // vector written here carries that same interval.
                    if (extraVectorConfig.TemperatureInputSelection < 0)
                    {
                        TemperatureInputRegisterConverter.ToIndex(this.ReadByte(extraVectorRegister.TemperatureInput, out sucess), out oldTemperatureInputSelection, out oldDeltaTemperatureInterval);
                    }
                    else
                    {
                        oldTemperatureInputSelection = extraVectorConfig.TemperatureInputSelection;
                    }
                    TemperatureInputRegisterConverter.IndexToRegisterValue(oldTemperatureInputSelection, mainValue4DeltaTemperatureIntervalRegister, out temperatrueInputRegisterValue);
                    if (temperatrueInputRegisterValue >= 0)
                    {
                        WriteByte(extraVectorRegister.TemperatureInput, temperatrueInputRegisterValue);
                    }
                    WriteByte(extraVectorRegister.RangeSelection, SlopeAndRangeSelectionRegisterConverter.ToRegisterValue(newRangeSelection, 0));

                    // Only the third vector has a full limit register.
                    if (loopRegisterIndex == 2)
                    {
                        WriteByte(extraVectorRegister.FullLimit, System.Convert.ToByte(extraVectorConfig.FullLimit));
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Rebuilds the caller's list from bank 2. The list is cleared first and stays empty unless
        /// ReadSlope4FanExtraVector returns one value per vector, which needs every vector to be
        /// enabled and readable. Each entry's absolute slope is the main slope register value plus
        /// the running sum of stored changes, clamped to 0x7F and converted with SlopePwm2Slope; a
        /// sum of 0 or less leaves slope 0.
        /// </summary>
        protected virtual void Read4FanExtraVector(int fanControlIndex, int mainValue4SlopeRegister, 
            ref List<FanExtraVectorConfig> pFanExtraVectorConfigs)
        {
            FanExtraVectorGroupRegister groupRegister = null;
            FanExtraVectorRegister extraVectorRegister = null;

            byte data = 0;
            bool sucess = false;
            List<int> pSlopeRegisterValues = null;
            int addedValue = 0;
            int temperatureInputSelection = 0;
            int deltaTemperatureInterval = 0;

            if (m_fanControlExtraVectorRegisters == null || m_fanControlExtraVectorRegisters.Count == 0)
            {
                return;
            }

            if (fanControlIndex >= m_fanControlExtraVectorRegisters.Count)
            {
                return;
            }

            if (pFanExtraVectorConfigs == null)
            {
                return;
            }

            if (pFanExtraVectorConfigs.Count > 0)
            {
                pFanExtraVectorConfigs.Clear();
            }

            try
            {
                groupRegister = m_fanControlExtraVectorRegisters[fanControlIndex];
                if (groupRegister == null)
                {
                    return;
                }

                pSlopeRegisterValues = new List<int>();
                this.ReadSlope4FanExtraVector(fanControlIndex, ref pSlopeRegisterValues);
                if (pSlopeRegisterValues.Count == 0)
                {
                    return;
                }

                // A count mismatch means some vector was disabled or unreadable, and the list is
                // returned empty.
                if (groupRegister.Registers.Count != pSlopeRegisterValues.Count)
                {
                    return;
                }

                for (int loopRegisterIndex = 0; loopRegisterIndex < groupRegister.Registers.Count; loopRegisterIndex++)
                {
                    FanExtraVectorConfig tmpConfig = null;

                    extraVectorRegister = groupRegister.Registers[loopRegisterIndex];

                    data = ReadByte(extraVectorRegister.Slope, out sucess);
                    // This stop mirrors the one in ReadSlope4FanExtraVector; after the count check
                    // above it only trips if a read fails or a register changed between the two
                    // passes.
                    if (!sucess || (data & 0x80) == 0)
                    {
                        break;
                    }

                    tmpConfig = new FanExtraVectorConfig();
                    tmpConfig.Slope = 0;
                    // Example: main value 20 with stored changes 5, -3 and 10 gives 25, 22 and 32
                    // for the three vectors; the index 0 branch gives the same result the loop
                    // would.
                    if (loopRegisterIndex == 0)
                    {
                        addedValue = mainValue4SlopeRegister + pSlopeRegisterValues[loopRegisterIndex];
                    }
                    else
                    {
                        addedValue = mainValue4SlopeRegister;
                        for (int loopValueIndex = 0; loopValueIndex <= loopRegisterIndex; loopValueIndex++)
                        {
                            addedValue += pSlopeRegisterValues[loopValueIndex];
                        }
                    }
                    if (addedValue > 0)
                    {
                        if (addedValue > 0x7f)
                        {
                            addedValue = 0x7f;
                        }

                        tmpConfig.Slope =
                            Converters.ITEConverter.SlopePwm2Slope(System.Convert.ToByte(addedValue));
                    }

                    data = ReadByte(extraVectorRegister.StartLimit, out sucess);
                    if (!sucess)
                    {
                        break;
                    }
                    tmpConfig.StartLimit = System.Convert.ToInt32(data);

                    data = ReadByte(extraVectorRegister.TemperatureInput, out sucess);
                    if (!sucess)
                    {
                        break;
                    }
                    // Only the selection part is kept; the decoded delta temperature interval is
                    // discarded here.
                    TemperatureInputRegisterConverter.ToIndex(data, out temperatureInputSelection, out deltaTemperatureInterval);
                    tmpConfig.TemperatureInputSelection = temperatureInputSelection;

                    data = ReadByte(extraVectorRegister.RangeSelection, out sucess);
                    if (!sucess)
                    {
                        break;
                    }

                    tmpConfig.RangeSelection = SlopeAndRangeSelectionRegisterConverter.ToRangeSelection(data);

                    if (loopRegisterIndex == 2)
                    {
                        data = ReadByte(extraVectorRegister.FullLimit, out sucess);
                        if (sucess)
                        {
                            tmpConfig.FullLimit = System.Convert.ToInt32(data);
                        }
                    }

                    pFanExtraVectorConfigs.Add(tmpConfig);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Reads each vector's signed slope change, stopping at the first vector whose read fails
        /// or whose bit 7 is clear, so the list holds only the leading run of enabled vectors. The
        /// magnitude is the low seven bits; a nonzero magnitude is negated when the range selection
        /// register does not mark a positive slope. Example: slope register 0x8A gives 10, or -10
        /// with a non-positive range selection. Exceptions are swallowed, leaving a partial list.
        /// </summary>
        protected virtual void ReadSlope4FanExtraVector(int fanControlIndex, ref List<int> pCurrentSlopeRegisterValues)
        {
            FanExtraVectorGroupRegister groupRegister = null;
            FanExtraVectorRegister extraVectorRegister = null;
            byte data = 0;
            bool sucess = false;
            int tmpSlope = 0;

            if (m_fanControlExtraVectorRegisters == null || m_fanControlExtraVectorRegisters.Count == 0)
            {
                return;
            }

            if (fanControlIndex >= m_fanControlExtraVectorRegisters.Count)
            {
                return;
            }

            if (pCurrentSlopeRegisterValues == null)
            {
                return;
            }

            if (pCurrentSlopeRegisterValues.Count > 0)
            {
                pCurrentSlopeRegisterValues.Clear();
            }

            try
            {
                groupRegister = m_fanControlExtraVectorRegisters[fanControlIndex];
                if (groupRegister == null)
                {
                    return;
                }

                for (int loopRegisterIndex = 0; loopRegisterIndex < groupRegister.Registers.Count; loopRegisterIndex++)
                {
                    tmpSlope = 0;
                    extraVectorRegister = groupRegister.Registers[loopRegisterIndex];

                    data = ReadByte(extraVectorRegister.Slope, out sucess);
                    if (!sucess || (data & 0x80) == 0)
                    {
                        break;
                    }

                    if (data > 0)
                    {
                        tmpSlope = data & 0x7f;
                    }

                    // A zero magnitude carries no sign, so the range selection register is not
                    // read for it.
                    if (tmpSlope == 0)
                    {
                        pCurrentSlopeRegisterValues.Add(tmpSlope);
                    }
                    else
                    {
                        data = ReadByte(extraVectorRegister.RangeSelection, out sucess);
                        if (!SlopeAndRangeSelectionRegisterConverter.IsPositiveSlopeSelection(data))
                        {
                            tmpSlope *= -1;
                        }

                        pCurrentSlopeRegisterValues.Add(tmpSlope);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Replaces the temperature input in each enabled vector, from the first until the first
        /// disabled or unreadable slope register, while keeping each register's current delta
        /// temperature interval. Registers already holding the selection are not written. Returns
        /// true even when the loop stopped early; false only for a missing list, index or group, or
        /// an exception.
        /// </summary>
        protected virtual bool WriteTemperatureInputSelection4FanExtraVector(int fanControlIndex, int newTemperatureInputSelection)
        {
            bool bResult = false;

            FanExtraVectorGroupRegister groupRegister = null;
            FanExtraVectorRegister extraVectorRegister = null;
            byte slopeRegisterValue = 0;
            byte newRegisterValue = 0;
            bool sucess = false;
            int oldTemperatureInputSelection = 0;
            int oldDeltaTemperatureInterval = 0;

            if (m_fanControlExtraVectorRegisters == null || m_fanControlExtraVectorRegisters.Count == 0)
            {
                return bResult;
            }

            if (fanControlIndex >= m_fanControlExtraVectorRegisters.Count)
            {
                return bResult;
            }

            try
            {
                groupRegister = m_fanControlExtraVectorRegisters[fanControlIndex];
                if (groupRegister == null)
                {
                    return bResult;
                }

                for (int loopRegisterIndex = 0; loopRegisterIndex < groupRegister.Registers.Count; loopRegisterIndex++)
                {
                    extraVectorRegister = groupRegister.Registers[loopRegisterIndex];

                    slopeRegisterValue = ReadByte(extraVectorRegister.Slope, out sucess);
                    if (!sucess || (slopeRegisterValue & 0x80) == 0)
                    {
                        break;
                    }

                    TemperatureInputRegisterConverter.ToIndex(ReadByte(extraVectorRegister.TemperatureInput, out sucess), out oldTemperatureInputSelection, out oldDeltaTemperatureInterval);
                    if (newTemperatureInputSelection != oldTemperatureInputSelection)
                    {
                        TemperatureInputRegisterConverter.IndexToRegisterValue(newTemperatureInputSelection, oldDeltaTemperatureInterval, out newRegisterValue);
                        WriteByte(extraVectorRegister.TemperatureInput, newRegisterValue);
                    }
                }

                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Rebuilds the temperature reading address list with 0x29 to 0x2E in ascending order,
        /// clearing it first so repeated calls don't append duplicates.
        /// </summary>
        protected override void InitTemperatureReadingRegisters()
        {
            if (m_temperatureReadingRegisters == null)
            {
                m_temperatureReadingRegisters = new List<byte>();
            }

            if (m_temperatureReadingRegisters.Count > 0)
            {
                m_temperatureReadingRegisters.Clear();
            }

            m_temperatureReadingRegisters.Add(0x29);
            m_temperatureReadingRegisters.Add(0x2A);
            m_temperatureReadingRegisters.Add(0x2B);
            m_temperatureReadingRegisters.Add(0x2C);
            m_temperatureReadingRegisters.Add(0x2D);
            m_temperatureReadingRegisters.Add(0x2E);
        }

        /// <summary>
        /// Position in this list is the fan control index that RetrieveTemperatureInputSelection
        /// and UpdateTemperatureInputSelection use, so the order must match the fan numbering.
        /// </summary>
        protected override void InitPWMControlRegisters()
        {
            if (m_pwmControlRegisters == null)
            {
                m_pwmControlRegisters = new List<byte>();
            }

            if (m_pwmControlRegisters.Count > 0)
            {
                m_pwmControlRegisters.Clear();
            }

            m_pwmControlRegisters.Add(0x15);  // PWMC_Fan1
            m_pwmControlRegisters.Add(0x16);  // PWMC_Fan2
            m_pwmControlRegisters.Add(0x17);  // PWMC_Fan3
            m_pwmControlRegisters.Add(0x7F);  // PWMC_Fan4
            m_pwmControlRegisters.Add(0xA7);  // PWMC_Fan5
        }

        /// <summary>
        /// Reads the vendor ID and bit 4 of the configuration register from bank 0 under the bank
        /// mutex. The read status of both reads is not checked; on an exception both outputs keep
        /// their defaults of 0 and false.
        /// </summary>
        protected virtual void RetrieveVendorNumber(out byte pVendorID, out bool pbAlwaysBeOne)
        {
            byte newBankIndex = 0;
            byte pPreviousBankIndex = 0;
            bool sucess = false;
            byte ID = 0;
            bool bCreatedNew = false;
            Mutex mutex = null;
            bool initiallyOwned = false;

            pVendorID = 0;
            pbAlwaysBeOne = false;
            try
            {
                if (!String.IsNullOrEmpty(MutexName4BankSelection) || !String.IsNullOrWhiteSpace(MutexName4BankSelection))
                {
                    mutex = new Mutex(initiallyOwned, MutexName4BankSelection, out bCreatedNew);
                    if (!(initiallyOwned && bCreatedNew))
                    {
                        mutex.WaitOne();
                    }
                }

                newBankIndex = 0;
                SelectBank(newBankIndex, out pPreviousBankIndex);
                ID = ReadByte(VENDOR_ID_REGISTER, out sucess);
                pVendorID = ID;

                ID = ReadByte(CONFIGURATION_REGISTER, out sucess);
                pbAlwaysBeOne = ((ID & 0x10) == 0x10);

                return;
            }
            catch (System.Exception)
            {
                return;
            }
            finally
            {
                if (newBankIndex != pPreviousBankIndex)
                {
                    newBankIndex = pPreviousBankIndex;
                    pPreviousBankIndex = 0;
                    SelectBank(newBankIndex, out pPreviousBankIndex);
                }

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }
        }

        /// <summary>
        /// Reads register 6, takes the bank from bits 5 and 6 and, only if it differs, writes back
        /// the value with those two bits replaced. Returns true only when a write was made and
        /// succeeded, so a request for the bank already active returns false while still reporting
        /// the previous bank. On a failed read the previous bank is reported as 0.
        /// </summary>
        protected virtual bool SelectBank(byte newBankIndex, out byte pPreviousBankIndex)
        {
            bool bResult = false;
            bool sucess = false;
            byte oldData = 0;
            int oldBankIndex = 0;
            int newData = 0;

            pPreviousBankIndex = 0;
            oldData = ReadByte(SMI_MASK_REGISTER3, out sucess);
            if (!sucess)
            {
                return bResult;
            }

            // Example: a value of 0x45 holds bank (0x45 & 0x60) >> 5 = 2.
            oldBankIndex = (oldData & 0x60) >> 5;
            pPreviousBankIndex = System.Convert.ToByte(oldBankIndex);
            if (oldBankIndex == newBankIndex)
            {
                // Bank already active: BankIndex is refreshed and nothing is written.
                this.BankIndex = oldBankIndex;
                return bResult;
            }

            // Clearing bits 5 and 6 keeps the other bits. Example: selecting bank 0 from 0x45
            // writes 0x05, and selecting bank 2 from 0x05 writes 0x05 | 0x40 = 0x45.
            newData = oldData & 0x9F;
            if (newBankIndex > 0)
            {
                newData = System.Convert.ToByte(newData | (newBankIndex << 5));
            }

            bResult = WriteByte(SMI_MASK_REGISTER3, System.Convert.ToByte(newData));
            if (!bResult)
            {
                return bResult;
            }

            // BankIndex changes only after a successful write, so a failed write leaves it at the
            // old value.
            this.BankIndex = newBankIndex;

            return bResult;
        }
    }
}
