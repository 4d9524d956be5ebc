/*
 * Reads and writes the OLED screen's fields in a 16-byte window of EC shared memory reached
 * through H2RAM, and only for the IT8795E chip. CPU base clock, CPU ratio and DDR ratio are 16-bit
 * words at offsets 0x00, 0x02 and 0x04, with a display-enable byte at 0x06 and a brightness byte
 * at 0x07. The constructor sets the H2RAM register to function offset 0xC90 and sets IsSupported,
 * which each public method checks before touching memory. Each public method then runs the same
 * sequence: take the named system mutex when one is configured, mount the window, read or write,
 * and in finally unmount and then release the mutex. Errors inside that locked section are caught
 * and come back as false, 0 or a shorter list.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Screen
{
    /// <summary>
    /// OLED v1.0 without Display Control
    /// </summary>
    public class ITH2RamOLedIT57xxV0100 : ITH2RamOLedIT57xxBase
    {
        #region Constant Value of EC Space Offset (V1.0)


        /// <summary>
        /// The three sensor fields are 2-byte words, so their offsets step by 2. RetrieveSensorData
        /// and Write both take their offsets from these constants, so changing one here moves
        /// reading and writing together.
        /// </summary>
        private const int EC_SPACE_OFFSET_CPU_BCLK      = 0x00;


        private const int EC_SPACE_OFFSET_CPU_RATIO     = 0x02;


        private const int EC_SPACE_OFFSET_DDR_RATIO     = 0x04;


        /// <summary>
        /// Only bit 0 of this byte acts as the display switch here: Enable rewrites bit 0 and keeps
        /// the other bits, and IsEnable tests bit 0 alone.
        /// </summary>
        private const int EC_SPACE_OFFSET_DISPLAY_ENABLE = 0x06;


        /// <summary>
        /// WriteBrightness clamps what it stores here to 0 to 100, while ReadBrightness returns
        /// whatever byte it finds.
        /// </summary>
        private const int EC_SPACE_OFFSET_OLED_BRIGHTNESS = 0x07; 


        #endregion Constant Value of EC Space Offset (V1.0)


        #region Constructor and Destructor


        /// <summary>
        /// Builds an instance that no method will act on. With IsSupported false, every public
        /// method returns its failure value without mounting shared memory, and no base address or
        /// H2RAM register is set up.
        /// </summary>
        public ITH2RamOLedIT57xxV0100()
        {
            IsSupported = false;
            ContentVersion = new Version(1,0);
        }

        /// <summary>
        /// Only the IT8795E passes this check. For any other chip the constructor returns before
        /// any setup, so IsSupported is never set true here and ContentVersion is left unassigned.
        /// </summary>
        public ITH2RamOLedIT57xxV0100(ChipModels chip, ushort baseAddress, uint h2ramAddressBits, byte version)
        {
            bool bIsCompatible = false;

            if (chip == ChipModels.IT8795E)
            {
                bIsCompatible = true;
            }

            if (bIsCompatible == false)
            {
                return;
            }

            ECAddressMap.BaseAddress    = baseAddress;
            ChipModel = chip;

            Version = version;

            // IsSupported stays false until every register setting below has been applied. An
            // exception partway through therefore leaves an object that the public methods refuse
            // to use.
            IsSupported = false;

            
            // When the register value is this chip-specific type, it is given the chip model
            // before its value is assigned. Other register value types skip this step.
            IT879x2H2RAMBaseAddressRegisterValue newRegisterValue = H2RAMBaseAddressSet.RegisterValue as IT879x2H2RAMBaseAddressRegisterValue;
            if(newRegisterValue != null)
            {
                newRegisterValue.ChipModel = chip;
            }

            // The caller's address bits and the function offset 0xC90 are stored in the register
            // value, and the memory map is reset only after both are assigned. The V2.0 subclass
            // replaces this offset after this constructor has run.
            H2RAMBaseAddressSet.RegisterValue.Value               = h2ramAddressBits;
            H2RAMBaseAddressSet.RegisterValue.FunctionOffset      = EC_SPACE_OFFSET_BASE;
            H2RAMBaseAddressSet.PhysicalMemoryMap.Reset();

            int  tMajor = 1, tMinor = 0;

            ContentVersion = new Version(tMajor, tMinor);
            IsSupported = true;
        }

        #endregion Constructor and Destructor


        #region Function for Control OLed


        /// <summary>
        /// Turns the display on or off by a read-modify-write of the byte at 0x06 that changes bit
        /// 0 only. For example, a stored 0x06 becomes 0x07 when enabling, and a stored 0x07 becomes
        /// 0x06 when disabling. It returns false when unsupported, when mounting or reading fails,
        /// or on any exception, and otherwise returns WriteByteEx's result.
        /// </summary>
        public virtual bool Enable(bool bEnable)
        {
            bool bRetValue = false;
            bool bIsSuccess = false;
            bool bReadVar = false;
            uint rawData      = 0;
            uint newRawData   = 0;

            int    nEnableOffset        = EC_SPACE_OFFSET_DISPLAY_ENABLE;
            bool bLockSuccess    = false;
            Mutex currentPlatformMutex = null;
            bool bInitiallyOwned = false;

            if (IsSupported == false)
            {
                return bRetValue;
            }

            try
            {
                // The mutex is used whenever the name is neither null nor empty. A whitespace-only
                // name also passes, because the first test already succeeds for it.
                if(string.IsNullOrEmpty(H2RAMBaseAddressSet.MutexName) == false ||
                   string.IsNullOrWhiteSpace(H2RAMBaseAddressSet.MutexName)    == false)
                {
                    // bInitiallyOwned is always false, so the condition below is always true. The
                    // thread therefore blocks on WaitOne until it owns the named mutex, whether or
                    // not this call created it.
                    currentPlatformMutex = new Mutex(bInitiallyOwned, H2RAMBaseAddressSet.MutexName, out bLockSuccess);
                    if ((bInitiallyOwned && bLockSuccess) == false)
                    {
                        currentPlatformMutex.WaitOne();
                    }
                }

                // Mounting happens only after the lock is held. bIsSuccess records the result so
                // that finally unmounts only a window that was actually mounted.
                bIsSuccess = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (bIsSuccess == false)
                {
                    // When the mount fails this returns false.
                    return bRetValue;
                }

                // If the read fails, returning here skips the write, so the byte keeps its value.
                // The finally block still releases the mutex.
                rawData = ReadByteEx(nEnableOffset, out bReadVar);
                if (bReadVar == false)
                {
                    return bRetValue;
                }
                // A zero byte becomes 1 when enabling and stays 0 when disabling.
                if (rawData == 0x00)
                {
                    newRawData = bEnable ? 0x01u : 0x00u;
                }
                else
                {
                    // Clearing bit 0 and then setting it when enabling keeps the other seven bits
                    // of the byte as they were.
                    newRawData   = (rawData & 0xFE);
                    if (bEnable)
                    {
                        newRawData |= 0x01;
                    }
                }
                
                // Success is reported from the write result.
                bRetValue = WriteByteEx(nEnableOffset, (byte)newRawData);
            }
            catch (Exception) { bRetValue = false; }
            finally
            { 
                // Unmounting happens while the mutex is still held, reversing the order of
                // acquisition. The early returns inside try also pass through here.
                if (bIsSuccess)
                {
                    UnmountShareMemory();
                }

                if(currentPlatformMutex != null)
                {
                    currentPlatformMutex.ReleaseMutex();
                    currentPlatformMutex.Close();
                    currentPlatformMutex = null;
                }
            }


            return bRetValue;
        }


        /// <summary>
        /// Returns true only when the byte at 0x06 is nonzero and its bit 0 is set. For example,
        /// 0x03 gives true and 0x02 gives false. An unsupported instance, a failed mount or an
        /// exception gives false.
        /// </summary>
        public virtual bool IsEnable()
        {
            bool bRetValue = false;
            bool bIsSuccess = false;
            bool bReadVar = false;
            uint rawData      = 0x0000;

            bool bLockSuccess    = false;
            Mutex currentPlatformMutex = null;
            bool bInitiallyOwned = false;
            if (IsSupported == false)
            {
                return bRetValue;
            }

            try
            {
                if(string.IsNullOrEmpty(H2RAMBaseAddressSet.MutexName) == false ||
                   string.IsNullOrWhiteSpace(H2RAMBaseAddressSet.MutexName)    == false)
                {
                    currentPlatformMutex = new Mutex(bInitiallyOwned, H2RAMBaseAddressSet.MutexName, out bLockSuccess);
                    if ((bInitiallyOwned && bLockSuccess) == false)
                    {
                        currentPlatformMutex.WaitOne();
                    }
                }

                bIsSuccess = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (bIsSuccess == false)
                {
                    return bRetValue;
                }

                rawData = ReadByteEx(EC_SPACE_OFFSET_DISPLAY_ENABLE, out bReadVar);
                if (rawData > 0x0000)
                {
                    bRetValue = ((rawData & 0x01) == 0x01);
                }
            }
            catch (Exception) { bRetValue = false; }
            finally
            { 
                if (bIsSuccess)
                {
                    UnmountShareMemory();
                }

                if(currentPlatformMutex != null)
                {
                    currentPlatformMutex.ReleaseMutex();
                    currentPlatformMutex.Close();
                    currentPlatformMutex = null;
                }
            }


            return bRetValue;
        }
        #endregion Function for Control OLed


        #region Read Function for Get Current Content


        /// <summary>
        /// Fills the caller's list with CPU base clock, CPU ratio and DDR ratio, in that order. The
        /// list is cleared before the support check, so an unsupported instance leaves it empty,
        /// and a null list is ignored. A field whose read fails is left out, and an exception stops
        /// the filling, so the list can hold fewer than three entries.
        /// </summary>
        public virtual void Read(List<ITH2RamOLedSensorData> pCurrentOLedSensorData)
        {
            bool bRetValue = false;

            ITH2RamOLedSensorData tempCpuBClkData   = null;
            ITH2RamOLedSensorData tempCpuRatioData  = null;
            ITH2RamOLedSensorData tempDDRRatioData  = null;

            bool bLockSuccess    = false;
            Mutex currentPlatformMutex = null;
            bool bInitiallyOwned = false;

            if (pCurrentOLedSensorData == null)
            {
                return;
            }

            if (pCurrentOLedSensorData.Count > 0)
            {
                pCurrentOLedSensorData.Clear();
            }

            if (IsSupported == false)
            {
                return;
            }

            try
            {
                if(string.IsNullOrEmpty(H2RAMBaseAddressSet.MutexName) == false ||
                   string.IsNullOrWhiteSpace(H2RAMBaseAddressSet.MutexName)    == false)
                {
                    currentPlatformMutex = new Mutex(bInitiallyOwned, H2RAMBaseAddressSet.MutexName, out bLockSuccess);
                    if ((bInitiallyOwned && bLockSuccess) == false)
                    {
                        currentPlatformMutex.WaitOne();
                    }
                }
                
                // Here the mount result also serves as the flag that decides whether finally
                // unmounts.
                bRetValue = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (bRetValue == false)
                {
                    return;
                }

                //EC space [0x90:0x00] With 2 bytes
                RetrieveSensorData(ITH2RamOLedSensorTypes.CPUBaseClock, out tempCpuBClkData);
                // RetrieveSensorData hands back null when its read fails, and this check turns
                // that into a missing entry rather than a null element.
                if (tempCpuBClkData != null)
                {
                    pCurrentOLedSensorData.Add(tempCpuBClkData);
                }

                //EC space [0x90:0x02] With 2 bytes
                RetrieveSensorData(ITH2RamOLedSensorTypes.CPURatio, out tempCpuRatioData);
                if (tempCpuRatioData != null)
                {
                    pCurrentOLedSensorData.Add(tempCpuRatioData);
                }

                //EC space [0x90:0x04] With 2 bytes
                RetrieveSensorData(ITH2RamOLedSensorTypes.DDRRatio, out tempDDRRatioData);
                if (tempDDRRatioData != null)
                {
                    pCurrentOLedSensorData.Add(tempDDRRatioData);
                }


            }
            catch (Exception) 
            {}
            finally
            {
                if (bRetValue)
                {
                    UnmountShareMemory();
                }

                if(currentPlatformMutex != null)
                {
                    currentPlatformMutex.ReleaseMutex();
                    currentPlatformMutex.Close();
                    currentPlatformMutex = null;
                }
            }
        }

        #endregion Read Function for Get Current Content


        #region Write Function for Write to EC Space

        /// <summary>
        /// notice : 
        /// There, any data will be written to The EC Space, 
        /// must insure the data is correct and valid.
        /// invalid data may be cause computer write an incorrect data 
        /// to Low-Level Hardware Module and damaged the hardware.
        /// </summary>
        /// <param name="newOLedSensorData"></param>
        public virtual bool Write(List<ITH2RamOLedSensorData> newOLedSensorData)
        {
            bool bRetValue = false;
            bool bIsSuccess = false;
            int nEcSpaceOffset = 0;
            uint ConvertedRawdata = 0;

            bool bLockSuccess    = false;
            Mutex currentPlatformMutex = null;
            bool bInitiallyOwned = false;
            // An empty list returns false without taking the lock or mounting memory.
            if (newOLedSensorData.Count == 0)
            {
                return bRetValue;
            }

            if (IsSupported == false)
            {
                return bRetValue;
            }

            try
            {
                if(string.IsNullOrEmpty(H2RAMBaseAddressSet.MutexName) == false ||
                   string.IsNullOrWhiteSpace(H2RAMBaseAddressSet.MutexName)    == false)
                {
                    currentPlatformMutex = new Mutex(bInitiallyOwned, H2RAMBaseAddressSet.MutexName, out bLockSuccess);
                    if ((bInitiallyOwned && bLockSuccess) == false)
                    {
                        currentPlatformMutex.WaitOne();
                    }
                }
                
                bIsSuccess = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (bIsSuccess == false)
                {
                    return bRetValue;
                }

                // Each entry writes at most one field. The flags are tested in the order base
                // clock, CPU ratio, DDR ratio, so an entry carrying several flags writes only the
                // first match, and an entry with none of them is skipped. A later entry for the
                // same field overwrites an earlier one.
                foreach (ITH2RamOLedSensorData currentOLedSensorData in newOLedSensorData)
                {                    
                    //EC space [0x90:0x00] With 2 bytes
                    if (currentOLedSensorData.Selection.HasFlag(ITH2RamOLedSensorTypes.CPUBaseClock))
                    {
                        // If this value is 0 or less, 0 is written.
                        ConvertedRawdata = 0;
                        if (currentOLedSensorData.Value > 0.0f)
                        {
                            // The value is divided by 1000, multiplied by 100 and rounded by
                            // Convert.ToUInt16. For example, 10000 is written as 1000. A result
                            // above 65535 throws OverflowException, which the catch turns into
                            // false, but any earlier entries have already been written by then.
                            ConvertedRawdata = System.Convert.ToUInt16((currentOLedSensorData.Value / 1000) * 100);
                        }
                        nEcSpaceOffset = EC_SPACE_OFFSET_CPU_BCLK;
                        WriteUInt16Ex(nEcSpaceOffset, (ushort)ConvertedRawdata);
                    }
                    //EC space [0x90:0x02] With 2 bytes
                    else if (currentOLedSensorData.Selection.HasFlag(ITH2RamOLedSensorTypes.CPURatio))
                    {
                        // The ratio is stored as a whole number rounded to the nearest value, so
                        // 42.6 becomes 43. A value below -0.5 or above 65535 throws
                        // OverflowException and ends the loop.
                        ConvertedRawdata = System.Convert.ToUInt16(currentOLedSensorData.Value);
                        nEcSpaceOffset = EC_SPACE_OFFSET_CPU_RATIO;
                        WriteUInt16Ex(nEcSpaceOffset, (ushort)ConvertedRawdata);
                    }
                    //EC space [0x90:0x04] With 2 bytes
                    else if (currentOLedSensorData.Selection.HasFlag(ITH2RamOLedSensorTypes.DDRRatio))
                    {
                        // DDR ratio is stored in hundredths, so 26.5 becomes 2650. Any value above
                        // 655.35 overflows the ushort and throws.
                        ConvertedRawdata = System.Convert.ToUInt16(currentOLedSensorData.Value * 100);
                        nEcSpaceOffset = EC_SPACE_OFFSET_DDR_RATIO;
                        WriteUInt16Ex(nEcSpaceOffset, (ushort)ConvertedRawdata);
                    }
                    
                }
                // true means the loop finished without an exception. The results of the individual
                // WriteUInt16Ex calls are not inspected.
                bRetValue = true;
            }
            catch (Exception) 
            { bRetValue = false; }
            finally
            { 
                if (bIsSuccess)
                {
                    UnmountShareMemory();
                }

                if(currentPlatformMutex != null)
                {
                    currentPlatformMutex.ReleaseMutex();
                    currentPlatformMutex.Close();
                    currentPlatformMutex = null;
                }
            }

            return bRetValue;
        }



        #endregion Write Function for Write to EC Space


        #region Brightness Function for Get / Set Brightness


        #region Read Function for Get Current Brightness Value


        /// <summary>
        /// Copies the raw brightness byte at 0x07 into the out value and returns true only when the
        /// read succeeds. The out value is set to 0 before anything else, so every failure path,
        /// including an unsupported instance, hands back 0.
        /// </summary>
        public virtual bool ReadBrightness(out uint pCurrentBrightnessValue)
        {
            bool bRetValue = false;

            bool bIsSuccess          = false;
            bool bReadVar            = false;
            int nEcSpaceOffset = EC_SPACE_OFFSET_OLED_BRIGHTNESS;
            uint rawData         = 0x00;
            bool bLockSuccess    = false;
            Mutex currentPlatformMutex = null;
            bool bInitiallyOwned = false;

            pCurrentBrightnessValue = 0;
            if (IsSupported == false)
            {
                return bRetValue;
            }

            try
            {
                if(string.IsNullOrEmpty(H2RAMBaseAddressSet.MutexName) == false ||
                   string.IsNullOrWhiteSpace(H2RAMBaseAddressSet.MutexName)    == false)
                {
                    currentPlatformMutex = new Mutex(bInitiallyOwned, H2RAMBaseAddressSet.MutexName, out bLockSuccess);
                    if ((bInitiallyOwned && bLockSuccess) == false)
                    {
                        currentPlatformMutex.WaitOne();
                    }
                }

                bIsSuccess = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (bIsSuccess == false)
                {
                    return bRetValue;
                }

                rawData = ReadByteEx(nEcSpaceOffset, out bReadVar);
                if (bReadVar)
                {
                    pCurrentBrightnessValue = rawData;
                    bRetValue = true;
                }
            }
            catch (Exception) { bRetValue = false; }
            finally
            { 
                if (bIsSuccess)
                {
                    UnmountShareMemory();
                }

                if(currentPlatformMutex != null)
                {
                    currentPlatformMutex.ReleaseMutex();
                    currentPlatformMutex.Close();
                    currentPlatformMutex = null;
                }
            }


            return bRetValue;
        }
        #endregion Read Function for Get Current Brightness Value


        #region Write Function for Write New Brightness Value


        /// <summary>
        /// Stores a brightness byte at 0x07 and returns WriteByteEx's result. The clamping below
        /// runs inside the locked, mounted section, so it is skipped whenever mounting fails.
        /// </summary>
        public virtual bool WriteBrightness(uint newBrightnessValue)
        {
            bool bRetValue = false;
            bool bIsSuccess = false;
            int nEcSpaceOffset = EC_SPACE_OFFSET_OLED_BRIGHTNESS;

            uint Converted = 0x00;
            bool bLockSuccess    = false;
            Mutex currentPlatformMutex = null;
            bool bInitiallyOwned = false;
            if (IsSupported == false)
            {
                return bRetValue;
            }

            try
            {
                if(string.IsNullOrEmpty(H2RAMBaseAddressSet.MutexName) == false ||
                   string.IsNullOrWhiteSpace(H2RAMBaseAddressSet.MutexName)    == false)
                {
                    currentPlatformMutex = new Mutex(bInitiallyOwned, H2RAMBaseAddressSet.MutexName, out bLockSuccess);
                    if ((bInitiallyOwned && bLockSuccess) == false)
                    {
                        currentPlatformMutex.WaitOne();
                    }
                }

                bIsSuccess = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (bIsSuccess == false)
                {
                    return bRetValue;
                }
                

                // Values above 100 are clamped to 0x64 (100), so 150 is written as 100. Values
                // from 0 to 100 pass unchanged, which keeps Convert.ToByte from overflowing.
                if (newBrightnessValue > 100)
                {
                    Converted = 0x64;
                }
                else
                {
                    Converted = System.Convert.ToByte(newBrightnessValue);
                }
                
                bRetValue = WriteByteEx(nEcSpaceOffset, (byte)Converted);
            }
            catch (Exception) { bRetValue = false; }
            finally
            { 
                if (bIsSuccess)
                {
                    UnmountShareMemory();
                }

                if(currentPlatformMutex != null)
                {
                    currentPlatformMutex.ReleaseMutex();
                    currentPlatformMutex.Close();
                    currentPlatformMutex = null;
                }
            }

            return bRetValue;
        }
        #endregion Write Function for Write New Brightness Value


        #endregion Brightness Function for Get / Set Brightness


        #region Sensor Data Retrieve


        /// <summary>
        /// Reads one sensor word and converts it. The caller must already hold the mutex and have
        /// the window mounted, as Read does. An unknown selection maps to offset -1 and, like a
        /// failed read, leaves pCurrentData null.
        /// </summary>
        private void RetrieveSensorData(ITH2RamOLedSensorTypes sensorSelection, out ITH2RamOLedSensorData pCurrentData)
        {
            bool bReadVar = false;
            int nEcSpaceOffset = -1;
            uint rawData = 0;
            float convertedValue = 0f;

            pCurrentData = null;

            switch (sensorSelection)
            {
                case ITH2RamOLedSensorTypes.CPUBaseClock:
                    nEcSpaceOffset = EC_SPACE_OFFSET_CPU_BCLK;
                    break;
                case ITH2RamOLedSensorTypes.CPURatio:
                    nEcSpaceOffset = EC_SPACE_OFFSET_CPU_RATIO;
                    break;
                case ITH2RamOLedSensorTypes.DDRRatio:
                    nEcSpaceOffset = EC_SPACE_OFFSET_DDR_RATIO;
                    break;
                default:
                    nEcSpaceOffset = -1;
                    break;
            }

            if (nEcSpaceOffset < 0)
            {
                return;
            }

            rawData = ReadUInt16Ex(nEcSpaceOffset, out bReadVar);
            if (bReadVar == false)
            {
                return;
            }

            // Base clock and DDR ratio are stored in hundredths, so a raw 2650 becomes 26.5, and a
            // raw 0 stays 0. CPU ratio is taken as the raw whole number.
            if (sensorSelection == ITH2RamOLedSensorTypes.CPUBaseClock ||
                sensorSelection == ITH2RamOLedSensorTypes.DDRRatio)
            {
                if (rawData > 0)
                {
                    convertedValue = rawData / 100.0f;
                }
            }
            else
            {
                convertedValue = rawData;
            }

            // A new object is built for each successful read, so lists filled by separate Read
            // calls never share entries.
            pCurrentData = new ITH2RamOLedSensorData(sensorSelection, convertedValue);
        }


        #endregion Sensor Data Retrieve

    }
}
