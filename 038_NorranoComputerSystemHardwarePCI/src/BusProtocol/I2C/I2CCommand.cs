/*
 * Drives I2C transfers through the SMBus host controller's I/O registers, which sit at fixed
 * offsets from IoPort. A vendor-specific host configuration object switches the controller into
 * I2C mode. The constructor picks that object from the processor vendor. Past their precondition
 * checks, the transfer methods share one sequence: take the bus mutex, require the controller to
 * be neither in use nor busy, wait out the slave's idle delay, enable I2C, program the address,
 * index and data registers, write a command and wait for completion. Single byte and word
 * transfers need one command write; the four-byte and block transfers move one byte at a time
 * through the register at offset 0x07, waiting on and clearing DONE_STS between bytes. Once the
 * try is entered, a finally block disables I2C, deep-clears the host status unless InUse was seen,
 * and releases the mutex.
 */
using System;
using System.Threading;

using System.Collections.Generic;

using Norrano.Win32.YCC;
using Norrano.Processor;
using Norrano.ComputerSystemHardware.PCI.BusProtocol.Intel;
using Norrano.ComputerSystemHardware.PCI.BusProtocol.Amd;
using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;

namespace Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C
{
    /// <summary>
    /// Inherits IoPort, CommandStatus, the bus mutex wait and the status helpers from SMBusCommand;
    /// the one field it adds is the host configuration object, set only in the constructor.
    /// </summary>
    public class I2CCommand : SMBusCommand
    {
        #region Field(s)
        
        /// <summary>
        /// Null when the vendor is neither Intel nor Amd, and also after the parameterless
        /// constructor; every transfer then stops at its precondition checks without touching the
        /// bus.
        /// </summary>
        private PlatformHostConfigurationBase   m_hostConfigurationManager                  = null;
            
        #endregion

        #region Constructor(s)

        /// <summary>
        /// Passes port 0 to the base and never picks a host configuration, so every transfer on an
        /// instance built this way returns false from its precondition checks.
        /// </summary>
        public I2CCommand()
            : base(0x00)
        {}

        public I2CCommand(UInt32 ioPort)
            : base(ioPort)
        {
            ProcessorVendors vendor = ProcessorVendors.Unknown;
            UInt32 processorSignature = 0;

            m_hostConfigurationManager  = null;

            // Only the vendor decides the host configuration; the processor signature returned
            // with it is not read anywhere in this class.
            Processor.ProcessorInterpretor.GetManuature(out vendor, out processorSignature);

            // Each vendor gets its own host configuration type; what differs between them is
            // hidden behind EnableI2C and IsSupported, which the transfer methods call the same
            // way.
            switch (vendor)
            {
                case ProcessorVendors.Intel:
                    {
                        m_hostConfigurationManager                          = new IntelHostConfiguration();

                        break;
                    }
                case ProcessorVendors.Amd:
                    {
                        m_hostConfigurationManager                          = new AmdHostConfiguration();

                        break;
                    }
                // Any other vendor, including Unknown, leaves the field null, which later shows up
                // as NotSupported rather than as an exception here.
                default:
                    { break; }
            }
        }
        #endregion

        #region AMD Element(s)
        /// <summary>
        /// Reads one byte from register deviceIndex of the slave at address and returns it through
        /// pCurrentValue. Example: address 0xA0 and index 0x10 put 0xA1 in the address register and
        /// 0x10 in the index register, and the byte is taken from Data0 once the completion wait
        /// returns Ready. Every failure path returns false with pCurrentValue at 0.
        /// </summary>
        public override bool ReadByte(UInt32 address, UInt32 deviceIndex, out byte pCurrentValue)
        {
            bool isSuccess                                      = false;

            byte tmpTransmitSlaveAddress                        = 0;
            byte tmpDeviceIndex                                 = 0;

            // Each check overwrites this value; whatever it holds when finally runs decides
            // whether the host status gets deep-cleared.
            SMBusStatus smbusStatus                             = SMBusStatus.Ready;

            Mutex systemMutex                                   = null;

            #region Pre-Condition(s)

            // Cleared before the first early return, so a false result never carries a stale byte.
            pCurrentValue                                       = 0;
            CommandStatus                                       = SMBusStatus.Ready;

            // Checked before the try, so this return and the next one skip the finally cleanup
            // entirely; nothing has been acquired or enabled yet.
            if (IoPort == 0)
            {
                CommandStatus                                   = SMBusStatus.BaseAddressError;
                
                return isSuccess;                
            }

            // Covers both the unsupported vendor (null) and a host configuration whose IsSupported
            // is false.
            if ( (m_hostConfigurationManager == null) ||
                    (!m_hostConfigurationManager.IsSupported))
            {
                CommandStatus                                   = SMBusStatus.NotSupported;

                return isSuccess;
            }                
            #endregion

            // From here on, every return, including the early ones for failed checks, passes
            // through finally.
            try
            {
                #region Wait on Bus Mutex
                //
                if (!WaitBusMutex(out systemMutex))
                {
                    // This method sets no CommandStatus for a failed mutex wait; finally still
                    // runs, disables I2C and skips the release when no mutex came back.
                    return isSuccess;
                }
                #endregion
                
                #region Check & Wait Command-InUse or HostBusy
                
                //
                // Check Command-InUse with timeoutMilliseconds 5 milliseconds
                //
                smbusStatus                                     = CheckStatus4InUse(5);
                // Any result but Ready ends the read here, and the status goes to CommandStatus
                // for the caller; if it is InUse, finally also leaves the host status alone.
                if (smbusStatus != SMBusStatus.Ready)
                {
                    CommandStatus                               = smbusStatus;

                    return isSuccess;
                }

                //
                // Wait SMBus Host Busy Flag is low
                //
                smbusStatus                                     = CheckStatus4HostBusy();
                // Runs only after the InUse check passed; a non-Ready result here is reported as
                // is, and finally deep-clears the host status unless that result is InUse.
                if (smbusStatus != SMBusStatus.Ready)
                {
                    CommandStatus                               = smbusStatus;

                        return isSuccess;
                }
                #endregion

                #region Delay 
                #region Method#1
                //
                // Delay for slave device to re-send idle time if Findspec Tool had just had communicated with this slave for a while.
                //
                Delay4SlaveDeviceIdleTime(address);
                #endregion
                #endregion

                #region Enable I2C
                // I2C is switched on only after both checks and the idle delay, so a call that
                // fails a check never changes the controller mode.
                m_hostConfigurationManager.EnableI2C(true);
                #endregion

                #region Normal/Legacy Operation(s)
                
                // Setting bit 0 marks the 8-bit address byte as a read: 0xA0 becomes 0xA1, and
                // 0xA1 stays 0xA1. Convert.ToByte throws OverflowException for an address or index
                // above 255, and the catch turns that into a false return.
                tmpTransmitSlaveAddress                         = Convert.ToByte(address | 0x01);
                // Address, index, a host status clear and a 0xff preset of Data0 all go in before
                // the command register is written; the command write comes last, after which the
                // code only waits for completion.
                tmpDeviceIndex                                  = Convert.ToByte(deviceIndex);

                //
                // Writing 8-bit address 
                //
                NativeYccMethodWrapper.gb_outp((IoPort + 0x04), tmpTransmitSlaveAddress);
                //
                // Writing command index value
                //
                NativeYccMethodWrapper.gb_outp((IoPort + 0x03), tmpDeviceIndex);
                //
                // clear HOST_STAT register
                //
                ClearHostStatusRegister(true);
                //
                // Preset Data0 register
                //
                NativeYccMethodWrapper.gb_outp((IoPort + 0x05), 0xff);
                //
                // Writing command protocol = READ_BYTE
                //
                NativeYccMethodWrapper.gb_outp((IoPort + 0x02), 0x48);

                //
                // Wait command completed 
                //
                smbusStatus = CheckStatus4SMBusInterruptCompletion(200, true);
                // The completion wait gets 200 as its limit; on a non-Ready result Data0 is never
                // read, so pCurrentValue stays at 0.
                if (smbusStatus != SMBusStatus.Ready)
                {
                    CommandStatus = smbusStatus;

                    return isSuccess;
                }

                //
                // Load read-value
                //
                pCurrentValue                                   = NativeYccMethodWrapper.gb_inp((IoPort + 0x05));
                // smbusStatus is Ready on this path, so a successful read ends with CommandStatus
                // reporting Ready.
                CommandStatus = smbusStatus;
                #endregion

                // Set only after the byte has been loaded, so true always comes with a value read
                // after a Ready completion.
                isSuccess                                       = true;
            }
            catch
            {
                // Any exception raised inside the try lands here, including OverflowException from
                // the address or index conversion. CommandStatus is not touched, so it keeps the
                // last value set before the failing step.
                pCurrentValue                                   = 0x00;
                isSuccess                                       = false;
            }
            finally
            {
                #region Cleanup
                //
                // Disable I2C
                //
                if ((m_hostConfigurationManager != null) &&
                        (m_hostConfigurationManager.IsSupported))
                {
                    // Runs on every path that entered the try, even when an early return came
                    // before EnableI2C(true), so the controller is out of I2C mode before the
                    // mutex is given up.
                    m_hostConfigurationManager.EnableI2C(false);
                }

                //
                // Clear HOST_STAT register if not found InUse during Final Stage of Transmission
                //
                if (systemMutex != null && smbusStatus != SMBusStatus.InUse)
                {
                    // Skipped when no mutex is held or the last check saw InUse, so a host status
                    // owned by another user of the bus is not cleared.
                    DeepClearHostStatusRegister(200);
                }

                // Released after the deep clear, so that clear still runs while this call holds
                // the bus mutex.
                if (systemMutex != null)
                {
                    systemMutex.ReleaseMutex();
                    // ReleaseMutex gives up ownership first; Close then frees this handle, and the
                    // local is cleared after it.
                    systemMutex.Close();
                    systemMutex                                 = null;
                }
                #endregion
            }

            // Reached after success or after the catch; the early returns inside the try hand back
            // false themselves, with finally run first.
            return isSuccess;
        }

