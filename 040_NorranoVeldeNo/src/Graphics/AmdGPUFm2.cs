/*
 * Exposes the integrated graphics of certain AMD APUs as a tunable core clock. The constructor
 * fills the supported-ID list with eight Trinity device IDs and reads the device's PCI function
 * address and base address register. It then reads the combined vendor and device ID, matches it
 * against the list, and initializes the native AMD API, clearing Supported if that fails. GetData
 * turns the native minimum, maximum, current and default clock readings into one TuningConfigData
 * entry. GetFrequency and SetFrequency pass straight through to the native clock calls.
 */
using Norrano.NativeAPI;
using TuningConfigDataType = Norrano.VeldeNo.Common.TuningConfigDataType;
using Norrano.VeldeNo.Common;
using System;
using System.Collections.Generic;
using Norrano.VeldeNo.DataStructure;
using Norrano.EasyFunctions.NativeAPI;

namespace Norrano.VeldeNo.Graphics
{
    internal class AmdGPUFm2 : IntegratedGPU
    {
        #region private fields
        private const UInt32 AMD_KAVERI_1305_APU = 0x13051002;
        private const UInt32 AMD_KAVERI_1307_APU = 0x13071002;
        private const UInt32 AMD_KAVERI_130F_APU = 0x130F1002;
        private const UInt32 AMD_KAVERI_1310_APU = 0x13101002;
        private const UInt32 AMD_KAVERI_1311_APU = 0x13111002;
        private const UInt32 AMD_KAVERI_1312_APU = 0x13121002;
        private const UInt32 AMD_KAVERI_1315_APU = 0x13151002;
        private const UInt32 AMD_KAVERI_1316_APU = 0x13161002;

        private const UInt32 AMD_TRINITY_7660D_APU = 0x99011002;
        private const UInt32 AMD_TRINITY_7560D_APU = 0x99041002;
        private const UInt32 AMD_TRINITY_8670D_APU = 0x990C1002;
        private const UInt32 AMD_TRINITY_8570D_APU = 0x990E1002;
        private const UInt32 AMD_TRINITY_7540D_APU = 0x99911002;
        private const UInt32 AMD_TRINITY_7480D_APU = 0x99931002;
        private const UInt32 AMD_TRINITY_8470D_APU = 0x99961002;
        private const UInt32 AMD_TRINITY_8370D_APU = 0x99981002;

        private const Byte APPID_GFX_RATIO = 11;
            
        /// <summary>
        /// Filled by Initial and used there only to check that every reading is positive;
        /// RetrieveGPUClockData reads fresh values instead.
        /// </summary>
        int GPUClock;
        int GPUClockDefault;
        int GPUClockMax;
        int GPUClockMin;

        #endregion

        #region ctor
        /// <summary>
        /// Each step depends on the one before it, and an early return skips the remaining steps
        /// without assigning Supported.
        /// </summary>
        public AmdGPUFm2()
        {
            #region Initialize GPU List
            UInt32 pciFunctionAddress = 0;
            UInt32 baseAddressRegister = 0;
            UInt32 vedorDeviceId = 0;
            UInt32 result = 0;

            if( m_gpuList == null )
            {
                m_gpuList = new List<UInt32>();
            }

            // Trinity
            m_gpuList.Add(AMD_TRINITY_7660D_APU);
            m_gpuList.Add(AMD_TRINITY_7560D_APU);
            m_gpuList.Add(AMD_TRINITY_7540D_APU);
            m_gpuList.Add(AMD_TRINITY_7480D_APU);
            m_gpuList.Add(AMD_TRINITY_8470D_APU);
            m_gpuList.Add(AMD_TRINITY_8370D_APU);
            m_gpuList.Add(AMD_TRINITY_8670D_APU);
            m_gpuList.Add(AMD_TRINITY_8570D_APU);

            // step 1: use DXINFO to retrieve PCI function address and Base address register value
            RetrieveBaseAddress(ref pciFunctionAddress, ref baseAddressRegister);
            // A zero address or register value ends construction here, before the ID match and API
            // initialization, so Supported is not assigned at all.
            if ((0 == pciFunctionAddress) || (0 == baseAddressRegister))
            {
                return;
            }
            this.PciFunctionAddress = pciFunctionAddress;
            this.BaseAddressRegister = baseAddressRegister;

            // step 2: use PCI operation to retrieve vender and device Id.
            RetrieveDeviceVenderId(pciFunctionAddress, ref vedorDeviceId);
            // VendorID keeps the low 16 bits of the combined value, for example 0x12345678 gives
            // 0x5678, while DeviceVendorID keeps the whole value.
            VendorID = (uint)((int)vedorDeviceId & 0xFFFF);
            DeviceVendorID = vedorDeviceId;

            // step 3: match list
            Supported = FindDeviceVenderId(vedorDeviceId, ref m_gpuList);

            // step 4. Initial AMD CCC API
            Initial(out result);
            // The API is initialized even when the ID did not match. A failed initialization
            // forces Supported to false, while success keeps the result of the match.
            if (0 == result)
            {
                // initial fail, don't expose it
                Supported = false;
                return;
            }
            #endregion
        }
        #endregion

