/*
 * Reads twelve raw voltage-input bytes from the IT8791E's H2RAM area at function offset 0xA90. It
 * converts them to volts through ITH2RamVoltageInputConverter. Both public Read overloads call
 * ReadValue, which takes the named mutex, enables shared memory, mounts 12 bytes, reads offsets
 * 0-11 and undoes each step in finally. Subclasses change how sharing is enabled by overriding
 * EnableShareMemory.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.PowerManagement
{
    public class ITH2RamVoltageInput : ITH2RamBase
    {
        /// <summary>
        /// The mount size and the input count are both 12, so every read offset from 0 to 11 falls
        /// inside the mounted range.
        /// </summary>
        private const int MAX_EC_SPACE_BUFFER_SIZE = 12;
        private const int EC_SPACE_OFFSET_BASE = 0xA90;
        private const int VAL_VIN_COUNT = 12;

        /// <summary>
        /// Any chip other than IT8791E returns with IsSupported not set here. For IT8791E no
        /// hardware is probed, and the object is marked supported once the window is configured.
        /// </summary>
        public ITH2RamVoltageInput(ChipModels chip, ushort baseAddress, uint h2ramAddressBits, byte version)
        {
            var bSupportedChipModel = false;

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
            H2RAMBaseAddressSet.RegisterValue.FunctionOffset =
                EC_SPACE_OFFSET_BASE;
            H2RAMBaseAddressSet.PhysicalMemoryMap.Reset();
            IsSupported = true;
        }

        /// <summary>
        /// Returns one ITH2RamMonitorData per raw byte, twelve in all, with the volt value and its
        /// group and channel indexes. The caller's list is cleared first and stays empty on
        /// failure.
        /// </summary>
        public bool Read(ref List<ITH2RamMonitorData> pCurrentITH2RamMonitorValues)
        {
            var bResult = false;
            List<int> currentIndexVoltageValues = null;

            if (pCurrentITH2RamMonitorValues == null)
            {
                return bResult;
            }

            if (pCurrentITH2RamMonitorValues.Count > 0)
            {
                pCurrentITH2RamMonitorValues.Clear();
            }

            if (!IsSupported)
            {
                return bResult;
            }

            currentIndexVoltageValues = new List<int>();
            bResult = ReadValue(ref currentIndexVoltageValues);
            if (!bResult)
            {
                return bResult;
            }

            // The converter clears the destination again and fills it; it returns nothing, so
            // success here depends only on ReadValue.
            ITH2RamVoltageInputConverter.To(currentIndexVoltageValues, ref pCurrentITH2RamMonitorValues);

            bResult = true;
            return bResult;
        }

        /// <summary>
        /// Same flow as the other overload, but gives plain volt values in input order.
        /// </summary>
        public bool Read(ref List<float> pCurrentMonitorValues)
        {
            var bResult = false;
            List<int> currentIndexVoltageValues = null;

            if (pCurrentMonitorValues == null)
            {
                return bResult;
            }

            if (pCurrentMonitorValues.Count > 0)
            {
                pCurrentMonitorValues.Clear();
            }

            if (!IsSupported)
            {
                return bResult;
            }

            currentIndexVoltageValues = new List<int>();
            bResult = ReadValue(ref currentIndexVoltageValues);
            if (!bResult)
            {
                return bResult;
            }

            ITH2RamVoltageInputConverter.To(currentIndexVoltageValues, ref pCurrentMonitorValues);

            bResult = true;
            return bResult;
        }

        /// <summary>
        /// A null list returns false. The list is cleared before any other check, so an unsupported
        /// device leaves it empty.
        /// </summary>
        protected virtual bool ReadValue(ref List<int> pCurrentIndexVoltageValues)
        {
            var bResult = false;
            var bMountResult = false;
            var bPrevousAddressDecoding = false;
            var mutex_Created = false;
            Mutex mutex = null;
            var mutex_InitialOwner = false;

            if (pCurrentIndexVoltageValues == null)
            {
                return bResult;
            }

            if (pCurrentIndexVoltageValues.Count > 0)
            {
                pCurrentIndexVoltageValues.Clear();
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
                    // The initial-owner flag is false, so the thread always waits on the named
                    // mutex before touching shared memory.
                    if (!(mutex_InitialOwner &
                          mutex_Created))
                        mutex.WaitOne();
                }

                bResult = EnableShareMemory(true, out bPrevousAddressDecoding);
                if (!bResult)
                {
                    return bResult;
                }

                // A failed mount returns false, and the finally block still disables sharing and
                // releases the mutex.
                bMountResult = MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (!bMountResult)
                {
                    return bMountResult;
                }

                bResult = RetrieveVoltage(VAL_VIN_COUNT, ref pCurrentIndexVoltageValues);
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

                // Runs on every exit path, including when enabling itself failed.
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
        /// Adds one byte for each offset from 0 to newVoltageInputCount-1 and returns true; a count
        /// of zero returns false with an empty list.
        /// </summary>
        protected virtual bool RetrieveVoltage(int newVoltageInputCount, ref List<int> pCurrentIndexVoltageValues)
        {
            var bResult = false;
            var offset = 0;
            var val = (byte)0;
            var bSuccess = false;

            if (pCurrentIndexVoltageValues == null)
            {
                return bResult;
            }

            if (pCurrentIndexVoltageValues.Count > 0)
            {
                pCurrentIndexVoltageValues.Clear();
            }

            if (newVoltageInputCount == 0)
            {
                return bResult;
            }

            for (var index = 0; index < newVoltageInputCount; index++)
            {
                offset = index;
                val = ReadByteEx(offset, out bSuccess);
                pCurrentIndexVoltageValues.Add(val);
            }

            bResult = true;
            return bResult;
        }
    }
}
