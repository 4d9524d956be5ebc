/*
 * Exposes an integrated GPU's clock as a tunable setting through the IntegratedGPU contract. The
 * constructor locates the device on PCI and matches its combined device/vendor ID against a
 * registered list. It then initializes the native API and checks its clock readings, so
 * IsSupported depends on both steps. Clock reads and writes go straight to NativeAmdCpuApi, and
 * the tuning descriptor is rebuilt from fresh native readings on every request.
 */
using Norrano.VeldeNo.Common;
using System;
using System.Collections.Generic;

namespace Norrano.VeldeNo.Processor.Amd.Graphics
{
    internal class AmdGPUFm2 : IntegratedGPU
    {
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
        /// Written into ApplicationId of every clock descriptor that RetrieveGPUClockData builds.
        /// </summary>
        private const byte APPID_GFX_RATIO = 11;

        /// <summary>
        /// Filled by Initial from native frequency types 1 to 4; Initial rejects the device if any
        /// of them is zero or negative.
        /// </summary>
        private int GPUClock;
        private int GPUClockDefault;
        private int GPUClockMax;
        private int GPUClockMin;

        public AmdGPUFm2()
        {
            uint pciAddress = 0;
            uint baseAddressRegister = 0;
            uint pciVenderDeviceId = 0;
            uint result = 0;

            // An existing list is reused, and the IDs below are appended to it on each
            // construction.
            if (m_gpuList == null)
            {
                m_gpuList = new List<uint>();
            }

            // Only these eight IDs are registered, so FindDeviceVenderId can match only them.
            m_gpuList.Add(AMD_TRINITY_7660D_APU);
            m_gpuList.Add(AMD_TRINITY_7560D_APU);
            m_gpuList.Add(AMD_TRINITY_7540D_APU);
            m_gpuList.Add(AMD_TRINITY_7480D_APU);
            m_gpuList.Add(AMD_TRINITY_8470D_APU);
            m_gpuList.Add(AMD_TRINITY_8370D_APU);
            m_gpuList.Add(AMD_TRINITY_8670D_APU);
            m_gpuList.Add(AMD_TRINITY_8570D_APU);

            // When no device is found, both outputs stay zero and the constructor returns before
            // setting IsSupported or touching the native API.
            RetrieveBaseAddress(ref pciAddress, ref baseAddressRegister);
            if (pciAddress == 0 || baseAddressRegister == 0)
            {
                return;
            }
            PciFunctionAddress = pciAddress;
            BaseAddressRegister = baseAddressRegister;

            RetrieveDeviceVenderId(pciAddress, ref pciVenderDeviceId);
            // The low 16 bits of the combined value are kept as the vendor ID, while the full
            // value is used for matching.
            VendorID = pciVenderDeviceId & 0xFFFF;
            DeviceVendorID = pciVenderDeviceId;

            IsSupported = FindDeviceVenderId(pciVenderDeviceId, ref m_gpuList);
            // Initial runs even when the ID did not match, so the native API is initialized either
            // way; a failure there can only clear IsSupported, never set it.
            Initial(out result);
            if (result == 0)
            {
                IsSupported = false;
            }
        }

        public override void GetClock(out TuningConfigData pGfxClockTuningConfigData)
        {
            pGfxClockTuningConfigData = null;
            // Unsupported devices get a null descriptor rather than an exception.
            if (false == IsSupported)
            {
                return;
            }

            RetrieveGPUClockData(out pGfxClockTuningConfigData);
        }

        /// <summary>
        /// Reads frequency type 1, the same reading Initial stores as the current clock, without
        /// checking IsSupported; the native int is cast to uint, so a negative reading becomes a
        /// large value.
        /// </summary>
        public override void GetClock(out uint pGfxClockValue)
        {
            int iFreqType = 1;
            pGfxClockValue = (uint)NativeAmdCpuApi.GetGpuClock_AMD(iFreqType);
        }

        /// <summary>
        /// The value is cast to int and passed on without checking it against the descriptor's
        /// range.
        /// </summary>
        public override void SetClock(uint newGfxClockValue)
        {
            NativeAmdCpuApi.ModifyGpuClock_AMD((int)newGfxClockValue);
        }