        #region public method

        /// <summary>
        /// Throws NotSupportedException when the device is unsupported, and appends at most one
        /// entry to the caller's list. Nothing is appended when the reported clock range is
        /// invalid.
        /// </summary>
        public override void GetData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            TuningConfigData tunningConfigData = null;

            if (Supported == false)
            {
                throw new NotSupportedException();
            }

            try
            {
                RetrieveGPUClockData(out tunningConfigData);

                if (null != tunningConfigData)
                {
                    pTunningConfigDatas.Add(tunningConfigData);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Selector 1 reads the current clock, the same selector that Initial and
        /// RetrieveGPUClockData use for the current value.
        /// </summary>
        public override void GetFrequency(out UInt32 pClockValue)
        {
            int getCurrent = 1;
            pClockValue = (UInt32)NativeAMDAPIMethods.GetGpuClock_AMD(getCurrent);
        }

        /// <summary>
        /// No range check happens here, so callers must keep clockValue within the range GetData
        /// reports.
        /// </summary>
        public override void SetFrequency(UInt32 clockValue)
        {
            NativeAMDAPIMethods.ModifyGpuClock_AMD((Int32)clockValue);
        }
        #endregion


        #region protected method

        /// <summary>
        /// result is 1 only when the API initializes and all four clock readings are positive.
        /// Selectors 2, 3, 4 and 1 give the minimum, maximum, default and current clock. For
        /// example, a minimum of 0 gives result 0.
        /// </summary>
        protected void Initial(out UInt32 result)
        {
            Boolean result1 = false;
            result = 0;

            // step 1: initialize API
            result1 = NativeAMDAPIMethods.InitializeApi_AMD();
            if (false == result1)
            {
                result = 0;
                return; // bye bye!!
            }

            int setMinimum = 2; 
            GPUClockMin = NativeAMDAPIMethods.GetGpuClock_AMD(setMinimum);

            int setMaxmum = 3;
            GPUClockMax = NativeAMDAPIMethods.GetGpuClock_AMD(setMaxmum);

            int setDefault = 4;
            GPUClockDefault = NativeAMDAPIMethods.GetGpuClock_AMD(setDefault);

            int setCurrent = 1;
            GPUClock = NativeAMDAPIMethods.GetGpuClock_AMD(setCurrent);

            if (GPUClockMin <= 0 || GPUClockMax <= 0 || GPUClockDefault <= 0 || GPUClock <= 0)
            {
                result1 = false;
            }

            if (result1)
            {
                result = 1; // good
            }
        }


        /// <summary>
        /// Reads all four clocks afresh. Convert.ToUInt32 throws OverflowException for a negative
        /// reading, and the rethrows carry that exception to GetData's caller.
        /// </summary>
        private void RetrieveGPUClockData(out TuningConfigData pTunningConfigData)
        {
            Int32 defaultValue = 0;
            Int32 minValue = 0;
            Int32 maxValue = 0;
            Int32 incrementValue = 0;

            Int32 currentValue = 0;
            UInt32 mywBaseValue = 0;
            UInt32 mywIncrement = 0;
            UInt32 mywMaximumValue = 0;

            try
            {
                pTunningConfigData = null;

                int getCurrent = 1;
                currentValue = NativeAMDAPIMethods.GetGpuClock_AMD(getCurrent);

                int getMinimum = 2;
                minValue = NativeAMDAPIMethods.GetGpuClock_AMD(getMinimum);

                int getMaximum = 3;
                maxValue = NativeAMDAPIMethods.GetGpuClock_AMD(getMaximum);

                int getDefault = 4;
                defaultValue = NativeAMDAPIMethods.GetGpuClock_AMD(getDefault);

                // prepare setting data
                incrementValue = 1;
                mywBaseValue = Convert.ToUInt32(minValue);
                mywIncrement = Convert.ToUInt32(incrementValue);
                mywMaximumValue = Convert.ToUInt32(maxValue);

                // Leaves the output null when the maximum is below the minimum, for example
                // minimum 300 and maximum 200, so GetData adds nothing.
                if ((mywBaseValue < 0) || (mywMaximumValue < mywBaseValue) || (0 == mywIncrement))
                {
                    // bye bye!
                    return;
                }

                // step 3. create data
                pTunningConfigData = new TuningConfigData();
                // Adds one range from the minimum to the maximum clock in steps of 1 with
                // precision 1.
                pTunningConfigData.ValueRanges.Add(new TuningValueRange()
                {
                    BaseValue = mywBaseValue,
                    Increment = mywIncrement,
                    MaximumValue = mywMaximumValue,
                    Precision = 1
                });

                // The current and default readings also go through Convert.ToUInt32, so a negative
                // value here throws OverflowException as well.
                pTunningConfigData.CurrentValue = Convert.ToUInt32(currentValue);
                pTunningConfigData.DefaultValue = Convert.ToUInt32(defaultValue);
                pTunningConfigData.ApplicationId = APPID_GFX_RATIO;
                pTunningConfigData.Title = "Core Clock";
                pTunningConfigData.Type = TuningConfigDataType.OC_Graphic;
                pTunningConfigData.IsEditable = true;
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion
    }
}
