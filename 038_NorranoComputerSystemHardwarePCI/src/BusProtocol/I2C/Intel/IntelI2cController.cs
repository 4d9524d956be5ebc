/*
 * Drives a PCI I2C master controller through its memory-mapped registers. CreateInstance caches
 * one object per controller location, and the constructor checks the PCI class code and records
 * BAR0. Read and Write are the entry points. Each holds a named mutex for the location, maps the
 * BAR0 window into an UnsafeMemoryStream and powers up and reprograms the controller through
 * TurnOnPower. It then runs one FIFO routine: I2CFifoBulkDataReadPrev for reads,
 * I2CFifoBulkDataWrite for writes. Those routines set the target address, queue a command byte and
 * then data or read requests through DATA_CMD, polling the status, raw interrupt and FIFO level
 * registers under Stopwatch timeouts.
 */
using System;
using System.Collections.Generic;
using Norrano.Win32.YCC.IO;
using Norrano.ComputerSystemHardware.PCI;
using Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C;
using Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C.Intel;

namespace Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C.Intel
{
    /// <summary>
    /// Holds one controller's location, settings, mutex name and BAR0 window. All register access
    /// happens inside Read or Write through a local mapping, so an instance keeps no mapped memory
    /// between calls.
    /// </summary>
    public class IntelI2cController : PCIDevice, II2cController, IDisposable
    {
/*-----------------------------------------------------------------------------
 * Data Members
 *-----------------------------------------------------------------------------*/
        #region Member Variables
        private static IntelI2cController m_instance0 = null; //I2C0-Singleton
        private static IntelI2cController m_instance1 = null; //I2C1-Singleton
        private static IntelI2cController m_instance2 = null; //I2C2-Singleton
        private static IntelI2cController m_instance3 = null; //I2C3-Singleton

        /// <summary>
        /// Expected 24-bit PCI class value, built in the constructor as ClassCode &lt;&lt; 16 |
        /// Subclass &lt;&lt; 8 | ProgIF. Any other value leaves BaseAddress null, so Read and Write
        /// return DeviceNotExist.
        /// </summary>
        public const uint VAL_CLASS_CODE_REGISTER = 0x000C8000;

        /// <summary>
        /// Each VAL_R_ constant is a byte offset into the mapped BAR0 window, and the bit masks
        /// after it are used with that register.
        /// </summary>
        const uint VAL_R_I2C_CTRL = 0x00;
        const uint VAL_I2C_SLAVE_DIS = 1 << 6;
        const uint VAL_I2C_RESTART_EN = 1 << 5;
        const uint VAL_I2C_10BIT_ADDR = 1 << 4;
        /// <summary>
        /// InitI2CControl starts from this bit and then assigns the configured BusSpeed through
        /// I2CControl.Speed when the two differ.
        /// </summary>
        const uint VAL_I2C_100K = 1 << 1;
        const uint VAL_I2C_MASTER = 1 << 0;
        const uint VAL_R_I2C_TARGET = 0x04;
        const uint VAL_START_BYTE = 1 << 10;
        /// <summary>
        /// Bit 12 (0x1000) of the target register is set or cleared by InitI2CAddressing.
        /// SetI2cDeviceAddress clears only bits 0-9 of that register, so this bit survives address
        /// changes.
        /// </summary>
        const uint VAL_IC_10BIT_ADDR = 1 << 12;
        const uint VAL_R_I2C_DATA_CMD = 0x10;
        /// <summary>
        /// A DATA_CMD write of 0x100 queues one read request. OR-ing in VAL_I2C_STOP_EN (0x200)
        /// marks the last request or the last data byte, and the send paths put data bytes in bits
        /// 0-7.
        /// </summary>
        const uint VAL_I2C_DATA_READ = 1 << 8;
        const uint VAL_I2C_STOP_EN = 1 << 9;
        const uint VAL_I2C_RESTART = 1 << 10;
        const uint VAL_R_INTR_MASK = 0x30;
        const uint VAL_R_RAW_INTR_STAT = 0x34;
        const uint VAL_I2C_TX_ABRT = 1 << 6;
        const uint VAL_R_RX_TL = 0x38;
        const uint VAL_R_TX_TL = 0x3C;
        /// <summary>
        /// ClearAbort only reads this offset and discards the value, so the read itself is the
        /// clearing step the code depends on.
        /// </summary>
        const uint VAL_R_CLR_TX_ABRT = 0x54;
        const uint VAL_R_I2C_ENABLE = 0x6C;
        const uint VAL_I2C_ENABLE = 1 << 0;
        /// <summary>
        /// Status bits are read through I2CStatus. Wait4BusBusy uses master activity and
        /// transmit-empty, and the FIFO routines use receive-not-empty, receive-full and
        /// transmit-not-full.
        /// </summary>
        const uint VAL_R_I2C_STATUS = 0x70;
        const uint VAL_MST_ACTIVITY = 1 << 5;
        const uint VAL_RCV_FIFO_FULL = 1 << 4;
        const uint VAL_RCV_FIFO_NEMPTY = 1 << 3;
        const uint VAL_TMT_FIFO_EMPTY = 1 << 2;
        const uint VAL_TMT_FIFO_NFULL = 1 << 1;
        const uint VAL_I2C_ACTIVITY = 1 << 0;
        /// <summary>
        /// Transmit and receive FIFO fill levels. I2cSentByte and I2CFifoBulkDataWrite treat a
        /// transmit level of 0 as everything queued having been sent.
        /// </summary>
        const uint VAL_R_IC_TXFLR = 0x74;
        const uint VAL_R_IC_RXFLR = 0x78;
        const uint VAL_R_IC_ENABLE_STS = 0x9c;
        const uint VAL_IC_EN_STAT = 1 << 0;

        /// <summary>
        /// Selectors passed to the send helpers, not register bits. Only VAL_LAST_BYTE makes a
        /// helper add VAL_I2C_STOP_EN to the written word.
        /// </summary>
        const uint VAL_NOT_LAST_BYTE = 1;
        const uint VAL_LAST_BYTE = 2;

        /// <summary>
        /// Milliseconds given to Thread.Sleep between polls in the waiting loops that sleep.
        /// </summary>
        const int VAL_FIFO_WRITE_DELAY = 10;
        const int VAL_FIFO_READ_DELAY = 10;
        const uint VAL_I2C_DEVICE_ERROR = 1;
        /// <summary>
        /// Offset in the mapped window whose bit 0 EnableMMIODecode sets or clears. It is accessed
        /// through the memory stream, not through PCI configuration space.
        /// </summary>
        const uint VAL_R_I2C_MMIO_EN = 0x204;
        /// <summary>
        /// I2CBulkDataReadPrev makes 10 tries per byte with this value (0 to 9). I2cSentBytePrev2
        /// makes 11 abort-clearing tries, counting from 10 down to 0.
        /// </summary>
        const int VAL_RETRY_COUNT = 10;
        /// <summary>
        /// Milliseconds compared with Stopwatch.ElapsedMilliseconds using a strict greater-than, so
        /// 8000 ms exactly is still in time and a wait gives up just after 8 s.
        /// </summary>
        const long VAL_COMMON_TIMEOUT = 8000;


        #endregion
#region Properties, Constructors and the Destructor
        /// <summary>
        /// Splits a PCIAddressString into bus, device and function numbers and delegates, so both
        /// constructors run the same checks.
        /// </summary>
        public IntelI2cController(I2CControllerLocation i2cLocation, PCIAddressString i2cPCIAddress, I2CControlSettings i2cSettings)
        : this(i2cLocation, i2cPCIAddress.BusNumber,
            i2cPCIAddress.DeviceNumber, i2cPCIAddress.FunctionNumber, i2cSettings)
        {
        }

        /// <summary>
        /// Location, MutexName and a copy of the settings are set before any hardware check, so
        /// even an object for a missing or mismatched device has them. BaseAddress is set only
        /// after both checks pass.
        /// </summary>
        public IntelI2cController(I2CControllerLocation i2cLocation, uint bus, uint slot, uint function, I2CControlSettings i2cSettings)
          : base(bus, slot, function)
        {
            uint uiPciClassCode = 0;
            uint uiRegisterLen = 0;
            uint uiIBase32 = 0;
            uint uiIBase64 = 0;
            this.Location = i2cLocation;
            // The name comes from the location's numeric value, so every object for the same
            // location shares one system-wide mutex. A value of 2 yields I2C2Mutex.
            this.MutexName = string.Format("I2C{0}Mutex", (int)i2cLocation);

            // Copies only AddressingMode and BusSpeed, so later changes to the caller's settings
            // object do not reach this controller.
            this.ControlSettings = new I2CControlSettings();
            this.ControlSettings.AddressingMode = i2cSettings.AddressingMode;
            this.ControlSettings.BusSpeed = i2cSettings.BusSpeed;
            if (this.DeviceExists == false)
            {
                return;
            }
            // ProgIF fills bits 0-7, Subclass bits 8-15 and ClassCode bits 16-23. For example,
            // ClassCode 0x0C, Subclass 0x80 and ProgIF 0x00 give 0x000C8000. The > 0 tests only
            // skip OR-ing in a zero, which would not change the value.
            uiPciClassCode = ProgIF;
            if (this.Subclass > 0)
            {
                uiPciClassCode |= ((uint)this.Subclass << 8);
            }
            if (this.ClassCode > 0)
            {
                uiPciClassCode |= ((uint)this.ClassCode << 16);
            }
            if (uiPciClassCode != VAL_CLASS_CODE_REGISTER)
            {
                return;
            }
            // GetSize(0) gives the size of BAR0, which becomes the length mapped for every
            // transfer. Config offsets 0x10 and 0x14 are the first two base address registers of
            // the standard PCI header, and PCIBaseAddressEx takes both together with that size.
            uiRegisterLen = GetSize(0);
            uiIBase32 = this.ReadRegister32(0x10);
            uiIBase64 = this.ReadRegister32(0x14);

            this.BaseAddress = new PCIBaseAddressEx(uiIBase32, uiIBase64, uiRegisterLen);
        }

