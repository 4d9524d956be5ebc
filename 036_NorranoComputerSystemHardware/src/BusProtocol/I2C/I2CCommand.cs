/*
 * Drives byte, word, four-byte and block transfers in I2C mode over an SMBus host controller's I/O
 * ports, on top of the SMBusCommand base. The constructor picks an Intel or AMD host configuration
 * from the detected processor vendor, and each transfer that reaches the bus uses it to switch I2C
 * on and then off again in its finally block. Each such transfer checks IoPort and the host
 * configuration and takes the mutex named by MutexName. It then confirms the host is neither in
 * use nor busy, fills the address, command or index and data registers, starts the host through
 * HST_CNT and waits for completion. CommandStatus records the outcome.
 */
using Norrano.ComputerSystemHardware.BusProtocol.Amd;
using Norrano.ComputerSystemHardware.BusProtocol.Intel;
using Norrano.ComputerSystemHardware.BusProtocol.SystemManagementBus;
using Norrano.NativeFunctions;
using Norrano.Processor;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Norrano.ComputerSystemHardware.BusProtocol.I2C
{
    public class I2CCommand : SMBusCommand
    {
        /// <summary>
        /// Null when the processor vendor is neither Intel nor AMD or when the parameterless
        /// constructor is used; in both cases the transfers stop before touching the bus.
        /// </summary>
        private PlatformHostConfigurationBase m_hostConfigurationManager = null;

        /// <summary>
        /// Does not chain to the ioPort constructor, so no vendor detection runs and
        /// m_hostConfigurationManager stays null.
        /// </summary>
        public I2CCommand() : base(0) { }
        public I2CCommand(UInt32 ioPort) : base(ioPort)
        {
            ProcessorVendors oProces = ProcessorVendors.Unknown;
            UInt32 uiFamily = 0;

            m_hostConfigurationManager = null;
            ProcessorInterpretor.GetManuature(out oProces, out uiFamily);

            // Any vendor other than Intel or AMD, Unknown included, leaves no host configuration,
            // so every transfer with a nonzero IoPort then reports NotSupported.
            switch (oProces)
            {
                case ProcessorVendors.Intel:
                    {
                        m_hostConfigurationManager = new IntelHostConfiguration();
                        break;
                    }
                case ProcessorVendors.Amd:
                    {
                        m_hostConfigurationManager = new AmdHostConfiguration();
                        break;
                    }
            }
        }

        /// <summary>
        /// Plain SMBus byte read: bit 0 of the address is forced to 1, the index goes to HST_CMD,
        /// and the byte is taken from DATA_0 once completion is reported as Ready.
        /// </summary>
        public override Boolean ReadByte(UInt32 address, UInt32 deviceIndex, out Byte pCurrentValue)
        {
            Boolean bResult = false;

            Byte bAddress = 0;
            Byte bIndex = 0;

            // Starting at Ready means an exception thrown after the mutex is taken but before
            // CheckStatus4InUse returns still leads to the deep clear in finally.
            SMBusStatus oStatus =
                SMBusStatus.Ready;

            Boolean bMutexInitiallyOwned = false;
            Mutex oMutexControl = null;

            pCurrentValue = 0;

            CommandStatus =
                SMBusStatus.Ready;

            // These argument checks return before the try block, so no mutex is taken and the
            // finally cleanup does not run.
            if (IoPort == 0)
            {
                CommandStatus = SMBusStatus.BaseAddressError;
                return bResult;
            }

            // Checked after IoPort, so a zero port reports BaseAddressError even when no host
            // configuration exists.
            if ((null == m_hostConfigurationManager) || (false == m_hostConfigurationManager.IsSupported))
            {
                CommandStatus = SMBusStatus.NotSupported;
                return bResult;
            }

            try
            {
                // Creating the named mutex with initial ownership either acquires it at once or,
                // when another thread or process holds it, falls back to WaitOne to block until it
                // is freed; every method here uses the same MutexName.
                oMutexControl = new Mutex(true, MutexName, out bMutexInitiallyOwned);
                if (false == bMutexInitiallyOwned)
                {
                    oMutexControl.WaitOne();
                }

                // Both failed checks return from inside the try, so the finally block still
                // switches I2C off and releases the mutex.
                oStatus = CheckStatus4InUse(5);
                if (SMBusStatus.Ready != oStatus)
                {
                    CommandStatus = oStatus;
                    return bResult;
                }

                oStatus = CheckStatus4HostBusy();
                if (SMBusStatus.Ready != oStatus)
                {
                    CommandStatus = oStatus;
                    return bResult;
                }

                Delay4SlaveDeviceIdleTime(address);

                // I2C is switched on only after both status checks pass, just before the host
                // registers are written.
                m_hostConfigurationManager.EnableI2C(true);

                // Setting bit 0 marks a read: 0xA0 becomes 0xA1. A result above 255, such as 0x1A0
                // becoming 0x1A1, makes Convert.ToByte throw OverflowException, and the catch
                // turns that into a false return.
                bAddress = Convert.ToByte(address | 1);
                bIndex = Convert.ToByte(deviceIndex);

                NativeYccMethods.gb_outp(IoPort + (UInt32)HostOffset.HST_ADD, bAddress);
                NativeYccMethods.gb_outp(IoPort + (UInt32)HostOffset.HST_CMD, bIndex);

                // The status is cleared after address and command are in place and before the
                // start, so the completion wait sees only flags raised by this transfer.
                ClearHostStatusRegister(true);

                NativeYccMethods.gb_outp(IoPort + (UInt32)HostOffset.DATA_0, 0xFF);
                // HST_CNT is written last because its START flag begins the transfer using the
                // registers already filled above.
                NativeYccMethods.gb_outp(IoPort + (UInt32)HostOffset.HST_CNT, (Byte)(HstCntFlag.START | HstCntFlag.BYTE));

                oStatus = CheckStatus4SMBusInterruptCompletion(200, true);
                if (SMBusStatus.Ready != oStatus)
                {
                    CommandStatus = oStatus;
                    return bResult;
                }

                // DATA_0 is read only after completion reports Ready; on any other status the
                // output stays at the 0 set on entry.
                pCurrentValue = NativeYccMethods.gb_inp(IoPort + (UInt32)HostOffset.DATA_0);

                CommandStatus = oStatus;
                bResult = true;
            }
            catch
            {
                // Exceptions from the mutex, the port calls or Convert.ToByte all end here, and
                // CommandStatus keeps whatever value it held before the throw.
                pCurrentValue = 0;
                bResult = false;
            }
            finally
            {
                // This runs on every exit from the try, including the InUse and HostBusy returns
                // that happen before EnableI2C(true) was ever called.
                if ((null != m_hostConfigurationManager) && (true == m_hostConfigurationManager.IsSupported))
                {
                    m_hostConfigurationManager.EnableI2C(false);
                }

                // Skipped when the mutex was not obtained or the host was found in use, so another
                // owner's status is not wiped. Every other outcome, including success, resets the
                // host for the next caller.
                if ((null != oMutexControl) && (SMBusStatus.InUse != oStatus))
                {
                    DeepClearHostStatusRegister(200);
                }

                // The mutex is released last, after the deep clear, so the next holder finds the
                // host already reset.
                if (null != oMutexControl)
                {
                    oMutexControl.ReleaseMutex();
                }
            }

            return bResult;
        }

        /// <summary>
        /// Single-byte write. Its status starts at HostBusy, not Ready, so an exception after the
        /// mutex is taken and before the first status check still gets the deep clear in the
        /// finally block.
        /// </summary>
        public override Boolean WriteByte(UInt32 address, UInt32 deviceIndex, Byte newValue)
        {
            Boolean bResult = false;

            Byte bAddress = 0;
            Byte bIndex = 0;
            Byte bValue = 0;

            SMBusStatus oStatus = SMBusStatus.HostBusy;

            Boolean bMutexInitiallyOwned = false;
            Mutex oMutexControl = null;

            CommandStatus = SMBusStatus.Ready;

            if (IoPort == 0)
            {
                CommandStatus = SMBusStatus.BaseAddressError;
                return bResult;
            }

            if ((null == m_hostConfigurationManager) || (false == m_hostConfigurationManager.IsSupported))
            {
                CommandStatus = SMBusStatus.NotSupported;
                return bResult;
            }

            try
            {
                oMutexControl = new Mutex(true, MutexName, out bMutexInitiallyOwned);
                if (false == bMutexInitiallyOwned)
                {
                    oMutexControl.WaitOne();
                }

                oStatus = CheckStatus4InUse(5);
                if (SMBusStatus.Ready != oStatus)
                {
                    CommandStatus = oStatus;
                    return bResult;
                }

                oStatus = CheckStatus4HostBusy();
                if (SMBusStatus.Ready != oStatus)
                {
                    CommandStatus = oStatus;
                    return bResult;
                }

                Delay4SlaveDeviceIdleTime(address);

                m_hostConfigurationManager.EnableI2C(true);

                // Clearing bit 0 marks a write: 0xA1 becomes 0xA0 and 0xA0 stays as it is. The
                // mask also drops every bit above bit 7, so Convert.ToByte cannot overflow here;
                // for example 0x1A1 becomes 0xA0.
                bAddress = Convert.ToByte(address & 0xFE);
                bIndex = Convert.ToByte(deviceIndex);
                bValue = newValue;

                NativeYccMethods.gb_outp(IoPort + (UInt32)HostOffset.HST_ADD, bAddress);
                NativeYccMethods.gb_outp(IoPort + (UInt32)HostOffset.HST_CMD, bIndex);

                ClearHostStatusRegister(true);

                // The new value goes into DATA_0 before START so the host already has it when the
                // transfer begins.
                NativeYccMethods.gb_outp(IoPort + (UInt32)HostOffset.DATA_0, bValue);
                NativeYccMethods.gb_outp(IoPort + (UInt32)HostOffset.HST_CNT, (Byte)(HstCntFlag.START | HstCntFlag.BYTE));

                oStatus = CheckStatus4SMBusInterruptCompletion(200, true);
                if (SMBusStatus.Ready != oStatus)
                {
                    CommandStatus = oStatus;
                    return bResult;
                }

                // On success CommandStatus stays at the Ready set on entry.
                bResult = true;
            }
            catch
            {
                bResult = false;
            }
            finally
            {
                if ((null != m_hostConfigurationManager) && (true == m_hostConfigurationManager.IsSupported))
                {
                    m_hostConfigurationManager.EnableI2C(false);
                }

                if ((null != oMutexControl) && (SMBusStatus.InUse != oStatus))
                {
                    DeepClearHostStatusRegister(200);
                }

                if (null != oMutexControl)
                {
                    oMutexControl.ReleaseMutex();
                }
            }

            return bResult;
        }

        /// <summary>
        /// Same sequence as the byte read, but with the WORD flag in HST_CNT and a 16-bit read
        /// starting at DATA_0 through gb_inpw.
        /// </summary>
        public override Boolean ReadWord(UInt32 address, UInt32 deviceIndex, out UInt16 pCurrentValue)
        {
            Boolean bResult = false;

            Byte bAddress = 0;
            Byte bIndex = 0;

            SMBusStatus oStatus = SMBusStatus.Ready;

            Boolean bMutexInitiallyOwned = false;
            Mutex oMutexControl = null;

            pCurrentValue = 0;

            CommandStatus = SMBusStatus.Ready;

            if (IoPort == 0)
            {
                CommandStatus = SMBusStatus.BaseAddressError;
                return bResult;
            }

            if ((null == m_hostConfigurationManager) || (false == m_hostConfigurationManager.IsSupported))
            {
                CommandStatus = SMBusStatus.NotSupported;
                return bResult;
            }

            try
            {
                oMutexControl = new Mutex(true, MutexName, out bMutexInitiallyOwned);
                if (false == bMutexInitiallyOwned)
                {
                    oMutexControl.WaitOne();
                }

                oStatus = CheckStatus4InUse(5);
                if (SMBusStatus.Ready != oStatus)
                {
                    CommandStatus = oStatus;
                    return bResult;
                }

                oStatus = CheckStatus4HostBusy();
                if (SMBusStatus.Ready != oStatus)
                {
                    CommandStatus = oStatus;
                    return bResult;
                }

                Delay4SlaveDeviceIdleTime(address);

                m_hostConfigurationManager.EnableI2C(true);

                bAddress = Convert.ToByte(address | 1);
                bIndex = Convert.ToByte(deviceIndex);

                NativeYccMethods.gb_outp(IoPort + (UInt32)HostOffset.HST_ADD, bAddress);
                NativeYccMethods.gb_outp(IoPort + (UInt32)HostOffset.HST_CMD, bIndex);

                ClearHostStatusRegister(true);

                NativeYccMethods.gb_outp(IoPort + (UInt32)HostOffset.DATA_0, 0xFF);
                NativeYccMethods.gb_outp(IoPort + (UInt32)HostOffset.HST_CNT, (Byte)(HstCntFlag.START | HstCntFlag.WORD));

                oStatus = CheckStatus4SMBusInterruptCompletion(200, true);
                if (SMBusStatus.Ready != oStatus)
                {
                    CommandStatus = oStatus;
                    return bResult;
                }

                // Read only after completion reports Ready; on any other status or exception
                // pCurrentValue remains 0.
                pCurrentValue = NativeYccMethods.gb_inpw(IoPort + (UInt32)HostOffset.DATA_0);

                CommandStatus = oStatus;
                bResult = true;
            }
            catch
            {
                pCurrentValue = 0;
                bResult = false;
            }
            finally
            {
                if ((null != m_hostConfigurationManager) && (true == m_hostConfigurationManager.IsSupported))
                {
                    m_hostConfigurationManager.EnableI2C(false);
                }

                if ((null != oMutexControl) && (SMBusStatus.InUse != oStatus))
                {
                    DeepClearHostStatusRegister(200);
                }

                if (null != oMutexControl)
                {
                    oMutexControl.ReleaseMutex();
                }
            }

            return bResult;
        }

        /// <summary>
        /// Mirrors the single-byte write with the WORD flag and a 16-bit value written to DATA_0
        /// through gb_outpw. oStatus starts at HostBusy here too, so an exception after the mutex
        /// is taken still gets the deep clear.
        /// </summary>
        public override Boolean WriteWord(UInt32 address, UInt32 deviceIndex, UInt16 newValue)
        {
            Boolean bResult = false;

            UInt16 wValue = 0;

            Byte bAddress = 0;
            Byte bIndex = 0;

            SMBusStatus oStatus = SMBusStatus.HostBusy;

            Boolean bMutexInitiallyOwned = false;
            Mutex oMutexControl = null;

            CommandStatus = SMBusStatus.Ready;

            if (IoPort == 0)
            {
                CommandStatus = SMBusStatus.BaseAddressError;
                return bResult;
            }

            if ((null == m_hostConfigurationManager) || (false == m_hostConfigurationManager.IsSupported))
            {
                CommandStatus = SMBusStatus.NotSupported;
                return bResult;
            }

            try
            {
                oMutexControl = new Mutex(true, MutexName, out bMutexInitiallyOwned);
                if (false == bMutexInitiallyOwned)
                {
                    oMutexControl.WaitOne();
                }

                oStatus = CheckStatus4InUse(5);
                if (SMBusStatus.Ready != oStatus)
                {
                    CommandStatus = oStatus;
                    return bResult;
                }

                oStatus = CheckStatus4HostBusy();
                if (SMBusStatus.Ready != oStatus)
                {
                    CommandStatus = oStatus;
                    return bResult;
                }

                Delay4SlaveDeviceIdleTime(address);

                m_hostConfigurationManager.EnableI2C(true);

                bAddress = Convert.ToByte(address & 0xFE);
                bIndex = Convert.ToByte(deviceIndex);
                wValue = newValue;

                NativeYccMethods.gb_outp(IoPort + (UInt32)HostOffset.HST_ADD, bAddress);
                NativeYccMethods.gb_outp(IoPort + (UInt32)HostOffset.HST_CMD, bIndex);

                ClearHostStatusRegister(true);

                NativeYccMethods.gb_outpw(IoPort + (UInt32)HostOffset.DATA_0, wValue);
                NativeYccMethods.gb_outp(IoPort + (UInt32)HostOffset.HST_CNT, (Byte)(HstCntFlag.START | HstCntFlag.WORD));

                oStatus = CheckStatus4SMBusInterruptCompletion(200, true);
                if (SMBusStatus.Ready != oStatus)
                {
                    CommandStatus = oStatus;
                    return bResult;
                }
                // On success CommandStatus stays at the Ready set on entry.
                bResult = true;
            }
            catch
            {
                bResult = false;
            }
            finally
            {
                if ((null != m_hostConfigurationManager) && (true == m_hostConfigurationManager.IsSupported))
                {
                    m_hostConfigurationManager.EnableI2C(false);
                }

                if ((null != oMutexControl) && (SMBusStatus.InUse != oStatus))
                {
                    DeepClearHostStatusRegister(200);
                }

                if (null != oMutexControl)
                {
                    oMutexControl.ReleaseMutex();
                }
            }

            return bResult;
        }

        /// <summary>
        /// Reads four consecutive bytes in I2C mode and packs them with the first byte received in
        /// bits 0-7 and the fourth in bits 24-31, so bytes 0x11, 0x22, 0x33, 0x44 give 0x44332211.
        /// Unlike the SMBus overload, the index goes to I2C_INDX and each byte is taken from
        /// HOST_DATA0 as its byte-done status appears.
        /// </summary>
        public Boolean ReadByte(UInt32 address, UInt32 deviceIndex, out UInt32 pCurrentValue)
        {
            Boolean bResult = false;

            Byte bAddress = 0;
            Byte bIndex = 0;

            UInt32 dwValue = 0;

            SMBusStatus oStatus =
                SMBusStatus.Ready;

            Boolean bMutexInitiallyOwned = false;
            Mutex oMutexControl = null;

            pCurrentValue = 0;
            CommandStatus =
                SMBusStatus.Ready;

            if (IoPort == 0)
            {
                CommandStatus = SMBusStatus.BaseAddressError;
                return bResult;
            }

            if ((null == m_hostConfigurationManager) || (false == m_hostConfigurationManager.IsSupported))
            {
                CommandStatus = SMBusStatus.NotSupported;
                return bResult;
            }

            try
            {
                oMutexControl = new Mutex(true, MutexName, out bMutexInitiallyOwned);
                if (false == bMutexInitiallyOwned)
                {
                    oMutexControl.WaitOne();
                }

                oStatus = CheckStatus4InUse(5);
                if (SMBusStatus.Ready != oStatus)
                {
                    CommandStatus = oStatus;
                    return bResult;
                }

                oStatus = CheckStatus4HostBusy();
                if (SMBusStatus.Ready != oStatus)
                {
                    CommandStatus = oStatus;
                    return bResult;
                }

                Delay4SlaveDeviceIdleTime(address);

                m_hostConfigurationManager.EnableI2C(true);

                bAddress = Convert.ToByte(address | 1);
                bIndex = Convert.ToByte(deviceIndex);

                NativeYccMethods.gb_outp(IoPort + (UInt32)HostOffset.HST_ADD, bAddress);
                NativeYccMethods.gb_outp(IoPort + (UInt32)HostOffset.I2C_INDX, bIndex);

                NativeYccMethods.gb_outp(IoPort + (UInt32)HostOffset.DATA_0, 0xFF);
                NativeYccMethods.gb_outp(IoPort + (UInt32)HostOffset.HST_CNT, (Byte)(HstCntFlag.START | HstCntFlag.I2C | HstCntFlag.DIR));

                CheckStatus4ByteDoneSts(200);
                dwValue = NativeYccMethods.gb_inp(IoPort + (UInt32)HostOffset.HOST_DATA0);
                // Clearing after each byte lets the host move on to the next one; the sequence
                // wait, read, clear repeats for the second and third bytes.
                ClearHostStatusRegister(true);

                CheckStatus4ByteDoneSts(200);
                // Each later byte is shifted into the next higher 8 bits and ORed onto the bytes
                // already collected, for example 0x22 << 8 | 0x11 gives 0x2211.
                dwValue = Convert.ToUInt32(NativeYccMethods.gb_inp(IoPort + (UInt32)HostOffset.HOST_DATA0) << 8) | dwValue;
                ClearHostStatusRegister(true);

                CheckStatus4ByteDoneSts(200);
                dwValue = Convert.ToUInt32(NativeYccMethods.gb_inp(IoPort + (UInt32)HostOffset.HOST_DATA0) << 16) | dwValue;
                ClearHostStatusRegister(true);

                // DIR and LAST go to HST_CNT before the fourth byte is awaited, the same step
                // ReadBlock takes before its final byte.
                NativeYccMethods.gb_outp(IoPort + (UInt32)HostOffset.HST_CNT, (Byte)(HstCntFlag.DIR | HstCntFlag.LAST));
                CheckStatus4ByteDoneSts(200);
                dwValue = ((UInt32)NativeYccMethods.gb_inp(IoPort + (UInt32)HostOffset.HOST_DATA0) << 24) | dwValue;

                oStatus = CheckStatus4SMBusInterruptCompletion(200, true);
                if (SMBusStatus.Ready != oStatus)
                {
                    CommandStatus = oStatus;
                    return bResult;
                }

                // pCurrentValue receives the packed value only after completion reports Ready; on
                // any other outcome it keeps the 0 set on entry.
                pCurrentValue = dwValue;
                bResult = true;
            }
            catch
            {
                bResult = false;
            }
            finally
            {
                if ((null != m_hostConfigurationManager) && (true == m_hostConfigurationManager.IsSupported))
                {
                    m_hostConfigurationManager.EnableI2C(false);
                }

                if ((null != oMutexControl) && (SMBusStatus.InUse != oStatus))
                {
                    DeepClearHostStatusRegister(200);
                }

                if (null != oMutexControl)
                {
                    oMutexControl.ReleaseMutex();
                }
            }

            return bResult;
        }

        /// <summary>
        /// Sends the four bytes of newValue, least significant first, as a block write: byteCount
        /// goes to DATA_0, and each data byte is written to HOST_DATA0 in turn. For 0x44332211 the
        /// bytes go out as 0x11, 0x22, 0x33, 0x44, and all four are sent whatever byteCount holds.
        /// </summary>
        public Boolean WriteByte(UInt32 address, UInt32 deviceIndex, Int32 byteCount, UInt32 newValue)
        {
            Boolean bResult = false;

            Byte bAddress = 0;
            Byte bIndex = 0;
            Byte bValue = 0;

            SMBusStatus oStatus = SMBusStatus.Ready;

            Boolean bMutexInitiallyOwned = false;
            Mutex oMutexControl = null;

            CommandStatus = SMBusStatus.Ready;

            if (IoPort == 0)
            {
                CommandStatus = SMBusStatus.BaseAddressError;
                return bResult;
            }

            if ((null == m_hostConfigurationManager) || (false == m_hostConfigurationManager.IsSupported))
            {
                CommandStatus = SMBusStatus.NotSupported;
                return bResult;
            }

            try
            {
                oMutexControl = new Mutex(true, MutexName, out bMutexInitiallyOwned);
                if (false == bMutexInitiallyOwned)
                {
                    oMutexControl.WaitOne();
                }

                oStatus = CheckStatus4InUse(5);
                if (SMBusStatus.Ready != oStatus)
                {
                    CommandStatus = oStatus;
                    return bResult;
                }

                oStatus = CheckStatus4HostBusy();
                if (SMBusStatus.Ready != oStatus)
                {
                    CommandStatus = oStatus;
                    return bResult;
                }

                Delay4SlaveDeviceIdleTime(address);

                m_hostConfigurationManager.EnableI2C(true);

                bAddress = Convert.ToByte(address & 0xFE);
                bIndex = Convert.ToByte(deviceIndex);

                NativeYccMethods.gb_outp(IoPort + (UInt32)HostOffset.HST_ADD, bAddress);
                NativeYccMethods.gb_outp(IoPort + (UInt32)HostOffset.HST_CMD, bIndex);

                bValue = (Byte)byteCount;
                NativeYccMethods.gb_outp(IoPort + (UInt32)HostOffset.DATA_0, bValue);

                bValue = Convert.ToByte(newValue & 0xFF);
                // The first data byte is loaded before START so it is ready when the block
                // transfer begins.
                NativeYccMethods.gb_outp(IoPort + (UInt32)HostOffset.HOST_DATA0, bValue);

                NativeYccMethods.gb_outp(IoPort + (UInt32)HostOffset.HST_CNT, (Byte)(HstCntFlag.START | HstCntFlag.BLOCK));

                CheckStatus4ByteDoneSts(200);
                // Each later byte is loaded after the previous byte's done wait and before that
                // status is cleared, so the data is in place when the host resumes.
                bValue = Convert.ToByte((newValue & 0xFF00) >> 8);
                NativeYccMethods.gb_outp(IoPort + (UInt32)HostOffset.HOST_DATA0, bValue);

                ClearHostStatusRegister(true);

                CheckStatus4ByteDoneSts(200);
                bValue = Convert.ToByte((newValue & 0x00FF0000) >> 16);
                NativeYccMethods.gb_outp(IoPort + (UInt32)HostOffset.HOST_DATA0, bValue);

                ClearHostStatusRegister(true);

                CheckStatus4ByteDoneSts(200);
                bValue = Convert.ToByte((newValue & 0xFF000000) >> 24);
                NativeYccMethods.gb_outp(IoPort + (UInt32)HostOffset.HOST_DATA0, bValue);

                // The last clear and wait cover the fourth byte before the overall completion
                // check.
                ClearHostStatusRegister(true);
                CheckStatus4ByteDoneSts(200);

                oStatus = CheckStatus4SMBusInterruptCompletion(200, true);
                if (SMBusStatus.Ready != oStatus)
                {
                    CommandStatus = oStatus;
                    return bResult;
                }

                bResult = true;
            }
            catch
            {
                bResult = false;
            }
            finally
            {
                if ((null != m_hostConfigurationManager) && (true == m_hostConfigurationManager.IsSupported))
                {
                    m_hostConfigurationManager.EnableI2C(false);
                }

                if ((null != oMutexControl) && (SMBusStatus.InUse != oStatus))
                {
                    DeepClearHostStatusRegister(200);
                }

                if (null != oMutexControl)
                {
                    oMutexControl.ReleaseMutex();
                }
            }

            return bResult;
        }

        /// <summary>
        /// Never touches the bus: it rejects a null list with NullArgumentError, empties a
        /// non-empty list, and reports NotSupported. The overload that takes a byte count performs
        /// the real read.
        /// </summary>
        public override Boolean ReadBlock(UInt32 address, UInt32 deviceIndex, ref List<Byte> pCurrentValues)
        {
            Boolean bResult = false;

            if (null == pCurrentValues)
            {
                CommandStatus = SMBusStatus.NullArgumentError;
                return bResult;
            }

            if (pCurrentValues.Count > 0)
            {
                pCurrentValues.Clear();
            }

            CommandStatus = SMBusStatus.NotSupported;
            return bResult;
        }

        /// <summary>
        /// Reads maximumNumberOfBytesToRead bytes in I2C mode and appends them to pCurrentValues in
        /// the order received, with LAST flagged before the final byte. After a failure the list
        /// may still hold the bytes read before it.
        /// </summary>
        public virtual Boolean ReadBlock(UInt32 address, UInt32 deviceIndex, Int32 maximumNumberOfBytesToRead, ref List<Byte> pCurrentValues)
        {
            Boolean bResult = false;
            Byte bAddress = 0;
            Byte bIndex = 0;
            Byte bValue = 0;
            Int32 iL = 0;

            SMBusStatus oStatus = SMBusStatus.Ready;

            Boolean bMutexInitiallyOwned = false;
            Mutex oMutexControl = null;

            if (null == pCurrentValues)
            {
                CommandStatus = SMBusStatus.NullArgumentError;
                return bResult;
            }

            // The list is emptied before the count, port and host checks, so a call rejected by
            // any of them still returns an empty list.
            if (pCurrentValues.Count > 0) pCurrentValues.Clear();

            if (maximumNumberOfBytesToRead == 0)
            {
                CommandStatus = SMBusStatus.InvalidArgumentError;
                return bResult;
            }

            // iL is the index of the last byte. For 3 bytes it is 2, so passes 0 and 1 read
            // normally and pass 2 writes DIR and LAST to HST_CNT before its wait. For 1 byte it is
            // 0, and the very first pass is also the last.
            iL = maximumNumberOfBytesToRead - 1;
            CommandStatus = SMBusStatus.Ready;

            if (IoPort == 0)
            {
                CommandStatus = SMBusStatus.BaseAddressError;
                return bResult;
            }

            if ((null == m_hostConfigurationManager) || (false == m_hostConfigurationManager.IsSupported))
            {
                CommandStatus = SMBusStatus.NotSupported;
                return bResult;
            }

            try
            {
                oMutexControl = new Mutex(true, MutexName, out bMutexInitiallyOwned);
                if (false == bMutexInitiallyOwned)
                {
                    oMutexControl.WaitOne();
                }

                oStatus = CheckStatus4InUse(5);
                if (SMBusStatus.Ready != oStatus)
                {
                    CommandStatus = oStatus;
                    return bResult;
                }

                oStatus = CheckStatus4HostBusy();
                if (SMBusStatus.Ready != oStatus)
                {
                    CommandStatus = oStatus;
                    return bResult;
                }

                Delay4SlaveDeviceIdleTime(address);

                m_hostConfigurationManager.EnableI2C(true);

                bAddress = Convert.ToByte(address | 1);
                bIndex = Convert.ToByte(deviceIndex);

                NativeYccMethods.gb_outp(IoPort + (UInt32)HostOffset.HST_ADD, bAddress);
                NativeYccMethods.gb_outp(IoPort + (UInt32)HostOffset.I2C_INDX, bIndex);

                NativeYccMethods.gb_outp(IoPort + (UInt32)HostOffset.DATA_0, 0xFF);
                NativeYccMethods.gb_outp(IoPort + (UInt32)HostOffset.HST_CNT, (Byte)(HstCntFlag.START | HstCntFlag.I2C | HstCntFlag.DIR));

                // Each pass waits for the byte-done status of its byte, reads the byte, and
                // clears the status so the host moves on to the next byte.
                for (Int32 i = 0; i < (Int32)maximumNumberOfBytesToRead; i++)
                {
                    if (i == iL)
                    {
                        NativeYccMethods.gb_outp(IoPort + (UInt32)HostOffset.HST_CNT, (Byte)(HstCntFlag.DIR | HstCntFlag.LAST));
                    }

                    CheckStatus4ByteDoneSts(200);

                    bValue = NativeYccMethods.gb_inp(IoPort + (UInt32)HostOffset.HOST_DATA0);

                    pCurrentValues.Add(bValue);

                    ClearHostStatusRegister(true);
                }

                // When this is not Ready the list keeps every byte already read, but the method
                // returns false.
                oStatus = CheckStatus4SMBusInterruptCompletion(200, true);
                if (SMBusStatus.Ready != oStatus)
                {
                    CommandStatus = oStatus;
                    return bResult;
                }

                bResult = true;
            }
            catch
            {
                bResult = false;
            }
            finally
            {
                if ((null != m_hostConfigurationManager) && (true == m_hostConfigurationManager.IsSupported))
                {
                    m_hostConfigurationManager.EnableI2C(false);
                }

                if ((null != oMutexControl) && (SMBusStatus.InUse != oStatus))
                {
                    DeepClearHostStatusRegister(200);
                }

                if (null != oMutexControl)
                {
                    oMutexControl.ReleaseMutex();
                }
            }

            return bResult;
        }


        /// <summary>
        /// Sends every byte of newValues as one block write: the count goes to DATA_0, the first
        /// byte is loaded into HOST_DATA0 before START, and each remaining byte is loaded after the
        /// previous byte-done wait. For [0x10, 0x20, 0x30], DATA_0 gets 3, 0x10 is loaded before
        /// the start, and the loop then sends 0x20 followed by 0x30.
        /// </summary>
        public override Boolean WriteBlock(UInt32 address, UInt32 deviceIndex, List<Byte> newValues)
        {
            Boolean bResult = false;

            Byte bAddress = 0;
            Byte bIndex = 0;
            Byte bValue = 0;

            SMBusStatus oStatus = SMBusStatus.Ready;
            Int32 iL = 0;

            Boolean bMutexInitiallyOwned = false;
            Mutex oMutexControl = null;

            CommandStatus = SMBusStatus.Ready;

            if (IoPort == 0)
            {
                CommandStatus = SMBusStatus.BaseAddressError;
                return bResult;
            }

            if ((null == m_hostConfigurationManager) || (false == m_hostConfigurationManager.IsSupported))
            {
                CommandStatus = SMBusStatus.NotSupported;
                return bResult;
            }

            // An empty list is rejected before the mutex is taken, so the bus is never touched.
            if (0 == newValues.Count)
            {
                CommandStatus = SMBusStatus.InvalidArgumentError;
                return bResult;
            }

            try
            {
                oMutexControl = new Mutex(true, MutexName, out bMutexInitiallyOwned);
                if (false == bMutexInitiallyOwned)
                {
                    oMutexControl.WaitOne();
                }

                oStatus = CheckStatus4InUse(5);
                if (SMBusStatus.Ready != oStatus)
                {
                    CommandStatus = oStatus;
                    return bResult;
                }

                oStatus = CheckStatus4HostBusy();
                if (SMBusStatus.Ready != oStatus)
                {
                    CommandStatus = oStatus;
                    return bResult;
                }

                Delay4SlaveDeviceIdleTime(address);

                m_hostConfigurationManager.EnableI2C(true);

                bAddress = Convert.ToByte(address & 0xFE);
                bIndex = Convert.ToByte(deviceIndex);
                NativeYccMethods.gb_outp(IoPort + (UInt32)HostOffset.HST_ADD, bAddress);
                NativeYccMethods.gb_outp(IoPort + (UInt32)HostOffset.HST_CMD, bIndex);

                bValue = (Byte)newValues.Count;
                NativeYccMethods.gb_outp(IoPort + (UInt32)HostOffset.DATA_0, bValue);

                // iL++ reads index 0 and leaves iL at 1, so the loop below starts from the second
                // byte; a one-byte list skips the loop entirely.
                bValue = Convert.ToByte(newValues[iL++] & 0xFF);
                NativeYccMethods.gb_outp(IoPort + (UInt32)HostOffset.HOST_DATA0, bValue);

                NativeYccMethods.gb_outp(IoPort + (UInt32)HostOffset.HST_CNT, (Byte)(HstCntFlag.START | HstCntFlag.BLOCK));

                CheckStatus4ByteDoneSts(200);

                for (Int32 i = iL; i < newValues.Count; i++)
                {
                    bValue = newValues[i];
                    NativeYccMethods.gb_outp(IoPort + (UInt32)HostOffset.HOST_DATA0, bValue);

                    // As in the four-byte write, the next byte is loaded before the previous
                    // byte-done status is cleared, and then its own done status is awaited.
                    ClearHostStatusRegister(true);

                    CheckStatus4ByteDoneSts(200);
                }

                // This runs after the last byte-done wait; only a Ready result makes the block
                // write return true.
                oStatus = CheckStatus4SMBusInterruptCompletion(200, true);
                if (SMBusStatus.Ready != oStatus)
                {
                    CommandStatus = oStatus;
                    return bResult;
                }

                bResult = true;
            }
            catch
            {
                bResult = false;
            }
            finally
            {
                if ((null != m_hostConfigurationManager) && (true == m_hostConfigurationManager.IsSupported))
                {
                    m_hostConfigurationManager.EnableI2C(false);
                }

                if ((null != oMutexControl) && (SMBusStatus.InUse != oStatus))
                {
                    DeepClearHostStatusRegister(200);
                }

                if (null != oMutexControl)
                {
                    oMutexControl.ReleaseMutex();
                }
            }

            return bResult;
        }
    }
}