        /// <summary>
        /// Writes newValue to register deviceIndex of the slave at address. Locking, checks, idle
        /// delay and cleanup match ReadByte; the differences are an address byte with bit 0 cleared
        /// and data loaded into Data0 before the command rather than read back after it.
        /// </summary>
        public override bool WriteByte(UInt32 address, UInt32 deviceIndex, byte newValue)
        {
            bool isSuccess                                      = false;

            byte val4newValue                                   = 0;

            byte tmpI2CAddress                                  = 0;
            byte tmpDeviceIndex                                 = 0;

            // Starts as HostBusy, where ReadByte starts as Ready; finally only asks whether the
            // value is InUse, so both start values lead to the same cleanup.
            SMBusStatus smbusStatus                             = SMBusStatus.HostBusy;

            Mutex systemMutex                                   = null;

            #region Pre-Condition(s)

            // Only the status is reset here; a write has no out value to clear.
            CommandStatus                                       = SMBusStatus.Ready;

            // Same port and host configuration checks as ReadByte, made before the mutex and
            // outside the try, so a rejected call needs no cleanup.
            if (IoPort == 0)
            {
                CommandStatus                                   = SMBusStatus.BaseAddressError;

                return isSuccess;
            }

            if ((m_hostConfigurationManager == null) ||
                    (!m_hostConfigurationManager.IsSupported))
            {
                CommandStatus                                   = SMBusStatus.NotSupported;

                return isSuccess;
            }
            #endregion

            try
            {
                #region Wait on Bus Mutex
                //
                if (!WaitBusMutex(out systemMutex))
                {
                    // No status is set here for a failed mutex wait; finally disables I2C and
                    // releases nothing if no mutex came back.
                    return isSuccess;
                }
                #endregion

                #region Check & Wait Command-InUse or HostBusy

                //
                // Check Command-InUse with timeoutMilliseconds 5 milliseconds
                //
                smbusStatus                                     = CheckStatus4InUse(5);
                // A controller already InUse ends the write before any register is touched, and
                // finally then skips the deep clear.
                if (smbusStatus != SMBusStatus.Ready)
                {
                    CommandStatus                               = smbusStatus;

                    return isSuccess;
                }

                //
                // Wait SMBus Host Busy Flag is low
                //
                smbusStatus                                     = CheckStatus4HostBusy();
                // A non-Ready result is passed on as is; since it is not InUse in the ordinary
                // case, finally deep-clears the host status.
                if (smbusStatus != SMBusStatus.Ready)
                {
                    CommandStatus                               = smbusStatus;

                    return isSuccess;
                }
                #endregion

                #region Delay 
                #region Method#1
                //
                // Delay for slave device to re-send idle time if Findspec Tool had just had communicated with this slave for a while.
                //
                Delay4SlaveDeviceIdleTime(address);
                #endregion
                #endregion

                #region Enable I2C
                // Enabled only once both checks and the idle delay are past; finally disables it
                // again on every path through the try.
                m_hostConfigurationManager.EnableI2C(true);
                #endregion

                #region Normal/Legacy Operation(s)
                
                // Clearing bit 0 marks the 8-bit address byte as a write: 0xA1 and 0xA0 both
                // become 0xA0. An address or index above 255 makes Convert.ToByte throw, and the
                // catch returns false.
                tmpI2CAddress                                   = Convert.ToByte(address & 0xfe);
                tmpDeviceIndex                                  = Convert.ToByte(deviceIndex);
                // newValue is already a byte, so the data needs no range conversion, unlike the
                // address and index.
                val4newValue                                    = newValue;

                //
                // Writing 8-bit address 
                //
                NativeYccMethodWrapper.gb_outp((IoPort + 0x04), tmpI2CAddress);
                
                //
                // Writing command index value
                //
                NativeYccMethodWrapper.gb_outp((IoPort + 0x03), tmpDeviceIndex);

                //
                // clear HOST_STAT register
                //
                ClearHostStatusRegister(true);

                //
                // Write byte data into Data0 register
                //
                NativeYccMethodWrapper.gb_outp((IoPort + 0x05), val4newValue);

                //
                // Step 8. Writing command protocol = WRITE_BYTE
                //
                NativeYccMethodWrapper.gb_outp((IoPort + 0x02), 0x48);

                //
                // Wait SMBus Host Busy Flag is low
                //
                smbusStatus = CheckStatus4SMBusInterruptCompletion(200, true);
                // The command written above is 0x48, the same value ReadByte writes, so read
                // versus write is carried only by bit 0 of the address byte.
                if (smbusStatus != SMBusStatus.Ready)
                {
                    CommandStatus = smbusStatus;

                        return isSuccess;
                }
                #endregion

                // On success CommandStatus still holds the Ready set in the precondition step,
                // since this method writes it only on failure paths.
                isSuccess                                       = true;
            }
            catch
            {
                // An exception ends here with false; there is no out value to reset in a write.
                isSuccess                                       = false;
            }
            finally
            {
                #region Cleanup
                //
                // Disable I2C
                //
                if ((m_hostConfigurationManager != null) &&
                        (m_hostConfigurationManager.IsSupported))
                {
                    m_hostConfigurationManager.EnableI2C(false);
                }

                //
                // Clear HOST_STAT register if not found InUse during Final Stage of Transmission
                //
                if (systemMutex != null && smbusStatus != SMBusStatus.InUse)
                {
                    // Runs after I2C has been disabled and before the mutex is released, so the
                    // clear happens while this call still owns the bus.
                    DeepClearHostStatusRegister(200);
                }

                if (systemMutex != null)
                {
                    // ReleaseMutex comes before Close, in the same order as in every other
                    // transfer method.
                    systemMutex.ReleaseMutex();
                    systemMutex.Close();
                    systemMutex                                 = null;
                }
                #endregion
            }

            // Reached after success or after the catch; the early returns inside the try hand back
            // false themselves.
            return isSuccess;
        }

