/*
 * Drives an IT8688E hardware monitor through a memory-mapped register window. The constructor
 * accepts only that chip model, reads the vendor byte, and sets the counts and register tables
 * only when that byte is 144. Each public operation follows the same sequence: take the named
 * mutex, switch the first Super I/O LPC device to MMIO decoding at the base address decoded from
 * ECMMIO.RegisterValue, mount a 0x100-byte window over bank 0 or bank 2, and run a stream helper.
 * The finally block then unmounts, restores Normal decoding and releases the mutex. SmartGuardian
 * main settings, PWM control bytes and sensor readings come from bank 0; fan extra vector
 * registers come from bank 2.
 */
using Norrano.ComputerSystemHardware.PCI.ISABridge;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE.Converters;
using Norrano.Utilities;
using Norrano.Win32.YCC.IO;
using System;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT86xxModel.MMIO
{
    /// <summary>
    /// The register lists (m_pwmControlRegisters, m_fanControlExtraVectorRegisters and the others)
    /// and the cached result lists come from IT86XXBase. Each stream-less override of a base
    /// signature does nothing, clears its output or returns failure. The real register logic is in
    /// the overload beside it that takes the mounted stream.
    /// </summary>
    public class IT8688ECMMIO : IT86XXBase
    {
        #region Fields

        /// <summary>
        /// Byte length of every window mounted here, so each register offset read or written
        /// through a stream must fall below 0x100 (256). It is a protected field, not a constant,
        /// so a subclass can change the window size used by every method.
        /// </summary>
        protected uint VAL_SHARE_MEMORY_SIZE = 0x100;

        #endregion

        #region Constructors

        /// <summary>
        /// The IT8688ECMMIO class constructor will initialize the IT8688ECMMIO instance on the given parameters.
        /// </summary>
        public IT8688ECMMIO(ChipModels chipSelection, byte chipVersion, byte ecMMIORegisterValue)
        {
            bool isAccessableChip = false;
            byte vendorIdValue = 0;
            bool isReserveBit5SetToOne = false;

            // Verify the chip selection is correct.
            if (chipSelection == ChipModels.IT8688E)
                isAccessableChip = true;
            else
                isAccessableChip = false;

            // Any model other than IT8688E stops construction before the mutex name, model,
            // version or register value is stored.
            if (isAccessableChip == false)
                throw new NotSupportedException();

            // This sets the base-class mutex name. The register-access methods below take their
            // lock name from ECMMIO.MutexName instead.
            MutexName = "IT86XXECMutex";
            ChipModel = chipSelection;
            Version = chipVersion;
            // ECMMIO must be assigned before RetrieveVendorNumber runs, because that method reads
            // ECMMIO.MutexName and ECMMIO.RegisterValue. With ECMMIO still null the access would
            // throw inside its try, the catch would swallow it, and the vendor byte would stay 0,
            // skipping the initialization below.
            ECMMIO = new IT868xECMMIORawSet() { RegisterValue = ecMMIORegisterValue };

            // To determine the Vendor ID
            RetrieveVendorNumber(out vendorIdValue, out isReserveBit5SetToOne);

            // Only initialize the values here if match the Vendor ID = 144
            if (vendorIdValue == 144)
            {
                // These values are set only when the vendor byte is 144. A different byte,
                // including the 0 left when the bridge, mount or read step fails, skips every
                // assignment here and InitiObjects. With this gain a raw voltage byte of 100
                // converts to 100 × 0.012 = 1.2 in UpdateBufferData4Voltage.
                VoltageGain = 12 / 1000.0f;
                FanControlRegisterCount = 5;
                ActualFanControlRegisterCount = 5;
                FanTachometerCount = 5;
                TemperatureCount = 6;
                VoltageCount = 7;
                MaxPwmValue = 0xFF;
                // Runs after the counts above are assigned. Each stream helper below checks its
                // register list for null or for an index past its length before using it.
                InitiObjects();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// To get the current IT8688E MMIO base value in MMIO raw set runtime.
        /// </summary>
        public IT868xECMMIORawSet ECMMIO { get; protected set; }

        #endregion

        #region Methods

        /// <summary>
        /// Reads one fan's main SmartGuardian settings from bank 0, then its extra vector entries
        /// from bank 2, all under one lock. Bank 0 must come first: the raw slope register value
        /// read there is the base that Read4FanExtraVector adds its relative slopes to. Any failed
        /// step or exception returns silently, and the ref outputs keep whatever was written before
        /// the failure.
        /// </summary>
        public override void GetFanSmartGuardianConfig(int fanControlIndex, ref SmartGuardianFanConfig pFanConfig, ref List<FanExtraVectorConfig> pFanExtraVectorConfigs)
        {
            int currentSlopeRegisterValue = 0;
            UInt32 BaseAddress = 0;
            IT868xECMMIORegisterValue @object = null;
            UInt32 bufferSize = VAL_SHARE_MEMORY_SIZE;
            NativeYccUnmanagedMemoryStream unmanagedMemoryStreamer = null;
            ISABridgeSwitchManagement isaBridgeSwitchManagement = null;
            bool createdMutexNew = false;
            System.Threading.Mutex mutex = null;
            bool isInitialOwner = false;

            try
            {
                // Locking is skipped when ECMMIO.MutexName is null or empty. The two tests
                // together reduce to a non-empty check, so a name made only of spaces still
                // creates a mutex.
                if (!string.IsNullOrEmpty(ECMMIO.MutexName) || !string.IsNullOrWhiteSpace(ECMMIO.MutexName))
                {
                    mutex = new System.Threading.Mutex(isInitialOwner, ECMMIO.MutexName, out createdMutexNew);
                    // isInitialOwner is false, so this condition is always true and WaitOne always
                    // runs. Whether or not this call created the named mutex, it waits for
                    // ownership before any hardware access, which serialises work with every other
                    // holder of the same name.
                    if (!(isInitialOwner & createdMutexNew))
                    {
                        mutex.WaitOne();
                    }
                }

                // Wraps the stored ECMMIO register byte. Its BaseAddress selects the LPC decode
                // target, and its bank helper gives the address each window is mounted at.
                @object = new IT868xECMMIORegisterValue(ECMMIO.RegisterValue);
                // Targets the first Super I/O LPC device at that base address. An unsupported
                // bridge, or one that refuses MMIO decoding, ends the call before any window is
                // mounted.
                isaBridgeSwitchManagement = ISABridgeSwitchManagement.CreateInstance(Norrano.ComputerSystemHardware.PCI.ISABridge.LPCDeviceTypes.SuperIO1st, @object.BaseAddress);
                if (isaBridgeSwitchManagement.IsSupported == false)
                {
                    return;
                }

                if (isaBridgeSwitchManagement.Activate(DecodeAddressActionTypes.MMIO) == false)
                {
                    return;
                }

                // Bank 0 holds the SmartGuardian automatic-mode registers read by
                // RetrieveFanSmartGuardianConfig.
                BaseAddress = @object.ToBaseAddressByBankSelection(IT8XXXBankTypes.Bank0);
                unmanagedMemoryStreamer = new NativeYccUnmanagedMemoryStream();
                // A failed mount returns here. Because isaBridgeSwitchManagement is already set,
                // the finally block still switches decoding back to Normal and releases the mutex.
                if (unmanagedMemoryStreamer.Mount(BaseAddress, bufferSize) == false)
                {
                    return;
                }

                RetrieveFanSmartGuardianConfig(unmanagedMemoryStreamer, fanControlIndex, ref pFanConfig, out currentSlopeRegisterValue);
                // Bank 0 is unmounted explicitly before bank 2 is mounted with a new stream
                // object. The finally block only unmounts the stream held in the variable at that
                // point, so without this call the first window would stay mounted.
                unmanagedMemoryStreamer.Unmount();

                BaseAddress = @object.ToBaseAddressByBankSelection(IT8XXXBankTypes.Bank2);
                unmanagedMemoryStreamer = new NativeYccUnmanagedMemoryStream();
                if (unmanagedMemoryStreamer.Mount(BaseAddress, bufferSize) == false)
                {
                    return;
                }

                // Reads bank 2 using the slope register value taken from bank 0, which becomes the
                // starting point for each cumulative extra vector slope.
                Read4FanExtraVector(unmanagedMemoryStreamer, fanControlIndex, currentSlopeRegisterValue, ref pFanExtraVectorConfigs);
                return;
            }
            catch (Exception)
            {
                // Exceptions from the bridge, the mount or the helpers, including those
                // Read4FanExtraVector rethrows, end the read here without reporting an error.
                return;
            }
            finally
            {
                // Cleanup runs in reverse order of acquisition: the window, then LPC decoding back
                // to Normal, then the mutex. This puts the hardware back in normal decoding before
                // another holder of the lock can proceed.
                if (unmanagedMemoryStreamer != null)
                    unmanagedMemoryStreamer.Unmount();

                if (isaBridgeSwitchManagement != null)
                    isaBridgeSwitchManagement.Activate(DecodeAddressActionTypes.Normal);

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }
        }

        /// <summary>
        /// Writes the changed main SmartGuardian fields in bank 0, then reprograms or disables the
        /// fan's extra vectors in bank 2. It returns true once both windows were mounted and no
        /// exception escaped. Early returns from the bridge or mount steps, and any exception,
        /// leave the result false.
        /// </summary>
        public override bool SetFanSmartGuardianConfig(int fanControlIndex, SmartGuardianFanConfig fanConfig, List<FanExtraVectorConfig> fanExtraVectorConfigs)
        {
            bool result = false;
            int newMainValue4SlopeRegister = 0;
            UInt32 BaseAddress = 0;
            IT868xECMMIORegisterValue IT868xMMIOObject = null;
            UInt32 bufferSize = VAL_SHARE_MEMORY_SIZE;
            NativeYccUnmanagedMemoryStream unmanagedMemoryStreamer = null;
            ISABridgeSwitchManagement isaBridgeSwitchManagement = null;
            bool createdMutexNew = false;
            System.Threading.Mutex mutex = null;
            bool isInitialOwner = false;
            try
            {
                // Same locking rule as the other entry points: no mutex for a null or empty name,
                // otherwise always wait for ownership.
                if (!string.IsNullOrEmpty(ECMMIO.MutexName) || !string.IsNullOrWhiteSpace(ECMMIO.MutexName))
                {
                    mutex = new System.Threading.Mutex(isInitialOwner, ECMMIO.MutexName, out createdMutexNew);
                    if (!(isInitialOwner & createdMutexNew))
                    {
                        mutex.WaitOne();
                    }
                }
                IT868xMMIOObject = new IT868xECMMIORegisterValue(ECMMIO.RegisterValue);

                isaBridgeSwitchManagement = ISABridgeSwitchManagement.CreateInstance(Norrano.ComputerSystemHardware.PCI.ISABridge.LPCDeviceTypes.SuperIO1st, IT868xMMIOObject.BaseAddress);
                if (isaBridgeSwitchManagement.IsSupported == false)
                {
                    return result;
                }

                if (isaBridgeSwitchManagement.Activate(DecodeAddressActionTypes.MMIO) == false)
                {
                    return result;
                }

                // The main settings are written first, in bank 0. The extra vector slopes written
                // afterwards are relative to the main slope passed as fanConfig.Slope.
                BaseAddress = IT868xMMIOObject.ToBaseAddressByBankSelection(IT8XXXBankTypes.Bank0);
                unmanagedMemoryStreamer = new NativeYccUnmanagedMemoryStream();
                if (unmanagedMemoryStreamer.Mount(BaseAddress, bufferSize) == false)
                {
                    return result;
                }

                UpdateFanSmartGuardianConfig(unmanagedMemoryStreamer, fanControlIndex, fanConfig);
                unmanagedMemoryStreamer.Unmount();

                BaseAddress = IT868xMMIOObject.ToBaseAddressByBankSelection(IT8XXXBankTypes.Bank2);
                unmanagedMemoryStreamer = new NativeYccUnmanagedMemoryStream();
                if (unmanagedMemoryStreamer.Mount(BaseAddress, bufferSize) == false)
                {
                    return result;
                }

                // A non-empty list reprograms the vectors. They are disabled first, so bit 7 of
                // every slope register is clear while the new slope, start limit, temperature
                // input and range bytes go in, then re-enabled so bit 7 is set again. A null or
                // empty list only disables them.
                if ((fanExtraVectorConfigs != null) && (fanExtraVectorConfigs.Count > 0))
                {
                    EnableFanExtraVector(unmanagedMemoryStreamer, fanControlIndex, false);
                    
                    // The main slope is converted to register form so Write2FanExtraVector can
                    // express each extra vector slope relative to it. DeltaTemperature is passed
                    // as the interval value encoded into each temperature input register.
                    newMainValue4SlopeRegister = ITEConverter.Slope2SlopePwm(fanConfig.Slope, false);
                    Write2FanExtraVector(unmanagedMemoryStreamer, fanControlIndex, newMainValue4SlopeRegister, fanConfig.DeltaTemperature, fanExtraVectorConfigs);
                    EnableFanExtraVector(unmanagedMemoryStreamer, fanControlIndex, true);
                }
                else {
                    EnableFanExtraVector(unmanagedMemoryStreamer, fanControlIndex, false);
                }

                result = true;
                return result;
            }
            catch (Exception)
            {
                // Any exception, including an index error from a list shorter than the register
                // group, becomes false. The finally block still unmounts and releases the lock.
                result = false;
                return result;
            }
            finally
            {
                if (unmanagedMemoryStreamer != null)
                    unmanagedMemoryStreamer.Unmount();

                if (isaBridgeSwitchManagement != null)
                    isaBridgeSwitchManagement.Activate(DecodeAddressActionTypes.Normal);

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }
        }

        /// <summary>
        /// Returns the temperature source field (bits 5..3) of one fan's PWM control register in
        /// bank 0. The output is 0 when the lock, bridge or mount step fails, because it is preset
        /// here. It is -1 when the stream helper rejects the index or its read fails, because the
        /// helper overwrites it with -1 first.
        /// </summary>
        public override void GetTemperatureInputSelection(int fanControlIndex, bool bIgnoreActualFanControlRegisterCount, out int pTemperatureInputSelection)
        {
            UInt32 BaseAddress = 0;
            IT868xECMMIORegisterValue IT868xMMIOObject = null;
            UInt32 bufferSize = VAL_SHARE_MEMORY_SIZE;
            NativeYccUnmanagedMemoryStream unmanagedMemoryStreamer = null;
            ISABridgeSwitchManagement isaBridgeSwitchManagement = null;
            bool createdMutexNew = false;
            System.Threading.Mutex mutex = null;
            bool isInitialOwner = false;
            pTemperatureInputSelection = 0;
            try
            {
                if (!string.IsNullOrEmpty(ECMMIO.MutexName) || !string.IsNullOrWhiteSpace(ECMMIO.MutexName))
                {
                    mutex = new System.Threading.Mutex(isInitialOwner, ECMMIO.MutexName, out createdMutexNew);
                    if (!(isInitialOwner & createdMutexNew))
                    {
                        mutex.WaitOne();
                    }
                }
                IT868xMMIOObject = new IT868xECMMIORegisterValue(ECMMIO.RegisterValue);

                isaBridgeSwitchManagement = ISABridgeSwitchManagement.CreateInstance(Norrano.ComputerSystemHardware.PCI.ISABridge.LPCDeviceTypes.SuperIO1st, IT868xMMIOObject.BaseAddress);
                if (isaBridgeSwitchManagement.IsSupported == false)
                {
                    return;
                }

                if (isaBridgeSwitchManagement.Activate(DecodeAddressActionTypes.MMIO) == false)
                {
                    return;
                }

                BaseAddress = IT868xMMIOObject.ToBaseAddressByBankSelection(IT8XXXBankTypes.Bank0);
                unmanagedMemoryStreamer = new NativeYccUnmanagedMemoryStream();
                if (unmanagedMemoryStreamer.Mount(BaseAddress, bufferSize) == false)
                {
                    return;
                }

                // bIgnoreActualFanControlRegisterCount is passed through, but the helper still
                // compares the index with ActualFanControlRegisterCount.
                RetrieveTemperatureInputSelection(unmanagedMemoryStreamer, fanControlIndex, bIgnoreActualFanControlRegisterCount, out pTemperatureInputSelection);
                return;
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                if (unmanagedMemoryStreamer != null)
                    unmanagedMemoryStreamer.Unmount();

                if (isaBridgeSwitchManagement != null)
                    isaBridgeSwitchManagement.Activate(DecodeAddressActionTypes.Normal);

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }
        }

        /// <summary>
        /// Changes bits 5..3 of the fan's PWM control register in bank 0. Only when that update
        /// reports success is the same source index copied into each enabled extra vector register
        /// of bank 2. The value returned is the bank-0 outcome.
        /// </summary>
        public override bool SetTemperatureInputSelection(int fanControlIndex, bool bIgnoreActualFanControlRegisterCount, int newTemperatureInputSelection)
        {
            bool result = false;
            UInt32 BaseAddress = 0;
            IT868xECMMIORegisterValue IT868xMMIOObject = null;
            UInt32 bufferSize = VAL_SHARE_MEMORY_SIZE;
            NativeYccUnmanagedMemoryStream unmanagedMemoryStreamer = null;
            ISABridgeSwitchManagement isaBridgeSwitchManagement = null;
            bool createdMutexNew = false;
            System.Threading.Mutex mutex = null;
            bool isInitialOwner = false;
            try
            {
                if (!string.IsNullOrEmpty(ECMMIO.MutexName) || !string.IsNullOrWhiteSpace(ECMMIO.MutexName))
                {
                    mutex = new System.Threading.Mutex(isInitialOwner, ECMMIO.MutexName, out createdMutexNew);
                    if (!(isInitialOwner & createdMutexNew))
                    {
                        mutex.WaitOne();
                    }
                }
                IT868xMMIOObject = new IT868xECMMIORegisterValue(ECMMIO.RegisterValue);

                isaBridgeSwitchManagement = ISABridgeSwitchManagement.CreateInstance(Norrano.ComputerSystemHardware.PCI.ISABridge.LPCDeviceTypes.SuperIO1st, IT868xMMIOObject.BaseAddress);
                if (isaBridgeSwitchManagement.IsSupported == false)
                {
                    return result;
                }

                if (isaBridgeSwitchManagement.Activate(DecodeAddressActionTypes.MMIO) == false)
                {
                    return result;
                }

                BaseAddress = IT868xMMIOObject.ToBaseAddressByBankSelection(IT8XXXBankTypes.Bank0);
                unmanagedMemoryStreamer = new NativeYccUnmanagedMemoryStream();
                if (unmanagedMemoryStreamer.Mount(BaseAddress, bufferSize) == false)
                {
                    return result;
                }

                result = UpdateTemperatureInputSelection(unmanagedMemoryStreamer, fanControlIndex, bIgnoreActualFanControlRegisterCount, newTemperatureInputSelection);
                // A rejected index, a selection at or above TemperatureCount, or a failed read
                // stops here, so bank 2 is never touched when bank 0 was not updated.
                if (result == false)
                {
                    return result;
                }

                // Also specify the temperature input selection information in "Fan Extra Vector"
                unmanagedMemoryStreamer.Unmount();

                // The second window is needed because the extra vector temperature input registers
                // live in bank 2, not in the bank-0 window just unmounted.
                BaseAddress = IT868xMMIOObject.ToBaseAddressByBankSelection(IT8XXXBankTypes.Bank2);
                unmanagedMemoryStreamer = new NativeYccUnmanagedMemoryStream();
                if (unmanagedMemoryStreamer.Mount(BaseAddress, bufferSize) == false)
                {
                    return result;
                }

                WriteTemperatureInputSelection4FanExtraVector(unmanagedMemoryStreamer, fanControlIndex, newTemperatureInputSelection);
                if (result == false)
                {
                    return result;
                }

                return result;
            }
            catch (Exception)
            {
                result = false;
                return result;
            }
            finally
            {
                if (unmanagedMemoryStreamer != null)
                    unmanagedMemoryStreamer.Unmount();

                if (isaBridgeSwitchManagement != null)
                    isaBridgeSwitchManagement.Activate(DecodeAddressActionTypes.Normal);

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }
        }

        /// <summary>
        /// Reports one fan's PWM mode. The output starts as Automatic, which is what the caller
        /// sees when the lock, bridge or mount step fails or an exception occurs.
        /// </summary>
        public override void GetFanControlPWMModeOperationSelection(int fanControlIndex, out ITE.Data.Fan.FanControlPWMModeOperationSelection pPWMModeOperationSelection)
        {
            UInt32 BaseAddress = 0;
            IT868xECMMIORegisterValue IT868xMMIOObject = null;
            UInt32 bufferSize = VAL_SHARE_MEMORY_SIZE;
            NativeYccUnmanagedMemoryStream unmanagedMemoryStreamer = null;
            ISABridgeSwitchManagement isaBridgeSwitchManagement = null;
            bool createdMutexNew = false;
            System.Threading.Mutex mutex = null;
            bool isInitialOwner = false;
            pPWMModeOperationSelection = ITE.Data.Fan.FanControlPWMModeOperationSelection.Automatic;
            try
            {
                if (!string.IsNullOrEmpty(ECMMIO.MutexName) || !string.IsNullOrWhiteSpace(ECMMIO.MutexName))
                {
                    mutex = new System.Threading.Mutex(isInitialOwner, ECMMIO.MutexName, out createdMutexNew);
                    if (!(isInitialOwner & createdMutexNew))
                    {
                        mutex.WaitOne();
                    }
                }
                IT868xMMIOObject = new IT868xECMMIORegisterValue(ECMMIO.RegisterValue);

                isaBridgeSwitchManagement = ISABridgeSwitchManagement.CreateInstance(Norrano.ComputerSystemHardware.PCI.ISABridge.LPCDeviceTypes.SuperIO1st, IT868xMMIOObject.BaseAddress);
                if (isaBridgeSwitchManagement.IsSupported == false)
                {
                    return;
                }

                if (isaBridgeSwitchManagement.Activate(DecodeAddressActionTypes.MMIO) == false)
                {
                    return;
                }

                BaseAddress = IT868xMMIOObject.ToBaseAddressByBankSelection(IT8XXXBankTypes.Bank0);
                unmanagedMemoryStreamer = new NativeYccUnmanagedMemoryStream();
                if (unmanagedMemoryStreamer.Mount(BaseAddress, bufferSize) == false)
                {
                    return;
                }

                // m_controlValues is refreshed from bank 0 before
                // ReadRegister4FanControlPWMModeOperationSelection runs, which receives only the
                // index and no stream.
                UpdateBufferData4PWMControl(unmanagedMemoryStreamer, ref m_controlValues);
                ReadRegister4FanControlPWMModeOperationSelection(fanControlIndex, out pPWMModeOperationSelection);
                return;
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                if (unmanagedMemoryStreamer != null)
                    unmanagedMemoryStreamer.Unmount();

                if (isaBridgeSwitchManagement != null)
                    isaBridgeSwitchManagement.Activate(DecodeAddressActionTypes.Normal);

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }
        }

        /// <summary>
        /// Writes the PWM mode bit for one fan in bank 0 and returns the write helper's result.
        /// false means a missing register list, a failed read or an exception.
        /// </summary>
        public override bool SetFanControlPWMModeOperationSelection(int fanControlIndex, ITE.Data.Fan.FanControlPWMModeOperationSelection newPWMModeOperationSelection)
        {
            bool result = false;
            UInt32 BaseAddress = 0;
            IT868xECMMIORegisterValue IT868xMMIOObject = null;
            UInt32 bufferSize = VAL_SHARE_MEMORY_SIZE;
            NativeYccUnmanagedMemoryStream unmanagedMemoryStreamer = null;
            ISABridgeSwitchManagement isaBridgeSwitchManagement = null;
            bool createdMutexNew = false;
            System.Threading.Mutex mutex = null;
            bool isInitialOwner = false;
            try
            {
                if (!string.IsNullOrEmpty(ECMMIO.MutexName) || !string.IsNullOrWhiteSpace(ECMMIO.MutexName))
                {
                    mutex = new System.Threading.Mutex(isInitialOwner, ECMMIO.MutexName, out createdMutexNew);
                    if (!(isInitialOwner & createdMutexNew))
                    {
                        mutex.WaitOne();
                    }
                }
                IT868xMMIOObject = new IT868xECMMIORegisterValue(ECMMIO.RegisterValue);

                isaBridgeSwitchManagement = ISABridgeSwitchManagement.CreateInstance(Norrano.ComputerSystemHardware.PCI.ISABridge.LPCDeviceTypes.SuperIO1st, IT868xMMIOObject.BaseAddress);
                if (isaBridgeSwitchManagement.IsSupported == false)
                {
                    return result;
                }

                if (isaBridgeSwitchManagement.Activate(DecodeAddressActionTypes.MMIO) == false)
                {
                    return result;
                }

                BaseAddress = IT868xMMIOObject.ToBaseAddressByBankSelection(IT8XXXBankTypes.Bank0);
                unmanagedMemoryStreamer = new NativeYccUnmanagedMemoryStream();
                if (unmanagedMemoryStreamer.Mount(BaseAddress, bufferSize) == false)
                {
                    return result;
                }

                result = WriteRegister4FanControlPWMModeOperationSelection(unmanagedMemoryStreamer, fanControlIndex, newPWMModeOperationSelection);
                // The cache is reread after the write so m_controlValues includes the new mode
                // bit. This reread happens even when the write helper returned false.
                UpdateBufferData4PWMControl(unmanagedMemoryStreamer, ref m_controlValues);
                return result;
            }
            catch (Exception)
            {
                result = false;
                return result;
            }
            finally
            {
                if (unmanagedMemoryStreamer != null)
                    unmanagedMemoryStreamer.Unmount();

                if (isaBridgeSwitchManagement != null)
                    isaBridgeSwitchManagement.Activate(DecodeAddressActionTypes.Normal);

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }
        }

        /// <summary>
        /// Sets or clears the tachometer closed-loop bit of one fan's PWM control register in bank
        /// 0, then refreshes m_controlValues. The result is the helper's outcome, or false on any
        /// earlier failure or exception.
        /// </summary>
        public override bool EnableTachometerClosedLoopMode(int fanControlIndex, bool bEnable)
        {
            bool result = false;
            UInt32 BaseAddress = 0;
            IT868xECMMIORegisterValue IT868xMMIOObject = null;
            UInt32 bufferSize = VAL_SHARE_MEMORY_SIZE;
            NativeYccUnmanagedMemoryStream unmanagedMemoryStreamer = null;
            ISABridgeSwitchManagement isaBridgeSwitchManagement = null;
            bool createdMutexNew = false;
            System.Threading.Mutex mutex = null;
            bool isInitialOwner = false;
            try
            {
                if (!string.IsNullOrEmpty(ECMMIO.MutexName) || !string.IsNullOrWhiteSpace(ECMMIO.MutexName))
                {
                    mutex = new System.Threading.Mutex(isInitialOwner, ECMMIO.MutexName, out createdMutexNew);
                    if (!(isInitialOwner & createdMutexNew))
                    {
                        mutex.WaitOne();
                    }
                }
                IT868xMMIOObject = new IT868xECMMIORegisterValue(ECMMIO.RegisterValue);

                isaBridgeSwitchManagement = ISABridgeSwitchManagement.CreateInstance(Norrano.ComputerSystemHardware.PCI.ISABridge.LPCDeviceTypes.SuperIO1st, IT868xMMIOObject.BaseAddress);
                if (isaBridgeSwitchManagement.IsSupported == false)
                {
                    return result;
                }

                if (isaBridgeSwitchManagement.Activate(DecodeAddressActionTypes.MMIO) == false)
                {
                    return result;
                }

                BaseAddress = IT868xMMIOObject.ToBaseAddressByBankSelection(IT8XXXBankTypes.Bank0);
                unmanagedMemoryStreamer = new NativeYccUnmanagedMemoryStream();
                if (unmanagedMemoryStreamer.Mount(BaseAddress, bufferSize) == false)
                {
                    return result;
                }

                result = WriteRegister4EnableTachometerClosedLoopMode(unmanagedMemoryStreamer, fanControlIndex, bEnable);
                UpdateBufferData4PWMControl(unmanagedMemoryStreamer, ref m_controlValues);
                return result;
            }
            catch (Exception)
            {
                result = false;
                return result;
            }
            finally
            {
                if (unmanagedMemoryStreamer != null)
                    unmanagedMemoryStreamer.Unmount();

                if (isaBridgeSwitchManagement != null)
                    isaBridgeSwitchManagement.Activate(DecodeAddressActionTypes.Normal);

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }
        }

        /// <summary>
        /// Refreshes the requested caches from a single bank-0 mapping under one lock, so all
        /// selected readings are taken within the same mapping. A flag set to false leaves that
        /// cache untouched. The result is true once the window is mounted and no exception escaped,
        /// even if individual reads inside the helpers failed.
        /// </summary>
        public override bool Update(bool bUpdateVoltage, bool bUpdateTemperature, bool bUpdateFanSpeed, bool bUpdatePWMControl)
        {
            bool result = false;
            UInt32 BaseAddress = 0;
            IT868xECMMIORegisterValue IT868xMMIOObject = null;
            UInt32 bufferSize = VAL_SHARE_MEMORY_SIZE;
            NativeYccUnmanagedMemoryStream unmanagedMemoryStreamer = null;
            ISABridgeSwitchManagement isaBridgeSwitchManagement = null;
            bool createdMutexNew = false;
            System.Threading.Mutex mutex = null;
            bool isInitialOwner = false;
            try
            {
                if (!string.IsNullOrEmpty(ECMMIO.MutexName) || !string.IsNullOrWhiteSpace(ECMMIO.MutexName))
                {
                    mutex = new System.Threading.Mutex(isInitialOwner, ECMMIO.MutexName, out createdMutexNew);
                    if (!(isInitialOwner & createdMutexNew))
                    {
                        mutex.WaitOne();
                    }
                }
                IT868xMMIOObject = new IT868xECMMIORegisterValue(ECMMIO.RegisterValue);

                isaBridgeSwitchManagement = ISABridgeSwitchManagement.CreateInstance(Norrano.ComputerSystemHardware.PCI.ISABridge.LPCDeviceTypes.SuperIO1st, IT868xMMIOObject.BaseAddress);
                if (isaBridgeSwitchManagement.IsSupported == false)
                {
                    return result;
                }

                if (isaBridgeSwitchManagement.Activate(DecodeAddressActionTypes.MMIO) == false)
                {
                    return result;
                }

                BaseAddress = IT868xMMIOObject.ToBaseAddressByBankSelection(IT8XXXBankTypes.Bank0);
                unmanagedMemoryStreamer = new NativeYccUnmanagedMemoryStream();
                if (unmanagedMemoryStreamer.Mount(BaseAddress, bufferSize) == false)
                {
                    return result;
                }

                // Each helper clears its list and refills it in register order. Failed reads add
                // 0, so positions keep matching register indexes.
                if (bUpdateVoltage == true)
                    UpdateBufferData4Voltage(unmanagedMemoryStreamer, ref m_voltages);

                if (bUpdateTemperature == true)
                    UpdateBufferData4Temperature(unmanagedMemoryStreamer, ref m_temperatures);

                if (bUpdateFanSpeed == true)
                    UpdateBufferData4Fan(unmanagedMemoryStreamer, ref m_fanSpeeds);

                if (bUpdatePWMControl == true)
                    UpdateBufferData4PWMControl(unmanagedMemoryStreamer, ref m_controlValues);

                result = true;
                return result;
            }
            catch (Exception)
            {
                result = false;
                return result;
            }
            finally
            {
                if (unmanagedMemoryStreamer != null)
                    unmanagedMemoryStreamer.Unmount();

                if (isaBridgeSwitchManagement != null)
                    isaBridgeSwitchManagement.Activate(DecodeAddressActionTypes.Normal);

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }
        }

        /// <summary>
        /// Called from the constructor, and it performs the full lock-bridge-mount sequence itself.
        /// It reads the vendor id byte and reports whether bit 4 (mask 0x10) of the configuration
        /// register is set; a configuration byte of 0x1C gives 0x1C &amp; 0x10 = 0x10, so the flag
        /// is true. Both outputs stay 0 and false when any step before the reads fails.
        /// </summary>
        protected override void RetrieveVendorNumber(out byte pVendorID, out bool pbAlwaysBeOne)
        {
            UInt32 BaseAddress = 0;
            IT868xECMMIORegisterValue IT868xMMIOObject = null;
            UInt32 bufferSize = VAL_SHARE_MEMORY_SIZE;
            NativeYccUnmanagedMemoryStream unmanagedMemoryStreamer = null;
            ISABridgeSwitchManagement isaBridgeSwitchManagement = null;
            bool createdMutexNew = false;
            System.Threading.Mutex mutex = null;
            bool isInitialOwner = false;
            byte valByte = 0;
            bool bIsValueRead = false;
            pVendorID = 0;
            pbAlwaysBeOne = false;
            try
            {
                if (!string.IsNullOrEmpty(ECMMIO.MutexName) || !string.IsNullOrWhiteSpace(ECMMIO.MutexName))
                {
                    mutex = new System.Threading.Mutex(isInitialOwner, ECMMIO.MutexName, out createdMutexNew);
                    if (!(isInitialOwner & createdMutexNew))
                    {
                        mutex.WaitOne();
                    }
                }
                IT868xMMIOObject = new IT868xECMMIORegisterValue(ECMMIO.RegisterValue);

                isaBridgeSwitchManagement = ISABridgeSwitchManagement.CreateInstance(Norrano.ComputerSystemHardware.PCI.ISABridge.LPCDeviceTypes.SuperIO1st, IT868xMMIOObject.BaseAddress);
                if (isaBridgeSwitchManagement.IsSupported == false)
                {
                    return;
                }

                if (isaBridgeSwitchManagement.Activate(DecodeAddressActionTypes.MMIO) == false)
                {
                    return;
                }

                BaseAddress = IT868xMMIOObject.ToBaseAddressByBankSelection(IT8XXXBankTypes.Bank0);
                unmanagedMemoryStreamer = new NativeYccUnmanagedMemoryStream();
                if (unmanagedMemoryStreamer.Mount(BaseAddress, bufferSize) == false)
                {
                    return;
                }

                // VENDOR_ID_REGISTER and CONFIGURATION_REGISTER are offsets inside the bank-0
                // window, so they must be below VAL_SHARE_MEMORY_SIZE.
                valByte = unmanagedMemoryStreamer.ReadByte(VENDOR_ID_REGISTER, out bIsValueRead);
                pVendorID = valByte;

                valByte = unmanagedMemoryStreamer.ReadByte(CONFIGURATION_REGISTER, out bIsValueRead);
                pbAlwaysBeOne = ((valByte & 0x10) == 0x10);
                return;
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                if (unmanagedMemoryStreamer != null)
                    unmanagedMemoryStreamer.Unmount();

                if (isaBridgeSwitchManagement != null)
                    isaBridgeSwitchManagement.Activate(DecodeAddressActionTypes.Normal);

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }
        }

        /// <summary>
        /// The base signature has no stream, so this override cannot reach the hardware and reports
        /// -1. GetTemperatureInputSelection calls the stream overload below instead.
        /// </summary>
        protected override void RetrieveTemperatureInputSelection(int fanControlIndex, bool bIgnoreActualFanControlRegisterCount, out int pTemperatureInputSelection)
        {
            pTemperatureInputSelection = -1;
        }

        /// <summary>
        /// Reads the fan's PWM control register and extracts bits 5..3 as the source index.
        /// Example: a byte of 0x9A gives 0x9A &amp; 0x38 = 0x18, shifted right by 3 to give 3. An
        /// index at or past ActualFanControlRegisterCount or the list length, a null list, or a
        /// failed read all leave -1.
        /// </summary>
        protected virtual void RetrieveTemperatureInputSelection(NativeYccUnmanagedMemoryStream unmanagedMemoryStreamer, int fanControlIndex, bool bIgnoreActualFanControlRegisterCount, out int pTemperatureInputSelection)
        {
            bool bIsSuccess = false;
            Byte BankValue = 0x0;
            Byte Value = 0x0;
            int currentTemperatureInputSelectionBits = 0x0;
            pTemperatureInputSelection = -1;

            //Parameter checking
            if (fanControlIndex >= ActualFanControlRegisterCount)
                return;

            if (m_pwmControlRegisters == null)
                return;

            if (fanControlIndex >= m_pwmControlRegisters.Count)
                return;

            BankValue = Convert.ToByte(m_pwmControlRegisters[fanControlIndex]);
            Value = unmanagedMemoryStreamer.ReadByte(BankValue, out bIsSuccess);
            if (bIsSuccess == false)
                return;

            // Bit5~3
            currentTemperatureInputSelectionBits = (Value & 0x38) >> 3; //0x38 = b00111000
            pTemperatureInputSelection = currentTemperatureInputSelectionBits;
        }

        protected override bool UpdateTemperatureInputSelection(int fanControlIndex, bool bIgnoreActualFanControlRegisterCount, int newTemperatureInputSelection)
        {
            return false;
        }

        /// <summary>
        /// Rewrites bits 5..3 of the fan's PWM control register with the new source and keeps the
        /// other five bits unchanged. Selections at or above TemperatureCount (6 after
        /// construction) are rejected. Zero and negative selections give field value 0, which
        /// clears the field. The method returns true without writing when the field already holds
        /// the wanted value.
        /// </summary>
        protected virtual bool UpdateTemperatureInputSelection(NativeYccUnmanagedMemoryStream unmanagedMemoryStreamer, int fanControlIndex, bool bIgnoreActualFanControlRegisterCount, int newTemperatureInputSelection)
        {
            bool result = false;
            bool bIsSuccess = false;
            Byte BankValue = 0x0;
            Byte Value = 0x0;
            Byte newPWMControlValue = 0x0;
            byte rawByteValue = 0x0;
            int newTemperatureInputSelectionBits = 0x0;

            // Parameter checking
            if (fanControlIndex >= ActualFanControlRegisterCount)
                return result;

            if (m_pwmControlRegisters == null)
                return result;

            if (fanControlIndex >= m_pwmControlRegisters.Count)
                return result;

            if (newTemperatureInputSelection >= TemperatureCount)
                return result;

            try
            {
                BankValue = Convert.ToByte(m_pwmControlRegisters[fanControlIndex]);               
                Value = unmanagedMemoryStreamer.ReadByte(BankValue, out bIsSuccess);
                if (bIsSuccess == false)
                    return result;

                // new temperature index 0 => invalid, 1 => TMPIN1
                if (newTemperatureInputSelection > 0)
                    newTemperatureInputSelectionBits = newTemperatureInputSelection & 0x7;

                // Correct target already specified
                if (((Value & 0x38) >> 3) == newTemperatureInputSelectionBits)
                {
                    // An unchanged field skips the write, so repeating a call with the same source
                    // does not touch the register.
                    result = true;
                    return result;
                }

                // Bit5~3, clear original value of the bits (b11000111)
                rawByteValue = (byte)(Value & 199);

                if (newTemperatureInputSelectionBits > 0)
                {
                    // Example: a current byte of 0x9A has field value 3. For new source 5, 0x9A &
                    // 0xC7 = 0x82 and 0x82 | (5 << 3) = 0x82 | 0x28 = 0xAA. For source 0 the
                    // cleared byte 0x82 is written as is.
                    newPWMControlValue = Convert.ToByte(rawByteValue | (newTemperatureInputSelectionBits << 3));
                }
                else
                {
                    newPWMControlValue = rawByteValue;
                }

                bIsSuccess = unmanagedMemoryStreamer.WriteByte(BankValue, newPWMControlValue);
                result = true;
            }
            catch
            {
                // An exception from Convert.ToByte, the list or the stream turns into false
                // instead of reaching the public caller.
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Stream-less override that does nothing. SetFanSmartGuardianConfig calls the stream
        /// overload below.
        /// </summary>
        protected override void EnableFanExtraVector(int fanControlIndex, bool bEnable)
        {
        }

        /// <summary>
        /// Sets or clears bit 7 of the slope register for every register in the fan's extra vector
        /// group, and writes only where the bit differs from bEnable. Example: 0x85 with bEnable
        /// false becomes 0x85 ^ 0x80 = 0x05, and 0x05 with bEnable true becomes 0x85. The XOR
        /// branch is reached only when bit 7 is set, so it always clears it. A failed read skips
        /// that register and moves to the next.
        /// </summary>
        protected virtual void EnableFanExtraVector(NativeYccUnmanagedMemoryStream unmanagedMemoryStreamer, int fanControlIndex, bool bEnable)
        {
            bool bIsSuccess = false;
            Byte Value = 0x0;
            Byte newValue = 0x0;
            ITE.Data.Fan.FanExtraVectorGroupRegister @object = null;

            if (m_fanControlExtraVectorRegisters == null)
                return;

            if (m_fanControlExtraVectorRegisters.Count == 0)
                return;

            if (fanControlIndex >= m_fanControlExtraVectorRegisters.Count)
                return;

            @object = m_fanControlExtraVectorRegisters[fanControlIndex];
            if (@object == null)
                return;

            if (@object.Registers.Count == 0)
                return;

            foreach (ITE.Data.Fan.FanExtraVectorRegister targetObject in @object.Registers)
            {
                Value = unmanagedMemoryStreamer.ReadByte(targetObject.Slope, out bIsSuccess);
                if (bIsSuccess == true)
                {
                    // Slope_A, b10000000, MSB User Configurable
                    if (((Value & 128) == 128) != bEnable)
                    {
                        if (bEnable == true)
                            newValue = Convert.ToByte(Value | 128);
                        else
                            newValue = Convert.ToByte(Value ^ 128);

                        unmanagedMemoryStreamer.WriteByte(targetObject.Slope, newValue);
                    }
                }
            }
        }

        /// <summary>
        /// Stream-less override that does nothing. SetFanSmartGuardianConfig calls the stream
        /// overload below.
        /// </summary>
        protected override void Write2FanExtraVector(int fanControlIndex, int mainValue4SlopeRegister, int mainValue4DeltaTemperatureIntervalRegister, List<FanExtraVectorConfig> fanExtraVectorConfigs)
        {
        }

        /// <summary>
        /// Writes every register of the fan's extra vector group from fanExtraVectorConfigs,
        /// position by position. SlopeRegisterConverter.To turns the main slope register value and
        /// the configured slopes into one signed value per position. Both that list and
        /// fanExtraVectorConfigs are indexed by register position, so each must hold at least as
        /// many entries as the group has registers; otherwise the indexer throws and
        /// SetFanSmartGuardianConfig returns false.
        /// </summary>
        protected virtual void Write2FanExtraVector(NativeYccUnmanagedMemoryStream unmanagedMemoryStreamer, int fanControlIndex, int mainValue4SlopeRegister, int mainValue4DeltaTemperatureIntervalRegister, List<FanExtraVectorConfig> fanExtraVectorConfigs)
        {
            ITE.Data.Fan.FanExtraVectorGroupRegister currentGroup = null;
            ITE.Data.Fan.FanExtraVectorRegister currentRegisterObject = null;
            Norrano.EnvironmentControl.Common.CoolingDevice.Fan.FanExtraVectorConfig currentExtraVectorConfigObject = null;
            bool currentSlopeActiveLevel = true;
            int currentSlopeRegisterValue = 0;
            int currentSlopeRegisterValue4Register = 0;
            List<int> slopeRegisterValues = null;
            bool bIsSuccess = false;
            byte newStartLimitRegisterValue = 0;
            int currentTemperatureInputIndex = 0;
            int currentTemperatureInputDeltaValue = 0;

            if (m_fanControlExtraVectorRegisters == null)
                return;

            if (m_fanControlExtraVectorRegisters.Count == 0)
                return;

            if (fanControlIndex >= m_fanControlExtraVectorRegisters.Count)
                return;

            if (fanExtraVectorConfigs == null)
                return;

            if (fanExtraVectorConfigs.Count == 0)
                return;

            currentGroup = m_fanControlExtraVectorRegisters[fanControlIndex];
            if (currentGroup == null)
                return;

            slopeRegisterValues = new List<int>();
            SlopeRegisterConverter.To(mainValue4SlopeRegister, fanExtraVectorConfigs, ref slopeRegisterValues);
            // An empty converted list writes nothing, so the registers keep their previous
            // contents while the caller re-enables them.
            if (slopeRegisterValues.Count == 0)
                return;

            // Write ALL registers values
            for (Int32 index = 0; index < currentGroup.Registers.Count; index++)
            {
                currentSlopeActiveLevel = true;
                currentSlopeRegisterValue = 0;
                currentSlopeRegisterValue4Register = 0;

                currentRegisterObject = currentGroup.Registers[index];
                currentExtraVectorConfigObject = fanExtraVectorConfigs[index];

                // Slope
                currentSlopeRegisterValue = slopeRegisterValues[index];
                // The sign selects the active level written to the range selection register, and
                // the magnitude goes into the slope register. Example: -6 writes magnitude 6 with
                // active level false, +6 writes 6 with true, and 0 writes 0 with the default true.
                if (currentSlopeRegisterValue < 0)
                {
                    currentSlopeActiveLevel = false;
                    currentSlopeRegisterValue4Register = currentSlopeRegisterValue * -1;
                }
                else if (currentSlopeRegisterValue > 0)
                {
                    currentSlopeActiveLevel = true;
                    currentSlopeRegisterValue4Register = currentSlopeRegisterValue;
                }

                // The slope byte is written while the vectors are disabled. Afterwards
                // EnableFanExtraVector(true) sets bit 7 on each slope register where it is clear.
                unmanagedMemoryStreamer.WriteByte(currentRegisterObject.Slope, SlopeRegisterConverter.ToRegisterValue(false, currentSlopeRegisterValue4Register));

                // Start Limit
                unmanagedMemoryStreamer.WriteByte(currentRegisterObject.StartLimit, Convert.ToByte(currentExtraVectorConfigObject.StartLimit));

                // Temperature Input and Delta Temperature Interval
                if (currentExtraVectorConfigObject.TemperatureInputSelection < 0)
                {
                    // A negative TemperatureInputSelection keeps the source already in the
                    // register: the current byte is decoded for its index. The decoded delta is
                    // not used, because mainValue4DeltaTemperatureIntervalRegister replaces it in
                    // the byte written below.
                    TemperatureInputRegisterConverter.ToIndex(unmanagedMemoryStreamer.ReadByte(currentRegisterObject.TemperatureInput, out bIsSuccess), out currentTemperatureInputIndex, out currentTemperatureInputDeltaValue);
                }
                else
                {
                    currentTemperatureInputIndex = currentExtraVectorConfigObject.TemperatureInputSelection;
                }

                // Only indexes 0..5 are accepted, six values in all, the same number as
                // TemperatureCount. Anything else is written as source 0.
                if ((currentTemperatureInputIndex > 5) || (currentTemperatureInputIndex < 0))
                    currentTemperatureInputIndex = 0;

                // Combines the source index and the main delta-temperature interval into the
                // single byte stored in the temperature input register.
                TemperatureInputRegisterConverter.IndexToRegisterValue(currentTemperatureInputIndex, mainValue4DeltaTemperatureIntervalRegister, out newStartLimitRegisterValue);
                if (newStartLimitRegisterValue >= 0)
                    unmanagedMemoryStreamer.WriteByte(currentRegisterObject.TemperatureInput, newStartLimitRegisterValue);

                // Range Selection of Slope
                unmanagedMemoryStreamer.WriteByte(currentRegisterObject.RangeSelection, SlopeAndRangeSelectionRegisterConverter.ToRegisterValue(currentSlopeActiveLevel, 0));

                // Full PWM Limit
                if (index == 2)
                {
                   // Only the register at position 2 gets a full PWM limit written; the full limit
                   // registers at other positions are left as they were.
                   unmanagedMemoryStreamer.WriteByte(currentRegisterObject.FullLimit, Convert.ToByte(currentExtraVectorConfigObject.FullLimit));
                }
            }
        }

        /// <summary>
        /// Stream-less override that only empties the output list. GetFanSmartGuardianConfig calls
        /// the stream overload below.
        /// </summary>
        protected override void Read4FanExtraVector(int fanControlIndex, int mainValue4SlopeRegister, ref List<FanExtraVectorConfig> pFanExtraVectorConfigs)
        {
            if (m_fanControlExtraVectorRegisters == null)
                return;

            if (m_fanControlExtraVectorRegisters.Count == 0)
                return;

            if (fanControlIndex >= m_fanControlExtraVectorRegisters.Count)
                return;

            if (pFanExtraVectorConfigs == null)
                return;

            if (pFanExtraVectorConfigs.Count > 0)
                pFanExtraVectorConfigs.Clear();
        }

        /// <summary>
        /// Rebuilds pFanExtraVectorConfigs from the fan's bank-2 registers.
        /// ReadSlope4FanExtraVector stops at the first register whose slope bit 7 is clear, so its
        /// list is shorter than the group whenever a register is disabled, and the count check then
        /// returns with the output empty. The output is filled only when every register in the
        /// group is enabled.
        /// </summary>
        protected virtual void Read4FanExtraVector(NativeYccUnmanagedMemoryStream unmanagedMemoryStreamer, int fanControlIndex, int mainValue4SlopeRegister, ref List<FanExtraVectorConfig> pFanExtraVectorConfigs)
        {
            ITE.Data.Fan.FanExtraVectorGroupRegister currentGroup = null;
            ITE.Data.Fan.FanExtraVectorRegister currentRegisterObject = null;
            Byte rawByteValue = 0;
            bool bIsSuccess = false;
            List<int> slopeRegisterValues = null;
            int currentSlopeRegisterValue4Register = 0;
            int currentTemperatureInputIndex = 0;
            int currentTemperatureInputDeltaValue = 0;
            if (m_fanControlExtraVectorRegisters == null)
                return;

            if (m_fanControlExtraVectorRegisters.Count == 0)
                return;

            if (fanControlIndex >= m_fanControlExtraVectorRegisters.Count)
                return;

            if (pFanExtraVectorConfigs == null)
                return;

            if (pFanExtraVectorConfigs.Count > 0)
                pFanExtraVectorConfigs.Clear();

            try
            {
                currentGroup = m_fanControlExtraVectorRegisters[fanControlIndex];
                if (currentGroup == null)
                    return;

                slopeRegisterValues = new List<int>();
                ReadSlope4FanExtraVector(unmanagedMemoryStreamer, fanControlIndex, ref slopeRegisterValues);
                if (slopeRegisterValues.Count == 0)
                    return;

                // The cumulative sums below index slopeRegisterValues by register position, so a
                // length mismatch would read past its end.
                if (currentGroup.Registers.Count != slopeRegisterValues.Count)
                    return;

                // Read Vector Group`s registers info
                for (Int32 index = 0; index < currentGroup.Registers.Count; index++)
                {
                    Norrano.EnvironmentControl.Common.CoolingDevice.Fan.FanExtraVectorConfig currentExtraVectorConfigObject = null;

                    currentRegisterObject = currentGroup.Registers[index];

                    // enable only
                    rawByteValue = unmanagedMemoryStreamer.ReadByte(currentRegisterObject.Slope, out bIsSuccess);
                    // Any failed read ends the loop, so the list keeps only entries completed
                    // before the failure. A partly built entry is dropped because Add is the last
                    // step of each pass.
                    if ((bIsSuccess == false) || ((rawByteValue & 128) == 0))
                        break;

                    currentExtraVectorConfigObject = new Norrano.EnvironmentControl.Common.CoolingDevice.Fan.FanExtraVectorConfig();
                    currentExtraVectorConfigObject.Slope = 0.0f;
                    // Each position's absolute slope is the main value plus all relative values up
                    // to and including that position. Example: main 40 with relative values 5, -3
                    // and 0 gives 45, 42 and 42, so a 0 relative value repeats the previous slope.
                    // The index 0 branch gives the same sum the loop would.
                    if (index == 0)
                        currentSlopeRegisterValue4Register = mainValue4SlopeRegister + slopeRegisterValues[index];
                    else
                    {
                        currentSlopeRegisterValue4Register = mainValue4SlopeRegister;
                        for (int x = 0; x <= index; x++)
                            currentSlopeRegisterValue4Register = currentSlopeRegisterValue4Register + slopeRegisterValues[x]; // if the relative value is 0, then it will inherit from previous 
                    }

                    // already combined main setting and relative value
                    if (currentSlopeRegisterValue4Register > 0)
                    {
                        // Sums above 127, the largest 7-bit magnitude, are clamped before
                        // conversion. A sum of 0 or less skips conversion and leaves Slope at 0.0.
                        if (currentSlopeRegisterValue4Register > 127)
                            currentSlopeRegisterValue4Register = 127;

                        currentExtraVectorConfigObject.Slope = ITEConverter.SlopePwm2Slope(Convert.ToByte(currentSlopeRegisterValue4Register));
                    }

                    // start limit
                    rawByteValue = unmanagedMemoryStreamer.ReadByte(currentRegisterObject.StartLimit, out bIsSuccess);
                    if (bIsSuccess == false)
                        break;

                    currentExtraVectorConfigObject.StartLimit = rawByteValue;

                    // temperature input and delta temperature interval
                    rawByteValue = unmanagedMemoryStreamer.ReadByte(currentRegisterObject.TemperatureInput, out bIsSuccess);
                    if (bIsSuccess == false)
                        break;

                    // The temperature input byte holds both a source index and a delta value; only
                    // the index is kept in the config.
                    TemperatureInputRegisterConverter.ToIndex(rawByteValue, out currentTemperatureInputIndex, out currentTemperatureInputDeltaValue);
                    currentExtraVectorConfigObject.TemperatureInputSelection = currentTemperatureInputIndex;

                    // range selection
                    rawByteValue = unmanagedMemoryStreamer.ReadByte(currentRegisterObject.RangeSelection, out bIsSuccess);
                    if (bIsSuccess == false)
                        break;

                    currentExtraVectorConfigObject.RangeSelection = SlopeAndRangeSelectionRegisterConverter.ToRangeSelection(rawByteValue);

                    // full limit
                    if (index == 2)
                    {
                        // Only position 2 has its full limit read, mirroring Write2FanExtraVector.
                        // A failed read there leaves FullLimit at its default and still adds the
                        // entry.
                        rawByteValue = unmanagedMemoryStreamer.ReadByte(currentRegisterObject.FullLimit, out bIsSuccess);
                        if (bIsSuccess == true)
                            currentExtraVectorConfigObject.FullLimit = rawByteValue;
                    }

                    // Enqueue to Fan Extra Vector Configuration(s)
                    pFanExtraVectorConfigs.Add(currentExtraVectorConfigObject);
                }
            }
            catch
            {
                // Exceptions are rethrown to GetFanSmartGuardianConfig, whose catch ends the read
                // with the entries gathered so far.
                throw;
            }
        }
                
        /// <summary>
        /// Stream-less override that only empties the list. Read4FanExtraVector calls the stream
        /// overload below.
        /// </summary>
        protected override void ReadSlope4FanExtraVector(int fanControlIndex, ref List<int> pCurrentSlopeRegisterValues)
        {
            if (m_fanControlExtraVectorRegisters == null)
                return;

            if (m_fanControlExtraVectorRegisters.Count == 0)
                return;

            if (fanControlIndex >= m_fanControlExtraVectorRegisters.Count)
                return;

            if (pCurrentSlopeRegisterValues == null)
                return;

            if (pCurrentSlopeRegisterValues.Count > 0)
                pCurrentSlopeRegisterValues.Clear();
        }

        /// <summary>
        /// Produces one signed relative slope for each leading enabled register. The low 7 bits
        /// give the magnitude and the range selection register gives the sign. Example: slope byte
        /// 0x8A gives 10, and -10 when IsPositiveSlopeSelection is false for the range byte. A zero
        /// magnitude is stored as 0 without reading the range register. An exception ends the loop
        /// silently and keeps the values gathered so far.
        /// </summary>
        protected virtual void ReadSlope4FanExtraVector(NativeYccUnmanagedMemoryStream unmanagedMemoryStreamer, int fanControlIndex, ref List<int> pCurrentSlopeRegisterValues)
        {
            ITE.Data.Fan.FanExtraVectorGroupRegister currentGroup = null;
            ITE.Data.Fan.FanExtraVectorRegister currentRegisterObject = null;
            byte rawByteValue = 0;
            bool bIsSuccess = false;
            int currentSlopeRegisterValue = 0;
            if (m_fanControlExtraVectorRegisters == null)
                return;

            if (m_fanControlExtraVectorRegisters.Count == 0)
                return;

            if (fanControlIndex >= m_fanControlExtraVectorRegisters.Count)
                return;

            if (pCurrentSlopeRegisterValues == null)
                return;

            if (pCurrentSlopeRegisterValues.Count > 0)
                pCurrentSlopeRegisterValues.Clear();

            try
            {
                currentGroup = m_fanControlExtraVectorRegisters[fanControlIndex];
                if (currentGroup == null)
                    return;

                for (Int32 index = 0; index < currentGroup.Registers.Count; index++)
                {
                    currentSlopeRegisterValue = 0;
                    currentRegisterObject = currentGroup.Registers[index];

                    // Slope
                    rawByteValue = unmanagedMemoryStreamer.ReadByte(currentRegisterObject.Slope, out bIsSuccess);
                    if ((bIsSuccess == false) ||
                        ((rawByteValue & 128) == 0)) // enable only
                        break;

                    // Bit 7 is known to be set at this point, so rawByteValue is at least 128; the
                    // mask strips that enable flag and leaves the magnitude.
                    if (rawByteValue > 0)
                        currentSlopeRegisterValue = (rawByteValue & 127);

                    if (currentSlopeRegisterValue == 0)
                    {
                        pCurrentSlopeRegisterValues.Add(currentSlopeRegisterValue);
                    }
                    else
                    {
                        rawByteValue = unmanagedMemoryStreamer.ReadByte(currentRegisterObject.RangeSelection, out bIsSuccess);
                        if (SlopeAndRangeSelectionRegisterConverter.IsPositiveSlopeSelection(rawByteValue) == false)
                            currentSlopeRegisterValue = currentSlopeRegisterValue * -1; // Let it become negative value for further checking

                        pCurrentSlopeRegisterValues.Add(currentSlopeRegisterValue);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Stream-less override that reports failure. SetTemperatureInputSelection calls the stream
        /// overload below.
        /// </summary>
        protected override bool WriteTemperatureInputSelection4FanExtraVector(int fanControlIndex, int newTemperatureInputSelection)
        {
            return false;
        }

        /// <summary>
        /// Replaces the source index in the temperature input register of each leading enabled
        /// extra vector register, keeping each register's own delta value. Registers already on the
        /// requested index are not written. The loop stops at the first register with slope bit 7
        /// clear or a failed slope read, and the result is still true then, because only an
        /// exception makes it false.
        /// </summary>
        protected virtual bool WriteTemperatureInputSelection4FanExtraVector(NativeYccUnmanagedMemoryStream unmanagedMemoryStreamer, int fanControlIndex, int newTemperatureInputSelection)
        {
            bool result = false;
            ITE.Data.Fan.FanExtraVectorGroupRegister currentGroup = null;
            ITE.Data.Fan.FanExtraVectorRegister currentRegisterObject = null;
            byte rawByteValue = 0;
            byte newStartLimitRegisterValue = 0;
            bool bIsSuccess = false;
            int currentTemperatureInputIndex = 0;
            int currentTemperatureInputDeltaValue = 0;

            if (m_fanControlExtraVectorRegisters == null)
                return result;

            if (m_fanControlExtraVectorRegisters.Count == 0)
                return result;

            if (fanControlIndex >= m_fanControlExtraVectorRegisters.Count)
                return result;

            try
            {
                currentGroup = m_fanControlExtraVectorRegisters[fanControlIndex];
                if (currentGroup == null)
                    return result;

                // Check all registers values
                for (Int32 index = 0; index < currentGroup.Registers.Count; index++)
                {
                    currentRegisterObject = currentGroup.Registers[index];

                    // Slope
                    rawByteValue = unmanagedMemoryStreamer.ReadByte(currentRegisterObject.Slope, out bIsSuccess);
                    if ((bIsSuccess == false) ||
                        ((rawByteValue & 128) == 0)) // enable only
                        break;

                    TemperatureInputRegisterConverter.ToIndex(unmanagedMemoryStreamer.ReadByte(currentRegisterObject.TemperatureInput, out bIsSuccess), out currentTemperatureInputIndex, out currentTemperatureInputDeltaValue);
                    if (newTemperatureInputSelection != currentTemperatureInputIndex)
                    {
                        // Passing the decoded delta back means only the index part of the byte
                        // changes. The index itself is not range-checked here; it has already
                        // passed the TemperatureCount check in bank 0.
                        TemperatureInputRegisterConverter.IndexToRegisterValue(newTemperatureInputSelection, currentTemperatureInputDeltaValue, out newStartLimitRegisterValue);
                        unmanagedMemoryStreamer.WriteByte(currentRegisterObject.TemperatureInput, newStartLimitRegisterValue);
                    }
                }

                result = true;
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Stream-less override that reports a slope register value of 0 and leaves the config
        /// unchanged.
        /// </summary>
        protected override void RetrieveFanSmartGuardianConfig(int fanControlIndex, ref SmartGuardianFanConfig pSmartGuardianFanConfig, out int pCurrentSlopeRegisterValue)
        {
            pCurrentSlopeRegisterValue = 0;
        }

        /// <summary>
        /// Reads the seven main SmartGuardian bytes for one fan into a temporary object. They are
        /// copied into the caller's object only after every read succeeds, so a failed read leaves
        /// pSmartGuardianFanConfig unchanged. An out-of-range index or a null register list throws
        /// ArgumentOutOfRangeException, unlike UpdateFanSmartGuardianConfig, which returns false. A
        /// null caller object simply returns.
        /// </summary>
        protected virtual void RetrieveFanSmartGuardianConfig(NativeYccUnmanagedMemoryStream unmanagedMemoryStreamer, int fanControlIndex, ref SmartGuardianFanConfig pSmartGuardianFanConfig, out int pCurrentSlopeRegisterValue)
        {
            bool bIsSuccess = false;
            SmartGuardianFanAutomaticModeRegister @object = null;
            Norrano.EnvironmentControl.Common.CoolingDevice.Fan.SmartGuardianFanConfig smartGuardianFanConfig = null;
            Byte rawByteValue = 0;
            pCurrentSlopeRegisterValue = 0;

            if ((pSmartGuardianFanConfig == null))
                return;

            // The public caller catches this exception, so an invalid index ends
            // GetFanSmartGuardianConfig silently.
            if (fanControlIndex >= FanControlRegisterCount)
                throw new ArgumentOutOfRangeException();

            if (m_smartGuardianAutomaticModeRegisters == null)
                throw new ArgumentOutOfRangeException();

            if (fanControlIndex >= m_smartGuardianAutomaticModeRegisters.Count)
                throw new ArgumentOutOfRangeException();

            bIsSuccess = false;
            @object = m_smartGuardianAutomaticModeRegisters[fanControlIndex];
            smartGuardianFanConfig = new Norrano.EnvironmentControl.Common.CoolingDevice.Fan.SmartGuardianFanConfig() { TemperatureLimitValueOfFanOff = 0, TemperatureLimitValueOfFanStart = 0, TemperatureLimitValueOfFanFullSpeed = 0, StartPWM = 0, Slope = 0, DeltaTemperature = 0, TargetZoneBoundary = 0 };

            smartGuardianFanConfig.TemperatureLimitValueOfFanOff = unmanagedMemoryStreamer.ReadByte(@object.TemperatureLimitValueOfOff, out bIsSuccess);
            if (bIsSuccess == false)
                return;

            smartGuardianFanConfig.TemperatureLimitValueOfFanStart = unmanagedMemoryStreamer.ReadByte(@object.TemperatureLimitValueOfFanStart, out bIsSuccess);
            if (bIsSuccess == false)
                return;

            smartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed = unmanagedMemoryStreamer.ReadByte(@object.TemperatureLimitValueOfFullSpeed, out bIsSuccess);
            if (bIsSuccess == false)
                return;

            smartGuardianFanConfig.StartPWM = unmanagedMemoryStreamer.ReadByte(@object.StartPwm, out bIsSuccess);
            if (bIsSuccess == false)
                return;

            rawByteValue = unmanagedMemoryStreamer.ReadByte(@object.Control, out bIsSuccess);
            if (bIsSuccess == false)
                return;

            // The control byte gives two results: the decoded slope for the config, and the raw
            // slope register value that Read4FanExtraVector uses as its base.
            // pCurrentSlopeRegisterValue is set before the last two reads, so it can be non-zero
            // even when the config copy is abandoned.
            smartGuardianFanConfig.Slope = ITEConverter.SlopePwm2Slope(rawByteValue);
            pCurrentSlopeRegisterValue = ITEConverter.ToSlopeRegisterValue(rawByteValue);

            smartGuardianFanConfig.DeltaTemperature = unmanagedMemoryStreamer.ReadByte(@object.DeltaTemperature, out bIsSuccess);
            if (bIsSuccess == false)
                return;

            smartGuardianFanConfig.TargetZoneBoundary = unmanagedMemoryStreamer.ReadByte(@object.TargetZone, out bIsSuccess);
            if (bIsSuccess == false)
                return;

            pSmartGuardianFanConfig.TemperatureLimitValueOfFanOff = smartGuardianFanConfig.TemperatureLimitValueOfFanOff;
            pSmartGuardianFanConfig.TemperatureLimitValueOfFanStart = smartGuardianFanConfig.TemperatureLimitValueOfFanStart;
            pSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed = smartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed;
            pSmartGuardianFanConfig.StartPWM = smartGuardianFanConfig.StartPWM;
            pSmartGuardianFanConfig.Slope = smartGuardianFanConfig.Slope;
            pSmartGuardianFanConfig.DeltaTemperature = smartGuardianFanConfig.DeltaTemperature;
            pSmartGuardianFanConfig.TargetZoneBoundary = smartGuardianFanConfig.TargetZoneBoundary;
        }

        protected override bool UpdateFanSmartGuardianConfig(int fanControlIndex, SmartGuardianFanConfig newSmartGuardianFanConfig)
        {
            return false;
        }

        /// <summary>
        /// Reads the current settings first and writes only the fields whose new value differs, so
        /// unchanged registers are never written. If the read-back fails partway, originalObject
        /// keeps the values its constructor gave it and the comparisons use those. It returns false
        /// for an out-of-range index or an empty register list, and true otherwise unless an
        /// exception occurs.
        /// </summary>
        protected virtual bool UpdateFanSmartGuardianConfig(NativeYccUnmanagedMemoryStream unmanagedMemoryStreamer, int fanControlIndex, SmartGuardianFanConfig newSmartGuardianFanConfig)
        {
            bool result = false;
            SmartGuardianFanAutomaticModeRegister @object = null;
            Norrano.EnvironmentControl.Common.CoolingDevice.Fan.SmartGuardianFanConfig originalObject = null;
            Byte newValue = 0;
            int dummyIntValue = 0;

            if (fanControlIndex >= FanControlRegisterCount)
                return result;

            if (m_smartGuardianAutomaticModeRegisters == null || m_smartGuardianAutomaticModeRegisters.Count == 0)
                return result;

            if (fanControlIndex >= m_smartGuardianAutomaticModeRegisters.Count)
                return result;

            try
            {
                @object = m_smartGuardianAutomaticModeRegisters[fanControlIndex];
                originalObject = new Norrano.EnvironmentControl.Common.CoolingDevice.Fan.SmartGuardianFanConfig();
                RetrieveFanSmartGuardianConfig(unmanagedMemoryStreamer, fanControlIndex, ref originalObject, out dummyIntValue);

                // Write ONLY changed value
                if (originalObject.TemperatureLimitValueOfFanOff != newSmartGuardianFanConfig.TemperatureLimitValueOfFanOff)
                    unmanagedMemoryStreamer.WriteByte(@object.TemperatureLimitValueOfOff, newSmartGuardianFanConfig.TemperatureLimitValueOfFanOff);

                if (originalObject.TemperatureLimitValueOfFanStart != newSmartGuardianFanConfig.TemperatureLimitValueOfFanStart)
                    unmanagedMemoryStreamer.WriteByte(@object.TemperatureLimitValueOfFanStart, newSmartGuardianFanConfig.TemperatureLimitValueOfFanStart);

                if (originalObject.TemperatureLimitValueOfFanFullSpeed != newSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed)
                    unmanagedMemoryStreamer.WriteByte(@object.TemperatureLimitValueOfFullSpeed, newSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed);

                if (originalObject.StartPWM != newSmartGuardianFanConfig.StartPWM)
                    unmanagedMemoryStreamer.WriteByte(@object.StartPwm, newSmartGuardianFanConfig.StartPWM);

                // Slope is compared as the decoded value and re-encoded with Slope2SlopePwm before
                // being written to the control register. SetFanSmartGuardianConfig uses the same
                // conversion to get the extra vector base.
                if (originalObject.Slope != newSmartGuardianFanConfig.Slope)
                {
                    newValue = ITEConverter.Slope2SlopePwm(newSmartGuardianFanConfig.Slope, false);
                    unmanagedMemoryStreamer.WriteByte(@object.Control, newValue);
                }

                if (originalObject.DeltaTemperature != newSmartGuardianFanConfig.DeltaTemperature)
                    unmanagedMemoryStreamer.WriteByte(@object.DeltaTemperature, newSmartGuardianFanConfig.DeltaTemperature);

                if (originalObject.TargetZoneBoundary != newSmartGuardianFanConfig.TargetZoneBoundary)
                    unmanagedMemoryStreamer.WriteByte(@object.TargetZone, newSmartGuardianFanConfig.TargetZoneBoundary);

                result = true;
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Stream-less override that reports failure. SetFanControlPWMModeOperationSelection calls
        /// the stream overload below.
        /// </summary>
        protected override bool WriteRegister4FanControlPWMModeOperationSelection(int fanControlIndex, ITE.Data.Fan.FanControlPWMModeOperationSelection newPWMModeOperationSelection)
        {
            return false;
        }

        /// <summary>
        /// Switches the mode held in bit 7 of the fan's PWM control register. The current state,
        /// bit 7 as 1 or 0, is compared with the integer value of the requested enum member, and a
        /// match returns true without writing. fanControlIndex is not range-checked here, so an
        /// index past the list makes the List indexer throw, and the public caller returns false.
        /// </summary>
        protected virtual bool WriteRegister4FanControlPWMModeOperationSelection(NativeYccUnmanagedMemoryStream unmanagedMemoryStreamer, int fanControlIndex, ITE.Data.Fan.FanControlPWMModeOperationSelection newPWMModeOperationSelection)
        {
            bool result = false;
            byte currentRawByteValue = 0;
            bool bIsSuccess = false;
            byte newValue = 0;
            if (m_pwmControlRegisters == null)
                return result;

            if (m_pwmControlRegisters.Count == 0)
                return result;

            currentRawByteValue = unmanagedMemoryStreamer.ReadByte(m_pwmControlRegisters[fanControlIndex], out bIsSuccess);
            if (bIsSuccess == false)
                return result;

            if ((((currentRawByteValue & 128) == 128) ? 1 : 0) == (int)newPWMModeOperationSelection)
            {
                result = true; // already to that mode
                return result;
            }

            if (newPWMModeOperationSelection == ITE.Data.Fan.FanControlPWMModeOperationSelection.Automatic)
            {
                // Automatic sets bit 7 with XOR, only when it is clear. Example: 0x2A becomes 0x2A
                // ^ 0x80 = 0xAA.
                if (((currentRawByteValue & 128) != 128)) // bit 7 checking
                    newValue = Convert.ToByte(currentRawByteValue ^ 128);
            }
            else
            {
                // For any other mode, newValue first takes BitHelper.ChangeBit's result. When bit
                // 7 is set, that result is replaced by the byte with bit 7 cleared, so 0xAA
                // becomes 0x2A.
                newValue = BitHelper.ChangeBit(currentRawByteValue, 8);
                if ((currentRawByteValue & 128) == 128)
                    newValue = Convert.ToByte(currentRawByteValue ^ 128);
            }

            unmanagedMemoryStreamer.WriteByte(m_pwmControlRegisters[fanControlIndex], newValue);

            result = true;

            return result;
        }

        /// <summary>
        /// Stream-less override. It checks the list and then always returns false, because there is
        /// no stream to write through.
        /// </summary>
        protected override bool WriteRegister4EnableTachometerClosedLoopMode(int fanControlIndex, bool bEnable)
        {
            bool result = false;
            if (m_pwmControlRegisters == null)
                return result;

            if (m_pwmControlRegisters.Count == 0)
                return result;

            return result;
        }

        /// <summary>
        /// Bit 2 (mask 4) of the fan's PWM control register holds this mode: set to enable, clear
        /// to disable. Example: 0x80 becomes 0x84 when enabled, and 0x84 becomes 0x80 when
        /// disabled. A register already in the requested state returns true with no write; an index
        /// beyond the list returns false.
        /// </summary>
        protected virtual bool WriteRegister4EnableTachometerClosedLoopMode(NativeYccUnmanagedMemoryStream unmanagedMemoryStreamer, int fanControlIndex, bool bEnable)
        {
            bool result = false;
            byte currentRawByteValue = 0;
            bool bIsSuccess = false;
            Byte newValue = 0;
            if (m_pwmControlRegisters == null)
                return result;

            if (m_pwmControlRegisters.Count == 0)
                return result;

            if (fanControlIndex >= m_pwmControlRegisters.Count)
                return result;

            currentRawByteValue = unmanagedMemoryStreamer.ReadByte(m_pwmControlRegisters[fanControlIndex], out bIsSuccess);
            if (bIsSuccess == false)
                return result;

            if (((currentRawByteValue & 4) == 4) == bEnable)
            {
                result = true; // already to that mode
                return result;
            }

            if (bEnable == true)
            {
                // 001 Tachometer mode and Temperature Closed Loop
                if (((currentRawByteValue & 4) != 4))
                    newValue = Convert.ToByte(currentRawByteValue ^ 4);
            }
            else
            {
                // 000 Normal PWM (Voltage) mode
                if (((currentRawByteValue & 4) == 4))
                    newValue = Convert.ToByte(currentRawByteValue ^ 4);
            }

            unmanagedMemoryStreamer.WriteByte(m_pwmControlRegisters[fanControlIndex], newValue);

            result = true;

            return result;
        }

        /// <summary>
        /// Stream-less override that only empties the list. Update calls the stream overload below.
        /// </summary>
        protected override void UpdateBufferData4Voltage(ref List<float> pVoltageDatas)
        {
            if (pVoltageDatas == null)
                return;

            if (pVoltageDatas.Count > 0)
                pVoltageDatas.Clear();
        }

        /// <summary>
        /// Fills one entry per voltage register in register order, scaling each raw byte by
        /// VoltageGain (0.012 after construction), so a raw 200 gives 2.4. A failed read adds 0, so
        /// list positions keep matching register indexes. An exception stops filling silently and
        /// leaves a shorter list.
        /// </summary>
        protected virtual void UpdateBufferData4Voltage(NativeYccUnmanagedMemoryStream unmanagedMemoryStreamer, ref List<float> pVoltageDatas)
        {
            bool bIsSuccess = false;
            float convertedValue = 0.0f;
            float currentValue = 0.0f;
            if (m_voltageReadingRegisters == null)
                return;

            if (m_voltageReadingRegisters.Count == 0)
                return;

            if (pVoltageDatas == null)
                return;

            if (pVoltageDatas.Count > 0)
                pVoltageDatas.Clear();

            try
            {
                for (Int32 index = 0; index < m_voltageReadingRegisters.Count; index++)
                {
                    currentValue = unmanagedMemoryStreamer.ReadByte(m_voltageReadingRegisters[index], out bIsSuccess);
                    if (bIsSuccess)
                    {
                        convertedValue = VoltageGain * currentValue;
                        pVoltageDatas.Add(convertedValue);
                    }
                    else
                    {
                        convertedValue = 0.0f;
                        pVoltageDatas.Add(convertedValue);
                    }
                }
            }
            catch
            {
            }
        }

        protected override void UpdateBufferData4Temperature(ref List<float> pTemperatureDatas)
        {
            if (pTemperatureDatas == null)
                return;

            if (pTemperatureDatas.Count > 0)
                pTemperatureDatas.Clear();
        }

        /// <summary>
        /// Reads each temperature byte as a signed value, so 0xE2 gives -30. The raw byte 0x80
        /// (-128) is reported as 127 instead. A failed read adds 0, so positions stay aligned with
        /// the register list.
        /// </summary>
        protected virtual void UpdateBufferData4Temperature(NativeYccUnmanagedMemoryStream unmanagedMemoryStreamer, ref List<float> pTemperatureDatas)
        {
            bool bIsSuccess = false;
            SByte currentValue = 0;
            float convertedValue = 0.0f;
            if (m_temperatureReadingRegisters == null)
                return;

            if (m_temperatureReadingRegisters.Count == 0)
                return;

            if (pTemperatureDatas == null)
                return;

            if (pTemperatureDatas.Count > 0)
                pTemperatureDatas.Clear();

            try
            {
                for (Int32 index = 0; index < m_temperatureReadingRegisters.Count; index++)
                {
                    currentValue = unchecked((sbyte)unmanagedMemoryStreamer.ReadByte(m_temperatureReadingRegisters[index], out bIsSuccess));
                    if (bIsSuccess)
                    {
                        // Only the single value -128 is remapped; every other negative reading is
                        // passed through unchanged.
                        if (currentValue == -128)
                            currentValue = 127; // SByte.MaxValue

                        convertedValue = Convert.ToSingle(currentValue);
                        pTemperatureDatas.Add(convertedValue);
                    }
                    else
                    {
                        currentValue = 0;
                        pTemperatureDatas.Add(currentValue);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        protected override void UpdateBufferData4Fan(ref List<float> pFanSpeedDatas)
        {
            if (pFanSpeedDatas == null)
                return;

            if (pFanSpeedDatas.Count > 0)
                pFanSpeedDatas.Clear();
        }

        /// <summary>
        /// Joins the LSB and MSB registers into a 16-bit count and converts it to speed as 1.35e6 /
        /// (count × 2). Example: LSB 0x50 and MSB 0x01 give 0x150 = 336, and 1,350,000 / 672 ≈
        /// 2008.9. Counts of 63 or less, and 65535, give 0. Every register pair adds exactly one
        /// entry.
        /// </summary>
        protected virtual void UpdateBufferData4Fan(NativeYccUnmanagedMemoryStream unmanagedMemoryStreamer, ref List<float> pFanSpeedDatas)
        {
            bool bIsSuccess = false;
            int currentValue = 0;
            int currentMSBValue = 0;
            float convertedValue = 0.0f;

            if (m_fanTachometerReadingRegisters == null)
                return;

            if (m_fanTachometerReadingRegisters.Count == 0)
                return;

            if (pFanSpeedDatas == null)
                return;

            if (pFanSpeedDatas.Count > 0)
                pFanSpeedDatas.Clear();

            for (int index = 0; index < m_fanTachometerReadingRegisters.Count; index++)
            {
                convertedValue = 0.0f;
                currentValue = unmanagedMemoryStreamer.ReadByte(Convert.ToByte(m_fanTachometerReadingRegisters[index].LSB), out bIsSuccess);
                if (bIsSuccess == false)
                {
                    pFanSpeedDatas.Add(convertedValue);
                    continue;
                }

                currentMSBValue = unmanagedMemoryStreamer.ReadByte(Convert.ToByte(m_fanTachometerReadingRegisters[index].MSB), out bIsSuccess);
                // The MSB is merged before its read flag is checked. A failed MSB read still ends
                // as 0 for that fan, because the check below discards the merged value.
                if (currentMSBValue > 0)
                {
                    currentValue = currentValue | (currentMSBValue << 8);
                }

                if (bIsSuccess == false)
                {
                    pFanSpeedDatas.Add(convertedValue);
                    continue;
                }

                // The lower bound of 64 keeps the divisor away from zero, and the upper bound
                // turns the all-ones count into 0. A count of 64 would give 1,350,000 / 128 ≈
                // 10546.9.
                if (currentValue > 63)
                {
                    if (currentValue < 65535)
                        convertedValue = 1.35e6f / (currentValue * 2);
                    else
                        convertedValue = 0.0f;
                }
                else
                {
                    convertedValue = 0.0f;
                }

                pFanSpeedDatas.Add(convertedValue);
            }
        }

        protected override void UpdateBufferData4PWMControl(ref List<byte> pPWMControlDatas)
        {
            if (pPWMControlDatas == null)
                return;

            if (pPWMControlDatas.Count > 0)
                pPWMControlDatas.Clear();
        }

        /// <summary>
        /// Copies each PWM control byte unchanged into the list in register order, adding 0 for a
        /// failed read. The Set methods call this after writing so m_controlValues reflects the
        /// register state.
        /// </summary>
        protected virtual void UpdateBufferData4PWMControl(NativeYccUnmanagedMemoryStream unmanagedMemoryStreamer, ref List<byte> pPWMControlDatas)
        {
            bool bIsSuccess = false;
            byte currentValue = 0;
            if (m_pwmControlRegisters == null)
                return;

            if (m_pwmControlRegisters.Count == 0)
                return;

            if (pPWMControlDatas == null)
                return;

            if (pPWMControlDatas.Count > 0)
                pPWMControlDatas.Clear();

            for (Int32 index = 0; index < m_pwmControlRegisters.Count; index++)
            {
                currentValue = unmanagedMemoryStreamer.ReadByte(m_pwmControlRegisters[index], out bIsSuccess);
                if (bIsSuccess == false)
                {
                    currentValue = 0;
                    pPWMControlDatas.Add(currentValue);
                }
                else
                {
                    pPWMControlDatas.Add(currentValue);
                }
            }
        }

        /// <summary>
        /// Called from the constructor only when the vendor byte is 144, after the counts are
        /// assigned. It prepares the base buffers first, then the register tables the stream
        /// helpers index.
        /// </summary>
        private void InitiObjects()
        {
            InitBuffer4HardwareMonitor();
            InitFanTachometerReadingRegisters();
            InitPWMControlRegisters();
            InitVoltageReadingRegisters();
            InitTemperatureReadingRegisters();
            InitSmartGuardianAutomaticModeRegisters();
            InitFanExtraVectorRegisters();
        }

        #endregion

    }

}
