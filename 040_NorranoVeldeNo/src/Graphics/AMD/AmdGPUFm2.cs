/*
 * Drives clock tuning for an integrated GPU. The GPU is found by scanning PCI configuration space
 * for an ID in m_gpuList, and its clock values come from a native overdrive library. The
 * constructor fills the ID list, locates the device through the IntegratedGPU helpers and sets
 * Supported from the ID match. It then calls Initial, which clears Supported if the library fails
 * or reports any non-positive clock. GetData builds a tuning entry from live readings, while
 * GetFrequency and SetFrequency pass straight through to the native current-clock query and clock
 * setter. Native index 1 is the current clock, 2 the minimum, 3 the maximum and 4 the factory
 * default.
 */
using TuningConfigDataType = Norrano.VeldeNo.Common.TuningConfigDataType;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.DataStructure;
using System;
using System.Collections.Generic;

namespace Norrano.VeldeNo.Graphics.AMD
{
    class AmdGPUFm2 : IntegratedGPU
    {
        #region Field

        /// <summary>
        /// Combined IDs put the device ID in the high 16 bits and the vendor ID in the low 16 bits,
        /// matching the dword read from configuration offset 0.
        /// </summary>
        private const uint AMD_KAVERI_1305_APU = 0x13051002;
        private const uint AMD_KAVERI_1307_APU = 0x13071002;
        private const uint AMD_KAVERI_130F_APU = 0x130F1002;
        private const uint AMD_KAVERI_1310_APU = 0x13101002;
        private const uint AMD_KAVERI_1311_APU = 0x13111002;
        private const uint AMD_KAVERI_1312_APU = 0x13121002;
        private const uint AMD_KAVERI_1315_APU = 0x13151002;
        private const uint AMD_KAVERI_1316_APU = 0x13161002;
        private const uint AMD_TRINITY_7660D_APU = 0x99011002;
        private const uint AMD_TRINITY_7560D_APU = 0x99041002;
        private const uint AMD_TRINITY_8670D_APU = 0x990C1002;
        private const uint AMD_TRINITY_8570D_APU = 0x990E1002;
        private const uint AMD_TRINITY_7540D_APU = 0x99911002;
        private const uint AMD_TRINITY_7480D_APU = 0x99931002;
        private const uint AMD_TRINITY_8470D_APU = 0x99961002;
        private const uint AMD_TRINITY_8370D_APU = 0x99981002;

        /// <summary>
        /// Written to ApplicationId of the entry that RetrieveGPUClockData returns.
        /// </summary>
        private const byte APPID_GFX_RATIO = 11;
        /// <summary>
        /// Clock readings cached by Initial for its validity check; later reads go back to the
        /// native library.
        /// </summary>
        private Int32 GPUClock;
        private Int32 GPUClockDefault;
        private Int32 GPUClockMax;
        private Int32 GPUClockMin;
        #endregion

        public AmdGPUFm2()
        {
            uint pciFunctionAddress = 0;
            uint baseAddressRegister = 0;
            uint deviceVendorId = 0;
            uint result = 0;

            // The list must hold entries before RetrieveBaseAddress runs, because that method
            // throws ArgumentException on an empty list and matches each scanned ID against it.
            if (null == m_gpuList)
                m_gpuList = new List<uint>();

            // GPU ids of AMD GPU which are supportable
            m_gpuList.Add(AMD_TRINITY_7660D_APU);
            m_gpuList.Add(AMD_TRINITY_7560D_APU);
            m_gpuList.Add(AMD_TRINITY_7540D_APU);
            m_gpuList.Add(AMD_TRINITY_7480D_APU);
            m_gpuList.Add(AMD_TRINITY_8470D_APU);
            m_gpuList.Add(AMD_TRINITY_8370D_APU);
            m_gpuList.Add(AMD_TRINITY_8670D_APU);
            m_gpuList.Add(AMD_TRINITY_8570D_APU);

            RetrieveBaseAddress(ref pciFunctionAddress, ref baseAddressRegister);

            // A scan with no match still reports the last address it probed, so the register
            // address is the value that tells found from not found. On this return Supported keeps
            // its default of false.
            if (0 == pciFunctionAddress || 0 == baseAddressRegister)
                return;

            PciFunctionAddress = pciFunctionAddress;
            BaseAddressRegister = baseAddressRegister;

            RetrieveDeviceVenderId(pciFunctionAddress, ref deviceVendorId);
            // Low 16 bits of the combined ID. deviceVendorId stays 0 if the function's class byte
            // is not 3, and 0 then fails the list lookup.
            VendorID = deviceVendorId & 0xFFFF;
            DeviceVendorID = deviceVendorId;
            Supported = FindDeviceVenderId(deviceVendorId, ref m_gpuList);

            // Runs even when the ID lookup failed. A zero result forces Supported to false either
            // way, so the device counts as usable only if the ID matches and the library also
            // reports valid clocks.
            this.Initial(out result);
            if (result == 0) 
            {
                Supported = false;
                return;
            }
        }

        public override void GetData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            TuningConfigData pTunningConfigData = null;

