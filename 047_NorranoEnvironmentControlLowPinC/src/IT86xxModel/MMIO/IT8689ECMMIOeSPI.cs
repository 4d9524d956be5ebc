/*
 * Reads and writes the hardware-monitor and fan-control registers of IT8689E, IT8696E, IT8698E and
 * version-2 IT8688E chips through a 256-byte window mounted at a bank base address computed from
 * ECMMIO.RegisterValue. Public calls run under a named system mutex, mount the bank they need
 * (Bank0 for most registers, Bank2 for slope fractions, and whatever bank each extra-vector
 * register set names), do a read or a read-modify-write, then unmount and release in finally.
 * Private helpers that take a stream expect the caller to have mounted the right bank already,
 * while helpers without a stream parameter mount their own. Readings are cached in the shared
 * buffers m_voltages, m_temperatures, m_fanSpeeds and m_controlValues. A fan curve is split
 * between a main SmartGuardian config and a list of extra vectors, and the vectors are disabled,
 * rewritten and re-enabled in that order.
 */
using Norrano.EnvironmentControl.LowPinCount.ITE.Converters;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Threading;
using Norrano;
using Norrano.Win32;
using Norrano.Win32.YCC;
using Norrano.Win32.YCC.IO;
using Norrano.Utilities;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT86xxModel.MMIO
{
    /// <summary>
    /// The class define root structure wrapping SIO access for the IT8689E/IT8696E/IT8698E.
    /// </summary>
    public class IT8689ECMMIOeSPI : IT8689XXBase
    {
        /// <summary>
        /// Size of every window mounted in this class: 0x100 is 256 bytes, which covers every
        /// byte-sized register offset from 0x00 to 0xFF. One mount therefore reaches any register
        /// of a bank, and the byte casts on register addresses below always stay inside the window.
        /// </summary>
        protected const UInt32 VAL_SHARE_MEMORY_SIZE = 0x100u;

        /// <summary>
        /// Rejects unsupported chips before touching hardware, records the model and version,
        /// stores the MMIO register value and then probes the vendor ID through it. Sensor counts,
        /// voltage gain and register tables are set up only when the probed ID equals
        /// ITE_VENDOR_ID. With any other ID the object is still built, but this constructor does
        /// not initialise the tables, so later calls that check them for null or empty return
        /// early.
        /// </summary>
        public IT8689ECMMIOeSPI(ChipModels chipSelection, byte chipVersion, byte ecMMIORegisterValue)
        {
            bool supportedChipModel = false;
            byte vendorID = 0;
            bool bAlwaysBe0x90 = false;

            // Only these model and version pairs pass: IT8689E, IT8696E and IT8698E at any
            // version, and IT8688E only when chipVersion is 2. For example, IT8688E with version 1
            // leaves supportedChipModel false, and the constructor throws NotSupportedException
            // before anything is stored.
            switch (chipSelection)
            {
                case ChipModels.IT8689E:
                case ChipModels.IT8696E:
                case ChipModels.IT8698E:
                    supportedChipModel = true;
                    break;
                case ChipModels.IT8688E:
                    if (chipVersion == 2)
                        supportedChipModel = true;
                    else
                        supportedChipModel = false;
                    break;
                default:
                    supportedChipModel = false;
                    break;
            }

            if (!supportedChipModel)
            {
                throw new NotSupportedException();
            }

            // MutexName is set here, but the locks taken in this class use MutexName4BankSelection
            // and ECMMIO.MutexName, which are not assigned in this class.
            MutexName = "IT86XXECMutex";

            ChipModel = chipSelection;
            Version = chipVersion;

            // ECMMIO has to be assigned before RetrieveVendorNumber runs, because that call reads
            // its mutex name and derives the Bank0 address from it. In the other order the null
            // access would be caught inside the probe, the vendor ID would stay 0, and no counts
            // or tables would be set.
            ECMMIO = new IT868xECMMIORawSet
            {
                RegisterValue = ecMMIORegisterValue,
            };

            this.RetrieveVendorNumber(out vendorID, out bAlwaysBe0x90);

            //  Set value for IT8689E V30/IT8696E V30
            if (vendorID == ITE_VENDOR_ID)
            {
                // UpdateBufferData4Voltage multiplies each raw voltage byte by this gain. For
                // example, a raw 100 becomes 100 × 0.012 = 1.2, and the largest raw value 255
                // becomes 3.06.
                this.VoltageGain = 0.012f;
                // Six fan-control register sets, six tachometers, six temperature inputs and seven
                // voltage inputs. FanControlRegisterCount is the bound that several
                // fanControlIndex checks below compare against.
                this.FanControlRegisterCount = 6;
                this.ActualFanControlRegisterCount = 6;
                this.FanTachometerCount = 6;
                this.TemperatureCount = 6;
                this.VoltageCount = 7;
                // 0xFF is 255, the full range of the 8-bit PWM registers that the readers and
                // writers in this class handle.
                this.MaxPwmValue = 0xFF;
                // Runs after every count above is assigned and only on a vendor match, so a chip
                // that reports another ID never gets its register tables built by this
                // constructor.
                this.InitiObjects();      //  Init object must place in here...
            }
        }

        #region Properties...
        /// <summary>
        /// Raw MMIO register value. Each bank base address in this class is computed from it via
        /// IT868xECMMIORegisterValue.ToBaseAddressByBankSelection. It also supplies the mutex name
        /// used by RetrieveVendorNumber and by the three-argument SetFanSmartGuardianConfig.
        /// </summary>
        public IT868xECMMIORawSet ECMMIO { get; protected set; }
        #endregion

        #region Implement methods...
        /// <summary>
        /// Implements the method defined in the base class of <see cref="IT8689XXBase"/>.
        /// </summary>
        /// <param name="fanControlIndex"></param>
        /// <param name="fanConfig"></param>
        /// <returns></returns>
        public override bool SetFanSmartGuardianConfig(int fanControlIndex, SmartGuardianFanConfig fanConfig)
        {
            // An empty list sends the three-argument overload into its else branch. So calling
            // this overload writes the main curve and also switches off every extra vector of the
            // fan control instead of keeping the current ones.
            List<FanExtraVectorConfigEx> fanExtraVectorConfigs = new List<FanExtraVectorConfigEx>();
            return this.SetFanSmartGuardianConfig(fanControlIndex, fanConfig, fanExtraVectorConfigs);
        }
        /// <summary>
        /// Reads the main SmartGuardian curve and then the extra-vector list under the
        /// MutexName4BankSelection lock. Every exception is swallowed. On failure pFanConfig keeps
        /// whatever values it was given, and pFanExtraVectorConfigs may be untouched, already
        /// cleared or partly filled, depending on where the failure happened.
        /// </summary>
        public override void GetFanSmartGuardianConfig(int fanControlIndex, ref SmartGuardianFanConfig pFanConfig, ref List<FanExtraVectorConfigEx> pFanExtraVectorConfigs)
        {
            int currentSlopeRegisterValue = 0;
            bool bExclusiveByMutex = false;
            System.Threading.Mutex exclusiveMutex = null;
            bool bInitiallyOwned = false;

            try
            {
                // With a null or empty name no mutex is created and the body runs unlocked.
                // bInitiallyOwned stays false, so the ownership test always passes and WaitOne is
                // called, blocking until no other thread or process holds a mutex of the same
                // name.
                if (!(String.IsNullOrEmpty(this.MutexName4BankSelection)) || !(String.IsNullOrWhiteSpace(this.MutexName4BankSelection)))
                {
                    exclusiveMutex = new System.Threading.Mutex(bInitiallyOwned, this.MutexName4BankSelection, out bExclusiveByMutex);

                    if (!(bInitiallyOwned && bExclusiveByMutex))
                    {
                        exclusiveMutex.WaitOne();
                    }
                }

                // RetrieveFanSmartGuardianConfig mounts Bank0 and Bank2 by itself and takes no
                // lock, which is why the lock above is taken first. It throws for a bad index or a
                // missing table, and the catch below turns that into silence.
                this.RetrieveFanSmartGuardianConfig(fanControlIndex, ref pFanConfig, out currentSlopeRegisterValue);

                // Read4FanExtraVector clears the list before filling it, so the caller's earlier
                // contents are replaced rather than appended to.
                this.Read4FanExtraVector(fanControlIndex, ref pFanExtraVectorConfigs);
            }
            catch (Exception)
            {
            }
            finally
            {
                // exclusiveMutex is non-null only when a name was configured and WaitOne has run.
                // Releasing before Close undoes that wait while the handle is still open, and
                // clearing the reference keeps the cleanup from running twice.
                if (exclusiveMutex != null)
                {
                    exclusiveMutex.ReleaseMutex();
                    exclusiveMutex.Close();
                    exclusiveMutex = null;
                }
            }
        }//eof GetFanSmartGuardianConfig
        /// <summary>
        /// Writes the main curve first and returns false at once if that fails, leaving the extra
        /// vectors untouched. Otherwise the extra vectors are disabled, rewritten and re-enabled
        /// for as many entries as the list holds. This setter locks with ECMMIO.MutexName, while
        /// the getters and the other setters in this class use MutexName4BankSelection.
        /// </summary>
        public override bool SetFanSmartGuardianConfig(int fanControlIndex, SmartGuardianFanConfig fanConfig, List<FanExtraVectorConfigEx> fanExtraVectorConfigs)
        {
            var bSuccess = false;
            bool bExclusiveByMutex = false;
            System.Threading.Mutex exclusiveMutex = null;
            bool bInitiallyOwned = false;

            try
            {
                if (!(String.IsNullOrEmpty(this.ECMMIO.MutexName)) || !(String.IsNullOrWhiteSpace(this.ECMMIO.MutexName)))
                {
                    exclusiveMutex = new System.Threading.Mutex(bInitiallyOwned, this.ECMMIO.MutexName, out bExclusiveByMutex);

                    if (!(bInitiallyOwned && bExclusiveByMutex))
                    {
                        exclusiveMutex.WaitOne();
                    }
                }

                bSuccess = this.UpdateFanSmartGuardianConfig(fanControlIndex, fanConfig);

                if (bSuccess == false)
                {
                    // Returning from inside try still runs finally, so the mutex is released on
                    // this early exit as well.
                    return bSuccess;
                }

                if (fanExtraVectorConfigs != null && fanExtraVectorConfigs.Count > 0)
                {
                    // The order matters because enabling touches only the first N register sets.
                    // The disable step is what turns off any vectors beyond N. For example, with 2
                    // configs and 4 register sets, all 4 are disabled, sets 0 and 1 are written,
                    // and only those two are enabled again.
                    this.EnableFanExtraVector(fanControlIndex, false, 0);
                    this.Write2FanExtraVector(fanControlIndex, fanExtraVectorConfigs);
                    this.EnableFanExtraVector(fanControlIndex, true, fanExtraVectorConfigs.Count);
                }
                else
                {
                    // No configs means the extra vectors are only switched off, and their old
                    // limits and slopes stay in the registers.
                    this.EnableFanExtraVector(fanControlIndex, false, 0);
                }

                // Reaching this line means the main curve was written and the extra-vector helpers
                // returned without throwing. A skipped register inside those helpers does not
                // change this result.
                bSuccess = true;

            }
            catch (Exception)
            {
                bSuccess = false;
            }
            finally
            {
                if (exclusiveMutex != null)
                {
                    exclusiveMutex.ReleaseMutex();
                    exclusiveMutex.Close();
                    exclusiveMutex = null;
                }
            }

            return bSuccess;
        }//eof SetFanSmartGuardianConfig
        /// <summary>
        /// Starts the result at 0. That 0 survives only if locking fails before the helper runs.
        /// Once RetrieveTemperatureInputSelection starts, it writes -1 through the shared out
        /// reference, so a missing register, a failed mount, a failed read or a later exception all
        /// leave -1.
        /// </summary>
        public override void GetTemperatureInputSelection(int fanControlIndex, bool bIgnoreActualFanControlRegisterCount, out int pTemperatureInputSelection)
        {
            bool bExclusiveByMutex = false;
            System.Threading.Mutex exclusiveMutex = null;
            bool bInitiallyOwned = false;

            pTemperatureInputSelection = 0;

            try
            {
                if (!(String.IsNullOrEmpty(this.MutexName4BankSelection)) || !(String.IsNullOrWhiteSpace(this.MutexName4BankSelection)))
                {
                    exclusiveMutex = new System.Threading.Mutex(bInitiallyOwned, this.MutexName4BankSelection, out bExclusiveByMutex);

                    if (!(bInitiallyOwned && bExclusiveByMutex))
                    {
                        exclusiveMutex.WaitOne();
                    }
                }

                this.RetrieveTemperatureInputSelection(fanControlIndex, bIgnoreActualFanControlRegisterCount, out pTemperatureInputSelection);
            }
            catch (Exception)
            {
            }
            finally
            {
                if (exclusiveMutex != null)
                {
                    exclusiveMutex.ReleaseMutex();
                    exclusiveMutex.Close();
                    exclusiveMutex = null;
                }
            }
        }//eof GetTemperatureInputSelection
        /// <summary>
        /// Writes the temperature-source field under the bank-selection lock. Any exception gives
        /// false. An unchanged selection also counts as success.
        /// </summary>
        public override bool SetTemperatureInputSelection(int fanControlIndex, bool bIgnoreActualFanControlRegisterCount, int newTemperatureInputSelection)
        {
            var bSuccess = default(Boolean);
            bool bExclusiveByMutex = false;
            System.Threading.Mutex exclusiveMutex = null;
            bool bInitiallyOwned = false;

            try
            {
                if (!(String.IsNullOrEmpty(this.MutexName4BankSelection)) || !(String.IsNullOrWhiteSpace(this.MutexName4BankSelection)))
                {
                    exclusiveMutex = new System.Threading.Mutex(bInitiallyOwned, this.MutexName4BankSelection, out bExclusiveByMutex);

                    if (!(bInitiallyOwned && bExclusiveByMutex))
                    {
                        exclusiveMutex.WaitOne();
                    }
                }

                bSuccess = this.UpdateTemperatureInputSelection(fanControlIndex, bIgnoreActualFanControlRegisterCount, newTemperatureInputSelection);
            }
            catch (Exception)
            {
                bSuccess = false;
            }
            finally
            {
                // VibrateFanConfig runs inside finally but before the mutex is released, so the
                // curve is briefly shifted and restored while other holders of the same lock wait.
                // Its own result does not affect the returned value, which reflects only the
                // selection write.
                if (bSuccess)
                {
                    this.VibrateFanConfig(fanControlIndex);
                }

                if (exclusiveMutex != null)
                {
                    exclusiveMutex.ReleaseMutex();
                    exclusiveMutex.Close();
                    exclusiveMutex = null;
                }
            }

            return bSuccess;
        }
        /// <summary>
        /// Mounts Bank0, refreshes m_controlValues from every PWM control register, then asks
        /// ReadRegister4FanControlPWMModeOperationSelection for this fan's mode. If locking or
        /// mounting fails, or anything throws, the result stays at the Automatic default set below.
        /// </summary>
        public override void GetFanControlPWMModeOperationSelection(int fanControlIndex, out FanControlPWMModeOperationSelection pPWMModeOperationSelection)
        {
            UInt32 totalBaseAddress = 0;
            UInt32 totalDataSize = VAL_SHARE_MEMORY_SIZE;
            NativeYccUnmanagedMemoryStream unmanagedMemoryStream = null;
            var bSuccess = default(Boolean);
            bool bExclusiveByMutex = false;
            System.Threading.Mutex exclusiveMutex = null;
            bool bInitiallyOwned = false;

            pPWMModeOperationSelection = FanControlPWMModeOperationSelection.Automatic;

            try
            {
                if (!(String.IsNullOrEmpty(this.MutexName4BankSelection)) || !(String.IsNullOrWhiteSpace(this.MutexName4BankSelection)))
                {
                    exclusiveMutex = new System.Threading.Mutex(bInitiallyOwned, this.MutexName4BankSelection, out bExclusiveByMutex);

                    if (!(bInitiallyOwned && bExclusiveByMutex))
                    {
                        exclusiveMutex.WaitOne();
                    }
                }

                // IT868xECMMIORegisterValue turns the stored raw value into the base address of
                // the requested bank. The PWM control registers read in this method are taken from
                // the Bank0 window.
                var registerValue = new IT868xECMMIORegisterValue(this.ECMMIO.RegisterValue);
                totalBaseAddress = registerValue.ToBaseAddressByBankSelection(IT8XXXBankTypes.Bank0);

                unmanagedMemoryStream = new NativeYccUnmanagedMemoryStream();
                bSuccess = unmanagedMemoryStream.Mount(totalBaseAddress, totalDataSize);

                if (!bSuccess)
                {
                    // A failed mount returns with the default mode, and finally still unmounts the
                    // stream and releases the lock.
                    return;
                }

                // The cache refresh comes before the mode read, so the mode is looked up after
                // m_controlValues holds the current PWM register bytes.
                this.UpdateBufferData4PWMControl(unmanagedMemoryStream, ref this.m_controlValues);

                this.ReadRegister4FanControlPWMModeOperationSelection(fanControlIndex, out pPWMModeOperationSelection);
            }
            catch (Exception)
            {
            }
            finally
            {
                if (unmanagedMemoryStream != null)
                    unmanagedMemoryStream.Unmount();

                if (exclusiveMutex != null)
                {
                    exclusiveMutex.ReleaseMutex();
                    exclusiveMutex.Close();
                    exclusiveMutex = null;
                }
            }
        }//eof GetFanControlPWMModeOperationSelection
        /// <summary>
        /// Uses one Bank0 mount for both steps. It writes the new mode through the stream-taking
        /// overload, then rereads every PWM control register into m_controlValues so the cache
        /// reflects the register state after the write. Locking, mounting or write failure returns
        /// false.
        /// </summary>
        public override Boolean SetFanControlPWMModeOperationSelection(int fanControlIndex, FanControlPWMModeOperationSelection newPWMModeOperationSelection)
        {
            var bSuccess = default(Boolean);
            UInt32 totalBaseAddress = 0;
            UInt32 totalDataSize = VAL_SHARE_MEMORY_SIZE;
            NativeYccUnmanagedMemoryStream unmanagedMemoryStream = null;
            bool bExclusiveByMutex = false;
            System.Threading.Mutex exclusiveMutex = null;
            bool bInitiallyOwned = false;

            try
            {
                if (!(String.IsNullOrEmpty(this.MutexName4BankSelection)) || !(String.IsNullOrWhiteSpace(this.MutexName4BankSelection)))
                {
                    exclusiveMutex = new System.Threading.Mutex(bInitiallyOwned, this.MutexName4BankSelection, out bExclusiveByMutex);

                    if (!(bInitiallyOwned && bExclusiveByMutex))
                    {
                        exclusiveMutex.WaitOne();
                    }
                }

                var registerValue = new IT868xECMMIORegisterValue(this.ECMMIO.RegisterValue);
                totalBaseAddress = registerValue.ToBaseAddressByBankSelection(IT8XXXBankTypes.Bank0);

                unmanagedMemoryStream = new NativeYccUnmanagedMemoryStream();
                bSuccess = unmanagedMemoryStream.Mount(totalBaseAddress, totalDataSize);

                if (!bSuccess)
                {
                    return bSuccess;
                }

                // The write result is kept before the refresh, so a failed write still refreshes
                // the cache but returns false.
                bSuccess = this.WriteRegister4FanControlPWMModeOperationSelection(unmanagedMemoryStream, fanControlIndex, newPWMModeOperationSelection);
                this.UpdateBufferData4PWMControl(unmanagedMemoryStream, ref this.m_controlValues);
            }
            catch (Exception)
            {
                bSuccess = false;
            }
            finally
            {
                if (unmanagedMemoryStream != null)
                    unmanagedMemoryStream.Unmount();

                if (exclusiveMutex != null)
                {
                    exclusiveMutex.ReleaseMutex();
                    exclusiveMutex.Close();
                    exclusiveMutex = null;
                }
            }

            return bSuccess;
        }//eof SetFanControlPWMModeOperationSelection
        /// <summary>
        /// Reads the closed-loop flag under the bank-selection lock without mounting a window in
        /// this method. Any exception yields false, which a caller cannot tell apart from
        /// closed-loop mode being off.
        /// </summary>
        public override bool IsEnableTachometerClosedLoopMode(int fanControlIndex)
        {
            var bEnableClosedLoopMode = default(Boolean);
            bool bExclusiveByMutex = false;
            System.Threading.Mutex exclusiveMutex = null;
            bool bInitiallyOwned = false;

            try
            {
                if (!(String.IsNullOrEmpty(this.MutexName4BankSelection)) || !(String.IsNullOrWhiteSpace(this.MutexName4BankSelection)))
                {
                    exclusiveMutex = new System.Threading.Mutex(bInitiallyOwned, this.MutexName4BankSelection, out bExclusiveByMutex);

                    if (!(bInitiallyOwned && bExclusiveByMutex))
                    {
                        exclusiveMutex.WaitOne();
                    }
                }

                this.ReadRegister4EnableTachometerClosedLoopMode(fanControlIndex, out bEnableClosedLoopMode);
            }
            catch (Exception)
            {
                bEnableClosedLoopMode = false;
            }
            finally
            {
                if (exclusiveMutex != null)
                {
                    exclusiveMutex.ReleaseMutex();
                    exclusiveMutex.Close();
                    exclusiveMutex = null;
                }
            }

            return bEnableClosedLoopMode;
        }
        /// <summary>
        /// The call inside resolves to the private overload that takes the mounted stream, not to
        /// the protected override, so the single Bank0 mount here serves both the bit-2 write and
        /// the following cache refresh. Locking, mounting or write failure returns false.
        /// </summary>
        public override Boolean EnableTachometerClosedLoopMode(int fanControlIndex, bool bEnable)
        {
            var bSuccess = default(Boolean);
            UInt32 totalBaseAddress = 0;
            UInt32 totalDataSize = VAL_SHARE_MEMORY_SIZE;
            NativeYccUnmanagedMemoryStream unmanagedMemoryStream = null;
            bool bExclusiveByMutex = false;
            System.Threading.Mutex exclusiveMutex = null;
            bool bInitiallyOwned = false;

            try
            {
                if (!(String.IsNullOrEmpty(this.MutexName4BankSelection)) || !(String.IsNullOrWhiteSpace(this.MutexName4BankSelection)))
                {
                    exclusiveMutex = new System.Threading.Mutex(bInitiallyOwned, this.MutexName4BankSelection, out bExclusiveByMutex);

                    if (!(bInitiallyOwned && bExclusiveByMutex))
                    {
                        exclusiveMutex.WaitOne();
                    }
                }

                var registerValue = new IT868xECMMIORegisterValue(this.ECMMIO.RegisterValue);
                totalBaseAddress = registerValue.ToBaseAddressByBankSelection(IT8XXXBankTypes.Bank0);

                unmanagedMemoryStream = new NativeYccUnmanagedMemoryStream();
                bSuccess = unmanagedMemoryStream.Mount(totalBaseAddress, totalDataSize);

                if (!bSuccess)
                {
                    return bSuccess;
                }

                bSuccess = this.WriteRegister4EnableTachometerClosedLoopMode(unmanagedMemoryStream, fanControlIndex, bEnable);
                // Refreshing after the write keeps m_controlValues in step with the changed
                // closed-loop bit, even when the write returned false.
                this.UpdateBufferData4PWMControl(unmanagedMemoryStream, ref this.m_controlValues);
            }
            catch (Exception)
            {
                bSuccess = false;
            }
            finally
            {
                if (unmanagedMemoryStream != null)
                    unmanagedMemoryStream.Unmount();

                if (exclusiveMutex != null)
                {
                    exclusiveMutex.ReleaseMutex();
                    exclusiveMutex.Close();
                    exclusiveMutex = null;
                }
            }

            return bSuccess;
        }
        /// <summary>
        /// Refreshes any mix of the four cached buffers from one Bank0 mount under the
        /// bank-selection lock. Each flag selects its group independently, and passing all four as
        /// false still mounts and returns true. The voltage, temperature and PWM readers catch
        /// their own exceptions. The fan reader has no catch, so its exceptions reach the catch
        /// here and give false.
        /// </summary>
        public override bool Update(bool bUpdateVoltage, bool bUpdateTemperature, bool bUpdateFanSpeed, bool bUpdatePWMControl)
        {
            bool bSuccess = false;
            uint baseAddress = 0;
            uint totalDataSize = VAL_SHARE_MEMORY_SIZE;
            NativeYccUnmanagedMemoryStream unmanagedMemoryStream = null;
            bool bExclusiveByMutex = false;
            System.Threading.Mutex exclusiveMutex = null;
            bool bInitiallyOwned = false;

            try
            {
                if (!(String.IsNullOrEmpty(this.MutexName4BankSelection)) || !(String.IsNullOrWhiteSpace(this.MutexName4BankSelection)))
                {
                    exclusiveMutex = new System.Threading.Mutex(bInitiallyOwned, this.MutexName4BankSelection, out bExclusiveByMutex);

                    if (!(bInitiallyOwned && bExclusiveByMutex))
                    {
                        exclusiveMutex.WaitOne();
                    }
                }

                var registerValue = new IT868xECMMIORegisterValue(this.ECMMIO.RegisterValue);
                baseAddress = registerValue.ToBaseAddressByBankSelection(IT8XXXBankTypes.Bank0);

                unmanagedMemoryStream = new NativeYccUnmanagedMemoryStream();
                bSuccess = unmanagedMemoryStream.Mount(baseAddress, totalDataSize);

                if (!bSuccess)
                {
                    return bSuccess;
                }

                // Groups are read one after another from the same window, so they reflect the chip
                // state at slightly different moments. A failed read inside a group shows up as a
                // 0 entry rather than as a false result.
                if (bUpdateVoltage)
                    this.UpdateBufferData4Voltage(unmanagedMemoryStream, ref this.m_voltages);

                if (bUpdateTemperature)
                    this.UpdateBufferData4Temperature(unmanagedMemoryStream, ref this.m_temperatures);

                if (bUpdateFanSpeed)
                    this.UpdateBufferData4Fan(unmanagedMemoryStream, ref this.m_fanSpeeds);

                if (bUpdatePWMControl)
                    this.UpdateBufferData4PWMControl(unmanagedMemoryStream, ref this.m_controlValues);

                bSuccess = true;
            }
            catch (Exception)
            {
                bSuccess = false;
            }
            finally
            {
                if (unmanagedMemoryStream != null)
                    unmanagedMemoryStream.Unmount();

                if (exclusiveMutex != null)
                {
                    exclusiveMutex.ReleaseMutex();
                    exclusiveMutex.Close();
                    exclusiveMutex = null;
                }
            }

            return bSuccess;
        }
        #endregion

        #region Implement virtual methods...
        /// <summary>
        /// Retrieve the vendor number in IO port.
        /// </summary>
        /// <param name="pVendorID"></param>
        /// <param name="pbAlwaysBeOne"></param>
        protected override void RetrieveVendorNumber(out byte pVendorID, out bool pbAlwaysBeOne)
        {
            // Probes the chip through the Bank0 window under the ECMMIO.MutexName lock. A failed
            // mount or an exception leaves the outputs at 0 and false. The constructor relies on
            // the 0 to skip table setup.
            var baseAddress = default(UInt32);
            var totalDataSize = VAL_SHARE_MEMORY_SIZE;
            byte configurationVendorRegisterValue = 0;
            var bReadOk = default(Boolean);
            NativeYccUnmanagedMemoryStream unmanagedMemoryStream = null;
            bool bExclusiveByMutex = false;
            System.Threading.Mutex exclusiveMutex = null;
            bool bInitiallyOwned = false;

            pVendorID = 0;
            pbAlwaysBeOne = false;

            try
            {
                if (!(String.IsNullOrEmpty(this.ECMMIO.MutexName)) || !(String.IsNullOrWhiteSpace(this.ECMMIO.MutexName)))
                {
                    exclusiveMutex = new System.Threading.Mutex(bInitiallyOwned, this.ECMMIO.MutexName, out bExclusiveByMutex);

                    if (!(bInitiallyOwned && bExclusiveByMutex))
                    {
                        exclusiveMutex.WaitOne();
                    }
                }

                var registerValue = new IT868xECMMIORegisterValue(this.ECMMIO.RegisterValue);
                baseAddress = registerValue.ToBaseAddressByBankSelection(IT8XXXBankTypes.Bank0);

                unmanagedMemoryStream = new NativeYccUnmanagedMemoryStream();
                bReadOk = unmanagedMemoryStream.Mount(baseAddress, totalDataSize);

                if (!bReadOk)
                {
                    return;
                }

                //  Reading vendor number
                configurationVendorRegisterValue = unmanagedMemoryStream.ReadByte(VENDOR_ID_REGISTER, out bReadOk);
                // The vendor ID is passed out as the raw byte read from VENDOR_ID_REGISTER,
                // without further checks.
                pVendorID = configurationVendorRegisterValue;

                configurationVendorRegisterValue = unmanagedMemoryStream.ReadByte(CONFIGURATION_REGISTER, out bReadOk);
                // True when bit 4 (mask 0x10) of CONFIGURATION_REGISTER is set. For example, 0x93
                // gives true and 0x83 gives false.
                pbAlwaysBeOne = ((byte)(configurationVendorRegisterValue & 0x10) == 0x10);
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                if (unmanagedMemoryStream != null)
                    unmanagedMemoryStream.Unmount();

                if (exclusiveMutex != null)
                {
                    exclusiveMutex.ReleaseMutex();
                    exclusiveMutex.Close();
                    exclusiveMutex = null;
                }
            }
        }//eof RetrieveVendorNumber
        /// <summary>
        /// Retrieve the configuration related to the specified fan control in ITE chip.
        /// </summary>
        /// <param name="fanControlIndex">The 0-based index indicates the desired fan control register set.</param>
        /// <param name="pSmartGuardianFanConfig">The current <see cref="SmartGuardianFanConfig"/> object
        /// that is held the current configuration in the internal ITE chip.</param>
        /// <param name="pCurrentSlopeRegisterValue">The current value of concatenating between bank A register and
        /// bank 2 register, for slope.</param>
        protected override void RetrieveFanSmartGuardianConfig(int fanControlIndex, ref SmartGuardianFanConfig pSmartGuardianFanConfig, out int pCurrentSlopeRegisterValue)
        {
            // Builds the main curve from two banks. The limits, start PWM, Control byte, delta
            // temperature and target zone come from Bank0, and the slope fraction comes from
            // Bank2. No lock is taken here, so callers take one first. A null
            // pSmartGuardianFanConfig returns at once. An out-of-range index or a missing or short
            // register table throws ArgumentOutOfRangeException before anything is mounted. Mount
            // or read failures leave the passed object unchanged.
            byte currentSlope4IntegerPart = 0;
            byte currentSlope4DecimalPart = 0;
            UInt32 totalBaseAddress;
            SmartGuardianFanConfig currentFanConfig = null;
            IT868xECMMIORegisterValue eCMMIORegisterValue = null;
            UInt32 totalDataSize = VAL_SHARE_MEMORY_SIZE;
            NativeYccUnmanagedMemoryStream unmanagedMemoryStream = null;

            pCurrentSlopeRegisterValue = 0;

            if (pSmartGuardianFanConfig == null)
            {
                return;
            }

            if (fanControlIndex >= this.FanControlRegisterCount)
            {
                throw new ArgumentOutOfRangeException();
            }

            if (this.m_smartGuardianAutomaticModeRegisters == null)
            {
                throw new ArgumentOutOfRangeException();
            }

            if (fanControlIndex >= this.m_smartGuardianAutomaticModeRegisters.Count)
            {
                throw new ArgumentOutOfRangeException();
            }

            try
            {
                eCMMIORegisterValue = new IT868xECMMIORegisterValue(this.ECMMIO.RegisterValue);
                totalBaseAddress = eCMMIORegisterValue.ToBaseAddressByBankSelection(IT8XXXBankTypes.Bank0);

                unmanagedMemoryStream = new NativeYccUnmanagedMemoryStream();
                if (!unmanagedMemoryStream.Mount(totalBaseAddress, totalDataSize))
                {
                    return;
                }

                this.RetrieveFanSmartGuardianConfigInBank0(unmanagedMemoryStream, fanControlIndex, out currentFanConfig, out currentSlope4IntegerPart);
                // The same stream object is unmounted here and remounted on Bank2. If the Bank0
                // reads failed, the method returns before Bank2 is touched.
                unmanagedMemoryStream.Unmount();

                if (currentFanConfig == null)
                {
                    return;
                }

                totalBaseAddress = eCMMIORegisterValue.ToBaseAddressByBankSelection(IT8XXXBankTypes.Bank2);

                if (!unmanagedMemoryStream.Mount(totalBaseAddress, totalDataSize))
                {
                    return;
                }

                this.RetrieveSlopeDecimalPartInBank2(unmanagedMemoryStream, fanControlIndex, out currentSlope4DecimalPart);
                unmanagedMemoryStream.Unmount();


                // Combines the parts into one value with the integer in the upper bits and the
                // fraction in the low three bits. For example, integer 5 and fraction 3 give 5 <<
                // 3 = 40, then 40 | 3 = 43. Zero parts are skipped, which gives the same result as
                // shifting or OR-ing a zero.
                if (currentSlope4IntegerPart > 0)
                {
                    pCurrentSlopeRegisterValue = currentSlope4IntegerPart << 3;
                }

                if (currentSlope4DecimalPart > 0)
                {
                    pCurrentSlopeRegisterValue |= currentSlope4DecimalPart;
                }

                pSmartGuardianFanConfig.TemperatureLimitValueOfFanOff = currentFanConfig.TemperatureLimitValueOfFanOff;
                pSmartGuardianFanConfig.TemperatureLimitValueOfFanStart = currentFanConfig.TemperatureLimitValueOfFanStart;
                pSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed = currentFanConfig.TemperatureLimitValueOfFanFullSpeed;
                pSmartGuardianFanConfig.StartPWM = currentFanConfig.StartPWM;
                pSmartGuardianFanConfig.DeltaTemperature = currentFanConfig.DeltaTemperature;
                pSmartGuardianFanConfig.TargetZoneBoundary = currentFanConfig.TargetZoneBoundary;
                // FanSpeed is always reported as 0. Slope is rebuilt with a positive sign, using
                // the raw Bank0 Control byte as the integer part and the Bank2 field as the
                // decimal part.
                pSmartGuardianFanConfig.FanSpeed = 0;
                pSmartGuardianFanConfig.Slope = ITEConverter.SlopePwm2Slope(true, currentSlope4IntegerPart, currentSlope4DecimalPart);
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                if (unmanagedMemoryStream != null)
                    unmanagedMemoryStream.Unmount();
            }

            return;
        }
        /// <summary>
        /// Try to update the configuration related to SmartGuardian. The fan speed for the duty-off case 
        /// is fixed to 0 in automatic mode. After updating internal chip by this routine, the caller should flush
        /// the fan control setting in the internal chip again, and prevent the reset from internal reset registers and ec event caused by EC.
        /// </summary>
        /// <param name="fanControlIndex">The 0-based index indicates the desired fan control register set.</param>
        /// <param name="newSmartGuardianFanConfig">The <see cref="SmartGuardianFanConfig"/> object, determines
        /// new settings that is going to update internal chip settings.</param>
        /// <returns>Return TRUE if writing internal chip successfully; otherwise, return FALSE.</returns>
        protected override bool UpdateFanSmartGuardianConfig(int fanControlIndex, SmartGuardianFanConfig newSmartGuardianFanConfig)
        {
            // Writes a new main curve in two steps: changed Bank0 fields first, then the Bank2
            // slope fraction. The current curve is read first so Bank0 writes can be limited to
            // fields that differ. If that read fails, originalFanConfig keeps the values of a
            // freshly constructed SmartGuardianFanConfig, and the comparison runs against those.
            // No lock is taken here.
            var bWriteSuccess = default(Boolean);
            SmartGuardianFanConfig originalFanConfig = null;
            int currentSlopeRegisterValue = 0;
            UInt32 totalBaseAddress;
            IT868xECMMIORegisterValue eCMMIORegisterValue = null;
            UInt32 totalDataSize = VAL_SHARE_MEMORY_SIZE;
            NativeYccUnmanagedMemoryStream unmanagedMemoryStream = null;

            // These guards return false instead of throwing. Because of them, the Retrieve call
            // below cannot hit its ArgumentOutOfRangeException for the index or the table.
            if (fanControlIndex >= this.FanControlRegisterCount)
            {
                return bWriteSuccess;
            }

            if (this.m_smartGuardianAutomaticModeRegisters == null || this.m_smartGuardianAutomaticModeRegisters.Count == 0)
            {
                return bWriteSuccess;
            }

            if (fanControlIndex >= this.m_smartGuardianAutomaticModeRegisters.Count)
            {
                return bWriteSuccess;
            }

            try
            {
                originalFanConfig = new SmartGuardianFanConfig();
                this.RetrieveFanSmartGuardianConfig(fanControlIndex, ref originalFanConfig, out currentSlopeRegisterValue);

                eCMMIORegisterValue = new IT868xECMMIORegisterValue(this.ECMMIO.RegisterValue);
                totalBaseAddress = eCMMIORegisterValue.ToBaseAddressByBankSelection(IT8XXXBankTypes.Bank0);

                unmanagedMemoryStream = new NativeYccUnmanagedMemoryStream();
                bWriteSuccess = unmanagedMemoryStream.Mount(totalBaseAddress, totalDataSize);

                if (bWriteSuccess == false)
                {
                    return bWriteSuccess;
                }

                // Bank0 writes come first. If they report failure, the method returns before the
                // stream is moved to Bank2, so the fraction is not changed.
                bWriteSuccess = this.UpdateFanSmartGuardianConfigInBank0(unmanagedMemoryStream, fanControlIndex, originalFanConfig, newSmartGuardianFanConfig);

                unmanagedMemoryStream.Unmount();

                if (bWriteSuccess == false)
                {
                    return bWriteSuccess;
                }

                // The slope fraction lives in Bank2, so the same stream is remounted there only
                // after the Bank0 step has succeeded.
                totalBaseAddress = eCMMIORegisterValue.ToBaseAddressByBankSelection(IT8XXXBankTypes.Bank2);

                if (!unmanagedMemoryStream.Mount(totalBaseAddress, totalDataSize))
                {
                    return bWriteSuccess;
                }

                // Update slope-related settings in bank 2...
                bWriteSuccess = this.UpdateSlopeDecimalPartInBank2(unmanagedMemoryStream, fanControlIndex, newSmartGuardianFanConfig.Slope);

                unmanagedMemoryStream.Unmount();

            }
            catch (Exception)
            {
                bWriteSuccess = false;
            }
            finally
            {
                if (unmanagedMemoryStream != null)
                    unmanagedMemoryStream.Unmount();
            }

            return bWriteSuccess;

        }//eof UpdateFanSmartGuardianConfig
        /// <summary>
        /// According to the specified fan control, temporarily change the related settings
        /// of SmartGuardian in internal chip and trace the fan speed, and finally restore to the previous settings.
        /// In increasing tachometer value, we need to make the related PWM output to vibrate.
        /// </summary>
        /// <param name="fanControlIndex">The point of the specified fan control</param>
        /// <returns>Return TRUE, if successful, otherwise return FALSE.</returns>
        protected override bool VibrateFanConfig(int fanControlIndex)
        {
            // Shifts the curve briefly and then restores it. The current main curve and extra
            // vectors are read, and only the leading run of enabled vectors is kept. A shifted
            // curve is written, the method waits 100 ms, and the saved curve and vectors are
            // written back. It returns false without writing anything when there are no extra
            // vectors or the first one is disabled. No lock is taken here.
            // SetTemperatureInputSelection calls it while holding the bank-selection lock.
            bool bSuccess = false;
            SmartGuardianFanConfig mainFanConfig = new SmartGuardianFanConfig();
            List<FanExtraVectorConfigEx> extraFanConfigs = new List<FanExtraVectorConfigEx>();
            List<FanExtraVectorConfigEx> enabledExtraFanConfigs = new List<FanExtraVectorConfigEx>();
            int originalSlopeRegisterValue = 0;

            this.RetrieveFanSmartGuardianConfig(fanControlIndex, ref mainFanConfig, out originalSlopeRegisterValue);
            this.Read4FanExtraVector(fanControlIndex, ref extraFanConfigs);

            if (extraFanConfigs.Count == 0)
            {
                return bSuccess;
            }

            // Collection stops at the first disabled vector. With the states enabled, enabled,
            // disabled, enabled, only the first two are kept. The restore disables every vector
            // before re-enabling that many, so the fourth ends up disabled afterwards.
            for (int index = 0; index < extraFanConfigs.Count; index++)
            {
                if (extraFanConfigs[index].IsEnabled == false)
                {
                    break;
                }

                enabledExtraFanConfigs.Add(extraFanConfigs[index]);
            }

            if (enabledExtraFanConfigs.Count == 0)
            {
                return bSuccess;
            }

            bSuccess = this.VibrateFanConfigEx(fanControlIndex, mainFanConfig, enabledExtraFanConfigs);

            if (bSuccess)
            {
                // 0x64 is 100 milliseconds. The shifted curve stays in effect for that time before
                // the restore. If the shifted write failed, the pause is skipped.
                System.Threading.Thread.Sleep(0x64);
            }

            //  Re-write settings into internal chip again to prevent the reseting internal ECRESET registers and ec event...
            bSuccess = this.UpdateFanSmartGuardianConfig(fanControlIndex, mainFanConfig);

            if (bSuccess)
            {
                bSuccess = this.UpdateFanExtraVectorConfig(fanControlIndex, enabledExtraFanConfigs);
            }

            return bSuccess;

        }//eof VibrateFanConfig
        /// <summary>
        /// According to the specified fan control, temporarily change the related settings
        /// of SmartGuardian in internal chip.
        /// In increasing tachometer value, we need to make the related PWM output to vibrate.
        /// </summary>
        /// <param name="fanControlIndex">The point of the specified fan control</param>
        /// <param name="sourceMainConfig">The specified Smart Guardian config that are going to vibrate.</param>
        /// <param name="sourceExtraConfig"> extra fan profile, that are not a Smart Guardian core settings.</param>
        /// <returns>Return TRUE, if successful, otherwise return FALSE.</returns>
        protected bool VibrateFanConfigEx(int fanControlIndex, SmartGuardianFanConfig sourceMainConfig, List<FanExtraVectorConfigEx> sourceExtraConfig)
        {
            // Writes a copy of the main curve whose start and full-speed temperature limits are
            // each raised by one. For example, limits 40 and 70 become 41 and 71. The changes are
            // made on the object returned by Clone, not on sourceMainConfig, which
            // VibrateFanConfig later writes back. Returns false if the curve write fails,
            // otherwise the result of the extra-vector write.
            var bSuccess = false;
            SmartGuardianFanConfig vibrateFanConfig = new SmartGuardianFanConfig();
            List<FanExtraVectorConfigEx> vibrateFanExtraVectorConfigs = new List<FanExtraVectorConfigEx>();

            vibrateFanConfig = (SmartGuardianFanConfig)sourceMainConfig.Clone();

            vibrateFanConfig.TemperatureLimitValueOfFanStart += 1;
            vibrateFanConfig.TemperatureLimitValueOfFanFullSpeed += 1;

            foreach (FanExtraVectorConfigEx extraFanVectorConfigItem in sourceExtraConfig)
            {
                var vibrateFanExtraVectorConfigItem = new FanExtraVectorConfigEx
                {
                    IsEnabled = extraFanVectorConfigItem.IsEnabled,
                    Slope = extraFanVectorConfigItem.Slope,
                    StartLimit = extraFanVectorConfigItem.StartLimit,

                    StartPWM = sourceMainConfig.StartPWM
                };

                vibrateFanExtraVectorConfigItem.StartLimit += 1;

                vibrateFanExtraVectorConfigs.Add(vibrateFanExtraVectorConfigItem);
            }

            // The shifted curve goes through UpdateFanSmartGuardianConfig, so only the two raised
            // limits differ from the chip's current values and get written in Bank0. The Bank2
            // fraction is rewritten as well.
            bSuccess = this.UpdateFanSmartGuardianConfig(fanControlIndex, vibrateFanConfig);

            if (!bSuccess)
            {
                return bSuccess;
            }

            bSuccess = this.UpdateFanExtraVectorConfig(fanControlIndex, sourceExtraConfig);

            return bSuccess;

        }//eof VibrateFanConfigEx
        /// <summary>
        /// According to the specified fan control, temporarily change the related settings
        /// of SmartGuardian in internal chip.
        /// In increasing tachometer value, we need to make the related PWM output to vibrate.
        /// </summary>
        /// <param name="fanControlIndex">The point of the specified fan control</param>
        /// <param name="sourceMainConfig">The specified Smart Guardian config that are going to vibrate.</param>
        /// <param name="sourceExtraConfig"> extra fan profile, that are not a Smart Guardian core settings.</param>
        /// <returns>Return TRUE, if successful, otherwise return FALSE.</returns>
        protected bool VibrateFanConfigEx2(int fanControlIndex, SmartGuardianFanConfig sourceMainConfig, List<FanExtraVectorConfigEx> sourceExtraConfig)
        {
            // Variant of VibrateFanConfigEx that sets Slope to 0 on the cloned curve instead of
            // raising the temperature limits. The limits and start PWM stay as given. Returns
            // false if the curve write fails, otherwise the result of the extra-vector write.
            var bSuccess = false;
            SmartGuardianFanConfig vibrateFanConfig = new SmartGuardianFanConfig();
            List<FanExtraVectorConfigEx> vibrateFanExtraVectorConfigs = new List<FanExtraVectorConfigEx>();

            vibrateFanConfig = (SmartGuardianFanConfig)sourceMainConfig.Clone();

            vibrateFanConfig.Slope = 0;

            foreach (FanExtraVectorConfigEx extraFanVectorConfigItem in sourceExtraConfig)
            {
                var vibrateFanExtraVectorConfigItem = new FanExtraVectorConfigEx
                {
                    IsEnabled = extraFanVectorConfigItem.IsEnabled,
                    Slope = 0,
                    StartLimit = extraFanVectorConfigItem.StartLimit,

                    StartPWM = sourceMainConfig.StartPWM
                };

                vibrateFanExtraVectorConfigs.Add(vibrateFanExtraVectorConfigItem);
            }

            bSuccess = this.UpdateFanSmartGuardianConfig(fanControlIndex, vibrateFanConfig);

            if (!bSuccess)
            {
                return bSuccess;
            }

            bSuccess = this.UpdateFanExtraVectorConfig(fanControlIndex, sourceExtraConfig);

            return bSuccess;

        }//eof VibrateFanConfigEx2
        /// <summary>
        /// Update fan extra vector...
        /// </summary>
        /// <remarks>
        /// To clear buffer data of extra vector, then write backup data into that.
        /// </remarks>
        /// <param name="fanControlIndex"></param>
        /// <param name="sourceExtraConfig"></param>
        /// <returns></returns>
        protected bool UpdateFanExtraVectorConfig(int fanControlIndex, List<FanExtraVectorConfigEx> sourceExtraConfig)
        {
            // Returns true whenever it returns at all. The three steps report nothing back, and
            // exceptions from them propagate to the caller. sourceExtraConfig has to be non-null,
            // because its Count is read for the enable step.
            var bSuccess = true;

            // Every vector is disabled first because the enable step only touches the first Count
            // register sets. Without this step, vectors beyond Count would keep their earlier
            // enable state.
            this.EnableFanExtraVector(fanControlIndex, false, 0);

            this.Write2FanExtraVector(fanControlIndex, sourceExtraConfig);

            this.EnableFanExtraVector(fanControlIndex, true, sourceExtraConfig.Count);

            return bSuccess;
        }//eof UpdateFanExtraVectorConfig
        /// <see cref="ReadRegister4EnableTachometerClosedLoopMode(int, out bool)" />
        protected override bool WriteRegister4EnableTachometerClosedLoopMode(int fanControlIndex, bool bEnable)
        {
            // Stand-alone closed-loop write. It checks the PWM register table, mounts its own
            // Bank0 window and changes bit 2 (mask 0x04) of the fan's PWM control register. An
            // index beyond the table, a zero register address, a failed mount or a failed read
            // returns false before anything is written.
            var bSuccess = default(Boolean);
            byte pwmControlRegister = 0;
            byte pwmControlRegisterValue = 0;
            bool bReadOk = false;
            byte updatedPwmControlRegisterValue = 0;
            UInt32 totalBaseAddress = 0;
            UInt32 totalDataSize = VAL_SHARE_MEMORY_SIZE;
            NativeYccUnmanagedMemoryStream unmanagedMemoryStream = null;

            if (this.m_pwmControlRegisters == null || (this.m_pwmControlRegisters.Count == 0))
            {
                return bSuccess;
            }

            if (fanControlIndex >= this.m_pwmControlRegisters.Count)
            {
                return bSuccess;
            }

            // Base on the specified fanControlIndex, retrieve the corresponding PWM control register address...
            this.RetrievePWMControlRegister(fanControlIndex, out pwmControlRegister);

            if (pwmControlRegister == 0)
            {
                return bSuccess;
            }

            try
            {
                var registerValue = new IT868xECMMIORegisterValue(this.ECMMIO.RegisterValue);
                totalBaseAddress = registerValue.ToBaseAddressByBankSelection(IT8XXXBankTypes.Bank0);

                unmanagedMemoryStream = new NativeYccUnmanagedMemoryStream();
                bSuccess = unmanagedMemoryStream.Mount(totalBaseAddress, totalDataSize);

                if (!bSuccess)
                {
                    return bSuccess;
                }

                pwmControlRegisterValue = unmanagedMemoryStream.ReadByte(pwmControlRegister, out bReadOk);

                if (!bReadOk)
                {
                    bSuccess = false;
                    return bSuccess;
                }

                // Returns true without writing when the bit already matches. For example, register
                // 0x91 with bEnable true has bit 2 clear, so 0x91 | 0x04 = 0x95 is written.
                // Register 0x95 with bEnable false gives 0x95 ^ 0x04 = 0x91. XOR is applied only
                // after the bit has been seen set, so it always clears the bit.
                if (((pwmControlRegisterValue & 0x04) == 0x04) == bEnable)
                {
                    bSuccess = true;
                    return bSuccess;
                }

                if (bEnable)
                {
                    if ((pwmControlRegisterValue & 0x04) != 0x04)
                    {
                        updatedPwmControlRegisterValue = Convert.ToByte(pwmControlRegisterValue | 0x04);
                    }
                }
                else
                {
                    if ((pwmControlRegisterValue & 0x04) == 0x04)
                    {
                        updatedPwmControlRegisterValue = Convert.ToByte(pwmControlRegisterValue ^ 0x04);
                    }
                }

                unmanagedMemoryStream.WriteByte(pwmControlRegister, updatedPwmControlRegisterValue);

                bSuccess = true;
            }
            catch
            {
                bSuccess = false;
            }
            finally
            {
                if (unmanagedMemoryStream != null)
                    unmanagedMemoryStream.Unmount();
            }

            return bSuccess;
        }//eof WriteRegister4EnableTachometerClosedLoopMode
        /// <summary>
        /// Retrieve the settings related to temperature input selection field in the specified fan control.
        /// </summary>
        /// <param name="fanControlIndex">The index indicates the specified fan control register set.</param>
        /// <param name="bIgnoreActualFanControlRegisterCount"></param>
        /// <param name="pTemperatureInputSelection">The 1-based index that is to determine temperature source. Note that negative
        /// value means no settings.</param>
        protected override void RetrieveTemperatureInputSelection(int fanControlIndex, bool bIgnoreActualFanControlRegisterCount, out int pTemperatureInputSelection)
        {
            // Reads the temperature-source field, bits 3 to 5 (mask 0x38), of the fan's PWM
            // control register from a Bank0 mount made here. -1 means no result: no register
            // address, a failed mount or a failed read. Exceptions are rethrown once finally has
            // unmounted.
            var bSuccess = false;
            byte pwmControlRegister = 0;
            byte pwmControlRegisterValue = 0;
            Int32 temperatureInputSelection = 0;

            UInt32 totalBaseAddress = 0;
            UInt32 totalDataSize = VAL_SHARE_MEMORY_SIZE;
            NativeYccUnmanagedMemoryStream unmanagedMemoryStream = null;

            pTemperatureInputSelection = -1;

            // Base on the specified fanControlIndex, retrieve the corresponding PWM control register address...
            this.RetrievePWMControlRegister(fanControlIndex, out pwmControlRegister);

            if (pwmControlRegister == 0)
            {
                return;
            }

            try
            {
                var registerValue = new IT868xECMMIORegisterValue(this.ECMMIO.RegisterValue);
                totalBaseAddress = registerValue.ToBaseAddressByBankSelection(IT8XXXBankTypes.Bank0);

                unmanagedMemoryStream = new NativeYccUnmanagedMemoryStream();
                bSuccess = unmanagedMemoryStream.Mount(totalBaseAddress, totalDataSize);

                if (!bSuccess)
                {
                    return;
                }

                pwmControlRegisterValue = unmanagedMemoryStream.ReadByte(pwmControlRegister, out bSuccess);

                if (!bSuccess)
                {
                    return;
                }

                // Masks and shifts the field down. For example, register 0x9A & 0x38 = 0x18, and
                // 0x18 >> 3 = 3, so the field value 3 is returned. The result is always between 0
                // and 7.
                temperatureInputSelection = (pwmControlRegisterValue & 0x38) >> 3;
                pTemperatureInputSelection = temperatureInputSelection;
            }
            catch
            {
                throw;
            }
            finally
            {
                if (unmanagedMemoryStream != null)
                    unmanagedMemoryStream.Unmount();
            }
        }//eof RetrieveTemperatureInputSelection
        /// <summary>
        /// Implement update the settings of temperature input selection field in existing fan control register...
        /// </summary>
        /// <param name="fanControlIndex"></param>
        /// <param name="bIgnoreActualFanControlRegisterCount"></param>
        /// <param name="newTemperatureInputSelection"></param>
        protected override bool UpdateTemperatureInputSelection(int fanControlIndex, bool bIgnoreActualFanControlRegisterCount, int newTemperatureInputSelection)
        {
            // Read-modify-write of bits 3 to 5 of the fan's PWM control register in Bank0.
            // Positive inputs keep only their low three bits, so 9 becomes 1. Zero or negative
            // inputs clear the field. An equal current value returns true without writing. A
            // missing register address, a failed mount, a failed read or an exception returns
            // false.
            var bSuccess = false;
            var bBoolResult = false;
            byte pwmControlRegister = 0;
            byte pwmControlRegisterValue = 0;
            byte updatedPwmControlRegisterValue = 0;
            byte pwmControlRegisterValue2 = 0;
            Int32 nUpdateValue = 0;
            UInt32 totalBaseAddress = 0;
            UInt32 totalDataSize = VAL_SHARE_MEMORY_SIZE;
            NativeYccUnmanagedMemoryStream unmanagedMemoryStream = null;

            // Base on the specified fanControlIndex, retrieve the corresponding PWM control register address...
            this.RetrievePWMControlRegister(fanControlIndex, out pwmControlRegister);

            if (pwmControlRegister == 0)
            {
                return bSuccess;
            }

            try
            {
                var registerValue = new IT868xECMMIORegisterValue(this.ECMMIO.RegisterValue);
                totalBaseAddress = registerValue.ToBaseAddressByBankSelection(IT8XXXBankTypes.Bank0);

                unmanagedMemoryStream = new NativeYccUnmanagedMemoryStream();
                bSuccess = unmanagedMemoryStream.Mount(totalBaseAddress, totalDataSize);

                if (!bSuccess)
                {
                    return bSuccess;
                }

                pwmControlRegisterValue = unmanagedMemoryStream.ReadByte(pwmControlRegister, out bBoolResult);

                if (!bBoolResult)
                {
                    bSuccess = false;
                    return bSuccess;
                }

                if (newTemperatureInputSelection > 0)
                {
                    nUpdateValue = newTemperatureInputSelection & 0x07;
                }

                if (((pwmControlRegisterValue & 0x38) >> 3) == nUpdateValue)
                {
                    bSuccess = true;
                    return bSuccess;
                }

                // Other bits are preserved and only the field is replaced. For example, register
                // 0x9A with selection 5: 0x9A & ~0x38 = 0x82, then 0x82 | (5 << 3) = 0x82 | 0x28 =
                // 0xAA.
                pwmControlRegisterValue2 = (byte)(pwmControlRegisterValue & ~0x38);

                if (nUpdateValue > 0)
                {
                    updatedPwmControlRegisterValue = Convert.ToByte(pwmControlRegisterValue2 | nUpdateValue << 3);
                }
                else
                {
                    updatedPwmControlRegisterValue = pwmControlRegisterValue2;
                }

                bBoolResult = unmanagedMemoryStream.WriteByte(pwmControlRegister, updatedPwmControlRegisterValue);

                bSuccess = true;
            }
            catch
            {
                bSuccess = false;
            }
            finally
            {
                if (unmanagedMemoryStream != null)
                    unmanagedMemoryStream.Unmount();
            }

            return bSuccess;

        }//eof UpdateTemperatureInputSelection
        /// <summary>
        /// Retrieve voltage datas from assoiciated register in IO port...
        /// </summary>
        /// <param name="pVoltageDatas"></param>
        protected override void UpdateBufferData4Voltage(ref List<Single> pVoltageDatas)
        {
            if (pVoltageDatas == null)
            {
                return;
            }

            if (pVoltageDatas.Count > 0)
            {
                pVoltageDatas.Clear();
            }
        }//eof UpdateBufferData4Voltage
        /// <summary>
        /// Retrieve fan speed datas from associated register in IO port...
        /// </summary>
        /// <param name="pFanSpeedDatas"></param>
        protected override void UpdateBufferData4Fan(ref List<Single> pFanSpeedDatas)
        {
            if (pFanSpeedDatas == null)
            {
                return;
            }

            if (pFanSpeedDatas.Count > 0)
            {
                pFanSpeedDatas.Clear();
            }
        }//eof UpdateBufferData4Fan
        protected override void UpdateBufferData4PWMControl(ref List<Byte> pPWMControlDatas)
        {
            if (pPWMControlDatas == null)
            {
                return;
            }

            if (pPWMControlDatas.Count > 0)
            {
                pPWMControlDatas.Clear();
            }
        }//eof UpdateBufferData4PWMControl
        /// <summary>
        /// Enable or disable PWM settings mode...
        /// </summary>
        /// <param name="fanControlIndex"></param>
        /// <param name="newPWMModeOperationSelection"></param>
        protected override bool WriteRegister4FanControlPWMModeOperationSelection(int fanControlIndex, FanControlPWMModeOperationSelection newPWMModeOperationSelection)
        {
            return false;
        }//eof WriteRegister4FanControlPWMModeOperationSelection
        /// <summary>
        /// Retrieve temperature datas from associated register in IO port...
        /// </summary>
        /// <param name="pTemperatureDatas"></param>
        protected override void UpdateBufferData4Temperature(ref List<Single> pTemperatureDatas)
        {
            if (pTemperatureDatas == null)
            {
                return;
            }

            if (pTemperatureDatas.Count > 0)
            {
                pTemperatureDatas.Clear();
            }
        }//eof UpdateBufferData4Temperature
        #endregion
        /// <summary>
        /// Initialize the buffers and register tables used for hardware monitoring and fan control.
        /// </summary>
        private void InitiObjects()
        {
            // Builds the buffers and the register tables that the readers and writers in this
            // class index into. It is called only from the constructor, after the sensor counts
            // are assigned.
            this.InitBuffer4HardwareMonitor();
            this.InitFanTachometerReadingRegisters();
            this.InitPWMControlRegisters();
            this.InitVoltageReadingRegisters();
            this.InitTemperatureReadingRegisters();
            this.InitSmartGuardianAutomaticModeRegisters();
            this.InitFanControlSmoothingControlRegisters();
            this.InitTable4FanExtraVectorRegisters();
        }//eof InitiObjects
        /// <summary>
        /// Retrieve the configuration related to the specified fan control register in bank 0 in ITE chip.
        /// </summary>
        /// <param name="unmanagedMemoryStreamer">The unmanaged memory streamer that mounted the appropriated memory region.</param>
        /// <param name="fanControlIndex">The 0-based index indicates the desired fan control register set.</param>
        /// <param name="pCurrentSmartGuardianFanConfig">The current content of the <see cref="SmartGuardianFanConfig"/> object
        /// with valid flag.</param>
        /// <param name="pCurrentRegisterValue4SlopeIntegerPart">The current slope integer part value read from the target register
        /// in bank 0 page.</param>
        private void RetrieveFanSmartGuardianConfigInBank0(NativeYccUnmanagedMemoryStream unmanagedMemoryStreamer, int fanControlIndex, out SmartGuardianFanConfig pCurrentSmartGuardianFanConfig, out byte pCurrentRegisterValue4SlopeIntegerPart)
        {
            // Expects a stream already mounted on Bank0. Reads the seven registers of the fan's
            // automatic-mode set in a fixed order and stops at the first failed read. In that case
            // the config output stays null and the caller aborts. A config object is returned only
            // when all seven reads succeed.
            bool bSuccess = false;
            SmartGuardianFanAutomaticModeRegister targetRegister = null;
            SmartGuardianFanConfig currentCombinedFanConfig = null;
            byte pwmControlRegisterValue4SlopeIntegerPart = 0;

            pCurrentSmartGuardianFanConfig = null;
            pCurrentRegisterValue4SlopeIntegerPart = 0;

            // A missing register set for this index also leaves both outputs at null and 0.
            this.RetrieveSmartGuardianAutomaticModeRegister(fanControlIndex, out targetRegister);

            if (targetRegister == null)
            {
                return;
            }

            bSuccess = false;
            currentCombinedFanConfig = new SmartGuardianFanConfig();

            // "TemperatureLimitValueOfFanOff"
            currentCombinedFanConfig.TemperatureLimitValueOfFanOff = unmanagedMemoryStreamer.ReadByte(targetRegister.TemperatureLimitValueOfOff, out bSuccess);

            if (bSuccess == false)
            {
                return;
            }

            // "TemperatureLimitValueOfFanStart"
            currentCombinedFanConfig.TemperatureLimitValueOfFanStart = unmanagedMemoryStreamer.ReadByte(targetRegister.TemperatureLimitValueOfFanStart, out bSuccess);

            if (bSuccess == false)
            {
                return;
            }

            // "TemperatureLimitValueOfFanFullSpeed"
            currentCombinedFanConfig.TemperatureLimitValueOfFanFullSpeed = unmanagedMemoryStreamer.ReadByte(targetRegister.TemperatureLimitValueOfFullSpeed, out bSuccess);

            if (bSuccess == false)
            {
                return;
            }

            // "StartPWM"
            currentCombinedFanConfig.StartPWM = unmanagedMemoryStreamer.ReadByte(targetRegister.StartPwm, out bSuccess);

            if (bSuccess == false)
            {
                return;
            }

            //  "Control"
            pwmControlRegisterValue4SlopeIntegerPart = unmanagedMemoryStreamer.ReadByte(targetRegister.Control, out bSuccess);

            if (bSuccess == false)
            {
                return;
            }

            // The Control byte is passed out separately and is not stored in the config. The
            // caller uses it as the slope integer part and combines it with the Bank2 fraction.
            pCurrentRegisterValue4SlopeIntegerPart = pwmControlRegisterValue4SlopeIntegerPart;

            // "DeltaTemperature"
            currentCombinedFanConfig.DeltaTemperature = unmanagedMemoryStreamer.ReadByte(targetRegister.DeltaTemperature, out bSuccess);

            if (bSuccess == false)
            {
                return;
            }

            // "TargetZone"
            currentCombinedFanConfig.TargetZoneBoundary = unmanagedMemoryStreamer.ReadByte(targetRegister.TargetZone, out bSuccess);

            if (bSuccess == false)
            {
                return;
            }

            // The values are copied into a fresh object. No slope register is read here, so its
            // Slope is whatever the working object held, and the caller replaces it.
            pCurrentSmartGuardianFanConfig = new SmartGuardianFanConfig();
            pCurrentSmartGuardianFanConfig.TemperatureLimitValueOfFanOff = currentCombinedFanConfig.TemperatureLimitValueOfFanOff;
            pCurrentSmartGuardianFanConfig.TemperatureLimitValueOfFanStart = currentCombinedFanConfig.TemperatureLimitValueOfFanStart;
            pCurrentSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed = currentCombinedFanConfig.TemperatureLimitValueOfFanFullSpeed;
            pCurrentSmartGuardianFanConfig.StartPWM = currentCombinedFanConfig.StartPWM;
            pCurrentSmartGuardianFanConfig.Slope = currentCombinedFanConfig.Slope;
            pCurrentSmartGuardianFanConfig.DeltaTemperature = currentCombinedFanConfig.DeltaTemperature;
            pCurrentSmartGuardianFanConfig.TargetZoneBoundary = currentCombinedFanConfig.TargetZoneBoundary;
        }//eof RetrieveFanSmartGuardianConfigInBank0
        /// <summary>
        /// Retrieve the slope settings related to the specified fan control register in bank 2 in ITE chip.
        /// </summary>
        /// <param name="unmanagedMemoryStreamer">The unmanaged memory streamer that mounted the appropriated memory region.</param>
        /// <param name="fanControlIndex">The index indicates the desired fan control register set.</param>
        /// <param name="currentSlope4DecimalPart">The current value of expressing the slope decimal part read from bank 2 page.</param>
        /// <returns>Return TRUE, if successful; otherwise, return FALSE.</returns>
        private bool RetrieveSlopeDecimalPartInBank2(NativeYccUnmanagedMemoryStream unmanagedMemoryStreamer, int fanControlIndex, out byte currentSlope4DecimalPart)
        {
            // Expects a stream mounted on Bank2. Extracts the decimal part by masking with
            // SlopeDecimalPart.FieldMask and shifting right by its BitPosition. For example, with
            // mask 0x38 at position 3, register 0x2C gives 0x28 >> 3 = 5. A zero register or a
            // zero masked field yields 0. An out-of-range index or a missing register entry
            // returns false with 0.
            var bSuccess = false;
            var bBoolResult = false;
            FanControlSmoothingControlRegister targetRegister = null;
            byte slope4DecimalPartRegisterAddress = 0;
            byte slope4DecimalPartRegisterValue = 0;
            byte slope4DecimalPart = 0;

            currentSlope4DecimalPart = 0;

            if (fanControlIndex >= this.FanControlRegisterCount)
            {
                return bSuccess;
            }

            this.RetrieveFanControlSmoothingControlRegister(fanControlIndex, out targetRegister);

            if (targetRegister == null)
            {
                return bSuccess;
            }

            try
            {
                bBoolResult = false;
                slope4DecimalPartRegisterAddress = (byte)targetRegister.SlopeDecimalPart.Address;
                slope4DecimalPartRegisterValue = unmanagedMemoryStreamer.ReadByte(slope4DecimalPartRegisterAddress, out bBoolResult);

                if (slope4DecimalPartRegisterValue > 0)
                {
                    byte slope4DecimalPart4Computing = 0;
                    slope4DecimalPart4Computing = (byte)(slope4DecimalPartRegisterValue & targetRegister.SlopeDecimalPart.FieldMask);
                    if (slope4DecimalPart4Computing > 0)
                    {
                        slope4DecimalPart = (byte)(slope4DecimalPart4Computing >> targetRegister.SlopeDecimalPart.BitPosition);
                    }
                }

                currentSlope4DecimalPart = slope4DecimalPart;

                bSuccess = true;
            }
            catch
            {
                bSuccess = false;
            }

            return bSuccess;
        }//eof RetrieveSlopeDecimalPartInBank2
        /// <summary>
        /// Expects a Bank0 mount. Compares each field of the new curve with the original and writes
        /// only those that differ. The order is off limit, start limit, full-speed limit, start
        /// PWM, slope, delta temperature, target zone. An out-of-range index or a missing register
        /// set returns false before any write. Once every comparison has run, it returns true.
        /// </summary>
        private bool UpdateFanSmartGuardianConfigInBank0(NativeYccUnmanagedMemoryStream unmanagedMemoryStreamer, int fanControlIndex,
            SmartGuardianFanConfig originalSmartGuardianFanConfig, SmartGuardianFanConfig newSmartGuardianFanConfig)
        {
            var bSuccess = false;
            SmartGuardianFanAutomaticModeRegister targetRegister = null;
            SmartGuardianFanConfig originalFanConfig = null;
            bool bNewSlopeSignIsPositive = false;
            byte newSlopeValueInteger = 0;
            byte newSlopeValueFraction10 = 0;

            if (fanControlIndex >= FanControlRegisterCount)
            {
                return bSuccess;
            }

            this.RetrieveSmartGuardianAutomaticModeRegister(fanControlIndex, out targetRegister);

            if (targetRegister == null)
            {
                return bSuccess;
            }

            // Comparisons use the object returned by Clone rather than
            // originalSmartGuardianFanConfig directly.
            originalFanConfig = (SmartGuardianFanConfig)originalSmartGuardianFanConfig.Clone();

            try
            {
                #region updating TemperatureLimitValueOfFanOff...
                if (originalFanConfig.TemperatureLimitValueOfFanOff != newSmartGuardianFanConfig.TemperatureLimitValueOfFanOff)
                {
                    unmanagedMemoryStreamer.WriteByte(targetRegister.TemperatureLimitValueOfOff, newSmartGuardianFanConfig.TemperatureLimitValueOfFanOff);
                }
                #endregion

                #region updating TemperatureLimitValueOfFanStart...
                if (originalFanConfig.TemperatureLimitValueOfFanStart != newSmartGuardianFanConfig.TemperatureLimitValueOfFanStart)
                {
                    unmanagedMemoryStreamer.WriteByte(targetRegister.TemperatureLimitValueOfFanStart, newSmartGuardianFanConfig.TemperatureLimitValueOfFanStart);
                }
                #endregion

                #region updating TemperatureLimitValueOfFanFullSpeed...
                if (originalFanConfig.TemperatureLimitValueOfFanFullSpeed != newSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed)
                {
                    unmanagedMemoryStreamer.WriteByte(targetRegister.TemperatureLimitValueOfFullSpeed, newSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed);
                }
                #endregion

                #region updating StartPWM...
                if (originalFanConfig.StartPWM != newSmartGuardianFanConfig.StartPWM)
                {
                    unmanagedMemoryStreamer.WriteByte(targetRegister.StartPwm, newSmartGuardianFanConfig.StartPWM);
                }
                #endregion

                #region updating Slope...
                if (originalFanConfig.Slope != newSmartGuardianFanConfig.Slope)
                {
                    // Only the integer part from Slope2SlopePwm is stored in this bank, written
                    // over the whole Control byte. The fraction is written by
                    // UpdateSlopeDecimalPartInBank2, and the sign output is not stored by this
                    // method.
                    ITEConverter.Slope2SlopePwm(newSmartGuardianFanConfig.Slope, out bNewSlopeSignIsPositive, out newSlopeValueInteger, out newSlopeValueFraction10);
                    unmanagedMemoryStreamer.WriteByte(targetRegister.Control, newSlopeValueInteger);
                }
                #endregion

                #region updating DeltaTemperature...
                if (originalFanConfig.DeltaTemperature != newSmartGuardianFanConfig.DeltaTemperature)
                {
                    unmanagedMemoryStreamer.WriteByte(targetRegister.DeltaTemperature, newSmartGuardianFanConfig.DeltaTemperature);
                }
                #endregion

                #region updating TargetZone...
                if (originalFanConfig.TargetZoneBoundary != newSmartGuardianFanConfig.TargetZoneBoundary)
                {
                    unmanagedMemoryStreamer.WriteByte(targetRegister.TargetZone, newSmartGuardianFanConfig.TargetZoneBoundary);
                }
                #endregion

                bSuccess = true;
            }
            catch (Exception)
            {
                bSuccess = false;
            }

            return bSuccess;
        }//eof UpdateFanSmartGuardianConfigInBank0
        /// <summary>
        /// Expects a Bank2 mount. Converts newSlope with Slope2SlopePwm and replaces only the
        /// SlopeDecimalPart field of the register, keeping its other bits. For example, with mask
        /// 0x07 at position 0, register 0x40 and fraction 3: 0x40 &amp; ~0x07 = 0x40, then | 0x03
        /// gives 0x43. A zero fraction just clears the field. The register is written even when the
        /// value is unchanged.
        /// </summary>
        private bool UpdateSlopeDecimalPartInBank2(NativeYccUnmanagedMemoryStream unmanagedMemoryStreamer, int fanControlIndex, Single newSlope)
        {
            var bSuccess = false;
            var bBoolResult = false;
            FanControlSmoothingControlRegister targetRegister = null;
            byte slope4DecimalPartRegisterAddress = 0;
            bool bNewSlopeSignIsPositive = false;
            byte newSlopeValueInteger = 0;
            byte newSlopeValueFraction10 = 0;
            byte slopeValueInteger = 0;
            byte updatedSlope4DecimalPartRegisterValue = 0;

            // Retrieve the settings related to the specified SmartGuardian profile...
            this.RetrieveFanControlSmoothingControlRegister(fanControlIndex, out targetRegister);

            if (targetRegister == null)
            {
                return bSuccess;
            }

            try
            {
                bBoolResult = false;
                slope4DecimalPartRegisterAddress = (byte)targetRegister.SlopeDecimalPart.Address;
                slopeValueInteger = unmanagedMemoryStreamer.ReadByte(slope4DecimalPartRegisterAddress, out bBoolResult);

                ITEConverter.Slope2SlopePwm(newSlope, out bNewSlopeSignIsPositive, out newSlopeValueInteger, out newSlopeValueFraction10);

                if (newSlopeValueFraction10 > 0)
                {
                    updatedSlope4DecimalPartRegisterValue = (byte)(slopeValueInteger & ~targetRegister.SlopeDecimalPart.FieldMask);

                    // The shifted fraction is masked before the OR, so a fraction too wide for the
                    // field cannot spill into neighbouring bits. For example, fraction 9 with mask
                    // 0x07 at bit 0 stores 9 & 7 = 1.
                    var computingSlopeValue = (byte)((byte)(newSlopeValueFraction10 << targetRegister.SlopeDecimalPart.BitPosition) & targetRegister.SlopeDecimalPart.FieldMask);
                    updatedSlope4DecimalPartRegisterValue |= computingSlopeValue;
                }
                else
                {
                    updatedSlope4DecimalPartRegisterValue = (byte)(slopeValueInteger & ~targetRegister.SlopeDecimalPart.FieldMask);
                }

                bBoolResult = unmanagedMemoryStreamer.WriteByte(slope4DecimalPartRegisterAddress, updatedSlope4DecimalPartRegisterValue);

                bSuccess = true;
            }
            catch (Exception)
            {
                bSuccess = false;
            }

            return bSuccess;
        }//eof UpdateSlopeDecimalPartInBank2
        /// <summary>
        /// Update fan extra vector...
        /// </summary>
        /// <remarks>
        /// To clear buffer data of extra vector, then write backup data into that.
        /// </remarks>
        /// <param name="fanControlIndex"></param>
        /// <param name="fanExtraVectorConfigs"></param>
        /// <see cref="Read4FanExtraVector" />
        private void Write2FanExtraVector(int fanControlIndex, List<FanExtraVectorConfigEx> fanExtraVectorConfigs)
        {
            // Writes each config's start limit, start PWM and slope into the register set at the
            // same index of this fan's extra-vector table, mounting whichever bank each set names.
            // A null or empty list, or no table for the fan, returns at once. Enable bits are not
            // changed here, which is why callers disable the vectors before calling and enable
            // them afterwards.
            FanExtraVectorGroupRegisterV3 fanExtraVectorGroupRegister = null;
            IT8XXXBankTypes currentBank = IT8XXXBankTypes.Bank0;
            IT8XXXBankTypes currentTargetBank = IT8XXXBankTypes.Bank0;
            int fanExtraVectorCount = 0;
            byte registerAddress = 0;

            UInt32 totalBaseAddress = 0;
            IT868xECMMIORegisterValue eCMMIORegisterValue = null;
            UInt32 totalDataSize = VAL_SHARE_MEMORY_SIZE;
            NativeYccUnmanagedMemoryStream unmanagedMemoryStream = null;

            if (fanExtraVectorConfigs == null || fanExtraVectorConfigs.Count == 0)
            {
                return;
            }

            // The fanControlCount means how many FanExtraVector settings in which bank...
            this.RetrieveTable4FanExtraVectorRegister(fanControlIndex, out fanExtraVectorGroupRegister);

            if (fanExtraVectorGroupRegister == null)
            {
                return;
            }

            // The loop runs over the configs, not over the table, and pairs config i with register
            // set i. The list therefore must not be longer than the table.
            fanExtraVectorCount = fanExtraVectorConfigs.Count;

            try
            {
                eCMMIORegisterValue = new IT868xECMMIORegisterValue(this.ECMMIO.RegisterValue);

                unmanagedMemoryStream = new NativeYccUnmanagedMemoryStream();

                for (int fanExtraVectorIndex = 0; fanExtraVectorIndex < fanExtraVectorCount; fanExtraVectorIndex++)
                {
                    var fanExtraVectorConfig = fanExtraVectorConfigs[fanExtraVectorIndex];
                    var fanExtraVectorRegisterItem = fanExtraVectorGroupRegister.Registers[fanExtraVectorIndex];

                    currentTargetBank = fanExtraVectorRegisterItem.Location.Bank;

                    // For a specific bank transferring, we need to release old bank and try to mount new bank for a new computer system specified.
                    if (currentBank != currentTargetBank)
                    {
                        if (fanExtraVectorIndex > 0)
                            unmanagedMemoryStream.Unmount();

                        currentBank = currentTargetBank;
                        totalBaseAddress = eCMMIORegisterValue.ToBaseAddressByBankSelection(currentBank);

                        if (!unmanagedMemoryStream.Mount(totalBaseAddress, totalDataSize))
                        {
                            break;
                        }
                    }

                    #region Update the register in start fan speed setting...
                    // The assignment inside the condition loads registerAddress for the write. A
                    // zero address or a failed write skips the rest of this vector, including
                    // start PWM and slope, and moves on to the next index.
                    if ((registerAddress = (byte)fanExtraVectorRegisterItem.StartLimit.Address) == 0 ||
                        !unmanagedMemoryStream.WriteByte(registerAddress, (byte)fanExtraVectorConfig.StartLimit))
                    {
                        continue;
                    }
                    #endregion

                    #region Update the register in staring PWM setting and fan start rpm setting...
                    if ((registerAddress = (byte)fanExtraVectorRegisterItem.StartPWMRPMSetting.Address) == 0 ||
                        !unmanagedMemoryStream.WriteByte(registerAddress, (byte)fanExtraVectorConfig.StartPWM))
                    {
                        continue;
                    }
                    #endregion

                    // The slope result is not checked, so a slope failure still lets the loop
                    // continue with the next vector.
                    Write2FanExtraVector4Slope(unmanagedMemoryStream, fanExtraVectorRegisterItem, fanExtraVectorConfig.Slope);
                }
            }
            catch
            {
                // Exceptions are rethrown to the caller after finally has unmounted the window.
                throw;
            }
            finally
            {
                if (unmanagedMemoryStream != null)
                    unmanagedMemoryStream.Unmount();
            }
        }//eof Write2FanExtraVector
        /// <see cref="ReadFromFanExtraVector4Slope" />
        private bool Write2FanExtraVector4Slope(NativeYccUnmanagedMemoryStream unmanagedMemoryStreamer, FanExtraVectorRegisterV3 targetFanExtraVectorRegister, Single newSlopeValue)
        {
            // Splits newSlopeValue with Slope2SlopePwm and stores it in two registers. The integer
            // part overwrites SlopeValue1 as a whole byte. SlopeValue2 is read first, and its sign
            // bit and fraction field are changed only where they differ from the new values, so
            // its other bits are kept. A zero address, sign mask or fraction mask, or a failed
            // read or write, returns false.
            var bSuccess = false;
            var bBoolResult = false;
            byte registerAddress = 0;
            byte registerValue = 0;
            byte computingValue = 0;
            byte updatedRegisterValue = 0;
            byte slopeValueInteger = 0;
            byte newSlopeValueInteger = 0;
            byte newSlopeValueFraction10 = 0;
            bool bCurrentSlopeSignIsPositive = false;
            bool bNewSlopeSignIsPositive = false;
            byte signFieldMask = 0;
            byte fieldMask = 0;

            if (targetFanExtraVectorRegister.SlopeValue1.Address == 0 || targetFanExtraVectorRegister.SlopeValue2.Address == 0)
            {
                return bSuccess;
            }

            try
            {
                // Convert the Slope value...
                ITEConverter.Slope2SlopePwm(newSlopeValue, out bNewSlopeSignIsPositive, out newSlopeValueInteger, out newSlopeValueFraction10);

                // Update Slope value /1 in extra FanExtraVector settings...
                registerAddress = (byte)targetFanExtraVectorRegister.SlopeValue1.Address;
                bBoolResult = unmanagedMemoryStreamer.WriteByte(registerAddress, newSlopeValueInteger);

                if (bBoolResult == false)
                {
                    return bSuccess;
                }


                // Retrieve the settings of register that is to determine slope sign in extra FanExtraVector settings...
                registerAddress = (byte)targetFanExtraVectorRegister.SlopeValue2.Address;
                registerValue = unmanagedMemoryStreamer.ReadByte(registerAddress, out bBoolResult);

                if (bBoolResult == false)
                {
                    return bSuccess;
                }

                // Check the current slope sign and update slope /2 in extra FanExtraVector settings...
                signFieldMask = targetFanExtraVectorRegister.SlopeSign.FieldMask;

                if (signFieldMask == 0)
                {
                    return bSuccess;
                }

                // A set sign bit means negative. For example, with sign mask 0x80, register 0x85
                // reads as negative and 0x05 as positive.
                if ((registerValue & signFieldMask) == signFieldMask)
                {
                    bCurrentSlopeSignIsPositive = false;
                }
                else
                {
                    bCurrentSlopeSignIsPositive = true;
                }

                fieldMask = targetFanExtraVectorRegister.SlopeValue2.FieldMask;

                if (fieldMask == 0)
                {
                    return bSuccess;
                }

                // Extracts the current fraction for comparison. For example, mask 0x70 at position
                // 4 with register 0x35 gives 0x30 >> 4 = 3. At position 0 the masked value is used
                // as is.
                if (targetFanExtraVectorRegister.SlopeValue2.BitPosition > 0)
                {
                    computingValue = (byte)(registerValue & targetFanExtraVectorRegister.SlopeValue2.FieldMask);
                    slopeValueInteger = (byte)(computingValue >> targetFanExtraVectorRegister.SlopeValue2.BitPosition);
                }
                else
                {
                    slopeValueInteger = (byte)(registerValue & fieldMask);
                }

                if (newSlopeValueFraction10 != slopeValueInteger || bNewSlopeSignIsPositive != bCurrentSlopeSignIsPositive)
                {
                    updatedRegisterValue = registerValue;

                    // A sign switch to positive means the bit is currently set, so XOR clears it.
                    // For example, 0x85 with mask 0x80 becomes 0x05. A switch to negative ORs the
                    // bit on.
                    if (bNewSlopeSignIsPositive != bCurrentSlopeSignIsPositive)
                    {
                        if (bNewSlopeSignIsPositive == true)
                        {
                            updatedRegisterValue = (byte)(registerValue ^ signFieldMask);
                        }
                        else
                        {
                            updatedRegisterValue = (byte)(registerValue | signFieldMask);
                        }
                    }

                    // Clears the fraction field of the value that may already carry the new sign,
                    // then ORs in the shifted new fraction. For example, mask 0x0F at bit 0, value
                    // 0x85 and fraction 7 give 0x80 | 0x07 = 0x87.
                    if (newSlopeValueFraction10 != slopeValueInteger)
                    {
                        computingValue = (byte)(newSlopeValueFraction10 << targetFanExtraVectorRegister.SlopeValue2.BitPosition);
                        updatedRegisterValue = (byte)(updatedRegisterValue & ~fieldMask);
                        updatedRegisterValue |= computingValue;
                    }

                    bBoolResult = unmanagedMemoryStreamer.WriteByte(registerAddress, updatedRegisterValue);

                    if (bBoolResult == false)
                    {
                        return bSuccess;
                    }
                }

                bSuccess = true;
            }
            catch (Exception)
            {
                bSuccess = false;
            }


            return bSuccess;
        }//eof Write2FanExtraVector4Slope
        /// <see cref="Write2FanExtraVector" />
        private void Read4FanExtraVector(int fanControlIndex, ref List<FanExtraVectorConfigEx> pFanExtraVectorConfigs)
        {
            // Rebuilds pFanExtraVectorConfigs from every register set in this fan's extra-vector
            // table, enabled or not, mounting each set's bank as needed. A null list returns at
            // once; otherwise the list is cleared before anything else. Sets with a zero address
            // or a failed read are skipped, so list positions can fall out of step with register
            // positions.
            FanExtraVectorGroupRegisterV3 fanExtraVectorGroupRegister = null;
            IT8XXXBankTypes currentBank = IT8XXXBankTypes.Bank0;
            IT8XXXBankTypes currentTargetBank = IT8XXXBankTypes.Bank0;
            int fanExtraVectorCount;
            var bSuccess = false;
            byte registerAddress = 0;
            bool bEnableFanExtraVector = false;
            byte startLimitValue;
            byte startPWMValue;
            Single slopeValue;

            UInt32 totalBaseAddress = 0;
            IT868xECMMIORegisterValue eCMMIORegisterValue = null;
            UInt32 totalDataSize = VAL_SHARE_MEMORY_SIZE;
            NativeYccUnmanagedMemoryStream unmanagedMemoryStream = null;

            if (pFanExtraVectorConfigs == null)
            {
                return;
            }

            if (pFanExtraVectorConfigs.Count > 0)
            {
                pFanExtraVectorConfigs.Clear();
            }

            // The fanControlCount means how many FanExtraVector settings in which bank...
            this.RetrieveTable4FanExtraVectorRegister(fanControlIndex, out fanExtraVectorGroupRegister);

            if (fanExtraVectorGroupRegister == null)
            {
                return;
            }

            // The count comes from the register table, not from the list, so the read covers every
            // configured set regardless of how many are enabled.
            fanExtraVectorCount = fanExtraVectorGroupRegister.Registers.Count();

            try
            {
                eCMMIORegisterValue = new IT868xECMMIORegisterValue(this.ECMMIO.RegisterValue);

                unmanagedMemoryStream = new NativeYccUnmanagedMemoryStream();

                for (int fanExtraVectorIndex = 0; fanExtraVectorIndex < fanExtraVectorCount; fanExtraVectorIndex++)
                {
                    var fanExtraVectorRegisterItem = fanExtraVectorGroupRegister.Registers[fanExtraVectorIndex];

                    currentTargetBank = fanExtraVectorRegisterItem.Location.Bank;

                    // For a specific bank transferring, we need to release old bank and try to mount new bank for a new computer system specified.
                    if (currentBank != currentTargetBank)
                    {
                        if (fanExtraVectorIndex > 0)
                            unmanagedMemoryStream.Unmount();

                        currentBank = currentTargetBank;
                        totalBaseAddress = eCMMIORegisterValue.ToBaseAddressByBankSelection(currentBank);

                        if (!unmanagedMemoryStream.Mount(totalBaseAddress, totalDataSize))
                        {
                            break;
                        }
                    }
                   

                    // If the enable field cannot be read on the first set, the loop ends with an
                    // empty list. On later sets that set is only skipped. The call's boolean tells
                    // whether the read worked, while bEnableFanExtraVector carries the on or off
                    // state.
                    if (this.CheckEnabledFromFanExtraVector(unmanagedMemoryStream, fanExtraVectorRegisterItem, out bEnableFanExtraVector) == false)
                    {
                        if (fanExtraVectorIndex == 0)
                            break;

                        continue;
                    }

                    #region Update the register in start fan speed setting...
                    if ((registerAddress = (byte)fanExtraVectorRegisterItem.StartLimit.Address) == 0)
                    {
                        continue;
                    }

                    startLimitValue = unmanagedMemoryStream.ReadByte(registerAddress, out bSuccess);

                    if (bSuccess == false)
                    {
                        continue;
                    }
                    #endregion

                    #region Update the register in staring PWM setting and fan start rpm setting...
                    if ((registerAddress = (byte)fanExtraVectorRegisterItem.StartPWMRPMSetting.Address) == 0)
                    {
                        continue;
                    }

                    startPWMValue = unmanagedMemoryStream.ReadByte(registerAddress, out bSuccess);

                    if (bSuccess == false)
                    {
                        continue;
                    }
                    #endregion

                    if (this.ReadFromFanExtraVector4Slope(unmanagedMemoryStream, fanExtraVectorRegisterItem, out slopeValue) == false)
                    {
                        continue;
                    }

                    // Each entry records the enable state read for its own set, so callers such as
                    // VibrateFanConfig can stop at the first disabled one.
                    pFanExtraVectorConfigs.Add(new FanExtraVectorConfigEx
                    {
                        IsEnabled = bEnableFanExtraVector,
                        StartLimit = startLimitValue,
                        Slope = slopeValue,
                        StartPWM = startPWMValue,
                    });
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                if (unmanagedMemoryStream != null)
                    unmanagedMemoryStream.Unmount();
            }
        }//eof Read4FanExtraVector
        /// <summary>
        /// Read the setting related to slope value in the specified fan extra vector item.
        /// </summary>
        /// <param name="unmanagedMemoryStreamer"></param>
        /// <param name="targetFanExtraVectorRegister">Specifies the <see cref="FanExtraVectorRegisterV3"/> object is to be checked.</param>
        /// <param name="pCurrentSlope">The computed floating-point number as the slope value.</param>
        /// <returns>Return TRUE, if the specified <see cref="FanExtraVectorRegisterV3"/> object is valid; otherwise,
        /// return FALSE.</returns>
        /// <see cref="Write2FanExtraVector4Slope"/>
        private bool ReadFromFanExtraVector4Slope(NativeYccUnmanagedMemoryStream unmanagedMemoryStreamer, FanExtraVectorRegisterV3 targetFanExtraVectorRegister, out Single pCurrentSlope)
        {
            // Reverses Write2FanExtraVector4Slope. SlopeValue1 gives the integer part, the
            // SlopeSign bit in SlopeValue2 gives the sign (set means negative), and the
            // SlopeValue2 field shifted down by its BitPosition gives the fraction.
            // ITEConverter.SlopePwm2Slope combines the three; for example, integer 2, sign clear
            // and field 5 are passed as (true, 2, 5). A zero address or mask, or a failed read,
            // returns false with slope 0.
            var bSuccess = false;
            var bBoolResult = false;
            byte registerAddress = 0;
            byte registerValue = 0;
            byte computingValue = 0;
            byte fieldMask = 0;
            bool bSloeSignIsPositive = false;
            byte slopeInteger = 0;

            pCurrentSlope = 0;

            if (targetFanExtraVectorRegister.SlopeValue1.Address == 0 || targetFanExtraVectorRegister.SlopeValue2.Address == 0)
            {
                return bSuccess;
            }

            try
            {
                // Read the settings of register that is to contain slope value /1 in extra FanExtraVector settings...
                registerAddress = (byte)targetFanExtraVectorRegister.SlopeValue1.Address;
                slopeInteger = unmanagedMemoryStreamer.ReadByte(registerAddress, out bBoolResult);

                if (bBoolResult == false)
                {
                    return bSuccess;
                }

                // Retrieve the settings of register that is to determine slope sign in extra FanExtraVector settings...
                registerAddress = (byte)targetFanExtraVectorRegister.SlopeValue2.Address;
                registerValue = unmanagedMemoryStreamer.ReadByte(registerAddress, out bBoolResult);

                if (bBoolResult == false)
                {
                    return bSuccess;
                }

                // Check the current slope sign and read slope /2 in extra FanExtraVector settings...
                fieldMask = targetFanExtraVectorRegister.SlopeSign.FieldMask;

                if (fieldMask == 0)
                {
                    return bSuccess;
                }

                if ((registerValue & fieldMask) == fieldMask)
                {
                    bSloeSignIsPositive = false;
                }
                else
                {
                    bSloeSignIsPositive = true;
                }

                fieldMask = targetFanExtraVectorRegister.SlopeValue2.FieldMask;

                if (fieldMask == 0)
                {
                    return bSuccess;
                }

                if (targetFanExtraVectorRegister.SlopeValue2.BitPosition > 0)
                {
                    // Masks before shifting so the sign bit and other bits do not leak into the
                    // fraction. For example, mask 0x70 at position 4 with register 0xB5 gives 0x30
                    // >> 4 = 3.
                    computingValue = (byte)((byte)(registerValue & fieldMask) >> targetFanExtraVectorRegister.SlopeValue2.BitPosition);
                }
                else
                {
                    computingValue = (byte)(registerValue & fieldMask);
                }

                pCurrentSlope = ITEConverter.SlopePwm2Slope(bSloeSignIsPositive, slopeInteger, computingValue);

                bSuccess = true;

            }
            catch (Exception)
            {
                bSuccess = false;
            }
            

            return bSuccess;
        }//eof ReadFromFanExtraVector4Slope
        /// <summary>
        /// Test the specified <paramref name="targetFanExtraVectorRegister"/> object
        /// to determine whether it is ready or not.
        /// </summary>
        /// <param name="targetFanExtraVectorRegister">Specifies the <see cref="FanExtraVectorRegisterV3"/> object is to be checked.</param>
        /// <param name="pbEnableFanExtraVector">The flag indicates whether the specified fan extra vector is enabled or not.
        /// In enabled form, the flag is TRUE; otherwise, it is FALSE.</param>
        /// <returns>Return TRUE, if the specified <see cref="FanExtraVectorRegisterV3"/> object is valid; otherwise,
        /// return FALSE.</returns>
        private bool CheckEnabledFromFanExtraVector(NativeYccUnmanagedMemoryStream unmanagedMemoryStreamer, FanExtraVectorRegisterV3 targetFanExtraVectorRegister, out Boolean pbEnableFanExtraVector)
        {
            // The return value only says whether the enable register could be checked; the on or
            // off state goes to pbEnableFanExtraVector. A zero address or zero mask returns false.
            // Any bit of the field counts as enabled, so mask 0x03 with value 0x01 reads as
            // enabled.
            var bSuccess = false;
            var bBoolResult = false;
            byte registerAddress = 0;
            byte registerValue = 0;

            pbEnableFanExtraVector = false;
            if (targetFanExtraVectorRegister.ExtraVectorEnable.Address == 0 || targetFanExtraVectorRegister.ExtraVectorEnable.FieldMask == 0)
            {
                return bSuccess;
            }

            try
            {
                registerAddress = (byte)targetFanExtraVectorRegister.ExtraVectorEnable.Address;
                registerValue = unmanagedMemoryStreamer.ReadByte(registerAddress, out bBoolResult);

                if (bBoolResult == false)
                {
                    return bSuccess;
                }

                pbEnableFanExtraVector = ((registerValue & targetFanExtraVectorRegister.ExtraVectorEnable.FieldMask) > 0);

                bSuccess = true;
            }
            catch (Exception)
            {
                bSuccess = false;
            }

            return bSuccess;
        }//eof CheckEnabledFromFanExtraVector
        /// <summary>
        /// Enable or disable the controlling SmartGuardian fan extra vector...
        /// </summary>
        /// <param name="fanControlIndex"></param>
        /// <param name="bEnable"></param>
        /// <param name="fanExtraVectorCount"></param>
        private void EnableFanExtraVector(int fanControlIndex, bool bEnable, int fanExtraVectorCount)
        {
            // Dispatches to the enable or the disable helper once the fan is known to have a
            // non-empty extra-vector table, and returns silently otherwise. fanExtraVectorCount is
            // used only when enabling. Exceptions from the helpers pass through to the caller.
            FanExtraVectorGroupRegisterV3 fanExtraVectorGroupRegister = null;

            // The fanControlCount means how many FanExtraVector settings in which bank...
            this.RetrieveTable4FanExtraVectorRegister(fanControlIndex, out fanExtraVectorGroupRegister);

            if (fanExtraVectorGroupRegister == null)
            {
                return;
            }

            if (fanExtraVectorGroupRegister.Registers.Count == 0)
            {
                return;
            }

            try
            {
                if (bEnable)
                {
                    this.EnableFanExtraVectorInner(fanExtraVectorGroupRegister, fanExtraVectorCount);
                }
                else
                {
                    this.DisableFanExtraVectorInner(fanExtraVectorGroupRegister);
                }

            }
            catch (Exception)
            {
                throw;
            }
        }//eof EnableFanExtraVector
        /// <summary>
        /// Enable controlling SmartGuardian fan extra vector...
        /// </summary>
        /// <param name="sourceFanExtraVectorGroupRegister"></param>
        /// <param name="sourceFanExtraVectorCount"></param>
        private void EnableFanExtraVectorInner(FanExtraVectorGroupRegisterV3 sourceFanExtraVectorGroupRegister, int sourceFanExtraVectorCount)
        {
            // Turns on the enable field of the first sourceFanExtraVectorCount register sets,
            // clamped to the table size. For example, 5 requested with 3 registers enables 3, and
            // 0 enables none. Sets past the count are left as they are. A field counts as on only
            // when all of its mask bits are set, and any missing bits are ORed in. A failed read
            // or zero mask skips that set, and a failed mount ends the loop.
            bool bReadOk = false;
            byte registerValue = 0;
            byte updatedRegisterValue = 0;
            var registerAddress = default(Byte);
            IT8XXXBankTypes currentBank = IT8XXXBankTypes.Bank0;
            IT8XXXBankTypes currentTargetBank = IT8XXXBankTypes.Bank0;
            bool bEnable = true;
            int activationVectorCount = 0;
            byte fieldMask = 0;

            UInt32 totalBaseAddress = 0;
            IT868xECMMIORegisterValue eCMMIORegisterValue = null;
            UInt32 totalDataSize = VAL_SHARE_MEMORY_SIZE;
            NativeYccUnmanagedMemoryStream unmanagedMemoryStream = null;

            if (sourceFanExtraVectorGroupRegister.Registers.Count == 0)
            {
                return;
            }

            activationVectorCount = sourceFanExtraVectorCount;

            // The clamp keeps the loop inside the table when more configs are passed than there
            // are register sets.
            if (activationVectorCount > sourceFanExtraVectorGroupRegister.Registers.Count)
            {
                activationVectorCount = sourceFanExtraVectorGroupRegister.Registers.Count;
            }

            try
            {
                eCMMIORegisterValue = new IT868xECMMIORegisterValue(this.ECMMIO.RegisterValue);

                unmanagedMemoryStream = new NativeYccUnmanagedMemoryStream();

                for (int fanExtraVectorIndex = 0; fanExtraVectorIndex < activationVectorCount; fanExtraVectorIndex++)
                {
                    var fanExtraVectorRegisterItem = sourceFanExtraVectorGroupRegister.Registers[fanExtraVectorIndex];

                    currentTargetBank = fanExtraVectorRegisterItem.Location.Bank;

                    // For a specific bank transferring, we need to release old bank and try to mount new bank for a new computer system specified.
                    if (currentBank != currentTargetBank)
                    {
                        if (fanExtraVectorIndex > 0)
                            unmanagedMemoryStream.Unmount();

                        currentBank = currentTargetBank;
                        totalBaseAddress = eCMMIORegisterValue.ToBaseAddressByBankSelection(currentBank);

                        if (!unmanagedMemoryStream.Mount(totalBaseAddress, totalDataSize))
                        {
                            break;
                        }
                    }

                    // Enable the specified fan vactor...
                    registerAddress = (byte)fanExtraVectorRegisterItem.ExtraVectorEnable.Address;
                    registerValue = unmanagedMemoryStream.ReadByte(registerAddress, out bReadOk);

                    if (!bReadOk)
                    {
                        continue;
                    }

                    fieldMask = fanExtraVectorRegisterItem.ExtraVectorEnable.FieldMask;

                    if (fieldMask == 0)
                    {
                        continue;
                    }

                    // bEnable is fixed to true in this helper, so only the OR branch can run. For
                    // example, mask 0x03 with value 0x01 is rewritten as 0x03.
                    if (((registerValue & fieldMask) == fieldMask) != bEnable)
                    {
                        if (bEnable)
                        {
                            updatedRegisterValue = (byte)(registerValue | fieldMask);
                        }
                        else
                        {
                            updatedRegisterValue = (byte)(registerValue ^ fieldMask);
                        }

                        unmanagedMemoryStream.WriteByte(registerAddress, updatedRegisterValue);
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                if (unmanagedMemoryStream != null)
                    unmanagedMemoryStream.Unmount();
            }
        }//eof EnableFanExtraVectorInner
        /// <summary>
        /// Disable controlling SmartGuardian fan extra vector in specified fan extra vector register set...
        /// </summary>
        /// <param name="sourceFanExtraVectorGroupRegister"></param>
        private void DisableFanExtraVectorInner(FanExtraVectorGroupRegisterV3 sourceFanExtraVectorGroupRegister)
        {
            // Clears the enable field of every register set in the table. A field is written only
            // when all its mask bits are set, and XOR with the mask then clears exactly those
            // bits. A field with only some bits set counts as already off and is left as is; for
            // example, mask 0x03 with value 0x01 is not written.
            bool bReadOk = false;
            byte registerValue = 0;
            byte updatedRegisterValue = 0;
            var registerAddress = default(Byte);
            IT8XXXBankTypes currentBank = IT8XXXBankTypes.Bank0;
            IT8XXXBankTypes currentTargetBank = IT8XXXBankTypes.Bank0;
            bool bEnable = false;
            var activationVectorCount = default(Int32);
            byte fieldMask = 0;

            UInt32 totalBaseAddress = 0;
            IT868xECMMIORegisterValue eCMMIORegisterValue = null;
            UInt32 totalDataSize = VAL_SHARE_MEMORY_SIZE;
            NativeYccUnmanagedMemoryStream unmanagedMemoryStream = null;

            if (sourceFanExtraVectorGroupRegister.Registers.Count == 0)
            {
                return;
            }

            // Every register set is visited, unlike the enable helper, so a disable-then-enable
            // sequence always starts from an all-off table.
            activationVectorCount = sourceFanExtraVectorGroupRegister.Registers.Count;

            try
            {
                eCMMIORegisterValue = new IT868xECMMIORegisterValue(this.ECMMIO.RegisterValue);

                unmanagedMemoryStream = new NativeYccUnmanagedMemoryStream();

                for (int fanExtraVectorIndex = 0; fanExtraVectorIndex < activationVectorCount; fanExtraVectorIndex++)
                {
                    var fanExtraVectorRegisterItem = sourceFanExtraVectorGroupRegister.Registers[fanExtraVectorIndex];

                    currentTargetBank = fanExtraVectorRegisterItem.Location.Bank;

                    // For a specific bank transferring, we need to release old bank and try to mount new bank for a new computer system specified.
                    if (currentBank != currentTargetBank)
                    {
                        if (fanExtraVectorIndex > 0)
                            unmanagedMemoryStream.Unmount();

                        currentBank = currentTargetBank;
                        totalBaseAddress = eCMMIORegisterValue.ToBaseAddressByBankSelection(currentBank);

                        if (!unmanagedMemoryStream.Mount(totalBaseAddress, totalDataSize))
                        {
                            break;
                        }
                    }

                    // Disable the specified fan vactor...
                    registerAddress = (byte)fanExtraVectorRegisterItem.ExtraVectorEnable.Address;
                    registerValue = unmanagedMemoryStream.ReadByte(registerAddress, out bReadOk);

                    if (!bReadOk)
                    {
                        continue;
                    }

                    fieldMask = fanExtraVectorRegisterItem.ExtraVectorEnable.FieldMask;

                    if (fieldMask == 0)
                    {
                        continue;
                    }

                    if (((registerValue & fieldMask) == fieldMask) != bEnable)
                    {
                        if (bEnable)
                        {
                            updatedRegisterValue = (byte)(registerValue | fieldMask);
                        }
                        else
                        {
                            updatedRegisterValue = (byte)(registerValue ^ fieldMask);
                        }

                        unmanagedMemoryStream.WriteByte(registerAddress, updatedRegisterValue);
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                if (unmanagedMemoryStream != null)
                    unmanagedMemoryStream.Unmount();
            }
        }//eof DisableFanExtraVectorInner
        /// <summary>
        /// Performs the same bit-2 update as the protected override, but on a stream the caller has
        /// already mounted on Bank0. It checks only that RetrievePWMControlRegister returns a
        /// non-zero address, and it neither mounts nor unmounts.
        /// </summary>
        private bool WriteRegister4EnableTachometerClosedLoopMode(NativeYccUnmanagedMemoryStream unmanagedMemoryStreamer, int fanControlIndex, bool bEnable)
        {
            var bSuccess = default(Boolean);
            byte pwmControlRegister = 0;
            byte pwmControlRegisterValue = 0;
            bool bReadOk = false;
            byte updatedPwmControlRegisterValue = 0;

            // Base on the specified fanControlIndex, retrieve the corresponding PWM control register address...
            this.RetrievePWMControlRegister(fanControlIndex, out pwmControlRegister);

            if (pwmControlRegister == 0)
            {
                return bSuccess;
            }

            try
            {
                pwmControlRegisterValue = unmanagedMemoryStreamer.ReadByte(pwmControlRegister, out bReadOk);

                if (!bReadOk)
                {
                    return bSuccess;
                }


                // An equal bit returns true without writing. Otherwise bit 2 is set with OR or
                // cleared with XOR, as in the override; for example, 0x95 with bEnable false
                // becomes 0x91.
                if (((pwmControlRegisterValue & 0x04) == 0x04) == bEnable)
                {
                    bSuccess = true;
                    return bSuccess;
                }

                if (bEnable)
                {
                    if ((pwmControlRegisterValue & 0x04) != 0x04)
                    {
                        updatedPwmControlRegisterValue = Convert.ToByte(pwmControlRegisterValue | 0x04);
                    }
                }
                else
                {
                    if ((pwmControlRegisterValue & 0x04) == 0x04)
                    {
                        updatedPwmControlRegisterValue = Convert.ToByte(pwmControlRegisterValue ^ 0x04);
                    }
                }

                unmanagedMemoryStreamer.WriteByte(pwmControlRegister, updatedPwmControlRegisterValue);

                bSuccess = true;
            }
            catch
            {
                bSuccess = false;
            }
            

            return bSuccess;
        }//eof WriteRegister4EnableTachometerClosedLoopMode
        /// <summary>
        /// Retrieve voltage datas from associated register in IO port...
        /// </summary>
        /// <param name="unmanagedMemoryStreamer"></param>
        /// <param name="pVoltageDatas"></param>
        private void UpdateBufferData4Voltage(NativeYccUnmanagedMemoryStream unmanagedMemoryStreamer, ref List<Single> pVoltageDatas)
        {
            // Expects a Bank0 mount. Rebuilds the list with one entry per voltage register in
            // table order: the raw byte times VoltageGain, or 0 for a failed read, so positions
            // line up with registers. For example, raw 0xC8 (200) with gain 0.012 gives 2.4. A
            // null or empty register table returns before the list is cleared, so old values stay,
            // and an exception mid-loop leaves the list partly filled.
            bool bReadOk = false;
            var voltageScale = default(Single);
            byte voltage = 0;

            if (this.m_voltageReadingRegisters == null)
            {
                return;
            }

            if (this.m_voltageReadingRegisters.Count == 0)
            {
                return;
            }

            if (pVoltageDatas == null)
            {
                return;
            }

            if (pVoltageDatas.Count > 0)
            {
                pVoltageDatas.Clear();
            }


            try
            {
                for (int voltageIndex = 0; voltageIndex < this.m_voltageReadingRegisters.Count; voltageIndex++)
                {
                    voltage = unmanagedMemoryStreamer.ReadByte(this.m_voltageReadingRegisters[voltageIndex], out bReadOk);

                    if (bReadOk)
                    {
                        voltageScale = this.VoltageGain * voltage;
                        pVoltageDatas.Add(voltageScale);
                    }
                    else
                    {
                        voltageScale = 0;
                        pVoltageDatas.Add(voltageScale);
                    }
                }
            }
            catch
            {
            }
        }//eof UpdateBufferData4Voltage
        /// <summary>
        /// Retrieve fan speed datas from associated register in IO port...
        /// </summary>
        /// <param name="unmanagedMemoryStreamer"></param>
        /// <param name="pFanSpeedDatas"></param>
        private void UpdateBufferData4Fan(NativeYccUnmanagedMemoryStream unmanagedMemoryStreamer, ref List<Single> pFanSpeedDatas)
        {
            // Expects a Bank0 mount. Joins the LSB and MSB tachometer bytes into a 16-bit count
            // and converts it with 1350000 / (count × 2). For example, count 0x0400 (1024) gives
            // 1350000 / 2048 ≈ 659.2. Counts of 0x1F or less, the all-ones count 0xFFFF and a
            // failed read of either byte all give 0, so each tachometer keeps one entry. This
            // reader has no catch, so exceptions reach Update.
            bool bReadOk = false;
            int tachometerRpmValue = 0;
            Single fanSpeedValue = 0;

            if (this.m_fanTachometerReadingRegisters == null)
            {
                return;
            }

            if (this.m_fanTachometerReadingRegisters.Count == 0)
            {
                return;
            }

            if (pFanSpeedDatas == null)
            {
                return;
            }

            if (pFanSpeedDatas.Count > 0)
            {
                pFanSpeedDatas.Clear();
            }


            for (int tachometerIndex = 0; tachometerIndex < this.m_fanTachometerReadingRegisters.Count; tachometerIndex++)
            {
                fanSpeedValue = 0;

                //  Read the lower byte of the tachometer count...
                tachometerRpmValue = unmanagedMemoryStreamer.ReadByte(Convert.ToByte(this.m_fanTachometerReadingRegisters[tachometerIndex].LSB), out bReadOk);

                if (!bReadOk)
                {
                    pFanSpeedDatas.Add(fanSpeedValue);
                    continue;
                }

                //  Read the upper byte of the tachometer count...
                tachometerRpmValue |= unmanagedMemoryStreamer.ReadByte(Convert.ToByte(this.m_fanTachometerReadingRegisters[tachometerIndex].MSB), out bReadOk) << 0x8;

                if (!bReadOk)
                {
                    pFanSpeedDatas.Add(fanSpeedValue);
                    continue;
                }

                // The 0x1F floor sends small counts to 0 instead of huge speeds; for example, a
                // count of 16 would otherwise give 1350000 / 32 = 42187.5.
                if (tachometerRpmValue > 0x1F)
                {
                    fanSpeedValue = tachometerRpmValue < 0xFFFF ? 1350000f / (tachometerRpmValue * 2) : 0f;
                }
                else
                {
                    fanSpeedValue = 0;
                }

                pFanSpeedDatas.Add(fanSpeedValue);
            }
        }//eof UpdateBufferData4Fan
        /// <summary>
        /// Expects a Bank0 mount. Copies each PWM control register byte into the list in table
        /// order and puts 0 in place of a failed read, so positions match the table. These raw
        /// bytes include the mode bit 0x80, the temperature-source bits 0x38 and the closed-loop
        /// bit 0x04 that the writers in this class change.
        /// </summary>
        private void UpdateBufferData4PWMControl(NativeYccUnmanagedMemoryStream unmanagedMemoryStreamer, ref List<Byte> pPWMControlDatas)
        {
            bool bReadOk = false;
            byte pwmControl = 0;

            if (this.m_pwmControlRegisters == null)
            {
                return;
            }

            if (this.m_pwmControlRegisters.Count == 0)
            {
                return;
            }

            if (pPWMControlDatas == null)
            {
                return;
            }

            if (pPWMControlDatas.Count > 0)
            {
                pPWMControlDatas.Clear();
            }

            try
            {
                for (int pwmIndex = 0; pwmIndex < this.m_pwmControlRegisters.Count; pwmIndex++)
                {
                    pwmControl = 0;
                    pwmControl = unmanagedMemoryStreamer.ReadByte(this.m_pwmControlRegisters[pwmIndex], out bReadOk);

                    if (!bReadOk)
                    {
                        pwmControl = 0;
                        pPWMControlDatas.Add(pwmControl);
                        continue;
                    }

                    pPWMControlDatas.Add(pwmControl);
                }
            }
            catch (Exception)
            {
            }
        }//eof UpdateBufferData4PWMControl
        /// <summary>
        /// Enable or disable PWM settings mode...
        /// </summary>
        /// <param name="unmanagedMemoryStreamer"></param>
        /// <param name="fanControlIndex"></param>
        /// <param name="newPWMModeOperationSelection"></param>
        /// <returns></returns>
        private bool WriteRegister4FanControlPWMModeOperationSelection(NativeYccUnmanagedMemoryStream unmanagedMemoryStreamer, int fanControlIndex, FanControlPWMModeOperationSelection newPWMModeOperationSelection)
        {
            // Expects a Bank0 mount. Bit 7 (mask 0x80) of the fan's PWM control register, taken
            // straight from m_pwmControlRegisters by index, holds the mode. It returns true early
            // when that bit, as 0 or 1, equals the enum's integer value. Automatic sets a clear
            // bit, so 0x10 becomes 0x90, and any other selection clears a set bit with XOR, so
            // 0x90 becomes 0x10. An index past the table or a failed read returns false.
            var bSuccess = default(Boolean);
            byte pwmControlRegisterValue = 0;
            var bBoolResult = default(Boolean);
            var updatedPwmControlRegisterValue = default(Byte);

            if (this.m_pwmControlRegisters == null || this.m_pwmControlRegisters.Count == 0 || fanControlIndex >= this.m_pwmControlRegisters.Count)
            {
                return bSuccess;
            }

            try
            {
                pwmControlRegisterValue = unmanagedMemoryStreamer.ReadByte(this.m_pwmControlRegisters[fanControlIndex], out bBoolResult);

                if (!bBoolResult)
                {
                    return bSuccess;
                }

                if ((((pwmControlRegisterValue & 0x80) == 0x80) ? 1 : 0) == (int)newPWMModeOperationSelection)
                {
                    bSuccess = true;
                    return bSuccess;
                }

                if (newPWMModeOperationSelection == FanControlPWMModeOperationSelection.Automatic)
                {
                    if ((pwmControlRegisterValue & 0x80) != 0x80)
                    {
                        updatedPwmControlRegisterValue = Convert.ToByte(pwmControlRegisterValue | 0x80);
                    }
                }
                else
                {

                    updatedPwmControlRegisterValue = BitHelper.ChangeBit(pwmControlRegisterValue, 0x8);

                    if ((pwmControlRegisterValue & 0x80) == 0x80)
                    {
                        updatedPwmControlRegisterValue = Convert.ToByte(pwmControlRegisterValue ^ 0x80);
                    }
                }

                unmanagedMemoryStreamer.WriteByte(this.m_pwmControlRegisters[fanControlIndex], updatedPwmControlRegisterValue);

                bSuccess = true;
            }
            catch
            {
                bSuccess = false;
            }

            return bSuccess;
        }//eof WriteRegister4FanControlPWMModeOperationSelection
        /// <summary>
        /// Retrieve temperature datas from associated register in IO port...
        /// </summary>
        /// <param name="unmanagedMemoryStreamer"></param>
        /// <param name="pTemperatureDatas"></param>
        private void UpdateBufferData4Temperature(NativeYccUnmanagedMemoryStream unmanagedMemoryStreamer, ref List<Single> pTemperatureDatas)
        {
            // Expects a Bank0 mount. Reads each temperature register as a signed byte, so raw 0xE6
            // becomes -26 and 0x3C becomes 60. Raw 0x80 (-128) is replaced by 127 before
            // conversion. A failed read adds 0, keeping one entry per register. A null or empty
            // table returns before clearing, and exceptions are swallowed, leaving the list partly
            // filled.
            bool bReadOk = false;
            sbyte temperatureValue = 0;
            float computingValue = 0;

            if (this.m_temperatureReadingRegisters == null)
            {
                return;
            }

            if (this.m_temperatureReadingRegisters.Count == 0)
            {
                return;
            }

            if (pTemperatureDatas == null)
            {
                return;
            }

            if (pTemperatureDatas.Count > 0)
            {
                pTemperatureDatas.Clear();
            }


            try
            {
                for (int temperatureIndex = 0; temperatureIndex < this.m_temperatureReadingRegisters.Count; temperatureIndex++)
                {
                    temperatureValue = (sbyte)unmanagedMemoryStreamer.ReadByte(this.m_temperatureReadingRegisters[temperatureIndex], out bReadOk);

                    if (bReadOk)
                    {
                        // The one value that maps to sbyte.MinValue, raw 0x80, is reported as 127
                        // rather than -128, so this reading shows up at the top of the range.
                        if (temperatureValue == sbyte.MinValue)
                        {
                            temperatureValue = sbyte.MaxValue;
                        }

                        computingValue = Convert.ToSingle(temperatureValue);
                        pTemperatureDatas.Add(computingValue);

                    }
                    else
                    {
                        temperatureValue = 0;
                        pTemperatureDatas.Add(temperatureValue);
                        continue;
                    }

                    
                }
            }
            catch (Exception)
            {
            }
        }//eof UpdateBufferData4Temperature
    }
}