        /// <summary>
        /// Reads a 16-bit value from register deviceIndex with the same flow as ReadByte, but
        /// writes command 0x4C and takes the result through gb_inpw at Data0's offset.
        /// pCurrentValue is 0 on every failure path.
        /// </summary>
        public override bool ReadWord(UInt32 address, UInt32 deviceIndex, out UInt16 pCurrentValue)
        {
            bool isSuccess                                      = false;

            byte tmpTransmitSlaveAddress                        = 0;
            byte tmpDeviceIndex                                 = 0;

            // Starts as Ready; only its final value matters, to the InUse test in finally.
            SMBusStatus smbusStatus                             = SMBusStatus.Ready;

            Mutex systemMutex                                   = null;

            #region Pre-Condition(s)

            // The out word is cleared before any early return, as in ReadByte.
            pCurrentValue                                       = 0;
            CommandStatus                                       = SMBusStatus.Ready;

            if (IoPort == 0)
            {
                CommandStatus                                   = SMBusStatus.BaseAddressError;

                return isSuccess;
            }

            // A null or unsupported host configuration is reported as NotSupported before the
            // mutex is touched, so no cleanup follows.
            if ((m_hostConfigurationManager == null) ||
                    (!m_hostConfigurationManager.IsSupported))
            {
                CommandStatus                                   = SMBusStatus.NotSupported;

                return isSuccess;
            }
            #endregion

            try
            {
                #region Wait on Bus Mutex
                //
                if (!WaitBusMutex(out systemMutex))
                {
                    // No mutex means no transfer; finally still runs and disables I2C.
                    return isSuccess;
                }
                #endregion

                #region Check & Wait Command-InUse or HostBusy
                
                //
                // Check Command-InUse with timeoutMilliseconds 5 milliseconds
                //
                smbusStatus                                     = CheckStatus4InUse(5);
                if (smbusStatus != SMBusStatus.Ready)
                {
                    CommandStatus                               = smbusStatus;

                    return isSuccess;
                }

                //
                // Wait SMBus Host Busy Flag is low
                //
                smbusStatus                                     = CheckStatus4HostBusy();
                // Host busy is checked only after InUse, so a controller held by another user is
                // reported as InUse, not as busy.
                if (smbusStatus != SMBusStatus.Ready)
                {
                    CommandStatus                               = smbusStatus;

                    return isSuccess;
                }
                #endregion
                #region Delay 
                #region Method#1
                //
                // Delay for slave device to re-send idle time if Findspec Tool had just had communicated with this slave for a while.
                //
                Delay4SlaveDeviceIdleTime(address);
                #endregion
                #endregion
                #region Enable I2C
                // Enabled after the idle delay and disabled again in finally on every path past
                // this try's start.
                m_hostConfigurationManager.EnableI2C(true);
                #endregion

                #region Normal/Legacy Operation(s)
                
                // Bit 0 is set for a read, as in ReadByte: 0xA0 goes out as 0xA1.
                tmpTransmitSlaveAddress                         = Convert.ToByte(address | 0x01);
                tmpDeviceIndex                                  = Convert.ToByte(deviceIndex);

                //
                // Writing 8-bit address 
                //
                NativeYccMethodWrapper.gb_outp((IoPort + 0x04), tmpTransmitSlaveAddress);
                //
                // Writing command index value
                //
                NativeYccMethodWrapper.gb_outp((IoPort + 0x03), tmpDeviceIndex);
                //
                // clear HOST_STAT register
                //
                ClearHostStatusRegister(true);
                //
                // Preset Data0 register
                //
                NativeYccMethodWrapper.gb_outp((IoPort + 0x05), 0xff);
                //
                // Writing command protocol = READ_WORD
                //
                NativeYccMethodWrapper.gb_outp((IoPort + 0x02), 0x4C);
                //
                // Wait command completed 
                //
                smbusStatus = CheckStatus4SMBusInterruptCompletion(200, true);
                // The word is read only after a Ready completion; gb_inpw here uses the same Data0
                // offset as WriteWord's gb_outpw, so both methods share one byte layout.
                if (smbusStatus != SMBusStatus.Ready)
                {
                    CommandStatus = smbusStatus;

                    return isSuccess;
                }

                //
                // Load read-value
                //
                pCurrentValue                                   = NativeYccMethodWrapper.gb_inpw((IoPort + 0x05));
                // smbusStatus is Ready here, so a successful read ends with CommandStatus at
                // Ready.
                CommandStatus    = smbusStatus;
                #endregion

                isSuccess                                       = true;
            }
            catch
            {
                // Reset to 0 so a caught exception returns no partial word; CommandStatus is left
                // as it was.
                pCurrentValue                                   = 0x0000;
                isSuccess                                       = false;
            }
            finally
            {
                #region Cleanup
                //
                // Disable I2C
                //
                if ((m_hostConfigurationManager != null) &&
                        (m_hostConfigurationManager.IsSupported))
                {
                    // Runs even when the early returns came before EnableI2C(true).
                    m_hostConfigurationManager.EnableI2C(false);
                }

                //
                // Clear HOST_STAT register if not found InUse during Final Stage of Transmission
                //
                if (systemMutex != null && smbusStatus != SMBusStatus.InUse)
                {
                    // Skipped when no mutex is held or the last check saw InUse.
                    DeepClearHostStatusRegister(200);
                }

                // The deep clear above has already finished while the mutex was held; only then is
                // ownership given up.
                if (systemMutex != null)
                {
                    systemMutex.ReleaseMutex();
                    systemMutex.Close();
                    systemMutex                                 = null;
                }
                #endregion
            }

            return isSuccess;
        }

