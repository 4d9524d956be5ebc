/*
 * Runs SMBus byte, word and block reads and writes through the host controller's I/O registers at
 * IoPort. Every transfer follows the same order: take the named mutex, wait for the in-use and
 * busy bits to drop, write the slave address with its read/write bit to TSA and the command byte
 * to HCMD, clear stale status, load data, write a start value to HCTL, then poll for completion.
 * The finally block deep-clears status unless the in-use check failed, turns the 32-byte buffer
 * off for block transfers, and releases the mutex. Results come back as a bool, with most failure
 * reasons in CommandStatus.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Norrano.NativeFunctions;

namespace Norrano.ComputerSystemHardware.BusProtocol.SystemManagementBus
{
    public partial class SMBusCommand
    {
        #region Protected const or readolny fields

        /// <summary>
        /// Polls per round in CheckStatus4InUse; VAL_RETRY_MAX_INUSE_COUNT below is the number of
        /// rounds, giving up to 2000 polls of about 1 ms each.
        /// </summary>
        protected const int VAL_RETRY_MAX_INUSE_CCOUNT = 400;
        protected const int VAL_RETRY_MAX_INUSE_COUNT = 5;
        /// <summary>
        /// Each of these 200-poll limits comes to about 200 ms wherever the loop sleeps 1 ms per
        /// retry.
        /// </summary>
        protected const int VAL_RETRY_MAX_HOSTBUSY_COUNT = 200;
        protected const int VAL_RETRY_INDEX_HOSTBUSY_CLEAR_STATUS = 200;
        protected const int VAL_RETRY_MAX_INTERRUPT_COUNT = 200;
        protected const int VAL_RETRY_MAX_DEEP_CLEAR_HOST_STATUS_REGISTER_COUNT = 200;
        protected const int VAL_RETRY_MAX_BYTE_DONE_STS_COUNT = 200;


        /// <summary>
        /// Register offsets added to IoPort; HD0 and HD1 are adjacent, which the word transfers
        /// rely on.
        /// </summary>
        protected const uint SMBUS_OFFSET_HSTS = 0;
        protected const uint SMBUS_OFFSET_HCTL = 2;
        protected const uint SMBUS_OFFSET_HCMD = 3;
        protected const uint SMBUS_OFFSET_TSA = 4;
        protected const uint SMBUS_OFFSET_HD0 = 5;
        protected const uint SMBUS_OFFSET_HD1 = 6;
        protected const uint SMBUS_OFFSET_HBD = 7;
        protected const uint SMBUS_OFFSET_PEC = 8;
        protected const uint SMBUS_OFFSET_RSA = 9;
        protected const uint SMBUS_OFFSET_SD = 10;
        protected const uint SMBUS_OFFSET_AUXS = 12;
        protected const uint SMBUS_OFFSET_AUXC = 13;
        protected const uint SMBUS_OFFSET_SMLC = 14;
        protected const uint SMBUS_OFFSET_SMBC = 15;
        protected const uint SMBUS_OFFSET_SSTS = 16;
        protected const uint SMBUS_OFFSET_SCMD = 17;
        protected const uint SMBUS_OFFSET_NDA = 20;
        protected const uint SMBUS_OFFSET_NDLB = 22;
        protected const uint SMBUS_OFFSET_NDHB = 23;

        #endregion End of Protected const or readolny fields
    }

    public partial class SMBusCommand
    {
        public SMBusCommand()
            : this(0) { }
        /// <summary>
        /// An IoPort of 0, as set by the default constructor, makes every transfer fail with
        /// BaseAddressError before any port access. All instances share one mutex name unless
        /// MutexName is changed, so their transfers are serialized across processes.
        /// </summary>
        public SMBusCommand(uint ioPort)
        {
            this.IoPort = ioPort;
            this.MutexName = "SMBusCommandMutex";
            this.CommandStatus = SMBusStatus.Ready;
        }

        #region Properties

        public uint IoPort { get; set; }
        public string MutexName { get; set; }
        public SMBusStatus CommandStatus { get; set; }

        #endregion End of Properties


        #region ReadByte and WriteByte

        /// <summary>
        /// Reads one byte from command deviceIndex of the slave at address, given in 8-bit form
        /// with the read bit added here; pCurrentValue is 0 on any failure.
        /// </summary>
        public virtual bool ReadByte(uint address, uint deviceIndex, out byte pCurrentValue)
        {
            bool result = false;
            byte hctlValue = 0;
            byte hcmdValue = 0;
            SMBusStatus commandStatus = SMBusStatus.Ready;
            bool bCreateNewMutex = false;
            Mutex mutex = null;

            pCurrentValue = 0;
            this.CommandStatus = SMBusStatus.Ready;

            // Checked before the mutex, so no lock is taken for an unset port.
            if (this.IoPort == 0)
            {
                this.CommandStatus = SMBusStatus.BaseAddressError;
                return result;
            }

            try
            {
                // Requests initial ownership. When the named mutex already exists, that request is
                // not granted, so WaitOne blocks until the current holder releases it. Either way,
                // the mutex is released once in finally.
                mutex = new Mutex(true, this.MutexName, out bCreateNewMutex);
                if (!bCreateNewMutex)
                {
                    mutex.WaitOne();
                }
                //Check Status
                commandStatus = CheckStatus4InUse(VAL_RETRY_MAX_INUSE_COUNT);
                // Any non-Ready status ends the call, including an exception inside the check,
                // which maps to InUse; on InUse the finally skips the deep clear.
                if (commandStatus != SMBusStatus.Ready)
                {
                    this.CommandStatus = commandStatus;
                    return result;
                }
                // The busy check runs second and may kill a stuck transaction and clear status
                // before its last poll.
                commandStatus = CheckStatus4HostBusy();
                if (commandStatus != SMBusStatus.Ready)
                {
                    this.CommandStatus = commandStatus;
                    return result;
                }

                Delay4SlaveDeviceIdleTime(address);

                // The low bit of the 8-bit slave address is the SMBus read/write bit; ORing 0x01
                // marks a read, so 0xA0 becomes 0xA1. Convert.ToByte throws OverflowException when
                // address or deviceIndex gives a value above 255, and the catch turns that into
                // false.
                hctlValue = Convert.ToByte(address | 0x01);
                hcmdValue = Convert.ToByte(deviceIndex);
                NativeYccMethods.gb_outp(IoPort + SMBUS_OFFSET_TSA, hctlValue);
                NativeYccMethods.gb_outp(IoPort + SMBUS_OFFSET_HCMD, hcmdValue);

                // Clearing stale bits here keeps an old completion or error bit from satisfying
                // the completion poll as soon as the start is written.
                ClearHostStatusRegister(true);

                NativeYccMethods.gb_outp(IoPort + SMBUS_OFFSET_HD0, 0xFF);
                // Writing HCTL starts the transfer, so every other register must already be
                // loaded. The start values used are 0x48 for byte, 0x4C for word and 0x54 for
                // block transfers.
                NativeYccMethods.gb_outp(IoPort + SMBUS_OFFSET_HCTL, 0x48);

                // A non-Ready result also requests a kill when the transfer has not finished.
                commandStatus = CheckStatus4SMBusInterruptCompletion(VAL_RETRY_MAX_INTERRUPT_COUNT);
                if (commandStatus != SMBusStatus.Ready)
                {
                    this.CommandStatus = commandStatus;
                    return result;
                }

                //Update result value
                pCurrentValue = NativeYccMethods.gb_inp(IoPort + SMBUS_OFFSET_HD0);

                this.CommandStatus = commandStatus;
                result = true;
            }
            catch
            {
                // The catch sets only the return value; CommandStatus keeps whatever was assigned
                // last, which can be Ready.
                pCurrentValue = 0;
                result = false;
            }
            finally
            {
                // When the mutex was not obtained or the in-use check itself failed, the
                // controller was never claimed by this call, so its status is left alone for
                // whoever holds it.
                if (mutex != null && commandStatus != SMBusStatus.InUse)
                {
                    // Runs after both success and failure, so status is cleared for the next
                    // caller before the mutex is released.
                    DeepClearHostStatusRegister(VAL_RETRY_MAX_DEEP_CLEAR_HOST_STATUS_REGISTER_COUNT);
                }
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }
            return result;
        }
        /// <summary>
        /// Writes newValue to command deviceIndex of the slave at address; the read/write bit of
        /// address is cleared here, so either form of the address can be passed.
        /// </summary>
        public virtual bool WriteByte(uint address, uint deviceIndex, byte newValue)
        {
            bool result = false;
            byte hcmdValue = 0;
            byte hctlValue = 0;
            byte newValueTemp = 0;
            // Starts at HostBusy rather than Ready, so an exception after the mutex is taken and
            // before the in-use check still leads to a deep clear in finally.
            SMBusStatus commandStatus = SMBusStatus.HostBusy;
            bool bCreateNewMutex = false;
            Mutex mutex = null;

            this.CommandStatus = SMBusStatus.Ready;

            if (this.IoPort == 0)
            {
                this.CommandStatus = SMBusStatus.BaseAddressError;
                return result;
            }

            try
            {
                mutex = new Mutex(true, this.MutexName, out bCreateNewMutex);
                if (!bCreateNewMutex)
                {
                    mutex.WaitOne();
                }
                //Check Status
                commandStatus = CheckStatus4InUse(VAL_RETRY_MAX_INUSE_COUNT);
                if (commandStatus != SMBusStatus.Ready)
                {
                    this.CommandStatus = commandStatus;
                    return result;
                }
                commandStatus = CheckStatus4HostBusy();
                if (commandStatus != SMBusStatus.Ready)
                {
                    this.CommandStatus = commandStatus;
                    return result;
                }

                Delay4SlaveDeviceIdleTime(address);

                // ANDing with 0xFE clears the read bit to mark a write and also drops any bits
                // above 7, so 0xA1 and 0x1A1 both give 0xA0.
                hctlValue = Convert.ToByte(address & 0xFE);
                hcmdValue = Convert.ToByte(deviceIndex);
                newValueTemp = newValue;
                NativeYccMethods.gb_outp(IoPort + SMBUS_OFFSET_TSA, hctlValue);
                NativeYccMethods.gb_outp(IoPort + SMBUS_OFFSET_HCMD, hcmdValue);

                ClearHostStatusRegister(true);

                // The data byte must be in HD0 before the start write.
                NativeYccMethods.gb_outp(IoPort + SMBUS_OFFSET_HD0, newValueTemp);
                NativeYccMethods.gb_outp(IoPort + SMBUS_OFFSET_HCTL, 0x48);

                commandStatus = CheckStatus4SMBusInterruptCompletion(VAL_RETRY_MAX_INTERRUPT_COUNT);
                if (commandStatus != SMBusStatus.Ready)
                {
                    this.CommandStatus = commandStatus;
                    return result;
                }

                // Unlike ReadByte, success does not reassign CommandStatus; it stays Ready from
                // the start of the call.
                result = true;
            }
            catch
            {
                result = false;
            }
            finally
            {
                if (mutex != null && commandStatus != SMBusStatus.InUse)
                {
                    DeepClearHostStatusRegister(VAL_RETRY_MAX_DEEP_CLEAR_HOST_STATUS_REGISTER_COUNT);
                }

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }

            return result;
        }

        #endregion End of ReadByte and WriteByte


        #region Read and WriteWord

        /// <summary>
        /// Word counterpart of ReadByte; it differs only in the HCTL start value and a 16-bit read
        /// of the result.
        /// </summary>
        public virtual bool ReadWord(uint address, uint deviceIndex, out ushort pCurrentValue)
        {
            bool result = false;
            byte hctlValue = 0;
            byte hcmdValue = 0;
            SMBusStatus commandStatus = SMBusStatus.Ready;
            bool bCreateNewMutex = false;
            Mutex mutex = null;

            pCurrentValue = 0;
            this.CommandStatus = SMBusStatus.Ready;

            if (this.IoPort == 0)
            {
                this.CommandStatus = SMBusStatus.BaseAddressError;
                return result;
            }

            try
            {
                mutex = new Mutex(true, this.MutexName, out bCreateNewMutex);
                if (!bCreateNewMutex)
                {
                    mutex.WaitOne();
                }
                //Check Status
                commandStatus = CheckStatus4InUse(VAL_RETRY_MAX_INUSE_COUNT);
                if (commandStatus != SMBusStatus.Ready)
                {
                    this.CommandStatus = commandStatus;
                    return result;
                }
                commandStatus = CheckStatus4HostBusy();
                if (commandStatus != SMBusStatus.Ready)
                {
                    this.CommandStatus = commandStatus;
                    return result;
                }

                Delay4SlaveDeviceIdleTime(address);

                hctlValue = Convert.ToByte(address | 0x01);
                hcmdValue = Convert.ToByte(deviceIndex);
                NativeYccMethods.gb_outp(IoPort + SMBUS_OFFSET_TSA, hctlValue);
                NativeYccMethods.gb_outp(IoPort + SMBUS_OFFSET_HCMD, hcmdValue);

                ClearHostStatusRegister(true);

                NativeYccMethods.gb_outp(IoPort + SMBUS_OFFSET_HD0, 0xFF);
                // 0x4C starts a word transfer. The result is read as one 16-bit port access at
                // HD0, which takes the low byte from HD0 and the high byte from HD1, so 0x34 and
                // 0x12 give 0x1234.
                NativeYccMethods.gb_outp(IoPort + SMBUS_OFFSET_HCTL, 0x4C);

                commandStatus = CheckStatus4SMBusInterruptCompletion(VAL_RETRY_MAX_INTERRUPT_COUNT);
                if (commandStatus != SMBusStatus.Ready)
                {
                    this.CommandStatus = commandStatus;
                    return result;
                }

                //Update result value
                pCurrentValue = NativeYccMethods.gb_inpw(IoPort + SMBUS_OFFSET_HD0);

                this.CommandStatus = commandStatus;
                result = true;
            }
            catch
            {
                pCurrentValue = 0;
                result = false;
            }
            finally
            {
                if (mutex != null && commandStatus != SMBusStatus.InUse)
                {
                    DeepClearHostStatusRegister(VAL_RETRY_MAX_DEEP_CLEAR_HOST_STATUS_REGISTER_COUNT);
                }

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }
            return result;
        }
        /// <summary>
        /// Word counterpart of WriteByte; it loads both data registers with one 16-bit write.
        /// </summary>
        public virtual bool WriteWord(uint address, uint deviceIndex, ushort newValue)
        {
            bool result = false;
            ushort newValueTemp = 0;
            byte hctlValue = 0;
            byte hcmdValue = 0;
            SMBusStatus commandStatus = SMBusStatus.HostBusy;
            bool bCreateNewMutex = false;
            Mutex mutex = null;

            this.CommandStatus = SMBusStatus.Ready;

            if (this.IoPort == 0)
            {
                this.CommandStatus = SMBusStatus.BaseAddressError;
                return result;
            }

            try
            {
                mutex = new Mutex(true, this.MutexName, out bCreateNewMutex);
                if (!bCreateNewMutex)
                {
                    mutex.WaitOne();
                }
                //Check Status
                commandStatus = CheckStatus4InUse(VAL_RETRY_MAX_INUSE_COUNT);
                if (commandStatus != SMBusStatus.Ready)
                {
                    this.CommandStatus = commandStatus;
                    return result;
                }
                commandStatus = CheckStatus4HostBusy();
                if (commandStatus != SMBusStatus.Ready)
                {
                    this.CommandStatus = commandStatus;
                    return result;
                }

                Delay4SlaveDeviceIdleTime(address);

                hctlValue = Convert.ToByte(address & 0xFE);
                hcmdValue = Convert.ToByte(deviceIndex);
                newValueTemp = newValue;
                NativeYccMethods.gb_outp(IoPort + SMBUS_OFFSET_TSA, hctlValue);
                NativeYccMethods.gb_outp(IoPort + SMBUS_OFFSET_HCMD, hcmdValue);

                ClearHostStatusRegister(true);

                // The 16-bit port write at HD0 puts the low byte in HD0 and the high byte in HD1,
                // so 0x1234 places 0x34 and 0x12.
                NativeYccMethods.gb_outpw(IoPort + SMBUS_OFFSET_HD0, newValueTemp);
                NativeYccMethods.gb_outp(IoPort + SMBUS_OFFSET_HCTL, 0x4C);

                commandStatus = CheckStatus4SMBusInterruptCompletion(VAL_RETRY_MAX_INTERRUPT_COUNT);
                if (commandStatus != SMBusStatus.Ready)
                {
                    this.CommandStatus = commandStatus;
                    return result;
                }

                result = true;
            }
            catch
            {
                result = false;
            }
            finally
            {
                if (mutex != null && commandStatus != SMBusStatus.InUse)
                {
                    DeepClearHostStatusRegister(VAL_RETRY_MAX_DEEP_CLEAR_HOST_STATUS_REGISTER_COUNT);
                }

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }
            return result;
        }

        #endregion End of Read and WriteWord


        #region BlockRead and BlockWrite

        /// <summary>
        /// Block read into pCurrentValues, which the caller must supply and which is emptied first;
        /// it uses the 32-byte buffer and the HBD port.
        /// </summary>
        public virtual bool ReadBlock(uint address, uint deviceIndex, ref List<byte> pCurrentValues)
        {
            bool result = false;
            byte hctlValue = 0;
            byte hcmdValue = 0;
            uint hbdOffsetAddress = 0;
            byte byteCount = 0;
            byte currentValue = 0;
            bool bEnableAux = false;
            SMBusStatus commandStatus = SMBusStatus.Ready;
            bool bCreateNewMutex = false;
            Mutex mutex = null;

            // A null list fails with NullArgumentError before any lock or port access; a non-empty
            // list is emptied next, even if the call then fails on IoPort.
            if (pCurrentValues == null)
            {
                this.CommandStatus = SMBusStatus.NullArgumentError;
                return result;
            }
            if (pCurrentValues.Count > 0)
            {
                pCurrentValues.Clear();
            }

            this.CommandStatus = SMBusStatus.Ready;

            if (this.IoPort == 0)
            {
                this.CommandStatus = SMBusStatus.BaseAddressError;
                return result;
            }

            try
            {
                mutex = new Mutex(true, this.MutexName, out bCreateNewMutex);
                if (!bCreateNewMutex)
                {
                    mutex.WaitOne();
                }
                //Check Status
                commandStatus = CheckStatus4InUse(VAL_RETRY_MAX_INUSE_COUNT);
                if (commandStatus != SMBusStatus.Ready)
                {
                    this.CommandStatus = commandStatus;
                    return result;
                }
                commandStatus = CheckStatus4HostBusy();
                if (commandStatus != SMBusStatus.Ready)
                {
                    this.CommandStatus = commandStatus;
                    return result;
                }

                Delay4SlaveDeviceIdleTime(address);

                hctlValue = Convert.ToByte(address | 0x01);
                hcmdValue = Convert.ToByte(deviceIndex);
                NativeYccMethods.gb_outp(IoPort + SMBUS_OFFSET_TSA, hctlValue);
                NativeYccMethods.gb_outp(IoPort + SMBUS_OFFSET_HCMD, hcmdValue);

                ClearHostStatusRegister(true);

                // HD0 is preset to 0 before the transfer; after completion the code reads the byte
                // count from it.
                NativeYccMethods.gb_outp(IoPort + SMBUS_OFFSET_HD0, 0x00);
                // If enabling the buffer fails, the call returns false with CommandStatus still
                // Ready, and no disable is attempted because bEnableAux stays false.
                result = AuxcEnable32ByteBuffer(true);
                if (result == false)
                {
                    return result;
                }
                bEnableAux = true;
                // Reset so that every early return after this point reports failure.
                result = false;
                NativeYccMethods.gb_outp(IoPort + SMBUS_OFFSET_HCTL, 0x54);

                commandStatus = CheckStatus4SMBusInterruptCompletion(VAL_RETRY_MAX_INTERRUPT_COUNT);
                if (commandStatus != SMBusStatus.Ready)
                {
                    this.CommandStatus = commandStatus;
                    return result;
                }

                // Reached only after the completion bit is seen; the deep clear in finally runs
                // after these reads.
                hbdOffsetAddress = IoPort + SMBUS_OFFSET_HBD;
                // Each of the byteCount reads comes from the same HBD port and is appended in
                // order; a count of 0 returns true with an empty list.
                byteCount = NativeYccMethods.gb_inp(IoPort + SMBUS_OFFSET_HD0);
                for (int index = 0; index < byteCount; index++)
                {
                    currentValue = NativeYccMethods.gb_inp(hbdOffsetAddress);
                    pCurrentValues.Add(currentValue);
                }

                this.CommandStatus = commandStatus;
                result = true;
            }
            catch
            {
                result = false;
            }
            finally
            {
                if (mutex != null && commandStatus != SMBusStatus.InUse)
                {
                    DeepClearHostStatusRegister(VAL_RETRY_MAX_DEEP_CLEAR_HOST_STATUS_REGISTER_COUNT);
                }

                // Turns the 32-byte buffer off only if this call turned it on, and only after the
                // deep clear.
                if (bEnableAux)
                {
                    AuxcEnable32ByteBuffer(false);
                }

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }

            return result;
        }
        /// <summary>
        /// Block write of 1 to 32 bytes from newValues through the 32-byte buffer.
        /// </summary>
        public virtual bool WriteBlock(uint address, uint deviceIndex, List<byte> newValues)
        {
            bool result = false;
            byte hctlValue = 0;
            byte hcmdValue = 0;
            byte byteCount = 0;
            bool bEnableAux = false;
            SMBusStatus commandStatus = SMBusStatus.HostBusy;
            bool bCreateNewMutex = false;
            Mutex mutex = null;

            this.CommandStatus = SMBusStatus.Ready;

            if (this.IoPort == 0)
            {
                this.CommandStatus = SMBusStatus.BaseAddressError;
                return result;
            }

            // Only 1 to 32 bytes are accepted. newValues is dereferenced outside the try, so a
            // null list throws to the caller instead of returning false.
            if (newValues.Count == 0 || newValues.Count > 32)
            {
                this.CommandStatus = SMBusStatus.InvalidArgumentError;
                return result;
            }

            //Write the number of bytes:
            byteCount = (byte)((newValues.Count <= 32) ? newValues.Count : 32);

            try
            {
                mutex = new Mutex(true, this.MutexName, out bCreateNewMutex);
                if (!bCreateNewMutex)
                {
                    mutex.WaitOne();
                }
                //Check Status
                commandStatus = CheckStatus4InUse(VAL_RETRY_MAX_INUSE_COUNT);
                if (commandStatus != SMBusStatus.Ready)
                {
                    this.CommandStatus = commandStatus;
                    return result;
                }
                commandStatus = CheckStatus4HostBusy();
                if (commandStatus != SMBusStatus.Ready)
                {
                    this.CommandStatus = commandStatus;
                    return result;
                }

                Delay4SlaveDeviceIdleTime(address);

                hctlValue = Convert.ToByte(address & 0xFE);
                hcmdValue = Convert.ToByte(deviceIndex);
                NativeYccMethods.gb_outp(IoPort + SMBUS_OFFSET_TSA, hctlValue);
                NativeYccMethods.gb_outp(IoPort + SMBUS_OFFSET_HCMD, hcmdValue);

                ClearHostStatusRegister(true);

                //Enable aux.
                result = AuxcEnable32ByteBuffer(true);
                if (result == false)
                {
                    return result;
                }
                bEnableAux = true;
                result = false;

                // HD0 carries the count and HD1 is zeroed before the data bytes are queued; after
                // the range check byteCount equals newValues.Count, so 5 items give 5.
                NativeYccMethods.gb_outp(IoPort + SMBUS_OFFSET_HD0, byteCount);
                NativeYccMethods.gb_outp(IoPort + SMBUS_OFFSET_HD1, 0x00);

                //Write Data
                for (byte i = 0; i < byteCount; i++)
                {
                    // Each byte goes to the same HBD port in list order, so the buffer must
                    // already be enabled; the start write follows the last byte.
                    NativeYccMethods.gb_outp(IoPort + SMBUS_OFFSET_HBD, newValues[i]);
                }

                NativeYccMethods.gb_outp(IoPort + SMBUS_OFFSET_HCTL, 0x54);

                commandStatus = CheckStatus4SMBusInterruptCompletion(VAL_RETRY_MAX_INTERRUPT_COUNT);
                if (commandStatus != SMBusStatus.Ready)
                {
                    this.CommandStatus = commandStatus;
                    return result;
                }

                result = true;
            }
            catch
            {
                result = false;
            }
            finally
            {
                if (mutex != null && commandStatus != SMBusStatus.InUse)
                {
                    DeepClearHostStatusRegister(VAL_RETRY_MAX_DEEP_CLEAR_HOST_STATUS_REGISTER_COUNT);
                }

                // Same ordering as ReadBlock: deep clear, then buffer off, then mutex release.
                if (bEnableAux)
                {
                    AuxcEnable32ByteBuffer(false);
                }

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }

            return result;
        }

        #endregion End of BlockRead and BlockWrite

    }

}
