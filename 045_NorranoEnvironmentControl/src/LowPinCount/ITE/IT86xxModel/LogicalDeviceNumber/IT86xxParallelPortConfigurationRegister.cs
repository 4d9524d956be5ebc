/*
 * Reads and changes the Port 80 output selection in the parallel-port special configuration
 * register of IT86xx parts. In this layout the register also carries a two-byte Port 80 flag and a
 * three-bit output-type field. Each public operation takes the named PnP-mode mutex from the base
 * class, and enters configuration mode when the chip ID word reads 0xFFFF. It then reads the
 * register through the base helpers, decodes it with FromRegisterValue, and re-encodes and writes
 * it with ToRegisterValue. In a finally block it exits configuration mode and releases the mutex.
 * The base class's convenience overloads reach the two overrides here through virtual dispatch, so
 * they also use this wider field layout.
 */
using System;


using Norrano.NativeFunctions;
using Norrano.ComputerSystemHardware;
using Norrano.EnvironmentControl.LowPinCount.ITE.LogicalDeviceNumber;

using System.Threading;


namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT86xxModel.LogicalDeviceNumber
{
    /// <summary>
    /// Bit layout used here: bit 3 is the Port 80 enable, bit 4 the two-byte enable and bits 7..5
    /// the output type. Bits 2..0 are carried over unchanged from the value read.
    /// </summary>
    class IT86xxParallelPortConfigurationRegister : Norrano.EnvironmentControl.LowPinCount.ITE.LogicalDeviceNumber.ParallelPortConfigurationRegister
    {
        /// <summary>
        /// Rewrites the enable bit and the output-type field and keeps the two-byte bit as read;
        /// the out values report the state before the write. Returns false for an unsupported type,
        /// a mutex timeout, a failed read or any exception. The out values are only filled once the
        /// read has succeeded.
        /// </summary>
        public override bool EnablePort80Function(bool bNewEnablePort80Function, 
                                                  Port80OutputTypes newPort80OutputType, 
                                                  out bool pOriginalEnableStatus, 
                                                  out Port80OutputTypes pCurrentPort80OutputType)
        {
            bool bOperationSucc = false;

            UInt16 registerPort = 0;
            UInt16 valuePort    = 0;
            byte   readValue    = 0;
            byte   toValue      = 0;

            Boolean bCurrEnablePort80Function = false;
            Boolean bBothPort80Output = false;
            Norrano.EnvironmentControl.LowPinCount.Port80OutputTypes currPort80OutputType
                                              = Port80OutputTypes.None;
            string str_ = string.Empty;

            bool bChipIdTestSucc = false;
            bool bEnterITE       = false;
            
            bool bNewTmpExistAndCreated     = false;
            Mutex mutexMBPnPMode            = null;
            
            pOriginalEnableStatus           = false;
            pCurrentPort80OutputType        = Port80OutputTypes.None;


            // Only Port80 and TEMPIN1..3 pass. VIN0, VIN1 and None are rejected here before any
            // port access, even though ToRegisterValue can encode VIN0 and VIN1.
            bOperationSucc = this.CheckSupport(newPort80OutputType);
            if (!bOperationSucc)
            {
                return bOperationSucc;
            }

            try
            {
                registerPort = Convert.ToUInt16(this.RegisterPort);
                valuePort    = Convert.ToUInt16(this.ValuePort);

                // With initiallyOwned true, ownership is only granted when this call creates the
                // named mutex. Otherwise the thread must wait, up to MutexTimeout4MBPnPMode (800
                // ms by default), before touching the ports.
                mutexMBPnPMode = new System.Threading.Mutex(true, this.MutexName4MBPnPMode, out bNewTmpExistAndCreated);
                if (!bNewTmpExistAndCreated)
                {
                    if (!mutexMBPnPMode.WaitOne(this.MutexTimeout4MBPnPMode))
                    {
                        // Nulling the reference on timeout keeps the finally block from releasing
                        // a mutex this thread does not own.
                        mutexMBPnPMode = null;
                        bOperationSucc = false;
                        return bOperationSucc;
                    }
                }

                // The enter sequence is only sent when the two chip ID bytes read back as 0xFFFF.
                // bEnterITE records this so the finally block sends the matching exit.
                bChipIdTestSucc = this.TestCode(registerPort, valuePort, 
                                  (Byte)ParallelPortConfigurationRegister.CHIP_ID_REGISTER, 
                                  "Chip ID");
                if (bChipIdTestSucc)
                {
                    this.IT87Enter(registerPort);
                    bEnterITE = true;
                }
                
                bOperationSucc = this.ReadParallelPortSpecialConfigurationRegister(registerPort, 
                                                                                    valuePort,
                                                                                    out readValue);
                // An early return here still runs the finally block, so configuration mode is
                // exited and the mutex released.
                if (!bOperationSucc)
                {
                    return bOperationSucc;
                }

                // bBothPort80Output carries the current two-byte flag into ToRegisterValue, so
                // this call leaves bit 4 as it was.
                this.FromRegisterValue(readValue, out bCurrEnablePort80Function, out bBothPort80Output, out currPort80OutputType);

                pOriginalEnableStatus    = bCurrEnablePort80Function;
                pCurrentPort80OutputType = currPort80OutputType;

                this.ToRegisterValue(readValue, bNewEnablePort80Function, bBothPort80Output, newPort80OutputType, out toValue);

                // The write helper skips the port write when the register already holds toValue,
                // and it still reports success.
                bOperationSucc = this.WriteParallelPortSpecialConfigurationRegister(registerPort, 
                                                                                     valuePort, 
                                                                                     toValue);
            }
            catch
            {
                // Any exception becomes a false result, including OverflowException from
                // Convert.ToUInt16 when a port number is outside 0..65535.
                bOperationSucc = false;
            }
            finally
            {
                // Exit comes before the PnP-mode mutex is released, so the whole enter-to-exit
                // sequence stays under that lock.
                if (bEnterITE)
                {
                    this.IT87Exit(registerPort, valuePort);
                    bEnterITE = false;
                }

                if (mutexMBPnPMode != null)
                {
                    mutexMBPnPMode.ReleaseMutex();
                }
            }

            return bOperationSucc;
        }

        /// <summary>
        /// Reports the enable bit and the output type, including VIN0, VIN1 and None, which only
        /// this layout can decode. The read result is not checked before decoding. After a failed
        /// read, readValue stays 0, the outs decode as disabled and Port80, and the method returns
        /// false. Callers must check the return value before trusting the outs.
        /// </summary>
        public override bool ReadPort80OutputSelection(out bool pCurrentEnableStatus, out Port80OutputTypes pCurrentPort80OutputType)
        {
            bool bOperationSucc = false;
            UInt16 registerPort = 0;
            UInt16 valuePort    = 0;
            byte   readValue    = 0;

            Boolean bBothPort80Output       = false;
            String  str_ = string.Empty;

            bool bChipIdTestSucc = false;
            bool bEnterITE       = false;
            
            bool bNewTmpExistAndCreated     = false;
            Mutex mutexMBPnPMode            = null;
            
            pCurrentEnableStatus     = false;
            pCurrentPort80OutputType = Port80OutputTypes.None;

            try
            {
                registerPort = Convert.ToUInt16(this.RegisterPort);
                valuePort    = Convert.ToUInt16(this.ValuePort);

                mutexMBPnPMode = new System.Threading.Mutex(true, this.MutexName4MBPnPMode, out bNewTmpExistAndCreated);
                if (!bNewTmpExistAndCreated)
                {
                    if (!mutexMBPnPMode.WaitOne(this.MutexTimeout4MBPnPMode))
                    {
                        mutexMBPnPMode = null;
                        return bOperationSucc;
                    }
                }

                bChipIdTestSucc = this.TestCode(registerPort, valuePort, 
                                  (Byte)ParallelPortConfigurationRegister.CHIP_ID_REGISTER, 
                                  "Chip ID");
                if (bChipIdTestSucc)
                {
                    this.IT87Enter(registerPort);
                    bEnterITE = true;
                }
                
                bOperationSucc = this.ReadParallelPortSpecialConfigurationRegister(registerPort, 
                                                                                    valuePort,
                                                                                    out readValue);

                this.FromRegisterValue(readValue, out pCurrentEnableStatus, out bBothPort80Output, out pCurrentPort80OutputType);
            }
            catch
            {
                bOperationSucc = false;
            }
            finally
            {
                if (bEnterITE)
                {
                    this.IT87Exit(registerPort, valuePort);
                    bEnterITE = false;
                }

                if (mutexMBPnPMode != null)
                {
                    mutexMBPnPMode.ReleaseMutex();
                }
            }

            return bOperationSucc;
        }

        /// <summary>
        /// Returns only the two-byte flag (bit 4). A mutex timeout, a failed read or an exception
        /// yields false, which callers cannot tell apart from the flag being clear.
        /// </summary>
        public virtual bool IsEnableTwoBytePort80Function()
        {
            Boolean bSourceEnablePort80Fun     = false;
            Boolean bSourceEnableTwoBytePort80 = false;

            UInt16 registerPort = 0;
            UInt16 valuePort    = 0;
            byte readValue      = 0;
            
            Port80OutputTypes currPort80OutputType = Port80OutputTypes.None;
            string str_ = string.Empty;

            bool bChipIdTestSucc = false;
            bool bEnterITE       = false;
            

            bool bNewTmpExistAndCreated     = false;
            Mutex mutexMBPnPMode            = null;

            try
            {
                registerPort = Convert.ToUInt16(this.RegisterPort);
                valuePort    = Convert.ToUInt16(this.ValuePort);

                mutexMBPnPMode = new System.Threading.Mutex(true, this.MutexName4MBPnPMode, out bNewTmpExistAndCreated);
                if (!bNewTmpExistAndCreated)
                {
                    if (!mutexMBPnPMode.WaitOne(this.MutexTimeout4MBPnPMode))
                    {
                        mutexMBPnPMode = null;
                        return bSourceEnableTwoBytePort80;
                    }
                }

                bChipIdTestSucc = this.TestCode(registerPort, valuePort, 
                                  (Byte)ParallelPortConfigurationRegister.CHIP_ID_REGISTER, 
                                  "Chip ID");
                if (bChipIdTestSucc)
                {
                    this.IT87Enter(registerPort);
                    bEnterITE = true;
                }

                if (this.ReadParallelPortSpecialConfigurationRegister(registerPort, valuePort, out readValue))
                {
                    this.FromRegisterValue(readValue, out bSourceEnablePort80Fun, out bSourceEnableTwoBytePort80, out currPort80OutputType);
                }
            }
            catch
            {
                bSourceEnableTwoBytePort80 = false;
            }
            finally
            {
                if (bEnterITE)
                {
                    this.IT87Exit(registerPort, valuePort);
                    bEnterITE = false;
                }

                if (mutexMBPnPMode != null)
                {
                    mutexMBPnPMode.ReleaseMutex();
                }
            }

            return bSourceEnableTwoBytePort80;
        }

        /// <summary>
        /// Convenience overload that discards the previous two-byte state.
        /// </summary>
        public virtual bool EnableTwoBytePort80Function(bool bNewEnableTwoBytePort80)
        {
            Boolean bOperationSucc = false;
            Boolean pbOriginalEnableTwoBytePort80 = false;

            bOperationSucc = this.EnableTwoBytePort80Function(bNewEnableTwoBytePort80, out pbOriginalEnableTwoBytePort80);

            return bOperationSucc;
        }
        
        /// <summary>
        /// Changes only bit 4; the enable bit and output type are taken from the register as read
        /// and written back unchanged. There is no support check here, so a current VIN0 or VIN1
        /// selection is re-encoded as it is. A type that decodes as None falls to the default case
        /// of ToRegisterValue and keeps its original bits.
        /// </summary>
        public virtual bool EnableTwoBytePort80Function(bool bNewEnableTwoBytePort80, out bool pbOriginalEnableTwoBytePort80)
        {
            Boolean bOperationSucc                  = false;

            Boolean bSourceEnablePort80Fun          = false;
            Boolean bSourceEnableTwoBytePort80      = false;

            UInt16 registerPort = 0;
            UInt16 valuePort    = 0;

            byte readValue      = 0;
            byte toValue        = 0;

            Port80OutputTypes currPort80OutputType = Port80OutputTypes.None;
            string str_ = string.Empty;

            bool bChipIdTestSucc = false;
            bool bEnterITE       = false;
            

            bool bNewTmpExistAndCreated     = false;
            Mutex mutexMBPnPMode            = null;

            pbOriginalEnableTwoBytePort80 = false;

            try
            {
                registerPort = Convert.ToUInt16(this.RegisterPort);
                valuePort    = Convert.ToUInt16(this.ValuePort);

                mutexMBPnPMode = new System.Threading.Mutex(true, this.MutexName4MBPnPMode, out bNewTmpExistAndCreated);
                if (!bNewTmpExistAndCreated)
                {
                    if (!mutexMBPnPMode.WaitOne(this.MutexTimeout4MBPnPMode))
                    {
                        mutexMBPnPMode = null;
                        return bOperationSucc;
                    }
                }

                bChipIdTestSucc = this.TestCode(registerPort, valuePort,
                                  (Byte)ParallelPortConfigurationRegister.CHIP_ID_REGISTER,
                                  "Chip ID");
                if (bChipIdTestSucc)
                {
                    this.IT87Enter(registerPort);
                    bEnterITE = true;
                }

                bOperationSucc = this.ReadParallelPortSpecialConfigurationRegister(registerPort, valuePort, out readValue);
                if (!bOperationSucc)
                {
                    return bOperationSucc;
                }

                this.FromRegisterValue(readValue, out bSourceEnablePort80Fun, out bSourceEnableTwoBytePort80, out currPort80OutputType);

                pbOriginalEnableTwoBytePort80 = bSourceEnableTwoBytePort80;

                // When the flag already has the requested value, nothing is written and the call
                // succeeds. The finally block still exits configuration mode.
                if (bNewEnableTwoBytePort80 == bSourceEnableTwoBytePort80)
                {
                    bOperationSucc = true;
                    return bOperationSucc;
                }

                this.ToRegisterValue(readValue, bSourceEnablePort80Fun, bNewEnableTwoBytePort80, currPort80OutputType, out toValue);

                bOperationSucc = this.WriteParallelPortSpecialConfigurationRegister(registerPort, valuePort, toValue);
            }
            catch
            {
                bOperationSucc = false;
            }
            finally
            {
                if (bEnterITE)
                {
                    this.IT87Exit(registerPort, valuePort);
                    bEnterITE = false;
                }

                if (mutexMBPnPMode != null)
                {
                    mutexMBPnPMode.ReleaseMutex();
                }
            }

            return bOperationSucc;
        }

        #region Vars and Methods

        /// <summary>
        /// Whitelist of output types the enable path accepts; every other enum value returns false.
        /// </summary>
        private Boolean CheckSupport(Port80OutputTypes newPort80OutputType)
        {
            Boolean bSupport = false;

            switch (newPort80OutputType)
            {
                case Port80OutputTypes.Port80:
                case Port80OutputTypes.TEMPIN1:
                case Port80OutputTypes.TEMPIN2:
                case Port80OutputTypes.TEMPIN3:
                    bSupport = true;
                    break;
                default:
                    bSupport = false;
                    break;
            }

            return bSupport;
        }

        /// <summary>
        /// Builds the new byte by setting or clearing bit 3 for the enable and bit 4 for the
        /// two-byte flag, then clearing bits 7..5 and OR-ing in the type code. Example: source
        /// 0x01, enable true, two-byte false, TEMPIN3. 0x01|0x08 = 0x09; clearing bit 4 and bits
        /// 7..5 leaves 0x09; 0x09|0xC0 = 0xC9. Always returns true.
        /// </summary>
        private Boolean ToRegisterValue(Byte sourceRegisterValue, 
                                        Boolean bNewEnablePort80Function,
                                        Boolean bNewTwoBytesPort80Enable,
                                        Port80OutputTypes newPort80OutputType, 
                                        out Byte pDestinationRegisterValue)
        {
            Boolean bOperationSucc = false;

            Byte sourceVal = 0;
            Byte tempVal1  = 0;
            Byte tempVal2  = 0;

            pDestinationRegisterValue = 0;

            sourceVal = sourceRegisterValue;

            if (!bNewEnablePort80Function)
            {
                // The byte is promoted to int and ~0x08 is a negative int, but the AND keeps the
                // result in 0..255, so Convert.ToByte does not overflow.
                tempVal2 = Convert.ToByte(sourceVal & (~0x08));
            }
            else
            {
                tempVal2 = Convert.ToByte(sourceVal | 0x08);
            }

            sourceVal = tempVal2;

            if (!bNewTwoBytesPort80Enable)
            {
                tempVal2 = Convert.ToByte(sourceVal & (~0x10));
            }
            else
            {
                tempVal2 = Convert.ToByte(sourceVal | 0x10);
            }

            // Codes written to bits 7..5: Port80 0, TEMPIN1 2 (0x40), VIN0 3 (0x60), TEMPIN2 4
            // (0x80), VIN1 5 (0xA0), TEMPIN3 6 (0xC0).
            switch (newPort80OutputType)
            {
                case Port80OutputTypes.Port80:
                    tempVal1 = tempVal2;
                    tempVal2 = Convert.ToByte(tempVal1 & (~0xE0));
                    break;
                case Port80OutputTypes.TEMPIN1:
                    tempVal1 = tempVal2;
                    tempVal2 = Convert.ToByte(tempVal1 & (~0xE0));
                    tempVal1 = tempVal2;
                    tempVal2 = Convert.ToByte(tempVal1 | 0x40);
                    break;
                case Port80OutputTypes.TEMPIN2:
                    tempVal1 = tempVal2;
                    tempVal2 = Convert.ToByte(tempVal1 & (~0xE0));
                    tempVal1 = tempVal2;
                    tempVal2 = Convert.ToByte(tempVal1 | 0x80);
                    break;
                case Port80OutputTypes.TEMPIN3:
                    tempVal1 = tempVal2;
                    tempVal2 = Convert.ToByte(tempVal1 & (~0xE0));
                    tempVal1 = tempVal2;
                    tempVal2 = Convert.ToByte(tempVal1 | 0xC0);
                    break;
                case Port80OutputTypes.VIN0:
                    tempVal1 = tempVal2;
                    tempVal2 = Convert.ToByte(tempVal1 & (~0xE0));
                    tempVal1 = tempVal2;
                    tempVal2 = Convert.ToByte(tempVal1 | 0x60);
                    break;
                case Port80OutputTypes.VIN1:
                    tempVal1 = tempVal2;
                    tempVal2 = Convert.ToByte(tempVal1 & (~0xE0));
                    tempVal1 = tempVal2;
                    tempVal2 = Convert.ToByte(tempVal1 | 0xA0);
                    break;
                // Any other type, such as None, leaves bits 7..5 as they were in the source byte.
                default:
                    break;

            }
            pDestinationRegisterValue = tempVal2;

            bOperationSucc = true;

            return bOperationSucc;
        }

        /// <summary>
        /// Inverse of ToRegisterValue for this layout. Example: 0xC9 has bit 3 set (enabled) and
        /// bit 4 clear, and (0xC9 &amp; 0xE0) &gt;&gt; 5 = 6, which maps to TEMPIN3. Field codes 1
        /// and 7 have no case and decode as None.
        /// </summary>
        private Boolean FromRegisterValue(Byte sourceRegisterValue, 
                                          out Boolean pbCurrentEnablePort80Function, 
                                          out Boolean pbCurrentTwoBytesPort80Enable, 
                                          out Port80OutputTypes pCurrentPort80OutputType)
        {
            Boolean bOperationSucc = false;
            int readOut = 0;

            pbCurrentEnablePort80Function = false;
            pbCurrentTwoBytesPort80Enable = false;
            pCurrentPort80OutputType      = Port80OutputTypes.None;

            // A zero byte skips the bit tests and decodes as both flags false with type Port80,
            // the same result the tests would give.
            if (0 != sourceRegisterValue)
            {
                pbCurrentEnablePort80Function = ((sourceRegisterValue & 0x08) == 0x08);
                pbCurrentTwoBytesPort80Enable = ((sourceRegisterValue & 0x10) == 0x10);
                readOut = (sourceRegisterValue & 0xE0) >> 5;
            }

            switch (readOut)
            {
                case 0x0:
                    pCurrentPort80OutputType = Port80OutputTypes.Port80;
                    break;
                case 0x2:
                    pCurrentPort80OutputType = Port80OutputTypes.TEMPIN1;
                    break;
                case 0x4:
                    pCurrentPort80OutputType = Port80OutputTypes.TEMPIN2;
                    break;
                case 0x6:
                    pCurrentPort80OutputType = Port80OutputTypes.TEMPIN3;
                    break;
                case 0x3:
                    pCurrentPort80OutputType = Port80OutputTypes.VIN0;
                    break;
                case 0x5:
                    pCurrentPort80OutputType = Port80OutputTypes.VIN1;
                    break;
                default:
                    pCurrentPort80OutputType = Port80OutputTypes.None;
                    break;
            }

            bOperationSucc = true;

            return bOperationSucc;
        }
        #endregion
    }
}