            // Throws NotSupportedException unless detection and Initial both succeeded. Otherwise
            // it adds at most one entry, and none when the readings give no valid range.
            if(false == Supported)
                throw new NotSupportedException();

            try
            {
                RetrieveGPUClockData(out pTunningConfigData);

                if (null != pTunningConfigData)
                    pTunningConfigDatas.Add(pTunningConfigData);
            }
            catch(Exception)
            {
                throw;
            }
        }

        public override void GetFrequency(out uint pClockValue)
        {
            int iGpuIndex = 1;
            // Index 1 asks for the current clock; a negative return wraps to a large uint in this
            // cast.
            pClockValue = (uint)NativeAPI.NativeAMDAPIMethods.GetGpuClock_AMD(iGpuIndex);
        }

        public override void SetFrequency(uint clockValue)
        {
            // The value is not checked against GPUClockMin or GPUClockMax, and a value above
            // int.MaxValue becomes negative in the cast.
            NativeAPI.NativeAMDAPIMethods.ModifyGpuClock_AMD((int)clockValue);
        }
        #region Internal
        protected	void Initial(out uint result)
        {
            bool boolCheck = false;
            int iGpuIndex = 0;

            result = 0;
            // Initial AMD GPU OverDrive API library
            boolCheck = NativeAPI.NativeAMDAPIMethods.InitializeApi_AMD();
            if(!boolCheck)
            {
                result = 0;
                return;
            }             

            // Retrieve GPU Clock data
            iGpuIndex = 2;
            // Retrieves the lowest permissible clock value
            GPUClockMin = NativeAPI.NativeAMDAPIMethods.GetGpuClock_AMD(iGpuIndex);
            
            iGpuIndex = 3;
            // Retrieves the highest permissible clock value
            GPUClockMax = NativeAPI.NativeAMDAPIMethods.GetGpuClock_AMD (iGpuIndex);

            iGpuIndex = 4;
            // Retrieves the original clock value, as set by the manufacturer of the video card
            GPUClockDefault = NativeAPI.NativeAMDAPIMethods.GetGpuClock_AMD (iGpuIndex);

            iGpuIndex = 1;
            // Current clock
            GPUClock = NativeAPI.NativeAMDAPIMethods.GetGpuClock_AMD(iGpuIndex);

            // result becomes 1 only if the library initialised and all four readings are above
            // zero.
            if (0 >= GPUClockMin || 0 >= GPUClockMax || 0 >= GPUClockDefault || 0 >= GPUClock)
                boolCheck = false;

            if (boolCheck) result = 1;
        }

        private void RetrieveGPUClockData(out TuningConfigData pTunningConfigData)
        {
            Int32 defaultValue = 0;
            Int32 maximumValue = 0;
            Int32 minimumValue = 0;
            Int32 gpuClock = 0;
            UInt32 baseValue = 0;
            UInt32 incrementValue = 0;
            UInt32 maxValue = 0;

            int iGpuIndex = 1;

            try
            {
                pTunningConfigData = null;

                gpuClock = NativeAPI.NativeAMDAPIMethods.GetGpuClock_AMD(iGpuIndex);

                iGpuIndex = 2;
                // Retrieves the lowest permissible clock value
                minimumValue = NativeAPI.NativeAMDAPIMethods.GetGpuClock_AMD(iGpuIndex);

                iGpuIndex = 3;
                // Retrieves the highest permissible clock value
                maximumValue = NativeAPI.NativeAMDAPIMethods.GetGpuClock_AMD(iGpuIndex);

                iGpuIndex = 4;
                // Retrieves the original clock value, as set by the manufacturer of the video card
                defaultValue = NativeAPI.NativeAMDAPIMethods.GetGpuClock_AMD(iGpuIndex);

                incrementValue = 1;

                // Convert.ToUInt32 throws OverflowException on a negative reading, and the catch
                // rethrows it to the caller.
                baseValue = Convert.ToUInt32(minimumValue);
                incrementValue = Convert.ToUInt32(incrementValue);
                maxValue = Convert.ToUInt32(maximumValue);

                // A maximum below the minimum yields no entry and leaves pTunningConfigData null.
                if(baseValue < 0 || maxValue < baseValue || incrementValue ==0)
                    return;

                pTunningConfigData = new TuningConfigData();
                // Builds one range stepping by 1 from the minimum to the maximum. For example,
                // readings of 300 and 1000 give BaseValue 300, MaximumValue 1000 and Increment 1.
                pTunningConfigData.ValueRanges.Add(new TuningValueRange()
                {
                    BaseValue = baseValue,
                    Increment = incrementValue,
                    MaximumValue = maxValue,
                    Precision = 1
                });

                pTunningConfigData.CurrentValue = Convert.ToUInt32(gpuClock);
                pTunningConfigData.DefaultValue = Convert.ToUInt32(defaultValue);
                pTunningConfigData.ApplicationId = APPID_GFX_RATIO;
                pTunningConfigData.Title = "Core Clock";
                pTunningConfigData.Type = TuningConfigDataType.OC_Graphic;
                pTunningConfigData.IsEditable = true; 
            }
            catch(Exception)
            {
                throw;
            }
        }
        #endregion 
    }
}