        /// <summary>
        /// Writes a 16-bit value using command 0x4C, the value ReadWord also writes; bit 0 of the
        /// address is cleared to mark a write. Example: following the Data0/Data1 layout noted
        /// below, newValue 0x1234 goes out with 0x34 in Data0 and 0x12 in Data1.
        /// </summary>
        public override bool WriteWord(UInt32 address, UInt32 deviceIndex, ushort newValue)
        {
            bool isSuccess                                      = false;

            UInt16 val4newValue                                 = 0;
            byte tmpI2CAddress                                  = 0;
            byte tmpDeviceIndex                                 = 0;

            // HostBusy as a start value, as in WriteByte, affects only the InUse test in finally,
            // where it acts like Ready.
            SMBusStatus smbusStatus                             = SMBusStatus.HostBusy;

            Mutex systemMutex                                   = null;

            #region Pre-Condition(s)

            // Status reset only; writes have no out value.
            CommandStatus                                       = SMBusStatus.Ready;

            if (IoPort == 0)
            {
                CommandStatus                                   = SMBusStatus.BaseAddressError;

                return isSuccess;
            }

            if ((m_hostConfigurationManager == null) ||
                    (!m_hostConfigurationManager.IsSupported))
            {
                CommandStatus                                   = SMBusStatus.NotSupported;

                return isSuccess;
            }
            #endregion

            try
            {
                #region Wait on Bus Mutex
                //
                if (!WaitBusMutex(out systemMutex))
                {
                    return isSuccess;
                }
                #endregion

                #region Check & Wait Command-InUse or HostBusy

                //
                // Check Command-InUse with timeoutMilliseconds 5 milliseconds
                //
                smbusStatus                                     = CheckStatus4InUse(5);
                if (smbusStatus != SMBusStatus.Ready)
                {
                    CommandStatus                               = smbusStatus;

                    return isSuccess;
                }

                //
                // Wait SMBus Host Busy Flag is low
                //
                smbusStatus                                     = CheckStatus4HostBusy();
                if (smbusStatus != SMBusStatus.Ready)
                {
                    CommandStatus                               = smbusStatus;

                    return isSuccess;
                }
                #endregion

                #region Delay 
                #region Method#1
                //
                // Delay for slave device to re-send idle time if Findspec Tool had just had communicated with this slave for a while.
                //
                Delay4SlaveDeviceIdleTime(address);
                #endregion
                #endregion

                #region Enable I2C
                m_hostConfigurationManager.EnableI2C(true);
                #endregion

                #region Normal/Legacy Operation(s)
                
                // I2C operation "write address" adds a zero bit at end of address
                tmpI2CAddress                                   = Convert.ToByte(address & 0xfe);
                tmpDeviceIndex                                  = Convert.ToByte(deviceIndex);
                // Copied unchanged; unlike the address and index, a ushort needs no range
                // conversion before the word write.
                val4newValue                                    = newValue;

                //
                // Writing 8-bit address 
                //
                NativeYccMethodWrapper.gb_outp((IoPort + 0x04), tmpI2CAddress);
                //
                // Writing command index value
                //
                NativeYccMethodWrapper.gb_outp((IoPort + 0x03), tmpDeviceIndex);
                //
                // clear HOST_STAT register
                //
                ClearHostStatusRegister(true);
                //
                // Write word data into Data0 registers [Data0_wd(7:0) at Data0 and Data0_wd(15:8) at Data1] registers
                NativeYccMethodWrapper.gb_outpw((IoPort + 0x05), val4newValue);
                //
                // Writing command protocol = WRITE_WORD
                //
                NativeYccMethodWrapper.gb_outp((IoPort + 0x02), 0x4C);

                //
                // Wait SMBus Host Busy Flag is low
                //
                smbusStatus = CheckStatus4SMBusInterruptCompletion(200, true);
                // A non-Ready completion returns false with that status; finally still deep-clears
                // unless the status is InUse.
                if (smbusStatus != SMBusStatus.Ready)
                {
                    CommandStatus = smbusStatus;

                    return isSuccess;
                }
                #endregion

                // CommandStatus keeps the Ready set at the start on this path.
                isSuccess                                       = true;
            }
            catch
            {
                // Exceptions, including OverflowException from the address or index conversion,
                // end here with false.
                isSuccess                                       = false;
            }
            finally
            {
                #region Cleanup
                //
                // Disable I2C
                //
                if ((m_hostConfigurationManager != null) &&
                        (m_hostConfigurationManager.IsSupported))
                {
                    // Switched off before the deep clear and the mutex release, as in the other
                    // transfers.
                    m_hostConfigurationManager.EnableI2C(false);
                }

                //
                // Clear HOST_STAT register if not found InUse during Final Stage of Transmission
                //
                if (systemMutex != null && smbusStatus != SMBusStatus.InUse)
                {
                    // Skipped when no mutex is held or the last check saw InUse.
                    DeepClearHostStatusRegister(200);
                }

                if (systemMutex != null)
                {
                    systemMutex.ReleaseMutex();
                    systemMutex.Close();
                    systemMutex                                 = null;
                }
                #endregion
            }

            return isSuccess;
            
        }
        #endregion

