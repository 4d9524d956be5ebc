/*
 * Reads and changes the Port 80 function held in register 0xF0 of logical device 3: bit 3 is the
 * enable flag and bits 7..6 pick the source, 0 for Port80 and 1 to 3 for TEMPIN1 to TEMPIN3. All
 * public calls end in one of two worker methods, the four-argument EnablePort80Function or the
 * two-output ReadPort80OutputSelection. Each worker takes the named mutex with the configured
 * timeout, enters configuration mode if TestCode passes, lets the register helpers select the
 * logical device, and in finally exits configuration mode and releases and closes the mutex. The
 * private converters translate between the register byte and the enable flag and source type.
 */
namespace Norrano.EnvironmentControl.LowPinCount.ITE.LogicalDeviceNumber
{
    using ChipModels = ITE.ChipModels;
    using System;

    using System.Threading;

    internal class ParallelPortConfigurationRegister : SuperIO
    {
        protected const byte CHIP_ID_REGISTER = 0x20;
        protected const byte IT87_CHIP_VERSION_REGISTER = 0x22;

        /// <summary>
        /// Both register helpers select this logical device before touching 0xF0.
        /// </summary>
        protected const byte IT87_PARALLEL_PORT_CONFIGURATION_REGISTERS_LDN = 0x03;


        protected const byte IT87_PARALLEL_PORT_SPECIAL_CONFIGURATION_REGISTER = 0xF0;

        public ParallelPortConfigurationRegister() : this(0x2E, 0x2F)
        {
        }

        public ParallelPortConfigurationRegister(int newRegisterPort, int newValuePort)
        {
            this.RegisterPort = newRegisterPort;
            this.ValuePort = newValuePort;
            this.LDN = IT87_PARALLEL_PORT_CONFIGURATION_REGISTERS_LDN;

            this.MutexName4MBPnPMode = @"MBPnPModeMutex";
            this.MutexTimeout4MBPnPMode = TimeSpan.FromMilliseconds(800);
        }

        public int RegisterPort { get; set; }
        public int ValuePort { get; set; }
        public int LDN { get; private set; }
        public string MutexName4MBPnPMode { get; protected set; }
        public TimeSpan MutexTimeout4MBPnPMode { get; protected set; }

        /// <summary>
        /// Returns the enable bit; a failed read also yields false, since the read result itself is
        /// not passed on.
        /// </summary>
        public virtual bool IsEnablePort80Function()
        {
            bool bOriginalEnable = false;
            Port80OutputTypes currentPort80OutputType = Port80OutputTypes.None;

            ReadPort80OutputSelection(out bOriginalEnable, out currentPort80OutputType);

            return bOriginalEnable;
        }

        /// <summary>
        /// Changes only the enable bit and keeps the current source. It reads first and returns
        /// true without writing when the state already matches; the read and the write take the
        /// mutex separately, so the register is not held between them.
        /// </summary>
        public virtual bool EnablePort80Function(bool bNewEnablePort80Function)
        {
            bool bResult = false;
            bool bOriginalEnable = false;
            Port80OutputTypes cuttentPort80OutputType = Port80OutputTypes.None;
            bool bNeedToChange = false;
            Port80OutputTypes newPort80OutputType = Port80OutputTypes.None;

            bResult = ReadPort80OutputSelection(out bOriginalEnable, out cuttentPort80OutputType);
            if (bResult == false)
            {
                return bResult;
            }

            if (bOriginalEnable == bNewEnablePort80Function)
            {
                bResult = true;
                return bResult;
            }

            // The source passed on is the one just read, which after a successful read is always
            // one of the four accepted types, so CheckSupport in the worker passes.
            bResult = EnablePort80Function(bNewEnablePort80Function, cuttentPort80OutputType, out bNeedToChange, out newPort80OutputType);

            return bResult;
        }

        /// <summary>
        /// Sets both enable flag and source, discarding the previous-state outputs.
        /// </summary>
        public virtual bool EnablePort80Function(bool bNewEnablePort80Function, Port80OutputTypes newPort80OutputType)
        {
            bool bResult = false;
            bool bOriginalEnable = false;
            Port80OutputTypes port80OutputType = Port80OutputTypes.None;

            bResult = EnablePort80Function(bNewEnablePort80Function, newPort80OutputType, out bOriginalEnable, out port80OutputType);

            return bResult;
        }