        public override void GetVoltage(out TuningConfigData pGfxVoltageTuningConfigData)
        {
            pGfxVoltageTuningConfigData = null;
            if (false == IsSupported)
            {
            }
        }

        public override void SetVoltage(uint newGfxVoltageValue)
        {
            if (false == IsSupported)
            {
            }
        }

        /// <summary>
        /// Result becomes 1 only if InitializeApi_AMD succeeds and all four readings are positive;
        /// for example, min 200, max 900 and default 600 but current 0 leave result at 0.
        /// </summary>
        protected void Initial(out uint result)
        {
            bool bRetVal = false;
            result = 0;

            bRetVal = NativeAmdCpuApi.InitializeApi_AMD();
            if (false == bRetVal)
            {
                result = 0;
                return;
            }

            int iFreqType = 2;
            GPUClockMin = NativeAmdCpuApi.GetGpuClock_AMD(iFreqType);

            iFreqType = 3;
            GPUClockMax = NativeAmdCpuApi.GetGpuClock_AMD(iFreqType);

            iFreqType = 4;
            GPUClockDefault = NativeAmdCpuApi.GetGpuClock_AMD(iFreqType);

            iFreqType = 1;
            GPUClock = NativeAmdCpuApi.GetGpuClock_AMD(iFreqType);

            if (GPUClockMin <= 0 || GPUClockMax <= 0 || GPUClockDefault <= 0 || GPUClock <= 0)
            {
                bRetVal = false;
            }

            if (bRetVal == true)
            {
                result = 1;
            }
        }

        /// <summary>
        /// Frequency type 1 gives the current value, type 2 the range base, type 3 the range
        /// maximum and type 4 the default, with increment and precision of 1; type 2 at 300 and
        /// type 3 at 900 yield one range from 300 to 900 in steps of 1.
        /// </summary>
        private void RetrieveGPUClockData(out TuningConfigData pTunningConfigData)
        {
            int tmpDefau = 0;
            int tmpMin = 0;
            int tmpMax = 0;
            uint ValueBase = 0;
            uint Increment = 0;
            uint MaxValue = 0;
            int iFreqType = 1;

            pTunningConfigData = null;
            try
            {
                tmpMin = NativeAmdCpuApi.GetGpuClock_AMD(iFreqType);

                iFreqType = 2;
                tmpMax = NativeAmdCpuApi.GetGpuClock_AMD(iFreqType);

                iFreqType = 3;
                int iTmpMax = NativeAmdCpuApi.GetGpuClock_AMD(iFreqType);

                iFreqType = 4;
                tmpDefau = NativeAmdCpuApi.GetGpuClock_AMD(iFreqType);

                int Precision = 1;

                // Convert.ToUInt32 throws OverflowException for a negative reading, and the
                // exception reaches the caller.
                ValueBase = Convert.ToUInt32(tmpMax);
                Increment = Convert.ToUInt32(Precision);
                MaxValue = Convert.ToUInt32(iTmpMax);

                // A base above the maximum leaves the output null, which callers see the same way
                // as an unsupported device.
                if (ValueBase < 0 || ValueBase > MaxValue || Increment == 0)
                {
                    return;
                }

                pTunningConfigData = new TuningConfigData();

                pTunningConfigData.ValueRanges.Add(
                    new TuningValueRange
                    {
                        BaseValue = ValueBase,
                        Increment = Increment,
                        MaximumValue = MaxValue,
                        Precision = (uint)Precision
                    }
                );
                // tmpMin holds the frequency type 1 reading, so this is the current clock.
                pTunningConfigData.CurrentValue = Convert.ToUInt32(tmpMin);
                pTunningConfigData.DefaultValue = Convert.ToUInt32(tmpDefau);
                pTunningConfigData.ApplicationId = APPID_GFX_RATIO;
                pTunningConfigData.Title = "Core Clock";
                pTunningConfigData.Type = TuningConfigDataType.Gfx;
                pTunningConfigData.IsEditable = true;
            }
            catch
            {
                throw;
            }
        }
    }
}
