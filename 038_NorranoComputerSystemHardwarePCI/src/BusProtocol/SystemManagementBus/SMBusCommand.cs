namespace Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus
{
    using Norrano.Processor;
    using Norrano.Win32.YCC;
    using System;
    using System.Collections.Generic;
    using System.Threading;

    /// <summary>
    /// It defines the basic command operations to access SMBus device with YCC driver.
    /// </summary>
    public class SMBusCommand
    {
        #region Constants

        /*
         * Define retry maximum count in wait SMBus cycle is finished.
         * 
         * We will wait SMBus cycle to be finished with 100 ms.
         * 
         * When Host Status is in use, then we will retry VAL_RETRY_MAX_INUSE_CCOUNT times to check with 500us.
         * It will be has 10 s.
         * 
         * When Host Status is set busy, we will waitting maximum time of A2h with 25 ms + 1 ms.
         * We need define that mimumu retry count is (25 + 1).
         */
        protected const int VAL_RETRY_MAX_INUSE_CCOUNT = 400; // For the first retry status check of SMBus bottleneck issue.
        protected const int VAL_RETRY_MAX_INUSE_COUNT = 5;
        protected const int VAL_RETRY_MAX_HOSTBUSY_COUNT = 200;
        
        /// <summary>
        /// It defines retry count in each attemption after failure.
        /// </summary>
        protected const int VAL_RETRY_INDEX_HOSTBUSY_CLEAR_STATUS = 200;

        /// <summary>
        /// Define maximum retry count to wait SMBus interrupt completion.
        /// </summary>
        protected const int VAL_RETRY_MAX_INTERRUPT_COUNT = 200;

        protected const int VAL_RETRY_MAX_DEEP_CLEAR_HOST_STATUS_REGISTER_COUNT = 200;

        protected const int VAL_RETRY_MAX_BYTE_DONE_STS_COUNT = 200;
        #endregion

        #region Constants >SMBUS Register IO Port Offset Command

        /* SMBus Registers base address defintion
         * 
         * Port location the offset from the base address
         */
        protected const UInt32 SMBUS_OFFSET_HSTS = 0x00;
        protected const UInt32 SMBUS_OFFSET_HCTL = 0x02;
        protected const UInt32 SMBUS_OFFSET_HCMD = 0x03;
        protected const UInt32 SMBUS_OFFSET_TSA  = 0x04;
        protected const UInt32 SMBUS_OFFSET_HD0  = 0x05;
        protected const UInt32 SMBUS_OFFSET_HD1  = 0x06;
        protected const UInt32 SMBUS_OFFSET_HBD  = 0x07;  // this register refers to the block data buffer.
        protected const UInt32 SMBUS_OFFSET_PEC  = 0x08;
        protected const UInt32 SMBUS_OFFSET_RSA  = 0x09;
        protected const UInt32 SMBUS_OFFSET_SD   = 0x0A;
        protected const UInt32 SMBUS_OFFSET_AUXS = 0x0C;
        protected const UInt32 SMBUS_OFFSET_AUXC = 0x0D;
        protected const UInt32 SMBUS_OFFSET_SMLC = 0x0E;
        protected const UInt32 SMBUS_OFFSET_SMBC = 0x0F;
        protected const UInt32 SMBUS_OFFSET_SSTS = 0x10;
        protected const UInt32 SMBUS_OFFSET_SCMD = 0x11;
        protected const UInt32 SMBUS_OFFSET_NDA  = 0x14;
        protected const UInt32 SMBUS_OFFSET_NDLB = 0x16;
        protected const UInt32 SMBUS_OFFSET_NDHB = 0x17;

        #endregion Constants >SMBUS Register IO Port Offset Command

        #region Constructors

        /// <summary>
        /// To use this constructor, user mus be call SetIoPort() to intitialize IoPort.
        /// </summary>
        public SMBusCommand()
            : this(0)
        {
        }

        /// <summary>
        /// A zero port is accepted here, but every transaction then fails at once with
        /// BaseAddressError until IoPort is set.
        /// </summary>
        public SMBusCommand(UInt32 ioPort)
        {
            this.IoPort = ioPort;
            // Every instance defaults to the same global name. Instances in any process or session
            // therefore serialise on one mutex unless MutexName is changed. Two different names
            // would let transactions interleave on the controller.
            this.MutexName = GlobalMutexName;

            // For initial state.
            this.CommandStatus = SMBusStatus.Ready;

            ProcessorVendors pcpuVendor = ProcessorVendors.Unknown;
            UInt32 puCode = 0;
            // Only the vendor is kept. puCode is read and discarded.
            ProcessorInterpretor.GetManuature(out pcpuVendor, out puCode);

            this.CheckFlags = new SMBusStatusCheckState();
            // Overwrites the vendor that SMBusStatusCheckState starts with when it differs from
            // the detected processor.
            if (this.CheckFlags.CPUVendor != pcpuVendor)
            {
                this.CheckFlags.CPUVendor = pcpuVendor;
            }
        }

        #endregion Constructors

        #region Properties

        public static string GlobalMutexName
        {
            get
            {
                // The "Global\\" prefix puts the named mutex in the global namespace, so it is
                // shared across terminal sessions, not just within one.
                return "Global\\Access_SMBUS.HTP.Method";
            }
        }

        /// <summary>
        /// Gets and sets SMBUS IO port address.
        /// </summary>
        public UInt32 IoPort { get; set; }

        /// <summary>
        /// Takes effect on the next transaction. Changing it while a transaction runs does not
        /// affect the mutex already held.
        /// </summary>
        public String MutexName { get; set; }

        /// <summary>
        /// Gets and sets current command state.
        /// </summary>
        public SMBusStatus CommandStatus { get; set; }

        /// <summary>
        /// Gets and sets how to check flags into each command.
        /// </summary>
        public SMBusStatusCheckState CheckFlags { get; set; }

        #endregion Properties

        #region Methods>Protocols

        /// <summary>
        /// It execute “8-bit Read” transaction to get a value from specified address.
        /// </summary>
        /// <param name="address">It defines a specify address in Memory defined by SMBus protocol.</param>
        /// <param name="deviceIndex">It defines device index in memory type defined by SMBus protocol.</param>
        /// <returns>It returns true and the 8-bit value when complete to read. Otherwise, it returns false and the value is 0.</returns>
        public virtual Boolean ReadByte(UInt32 address, UInt32 deviceIndex, out Byte pCurrentValue)
        {
            #region Variables

            Boolean bResult = false;
            Byte byteTsa = 0;
            Byte byteHcmd = 0;
            SMBusStatus smbStatus = SMBusStatus.Ready;
            Mutex busMutex = null;

            pCurrentValue = 0;

            #endregion Variables

            // Reset on every call, so CommandStatus always reflects only the latest transaction.
            this.CommandStatus = SMBusStatus.Ready;

            // Check IO Port assigned.
            if (this.IoPort == 0)
            {
                this.CommandStatus = SMBusStatus.BaseAddressError;
                return bResult;
            }

            try
            {
                #region Wait Mutex

                // Inside try so that finally runs even when the wait fails. busMutex is then null
                // and no release is attempted.
                if (WaitBusMutex(out busMutex) == false) { return bResult; }

                #endregion Wait Mutex

                #region Check Host Status Before

                // Order matters. First wait for the in-use bit, then for busy or error, and only
                // then touch TSA or HCMD. Writing host registers while the controller is active
                // can set the failed bit.
                smbStatus = CheckStatus4InUse(SMBusCommand.VAL_RETRY_MAX_INUSE_COUNT);
                if (smbStatus != SMBusStatus.Ready)
                {
                    this.CommandStatus = smbStatus;
                    return bResult;
                }

                smbStatus = CheckStatus4HostBusy();
                if (smbStatus != SMBusStatus.Ready)
                {
                    this.CommandStatus = smbStatus;
                    return bResult;
                }

                Delay4SlaveDeviceIdleTime(address);

                #endregion Check Host Status Before

                #region Prepare for SMBus Host Register

                //
                // Set SMBus address for reading data into SMBus controller
                //
                // SMBus Register: TSA
                // Slave Address = {0X39 = YC040 ; 0X3C = MCP3422A0 ; 0x3c = AD7997 }
                // Read or Write = 0x1
                //
                byteTsa = Convert.ToByte((address) | 0x1);

                //
                // Set SMBus command register
                //
                // SMBus Register: HCMD
                // SMBus Command = 0x0
                //
                byteHcmd = Convert.ToByte(deviceIndex);

                NativeYccMethodWrapper.gb_outp(this.IoPort + SMBUS_OFFSET_TSA, byteTsa);
                NativeYccMethodWrapper.gb_outp(this.IoPort + SMBUS_OFFSET_HCMD, byteHcmd);

                // Clear before transaction.
                ClearHostStatusRegister(true);

                // Dummy write for sending Rvd bit enable clock for YC040 Read (5 Byte Mode)
                // 7 Bit Slave Address Read
                NativeYccMethodWrapper.gb_outp(this.IoPort + SMBUS_OFFSET_HD0, 0xFF);

                #endregion Prepare for SMBus Host Register

                #region Write SMBus command for transactions

                //
                // Set SMBus Register: HCTL for transaction
                //
                // Transaction Method = 0x48 ; I2C Read
                //
                NativeYccMethodWrapper.gb_outp(this.IoPort + SMBUS_OFFSET_HCTL, 0x48);

                #endregion Write SMBus command for transactions

                #region Wait Interupmt Complete

                // After Sending Above I2C Read Before getting

                smbStatus = CheckStatus4SMBusInterruptCompletion(VAL_RETRY_MAX_INTERRUPT_COUNT);
                if (smbStatus != SMBusStatus.Ready)
                {
                    this.CommandStatus = smbStatus;
                    return bResult;
                }

                #endregion Wait Interupmt Complete

                #region Get HD0 value of Fan speed from SMBus Register: HD0

                // Read only after INTR has been seen, so the value belongs to this transaction.
                pCurrentValue = NativeYccMethodWrapper.gb_inp(this.IoPort + SMBUS_OFFSET_HD0);

                #endregion Get HD0 value of Fan speed from SMBus Register: HD0

                this.CommandStatus = smbStatus;
                bResult = true;
            }
            catch
            {
                // Any exception zeroes the out value, so callers never see a partial read.
                pCurrentValue = 0;
                bResult = false;
            }
            finally
            {
                //
                // Clear Host Status Register bit[1:0] and bit2, if it had triggerred.
                //

                // <DEVIL HACK>
                if (busMutex != null && smbStatus != SMBusStatus.InUse)
                {
                    // Skipped when no mutex is held or the last status is InUse, so another
                    // user's in-progress transaction is not cleared. Every other outcome, including
                    // early returns, clears the status before the mutex is released.
                    DeepClearHostStatusRegister(VAL_RETRY_MAX_DEEP_CLEAR_HOST_STATUS_REGISTER_COUNT);
                }

                // Release comes last so that the status cleanup happens while this process still
                // owns the bus.
                if (busMutex != null)
                {
                    // ReleaseMutex must run on the thread that acquired the mutex, or it throws.
                    // These methods are synchronous, so acquire and release always happen on one
                    // thread.
                    busMutex.ReleaseMutex();
                    busMutex.Close();
                    busMutex = null;
                }
            }

            return bResult;
        }

        //
        // WriteByte
        //
        public virtual Boolean WriteByte(UInt32 address, UInt32 deviceIndex, Byte newValue)
        {
            #region Variables

            Boolean bResult = false;
            Byte byteHD0 = 0;
            Byte byteTsa = 0;
            Byte byteHcmd = 0;
            // Starts as HostBusy rather than Ready, so an exit before the status checks still gets
            // the deep clear once the mutex is held, because HostBusy is not InUse.
            SMBusStatus smbStatus = SMBusStatus.HostBusy;
            Mutex busMutex = null;

            #endregion Variables

            this.CommandStatus = SMBusStatus.Ready;

            // Check IO Port assigned.
            if (this.IoPort == 0)
            {
                this.CommandStatus = SMBusStatus.BaseAddressError;
                return bResult;
            }

            try
            {
                #region Wait Mutex

                if (WaitBusMutex(out busMutex) == false) { return bResult; }

                #endregion Wait Mutex

                #region Check Host Status Before

                smbStatus = CheckStatus4InUse(SMBusCommand.VAL_RETRY_MAX_INUSE_COUNT);
                if (smbStatus != SMBusStatus.Ready)
                {
                    this.CommandStatus = smbStatus;
                    return bResult;
                }

                smbStatus = CheckStatus4HostBusy();
                if (smbStatus != SMBusStatus.Ready)
                {
                    this.CommandStatus = smbStatus;
                    return bResult;
                }

                Delay4SlaveDeviceIdleTime(address);

                #endregion Check Host Status Before

                #region Prepare for SMBus Host Register

                byteHD0 = newValue;
                // AND 0xFE clears the read/write bit to mark a write. For example, 0x3D becomes
                // 0x3C.
                byteTsa = Convert.ToByte((address) & 0xFE);
                byteHcmd = Convert.ToByte(deviceIndex);


                NativeYccMethodWrapper.gb_outp(this.IoPort + SMBUS_OFFSET_TSA, byteTsa);
                NativeYccMethodWrapper.gb_outp(this.IoPort + SMBUS_OFFSET_HCMD, byteHcmd);

                // Clear before transaction.
                ClearHostStatusRegister(true);

                // Write HD0
                NativeYccMethodWrapper.gb_outp(this.IoPort + SMBUS_OFFSET_HD0, byteHD0);          //Write Fan Speed

                #endregion Prepare for SMBus Host Register

                #region Write SMBus command for transactions

                //
                // Write data to PIC register HCTL with value associated with bytes
                //
                NativeYccMethodWrapper.gb_outp(this.IoPort + SMBUS_OFFSET_HCTL, 0x48);

                #endregion Write SMBus command for transactions

                #region Wait Interupmt Complete

                // After Sending Above I2C Read Before getting

                smbStatus = CheckStatus4SMBusInterruptCompletion(VAL_RETRY_MAX_INTERRUPT_COUNT);
                if (smbStatus != SMBusStatus.Ready)
                {
                    this.CommandStatus = smbStatus;
                    return bResult;
                }

                #endregion Wait Interupmt Complete

                this.CommandStatus = smbStatus;
                bResult = true;
            }
            catch
            {
                bResult = false;
            }
            finally
            {
                // <DEVIL HACK>
                if (busMutex != null && smbStatus != SMBusStatus.InUse)
                {
                    DeepClearHostStatusRegister(VAL_RETRY_MAX_DEEP_CLEAR_HOST_STATUS_REGISTER_COUNT);
                }

                if (busMutex != null)
                {
                    busMutex.ReleaseMutex();
                    busMutex.Close();
                    busMutex = null;
                }
            }

            return bResult;
        }

        //
        // ReadWord
        //
        public virtual Boolean ReadWord(UInt32 address, UInt32 deviceIndex, out UInt16 pCurrentValue)
        {
            #region Variables

            Boolean bResult = false;
            Byte byteTsa = 0;
            Byte byteHcmd = 0;
            SMBusStatus smbStatus = SMBusStatus.Ready;
            Mutex busMutex = null;

            // Cleared up front, so every early return leaves 0 in the out value.
            pCurrentValue = 0;

            #endregion Variables

            this.CommandStatus = SMBusStatus.Ready;

            // Check IO Port assigned.
            if (this.IoPort == 0)
            {
                this.CommandStatus = SMBusStatus.BaseAddressError;
                return bResult;
            }

            try
            {
                #region Wait Mutex

                if (WaitBusMutex(out busMutex) == false) { return bResult; }

                #endregion Wait Mutex

                #region Check Host Status Before

                smbStatus = CheckStatus4InUse(SMBusCommand.VAL_RETRY_MAX_INUSE_COUNT);
                if (smbStatus != SMBusStatus.Ready)
                {
                    this.CommandStatus = smbStatus;
                    return bResult;
                }

                smbStatus = CheckStatus4HostBusy();
                if (smbStatus != SMBusStatus.Ready)
                {
                    this.CommandStatus = smbStatus;
                    return bResult;
                }

                Delay4SlaveDeviceIdleTime(address);

                #endregion Check Host Status Before

                #region Prepare for SMBus Host Register

                //
                // Set SMBus address for reading data into SMBus controller
                //
                // SMBus Register: TSA
                // Slave Address = {0X39 = YC040 ; 0X3C = MCP3422A0 ; 0x3c = AD7997 }
                // Read or Write = 0x1
                //
                byteTsa = Convert.ToByte((address) | 0x1);

                //
                // Set SMBus command register
                //
                // SMBus Register: HCMD
                // SMBus Command = 0x0
                //
                byteHcmd = Convert.ToByte(deviceIndex);

                NativeYccMethodWrapper.gb_outp(this.IoPort + SMBUS_OFFSET_TSA, byteTsa);
                NativeYccMethodWrapper.gb_outp(this.IoPort + SMBUS_OFFSET_HCMD, byteHcmd);

                // Clear before transaction.
                ClearHostStatusRegister(true);

                // Dummy write for sending Rvd bit enable clock for YC040 Read (5 Byte Mode)
                // 7 Bit Slave Address Read
                NativeYccMethodWrapper.gb_outp(this.IoPort + SMBUS_OFFSET_HD0, 0xFF);

                #endregion Prepare for SMBus Host Register

                #region Write SMBus command for transactions

                //
                // Set SMBus Register: HCTL for transaction
                //
                // Transaction Method = 0x4C
                //
                NativeYccMethodWrapper.gb_outp(this.IoPort + SMBUS_OFFSET_HCTL, 0x4C);

                #endregion Write SMBus command for transactions

                #region Wait Interupmt Complete

                // After Sending Above I2C Read Before getting

                smbStatus = CheckStatus4SMBusInterruptCompletion(VAL_RETRY_MAX_INTERRUPT_COUNT);
                if (smbStatus != SMBusStatus.Ready)
                {
                    this.CommandStatus = smbStatus;
                    return bResult;
                }

                #endregion Wait Interupmt Complete

                #region Get HD0 value of Fan speed from SMBus Register: HD0

                // A 16-bit read at HD0 (0x05) covers HD0 and the following HD1 (0x06), so both
                // data bytes come back in one access.
                pCurrentValue = NativeYccMethodWrapper.gb_inpw(this.IoPort + SMBUS_OFFSET_HD0);

                #endregion Get HD0 value of Fan speed from SMBus Register: HD0

                this.CommandStatus = smbStatus;
                bResult = true;
            }
            catch
            {
                pCurrentValue = 0;
                bResult = false;
            }
            finally
            {
                //
                // Clear Host Status Register bit[1:0] and bit2, if it had triggerred.
                //

                // <DEVIL HACK>
                if (busMutex != null && smbStatus != SMBusStatus.InUse)
                {
                    DeepClearHostStatusRegister(VAL_RETRY_MAX_DEEP_CLEAR_HOST_STATUS_REGISTER_COUNT);
                }

                if (busMutex != null)
                {
                    busMutex.ReleaseMutex();
                    busMutex.Close();
                    busMutex = null;
                }
            }

            return bResult;
        }

        //
        // WriteWord
        //
        public virtual Boolean WriteWord(UInt32 address, UInt32 deviceIndex, UInt16 newValue)
        {
            #region Variables

            Boolean bResult = false;
            UInt16 uValueHD0 = 0;
            Byte byteTsa = 0;
            Byte byteHcmd = 0;
            SMBusStatus smbStatus = SMBusStatus.HostBusy;
            Mutex busMutex = null;

            #endregion Variables

            this.CommandStatus = SMBusStatus.Ready;

            // Check IO Port assigned.
            if (this.IoPort == 0)
            {
                this.CommandStatus = SMBusStatus.BaseAddressError;
                return bResult;
            }

            try
            {
                #region Wait Mutex

                if (WaitBusMutex(out busMutex) == false) { return bResult; }

                #endregion Wait Mutex

                #region Check Host Status Before

                smbStatus = CheckStatus4InUse(SMBusCommand.VAL_RETRY_MAX_INUSE_COUNT);
                if (smbStatus != SMBusStatus.Ready)
                {
                    this.CommandStatus = smbStatus;
                    return bResult;
                }

                smbStatus = CheckStatus4HostBusy();
                if (smbStatus != SMBusStatus.Ready)
                {
                    this.CommandStatus = smbStatus;
                    return bResult;
                }

                Delay4SlaveDeviceIdleTime(address);

                #endregion Check Host Status Before

                #region Prepare for SMBus Host Register

                uValueHD0 = newValue;
                byteTsa = Convert.ToByte((address) & 0xFE);
                byteHcmd = Convert.ToByte(deviceIndex);

                NativeYccMethodWrapper.gb_outp(this.IoPort + SMBUS_OFFSET_TSA, byteTsa);
                NativeYccMethodWrapper.gb_outp(this.IoPort + SMBUS_OFFSET_HCMD, byteHcmd);

                // Clear before transaction.
                ClearHostStatusRegister(true);

                // Write HD0.
                NativeYccMethodWrapper.gb_outpw(this.IoPort + SMBUS_OFFSET_HD0, uValueHD0);          //Set Fan Speed

                #endregion Prepare for SMBus Host Register

                #region Write SMBus command for transactions

                //
                // Write data to PWM MCP3422A0 register HCTL with value associated with bytes
                //
                NativeYccMethodWrapper.gb_outp(this.IoPort + SMBUS_OFFSET_HCTL, 0x4C);

                #endregion Write SMBus command for transactions

                #region Wait Interupmt Complete

                // After Sending Above I2C Read Before getting

                smbStatus = CheckStatus4SMBusInterruptCompletion(VAL_RETRY_MAX_INTERRUPT_COUNT);
                if (smbStatus != SMBusStatus.Ready)
                {
                    this.CommandStatus = smbStatus;
                    return bResult;
                }

                #endregion Wait Interupmt Complete

                this.CommandStatus = smbStatus;
                bResult = true;
            }
            catch
            {
                bResult = false;
            }
            finally
            {
                // <DEVIL HACK>
                if (busMutex != null && smbStatus != SMBusStatus.InUse)
                {
                    DeepClearHostStatusRegister(VAL_RETRY_MAX_DEEP_CLEAR_HOST_STATUS_REGISTER_COUNT);
                }

                if (busMutex != null)
                {
                    busMutex.ReleaseMutex();
                    busMutex.Close();
                    busMutex = null;
                }
            }

            return bResult;
        }

        public virtual Boolean ReadBlock(UInt32 address, UInt32 deviceIndex, ref List<Byte> pCurrentValues)
        {
            #region Variables

            Boolean bResult = false;
            Byte byteTsa = 0;
            Byte byteHcmd = 0;
            UInt32 uHBDAddress = 0;
            Byte byteHBD0 = 0;
            Byte byteCounter = 0;
            Byte byteValue = 0;
            Boolean bEnable32ByteBuffer = false;
            SMBusStatus smbStatus = SMBusStatus.Ready;
            Mutex busMutex = null;

            #endregion Variables

            // Check referece is defined.
            if (pCurrentValues == null)
            {
                // Checked before the IoPort test, so a null list reports NullArgumentError even
                // when the port is unset.
                this.CommandStatus = SMBusStatus.NullArgumentError;
                return bResult;
            }

            // Reset reference.
            if (pCurrentValues.Count > 0)
            {
                // Caller contents are discarded before the call can fail. A failed read leaves the
                // list empty, or with only the bytes read before the exception.
                pCurrentValues.Clear();
            }

            this.CommandStatus = SMBusStatus.Ready;

            // Check IO Port assigned.
            if (this.IoPort == 0)
            {
                this.CommandStatus = SMBusStatus.BaseAddressError;
                return bResult;
            }

            try
            {
                #region Wait Mutex

                if (WaitBusMutex(out busMutex) == false) { return bResult; }

                #endregion Wait Mutex

                #region Check Host Status Before

                smbStatus = CheckStatus4InUse(SMBusCommand.VAL_RETRY_MAX_INUSE_COUNT);
                if (smbStatus != SMBusStatus.Ready)
                {
                    this.CommandStatus = smbStatus;
                    return bResult;
                }

                smbStatus = CheckStatus4HostBusy();
                if (smbStatus != SMBusStatus.Ready)
                {
                    this.CommandStatus = smbStatus;
                    return bResult;
                }

                Delay4SlaveDeviceIdleTime(address);

                #endregion Check Host Status Before

                #region Prepare for SMBus Host Register

                //
                // Set SMBus address for reading data into SMBus controller
                //
                // Read or Write = 1
                //
                byteTsa = Convert.ToByte(address | 0x1);

                //
                // Set SMBus command register
                //
                // SMBus register: HCMD
                // SMBus Command = 0
                //
                byteHcmd = Convert.ToByte(deviceIndex);

                NativeYccMethodWrapper.gb_outp(this.IoPort + SMBUS_OFFSET_TSA, byteTsa);
                NativeYccMethodWrapper.gb_outp(this.IoPort + SMBUS_OFFSET_HCMD, byteHcmd);

                // Clear before transaction.
                ClearHostStatusRegister(true);

                //
                // Set SMBus Byte Count Register
                //
                // SMBus Register: HD0
                // SMBus Byte Count = 0 ; we are not send data.
                //
                NativeYccMethodWrapper.gb_outp(this.IoPort + SMBUS_OFFSET_HD0, 0x0);

                // The 32-byte buffer must be on before HCTL starts the block read. Otherwise, per
                // the AUXC remarks, fewer bytes are buffered.
                if (AuxcEnable32ByteBuffer(true) == false)
                {
                    return bResult;
                }
                // Set only after the enable succeeded, so finally turns the buffer off only if it
                // was turned on.
                bEnable32ByteBuffer = true;

                #endregion Prepare for SMBus Host Register

                #region Write SMBus command for transactions

                //
                // Set SMBus Register: HCTL for transaction
                //
                // Transaction Method = 0x54 ; Block Read
                //
                NativeYccMethodWrapper.gb_outp(this.IoPort + SMBUS_OFFSET_HCTL, 0x54);

                #endregion Write SMBus command for transactions

                #region Wait Interupmt Complete

                // After Sending Above I2C Read Before getting

                smbStatus = CheckStatus4SMBusInterruptCompletion(VAL_RETRY_MAX_INTERRUPT_COUNT);
                if (smbStatus != SMBusStatus.Ready)
                {
                    this.CommandStatus = smbStatus;
                    return bResult;
                }

                #endregion Wait Interupmt Complete

                #region Read values

                // This byte is a read transaction by default 
                // and a write by setting PEC Enable Bit (SMLC Register) to 1
                //
                // Read HBD byte (one by one) into an array
                //

                uHBDAddress = this.IoPort + SMBUS_OFFSET_HBD;

                // HD0 now holds the number of bytes received. Each read of HBD returns the next
                // buffered byte, so HBD is read HD0 times from the same port. For example, a count
                // of 3 gives three HBD reads.
                byteHBD0 = NativeYccMethodWrapper.gb_inp(this.IoPort + SMBUS_OFFSET_HD0);
                for (byteCounter = 0; byteCounter < byteHBD0; byteCounter++)
                {
                    byteValue = NativeYccMethodWrapper.gb_inp(uHBDAddress);
                    pCurrentValues.Add(byteValue);
                }

                #endregion Read values

                this.CommandStatus = smbStatus;
                bResult = true;
            }
            catch
            {
                bResult = false;
            }
            finally
            {
                // <DEVIL HACK>
                if (busMutex != null && smbStatus != SMBusStatus.InUse)
                {
                    DeepClearHostStatusRegister(VAL_RETRY_MAX_DEEP_CLEAR_HOST_STATUS_REGISTER_COUNT);
                }

                // The buffer is disabled after the deep clear and before the mutex release, so the
                // next holder finds AUXC in its original state.
                if (bEnable32ByteBuffer == true)
                {
                    AuxcEnable32ByteBuffer(false);
                }

                if (busMutex != null)
                {
                    busMutex.ReleaseMutex();
                    busMutex.Close();
                    busMutex = null;
                }
            }

            return bResult;
        }

        public virtual Boolean WriteBlock(UInt32 address, UInt32 deviceIndex, List<Byte> newValues)
        {
            #region Variables

            Boolean bResult = false;
            Byte byteTsa = 0;
            Byte byteHcmd = 0;
            Byte Num = 0;
            Boolean bEnable32ByteBuffer = false;
            SMBusStatus smbStatus = SMBusStatus.HostBusy;
            Mutex busMutex = null;

            #endregion Variables

            this.CommandStatus = SMBusStatus.Ready;

            // Check IO Port assigned.
            if (this.IoPort == 0)
            {
                this.CommandStatus = SMBusStatus.BaseAddressError;
                return bResult;
            }


            // Check argument.
            if ((newValues.Count == 0) || (newValues.Count > 32))
            {
                this.CommandStatus = SMBusStatus.InvalidArgumentError;
                return bResult;
            }

            // After the check above, Num always equals newValues.Count.
            Num = (Byte)((newValues.Count <= 32) ? newValues.Count : 32);

            try
            {
                #region Wait Mutex

                if (WaitBusMutex(out busMutex) == false) { return bResult; }

                #endregion Wait Mutex

                #region Check Host Status Before

                smbStatus = CheckStatus4InUse(SMBusCommand.VAL_RETRY_MAX_INUSE_COUNT);
                if (smbStatus != SMBusStatus.Ready)
                {
                    this.CommandStatus = smbStatus;
                    return bResult;
                }

                smbStatus = CheckStatus4HostBusy();
                if (smbStatus != SMBusStatus.Ready)
                {
                    this.CommandStatus = smbStatus;
                    return bResult;
                }

                Delay4SlaveDeviceIdleTime(address);

                #endregion Check Host Status Before

                #region Prepare for SMBus Host Register

                //
                // Set SMBus address for reading data into SMBus controller
                //
                // Read or Write = 0
                //
                byteTsa = Convert.ToByte(address & 0xFE);

                //
                // Set SMBus command register
                //
                // SMBus register: HCMD
                // SMBus Command = 0
                //
                byteHcmd = Convert.ToByte(deviceIndex);

                NativeYccMethodWrapper.gb_outp(this.IoPort + SMBUS_OFFSET_TSA, byteTsa);
                NativeYccMethodWrapper.gb_outp(this.IoPort + SMBUS_OFFSET_HCMD, byteHcmd);

                // Clear before transaction.
                ClearHostStatusRegister(true);

                //
                // Read/Write 32-byte buffer
                //
                if (AuxcEnable32ByteBuffer(true) == false)
                {
                    return bResult;
                }
                bEnable32ByteBuffer = true;

                //
                // Set SMBus register: HD0
                //
                // SMBus Byte count = 2 ; First of all the address, then the transmit data. In this case
                //						2 byte data: from Block data offset 1 to offset 2 
                //						(send first 60h, then 0000h, finally 0x0042)
                //						loop to set next data.
                //
                NativeYccMethodWrapper.gb_outp(this.IoPort + SMBUS_OFFSET_HD0, Num);
                NativeYccMethodWrapper.gb_outp(this.IoPort + SMBUS_OFFSET_HD1, 0x0);

                //
                // SMBus Register: HBD
                //
                // HBD[7:0] = Block Data
                //
                for (Byte i = 0; i < Num; i++)
                {
                    NativeYccMethodWrapper.gb_outp(this.IoPort + SMBUS_OFFSET_HBD, newValues[i]);
                }

                #endregion Prepare for SMBus Host Register

                #region Write SMBus command for transactions

                //
                // Set SMBus Register: HCTL for transaction
                //
                // Transaction Method = 0x54 ; Block Read
                //
                NativeYccMethodWrapper.gb_outp(this.IoPort + SMBUS_OFFSET_HCTL, 0x54);

                #endregion Write SMBus command for transactions

                #region Wait Interupmt Complete

                // After Sending Above I2C Read Before getting

                smbStatus = CheckStatus4SMBusInterruptCompletion(VAL_RETRY_MAX_INTERRUPT_COUNT);
                if (smbStatus != SMBusStatus.Ready)
                {
                    this.CommandStatus = smbStatus;
                    return bResult;
                }

                #endregion Wait Interupmt Complete

                this.CommandStatus = smbStatus;
                bResult = true;
            }
            catch
            {
                bResult = false;
            }
            finally
            {
                // <DEVIL HACK>
                if (busMutex != null && smbStatus != SMBusStatus.InUse)
                {
                    DeepClearHostStatusRegister(VAL_RETRY_MAX_DEEP_CLEAR_HOST_STATUS_REGISTER_COUNT);
                }

                // Mirrors ReadBlock: disable only if enabled, and after the deep clear.
                if (bEnable32ByteBuffer)
                {
                    AuxcEnable32ByteBuffer(false);
                }

                // Released last, after both the status and AUXC cleanup.
                if (busMutex != null)
                {
                    busMutex.ReleaseMutex();
                    busMutex.Close();
                    busMutex = null;
                }
            }

            return bResult;
        }

        public virtual Boolean WriteWord_ProcessCall(UInt32 address, UInt32 deviceIndex, UInt16 newValue)
        {
            #region Variables

            Boolean bResult = false;
            UInt16 uValueHD0 = 0;
            Byte byteTsa = 0;
            Byte byteHcmd = 0;
            SMBusStatus smbStatus = SMBusStatus.HostBusy;
            Mutex busMutex = null;

            #endregion Variables

            this.CommandStatus = SMBusStatus.Ready;

            // Check IO Port assigned.
            if (this.IoPort == 0)
            {
                this.CommandStatus = SMBusStatus.BaseAddressError;
                return bResult;
            }

            try
            {
                #region Wait Mutex

                if (WaitBusMutex(out busMutex) == false) { return bResult; }

                #endregion Wait Mutex

                #region Check Host Status Before

                smbStatus = CheckStatus4InUse(SMBusCommand.VAL_RETRY_MAX_INUSE_COUNT);
                if (smbStatus != SMBusStatus.Ready)
                {
                    this.CommandStatus = smbStatus;
                    return bResult;
                }

                smbStatus = CheckStatus4HostBusy();
                if (smbStatus != SMBusStatus.Ready)
                {
                    this.CommandStatus = smbStatus;
                    return bResult;
                }

                Delay4SlaveDeviceIdleTime(address);

                #endregion Check Host Status Before

                #region Prepare for SMBus Host Register

                uValueHD0 = newValue;
                // OR 1 sets the read flag in TSA, because a process call writes a word and then
                // reads one back.
                byteTsa = Convert.ToByte((address) | 0x1); //PWM Controller YC040 - Write
                byteHcmd = Convert.ToByte(deviceIndex);

                /*
                 * Do procssCall never support General I2C Master ?
                 * 					Write 18h transmit address	 Match           ->  ACK
                 * 					Write 12h - Command byte     Don't match     ->  No ACK
                 * 					Write 30h					 None
                 * 					Read Address 19h			 Match           ->  ACK
                 * 					Read PEC data				 None            ->  No ACK
                 */

                NativeYccMethodWrapper.gb_outp(this.IoPort + SMBUS_OFFSET_TSA, byteTsa);
                NativeYccMethodWrapper.gb_outp(this.IoPort + SMBUS_OFFSET_HCMD, byteHcmd);

                // Clear before transaction.
                ClearHostStatusRegister(true);

                // Write HD0
                NativeYccMethodWrapper.gb_outpw(this.IoPort + SMBUS_OFFSET_HD0, uValueHD0);          //Write Fan Speed

                #endregion Prepare for SMBus Host Register

                #region Write SMBus command for transactions

                //
                // Write data to PWM MCP3422A0 register HCTL with value associated with bytes
                //
                NativeYccMethodWrapper.gb_outp(this.IoPort + SMBUS_OFFSET_HCTL, 0x50);

                #endregion Write SMBus command for transactions

                #region Wait Interupmt Complete

                // After Sending Above I2C Read Before getting

                smbStatus = CheckStatus4SMBusInterruptCompletion(VAL_RETRY_MAX_INTERRUPT_COUNT);
                if (smbStatus != SMBusStatus.Ready)
                {
                    this.CommandStatus = smbStatus;
                    return bResult;
                }

                #endregion Wait Interupmt Complete

                this.CommandStatus = smbStatus;
                bResult = true;
            }
            catch
            {
                bResult = false;
            }
            finally
            {
                // <DEVIL HACK>
                if (busMutex != null && smbStatus != SMBusStatus.InUse)
                {
                    DeepClearHostStatusRegister(VAL_RETRY_MAX_DEEP_CLEAR_HOST_STATUS_REGISTER_COUNT);
                }

                if (busMutex != null)
                {
                    busMutex.ReleaseMutex();
                    busMutex.Close();
                    busMutex = null;
                }
            }

            return bResult;
        }

        #endregion Methods>Protocols

        #region Method

        /// <summary>
        /// Addition delay operation when access some SMBus slave devices.
        /// </summary>
        /// <remarks>
        /// 
        /// We had issue for MCP3424 chip.
        /// This issue is this chip couldn't response value when read data from this chip too earily.
        /// This issue may be caused by this chip maybe is not support I2C protocol completely. In theory, 
        /// when its I2C bus device is idle, it will pulll down time into low at least 25 ms.
        /// But this slavedevice deosn't follow this protocol.
        /// So we may add addition delay time into slave deive like MCP3424 chip maybe cause slave device
        /// can meet I2C protocal request.
        /// 
        /// </remarks>
        protected void Delay4SlaveDeviceIdleTime(UInt32 deviceSlaveAddress)
        {
            // Only slave address 0xD0 gets the extra 25 ms. Every other address goes straight on.
            // The address is compared as passed, before the read/write bit is applied.
            if (deviceSlaveAddress == 0xD0)
            {
                // Runs while the global bus mutex is held, so other processes also wait these 25
                // ms.
                Thread.Sleep(25);
            }
        }

        /// <summary>
        /// It checks SMBus device is busy or not.
        /// </summary>
        /// <returns>
        /// It returns SMBus status.
        /// If status is ready, which means you can do listing SMBus operations.
        /// If status is failed, which means that SMBUs operatons couldn't be finished successfuly.
        /// </returns>
        /// <remarks>
        /// 
        /// When host starts SMBus transactions, 
        /// the device will set this bit to be busy and clears this bit it has completed the command.
        /// Clear the bit if the host controller is not servicing the command due to a time-out or other causes 
        /// and force this device back to the idle state..
        /// *
        /// This device will be always set this bit status into 
        /// what the summration of all error bits is 
        /// even if this bit had never been detected to be set.
        /// Thus, we have to set this flag into IDLE state for clearing.
        /// With doing this operation, it will auto clear error flags of SMBUS.
        /// 
        /// </remarks>
        protected SMBusStatus CheckStatus4HostBusy()
        {
            #region Variables

            SMBusStatus status = SMBusStatus.HostBusy;
            int nMaxRetryCount = 0;
            int nActualRetryCount = 0;

            #endregion Variables

            // First phase: up to 200 polls, with 1 ms sleeps only while the busy bit is set. That
            // is at least about 200 ms if the controller stays busy.
            nMaxRetryCount = SMBusCommand.VAL_RETRY_MAX_HOSTBUSY_COUNT;
            status = CheckStatus4HostBusyWithNoKill(nMaxRetryCount, out nActualRetryCount);
            if (status == SMBusStatus.Ready)
            {
                return status;
            }

            // We must reset smbus activiy when something wrong.
            if (!ClearHostStatusRegister(true))
            {
                // The status returned here is the last one seen in the first phase (HostBusy,
                // BusError or DeviceError), not YccApiError.
                return status;
            }

            //
            // Try check host busy status again with 1 time.
            //
            nMaxRetryCount = 1;
            status = CheckStatus4HostBusyWithNoKill(nMaxRetryCount, out nActualRetryCount);

            return status;
        }

        /// <summary>
        /// It checks SMBus device is busy or not.
        /// </summary>
        /// <param name="maxRetryCount">It defines maximum count to be retried if checking is failed.</param>
        /// <param name="pActualNumberOfRetryOperation">It returns actual rety count.</param>
        /// <returns>
        /// It returns SMBus status.
        /// If status is ready, which means you can do listing SMBus operations.
        /// If status is failed, which means that SMBUs operatons couldn't be finished successfuly.
        /// </returns>
        /// <remarks>
        /// 
        /// When host starts SMBus transactions, 
        /// the device will set this bit to be busy and clears this bit it has completed the command.
        /// Clear the bit if the host controller is not servicing the command due to a time-out or other causes 
        /// and force this device back to the idle state..
        /// *
        /// This device will be always set this bit status into 
        /// what the summration of all error bits is 
        /// even if this bit had never been detected to be set.
        /// Thus, we have to set this flag into IDLE state for clearing.
        /// With doing this operation, it will auto clear error flags of SMBUS.
        /// 
        /// </remarks>
        protected SMBusStatus CheckStatus4HostBusyWithNoKill(int maxRetryCount, out int pActualNumberOfRetryOperation)
        {
            #region Variables

            SMBusStatus status = SMBusStatus.HostBusy;
            int nMaxRetryCount = maxRetryCount;
            int i = 0;
            Byte byteHSTS = 0;

            #endregion Variables

            #region Init Reference

            pActualNumberOfRetryOperation = 0;

            #endregion Init Reference

            try
            {
                #region Check Retry Count

                // Busy (bit 0) is tested before bus error (bit 3) and device error (bit 2). So a
                // controller that is busy and also shows an error keeps waiting instead of
                // reporting the error. Error bits are cleared and the loop continues without
                // sleeping, so a later pass can still return Ready. The last error is returned
                // only when every pass fails.
                for (i = 0; i < nMaxRetryCount; i++)
                {
                    // HSTS sits at offset 0 (SMBUS_OFFSET_HSTS), so the base port is read
                    // directly.
                    byteHSTS = NativeYccMethodWrapper.gb_inp(this.IoPort);

                    if ((byteHSTS & 0x01) == 0x01)
                    {
                        // Host Busy
                        status = SMBusStatus.HostBusy;

                        // Sleep with 1 ms.
                        //
                        // It had observed that the hardware had been busy about 25 ms under 100 KHz SMBus speed.
                        //
                        // We can sleep 1 ms and try next retry.
                        // It should be waited until the interrupt is finished.
                        Thread.Sleep(1);
                    }
                    else if ((byteHSTS & 0x08) == 0x08)
                    {
                        // from http://download.intel.com/design/chipsets/manuals/29772711.pdf
                        // Bit 3 Failed (FAILF) - R/WC
                        // Bit 3 will be set in the following conditions:
                        // • Hostcommand register was written while the hostcontroller was enabled (HSTSR.HS=001b) and if any status bits are set (non-zero). 
                        //   This is applicable to all protocols selectable by hostcommand register.
                        // • If Kill bit was set, then the host controller will complete the current transaction and set FAILF bit and clear HSTSR.HS = 000b;
                        // • If an unexpected transaction is received.
                        // Byte/Word/Block/AAR Data/Command transactions:
                        // • If software sets this bit while the host controller is enabled.
                        // Block Master/Slave transactions:
                        // • If software attempts to disable the host controller (by writing a 0 to HSTSR.HS) while the block transaction counter (HSTSR.C[13:12]) is non-zero.
                        //

                        // <DEVIL HACK> // Fix bugs for older version YCC driver.
                        ClearHostStatusRegister(true, byteHSTS);

                        //
                        // Bus Error
                        //
                        status = SMBusStatus.BusError;
                    }
                    else if ((byteHSTS & 0x04) == 0x04)
                    {
                        // <DEVIL HACK> // Fix bugs for older version YCC driver.
                        ClearHostStatusRegister(true, byteHSTS);

                        //
                        // Device Error
                        //
                        status = SMBusStatus.DeviceError;
                    }
                    else
                    {
                        //
                        // Ready
                        // 
                        status = SMBusStatus.Ready;
                        // Only a status with bits 0, 2 and 3 all clear breaks out. Bits 1 and 4 do
                        // not block readiness here.
                        break;
                    }
                }

                #endregion Check Retry Count
            }
            catch
            {
                // Any exception from the port wrapper maps to YccApiError. The caller's
                // transaction then stops with that status.
                status = SMBusStatus.YccApiError;
            }
            finally
            {
                // Set in finally so the out value is assigned even after an exception. It equals
                // maxRetryCount when Ready was never reached, and the index of the ready poll
                // otherwise.
                pActualNumberOfRetryOperation = i;
            }

            return status;
        }

        /// <summary>
        /// It checks SMBus device is busy or not.
        /// </summary>
        /// <returns>
        /// It returns SMBus status.
        /// If status is ready, which means you can do listing SMBus operations.
        /// If status is failed, which means that SMBUs operatons couldn't be finished successfuly.
        /// </returns>
        protected SMBusStatus CheckStatus4HostBusyOrg()
        {
            #region Variables

            SMBusStatus status = SMBusStatus.HostBusy;
            int nMaxRetryCount = VAL_RETRY_MAX_HOSTBUSY_COUNT;
            Byte byteHSTS = 0;

            #endregion Variables

            try
            {
                #region Check Retry Count

                // Error bits are tested before busy here, which is the opposite order from
                // CheckStatus4HostBusyWithNoKill. No sleep happens between polls.
                for (int i = 0; i < nMaxRetryCount; i++)
                {
                    byteHSTS = NativeYccMethodWrapper.gb_inp(this.IoPort);

                    // <DEVIL HACK> // Fix bugs for YCC.
                    if (i == VAL_RETRY_MAX_HOSTBUSY_COUNT)
                    {
                        NativeYccMethodWrapper.gb_outp(this.IoPort, byteHSTS);
                    }
                    else if ((byteHSTS & 0x08) == 0x08)
                    {
                        // from http://download.intel.com/design/chipsets/manuals/29772711.pdf
                        // Bit 3 Failed (FAILF) - R/WC
                        // Bit 3 will be set in the following conditions:
                        // • Hostcommand register was written while the hostcontroller was enabled (HSTSR.HS=001b) and if any status bits are set (non-zero). 
                        //   This is applicable to all protocols selectable by hostcommand register.
                        // • If Kill bit was set, then the host controller will complete the current transaction and set FAILF bit and clear HSTSR.HS = 000b;
                        // • If an unexpected transaction is received.
                        // Byte/Word/Block/AAR Data/Command transactions:
                        // • If software sets this bit while the host controller is enabled.
                        // Block Master/Slave transactions:
                        // • If software attempts to disable the host controller (by writing a 0 to HSTSR.HS) while the block transaction counter (HSTSR.C[13:12]) is non-zero.
                        //

                        //
                        // Bus Error
                        //
                        status = SMBusStatus.BusError;
                    }
                    else if ((byteHSTS & 0x04) == 0x04)
                    {
                        //
                        // Device Error
                        //
                        status = SMBusStatus.DeviceError;
                    }
                    else if ((byteHSTS & 0x01) == 0x01)
                    {
                        //
                        // Host Busy
                        //
                        status = SMBusStatus.HostBusy;
                    }
                    else
                    {
                        //
                        // Ready
                        // 
                        status = SMBusStatus.Ready;
                        break;
                    }
                }

                #endregion Check Retry Count
            }
            catch
            {
                status = SMBusStatus.YccApiError;
            }

            return status;
        }

        //
        // CheckStatus4SMBusInterruptCompletion
        //
        protected SMBusStatus CheckStatus4SMBusInterruptCompletion(int maxRetryCount, Boolean bSkipSetKill = false)
        {
            #region Variables

            SMBusStatus status = SMBusStatus.InterruptNotFinish;
            int nActualRetryCount = 0;

            #endregion Variables

            // Callers that pass bSkipSetKill as true get the raw timeout or error status without
            // HCTL being touched.
            status = CheckStatus4SMBusInterruptCompletion(maxRetryCount, out nActualRetryCount);
            if (status == SMBusStatus.Ready)
            {
                return status;
            }

            if (bSkipSetKill == true)
            {
                return status;
            }

            //
            // Try to kill this transaction when we are fail to detect completion..
            //
            HctlSetKillCurrentHostTransaction(status);

            return status;
        }

        /// <summary>
        /// It waits command to be finished.
        /// </summary>
        /// <remarks>
        /// 
        /// SMBus Interrrupt may cost too many time to complete it.
        /// Ex: when YC066 is booted in anaconda image, it may cost about 1.4 seconds to finish interrupt.
        /// 
        /// So bit SMBus_Interrupt has end in several seconds may be normal.
        /// 
        /// </remarks>
        protected SMBusStatus CheckStatus4SMBusInterruptCompletion(int maxRetryCount, out int pActualNumberOfRetryOperation)
        {
            #region Variables

            SMBusStatus status = SMBusStatus.InterruptNotFinish;
            int nMaxRetryCount = maxRetryCount;
            Byte byteHSTS = 0;

            #endregion Variables

            #region Init Reference

            // Init reference.
            pActualNumberOfRetryOperation = 0;

            #endregion Init Reference

            try
            {
                #region Wait Transaction To Be Finished.

                // Up to maxRetryCount polls with 1 ms sleeps between them. 200 polls is roughly
                // 200 ms or more, depending on timer resolution. Without a break, the result stays
                // InterruptNotFinish.
                for (int i = 0; i < nMaxRetryCount; i++)
                {
                    // Update actual retry count.
                    pActualNumberOfRetryOperation = i;

                    // Read status.
                    byteHSTS = NativeYccMethodWrapper.gb_inp(this.IoPort);

                    // Error bits are tested before the interrupt bit (bit 1). A status with both
                    // INTR and an error set is reported as the error, so the caller never reads
                    // data from a failed transaction.
                    if ((byteHSTS & 0x04) == 0x04)
                    {
                        //
                        // Device Error
                        //
                        status = SMBusStatus.DeviceError;
                        break;
                    }
                    else if ((byteHSTS & 0x08) == 0x08)
                    {
                        //
                        // Bus Error
                        //
                        status = SMBusStatus.BusError;
                        break;
                    }
                    else if ((byteHSTS & 0x10) == 0x10)
                    {
                        //
                        // Failed
                        // 
                        status = SMBusStatus.Failed;
                        break;
                    }
                    else if ((byteHSTS & 0x02) == 0x02)
                    {
                        //
                        // Interrupt/Ready
                        // 
                        status = SMBusStatus.Ready;
                        break;
                    }


                    // We don't find this interrupt is done.
                    // Try next round.

                    // Because interrupt is not finished.
                    // We will sleep 1 ms and try next attempt.
                    Thread.Sleep(1);
                }

                #endregion Wait Transaction To Be Finished.
            }
            catch
            {
                // An exception leaves the loop with YccApiError. The overload that wraps this
                // method still sends it to the kill check, which ignores it.
                status = SMBusStatus.YccApiError;
            }

            return status;
        }


        protected SMBusStatus CheckStatus4InUse(int maxRetryCount)
        {
            #region Variables

            SMBusStatus status = SMBusStatus.InUse;
            int nMaxRetryCount = 5;
            int nActualRetryCount = 0;
            int nMaxInnerRetryCount = 0;

            #endregion Variables

            // Check attempt count.
            nMaxRetryCount = ((maxRetryCount > 0) ? maxRetryCount : 1);

            // Each outer attempt polls the in-use bit up to VAL_RETRY_MAX_INUSE_CCOUNT times with
            // 1 ms sleeps. With the callers' count of 5, that is up to 5 × 400 = 2000 polls,
            // roughly 2 s or more, before the fallback below.
            for (int i = 0; i < nMaxRetryCount; i++)
            {
                nMaxInnerRetryCount = SMBusCommand.VAL_RETRY_MAX_INUSE_CCOUNT;
                status = CheckStatus4InUseWithDetailCheck(nMaxInnerRetryCount);

                if (status != SMBusStatus.InUse)
                {
                    break;
                }
            }

            // <HACK>
            if (status == SMBusStatus.InUse)
            {
                // We must reset smbus activiy when found failure.
                ClearHostStatusRegister();

                nMaxInnerRetryCount = 1;
                // One poll only. If it still sees in-use, InUse reaches the caller, and the
                // caller's finally then skips the deep clear.
                status = CheckStatus4InUseWithDetailCheck(nMaxInnerRetryCount);
            }

            return status;
        }

        protected SMBusStatus CheckStatus4InUseWithDetailCheck(int maxRetryCount)
        {
            #region Variables

            SMBusStatus status = SMBusStatus.InUse;
            int nMaxRetryCount = maxRetryCount;

            #endregion Variables

            #region When flag is not checked, pass it.

            // When CheckFlags disables the in-use check, the status port is never read and Ready
            // is returned at once. A null CheckFlags still performs the check.
            if ((this.CheckFlags != null) && (this.CheckFlags.CheckInUseStatus == false))
            {
                status = SMBusStatus.Ready;
                return status;
            }

            #endregion When flag is not checked, pass it.

            try
            {
                #region Check by loop.

                for (int i = 0; i < nMaxRetryCount; i++)
                {
                    // Bit 6 is the in-use bit. While it reads as set, this process waits. The
                    // first read with it clear returns Ready.
                    if ((NativeYccMethodWrapper.gb_inp(this.IoPort) & 0x40) == 0x40)
                    {
                        Thread.Sleep(1);
                    }
                    else
                    {
                        status = SMBusStatus.Ready;
                        break;
                    }
                }

                #endregion Check by loop.
            }
            catch
            {
                // A port exception counts as InUse, so transactions fail closed and skip the deep
                // clear in their finally blocks.
                status = SMBusStatus.InUse;
            }

            return status;
        }


        protected SMBusStatus CheckStatus4ByteDoneSts(int maxRetryCount)
        {
            #region Variables

            SMBusStatus status = SMBusStatus.HostBusy;
            int nActualRetryCount = 0;

            #endregion Variables

            status = CheckStatus4ByteDoneSts(maxRetryCount, out nActualRetryCount);

            return status;
        }

        /// <summary>
        /// It checks SMBus device is busy or not.
        /// </summary>
        /// <param name="maxRetryCount">It defines maximum count to be retried if checking is failed.</param>
        /// <param name="pActualNumberOfRetryOperation">It returns actual rety count.</param>
        /// <returns>
        /// It returns SMBus status.
        /// If status is BYTE DONE, which means one by from Host0/Host1 is trasmited to slave device successfully.
        /// If status is BUS ERROR or DEVICE ERROR，which means that SMBUs operatons couldn't be finished successfuly.
        /// </returns>
        protected SMBusStatus CheckStatus4ByteDoneSts(int maxRetryCount, out int pActualNumberOfRetryOperation)
        {
            #region Variables

            SMBusStatus status = SMBusStatus.HostBusy;
            int nMaxRetryCount = maxRetryCount;
            int i = 0;
            Byte byteHSTS = 0;

            #endregion Variables

            #region Init Reference

            pActualNumberOfRetryOperation = 0;

            #endregion Init Reference

            try
            {
                #region Check Retry Count

                // Error bits 3, 2 and 4 take precedence over byte-done (bit 7). Each non-final
                // poll sleeps 1 ms.
                for (i = 0; i < nMaxRetryCount; i++)
                {
                    byteHSTS = NativeYccMethodWrapper.gb_inp(this.IoPort);

                    if ((byteHSTS & 0x08) == 0x08)
                    {
                        // from http://download.intel.com/design/chipsets/manuals/29772711.pdf
                        // Bit 3 Failed (FAILF) - R/WC
                        // Bit 3 will be set in the following conditions:
                        // • Hostcommand register was written while the hostcontroller was enabled (HSTSR.HS=001b) and if any status bits are set (non-zero). 
                        //   This is applicable to all protocols selectable by hostcommand register.
                        // • If Kill bit was set, then the host controller will complete the current transaction and set FAILF bit and clear HSTSR.HS = 000b;
                        // • If an unexpected transaction is received.
                        // Byte/Word/Block/AAR Data/Command transactions:
                        // • If software sets this bit while the host controller is enabled.
                        // Block Master/Slave transactions:
                        // • If software attempts to disable the host controller (by writing a 0 to HSTSR.HS) while the block transaction counter (HSTSR.C[13:12]) is non-zero.
                        //

                        //
                        // Bus Error
                        //
                        status = SMBusStatus.BusError;
                        break;
                    }
                    else if ((byteHSTS & 0x04) == 0x04)
                    {
                        //
                        // Device Error
                        //
                        status = SMBusStatus.DeviceError;
                        break;
                    }
                    else if ((byteHSTS & 0x10) == 0x10)
                    {
                        //
                        // Failed
                        // 
                        status = SMBusStatus.Failed;
                        break;
                    }
                    else if ((byteHSTS & 0x80) == 0x80)
                    {
                        //
                        // Byte done - Ready
                        //
                        status = SMBusStatus.Ready;
                        break;
                    }

                    // Retry checking after 1 ms.
                    Thread.Sleep(1);
                }

                #endregion Check Retry Count
            }
            catch
            {
                status = SMBusStatus.YccApiError;
            }
            finally
            {
                // Equals maxRetryCount when no decisive bit was seen, in which case the status
                // stays HostBusy.
                pActualNumberOfRetryOperation = i;
            }

            return status;
        }

        /// <summary>
        /// It clears bits BER, Device_Error, and Interrupt for OR summary bit.
        /// </summary>
        /// <remarks>
        /// 
        /// byteHSTS[5] +
        /// Clear-On-Write
        /// 1 = Failure occurred during the transaction; applies to all modes and protocols. 
        /// Cleared by writing a 1 to this bit position.
        /// The Host software Writes 1 to HSTS that sets FAILED status bit to 1 and clears the Host_Busy to 0,
        /// prepare for the new command without power off and on power cycle.
        /// This bit is also cleared by writing a 1 to the SSTS.SMBAS field.
        /// 
        /// byteHSTS[4], FAILED :
        /// 1 = The source of the SMBus event was a failure (byteHSTS[4] = 1).
        /// 
        /// byteHSTS[3], BUS_ERR :
        /// 1 = Indicates a Transaction Collision
        /// 
        /// byteHSTS[2], DEV_ERR :
        /// 1 = Device error (byteHSTS[2] = 1).
        /// bit [2] DEV_ERR - Device Error (RW) - 
        /// This is shared status bits indicate the same error type.
        /// Illegal Command field, Unclaimed Cycle (host initiated), or Device Error.
        /// The switch the status occurs whie RW byte data sent to A2h.
        /// 
        /// byteHSTS[1], INTR :
        /// 1 = Command completed (byteHSTS[1] = 1).
        /// 
        /// byteHSTS[0], HOST_BUSY :
        /// 1 = The host controller is running a command (byteHSTS[0] = 1)
        /// 
        /// </remarks>
        protected Boolean ClearHostStatusRegister()
        {
            #region Variables

            Byte byteHSTS = 0;

            #endregion Variables

            byteHSTS = NativeYccMethodWrapper.gb_inp(this.IoPort);
            return ClearHostStatusRegister(false, byteHSTS);
        }

        protected Boolean ClearHostStatusRegister(bool bIgnoreInUseStatusBit)
        {
            #region Variables

            Byte byteHSTS = 0;

            #endregion Variables

            byteHSTS = NativeYccMethodWrapper.gb_inp(this.IoPort);
            return ClearHostStatusRegister(bIgnoreInUseStatusBit, byteHSTS);
        }

        /**
         * 
         *  ClearHostStatusRegister()
         *  byteHSTS[0], HOST_BUSY :1 = The host controller is running a command (byteHSTS[0] = 1)
         *  byteHSTS[1], INTR : 1 = Command completed (byteHSTS[1] = 1).
         *  byteHSTS[2], DEV_ERR : 1 = Device error (byteHSTS[2] = 1).
         *  byteHSTS[3], BUS_ERR : 1 = Indicates a Transaction Collision
         *  byteHSTS[4], FAILED : 1 = The source of the SMBus event was a failure (byteHSTS[4] = 1).
         *  byteHSTS[5] + Clear-On-Write 1 = Failure occurred during the transaction; applies to all modes and protocols. Cleared by writing a 1 to this bit position.
         *                The Host software Writes 1 to HSTS that sets FAILED status bit to 1 and clears the Host_Busy to 0, prepare for the new command without power off and on power cycle.
         *                This bit is also cleared by writing a 1 to the SSTS.SMBAS field.
         * 
         */
        protected Boolean ClearHostStatusRegister(bool bIgnoreInUseStatusBit, Byte sourceHostStatusValue)
        {
            #region Variables

            // Writes back the status byte just read. Status bits set to 1 are cleared by writing 1
            // to them, and bits written as 0 are left alone. If the source value is 0, byteNew
            // stays 0 and the write clears nothing. With bIgnoreInUseStatusBit, mask 0xBF keeps
            // bit 6 (the in-use bit) from being written. For example, 0x46 becomes 0x06, which
            // clears the device error and interrupt bits but not in-use.
            Boolean bResult = false;
            Byte byteHSTS = 0;
            Byte byteNew = 0;

            #endregion Variables

            try
            {
                // Get current HS.
                if (sourceHostStatusValue > 0)
                {
                    byteHSTS = sourceHostStatusValue;

                    if (bIgnoreInUseStatusBit)
                    {
                        // 0xBF has only bit 6 at zero, so only the in-use bit is held back from
                        // the write-one-to-clear. All other set bits are written back as read.
                        byteNew = (Byte)(byteHSTS & 0xBF);
                    }
                    else
                    {
                        byteNew = byteHSTS;
                    }
                }

                // Set to clear value.
                NativeYccMethodWrapper.gb_outp(this.IoPort, byteNew);

                // True only means the port write did not throw. It does not mean the bits actually
                // cleared; DeepClearHostStatusRegister reads back to check that.
                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;

            /*
             * NOTES: Procedure to clear the status bit to returned 0:
             * 
             * 1. Write 1 to the bit position 7:0
             * 2. The Host software writes a 1 to HSTS that sets FAILED status bit to 1 and clears the Host_Busy to 0, 
             *    prepare for the new command without power off and on power cycle
             * 3. This bit is also cleared by writing a 1 to the SSTS.SMBAS.
             * 4. Read the bit status again to check if it's all cleared.
             * 
            */

        }


        /// <summary>
        /// It clears related bits in status register.
        /// 
        /// We observed that sometimes status register Bit1 could not be cleared or SMBUs core is blocked with some operands.
        /// With trying this deep clear method, Bit1 could be cleared by host controller.
        /// 
        /// </summary>
        protected Boolean DeepClearHostStatusRegister(int maxRetryCount)
        {
            #region Variables

            SMBusStatus statusSMBus = SMBusStatus.HostBusy;
            int nMaxRetryCount = maxRetryCount;
            Byte byteHostStatus = 0;

            #endregion Variables

            #region Check max retry count

            // Check max retry count input value
            nMaxRetryCount = (maxRetryCount > 0) ? maxRetryCount : 1;

            #endregion Check max retry count

            // Each pass clears, then rereads HSTS. The loop stops at the first reread with none of
            // bits 2, 3 or 4 set. With 200 passes and no sleep, this is a tight port loop bounded
            // only by port access time.
            for (int i = 0; i < nMaxRetryCount; i++)
            {
                // Clear status.
                ClearHostStatusRegister(true);

                // Check again ?
                byteHostStatus = NativeYccMethodWrapper.gb_inp(this.IoPort);

                // Bit 1 (interrupt) and bit 0 (busy) are not tested here, so a reread with only
                // those set counts as Ready.
                if ((byteHostStatus & 0x04) == 0x04)
                {
                    statusSMBus = SMBusStatus.DeviceError;
                }
                else if ((byteHostStatus & 0x08) == 0x08)
                {
                    statusSMBus = SMBusStatus.BusError;
                }
                else if ((byteHostStatus & 0x10) == 0x10)
                {
                    statusSMBus = SMBusStatus.Failed;
                }
                else
                {
                    // Ready status.
                    statusSMBus = SMBusStatus.Ready;
                    break;
                }
            }

            // Try to reset host status.
            ClearHostStatusRegister();

            // The callers in the transaction methods ignore this result, so cleanup never changes
            // what a transaction returns.
            return (statusSMBus == SMBusStatus.Ready);
        }

        /// <summary>
        /// It kills currrent Host Controller Transaction.
        /// </summary>
        /// <param name="newSMBusStatus">It defines new error status should be applied.</param>
        /// <remars>
        /// 
        /// bit [2] DEV_ERR - Device Error (RW) - 
        /// This is shared status bits indicate the same error type.
        /// Illegal Command field, Unclaimed Cycle (host initiated), or Device Error.
        /// The switch the status occurs whie RW byte data sent to A2h.
        /// 
        /// bit[4] DEV0_E -Device 0 Error -  It will be set when checking SMBus HOST BUSY bit is timeout.
        /// bit[3] BUS_E -Bus Error - It will be set when checking SMBus HOST BUSY bit is error.
        /// 
        /// from http://download.intel.com/design/chipsets/manuals/29772711.pdf
        /// Bit 3 Failed (FAILF) - R/WC
        /// Bit 3 will be set in the following conditions:
        /// • Hostcommand register was written while the hostcontroller was enabled (HSTSR.HS=001b) and if any status bits are set (non-zero). 
        ///   This is applicable to all protocols selectable by hostcommand register.
        /// • If Kill bit was set, then the host controller will complete the current transaction and set FAILF bit and clear HSTSR.HS = 000b;
        /// • If an unexpected transaction is received.
        /// Byte/Word/Block/AAR Data/Command transactions:
        /// • If software sets this bit while the host controller is enabled.
        /// Block Master/Slave transactions:
        /// • If software attempts to disable the host controller (by writing a 0 to HSTSR.HS) while the block transaction counter (HSTSR.C[13:12]) is non-zero.
        /// 
        /// </remars>
        protected Boolean HctlSetKillCurrentHostTransaction(SMBusStatus newSMBusStatus)
        {
            #region Variables

            bool bResult = false;
            Byte byteHCTL = 0;
            bool bMustBeKilled = false;
            #endregion Variables

            // Only DeviceError and BusError lead to a kill. InterruptNotFinish (timeout), Failed
            // and YccApiError return true without touching HCTL.
            switch (newSMBusStatus)
            {
                case SMBusStatus.DeviceError:
                case SMBusStatus.BusError:
                    bMustBeKilled = true;
                    break;
            }

            if (bMustBeKilled == false)
            {
                bResult = true;
                return bResult;
            }

            try
            {
                // Get Host Control Register(HCTL)
                byteHCTL = (Byte)(NativeYccMethodWrapper.gb_inp(this.IoPort + 0x02) | 0x02);

                // Kill Host Controll Register(HCTL) by writing with Rest.Bit.
                NativeYccMethodWrapper.gb_outp(this.IoPort + 0x02, byteHCTL);

                // Wait HCLT to be completed with 1 ms.
                Thread.Sleep(1);

                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }


        /// <summary>
        /// It enables 32-bytes read/write buffer.
        /// </summary>
        /// <param name="bEnable32ByteBuffer">It defines this buffer will be enabled or disabled.</param>
        /// <remarks>
        /// 
        /// Byte counter/Byte Date 1 for READ Information
        /// Bits[4:0] Received Data Byte (RDBS) – For Block, I2C,and SMbus Block Read operations, software reads this field to 
        /// determine the number of Data Bytes that successfully received.
        /// 
        /// * When AUXC 32B bit is clear we have Read 4 – When AUXC 32B bit is set we have Read 32
        /// * If AUXC 32B bit is set, then SCRT should be cleared to allow hardware mode (AUTO).
        /// </remarks>
        protected Boolean AuxcEnable32ByteBuffer(Boolean bEnable32ByteBuffer)
        {
            #region Variables

            bool bFun = false;
            Byte byteAUXC = 0;
            Byte byteNew = 0;

            #endregion Variables

            #region Set AUXC Read/Write buffer

            // Returns false only if a port call throws. Block callers then return without sending
            // HCTL, but their finally blocks still run cleanup.
            try
            {
                // Get current byteAuxc.
                byteAUXC = NativeYccMethodWrapper.gb_inp(this.IoPort + SMBUS_OFFSET_AUXC);

                // Enable or disable wrie/read buffer.
                if (bEnable32ByteBuffer)
                {
                    // Bit 1 of AUXC selects the 32-byte buffer. The read-modify-write keeps the
                    // other AUXC bits. For example, enabling turns 0x05 into 0x07, and disabling
                    // uses 0xFD to turn it back to 0x05.
                    byteNew = (Byte)(byteAUXC | 0x2);
                }
                else
                {
                    byteNew = (Byte)(byteAUXC & 0xFD);
                }

                // Update AUXC.
                NativeYccMethodWrapper.gb_outp(this.IoPort + SMBUS_OFFSET_AUXC, byteNew);

                bFun = true;
            }
            catch
            {
                bFun = false;
            }

            #endregion Set AUXC Read/Write buffer

            return bFun;
        }

        protected bool WaitBusMutex(out Mutex ownMutex)
        {
            #region Use full parameters

            // Define parameter to wait the mutex.
            CSHPciMutexParameters mutexParam = new CSHPciMutexParameters()
            {
                InitiallyOwned = false,
                Name = this.MutexName,
                TimeoutToWait = -1
            };
            return WaitBusMutex(mutexParam, out ownMutex);

            #endregion Use full parameters
        }

        protected bool WaitBusMutex(CSHPciMutexParameters mutexParameter, out Mutex ownMutex)
        {
            // When this returns true, ownMutex is owned by the calling thread. The caller must
            // release and close it on the same thread, as each finally block does.
            return CSHPciMutexHelper.MutexWaitOne(mutexParameter, out ownMutex);
        }

        #endregion Method
    }
}