        /// <summary>
        /// Runs Dispose(false) when the object is collected without an explicit Dispose. Dispose()
        /// suppresses this finalizer.
        /// </summary>
        ~IntelI2cController()
        {
            this.Dispose(false);
        }
        #endregion
/*-----------------------------------------------------------------------------
 * Static Method
 *-----------------------------------------------------------------------------*/
        #region Static Method

        public static IntelI2cController CreateInstance(I2CControllerLocation i2cLocation, PCIAddressString i2cPCIAddress, I2CControlSettings i2cSettings)
        {
            // Returns the cached instance for the location and creates it on first use. Once an
            // instance is cached, later calls get the same object, and their PCI address and
            // settings are ignored. A location outside I2C0-I2C3 returns null.
            IntelI2cController pResult = null;
            switch (i2cLocation)
            {
                case I2CControllerLocation.I2C0:
                    if (m_instance0 == null)
                    {
                        m_instance0 = new IntelI2cController(i2cLocation, i2cPCIAddress, i2cSettings);
                    }
                    pResult = (m_instance0);
                    break;

                case I2CControllerLocation.I2C1:
                    if (m_instance1 == null)
                    {
                        m_instance1 = new IntelI2cController(i2cLocation, i2cPCIAddress, i2cSettings);
                    }
                    pResult = (m_instance1);
                    break;

                case I2CControllerLocation.I2C2:
                    if (m_instance2 == null)
                    {
                        m_instance2 = new IntelI2cController(i2cLocation, i2cPCIAddress, i2cSettings);
                    }
                    pResult = (m_instance2);
                    break;

                case I2CControllerLocation.I2C3:
                    if (m_instance3 == null)
                    {
                        m_instance3 = new IntelI2cController(i2cLocation, i2cPCIAddress, i2cSettings);
                    }
                    pResult = (m_instance3);
                    break;

                default:
                    pResult = null;
                    break;
            }
            return (pResult);
        }

        #endregion

#region Public Methods

        #region Public Properties
        /// <summary>
        /// Null when the device is missing or its class code does not match. Read and Write test it
        /// before creating a mutex or mapping anything.
        /// </summary>
        public PCIBaseAddressEx BaseAddress { get; set; }
        public I2CControllerLocation Location { get; set; }
        public I2CControlSettings ControlSettings { get; set; }
        /// <summary>
        /// Name of the system-wide mutex that Read and Write hold for a whole transfer. A null or
        /// empty name makes them run without any mutex.
        /// </summary>
        public string MutexName { get; set; }
        #endregion
        /// <summary>
        /// Reads ByteCount bytes from SlaveAddress after sending Command, and replaces the contents
        /// of destinationBufArray. The steps are: take the named mutex, map BAR0, power up and
        /// reconfigure the controller, then run I2CFifoBulkDataReadPrev. Any exception in these
        /// steps becomes UnknownError.
        /// </summary>
        public virtual I2CTransferStatus Read(I2CBulkDataParameter sourceBulkDataParameter, ref List<byte> destinationBufArray)
        {
            I2CTransferStatus result = I2CTransferStatus.DeviceNotExist;
            UnsafeMemoryStream ptrMmio = null;
            System.Threading.Mutex i2cMutex = null;
            bool bOption = false;
            bool bInitiallyOwned = false;


            // A missing device or a null BaseAddress returns DeviceNotExist before any mutex or
            // mapping is created.
            if (this.DeviceExists == false)
            {
                return (result);
            }
            if (this.BaseAddress == null)
            {
                return (result);
            }
            // True for any name that is not null or empty, whitespace-only names included. The
            // constructor sets a name in every case, so this path normally runs.
            if (!string.IsNullOrEmpty(this.MutexName)
                    || !string.IsNullOrWhiteSpace(this.MutexName))
            {
                // bOption is false, so the mutex is never created already owned, and the test
                // below is always true. WaitOne then blocks until this thread holds the mutex,
                // even when it was just created, because the out value reports creation, not
                // ownership.
                i2cMutex = new System.Threading.Mutex(bOption, this.MutexName, out bInitiallyOwned);
                if (!(bOption && bInitiallyOwned))
                {
                    i2cMutex.WaitOne();
                }
            }
            // A return inside try still runs finally, so a failed power-up still unmounts the
            // window and releases the mutex.
            try
            {
                ptrMmio = new UnsafeMemoryStream();
                ptrMmio.MountMemory(BaseAddress.BaseAddress,
                                    this.BaseAddress.MemorySize);
                result = this.TurnOnPower(ptrMmio, true);
                if (result != I2CTransferStatus.Success)
                {
                    return (result);
                }

                // TurnOnPower has just disabled, reprogrammed and re-enabled the controller, so
                // the reader starts from a freshly configured state on every call.
                result = this.I2CFifoBulkDataReadPrev(ptrMmio, sourceBulkDataParameter, ref destinationBufArray);
            }
            catch (System.Exception)
            {
                result = I2CTransferStatus.UnknownError;

            }
            finally
            {


                // Unmounting comes before ReleaseMutex, so another holder of the mutex starts only
                // after this call has stopped touching the registers.
                ptrMmio.UnmountMemory();
                ptrMmio = null;
                if (i2cMutex != null)
                {
                    // ReleaseMutex must run on the thread that called WaitOne. Read and Write
                    // release the mutex in the same call that acquired it, so the thread matches.
                    i2cMutex.ReleaseMutex();
                    i2cMutex.Close();
                    i2cMutex = null;
                }

            }

            return (result);
        }