        #region Addtional Overloaded Function(s)
            #region Intel Element(s)
            /// <summary>
            /// Reads four bytes from the slave and packs them into one UInt32, first byte in the
            /// low eight bits. It puts the index at offset 0x06, starts command 0x58 and takes each
            /// byte from offset 0x07 once its DONE_STS wait returns. Example: bytes 0x11, 0x22,
            /// 0x33, 0x44 arriving in that order give 0x44332211.
            /// </summary>
            public bool ReadByte(UInt32 address, UInt32 deviceIndex, out UInt32 pCurrentValue)
            {
                bool isSuccess                                  = false;

                byte tmpTransmitSlaveAddress                    = 0;
                byte tmpDeviceIndex                             = 0;
                // Collects the bytes as they arrive; copied to pCurrentValue only after the
                // completion check returns Ready, so a failed call never exposes a partial value.
                UInt32 temporarilyValue                         = 0;
                
                SMBusStatus smbusStatus                         = SMBusStatus.Ready;

                Mutex systemMutex                               = null;

                #region Pre-Condition(s)

                // The out value starts at 0 and is assigned again only on the success path.
                pCurrentValue                                   = 0;
                CommandStatus                                   = SMBusStatus.Ready;

                if (IoPort == 0)
                {
                    CommandStatus                               = SMBusStatus.BaseAddressError;
                    
                    return isSuccess;                
                }

                // Same host configuration check as the single-byte methods; it runs outside the
                // try, so no cleanup follows.
                if ((m_hostConfigurationManager == null) ||
                        (!m_hostConfigurationManager.IsSupported))
                {
                    CommandStatus                               = SMBusStatus.NotSupported;

                    return isSuccess;
                }                
                #endregion
            
                try
                {
                    #region Wait on Bus Mutex
                    //
                    if (!WaitBusMutex(out systemMutex))
                    {
                        // No status is set here for a failed mutex wait.
                        return isSuccess;
                    }
                    #endregion

                    #region Check & Wait Command-InUse or HostBusy
                    //
                    // Check Command-InUse with timeoutMilliseconds 5 milliseconds
                    //
                    smbusStatus                                = CheckStatus4InUse(5);
                    if (smbusStatus != SMBusStatus.Ready)
                    {
                        CommandStatus                          = smbusStatus;

                        return isSuccess;
                    }

                    //
                    // Wait SMBus Host Busy Flag is low
                    //
                    smbusStatus                                = CheckStatus4HostBusy();
                    // Host busy is waited on only after the InUse check has passed.
                    if (smbusStatus != SMBusStatus.Ready)
                    {
                        CommandStatus                          = smbusStatus;

                        return isSuccess;
                    }
                    #endregion

                    #region Delay 
                    #region Method#1
                    //
                    // Delay for slave device to re-send idle time if Findspec Tool had just had communicated with this slave for a while.
                    //
                    Delay4SlaveDeviceIdleTime(address);
                    #endregion
                    #endregion

                    #region Enable I2C
                    // Enabled only after the checks and the idle delay; disabled again in finally.
                    m_hostConfigurationManager.EnableI2C(true);
                    #endregion
                                    
                    #region Normal/Legacy Operation(s)

                    // Bit 0 is set for a read, as in the other reads; an address above 255 makes
                    // the conversion throw, and the catch returns false with pCurrentValue still
                    // 0.
                    tmpTransmitSlaveAddress                    = Convert.ToByte(address | 0x01);
                    // Unlike the byte and word transfers, this read writes the index to offset
                    // 0x06. Bytes one to three each go wait, read, shift, clear, using shifts of
                    // 0, 8 and 16. For the fourth, END_OF_BLOCK (0x38) is written before the wait,
                    // and that byte is shifted by 24 with no status clear before the completion
                    // check.
                    tmpDeviceIndex                             = Convert.ToByte(deviceIndex);

                    //
                    // Writing 8-bit address 
                    //
                    NativeYccMethodWrapper.gb_outp((IoPort + 0x04), tmpTransmitSlaveAddress);

                    //
                    // Writing command index value
                    //
                    NativeYccMethodWrapper.gb_outp((IoPort + 0x06), tmpDeviceIndex);

                    //
                    // Preset Data0 register
                    //
                    NativeYccMethodWrapper.gb_outp((IoPort + 0x05), 0xff);

                    //
                    // Writing command protocol = BLOCK
                    //
                    NativeYccMethodWrapper.gb_outp((IoPort + 0x02), 0x58);

                    //
                    // Wait DONE_STS Flag is set
                    //
                    CheckStatus4ByteDoneSts(200);

                    //
                    // Load 8LSD-bit from Data1 register
                    //
                    temporarilyValue                           = NativeYccMethodWrapper.gb_inp((IoPort + 0x07));
                    //
                    // Clear DONE_STS Flag
                    //
                    ClearHostStatusRegister(true);

                    //
                    // Wait DONE_STS Flag is set
                    //
                    CheckStatus4ByteDoneSts(200);

                    //
                    // Load next 8-bit from Data1 register
                    //
                    temporarilyValue                           = Convert.ToUInt32(NativeYccMethodWrapper.gb_inp((IoPort + 0x07)) << 8) | temporarilyValue;
                    //
                    // Clear DONE_STS Flag
                    //
                    ClearHostStatusRegister(true);

                    //
                    // Wait DONE_STS Flag is set
                    //
                    CheckStatus4ByteDoneSts(200);

                    //
                    // Load next 8-bit from Data1 register
                    //
                    temporarilyValue                           = Convert.ToUInt32(NativeYccMethodWrapper.gb_inp((IoPort + 0x07)) << 16) | temporarilyValue;
                    //
                    // Clear DONE_STS Flag
                    //
                    ClearHostStatusRegister(true);

                    //
                    // Writing END_OF_BLOCK command
                    //
                    NativeYccMethodWrapper.gb_outp((IoPort + 0x02), 0x38);

                    //
                    // Wait DONE_STS Flag is set
                    //
                    CheckStatus4ByteDoneSts(200);

                    //
                    // Load 8MSD-bit from Data1 register
                    //
                    temporarilyValue                           = ((UInt32)NativeYccMethodWrapper.gb_inp((IoPort + 0x07)) << 24) | temporarilyValue;

                    //
                    // Wait SMBus Host Busy Flag is low
                    //
                    smbusStatus = CheckStatus4SMBusInterruptCompletion(200, true);
                    // A non-Ready completion drops the assembled bytes; pCurrentValue keeps the 0
                    // set at the start.
                    if (smbusStatus != SMBusStatus.Ready)
                    {
                        CommandStatus                          = smbusStatus;

                        return isSuccess;
                    }

                    // Assigned only after a Ready completion, which is why true always comes with
                    // all four bytes.
                    pCurrentValue                              = temporarilyValue;
                    #endregion

                    isSuccess                                       = true;
                }
                catch
                {
                    // No reset is needed: pCurrentValue is assigned only as the last step before
                    // success, so it is still 0 whenever an exception is caught.
                    isSuccess                                       = false;
                }
                finally
                {
                    #region Cleanup
                    //
                    // Disable I2C
                    //
                    if ((m_hostConfigurationManager != null) &&
                            (m_hostConfigurationManager.IsSupported))
                    {
                        // Runs on every path that entered the try, so I2C mode never stays on
                        // after this call returns.
                        m_hostConfigurationManager.EnableI2C(false);
                    }

                    //
                    // Clear HOST_STAT register if not found InUse during Final Stage of Transmission
                    //
                    if (systemMutex != null && smbusStatus != SMBusStatus.InUse)
                    {
                        // Skipped when no mutex is held or the completion check saw InUse.
                        DeepClearHostStatusRegister(200);
                    }

                    // Released after the deep clear, keeping the cleanup under the bus mutex.
                    if (systemMutex != null)
                    {
                        systemMutex.ReleaseMutex();
                        systemMutex.Close();
                        systemMutex                             = null;
                    }
                    #endregion
                }

                return isSuccess;
            }

