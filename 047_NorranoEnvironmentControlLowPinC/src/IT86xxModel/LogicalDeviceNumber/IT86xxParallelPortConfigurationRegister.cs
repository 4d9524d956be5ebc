/*
 * Reads and rewrites one configuration byte of an IT86xx chip's parallel-port logical device,
 * whose bits control a port 80 output function: bit 3 turns it on, bit 4 selects the two-byte
 * mode, and bits 7-5 choose what is shown (port 80 data, TEMPIN1-3 or VIN0-1). Each public method
 * follows the same sequence. It converts the register and value port numbers, takes a named mutex
 * with a timeout, and enters the MB PnP configuration mode if the chip ID test passes. It then
 * reads the byte, decodes it with FromRegisterValue, and may re-encode it with ToRegisterValue and
 * write it back. In finally it exits the mode and releases the mutex, so concurrent callers cannot
 * interleave their port accesses, and any exception ends the call with false.
 */
using System;
using System.Threading;

using Norrano.EnvironmentControl.LowPinCount.ITE.LogicalDeviceNumber;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT86xxModel.LogicalDeviceNumber
{
    /// <summary>
    /// Overrides the port 80 operations of ParallelPortConfigurationRegister and adds two-byte mode
    /// access. The private encode and decode helpers at the bottom are the only code that knows the
    /// bit positions, so a layout change must update both together.
    /// </summary>
    class IT86xxParallelPortConfigurationRegister : ParallelPortConfigurationRegister
    {
        /// <summary>
        /// Sets the enable bit and the output selection in one read-modify-write and keeps the
        /// two-byte bit as read. The out parameters return the values found before the write, not
        /// the new ones. Returns true only when both the read and the write report success.
        /// </summary>
        public override bool EnablePort80Function(bool bNewEnablePort80Function,
                                                      Port80OutputTypes newPort80OutputType,
                                                      out bool pOriginalEnableStatus,
                                                      out Port80OutputTypes pCurrentPort80OutputType)
        {
            // Stays false on every early return, so a rejected type, a mutex timeout or a failed
            // read all report failure the same way.
            bool bResult = false;

            ushort usRegisterPort = 0;
            ushort usValuePort = 0;
            byte bOldRegisterValue = 0;
            byte bNewRegisterValue = 0;
            bool bOldEnablePort80 = false;
            bool bOldTwoBytePort80Enable = false;
            Port80OutputTypes oldPort80OutputType = Port80OutputTypes.None;


            bool bMBPnPModeExistAndLocked = false;
            bool bLocked = false;
            Mutex mtxForMBPnPMode = null;
            bool bInitialOwner = false;

            // Records whether WaitOne granted ownership; finally releases the mutex only when this
            // is true, because releasing a mutex the thread does not own throws.
            bool bOwned = false;
            // Out parameters must be assigned before any return; these defaults are what callers
            // see when the call stops before the read.
            pOriginalEnableStatus = false;
            pCurrentPort80OutputType = Port80OutputTypes.None;

            // Only Port80 and TEMPIN1 to TEMPIN3 pass, so VIN0, VIN1 and None are refused here
            // before any mutex or port access, even though ToRegisterValue can encode VIN0 and
            // VIN1.
            if (!CheckSupport(newPort80OutputType))
            {
                return bResult;
            }

            try
            {
                // If a conversion throws, the catch returns false; the ports stay 0, but finally
                // does not use them because bLocked is still false.
                usRegisterPort = System.Convert.ToUInt16(this.RegisterPort);
                usValuePort = System.Convert.ToUInt16(this.ValuePort);

                // Open mutex for MBPnPMode, lock it with timeout
                mtxForMBPnPMode = new Mutex(bInitialOwner, MutexName4MBPnPMode, out bMBPnPModeExistAndLocked);
                // bInitialOwner is always false here, so this condition is always true and the
                // wait always runs. When the timeout runs out the method returns false without
                // touching the ports, and finally releases the mutex only if this thread owns it.
                if (!(bInitialOwner && bMBPnPModeExistAndLocked))
                {
                    try
                    {
                        // Waits at most MutexTimeout4MBPnPMode for any other holder of the same
                        // named mutex, which can be in another process since the mutex is named.
                        bOwned = mtxForMBPnPMode.WaitOne(MutexTimeout4MBPnPMode);
                    }
                    catch (AbandonedMutexException)
                    {
                        // WaitOne throws AbandonedMutexException when the previous owner ended
                        // without releasing; ownership still passes to this thread, so it counts
                        // as a successful wait and is released in finally.
                        bOwned = true;
                    }
                }
                if (!bOwned)
                {
                    // Returning inside try still runs finally, which here only closes the handle
                    // because the mutex is not owned.
                    return bResult;
                }

                // Enter MB PnP Mode
                if (this.TestCode(usRegisterPort, usValuePort, CHIP_ID_REGISTER, "Chip ID"))
                {
                    // bLocked is set only here, so IT87Exit in finally runs only after a matching
                    // IT87Enter; if the chip ID test fails, the read below still goes ahead
                    // without entering the mode.
                    IT87Enter(usRegisterPort);
                    bLocked = true;
                }

                // Read Parallel port special configuration register
                bResult = this.ReadParallelPortSpecialConfigurationRegister(usRegisterPort,
                                                                          usValuePort,
                                                                          out bOldRegisterValue
                                                                          );
                if (!bResult)
                {
                    // A failed read leaves both out parameters at their defaults and skips the
                    // write; finally still exits the mode and releases the mutex.
                    return bResult;
                }

                // The old byte is decoded so that its two-byte bit can be carried unchanged into
                // the new value.
                this.FromRegisterValue(bOldRegisterValue,
                                      out bOldEnablePort80,
                                      out bOldTwoBytePort80Enable,
                                      out oldPort80OutputType
                                      );

                // Assigns the current enable status
                pOriginalEnableStatus = bOldEnablePort80;

                // Assigns the current port 80 output type
                pCurrentPort80OutputType = oldPort80OutputType;


                // Builds the new byte from the old one, so bits 0-2 and the two-byte bit keep
                // their read values; only bit 3 and bits 7-5 take the requested values.
                this.ToRegisterValue(bOldRegisterValue,
                                     bNewEnablePort80Function,
                                     bOldTwoBytePort80Enable,
                                     newPort80OutputType,
                                     out bNewRegisterValue
                                     );


                // Write back to the special configuration register
                bResult = this.WriteParallelPortSpecialConfigurationRegister(usRegisterPort,
                                                                      usValuePort,
                                                                      bNewRegisterValue);
            }
            catch
            {
                // Any exception, from the conversions or the port helpers, turns the result into
                // false; the out parameters keep whatever they held when it was thrown.
                bResult = false;
            }
            finally
            {
                // Exit MB PnP Mode
                if (bLocked)
                {
                    // Leaves configuration mode while the mutex is still held, so another holder
                    // cannot start its own enter sequence while this chip is still in the mode.
                    IT87Exit(usRegisterPort, usValuePort);
                    bLocked = false;
                }
                // CLose mutex for MBPnPMode, and release it
                if (mtxForMBPnPMode != null)
                {
                    if (bOwned)
                        mtxForMBPnPMode.ReleaseMutex();
                    // Closes this call's handle; every public method opens a fresh Mutex on each
                    // call, so no handle is kept between calls.
                    mtxForMBPnPMode.Close();
                    mtxForMBPnPMode = null;
                }
            }

            return bResult;
        }

        /// <summary>
        /// Decodes the enable bit and the output selection into the out parameters with the same
        /// locking and mode sequence, without writing anything back; the decoded two-byte bit is
        /// not passed out.
        /// </summary>
        public override bool ReadPort80OutputSelection(out bool pCurrentEnableStatus,
                                                            out Port80OutputTypes pCurrentPort80OutputType)
        {
            bool bResult = false;

            ushort usRegisterPort = 0;
            ushort usValuePort = 0;
            byte bOldRegisterValue = 0;
            bool bCurrentTwoBytePort80Enable = false;


            bool bMBPnPModeExistAndLocked = false;
            bool bLocked = false;
            Mutex mtxForMBPnPMode = null;
            bool bInitialOwner = false;

            pCurrentEnableStatus = false;
            pCurrentPort80OutputType = Port80OutputTypes.None;
            bool bOwned = false;

            try
            {
                usRegisterPort = System.Convert.ToUInt16(this.RegisterPort);
                usValuePort = System.Convert.ToUInt16(this.ValuePort);

                // Open mutex for MBPnPMode, lock it with timeout
                mtxForMBPnPMode = new Mutex(bInitialOwner, MutexName4MBPnPMode, out bMBPnPModeExistAndLocked);
                if (!(bInitialOwner && bMBPnPModeExistAndLocked))
                {
                    try
                    {
                        bOwned = mtxForMBPnPMode.WaitOne(MutexTimeout4MBPnPMode);
                    }
                    catch (AbandonedMutexException)
                    {
                        bOwned = true;
                    }
                }
                if (!bOwned)
                {
                    return bResult;
                }

                // Enter MB PnP Mode
                if (this.TestCode(usRegisterPort, usValuePort, CHIP_ID_REGISTER, "Chip ID"))
                {
                    IT87Enter(usRegisterPort);
                    bLocked = true;
                }

                this.ReadParallelPortSpecialConfigurationRegister(usRegisterPort, usValuePort, out bOldRegisterValue);

                // Decodes straight into the out parameters, so they are set only when the code
                // reaches this point; earlier exits leave them false and None.
                FromRegisterValue(bOldRegisterValue,
                    out pCurrentEnableStatus,
                    out bCurrentTwoBytePort80Enable,
                    out pCurrentPort80OutputType
                    );
            }
            catch
            {
                bResult = false;
            }
            finally
            {
                // Exit MB PnP Mode
                if (bLocked)
                {
                    IT87Exit(usRegisterPort, usValuePort);
                    bLocked = false;
                }

                // CLose mutex for MBPnPMode, and release it
                if (mtxForMBPnPMode != null)
                {
                    if (bOwned)
                        mtxForMBPnPMode.ReleaseMutex();
                    mtxForMBPnPMode.Close();
                    mtxForMBPnPMode = null;
                }
            }
            return bResult;
        }

        /// <summary>
        /// Returns bit 4 of the configuration byte. False also results from a mutex timeout, a
        /// failed read or an exception, so a cleared bit cannot be told apart from a failure.
        /// </summary>
        public virtual bool IsEnableTwoBytePort80Function()
        {
            bool bIsEnabled = false;

            ushort usRegisterPort = 0;
            ushort usValuePort = 0;
            byte bOldRegisterValue = 0;
            bool bCurrentEnable = false;
            Port80OutputTypes currentPort80OutputType = Port80OutputTypes.None;


            bool bMBPnPModeExistAndLocked = false;
            bool bLocked = false;
            Mutex mtxForMBPnPMode = null;
            bool bInitialOwner = false;
            bool bOwned = false;

            try
            {
                usRegisterPort = System.Convert.ToUInt16(this.RegisterPort);
                usValuePort = System.Convert.ToUInt16(this.ValuePort);

                // Open mutex for MBPnPMode, lock it with timeout
                mtxForMBPnPMode = new Mutex(bInitialOwner, MutexName4MBPnPMode, out bMBPnPModeExistAndLocked);
                if (!(bInitialOwner && bMBPnPModeExistAndLocked))
                {
                    try
                    {
                        bOwned = mtxForMBPnPMode.WaitOne(MutexTimeout4MBPnPMode);
                    }
                    catch (AbandonedMutexException)
                    {
                        bOwned = true;
                    }
                }
                if (!bOwned)
                {
                    return bIsEnabled;
                }

                // Enter MB PnP Mode
                if (this.TestCode(usRegisterPort, usValuePort, CHIP_ID_REGISTER, "Chip ID"))
                {
                    IT87Enter(usRegisterPort);
                    bLocked = true;
                }

                if (this.ReadParallelPortSpecialConfigurationRegister(usRegisterPort, usValuePort, out bOldRegisterValue))
                {
                    // bIsEnabled is passed as the two-byte output, so the decode writes the result
                    // straight into the return value; the other two outputs are discarded.
                    this.FromRegisterValue(bOldRegisterValue,
                        out bCurrentEnable,
                        out bIsEnabled,
                        out currentPort80OutputType
                        );
                }
            }
            catch
            {
                bIsEnabled = false;
            }
            finally
            {
                // Exit MB PnP Mode
                if (bLocked)
                {
                    IT87Exit(usRegisterPort, usValuePort);
                    bLocked = false;
                }

                // CLose mutex for MBPnPMode, and release it
                if (mtxForMBPnPMode != null)
                {
                    if (bOwned)
                        mtxForMBPnPMode.ReleaseMutex();
                    mtxForMBPnPMode.Close();
                    mtxForMBPnPMode = null;
                }
            }

            return bIsEnabled;
        }
        /// <summary>
        /// Convenience overload that discards the original two-byte setting.
        /// </summary>
        public virtual bool EnableTwoBytePort80Function(bool bNewEnableTwoBytePort80)
        {
            bool pbOriginalEnableTwoBytePort80 = false;

            return this.EnableTwoBytePort80Function(bNewEnableTwoBytePort80, out pbOriginalEnableTwoBytePort80);
        }
        /// <summary>
        /// Changes only the two-byte bit: the decoded enable flag and output type are fed back into
        /// ToRegisterValue, so the written byte differs from the read one in bit 4 alone. The out
        /// parameter reports the bit as it was before the call.
        /// </summary>
        public virtual bool EnableTwoBytePort80Function(bool bNewEnableTwoBytePort80, out bool pbOriginalEnableTwoBytePort80)
        {
            bool bResult = false;
            bool bOldEnableStatus = false;
            bool bOldTwoBytePort80Enable = false;
            ushort usRegisterPort = 0;
            ushort usValuePort = 0;
            byte bOldRegisterValue = 0;
            byte bNewRegisterValue = 0;
            Port80OutputTypes currentPort80OutputType = Port80OutputTypes.None;


            bool bMBPnPModeExistAndLocked = false;
            bool bLocked = false;
            Mutex mtxForMBPnPMode = null;
            bool bInitialOwner = false;

            pbOriginalEnableTwoBytePort80 = false;
            bool bOwned = false;

            try
            {
                usRegisterPort = System.Convert.ToUInt16(this.RegisterPort);
                usValuePort = System.Convert.ToUInt16(this.ValuePort);

                // Open mutex for MBPnPMode, lock it with timeout
                mtxForMBPnPMode = new Mutex(bInitialOwner, MutexName4MBPnPMode, out bMBPnPModeExistAndLocked);
                if (!(bInitialOwner && bMBPnPModeExistAndLocked))
                {
                    try
                    {
                        bOwned = mtxForMBPnPMode.WaitOne(MutexTimeout4MBPnPMode);
                    }
                    catch (AbandonedMutexException)
                    {
                        bOwned = true;
                    }
                }
                if (!bOwned)
                {
                    return bResult;
                }

                // Enter MB PnP Mode
                if (this.TestCode(usRegisterPort, usValuePort, CHIP_ID_REGISTER, "Chip ID"))
                {
                    IT87Enter(usRegisterPort);
                    bLocked = true;
                }

                // Read Parallel port special configuration register
                bResult = this.ReadParallelPortSpecialConfigurationRegister(usRegisterPort,
                                                                          usValuePort,
                                                                          out bOldRegisterValue
                                                                          );
                if (!bResult)
                {
                    return bResult;
                }

                this.FromRegisterValue(bOldRegisterValue,
                                      out bOldEnableStatus,
                                      out bOldTwoBytePort80Enable,
                                      out currentPort80OutputType
                                      );

                // Assigns the current enable status
                pbOriginalEnableTwoBytePort80 = bOldTwoBytePort80Enable;

                // Example: bit 4 already set and true requested returns true with no write;
                // finally still exits the mode and releases the mutex.
                if (bNewEnableTwoBytePort80 == bOldTwoBytePort80Enable)
                {
                    // Old value is same as the new one, so need not to update
                    bResult = true;
                    return bResult;
                }

                // Update new enable status
                this.ToRegisterValue(bOldRegisterValue,
                                     bOldEnableStatus,
                                     bNewEnableTwoBytePort80,
                                     currentPort80OutputType,
                                     out bNewRegisterValue
                                     );

                // Write back to the special configuration register
                bResult = this.WriteParallelPortSpecialConfigurationRegister(usRegisterPort,
                                                                              usValuePort,
                                                                              bNewRegisterValue);

            }
            catch
            {
                // An exception after the read leaves the out parameter holding the original bit
                // while the result is false.
                bResult = false;
            }
            finally
            {
                // Exit MB PnP Mode
                if (bLocked)
                {
                    IT87Exit(usRegisterPort, usValuePort);
                    bLocked = false;
                }
                // CLose mutex for MBPnPMode, and release it
                if (mtxForMBPnPMode != null)
                {
                    if (bOwned)
                        mtxForMBPnPMode.ReleaseMutex();
                    mtxForMBPnPMode.Close();
                    mtxForMBPnPMode = null;
                }
            }

            return bResult;
        }

        /// <summary>
        /// Accepts exactly four output types, Port80 and TEMPIN1 to TEMPIN3; every other value,
        /// including VIN0, VIN1 and None, yields false.
        /// </summary>
        private bool CheckSupport(Port80OutputTypes newPort80OutputType)
        {
            bool bSupport = false;

            switch (newPort80OutputType)
            {
                case Port80OutputTypes.Port80:
                    bSupport = true;
                    break;
                case Port80OutputTypes.TEMPIN1:
                    bSupport = true;
                    break;
                case Port80OutputTypes.TEMPIN2:
                    bSupport = true;
                    break;
                case Port80OutputTypes.TEMPIN3:
                    bSupport = true;
                    break;
                case Port80OutputTypes.None:
                default:
                    bSupport = false;
                    break;
            }

            return bSupport;
        }

        /// <summary>
        /// Rewrites bit 3, bit 4 and bits 7-5 of the source byte and keeps bits 0-2. Example:
        /// source 0x25 with enable true, two-byte false and TEMPIN2 gives 0x25 | 0x08 = 0x2D, then
        /// &amp; 0xEF = 0x2D, then &amp; 0x1F = 0x0D, then | 0x80 = 0x8D. It always returns true.
        /// </summary>
        private bool ToRegisterValue(byte sourceRegisterValue,
                                     bool bNewEnablePort80Function,
                                    bool bNewTwoBytesPort80Enable,
                                    Port80OutputTypes newPort80OutputType,
                                    out byte pDestinationRegisterValue)
        {
            byte bSource = 0;
            byte bDestination = 0;

            pDestinationRegisterValue = 0;

            bSource = sourceRegisterValue;
            if (!bNewEnablePort80Function)
            {
                // to disable port 80 function
                bDestination = System.Convert.ToByte(bSource & 0xF7);
            }
            else
            {
                // to enable port 80 function
                bDestination = System.Convert.ToByte(bSource | 0x08);
            }

            // Each stage starts from the previous stage's result, so the bit 3 change survives the
            // bit 4 step.
            bSource = bDestination;
            if (!bNewTwoBytesPort80Enable)
            {
                // to disable two byte port 80 function
                bDestination = System.Convert.ToByte(bSource & 0xEF);
            }
            else
            {
                // to enable two byte port 80 function
                bDestination = System.Convert.ToByte(bSource | 0x10);
            }

            // For each listed type, the mask 0x1F clears the top three bits and the type's code is
            // ORed in: Port80 000b, TEMPIN1 010b, VIN0 011b, TEMPIN2 100b, VIN1 101b, TEMPIN3
            // 110b. None matches no case, so bits 7-5 stay as they were in the source.
            switch (newPort80OutputType)
            {
                case Port80OutputTypes.Port80:
                    bDestination = System.Convert.ToByte(bDestination & 0x1F);
                    break;
                case Port80OutputTypes.TEMPIN1:
                    bDestination = System.Convert.ToByte(bDestination & 0x1F);
                    bDestination = System.Convert.ToByte(bDestination | 0x40);
                    break;
                case Port80OutputTypes.TEMPIN2:
                    bDestination = System.Convert.ToByte(bDestination & 0x1F);
                    bDestination = System.Convert.ToByte(bDestination | 0x80);
                    break;
                case Port80OutputTypes.TEMPIN3:
                    bDestination = System.Convert.ToByte(bDestination & 0x1F);
                    bDestination = System.Convert.ToByte(bDestination | 0xC0);
                    break;
                case Port80OutputTypes.VIN0:
                    bDestination = System.Convert.ToByte(bDestination & 0x1F);
                    bDestination = System.Convert.ToByte(bDestination | 0x60);
                    break;
                case Port80OutputTypes.VIN1:
                    bDestination = System.Convert.ToByte(bDestination & 0x1F);
                    bDestination = System.Convert.ToByte(bDestination | 0xA0);
                    break;
            }

            pDestinationRegisterValue = bDestination;

            return true;
        }

        /// <summary>
        /// Decodes the same bits that ToRegisterValue writes, so a decode followed by an encode
        /// with the same values rebuilds the byte exactly. It always returns true.
        /// </summary>
        private bool FromRegisterValue(byte sourceRegisterValue,
                                      out bool pbCurrentEnablePort80Function,
                                    out bool pbCurrentTwoBytesPort80Enable,
                                    out Port80OutputTypes pCurrentPort80OutputType)
        {
            int temp = 0;

            pbCurrentEnablePort80Function = false;
            pbCurrentTwoBytesPort80Enable = false;
            pCurrentPort80OutputType = Port80OutputTypes.None;

            // For a zero byte both flags stay false, which the masks would give anyway, so these
            // checks only short-cut that case.
            if (sourceRegisterValue > 0)
            {
                pbCurrentEnablePort80Function = ((sourceRegisterValue & 0x08) == 0x08);
            }

            if (sourceRegisterValue > 0)
            {
                pbCurrentTwoBytesPort80Enable = ((sourceRegisterValue & 0x10) == 0x10);
            }

            // Keeps bits 7-5 and shifts them down into the range 0 to 7; for example, 0x8D & 0xE0
            // = 0x80, and 0x80 >> 5 = 4, which maps to TEMPIN2.
            temp = (sourceRegisterValue & 0xE0) >> 5;

            switch (temp)
            {
                case 0x00: // 000b, Port 80
                    pCurrentPort80OutputType = Port80OutputTypes.Port80;
                    break;
                case 0x02: // 010b, TEMPIN1
                    pCurrentPort80OutputType = Port80OutputTypes.TEMPIN1;
                    break;
                case 0x04: // 100b, TEMPIN2
                    pCurrentPort80OutputType = Port80OutputTypes.TEMPIN2;
                    break;
                case 0x06: // 110b, TEMPIN3
                    pCurrentPort80OutputType = Port80OutputTypes.TEMPIN3;
                    break;
                case 0x03: // 011b, VIN0
                    pCurrentPort80OutputType = Port80OutputTypes.VIN0;
                    break;
                case 0x05: // 101b, VIN1
                    pCurrentPort80OutputType = Port80OutputTypes.VIN1;
                    break;
                // Codes 001b and 111b have no type here and decode as None. ToRegisterValue then
                // leaves those bits unchanged, so a two-byte update preserves them.
                default: // None
                    pCurrentPort80OutputType = Port80OutputTypes.None;
                    break;
            }

            return true;
        }
    }
}
