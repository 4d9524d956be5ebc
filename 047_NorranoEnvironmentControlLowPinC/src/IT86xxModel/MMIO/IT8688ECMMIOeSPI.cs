/*
 * Reads and writes the sensor and fan-control registers of an IT8688 environment controller
 * through a memory window reached over eSPI, as overrides of the IT8688ECMMIO base class. Every
 * public operation runs the same sequence: take the named mutex when MutexName is set, derive
 * addresses from ECMMIO.RegisterValue, switch the first Super I/O bridge decode to MMIO, mount a
 * NativeYccUnmanagedMemoryStream at the bank 0 base, then call base-class helpers that read or
 * write registers through that stream. Fan-extra-vector work moves to bank 2 through
 * IT868xECMMIOBankSwitch.Select and remounts the stream at the bank 2 base. Each finally block
 * undoes the steps in reverse, and exceptions are swallowed, so setters report failure as false.
 */
using Norrano.ComputerSystemHardware.PCI.ISABridge;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE.Converters;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;
using Norrano.Win32.YCC.IO;
using System;
using System.Collections.Generic;


namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT86xxModel.MMIO
{
    /// <summary>
    /// Low pin count from the serial peripheral interface memory-mapped IO(MMIO), IT8688.
    /// </summary>
    public class IT8688ECMMIOeSPI : IT8688ECMMIO
    {
        #region Constructors and Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="IT8688ECMMIOeSPI" /> class.
        /// </summary>
        /// <param name="chipSelection">The chip selection.</param>
        /// <param name="chipVersion">The chip version.</param>
        /// <param name="ecMMIORegisterValue">The eCMMIO register value.</param>
        /// <inheritdoc />
        public IT8688ECMMIOeSPI(ChipModels chipSelection, byte chipVersion, byte ecMMIORegisterValue) :
                                                        base(chipSelection, chipVersion, ecMMIORegisterValue) { }
        /// <summary>
        /// Gets the smart guardian fan configuration for Low Pin Count from the serial peripheral interface memory-mapped IO.
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <param name="pFanConfig">The fan configuration.</param>
        /// <param name="pFanExtraVectorConfigs">The fan extra vector configurations.</param>
        /// <inheritdoc />
        public override void GetFanSmartGuardianConfig(int fanControlIndex, ref SmartGuardianFanConfig pFanConfig, ref List<FanExtraVectorConfig> pFanExtraVectorConfigs)
        {
            // Filled by RetrieveFanSmartGuardianConfig from the bank 0 registers and handed to
            // Read4FanExtraVector, so the bank 2 read uses the register count found in bank 0; it
            // stays 0 if an early return happens first.
            int fanControlRegisterCountCurrent = 0;
            uint mmioBaseAddress = 0;
            IT868xECMMIORegisterValue eCMMIORegisterValueImpl = null;
            // Size of the window mounted for each bank; the same size is used for the bank 0 and
            // the bank 2 mount.
            uint maxMemorySize = VAL_SHARE_MEMORY_SIZE;
            // Starts at Bank0 so the out value has a defined content before the first Select call
            // writes it.
            IT8XXXBankTypes oldActiveBankIndex = IT8XXXBankTypes.Bank0;
            // Both objects stay null until created, which lets the finally block undo only the
            // steps that actually ran.
            NativeYccUnmanagedMemoryStream yccStream = null;
            ISABridgeSwitchManagement eSpiSwitch = null;

            bool lockSuccess = false;
            // With initialOwner false the test below is always true, so every caller that creates
            // or opens the mutex then blocks on WaitOne until it owns it.
            System.Threading.Mutex mutex = null;
            bool initialOwner = false;

            try
            {
                // True for any non-empty name, whitespace-only included; with a null or empty
                // MutexName no lock is taken and the hardware access runs without cross-process
                // serialization.
                if (!string.IsNullOrEmpty(MutexName) || !string.IsNullOrWhiteSpace(MutexName))
                {
                    // A named mutex is shared by every process that opens the same name;
                    // lockSuccess reports only whether this call created it.
                    mutex = new System.Threading.Mutex(initialOwner, MutexName, out lockSuccess);
                    if (!(initialOwner && lockSuccess))
                    {
                        mutex.WaitOne();        // Delay by blocking method.
                    }
                }

                // Wraps the stored ECMMIO register value so both the bridge base address and the
                // per-bank window addresses can be derived from it.
                eCMMIORegisterValueImpl = new IT868xECMMIORegisterValue(ECMMIO.RegisterValue);

                // If the bridge reports no support, the method returns with pFanConfig and the
                // list unchanged; the finally block still releases the mutex and resets the
                // decode.
                eSpiSwitch = ISABridgeSwitchManagement.CreateInstance(LPCDeviceTypes.SuperIO1st, eCMMIORegisterValueImpl.BaseAddress);
                if (!eSpiSwitch.IsSupported) return;

                // Decoding must be in MMIO mode before the window is mounted; from here on the
                // finally block calls Activate(Normal) on every exit, even when this Activate
                // failed.
                if (!eSpiSwitch.Activate(DecodeAddressActionTypes.MMIO)) return;

                mmioBaseAddress = eCMMIORegisterValueImpl.ToBaseAddressByBankSelection(IT8XXXBankTypes.Bank0);

                yccStream = new NativeYccUnmanagedMemoryStream();
                // On a failed mount the method returns; the stream object exists, so the finally
                // block still runs its bank-restore and unmount calls.
                if (!yccStream.Mount(mmioBaseAddress, maxMemorySize))
                    return;
                // Reads the smart guardian settings from bank 0 and outputs the register count
                // that the bank 2 read below depends on.
                RetrieveFanSmartGuardianConfig(yccStream, fanControlIndex, ref pFanConfig, out fanControlRegisterCountCurrent);
                // Select is given 0x06 and the target bank, switches the chip to bank 2 through
                // the bank 0 window, and reports which bank was active before.
                IT868xECMMIOBankSwitch.Select(yccStream, 0x06, IT8XXXBankTypes.Bank2, out oldActiveBankIndex);
                // BankIndex records the bank that was active before this switch, as reported by
                // Select.
                BankIndex = (int)oldActiveBankIndex;
                // The window must be unmounted before it can be remounted at the bank 2 base
                // address.
                yccStream.Unmount();

                mmioBaseAddress = eCMMIORegisterValueImpl.ToBaseAddressByBankSelection(IT8XXXBankTypes.Bank2);
                if (!yccStream.Mount(mmioBaseAddress, maxMemorySize))
                    return;
                // Appends or fills the extra vector entries for this fan control from bank 2; the
                // list is passed by ref so the callee may replace it.
                Read4FanExtraVector(yccStream, fanControlIndex, fanControlRegisterCountCurrent, ref pFanExtraVectorConfigs);
            }
            catch (Exception) { }
            finally
            {
                // Puts the chip back in bank 0 through whatever window is mounted, so operations
                // here that mount bank 0 without selecting a bank, such as the getters and Update,
                // find bank 0 active.
                if (yccStream != null)
                {
                    IT868xECMMIOBankSwitch.Select(yccStream, 0x06,
                                                  IT8XXXBankTypes.Bank0, out oldActiveBankIndex);
                    BankIndex = (int)oldActiveBankIndex;
                    yccStream.Unmount();
                }
                // Restores normal decoding after any path that created the switch, including early
                // returns and exceptions.
                if (eSpiSwitch != null) eSpiSwitch.Activate(DecodeAddressActionTypes.Normal);

                if (mutex != null)
                {
                    // Safe to release here because the mutex was only created on the path that
                    // also waited on it, so this thread owns it.
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }
        }

        /// <summary>
        /// Sets the smart guardian fan configuration for Low Pin Count from the serial peripheral interface memory-mapped IO.
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <param name="fanConfig">The fan configuration.</param>
        /// <param name="fanExtraVectorConfigs">The fan extra vector configurations.</param>
        /// <inheritdoc />
        public override bool SetFanSmartGuardianConfig(int fanControlIndex, SmartGuardianFanConfig fanConfig, List<FanExtraVectorConfig> fanExtraVectorConfigs)
        {
            bool result = false;
            // Holds the slope converted for the PWM field written with the extra vectors; only
            // assigned when vectors are supplied.
            int slopePwm;
            uint mmioBaseAddress = 0;
            IT868xECMMIORegisterValue eCMMIORegisterValueImpl = null;
            uint maxMemorySize = VAL_SHARE_MEMORY_SIZE;
            NativeYccUnmanagedMemoryStream yccStream = null;
            ISABridgeSwitchManagement eSpiSwitch = null;
            IT8XXXBankTypes oldActiveBankIndex = IT8XXXBankTypes.Bank0;

            bool lockSuccess = false;
            System.Threading.Mutex mutex = null;
            bool initialOwner = false;
            try
            {
                // Same lock rule as the getters: any non-empty name, whitespace included, takes
                // the mutex before touching the hardware.
                if (!string.IsNullOrEmpty(MutexName) || !string.IsNullOrWhiteSpace(MutexName))
                {
                    mutex = new System.Threading.Mutex(initialOwner, MutexName, out lockSuccess);
                    if (!(initialOwner && lockSuccess))
                    {
                        mutex.WaitOne();        // Delay by blocking method.
                    }
                }

                // Derives bridge and bank addresses from the stored ECMMIO register value.
                eCMMIORegisterValueImpl = new IT868xECMMIORegisterValue(ECMMIO.RegisterValue);

                // An unsupported bridge or a failed MMIO switch returns false before any register
                // is written.
                eSpiSwitch = ISABridgeSwitchManagement.CreateInstance(LPCDeviceTypes.SuperIO1st, eCMMIORegisterValueImpl.BaseAddress);
                if (!eSpiSwitch.IsSupported) return result;

                if (!eSpiSwitch.Activate(DecodeAddressActionTypes.MMIO)) return result;

                mmioBaseAddress = eCMMIORegisterValueImpl.ToBaseAddressByBankSelection(IT8XXXBankTypes.Bank0);

                yccStream = new NativeYccUnmanagedMemoryStream();
                // A failed bank 0 mount returns false with no register written.
                if (!yccStream.Mount(mmioBaseAddress, maxMemorySize))
                    return result;

                // Bank 0 is selected explicitly before writing, because an earlier operation may
                // have left the chip in another bank.
                IT868xECMMIOBankSwitch.Select(yccStream, 0x06, IT8XXXBankTypes.Bank0, out oldActiveBankIndex);
                BankIndex = (int)oldActiveBankIndex;

                // Writes the main smart guardian settings into bank 0; this happens before the
                // bank 2 work, so a later failure leaves these writes in place.
                UpdateFanSmartGuardianConfig(yccStream, fanControlIndex, fanConfig);

                // Switches the chip to bank 2 through the bank 0 window before the window itself
                // is moved to the bank 2 base.
                IT868xECMMIOBankSwitch.Select(yccStream, 0x06, IT8XXXBankTypes.Bank2, out oldActiveBankIndex);
                BankIndex = (int)oldActiveBankIndex;
                yccStream.Unmount();

                mmioBaseAddress = eCMMIORegisterValueImpl.ToBaseAddressByBankSelection(IT8XXXBankTypes.Bank2);
                // A failed bank 2 mount returns false even though the bank 0 settings were already
                // written.
                if (!yccStream.Mount(mmioBaseAddress, maxMemorySize))
                    return result;

                // Write fan extra vector to ITE, such as 4 step speed cruise.
                if (fanExtraVectorConfigs != null && fanExtraVectorConfigs.Count > 0)
                {
                    // The extra vector is turned off while its registers are rewritten and turned
                    // back on only after Write2FanExtraVector returns; if that call throws, the
                    // vector stays off and the method returns false.
                    EnableFanExtraVector(yccStream, fanControlIndex, false);
                    // Converts fanConfig.Slope into the PWM slope value written alongside the
                    // vectors; the second argument is passed as false.
                    slopePwm = ITEConverter.Slope2SlopePwm(fanConfig.Slope, false);
                    Write2FanExtraVector(yccStream, fanControlIndex, slopePwm,
                                         fanConfig.DeltaTemperature, fanExtraVectorConfigs);
                    // Enabling comes last, after the slope, delta temperature and vector list are
                    // all written.
                    EnableFanExtraVector(yccStream, fanControlIndex, true);
                }
                else
                {
                    // A null or empty list disables the extra vector for this fan control, so
                    // passing no vectors turns the feature off rather than leaving old vectors
                    // active.
                    EnableFanExtraVector(yccStream, fanControlIndex, false);
                }

                // True only when every step above finished; each early return reports false.
                result = true;
                return result;
            }
            catch (Exception)
            {
                // Any exception reports false; registers already written before the exception are
                // not rolled back.
                result = false;
                return result;
            }
            finally
            {
                if (yccStream != null)
                {
                    // Restores bank 0 before unmounting, for the same reason as in
                    // GetFanSmartGuardianConfig.
                    IT868xECMMIOBankSwitch.Select(yccStream, 0x06,
                                                  IT8XXXBankTypes.Bank0, out oldActiveBankIndex);
                    BankIndex = (int)oldActiveBankIndex;
                    yccStream.Unmount();
                }
                // Normal decoding is restored on every exit once the switch object exists.
                if (eSpiSwitch != null) eSpiSwitch.Activate(DecodeAddressActionTypes.Normal);

                if (mutex != null)
                {
                    // The mutex is owned here because it was waited on right after creation.
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }
        }

        /// <summary>
        /// Gets the temperature input selection for Low Pin Count from the serial peripheral interface memory-mapped IO.
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <param name="bIgnoreActualFanControlRegisterCount">if set to <c>true</c> [b ignore actual fan control register count].</param>
        /// <param name="pTemperatureInputSelection">The temperature input selection.</param>
        /// <inheritdoc />
        public override void GetTemperatureInputSelection(int fanControlIndex, bool bIgnoreActualFanControlRegisterCount, out int pTemperatureInputSelection)
        {
            uint mmioBaseAddress = 0;
            IT868xECMMIORegisterValue eCMMIORegisterValueImpl = null;
            uint maxMemorySize = VAL_SHARE_MEMORY_SIZE;
            NativeYccUnmanagedMemoryStream yccStream = null;
            ISABridgeSwitchManagement eSpiSwitch = null;

            bool lockSuccess = false;
            System.Threading.Mutex mutex = null;
            bool initialOwner = false;

            // Set before the try so an unsupported bridge, a failed mount or an exception all
            // leave 0 as the output.
            pTemperatureInputSelection = 0;
            try
            {
                // Lock taken for any non-empty MutexName, whitespace included.
                if (!string.IsNullOrEmpty(MutexName) || !string.IsNullOrWhiteSpace(MutexName))
                {
                    mutex = new System.Threading.Mutex(initialOwner, MutexName, out lockSuccess);
                    if (!(initialOwner && lockSuccess))
                    {
                        mutex.WaitOne();        // Delay by blocking method.
                    }
                }

                eCMMIORegisterValueImpl = new IT868xECMMIORegisterValue(ECMMIO.RegisterValue);

                eSpiSwitch = ISABridgeSwitchManagement.CreateInstance(LPCDeviceTypes.SuperIO1st, eCMMIORegisterValueImpl.BaseAddress);
                // Returns with the output still 0 when the bridge is unsupported or decoding
                // cannot be switched.
                if (!eSpiSwitch.IsSupported) return;

                if (!eSpiSwitch.Activate(DecodeAddressActionTypes.MMIO)) return;

                mmioBaseAddress = eCMMIORegisterValueImpl.ToBaseAddressByBankSelection(IT8XXXBankTypes.Bank0);

                yccStream = new NativeYccUnmanagedMemoryStream();
                if (!yccStream.Mount(mmioBaseAddress, maxMemorySize))
                    return;
                // Reads from bank 0 only and passes the ignore flag through unchanged; no bank
                // switch happens, which is why the finally block only unmounts.
                RetrieveTemperatureInputSelection(yccStream, fanControlIndex, bIgnoreActualFanControlRegisterCount, out pTemperatureInputSelection);
            }
            catch (Exception) { }
            finally
            {
                // No bank restore is needed here since this method never selects a bank.
                if (yccStream != null) yccStream.Unmount();
                // Normal decoding comes back even when Activate(MMIO) failed.
                if (eSpiSwitch != null) eSpiSwitch.Activate(DecodeAddressActionTypes.Normal);

                if (mutex != null)
                {
                    // Released only on the path where this thread waited on it.
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }
        }

        /// <summary>
        /// Sets the temperature input selection for Low Pin Count from the serial peripheral interface memory-mapped IO.
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <param name="bIgnoreActualFanControlRegisterCount">if set to <c>true</c> [b ignore actual fan control register count].</param>
        /// <param name="newTemperatureInputSelection">The new temperature input selection.</param>
        /// <inheritdoc />
        public override bool SetTemperatureInputSelection(int fanControlIndex, bool bIgnoreActualFanControlRegisterCount, int newTemperatureInputSelection)
        {
            // Starts false so every early return before the bank 0 update reports failure.
            bool result = false;
            uint mmioBaseAddress = 0;
            IT868xECMMIORegisterValue eCMMIORegisterValueImpl = null;
            uint maxMemorySize = VAL_SHARE_MEMORY_SIZE;
            NativeYccUnmanagedMemoryStream yccStream = null;
            ISABridgeSwitchManagement eSpiSwitch = null;
            IT8XXXBankTypes oldActiveBankIndex = IT8XXXBankTypes.Bank0;

            bool lockSuccess = false;
            System.Threading.Mutex mutex = null;
            bool initialOwner = false;
            try
            {
                // Serializes hardware access across processes whenever a non-empty name is set.
                if (!string.IsNullOrEmpty(MutexName) || !string.IsNullOrWhiteSpace(MutexName))
                {
                    mutex = new System.Threading.Mutex(initialOwner, MutexName, out lockSuccess);
                    if (!(initialOwner && lockSuccess))
                    {
                        mutex.WaitOne();        // Delay by blocking method.
                    }
                }

                eCMMIORegisterValueImpl = new IT868xECMMIORegisterValue(ECMMIO.RegisterValue);

                eSpiSwitch = ISABridgeSwitchManagement.CreateInstance(LPCDeviceTypes.SuperIO1st, eCMMIORegisterValueImpl.BaseAddress);
                // Returns false without touching registers if the bridge is unsupported or cannot
                // switch to MMIO.
                if (!eSpiSwitch.IsSupported) return result;

                if (!eSpiSwitch.Activate(DecodeAddressActionTypes.MMIO)) return result;

                mmioBaseAddress = eCMMIORegisterValueImpl.ToBaseAddressByBankSelection(IT8XXXBankTypes.Bank0);

                yccStream = new NativeYccUnmanagedMemoryStream();
                // A failed bank 0 mount returns false.
                if (!yccStream.Mount(mmioBaseAddress, maxMemorySize))
                    return result;

                // Explicitly selects bank 0 so the update writes the bank 0 registers regardless
                // of where an earlier call left the bank.
                IT868xECMMIOBankSwitch.Select(yccStream, 0x06, IT8XXXBankTypes.Bank0, out oldActiveBankIndex);
                BankIndex = (int)oldActiveBankIndex;

                // The bank 0 write decides the returned value; its flag argument is passed through
                // unchanged.
                result = UpdateTemperatureInputSelection(yccStream, fanControlIndex,
                                                         bIgnoreActualFanControlRegisterCount, newTemperatureInputSelection);
                // When the bank 0 update fails, the bank 2 copy is not written; the finally block
                // still restores bank 0 and unmounts.
                if (!result)
                    return result;

                // Moves the chip to bank 2 through the bank 0 window before remapping.
                IT868xECMMIOBankSwitch.Select(yccStream, 0x06, IT8XXXBankTypes.Bank2, out oldActiveBankIndex);
                BankIndex = (int)oldActiveBankIndex;
                yccStream.Unmount();

                mmioBaseAddress = eCMMIORegisterValueImpl.ToBaseAddressByBankSelection(IT8XXXBankTypes.Bank2);
                if (!yccStream.Mount(mmioBaseAddress, maxMemorySize))
                    return result;

                // Mirrors the new selection into the fan extra vector registers of bank 2; this
                // call has no return value, so only an exception from it changes the result.
                WriteTemperatureInputSelection4FanExtraVector(yccStream, fanControlIndex, newTemperatureInputSelection);

                // Returns the outcome of the bank 0 update from above.
                return result;
            }
            catch (Exception)
            {
                // An exception reports false; a bank 0 write that already happened is not undone.
                result = false;
                return result;
            }
            finally
            {
                if (yccStream != null)
                {
                    // Returns the chip to bank 0 so later bank 0 reads that do not select a bank
                    // see the expected registers.
                    IT868xECMMIOBankSwitch.Select(yccStream, 0x06,
                                                  IT8XXXBankTypes.Bank0, out oldActiveBankIndex);
                    BankIndex = (int)oldActiveBankIndex;
                    yccStream.Unmount();
                }
                // Resets the bridge decode on every exit after the switch was created.
                if (eSpiSwitch != null) eSpiSwitch.Activate(DecodeAddressActionTypes.Normal);

                if (mutex != null)
                {
                    // The thread owns the mutex here because it waited on it after creating it.
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }
        }

        /// <summary>
        /// Gets the fan control PWM (Pulse Width Modulation) mode operation selection for Low Pin Count from the serial peripheral interface memory-mapped IO.
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <param name="pPWMModeOperationSelection">The PWM mode operation selection.</param>
        /// <inheritdoc />
        public override void GetFanControlPWMModeOperationSelection(int fanControlIndex, out FanControlPWMModeOperationSelection pPWMModeOperationSelection)
        {
            uint mmioBaseAddress = 0;
            IT868xECMMIORegisterValue eCMMIORegisterValueImpl = null;
            uint maxMemorySize = VAL_SHARE_MEMORY_SIZE;
            NativeYccUnmanagedMemoryStream yccStream = null;
            ISABridgeSwitchManagement eSpiSwitch = null;

            bool lockSuccess = false;
            System.Threading.Mutex mutex = null;
            bool initialOwner = false;

            // Automatic is the output whenever the method exits before reading, including on
            // exceptions.
            pPWMModeOperationSelection = FanControlPWMModeOperationSelection.Automatic;
            try
            {
                // Lock taken for any non-empty MutexName.
                if (!string.IsNullOrEmpty(MutexName) || !string.IsNullOrWhiteSpace(MutexName))
                {
                    mutex = new System.Threading.Mutex(initialOwner, MutexName, out lockSuccess);
                    if (!(initialOwner && lockSuccess))
                    {
                        mutex.WaitOne();        // Delay by blocking method.
                    }
                }

                eCMMIORegisterValueImpl = new IT868xECMMIORegisterValue(ECMMIO.RegisterValue);

                eSpiSwitch = ISABridgeSwitchManagement.CreateInstance(LPCDeviceTypes.SuperIO1st, eCMMIORegisterValueImpl.BaseAddress);
                // Unsupported bridge or failed MMIO switch returns with the Automatic default.
                if (!eSpiSwitch.IsSupported) return;

                if (!eSpiSwitch.Activate(DecodeAddressActionTypes.MMIO)) return;

                mmioBaseAddress = eCMMIORegisterValueImpl.ToBaseAddressByBankSelection(IT8XXXBankTypes.Bank0);

                yccStream = new NativeYccUnmanagedMemoryStream();
                // A failed mount also returns with the default.
                if (!yccStream.Mount(mmioBaseAddress, maxMemorySize))
                    return;

                // Refreshes the cached m_controlValues from bank 0; this must run first because
                // the next call takes no stream and works from the cached values.
                UpdateBufferData4PWMControl(yccStream, ref m_controlValues);
                // Derives the PWM mode for this fan control from the cache filled just above.
                ReadRegister4FanControlPWMModeOperationSelection(fanControlIndex, out pPWMModeOperationSelection);
            }
            catch (Exception) { }
            finally
            {
                // Only an unmount is needed because this method does not change the bank.
                if (yccStream != null) yccStream.Unmount();
                // Decoding returns to Normal on every exit after the switch exists.
                if (eSpiSwitch != null) eSpiSwitch.Activate(DecodeAddressActionTypes.Normal);

                if (mutex != null)
                {
                    // Released after a successful wait on the same mutex.
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }
        }

        /// <summary>
        /// Sets the fan control PWM mode operation selection for Low Pin Count from the serial peripheral interface memory-mapped IO.
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <param name="newPWMModeOperationSelection">The new PWM mode operation selection.</param>
        /// <inheritdoc />
        public override bool SetFanControlPWMModeOperationSelection(int fanControlIndex, FanControlPWMModeOperationSelection newPWMModeOperationSelection)
        {
            // Starts false so all early returns report failure.
            bool result = false;
            uint mmioBaseAddress = 0;
            IT868xECMMIORegisterValue eCMMIORegisterValueImpl = null;
            uint maxMemorySize = VAL_SHARE_MEMORY_SIZE;
            NativeYccUnmanagedMemoryStream yccStream = null;
            ISABridgeSwitchManagement eSpiSwitch = null;
            IT8XXXBankTypes oldActiveBankIndex = IT8XXXBankTypes.Bank0;

            bool lockSuccess = false;
            System.Threading.Mutex mutex = null;
            bool initialOwner = false;

            try
            {
                // Cross-process lock for any non-empty name.
                if (!string.IsNullOrEmpty(MutexName) || !string.IsNullOrWhiteSpace(MutexName))
                {
                    mutex = new System.Threading.Mutex(initialOwner, MutexName, out lockSuccess);
                    if (!(initialOwner && lockSuccess))
                    {
                        mutex.WaitOne();        // Delay by blocking method.
                    }
                }

                eCMMIORegisterValueImpl = new IT868xECMMIORegisterValue(ECMMIO.RegisterValue);

                eSpiSwitch = ISABridgeSwitchManagement.CreateInstance(LPCDeviceTypes.SuperIO1st, eCMMIORegisterValueImpl.BaseAddress);
                // No register is written when the bridge is unsupported or cannot switch to MMIO.
                if (!eSpiSwitch.IsSupported) return result;

                if (!eSpiSwitch.Activate(DecodeAddressActionTypes.MMIO)) return result;

                mmioBaseAddress = eCMMIORegisterValueImpl.ToBaseAddressByBankSelection(IT8XXXBankTypes.Bank0);

                yccStream = new NativeYccUnmanagedMemoryStream();
                // A failed mount returns false.
                if (!yccStream.Mount(mmioBaseAddress, maxMemorySize))
                    return result;

                // Bank 0 is selected before the write so the PWM mode register is reached in the
                // right bank.
                IT868xECMMIOBankSwitch.Select(yccStream, 0x06, IT8XXXBankTypes.Bank0, out oldActiveBankIndex);
                BankIndex = (int)oldActiveBankIndex;

                // The returned value comes from this write alone.
                result = WriteRegister4FanControlPWMModeOperationSelection(yccStream, fanControlIndex, newPWMModeOperationSelection);

                // Refreshes the cached control values after the write, even when it returned
                // false, so m_controlValues matches what the chip now holds.
                UpdateBufferData4PWMControl(yccStream, ref m_controlValues);

                return result;
            }
            catch (Exception)
            {
                result = false;
                return result;
            }
            finally
            {
                // Bank 0 was already selected and no other bank was used, so unmounting is enough
                // here.
                if (yccStream != null) yccStream.Unmount();
                // Resets decoding to Normal on all exits after the switch exists.
                if (eSpiSwitch != null) eSpiSwitch.Activate(DecodeAddressActionTypes.Normal);

                if (mutex != null)
                {
                    // The mutex was waited on after creation, so this thread owns it.
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }
        }

        /// <summary>
        /// Enables the tachometer closed loop mode.
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <param name="bEnable">if set to <c>true</c> [b enable].</param>
        /// <inheritdoc />
        public override bool EnableTachometerClosedLoopMode(int fanControlIndex, bool bEnable)
        {
            // Starts false so early returns report failure.
            bool result = false;
            uint mmioBaseAddress = 0;
            IT868xECMMIORegisterValue eCMMIORegisterValueImpl = null;
            uint maxMemorySize = VAL_SHARE_MEMORY_SIZE;
            NativeYccUnmanagedMemoryStream yccStream = null;
            ISABridgeSwitchManagement eSpiSwitch = null;
            IT8XXXBankTypes oldActiveBankIndex = IT8XXXBankTypes.Bank0;

            bool lockSuccess = false;
            System.Threading.Mutex mutex = null;
            bool initialOwner = false;

            try
            {
                // Lock taken whenever MutexName is non-empty.
                if (!string.IsNullOrEmpty(MutexName) || !string.IsNullOrWhiteSpace(MutexName))
                {
                    mutex = new System.Threading.Mutex(initialOwner, MutexName, out lockSuccess);
                    if (!(initialOwner && lockSuccess))
                    {
                        mutex.WaitOne();        // Delay by blocking method.
                    }
                }

                eCMMIORegisterValueImpl = new IT868xECMMIORegisterValue(ECMMIO.RegisterValue);

                eSpiSwitch = ISABridgeSwitchManagement.CreateInstance(LPCDeviceTypes.SuperIO1st, eCMMIORegisterValueImpl.BaseAddress);
                // Returns false before touching registers if the bridge is unsupported or the MMIO
                // switch fails.
                if (!eSpiSwitch.IsSupported) return result;

                if (!eSpiSwitch.Activate(DecodeAddressActionTypes.MMIO)) return result;

                mmioBaseAddress = eCMMIORegisterValueImpl.ToBaseAddressByBankSelection(IT8XXXBankTypes.Bank0);

                yccStream = new NativeYccUnmanagedMemoryStream();
                // A failed mount returns false.
                if (!yccStream.Mount(mmioBaseAddress, maxMemorySize))
                    return result;

                // Selects bank 0 before writing, as the other setters do.
                IT868xECMMIOBankSwitch.Select(yccStream, 0x06, IT8XXXBankTypes.Bank0, out oldActiveBankIndex);
                BankIndex = (int)oldActiveBankIndex;

                // Enables or disables closed-loop tachometer mode for the given fan control; the
                // result comes from this write only.
                result = WriteRegister4EnableTachometerClosedLoopMode(yccStream, fanControlIndex, bEnable);

                // Re-reads the PWM control block afterwards so the cached m_controlValues reflects
                // the change, whatever the write returned.
                UpdateBufferData4PWMControl(yccStream, ref m_controlValues);

                return result;
            }
            catch (Exception)
            {
                result = false;
                return result;
            }
            finally
            {
                // Only unmounts, since bank 0 stays selected throughout.
                if (yccStream != null) yccStream.Unmount();
                // Switches decoding back to Normal after any path that created the switch.
                if (eSpiSwitch != null) eSpiSwitch.Activate(DecodeAddressActionTypes.Normal);

                if (mutex != null)
                {
                    // Released after the earlier WaitOne on the same mutex.
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }
        }

        /// <summary>
        /// Updates the data of fan voltage, temperature or speed for reading by const property.
        /// </summary>
        /// <param name="bUpdateVoltage">if set to <c>true</c> [b update voltage].</param>
        /// <param name="bUpdateTemperature">if set to <c>true</c> [b update temperature].</param>
        /// <param name="bUpdateFanSpeed">if set to <c>true</c> [b update fan speed].</param>
        /// <param name="bUpdatePWMControl">if set to <c>true</c> [b update PWM control].</param>
        /// <inheritdoc />
        public override bool Update(bool bUpdateVoltage, bool bUpdateTemperature, bool bUpdateFanSpeed, bool bUpdatePWMControl)
        {
            // Starts false so a failed bridge switch or mount reports failure.
            bool result = false;
            uint mmioBaseAddress = 0;
            IT868xECMMIORegisterValue eCMMIORegisterValueImpl = null;
            uint maxMemorySize = VAL_SHARE_MEMORY_SIZE;
            NativeYccUnmanagedMemoryStream yccStream = null;
            ISABridgeSwitchManagement eSpiSwitch = null;

            bool lockSuccess = false;
            System.Threading.Mutex mutex = null;
            bool initialOwner = false;

            try
            {
                // Cross-process lock for any non-empty MutexName.
                if (!string.IsNullOrEmpty(MutexName) || !string.IsNullOrWhiteSpace(MutexName))
                {
                    mutex = new System.Threading.Mutex(initialOwner, MutexName, out lockSuccess);
                    if (!(initialOwner && lockSuccess))
                    {
                        mutex.WaitOne();        // Delay by blocking method.
                    }
                }

                eCMMIORegisterValueImpl = new IT868xECMMIORegisterValue(ECMMIO.RegisterValue);

                eSpiSwitch = ISABridgeSwitchManagement.CreateInstance(LPCDeviceTypes.SuperIO1st, eCMMIORegisterValueImpl.BaseAddress);
                // Returns false without refreshing any cache if the bridge is unsupported or
                // cannot decode MMIO.
                if (!eSpiSwitch.IsSupported) return result;

                if (!eSpiSwitch.Activate(DecodeAddressActionTypes.MMIO)) return result;

                mmioBaseAddress = eCMMIORegisterValueImpl.ToBaseAddressByBankSelection(IT8XXXBankTypes.Bank0);

                yccStream = new NativeYccUnmanagedMemoryStream();
                // A failed mount returns false and leaves every cached array as it was.
                if (!yccStream.Mount(mmioBaseAddress, maxMemorySize))
                    return result;

                // Each flag refreshes its own cached array from bank 0 independently; with all
                // four flags false the method still returns true once the window is mounted.
                if (bUpdateVoltage)
                {
                    // Refreshes m_voltages from bank 0; for example Update(true, false, true,
                    // false) refreshes only voltages and fan speeds.
                    UpdateBufferData4Voltage(yccStream, ref m_voltages);
                }
                if (bUpdateTemperature)
                {
                    // Refreshes m_temperatures from bank 0.
                    UpdateBufferData4Temperature(yccStream, ref m_temperatures);
                }
                if (bUpdateFanSpeed)
                {
                    // Refreshes m_fanSpeeds from bank 0.
                    UpdateBufferData4Fan(yccStream, ref m_fanSpeeds);
                }
                if (bUpdatePWMControl)
                {
                    // Refreshes m_controlValues, the same cache the PWM mode getter reads from.
                    UpdateBufferData4PWMControl(yccStream, ref m_controlValues);
                }

                // True once the requested refreshes finished, whatever the flags were.
                result = true;
                return result;
            }
            catch (Exception)
            {
                // An exception reports false; arrays refreshed before it keep their new values.
                result = false;
                return result;
            }
            finally
            {
                // No bank was selected here, so unmounting is the only stream cleanup.
                if (yccStream != null) yccStream.Unmount();
                // Restores normal decoding on every exit after the switch exists.
                if (eSpiSwitch != null) eSpiSwitch.Activate(DecodeAddressActionTypes.Normal);

                if (mutex != null)
                {
                    // Released after the wait that followed its creation.
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }
        }

        /// <summary>
        /// Retrieves the vendor number of IT8xxx from the serial peripheral interface memory-mapped IO.
        /// </summary>
        /// <param name="pVendorID">The p vendor identifier.</param>
        /// <param name="pbAlwaysBeOne">if set to <c>true</c> [pb always be one].</param>
        /// <inheritdoc />
        protected override void RetrieveVendorNumber(out byte pVendorID, out bool pbAlwaysBeOne)
        {
            uint mmioBaseAddress = 0;
            IT868xECMMIORegisterValue eCMMIORegisterValueImpl;
            uint maxMemorySize;
            // Receives the status of each ReadByte call below.
            bool readStatus = false;
            byte regValue = 0;
            eCMMIORegisterValueImpl = null;
            maxMemorySize = VAL_SHARE_MEMORY_SIZE;
            NativeYccUnmanagedMemoryStream yccStream = null;
            ISABridgeSwitchManagement eSpiSwitch = null;

            bool lockSuccess = false;
            System.Threading.Mutex mutex = null;
            bool initialOwner = false;

            // Both outputs default to 0 and false, which is what callers get on an early return or
            // an exception.
            pVendorID = 0;
            pbAlwaysBeOne = false;
            try
            {
                // Lock taken for any non-empty MutexName.
                if (!string.IsNullOrEmpty(MutexName) || !string.IsNullOrWhiteSpace(MutexName))
                {
                    mutex = new System.Threading.Mutex(initialOwner, MutexName, out lockSuccess);
                    if (!(initialOwner && lockSuccess))
                    {
                        mutex.WaitOne();        // Delay by blocking method.
                    }
                }

                eCMMIORegisterValueImpl = new IT868xECMMIORegisterValue(ECMMIO.RegisterValue);

                eSpiSwitch = ISABridgeSwitchManagement.CreateInstance(LPCDeviceTypes.SuperIO1st, eCMMIORegisterValueImpl.BaseAddress);
                // Returns with the defaults if the bridge is unsupported or cannot switch to MMIO.
                if (!eSpiSwitch.IsSupported) return;

                if (!eSpiSwitch.Activate(DecodeAddressActionTypes.MMIO)) return;

                mmioBaseAddress = eCMMIORegisterValueImpl.ToBaseAddressByBankSelection(IT8XXXBankTypes.Bank0);

                yccStream = new NativeYccUnmanagedMemoryStream();
                // A failed mount also leaves the defaults.
                if (!yccStream.Mount(mmioBaseAddress, maxMemorySize))
                    return;

                // The vendor number is read from the bank 0 window at VENDOR_ID_REGISTER.
                regValue = yccStream.ReadByte(VENDOR_ID_REGISTER, out readStatus);
                pVendorID = regValue;

                regValue = yccStream.ReadByte(CONFIGURATION_REGISTER, out readStatus);
                // Only bit 4 of the configuration register is tested: 0x1A & 0x10 gives 0x10, so
                // true; 0x0F & 0x10 gives 0, so false.
                pbAlwaysBeOne = (regValue & 0x10) == 0x10;
            }
            catch (Exception) { }
            finally
            {
                // No bank is selected here, so an unmount is the only stream cleanup.
                if (yccStream != null) yccStream.Unmount();
                // Returns decoding to Normal after any path that created the switch.
                if (eSpiSwitch != null) eSpiSwitch.Activate(DecodeAddressActionTypes.Normal);

                if (mutex != null)
                {
                    // Released after the wait on the same mutex.
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }
        }

        /// <summary>
        /// Selects the bank by index.
        /// </summary>
        /// <param name="newBankIndex">The new bank index.</param>
        /// <param name="pPreviousBankIndex">The previous bank index.</param>
        /// <returns><c>true</c> if selection is successful, <c>false</c> otherwise.</returns>
        /// <inheritdoc />
        protected override bool SelectBank(byte newBankIndex, out byte pPreviousBankIndex)
        {
            // Touches no hardware and always returns false with a previous bank of 0; bank changes
            // in this class go through IT868xECMMIOBankSwitch.Select on the mounted stream
            // instead.
            bool result = false;

            pPreviousBankIndex = 0;

            return result;
        }

        #endregion
    }
}
