/*
 * Drives memory-mapped I2C controllers at six fixed locations. It moves bytes to and from a target
 * device by writing command words into a data-command register and polling the status,
 * raw-interrupt and FIFO-level registers. CreateInstance hands out one cached controller per
 * location. Read and Write take a named system mutex, map that location's register window through
 * UnsafeMemoryStream, reconfigure the controller through TurnOnPower, run one transfer helper and
 * then unmap. Each transfer sets the target address and sends the command byte, then either queues
 * read requests and drains the receive FIFO or queues data bytes, with STOP on the last one.
 * Polling loops give up after VAL_COMMON_TIMEOUT milliseconds, and exceptions raised inside the
 * try blocks of Read and Write become UnknownError.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;
using System.Threading;
using Norrano.ComputerSystemHardware.PCI;
using Norrano.Win32.YCC.IO;

namespace Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C.Amd {
  public class AmdI2cController : II2cController, IDisposable {
    /// <summary>
    /// One cached controller per location, created on first request by CreateInstance and returned
    /// on every later call for the same location. Dispose does not clear these fields, so a
    /// disposed instance is still handed out.
    /// </summary>
    private static AmdI2cController m_instance0 = null;
    private static AmdI2cController m_instance1 = null;
    private static AmdI2cController m_instance2 = null;
    private static AmdI2cController m_instance3 = null;
    private static AmdI2cController m_instance4 = null;
    private static AmdI2cController m_instance5 = null;


    public const uint VAL_CLASS_CODE_REGISTER = 0xC8000;

    /// <summary>
    /// Register offsets (VAL_R_*) inside the mapped window, each followed by the bit masks that
    /// belong to that register. The helpers below pass these offsets straight to UnsafeMemoryStream
    /// reads and writes.
    /// </summary>
    private const uint VAL_R_I2C_CTRL = 0x0;
    private const uint VAL_I2C_SLAVE_DIS = 0x40;
    private const uint VAL_I2C_RESTART_EN = 0x20;
    private const uint VAL_I2C_10BIT_ADDR = 0x10;
    private const uint VAL_I2C_100K = 0x2;
    private const uint VAL_I2C_MASTER = 0x1;

    private const uint VAL_R_I2C_TARGET = 0x4;
    private const uint VAL_START_BYTE = 0x400;
    private const uint VAL_IC_10BIT_ADDR = 0x1000;

    /// <summary>
    /// A word written here is either a data byte in bits 0–7 for the transmit FIFO or
    /// VAL_I2C_DATA_READ, which requests one byte. OR-ing in VAL_I2C_STOP_EN ends the transaction
    /// after that entry. The read helpers read this same offset and keep the low 8 bits as the next
    /// received byte.
    /// </summary>
    private const uint VAL_R_I2C_DATA_CMD = 0x10;
    private const uint VAL_I2C_DATA_READ = 0x100;
    private const uint VAL_I2C_STOP_EN = 0x200;
    private const uint VAL_I2C_RESTART = 0x400;

    private const uint VAL_R_INTR_MASK = 0x30;

    private const uint VAL_R_RAW_INTR_STAT = 0x34;
    private const uint VAL_I2C_TX_ABRT = 0x40;

    private const uint VAL_R_RX_TL = 0x38;

    private const uint VAL_R_TX_TL = 0x3C;

    /// <summary>
    /// ClearAbort clears an abort by reading this offset, not by writing it; the value read is
    /// thrown away.
    /// </summary>
    private const uint VAL_R_CLR_TX_ABRT = 0x54;

    private const uint VAL_R_I2C_ENABLE = 0x6C;
    private const uint VAL_I2C_ENABLE = 0x1;

    private const uint VAL_R_I2C_STATUS = 0x70;
    private const uint VAL_MST_ACTIVITY = 0x20;
    private const uint VAL_RCV_FIFO_FULL = 0x10;
    private const uint VAL_RCV_FIFO_NEMPTY = 0x8;
    private const uint VAL_TMT_FIFO_EMPTY = 0x4;
    private const uint VAL_TMT_FIFO_NFULL = 0x2;
    private const uint VAL_I2C_ACTIVITY = 0x1;

    private const uint VAL_R_IC_TXFLR = 0x74;

    private const uint VAL_R_IC_RXFLR = 0x78;

    private const uint VAL_R_IC_ENABLE_STS = 0x9C;
    private const uint VAL_IC_EN_STAT = 0x1;

    /// <summary>
    /// These are selectors for the send helpers, not register bits. VAL_LAST_BYTE makes them add
    /// VAL_I2C_STOP_EN, and any other value sends the byte without STOP.
    /// </summary>
    private const uint VAL_NOT_LAST_BYTE = 0x1;
    private const uint VAL_LAST_BYTE = 0x2;

    /// <summary>
    /// Millisecond pauses handed to DelayWait between polls while waiting for FIFO room or for the
    /// FIFO to drain.
    /// </summary>
    private const int VAL_FIFO_WRITE_DELAY = 10; // ms
    private const int VAL_FIFO_READ_DELAY = 10; // ms
    private const uint VAL_I2C_DEVICE_ERROR = 0x1;

    private const uint VAL_R_I2C_MMIO_EN = 0x204;

    /// <summary>
    /// VAL_RETRY_COUNT bounds the abort-clearing retries in I2cSentBytePrev2, which counts down
    /// from it through zero, giving 11 attempts. VAL_COMMON_TIMEOUT is compared against
    /// Stopwatch.ElapsedMilliseconds, so each polling loop that uses it gives up after about 8
    /// seconds.
    /// </summary>
    private const int VAL_RETRY_COUNT = 10;
    private const long VAL_COMMON_TIMEOUT = 8000;


    /// <summary>
    /// Builds a controller for one location without touching the hardware. The mutex name embeds
    /// the location's numeric enum value, so a value of 3 gives "I2C3Mutex". The settings are
    /// copied into a fresh object, so the caller's instance is not shared. When the location has no
    /// register window, SDPBaseAddress stays null and Read and Write return DeviceNotExist without
    /// doing anything.
    /// </summary>
    public AmdI2cController(I2CControllerLocation i2cLocation, I2CControlSettings i2cSettings) {
      AmdSDPAddress l_sdpAddress = null;

      this.BaseAddress = null;
      this.Location = i2cLocation;
      this.MutexName = String.Format("I2C{0}Mutex", (int)i2cLocation);
      this.ControlSettings = new I2CControlSettings {
        AddressingMode = i2cSettings.AddressingMode,
        BusSpeed = i2cSettings.BusSpeed
      };

      this.RetrieveBaseAddress(i2cLocation, out l_sdpAddress);
      if (l_sdpAddress == null) { return; }
      this.SDPBaseAddress = (AmdSDPAddress)l_sdpAddress.Clone();
    }

    /// <summary>
    /// Runs the non-disposing path. Dispose(bool) only flips IsDisposed, so finalization releases
    /// nothing.
    /// </summary>
    ~AmdI2cController() {
      this.Dispose(false);
    }

    /// <summary>
    /// Returns the cached controller for i2cLocation and builds it on first use. i2cSettings matter
    /// only on that first call: later calls for the same location get the existing object with its
    /// original settings. A location outside the six listed cases yields null.
    /// </summary>
    public static AmdI2cController CreateInstance(I2CControllerLocation i2cLocation, I2CControlSettings i2cSettings) {
      AmdI2cController l_returnObject = null;

      switch (i2cLocation) {
        case I2CControllerLocation.I2C0:
          if (AmdI2cController.m_instance0 == null) {
            AmdI2cController.m_instance0 = new AmdI2cController(i2cLocation, i2cSettings);
          }
          l_returnObject = AmdI2cController.m_instance0;
          break;
        case I2CControllerLocation.I2C1:
          if (AmdI2cController.m_instance1 == null) {
            AmdI2cController.m_instance1 = new AmdI2cController(i2cLocation, i2cSettings);
          }
          l_returnObject = AmdI2cController.m_instance1;
          break;
        case I2CControllerLocation.I2C2:
          if (AmdI2cController.m_instance2 == null) {
            AmdI2cController.m_instance2 = new AmdI2cController(i2cLocation, i2cSettings);
          }
          l_returnObject = AmdI2cController.m_instance2;
          break;
        case I2CControllerLocation.I2C3:
          if (AmdI2cController.m_instance3 == null) {
            AmdI2cController.m_instance3 = new AmdI2cController(i2cLocation, i2cSettings);
          }
          l_returnObject = AmdI2cController.m_instance3;
          break;
        case I2CControllerLocation.I2C4:
          if (AmdI2cController.m_instance4 == null) {
            AmdI2cController.m_instance4 = new AmdI2cController(i2cLocation, i2cSettings);
          }
          l_returnObject = AmdI2cController.m_instance4;
          break;
        case I2CControllerLocation.I2C5:
          if (AmdI2cController.m_instance5 == null) {
            AmdI2cController.m_instance5 = new AmdI2cController(i2cLocation, i2cSettings);
          }
          l_returnObject = AmdI2cController.m_instance5;
          break;
        default:
          l_returnObject = null;
          break;
      }

      return l_returnObject;
    }


    public PCIBaseAddressEx BaseAddress {
      get;
      set;
    }

    public I2CControllerLocation Location {
      get;
      set;
    }

    public I2CControlSettings ControlSettings {
      get;
      set;
    }

    public string MutexName {
      get;
      set;
    }

    public bool IsDisposed {
      get;
      protected set;
    }

    public AmdSDPAddress SDPBaseAddress {
      get;
      set;
    }

    /// <summary>
    /// Performs one read transaction. It returns DeviceNotExist when no register window is known.
    /// Otherwise it serializes on the named mutex, maps the window, reconfigures the controller
    /// through TurnOnPower, and reads the requested bytes into destinationBufArray through
    /// I2CFifoBulkDataReadPrev. Any exception inside the try becomes UnknownError, and the finally
    /// block unmaps the window and releases the mutex on every path out of the try.
    /// </summary>
    public virtual I2CTransferStatus Read(I2CBulkDataParameter sourceBulkDataParameter, ref List<byte> destinationBufArray) {
      I2CTransferStatus l_transferStatus = I2CTransferStatus.DeviceNotExist;
      UnsafeMemoryStream l_unsafeMemoryStreamer = null;

      bool l_bnewlyCreated = false;
      Mutex l_cpuMutex = null;
      bool l_bMutextownership = false;

      if (this.SDPBaseAddress == null) { return l_transferStatus; }

      // This test is true whenever MutexName is neither null nor empty. Because the mutex is
      // named, every caller using the same name shares it, in this process or another, so only one
      // transfer at a time drives a given controller location.
      if (!String.IsNullOrEmpty(this.MutexName) || !String.IsNullOrWhiteSpace(this.MutexName)) {
        l_cpuMutex = new Mutex(l_bMutextownership, this.MutexName, out l_bnewlyCreated);
        // The ownership flag is false, so this condition always holds and the thread always blocks
        // in WaitOne until it owns the mutex. The finally block depends on that ownership when it
        // calls ReleaseMutex.
        if (!(l_bMutextownership && l_bnewlyCreated)) {
          l_cpuMutex.WaitOne();
        }
      }
      try {
        l_unsafeMemoryStreamer = new UnsafeMemoryStream();
        l_unsafeMemoryStreamer.MountMemory(this.SDPBaseAddress.BaseAddress, this.SDPBaseAddress.MemorySize);

        // Before every transfer, the controller is disabled, reprogrammed from ControlSettings and
        // re-enabled, so register changes made elsewhere between transfers are overwritten. The
        // transfer runs only if this step returns Success.
        l_transferStatus = this.TurnOnPower(l_unsafeMemoryStreamer, true);
        if (l_transferStatus == I2CTransferStatus.Success) {
          l_transferStatus = this.I2CFifoBulkDataReadPrev(l_unsafeMemoryStreamer, sourceBulkDataParameter, ref destinationBufArray);
        }

      } catch (Exception e) {
        l_transferStatus = I2CTransferStatus.UnknownError;
      } finally {
        // The finally block runs after both the normal and the exception path. It unmaps the
        // window, then releases and closes the mutex so the next caller waiting on that name can
        // proceed.
        l_unsafeMemoryStreamer.UnmountMemory();
        l_unsafeMemoryStreamer = null;
        if (l_cpuMutex != null) {
          l_cpuMutex.ReleaseMutex();
          l_cpuMutex.Close();
          l_cpuMutex = null;
        }
      }

      return l_transferStatus;
    }

    /// <summary>
    /// Write mirrors Read with the same mutex, mapping and reconfiguration steps.
    /// I2CFifoBulkDataWrite then sends the command byte, an optional byte count and the first
    /// ByteCount bytes of newBufArray. The same status and cleanup rules apply.
    /// </summary>
    public virtual I2CTransferStatus Write(I2CBulkDataParameter sourceBulkDataParameter, List<byte> newBufArray) {
      I2CTransferStatus l_transferStatus = I2CTransferStatus.DeviceNotExist;
      UnsafeMemoryStream l_unsafeMemoryStreamer = null;

      bool l_bnewlyCreated = false;
      Mutex l_cpuMutex = null;
      bool l_bMutextownership = false;

      if (this.SDPBaseAddress == null) { return l_transferStatus; }

      if (!String.IsNullOrEmpty(this.MutexName) || !String.IsNullOrWhiteSpace(this.MutexName)) {
        l_cpuMutex = new Mutex(l_bMutextownership, this.MutexName, out l_bnewlyCreated);
        if (!(l_bMutextownership && l_bnewlyCreated)) {
          l_cpuMutex.WaitOne();
        }
      }
      try {
        l_unsafeMemoryStreamer = new UnsafeMemoryStream();
        l_unsafeMemoryStreamer.MountMemory(this.SDPBaseAddress.BaseAddress, this.SDPBaseAddress.MemorySize);

        l_transferStatus = this.TurnOnPower(l_unsafeMemoryStreamer, true);
        if (l_transferStatus == I2CTransferStatus.Success) {
          l_transferStatus = this.I2CFifoBulkDataWrite(l_unsafeMemoryStreamer, sourceBulkDataParameter, newBufArray);
        }

      } catch (Exception e) {
        l_transferStatus = I2CTransferStatus.UnknownError;
      } finally {
        l_unsafeMemoryStreamer.UnmountMemory();
        if (l_cpuMutex != null) {
          l_cpuMutex.ReleaseMutex();
          l_cpuMutex.Close();
          l_cpuMutex = null;
        }
      }

      return l_transferStatus;
    }


    /// <summary>
    /// Marks the object disposed and suppresses finalization. No mapping is held between calls,
    /// because Read and Write map and unmap the window on every call.
    /// </summary>
    public void Dispose() {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Only sets IsDisposed; Read and Write do not check that flag.
    /// </summary>
    protected virtual void Dispose(bool bDisposing) {
      string l_method_name = String.Format("The Dispose({0}) method.", bDisposing);
      bool l_bAlready = this.IsDisposed;

      this.IsDisposed = true;
    }

    /// <summary>
    /// Blocks the calling thread for IoDelay milliseconds; every polling pause in this class goes
    /// through here.
    /// </summary>
    protected void DelayWait(int IoDelay) {
      Thread.Sleep(IoDelay);
    }

    /// <summary>
    /// Maps each of the six locations to a fixed physical base address and pairs it with a
    /// 0x200-byte (512-byte) window. That window covers the register offsets up to
    /// VAL_R_IC_ENABLE_STS (0x9C) that the transfer paths touch. Any other location leaves
    /// destinationAddress null, which the constructor treats as having no controller.
    /// </summary>
    protected void RetrieveBaseAddress(I2CControllerLocation sourceLocation, out AmdSDPAddress destinationAddress) {
      uint l_base_address = 0x0;
      uint l_base_memory_length = 0x200;

      destinationAddress = null;
      switch (sourceLocation) {
        case I2CControllerLocation.I2C0:
          l_base_address = 0xFEDC2000;
          break;
        case I2CControllerLocation.I2C1:
          l_base_address = 0xFEDC3000;
          break;
        case I2CControllerLocation.I2C2:
          l_base_address = 0xFEDC4000;
          break;
        case I2CControllerLocation.I2C3:
          l_base_address = 0xFEDC5000;
          break;
        case I2CControllerLocation.I2C4:
          l_base_address = 0xFEDC6000;
          break;
        case I2CControllerLocation.I2C5:
          l_base_address = 0xFEDCB000;
          break;
        default:
          l_base_address = 0;
          break;
      }

      if (l_base_address != 0x0) {
        destinationAddress = new AmdSDPAddress {
          BaseAddress = l_base_address,
          MemorySize = l_base_memory_length
        };
      }

      return;
    }

    /// <summary>
    /// Ignores bTurnOnPower: it always runs the full InitI2CConfigure sequence with the stored
    /// ControlSettings and returns that status.
    /// </summary>
    protected virtual I2CTransferStatus TurnOnPower(UnsafeMemoryStream sourceMemoryStreamer, Boolean bTurnOnPower) {
      I2CTransferStatus l_transferStatus = I2CTransferStatus.Success;

      l_transferStatus = InitI2CConfigure(sourceMemoryStreamer, this.ControlSettings);

      return l_transferStatus;
    }

    /// <summary>
    /// Returns Success without reading or writing any register, whatever bEnable is.
    /// </summary>
    protected I2CTransferStatus EnableMMIODecode(UnsafeMemoryStream sourceMemoryStreamer, Boolean bEnable) {
      I2CTransferStatus l_returnValue = I2CTransferStatus.Success;

      return l_returnValue;
    }

    /// <summary>
    /// Reports a register value of 0 and decode as enabled without touching the hardware, and
    /// returns the status whose numeric value is 0.
    /// </summary>
    protected I2CTransferStatus CheckEnableMMIODecode(UnsafeMemoryStream sourceMemoryStreamer, out uint pRegisterValue, out bool pbEnable) {
      int l_returnValue = 0;

      pRegisterValue = 0;
      pbEnable = true;

      return (I2CTransferStatus)l_returnValue;
    }

    /// <summary>
    /// Configuration runs with the controller disabled. The finally block re-enables it on every
    /// exit, including the early return when InitI2CAddressing fails and the exception path. The
    /// result of EnableController is not checked, so an enable timeout here does not change the
    /// returned status.
    /// </summary>
    protected I2CTransferStatus InitI2CConfigure(UnsafeMemoryStream sourceMemoryStreamer, I2CControlSettings sourceControlSettings) {
      I2CTransferStatus l_transferStatus = I2CTransferStatus.Success;

      try {
        this.EnableController(sourceMemoryStreamer, false);

        l_transferStatus = this.InitI2CAddressing(sourceMemoryStreamer, sourceControlSettings.AddressingMode);
        if (l_transferStatus != I2CTransferStatus.Success) { return l_transferStatus; }

        l_transferStatus = this.InitI2CControl(sourceMemoryStreamer, sourceControlSettings.BusSpeed);
      } catch (Exception e) {
        l_transferStatus = I2CTransferStatus.UnknownError;
      } finally {
        this.EnableController(sourceMemoryStreamer, true);
      }

      return l_transferStatus;
    }

    /// <summary>
    /// Zeroes the interrupt mask and the receive and transmit threshold registers. It then builds
    /// the desired control word from the seed value given to I2CControl, with Speed replaced by
    /// sourceBusSpeed. The control register is rewritten only when its current raw value differs,
    /// so a repeat call with the same speed writes nothing there. A failed write gives
    /// UnknownError.
    /// </summary>
    protected I2CTransferStatus InitI2CControl(UnsafeMemoryStream sourceMemoryStreamer, I2CBusSpeed sourceBusSpeed) {
      I2CTransferStatus l_transferStatus = I2CTransferStatus.Success;

      uint l_memoryAddress = VAL_R_I2C_CTRL;
      uint l_control_value = 0;
      bool l_status = false;
      I2CControl l_newControl = null;

      try {
        sourceMemoryStreamer.WriteUInt32(VAL_R_INTR_MASK, 0);
        sourceMemoryStreamer.WriteUInt32(VAL_R_RX_TL, 0);
        sourceMemoryStreamer.WriteUInt32(VAL_R_TX_TL, 0);

        l_newControl = new I2CControl(99);
        if (l_newControl.Speed != sourceBusSpeed) {
          l_newControl.Speed = sourceBusSpeed;
        }

        I2CControl l_currentControl = new I2CControl(sourceMemoryStreamer.ReadUInt32(l_memoryAddress, out l_status));
        if (l_currentControl.RawValue != l_newControl.RawValue) {
          l_control_value = l_newControl.RawValue;
          l_status = sourceMemoryStreamer.WriteUInt32(l_memoryAddress, l_control_value);
          if (!l_status) {
            l_transferStatus = I2CTransferStatus.UnknownError;
          }
        }
      } catch (Exception e) {
        l_transferStatus = I2CTransferStatus.UnknownError;
      }

      return l_transferStatus;
    }

    /// <summary>
    /// Returns Success without writing anything, so the AddressingMode setting has no effect on the
    /// hardware.
    /// </summary>
    protected I2CTransferStatus InitI2CAddressing(UnsafeMemoryStream sourceMemoryStreamer,
                                                  I2CBitAddressingModes sourceAddressingMode) {
      I2CTransferStatus l_transferStatus = I2CTransferStatus.Success;

      return l_transferStatus;
    }

    /// <summary>
    /// Two-phase read. After addressing the device and sending the command byte, the first loop
    /// queues ByteCount read requests whenever the receive FIFO is not completely full, with STOP
    /// on the last one. The second loop collects bytes as they appear. Both loops poll without a
    /// pause or a timeout and exit only when their counts are reached. A null list or an unmapped
    /// window gives ArgumentError.
    /// </summary>
    protected I2CTransferStatus I2CBulkDataRead(UnsafeMemoryStream sourceMemoryStreamer, I2CBulkDataParameter sourceBulkDataParameter, ref List<byte> destinationBufArray) {
      I2CTransferStatus l_transferStatus = I2CTransferStatus.ArgumentError;

      uint l_command_Memory_Address = VAL_R_I2C_DATA_CMD;
      uint l_command = 0x0;
      byte l_newData = 0; ;
      bool l_status = false;
      uint l_i = 0x0;

      uint l_needToSentBytes = 0x0;

      if (destinationBufArray == null) { return l_transferStatus; }
      // Earlier contents of destinationBufArray are discarded, so the list holds only this
      // transfer's bytes.
      if (destinationBufArray.Count > 0) { destinationBufArray.Clear(); }

      if (sourceMemoryStreamer.MapMemoryLength == 0) { return l_transferStatus; }

      // In SendByteCount mode the first byte received is treated as a count byte.
      // l_needToSentBytes marks that this byte has not yet been handled.
      if (sourceBulkDataParameter.DeviceWithByteCount == I2CDeviceByteCountTypes.SendByteCount) {
        l_needToSentBytes = 0x1;
      }

      l_transferStatus = this.SetI2cDeviceAddress(sourceMemoryStreamer, sourceBulkDataParameter.SlaveAddress);
      if (l_transferStatus != I2CTransferStatus.Success) { return l_transferStatus; }
      // The command byte goes out without STOP, so the read requests that follow continue the same
      // transaction.
      l_transferStatus = I2cSentByte(sourceMemoryStreamer, sourceBulkDataParameter.Command, VAL_NOT_LAST_BYTE);
      if (l_transferStatus != I2CTransferStatus.Success) { return l_transferStatus; }

      while (l_i < sourceBulkDataParameter.ByteCount) {
        I2CStatus l_i2cStatus = null;
        this.RetrieveStatus(sourceMemoryStreamer, out l_i2cStatus);

        if ((l_i2cStatus != null) && (!l_i2cStatus.ReceiveFIFOCompletelyFull)) {
          l_command = VAL_I2C_DATA_READ;
          // ByteCount - 1 is unsigned. With ByteCount 3, the request made at l_i 2 gets STOP. When
          // ByteCount is 0 the loop body never runs, so the wrapped value is never compared.
          if (l_i == (sourceBulkDataParameter.ByteCount - 1)) {
            l_command |= VAL_I2C_STOP_EN;
          }
          sourceMemoryStreamer.WriteUInt32(l_command_Memory_Address, l_command);
          l_i++;
        }
      }

      l_i = 0;
      while (l_i < sourceBulkDataParameter.ByteCount) {
        I2CStatus l_i2cStatus = null;
        this.RetrieveStatus(sourceMemoryStreamer, out l_i2cStatus);

        if ((l_i2cStatus != null) && (l_i2cStatus.ReceiveFIFONotEmpty)) {
          l_command = sourceMemoryStreamer.ReadUInt32(l_command_Memory_Address, out l_status);
          l_newData = (byte)(l_command & 0x00FF);
          destinationBufArray.Add(l_newData);

          // In SendByteCount mode the first byte read is kept at index 0 of the list but does not
          // advance l_i.
          if ((l_i == 0) && (l_needToSentBytes == 0x1)) {
            l_needToSentBytes = 0x0;
          } else {
            l_i++;
          }
        }
      }

      return l_transferStatus;
    }

    /// <summary>
    /// Interleaved read. Each outer pass first checks the raw interrupt register and stops with
    /// DeviceError, after a forced ClearAbort, when an abort is flagged or the register cannot be
    /// read. It then makes up to 10 status polls 10 ms apart. It takes one byte as soon as the
    /// receive FIFO has data, and otherwise writes another read request whenever the transmit FIFO
    /// has room.
    /// </summary>
    protected I2CTransferStatus I2CBulkDataReadPrev(UnsafeMemoryStream sourceMemoryStreamer, I2CBulkDataParameter sourceBulkDataParameter, ref List<byte> destinationBufArray) {
      I2CTransferStatus l_transferStatus = I2CTransferStatus.ArgumentError;

      uint l_command_Memory_Address = VAL_R_I2C_DATA_CMD;
      uint l_command = 0x0;
      byte l_newData = 0; ;
      bool l_status = false;
      uint l_i = 0x0;

      uint l_needToSentBytes = 0x0;

      if (destinationBufArray == null) { return l_transferStatus; }
      if (destinationBufArray.Count > 0) { destinationBufArray.Clear(); }

      if (sourceMemoryStreamer.MapMemoryLength == 0) { return l_transferStatus; }

      if (sourceBulkDataParameter.DeviceWithByteCount == I2CDeviceByteCountTypes.SendByteCount) {
        l_needToSentBytes = 0x1;
      }

      l_transferStatus = this.SetI2cDeviceAddress(sourceMemoryStreamer, sourceBulkDataParameter.SlaveAddress);
      if (l_transferStatus != I2CTransferStatus.Success) { return l_transferStatus; }
      l_transferStatus = I2cSentByte(sourceMemoryStreamer, sourceBulkDataParameter.Command, VAL_NOT_LAST_BYTE);
      if (l_transferStatus != I2CTransferStatus.Success) { return l_transferStatus; }

      while (l_i < sourceBulkDataParameter.ByteCount) {
        I2CRawInterruptStatus l_i2cRawInterruptStatus = null;
        this.RetrieveRawInterruptStatus(sourceMemoryStreamer, out l_i2cRawInterruptStatus);
        if ((l_i2cRawInterruptStatus == null) || (l_i2cRawInterruptStatus.TX_ABRT)) {
          this.ClearAbort(sourceMemoryStreamer, true);
          l_transferStatus = I2CTransferStatus.DeviceError;
          break;
        }

        for (int i = 0; i < 10; i++) {
          I2CStatus l_i2cStatus = null;
          this.RetrieveStatus(sourceMemoryStreamer, out l_i2cStatus);

          if (l_i2cStatus != null) {
            if (l_i2cStatus.ReceiveFIFONotEmpty) {
              l_command = sourceMemoryStreamer.ReadUInt32(l_command_Memory_Address, out l_status);
              l_newData = (byte)(l_command & 0x00FF);
              destinationBufArray.Add(l_newData);
              l_i++;

              // In SendByteCount mode the first byte is counted and then uncounted, so it stays in
              // the list at index 0 while l_i returns to 0, and the data bytes follow it.
              if ((l_i == 0x1) && (l_needToSentBytes == 0x1)) {
                l_needToSentBytes = 0x0;
                l_i--;
              }
              break;
            } else if (l_i2cStatus.TransmitFIFONotFull) {
              l_command = VAL_I2C_DATA_READ;
              // STOP goes on requests made while l_i equals ByteCount - 1, that is, while the last
              // expected byte has not yet been read.
              if (l_i == (sourceBulkDataParameter.ByteCount - 1)) {
                l_command |= VAL_I2C_STOP_EN;
              }
              sourceMemoryStreamer.WriteUInt32(l_command_Memory_Address, l_command);
            }
            this.DelayWait(VAL_FIFO_READ_DELAY);
          }
        }
      }

      return l_transferStatus;
    }

    /// <summary>
    /// Sends the command byte, then the byte count when DeviceWithByteCount is SendByteCount, then
    /// the first ByteCount bytes of newBufArray. Each byte goes through I2cSentByte, which waits
    /// for the transmit FIFO to drain before returning. newBufArray must hold at least ByteCount
    /// entries, or indexing it throws ArgumentOutOfRangeException. An empty list or an unmapped
    /// window gives ArgumentError.
    /// </summary>
    protected I2CTransferStatus I2CBulkDataWrite(UnsafeMemoryStream sourceMemoryStreamer, I2CBulkDataParameter sourceBulkDataParameter, List<byte> newBufArray) {
      I2CTransferStatus l_transferStatus = I2CTransferStatus.ArgumentError;
      uint l_i = 0x0;

      if (newBufArray.Count == 0x0) { return l_transferStatus; }
      if (sourceMemoryStreamer.MapMemoryLength == 0x0) { return l_transferStatus; }

      l_transferStatus = this.SetI2cDeviceAddress(sourceMemoryStreamer, sourceBulkDataParameter.SlaveAddress);
      if (l_transferStatus != I2CTransferStatus.Success) { return l_transferStatus; }
      l_transferStatus = I2cSentByte(sourceMemoryStreamer, sourceBulkDataParameter.Command, VAL_NOT_LAST_BYTE);
      if (l_transferStatus != I2CTransferStatus.Success) { return l_transferStatus; }

      if (sourceBulkDataParameter.DeviceWithByteCount == I2CDeviceByteCountTypes.SendByteCount) {
        // The status of this count byte is discarded, so a failure here does not stop the data
        // bytes.
        this.I2cSentByte(sourceMemoryStreamer, sourceBulkDataParameter.ByteCount, VAL_NOT_LAST_BYTE);
      }

      // This is the index of the byte that gets STOP: with ByteCount 3, bytes 0 and 1 go without
      // STOP and byte 2 goes with it. For ByteCount 0 the subtraction wraps the unsigned value,
      // but the loop does not run and the command byte's status is returned.
      l_i = sourceBulkDataParameter.ByteCount - 1;
      for (int i = 0; i < sourceBulkDataParameter.ByteCount; i++) {
        if (i == l_i) {
          l_transferStatus = I2cSentByte(sourceMemoryStreamer, newBufArray[i], VAL_LAST_BYTE);
        } else {
          l_transferStatus = I2cSentByte(sourceMemoryStreamer, newBufArray[i], VAL_NOT_LAST_BYTE);
        }

        if (l_transferStatus != I2CTransferStatus.Success) { break; }
      }


      return l_transferStatus;
    }

    /// <summary>
    /// Single-loop read. Every pass writes a read request, with STOP while l_i equals l_end_index,
    /// then takes a byte if the receive FIFO has one, so requests are written whether or not a byte
    /// arrived. The total includes one extra byte in SendByteCount mode: ByteCount 4 gives
    /// l_total_data 5 and l_end_index 4. The loop stops on a null status or, after
    /// VAL_COMMON_TIMEOUT, with BusBusyTimeout.
    /// </summary>
    protected I2CTransferStatus I2CFifoBulkDataRead(UnsafeMemoryStream sourceMemoryStreamer, I2CBulkDataParameter sourceBulkDataParameter, ref List<byte> destinationBufArray) {
      I2CTransferStatus l_transferStatus = I2CTransferStatus.ArgumentError;

      uint l_command_Memory_Address = VAL_R_I2C_DATA_CMD;
      uint l_command = 0x0;
      byte l_newData = 0; ;
      bool l_status = false;
      uint l_i = 0x0;

      uint l_needToSentBytes = 0x0;

      uint l_total_data = 0x0;
      I2CStatus l_i2cStatus = null;
      uint l_end_index = 0x0;
      Stopwatch l_stopWatch = null;

      if (destinationBufArray == null) { return l_transferStatus; }
      if (destinationBufArray.Count > 0) { destinationBufArray.Clear(); }

      l_total_data = sourceBulkDataParameter.ByteCount;
      if (sourceBulkDataParameter.DeviceWithByteCount == I2CDeviceByteCountTypes.SendByteCount) {
        l_needToSentBytes = 0x1;
        l_total_data++;
      }

      l_transferStatus = this.SetI2cDeviceAddress(sourceMemoryStreamer, sourceBulkDataParameter.SlaveAddress);
      if (l_transferStatus != I2CTransferStatus.Success) { return l_transferStatus; }
      l_transferStatus = I2cSentByte(sourceMemoryStreamer, sourceBulkDataParameter.Command, VAL_NOT_LAST_BYTE);
      if (l_transferStatus != I2CTransferStatus.Success) { return l_transferStatus; }

      // This guards the unsigned subtraction: with l_total_data 0 the end index stays 0 and the
      // loop below never runs.
      if (l_total_data > 0) {
        l_end_index = l_total_data - 1;
      }

      l_stopWatch = Stopwatch.StartNew();
      while (l_i < l_total_data) {
        l_command = VAL_I2C_DATA_READ;
        if (l_i == l_end_index) {
          l_command |= VAL_I2C_STOP_EN;
        }
        sourceMemoryStreamer.WriteUInt32(l_command_Memory_Address, l_command);
        l_transferStatus = this.RetrieveStatus(sourceMemoryStreamer, out l_i2cStatus);
        if (l_i2cStatus == null) { break; }
        if (l_i2cStatus.ReceiveFIFONotEmpty) {
          l_command = sourceMemoryStreamer.ReadUInt32(l_command_Memory_Address, out l_status);
          l_newData = (byte)(l_command & 0x00FF);
          destinationBufArray.Add(l_newData);

          // In SendByteCount mode the first byte is kept in the list without advancing l_i.
          if ((l_i == 0x0) && (l_needToSentBytes == 0x1)) {
            l_needToSentBytes = 0x0;
          } else {
            l_i++;
          }
        }

        if (l_stopWatch.ElapsedMilliseconds > VAL_COMMON_TIMEOUT) {
          l_transferStatus = I2CTransferStatus.BusBusyTimeout;
          break;
        }
      }

      return l_transferStatus;
    }

    /// <summary>
    /// This is the read path used by Read. It requests l_total_data reads, which is ByteCount plus
    /// one when a count byte comes first, and on success leaves exactly ByteCount data bytes in
    /// destinationBufArray, with the count byte dropped. Each phase gets its own VAL_COMMON_TIMEOUT
    /// budget, because the stopwatch is restarted between them. An unmapped window makes the status
    /// read yield null, which ends phase one and returns ArgumentError.
    /// </summary>
    protected I2CTransferStatus I2CFifoBulkDataReadPrev(UnsafeMemoryStream sourceMemoryStreamer, I2CBulkDataParameter sourceBulkDataParameter, ref List<byte> destinationBufArray) {
      I2CTransferStatus l_transferStatus = I2CTransferStatus.ArgumentError;

      uint l_command_Memory_Address = VAL_R_I2C_DATA_CMD;
      uint l_command = 0x0;
      byte l_newData = 0; ;
      bool l_status = false;
      int l_i = 0x0;
      int l_received = 0x0;

      uint l_needToSentBytes = 0x0;

      uint l_total_data = 0x0;
      I2CStatus l_i2cStatus = null;
      I2CReceiveFIFOLevel l_i2cReceiveFIFOLevel = null;
      uint l_end_index = 0x0;
      Stopwatch l_stopWatch = null;

      if (destinationBufArray == null) { return l_transferStatus; }
      if (destinationBufArray.Count > 0) { destinationBufArray.Clear(); }

      l_total_data = sourceBulkDataParameter.ByteCount;
      if (sourceBulkDataParameter.DeviceWithByteCount == I2CDeviceByteCountTypes.SendByteCount) {
        l_needToSentBytes = 0x1;
        l_total_data++;
      }

      l_transferStatus = this.SetI2cDeviceAddress(sourceMemoryStreamer, sourceBulkDataParameter.SlaveAddress);
      if (l_transferStatus != I2CTransferStatus.Success) { return l_transferStatus; }
      l_transferStatus = I2cSentByte(sourceMemoryStreamer, sourceBulkDataParameter.Command, VAL_NOT_LAST_BYTE);
      if (l_transferStatus != I2CTransferStatus.Success) { return l_transferStatus; }

      l_stopWatch = Stopwatch.StartNew();
      l_transferStatus = I2CTransferStatus.Success;
      // This guards the unsigned subtraction, so a zero total leaves l_end_index at 0 and skips
      // the loop.
      if (l_total_data > 0x0) {
        l_end_index = l_total_data - 1;
      }
      while (l_i < l_total_data) {
        l_transferStatus = this.RetrieveStatus(sourceMemoryStreamer, out l_i2cStatus);
        if (l_i2cStatus == null) { break; }

        // Phase one queues read commands, as many as the transmit FIFO has room for, and drains
        // bytes that already arrived, so a full receive FIFO cannot stall it; the second loop
        // drains the rest. The command at l_end_index carries STOP, so the controller ends the
        // transaction after the last byte.
        if (l_i2cStatus.ReceiveFIFONotEmpty && (l_received < sourceBulkDataParameter.ByteCount)) {
          // Bytes are taken only until ByteCount data bytes are held. In SendByteCount mode the
          // first byte is the count: it is read and dropped without being stored or counted.
          l_newData = (byte)(sourceMemoryStreamer.ReadUInt32(l_command_Memory_Address, out l_status) & 0x00FF);
          if (l_needToSentBytes == 0x1) {
            l_needToSentBytes = 0x0;
          } else {
            destinationBufArray.Add(l_newData);
            l_received++;
          }
        }
        // Here l_i counts queued requests, not bytes. With ByteCount 2 and SendByteCount, three
        // requests go out, and the third, at l_end_index 2, carries STOP.
        if (l_i2cStatus.TransmitFIFONotFull) {
          l_command = VAL_I2C_DATA_READ;
          if (l_i == l_end_index) {
            l_command |= VAL_I2C_STOP_EN;
          }
          sourceMemoryStreamer.WriteUInt32(l_command_Memory_Address, l_command);
          l_i++;
        }

        if (l_stopWatch.ElapsedMilliseconds > VAL_COMMON_TIMEOUT) {
          l_transferStatus = I2CTransferStatus.BusBusyTimeout;
          break;
        }
      }

      // A failed or timed-out command phase returns before the rest is drained, so the list holds
      // only the bytes that arrived during it.
      if (l_transferStatus != I2CTransferStatus.Success) { return l_transferStatus; }

      this.RetrieveReceiveFIFOLevel(sourceMemoryStreamer, out l_i2cReceiveFIFOLevel);

      int l_read_loops = 0;
      // Phase two resumes from the number of data bytes already stored and runs until ByteCount
      // are stored, under a freshly restarted stopwatch.
      l_i = l_received;
      l_command_Memory_Address = VAL_R_I2C_DATA_CMD;
      l_stopWatch.Restart();
      while (l_i < sourceBulkDataParameter.ByteCount) {
        this.RetrieveStatus(sourceMemoryStreamer, out l_i2cStatus);

        if ((l_i2cStatus != null) && (l_i2cStatus.ReceiveFIFONotEmpty)) {
          l_command = sourceMemoryStreamer.ReadUInt32(l_command_Memory_Address, out l_status);
          l_newData = (byte)(l_command & 0x00FF);
          destinationBufArray.Add(l_newData);

          // This branch is reached only if the count byte did not arrive during phase one. The
          // list is still empty then, so the count byte is appended and removed again at index 0.
          // l_i stays 0, so a data byte still fills index 0.
          if ((l_i == 0x0) && (l_needToSentBytes == 0x1)) {
            l_needToSentBytes = 0x0;
            destinationBufArray.RemoveAt(0);
            l_read_loops++;
          } else {
            l_read_loops++;
            l_i++;
          }
        }

        if (l_stopWatch.ElapsedMilliseconds > VAL_COMMON_TIMEOUT) {
          l_stopWatch.Stop();
          l_transferStatus = I2CTransferStatus.BusBusyTimeout;
          break;
        }
      }

      return l_transferStatus;
    }

    /// <summary>
    /// This is the write path used by Write. It refuses to start unless the transmit FIFO is
    /// completely empty, returning BusBusyTimeout at once instead of waiting. The command byte goes
    /// through I2cSentByte, which waits until it has left the FIFO. The optional count byte and the
    /// data bytes go through I2cSentFifo, which only waits for room, so they are queued back to
    /// back. A final loop polls every 10 ms until the FIFO level reads 0.
    /// </summary>
    protected I2CTransferStatus I2CFifoBulkDataWrite(UnsafeMemoryStream sourceMemoryStreamer, I2CBulkDataParameter sourceBulkDataParameter, List<byte> newBufArray) {
      I2CTransferStatus l_transferStatus = I2CTransferStatus.ArgumentError;

      I2CStatus l_i2cStatus = null;
      I2CRawInterruptStatus l_i2cRawInterruptStatus = null;
      I2CTransmitFIFOLevel l_i2cTransmitFIFOLevel;

      int l_index = 0;
      uint l_sentByteType = 0x0;

      Stopwatch l_stopWatch = null;

      if (newBufArray.Count == 0x0) { return l_transferStatus; }
      if (sourceMemoryStreamer.MapMemoryLength == 0x0) { return l_transferStatus; }
      if (newBufArray.Count == 0x0) { return l_transferStatus; }

      l_transferStatus = I2CTransferStatus.UnknownError;
      this.RetrieveStatus(sourceMemoryStreamer, out l_i2cStatus);
      if (l_i2cStatus == null) { return l_transferStatus; }
      if (!l_i2cStatus.TransmitFIFOCompletelyEmpty) {
        l_transferStatus = I2CTransferStatus.BusBusyTimeout;
        return l_transferStatus;
      }

      l_transferStatus = this.SetI2cDeviceAddress(sourceMemoryStreamer, sourceBulkDataParameter.SlaveAddress);
      if (l_transferStatus != I2CTransferStatus.Success) { return l_transferStatus; }
      l_transferStatus = I2cSentByte(sourceMemoryStreamer, sourceBulkDataParameter.Command, VAL_NOT_LAST_BYTE);
      if (l_transferStatus != I2CTransferStatus.Success) { return l_transferStatus; }

      if (sourceBulkDataParameter.DeviceWithByteCount == I2CDeviceByteCountTypes.SendByteCount) {
        l_transferStatus = this.I2cSentFifo(sourceMemoryStreamer, sourceBulkDataParameter.ByteCount, VAL_NOT_LAST_BYTE);
        if (l_transferStatus != I2CTransferStatus.Success) { return l_transferStatus; }
      }

      // With ByteCount 2, byte 0 is sent without STOP and byte 1 with it.
      l_index = (int)(sourceBulkDataParameter.ByteCount - 1);
      for (int i = 0; i < sourceBulkDataParameter.ByteCount; i++) {
        if (i == l_index) {
          l_sentByteType = VAL_LAST_BYTE;
        } else {
          l_sentByteType = VAL_NOT_LAST_BYTE;
        }
        l_transferStatus = this.I2cSentFifo(sourceMemoryStreamer, newBufArray[i], l_sentByteType);
        if (l_transferStatus != I2CTransferStatus.Success) { return l_transferStatus; }
      }

      l_stopWatch = Stopwatch.StartNew();
      while (true) {
        this.RetrieveRawInterruptStatus(sourceMemoryStreamer, out l_i2cRawInterruptStatus);
        // An abort here ends the wait with DeviceError; unlike I2cSentFifo, this loop does not
        // clear the abort bit.
        if ((l_i2cRawInterruptStatus == null) || (l_i2cRawInterruptStatus.TX_ABRT)) {
          l_transferStatus = I2CTransferStatus.DeviceError;
          break;
        }

        RetrieveTransmitFIFOLevel(sourceMemoryStreamer, out l_i2cTransmitFIFOLevel);
        if (l_i2cTransmitFIFOLevel == null) {
          l_transferStatus = I2CTransferStatus.DeviceError;
          break;
        }
        // A transmit FIFO level of 0 means every queued byte has left the FIFO. Once bytes are
        // queued, this is the only way the method returns Success.
        if (l_i2cTransmitFIFOLevel.TransmitFIFOLevel == 0x0) {
          l_transferStatus = I2CTransferStatus.Success;
          break;
        }

        if (l_stopWatch.ElapsedMilliseconds > VAL_COMMON_TIMEOUT) {
          l_transferStatus = I2CTransferStatus.BusBusyTimeout;
          break;
        }

        this.DelayWait(VAL_FIFO_WRITE_DELAY);
      }

      return l_transferStatus;
    }

    /// <summary>
    /// Queues one byte without waiting for it to be sent. It polls until the transmit FIFO has
    /// room. It fails with DeviceError, after a forced ClearAbort, if an abort is flagged or the
    /// raw status cannot be read, and with BusBusyTimeout after VAL_COMMON_TIMEOUT. The written
    /// word keeps only the low 8 bits of sourceData and adds STOP for VAL_LAST_BYTE: 0x1A5 with
    /// VAL_LAST_BYTE becomes 0x2A5.
    /// </summary>
    protected I2CTransferStatus I2cSentFifo(UnsafeMemoryStream sourceMemoryStreamer, uint sourceData, uint sourceNeedStopBit) {
      I2CStatus l_i2cStatus = null;

      uint l_memoryAddress = VAL_R_I2C_DATA_CMD;
      uint l_data = 0x0;
      Stopwatch l_stopWatch = Stopwatch.StartNew();

      while (true) {
        I2CRawInterruptStatus l_i2cRawInterruptStatus = null;
        this.RetrieveRawInterruptStatus(sourceMemoryStreamer, out l_i2cRawInterruptStatus);
        if ((l_i2cRawInterruptStatus == null) || (l_i2cRawInterruptStatus.TX_ABRT)) {
          this.ClearAbort(sourceMemoryStreamer, true);
          return I2CTransferStatus.DeviceError;
        }

        this.RetrieveStatus(sourceMemoryStreamer, out l_i2cStatus);
        if (l_i2cStatus != null) {
          if (l_i2cStatus.TransmitFIFONotFull) { break; }
          if (l_stopWatch.ElapsedMilliseconds > VAL_COMMON_TIMEOUT) { return I2CTransferStatus.BusBusyTimeout; }
          this.DelayWait(VAL_FIFO_WRITE_DELAY);
        }
      }

      l_data = sourceData & 0xFF;
      if (sourceNeedStopBit == VAL_LAST_BYTE) {
        l_data |= VAL_I2C_STOP_EN;
      }
      if (!sourceMemoryStreamer.WriteUInt32(l_memoryAddress, l_data)) { return I2CTransferStatus.DeviceError; }
      return I2CTransferStatus.Success;
    }

    /// <summary>
    /// Writes 1 or 0 to the enable register, then polls the enable-status register 10 ms apart
    /// until it reports the requested state. Returns false for an unmapped window, a failed write
    /// or a timeout. If the status register cannot be read, the loop stops early and the method
    /// still returns true.
    /// </summary>
    protected bool EnableController(UnsafeMemoryStream sourceMemoryStreamer, bool bEnable) {
      bool l_bReturnValue = false;

      uint l_command_Memory_Address = VAL_R_I2C_ENABLE;
      uint l_command = 0x0;
      bool l_status = false;
      I2CTransferStatus l_transferStatus = I2CTransferStatus.Success;
      Stopwatch l_stopWatch = null;

      if (sourceMemoryStreamer.MapMemoryLength == 0x0) { return l_bReturnValue; }
      l_command = (uint)((bEnable) ? 1 : 0);

      if (!sourceMemoryStreamer.WriteUInt32(l_command_Memory_Address, l_command)) { return l_bReturnValue; }

      l_stopWatch = Stopwatch.StartNew();
      while (true) {
        if (!CheckEnableController(sourceMemoryStreamer, out l_status)) { break; }

        if (bEnable == l_status) { break; }

        if (l_stopWatch.ElapsedMilliseconds > VAL_COMMON_TIMEOUT) {
          l_transferStatus = I2CTransferStatus.BusBusyTimeout;
          break;
        }
        this.DelayWait(VAL_FIFO_WRITE_DELAY);
      }

      l_bReturnValue = (l_transferStatus == I2CTransferStatus.Success);

      return l_bReturnValue;
    }

    /// <summary>
    /// Returns false when the window is unmapped or the read fails, leaving pbEnable false.
    /// Otherwise pbEnable carries the enable bit decoded by I2CEnableStatus.
    /// </summary>
    protected bool CheckEnableController(UnsafeMemoryStream sourceMemoryStreamer, out bool pbEnable) {
      bool l_bReturnValue = false;

      uint l_command_Memory_Address = VAL_R_IC_ENABLE_STS;
      uint l_command = 0x0;
      bool l_status = false;
      I2CEnableStatus l_currentStatus = null;

      pbEnable = false;

      if (sourceMemoryStreamer.MapMemoryLength == 0x0) { return l_bReturnValue; }

      l_command = sourceMemoryStreamer.ReadUInt32(l_command_Memory_Address, out l_status);
      if (!l_status) {
        return l_bReturnValue;
      }

      l_bReturnValue = true;
      l_currentStatus = new I2CEnableStatus(l_command);
      pbEnable = l_currentStatus.EnableStatus;

      return l_bReturnValue;
    }

    /// <summary>
    /// newI2cAddress is taken in shifted form and moved right one bit, so 0xA0 becomes 0x50. When
    /// the low 8 bits of the target register already match, nothing is written, which skips a
    /// disable and re-enable cycle. Otherwise the controller is disabled and bits 0–9 of the
    /// register are replaced by the new address, with the other bits kept. The finally block
    /// re-enables the controller even when the write fails.
    /// </summary>
    protected I2CTransferStatus SetI2cDeviceAddress(UnsafeMemoryStream sourceMemoryStreamer, uint newI2cAddress) {
      I2CTransferStatus l_transferStatus = I2CTransferStatus.ArgumentError;

      uint l_config_memoryAddress = VAL_R_I2C_TARGET;
      uint l_targetAddress = 0x0;
      uint l_newValue = 0x0;
      bool l_status = false;

      uint l_currentAddress = 0x0;
      uint l_finalAddress = 0x0;

      if (sourceMemoryStreamer.MapMemoryLength == 0x0) { return l_transferStatus; }

      l_newValue = sourceMemoryStreamer.ReadUInt32(l_config_memoryAddress, out l_status);
      if (l_newValue > 0x0) {
        l_currentAddress = (l_newValue & 0xFF);
      } else {
        l_currentAddress = 0;
      }

      if (newI2cAddress != 0x0) {
        l_finalAddress = (newI2cAddress >> 1);
      } else {
        l_finalAddress = 0;
      }

      if (l_currentAddress == l_finalAddress) {
        l_transferStatus = I2CTransferStatus.Success;
        return l_transferStatus;
      }

      try {
        this.EnableController(sourceMemoryStreamer, false);

        // Example: a register value of 0x1050 with newI2cAddress 0xA2 keeps 0x1000 and writes
        // 0x1051.
        l_targetAddress = l_newValue & 0xFFFFFC00;

        l_targetAddress |= l_finalAddress;

        if (sourceMemoryStreamer.WriteUInt32(l_config_memoryAddress, l_targetAddress)) {
          l_transferStatus = I2CTransferStatus.Success;
        } else {
          l_transferStatus = I2CTransferStatus.DeviceError;
        }
      } catch (Exception e) {
        l_transferStatus = I2CTransferStatus.DeviceError;
      } finally {
        this.EnableController(sourceMemoryStreamer, true);
      }

      return l_transferStatus;
    }

    /// <summary>
    /// Sends one byte and waits until it has left the transmit FIFO.
    /// Wait4BusBusyByRawInterruptStatus first waits for FIFO room while clearing aborts. The byte
    /// is then written, with STOP for VAL_LAST_BYTE, and the stopwatch is restarted so draining
    /// gets its own VAL_COMMON_TIMEOUT. An abort during draining is cleared and reported as
    /// DeviceError.
    /// </summary>
    protected I2CTransferStatus I2cSentByte(UnsafeMemoryStream sourceMemoryStreamer, uint sourceData, uint sourceNeedStopBit) {
      I2CTransferStatus l_transferStatus = I2CTransferStatus.ArgumentError;
      Stopwatch l_stopWatch_total = null;

      uint l_command_Memory_Address = VAL_R_I2C_DATA_CMD;
      uint l_command = 0x0;
      I2CRawInterruptStatus l_i2cRawInterruptStatus = null;
      I2CTransmitFIFOLevel l_i2cTransmitFIFOLevel = null;

      if (sourceMemoryStreamer.MapMemoryLength == 0x0) { return l_transferStatus; }
      l_transferStatus = I2CTransferStatus.Success;
      l_stopWatch_total = Stopwatch.StartNew();

      l_transferStatus = this.Wait4BusBusyByRawInterruptStatus(sourceMemoryStreamer, VAL_FIFO_WRITE_DELAY);
      if (l_transferStatus != I2CTransferStatus.Success) { return l_transferStatus; }

      l_command = sourceData & 0xFF;
      if (sourceNeedStopBit == VAL_LAST_BYTE) {
        l_command |= VAL_I2C_STOP_EN;
      }

      sourceMemoryStreamer.WriteUInt32(l_command_Memory_Address, l_command);

      l_transferStatus = I2CTransferStatus.Success;
      l_stopWatch_total.Restart();

      while (true) {
        l_i2cRawInterruptStatus = null;
        l_transferStatus = this.RetrieveRawInterruptStatus(sourceMemoryStreamer, out l_i2cRawInterruptStatus);
        if (l_transferStatus != I2CTransferStatus.Success) {
          break;
        }
        if (l_i2cRawInterruptStatus.TX_ABRT) {
          this.ClearAbort(sourceMemoryStreamer, true);
          l_transferStatus = I2CTransferStatus.DeviceError;
          break;
        }

        l_i2cTransmitFIFOLevel = null;
        this.RetrieveTransmitFIFOLevel(sourceMemoryStreamer, out l_i2cTransmitFIFOLevel);
        if (l_i2cTransmitFIFOLevel.TransmitFIFOLevel == 0) {
          break;
        }

        if (l_stopWatch_total.ElapsedMilliseconds > VAL_COMMON_TIMEOUT) {
          l_transferStatus = I2CTransferStatus.BusBusyTimeout;
          break;
        }

        this.DelayWait(VAL_FIFO_WRITE_DELAY);
      }

      return l_transferStatus;
    }

    /// <summary>
    /// Works like I2cSentByte but bounds the abort handling before the send. Each pass reads the
    /// raw status and force-clears an abort, giving up with DeviceError after 11 failed reads,
    /// because the counter runs from VAL_RETRY_COUNT down through 0. It then waits up to
    /// VAL_COMMON_TIMEOUT for FIFO room. After the write, an abort is reported as DeviceError
    /// without being cleared.
    /// </summary>
    protected I2CTransferStatus I2cSentBytePrev2(UnsafeMemoryStream sourceMemoryStreamer, uint sourceData, uint sourceNeedStopBit) {
      I2CTransferStatus l_transferStatus = I2CTransferStatus.ArgumentError;
      Stopwatch l_stopWatch = null;

      uint l_command_Memory_Address = VAL_R_I2C_DATA_CMD;
      uint l_command = 0x0;

      int l_timeOutCount = VAL_RETRY_COUNT;

      if (sourceMemoryStreamer.MapMemoryLength == 0x0) { return l_transferStatus; }
      l_transferStatus = I2CTransferStatus.Success;
      l_stopWatch = Stopwatch.StartNew();

      while (true) {
        l_timeOutCount = VAL_RETRY_COUNT;
        // The counter is reset on every outer pass, so the 11-try limit applies to each wait for
        // room, not to the whole call.
        while (l_timeOutCount >= 0x0) {
          I2CRawInterruptStatus l_i2cRawInterruptStatus = null;
          this.RetrieveRawInterruptStatus(sourceMemoryStreamer, out l_i2cRawInterruptStatus);
          if ((l_i2cRawInterruptStatus != null) && (!l_i2cRawInterruptStatus.TX_ABRT)) {
            break;
          } else {
            this.ClearAbort(sourceMemoryStreamer, true);
          }
          l_timeOutCount--;
        }

        // A counter below 0 means all 11 tries saw an abort or an unreadable raw status.
        if (l_timeOutCount < 0x0) {
          l_transferStatus = I2CTransferStatus.DeviceError;
          break;
        }

        I2CStatus l_i2cStatus = null;
        this.RetrieveStatus(sourceMemoryStreamer, out l_i2cStatus);
        if (l_i2cStatus != null) {
          if (l_i2cStatus.TransmitFIFONotFull) {
            break;
          } else {
            if (l_stopWatch.ElapsedMilliseconds > VAL_COMMON_TIMEOUT) {
              l_transferStatus = I2CTransferStatus.BusBusyTimeout;
              break;
            }
            this.DelayWait(VAL_FIFO_WRITE_DELAY);
          }
        }
      }

      if (l_transferStatus != I2CTransferStatus.Success) { return l_transferStatus; }

      l_command = sourceData & 0xFF;
      if (sourceNeedStopBit == VAL_LAST_BYTE) {
        l_command |= VAL_I2C_STOP_EN;
      }

      sourceMemoryStreamer.WriteUInt32(l_command_Memory_Address, l_command);

      l_transferStatus = I2CTransferStatus.Success;
      l_stopWatch.Restart();

      while (true) {
        I2CRawInterruptStatus l_i2cRawInterruptStatus = null;
        l_transferStatus = this.RetrieveRawInterruptStatus(sourceMemoryStreamer, out l_i2cRawInterruptStatus);
        if (l_transferStatus != I2CTransferStatus.Success) {
          break;
        }
        if (l_i2cRawInterruptStatus.TX_ABRT) {
          l_transferStatus = I2CTransferStatus.DeviceError;
          break;
        }

        I2CTransmitFIFOLevel l_i2cTransmitFIFOLevel = null;
        this.RetrieveTransmitFIFOLevel(sourceMemoryStreamer, out l_i2cTransmitFIFOLevel);
        if (l_i2cTransmitFIFOLevel.TransmitFIFOLevel == 0) {
          break;
        }

        if (l_stopWatch.ElapsedMilliseconds > VAL_COMMON_TIMEOUT) {
          l_transferStatus = I2CTransferStatus.BusBusyTimeout;
          break;
        }

        this.DelayWait(VAL_FIFO_WRITE_DELAY);
      }

      return l_transferStatus;
    }

    /// <summary>
    /// Before writing, clears any pending abort with the polling form of ClearAbort, then waits in
    /// Wait4BusBusy until the master is idle or the transmit FIFO is empty. Only a BusBusyTimeout
    /// from either step stops the send. After the write it waits for the FIFO to drain as
    /// I2cSentByte does, reporting an abort as DeviceError without clearing it.
    /// </summary>
    protected I2CTransferStatus I2cSentBytePrev(UnsafeMemoryStream sourceMemoryStreamer, uint sourceData, uint sourceNeedStopBit) {
      I2CTransferStatus l_transferStatus = I2CTransferStatus.ArgumentError;
      Stopwatch l_stopWatch = null;

      uint l_command_Memory_Address = VAL_R_I2C_DATA_CMD;
      uint l_command = 0x0;

      if (sourceMemoryStreamer.MapMemoryLength == 0x0) { return l_transferStatus; }

      l_transferStatus = this.ClearAbort(sourceMemoryStreamer, false);
      if (l_transferStatus == I2CTransferStatus.BusBusyTimeout) { return l_transferStatus; }

      l_transferStatus = this.Wait4BusBusy(sourceMemoryStreamer, VAL_FIFO_WRITE_DELAY);
      if (l_transferStatus == I2CTransferStatus.BusBusyTimeout) { return l_transferStatus; }

      l_command = sourceData & 0xFF;
      if (sourceNeedStopBit == VAL_LAST_BYTE) {
        l_command |= VAL_I2C_STOP_EN;
      }

      sourceMemoryStreamer.WriteUInt32(l_command_Memory_Address, l_command);

      l_transferStatus = I2CTransferStatus.Success;
      l_stopWatch = Stopwatch.StartNew();

      while (true) {
        I2CRawInterruptStatus l_i2cRawInterruptStatus = null;
        l_transferStatus = this.RetrieveRawInterruptStatus(sourceMemoryStreamer, out l_i2cRawInterruptStatus);
        if (l_transferStatus != I2CTransferStatus.Success) {
          break;
        }
        if (l_i2cRawInterruptStatus.TX_ABRT) {
          l_transferStatus = I2CTransferStatus.DeviceError;
          break;
        }

        I2CTransmitFIFOLevel l_i2cTransmitFIFOLevel = null;
        this.RetrieveTransmitFIFOLevel(sourceMemoryStreamer, out l_i2cTransmitFIFOLevel);
        if (l_i2cTransmitFIFOLevel.TransmitFIFOLevel == 0) {
          break;
        }

        if (l_stopWatch.ElapsedMilliseconds > VAL_COMMON_TIMEOUT) {
          l_transferStatus = I2CTransferStatus.BusBusyTimeout;
          break;
        }

        this.DelayWait(VAL_FIFO_WRITE_DELAY);
      }

      return l_transferStatus;
    }

    /// <summary>
    /// With bForceClear, reads the clear register once and returns Success. Without it, the method
    /// loops with no pause: it reads the raw interrupt status, returns once the abort bit is clear,
    /// and otherwise reads the clear register again, ending with BusBusyTimeout after
    /// VAL_COMMON_TIMEOUT. An unmapped window gives ArgumentError.
    /// </summary>
    protected I2CTransferStatus ClearAbort(UnsafeMemoryStream sourceMemoryStreamer, bool bForceClear = false) {
      I2CTransferStatus l_transferStatus = I2CTransferStatus.ArgumentError;

      uint l_status_memoryAddress = VAL_R_RAW_INTR_STAT;
      uint l_abort_memoryAddress = VAL_R_CLR_TX_ABRT;
      uint l_status = 0x0;
      bool l_getStatus = false;
      Stopwatch l_stopWatch = null;
      I2CRawInterruptStatus l_i2cRawInterruptStatus = null;

      if (sourceMemoryStreamer.MapMemoryLength == 0x0) { return l_transferStatus; }

      l_transferStatus = I2CTransferStatus.Success;

      if (!bForceClear) {
        // One wrapper is reused for every poll by updating RawValue, instead of building a new
        // status object on each pass.
        l_i2cRawInterruptStatus = new I2CRawInterruptStatus(0x0);
        l_stopWatch = Stopwatch.StartNew();
        while (true) {
          l_status = sourceMemoryStreamer.ReadUInt32(l_status_memoryAddress, out l_getStatus);
          l_i2cRawInterruptStatus.RawValue = l_status;
          if (!l_i2cRawInterruptStatus.TX_ABRT) {
            break;
          }

          l_status = sourceMemoryStreamer.ReadUInt32(l_abort_memoryAddress, out l_getStatus);
          if (l_stopWatch.ElapsedMilliseconds > VAL_COMMON_TIMEOUT) {
            l_transferStatus = I2CTransferStatus.BusBusyTimeout;
            break;
          }
        }
      } else {
        l_status = sourceMemoryStreamer.ReadUInt32(l_abort_memoryAddress, out l_getStatus);
      }

      return l_transferStatus;
    }

    /// <summary>
    /// Waits until no abort is flagged and the transmit FIFO has room. An abort, or a raw status
    /// that cannot be read, is force-cleared and retried after delayTimeForNextCommand
    /// milliseconds. The stopwatch for that check restarts at the top of every pass, so it measures
    /// a single pass. The wait for room is timed by l_stopWatch, which runs across all passes and
    /// yields BusBusyTimeout after VAL_COMMON_TIMEOUT.
    /// </summary>
    protected I2CTransferStatus Wait4BusBusyByRawInterruptStatus(UnsafeMemoryStream sourceMemoryStreamer, int delayTimeForNextCommand) {
      I2CTransferStatus l_transferStatus = I2CTransferStatus.ArgumentError;

      Stopwatch l_stopWatch = null;
      Stopwatch l_stopWatchOwner = null;
      I2CRawInterruptStatus l_i2cRawInterruptStatus = null;

      if (sourceMemoryStreamer.MapMemoryLength == 0x0) { return l_transferStatus; }

      l_transferStatus = I2CTransferStatus.Success;
      l_stopWatch = Stopwatch.StartNew();
      while (true) {
        if (l_stopWatchOwner == null) {
          l_stopWatchOwner = Stopwatch.StartNew();
        } else {
          l_stopWatchOwner.Restart();
        }

        l_i2cRawInterruptStatus = null;
        this.RetrieveRawInterruptStatus(sourceMemoryStreamer, out l_i2cRawInterruptStatus);
        if ((l_i2cRawInterruptStatus == null) || (l_i2cRawInterruptStatus.TX_ABRT)) {
          this.ClearAbort(sourceMemoryStreamer, true);
          if (l_stopWatchOwner.ElapsedMilliseconds > VAL_COMMON_TIMEOUT) {
            l_transferStatus = I2CTransferStatus.BusBusyTimeout;
          } else {
            this.DelayWait(delayTimeForNextCommand);
            continue;
          }
        }
        l_stopWatchOwner.Stop();
        // A non-Success status here can only come from the abort-path timeout set just above.
        if (l_transferStatus != I2CTransferStatus.Success) { break; }

        I2CStatus l_i2cStatus = null;
        this.RetrieveStatus(sourceMemoryStreamer, out l_i2cStatus);

        if (l_i2cStatus != null) {
          if (l_i2cStatus.TransmitFIFONotFull) {
            break;
          } else {
            if (l_stopWatch.ElapsedMilliseconds > VAL_COMMON_TIMEOUT) {
              l_transferStatus = I2CTransferStatus.BusBusyTimeout;
              break;
            }
            this.DelayWait(delayTimeForNextCommand);
          }
        }
      }

      return l_transferStatus;
    }

    /// <summary>
    /// Polls the status register every delayTimeForNextCommand milliseconds until the master is
    /// inactive or the transmit FIFO is completely empty; either one is enough. Gives
    /// BusBusyTimeout after VAL_COMMON_TIMEOUT.
    /// </summary>
    protected I2CTransferStatus Wait4BusBusy(UnsafeMemoryStream sourceMemoryStreamer, int delayTimeForNextCommand) {
      I2CTransferStatus l_transferStatus = I2CTransferStatus.ArgumentError;
      Stopwatch l_stopWatch = null;

      uint l_status_memoryAddress = VAL_R_I2C_STATUS;

      bool l_getStatus = false;

      I2CStatus l_newI2cStatus = null;

      if (sourceMemoryStreamer.MapMemoryLength == 0x0) { return l_transferStatus; }

      l_transferStatus = I2CTransferStatus.Success;
      l_stopWatch = Stopwatch.StartNew();
      while (true) {
        l_newI2cStatus = new I2CStatus(sourceMemoryStreamer.ReadUInt32(l_status_memoryAddress, out l_getStatus));

        if ((!l_newI2cStatus.MasterActivityStatus) || (l_newI2cStatus.TransmitFIFOCompletelyEmpty)) {
          break;
        }

        if (l_stopWatch.ElapsedMilliseconds > VAL_COMMON_TIMEOUT) {
          l_transferStatus = I2CTransferStatus.BusBusyTimeout;
          break;
        }

        this.DelayWait(delayTimeForNextCommand);
      }

      return l_transferStatus;
    }


    /// <summary>
    /// Returns ArgumentError with a null status for an unmapped window, which callers detect by
    /// testing the out value for null. Whenever the window is mapped, it wraps the current status
    /// register in I2CStatus and returns Success.
    /// </summary>
    protected I2CTransferStatus RetrieveStatus(UnsafeMemoryStream sourceMemoryStreamer, out I2CStatus destinationValue) {
      I2CTransferStatus l_transferStatus = I2CTransferStatus.ArgumentError;

      uint l_status_memoryAddress = VAL_R_I2C_STATUS;
      uint l_status = 0x0;
      bool l_getStatus = false;

      destinationValue = null;
      if (sourceMemoryStreamer.MapMemoryLength == 0x0) { return l_transferStatus; }

      l_transferStatus = I2CTransferStatus.Success;
      l_status = sourceMemoryStreamer.ReadUInt32(l_status_memoryAddress, out l_getStatus);

      destinationValue = new I2CStatus(l_status);

      return l_transferStatus;
    }

    /// <summary>
    /// Follows the same pattern for the raw interrupt register. A null out value signals an
    /// unmapped window, and several callers treat that like an abort.
    /// </summary>
    protected I2CTransferStatus RetrieveRawInterruptStatus(UnsafeMemoryStream sourceMemoryStreamer, out I2CRawInterruptStatus destinationValue) {
      I2CTransferStatus l_returnValue = I2CTransferStatus.ArgumentError;

      uint l_status_memoryAddress = VAL_R_RAW_INTR_STAT;
      uint l_status = 0x0;
      bool l_getStatus = false;

      destinationValue = null;

      if (sourceMemoryStreamer.MapMemoryLength == 0x0) { return l_returnValue; }

      l_returnValue = I2CTransferStatus.Success;
      l_status = sourceMemoryStreamer.ReadUInt32(l_status_memoryAddress, out l_getStatus);
      destinationValue = new I2CRawInterruptStatus(l_status);

      return l_returnValue;
    }

    /// <summary>
    /// Follows the same pattern for the transmit FIFO level register, which the send paths poll
    /// until it reads 0.
    /// </summary>
    protected I2CTransferStatus RetrieveTransmitFIFOLevel(UnsafeMemoryStream sourceMemoryStreamer, out I2CTransmitFIFOLevel destinationValue) {
      I2CTransferStatus l_returnValue = I2CTransferStatus.ArgumentError;

      uint l_status_memoryAddress = VAL_R_IC_TXFLR;
      uint l_status = 0x0;
      bool l_bGetStatus = false;

      destinationValue = null;

      if (sourceMemoryStreamer.MapMemoryLength == 0x0) {
        return l_returnValue;
      }

      l_returnValue = I2CTransferStatus.Success;
      l_status = sourceMemoryStreamer.ReadUInt32(l_status_memoryAddress, out l_bGetStatus);

      destinationValue = new I2CTransmitFIFOLevel(l_status);

      return l_returnValue;
    }

    /// <summary>
    /// Busy-polls the receive FIFO level with no pause. It returns Success once the level equals
    /// sourceReceiveFIFOLevel exactly, or BusBusyTimeout once VAL_COMMON_TIMEOUT has passed. A
    /// requested level of 0 returns ArgumentError at once.
    /// </summary>
    protected I2CTransferStatus WaitReadyReceiveFIFOLevel(UnsafeMemoryStream sourceMemoryStreamer, int sourceReceiveFIFOLevel, out I2CReceiveFIFOLevel destinationValue) {
      I2CTransferStatus l_returnValue = I2CTransferStatus.ArgumentError;
      Stopwatch l_stopWatch;

      destinationValue = null;

      if (sourceReceiveFIFOLevel == 0x0) { return l_returnValue; }

      l_stopWatch = Stopwatch.StartNew();
      do {
        l_returnValue = this.RetrieveReceiveFIFOLevel(sourceMemoryStreamer, out destinationValue);

        if (sourceReceiveFIFOLevel == destinationValue.ReceiveFIFOLevel) {
          l_returnValue = I2CTransferStatus.Success;
          l_stopWatch.Stop();
          return l_returnValue;
        }
      } while (l_stopWatch.ElapsedMilliseconds <= VAL_COMMON_TIMEOUT);

      l_returnValue = I2CTransferStatus.BusBusyTimeout;
      l_stopWatch.Stop();

      return l_returnValue;
    }

    /// <summary>
    /// Follows the same pattern for the receive FIFO level register; I2CFifoBulkDataReadPrev reads
    /// it between its two phases.
    /// </summary>
    protected I2CTransferStatus RetrieveReceiveFIFOLevel(UnsafeMemoryStream sourceMemoryStreamer, out I2CReceiveFIFOLevel destinationValue) {
      I2CTransferStatus l_transferStatus = I2CTransferStatus.ArgumentError;

      uint l_status_memoryAddress = VAL_R_IC_RXFLR;
      uint l_status = 0x0;
      bool l_getStatus = false;

      destinationValue = null;
      if (sourceMemoryStreamer.MapMemoryLength == 0x0) { return l_transferStatus; }

      l_transferStatus = I2CTransferStatus.Success;
      l_status = sourceMemoryStreamer.ReadUInt32(l_status_memoryAddress, out l_getStatus);
      destinationValue = new I2CReceiveFIFOLevel(l_status);

      return l_transferStatus;
    }
  }



}