            /// <summary>
            /// Sends the four bytes of newValue, lowest first, as a block write using command 0x54.
            /// byteCount is only written to Data0; four bytes always go through offset 0x07,
            /// whatever the count. Example: newValue 0x44332211 loads 0x11 before the command
            /// starts, then sends 0x22, 0x33 and 0x44 one per DONE_STS handshake.
            /// </summary>
            public bool WriteByte(UInt32 address, UInt32 deviceIndex, int byteCount, UInt32 newValue)
            {
                bool isSuccess                                      = false;

                byte val4newValue                                   = 0;

                byte tmpTransmitSlaveAddress                        = 0;
                byte tmpDeviceIndex                                 = 0;

                // Starts as Ready; only its final value matters, to the InUse test in finally.
                SMBusStatus smbusStatus                             = SMBusStatus.Ready;

                Mutex systemMutex                                   = null;

                #region Pre-Condition(s)

                CommandStatus                                       = SMBusStatus.Ready;

                if (IoPort == 0)
                {
                    CommandStatus                                   = SMBusStatus.BaseAddressError;
                    
                    return isSuccess;                
                }

                // An unsupported host configuration is rejected before the mutex, so nothing needs
                // undoing.
                if ((m_hostConfigurationManager == null) ||
                        (!m_hostConfigurationManager.IsSupported))
                {
                    CommandStatus                                   = SMBusStatus.NotSupported;

                    return isSuccess;
                }
                #endregion
                
                try
                {
                    #region Wait on Bus Mutex
                    //
                    if (!WaitBusMutex(out systemMutex))
                    {
                        return isSuccess;
                    }
                    #endregion

                    #region Check & Wait Command-InUse or HostBusy
                    //
                    // Check Command-InUse with timeoutMilliseconds 5 milliseconds
                    //
                    smbusStatus                                = CheckStatus4InUse(5);
                    if (smbusStatus != SMBusStatus.Ready)
                    {
                        CommandStatus                          = smbusStatus;

                        return isSuccess;
                    }

                    //
                    // Wait SMBus Host Busy Flag is low
                    //
                    smbusStatus                                = CheckStatus4HostBusy();
                    if (smbusStatus != SMBusStatus.Ready)
                    {
                        CommandStatus                          = smbusStatus;

                        return isSuccess;
                    }
                    #endregion

                    #region Delay 
                    #region Method#1
                    //
                    // Delay for slave device to re-send idle time if Findspec Tool had just had communicated with this slave for a while.
                    //
                    Delay4SlaveDeviceIdleTime(address);
                    #endregion
                    #endregion

                    #region Enable I2C
                    // Enabled only after the checks and delay; disabled again in finally on every
                    // path through the try.
                    m_hostConfigurationManager.EnableI2C(true);
                    #endregion
                                    
                    #region Normal/Legacy Operation(s)
                    
                    // I2C operation "write address" adds a zero bit at end of address
                    tmpTransmitSlaveAddress                    = Convert.ToByte(address & 0xfe);
                    // This write puts the index at offset 0x03, like the byte and word transfers,
                    // while the four-byte read uses 0x06.
                    tmpDeviceIndex                             = Convert.ToByte(deviceIndex);

                    //
                    // Writing 8-bit address 
                    //
                    NativeYccMethodWrapper.gb_outp((IoPort + 0x04), tmpTransmitSlaveAddress);
                    //
                    // Writing command index value
                    //
                    NativeYccMethodWrapper.gb_outp((IoPort + 0x03), tmpDeviceIndex);
                    //
                    // Write byte count into Data0 Register
                    //
                    val4newValue                               = (byte)byteCount;
                    // The (byte) cast keeps only the low eight bits: a byteCount of 4 writes 4,
                    // and 260 also writes 4.
                    NativeYccMethodWrapper.gb_outp((IoPort + 0x05), val4newValue);
                    //
                    // Write 8LSD-bit of newValue data into Data1 register
                    //
                    val4newValue                               = Convert.ToByte(newValue & 0x000000ff);
                    // The first data byte sits in the register at 0x07 before the command is
                    // written, so it is already loaded when the block starts.
                    NativeYccMethodWrapper.gb_outp((IoPort + 0x07), val4newValue);                    
                    //
                    // Writing command protocol = BLOCK
                    //
                    NativeYccMethodWrapper.gb_outp((IoPort + 0x02), 0x54);
                    
                    //
                    // Wait DONE_STS Flag is set
                    //
                    CheckStatus4ByteDoneSts(200);
                    //
                    // Write 8-bit block of newValue data into Data1 register
                    //
                    val4newValue                               = Convert.ToByte((newValue & 0x0000ff00) >> 8);
                    // Each later byte is written before DONE_STS is cleared, so the next byte is
                    // in place when the flag for the previous one is released; 0x0000ff00 picks
                    // 0x22 from 0x44332211.
                    NativeYccMethodWrapper.gb_outp((IoPort + 0x07), val4newValue);                    
                    //
                    // Clear DONE_STS Flag
                    //
                    ClearHostStatusRegister(true);

                    //
                    // Wait DONE_STS Flag is set
                    //
                    CheckStatus4ByteDoneSts(200);

                    //
                    // Write 8-bit block of newValue data into Data1 register
                    //
                    val4newValue                               = Convert.ToByte((newValue & 0x00ff0000) >> 16);
                    // Third byte, bits 16 to 23: 0x33 for newValue 0x44332211; same
                    // load-then-clear order.
                    NativeYccMethodWrapper.gb_outp((IoPort + 0x07), val4newValue);
                    //
                    // Clear DONE_STS Flag
                    //
                    ClearHostStatusRegister(true);

                    //
                    // Wait DONE_STS Flag is set
                    //
                    CheckStatus4ByteDoneSts(200);

                    //
                    // Write 8MSD-bit of newValue data into Data1 register
                    //
                    val4newValue                               = Convert.ToByte((newValue & 0xff000000) >> 24);
                    // Fourth and last byte, bits 24 to 31. Unlike the four-byte read, no
                    // END_OF_BLOCK command is written; the final DONE_STS wait and the completion
                    // check end the transfer.
                    NativeYccMethodWrapper.gb_outp((IoPort + 0x07), val4newValue);
                    //
                    // Clear DONE_STS Flag
                    //
                    ClearHostStatusRegister(true);

                    //
                    // Wait DONE_STS Flag is set
                    //
                    CheckStatus4ByteDoneSts(200);

                    //
                    // Wait SMBus Host Busy Flag is low
                    //
                    smbusStatus = CheckStatus4SMBusInterruptCompletion(200, true);
                    // Only the completion result is checked; its non-Ready value goes to
                    // CommandStatus.
                    if (smbusStatus != SMBusStatus.Ready)
                    {
                        CommandStatus                          = smbusStatus;

                        return isSuccess;
                    }
                    #endregion

                    // Success leaves CommandStatus at the Ready set in the precondition step.
                    isSuccess                                  = true;
                }
                catch
                {
                    // Exceptions, such as OverflowException from an address or index above 255,
                    // end here with false.
                    isSuccess                                  = false;
                }
                finally
                {
                    #region Cleanup
                    //
                    // Disable I2C
                    //
                    if ((m_hostConfigurationManager != null) &&
                            (m_hostConfigurationManager.IsSupported))
                    {
                        // Disabled before the deep clear and the mutex release, as in the other
                        // transfers.
                        m_hostConfigurationManager.EnableI2C(false);
                    }

                    //
                    // Clear HOST_STAT register if not found InUse during Final Stage of Transmission
                    //
                    if (systemMutex != null && smbusStatus != SMBusStatus.InUse)
                    {
                        // Skipped when no mutex is held or the InUse check reported InUse.
                        DeepClearHostStatusRegister(200);
                    }

                    if (systemMutex != null)
                    {
                        systemMutex.ReleaseMutex();
                        systemMutex.Close();
                        systemMutex                             = null;
                    }
                    #endregion
                }

                return isSuccess;
            }



            #region Unsupported Function(s) for AMD

            /// <summary>
            /// This overload performs no transfer: it rejects a null list, empties the caller's
            /// list, reports NotSupported and returns false. It does not check the port or take the
            /// mutex.
            /// </summary>
            public override bool ReadBlock(UInt32 address, UInt32 deviceIndex, ref List<byte> pCurrentValues)
            {
                bool isSuccess                                                  = false;

                #region Pre-Condition(s)

                // A null list is the only case reported as NullArgumentError; every other call
                // ends as NotSupported.
                if (pCurrentValues == null)
                {
                    CommandStatus                                               = SMBusStatus.NullArgumentError;

                    return isSuccess;
                }

                // Cleared so the caller gets an empty list, not leftovers from an earlier call.
                if (pCurrentValues.Count > 0)
                {
                    pCurrentValues.Clear();
                }

                // Set on every non-null call, whatever the port or host configuration.
                CommandStatus                                                   = SMBusStatus.NotSupported;
                #endregion

                // Always false for this overload.
                return isSuccess;
            }
            