        /// <summary>
        /// Rejects a source outside the four supported types before any port or mutex access. The
        /// outputs report the register as it was before the write. For register 0x48 (enabled,
        /// TEMPIN1), disabling with TEMPIN3 gives 0x48 &amp; 0xF7 = 0x40, then 0x40 &amp; 0x3F =
        /// 0x00, then 0x00 | 0xC0 = 0xC0.
        /// </summary>
        public virtual bool EnablePort80Function(bool bNewEnablePort80Function, Port80OutputTypes newPort80OutputType, out bool pOriginalEnableStatus, out Port80OutputTypes pCurrentPort80OutputType)
        {
            bool bResult = false;
            UInt16 targetRegisterPort = 0;
            UInt16 targetValuePort = 0;
            byte registerParallelPortSpecial = 0;
            byte newRegisterParallelPortSpecial = 0;

            bool bOriginalEnable = false;
            Port80OutputTypes originalPort80OutputType = Port80OutputTypes.None;

            bool bNeedExit = false;

            bool bCreatedNew = false;
            Mutex mtxMBPnPMode = null;
            bool bInitiallyOwned = false;
            bool bMutexOwned = false;

            pOriginalEnableStatus = false;
            pCurrentPort80OutputType = Port80OutputTypes.None;

            if (CheckSupport(newPort80OutputType) == false)
            {
                return bResult;
            }

            try
            {
                targetRegisterPort = Convert.ToUInt16(this.RegisterPort);
                targetValuePort = Convert.ToUInt16(this.ValuePort);

                mtxMBPnPMode = new Mutex(bInitiallyOwned, this.MutexName4MBPnPMode, out bCreatedNew);
                bMutexOwned = bInitiallyOwned && bCreatedNew;
                if (!(bInitiallyOwned && bCreatedNew))
                {
                    try
                    {
                        bMutexOwned = mtxMBPnPMode.WaitOne(this.MutexTimeout4MBPnPMode);
                    }
                    catch (AbandonedMutexException)
                    {
                        bMutexOwned = true;
                    }
                    // A timeout returns false from inside the try, so the finally block still
                    // closes the handle without releasing it.
                    if (bMutexOwned == false)
                    {
                        return bResult;
                    }
                }

                // The exit sequence is sent in finally only when this enter sequence was sent.
                if (TestCode(targetRegisterPort, targetValuePort, CHIP_ID_REGISTER, @"Chip ID"))
                {
                    IT87Enter(targetRegisterPort);
                    bNeedExit = true;
                }

                // If the read fails nothing is written, and the outputs keep false and None.
                bResult = ReadParallelPortSpecialConfigurationRegister(targetRegisterPort, targetValuePort, out registerParallelPortSpecial);
                if (bResult == false)
                {
                    return bResult;
                }

                FromRegisterValue(registerParallelPortSpecial, out bOriginalEnable, out originalPort80OutputType);
                pOriginalEnableStatus = bOriginalEnable;
                pCurrentPort80OutputType = originalPort80OutputType;

                ToRegisterValue(registerParallelPortSpecial, bNewEnablePort80Function, newPort80OutputType, out newRegisterParallelPortSpecial);

                // The result is that of the write helper, which skips the write when the register
                // already holds the new value.
                bResult = WriteParallelPortSpecialConfigurationRegister(targetRegisterPort, targetValuePort, newRegisterParallelPortSpecial);
            }
            catch
            {
                bResult = false;
            }
            finally
            {
                if (bNeedExit)
                {
                    IT87Exit(targetRegisterPort, targetValuePort);
                    bNeedExit = false;
                }

                if (mtxMBPnPMode != null)
                {
                    if (bMutexOwned)
                    {
                        mtxMBPnPMode.ReleaseMutex();
                    }
                    mtxMBPnPMode.Close();
                    mtxMBPnPMode = null;
                }
            }

            return bResult;
        }

        /// <summary>
        /// Returns only the source type; the enable flag is discarded.
        /// </summary>
        public virtual bool ReadPort80OutputSelection(out Port80OutputTypes pCurrentPort80OutputType)
        {
            bool bOriginalEnable = false;

            return ReadPort80OutputSelection(out bOriginalEnable, out pCurrentPort80OutputType);
        }

