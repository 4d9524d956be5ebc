/*
 * Drives the hardware monitor and fan controller of a banked chip through byte register reads and
 * writes, adding bank switching and a three-segment "extra vector" fan curve to the base class.
 * Each public entry point follows one pattern: optionally take a named mutex, select bank 0 for
 * the main fan, PWM and sensor registers, switch to bank 2 when extra vector registers are
 * involved, then restore a bank and release the mutex in a finally block. Register address tables
 * are built by the Init and Retrieve methods and indexed by fan control index; the helpers return
 * without touching hardware until those tables are filled. Exceptions in the public methods are
 * printed to the console and turned into false or default results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT86xxModel
{
    using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
    using Norrano.EnvironmentControl.LowPinCount.ITE.Converters;
    using Norrano.EnvironmentControl.LowPinCount.ITE.Data;
    using System.Threading;
    using Norrano.Utilities;

    /// <summary>
    /// Register access (ReadByte, WriteByte), the buffer refresh methods and the register lists are
    /// inherited from IT8XXXBase; this class supplies the chip's addresses and wraps each
    /// multi-register sequence in bank selection.
    /// </summary>
    internal class IT86XX : IT8XXXBase
    {
        /// <summary>
        /// Address of the register whose bits 5 and 6 (mask 0x60) hold the active bank number;
        /// SelectBank reads and rewrites it and keeps the other six bits as they were.
        /// </summary>
        protected const byte SMI_MASK_REGISTER3 = 0x06;

        /// <summary>
        /// Per-fan tables of bank-2 register addresses for the extra vector segments, with list
        /// position equal to fan control index. InitFanExtraVectorRegisters fills it, and every
        /// extra vector helper returns early while it is null or empty.
        /// </summary>
        protected List<FanExtraVectorGroupRegister> m_fanControlExtraVectorRegisters;

        /// <summary>
        /// Set by SelectBank to the bank it found already selected or has just written; a failed
        /// read or write leaves it unchanged.
        /// </summary>
        public int BankIndex { get; protected set; }

        /// <summary>
        /// Name of a system-wide named mutex held around each bank-switching sequence, so other
        /// code using the same name cannot change the bank between the switch and the register
        /// accesses; null or empty means no lock is taken.
        /// </summary>
        public string MutexName4BankSelection { get; protected set; }

        public override bool SetFanSmartGuardianConfig(int fanControlIndex, SmartGuardianFanConfig fanConfig)
        {
            // An empty list makes the three-argument overload skip the extra vector write and
            // clear the enable flag on every segment of this fan instead.
            List<FanExtraVectorConfig> fanExtraVectorConfigs = new List<FanExtraVectorConfig>();
            return SetFanSmartGuardianConfig(fanControlIndex, fanConfig, fanExtraVectorConfigs);
        }

        /// <summary>
        /// Reads a fan's main SmartGuardian settings from bank 0 and its extra vector segments from
        /// bank 2 into the caller's objects. pFanExtraVectorConfigs must be non-null; it is cleared
        /// and stays empty unless every segment's slope register is readable with its enable flag
        /// set. An exception is printed and leaves the outputs as far as they got.
        /// </summary>
        public virtual void GetFanSmartGuardianConfig(int fanControlIndex,
                                                      ref SmartGuardianFanConfig pFanConfig,
                                                      ref List<Common.CoolingDevice.Fan.FanExtraVectorConfig> pFanExtraVectorConfigs)
        {
            // These two hold the bank passed to the most recent SelectBank call and the bank that
            // call found selected; the names run opposite to SelectBank's own parameters, so read
            // previousBankIndex as "requested" and newBankIndex as "found".
            byte previousBankIndex = 0x00;
            byte newBankIndex = 0x00;

            // Filled by RetrieveFanSmartGuardianConfig and passed to Read4FanExtraVector as the
            // base slope value that each segment's signed delta is added to.
            int bankRegisterIndex = 0;

            bool bCreateNew = false;
            Mutex mutex = null;

            try
            {
                // The lock is taken whenever the name is neither null nor empty; a name made only
                // of whitespace passes the first test and is used as given.
                if (!string.IsNullOrEmpty(this.MutexName4BankSelection)
                    || !string.IsNullOrWhiteSpace(this.MutexName4BankSelection))
                {
                    // With initiallyOwned true, a newly created mutex is already owned by this
                    // thread; only when it existed before must the thread block in WaitOne until
                    // the other holder releases it.
                    mutex = new Mutex(true, this.MutexName4BankSelection, out bCreateNew);
                    if (!bCreateNew)
                    {
                        mutex.WaitOne();
                    }
                }

                // Select bank 0
                previousBankIndex = 0x00;
                // SelectBank returns in its out argument the bank that was active before the
                // switch; here that is whatever bank the chip was left in at entry.
                this.SelectBank(previousBankIndex, out newBankIndex);

                // Smart Guardian Configuration
                RetrieveFanSmartGuardianConfig(fanControlIndex,
                                               ref pFanConfig,
                                               out bankRegisterIndex);

                // Select bank 2
                previousBankIndex = 0x02;
                // After the bank-0 switch above, the out value here is 0 when that switch
                // succeeded, so the finally block switches back to bank 0 rather than to the bank
                // found at entry.
                this.SelectBank(previousBankIndex, out newBankIndex);

                // Smart Guardian Configuration2
                Read4FanExtraVector(fanControlIndex,
                                    bankRegisterIndex,
                                    ref pFanExtraVectorConfigs);
            }
            catch (Exception ex)
            {
                // An exception is only logged; the caller gets no failure signal and sees whatever
                // the ref arguments held at that point.
                Console.WriteLine(ex);
            }
            finally
            {
                // Restores the bank reported by the last SelectBank call when it differs from the
                // one requested. Example: entry in bank 1, select 0 (found 1), select 2 (found 0):
                // previousBankIndex is 2 and newBankIndex 0, so bank 0 is selected here. If an
                // exception came before any switch both are 0 and nothing is written.
                if (previousBankIndex != newBankIndex)
                {
                    previousBankIndex = newBankIndex;
                    // Reset so the out argument of the restoring call can report the bank it
                    // replaced; the value is not used afterwards.
                    newBankIndex = 0x00;
                    this.SelectBank(previousBankIndex, out newBankIndex);
                }

                // ReleaseMutex throws ApplicationException when the calling thread does not own
                // the mutex; ownership comes from creation with initiallyOwned true or from
                // WaitOne above.
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Update the smart guardian settings.
        /// </summary>
        public virtual bool SetFanSmartGuardianConfig(int fanControlIndex,
                                                      SmartGuardianFanConfig fanConfig,
                                                      List<FanExtraVectorConfig> fanExtraVectorConfigs)
        {
            // Set to true once both bank sequences complete without an exception.
            bool bReuslt = false;

            byte previousBankIndex = 0x00;
            byte newBankIndex = 0x00;

            bool bCreateNew = false;
            Mutex mutex = null;
            int mainValue4SlopeRegister = 0x00;
            try
            {
                if (!string.IsNullOrEmpty(this.MutexName4BankSelection)
                    || !string.IsNullOrWhiteSpace(this.MutexName4BankSelection))
                {
                    mutex = new Mutex(true, this.MutexName4BankSelection, out bCreateNew);
                    if (!bCreateNew)
                    {
                        mutex.WaitOne();
                    }
                }

                // For Smart guardian control and fan speed cruise configurations
                previousBankIndex = 0x00;
                this.SelectBank(previousBankIndex, out newBankIndex);
                // The main curve and cruise settings are written while bank 0 is selected, before
                // the switch to bank 2 below.
                UpdateFanSmartGuardianConfig(fanControlIndex, fanConfig);

                // For Smart guardian extra vector control configurations
                previousBankIndex = 0x02;
                this.SelectBank(previousBankIndex, out newBankIndex);

                // With at least one segment config, the main slope is converted to register units
                // by ITEConverter and the segments are written relative to it, using
                // fanConfig.DeltaTemperature as the interval of every segment; with null or empty
                // configs each segment's enable flag is cleared instead.
                if (fanExtraVectorConfigs != null
                    && fanExtraVectorConfigs.Count > 0)
                {
                    // Update SmartGuardian extra vector configuration
                    mainValue4SlopeRegister = ITEConverter.Slope2SlopePwm(fanConfig.Slope,
                                                                          false);
                    // Segment configs are indexed by segment number, so the list needs an entry
                    // for each segment of this fan (three for fans 0 to 5); a shorter list throws
                    // out of range, which the catch below logs before returning false.
                    Write2FanExtraVector(fanControlIndex,
                                         mainValue4SlopeRegister,
                                         fanConfig.DeltaTemperature,
                                         fanExtraVectorConfigs);
                }
                else
                {
                    EnableFanExtraVector(fanControlIndex,
                                         false);
                }

                bReuslt = true;
            }
            catch (Exception ex)
            {
                // Catches exceptions rethrown by the extra vector helpers as well, printing them
                // and returning false.
                Console.WriteLine(ex);
                bReuslt = false;
            }
            finally
            {
                if (previousBankIndex != newBankIndex)
                {
                    previousBankIndex = newBankIndex;
                    newBankIndex = 0x00;
                    this.SelectBank(previousBankIndex, out newBankIndex);
                }

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }

            return bReuslt;
        }

        /// <summary>
        /// Reads the temperature source index that drives one fan's automatic control from its
        /// bank-0 PWM control register. The out value is preset to 0 here and set to -1 by
        /// RetrieveTemperatureInputSelection when the fan index is out of range or the read fails.
        /// </summary>
        public override void GetTemperatureInputSelection(int fanControlIndex,
                                                          bool bIgnoreActualFanControlRegisterCount,
                                                          out int pTemperatureInputSelection)
        {
            byte previousBankIndex = 0x00;
            byte newBankIndex = 0x00;

            bool bCreateNew = false;
            Mutex mutex = null;
            pTemperatureInputSelection = 0;
            try
            {
                if (!string.IsNullOrEmpty(this.MutexName4BankSelection)
                    || !string.IsNullOrWhiteSpace(this.MutexName4BankSelection))
                {
                    mutex = new Mutex(true, this.MutexName4BankSelection, out bCreateNew);
                    if (!bCreateNew)
                    {
                        mutex.WaitOne();
                    }
                }

                previousBankIndex = 0x00;
                this.SelectBank(previousBankIndex, out newBankIndex);

                RetrieveTemperatureInputSelection(fanControlIndex,
                                                  bIgnoreActualFanControlRegisterCount,
                                                  out pTemperatureInputSelection);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            finally
            {
                if (previousBankIndex != newBankIndex)
                {
                    previousBankIndex = newBankIndex;
                    newBankIndex = 0x00;
                    this.SelectBank(previousBankIndex, out newBankIndex);
                }

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Changes a fan's temperature source in two places: the PWM control register in bank 0 and
        /// the temperature input register of each enabled extra vector segment in bank 2. A false
        /// result from the bank-0 step returns at once and skips bank 2.
        /// </summary>
        public override bool SetTemperatureInputSelection(int fanControlIndex,
                                                          bool bIgnoreActualFanControlRegisterCount,
                                                          int newTemperatureInputSelection)
        {
            bool bReuslt = false;

            byte previousBankIndex = 0x00;
            byte newBankIndex = 0x00;

            bool bCreateNew = false;
            Mutex mutex = null;
            try
            {
                if (!string.IsNullOrEmpty(this.MutexName4BankSelection)
                    || !string.IsNullOrWhiteSpace(this.MutexName4BankSelection))
                {
                    mutex = new Mutex(true, this.MutexName4BankSelection, out bCreateNew);
                    if (!bCreateNew)
                    {
                        mutex.WaitOne();
                    }
                }

                // Select the input temperature for the SmartGuardian operationj of fan speed cruise.
                // Bank 0
                previousBankIndex = 0x00;
                this.SelectBank(previousBankIndex, out newBankIndex);
                bReuslt = UpdateTemperatureInputSelection(fanControlIndex,
                                                          bIgnoreActualFanControlRegisterCount,
                                                          newTemperatureInputSelection);
                if (!bReuslt)
                {
                    // A return inside try still runs the finally block, so the bank is restored
                    // and the mutex released on this path too.
                    return bReuslt;
                }

                // Select the input temperature for the SmartGuardian operationj of extra vector control mode.
                // Bank 2
                previousBankIndex = 0x02;
                this.SelectBank(previousBankIndex, out newBankIndex);
                // Rewrites only the source bits of each enabled segment's temperature input
                // register and keeps its interval bits.
                WriteTemperatureInputSelection4FanExtraVector(fanControlIndex,
                                                              newTemperatureInputSelection);
                if (!bReuslt)
                {
                    return bReuslt;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                bReuslt = false;
            }
            finally
            {
                if (previousBankIndex != newBankIndex)
                {
                    previousBankIndex = newBankIndex;
                    newBankIndex = 0x00;
                    this.SelectBank(previousBankIndex, out newBankIndex);
                }

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }

            return bReuslt;
        }

        /// <summary>
        /// Reads a fan's PWM mode after refreshing the shared m_controlValues buffer from bank 0.
        /// </summary>
        public override void GetFanControlPWMModeOperationSelection(int fanControlIndex,
                                                                    out FanControlPWMModeOperationSelection pPWMModeOperationSelection)
        {
            byte previousBankIndex = 0x00;
            byte newBankIndex = 0x00;

            bool bCreateNew = false;
            Mutex mutex = null;
            // Automatic is what the caller receives when the mutex, bank switch or buffer refresh
            // throws before the out value is assigned.
            pPWMModeOperationSelection = FanControlPWMModeOperationSelection.Automatic;
            try
            {
                if (!string.IsNullOrEmpty(this.MutexName4BankSelection)
                    || !string.IsNullOrWhiteSpace(this.MutexName4BankSelection))
                {
                    mutex = new Mutex(true, this.MutexName4BankSelection, out bCreateNew);
                    if (!bCreateNew)
                    {
                        mutex.WaitOne();
                    }
                }

                previousBankIndex = 0x00;
                this.SelectBank(previousBankIndex, out newBankIndex);

                UpdateBufferData4PWMControl(ref this.m_controlValues);
                ReadRegister4FanControlPWMModeOperationSelection(fanControlIndex,
                                                                  out pPWMModeOperationSelection);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            finally
            {
                if (previousBankIndex != newBankIndex)
                {
                    previousBankIndex = newBankIndex;
                    newBankIndex = 0x00;
                    this.SelectBank(previousBankIndex, out newBankIndex);
                }

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Writes the mode and then refreshes m_controlValues while bank 0 is still selected, so
        /// the cached control values reflect the new mode; returns the write's result unless an
        /// exception occurs.
        /// </summary>
        public override bool SetFanControlPWMModeOperationSelection(int fanControlIndex,
                                                                    FanControlPWMModeOperationSelection newPWMModeOperationSelection)
        {
            bool bResult = false;

            byte previousBankIndex = 0x00;
            byte newBankIndex = 0x00;

            bool bCreateNew = false;
            Mutex mutex = null;
            try
            {
                if (!string.IsNullOrEmpty(this.MutexName4BankSelection)
                    || !string.IsNullOrWhiteSpace(this.MutexName4BankSelection))
                {
                    mutex = new Mutex(true, this.MutexName4BankSelection, out bCreateNew);
                    if (!bCreateNew)
                    {
                        mutex.WaitOne();
                    }
                }

                previousBankIndex = 0x00;
                this.SelectBank(previousBankIndex, out newBankIndex);

                bResult = WriteRegister4FanControlPWMModeOperationSelection(fanControlIndex,
                                                                             newPWMModeOperationSelection);

                UpdateBufferData4PWMControl(ref this.m_controlValues);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                bResult = false;
            }
            finally
            {
                if (previousBankIndex != newBankIndex)
                {
                    previousBankIndex = newBankIndex;
                    newBankIndex = 0x00;
                    this.SelectBank(previousBankIndex, out newBankIndex);
                }

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }

            return bResult;
        }

        /// <summary>
        /// Reads whether tachometer closed-loop mode is on for one fan from bank 0; an exception
        /// yields false, the same as "off".
        /// </summary>
        public override bool IsEnableTachometerClosedLoopMode(int fanControlIndex)
        {
            bool bEnable = false;

            byte previousBankIndex = 0x00;
            byte newBankIndex = 0x00;

            bool bCreateNew = false;
            Mutex mutex = null;
            try
            {
                if (!string.IsNullOrEmpty(this.MutexName4BankSelection)
                    || !string.IsNullOrWhiteSpace(this.MutexName4BankSelection))
                {
                    mutex = new Mutex(true, this.MutexName4BankSelection, out bCreateNew);
                    if (!bCreateNew)
                    {
                        mutex.WaitOne();
                    }
                }

                previousBankIndex = 0x00;
                this.SelectBank(previousBankIndex, out newBankIndex);

                ReadRegister4EnableTachometerClosedLoopMode(fanControlIndex,
                                                            out bEnable);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                bEnable = false;
            }
            finally
            {
                if (previousBankIndex != newBankIndex)
                {
                    previousBankIndex = newBankIndex;
                    newBankIndex = 0x00;
                    this.SelectBank(previousBankIndex, out newBankIndex);
                }

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }

            return bEnable;
        }

        /// <summary>
        /// Sets closed-loop mode and refreshes m_controlValues in the same bank-0 session,
        /// following the pattern of SetFanControlPWMModeOperationSelection.
        /// </summary>
        public override bool EnableTachometerClosedLoopMode(int fanControlIndex,
                                                            bool bEnable)
        {
            bool bResult = false;

            byte previousBankIndex = 0x00;
            byte newBankIndex = 0x00;

            bool bCreateNew = false;
            Mutex mutex = null;
            try
            {
                if (!string.IsNullOrEmpty(this.MutexName4BankSelection)
                    || !string.IsNullOrWhiteSpace(this.MutexName4BankSelection))
                {
                    mutex = new Mutex(true, this.MutexName4BankSelection, out bCreateNew);
                    if (!bCreateNew)
                    {
                        mutex.WaitOne();
                    }
                }

                previousBankIndex = 0x00;
                this.SelectBank(previousBankIndex, out newBankIndex);

                bResult = WriteRegister4EnableTachometerClosedLoopMode(fanControlIndex,
                                                                       bEnable);

                UpdateBufferData4PWMControl(ref this.m_controlValues);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                bResult = false;
            }
            finally
            {
                if (previousBankIndex != newBankIndex)
                {
                    previousBankIndex = newBankIndex;
                    newBankIndex = 0x00;
                    this.SelectBank(previousBankIndex, out newBankIndex);
                }

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }

            return bResult;
        }

        /// <summary>
        /// Refreshes the selected cached buffers (voltages, temperatures, fan speeds, control
        /// values) in one bank-0 session, so with a mutex name set no other holder of the lock can
        /// switch banks between refreshes. Returns true when no refresh throws, even if all four
        /// flags are false.
        /// </summary>
        public override bool Update(bool bUpdateVoltage,
                                    bool bUpdateTemperature,
                                    bool bUpdateFanSpeed,
                                    bool bUpdatePWMControl)
        {
            bool bResult = false;

            byte previousBankIndex = 0x00;
            byte newBankIndex = 0x00;

            bool bCreateNew = false;
            Mutex mutex = null;

            try
            {
                if (!string.IsNullOrEmpty(this.MutexName4BankSelection)
                    || !string.IsNullOrWhiteSpace(this.MutexName4BankSelection))
                {
                    mutex = new Mutex(true, this.MutexName4BankSelection, out bCreateNew);
                    if (!bCreateNew)
                    {
                        mutex.WaitOne();
                    }
                }

                // Every buffer refresh below runs with bank 0 selected.
                previousBankIndex = 0x00;
                this.SelectBank(previousBankIndex, out newBankIndex);

                if (bUpdateVoltage)
                {
                    UpdateBufferData4Voltage(ref this.m_voltages);
                }

                if (bUpdateTemperature)
                {
                    UpdateBufferData4Temperature(ref this.m_temperatures);
                }

                if (bUpdateFanSpeed)
                {
                    UpdateBufferData4Fan(ref this.m_fanSpeeds);
                }

                if (bUpdatePWMControl)
                {
                    UpdateBufferData4PWMControl(ref this.m_controlValues);
                }

                bResult = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                bResult = false;
            }
            finally
            {
                if (previousBankIndex != newBankIndex)
                {
                    previousBankIndex = newBankIndex;
                    newBankIndex = 0x00;
                    this.SelectBank(previousBankIndex, out newBankIndex);
                }

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }

            return bResult;
        }

        /// <summary>
        /// Extracts the temperature source from bits 3 to 5 of the fan's PWM control register.
        /// Example: 0x9A &amp; 0x38 = 0x18, shifted right 3 gives source 3. The out value is -1
        /// when the fan index is not below ActualFanControlRegisterCount and the PWM register list
        /// length, or when the read fails. GetTemperatureInputSelection selects bank 0 before
        /// calling it.
        /// </summary>
        protected override void RetrieveTemperatureInputSelection(int fanControlIndex,
                                                                  bool bIgnoreActualFanControlRegisterCount,
                                                                  out int pTemperatureInputSelection)
        {
            bool bIsOK = false;

            byte register = 0x00;
            byte registerValue = 0x00;
            int tmpData;

            pTemperatureInputSelection = -1;

            if (fanControlIndex >= this.ActualFanControlRegisterCount)
            {
                return;
            }

            if (this.m_pwmControlRegisters == null
                || fanControlIndex >= this.m_pwmControlRegisters.Count)
            {
                return;
            }

            // The list position is the fan control index, as laid out by InitPWMControlRegisters.
            register = Convert.ToByte(this.m_pwmControlRegisters[fanControlIndex]);
            registerValue = this.ReadByte(register,
                                          out bIsOK);
            if (!bIsOK)
            {
                return;
            }

            tmpData = registerValue & 0x38;
            var newValue = tmpData >> 3;
            pTemperatureInputSelection = newValue;
        }

        /// <summary>
        /// Replaces bits 3 to 5 of the fan's PWM control register with the new source and keeps the
        /// other five bits. The new index must be below TemperatureCount; zero or a negative value
        /// writes source 0. When the register already holds that source it returns true without
        /// writing.
        /// </summary>
        protected override bool UpdateTemperatureInputSelection(int fanControlIndex,
                                                                bool bIgnoreActualFanControlRegisterCount,
                                                                int newTemperatureInputSelection)
        {
            bool bReuslt = false;
            bool bIsOK = false;
            byte register = 0x00;
            byte oldValue = 0x00;
            byte newValue = 0x00;
            byte tmpValue = 0x00;
            int oldIndex = 0;
            int newIndex = 0;

            if (fanControlIndex >= this.ActualFanControlRegisterCount)
            {
                return bReuslt;
            }

            if (this.m_pwmControlRegisters == null
                || fanControlIndex >= this.m_pwmControlRegisters.Count)
            {
                return bReuslt;
            }

            if (newTemperatureInputSelection >= this.TemperatureCount)
            {
                return bReuslt;
            }

            try
            {
                // Read the old value and temperature input
                register = Convert.ToByte(this.m_pwmControlRegisters[fanControlIndex]);
                oldValue = this.ReadByte(register,
                                         out bIsOK);
                if (!bIsOK)
                {
                    return bReuslt;
                }

                // Calculate new data
                if (newTemperatureInputSelection > 0)
                {
                    // Only three bits fit the field, so the index is masked with 0x07; because
                    // TemperatureCount bounds it above, the mask changes nothing unless
                    // TemperatureCount exceeds 8.
                    newIndex = newTemperatureInputSelection & 0x07;
                }

                // Compared before writing so an unchanged source costs no register write.
                oldIndex = (oldValue & 0x38) >> 3;
                if (oldIndex == newIndex)
                {
                    bReuslt = true;
                    return bReuslt;
                }

                // Example: old value 0x9A holds source 3; selecting source 2 clears the field with
                // 0x9A & 0xC7 = 0x82, then ORs 2 << 3 = 0x10 to give 0x92.
                tmpValue = Convert.ToByte(oldValue & 0xC7);
                if (newIndex > 0)
                {
                    newValue = Convert.ToByte(tmpValue | (newIndex << 3));
                }
                else
                {
                    newValue = tmpValue;
                }

                // Write new data to fan control
                bIsOK = this.WriteByte(register,
                                       newValue);
                bReuslt = true;
            }
            catch
            {
                bReuslt = false;
            }

            return bReuslt;
        }

        /// <summary>
        /// Fills the SmartGuardian automatic mode table with five groups of seven consecutive
        /// register addresses: four starting at 0x60, 0x68, 0x70 and 0x78 (a stride of 8) and a
        /// fifth at 0xA0. Group position in the list follows the order of the Add calls.
        /// </summary>
        protected virtual void InitSmartGuardianAutomaticModeRegisters()
        {
            if (this.m_smartGuardianAutomaticModeRegisters == null)
            {
                this.m_smartGuardianAutomaticModeRegisters = new List<SmartGuardianAutomaticModeRegister>();
            }
            // Cleared first so repeated initialisation does not append duplicate groups.
            if (this.m_smartGuardianAutomaticModeRegisters.Count > 0)
            {
                this.m_smartGuardianAutomaticModeRegisters.Clear();
            }

            var officeRegister1 = new SmartGuardianAutomaticModeRegister()
            {
                TemperatureLimitValueOfOff = 0x60,
                TemperatureLimitValueOfFanStart = 0x61,
                TemperatureLimitValueOfFullSpeed = 0x62,
                StartPwm = 0x63,
                Control = 0x64,
                DeltaTemperature = 0x65,
                TargetZone = 0x66,
            };
            this.m_smartGuardianAutomaticModeRegisters.Add(officeRegister1);

            var officeRegister2 = new SmartGuardianAutomaticModeRegister()
            {
                TemperatureLimitValueOfOff = 0x68,
                TemperatureLimitValueOfFanStart = 0x69,
                TemperatureLimitValueOfFullSpeed = 0x6A,
                StartPwm = 0x6B,
                Control = 0x6C,
                DeltaTemperature = 0x6D,
                TargetZone = 0x6E,
            };
            this.m_smartGuardianAutomaticModeRegisters.Add(officeRegister2);

            var officeRegister3 = new SmartGuardianAutomaticModeRegister()
            {
                TemperatureLimitValueOfOff = 0x70,
                TemperatureLimitValueOfFanStart = 0x71,
                TemperatureLimitValueOfFullSpeed = 0x72,
                StartPwm = 0x73,
                Control = 0x74,
                DeltaTemperature = 0x75,
                TargetZone = 0x76,
            };
            this.m_smartGuardianAutomaticModeRegisters.Add(officeRegister3);

            var officeRegister4 = new SmartGuardianAutomaticModeRegister()
            {
                TemperatureLimitValueOfOff = 0x78,
                TemperatureLimitValueOfFanStart = 0x79,
                TemperatureLimitValueOfFullSpeed = 0x7A,
                StartPwm = 0x7B,
                Control = 0x7C,
                DeltaTemperature = 0x7D,
                TargetZone = 0x7E,
            };
            this.m_smartGuardianAutomaticModeRegisters.Add(officeRegister4);

            var weirdRegister1 = new SmartGuardianAutomaticModeRegister()
            {
                TemperatureLimitValueOfOff = 0xA0,
                TemperatureLimitValueOfFanStart = 0xA1,
                TemperatureLimitValueOfFullSpeed = 0xA2,
                StartPwm = 0xA3,
                Control = 0xA4,
                DeltaTemperature = 0xA5,
                TargetZone = 0xA6,
            };
            this.m_smartGuardianAutomaticModeRegisters.Add(weirdRegister1);
        }

        /// <summary>
        /// Builds the bank-2 extra vector table for fans 0 up to ActualFanControlRegisterCount - 1.
        /// RetrieveFanExtraVectorRegister returns null only for indexes above 6 and the loop runs
        /// upward, so skipped entries can only come at the end and list position equals fan control
        /// index for every added group.
        /// </summary>
        protected virtual void InitFanExtraVectorRegisters()
        {
            if (this.m_fanControlExtraVectorRegisters == null)
            {
                this.m_fanControlExtraVectorRegisters = new List<FanExtraVectorGroupRegister>();
            }
            if (this.m_fanControlExtraVectorRegisters.Count > 0)
            {
                this.m_fanControlExtraVectorRegisters.Clear();
            }

            FanExtraVectorGroupRegister newFanControlExtraVectorRegister = null;
            for (int fanControlIndex = 0; fanControlIndex < this.ActualFanControlRegisterCount; fanControlIndex++)
            {
                this.RetrieveFanExtraVectorRegister(fanControlIndex,
                                                    out newFanControlExtraVectorRegister);
                if (newFanControlExtraVectorRegister != null)
                {
                    this.m_fanControlExtraVectorRegisters.Add(newFanControlExtraVectorRegister);
                }
            }
        }

        /// <summary>
        /// Gives the bank-2 addresses of three segments for fans 0 to 5: fan n uses the block
        /// starting at 0x10 * (n + 1), with segments at offsets 0 to 3, 4 to 7 and 8 to 0x0B, and
        /// the third segment adds a full limit register at offset 0x0C. Example: fan 2 starts at
        /// 0x30, so its third segment uses 0x38 to 0x3C. Index 6 passes the range check but matches
        /// no case, yielding a group with no segments, which the extra vector helpers pass over.
        /// </summary>
        protected virtual void RetrieveFanExtraVectorRegister(int fanControlIndex,
                                                              out FanExtraVectorGroupRegister pNewFanControlExtraVectorRegister)
        {
            pNewFanControlExtraVectorRegister = null;

            if (fanControlIndex < 0
                || fanControlIndex > 6)
            {
                return;
            }

            pNewFanControlExtraVectorRegister = new FanExtraVectorGroupRegister();
            // Marks the group as bank 2, the bank the public methods switch to before using these
            // addresses.
            pNewFanControlExtraVectorRegister.BankNumber = 0x02;
            switch (fanControlIndex)
            {
                // FAN1/CPUFAN
                case 0:
                {
                    // FullLimit is 0x00 for the first two segments; the read and write helpers
                    // touch FullLimit only for the third segment (i == 2).
                    var officeRegister1 = new FanExtraVectorRegister()
                    {
                        StartLimit = 0x10,
                        Slope = 0x11,
                        TemperatureInput = 0x12,
                        RangeSelection = 0x13,
                        FullLimit = 0x00,
                    };
                    pNewFanControlExtraVectorRegister.Registers.Add(officeRegister1);
                    var officeRegister2 = new FanExtraVectorRegister()
                    {
                        StartLimit = 0x14,
                        Slope = 0x15,
                        TemperatureInput = 0x16,
                        RangeSelection = 0x17,
                        FullLimit = 0x00,
                    };
                    pNewFanControlExtraVectorRegister.Registers.Add(officeRegister2);
                    var officeRegister3 = new FanExtraVectorRegister()
                    {
                        StartLimit = 0x18,
                        Slope = 0x19,
                        TemperatureInput = 0x1A,
                        RangeSelection = 0x1B,
                        FullLimit = 0x1C,
                    };
                    pNewFanControlExtraVectorRegister.Registers.Add(officeRegister3);
                    break;
                }

                // FAN2/SYSFAN1
                case 1:
                {
                    var officeRegister1 = new FanExtraVectorRegister()
                    {
                        StartLimit = 0x20,
                        Slope = 0x21,
                        TemperatureInput = 0x22,
                        RangeSelection = 0x23,
                        FullLimit = 0x00,
                    };
                    pNewFanControlExtraVectorRegister.Registers.Add(officeRegister1);
                    var officeRegister2 = new FanExtraVectorRegister()
                    {
                        StartLimit = 0x24,
                        Slope = 0x25,
                        TemperatureInput = 0x26,
                        RangeSelection = 0x27,
                        FullLimit = 0x00,
                    };
                    pNewFanControlExtraVectorRegister.Registers.Add(officeRegister2);
                    var officeRegister3 = new FanExtraVectorRegister()
                    {
                        StartLimit = 0x28,
                        Slope = 0x29,
                        TemperatureInput = 0x2A,
                        RangeSelection = 0x2B,
                        FullLimit = 0x2C,
                    };
                    pNewFanControlExtraVectorRegister.Registers.Add(officeRegister3);
                    break;
                }

                // FAN3/SYSFAN2
                case 2:
                {
                    var officeRegister1 = new FanExtraVectorRegister()
                    {
                        StartLimit = 0x30,
                        Slope = 0x31,
                        TemperatureInput = 0x32,
                        RangeSelection = 0x33,
                        FullLimit = 0x00,
                    };
                    pNewFanControlExtraVectorRegister.Registers.Add(officeRegister1);
                    var officeRegister2 = new FanExtraVectorRegister()
                    {
                        StartLimit = 0x34,
                        Slope = 0x35,
                        TemperatureInput = 0x36,
                        RangeSelection = 0x37,
                        FullLimit = 0x00,
                    };
                    pNewFanControlExtraVectorRegister.Registers.Add(officeRegister2);
                    var officeRegister3 = new FanExtraVectorRegister()
                    {
                        StartLimit = 0x38,
                        Slope = 0x39,
                        TemperatureInput = 0x3A,
                        RangeSelection = 0x3B,
                        FullLimit = 0x3C,
                    };
                    pNewFanControlExtraVectorRegister.Registers.Add(officeRegister3);
                    break;
                }

                // FAN4/SYSFAN3
                case 3:
                {
                    var officeRegister1 = new FanExtraVectorRegister()
                    {
                        StartLimit = 0x40,
                        Slope = 0x41,
                        TemperatureInput = 0x42,
                        RangeSelection = 0x43,
                        FullLimit = 0x00,
                    };
                    pNewFanControlExtraVectorRegister.Registers.Add(officeRegister1);
                    var officeRegister2 = new FanExtraVectorRegister()
                    {
                        StartLimit = 0x44,
                        Slope = 0x45,
                        TemperatureInput = 0x46,
                        RangeSelection = 0x47,
                        FullLimit = 0x00,
                    };
                    pNewFanControlExtraVectorRegister.Registers.Add(officeRegister2);
                    var officeRegister3 = new FanExtraVectorRegister()
                    {
                        StartLimit = 0x48,
                        Slope = 0x49,
                        TemperatureInput = 0x4A,
                        RangeSelection = 0x4B,
                        FullLimit = 0x4C,
                    };
                    pNewFanControlExtraVectorRegister.Registers.Add(officeRegister3);
                    break;
                }

                // FAN5/CPUFAN2
                case 4:
                {
                    var officeRegister1 = new FanExtraVectorRegister()
                    {
                        StartLimit = 0x50,
                        Slope = 0x51,
                        TemperatureInput = 0x52,
                        RangeSelection = 0x53,
                        FullLimit = 0x00,
                    };
                    pNewFanControlExtraVectorRegister.Registers.Add(officeRegister1);
                    var officeRegister2 = new FanExtraVectorRegister()
                    {
                        StartLimit = 0x54,
                        Slope = 0x55,
                        TemperatureInput = 0x56,
                        RangeSelection = 0x57,
                        FullLimit = 0x00,
                    };
                    pNewFanControlExtraVectorRegister.Registers.Add(officeRegister2);
                    var officeRegister3 = new FanExtraVectorRegister()
                    {
                        StartLimit = 0x58,
                        Slope = 0x59,
                        TemperatureInput = 0x5A,
                        RangeSelection = 0x5B,
                        FullLimit = 0x5C,
                    };
                    pNewFanControlExtraVectorRegister.Registers.Add(officeRegister3);
                    break;
                }

                // FAN6/PUMPFAN
                case 5:
                {
                    var officeRegister1 = new FanExtraVectorRegister()
                    {
                        StartLimit = 0x60,
                        Slope = 0x61,
                        TemperatureInput = 0x62,
                        RangeSelection = 0x63,
                        FullLimit = 0x00,
                    };
                    pNewFanControlExtraVectorRegister.Registers.Add(officeRegister1);
                    var officeRegister2 = new FanExtraVectorRegister()
                    {
                        StartLimit = 0x64,
                        Slope = 0x65,
                        TemperatureInput = 0x66,
                        RangeSelection = 0x67,
                        FullLimit = 0x00,
                    };
                    pNewFanControlExtraVectorRegister.Registers.Add(officeRegister2);
                    var officeRegister3 = new FanExtraVectorRegister()
                    {
                        StartLimit = 0x68,
                        Slope = 0x69,
                        TemperatureInput = 0x6A,
                        RangeSelection = 0x6B,
                        FullLimit = 0x6C,
                    };
                    pNewFanControlExtraVectorRegister.Registers.Add(officeRegister3);
                    break;
                }
            }
        }

        /// <summary>
        /// Sets or clears the enable flag in each segment's slope register for one fan, writing
        /// only segments whose flag differs from bEnable. A segment whose read fails is skipped and
        /// the rest are still processed; exceptions pass to the public caller.
        /// SetFanSmartGuardianConfig selects bank 2 before calling it.
        /// </summary>
        protected void EnableFanExtraVector(int fanControlIndex,
                                            bool bEnable)
        {
            bool bIsOK = false;
            byte oldRegisterValue = 0x00;
            byte newRegisterValue = 0x00;

            if (this.m_fanControlExtraVectorRegisters == null
                || this.m_fanControlExtraVectorRegisters.Count == 0)
            {
                return;
            }

            if (fanControlIndex >= this.m_fanControlExtraVectorRegisters.Count)
            {
                return;
            }

            try
            {
                // Looked up by list position, which equals fan control index as built by
                // InitFanExtraVectorRegisters.
                var configValue = this.m_fanControlExtraVectorRegisters[fanControlIndex];
                if (configValue == null)
                {
                    return;
                }

                if (configValue.Registers.Count == 0)
                {
                    return;
                }

                for (int i = 0; i < configValue.Registers.Count; i++)
                {
                    var reg = configValue.Registers[i];
                    oldRegisterValue = this.ReadByte(reg.Slope,
                                                     out bIsOK);
                    if (!bIsOK)
                    {
                        continue;
                    }

                    // The flag is addressed as position 8 through BitHelper, while the read paths
                    // in this class test the same flag with mask 0x80.
                    var statusBit = BitHelper.IsBitSet(oldRegisterValue,
                                                       8);
                    if (statusBit != bEnable)
                    {
                        newRegisterValue = BitHelper.SetBit(oldRegisterValue,
                                                            8,
                                                            bEnable);
                        this.WriteByte(reg.Slope,
                                       newRegisterValue);
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Reports a fan's extra vector mode as enabled when the flag in its first segment's slope
        /// register is set; the other segments are not read. A failed guard, a failed read or an
        /// exception gives false. Besides the table length, it also bounds the index by
        /// FanControlRegisterCount.
        /// </summary>
        protected bool Check4EnableFanExtraVector(int fanControlIndex)
        {
            bool bIsEnabled = false;
            bool bIsOK = false;
            byte registerValue = 0x00;

            if (fanControlIndex >= this.FanControlRegisterCount)
            {
                return bIsEnabled;
            }
            if (this.m_fanControlExtraVectorRegisters == null
                || this.m_fanControlExtraVectorRegisters.Count == 0)
            {
                return bIsEnabled;
            }

            if (fanControlIndex >= this.m_fanControlExtraVectorRegisters.Count)
            {
                return bIsEnabled;
            }

            try
            {
                var configValue = this.m_fanControlExtraVectorRegisters[fanControlIndex];
                if (configValue == null)
                {
                    return bIsEnabled;
                }
                if (configValue.Registers.Count == 0)
                {
                    return bIsEnabled;
                }

                registerValue = this.ReadByte(configValue.Registers[0].Slope,
                                              out bIsOK);
                if (!bIsOK)
                {
                    return bIsEnabled;
                }

                bIsEnabled = BitHelper.IsBitSet(registerValue,
                                                8);
            }
            catch
            {
                bIsEnabled = false;
            }

            return bIsEnabled;
        }

        /// <summary>
        /// Writes every segment of one fan's extra vector curve. SlopeRegisterConverter turns the
        /// main slope and the segment configs into one signed slope value per segment; each segment
        /// then gets its magnitude in the slope register, its sign in the range selection register,
        /// its start limit, a temperature input byte built from a source index and the shared
        /// interval, and for the third segment its full limit.
        /// </summary>
        protected void Write2FanExtraVector(int fanControlIndex,
                                            int mainValue4SlopeRegister,
                                            int mainValue4DeltaTemperatureIntervalRegister,
                                            List<FanExtraVectorConfig> fanExtraVectorConfigs)
        {
            FanExtraVectorGroupRegister fanExtraVectorGroupRegister = null;
            FanExtraVectorRegister fanExtraVectorRegister = null;
            FanExtraVectorConfig fanExtraVectorConfig = null;

            bool bIsPositiveSlope = true;
            int slopeValueInRegister = 0x00;
            int usableSlopeValue = 0x00;

            List<int> deltaModificationValues4Slope = null;
            byte deltaSlopeValue = 0x00;
            bool bIsOK = false;
            byte newDataValue = 0x00;
            int bufferTemperatureInputSelection = 0x00;
            int bufferDeltaTemperatureInterval = 0x00;

            if (this.m_fanControlExtraVectorRegisters == null
                || this.m_fanControlExtraVectorRegisters.Count == 0)
            {
                return;
            }

            if (fanControlIndex >= this.m_fanControlExtraVectorRegisters.Count)
            {
                return;
            }

            if (fanExtraVectorConfigs == null
                || fanExtraVectorConfigs.Count == 0)
            {
                return;
            }

            try
            {
                fanExtraVectorGroupRegister = this.m_fanControlExtraVectorRegisters[fanControlIndex];
                if (fanExtraVectorGroupRegister == null)
                {
                    return;
                }

                // SlopeRegisterConverter fills this list; an empty result returns before any
                // register is written.
                deltaModificationValues4Slope = new List<int>();
                SlopeRegisterConverter.To(mainValue4SlopeRegister,
                                          fanExtraVectorConfigs,
                                          ref deltaModificationValues4Slope);
                if (deltaModificationValues4Slope.Count == 0)
                {
                    return;
                }

                // Segment i uses entry i of both deltaModificationValues4Slope and
                // fanExtraVectorConfigs, so each must have at least as many entries as the group
                // has segments, or an out-of-range exception ends the loop with earlier segments
                // already written.
                for (int i = 0; i < fanExtraVectorGroupRegister.Registers.Count; i++)
                {
                    bIsPositiveSlope = true;
                    slopeValueInRegister = 0;
                    usableSlopeValue = 0;

                    fanExtraVectorRegister = fanExtraVectorGroupRegister.Registers[i];
                    fanExtraVectorConfig = fanExtraVectorConfigs[i];

                    slopeValueInRegister = deltaModificationValues4Slope[i];
                    // Splits the signed value into magnitude and direction. Example: -12 gives
                    // usableSlopeValue 12 and a negative slope; 0 leaves magnitude 0 and the
                    // direction positive.
                    if (slopeValueInRegister < 0)
                    {
                        bIsPositiveSlope = false;
                        usableSlopeValue = slopeValueInRegister * -1;
                    }
                    else if (slopeValueInRegister > 0)
                    {
                        bIsPositiveSlope = true;
                        usableSlopeValue = slopeValueInRegister;
                    }

                    // The slope register is written with true as the converter's first argument
                    // for every segment; the direction goes into the range selection register
                    // written below.
                    this.WriteByte(fanExtraVectorRegister.Slope,
                                   SlopeRegisterConverter.ToRegisterValue(true,
                                                                          usableSlopeValue));
                    this.WriteByte(fanExtraVectorRegister.StartLimit,
                                   Convert.ToByte(fanExtraVectorConfig.StartLimit));

                    // A negative TemperatureInputSelection keeps the segment's current source: the
                    // register is read and decoded and only the source index is kept, while the
                    // interval always comes from mainValue4DeltaTemperatureIntervalRegister.
                    if (fanExtraVectorConfig.TemperatureInputSelection < 0)
                    {
                        deltaSlopeValue = this.ReadByte(fanExtraVectorRegister.TemperatureInput,
                                                        out bIsOK);
                        TemperatureInputRegisterConverter.ToIndex(deltaSlopeValue,
                                                                  out bufferTemperatureInputSelection,
                                                                  out bufferDeltaTemperatureInterval);
                    }
                    else
                    {
                        bufferTemperatureInputSelection = fanExtraVectorConfig.TemperatureInputSelection;
                    }
                    TemperatureInputRegisterConverter.IndexToRegisterValue(bufferTemperatureInputSelection,
                                                                           mainValue4DeltaTemperatureIntervalRegister,
                                                                           out newDataValue);
                    if (newDataValue >= 0x00)
                    {
                        this.WriteByte(fanExtraVectorRegister.TemperatureInput,
                                       newDataValue);
                    }
                    // Stores the slope direction decided above; ReadSlope4FanExtraVector reads it
                    // back to sign the magnitude.
                    this.WriteByte(fanExtraVectorRegister.RangeSelection,
                                   SlopeAndRangeSelectionRegisterConverter.ToRegisterValue(bIsPositiveSlope,
                                                                                           0));
                    // Only the third segment has a full limit register; the first two carry
                    // FullLimit 0x00, which is never written.
                    if (i == 2)
                    {
                        this.WriteByte(fanExtraVectorRegister.FullLimit,
                                  Convert.ToByte(fanExtraVectorConfig.FullLimit));
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Rebuilds one fan's segment configs from bank 2. Each segment's slope is cumulative: the
        /// main slope plus the signed deltas of this and all earlier segments, clamped to 127 and
        /// converted with ITEConverter.SlopePwm2Slope. Example: main 40 with deltas 5, -3 and 10
        /// gives 45, 42 and 52. The list is cleared first and stays empty unless every segment has
        /// a readable slope register with its enable flag set.
        /// </summary>
        protected void Read4FanExtraVector(int fanControlIndex,
                                           int mainValue4SlopeRegister,
                                           ref List<FanExtraVectorConfig> pFanExtraVectorConfigs)
        {
            FanExtraVectorGroupRegister fanExtraVectorGroupRegister = null;
            FanExtraVectorRegister fanExtraVectorRegister = null;
            byte bufferReadData = 0x00;
            bool bIsOK = false;

            List<int> currentSlopeRegisterValues = null;

            int bufferSlopeRegisterValue = 0x00;
            int index4TemperatureInput = 0x00;
            int index4DeltaTemperatureInterval = 0x00;

            if (this.m_fanControlExtraVectorRegisters == null
                || this.m_fanControlExtraVectorRegisters.Count == 0)
            {
                return;
            }

            if (fanControlIndex >= this.m_fanControlExtraVectorRegisters.Count)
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
                fanExtraVectorGroupRegister = this.m_fanControlExtraVectorRegisters[fanControlIndex];
                if (fanExtraVectorGroupRegister == null)
                {
                    return;
                }

                currentSlopeRegisterValues = new List<int>();
                ReadSlope4FanExtraVector(fanControlIndex,
                                         ref currentSlopeRegisterValues);
                if (currentSlopeRegisterValues.Count == 0)
                {
                    return;
                }
                // ReadSlope4FanExtraVector stops at the first disabled or unreadable segment, so a
                // shorter list means at least one segment is off or unreadable, and no configs are
                // returned.
                if (fanExtraVectorGroupRegister.Registers.Count != currentSlopeRegisterValues.Count)
                {
                    return;
                }

                for (int i = 0; i < fanExtraVectorGroupRegister.Registers.Count; i++)
                {
                    var fanExtraVectorConfig = new FanExtraVectorConfig();

                    fanExtraVectorRegister = fanExtraVectorGroupRegister.Registers[i];

                    bufferReadData = this.ReadByte(fanExtraVectorRegister.Slope,
                                                   out bIsOK);
                    if (!bIsOK)
                    {
                        // A failed read ends the loop and leaves the segments read so far in the
                        // list.
                        break;
                    }
                    // The Set bit 8 is the condition of others.
                    if ((bufferReadData & 0x80) == 0x00)
                    {
                        break;
                    }

                    // A total of zero or below leaves Slope at 0.0 instead of converting.
                    fanExtraVectorConfig.Slope = 0.0f;
                    if (i == 0)
                    {
                        bufferSlopeRegisterValue = mainValue4SlopeRegister + currentSlopeRegisterValues[i];
                    }
                    else
                    {
                        bufferSlopeRegisterValue = mainValue4SlopeRegister;
                        for (int rangeIndex = 0; rangeIndex <= i; rangeIndex++)
                        {
                            bufferSlopeRegisterValue += currentSlopeRegisterValues[rangeIndex];
                        }
                    }
                    if (bufferSlopeRegisterValue > 0)
                    {
                        if (bufferSlopeRegisterValue > 127)
                        {
                            // Clamping to 127 keeps the total within the seven magnitude bits the
                            // slope register holds (mask 0x7F) and within byte range for
                            // Convert.ToByte.
                            bufferSlopeRegisterValue = 127;
                        }
                        fanExtraVectorConfig.Slope = ITEConverter.SlopePwm2Slope(Convert.ToByte(bufferSlopeRegisterValue));
                    }

                    bufferReadData = this.ReadByte(fanExtraVectorRegister.StartLimit,
                                                   out bIsOK);
                    if (!bIsOK)
                    {
                        break;
                    }
                    fanExtraVectorConfig.StartLimit = bufferReadData;

                    bufferReadData = this.ReadByte(fanExtraVectorRegister.TemperatureInput,
                                                   out bIsOK);
                    if (!bIsOK)
                    {
                        break;
                    }
                    // The decoded interval is not stored in the config; only the source index is.
                    TemperatureInputRegisterConverter.ToIndex(bufferReadData,
                                                              out index4TemperatureInput,
                                                              out index4DeltaTemperatureInterval);
                    fanExtraVectorConfig.TemperatureInputSelection = index4TemperatureInput;

                    bufferReadData = this.ReadByte(fanExtraVectorRegister.RangeSelection,
                                                   out bIsOK);
                    if (!bIsOK)
                    {
                        break;
                    }
                    fanExtraVectorConfig.RangeSelection = SlopeAndRangeSelectionRegisterConverter.ToRangeSelection(bufferReadData);

                    // FullLimit is filled only for the third segment and only when its read
                    // succeeds; a failure there still adds the segment.
                    if (i == 2)
                    {
                        bufferReadData = this.ReadByte(fanExtraVectorRegister.FullLimit,
                                                       out bIsOK);
                        if (bIsOK)
                        {
                            fanExtraVectorConfig.FullLimit = bufferReadData;
                        }
                    }

                    pFanExtraVectorConfigs.Add(fanExtraVectorConfig);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Produces one signed slope delta per enabled segment of a fan, in segment order. The
        /// magnitude is the low seven bits of the slope register, and for a nonzero magnitude the
        /// range selection register decides the sign. Example: slope byte 0x8A with a negative
        /// range selection gives -10. The loop stops at the first unreadable or disabled segment
        /// and exceptions are swallowed, so the list can be shorter than the segment count.
        /// </summary>
        protected void ReadSlope4FanExtraVector(int fanControlIndex,
                                                ref List<int> pCurrentSlopeRegisterValues)
        {
            FanExtraVectorGroupRegister fanExtraVectorGroupRegister = null;
            FanExtraVectorRegister fanExtraVectorRegister = null;
            byte bufferReadData = 0x00;
            bool bIsOK = false;

            int bufferSlopeValue = 0;

            if (this.m_fanControlExtraVectorRegisters == null
                || this.m_fanControlExtraVectorRegisters.Count == 0)
            {
                return;
            }

            if (fanControlIndex >= this.m_fanControlExtraVectorRegisters.Count)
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
                fanExtraVectorGroupRegister = this.m_fanControlExtraVectorRegisters[fanControlIndex];
                if (fanExtraVectorGroupRegister == null)
                {
                    return;
                }

                for (int i = 0; i < fanExtraVectorGroupRegister.Registers.Count; i++)
                {
                    bufferSlopeValue = 0;

                    fanExtraVectorRegister = fanExtraVectorGroupRegister.Registers[i];

                    bufferReadData = this.ReadByte(fanExtraVectorRegister.Slope,
                                                   out bIsOK);
                    if (!bIsOK)
                    {
                        break;
                    }
                    // The Set bit 8 is the condition of others.
                    if ((bufferReadData & 0x80) == 0x00)
                    {
                        break;
                    }
                    if (bufferReadData > 0)
                    {
                        bufferSlopeValue = bufferReadData & 0x7F;
                    }
                    // A zero magnitude is recorded without reading the range selection register,
                    // since the sign of zero changes nothing.
                    if (bufferSlopeValue == 0)
                    {
                        pCurrentSlopeRegisterValues.Add(bufferSlopeValue);
                        continue;
                    }

                    bufferReadData = this.ReadByte(fanExtraVectorRegister.RangeSelection,
                                                   out bIsOK);
                    if (!SlopeAndRangeSelectionRegisterConverter.IsPositiveSlopeSelection(bufferReadData))
                    {
                        bufferSlopeValue *= -1;
                    }
                    pCurrentSlopeRegisterValues.Add(bufferSlopeValue);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Points every enabled segment of a fan at a new temperature source while keeping its
        /// interval bits, by decoding the current byte and re-encoding it with the new source.
        /// Segments already on that source are not written, and the loop stops at the first
        /// unreadable or disabled segment. Such a stop still reaches the true result; false comes
        /// from the guards at the top and from exceptions.
        /// </summary>
        protected bool WriteTemperatureInputSelection4FanExtraVector(int fanControlIndex,
                                                                     int newTemperatureInputSelection)
        {
            bool bIsOK = false;

            FanExtraVectorGroupRegister fanExtraVectorGroupRegister = null;
            FanExtraVectorRegister fanExtraVectorRegister = null;
            byte bufferReadData = 0x00;
            byte newRegisterValue = 0x00;
            
            byte currentTemperatureInputValue = 0x00;
            int index4CurrentTemperatureInput = 0x00;
            int index4DeltaTemperatureInterval = 0x00;

            if (this.m_fanControlExtraVectorRegisters == null
                || this.m_fanControlExtraVectorRegisters.Count == 0)
            {
                return bIsOK;
            }

            if (fanControlIndex >= this.m_fanControlExtraVectorRegisters.Count)
            {
                return bIsOK;
            }

            try
            {
                fanExtraVectorGroupRegister = this.m_fanControlExtraVectorRegisters[fanControlIndex];
                if (fanExtraVectorGroupRegister == null)
                {
                    return bIsOK;
                }

                for (int i = 0; i < fanExtraVectorGroupRegister.Registers.Count; i++)
                {
                    fanExtraVectorRegister = fanExtraVectorGroupRegister.Registers[i];

                    bufferReadData = this.ReadByte(fanExtraVectorRegister.Slope,
                                                   out bIsOK);
                    if (!bIsOK)
                    {
                        break;
                    }
                    // The Set bit 8 is the condition of others.
                    if ((bufferReadData & 0x80) == 0x00)
                    {
                        break;
                    }

                    currentTemperatureInputValue = this.ReadByte(fanExtraVectorRegister.TemperatureInput,
                                                                 out bIsOK);
                    TemperatureInputRegisterConverter.ToIndex(currentTemperatureInputValue,
                                                              out index4CurrentTemperatureInput,
                                                              out index4DeltaTemperatureInterval);
                    if (newTemperatureInputSelection != index4CurrentTemperatureInput)
                    {
                        TemperatureInputRegisterConverter.IndexToRegisterValue(newTemperatureInputSelection,
                                                                               index4DeltaTemperatureInterval,
                                                                               out newRegisterValue);
                        this.WriteByte(fanExtraVectorRegister.TemperatureInput,
                                       newRegisterValue);
                    }
                }

                bIsOK = true;
            }
            catch
            {
                bIsOK = false;
            }

            return bIsOK;
        }

        /// <summary>
        /// Six temperature reading registers, 0x29 to 0x2E, in list order; the list is cleared
        /// first so repeated initialisation does not duplicate entries.
        /// </summary>
        protected override void InitTemperatureReadingRegisters()
        {
            if (this.m_temperatureReadingRegisters == null)
            {
                this.m_temperatureReadingRegisters = new List<byte>();
            }
            if (this.m_temperatureReadingRegisters.Count > 0)
            {
                this.m_temperatureReadingRegisters.Clear();
            }

            this.m_temperatureReadingRegisters.Add(0x29);
            this.m_temperatureReadingRegisters.Add(0x2A);
            this.m_temperatureReadingRegisters.Add(0x2B);
            this.m_temperatureReadingRegisters.Add(0x2C);
            this.m_temperatureReadingRegisters.Add(0x2D);
            this.m_temperatureReadingRegisters.Add(0x2E);
        }

        /// <summary>
        /// Six PWM control register addresses whose list position is the fan control index; the
        /// temperature input selection methods look up a fan's register here and bound the index by
        /// this list's length. Past the third fan the addresses are not contiguous.
        /// </summary>
        protected override void InitPWMControlRegisters()
        {
            if (this.m_pwmControlRegisters == null)
            {
                this.m_pwmControlRegisters = new List<byte>();
            }
            if (this.m_pwmControlRegisters.Count > 0)
            {
                this.m_pwmControlRegisters.Clear();
            }

            this.m_pwmControlRegisters.Add(0x15);
            this.m_pwmControlRegisters.Add(0x16);
            this.m_pwmControlRegisters.Add(0x17);
            this.m_pwmControlRegisters.Add(0x7F);
            this.m_pwmControlRegisters.Add(0xA7);
            this.m_pwmControlRegisters.Add(0xAF);
        }

        /// <summary>
        /// Reads two identification values in bank 0 under the bank lock: the byte at register 0x58
        /// as pVendorID and bit 4 (mask 0x10) of register 0x00 as pbAlwaysBeOne. Both outs keep
        /// their zero and false defaults if an exception occurs before they are set.
        /// </summary>
        protected void RetrieveVendorNumber(out byte pVendorID,
                                           out bool pbAlwaysBeOne)
        {
            byte previousBankIndex = 0x00;
            byte newBankIndex = 0x00;

            byte registerValue = 0x00;
            bool bIsReadOK = false;

            bool bCreateNew = false;
            Mutex mutex = null;
            pVendorID = 0x00;
            pbAlwaysBeOne = false;
            try
            {
                if (!string.IsNullOrEmpty(this.MutexName4BankSelection)
                    || !string.IsNullOrWhiteSpace(this.MutexName4BankSelection))
                {
                    mutex = new Mutex(true, this.MutexName4BankSelection, out bCreateNew);
                    if (!bCreateNew)
                    {
                        mutex.WaitOne();
                    }
                }

                previousBankIndex = 0x00;
                this.SelectBank(previousBankIndex, out newBankIndex);

                registerValue = this.ReadByte(0x58,
                                              out bIsReadOK);
                pVendorID = registerValue;

                registerValue = this.ReadByte(0x00,
                                              out bIsReadOK);
                pbAlwaysBeOne = (registerValue & 0x10) == 0x10;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            finally
            {
                if (previousBankIndex != newBankIndex)
                {
                    previousBankIndex = newBankIndex;
                    newBankIndex = 0x00;
                    this.SelectBank(previousBankIndex, out newBankIndex);
                }

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        #region Virtual Methods

        /// <summary>
        /// Switches the chip to bank newBankIndex by rewriting bits 5 and 6 of register 0x06 and
        /// reports the bank found there in pPreviousBankIndex. Returns true only when a write was
        /// issued and succeeded; an already selected bank returns false with BankIndex updated, and
        /// a failed read returns false with the out value 0. Only banks 0 to 3 fit the two-bit
        /// field.
        /// </summary>
        protected virtual bool SelectBank(byte newBankIndex,
                                          out byte pPreviousBankIndex)
        {
            bool bReuslt = false;
            bool bIsOK = false;
            byte registerValue = 0x00;

            int newRegisterValue = 0;
            int oldBankIndex = 0;

            pPreviousBankIndex = 0x00;

            registerValue = this.ReadByte(SMI_MASK_REGISTER3,
                                          out bIsOK);
            if (!bIsOK)
            {
                return bReuslt;
            }

            // The No. 5 & 6-bit is the condition of SMI Mask Register-3(06h).
            oldBankIndex = (registerValue & 0x60) >> 0x05;
            // Example: a register value of 0x45 gives 0x45 & 0x60 = 0x40, shifted right 5 = bank
            // 2.
            pPreviousBankIndex = Convert.ToByte(oldBankIndex);

            if (oldBankIndex == newBankIndex)
            {
                this.BankIndex = oldBankIndex;
                return bReuslt;
            }

            // Masking with 0x9F removes the old bank bits and keeps bits 0 to 4 and 7. Example:
            // selecting bank 2 from 0x05 gives 0x05 & 0x9F = 0x05, then 0x05 | (2 << 5) = 0x45.
            newRegisterValue = registerValue & 0x9F;
            if (newBankIndex > 0x00)
            {
                // For bank 0 the cleared value is already correct, so no OR is needed.
                newRegisterValue = Convert.ToByte(newRegisterValue | (newBankIndex << 0x05));
            }

            bReuslt = this.WriteByte(SMI_MASK_REGISTER3,
                                     Convert.ToByte(newRegisterValue));
            if (!bReuslt)
            {
                return bReuslt;
            }

            // Updated only after a successful write, so BankIndex follows the chip rather than the
            // request.
            this.BankIndex = newBankIndex;

            return bReuslt;
        }
        #endregion
    }
}
