/*
 * Reads and writes the Port 80 output selection held in the parallel-port special configuration
 * register, index 0xF0 of logical device 3, of an ITE Super I/O. In this layout bit 3 is the
 * enable and bits 7..6 select the output type. The public overloads funnel into the virtual
 * four-argument EnablePort80Function and the two-output ReadPort80OutputSelection, so a subclass
 * that overrides those two changes every overload. Both core methods serialise on a named PnP-mode
 * mutex and enter configuration mode when the chip ID test passes. They then select the logical
 * device and access the register through SuperIO's byte helpers, exiting and releasing the mutex
 * in finally.
 */
using System;
using System.Linq;


using Norrano.NativeFunctions;
using Norrano.ComputerSystemHardware;

using System.Threading;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.LogicalDeviceNumber
{
    class ParallelPortConfigurationRegister : Norrano.EnvironmentControl.LowPinCount.SuperIO
    {
        /// <summary>
        /// Register indices used on the index/data port pair: the chip ID word at 0x20 (read
        /// together with 0x21), logical device 3, and the special register 0xF0 within that device.
        /// </summary>
        protected const System.Byte CHIP_ID_REGISTER                               = 0x20;
        protected const System.Byte IT87_CHIP_VERSION_REGISTER                     = 0x22;
        protected const System.Byte IT87_PARALLEL_PORT_CONFIGURATION_REGISTERS_LDN = 0x03;
        protected const System.Byte IT87_PARALLEL_PORT_SPECIAL_CONFIGURATION_REGISTER
                                                                                   = 0xF0;

        /// <summary>
        /// Defaults to index port 0x2E and data port 0x2F. IT87Enter only has enter sequences for
        /// index ports 0x2E and 0x4E.
        /// </summary>
        public ParallelPortConfigurationRegister()
            : this(0x2e, 0x2f)
        {

        }

        /// <summary>
        /// Stores the port pair, fixes LDN to 3, and sets the PnP-mode mutex name and its 800 ms
        /// wait. Every register operation reads these values.
        /// </summary>
        public ParallelPortConfigurationRegister(int newRegisterPort, int newValuePort)
        {
            this.RegisterPort = newRegisterPort;
            this.ValuePort    = newValuePort;

            this.LDN = (int)ParallelPortConfigurationRegister.IT87_PARALLEL_PORT_CONFIGURATION_REGISTERS_LDN;

            this.MutexName4MBPnPMode      = "MBPnPModeMutex";
            this.MutexTimeout4MBPnPMode   = TimeSpan.FromMilliseconds(800);
        }
        
        /// <summary>
        /// Gets/Sets the value of the index of the SuperIO to select.
        /// </summary>
        public int RegisterPort
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/Sets the value of indexed register of the SuperIO.
        /// </summary>
        public int ValuePort
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the value of logical device number (LDN).
        /// </summary>
        public Int32 LDN
        {
            get;
            private set;
        }

        /// <summary>
        /// The name of the motherboard PnP mode mutex.
        /// (Default MBPnPModeMutex.)
        /// </summary>
        public String MutexName4MBPnPMode
        {
            get;
            protected set;
        }

        /// <summary>
        /// The timeout of the timeout for waiting the motherboard PnP mode mutex.
        /// (Default 800 ms.)
        /// </summary>
        public TimeSpan MutexTimeout4MBPnPMode
        {
            get;
            protected set;
        }

        /// <summary>
        /// Goes through the virtual ReadPort80OutputSelection, so a subclass override supplies the
        /// value. A failure returns false, the same as a disabled function.
        /// </summary>
        public virtual Boolean IsEnablePort80Function()
        {
            Boolean bCurrEnablePort80Function = false;
            Port80OutputTypes currPort80OutputType = Port80OutputTypes.None;

            if (!this.ReadPort80OutputSelection(out bCurrEnablePort80Function, out currPort80OutputType))
            {
                return bCurrEnablePort80Function;
            }

            return bCurrEnablePort80Function;
        }

        /// <summary>
        /// Changes only the enable state and keeps the current output type. It reads the state
        /// first and returns true without writing if it already matches; otherwise it passes the
        /// output type it read back in. If that type fails the support check, the write path
        /// returns false; this can happen with a subclass that decodes VIN0, VIN1 or None.
        /// </summary>
        public virtual Boolean EnablePort80Function(Boolean bNewEnablePort80Function)
        {
            bool bOperationSucc                        = false;
            bool bCurrOriginalEnablePort80Function     = false;
            Port80OutputTypes currOriginalPort80Output = Port80OutputTypes.None;
            bool bNewOriginalEnablePort80Function      = false;
            Port80OutputTypes newOriginalPort80Output  = Port80OutputTypes.None;

            bOperationSucc = this.ReadPort80OutputSelection(out bCurrOriginalEnablePort80Function, out currOriginalPort80Output);
            if (!bOperationSucc)
            {
                return bOperationSucc;
            }

            if (bCurrOriginalEnablePort80Function == bNewEnablePort80Function)
            {
                bOperationSucc = true;
                return bOperationSucc;
            }

            bOperationSucc = this.EnablePort80Function(bNewEnablePort80Function, currOriginalPort80Output, out bNewOriginalEnablePort80Function, out newOriginalPort80Output);
            if (!bOperationSucc)
            {
                return bOperationSucc;
            }

            return bOperationSucc;
        }

        /// <summary>
        /// Wrapper that drops the previous state reported by the four-argument overload.
        /// </summary>
        public virtual bool EnablePort80Function(bool bNewEnablePort80Function, Port80OutputTypes newPort80OutputType)
        {
            bool bOperationSucc                    = false;
            bool pBothEnablePort80Function         = false;
            Norrano.EnvironmentControl.LowPinCount.Port80OutputTypes pBothPort80OutputType
                                                   = Port80OutputTypes.None;

            bOperationSucc = this.EnablePort80Function(bNewEnablePort80Function, newPort80OutputType, out pBothEnablePort80Function, out pBothPort80OutputType);
            if (!bOperationSucc)
            {
                return bOperationSucc;
            }

            return bOperationSucc;
        }

        /// <summary>
        /// Core write path: validates the type, takes the PnP-mode mutex, reads register 0xF0,
        /// records the old enable bit and type in the outs, then re-encodes and writes. Returns
        /// false on an unsupported type, a mutex timeout, a failed read or an exception.
        /// </summary>
        public virtual bool EnablePort80Function(bool bNewEnablePort80Function, 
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
            Norrano.EnvironmentControl.LowPinCount.Port80OutputTypes currPort80OutputType
                                              = Port80OutputTypes.None;
            string str_ = string.Empty;

            bool bChipIdTestSucc = false;
            bool bEnterITE       = false;
            
            bool bNewTmpExistAndCreated     = false;
            Mutex mutexMBPnPMode            = null;
            
            pOriginalEnableStatus           = false;
            pCurrentPort80OutputType        = Port80OutputTypes.None;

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
                // mutex. For an existing mutex the thread waits up to MutexTimeout4MBPnPMode.
                mutexMBPnPMode = new System.Threading.Mutex(true, this.MutexName4MBPnPMode, out bNewTmpExistAndCreated);
                if (!bNewTmpExistAndCreated)
                {
                    if (!mutexMBPnPMode.WaitOne(this.MutexTimeout4MBPnPMode))
                    {
                        // On timeout the handle is closed and nulled, so the finally block does
                        // not try to release a mutex this thread never acquired.
                        mutexMBPnPMode.Close();
                        mutexMBPnPMode = null;
                        return false;
                    }
                }

                // The enter sequence is sent only when the chip ID word reads 0xFFFF. bEnterITE
                // pairs it with IT87Exit in finally.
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
                if (!bOperationSucc)
                {
                    return bOperationSucc;
                }

                // The previous state goes to the outs before the write, so callers learn what was
                // replaced.
                this.FromRegisterValue(readValue, out bCurrEnablePort80Function, out currPort80OutputType);

                pOriginalEnableStatus    = bCurrEnablePort80Function;
                pCurrentPort80OutputType = currPort80OutputType;

                this.ToRegisterValue(readValue, bNewEnablePort80Function, newPort80OutputType, out toValue);

                bOperationSucc = this.WriteParallelPortSpecialConfigurationRegister(registerPort, 
                                                                                     valuePort, 
                                                                                     toValue);
            }
            catch
            {
                // Exceptions become false, such as OverflowException from Convert.ToUInt16 for a
                // port outside 0..65535.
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
        /// Overload that drops the enable flag.
        /// </summary>
        public virtual bool ReadPort80OutputSelection(out Port80OutputTypes pCurrentPort80OutputType)
        {
            bool bOperationSucc = false;
            Boolean bCurrEnablePort80Function = false;

            bOperationSucc = this.ReadPort80OutputSelection(out bCurrEnablePort80Function,
                                                            out pCurrentPort80OutputType);
            return bOperationSucc;
        }

        /// <summary>
        /// Core read path. The read result is not checked before decoding: after a failed read,
        /// readValue is 0 and the outs decode as disabled and Port80 while the method returns
        /// false. Only the return value tells whether the outs are real.
        /// </summary>
        public virtual bool ReadPort80OutputSelection(out bool pCurrentEnableStatus, out Port80OutputTypes pCurrentPort80OutputType)
        {
            bool bOperationSucc = false;
            UInt16 registerPort = 0;
            UInt16 valuePort    = 0;
            byte   readValue    = 0;

            String str_ = string.Empty;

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
                        mutexMBPnPMode.Close();
                        mutexMBPnPMode = null;
                        return false;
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

                this.FromRegisterValue(readValue, out pCurrentEnableStatus, out pCurrentPort80OutputType);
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
        /// Selects logical device 3 through register 0x07, then reads index 0xF0 from the data
        /// port. SuperIO's ReadByte catches its own exceptions and returns 0, so a failing port
        /// read can still come back as success with value 0. Only exceptions here, such as port
        /// conversion overflow, give false.
        /// </summary>
        protected bool ReadParallelPortSpecialConfigurationRegister(int targetRegisterPort, int targetValuePort, out byte pCurrentRegisterValue)
        {
            bool bOperationSucc   = false;

            UInt16 registerPort   = 0;
            UInt16 valuePort      = 0;
            byte   readRegValue   = 0;

            pCurrentRegisterValue = 0;

            try
            {
                registerPort = Convert.ToUInt16(targetRegisterPort);
                valuePort    = Convert.ToUInt16(targetValuePort);

                this.Select(registerPort, valuePort, (Byte)ParallelPortConfigurationRegister.IT87_PARALLEL_PORT_CONFIGURATION_REGISTERS_LDN);

                readRegValue = this.ReadByte(registerPort, 
                                             valuePort,
                                             (Byte)ParallelPortConfigurationRegister.IT87_PARALLEL_PORT_SPECIAL_CONFIGURATION_REGISTER);

                pCurrentRegisterValue = readRegValue;

                bOperationSucc = true;
            }
            catch
            {
                bOperationSucc = false;
            }

            return bOperationSucc;
        }

        /// <summary>
        /// Reads the register first and writes only when the value differs; an unchanged value
        /// still reports success. Like the read path, it selects device 3 before the access.
        /// </summary>
        protected bool WriteParallelPortSpecialConfigurationRegister(int targetRegisterPort, int targetValuePort, byte newRegisterValue)
        {
            bool bOperationSucc = false;

            UInt16 registerPort = 0;
            UInt16 valuePort    = 0;
            byte   readRegValue = 0;
            byte   writeRegValue = 0;

            try
            {
                registerPort   = Convert.ToUInt16(targetRegisterPort);
                valuePort      = Convert.ToUInt16(targetValuePort);
                writeRegValue  = newRegisterValue;

                this.Select(registerPort, valuePort, (Byte)ParallelPortConfigurationRegister.IT87_PARALLEL_PORT_CONFIGURATION_REGISTERS_LDN);

                readRegValue = this.ReadByte(registerPort, 
                                             valuePort,
                                             (Byte)ParallelPortConfigurationRegister.IT87_PARALLEL_PORT_SPECIAL_CONFIGURATION_REGISTER);

                if (readRegValue != newRegisterValue)
                {
                    this.WriteByte(registerPort, 
                                       valuePort, 
                                       (Byte)ParallelPortConfigurationRegister.IT87_PARALLEL_PORT_SPECIAL_CONFIGURATION_REGISTER, 
                                       writeRegValue);
                }

                bOperationSucc = true;
            }
            catch
            {
                bOperationSucc = false;
            }

            return bOperationSucc;
        }
        #region Vars and Methods

        /// <summary>
        /// Accepts only Port80 and TEMPIN1..3, the four codes the two-bit field can hold.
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
        /// Sets or clears bit 3, then clears bits 7..6 and ORs in the type code: Port80 0, TEMPIN1
        /// 0x40, TEMPIN2 0x80, TEMPIN3 0xC0. All other bits pass through. Example: source 0x00,
        /// enable true, TEMPIN2 gives 0x08, then 0x08|0x80 = 0x88.
        /// </summary>
        private Boolean ToRegisterValue(Byte sourceRegisterValue, 
                                        Boolean bNewEnablePort80Function, 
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
                tempVal2 = Convert.ToByte(sourceVal & (~0x08));
            }
            else
            {
                tempVal2 = Convert.ToByte(sourceVal | 0x08);
            }
  
            switch (newPort80OutputType)
            {
                case Port80OutputTypes.Port80:
                    tempVal1 = tempVal2;
                    tempVal2 = Convert.ToByte(tempVal1 & (~0xC0));
                    break;
                case Port80OutputTypes.TEMPIN1:
                    tempVal1 = tempVal2;
                    tempVal2 = Convert.ToByte(tempVal1 & (~0xC0));
                    tempVal1 = tempVal2;
                    tempVal2 = Convert.ToByte(tempVal1 | 0x40);
                    break;
                case Port80OutputTypes.TEMPIN2:
                    tempVal1 = tempVal2;
                    tempVal2 = Convert.ToByte(tempVal1 & (~0xC0));
                    tempVal1 = tempVal2;
                    tempVal2 = Convert.ToByte(tempVal1 | 0x80);
                    break;
                case Port80OutputTypes.TEMPIN3:
                    tempVal1 = tempVal2;
                    tempVal2 = Convert.ToByte(tempVal1 & (~0xC0));
                    tempVal1 = tempVal2;
                    tempVal2 = Convert.ToByte(tempVal1 | 0xC0);
                    break;
                // Any other type leaves bits 7..6 as read.
                default:
                    break;

            }
            pDestinationRegisterValue = tempVal2;

            bOperationSucc = true;

            return bOperationSucc;
        }

        /// <summary>
        /// Inverse decoding: bit 3 gives the enable and (value &amp; 0xC0) &gt;&gt; 6 gives the
        /// type. Example: 0x88 decodes as enabled with code 2, TEMPIN2. The two-bit field always
        /// yields 0..3, so None is never produced here.
        /// </summary>
        private Boolean FromRegisterValue(Byte sourceRegisterValue, 
                                          out Boolean pbCurrentEnablePort80Function, 
                                          out Port80OutputTypes pCurrentPort80OutputType)
        {
            Boolean bOperationSucc = false;
            int readOut = 0;

            pbCurrentEnablePort80Function = false;
            pCurrentPort80OutputType = Port80OutputTypes.None;

            // Zero skips the tests and decodes as disabled and Port80, matching what the tests
            // would give.
            if (0 != sourceRegisterValue)
            {
                pbCurrentEnablePort80Function = ((sourceRegisterValue & 0x08) == 0x08);
                readOut = (sourceRegisterValue & 0xC0) >> 6;
            }

            switch (readOut)
            {
                case 0x0:
                    pCurrentPort80OutputType = Port80OutputTypes.Port80;
                    break;
                case 0x1:
                    pCurrentPort80OutputType = Port80OutputTypes.TEMPIN1;
                    break;
                case 0x2:
                    pCurrentPort80OutputType = Port80OutputTypes.TEMPIN2;
                    break;
                case 0x3:
                    pCurrentPort80OutputType = Port80OutputTypes.TEMPIN3;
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