        /// <summary>
        /// Reads the enable bit and source from register 0xF0. The outs stay false/None only if
        /// reading throws or the shared mutex is not acquired.
        /// </summary>
        public virtual bool ReadPort80OutputSelection(out bool pCurrentEnableStatus, out Port80OutputTypes pCurrentPort80OutputType)
        {
            bool bResult = false;
            UInt16 targetRegisterPort = 0;
            UInt16 targetValuePort = 0;
            byte registerParallelPortSpecial = 0;
            bool bNeedExit = false;
            bool bCreatedNew = false;
            Mutex mtxMBPnPMode = null;
            bool bInitiallyOwned = false;
            bool bMutexOwned = false;

            pCurrentEnableStatus = false;
            pCurrentPort80OutputType = Port80OutputTypes.None;

            try
            {
                targetRegisterPort = Convert.ToUInt16(this.RegisterPort);
                targetValuePort = Convert.ToUInt16(this.ValuePort);

                mtxMBPnPMode = new Mutex(bInitiallyOwned, this.MutexName4MBPnPMode, out bCreatedNew);
                bMutexOwned = bInitiallyOwned && bCreatedNew;
                if (!(bInitiallyOwned && bCreatedNew))
                {
                    try
                    {
                        bMutexOwned = mtxMBPnPMode.WaitOne(this.MutexTimeout4MBPnPMode);
                    }
                    catch (AbandonedMutexException)
                    {
                        bMutexOwned = true;
                    }
                    if (bMutexOwned == false)
                    {
                        return bResult;
                    }
                }

                if (TestCode(targetRegisterPort, targetValuePort, CHIP_ID_REGISTER, @"Chip ID"))
                {
                    IT87Enter(targetRegisterPort);
                    bNeedExit = true;
                }

                // The read helper catches its own exceptions and leaves the value 0, which the
                // next line decodes as disabled with source Port80 while the method returns false.
                bResult = ReadParallelPortSpecialConfigurationRegister(targetRegisterPort, targetValuePort, out registerParallelPortSpecial);
                FromRegisterValue(registerParallelPortSpecial, out pCurrentEnableStatus, out pCurrentPort80OutputType);
            }
            catch
            {
                bResult = false;
            }
            finally
            {
                if (bNeedExit)
                {
                    IT87Exit(targetRegisterPort, targetValuePort);
                    bNeedExit = false;
                }

                if (mtxMBPnPMode != null)
                {
                    if (bMutexOwned)
                    {
                        mtxMBPnPMode.ReleaseMutex();
                    }
                    mtxMBPnPMode.Close();
                    mtxMBPnPMode = null;
                }
            }

            return bResult;
        }

