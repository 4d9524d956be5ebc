/*
 * Extends the V1.0 OLED access with a USB power-delivery wattage byte at offset 0x07 and a
 * power-delivery display switch at 0x08. It also moves the H2RAM function offset from 0xC90 to
 * 0xAA0. Read and Write first run the V1.0 logic, which takes and releases the mutex and mounts
 * and unmounts on its own. They then repeat the lock, mount, access, unmount sequence for the
 * extra field. Because these are two separate lock sessions, another holder of the mutex can run
 * between them.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Screen
{
    /// <summary>
    /// OLED v2.0 with PD W/ARR
    /// </summary>
    public class ITH2RamOLedIT57xxV0200 : ITH2RamOLedIT57xxV0100
    {
        #region Constant Value of EC Space Offset (V2.0)


        /// <summary>
        /// This offset matches the inherited brightness constant, so the wattage field and the
        /// brightness methods address the same byte.
        /// </summary>
        private const int EC_SPACE_OFFSET_PD_WATT = 0x07;


        /// <summary>
        /// This byte is handled whole: EnableDisplayPD stores exactly 0 or 1, and
        /// IsEnabledDisplayPD treats only 1 as enabled.
        /// </summary>
        private const int EC_SPACE_OFFSET_PD_WARR_ENABLE = 0x08;


        #endregion Constant Value of EC Space Offset (V2.0)


        #region Constructor and Destructor


        /// <summary>
        /// The base constructor runs first and, for an IT8795E, sets function offset 0xC90 and
        /// IsSupported; this body then replaces the offset with 0xAA0. The null-conditional check
        /// skips the register when the address set or its register value is null. ContentVersion
        /// becomes 2.0 even when the base rejected the chip, so it says nothing about support.
        /// </summary>
        public ITH2RamOLedIT57xxV0200(ChipModels chip, ushort baseAddress, uint h2ramAddressBits, byte version) : base(chip, baseAddress, h2ramAddressBits, version)
        {
            if(H2RAMBaseAddressSet?.RegisterValue != null)
            {
                H2RAMBaseAddressSet.RegisterValue.FunctionOffset = 0xAA0;
            }

            ContentVersion = new Version(2,0);
        }


        #endregion Constructor and Destructor


        #region Read Function for Get Current Content


        /// <summary>
        /// read the data form ec space
        /// </summary>
        /// <param name="pCurrentOLedSensorData"></param>
        public override void Read(List<ITH2RamOLedSensorData> pCurrentOLedSensorData)
        {
            // The base call clears the list and adds the three V1.0 fields. The wattage entry,
            // when its read succeeds, therefore comes after them.
            base.Read(pCurrentOLedSensorData);

            bool bRetValue = false;
            bool bReadVar  = false;
            Mutex currentPlatformMutex = null;
            bool bLockSuccess    = false;
            bool bInitiallyOwned = false;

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

                bRetValue = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if(bRetValue == false)
                {
                    return;
                }



                //EC space [0x10:0x07] 
                uint     rawData   = ReadByteEx(EC_SPACE_OFFSET_PD_WATT, out bReadVar);
                // The raw byte becomes the value directly, so 65 gives 65.0. A failed read adds no
                // entry.
                if(bReadVar)
                {
                    ITH2RamOLedSensorData tempData = new ITH2RamOLedSensorData(ITH2RamOLedSensorTypes.USBPowerDelivery, rawData);
                    pCurrentOLedSensorData.Add(tempData);
                }
                
            }
            catch (Exception) {}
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
        public override bool Write(List<ITH2RamOLedSensorData> newOLedSensorData)
        {
            // The V1.0 write runs to completion first, including its own lock and unmount. Its
            // result becomes this method's result unless an exception occurs below. An empty list
            // makes that result false, yet the steps below still run.
            bool bRetValue = base.Write(newOLedSensorData);

            bool bIsSuccess = false;
            Mutex currentPlatformMutex = null;
            bool bLockSuccess    = false;
            bool bInitiallyOwned = false;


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

                // USBPowerDelivery is matched by equality, not HasFlag, so an entry whose
                // Selection combines it with other flags is not written here. Every matching entry
                // writes the same byte, so the last one wins.
                foreach (ITH2RamOLedSensorData currentOLedSensorData in newOLedSensorData)
                {                    
                    // EC space [0x10:0x07] 
                    if (currentOLedSensorData.Selection == ITH2RamOLedSensorTypes.USBPowerDelivery)
                    {
                        byte tempValue = 0; 
                        if(currentOLedSensorData.Value > 0.0f)
                        {
                            // Math.Round rounds halves to even, so 12.5 gives 12 and 13.5 gives
                            // 14, and values of 0 or less write 0. In the default unchecked
                            // context the byte cast keeps only the low 8 bits, so 300 gives 44.
                            tempValue = (byte)Math.Round(currentOLedSensorData.Value);
                        }

                        // The result of this write is not checked, so a failed wattage write does
                        // not change the returned value.
                        WriteByteEx(EC_SPACE_OFFSET_PD_WATT, tempValue);
                    }                    
                }
                // Reaching this point keeps the base result even if the list had no power-delivery
                // entry.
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

        #endregion Write Function for Write to EC Space


        #region OLed Setting Function for V 2.0


        /// <summary>
        /// Writes 1 or 0 over the whole byte at 0x08 instead of changing one bit as Enable does, so
        /// any other bits in that byte end up cleared. It returns WriteByteEx's result, or false
        /// when unsupported, when mounting fails or on an exception.
        /// </summary>
        public bool EnableDisplayPD(bool bEnable)
        {
            bool bRetValue = false;
            bool bIsSuccess = false;
            Mutex currentPlatformMutex = null;
            bool bLockSuccess    = false;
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

                //EC space [0x10 : 0x08] bit 0
                uint    nReadWrite    = (bEnable ? (byte)0x01 : (byte)0x00);
                bRetValue = WriteByteEx(EC_SPACE_OFFSET_PD_WARR_ENABLE, (byte)nReadWrite);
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


        /// <summary>
        /// Returns true only when the byte at 0x08 reads exactly 1, so a value such as 0x03 gives
        /// false, unlike IsEnable's bit 0 test. A failed read, a failed mount or an unsupported
        /// instance also gives false.
        /// </summary>
        public bool IsEnabledDisplayPD()
        {
            bool bRetValue = false;

            bool bIsSuccess  = false;
            bool bReadVar    = false;
            Mutex currentPlatformMutex = null;
            bool bLockSuccess    = false;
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

                //EC space [0x10:0x08]
                uint rawData = ReadByteEx(EC_SPACE_OFFSET_PD_WARR_ENABLE, out bReadVar);
                if (bReadVar)
                {
                    bRetValue = (rawData == 1);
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
        #endregion OLed Setting Function

    }
}
