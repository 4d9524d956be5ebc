/*
 * Reads and sets three USB DAC voltage levels kept as bytes in the IT8791E's H2RAM space. The
 * levels sit at offsets 0x20 to 0x22, and a flag byte at 0x1F tells the EC new values were
 * written. Each public Read or Write takes the named mutex, enables shared memory, mounts 255
 * bytes, does its byte work and then unmounts, disables and releases. The single-index methods do
 * a full-list read, and the single-index Write writes the full list back. Support depends on the
 * chip and on a version check done in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.PowerManagement
{
    public class ITH2RamUSBDACUP : ITH2RamSmartFanMultiCurveBase
    {
        /// <summary>
        /// Byte offsets used with ReadByteEx and WriteByteEx after mounting; the three levels sit
        /// at consecutive offsets so UpdateVoltage can add the list index to 0x20.
        /// </summary>
        private const int EC_SPACE_OFFSET_USB_DAC_BIOS_INFORM_EC = 0x1F;
        private const int EC_SPACE_OFFSET_USB_DAC_FRONT_1 = 0x20;
        private const int EC_SPACE_OFFSET_USB_DAC_FRONT_2 = 0x21;
        private const int EC_SPACE_OFFSET_USB_DAC_REAR = 0x22;

        /// <summary>
        /// Chips other than IT8791E return at once with all state unset; there is no exception
        /// here, unlike the PMBus classes.
        /// </summary>
        public ITH2RamUSBDACUP(ChipModels chip, ushort baseAddress, uint h2ramAddressBits, byte version)
        {
            var bSupportedChipModel = false;
            var voltageChannelFW = 0;
            var voltageChannel = 0;

            if (chip == ChipModels.IT8791E)
            {
                bSupportedChipModel = true;
            }
            else
            {
                bSupportedChipModel = false;
            }

            if (!bSupportedChipModel)
            {
                return;
            }

            ECAddressMap.BaseAddress = baseAddress;
            ChipModel = chip;
            Version = version;
            IsSupported = false;

            H2RAMBaseAddressSet.RegisterValue.Value = h2ramAddressBits;
            // The function offset 2304 (0x900) sets where this feature's area begins inside the
            // H2RAM window.
            H2RAMBaseAddressSet.RegisterValue.FunctionOffset = 2304;
            H2RAMBaseAddressSet.PhysicalMemoryMap.Reset();

            RetrieveVersion(out voltageChannelFW, out voltageChannel);
            // Support requires the first version value to be zero and the second to be exactly 3;
            // any other pair leaves IsSupported false.
            if (voltageChannelFW != 0)
            {
                return;
            }

            if (voltageChannel != 3)
            {
                return;
            }

            MainVersion = voltageChannelFW;
            SubVersion = voltageChannel;
            IsSupported = true;
            VoltageCount = 3;
        }

        public int VoltageCount { get; set; }

        /// <summary>
        /// Changes one level by reading all levels, replacing one entry, and writing the whole list
        /// back. The index must be 0 to VoltageCount-1, or false is returned.
        /// </summary>
        public bool Write(int indexUSBDAC, int newIndexVoltageValue)
        {
            var bResult = false;
            List<int> currentIndexVoltageValueList = null;

            if (!IsSupported)
            {
                return bResult;
            }

            if (indexUSBDAC < 0 || indexUSBDAC >= VoltageCount)
            {
                return bResult;
            }

            currentIndexVoltageValueList = new List<int>();
            bResult = Read(ref currentIndexVoltageValueList);
            if (!bResult)
            {
                return bResult;
            }

            // An unchanged value returns true, which bResult holds from Read, and nothing is
            // written. The comparison uses the unclamped input, so current 3 and new 7 still
            // trigger a write that clamps back to 3.
            if (currentIndexVoltageValueList[indexUSBDAC] == newIndexVoltageValue)
            {
                return bResult;
            }

            currentIndexVoltageValueList[indexUSBDAC] = newIndexVoltageValue;
            bResult = Write(currentIndexVoltageValueList);

            return bResult;
        }

        /// <summary>
        /// Writes up to three levels and, if they were written, sets the EC inform flag. An empty
        /// list or an unsupported device returns false before any locking.
        /// </summary>
        public bool Write(List<int> newIndexVoltageValueList)
        {
            var bResult = false;
            var bMountResult = false;
            var bPrevousAddressDecoding = false;
            var mutex_Created = false;
            Mutex mutex = null;
            var mutex_InitialOwner = false;

            if (newIndexVoltageValueList.Count == 0)
            {
                return bResult;
            }

            if (!IsSupported)
            {
                return bResult;
            }

            try
            {
                // A mutex is used only when the window has a non-blank name, so access is
                // serialized across processes sharing that name.
                if (!string.IsNullOrEmpty(H2RAMBaseAddressSet.MutexName) ||
                    !string.IsNullOrWhiteSpace(H2RAMBaseAddressSet.MutexName))
                {
                    mutex_InitialOwner = false;
                    mutex = new Mutex(mutex_InitialOwner, H2RAMBaseAddressSet.MutexName, out mutex_Created);
                    // Because the initial-owner flag is false, this condition is always true, so
                    // the thread always waits for the mutex, even one it just created.
                    if (!(mutex_InitialOwner &
                          mutex_Created))
                        mutex.WaitOne();
                }

                // An early return here still runs the finally block, which disables sharing and
                // releases the mutex.
                bResult = EnableShareMemory(true, out bPrevousAddressDecoding);
                if (!bResult)
                {
                    return bResult;
                }

                // 255 bytes covers offsets 0x1F to 0x22 used by UpdateVoltage and InformEC.
                bMountResult = MountShareMemory(255u);
                if (!bMountResult)
                {
                    return false;
                }

                bResult = UpdateVoltage(newIndexVoltageValueList);
                if (bResult)
                {
                    // The inform flag is written only after all level bytes, so the EC sees a
                    // complete set; its own result is not used.
                    InformEC();
                }
            }
            catch
            {
                bResult = false;
            }
            finally
            {
                // Unmount only what was mounted, but EnableShareMemory(false) runs on every path,
                // even when enabling failed.
                if (bMountResult)
                {
                    UnmountShareMemory();
                }

                EnableShareMemory(false);

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }

            return bResult;
        }

        /// <summary>
        /// Fetches all levels and returns one. The out value is 0 on any failure.
        /// </summary>
        public bool Read(int indexUSBDAC, out int pCurrentIndexVoltageValue)
        {
            var bResult = false;
            List<int> allCurrentIndexVoltageValueList = null;

            pCurrentIndexVoltageValue = 0;

            if (!IsSupported)
            {
                return bResult;
            }

            if (indexUSBDAC < 0 || indexUSBDAC >= VoltageCount)
            {
                return bResult;
            }

            allCurrentIndexVoltageValueList = new List<int>();
            bResult = Read(ref allCurrentIndexVoltageValueList);
            if (!bResult)
            {
                return bResult;
            }

            // bResult is already true here, so an index beyond the list length reports success
            // with the value left at 0.
            if (indexUSBDAC >= allCurrentIndexVoltageValueList.Count)
            {
                return bResult;
            }

            pCurrentIndexVoltageValue = allCurrentIndexVoltageValueList[indexUSBDAC];

            return bResult;
        }

        /// <summary>
        /// The caller's list is cleared first, so on failure it is left empty. A null list returns
        /// false.
        /// </summary>
        public bool Read(ref List<int> pCurrentIndexVoltageValueList)
        {
            var bResult = false;
            var bMountResult = false;
            var bPrevousAddressDecoding = false;
            var mutex_Created = false;
            Mutex mutex = null;
            var mutex_InitialOwner = false;

            if (pCurrentIndexVoltageValueList == null)
            {
                return bResult;
            }

            if (pCurrentIndexVoltageValueList.Count > 0)
            {
                pCurrentIndexVoltageValueList.Clear();
            }

            if (!IsSupported)
            {
                return bResult;
            }

            try
            {
                if (!string.IsNullOrEmpty(H2RAMBaseAddressSet.MutexName) ||
                    !string.IsNullOrWhiteSpace(H2RAMBaseAddressSet.MutexName))
                {
                    mutex_InitialOwner = false;
                    mutex = new Mutex(mutex_InitialOwner, H2RAMBaseAddressSet.MutexName, out mutex_Created);
                    if (!(mutex_InitialOwner &
                          mutex_Created))
                        mutex.WaitOne();
                }

                bResult = EnableShareMemory(true, out bPrevousAddressDecoding);
                if (!bResult)
                {
                    return bResult;
                }

                bMountResult = MountShareMemory(255u);
                if (!bMountResult)
                {
                    return false;
                }

                bResult = RetrieveVoltage(ref pCurrentIndexVoltageValueList);
            }
            catch
            {
                bResult = false;
            }
            finally
            {
                if (bMountResult)
                {
                    UnmountShareMemory();
                }

                EnableShareMemory(false);

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
            }

            return bResult;
        }

        /// <summary>
        /// Fills the list with the bytes at 0x20, 0x21 and 0x22 in that order, so list index 0, 1
        /// and 2 match those offsets; it returns true after the three reads.
        /// </summary>
        private bool RetrieveVoltage(ref List<int> pCurrentIndexVoltageValueList)
        {
            var bResult = false;
            var offset = 0;
            var val = (byte)0;
            var bSuccess = false;

            if (pCurrentIndexVoltageValueList == null)
            {
                return bResult;
            }

            if (pCurrentIndexVoltageValueList.Count > 0)
            {
                pCurrentIndexVoltageValueList.Clear();
            }

            offset = EC_SPACE_OFFSET_USB_DAC_FRONT_1;
            val = ReadByteEx(offset, out bSuccess);
            pCurrentIndexVoltageValueList.Add(val);

            offset = EC_SPACE_OFFSET_USB_DAC_FRONT_2;
            val = ReadByteEx(offset, out bSuccess);
            pCurrentIndexVoltageValueList.Add(val);

            offset = EC_SPACE_OFFSET_USB_DAC_REAR;
            val = ReadByteEx(offset, out bSuccess);
            pCurrentIndexVoltageValueList.Add(val);

            bResult = true;
            return bResult;
        }

        /// <summary>
        /// Writes entry i to offset 0x20 + i. Each value is clamped to 0..3, so [5, -1, 2] writes
        /// 3, 0 and 2 to 0x20, 0x21 and 0x22.
        /// </summary>
        private bool UpdateVoltage(List<int> newIndexVoltageValueList)
        {
            var bResult = false;
            var offset = 0;
            var newIndexVoltageValue = (byte)0;
            var count = 0;

            if (newIndexVoltageValueList.Count == 0)
            {
                return bResult;
            }

            count = newIndexVoltageValueList.Count;
            // Entries past the third are ignored, and a shorter list writes only its own entries.
            if (count > 3)
            {
                count = 3;
            }

            for (var index = 0; index < count; index++)
            {
                offset = EC_SPACE_OFFSET_USB_DAC_FRONT_1 + index;

                if (newIndexVoltageValueList[index] < 0)
                {
                    newIndexVoltageValue = 0;
                }
                else if (newIndexVoltageValueList[index] > 3)
                {
                    newIndexVoltageValue = 3;
                }
                else
                {
                    newIndexVoltageValue = Convert.ToByte(newIndexVoltageValueList[index]);
                }

                WriteByteEx(offset, newIndexVoltageValue);
            }

            bResult = true;
            return bResult;
        }

        /// <summary>
        /// Writes 1 to offset 0x1F after new levels are stored and returns WriteByteEx's result.
        /// </summary>
        private bool InformEC()
        {
            var offset = 0;
            var val = (byte)0;

            offset = EC_SPACE_OFFSET_USB_DAC_BIOS_INFORM_EC;
            val = 1;

            return WriteByteEx(offset, val);
        }
    }
}