            /// <summary>
            /// Reads maximumNumberOfBytesToRead bytes into pCurrentValues, one per DONE_STS
            /// handshake through offset 0x07, using command 0x58 and END_OF_BLOCK on the last byte.
            /// The list is emptied first and only appended to, so after a failure it may still hold
            /// the bytes read before it.
            /// </summary>
            public virtual bool ReadBlock(UInt32 address, UInt32 deviceIndex, int maximumNumberOfBytesToRead, ref List<byte> pCurrentValues)
            {
                bool isSuccess                                                  = false;

                byte tmpTransmitSlaveAddress                                    = 0;
                byte tmpDeviceIndex                                             = 0;

                byte val4newValue                                               = 0;

                SMBusStatus smbusStatus                                         = SMBusStatus.Ready;

                // Index of the last loop pass, on which END_OF_BLOCK is written before the wait: 2
                // for a count of 3, 0 for a count of 1.
                int adjacentNumberOfBytesToRead                                 = 0;
                Mutex systemMutex                                               = null;

                #region Pre-Condition(s)

                // A null list is rejected before the port and host checks, as NullArgumentError.
                if (pCurrentValues == null)
                {
                    CommandStatus                                               = SMBusStatus.NullArgumentError;

                    return isSuccess;
                }

                // Emptied before the count check, so even a rejected zero count leaves the
                // caller's list empty.
                if (pCurrentValues.Count > 0)
                {
                    pCurrentValues.Clear();
                }

                // A count of zero is rejected before any bus access, as InvalidArgumentError.
                if(maximumNumberOfBytesToRead == 0)
                {
                    CommandStatus                                               = SMBusStatus.InvalidArgumentError;

                    return isSuccess;
                }
                
                // Derived once, before the loop, and compared on each pass.
                adjacentNumberOfBytesToRead                                     = maximumNumberOfBytesToRead - 1;

                #region Common I2C with SMBus routine
                // The status is reset only after the list and count checks, so those rejections
                // keep their own status.
                CommandStatus                                                   = SMBusStatus.Ready;

                if (IoPort == 0)
                {
                    CommandStatus                                               = SMBusStatus.BaseAddressError;
                    
                    return isSuccess;                
                }

                if ((m_hostConfigurationManager == null) ||
                        (!m_hostConfigurationManager.IsSupported))
                {
                    CommandStatus                                               = SMBusStatus.NotSupported;

                    return isSuccess;
                }                
                #endregion
                #endregion
                
                try
                {
                    #region Wait on Bus Mutex
                    //
                    if (!WaitBusMutex(out systemMutex))
                    {
                        // No status is set here for a failed mutex wait; the list stays empty.
                        return isSuccess;
                    }
                    #endregion
                    #region Check & Wait Command-InUse or HostBusy

                    //
                    // Check Command-InUse with timeoutMilliseconds 5 milliseconds
                    //
                    smbusStatus                                                 = CheckStatus4InUse(5);
                    if (smbusStatus != SMBusStatus.Ready)
                    {
                        CommandStatus                                           = smbusStatus;

                        return isSuccess;
                    }

                    //
                    // Wait SMBus Host Busy Flag is low
                    //
                    smbusStatus                                                 = CheckStatus4HostBusy();
                    if (smbusStatus != SMBusStatus.Ready)
                    {
                        CommandStatus                                           = smbusStatus;

                        return isSuccess;
                    }
                    #endregion

                    #region Delay 
                    #region Method#1
                    //
                    // Delay for slave device to re-send idle time if Findspec Tool had just had communicated with this slave for a while.
                    //
                    Delay4SlaveDeviceIdleTime(address);
                    #endregion
                    #endregion

                    #region Enable I2C
                    // Enabled only after the checks and the idle delay; finally turns it off
                    // again.
                    m_hostConfigurationManager.EnableI2C(true);
                    #endregion

                    #region Normal/Legacy Block Operation(s)
                    
                    // Bit 0 set for a read; like the four-byte read, the index then goes to offset
                    // 0x06 and Data0 is preset to 0xff before the block command.
                    tmpTransmitSlaveAddress                                     = Convert.ToByte(address | 0x01);
                    tmpDeviceIndex                                              = Convert.ToByte(deviceIndex);

                    //
                    // Writing 8-bit address 
                    //
                    NativeYccMethodWrapper.gb_outp((IoPort + 0x04), tmpTransmitSlaveAddress);
                    //
                    // Writing command index value
                    //
                    NativeYccMethodWrapper.gb_outp((IoPort + 0x06), tmpDeviceIndex);
                    //
                    // Preset Data0 register
                    //
                    NativeYccMethodWrapper.gb_outp((IoPort + 0x05), 0xff);
                    //
                    // Writing command protocol = BLOCK
                    //
                    NativeYccMethodWrapper.gb_outp((IoPort + 0x02), 0x58);
                    
                    // Each iteration waits for its byte's DONE_STS, reads Data1 and then clears
                    // DONE_STS. The order matters: clearing before reading would release the host
                    // before the byte has been taken.
                    for(int ithLoopForRead = 0; ithLoopForRead < maximumNumberOfBytesToRead; ithLoopForRead++)
                    {
                        //
                        // Writing END_OF_BLOCK command
                        //
                        if(ithLoopForRead == adjacentNumberOfBytesToRead)
                        {
                            // Written at the top of the last pass, before that byte's wait.
                            // Example with 3 bytes: passes 0 and 1 only wait, read and clear, and
                            // pass 2 writes END_OF_BLOCK first. With 1 byte it follows the start
                            // command directly.
                            NativeYccMethodWrapper.gb_outp((IoPort + 0x02), 0x38);
                        }

                        //
                        // Wait DONE_STS Flag is set
                        //
                        CheckStatus4ByteDoneSts(200);

                        //
                        // Load Data1 register
                        //
                        val4newValue                                            = NativeYccMethodWrapper.gb_inp((IoPort + 0x07));
                        // Appended in arrival order, so list index 0 holds the first byte the
                        // slave sent.
                        pCurrentValues.Add(val4newValue);

                        //
                        // Clear DONE_STS Flag
                        //
                        ClearHostStatusRegister(true);
                    }

                    //
                    // Wait SMBus Host Busy Flag is low
                    //
                    smbusStatus                                                 = CheckStatus4SMBusInterruptCompletion(200, true);
                    // Checked only after all bytes are in the list; a non-Ready result returns
                    // false but leaves the bytes already added.
                    if (smbusStatus != SMBusStatus.Ready)
                    {
                        CommandStatus                                           = smbusStatus;

                        return isSuccess;
                    }
                    #endregion

                    isSuccess                                                   = true;
                }
                catch
                {
                    // Bytes read before the exception stay in pCurrentValues; only the false
                    // return marks the failure.
                    isSuccess                                                   = false;
                }
                finally
                {
                    #region Cleanup
                    //
                    // Disable I2C
                    //
                    if ((m_hostConfigurationManager != null) &&
                            (m_hostConfigurationManager.IsSupported))
                    {
                        // Disabled on every path that entered the try, before the deep clear and
                        // mutex release.
                        m_hostConfigurationManager.EnableI2C(false);
                    }

                    //
                    // Clear HOST_STAT register if not found InUse during Final Stage of Transmission
                    //
                    if (systemMutex != null && smbusStatus != SMBusStatus.InUse)
                    {
                        // Skipped when no mutex is held or the last check saw InUse.
                        DeepClearHostStatusRegister(200);
                    }

                    if (systemMutex != null)
                    {
                        systemMutex.ReleaseMutex();
                        systemMutex.Close();
                        systemMutex                                             = null;
                    }
                    #endregion
                }

                return isSuccess;
            }