        /// <summary>
        /// Writes newBufArray to SlaveAddress after Command through I2CFifoBulkDataWrite, using the
        /// same mutex, mapping and power-up steps as Read. It does not test DeviceExists; a missing
        /// or mismatched device is caught by the null BaseAddress test alone.
        /// </summary>
        public virtual I2CTransferStatus Write(I2CBulkDataParameter sourceBulkDataParameter, System.Collections.Generic.List<byte> newBufArray)
        {
            I2CTransferStatus result = I2CTransferStatus.DeviceNotExist;
            UnsafeMemoryStream ptrMmio = null;
            System.Threading.Mutex i2cMutex = null;
            bool bOption = false;
            bool bInitiallyOwned = false;

            if (this.BaseAddress == null)
            {
                return (result);
            }
            if (!string.IsNullOrEmpty(this.MutexName)
                    || !string.IsNullOrWhiteSpace(this.MutexName))
            {
                i2cMutex = new System.Threading.Mutex(bOption, this.MutexName, out bInitiallyOwned);
                if (!(bOption && bInitiallyOwned))
                {
                    i2cMutex.WaitOne();
                }
            }
            try
            {
                ptrMmio = new UnsafeMemoryStream();
                ptrMmio.MountMemory(BaseAddress.BaseAddress,
                                    this.BaseAddress.MemorySize);
                result = this.TurnOnPower(ptrMmio, true);
                if (result != I2CTransferStatus.Success)
                {
                    return (result);
                }

                // newBufArray must hold at least ByteCount bytes; entries beyond ByteCount are not
                // sent.
                result = this.I2CFifoBulkDataWrite(ptrMmio, sourceBulkDataParameter, newBufArray);
            }
            catch (System.Exception)
            {
                result = I2CTransferStatus.UnknownError;

            }
            finally
            {
                ptrMmio.UnmountMemory();
                if (i2cMutex != null)
                {
                    i2cMutex.ReleaseMutex();
                    i2cMutex.Close();
                    i2cMutex = null;
                }

            }

            return (result);
        }
        public bool IsDisposed { get; protected set; }
        // Methods
        public void Dispose()
        {
            // Dispose(true) only marks the object disposed. No mapping or mutex outlives a Read or
            // Write call, so there is nothing else to release here.
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// A second call returns at the IsDisposed test, so repeated Dispose calls are harmless.
        /// </summary>
        protected virtual void Dispose(bool bDisposing)
        {
            string str = string.Format("The Dispose({0}) method.", bDisposing);

            if (this.IsDisposed)
            {
                return;
            }
            this.IsDisposed = true;
        }

#endregion
#region Non-Public Methods
        /// <summary>
        /// Blocks the calling thread for IoDelay milliseconds. The polling loops call it with
        /// VAL_FIFO_WRITE_DELAY or VAL_FIFO_READ_DELAY (10 ms).
        /// </summary>
        protected void DelayWait(int IoDelay)
        {
            System.Threading.Thread.Sleep(IoDelay);
        }

        /// <summary>
        /// Brings the controller up in a fixed order: PCI bus mastering, PCI power state, the
        /// decode bit in the mapped window, then controller configuration. The chain stops at the
        /// first failing step. With false it clears bus mastering and decode and requests D3HOT,
        /// and the final InitI2CConfigure runs in both cases.
        /// </summary>
        protected virtual I2CTransferStatus TurnOnPower(Norrano.Win32.YCC.IO.UnsafeMemoryStream sourceMemoryStreamer, bool bTurnOnPower)
        {
            I2CTransferStatus result = I2CTransferStatus.Success;
            bool bSetBusMaster = false;
            I2CPowerState powerState = I2CPowerState.D0;
            bool bsetMMIODecode = false;

            if (bTurnOnPower)
            {
                bSetBusMaster = true;
                powerState = I2CPowerState.D0;
                bsetMMIODecode = true;
            }
            else
            {
                bSetBusMaster = false;
                powerState = I2CPowerState.D3HOT;
                bsetMMIODecode = false;
            }

            // Bus mastering and power state are changed through PCI configuration space by
            // DeviceAddress, not through the mapped window.
            if (IntelI2cPciConfiguration.EnableBusMaster(this.DeviceAddress, bSetBusMaster) == false)
            {
                result = I2CTransferStatus.UnknownError;
                return (result);
            }

            if (IntelI2cPciConfiguration.WritePowerState(this.DeviceAddress, powerState) == false)
            {
                result = I2CTransferStatus.UnknownError;
                return (result);
            }

            // Decode is switched only after the power state write; every later step uses the
            // mapped registers.
            result = this.EnableMMIODecode(sourceMemoryStreamer, bsetMMIODecode);
            if (result != I2CTransferStatus.Success)
            {
                return (result);
            }

            result = this.InitI2CConfigure(sourceMemoryStreamer, this.ControlSettings);
            return (result);
        }

        /// <summary>
        /// Read-modify-write of bit 0 at VAL_R_I2C_MMIO_EN. Other bits keep the value read, and
        /// nothing is written when the bit already matches. For example, reading 0x00000006 with
        /// bEnable true writes 0x00000007.
        /// </summary>
        protected I2CTransferStatus EnableMMIODecode(Norrano.Win32.YCC.IO.UnsafeMemoryStream sourceMemoryStreamer, bool bEnable)
        {
            I2CTransferStatus result = I2CTransferStatus.Success;
            uint uiAddress = VAL_R_I2C_MMIO_EN;
            uint uiNew = 0;
            uint uiExist = 0;
            bool bEnableCurrently = false;

            result = this.CheckEnableMMIODecode(sourceMemoryStreamer, out uiExist, out bEnableCurrently);
            if (result != I2CTransferStatus.Success)
            {
                return (result);
            }
            if (bEnable == bEnableCurrently)
            {
                return (result);
            }
            if (bEnable)
            {
                uiNew = uiExist | ((uint)1 << 0);
            }
            else
            {
                uiNew = uiExist & ~((uint)1 << 0);
            }
            if (sourceMemoryStreamer.WriteUInt32(uiAddress, uiNew) == false)
            {
                result = I2CTransferStatus.UnknownError;
                return (result);
            }
            return (result);
        }

        /// <summary>
        /// Hands back the whole register value and whether bit 0 is set. For example, 0x5 reports
        /// enabled and 0x4 reports disabled.
        /// </summary>
        protected I2CTransferStatus CheckEnableMMIODecode(Norrano.Win32.YCC.IO.UnsafeMemoryStream sourceMemoryStreamer, out uint pRegisterValue, out bool pbEnable)
        {
            uint uiAddress = VAL_R_I2C_MMIO_EN;
            uint uiValue = 0;
            bool bResult = false;
            pRegisterValue = 0;
            pbEnable = false;

            uiValue = sourceMemoryStreamer.ReadUInt32(uiAddress, out bResult);
            pbEnable = (uiValue & 0x1u) == 0x1u;
            pRegisterValue = uiValue;
            return I2CTransferStatus.Success;
        }
        /// <summary>
        /// Disables the controller, updates the addressing bit and then the control register, and
        /// re-enables the controller in finally. The controller therefore ends enabled even when a
        /// step fails or throws.
        /// </summary>
        protected I2CTransferStatus InitI2CConfigure(Norrano.Win32.YCC.IO.UnsafeMemoryStream sourceMemoryStreamer, I2CControlSettings sourceControlSettings)
        {
            I2CTransferStatus result = I2CTransferStatus.Success;

            try
            {
                this.EnableController(sourceMemoryStreamer, false);

                // Addressing is set before control. A failure here skips the control write but not
                // the re-enable in finally.
                result = this.InitI2CAddressing(sourceMemoryStreamer, sourceControlSettings.AddressingMode);
                if (result != I2CTransferStatus.Success)
                {
                    return (result);
                }

                result = this.InitI2CControl(sourceMemoryStreamer, sourceControlSettings.BusSpeed);
            }
            catch (System.Exception)
            {
                result = I2CTransferStatus.UnknownError;
            }
            finally
            {
                this.EnableController(sourceMemoryStreamer, true);
            }

            return (result);
        }

        /// <summary>
        /// Builds the wanted control word from slave disable, restart enable, the speed bit and
        /// master mode (0x40 | 0x20 | 0x02 | 0x01 = 0x63). It applies the configured speed through
        /// I2CControl and writes only when the register's raw value differs from that result.
        /// </summary>
        protected I2CTransferStatus InitI2CControl(Norrano.Win32.YCC.IO.UnsafeMemoryStream sourceMemoryStreamer, I2CBusSpeed sourceBusSpeed)
        {
            I2CTransferStatus result = I2CTransferStatus.Success;
            uint uiAddress = VAL_R_I2C_CTRL;
            uint uiValue = 0;
            bool bResult = false;

            I2CControl control = null;
            try
            {
                control = new I2CControl(VAL_I2C_SLAVE_DIS | VAL_I2C_RESTART_EN | VAL_I2C_100K | VAL_I2C_MASTER);
                if (control.Speed != sourceBusSpeed)
                {
                    control.Speed = sourceBusSpeed;
                }

                // Whole raw words are compared, so any other bit set in the current register also
                // forces a rewrite to the built value.
                I2CControl target = new I2CControl(sourceMemoryStreamer.ReadUInt32(uiAddress, out bResult));
                if (target.RawValue != control.RawValue)
                {
                    uiValue = control.RawValue;
                    bResult = sourceMemoryStreamer.WriteUInt32(uiAddress, uiValue);
                    if (bResult == false)
                    {
                        result = I2CTransferStatus.UnknownError;
                    }
                }
            }
            catch (System.Exception)
            {
                result = I2CTransferStatus.UnknownError;
            }
            return (result);
        }


        /// <summary>
        /// Sets bit 12 of the target register for 10-bit mode and clears it for 7-bit mode, leaving
        /// the address bits as read. A failed read returns UnknownError without writing. For
        /// example, 0x00000050 becomes 0x00001050 in 10-bit mode.
        /// </summary>
        protected I2CTransferStatus InitI2CAddressing(Norrano.Win32.YCC.IO.UnsafeMemoryStream sourceMemoryStreamer, I2CBitAddressingModes sourceAddressingMode)
        {
            I2CTransferStatus result = I2CTransferStatus.Success;
            uint uiAddress = VAL_R_I2C_TARGET;

            uint uiValue = 0;
            uint uiNewValue = 0;

            bool bResult = false;

            try
            {
                uiValue = sourceMemoryStreamer.ReadUInt32(uiAddress, out bResult);
                if (bResult == false)
                {
                    result = I2CTransferStatus.UnknownError;
                    return (result);
                }

                // I2CTargetAddress decodes the mode currently set, so no write happens when it
                // already matches the request.
                I2CTargetAddress targetAddress = new I2CTargetAddress(uiValue);
                if (targetAddress.BitAdressing7or10 == sourceAddressingMode)
                {
                    return (result);
                }

                // Any mode other than TransferIn7bit is treated as 10-bit and sets the bit.
                if (sourceAddressingMode == I2CBitAddressingModes.TransferIn7bit)
                {
                    uiNewValue = uiValue & ~VAL_IC_10BIT_ADDR;
                }
                else
                {
                    uiNewValue = uiValue | VAL_IC_10BIT_ADDR;
                }
                bResult = sourceMemoryStreamer.WriteUInt32(uiAddress, uiNewValue);
                if (bResult == false)
                {
                    result = I2CTransferStatus.UnknownError;
                    return (result);
                }
            }
            catch (System.Exception)
            {
                result = I2CTransferStatus.UnknownError;
            }
            return (result);
        }

        /// <summary>
        /// Two-phase read. It first queues ByteCount read requests into DATA_CMD, the last with
        /// STOP, then collects bytes from the same register as they arrive. When the device sends a
        /// count byte first, that byte is added to the list but does not advance idxByte. Both
        /// loops poll again at once, without sleeping, when the FIFO is not ready.
        /// </summary>
        protected I2CTransferStatus I2CBulkDataRead(Norrano.Win32.YCC.IO.UnsafeMemoryStream sourceMemoryStreamer, I2CBulkDataParameter sourceBulkDataParameter, ref List<byte> destinationBufArray)
        {
            I2CTransferStatus result = I2CTransferStatus.ArgumentError;
            uint uiAddress = VAL_R_I2C_DATA_CMD;
            uint uiValue = 0;
            byte ucReadValue = 0;
            bool bResult = false;
            uint idxByte = 0;
            uint uiReMoveFirstFarbend = 0;

            // Only a null list leaves the argument untouched. Otherwise the list is cleared before
            // any bus activity, so a later early return leaves it empty.
            if (destinationBufArray == null)
            {
                return (result);
            }
            if (destinationBufArray.Count > 0)
            {
                destinationBufArray.Clear();
            }
            if (sourceMemoryStreamer.MapMemoryLength == 0)
            {
                return (result);
            }

            // uiReMoveFirstFarbend marks the leading count byte. It is cleared after the first
            // byte, so only one byte is left out of the count.
            if (sourceBulkDataParameter.DeviceWithByteCount == I2CDeviceByteCountTypes.SendByteCount)
            {
                uiReMoveFirstFarbend = 1;
            }
            result = this.SetI2cDeviceAddress(sourceMemoryStreamer, sourceBulkDataParameter.SlaveAddress);
            if (result != I2CTransferStatus.Success)
            {
                return (result);
            }

            // The command byte goes out without STOP, so the bus is not released before the read
            // requests follow.
            result = this.I2cSentByte(sourceMemoryStreamer, sourceBulkDataParameter.Command, VAL_NOT_LAST_BYTE);
            if (result != I2CTransferStatus.Success)
            {
                return (result);
            }
            while (idxByte < sourceBulkDataParameter.ByteCount)
            {
                I2CStatus status = null;
                this.RetrieveStatus(sourceMemoryStreamer, out status);
                if (status == null || status.ReceiveFIFOCompletelyFull == true)
                {
                    continue;
                }

                // Each request word is 0x100, and the last gets 0x200 added. With ByteCount 3 the
                // words written are 0x100, 0x100 and 0x300.
                uiValue = VAL_I2C_DATA_READ;
                if (idxByte == (sourceBulkDataParameter.ByteCount - 1))
                {
                    uiValue |= VAL_I2C_STOP_EN;
                }
                sourceMemoryStreamer.WriteUInt32(uiAddress, uiValue);
                idxByte++;
            }

            idxByte = 0;
            while (idxByte < sourceBulkDataParameter.ByteCount)
            {
                I2CStatus status = null;
                this.RetrieveStatus(sourceMemoryStreamer, out status);
                if (status == null || status.ReceiveFIFONotEmpty == false)
                {
                    continue;
                }
                uiValue = sourceMemoryStreamer.ReadUInt32(uiAddress, out bResult);
                // Only bits 0-7 of the DATA_CMD word hold the received byte.
                ucReadValue = (byte)(uiValue & 0xff);
                destinationBufArray.Add(ucReadValue);

                if (idxByte == 0 && uiReMoveFirstFarbend == 1)
                {
                    uiReMoveFirstFarbend = 0;
                }
                else
                {
                    idxByte++;
                }
            }

            return (result);

        }

        /// <summary>
        /// Reads one byte at a time. Before each byte it checks the raw abort flag; if the flag is
        /// set, it clears the abort and returns DeviceError. Then it makes up to VAL_RETRY_COUNT
        /// tries to take a byte from the receive FIFO. On a try that finds no byte, it queues a
        /// read request if the transmit FIFO has room, then sleeps 10 ms.
        /// </summary>
        protected I2CTransferStatus I2CBulkDataReadPrev(Norrano.Win32.YCC.IO.UnsafeMemoryStream sourceMemoryStreamer, I2CBulkDataParameter sourceBulkDataParameter, ref List<byte> destinationBufArray)
        {
            I2CTransferStatus result = I2CTransferStatus.ArgumentError;
            uint uiAddress = VAL_R_I2C_DATA_CMD;
            uint uiValue = 0;
            byte ucReadValue = 0;
            bool bResult = false;
            uint idxByte = 0;
            uint uiReMoveFirstFarbend = 0;

            if (destinationBufArray == null)
            {
                return (result);
            }
            if (destinationBufArray.Count > 0)
            {
                destinationBufArray.Clear();
            }
            if (sourceMemoryStreamer.MapMemoryLength == 0)
            {
                return (result);
            }

            if (sourceBulkDataParameter.DeviceWithByteCount == I2CDeviceByteCountTypes.SendByteCount)
            {
                uiReMoveFirstFarbend = 1;
            }
            result = this.SetI2cDeviceAddress(sourceMemoryStreamer, sourceBulkDataParameter.SlaveAddress);
            if (result != I2CTransferStatus.Success)
            {
                return (result);
            }

            result = this.I2cSentByte(sourceMemoryStreamer, sourceBulkDataParameter.Command, VAL_NOT_LAST_BYTE);
            if (result != I2CTransferStatus.Success)
            {
                return (result);
            }
            while (idxByte < sourceBulkDataParameter.ByteCount)
            {
                I2CRawInterruptStatus rawintrstatus = null;
                this.RetrieveRawInterruptStatus(sourceMemoryStreamer, out rawintrstatus);
                // A null raw status comes only from an empty mapping, and it is handled like an
                // abort.
                if (rawintrstatus == null || rawintrstatus.TX_ABRT == true)
                {
                    ClearAbort(sourceMemoryStreamer, true);
                    result = I2CTransferStatus.DeviceError;
                    return (result);
                }
                for (int idxRetry = 0; idxRetry < VAL_RETRY_COUNT; idxRetry++)
                {
                    I2CStatus status = null;
                    this.RetrieveStatus(sourceMemoryStreamer, out status);
                    if (status != null)
                    {
                        if (status.ReceiveFIFONotEmpty == true)
                        {
                            uiValue = sourceMemoryStreamer.ReadUInt32(uiAddress, out bResult);
                            ucReadValue = (byte)(uiValue & 0xff);
                            destinationBufArray.Add(ucReadValue);
                            idxByte++;
                            // With a leading count byte, the first byte stays in the list but
                            // idxByte goes back to 0, so ByteCount more bytes are read after it.
                            // When all arrive, the list ends with ByteCount + 1 entries.
                            if ((idxByte == 1) && (uiReMoveFirstFarbend == 1))
                            {
                                uiReMoveFirstFarbend = 0;
                                idxByte--;
                            }
                            break;
                        }
                        if (status.TransmitFIFONotFull == true)
                        {
                            uiValue = VAL_I2C_DATA_READ;
                            // STOP is added to any request issued while idxByte is ByteCount - 1,
                            // including requests from repeated tries.
                            if (idxByte == (sourceBulkDataParameter.ByteCount - 1))
                            {
                                uiValue |= VAL_I2C_STOP_EN;
                            }
                            sourceMemoryStreamer.WriteUInt32(uiAddress, uiValue);
                        }
                        DelayWait(VAL_FIFO_READ_DELAY);
                    }
                }//for (int idxRetry = 0; idxRetry < VAL_RETRY_COUNT; idxRetry++)
            }//while (idxByte < sourceBulkDataParameter.ByteCount)
            return (result);

        }

        /// <summary>
        /// Sends the command, an optional count byte, then the data one byte at a time through
        /// I2cSentByte, which waits for each byte to leave the transmit FIFO before returning. The
        /// last data byte carries STOP. The loop stops at the first failing byte and returns its
        /// status.
        /// </summary>
        protected I2CTransferStatus I2CBulkDataWrite(Norrano.Win32.YCC.IO.UnsafeMemoryStream sourceMemoryStreamer, I2CBulkDataParameter sourceBulkDataParameter, System.Collections.Generic.List<byte> newBufArray)
        {
            I2CTransferStatus result = I2CTransferStatus.ArgumentError;

            uint uiLastDataIndex = 0;


            // newBufArray must be non-null and hold at least ByteCount bytes; only an empty list
            // is turned into ArgumentError here.
            if (newBufArray.Count == 0)
            {
                return (result);
            }
            if (sourceMemoryStreamer.MapMemoryLength == 0)
            {
                return (result);
            }

            result = this.SetI2cDeviceAddress(sourceMemoryStreamer, sourceBulkDataParameter.SlaveAddress);
            if (result != I2CTransferStatus.Success)
            {
                return (result);
            }

            result = this.I2cSentByte(sourceMemoryStreamer, sourceBulkDataParameter.Command, VAL_NOT_LAST_BYTE);
            if (result != I2CTransferStatus.Success)
            {
                return (result);
            }

            // ByteCount is sent as an ordinary byte and masked to 8 bits by I2cSentByte, so a
            // count of 300 (0x12C) goes out as 0x2C.
            if (sourceBulkDataParameter.DeviceWithByteCount == I2CDeviceByteCountTypes.SendByteCount)
            {
                this.I2cSentByte(sourceMemoryStreamer, sourceBulkDataParameter.ByteCount, VAL_NOT_LAST_BYTE);
            }

            // For example, ByteCount 3 gives index 2, so bytes 0 and 1 go without STOP and byte 2
            // goes with STOP.
            uiLastDataIndex = sourceBulkDataParameter.ByteCount - 1;
            for (int idxByte = 0; idxByte < sourceBulkDataParameter.ByteCount; idxByte++)
            {
                if (idxByte == uiLastDataIndex)
                {
                    result = this.I2cSentByte(sourceMemoryStreamer, newBufArray[idxByte], VAL_LAST_BYTE);
                }
                else
                {
                    result = this.I2cSentByte(sourceMemoryStreamer, newBufArray[idxByte], VAL_NOT_LAST_BYTE);
                }
                if (result != I2CTransferStatus.Success)
                {
                    break;
                }
            }
            return (result);
        }

        /// <summary>
        /// Interleaves requests and reads in a single loop guarded by one Stopwatch. Each pass
        /// writes one read request word, then takes a byte if the receive FIFO holds one. A null
        /// status ends the loop, and passing VAL_COMMON_TIMEOUT ends it with BusBusyTimeout.
        /// </summary>
        protected I2CTransferStatus I2CFifoBulkDataRead(Norrano.Win32.YCC.IO.UnsafeMemoryStream sourceMemoryStreamer, I2CBulkDataParameter sourceBulkDataParameter, ref List<byte> destinationBufArray)
        {
            I2CTransferStatus result = I2CTransferStatus.ArgumentError;
            uint uiAddress = VAL_R_I2C_DATA_CMD;
            uint uiValue = 0;
            byte ucReadValue = 0;
            bool bResult = false;
            uint idxByte = 0;
            uint uiReMoveFirstFarbend = 0;
            uint uiBufCount = 0;
            uint uiReadCount = 0;
            I2CStatus sourceStatus = null;
            uint uiLastByteIndex = 0;
            System.Diagnostics.Stopwatch pStopWatch = null;

            if (destinationBufArray == null)
            {
                return (result);
            }
            if (destinationBufArray.Count > 0)
            {
                destinationBufArray.Clear();
            }

            uiBufCount = sourceBulkDataParameter.ByteCount;
            // A leading count byte adds one expected byte: ByteCount 4 gives uiBufCount 5 and a
            // last index of 4.
            if (sourceBulkDataParameter.DeviceWithByteCount == I2CDeviceByteCountTypes.SendByteCount)
            {
                uiReMoveFirstFarbend = 1;
                uiBufCount++;
            }
            result = this.SetI2cDeviceAddress(sourceMemoryStreamer, sourceBulkDataParameter.SlaveAddress);
            if (result != I2CTransferStatus.Success)
            {
                return (result);
            }

            result = this.I2cSentByte(sourceMemoryStreamer, sourceBulkDataParameter.Command, VAL_NOT_LAST_BYTE);
            if (result != I2CTransferStatus.Success)
            {
                return (result);
            }



            // Guards the subtraction: with uiBufCount 0, uiLastByteIndex stays 0 instead of
            // wrapping to 0xFFFFFFFF.
            if (uiBufCount >= 1)
            {
                uiLastByteIndex = uiBufCount - 1;
            }
            pStopWatch = System.Diagnostics.Stopwatch.StartNew();
            while (uiReadCount < uiBufCount)
            {
                uiValue = VAL_I2C_DATA_READ;
                if (uiReadCount == uiLastByteIndex)
                {
                    uiValue |= VAL_I2C_STOP_EN;
                }

                sourceMemoryStreamer.WriteUInt32(uiAddress, uiValue);

                result = this.RetrieveStatus(sourceMemoryStreamer, out sourceStatus);
                if (sourceStatus == null)
                {
                    break;
                }
                if (sourceStatus.ReceiveFIFONotEmpty == true) //read
                {
                    uiValue = sourceMemoryStreamer.ReadUInt32(uiAddress, out bResult);
                    ucReadValue = (byte)(uiValue & 0xff);
                    destinationBufArray.Add(ucReadValue);
                    // The first byte of a counted reply is added to the list but does not advance
                    // idxByte.
                    if ((idxByte == 0) && (uiReMoveFirstFarbend == 1))
                    {
                        uiReMoveFirstFarbend = 0;
                    }
                    else
                    {
                        idxByte++;
                    }
                }

                if (pStopWatch.ElapsedMilliseconds > VAL_COMMON_TIMEOUT)
                {
                    result = I2CTransferStatus.BusBusyTimeout;
                    break;
                }
            }

            return (result);

        }

        /// <summary>
        /// Read path used by Read. Phase 1 queues all read requests, collecting bytes that have
        /// already arrived, and phase 2 collects the rest.
        /// Each phase has its own VAL_COMMON_TIMEOUT window, so one call can wait up to about 16 s
        /// before reporting BusBusyTimeout.
        /// </summary>
        protected I2CTransferStatus I2CFifoBulkDataReadPrev(Norrano.Win32.YCC.IO.UnsafeMemoryStream sourceMemoryStreamer, I2CBulkDataParameter sourceBulkDataParameter, ref List<byte> destinationBufArray)
        {
            I2CTransferStatus result = I2CTransferStatus.ArgumentError;
            uint uiAddress = VAL_R_I2C_DATA_CMD;
            uint uiValue = 0;
            byte ucReadValue = 0;
            bool bResult = false;
            int idxRetry = 0;
            uint idxByte = 0;
            uint uiReMoveFirstFarbend = 0;
            uint uiBufCount = 0;
            I2CStatus sourceStatus = null;
            I2CReceiveFIFOLevel sourceReceiveFIFOLevel = null;
            uint uiStopByteIndex = 0;
            System.Diagnostics.Stopwatch pStopWatch = null;

            if (destinationBufArray == null)
            {
                return (result);
            }
            if (destinationBufArray.Count > 0)
            {
                destinationBufArray.Clear();
            }

            // uiBufCount is the number of read requests to queue: ByteCount, plus one for a
            // leading count byte. For example, ByteCount 4 with SendByteCount gives 5 requests,
            // with STOP on request index 4, and 4 bytes remain in the list once the count byte is
            // removed.
            uiBufCount = sourceBulkDataParameter.ByteCount;
            if (sourceBulkDataParameter.DeviceWithByteCount == I2CDeviceByteCountTypes.SendByteCount)
            {
                uiReMoveFirstFarbend = 1;
                uiBufCount++;
            }
            result = this.SetI2cDeviceAddress(sourceMemoryStreamer, sourceBulkDataParameter.SlaveAddress);
            if (result != I2CTransferStatus.Success)
            {
                return (result);
            }

            result = this.I2cSentByte(sourceMemoryStreamer, sourceBulkDataParameter.Command, VAL_NOT_LAST_BYTE);
            if (result != I2CTransferStatus.Success)
            {
                return (result);
            }

            // The Stopwatch starts only after the address and command byte are sent, so their own
            // waits do not count against this phase.
            pStopWatch = System.Diagnostics.Stopwatch.StartNew();
            result = I2CTransferStatus.Success;
            // Guards the subtraction as well. With uiBufCount 0 both loops are skipped, and
            // Success is returned with an empty list.
            if (uiBufCount > 0)
            {
                uiStopByteIndex = uiBufCount - 1;
            }

            // idxRetry counts the requests queued so far, not retries. This loop ends once
            // uiBufCount requests are in, even if some bytes have not been read yet.
            while (idxRetry < uiBufCount)
            {
                result = this.RetrieveStatus(sourceMemoryStreamer, out sourceStatus);
                if (sourceStatus == null)
                {
                    break;
                }
                // Bytes that have already arrived are collected here, so the receive FIFO keeps
                // draining while requests are still being queued.
                if ((sourceStatus.ReceiveFIFONotEmpty == true) && (idxByte < sourceBulkDataParameter.ByteCount))
                {
                    uiValue = sourceMemoryStreamer.ReadUInt32(uiAddress, out bResult);
                    ucReadValue = (byte)(uiValue & 0xff);
                    destinationBufArray.Add(ucReadValue);
                    // At this point the count byte is the only entry in the list, so RemoveAt(0)
                    // leaves only data bytes.
                    if ((idxByte == 0) && (uiReMoveFirstFarbend == 1))
                    {
                        uiReMoveFirstFarbend = 0;
                        destinationBufArray.RemoveAt(0);
                    }
                    else
                    {
                        idxByte++;
                    }
                }
                // A new read request is queued only while the receive FIFO is not completely full
                // and the transmit FIFO has room.
                if ((sourceStatus.ReceiveFIFOCompletelyFull == false) && (sourceStatus.TransmitFIFONotFull == true))
                {
                    uiValue = VAL_I2C_DATA_READ;
                    if (idxRetry == uiStopByteIndex)
                    {
                        uiValue |= VAL_I2C_STOP_EN;
                    }
                    sourceMemoryStreamer.WriteUInt32(uiAddress, uiValue);
                    idxRetry++;
                }
                if (pStopWatch.ElapsedMilliseconds > VAL_COMMON_TIMEOUT)
                {
                    result = I2CTransferStatus.BusBusyTimeout;
                    break;
                }

            }

            // A null status from an empty mapping leaves result at ArgumentError from
            // RetrieveStatus, and a timeout sets BusBusyTimeout. Either one ends the call here
            // with the bytes collected so far.
            if (result != I2CTransferStatus.Success)
            {
                return (result);
            }


            this.RetrieveReceiveFIFOLevel(sourceMemoryStreamer, out sourceReceiveFIFOLevel);

            uiAddress = VAL_R_I2C_DATA_CMD;
            idxRetry = 0;

            // Phase two gets a fresh VAL_COMMON_TIMEOUT window and waits until ByteCount data
            // bytes are in the list.
            pStopWatch.Restart();
            while (idxByte < sourceBulkDataParameter.ByteCount)
            {
                this.RetrieveStatus(sourceMemoryStreamer, out sourceStatus);
                if ((sourceStatus != null) && (sourceStatus.ReceiveFIFONotEmpty == true)) //read
                {
                    uiValue = sourceMemoryStreamer.ReadUInt32(uiAddress, out bResult);
                    ucReadValue = (byte)(uiValue & 0xff);
                    destinationBufArray.Add(ucReadValue);
                    // The count byte can still arrive first here if it had not arrived during
                    // phase one. The cleared flag ensures it is dropped only once across both
                    // phases.
                    if ((idxByte == 0) && (uiReMoveFirstFarbend == 1))
                    {
                        uiReMoveFirstFarbend = 0;
                        destinationBufArray.RemoveAt(0);
                        idxRetry++;
                    }
                    else
                    {
                        idxRetry++;
                        idxByte++;
                    }
                }
                // A timeout returns BusBusyTimeout with whatever bytes were collected. The list
                // length matches ByteCount only when the result is Success.
                if (pStopWatch.ElapsedMilliseconds > VAL_COMMON_TIMEOUT)
                {
                    pStopWatch.Stop();
                    result = I2CTransferStatus.BusBusyTimeout;
                    break;
                }
            }
            return (result);

        }
        /// <summary>
        /// Queues the whole write and then waits once at the end. The address and command byte use
        /// I2cSentByte, which waits for the FIFO to drain; the count and data bytes use
        /// I2cSentFifo, which only waits for room. The final loop polls every 10 ms until the
        /// transmit level is 0 (Success), an abort is flagged (DeviceError) or VAL_COMMON_TIMEOUT
        /// passes (BusBusyTimeout).
        /// </summary>
        protected I2CTransferStatus I2CFifoBulkDataWrite(Norrano.Win32.YCC.IO.UnsafeMemoryStream sourceMemoryStreamer, I2CBulkDataParameter sourceBulkDataParameter, System.Collections.Generic.List<byte> newBufArray)
        {
            I2CTransferStatus result = I2CTransferStatus.ArgumentError;


            I2CStatus i2cStatus = null;
            I2CRawInterruptStatus sourceRawInterruptStatus = null;
            I2CTransmitFIFOLevel sourceTransmitFIFOLevel;
            int iNum = 0;
            uint uiStop;
            System.Diagnostics.Stopwatch stopWatch = null;

            if (newBufArray.Count == 0)
            {
                return (result);
            }
            if (sourceMemoryStreamer.MapMemoryLength == 0)
            {
                return (result);
            }

            if (newBufArray.Count == 0)
            {
                return (result);
            }

            // UnknownError is set before the status read so that a null status returns it.
            result = I2CTransferStatus.UnknownError;
            this.RetrieveStatus(sourceMemoryStreamer, out i2cStatus);
            if (i2cStatus == null)
            {
                return (result);
            }
            // Requires an idle transmit FIFO at the start. Any entry still queued returns
            // BusBusyTimeout at once, without waiting.
            if (i2cStatus.TransmitFIFOCompletelyEmpty == false)
            {
                result = I2CTransferStatus.BusBusyTimeout;
                return (result);
            }

            result = this.SetI2cDeviceAddress(sourceMemoryStreamer, sourceBulkDataParameter.SlaveAddress);
            if (result != I2CTransferStatus.Success)
            {
                return (result);
            }

            result = this.I2cSentByte(sourceMemoryStreamer, sourceBulkDataParameter.Command, VAL_NOT_LAST_BYTE);
            if (result != I2CTransferStatus.Success)
            {
                return (result);
            }

            // The count byte is queued like data, so the device receives command, count and data
            // in that order.
            if (sourceBulkDataParameter.DeviceWithByteCount == I2CDeviceByteCountTypes.SendByteCount)
            {
                result = this.I2cSentFifo(sourceMemoryStreamer, sourceBulkDataParameter.ByteCount, VAL_NOT_LAST_BYTE);
                if (result != I2CTransferStatus.Success)
                {
                    return (result);
                }
            }

            // iNum is the index that gets STOP. For example, ByteCount 2 sends byte 0 plain and
            // byte 1 as 0x200 OR-ed with the byte.
            iNum = (int)(sourceBulkDataParameter.ByteCount - 1);
            for (int idxByte = 0; idxByte < sourceBulkDataParameter.ByteCount; idxByte++)
            {
                uiStop = (idxByte == iNum) ? VAL_LAST_BYTE : VAL_NOT_LAST_BYTE;
                result = this.I2cSentFifo(sourceMemoryStreamer, newBufArray[idxByte], uiStop);
                if (result != I2CTransferStatus.Success)
                {
                    return (result);
                }
            }

            stopWatch = System.Diagnostics.Stopwatch.StartNew();
            for (; ; )
            {
                this.RetrieveRawInterruptStatus(sourceMemoryStreamer, out sourceRawInterruptStatus);
                // A null raw status comes only from an empty mapping, and it is reported as
                // DeviceError like an abort.
                if (sourceRawInterruptStatus == null || sourceRawInterruptStatus.TX_ABRT == true)
                {
                    result = I2CTransferStatus.DeviceError;
                    break;
                }
                this.RetrieveTransmitFIFOLevel(sourceMemoryStreamer, out sourceTransmitFIFOLevel);
                if (sourceTransmitFIFOLevel == null)
                {
                    result = I2CTransferStatus.DeviceError;
                    break;
                }

                if (sourceTransmitFIFOLevel.TransmitFIFOLevel == 0)
                {
                    result = I2CTransferStatus.Success;
                    break;
                }
                if (stopWatch.ElapsedMilliseconds > VAL_COMMON_TIMEOUT)
                {
                    result = I2CTransferStatus.BusBusyTimeout;
                    break;
                }
                this.DelayWait(VAL_FIFO_WRITE_DELAY);
            }
            return (result);
        }


        /// <summary>
        /// Waits for room in the transmit FIFO, then queues one byte, with STOP when
        /// sourceNeedStopBit is VAL_LAST_BYTE. The wait ends when the FIFO has room, an abort is
        /// seen, or after VAL_COMMON_TIMEOUT ms with BusBusyTimeout. After an abort the abort is
        /// cleared and DeviceError is returned without writing the byte.
        /// </summary>
        protected I2CTransferStatus I2cSentFifo(UnsafeMemoryStream sourceMemoryStreamer, uint sourceData, uint sourceNeedStopBit)
        {
            I2CStatus status = null;
            uint uiAddress = VAL_R_I2C_DATA_CMD;
            uint uiValue = 0;
            System.Diagnostics.Stopwatch stopWatch = System.Diagnostics.Stopwatch.StartNew();
            for (; ; )
            {

                I2CRawInterruptStatus sourceRawInterruptStatus = null;

                this.RetrieveRawInterruptStatus(sourceMemoryStreamer, out sourceRawInterruptStatus);
                if (sourceRawInterruptStatus == null || sourceRawInterruptStatus.TX_ABRT == true)
                {
                    this.ClearAbort(sourceMemoryStreamer, true);
                    return (I2CTransferStatus.DeviceError);
                }

                this.RetrieveStatus(sourceMemoryStreamer, out status);
                // status is null only for an empty mapping, and the abort check above has already
                // turned that case into DeviceError.
                if (status != null)
                {
                    if (status.TransmitFIFONotFull == true)
                    {
                        break;
                    }
                    if (stopWatch.ElapsedMilliseconds > VAL_COMMON_TIMEOUT)
                    {
                        return (I2CTransferStatus.BusBusyTimeout);
                    }
                    this.DelayWait(VAL_FIFO_WRITE_DELAY);
                }
            }

            // For example, sourceData 0x1A5 with VAL_LAST_BYTE writes 0x2A5: the mask keeps 0xA5
            // and STOP adds 0x200.
            uiValue = sourceData & 0xff;
            if (sourceNeedStopBit == VAL_LAST_BYTE)
            {
                uiValue |= VAL_I2C_STOP_EN;
            }
            if (sourceMemoryStreamer.WriteUInt32(uiAddress, uiValue) == false)
            {
                return (I2CTransferStatus.DeviceError);
            }
            return (I2CTransferStatus.Success);
        }

        /// <summary>
        /// Writes 1 or 0 to the enable register, then polls the enable status register every 10 ms
        /// until it matches. Returns false for an empty mapping, a failed write or a timeout after
        /// VAL_COMMON_TIMEOUT.
        /// </summary>
        protected bool EnableController(UnsafeMemoryStream sourceMemoryStreamer, bool bEnable)
        {
            bool result = false;
            uint uiAddress = VAL_R_I2C_ENABLE;
            uint uiValue = 0;
            bool bCheckEnable = false;
            I2CTransferStatus transResult = I2CTransferStatus.Success;
            System.Diagnostics.Stopwatch stopWatch = null;

            if (sourceMemoryStreamer.MapMemoryLength == 0)
            {
                return (result);
            }
            uiValue = (bEnable == true) ? VAL_I2C_ENABLE : 0;
            if (sourceMemoryStreamer.WriteUInt32(uiAddress, uiValue) == false)
            {
                return (result);
            }
            stopWatch = System.Diagnostics.Stopwatch.StartNew();
            for (; ; )
            {
                if (this.CheckEnableController(sourceMemoryStreamer, out bCheckEnable) == false
                    || bEnable == bCheckEnable)
                {
                    break;
                }
                if (stopWatch.ElapsedMilliseconds > VAL_COMMON_TIMEOUT)
                {
                    transResult = I2CTransferStatus.BusBusyTimeout;
                    break;
                }
                this.DelayWait(VAL_FIFO_WRITE_DELAY);
            }
            result = (transResult == I2CTransferStatus.Success);
            return (result);

        }

        /// <summary>
        /// Makes the same write as EnableController, but polls the status up to 101 times (idxRetry
        /// from 100 down to 0) without any delay between checks.
        /// </summary>
        protected bool EnableControllerPrev(UnsafeMemoryStream sourceMemoryStreamer, bool bEnable)
        {
            bool result = false;
            uint uiAddress = VAL_R_I2C_ENABLE;
            uint uiValue = 0;
            Int32 iRetry = 100;
            Int32 idxRetry = 0;
            bool bCheckEnable = false;

            if (sourceMemoryStreamer.MapMemoryLength == 0)
            {
                return (result);
            }
            uiValue = (bEnable == true) ? VAL_I2C_ENABLE : 0;
            if (sourceMemoryStreamer.WriteUInt32(uiAddress, uiValue) == false)
            {
                return (result);
            }
            idxRetry = iRetry;
            while (idxRetry >= 0)
            {
                if (this.CheckEnableController(sourceMemoryStreamer, out bCheckEnable) == false
                    || bEnable == bCheckEnable)
                {
                    break;
                }
                idxRetry--;
            }

            // idxRetry reaches -1 only after all 101 checks ran without a match or a failed read.
            result = (idxRetry >= 0);

            return (result);

        }

        /// <summary>
        /// Returns false, with pbEnable false, for an empty mapping or a failed read. Otherwise it
        /// returns true with the status decoded by I2CEnableStatus.
        /// </summary>
        protected bool CheckEnableController(UnsafeMemoryStream sourceMemoryStreamer, out bool pbEnable)
        {
            bool result = false;
            uint uiAddress = VAL_R_IC_ENABLE_STS;
            uint uiValue = 0;
            bool bResult = false;
            I2CEnableStatus sourceEnableStatus = null;

            pbEnable = false;

            if (sourceMemoryStreamer.MapMemoryLength == 0)
            {
                return (result);
            }
            uiValue = sourceMemoryStreamer.ReadUInt32(uiAddress, out bResult);
            if (bResult == false)
            {
                return (result);
            }

            result = true;
            sourceEnableStatus = new I2CEnableStatus(uiValue);
            pbEnable = sourceEnableStatus.EnableStatus;
            return (result);

        }


        /// <summary>
        /// Takes an 8-bit-form address and stores newI2cAddress / 2 in the target register, so 0xA0
        /// becomes 0x50. The write is skipped when the register's low 8 bits already hold that
        /// value. Otherwise the controller is disabled, bits 0-9 are replaced and the controller is
        /// re-enabled in finally.
        /// </summary>
        protected I2CTransferStatus SetI2cDeviceAddress(UnsafeMemoryStream sourceMemoryStreamer, uint newI2cAddress)
        {
            I2CTransferStatus result = I2CTransferStatus.ArgumentError;
            uint uiAddress = VAL_R_I2C_TARGET;
            uint uiValue = 0;
            bool bResult = false;
            uint oldAddress = 0;
            uint uiNewI2cAddr = 0;
            uint uiNewValue = 0;
            if (sourceMemoryStreamer.MapMemoryLength == 0)
            {
                return (result);
            }
            uiValue = sourceMemoryStreamer.ReadUInt32(uiAddress, out bResult);
            // A register value of 0 leaves oldAddress at 0. A newI2cAddress of 0 or 1 also gives
            // 0, which counts as a match and returns Success without writing.
            if (uiValue > 0)
            {
                oldAddress = uiValue & 0xff;
            }
            if (newI2cAddress != 0)
            {
                // Integer division drops bit 0, so 0xA1 gives the same 0x50 as 0xA0.
                uiNewI2cAddr = newI2cAddress / 2;
            }
            if (oldAddress == uiNewI2cAddr)
            {
                result = I2CTransferStatus.Success;
                return (result);
            }
            try
            {
                this.EnableController(sourceMemoryStreamer, false);

                // Clearing 0x3FF touches bits 0-9 only, so bit 10 and the 10-bit mode bit 12 keep
                // their earlier values.
                uiNewValue = uiValue & ~((uint)0x03ff);
                uiNewValue |= uiNewI2cAddr;
                result = sourceMemoryStreamer.WriteUInt32(uiAddress, uiNewValue) == true ? I2CTransferStatus.Success : I2CTransferStatus.DeviceError;;

            }

            catch (System.Exception)
            {
                result = I2CTransferStatus.DeviceError;
            }
            finally
            {
                this.EnableController(sourceMemoryStreamer, true);
            }

            return (result);
        }

        /// <summary>
        /// Sends one byte synchronously. It first waits for transmit room while clearing aborts,
        /// then writes the byte, with STOP for VAL_LAST_BYTE. It then polls every 10 ms until the
        /// transmit level is 0. An abort seen after the write is cleared and returns DeviceError,
        /// and no drain within VAL_COMMON_TIMEOUT returns BusBusyTimeout.
        /// </summary>
        protected I2CTransferStatus I2cSentByte(Norrano.Win32.YCC.IO.UnsafeMemoryStream sourceMemoryStreamer, uint sourceData, uint sourceNeedStopBit)
        {
            I2CTransferStatus result = I2CTransferStatus.ArgumentError;
            System.Diagnostics.Stopwatch stopWatch = null;
            uint uiAddress = VAL_R_I2C_DATA_CMD;
            uint uiValue = 0;
            I2CRawInterruptStatus sourceRawInterruptStatus = null;
            I2CTransmitFIFOLevel sourceTransmitFIFOLevel = null;

            if (sourceMemoryStreamer.MapMemoryLength == 0)
            {
                return (result);
            }
            result = I2CTransferStatus.Success;

            stopWatch = System.Diagnostics.Stopwatch.StartNew();
            result = this.Wait4BusBusyByRawInterruptStatus(sourceMemoryStreamer, VAL_FIFO_WRITE_DELAY);
            if (result != I2CTransferStatus.Success)
            {
                return (result);
            }
            uiValue = sourceData & 0xff;
            if (sourceNeedStopBit == VAL_LAST_BYTE)
            {
                uiValue |= VAL_I2C_STOP_EN;
            }
            sourceMemoryStreamer.WriteUInt32(uiAddress, uiValue);
            result = I2CTransferStatus.Success;

            // The drain wait gets its own window, so time spent waiting for room before the write
            // is not counted.
            stopWatch.Restart();
            for (; ; )
            {
                sourceRawInterruptStatus = null;
                result = this.RetrieveRawInterruptStatus(sourceMemoryStreamer, out sourceRawInterruptStatus);
                if (result != I2CTransferStatus.Success)
                {
                    break;
                }
                if (sourceRawInterruptStatus.TX_ABRT == true)
                {
                    this.ClearAbort(sourceMemoryStreamer, true);
                    result = I2CTransferStatus.DeviceError;
                    break;
                }
                sourceTransmitFIFOLevel = null;

                this.RetrieveTransmitFIFOLevel(sourceMemoryStreamer, out sourceTransmitFIFOLevel);
                // A level of 0 means everything queued so far has left the FIFO, not only this
                // byte.
                if (sourceTransmitFIFOLevel.TransmitFIFOLevel == 0)
                {
                    break;
                }
                if (stopWatch.ElapsedMilliseconds > VAL_COMMON_TIMEOUT)
                {
                    result = I2CTransferStatus.BusBusyTimeout;
                    break;
                }
                this.DelayWait(VAL_FIFO_WRITE_DELAY);
            }
            return (result);
        }

        /// <summary>
        /// Variant of I2cSentByte that waits for room in its own loop. It makes up to eleven tries
        /// (iRetry 10 down to 0) to see no abort, clearing the abort between tries, and returns
        /// DeviceError if the abort never clears. An abort after the write returns DeviceError
        /// without a clear.
        /// </summary>
        protected I2CTransferStatus I2cSentBytePrev2(Norrano.Win32.YCC.IO.UnsafeMemoryStream sourceMemoryStreamer, uint sourceData, uint sourceNeedStopBit)
        {
            I2CTransferStatus result = I2CTransferStatus.ArgumentError;
            System.Diagnostics.Stopwatch stopWatch = null;
            uint uiAddress = VAL_R_I2C_DATA_CMD;
            uint uiValue = 0;
            Int32 iRetry = VAL_RETRY_COUNT;

            if (sourceMemoryStreamer.MapMemoryLength == 0)
            {
                return (result);
            }
            result = I2CTransferStatus.Success;

            stopWatch = System.Diagnostics.Stopwatch.StartNew();
            for (; ; )
            {
                for (iRetry = VAL_RETRY_COUNT; iRetry >= 0; iRetry--)
                {
                    I2CRawInterruptStatus sourceRawInterruptStatus = null;

                    this.RetrieveRawInterruptStatus(sourceMemoryStreamer, out sourceRawInterruptStatus);
                    if (sourceRawInterruptStatus != null && sourceRawInterruptStatus.TX_ABRT == false)
                    {
                        break;
                    }
                    this.ClearAbort(sourceMemoryStreamer, true);
                }
                // iRetry ends at -1 only when all eleven tries saw an abort or a null raw status.
                if (iRetry < 0)
                {
                    result = I2CTransferStatus.DeviceError;
                    break;
                }
                I2CStatus status = null;
                this.RetrieveStatus(sourceMemoryStreamer, out status);
                if (status != null)
                {
                    if (status.TransmitFIFONotFull == true)
                    {
                        break;
                    }
                    if (stopWatch.ElapsedMilliseconds > VAL_COMMON_TIMEOUT)
                    {
                        result = I2CTransferStatus.BusBusyTimeout;
                        break;
                    }
                    this.DelayWait(VAL_FIFO_WRITE_DELAY);
                }
            }
            if (result != I2CTransferStatus.Success)
            {
                return (result);
            }
            uiValue = sourceData & 0xff;
            if (sourceNeedStopBit == VAL_LAST_BYTE)
            {
                uiValue |= VAL_I2C_STOP_EN;
            }
            sourceMemoryStreamer.WriteUInt32(uiAddress, uiValue);
            result = I2CTransferStatus.Success;

            stopWatch.Restart();
            for (; ; )
            {
                I2CRawInterruptStatus sourceRawInterruptStatus = null;
                result = this.RetrieveRawInterruptStatus(sourceMemoryStreamer, out sourceRawInterruptStatus);
                if (result != I2CTransferStatus.Success)
                {
                    break;
                }
                if (sourceRawInterruptStatus.TX_ABRT == true)
                {
                    result = I2CTransferStatus.DeviceError;
                    break;
                }
                I2CTransmitFIFOLevel sourceTransmitFIFOLevel = null;
                this.RetrieveTransmitFIFOLevel(sourceMemoryStreamer, out sourceTransmitFIFOLevel);
                if (sourceTransmitFIFOLevel.TransmitFIFOLevel == 0)
                {
                    break;
                }
                if (stopWatch.ElapsedMilliseconds > VAL_COMMON_TIMEOUT)
                {
                    result = I2CTransferStatus.BusBusyTimeout;
                    break;
                }
                this.DelayWait(VAL_FIFO_WRITE_DELAY);
            }
            return (result);
        }

        /// <summary>
        /// Variant that first clears any pending abort with the waiting form of ClearAbort, then
        /// waits in Wait4BusBusy, writes the byte and polls until the transmit level reaches 0.
        /// Only BusBusyTimeout from those two waits stops it before the write.
        /// </summary>
        protected I2CTransferStatus I2cSentBytePrev(Norrano.Win32.YCC.IO.UnsafeMemoryStream sourceMemoryStreamer, uint sourceData, uint sourceNeedStopBit)
        {
            I2CTransferStatus result = I2CTransferStatus.ArgumentError;
            System.Diagnostics.Stopwatch stopWatch = null;
            uint uiAddress = VAL_R_I2C_DATA_CMD;
            uint uiValue = 0;

            if (sourceMemoryStreamer.MapMemoryLength == 0)
            {
                return (result);
            }
            result = this.ClearAbort(sourceMemoryStreamer);
            if (result == I2CTransferStatus.BusBusyTimeout)
            {
                return (result);
            }

            result = this.Wait4BusBusy(sourceMemoryStreamer, VAL_FIFO_WRITE_DELAY);
            if (result == I2CTransferStatus.BusBusyTimeout)
            {
                return (result);
            }

            uiValue = sourceData & 0xff;
            if (sourceNeedStopBit == VAL_LAST_BYTE)
            {
                uiValue |= VAL_I2C_STOP_EN;
            }

            sourceMemoryStreamer.WriteUInt32(uiAddress, uiValue);
            result = I2CTransferStatus.Success;

            stopWatch = System.Diagnostics.Stopwatch.StartNew();
            for (; ; )
            {
                I2CRawInterruptStatus sourceRawInterruptStatus = null;
                result = this.RetrieveRawInterruptStatus(sourceMemoryStreamer, out sourceRawInterruptStatus);
                if (result != I2CTransferStatus.Success)
                {
                    break;
                }
                if (sourceRawInterruptStatus.TX_ABRT == true)
                {
                    result = I2CTransferStatus.DeviceError;
                    break;
                }
                I2CTransmitFIFOLevel sourceTransmitFIFOLevel = null;
                this.RetrieveTransmitFIFOLevel(sourceMemoryStreamer, out sourceTransmitFIFOLevel);
                if (sourceTransmitFIFOLevel.TransmitFIFOLevel == 0)
                {
                    break;
                }
                if (stopWatch.ElapsedMilliseconds > VAL_COMMON_TIMEOUT)
                {
                    result = I2CTransferStatus.BusBusyTimeout;
                    break;
                }
                this.DelayWait(VAL_FIFO_WRITE_DELAY);
            }
            return (result);
        }

        /// <summary>
        /// Clears a transmit abort by reading the clear register. With bForceClear false it repeats
        /// a status read and a clear read until TX_ABRT reads false, returning BusBusyTimeout after
        /// VAL_COMMON_TIMEOUT. With true it does one clear read and returns Success without
        /// checking the flag.
        /// </summary>
        protected I2CTransferStatus ClearAbort(Norrano.Win32.YCC.IO.UnsafeMemoryStream sourceMemoryStreamer, bool bForceClear = false)
        {
            I2CTransferStatus result = I2CTransferStatus.ArgumentError;
            uint uiAddress = VAL_R_RAW_INTR_STAT;
            uint uiValue = 0;
            bool bResult = false;
            System.Diagnostics.Stopwatch stopWatch = null;
            I2CRawInterruptStatus targetStatus = null;

            if (sourceMemoryStreamer.MapMemoryLength == 0)
            {
                return (result);
            }
            result = I2CTransferStatus.Success;
            if (bForceClear == false)
            {
                // One targetStatus object is reused, with RawValue replaced by each status read.
                targetStatus = new I2CRawInterruptStatus(0);
                stopWatch = System.Diagnostics.Stopwatch.StartNew();
                do
                {
                    uiValue = sourceMemoryStreamer.ReadUInt32(uiAddress, out bResult);
                    targetStatus.RawValue = uiValue;
                    if (targetStatus.TX_ABRT == false)
                    {
                        break;
                    }
                    uiValue = sourceMemoryStreamer.ReadUInt32(VAL_R_CLR_TX_ABRT, out bResult);

                    if (stopWatch.ElapsedMilliseconds > VAL_COMMON_TIMEOUT)
                    {
                        result = I2CTransferStatus.BusBusyTimeout;
                        break;
                    }
                } while (true);
            }
            else
            {
                sourceMemoryStreamer.ReadUInt32(VAL_R_CLR_TX_ABRT, out bResult);
            }
            return (result);
        }

        /// <summary>
        /// Waits until the transmit FIFO has room and no abort is pending. Each outer pass first
        /// clears aborts until TX_ABRT reads false, within its own VAL_COMMON_TIMEOUT window, and
        /// then checks the status. staleTimeOut bounds the whole wait for room, and both loops
        /// sleep delayTimeForNextCommand between polls.
        /// </summary>
        protected I2CTransferStatus Wait4BusBusyByRawInterruptStatus(Norrano.Win32.YCC.IO.UnsafeMemoryStream sourceMemoryStreamer, int delayTimeForNextCommand)
        {
            I2CTransferStatus result = I2CTransferStatus.ArgumentError;
            System.Diagnostics.Stopwatch staleTimeOut = null;
            System.Diagnostics.Stopwatch invalidTimeOut = null;
            I2CRawInterruptStatus sourceRawInterruptStatus = null;

            if (sourceMemoryStreamer.MapMemoryLength == 0)
            {
                return (result);
            }
            result = I2CTransferStatus.Success;

            staleTimeOut = System.Diagnostics.Stopwatch.StartNew();
            do
            {
                // invalidTimeOut is created on the first pass and restarted on later ones, so each
                // pass gets a full window for clearing aborts.
                if (invalidTimeOut == null)
                {
                    invalidTimeOut = System.Diagnostics.Stopwatch.StartNew();
                }
                else
                {
                    invalidTimeOut.Restart();
                }
                do
                {
                    sourceRawInterruptStatus = null;
                    this.RetrieveRawInterruptStatus(sourceMemoryStreamer, out sourceRawInterruptStatus);
                    if (sourceRawInterruptStatus != null && sourceRawInterruptStatus.TX_ABRT == false)
                    {
                        break;
                    }
                    this.ClearAbort(sourceMemoryStreamer, true);
                    if (invalidTimeOut.ElapsedMilliseconds > VAL_COMMON_TIMEOUT)
                    {
                        result = I2CTransferStatus.BusBusyTimeout;
                        break;
                    }

                    this.DelayWait(delayTimeForNextCommand);

                } while (true);

                invalidTimeOut.Stop();
                // A timeout in the abort loop breaks out of the inner loop only; this check
                // carries it out of the outer loop as well.
                if (result != I2CTransferStatus.Success)
                {
                    break;
                }
                I2CStatus status = null;
                this.RetrieveStatus(sourceMemoryStreamer, out status);
                if (status != null)
                {
                    if (status.TransmitFIFONotFull == true)
                    {
                        break;
                    }

                    if (staleTimeOut.ElapsedMilliseconds > VAL_COMMON_TIMEOUT)
                    {
                        result = I2CTransferStatus.BusBusyTimeout;
                        break;
                    }
                    this.DelayWait(delayTimeForNextCommand);
                }
            } while (true);

            return (result);
        }
        /// <summary>
        /// Polls the status register, sleeping between reads, until the master is not active or the
        /// transmit FIFO is completely empty. Either condition ends the wait, so an idle master
        /// with bytes still queued counts as ready. Returns BusBusyTimeout after
        /// VAL_COMMON_TIMEOUT.
        /// </summary>
        protected I2CTransferStatus Wait4BusBusy(Norrano.Win32.YCC.IO.UnsafeMemoryStream sourceMemoryStreamer, int delayTimeForNextCommand)
        {
            I2CTransferStatus result = I2CTransferStatus.ArgumentError;
            System.Diagnostics.Stopwatch stopWatch = null;
            uint uiAddress = VAL_R_I2C_STATUS;
            bool bResult = false;
            I2CStatus sourceTargetstate = null;

            if (sourceMemoryStreamer.MapMemoryLength == 0)
            {
                return (result);
            }
            result = I2CTransferStatus.Success;

            stopWatch = System.Diagnostics.Stopwatch.StartNew();
            do
            {
                sourceTargetstate = new I2CStatus(sourceMemoryStreamer.ReadUInt32(uiAddress, out bResult));
                if ((sourceTargetstate.MasterActivityStatus == false) ||
                     (sourceTargetstate.TransmitFIFOCompletelyEmpty == true))
                {
                    break;
                }

                if (stopWatch.ElapsedMilliseconds > VAL_COMMON_TIMEOUT)
                {
                    result = I2CTransferStatus.BusBusyTimeout;
                    break;
                }
                this.DelayWait(delayTimeForNextCommand);
            } while (true);
            return (result);
        }
        /// <summary>
        /// Wraps one read of the status register in I2CStatus. An empty mapping gives ArgumentError
        /// and a null out value, the only case that yields null, so callers test the out value for
        /// null.
        /// </summary>
        protected I2CTransferStatus RetrieveStatus(Norrano.Win32.YCC.IO.UnsafeMemoryStream sourceMemoryStreamer, out I2CStatus destinationValue)
        {
            I2CTransferStatus result = I2CTransferStatus.ArgumentError;
            uint uiAddress = VAL_R_I2C_STATUS;
            uint uiValue = 0;
            bool bResult = false;
            destinationValue = null;

            if (sourceMemoryStreamer.MapMemoryLength == 0)
            {
                return (result);
            }
            result = I2CTransferStatus.Success;

            uiValue = sourceMemoryStreamer.ReadUInt32(uiAddress, out bResult);
            destinationValue = new I2CStatus(uiValue);
            return (result);
        }

        /// <summary>
        /// Same pattern for the raw interrupt register; callers read TX_ABRT from the returned
        /// object.
        /// </summary>
        protected I2CTransferStatus RetrieveRawInterruptStatus(Norrano.Win32.YCC.IO.UnsafeMemoryStream sourceMemoryStreamer, out I2CRawInterruptStatus destinationValue)
        {
            I2CTransferStatus result = I2CTransferStatus.ArgumentError;
            uint uiAddress = VAL_R_RAW_INTR_STAT;
            uint uiValue = 0;
            bool bResult = false;
            destinationValue = null;

            if (sourceMemoryStreamer.MapMemoryLength == 0)
            {
                return (result);
            }
            result = I2CTransferStatus.Success;

            uiValue = sourceMemoryStreamer.ReadUInt32(uiAddress, out bResult);
            destinationValue = new I2CRawInterruptStatus(uiValue);
            return (result);
        }

        /// <summary>
        /// Same pattern for the transmit FIFO level register; I2cSentByte and I2CFifoBulkDataWrite
        /// wait for this level to reach 0.
        /// </summary>
        protected I2CTransferStatus RetrieveTransmitFIFOLevel(Norrano.Win32.YCC.IO.UnsafeMemoryStream sourceMemoryStreamer, out I2CTransmitFIFOLevel destinationValue)
        {
            I2CTransferStatus result = I2CTransferStatus.ArgumentError;
            uint uiAddress = VAL_R_IC_TXFLR;
            uint uiValue = 0;
            bool bResult = false;
            destinationValue = null;

            if (sourceMemoryStreamer.MapMemoryLength == 0)
            {
                return (result);
            }
            result = I2CTransferStatus.Success;

            uiValue = sourceMemoryStreamer.ReadUInt32(uiAddress, out bResult);
            destinationValue = new I2CTransmitFIFOLevel(uiValue);

            return (result);
        }


        /// <summary>
        /// Polls the receive FIFO level without sleeping until it equals sourceReceiveFIFOLevel. It
        /// returns Success with that level, or BusBusyTimeout after VAL_COMMON_TIMEOUT. A requested
        /// level of 0 returns ArgumentError at once, so this cannot wait for an empty FIFO.
        /// </summary>
        protected I2CTransferStatus WaitReadyReceiveFIFOLevel(UnsafeMemoryStream sourceMemoryStreamer, int sourceReceiveFIFOLevel, out I2CReceiveFIFOLevel destinationValue)
        {
            I2CTransferStatus result = I2CTransferStatus.ArgumentError;
            System.Diagnostics.Stopwatch stopWatch = null;
            destinationValue = null;

            if (sourceReceiveFIFOLevel == 0)
            {
                return (result);
            }

            stopWatch = System.Diagnostics.Stopwatch.StartNew();
            do
            {
                result = this.RetrieveReceiveFIFOLevel(sourceMemoryStreamer, out destinationValue);
                // The test is equality, not at-least: a FIFO that has filled past the requested
                // level keeps the wait going until the level matches or time runs out.
                if (sourceReceiveFIFOLevel == destinationValue.ReceiveFIFOLevel)
                {
                    result = I2CTransferStatus.Success;
                    stopWatch.Stop();
                    return (result);
                }
            } while (stopWatch.ElapsedMilliseconds <= VAL_COMMON_TIMEOUT);
            result = I2CTransferStatus.BusBusyTimeout;
            stopWatch.Stop();
            return (result);
        }

        /// <summary>
        /// Same pattern for the receive FIFO level register, wrapped in I2CReceiveFIFOLevel.
        /// </summary>
        protected I2CTransferStatus RetrieveReceiveFIFOLevel(Norrano.Win32.YCC.IO.UnsafeMemoryStream sourceMemoryStreamer, out I2CReceiveFIFOLevel destinationValue)
        {
            I2CTransferStatus result = I2CTransferStatus.ArgumentError;
            uint uiAddress = VAL_R_IC_RXFLR;
            uint uiValue = 0;
            bool bResult = false;
            destinationValue = null;

            if (sourceMemoryStreamer.MapMemoryLength == 0)
            {
                return (result);
            }
            result = I2CTransferStatus.Success;

            uiValue = sourceMemoryStreamer.ReadUInt32(uiAddress, out bResult);
            destinationValue = new I2CReceiveFIFOLevel(uiValue);
            return (result);
        }
#endregion
    }
}
