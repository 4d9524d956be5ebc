/*
 * Picks voltage-regulator settings for a processor power mode and writes them to a device at bus
 * address 0x80 over SMBus and I2C. The constructor resolves a group number, reads the SMBus base
 * address and marks the regulator supported only for three group IDs. Setup is the entry point: it
 * resolves the power mode once, then runs SetupSVID over a fresh I2CCommand and SetupPower over
 * the shared m_smbusCommandManager. SetupPower switches the page, writes three registers whose
 * values come from the Retrieve methods, and then acknowledges the device. Most bus steps end with
 * a 50 ms delay, which adds up under retries.
 */
using Norrano.ComputerSystemHardware.BIOS.EasyMethods;
using Norrano.ComputerSystemHardware.BIOS.EasyMethods.GroupNumber.Intel;
using Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C;
using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Norrano.VeldeNo.PowerManagement.ComprehensiveManagement.Intel
{
  /// <summary>
  /// Exposes IsSupported and EasyVoltageGroupNumber through the base class; every bus method here
  /// returns false rather than throwing.
  /// </summary>
  class BasinFallsIntersilFrequencyPowerRegulator : ProcessorFrequencyPowerRegulatorBase
  {
    /// <summary>
    /// Passing 0 means the group number is taken from EasyVoltageGroupNumberComWrapper instead of
    /// the caller.
    /// </summary>
    public BasinFallsIntersilFrequencyPowerRegulator() : this(0) { }
    public BasinFallsIntersilFrequencyPowerRegulator(uint targetEasyVoltageGroupNumber)
    {
      uint elvGroupNumber = 0;
      EasyVoltageGroupIdentification enumEvgId = EasyVoltageGroupIdentification.Unknown;
      uint smbusBaseAddress = 0;

      // IsSupported only becomes true on the last statement, so every early return leaves the
      // regulator unsupported.
      base.IsSupported = false;
      base.EasyVoltageGroupNumber = 0;

      // With 0 and an unsupported wrapper, elvGroupNumber stays 0 and goes on to the conversion
      // and support check below.
      if (targetEasyVoltageGroupNumber == 0)
      {
        if (EasyVoltageGroupNumberComWrapper.Instance.IsSupported)
          elvGroupNumber = EasyVoltageGroupNumberComWrapper.Instance.GroupNumber;
      }
      else
        elvGroupNumber = targetEasyVoltageGroupNumber;

      // Stored before the SMBus read so the group number is kept even when that read fails.
      base.EasyVoltageGroupNumber = elvGroupNumber;

      // A failed read returns before m_smbusCommandManager is created; the methods that use it
      // check for null and return false.
      if (!SMBusBaseAddress.Instance.Read(significant: true, value: out smbusBaseAddress)) return;

      m_smbusCommandManager = new SMBusCommand(smbusBaseAddress);

      // Any number that the converter maps outside these three IDs leaves IsSupported false, and
      // Setup then does nothing.
      enumEvgId = EasyVoltageGroupIdentificationConverter.To(elvGroupNumber);
      if (enumEvgId == EasyVoltageGroupIdentification.BasinFalls
        || enumEvgId == EasyVoltageGroupIdentification.BasinFallsDemo
        || enumEvgId == EasyVoltageGroupIdentification.BasinFallsOther)
        base.IsSupported = true;
    }

    /// <summary>
    /// Returns false without bus access when unsupported; any exception from the steps below is
    /// swallowed into false.
    /// </summary>
    public override bool Setup(uint sourceNumberOfCores, uint sourceMaxCoreRatio)
    {
      bool retVal = false;
      PowerEnhancementModes currPowerEnhancementMode = PowerEnhancementModes.Base;

      if (!this.IsSupported) return retVal;

      try
      {
        // The mode is resolved once here and passed to both setup steps, so SVID and power
        // registers see the same mode.
        this.RetrievePowerEnhancementModes(sourceNumberOfCores, sourceMaxCoreRatio, out currPowerEnhancementMode);

        // The SVID result is only logged, because the next assignment overwrites retVal.
        retVal = SetupSVID(sourceNumberOfCores, currPowerEnhancementMode);
        if (!retVal) Console.WriteLine("Setup SVID is failed.");

        // The method's result is this outcome alone.
        retVal = SetupPower(sourceNumberOfCores, sourceMaxCoreRatio, currPowerEnhancementMode);
        if (!retVal) Console.WriteLine("Setup one of VRIN-set is failed.");
      }
      catch
      {
        retVal = false;
      }

      return retVal;
    }

    /// <summary>
    /// Yields 1000 for every ID, core count and mode.
    /// </summary>
    protected void RetrieveVOUT_UV_FAULT(EasyVoltageGroupIdentification sourceID, uint sourceNumberOfCores, PowerEnhancementModes sourcePowerEnhancementMode, out ushort destinationValue)
    {
      destinationValue = 0;

      destinationValue = 1000;

    }

    /// <summary>
    /// An ID outside the three cases leaves 0, and SetupPower would still write that 0.
    /// </summary>
    protected void RetrieveIOUT_OC_FAULT(EasyVoltageGroupIdentification sourceID, uint sourceNumberOfCores, PowerEnhancementModes sourcePowerEnhancementMode, out ushort destinationValue)
    {
      destinationValue = 0;

      switch (sourceID)
      {
        case EasyVoltageGroupIdentification.BasinFalls:
          RetrieveIOUT_OC_FAULT4EVGID_74CE(sourceNumberOfCores, sourcePowerEnhancementMode, out destinationValue);
          break;

        case EasyVoltageGroupIdentification.BasinFallsDemo:
        case EasyVoltageGroupIdentification.BasinFallsOther:
          RetrieveIOUT_OC_FAULT4EVGID_74D2(sourceNumberOfCores, sourcePowerEnhancementMode, out destinationValue);
          break;
      }
    }

    /// <summary>
    /// Yields 480 whatever the core count or mode.
    /// </summary>
    protected void RetrieveIOUT_OC_FAULT4EVGID_74CE(uint sourceNumberOfCores, PowerEnhancementModes sourcePowerEnhancementMode, out ushort destinationValue)
    {
      destinationValue = 0;

      destinationValue = 480;
    }

    /// <summary>
    /// Example: 16 cores in HighPerformance gives 720, 8 cores in HighPerformance gives 600, and
    /// every other mode gives 600.
    /// </summary>
    protected void RetrieveIOUT_OC_FAULT4EVGID_74D2(uint sourceNumberOfCores, PowerEnhancementModes sourcePowerEnhancementMode, out ushort destinationValue)
    {
      destinationValue = 0;

      switch (sourcePowerEnhancementMode)
      {
        case PowerEnhancementModes.HighPerformance:
          destinationValue = (ushort)(sourceNumberOfCores >= 12 ? 720 : 600);
          break;
        case PowerEnhancementModes.Turbo:
        case PowerEnhancementModes.Standard:
        case PowerEnhancementModes.Base:
        default:
          destinationValue = 600;
          break;
      }
    }

    /// <summary>
    /// As with the other dispatcher, an unmatched ID yields 0.
    /// </summary>
    protected void RetrieveVRIN(EasyVoltageGroupIdentification sourceID, uint sourceNumberOfCores, PowerEnhancementModes sourcePowerEnhancementMode, out ushort destinationValue)
    {
      destinationValue = 0;

      switch (sourceID)
      {
        case EasyVoltageGroupIdentification.BasinFalls:
          RetrieveVRIN4EVGID_74CE(sourceNumberOfCores, sourcePowerEnhancementMode, out destinationValue);
          break;

        case EasyVoltageGroupIdentification.BasinFallsDemo:
        case EasyVoltageGroupIdentification.BasinFallsOther:
          RetrieveVRIN4EVGID_74D2(sourceNumberOfCores, sourcePowerEnhancementMode, out destinationValue);
          break;
      }
    }

    /// <summary>
    /// Example: 12 cores in Standard gives 1900 and 11 cores in Standard gives 1800;
    /// HighPerformance gives 1950 at 12 or more cores, else 1900.
    /// </summary>
    protected void RetrieveVRIN4EVGID_74CE(uint sourceNumberOfCores, PowerEnhancementModes sourcePowerEnhancementMode, out ushort destinationValue)
    {
      destinationValue = 0;

      if (sourceNumberOfCores >= 12)
      {
        switch (sourcePowerEnhancementMode)
        {
          case PowerEnhancementModes.HighPerformance:
            destinationValue = 1950;
            break;
          case PowerEnhancementModes.Standard:
            destinationValue = 1900;
            break;
          case PowerEnhancementModes.Turbo:
          case PowerEnhancementModes.Base:
          default:
            destinationValue = 1800;
            break;
        }
      }
      else
      {
        switch (sourcePowerEnhancementMode)
        {
          case PowerEnhancementModes.HighPerformance:
            destinationValue = 1900;
            break;
          case PowerEnhancementModes.Turbo:
          case PowerEnhancementModes.Standard:
          case PowerEnhancementModes.Base:
          default:
            destinationValue = 1800;
            break;
        }
      }

    }

    /// <summary>
    /// Holds the same table as the other VRIN variant; editing one does not change the other.
    /// </summary>
    protected void RetrieveVRIN4EVGID_74D2(uint sourceNumberOfCores, PowerEnhancementModes sourcePowerEnhancementMode, out ushort destinationValue)
    {
      destinationValue = 0;

      if (sourceNumberOfCores >= 12)
      {
        switch (sourcePowerEnhancementMode)
        {
          case PowerEnhancementModes.HighPerformance:
            destinationValue = 1950;
            break;
          case PowerEnhancementModes.Standard:
            destinationValue = 1900;
            break;
          case PowerEnhancementModes.Turbo:
          case PowerEnhancementModes.Base:
          default:
            destinationValue = 1800;
            break;
        }
      }
      else
      {
        switch (sourcePowerEnhancementMode)
        {
          case PowerEnhancementModes.HighPerformance:
            destinationValue = 1900;
            break;
          case PowerEnhancementModes.Turbo:
          case PowerEnhancementModes.Standard:
          case PowerEnhancementModes.Base:
          default:
            destinationValue = 1800;
            break;
        }
      }

    }

    /// <summary>
    /// Read-modify-writes a 4-byte block at 0xF5 over I2C, then sets bit 0 of the word at 0xE7; it
    /// does not use m_smbusCommandManager.
    /// </summary>
    private bool SetupSVID(uint sourceNumberOfCores, PowerEnhancementModes newPowerEnhancementMode)
    {
      bool retVal = false;
      I2CCommand i2cCommandManager = null;
      uint smbusBaseAddress = 0;
      uint originPcsr = 0;
      uint expectedPcsr = 0;
      ushort originSvid = 0, expectedSvid = 0;

      try
      {
        // The read result is not checked here, unlike in the constructor.
        SMBusBaseAddress.Instance.Read(significant: true, value: out smbusBaseAddress);

        i2cCommandManager = new I2CCommand(smbusBaseAddress);
        // This write's result is ignored; it is sent before the block read.
        i2cCommandManager.WriteWord(0x80, 0xF7, 0x10A7);

        List<byte> tmpListValues = new List<byte>();
        // ToUInt32 throws if fewer than 4 bytes come back, which the catch turns into false;
        // GetBytes below uses the same byte order, so the value round-trips.
        i2cCommandManager.ReadBlock(0x80, 0xF5, 4, ref tmpListValues);
        originPcsr = BitConverter.ToUInt32(tmpListValues.ToArray(), 0);
        // High-performance with 12 or more cores clears bits 20 and 15 and sets bits 21 and 19
        // (origin 0 gives 0x280000); every other case clears bits 21, 20, 19 and 15 (origin
        // 0x00380000 gives 0).
        if (newPowerEnhancementMode == PowerEnhancementModes.HighPerformance)
        {
          if (sourceNumberOfCores >= 12)
          {
            expectedPcsr = originPcsr & 0xFFEF7FFF;
            expectedPcsr |= 0x280000;
          }
          else
            expectedPcsr = originPcsr & 0xFFC77FFF;
        }
        else
          expectedPcsr = originPcsr & 0xFFC77FFF;

        // A matching value skips both writes, including the 0xE7 bit, and reports success; the
        // finally delay still runs.
        if (originPcsr == expectedPcsr)
        { retVal = true; return retVal; }

        List<byte> listValues = BitConverter.GetBytes(expectedPcsr).ToList();
        if (listValues == null) return retVal;

        retVal = i2cCommandManager.WriteBlock(0x80, 0xF5, listValues);
        if (!retVal)
          return retVal;

        retVal = i2cCommandManager.ReadWord(0x80, 0xE7, out originSvid);
        if (!retVal)
          return retVal;

        // Example: 0x0040 becomes 0x0041; a word that already has bit 0 set is written back
        // unchanged.
        expectedSvid = (ushort)(originSvid | 0x01);
        retVal = i2cCommandManager.WriteWord(0x80, 0xE7, expectedSvid);
        if (!retVal) return retVal;
      }
      catch
      {
        retVal = false;
      }
      finally
      {
        // Runs on every exit path, including the early success and the exceptions.
        System.Threading.Thread.Sleep(50);
      }

      return retVal;
    }

    /// <summary>
    /// Acknowledge to SMBus-Device
    /// </summary>
    private bool AcknowledgeSmbusDevice()
    {
      bool retVal = false;
      ushort currStatus = 0;

      // Also reached when the constructor's SMBus read failed.
      if (m_smbusCommandManager is null) return retVal;
      try
      {
        retVal = this.m_smbusCommandManager.ReadWord(0x80, 0xF0, out currStatus);
        if (!retVal) return retVal;

        // Bits already set are kept; example: 0x0001 becomes 0x0031.
        currStatus |= 0x0030;
        retVal = this.m_smbusCommandManager.WriteWord(0x80, 0xF0, currStatus);
      }
      catch
      {
        retVal = false;
      }
      finally
      {
        // Every call takes at least 50 ms, so the callers' 20-try loops can take about a second.
        System.Threading.Thread.Sleep(50);
      }

      return retVal;
    }

    /// <summary>
    /// Loop2 selects page 1 and every other location selects page 0. None is refused without
    /// touching the bus. The 50 ms settle delay is applied only after a write that succeeded.
    /// </summary>
    private bool SwitchPage(PowerPageCommandLocations newPowerPageCommandLocation)
    {
      bool retVal = false;
      byte newPageNumber = 0;

      if (m_smbusCommandManager is null) return retVal;
      if (newPowerPageCommandLocation == PowerPageCommandLocations.None) return retVal;

      try
      {
        newPageNumber = (byte)(newPowerPageCommandLocation == PowerPageCommandLocations.Loop2 ? 1 : 0);
        retVal = this.m_smbusCommandManager.WriteByte(0x80, 0x00, newPageNumber);
      }
      catch
      {
        retVal = false;
      }
      finally
      {
        if (retVal) System.Threading.Thread.Sleep(50);
      }


      return retVal;
    }

    /// <summary>
    /// Tries up to 20 writes back to back with no delay, stopping at the first success. An
    /// exception ends the retries at once. It does not check m_smbusCommandManager for null, so
    /// callers must.
    /// </summary>
    private bool SetupPowerRegister(UInt32 address, UInt32 deviceIndex, ushort newValue)
    {
      bool retVal = false;
      int retryCount = 20;

      try
      {
        for (int cntRetry = 0; cntRetry < retryCount; cntRetry++)
        {
          retVal = m_smbusCommandManager.WriteWord(address, deviceIndex, newValue);
          if (retVal) break;
        }
      }
      catch
      {
        retVal = false;
      }

      return retVal;
    }

    /// <summary>
    /// Writes VRIN, IOUT_OC_FAULT and VOUT_UV_FAULT on page 1 without reading them first, then
    /// acknowledges the device.
    /// </summary>
    private bool SetupPower(uint sourceNumberOfCores, uint sourceMaxCoreRatio, PowerEnhancementModes newPowerEnhancementMode)
    {
      bool retVal = false;

      bool retVOUT_UV_FAULT = false, retIOUT_OC_FAULT = false, retVRIN = false;
      EasyVoltageGroupIdentification enumEvgId = EasyVoltageGroupIdentification.Unknown;

      ushort targetValue = 0;
      uint targetDeviceAddress = 0;

      if (m_smbusCommandManager is null) return retVal;

      // The group number is cast straight to the enum here, whereas the constructor goes through
      // EasyVoltageGroupIdentificationConverter.
      enumEvgId = (EasyVoltageGroupIdentification)((int)this.EasyVoltageGroupNumber);

      try
      {
        // The page switch must come first so the three writes land on page 1; if it fails, no
        // register is touched.
        retVal = this.SwitchPage(PowerPageCommandLocations.Loop2);
        if (!retVal) return retVal;

        #region VRIN
        this.RetrieveVRIN(enumEvgId, sourceNumberOfCores, newPowerEnhancementMode, out targetValue);

        targetDeviceAddress = 0x21;
        // Each register write is attempted whatever the earlier ones returned.
        retVRIN = this.SetupPowerRegister(0x80, targetDeviceAddress, targetValue);
        #endregion

        #region IOUT_OC_FAULT
        this.RetrieveIOUT_OC_FAULT(enumEvgId, sourceNumberOfCores, newPowerEnhancementMode, out targetValue);

        targetDeviceAddress = 0x46;
        retIOUT_OC_FAULT = this.SetupPowerRegister(0x80, targetDeviceAddress, targetValue);
        #endregion

        #region VOUT_UV_FAULT
        this.RetrieveVOUT_UV_FAULT(enumEvgId, sourceNumberOfCores, newPowerEnhancementMode, out targetValue);

        targetDeviceAddress = 0x44;
        retVOUT_UV_FAULT = this.SetupPowerRegister(0x80, targetDeviceAddress, targetValue);
        #endregion

        // The acknowledge step runs only when at least one of the three writes succeeded.
        if (!(retVRIN || retIOUT_OC_FAULT || retVOUT_UV_FAULT)) return retVal;

        #region AcknowledgeSmbusDevice
        // When the acknowledge runs, its outcome becomes the method's result, so a single failed
        // register write is not reported then.
        int retryCount = 20;
        for (int cntRetry = 0; cntRetry < retryCount; cntRetry++)
        {
          retVal = this.AcknowledgeSmbusDevice();
          if (retVal) break;
        }
        #endregion
      }
      catch
      {
        retVal = false;
      }

      return retVal;
    }

    /// <summary>
    /// Variant of SetupPower that reads each register and writes only differing values, logs old
    /// and new values in hex, and acknowledges only when something was written.
    /// </summary>
    private bool SetupPowerWithDoubleCheck(uint sourceNumberOfCores, uint sourceMaxCoreRatio, PowerEnhancementModes newPowerEnhancementMode)
    {
      bool retVal = false;
      EasyVoltageGroupIdentification enumEvgId = EasyVoltageGroupIdentification.Unknown;
      ushort expectedValue = 0, originValue = 0;
      uint targetDeviceAddress = 0;
      bool hasChanged = false;

      if (m_smbusCommandManager is null) return retVal;

      enumEvgId = (EasyVoltageGroupIdentification)((int)this.EasyVoltageGroupNumber);

      try
      {
        retVal = this.SwitchPage(PowerPageCommandLocations.Loop2);
        if (!retVal) return retVal;

        #region VRIN
        this.RetrieveVRIN(enumEvgId, sourceNumberOfCores, newPowerEnhancementMode, out expectedValue);
        targetDeviceAddress = 0x21;
        // The ReadWord result is not checked; the comparison uses whatever originValue holds after
        // the call.
        this.m_smbusCommandManager.ReadWord(0x80, targetDeviceAddress, out originValue);
        if (expectedValue != originValue)
        {
          retVal = this.m_smbusCommandManager.WriteWord(0x80, targetDeviceAddress, expectedValue);
          if (retVal) hasChanged = true;
        }
        // Example: going from 1800 to 1950 prints "VRIN(offset 21): org = 708, new = 79e".
        Console.WriteLine("VRIN(offset {0:x}): org = {1:x}, new = {2:x}", targetDeviceAddress, originValue, expectedValue);
        #endregion

        #region IOUT_OC_FAULT
        this.RetrieveIOUT_OC_FAULT(enumEvgId, sourceNumberOfCores, newPowerEnhancementMode, out expectedValue);
        targetDeviceAddress = 0x46;
        this.m_smbusCommandManager.ReadWord(0x80, targetDeviceAddress, out originValue);
        if (expectedValue != originValue)
        {
          retVal = this.m_smbusCommandManager.WriteWord(0x80, targetDeviceAddress, expectedValue);
          if (retVal) hasChanged = true;
        }
        Console.WriteLine("IOUT_OC_FAULT(offset {0:x}): org = {1:x}, new = {2:x}", targetDeviceAddress, originValue, expectedValue);
        #endregion

        #region VOUT_UV_FAULT
        this.RetrieveVOUT_UV_FAULT(enumEvgId, sourceNumberOfCores, newPowerEnhancementMode, out expectedValue);
        targetDeviceAddress = 0x44;
        this.m_smbusCommandManager.ReadWord(0x80, targetDeviceAddress, out originValue);
        if (expectedValue != originValue)
        {
          retVal = this.m_smbusCommandManager.WriteWord(0x80, targetDeviceAddress, expectedValue);
          if (retVal) hasChanged = true;
        }
        Console.WriteLine("VOUT_UV_FAULT(offset {0:x}): org = {1:x}, new = {2:x}", targetDeviceAddress, originValue, expectedValue);
        #endregion

        #region AcknowledgeSmbusDevice
        // Only a successful write sets hasChanged, so matching values or failed writes skip the
        // acknowledge.
        if (hasChanged)
        {
          int retryCount = 20;
          for (int cntRetry = 0; cntRetry < retryCount; cntRetry++)
          {
            retVal = this.AcknowledgeSmbusDevice();
            if (retVal) break;
          }
        }
        // When no write succeeded, the result is true, regardless of any earlier write result.
        if (!hasChanged) retVal = true;
        #endregion


      }
      catch
      {
        retVal = false;
      }

      return retVal;
    }
  }
}