        #region Register functions...
        /// <summary>
        /// Converts the ports to UInt16, selects logical device 3 and reads 0xF0. The caller is
        /// expected to hold the mutex and to have entered configuration mode; any exception returns
        /// false with the value 0.
        /// </summary>
        protected bool ReadParallelPortSpecialConfigurationRegister(int targetRegisterPort, int targetValuePort, out byte pCurrentRegisterValue)
        {
            bool bResult = false;

            UInt16 tempTargetRegisterPort = 0;
            UInt16 tempTargetValuePort = 0;

            byte registerParallelPortSpecial = 0;

            pCurrentRegisterValue = 0;

            try
            {
                tempTargetRegisterPort = Convert.ToUInt16(targetRegisterPort);
                tempTargetValuePort = Convert.ToUInt16(targetValuePort);

                Select(tempTargetRegisterPort, tempTargetValuePort, IT87_PARALLEL_PORT_CONFIGURATION_REGISTERS_LDN);
                registerParallelPortSpecial = ReadByte(tempTargetRegisterPort, tempTargetValuePort, IT87_PARALLEL_PORT_SPECIAL_CONFIGURATION_REGISTER);
                pCurrentRegisterValue = registerParallelPortSpecial;
                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Reads 0xF0 first and writes only when it differs from the new value; true is returned
        /// without reading back after the write.
        /// </summary>
        protected bool WriteParallelPortSpecialConfigurationRegister(int targetRegisterPort, int targetValuePort, byte newRegisterValue)
        {
            bool bResult = false;

            UInt16 tempTargetRegisterPort = 0;
            UInt16 tempTargetValuePort = 0;

            byte registerParallelPortSpecial = 0;

            try
            {
                tempTargetRegisterPort = Convert.ToUInt16(targetRegisterPort);
                tempTargetValuePort = Convert.ToUInt16(targetValuePort);
                registerParallelPortSpecial = newRegisterValue;

                Select(tempTargetRegisterPort, tempTargetValuePort, IT87_PARALLEL_PORT_CONFIGURATION_REGISTERS_LDN);
                if (ReadByte(tempTargetRegisterPort, tempTargetValuePort, IT87_PARALLEL_PORT_SPECIAL_CONFIGURATION_REGISTER) != newRegisterValue)
                {
                    WriteByte(tempTargetRegisterPort, tempTargetValuePort, IT87_PARALLEL_PORT_SPECIAL_CONFIGURATION_REGISTER, registerParallelPortSpecial);
                }
                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }
        #endregion

        #region Private methods...
        /// <summary>
        /// Only Port80 and TEMPIN1 to TEMPIN3 are accepted; None and any other value return false.
        /// </summary>
        private bool CheckSupport(Port80OutputTypes newPort80OutputType)
        {
            bool bResult = false;

            switch (newPort80OutputType)
            {
                case Port80OutputTypes.Port80:
                case Port80OutputTypes.TEMPIN1:
                case Port80OutputTypes.TEMPIN2:
                case Port80OutputTypes.TEMPIN3:
                    {
                        bResult = true;
                        break;
                    }
                default:
                    {
                        bResult = false;
                        break;
                    }
            }

            return bResult;
        }

        /// <summary>
        /// Sets or clears bit 3 for the enable flag, then replaces bits 7..6 with the source code,
        /// leaving bits 5..4 and 2..0 as read. For 0x05 with enable and TEMPIN2: 0x05 | 0x08 =
        /// 0x0D, &amp; 0x3F stays 0x0D, | 0x80 gives 0x8D. A source outside the four cases leaves
        /// bits 7..6 unchanged, and the method always returns true.
        /// </summary>
        private bool ToRegisterValue(byte sourceRegisterValue, bool bNewEnablePort80Function, Port80OutputTypes newPort80OutputType, out byte pDestinationRegisterValue)
        {
            byte originalRegisterValue = 0;
            byte newRegisterValue = 0;

            pDestinationRegisterValue = 0;
            originalRegisterValue = sourceRegisterValue;

            if (bNewEnablePort80Function == false)
            {
                newRegisterValue = Convert.ToByte(originalRegisterValue & 0xF7);
            }
            else
            {
                newRegisterValue = Convert.ToByte(originalRegisterValue | 0x08);
            }

            switch (newPort80OutputType)
            {
                case Port80OutputTypes.Port80:
                    {
                        newRegisterValue = Convert.ToByte(newRegisterValue & 0x3F);
                        break;
                    }
                case Port80OutputTypes.TEMPIN1:
                    {
                        newRegisterValue = Convert.ToByte(newRegisterValue & 0x3F);
                        newRegisterValue = Convert.ToByte(newRegisterValue | 0x40);
                        break;
                    }
                case Port80OutputTypes.TEMPIN2:
                    {
                        newRegisterValue = Convert.ToByte(newRegisterValue & 0x3F);
                        newRegisterValue = Convert.ToByte(newRegisterValue | 0x80);
                        break;
                    }
                case Port80OutputTypes.TEMPIN3:
                    {
                        newRegisterValue = Convert.ToByte(newRegisterValue & 0x3F);
                        newRegisterValue = Convert.ToByte(newRegisterValue | 0xC0);
                        break;
                    }
            }

            pDestinationRegisterValue = newRegisterValue;
            return true;
        }

        /// <summary>
        /// Decodes bit 3 as the enable flag and bits 7..6 as the source. For 0x88, bit 3 is set and
        /// (0x88 &amp; 0xC0) &gt;&gt; 6 = 2, giving enabled with TEMPIN2. The shifted mask is
        /// always 0..3, so every byte maps to one of the four sources and None is never returned.
        /// </summary>
        private bool FromRegisterValue(byte sourceRegisterValue, out bool pbCurrentEnablePort80Function, out Port80OutputTypes pCurrentPort80OutputType)
        {
            int mask = 0;

            pbCurrentEnablePort80Function = false;
            pCurrentPort80OutputType = Port80OutputTypes.None;

            // Zero has bit 3 clear, so the test for zero does not change the flag.
            if (sourceRegisterValue > 0)
            {
                pbCurrentEnablePort80Function = ((sourceRegisterValue & 0x08) == 0x08);
            }

            mask = sourceRegisterValue & 0xC0;
            mask = mask >> 6;

            switch (mask)
            {
                case 0x0:
                    pCurrentPort80OutputType = Port80OutputTypes.Port80;
                    break;
                case 0x01:
                    pCurrentPort80OutputType = Port80OutputTypes.TEMPIN1;
                    break;
                case 0x02:
                    pCurrentPort80OutputType = Port80OutputTypes.TEMPIN2;
                    break;
                case 0x03:
                    pCurrentPort80OutputType = Port80OutputTypes.TEMPIN3;
                    break;
                default:
                    pCurrentPort80OutputType = Port80OutputTypes.None;
                    break;
            }

            return true;
        }
        #endregion
    }
}