            /// <summary>
            /// Writes every byte of newValues, first element first, as a block write using command
            /// 0x54. The list count goes to Data0 and the first byte to offset 0x07 before the
            /// command starts; the rest follow one per DONE_STS handshake. Example: {0x10, 0x20,
            /// 0x30} writes count 3, loads 0x10, starts the command, then sends 0x20 and 0x30 in
            /// the loop.
            /// </summary>
            public override bool WriteBlock(UInt32 address, UInt32 deviceIndex, List<byte> newValues)
            {
                bool isSuccess                                                  = false;

                byte val4newValue                                               = 0;

                byte tmpTransmitSlaveAddress                                    = 0;
                byte tmpDeviceIndex                                             = 0;

                SMBusStatus smbusStatus                                         = SMBusStatus.Ready;

                // Position of the next element to send; moved past the first byte when that byte
                // is loaded before the command.
                int ithLoop                                                     = 0;
                Mutex systemMutex                                               = null;

                #region Pre-Condition(s)

                CommandStatus                                                   = SMBusStatus.Ready;

                if (IoPort == 0)
                {
                    CommandStatus                                               = SMBusStatus.BaseAddressError;
                    
                    return isSuccess;                
                }

                if ( (m_hostConfigurationManager == null) ||
                        (!m_hostConfigurationManager.IsSupported))
                {
                    CommandStatus                                               = SMBusStatus.NotSupported;

                    return isSuccess;
                }                

                // An empty list is rejected before the mutex is taken, since one byte has to be
                // loaded before the command starts.
                if (newValues.Count == 0)
                {
                    CommandStatus                                               = SMBusStatus.InvalidArgumentError;

                    return isSuccess;
                }
                #endregion

                try
                {
                    #region Wait on Bus Mutex
                    //
                    if (!WaitBusMutex(out systemMutex))
                    {
                        return isSuccess;
                    }
                    #endregion

                    #region Check & Wait Command-InUse or HostBusy

                    //
                    // Check Command-InUse with timeoutMilliseconds 5 milliseconds
                    //
                    smbusStatus                                                 = CheckStatus4InUse(5);
                    if (smbusStatus != SMBusStatus.Ready)
                    {
                        CommandStatus                                           = smbusStatus;

                        return isSuccess;
                    }

                    //
                    // Wait SMBus Host Busy Flag is low
                    //
                    smbusStatus                                                 = CheckStatus4HostBusy();
                    if (smbusStatus != SMBusStatus.Ready)
                    {
                        CommandStatus                                           = smbusStatus;

                        return isSuccess;
                    }
                    #endregion
                    #region Delay 
                    #region Method#1
                    //
                    // Delay for slave device to re-send idle time if Findspec Tool had just had communicated with this slave for a while.
                    //
                    Delay4SlaveDeviceIdleTime(address);
                    #endregion
                    #endregion

                    #region Enable I2C
                    // Enabled only after the checks and the delay; disabled again in finally.
                    m_hostConfigurationManager.EnableI2C(true);
                    #endregion

                    #region Normal/Legacy Block Operation(s)
                    
                    // I2C operation "write address" adds a zero bit at end of address
                    tmpTransmitSlaveAddress                                     = Convert.ToByte(address & 0xfe);
                    // The index goes to offset 0x03, the register the other writes use as well.
                    tmpDeviceIndex                                              = Convert.ToByte(deviceIndex);

                    //
                    // Writing 8-bit address 
                    //
                    NativeYccMethodWrapper.gb_outp((IoPort + 0x04), tmpTransmitSlaveAddress);
                    //
                    // Writing command index value
                    //
                    NativeYccMethodWrapper.gb_outp((IoPort + 0x03), tmpDeviceIndex);
                    //
                    // Write byte count into Data0 Register
                    //
                    val4newValue                                                = (byte)newValues.Count;
                    // (byte) keeps the low eight bits of the count: 3 elements write 3, while 300
                    // would write 44.
                    NativeYccMethodWrapper.gb_outp((IoPort + 0x05), val4newValue);
                    //
                    // Write 8LSD-bit of newValue data into Data1 register
                    //
                    val4newValue                                                = Convert.ToByte(newValues[ithLoop++] & 0xff);
                    // ithLoop++ reads element 0 and then moves the position to 1, so the loop
                    // below starts at the second element.
                    NativeYccMethodWrapper.gb_outp((IoPort + 0x07), val4newValue);                    
                    //
                    // Writing command protocol = BLOCK
                    //
                    NativeYccMethodWrapper.gb_outp((IoPort + 0x02), 0x54);
                    //
                    // Wait DONE_STS Flag is set
                    //
                    CheckStatus4ByteDoneSts(200);

                    // Starts at 1, so a one-element list skips the loop and goes straight to the
                    // completion wait.
                    for (int ithLoopForWrite = ithLoop; ithLoopForWrite < newValues.Count; ithLoopForWrite++)
                    {
                        //
                        // Write 8-bit block of newValue data into Data1 register
                        //
                        val4newValue                                            = newValues[ithLoopForWrite];
                        // Loaded before DONE_STS is cleared, the same order as the four-byte
                        // write, so each byte is in place when the previous flag is released.
                        NativeYccMethodWrapper.gb_outp((IoPort + 0x07), val4newValue);
                        //
                        // Clear DONE_STS Flag
                        //
                        ClearHostStatusRegister(true);

                        //
                        // Wait DONE_STS Flag is set
                        //
                        CheckStatus4ByteDoneSts(200);
                    }

                    // A non-Ready completion goes to CommandStatus and the call returns false.
                    smbusStatus                                                 = CheckStatus4SMBusInterruptCompletion(200, true);
                    if (smbusStatus != SMBusStatus.Ready)
                    {
                        CommandStatus                                           = smbusStatus;

                        return isSuccess;
                    }
                    #endregion

                    isSuccess                                                   = true;
                }
                catch
                {
                    // Exceptions end here with false; the caller's list is not modified by this
                    // method.
                    isSuccess                                                   = false;
                }
                finally
                {
                    #region Cleanup
                    //
                    // Disable I2C
                    //
                    if ((m_hostConfigurationManager != null) &&
                            (m_hostConfigurationManager.IsSupported))
                    {
                        // Switched off before the deep clear and the mutex release, as in every
                        // transfer here.
                        m_hostConfigurationManager.EnableI2C(false);
                    }

                    //
                    // Clear HOST_STAT register if not found InUse during Final Stage of Transmission
                    //
                    if (systemMutex != null && smbusStatus != SMBusStatus.InUse)
                    {
                        // Skipped when no mutex is held or the InUse check reported InUse.
                        DeepClearHostStatusRegister(200);
                    }

                    if (systemMutex != null)
                    {
                        systemMutex.ReleaseMutex();
                        systemMutex.Close();
                        systemMutex                                             = null;
                    }
                    #endregion
                }

                // True only when the completion check returned Ready after the last byte.
                return isSuccess;
            }
            #endregion
                        #endregion
        #endregion

    }
}
