/*
 * Reads and writes a lighting table that an embedded controller keeps in a 128-byte window of its
 * memory space, reached through H2RAM at an address built from the caller's address bits plus
 * 0x0A80. The constructor accepts only the IT8790F and IT8791E chips and sets Supported only when
 * the controller firmware is new enough. Every public method follows the same sequence: take the
 * named mutex when MutexName is set, enable the shared region, mount 128 bytes, read or write
 * single bytes at fixed offsets, then in finally disable the region if this call enabled it,
 * unmount and release the mutex. The table holds a mode byte at 0, a static color at 1 to 3, a
 * 16-bit interval at 4 and 5, and up to twelve 3-byte cycling colors from 6.
 * ITH2RamColorControlModeGenerator converts the mode byte to and from a mode and a color count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Threading;
using Norrano.Utilities;
using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.LightingControl;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM
{
    /// <summary>
    /// Every public operation returns false or zeroed outputs without touching hardware when
    /// Supported is false, so callers should check Supported after construction.
    /// </summary>
    internal class ITH2RamColorControl : ITH2RamBase
    {
        /// <summary>
        /// Added to the address built from the address bits to form H2RamBaseAddress (see the
        /// constructor).
        /// </summary>
        const int EC_SPACE_OFFSET_BASE = 0x0A80;                // 2688
        /// <summary>
        /// Size passed to MountShareMemory; the table uses offsets 0 to 41 of it, since twelve
        /// 3-byte entries start at 6.
        /// </summary>
        const int MAX_EC_SPACE_BUFFER_SIZE = 128;               // 128 bytes.

        /// <summary>
        /// Limit on cycling colors written, and on colors read by the mode-based read; entry n sits
        /// at offset 6 + 3n, so entry 11 occupies 39 to 41.
        /// </summary>
        const int MAX_COLOR_ARRAY_COUNT = 12;

        /// <summary>
        /// Mode byte, encoded and decoded by ITH2RamColorControlModeGenerator.
        /// </summary>
        const int EC_SPACE_OFFSET_MODE = 0;
        /// <summary>
        /// The static color occupies offsets 1 to 3 in B, R, G order; only PWM1 is passed as a
        /// start offset, and the next two bytes are reached by incrementing it in Write2ShareMemory
        /// and Read2ShareMemory.
        /// </summary>
        const int EC_SPACE_OFFSET_STATIC_PWM1 = 1;
        const int EC_SPACE_OFFSET_STATIC_PWM2 = 2;
        const int EC_SPACE_OFFSET_STATIC_PWM3 = 3;

        /// <summary>
        /// The change interval is a 16-bit count of seconds, high byte at offset 4 and low byte at
        /// 5; for example 300 s is stored as 0x01 then 0x2C.
        /// </summary>
        const int EC_SPACE_OFFSET_INTERVAL_HIGH = 4;
        const int EC_SPACE_OFFSET_INTERVAL_LOW = 5;

        /// <summary>
        /// First byte of the cycling color array; each entry is 3 bytes in the same B, R, G order
        /// as the static color.
        /// </summary>
        const int EC_SPACE_OFFSET_COLOR_ARRAY = 6;


        /// <summary>
        /// Throws NotSupportedException for any chip other than IT8790F or IT8791E, or when the
        /// address bits are 0; otherwise the object is built, and Supported tells whether the
        /// firmware version allows use.
        /// </summary>
        public ITH2RamColorControl(ChipModels chip, UInt16 h2ramAddressBits, byte version) :
            base()
        {
            bool bHasSupport = false;
            UInt32 nAddress;
            UInt32 u32Address;
            Int32 nMainVersion;
            Int32 nSubVersion;

            switch (chip)
            {
                case ChipModels.IT8790F:
                case ChipModels.IT8791E:
                    bHasSupport = true;
                    break;

                default:
                    bHasSupport = false;
                    break;
            }

            if (!bHasSupport)
            {
                throw new System.NotSupportedException();
            }

            // Zero address bits are rejected before any property is set.
            if (h2ramAddressBits == 0)
            {
                throw new System.NotSupportedException();
            }

            //
            // Setup superclass properties.
            //
            BaseAddress = 0;
            ChipModel = chip;
            Version = version;

            AddressRegister = 0;
            DataRegister = 0;
            GpioAddress = 0;

            // Starts false so the early return on an unreadable firmware version leaves the object
            // unsupported.
            Supported = false;

            //
            // Setup ITH2RamColorControl properties.
            //
            H2RamAddressBits = h2ramAddressBits;
            u32Address = (uint)h2ramAddressBits;
            // Example: address bits 0x12 give 0xFF000000 | 0x00120000 = 0xFF120000, and adding
            // 0x0A80 yields 0xFF120A80.
            nAddress = 0xFF000000 | (u32Address << 16);            // 0xFFWWXXYY
                                                                   // WW used to decode to either 1)ITE HW I/O; or 2)EC space I/O
            nAddress += EC_SPACE_OFFSET_BASE;
            H2RamBaseAddress = nAddress;
            H2RamPhysicalAddress = 0;

            nMainVersion = 0;
            nSubVersion = 0;

            // ChipModel, Version and H2RamAddressBits must already be set here, because
            // RetrieveFirmwareVersion builds its version reader from them.
            RetrieveFirmwareVersion(out nMainVersion, out nSubVersion);
            FirmwareMainVersion = nMainVersion;
            FirmwareSubVersion = nSubVersion;

            // A main version of 0 means the version could not be read, since
            // RetrieveFirmwareVersion reports 0.0 for every failure.
            if (nMainVersion == 0)
            {
                return;
            }

            // Minimum firmware per main version is 3.57 or 5.7; for example 3.56 and any 4.x stay
            // unsupported, while 3.57 and 5.7 are supported.
            switch (nMainVersion)
            {
                case 3:
                    if (nSubVersion < 57)
                    {
                        Supported = false;
                    }
                    else
                    {
                        Supported = true;
                    }
                    break;

                case 5:
                    if (nSubVersion < 7)
                    {
                        Supported = false;
                    }
                    else
                    {
                        Supported = true;
                    }
                    break;

                default:
                    Supported = false;
                    break;
            }
        }


        /// <summary>
        /// Set once in the constructor from the controller; 0 when the version could not be read.
        /// </summary>
        public int FirmwareMainVersion
        {
            get;
            protected set;
        }


        /// <summary>
        /// Compared against a minimum only when the main version is 3 or 5.
        /// </summary>
        public int FirmwareSubVersion
        {
            get;
            protected set;
        }


        /// <summary>
        /// Initialize the color and mode.
        /// [Remark] Caller should execute this method after ECMonitor.IsTouched check.
        /// </summary>
        public bool InitializeTable(Color newStaticColor, List<Color> newCyclingColors, TimeSpan newColorChangeInterval, out LightingControlModes pNewMode)
        {
            bool bSuccess = false;
            bool bIsMountSuccess = false;
            bool bMemoryWasConfigured = false;
            LightingControlModes curMode = 0;
            bool bAbandonnedMutex = false;
            Mutex bx = null;

            pNewMode = 0;

            // Unsupported firmware returns false before any hardware access, with pNewMode left at
            // 0.
            if (Supported == false)
            {
                return bSuccess;
            }

            try
            {
                // A named mutex serializes access only when MutexName is non-empty; otherwise the
                // method runs without cross-process locking.
                if ((String.IsNullOrEmpty(MutexName) == false) || (String.IsNullOrWhiteSpace(MutexName) == false))
                {
                    // Passing true requests ownership; the out value is true when this call
                    // created the mutex, and the thread then already owns it, otherwise WaitOne
                    // blocks until the current holder releases it.
                    bx = new Mutex(true, MutexName, out bAbandonnedMutex);
                    if (bAbandonnedMutex == false)
                    {
                        bx.WaitOne();
                    }
                }

                // bMemoryWasConfigured reports whether the region was already enabled, so the
                // finally block disables it only when this call turned it on.
                bSuccess = EnableShareMemory(true, out bMemoryWasConfigured);
                if (bSuccess == false)
                {
                    return bSuccess;
                }

                // Every byte offset used below is relative to this mounted window, which the
                // finally block unmounts.
                bIsMountSuccess = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (bIsMountSuccess == false)
                {
                    return false;
                }

                // Writes the static color, sets the mode byte to StaticPWM and zeroes the
                // interval; pNewMode comes from this step.
                bSuccess = WriteColor2ShareMemory(newStaticColor, out pNewMode);
                if (bSuccess == false)
                {
                    return bSuccess;
                }

                // bWriteMode is false, so the mode byte stays StaticPWM, but a positive interval
                // still overwrites the zero just written.
                bSuccess = WriteColor2ShareMemory(newCyclingColors, newColorChangeInterval, false, out curMode);
                if (bSuccess == false)
                {
                    return bSuccess;
                }
            }
            catch
            {
                // Any exception, including one from the mutex or hardware calls, becomes a false
                // result.
                bSuccess = false;
            }
            finally
            {
                // Restore region to the original settings.
                if (bMemoryWasConfigured == false)
                {
                    EnableShareMemory(false);
                }

                // The mutex is released last, so it is still held while the region is disabled and
                // unmounted.
                if (bIsMountSuccess == true)
                {
                    UnmountShareMemory();
                }

                if (bx != null)
                {
                    // One ReleaseMutex matches the single ownership taken either at creation or by
                    // WaitOne.
                    bx.ReleaseMutex();
                }
            }

            return bSuccess;
        }


        /// <summary>
        /// Initialize the color and mode.
        /// [Remark] Caller should execute this method after ECMonitor.IsTouched check.
        /// </summary>
        public bool InitializeTable(List<Color> newCyclingColors, TimeSpan newColorChangeInterval, out LightingControlModes pNewMode)
        {
            bool bSuccess = false;
            bool bIsMountSuccess = false;
            bool bMemoryWasConfigured = false;
            bool bAbandonnedMutex = false;
            Mutex bx = null;

            pNewMode = 0;

            if (Supported == false)
            {
                return bSuccess;
            }

            try
            {
                if ((String.IsNullOrEmpty(MutexName) == false) || (String.IsNullOrWhiteSpace(MutexName) == false))
                {
                    bx = new Mutex(true, MutexName, out bAbandonnedMutex);
                    if (bAbandonnedMutex == false)
                    {
                        bx.WaitOne();
                    }
                }


                // Same mutex, enable, mount and restore sequence as the overload that also takes a
                // static color.
                bSuccess = EnableShareMemory(true, out bMemoryWasConfigured);
                if (bSuccess == false)
                {
                    return bSuccess;
                }

                bIsMountSuccess = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (bIsMountSuccess == false)
                {
                    return false;
                }

                // bWriteMode is false, so the mode byte is left as it is; pNewMode is the mode
                // read back from the device afterwards.
                bSuccess = WriteColor2ShareMemory(newCyclingColors, newColorChangeInterval, false, out pNewMode);
                if (bSuccess == false)
                {
                    return bSuccess;
                }
            }
            catch
            {
                bSuccess = false;
            }
            finally
            {
                // Restore region to the original settings.
                if (bMemoryWasConfigured == false)
                {
                    EnableShareMemory(false);
                }

                if (bIsMountSuccess == true)
                {
                    UnmountShareMemory();
                }

                if (bx != null)
                {
                    bx.ReleaseMutex();
                }
            }

            return bSuccess;
        }


        /// <summary>
        /// Sets a static color: writes it to offsets 1 to 3, switches the mode byte to StaticPWM
        /// and clears the interval.
        /// </summary>
        public bool SetColor(Color newColor)
        {
            bool bSuccess = false;
            bool bIsMountSuccess = false;
            bool bMemoryWasConfigured = false;
            LightingControlModes dummyMode;
            bool bAbandonnedMutex = false;
            Mutex bx = null;

            if (Supported == false)
            {
                return bSuccess;
            }

            try
            {

                if ((String.IsNullOrEmpty(MutexName) == false) || (String.IsNullOrWhiteSpace(MutexName) == false))
                {
                    bx = new Mutex(true, MutexName, out bAbandonnedMutex);
                    if (bAbandonnedMutex == false)
                    {
                        bx.WaitOne();
                    }
                }

                bSuccess = EnableShareMemory(true, out bMemoryWasConfigured);
                if (bSuccess == false)
                {
                    return bSuccess;
                }

                bIsMountSuccess = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (bIsMountSuccess == false)
                {
                    return false;
                }

                // The resulting mode is not needed here, only the success flag.
                bSuccess = WriteColor2ShareMemory(newColor, out dummyMode);
            }
            catch
            {
                bSuccess = false;
            }
            finally
            {
                // Restore region to the original settings.
                if (bMemoryWasConfigured == false)
                {
                    EnableShareMemory(false);
                }

                if (bIsMountSuccess == true)
                {
                    UnmountShareMemory();
                }

                if (bx != null)
                {
                    bx.ReleaseMutex();
                }
            }

            return bSuccess;
        }


        /// <summary>
        /// Writes up to 12 cycling colors and, when the interval is positive, sets the mode to
        /// Cycling with that count and stores the interval; with a zero or negative interval only
        /// the colors are written and the mode byte is untouched.
        /// </summary>
        public bool SetColor(List<Color> newColors, TimeSpan colorChangeInterval)
        {
            bool bSuccess = false;
            bool bIsMountSuccess = false;
            bool bMemoryWasConfigured = false;
            int nAdjColorCount;
            LightingControlModes dummyMode;
            bool bAbandonnedMutex = false;
            Mutex bx = null;

            if (Supported == false)
            {
                return bSuccess;
            }

            // newColors must not be null, since this check runs outside the try and a null list
            // throws to the caller; an empty list returns false.
            if (newColors.Count == 0)
            {
                return bSuccess;
            }

            if (newColors.Count <= MAX_COLOR_ARRAY_COUNT)
            {
                nAdjColorCount = newColors.Count;
            }
            else
            {
                nAdjColorCount = MAX_COLOR_ARRAY_COUNT;
            }

            try
            {
                if ((String.IsNullOrEmpty(MutexName) == false) || (String.IsNullOrWhiteSpace(MutexName) == false))
                {
                    bx = new Mutex(true, MutexName, out bAbandonnedMutex);
                    if (bAbandonnedMutex == false)
                    {
                        bx.WaitOne();
                    }
                }

                bSuccess = EnableShareMemory(true, out bMemoryWasConfigured);
                if (bSuccess == false)
                {
                    return bSuccess;
                }

                bIsMountSuccess = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (bIsMountSuccess == false)
                {
                    return false;
                }

                // bWriteMode true makes this the only public path that writes the Cycling mode
                // byte together with the colors.
                bSuccess = WriteColor2ShareMemory(newColors, colorChangeInterval, true, out dummyMode);
                if (bSuccess == false)
                {
                    return bSuccess;
                }
            }
            catch
            {
                bSuccess = false;
            }
            finally
            {
                // Restore region to the original settings.
                if (bMemoryWasConfigured == false)
                {
                    EnableShareMemory(false);
                }

                if (bIsMountSuccess == true)
                {
                    UnmountShareMemory();
                }

                if (bx != null)
                {
                    bx.ReleaseMutex();
                }
            }

            return bSuccess;
        }


        /// <summary>
        /// Reads the static color whatever the current mode is; on any failure it returns false
        /// with Black.
        /// </summary>
        public bool GetColor(out Color pCurrentColor)
        {
            bool bSuccess = false;
            bool bIsMountSuccess = false;
            bool bMemoryWasConfigured = false;
            bool bAbandonnedMutex = false;
            Mutex bx = null;

            pCurrentColor = Color.Black;

            if (Supported == false)
            {
                return bSuccess;
            }

            try
            {
                if ((String.IsNullOrEmpty(MutexName) == false) || (String.IsNullOrWhiteSpace(MutexName) == false))
                {
                    bx = new Mutex(true, MutexName, out bAbandonnedMutex);
                    if (bAbandonnedMutex == false)
                    {
                        bx.WaitOne();
                    }
                }

                bSuccess = EnableShareMemory(true, out bMemoryWasConfigured);
                if (bSuccess == false)
                {
                    return bSuccess;
                }

                bIsMountSuccess = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (bIsMountSuccess == false)
                {
                    return false;
                }

                // Offset 1 is the start of the static color's three bytes.
                bSuccess = Read2ShareMemory(EC_SPACE_OFFSET_STATIC_PWM1, out pCurrentColor);
            }
            catch
            {
                bSuccess = false;
                pCurrentColor = Color.Black;
            }
            finally
            {
                // Restore region to the original settings.
                if (bMemoryWasConfigured == false)
                {
                    EnableShareMemory(false);
                }

                if (bIsMountSuccess == true)
                {
                    UnmountShareMemory();
                }

                if (bx != null)
                {
                    bx.ReleaseMutex();
                }
            }

            return bSuccess;
        }


        /// <summary>
        /// Reads the interval and, only when the mode byte decodes as Cycling, the color array; the
        /// list is filled in entry order.
        /// </summary>
        public bool GetColor(ref List<Color> pCurrentColors, out TimeSpan pCurrentInterval)
        {
            bool bSuccess = false;
            bool bIsMountSuccess = false;
            bool bMemoryWasConfigured = false;
            Int32 nOffset = 0;
            byte rawData = 0;
            bool bRead;

            Int32 nMinute;
            Int32 nSecond;

            LightingControlModes curMode;
            int totalColorItem;
            bool bAbandonnedMutex = false;
            Mutex bx = null;

            pCurrentInterval = TimeSpan.Zero;

            if (Supported == false)
            {
                return bSuccess;
            }

            // A null list returns false before the mutex is taken; a non-empty list is emptied so
            // results never follow older entries.
            if (pCurrentColors == null)
            {
                return bSuccess;
            }

            if (pCurrentColors.Count > 0)
            {
                pCurrentColors.Clear();
            }

            try
            {
                if ((String.IsNullOrEmpty(MutexName) == false) || (String.IsNullOrWhiteSpace(MutexName) == false))
                {
                    bx = new Mutex(true, MutexName, out bAbandonnedMutex);
                    if (bAbandonnedMutex == false)
                    {
                        bx.WaitOne();
                    }
                }

                bSuccess = EnableShareMemory(true, out bMemoryWasConfigured);
                if (bSuccess == false)
                {
                    return bSuccess;
                }

                bIsMountSuccess = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (bIsMountSuccess == false)
                {
                    return false;
                }

                //
                // Retrieve IntervalChange
                //

                rawData = ReadByteEx(EC_SPACE_OFFSET_INTERVAL_HIGH, out bRead);
                if (bRead == false)
                {
                    return false;
                }
                // The high byte is moved into bits 8 to 15; for example high 0x01 and low 0x2C
                // give 256 + 44 = 300 seconds.
                nMinute = rawData << 8;     // shift 8bits

                rawData = ReadByteEx(EC_SPACE_OFFSET_INTERVAL_LOW, out bRead);
                if (bRead == false)
                {
                    return false;
                }
                nSecond = rawData;
                nSecond += nMinute;
                pCurrentInterval = TimeSpan.FromSeconds(nSecond);


                //
                // Retrieve Mode and totalColor item
                //
                totalColorItem = 0;
                rawData = ReadByteEx(EC_SPACE_OFFSET_MODE, out bRead);
                if (bRead == false)
                {
                    return false;
                }

                // The mode byte yields both the mode and the stored color count (see GetInfo).
                ITH2RamColorControlModeGenerator.GetInfo(rawData, out curMode, out totalColorItem);
                // For StaticPWM or SyncVideo the call succeeds with the interval set and the list
                // empty.
                if (curMode != LightingControlModes.Cycling)
                {
                    // Treat it is a successful read.
                    bSuccess = true;
                    return bSuccess;
                }

                //
                // Retrieve all color
                //
                if (totalColorItem > MAX_COLOR_ARRAY_COUNT)
                {
                    // Capping at 12 keeps reads within offsets 6 to 41.
                    totalColorItem = MAX_COLOR_ARRAY_COUNT;
                }

                Color readColor;

                // A count of 0 runs no reads and still returns true, because bSuccess keeps the
                // true from EnableShareMemory.
                for (int itemSeq = 0; itemSeq < totalColorItem; itemSeq++)
                {
                    // Entry 0 is at offset 6 and entry n at 6 + 3n; for example entry 2 starts at
                    // 12.
                    if (itemSeq == 0)
                    {
                        nOffset = EC_SPACE_OFFSET_COLOR_ARRAY; // 1st item
                    }
                    else
                    {
                        nOffset = EC_SPACE_OFFSET_COLOR_ARRAY + (itemSeq * 3);
                    }

                    bSuccess = Read2ShareMemory(nOffset, out readColor);
                    if (bSuccess == false)
                    {
                        // A failed read ends the loop with false; colors already read stay in the
                        // list.
                        break;
                    }

                    pCurrentColors.Add(readColor);
                }
            }
            catch
            {
                bSuccess = false;
            }
            finally
            {
                // Restore region to the original settings.
                if (bMemoryWasConfigured == false)
                {
                    EnableShareMemory(false);
                }

                if (bIsMountSuccess == true)
                {
                    UnmountShareMemory();
                }

                if (bx != null)
                {
                    bx.ReleaseMutex();
                }
            }

            return bSuccess;
        }



        /// <summary>
        /// Use Case: ColorControlForm
        /// </summary>
        public bool GetColor(int totalColors, ref List<Color> pCurrentColors, out TimeSpan pCurrentInterval)
        {
            bool bSuccess = false;
            bool bIsMountSuccess = false;
            bool bMemoryWasConfigured = false;
            Int32 nOffset = 0;
            byte rawData = 0;
            bool bRead;

            Int32 nMinute;
            Int32 nSecond;
            int totalColorItem;
            bool bAbandonnedMutex = false;
            Mutex bx = null;

            pCurrentInterval = TimeSpan.Zero;

            if (Supported == false)
            {
                return bSuccess;
            }

            // A count of 0 returns false; unlike the overload without a count, the mode byte is
            // not read and the count is not capped at 12, so entry n is read from offset 6 + 3n
            // whatever the current mode is.
            if (totalColors == 0)
            {
                return bSuccess;
            }

            if (pCurrentColors == null)
            {
                return bSuccess;
            }

            if (pCurrentColors.Count > 0)
            {
                pCurrentColors.Clear();
            }

            totalColorItem = totalColors;

            try
            {
                if ((String.IsNullOrEmpty(MutexName) == false) || (String.IsNullOrWhiteSpace(MutexName) == false))
                {
                    bx = new Mutex(true, MutexName, out bAbandonnedMutex);
                    if (bAbandonnedMutex == false)
                    {
                        bx.WaitOne();
                    }
                }

                bSuccess = EnableShareMemory(true, out bMemoryWasConfigured);
                if (bSuccess == false)
                {
                    return bSuccess;
                }

                bIsMountSuccess = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (bIsMountSuccess == false)
                {
                    return false;
                }

                //
                // Retrieve IntervalChange
                //

                rawData = ReadByteEx(EC_SPACE_OFFSET_INTERVAL_HIGH, out bRead);
                if (bRead == false)
                {
                    return false;
                }
                // Same 16-bit interval decoding as in the overload above.
                nMinute = rawData << 8;     // shift 8bits

                rawData = ReadByteEx(EC_SPACE_OFFSET_INTERVAL_LOW, out bRead);
                if (bRead == false)
                {
                    return false;
                }
                nSecond = rawData;
                nSecond += nMinute;
                pCurrentInterval = TimeSpan.FromSeconds(nSecond);


                //
                // Retrieve all color
                //
                Color readColor;

                // A negative count runs no reads and returns true.
                for (int itemSeq = 0; itemSeq < totalColorItem; itemSeq++)
                {
                    if (itemSeq == 0)
                    {
                        nOffset = EC_SPACE_OFFSET_COLOR_ARRAY; // 1st item
                    }
                    else
                    {
                        nOffset = EC_SPACE_OFFSET_COLOR_ARRAY + (itemSeq * 3);
                    }

                    bSuccess = Read2ShareMemory(nOffset, out readColor);
                    if (bSuccess == false)
                    {
                        break;
                    }

                    pCurrentColors.Add(readColor);
                }
            }
            catch
            {
                bSuccess = false;
            }
            finally
            {
                // Restore region to the original settings.
                if (bMemoryWasConfigured == false)
                {
                    EnableShareMemory(false);
                }

                if (bIsMountSuccess == true)
                {
                    UnmountShareMemory();
                }

                if (bx != null)
                {
                    bx.ReleaseMutex();
                }
            }

            return bSuccess;
        }


        /// <summary>
        /// Writes the mode byte from newMode and the count; the interval is written only for
        /// Cycling with a positive interval, low byte first, so other modes keep whatever interval
        /// is stored.
        /// </summary>
        public bool SetMode(LightingControlModes newMode, int newCyclingColorCount, TimeSpan newColorChangeInterval)
        {
            bool bSuccess = false;
            bool bIsMountSuccess = false;
            bool bMemoryWasConfigured = false;
            byte rawData;
            Int32 nSec;
            bool bAbandonnedMutex = false;
            Mutex bx = null;

            if (Supported == false)
            {
                return bSuccess;
            }

            try
            {
                if ((String.IsNullOrEmpty(MutexName) == false) || (String.IsNullOrWhiteSpace(MutexName) == false))
                {
                    bx = new Mutex(true, MutexName, out bAbandonnedMutex);
                    if (bAbandonnedMutex == false)
                    {
                        bx.WaitOne();
                    }
                }

                bSuccess = EnableShareMemory(true, out bMemoryWasConfigured);
                if (bSuccess == false)
                {
                    return bSuccess;
                }

                bIsMountSuccess = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (bIsMountSuccess == false)
                {
                    return false;
                }

                // ToMode caps the count at 30, not at 12, and a negative count makes
                // Convert.ToByte throw, which the catch turns into false.
                rawData = ITH2RamColorControlModeGenerator.ToMode(newMode, newCyclingColorCount);

                bSuccess = WriteByteEx(EC_SPACE_OFFSET_MODE, rawData);
                if (bSuccess == false)
                {
                    return bSuccess;
                }

                if ((newMode == LightingControlModes.Cycling) && (newColorChangeInterval.TotalSeconds > 0))
                {
                    // Convert.ToInt32 rounds fractional seconds to the nearest whole number, and
                    // only the low 16 bits are stored, so 65536 s writes 0 to both bytes.
                    nSec = Convert.ToInt32(newColorChangeInterval.TotalSeconds);

                    // Since this value is 16bits, we have to break it up to 2 pieces.
                    rawData = Convert.ToByte(((nSec >> 0) & 0xFF));
                    bSuccess = WriteByteEx(EC_SPACE_OFFSET_INTERVAL_LOW, rawData);
                    if (bSuccess == false)
                    {
                        return bSuccess;
                    }

                    rawData = Convert.ToByte(((nSec >> 8) & 0xFF));
                    bSuccess = WriteByteEx(EC_SPACE_OFFSET_INTERVAL_HIGH, rawData);
                    if (bSuccess == false)
                    {
                        return bSuccess;
                    }
                }

                // Reached only when every write succeeded or no interval write was needed.
                bSuccess = true;
            }
            catch
            {
                bSuccess = false;
            }
            finally
            {
                // Restore region to the original settings.
                if (bMemoryWasConfigured == false)
                {
                    EnableShareMemory(false);
                }

                if (bIsMountSuccess == true)
                {
                    UnmountShareMemory();
                }

                if (bx != null)
                {
                    bx.ReleaseMutex();
                }
            }

            return bSuccess;
        }


        /// <summary>
        /// Returns nothing, so on any failure, including unsupported firmware, both outputs simply
        /// stay 0.
        /// </summary>
        public void GetMode(out LightingControlModes pCurrentMode, out int pCurrentColorArrayCount)
        {
            bool bSuccess = false;
            bool bIsMountSuccess = false;
            bool bMemoryWasConfigured = false;
            bool bAbandonnedMutex = false;
            Mutex bx = null;

            pCurrentMode = 0;
            pCurrentColorArrayCount = 0;

            if (Supported == false)
            {
                return;
            }

            try
            {
                if ((String.IsNullOrEmpty(MutexName) == false) || (String.IsNullOrWhiteSpace(MutexName) == false))
                {
                    bx = new Mutex(true, MutexName, out bAbandonnedMutex);
                    if (bAbandonnedMutex == false)
                    {
                        bx.WaitOne();
                    }
                }

                bSuccess = EnableShareMemory(true, out bMemoryWasConfigured);
                if (bSuccess == false)
                {
                    return;
                }

                bIsMountSuccess = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (bIsMountSuccess == false)
                {
                    return;
                }

                // Runs inside the mounted window while the mutex is held.
                RetrieveMode(out pCurrentMode, out pCurrentColorArrayCount);
            }
            catch
            {
                pCurrentMode = 0;
                pCurrentColorArrayCount = 0;
            }
            finally
            {
                // Restore region to the original settings.
                if (bMemoryWasConfigured == false)
                {
                    EnableShareMemory(false);
                }

                if (bIsMountSuccess == true)
                {
                    UnmountShareMemory();
                }

                if (bx != null)
                {
                    bx.ReleaseMutex();
                }
            }
        }


        /// <summary>
        /// Returns nothing, like GetMode: a zero interval means either no interval is stored or the
        /// read failed.
        /// </summary>
        public void GetInterval(out TimeSpan pCurrentInterval)
        {
            bool bSuccess = false;
            bool bIsMountSuccess = false;
            bool bMemoryWasConfigured = false;
            bool bAbandonnedMutex = false;
            Mutex bx = null;

            pCurrentInterval = TimeSpan.Zero;

            if (Supported == false)
            {
                return;
            }

            try
            {
                if ((String.IsNullOrEmpty(MutexName) == false) || (String.IsNullOrWhiteSpace(MutexName) == false))
                {
                    bx = new Mutex(true, MutexName, out bAbandonnedMutex);
                    if (bAbandonnedMutex == false)
                    {
                        bx.WaitOne();
                    }
                }

                bSuccess = EnableShareMemory(true, out bMemoryWasConfigured);
                if (bSuccess == false)
                {
                    return;
                }

                bIsMountSuccess = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (bIsMountSuccess == false)
                {
                    return;
                }

                RetrieveInterval(out pCurrentInterval);
            }
            catch
            {
                pCurrentInterval = TimeSpan.Zero;
            }
            finally
            {
                // Restore region to the original settings.
                if (bMemoryWasConfigured == false)
                {
                    EnableShareMemory(false);
                }

                if (bIsMountSuccess == true)
                {
                    UnmountShareMemory();
                }

                if (bx != null)
                {
                    bx.ReleaseMutex();
                }
            }
        }


        /// <summary>
        /// Writes one color as three consecutive bytes in B, R, G order; for example R 0x10, G
        /// 0x20, B 0x30 at offset 1 gives [1]=0x30, [2]=0x10, [3]=0x20. A failed write stops at
        /// once, leaving earlier bytes written, and alpha is not stored.
        /// </summary>
        protected bool Write2ShareMemory(int startSpaceOffset, Color newColor)
        {
            bool bSuccess = false;
            int nOffset = 0;
            byte rawData = 0;

            if (Supported == false)
            {
                return bSuccess;
            }

            try
            {
                nOffset = startSpaceOffset;
                // BGR Ordering.
                rawData = newColor.B;
                bSuccess = WriteByteEx(nOffset, rawData);
                if (bSuccess == false)
                {
                    return bSuccess;
                }

                nOffset++;
                rawData = newColor.R;
                bSuccess = WriteByteEx(nOffset, rawData);
                if (bSuccess == false)
                {
                    return bSuccess;
                }

                nOffset++;
                rawData = newColor.G;
                bSuccess = WriteByteEx(nOffset, rawData);
                if (bSuccess == false)
                {
                    return bSuccess;
                }
            }
            catch
            {
                bSuccess = false;
            }

            return bSuccess;
        }


        /// <summary>
        /// Reads the three bytes in the same B, R, G order as Write2ShareMemory and rebuilds an
        /// opaque color with alpha 255; any failed read leaves Black and returns false.
        /// </summary>
        protected bool Read2ShareMemory(int startSpaceOffset, out Color currentColor)
        {
            bool bSuccess = false;
            int nOffset = 0;
            byte rawR;
            byte rawG;
            byte rawB;
            bool bRead;

            currentColor = Color.Black;
            if (Supported == false)
            {
                return bSuccess;
            }

            try
            {
                nOffset = startSpaceOffset;
                // BGR Ordering.
                rawB = ReadByteEx(nOffset, out bRead);
                if (bRead == false)
                {
                    return bSuccess;
                }

                nOffset++;
                rawR = ReadByteEx(nOffset, out bRead);
                if (bRead == false)
                {
                    return bSuccess;
                }

                nOffset++;
                rawG = ReadByteEx(nOffset, out bRead);
                if (bRead == false)
                {
                    return bSuccess;
                }

                currentColor = Color.FromArgb(255, (int)rawR, (int)rawG, (int)rawB);
                bSuccess = true;
            }
            catch
            {
                bSuccess = false;
            }

            return bSuccess;
        }


        /// <summary>
        /// Builds a separate version reader with this object's chip, address bits and version; an
        /// unsupported reader, a 0.0 version or an exception all report 0.0.
        /// </summary>
        protected void RetrieveFirmwareVersion(out Int32 pMainVersion, out Int32 pSubVersion)
        {
            pMainVersion = 0;
            pSubVersion = 0;

            try
            {
                ITH2RamFirmwareVersion h2ramVersionControl = new ITH2RamFirmwareVersion(ChipModel, H2RamAddressBits, Version);
                if (h2ramVersionControl.Supported == false)
                {
                    return;
                }

                if ((h2ramVersionControl.MainVersion == 0) && (h2ramVersionControl.SubVersion == 0))
                {
                    return;
                }

                pMainVersion = h2ramVersionControl.MainVersion;
                pSubVersion = h2ramVersionControl.SubVersion;
            }
            catch
            {
                pMainVersion = 0;
                pSubVersion = 0;
            }
        }



        /// <summary>
        /// The color is written first, then the mode byte, then both interval bytes are zeroed;
        /// pNewMode is StaticPWM as soon as the mode byte is written, even if a later interval
        /// write fails.
        /// </summary>
        private bool WriteColor2ShareMemory(Color newColor, out LightingControlModes pNewMode)
        {
            bool bSuccess = false;
            byte rawData = 0;

            pNewMode = 0;

            try
            {
                bSuccess = Write2ShareMemory(EC_SPACE_OFFSET_STATIC_PWM1, newColor);  // 1st item
                if (bSuccess == false)
                {
                    return bSuccess;
                }

                // ToMode maps StaticPWM to 0x00 whatever the count is.
                rawData = ITH2RamColorControlModeGenerator.ToMode(LightingControlModes.StaticPWM, 0);

                bSuccess = WriteByteEx(EC_SPACE_OFFSET_MODE, rawData);
                if (bSuccess == false)
                {
                    return bSuccess;
                }
                pNewMode = LightingControlModes.StaticPWM;

                bSuccess = WriteByteEx(EC_SPACE_OFFSET_INTERVAL_LOW, 0x00);
                if (bSuccess == false)
                {
                    return bSuccess;
                }

                bSuccess = WriteByteEx(EC_SPACE_OFFSET_INTERVAL_HIGH, 0x00);
                if (bSuccess == false)
                {
                    return bSuccess;
                }

            }
            catch
            {
                bSuccess = false;
            }

            return bSuccess;
        }


        /// <summary>
        /// Writes up to 12 colors from the start of the array and ignores any extra; the mode byte
        /// is written only when bWriteMode is true and the interval is positive.
        /// </summary>
        private bool WriteColor2ShareMemory(List<Color> newColors, TimeSpan colorChangeInterval, bool bWriteMode, out LightingControlModes pNewMode)
        {
            bool bSuccess = false;
            byte rawData = 0;
            Int32 nOffset = 0;
            Int32 nSec;
            int nAdjColorCount;
            int totalColors = 0;

            pNewMode = 0;
            if (Supported == false)
            {
                return bSuccess;
            }

            // An empty list returns false with nothing written.
            if (newColors.Count == 0)
            {
                return bSuccess;
            }

            if (newColors.Count <= MAX_COLOR_ARRAY_COUNT)
            {
                nAdjColorCount = newColors.Count;
            }
            else
            {
                nAdjColorCount = MAX_COLOR_ARRAY_COUNT;
            }

            try
            {
                for (int idx = 0; idx < nAdjColorCount; idx++)
                {
                    if (idx == 0)
                    {
                        nOffset = EC_SPACE_OFFSET_COLOR_ARRAY; // 1st item
                    }
                    else
                    {
                        nOffset = EC_SPACE_OFFSET_COLOR_ARRAY + (idx * 3);
                    }

                    bSuccess = Write2ShareMemory(nOffset, newColors[idx]);
                    if (bSuccess == false)
                    {
                        return bSuccess;
                    }
                }

                // With a zero or negative interval neither the mode nor the interval bytes change.
                if (colorChangeInterval.TotalSeconds > 0)
                {
                    if (bWriteMode == true)
                    {
                        rawData = ITH2RamColorControlModeGenerator.ToMode(LightingControlModes.Cycling, nAdjColorCount);

                        bSuccess = WriteByteEx(EC_SPACE_OFFSET_MODE, rawData);
                        if (bSuccess == false)
                        {
                            return bSuccess;
                        }
                        pNewMode = LightingControlModes.Cycling;
                    }

                    // Example: 90 s gives low byte 0x5A and high byte 0x00.
                    nSec = Convert.ToInt32(colorChangeInterval.TotalSeconds);
                    // Since this value is 16bits, we have to break it up to 2 pieces.
                    rawData = Convert.ToByte(((nSec >> 0) & 0xFF));
                    bSuccess = WriteByteEx(EC_SPACE_OFFSET_INTERVAL_LOW, rawData);
                    if (bSuccess == false)
                    {
                        return bSuccess;
                    }

                    rawData = Convert.ToByte(((nSec >> 8) & 0xFF));
                    bSuccess = WriteByteEx(EC_SPACE_OFFSET_INTERVAL_HIGH, rawData);
                    if (bSuccess == false)
                    {
                        return bSuccess;
                    }
                }

                // When this call did not write the mode, pNewMode is the mode read back from the
                // device.
                if (pNewMode == 0)
                {
                    RetrieveMode(out pNewMode, out totalColors);
                }
            }
            catch
            {
                bSuccess = false;
            }

            return bSuccess;
        }


        /// <summary>
        /// Reads and decodes the mode byte without any mutex or mount handling of its own; callers
        /// in this class call it only while the window is mounted.
        /// </summary>
        private void RetrieveMode(out LightingControlModes pCurrentMode, out int pCurrentColorArrayCount)
        {
            byte rawData;
            bool bRead;

            pCurrentMode = 0;
            pCurrentColorArrayCount = 0;

            if (Supported == false)
            {
                return;
            }

            try
            {
                rawData = ReadByteEx(EC_SPACE_OFFSET_MODE, out bRead);
                if (bRead == false)
                {
                    return;
                }
                ITH2RamColorControlModeGenerator.GetInfo(rawData, out pCurrentMode, out pCurrentColorArrayCount);
            }
            catch
            {
                pCurrentMode = 0;
                pCurrentColorArrayCount = 0;
            }
        }


        /// <summary>
        /// Same calling rules as RetrieveMode; a stored 0 leaves TimeSpan.Zero.
        /// </summary>
        private void RetrieveInterval(out TimeSpan pCurrentInterval)
        {
            byte rawData;
            bool bRead;
            Int32 nSec;

            pCurrentInterval = TimeSpan.Zero;

            if (Supported == false)
            {
                return;
            }

            try
            {
                rawData = ReadByteEx(EC_SPACE_OFFSET_INTERVAL_HIGH, out bRead);
                if (bRead == false)
                {
                    return;
                }
                nSec = rawData << 8;     // shift 8bits


                rawData = ReadByteEx(EC_SPACE_OFFSET_INTERVAL_LOW, out bRead);
                if (bRead == false)
                {
                    return;
                }
                nSec += rawData;

                if (nSec > 0)
                {
                    pCurrentInterval = TimeSpan.FromSeconds(nSec);
                }
            }
            catch
            {
                pCurrentInterval = TimeSpan.Zero;
            }
        }
    }

    /// <summary>
    /// Converts between the mode byte at offset 0 and a mode plus a cycling color count.
    /// </summary>
    internal static class ITH2RamColorControlModeGenerator
    {
        /// <summary>
        /// 0 decodes as StaticPWM with count 0, a set bit 7 decodes as SyncVideo with count 0, and
        /// any other value decodes as Cycling with the count from BitHelper.GetBits(value, 1, 7).
        /// </summary>
        public static void GetInfo(byte newValue, out LightingControlModes targetMode, out int targetColorArrayCount)
        {
            byte curColorArrayCount;
            bool bIsCycling;

            targetMode = 0;
            targetColorArrayCount = 0;

            if (newValue == 0)
            {
                targetMode = LightingControlModes.StaticPWM;
                return;
            }

            // Bit 7 is tested before the count, so any value from 0x80 to 0xFF decodes as
            // SyncVideo.
            bIsCycling = BitHelper.IsBitSet(newValue, (int)7);
            if (bIsCycling == true)
            {
                targetMode = LightingControlModes.SyncVideo;
                return;
            }

            targetMode = LightingControlModes.Cycling;
            curColorArrayCount = BitHelper.GetBits(newValue, 1, 7);
            targetColorArrayCount = curColorArrayCount;
        }



        /// <summary>
        /// SyncVideo becomes 0x80, Cycling becomes its count capped at 30 (so 45 gives 30), and
        /// StaticPWM or any other mode becomes 0; the cap keeps bit 7 clear, and a Cycling count of
        /// 0 also gives 0, which GetInfo reads back as StaticPWM.
        /// </summary>
        public static byte ToMode(LightingControlModes targetMode, int targetColorArrayCount)
        {
            byte rawData = 0;

            switch (targetMode)
            {
                case LightingControlModes.SyncVideo:
                    rawData = 0x80;
                    break;

                case LightingControlModes.Cycling:
                    if (targetColorArrayCount > 30)
                    {
                        rawData = Convert.ToByte(30);
                    }
                    else
                    {
                        rawData = Convert.ToByte(targetColorArrayCount);
                    }
                    break;

                case LightingControlModes.StaticPWM:
                default:
                    rawData = 0x00;
                    break;
            }

            return rawData;
        }
    }
}
