/*
 * Reads and writes the lighting settings of an IT8791E or IT8790F controller through a 128-byte
 * H2RAM window that the base class enables, mounts and gives byte access to. The constructor
 * checks the chip and address, then reads the firmware version to decide IsSupported; every other
 * member returns a default at once while IsSupported is false. Each public method follows the same
 * order: wait on the named mutex when one is configured, enable shared memory, mount 128 bytes,
 * read or write, then in a finally block unmount, disable and release the mutex. Colours are
 * stored as three bytes in Blue, Red, Green order. The mode byte is built and decoded only through
 * ITH2RamColorControlModeGenerator.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Diagnostics.CodeAnalysis;

using Norrano.EnvironmentControl.Common.LightingControl;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM;



namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Lighting
{
    /// <summary>
    /// The window layout is fixed by the offset constants: mode byte at 0, static colour at 1 to 3,
    /// interval high and low bytes at 4 and 5, and cycling colours from 6 in 3-byte steps. With at
    /// most 12 cycling colours the last byte written is 6 + 11 * 3 + 2 = 41, which stays inside the
    /// 128 bytes mounted by every public method. The interval is a 16-bit count of seconds split
    /// across the two interval bytes.
    /// </summary>
    public class ITH2RamColorControl : ITH2RamBase
    {
        #region -   Constant Definitions   -
        /// <summary>
        /// Offset by function for base EC address.
        /// </summary>
        private const int EC_SPACE_OFFSET_BASE = 0xA80;

        /// <summary>
        /// Buffer size for operations.
        /// </summary>
        private const int MAX_EC_SPACE_BUFFER_SIZE = 128;

        /// <summary>
        /// Max supported color array count.
        /// </summary>
        private const int MAX_COLOR_ARRAY_COUNT = 12;

        /// <summary>
        /// Operating mode.
        /// </summary>
        private const int EC_SPACE_OFFSET_MODE = 0;

        /// <summary>
        /// PWM1 of Static mode.
        /// </summary>
        private const int EC_SPACE_OFFSET_STATIC_PWM1 = 1;

        /// <summary>
        /// PWM2 of Static mode.
        /// </summary>
        private const int EC_SPACE_OFFSET_STATIC_PWM2 = 2;

        /// <summary>
        /// PWM3 of Static mode.
        /// </summary>
        private const int EC_SPACE_OFFSET_STATIC_PWM3 = 3;

        /// <summary>
        /// Interval high of Cycling mode.
        /// </summary>
        private const int EC_SPACE_OFFSET_INTERVAL_HIGH = 4;

        /// <summary>
        /// Interval low of Cycling mode.
        /// </summary>
        private const int EC_SPACE_OFFSET_INTERVAL_LOW = 5;

        /// <summary>
        /// Color array of cycling mode.
        /// Each color occupies three bytes (Blue, Red, Green).
        /// </summary>
        private const int EC_SPACE_OFFSET_COLOR_ARRAY = 6;
        #endregion


        #region -   Constructor and Destructor   -
        /// <summary>
        /// Initializes a new instance of the ITH2RamColorControl class.
        /// </summary>
        /// <param name="chip"> Chip model. </param>
        /// <param name="h2ramAddressBits"> Starting address of H2RAM (bits, 16-bit alignment). </param>
        public ITH2RamColorControl(ChipModels chip, UInt32 h2ramAddressBits, byte version)
        {
            // Holds the result of the chip-model test; it is reset below before use, so its
            // starting value has no effect.
            Boolean bCompareResult = false;

            #region -   Argument Checks   -
            bCompareResult = false;
            // Only these two chip models are accepted; any other model fails the test below and
            // the constructor throws NotSupportedException before any property is set.
            if ((chip == ChipModels.IT8791E) || (chip == ChipModels.IT8790F))
            {
                bCompareResult = true;
            }
            else
            {
                bCompareResult = false;
            }
            if (bCompareResult == false)
            {
                throw new NotSupportedException();
            }

            // A zero H2RAM address is rejected in the same way, so an instance always holds a
            // non-zero address.
            if (h2ramAddressBits == 0x00)
            {
                throw new NotSupportedException();
            }
            #endregion


            this.ECAddressMap.BaseAddress = 0x00;


            #region -   Set Properties   -
            // ChipModel and Version must be set before RetrieveFirmwareVersion runs further down,
            // because that method passes them, together with the H2RAM register value, to a new
            // ITH2RamFirmwareVersion object.
            base.ChipModel = chip;
            base.Version = version;

            base.GpioAddress = 0x00;
            // IsSupported starts false and only the firmware version check at the end of the
            // constructor can turn it on.
            base.IsSupported = false;
            #endregion


            #region -   Set H2RAM Register Value   -
            // Starting address of H2RAM (bits, 16-bit alignment).
            // SIO + Offset : IT8791
            // Bank0 + Offset : IT8790
            this.H2RAMBaseAddressSet.RegisterValue.Value = h2ramAddressBits;

            // Offset : Base address
            // This element is changed by function scope.
            this.H2RAMBaseAddressSet.RegisterValue.FunctionOffset = EC_SPACE_OFFSET_BASE; 

            // online
            this.H2RAMBaseAddressSet.PhysicalMemoryMap.Reset();
            #endregion


            #region -   Check H2RAM Support Status   -
            // Zero is kept as the "no version" value; RetrieveFirmwareVersion leaves both outputs
            // at zero whenever it cannot obtain a usable version.
            int nFirmwareMainVersion = 0;
            int nFirmwareSubVersion = 0;//初始化

            // This read needs the H2RAM register value and function offset set above, so it must
            // stay after that block. The two results are stored in the public properties even when
            // the chip is later judged unsupported.
            this.RetrieveFirmwareVersion(out nFirmwareMainVersion, out nFirmwareSubVersion);
            this.FirmwareMainVersion = nFirmwareMainVersion;
            this.FirmwareSubVersion = nFirmwareSubVersion;

            this.IsSupported = false;
            // A main version of zero means the version could not be read, so the constructor ends
            // here and the instance stays unsupported; every public method will then return false
            // or its default output.
            if (nFirmwareMainVersion == 0) return;
            // Support depends on both parts of the version. For example main 0x03 with sub 0x38
            // stays unsupported while 0x03 with sub 0x39 is supported; main 0x05 needs sub 0x07 or
            // higher; any other main version, such as 0x04, is unsupported.
            switch (nFirmwareMainVersion)
            {
                case 0x03:
                    if (nFirmwareSubVersion >= 0x39)
                    {
                        this.IsSupported = true;
                    }
                    break;
                case 0x05://线控,用0x5的版本
                    if (nFirmwareSubVersion >= 0x07)
                    {
                        this.IsSupported = true;
                    }
                    break;
                default:

                    this.IsSupported = false;
                    break;
            }
            #endregion
        }
        #endregion.


        #region -   Properties   -
        /// <summary>
        /// Get a value for main firmware version.
        /// </summary>
        public int FirmwareMainVersion { get; protected set; }

        /// <summary>
        /// Get a value for sub firmware version.
        /// </summary>
        public int FirmwareSubVersion { get; protected set; }
        #endregion


        #region -   Methods   -
        #region -   Initialize and Reset Operations   -
        /// <summary>
        /// Initialize ITH2RamColorControl.
        /// </summary>
        /// <param name="newStaticColor"> new static color. </param>
        /// <param name="newCyclingColors"> new cycling color array. </param>
        /// <param name="newColorChangeInterval"> new color change interval. </param>
        /// <param name="pNewMode"> new mode. </param>
        /// <returns>
        /// return a value.
        /// "true" for success, and "false" is failure.
        /// </returns>
        public Boolean InitializeTable(Color newStaticColor, List<Color> newCyclingColors,
            TimeSpan newColorChangeInterval, out LightingControlModes pNewMode)
        {
            #region -   Local Variables   -
            // Puts the device into Static mode with newStaticColor, then stores the cycling
            // colours and interval without switching the mode, so the cycle table is ready for a
            // later SetMode call. pNewMode reports the mode set by the static write.
            Boolean bResult = false;
            Boolean bMountResult = false;
            Boolean bEnableState = false;
            // Receives the mode from the cycling write; since that write is called with bWriteMode
            // false, only pNewMode from the static write is passed back to the caller.
            LightingControlModes pCyclingMode = LightingControlModes.None;
            Boolean bCreatedNewMutex = false;
            Mutex pMutex = null;
            // Passed as initiallyOwned to the Mutex constructor; because it is false here, the
            // mutex is never owned on creation and must be acquired with WaitOne.
            Boolean bMutexOwned = false;
            #endregion


            #region -   Local Variables   -
            pNewMode = LightingControlModes.None;
            #endregion


            #region -   Initial Checks   -
            // An unsupported instance returns false before any mutex is created or shared memory
            // is touched.
            if (this.IsSupported == false)
            {
                return bResult;
            }
            #endregion


            #region -   Write Table   -
            try
            {
                #region -   Create Mutex   -
                // The combined test is true whenever the name is neither null nor empty; with a
                // null or empty name the method works without any cross-process lock.
                if ((string.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) == false)
                    || (string.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName) == false))
                {
                    // Because bMutexOwned is false, the condition below is always true, so WaitOne
                    // always runs and blocks until any other holder of this named mutex releases
                    // it.
                    pMutex = new Mutex(bMutexOwned, this.H2RAMBaseAddressSet.MutexName, out bCreatedNewMutex);
                    if ((bMutexOwned == false) || (bCreatedNewMutex == false))
                    {
                        pMutex.WaitOne();
                    }
                }
                #endregion


                #region -   Enable Share Memory and Mount Memory   -
                // Shared memory is enabled before mounting. An early return inside the try still
                // runs the finally block, so disabling and mutex release happen on every exit
                // path.
                bResult = this.EnableShareMemory(true, out bEnableState);
                if (bResult == false) return bResult;

                // 128 bytes covers every offset this class uses, up to byte 41 for the twelfth
                // cycling colour.
                bMountResult = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);// 强制挂载128字节
                if (bMountResult == false) return false;
                #endregion


                #region -   Write Data   -
                // Set color
                bResult = this.WriteColor2ShareMemory(newStaticColor, out pNewMode);
                // The static write comes first: it stores the colour, sets Static mode and zeroes
                // both interval bytes. If it fails the cycling table is left untouched.
                if (bResult == false) return bResult;

                // Set interval and mode
                bResult = this.WriteColor2ShareMemory(newCyclingColors, newColorChangeInterval, false, out pCyclingMode);
                // The cycling write stores up to 12 colours and, only when the interval is
                // positive, overwrites the interval bytes just zeroed; with bWriteMode false the
                // mode byte stays Static.
                if (bResult == false) return bResult;
                #endregion
            }
            catch
            {
                // Any exception, including one from a null colour list, turns into a false result;
                // pNewMode may already hold Static if the failure came after the static write.
                bResult = false;
            }
            finally
            {
                #region -   Unmount Memory   -
                // Unmount only when mounting succeeded, so an early exit after a failed enable or
                // mount does not unmount.
                if (bMountResult)
                {
                    this.UnmountShareMemory();
                }
                #endregion


                #region -   Close Share Memory   -
                // Disabling runs on every path, even when enabling failed earlier.
                this.EnableShareMemory(false);
                #endregion


                #region -   Release and Close Mutex   -
                if (pMutex != null)
                {
                    // The mutex was acquired by WaitOne above, so it is released before being
                    // closed; the same thread that waited must release it.
                    pMutex.ReleaseMutex();
                    pMutex.Close();
                    pMutex = null;
                }
                #endregion
            }
            #endregion


            // True only when every write above succeeded; false for an unsupported chip, a failed
            // enable or mount, a failed write or an exception.
            return bResult;
        }

        /// <summary>
        /// Initialize ITH2RamColorControl.
        /// </summary>
        /// <param name="newCyclingColors"> new color array. </param>
        /// <param name="newColorChangeInterval"> new color change interval. </param>
        /// <param name="pNewMode"> new mode. </param>
        /// <returns>
        /// return a value.
        /// "true" for success, and "false" is failure.
        /// </returns>
        public Boolean InitializeTable(List<Color> newCyclingColors,
            TimeSpan newColorChangeInterval, out LightingControlModes pNewMode)
        {
            #region -   Local Variables   -
            // Stores the cycling colours and interval without writing the mode byte; pNewMode is
            // filled by reading the mode back from the device after the write, so it shows
            // whatever mode the device already had.
            Boolean bResult = false;
            Boolean bMountResult = false;
            Boolean bEnableState = false;
            Boolean bCreatedNewMutex = false;
            Mutex pMutex = null;
            Boolean bMutexOwned = false;
            #endregion


            #region -   Local Variables   -
            pNewMode = LightingControlModes.None;
            #endregion


            #region -   Initial Checks   -
            if (this.IsSupported == false)
            {
                return bResult;
            }
            #endregion


            #region -   Write Table   -
            try
            {
                #region -   Create Mutex   -
                if ((string.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) == false)
                    || (string.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName) == false))
                {
                    pMutex = new Mutex(bMutexOwned, this.H2RAMBaseAddressSet.MutexName, out bCreatedNewMutex);
                    if ((bMutexOwned == false) || (bCreatedNewMutex == false))
                    {
                        pMutex.WaitOne();
                    }
                }
                #endregion


                #region -   Enable Share Memory and Mount Memory   -
                bResult = this.EnableShareMemory(true, out bEnableState);
                if (bResult == false) return bResult;

                bMountResult = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);// 强制挂载128字节
                if (bMountResult == false) return false;
                #endregion


                #region -   Write Data   -
                // Set interval and mode
                bResult = this.WriteColor2ShareMemory(newCyclingColors, newColorChangeInterval, false, out pNewMode);
                // On failure pNewMode may still be None, because the read-back of the mode only
                // happens at the end of a successful colour write.
                if (bResult == false) return bResult;
                #endregion
            }
            catch
            {
                bResult = false;
            }
            finally
            {
                #region -   Unmount Memory   -
                if (bMountResult)
                {
                    this.UnmountShareMemory();
                }
                #endregion


                #region -   Close Share Memory   -
                this.EnableShareMemory(false);
                #endregion


                #region -   Release and Close Mutex   -
                if (pMutex != null)
                {
                    pMutex.ReleaseMutex();
                    pMutex.Close();
                    pMutex = null;
                }
                #endregion
            }
            #endregion


            return bResult;
        }
        #endregion


        #region -   Operations   -
       

        /// <summary>
        /// Set new color.
        /// </summary>
        /// <param name="newColor"> new color. </param>
        /// <returns>
        /// return a value.
        /// "true" for success, and "false" is failure.
        /// </returns>
        public Boolean SetColor(Color newColor)
        {
            #region -   Local Variables   -
            // Sets the static colour and switches the device to Static mode with a zero interval;
            // the reported mode is kept only in the local pNewMode.
            Boolean bResult = false;
            Boolean bMountResult = false;
            Boolean bEnableState = false;
            LightingControlModes pNewMode = LightingControlModes.None;
            Boolean bCreatedNewMutex = false;
            Mutex pMutex = null;
            Boolean bMutexOwned = false;
            #endregion


            #region -   Initial Checks   -
            if (this.IsSupported == false)
            {
                return bResult;
            }
            #endregion


            #region -   Set Color   -
            try
            {
                #region -   Create Mutex   -
                if ((string.IsNullOrEmpty(H2RAMBaseAddressSet.MutexName) == false)
                    || (string.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName) == false))
                {
                    pMutex = new Mutex(bMutexOwned, this.H2RAMBaseAddressSet.MutexName, out bCreatedNewMutex);
                    if ((bMutexOwned == false) || (bCreatedNewMutex == false))
                    {
                        // Lock (Continue to until opening permission)
                        pMutex.WaitOne();
                    }
                }
                #endregion


                #region -   Enable Share Memory and Mount Memory   -
                // Enable and Mount
                bResult = this.EnableShareMemory(true, out bEnableState);
                if (bResult == false) return bResult;

                bMountResult = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);// 强制挂载128字节
                if (bMountResult == false) return false;
                #endregion


                #region -   Write Data   -
                // Set new color
                bResult = this.WriteColor2ShareMemory(newColor, out pNewMode);
                #endregion


                #region -   Disable Share Memory and UnMount Memory   -
                // The operation is placed in the final statement.
                #endregion
            }
            catch
            {
                bResult = false;
            }
            finally
            {
                #region -   Unmount Memory   -
                if (bMountResult)
                {
                    this.UnmountShareMemory();
                }
                #endregion


                #region -   Close Share Memory   -
                this.EnableShareMemory(false);
                #endregion


                #region -   Release and Close Mutex   -
                if (pMutex != null)
                {
                    pMutex.ReleaseMutex();
                    pMutex.Close();
                    pMutex = null;
                }
                #endregion
            }
            #endregion


            return bResult;
        }

        /// <summary>
        /// Set new color.
        /// </summary>
        /// <param name="newColors"> new color array. </param>
        /// <param name="colorChangeInterval"> new color change interval. </param>
        /// <returns>
        /// return a value.
        /// "true" for success, and "false" is failure.
        /// </returns>
        public Boolean SetColor(List<Color> newColors, TimeSpan colorChangeInterval)
        {
            #region -   Local Variables   -
            // Writes the cycling colours and, when the interval is positive, sets ColorCycle mode
            // with the stored colour count and the new interval.
            Boolean bResult = false;
            Boolean bMountResult = false;
            Boolean bEnableState = false;
            LightingControlModes pNewMode = LightingControlModes.None;
            Boolean bCreatedNewMutex = false;
            Mutex pMutex = null;
            Boolean bMutexOwned = false;
            #endregion


            #region -   Initial Checks   -
            if (this.IsSupported == false)
            {
                return bResult;
            }

            // Count is read before the try block, so a null list throws to the caller instead of
            // returning false; an empty list returns false with no device access.
            if (newColors.Count == 0) return bResult;
            #endregion


            #region -   Set Color   -
            try
            {
                #region -   Create Mutex   -
                if ((string.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) == false)
                    || (string.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName) == false))
                {
                    pMutex = new Mutex(bMutexOwned, this.H2RAMBaseAddressSet.MutexName, out bCreatedNewMutex);
                    if ((bMutexOwned == false) || (bCreatedNewMutex == false))
                    {
                        pMutex.WaitOne();
                    }
                }
                #endregion

                #region -   Enable Share Memory and Mount Memory   -
                // Enable and Mount
                bResult = this.EnableShareMemory(true, out bEnableState);
                if (bResult == false) return bResult;

                bMountResult = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);// 强制挂载128字节
                if (bMountResult == false) return false;
                #endregion


                #region -   Write Data   -
                // Set interval and mode
                bResult = this.WriteColor2ShareMemory(newColors, colorChangeInterval, true, out pNewMode);
                // With bWriteMode true the mode byte becomes ColorCycle only when
                // colorChangeInterval is positive; with a zero or negative interval only the
                // colours are written and the mode is read back unchanged.
                if (bResult == false) return bResult;
                #endregion

            }
            catch
            {
                bResult = false;
            }
            finally
            {
                #region -   Unmount Memory   -
                if (bMountResult)
                {
                    this.UnmountShareMemory();
                }
                #endregion


                #region -   Close Share Memory   -
                this.EnableShareMemory(false);
                #endregion


                #region -   Release and Close Mutex   -
                if (pMutex != null)
                {
                    pMutex.ReleaseMutex();
                    pMutex.Close();
                    pMutex = null;
                }
                #endregion
            }
            #endregion


            return bResult;
        }
        #endregion


        #region -   Retrieve Operations   -
        /// <summary>
        /// Get current color.
        /// </summary>
        /// <param name="pCurrentColor"> current color. </param>
        /// <returns>
        /// return a value.
        /// "true" for success, and "false" is failure.
        /// </returns>
        public Boolean GetColor(out Color pCurrentColor)
        {
            #region -   Local Variables   -
            Boolean bResult = false;
            Boolean bMountResult = false;
            Boolean bEnableState = false;
            Boolean bCreatedNewMutex = false;
            Mutex pMutex = null;
            Boolean bMutexOwned = false;
            #endregion


            #region -   Local Variables   -
            // Black is returned whenever the read does not complete, including for an unsupported
            // chip.
            pCurrentColor = Color.Black;
            #endregion


            #region -   Initial Checks   -
            if (this.IsSupported == false)
            {
                return bResult;
            }
            #endregion


            #region -   Get Color   -
            try
            {
                #region -   Create Mutex   -
                if ((string.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) == false)
                    || (string.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName) == false))
                {
                    pMutex = new Mutex(bMutexOwned, this.H2RAMBaseAddressSet.MutexName, out bCreatedNewMutex);
                    if ((bMutexOwned == false) || (bCreatedNewMutex == false))
                    {
                        // Lock (Continue to until opening permission)
                        pMutex.WaitOne();
                    }
                }
                #endregion


                #region -   Enable Share Memory and Mount Memory   -
                // Enable and Mount
                bResult = this.EnableShareMemory(true, out bEnableState);
                if (bResult == false) return bResult;

                bMountResult = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);// 强制挂载128字节
                if (bMountResult == false) return false;
                #endregion


                #region -   Read Data   -
                // Reads the three static bytes at offsets 1 to 3 in Blue, Red, Green order;
                // Read2ShareMemory leaves the colour Black on a failed byte read.
                bResult = this.Read2ShareMemory(EC_SPACE_OFFSET_STATIC_PWM1, out pCurrentColor);
                #endregion


                #region -   Disable Share Memory and UnMount Memory   -
                // The operation is placed in the final statement.
                #endregion
            }
            catch
            {
                bResult = false;
                // An exception resets the colour so the caller never sees a partly built value.
                pCurrentColor = Color.Black;
            }
            finally
            {
                #region -   Unmount Memory   -
                if (bMountResult)
                {
                    this.UnmountShareMemory();
                }
                #endregion


                #region -   Close Share Memory   -
                this.EnableShareMemory(false);
                #endregion


                #region -   Release and Close Mutex   -
                if (pMutex != null)
                {
                    pMutex.ReleaseMutex();
                    pMutex.Close();
                    pMutex = null;
                }
                #endregion
            }
            #endregion


            return bResult;
        }

        /// <summary>
        /// Get current colors.
        /// </summary>
        /// <param name="pCurrentColors"> current color array. </param>
        /// <param name="pCurrentInterval"> current color change interval. </param>
        /// <returns>
        /// return a value.
        /// "true" for success, and "false" is failure.
        /// </returns>
        public Boolean GetColor(ref List<Color> pCurrentColors, out TimeSpan pCurrentInterval)
        {
            #region -   Local Variables   -
            // Reads the interval and, only when the mode byte decodes to ColorCycle, the number of
            // colours that byte says are stored. The caller's list is cleared and refilled in
            // place.
            Boolean bResult = false;
            Boolean bMountResult = false;
            Boolean bEnableState = false;
            Int32 nEcOffset = 0;
            Byte bCurrentValue = 0x00;
            Boolean bReadOKed = false;
            Int32 pIntervalValue = 0;
            Int32 nColorArrayCount = 0;
            LightingControlModes pCurrentMode = LightingControlModes.None;
            Boolean bCreatedNewMutex = false;
            Mutex pMutex = null;
            Boolean bMutexOwned = false;
            #endregion


            #region -   Local Variables   -
            pCurrentInterval = TimeSpan.Zero;
            #endregion


            #region -   Initial Checks   -
            if (this.IsSupported == false)
            {
                return bResult;
            }

            // A null list returns false without any device access; an existing list is emptied so
            // it holds only colours read in this call.
            if (pCurrentColors == null)
            {
                return bResult;
            }
            else if (pCurrentColors.Count > 0)
            {
                pCurrentColors.Clear();
            }
            #endregion


            #region -   Get Color   -
            try
            {
                #region -   Create Mutex   -
                if ((string.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) == false)
                    || (string.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName) == false))
                {
                    pMutex = new Mutex(bMutexOwned, this.H2RAMBaseAddressSet.MutexName, out bCreatedNewMutex);
                    if ((bMutexOwned == false) || (bCreatedNewMutex == false))
                    {
                        // Lock (Continue to until opening permission)
                        pMutex.WaitOne();
                    }
                }
                #endregion


                #region -   Enable Share Memory and Mount Memory   -
                // Enable and Mount
                bResult = this.EnableShareMemory(true, out bEnableState);
                if (bResult == false) return bResult;

                bMountResult = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);// 强制挂载128字节
                if (bMountResult == false) return false;
                #endregion


                #region -   Read Data   -
                // Get interval and size first
                bCurrentValue = this.ReadByteEx(EC_SPACE_OFFSET_INTERVAL_HIGH, out bReadOKed);
                // A failed byte read returns false at once; the finally block still unmounts,
                // disables and releases the mutex.
                if (bReadOKed == false)
                {
                    return false;
                }

                // The interval is big-endian across two bytes. For example high 0x01 and low 0x2C
                // give 256 + 44 = 300 seconds, or five minutes.
                pIntervalValue = bCurrentValue << 8;
                bCurrentValue = this.ReadByteEx(EC_SPACE_OFFSET_INTERVAL_LOW, out bReadOKed);
                if (bReadOKed == false)
                {
                    return false;
                }
                pIntervalValue += bCurrentValue;

                // The unit is seconds
                pCurrentInterval = TimeSpan.FromSeconds(pIntervalValue);

                // Get mode
                bCurrentValue = this.ReadByteEx(EC_SPACE_OFFSET_MODE, out bReadOKed);
                if (bReadOKed == false)
                {
                    return false;
                }

                // GetInfo decodes the mode and the stored colour count from the one mode byte.
                ITH2RamColorControlModeGenerator.GetInfo(bCurrentValue, out pCurrentMode, out nColorArrayCount);
                // For any mode other than ColorCycle no colours are read; the method returns true
                // with an empty list and the interval already read.
                if (pCurrentMode == LightingControlModes.ColorCycle)
                {
                    // Validate
                    if (nColorArrayCount > MAX_COLOR_ARRAY_COUNT)
                    {
                        // The decoded count is clamped to 12 so reads never go past the 12-slot
                        // colour table, which ends at byte 41.
                        nColorArrayCount = MAX_COLOR_ARRAY_COUNT;
                    }

                    // Get Color Array
                    for (int i = 0; i < nColorArrayCount; i++)
                    {
                        // Colour i starts at 6 + 3 * i; the i == 0 branch gives the same value.
                        // For example the fourth colour, i = 3, starts at byte 15.
                        if (i == 0)
                        {
                            nEcOffset = EC_SPACE_OFFSET_COLOR_ARRAY;
                        }
                        else
                        {
                            nEcOffset = EC_SPACE_OFFSET_COLOR_ARRAY + (i * 3);
                        }
                        
                        Color NewColor;
                        bResult = this.Read2ShareMemory(nEcOffset, out NewColor);
                        // The first failed colour read stops the loop; the list keeps the colours
                        // read so far and the method returns false.
                        if (bResult == false)
                        {
                            break;
                        }

                        pCurrentColors.Add(NewColor);
                    }
                }
                else
                {
                    // Marks success for the non-cycling path, where no colour read sets the
                    // result.
                    bResult = true;
                }
                #endregion


                #region -   Disable Share Memory and UnMount Memory   -
                // The operation is placed in the final statement.
                #endregion
            }
            catch
            {
                bResult = false;
            }
            finally
            {
                #region -   Unmount Memory   -
                if (bMountResult)
                {
                    this.UnmountShareMemory();
                }
                #endregion


                #region -   Close Share Memory   -
                this.EnableShareMemory(false);
                #endregion


                #region -   Release and Close Mutex   -
                if (pMutex != null)
                {
                    pMutex.ReleaseMutex();
                    pMutex.Close();
                    pMutex = null;
                }
                #endregion
            }
            #endregion


            return bResult;
        }

        /// <summary>
        /// Get current colors.
        /// </summary>
        /// <param name="totalColors"> count of colors to read. </param>
        /// <param name="pCurrentColors"> current color array. </param>
        /// <param name="pCurrentInterval"> current color change interval. </param>
        /// <returns>
        /// return a value.
        /// "true" for success, and "false" is failure.
        /// </returns>
        public Boolean GetColor(Int32 totalColors, ref List<Color> pCurrentColors, out TimeSpan pCurrentInterval)
        {
            #region -   Local Variables   -
            // Reads the interval and exactly totalColors colours from the cycling table without
            // reading the mode byte, so the result does not depend on the current mode.
            Boolean bResult = false;
            Boolean bMountResult = false;
            Boolean bEnableState = false;
            Int32 nEcOffset = 0;
            Byte bCurrentValue = 0x00;
            Boolean bReadOKed = false;
            Int32 pIntervalValue = 0;
            Int32 nColorArrayCount = 0;
            Boolean bCreatedNewMutex = false;
            Mutex pMutex = null;
            Boolean bMutexOwned = false;
            #endregion


            #region -   Local Variables   -
            pCurrentInterval = TimeSpan.Zero;
            #endregion


            #region -   Initial Checks   -
            if (this.IsSupported == false)
            {
                return bResult;
            }

            // A count of zero returns false; a negative count passes this check, skips the read
            // loop and returns true with an empty list, because the result still holds the
            // successful enable.
            if (totalColors == 0) return bResult;
            if (pCurrentColors == null)
            {
                return bResult;
            }
            else if (pCurrentColors.Count > 0)
            {
                pCurrentColors.Clear();
            }
            // Unlike the mode-driven overload, the requested count is used as given and is not
            // clamped to MAX_COLOR_ARRAY_COUNT.
            nColorArrayCount = totalColors;
            #endregion


            #region -   Get Color   -
            try
            {
                #region -   Create Mutex   -
                if ((string.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) == false)
                    || (string.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName) == false))
                {
                    pMutex = new Mutex(bMutexOwned, this.H2RAMBaseAddressSet.MutexName, out bCreatedNewMutex);
                    if ((bMutexOwned == false) || (bCreatedNewMutex == false))
                    {
                        // Lock (Continue to until opening permission)
                        pMutex.WaitOne();
                    }
                }
                #endregion


                #region -   Enable Share Memory and Mount Memory   -
                // Enable and Mount
                bResult = this.EnableShareMemory(true, out bEnableState);
                if (bResult == false) return bResult;

                bMountResult = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);// 强制挂载128字节
                if (bMountResult == false) return false;
                #endregion


                #region -   Read Data   -
                // Get interval and size first

                bCurrentValue = this.ReadByteEx(EC_SPACE_OFFSET_INTERVAL_HIGH, out bReadOKed);
                if (bReadOKed == false)
                {
                    return false;
                }
                // Same big-endian decoding as the other overload: high 0x00 and low 0x3C give 60
                // seconds.
                pIntervalValue = bCurrentValue << 8;

                bCurrentValue = this.ReadByteEx(EC_SPACE_OFFSET_INTERVAL_LOW, out bReadOKed);
                if (bReadOKed == false)
                {
                    return false;
                }
                pIntervalValue += bCurrentValue;

                // The unit is seconds
                pCurrentInterval = TimeSpan.FromSeconds(pIntervalValue);


                // Get Color Array
                for (int i = 0; i < nColorArrayCount; i++)
                {
                    // Uses the same 6 + 3 * i offset as the writer, so colour i read here is
                    // colour i written by WriteColor2ShareMemory.
                    if (i == 0)
                    {
                        nEcOffset = EC_SPACE_OFFSET_COLOR_ARRAY;
                    }
                    else
                    {
                        nEcOffset = EC_SPACE_OFFSET_COLOR_ARRAY + (i * 3);
                    }

                    Color NewColor;
                    bResult = this.Read2ShareMemory(nEcOffset, out NewColor);
                    // A failed read ends the loop with the colours read so far kept in the list
                    // and false returned.
                    if (bResult == false)
                    {
                        break;
                    }

                    pCurrentColors.Add(NewColor);
                }

                #endregion


                #region -   Disable Share Memory and UnMount Memory   -
                // The operation is placed in the final statement.
                #endregion
            }
            catch
            {
                bResult = false;
            }
            finally
            {
                #region -   Unmount Memory   -
                if (bMountResult)
                {
                    this.UnmountShareMemory();
                }
                #endregion


                #region -   Close Share Memory   -
                this.EnableShareMemory(false);
                #endregion


                #region -   Release and Close Mutex   -
                if (pMutex != null)
                {
                    pMutex.ReleaseMutex();
                    pMutex.Close();
                    pMutex = null;
                }
                #endregion
            }
            #endregion


            return bResult;
        }

        /// <summary>
        /// Set new mode.
        /// </summary>
        /// <param name="newMode"> new mode. </param>
        /// <param name="newCyclingColorCount"> new cycling color count. </param>
        /// <param name="newColorChangeInterval"> new color change interval. </param>
        /// <returns>
        /// return a value.
        /// "true" for success, and "false" is failure.
        /// </returns>
        public Boolean SetMode(LightingControlModes newMode, Int32 newCyclingColorCount, TimeSpan newColorChangeInterval)
        {
            #region -   Local Variables   -
            // Writes the mode byte built from newMode and newCyclingColorCount and, for ColorCycle
            // with a positive interval, the two interval bytes. The colour data is not touched, so
            // the colours stored earlier are used.
            Boolean bResult = false;
            Boolean bMountResult = false;
            Boolean bEnableState = false;
            Byte bModeValue = 0x00;
            Int32 nIntervalValue = 0;
            Boolean bCreatedNewMutex = false;
            Mutex pMutex = null;
            Boolean bMutexOwned = false;
            #endregion


            #region -   Initial Checks   -
            if (this.IsSupported == false)
            {
                return bResult;
            }
            #endregion


            #region -   Get Color   -
            try
            {
                #region -   Create Mutex   -
                if ((string.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) == false)
                    || (string.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName) == false))
                {
                    pMutex = new Mutex(bMutexOwned, this.H2RAMBaseAddressSet.MutexName, out bCreatedNewMutex);
                    if ((bMutexOwned == false) || (bCreatedNewMutex == false))
                    {
                        // Lock (Continue to until opening permission)
                        pMutex.WaitOne();
                    }
                }
                #endregion


                #region -   Enable Share Memory and Mount Memory   -
                bResult = this.EnableShareMemory(true, out bEnableState);
                if (bResult == false) return bResult;

                bMountResult = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);// 强制挂载128字节
                if (bMountResult == false) return false;
                #endregion


                #region -   Write Data   -
                // Set mode
                bModeValue = ITH2RamColorControlModeGenerator.ToMode(newMode, newCyclingColorCount);
                // The mode byte is written before the interval; if this write fails nothing else
                // is changed.
                bResult = this.WriteByteEx(EC_SPACE_OFFSET_MODE, bModeValue);//写mode
                if (bResult == false) return bResult;

                // Set interval
                if ((newMode == LightingControlModes.ColorCycle) && (newColorChangeInterval.TotalSeconds > 0))
                {
                    // Convert.ToInt32 rounds TotalSeconds to the nearest whole number, with ties
                    // going to the even number, so 90.4 s becomes 90 and 2.5 s becomes 2. Values
                    // past Int32.MaxValue throw and the catch returns false.
                    nIntervalValue = Convert.ToInt32(newColorChangeInterval.TotalSeconds);
                    bModeValue = Convert.ToByte(nIntervalValue & 0xFF);
                    // Only the low 16 bits are kept. For example 300 s writes low 0x2C and high
                    // 0x01, while 65536 s writes 0x00 to both bytes.
                    bResult = this.WriteByteEx(EC_SPACE_OFFSET_INTERVAL_LOW, bModeValue);
                    if (bResult == false) return bResult;

                    bModeValue = Convert.ToByte((nIntervalValue >> 8) & 0xFF);
                    bResult = this.WriteByteEx(EC_SPACE_OFFSET_INTERVAL_HIGH, bModeValue);
                    if (bResult == false) return bResult;
                }
                // Modes other than ColorCycle, or a non-positive interval, succeed here with the
                // stored interval bytes left as they were.
                bResult = true;
                #endregion


                #region -   Disable Share Memory and UnMount Memory   -
                // The operation is placed in the final statement.
                #endregion
            }
            catch
            {
                bResult = false;
            }
            finally
            {
                #region -   Unmount Memory   -
                if (bMountResult)
                {
                    this.UnmountShareMemory();
                }
                #endregion


                #region -   Close Share Memory   -
                this.EnableShareMemory(false);
                #endregion


                #region -   Release and Close Mutex   -
                if (pMutex != null)
                {
                    pMutex.ReleaseMutex();
                    pMutex.Close();
                    pMutex = null;
                }
                #endregion
            }
            #endregion


            return bResult;
        }

        /// <summary>
        /// Get current mode.
        /// </summary>
        /// <param name="pCurrentMode"> current mode. </param>
        /// <param name="pCurrentColorArrayCount"> current color array count. </param>
        public void GetMode(out LightingControlModes pCurrentMode, out Int32 pCurrentColorArrayCount)
        {
            #region -   Local Variables   -
            // Has no return value; a caller can tell failure only by pCurrentMode being None and
            // the count being zero.
            Boolean bMountResult = false;
            Boolean bEnableState = false;
            Boolean bCreatedNewMutex = false;
            Mutex pMutex = null;
            Boolean bMutexOwned = false;
            #endregion


            #region -   Local Variables   -
            pCurrentMode = LightingControlModes.None;
            pCurrentColorArrayCount = 0;
            #endregion


            #region -   Initial Checks   -
            if (this.IsSupported == false)
            {
                return;
            }
            #endregion


            #region -   Get Color   -
            try
            {
                #region -   Create Mutex   -
                if ((string.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) == false)
                    || (string.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName) == false))
                {
                    pMutex = new Mutex(bMutexOwned, this.H2RAMBaseAddressSet.MutexName, out bCreatedNewMutex);
                    if ((bMutexOwned == false) || (bCreatedNewMutex == false))
                    {
                        // Lock (Continue to until opening permission)
                        pMutex.WaitOne();
                    }
                }
                #endregion


                #region -   Enable Share Memory and Mount Memory   -
                // Enable
                if (this.EnableShareMemory(true, out bEnableState) == false) return;

                // Mount
                bMountResult = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);// 强制挂载128字节
                if (bMountResult == false) return;
                #endregion


                #region -   Read Data   -
                // RetrieveMode reads through the window mounted above, so it must run between the
                // mount and the unmount in the finally block.
                RetrieveMode(out pCurrentMode, out pCurrentColorArrayCount);
                #endregion


                #region -   Disable Share Memory and UnMount Memory   -
                // The operation is placed in the final statement.
                #endregion
            }
            catch
            {
                // An exception leaves the outputs at the same defaults as an unsupported chip.
                pCurrentMode = LightingControlModes.None;
                pCurrentColorArrayCount = 0;
            }
            finally
            {
                #region -   Unmount Memory   -
                if (bMountResult)
                {
                    this.UnmountShareMemory();
                }
                #endregion


                #region -   Close Share Memory   -
                this.EnableShareMemory(false);
                #endregion


                #region -   Release and Close Mutex   -
                if (pMutex != null)
                {
                    pMutex.ReleaseMutex();
                    pMutex.Close();
                    pMutex = null;
                }
                #endregion
            }
            #endregion
        }

        /// <summary>
        /// Get current color change interval.
        /// </summary>
        /// <param name="pCurrentInterval"> current color change interval. </param>
        public void GetInterval(out TimeSpan pCurrentInterval)
        {
            #region -   Local Variables   -
            // Returns TimeSpan.Zero for an unsupported chip, a failed enable, mount or read, an
            // exception, or a stored interval of zero.
            Boolean bMountResult = false;
            Boolean bEnableState = false;
            Boolean bCreatedNewMutex = false;
            Mutex pMutex = null;
            Boolean bMutexOwned = false;
            #endregion


            #region -   Local Variables   -
            pCurrentInterval = TimeSpan.Zero;
            #endregion


            #region -   Initial Checks   -
            if (this.IsSupported == false)
            {
                return;
            }
            #endregion


            #region -   Get Color   -
            try
            {
                #region -   Create Mutex   -
                if ((string.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) == false)
                    || (string.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName) == false))
                {
                    pMutex = new Mutex(bMutexOwned, this.H2RAMBaseAddressSet.MutexName, out bCreatedNewMutex);
                    if ((bMutexOwned == false) || (bCreatedNewMutex == false))
                    {
                        // Lock (Continue to until opening permission)
                        pMutex.WaitOne();
                    }
                }
                #endregion


                #region -   Enable Share Memory and Mount Memory   -
                // Enable
                if (this.EnableShareMemory(true, out bEnableState) == false) return;

                // Mount
                bMountResult = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);// 强制挂载128字节
                if (bMountResult == false) return;
                #endregion


                #region -   Read Data   -
                // RetrieveInterval needs the mounted window, so it sits between the mount and the
                // finally block.
                RetrieveInterval(out pCurrentInterval);
                #endregion


                #region -   Disable Share Memory and UnMount Memory   -
                // The operation is placed in the final statement.
                #endregion
            }
            catch
            {
                // Resets the output after an exception.
                pCurrentInterval = TimeSpan.Zero;
            }
            finally
            {
                #region -   Unmount Memory   -
                if (bMountResult)
                {
                    this.UnmountShareMemory();
                }
                #endregion


                #region -   Close Share Memory   -
                this.EnableShareMemory(false);
                #endregion


                #region -   Release and Close Mutex   -
                if (pMutex != null)
                {
                    pMutex.ReleaseMutex();
                    pMutex.Close();
                    pMutex = null;
                }
                #endregion
            }
            #endregion
        }
        #endregion
        #endregion


        #region -   Operations   (Internal only)  -
        /// <summary>
        /// Write color to Share Memory.
        /// </summary>
        /// <param name="startSpaceOffset"> start offset. </param>
        /// <param name="newColor"> new color. </param>
        /// <returns>
        /// return a value.
        /// "true" for success, and "false" is failure.
        /// </returns>
        protected Boolean Write2ShareMemory(Int32 startSpaceOffset, Color newColor)
        {
            #region -   Local Variables   -
            // Writes one colour as three consecutive bytes from startSpaceOffset. It does not
            // enable or mount memory itself, so callers must do that first.
            Boolean bResult = false;
            Int32 nEcOffset = 0;
            byte bValue = 0x00;
            #endregion


            #region -   Initial Checks   -
            if (this.IsSupported == false)
            {
                return bResult;
            }
            #endregion


            #region -   Set Color   -
            try
            {
                nEcOffset = startSpaceOffset;

                // Blue goes first, then Red, then Green; Read2ShareMemory reads the same order, so
                // changing one without the other swaps channels.
                bValue = newColor.B;
                bResult = WriteByteEx(nEcOffset, bValue);//通过特定函数往EC寄存器写btValue
                if (bResult == false)
                {
                    // A failed byte write returns at once, leaving any earlier channel bytes of
                    // this colour already written.
                    return bResult;
                }

                nEcOffset++;
                bValue = newColor.R;
                bResult = WriteByteEx(nEcOffset, bValue);
                if (bResult == false)
                {
                    return bResult;
                }

                nEcOffset++;
                bValue = newColor.G;
                bResult = WriteByteEx(nEcOffset, bValue);
                if (bResult == false)
                {
                    return bResult;
                }
            }
            catch
            {
                bResult = false;
            }
            #endregion


            return bResult;
        }

        /// <summary>
        /// Read color from Share Memory.
        /// </summary>
        /// <param name="startSpaceOffset"> start offset. </param>
        /// <param name="currentColor"> current color. </param>
        /// <returns>
        /// return a value.
        /// "true" for success, and "false" is failure.
        /// </returns>
        protected Boolean Read2ShareMemory(Int32 startSpaceOffset, out Color currentColor)
        {
            #region -   Local Variables   -
            // Reads three consecutive bytes from startSpaceOffset as Blue, Red, Green; like the
            // writer it expects the window to be mounted by the caller.
            Boolean bResult = false;
            Int32 nEcOffset = 0;
            Byte bRed = 0x00;
            Byte bGreen = 0x00;
            Byte bBlue = 0x00;
            Boolean bReadOK = false;
            #endregion


            #region -   Local Variables   -
            // Black is the output whenever any of the three reads fails.
            currentColor = Color.Black;
            #endregion


            #region -   Initial Checks   -
            if (this.IsSupported == false)
            {
                return bResult;
            }
            #endregion


            #region -   Read Data   -
            try
            {
                nEcOffset = startSpaceOffset;

                bBlue = ReadByteEx(nEcOffset, out bReadOK);
                if (bReadOK == false)
                {
                    return bResult;
                }

                nEcOffset++;
                bRed = ReadByteEx(nEcOffset, out bReadOK);
                if (bReadOK == false)
                {
                    return bResult;
                }

                nEcOffset++;
                bGreen = ReadByteEx(nEcOffset, out bReadOK);
                if (bReadOK == false)
                {
                    return bResult;
                }

                // Alpha is always set to 255, so a colour read back never keeps any alpha it was
                // written with.
                currentColor = Color.FromArgb(255, bRed, bGreen, bBlue);

                bResult = true;
            }
            catch
            {
                bResult = false;
            }
            #endregion


            return bResult;
        }

        /// <summary>
        /// Retrieve firmware version.
        /// </summary>
        /// <param name="pMainVersion"> main version. </param>
        /// <param name="pSubVersion"> sub version. </param>
        protected void RetrieveFirmwareVersion(out Int32 pMainVersion, out Int32 pSubVersion)
        {
            #region -   Local Variables   -
            #endregion


            #region -   Local Variables   -
            // Both outputs stay zero unless a supported, non-zero version is read; the constructor
            // treats a zero main version as "unsupported".
            pMainVersion = 0;
            pSubVersion = 0;
            #endregion


            #region -   Retrieve   -
            try
            {
                // A separate ITH2RamFirmwareVersion object is built from this instance's chip,
                // H2RAM address and version, so this call does not use the mount steps of this
                // class.
                ITH2RamFirmwareVersion pFirmwareVersion = new ITH2RamFirmwareVersion(this.ChipModel,
                    this.H2RAMBaseAddressSet.RegisterValue.Value, this.Version);

                if (pFirmwareVersion.IsSupported == false)
                {
                    return;
                }

                // A version of 0.0 is treated the same as a failed read and leaves both outputs at
                // zero.
                if ((pFirmwareVersion.MainVersion == 0) && (pFirmwareVersion.SubVersion == 0))
                {
                    return;
                }

                pMainVersion = pFirmwareVersion.MainVersion;
                pSubVersion = pFirmwareVersion.SubVersion;
            }
            catch
            {
                pMainVersion = 0;
                pSubVersion = 0;
            }
            #endregion
        }

        /// <summary>
        /// Write a color to Share Memory for Static Mode.
        /// </summary>
        /// <param name="newColor"> new color. </param>
        /// <param name="pNewMode"> new mode. </param>
        /// <returns>
        /// return a value.
        /// "true" for success, and "false" is failure.
        /// </returns>
        private Boolean WriteColor2ShareMemory(Color newColor, out LightingControlModes pNewMode)
        {
            #region -   Local Variables   -
            // Writes the static colour, sets Static mode and clears the interval. It expects
            // shared memory to be enabled and mounted by the caller.
            Boolean bResult = false;
            Byte bModeValue = 0x00;
            #endregion


            #region -   Local Variables   -
            pNewMode = LightingControlModes.None;
            #endregion


            #region -   Write Table   -
            try
            {
                // Color
                bResult = this.Write2ShareMemory(EC_SPACE_OFFSET_STATIC_PWM1, newColor);//写每个道颜色，EC_SPACE_OFFSET_STATIC_PWM1静态道1
                // The colour is written before the mode, so a failure here leaves the previous
                // mode byte in place.
                if (bResult == false)
                {
                    return bResult;
                }

                // Set new mode
                bModeValue = ITH2RamColorControlModeGenerator.ToMode(LightingControlModes.Static, 0);
                // ToMode is called with a colour count of zero for Static mode.
                bResult = this.WriteByteEx(EC_SPACE_OFFSET_MODE, bModeValue);//模式，写Mode值
                if (bResult == false)
                {
                    return bResult;
                }
                // Set only after the mode byte is written, so on any earlier failure the caller
                // sees None.
                pNewMode = LightingControlModes.Static;

                // Interval unit is seconds
                // Interval low
                bResult = this.WriteByteEx(EC_SPACE_OFFSET_INTERVAL_LOW, 0x00);//时间间隔高低位
                // Both interval bytes are zeroed, so a static colour always leaves a zero
                // interval; a failure here still returns with pNewMode already Static.
                if (bResult == false)
                {
                    return bResult;
                }

                // Interval high
                bResult = this.WriteByteEx(EC_SPACE_OFFSET_INTERVAL_HIGH, 0x00);
                if (bResult == false)
                {
                    return bResult;
                }
            }
            catch
            {
                bResult = false;
            }
            #endregion


            return bResult;
        }

        /// <summary>
        /// Write new color to Share Memory for Cycling Mode.
        /// </summary>
        /// <param name="newColors"> new color array. </param>
        /// <param name="colorChangeInterval"> new color change interval. </param>
        /// <param name="bWriteMode"> flag of writing the new mode to device. </param>
        /// <param name="pNewMode"> new mode. </param>
        /// <returns>
        /// return a value.
        /// "true" for success, and "false" is failure.
        /// </returns>
        private Boolean WriteColor2ShareMemory(List<Color> newColors, TimeSpan colorChangeInterval, Boolean bWriteMode, 
            out LightingControlModes pNewMode)
        {
            #region -   Local Variables   -
            // Writes up to 12 colours into the cycling table and, when the interval is positive,
            // the interval bytes and, if bWriteMode is set, the ColorCycle mode. Callers must have
            // enabled and mounted shared memory.
            Boolean bResult = false;
            Byte bModeValue = 0x00;
            Int32 nEcOffset = 0;
            Int32 nIntervalValue = 0;
            Int32 nArrayCount = 0;
            Int32 nColorCount = 0;
            #endregion


            #region -   Local Variables   -
            pNewMode = LightingControlModes.None;
            #endregion


            #region -   Initial Checks   -
            // The list's Count is read outside the try below, so a null list throws to the caller,
            // where the public methods' own catch turns it into false.
            if (this.IsSupported == false)
            {
                return bResult;
            }

            // Check the length of input array
            if (newColors.Count == 0)
            {
                return bResult;
            }
            // Extra colours are dropped: a list of 15 colours writes only the first 12, and 12 is
            // also the count passed to the mode byte.
            nColorCount = (newColors.Count <= MAX_COLOR_ARRAY_COUNT) ? newColors.Count : MAX_COLOR_ARRAY_COUNT;
            #endregion
            


            #region -   Write Table   -
            try
            {
                // Color
                for (int i = 0; i < nColorCount; i++)
                {
                    // Colour i starts at byte 6 + 3 * i, so with 12 colours the table fills bytes
                    // 6 to 41.
                    if (i == 0)
                    {
                        nEcOffset = EC_SPACE_OFFSET_COLOR_ARRAY;
                    }
                    else
                    {
                        nEcOffset = EC_SPACE_OFFSET_COLOR_ARRAY + (i * 3);
                    }

                    bResult = this.Write2ShareMemory(nEcOffset, newColors[i]);
                    if (bResult == false)
                    {
                        // A failed colour write returns at once; the interval and mode writes
                        // below are skipped.
                        return bResult;
                    }
                }

                // Interval and Mode
                if (colorChangeInterval.TotalSeconds > 0)
                {
                    #region -   Mode   -
                    // The mode is only written when bWriteMode is true and the interval is
                    // positive; otherwise the device keeps its current mode.
                    if (bWriteMode)
                    {
                        // Set new mode
                        bModeValue = ITH2RamColorControlModeGenerator.ToMode(LightingControlModes.ColorCycle, nColorCount);
                        // The clamped count, not the list's length, is encoded, so the device
                        // never reads more than 12 table entries.
                        bResult = this.WriteByteEx(EC_SPACE_OFFSET_MODE, bModeValue);
                        if (bResult == false)
                        {
                            return bResult;
                        }
                        pNewMode = LightingControlModes.ColorCycle;
                    }
                    #endregion

                    #region -   Interval   -
                    // Rounded to whole seconds, then split into low and high bytes; for example 90
                    // s gives low 0x5A and high 0x00, and values of 65536 s or more keep only
                    // their low 16 bits.
                    nIntervalValue = Convert.ToInt32(colorChangeInterval.TotalSeconds);
                    //  Interval low
                    bModeValue = Convert.ToByte(nIntervalValue & 0xFF);

                    // The low byte is written before the high byte; if the high write fails the
                    // interval stored in the device mixes the new low byte with the old high byte.
                    bResult = this.WriteByteEx(EC_SPACE_OFFSET_INTERVAL_LOW, bModeValue);
                    if (bResult == false)
                    {
                        return bResult;
                    }

                    // Interval high
                    bModeValue = Convert.ToByte((nIntervalValue >> 8) & 0xFF);

                    bResult = this.WriteByteEx(EC_SPACE_OFFSET_INTERVAL_HIGH, bModeValue);
                    if (bResult == false)
                    {
                        return bResult;
                    }
                    #endregion
                }

                // Recheck mode
                if (pNewMode == LightingControlModes.None)
                {
                    // When no mode was written, the mode is read back so pNewMode shows the
                    // device's current mode rather than None; the read count is not returned.
                    RetrieveMode(out pNewMode, out nArrayCount);
                }
            }
            catch
            {
                bResult = false;
            }
            #endregion


            return bResult;
        }
        #endregion


        #region -   Operations   (Internal only - Retrieve value and Convert value)  -
        /// <summary>
        /// Retrieve current mode.
        /// </summary>
        /// <param name="pCurrentMode"> current mode. </param>
        /// <param name="pCurrentColorArrayCount"> current color array count. </param>
        private void RetrieveMode(out LightingControlModes pCurrentMode, out Int32 pCurrentColorArrayCount)
        {
            #region -   Local Variables   -
            // Reads and decodes the mode byte; expects the window to be mounted by the caller, as
            // GetMode and the cycling write do.
            Byte bCurrentValue = 0x00;
            Boolean bReadOKed = false;
            #endregion


            #region -   Local Variables   -
            pCurrentMode = LightingControlModes.None;
            pCurrentColorArrayCount = 0;
            #endregion


            #region -   Initial Checks   -
            if (this.IsSupported == false)
            {
                return;
            }
            #endregion


            #region -   Read Data   -
            try
            {
                // Get mode
                bCurrentValue = this.ReadByteEx(EC_SPACE_OFFSET_MODE, out bReadOKed);
                if (bReadOKed == false)
                {
                    return;
                }

                // A failed read leaves the outputs at None and zero; otherwise GetInfo supplies
                // both values from the one byte.
                ITH2RamColorControlModeGenerator.GetInfo(bCurrentValue, out pCurrentMode, out pCurrentColorArrayCount);
            }
            catch
            {
                pCurrentMode = LightingControlModes.None;
                pCurrentColorArrayCount = 0;
            }
            #endregion
        }

        /// <summary>
        /// Retrieve current interval.
        /// </summary>
        /// <param name="pCurrentInterval"> current interval. </param>
        private void RetrieveInterval(out TimeSpan pCurrentInterval)
        {
            #region -   Local Variables   -
            // Reads the two interval bytes; expects the window to be mounted by the caller, as
            // GetInterval does.
            Byte bCurrentValue = 0x00;
            Boolean bReadOKed = false;
            Int32 pIntervalValue = 0;
            #endregion


            #region -   Local Variables   -
            pCurrentInterval = TimeSpan.Zero;
            #endregion


            #region -   Initial Checks   -
            if (this.IsSupported == false)
            {
                return;
            }
            #endregion


            #region -   Read Data   -
            try
            {
                // Get interval
                bCurrentValue = this.ReadByteEx(EC_SPACE_OFFSET_INTERVAL_HIGH, out bReadOKed);
                if (bReadOKed == false)
                {
                    return;
                }
                // High byte shifted up 8 bits then the low byte added: high 0x00 and low 0x0A give
                // 10 seconds.
                pIntervalValue = bCurrentValue << 8;

                bCurrentValue = this.ReadByteEx(EC_SPACE_OFFSET_INTERVAL_LOW, out bReadOKed);
                if (bReadOKed == false)
                {
                    return;
                }
                pIntervalValue += bCurrentValue;

                // A stored value of zero leaves the output at TimeSpan.Zero, the same value as a
                // failed read.
                if (pIntervalValue > 0)
                {
                    // The unit is seconds
                    pCurrentInterval = TimeSpan.FromSeconds(pIntervalValue);
                }
            }
            catch
            {
                pCurrentInterval = TimeSpan.Zero;
            }
            #endregion
        }
        #endregion
    }
}
