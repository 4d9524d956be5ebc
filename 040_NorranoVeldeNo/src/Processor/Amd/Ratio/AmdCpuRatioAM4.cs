/*
 * Sets core clock ratios on AM4 processors by writing core P-state registers through the SMN
 * index/data register pair in PCI configuration space of bus 0, device 0, function 0. Both
 * SetRatio forms first make the high-performance power plan active and then reach
 * UpdatePstateRatioLimit and UpdatePstateRatio; the list form does so only for entries that pass
 * UpdateTurboRatioLimit's checks. UpdatePstateRatio writes the scaled ratio into the first P-state
 * register and copies the resulting 22-bit setting into each following one. Every write is
 * repeated across up to four banks, chosen from the core and thread counts. Ratios are read back
 * from an MSR, scaled by 25.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using YccWrapper = Norrano.Win32.YCC.NativeYccMethodWrapper;

using FindData = Norrano.VeldeNo.Common.FindData;

using Norrano.ComputerSystemHardware.PCI;

using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.PowerManagement.Policy;

namespace Norrano.VeldeNo.Processor.Amd.Ratio
{
    internal class AmdCpuRatioAM4 : AmdCpuRatio
    {
        /// <summary>
        /// SMN address of the first core P-state register; UpdatePstateRatio reaches the later ones
        /// in 8-byte steps from here.
        /// </summary>
        private const uint VAL_NB_SMN_CORE_PSTATE_ADDRESS = 0x5a820;

        public AmdCpuRatioAM4()
            : this(null) { }

        public AmdCpuRatioAM4(EasySetupTableManagement oEasySetupTableManager)
            : base(oEasySetupTableManager)
        {
            // Offsets 0x60 and 0x64 of bus 0, device 0, function 0 hold the index and data
            // registers. The SMN writers below map 8 bytes at the index address and reach the data
            // register as the second dword of that mapping.
            PciDeviceAddressParser oPciParser = null;

            oPciParser = new PciDeviceAddressParser();
            this.NB_SMNIndex0Address = oPciParser.ToConfigAddressUInt64(0, 0, 0, 0x60);
            this.NB_SMNData0Address = oPciParser.ToConfigAddressUInt64(0, 0, 0, 0x64);
        }

        public ulong NB_SMNIndex0Address { get; protected set; }
        public ulong NB_SMNData0Address { get; protected set; }

        /// <summary>
        /// Any exception, including one thrown before UpdateTurboRatioLimit assigns the out value,
        /// ends with bRebootSystem false, and nothing is rethrown.
        /// </summary>
        public override void SetRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            try
            {
                // avoid to enable PPM, disable PPM
                ChangePowerPolicy2HighPerformance();

                UpdateTurboRatioLimit(ref pSaveTunningConfigDatas, out bRebootSystem);
            }
            catch
            {
                bRebootSystem = false;
            }
        }

        /// <summary>
        /// Applies one ratio directly, without the per-entry checks of UpdateTurboRatioLimit: the
        /// limit is set first, then the ratio goes to P-state 0 and is copied to the rest. Failures
        /// are swallowed and bRebootSystem stays false.
        /// </summary>
        public override void SetRatio(uint ratioValue, int threadcount, out bool bRebootSystem)
        {
            bRebootSystem = false;
            try
            {
                ChangePowerPolicy2HighPerformance();
                UpdatePstateRatioLimit(ratioValue);
                this.UpdatePstateRatio(0, ratioValue);
            }
            catch
            {
                bRebootSystem = false;
            }
        }

        /// <summary>
        /// pRatioValue is zeroed first, so it reads 0 if the address check throws.
        /// </summary>
        protected override void RetrieveRatio(uint msrAddress, out float pRatioValue)
        {
            ulong MsrValue = 0;
            ulong MsrMask = 0xFF;

            pRatioValue = 0;
            // Addresses below MSR_PSTATE_CURRENT_BASE_ADDRESS are rejected before any MSR read.
            if (msrAddress < MSR_PSTATE_CURRENT_BASE_ADDRESS)
            {
                throw new ArgumentException();
            }

            YccWrapper.ReadMSR(msrAddress, out MsrValue);

            // Only bits 0-7 count; a low byte of 0x90 (144) gives 144 * 25 = 3600.
            MsrMask = (MsrValue & 0xFF);

            pRatioValue = MsrMask * 25;
        }
        protected override void UpdateTurboRatioLimit(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            bool TResult = false;
            List<TuningConfigData> tunningConfigDatas;
            int index = 0;

            bRebootSystem = false;
            // The update runs only when the list is non-empty and every entry is a CpuCoreRatio;
            // an empty list leaves TResult false and returns without writing anything.
            foreach (var item in pSaveTunningConfigDatas)
            {
                if (item.Type != TuningConfigDataType.CpuCoreRatio)
                {
                    TResult = false;
                    break;
                }
                TResult = true;
            }
            if (!TResult)
            {
                return;
            }
            tunningConfigDatas = new List<TuningConfigData>();

            // Current values are read back so that only entries that actually changed are written.
            RetrieveTurboRatioLimit(ref tunningConfigDatas);
            foreach (var item in pSaveTunningConfigDatas)
            {
                index = FindData.IndexOf(item.ApplicationId, ref tunningConfigDatas);
                // An entry is applied only if its ApplicationId exists in the current data, its
                // value differs, and the id is 2; other ids are skipped even when they changed.
                // bRebootSystem is never set true here.
                if (index >= 0 &&
                    tunningConfigDatas[index].CurrentValue != item.CurrentValue &&
                    item.ApplicationId == 2)
                {
                    UpdatePstateRatioLimit(item.CurrentValue);
                    this.UpdatePstateRatio(0, item.CurrentValue);
                }
            }
        }
        /// <summary>
        /// The value is divided by 25 and rounded to the nearest whole number, so 3600 gives 144.
        /// Zero is rejected because it would yield ratio 0, which UpdateRatio refuses.
        /// </summary>
        protected override void UpdatePstateRatio(int nRatioIndex, float nRatioValue)
        {
            uint MsrAddress = 0;
            uint Ratio = 0;
            uint null_value = 0;

            if (nRatioValue == 0)
            {
                throw new ArgumentException();
            }

            Ratio = Convert.ToUInt32(nRatioValue / 25);
            // P-state 0 takes the new ratio in bits 0-7 and hands back its resulting bits 0-21 in
            // null_value. Every later P-state, at 0x5a828, 0x5a830 and so on, gets that same
            // 22-bit value. If the first write fails, null_value stays 0 and the later writes
            // return false at their zero check.
            for (int index = 0; index < PstateCount; index++)
            {
                if (index == 0)
                {
                    MsrAddress = VAL_NB_SMN_CORE_PSTATE_ADDRESS;
                    UpdateRatio(NB_SMNIndex0Address, MsrAddress, Ratio, out null_value);
                }
                else
                {
                    MsrAddress += 8;
                    UpdateRatio(NB_SMNIndex0Address, MsrAddress, null_value);
                }
            }
        }

        /// <summary>
        /// Writes to bank 0, to bank 1 when ThreadCount exceeds CoreCount, and to banks 2 and 3
        /// when CoreCount exceeds 16 (bank 3 again only with more threads than cores). For example,
        /// 8 cores and 16 threads use banks 0 and 1, while 24 cores and 48 threads use all four.
        /// bResult and pSettingValueb0to21 come from the last bank written. Any zero argument
        /// returns false with no write.
        /// </summary>
        protected virtual bool UpdateRatio(ulong baseAddress4SMNIndex0, uint corePStateAddress, uint nRatioValue, out uint pSettingValueb0to21)
        {
            bool bResult = false;

            pSettingValueb0to21 = 0;

            if (baseAddress4SMNIndex0 == 0)
            {
                return bResult;
            }
            if (corePStateAddress == 0)
            {
                return bResult;
            }
            if (nRatioValue == 0)
            {
                return bResult;
            }

            try
            {
                // Switch to Bank 0
                bResult = UpdateRatio_SMN(baseAddress4SMNIndex0, corePStateAddress, nRatioValue, out pSettingValueb0to21, 0);

                // Switch to Bank 1
                if (ThreadCount > CoreCount)
                {
                    bResult = UpdateRatio_SMN(baseAddress4SMNIndex0, corePStateAddress, nRatioValue, out pSettingValueb0to21, 1);
                }

                // CCD/CCX2
                if (CoreCount > 16)
                {
                    // Switch to Bank 2
                    bResult = UpdateRatio_SMN(baseAddress4SMNIndex0, corePStateAddress, nRatioValue, out pSettingValueb0to21, 2);

                    // Switch to Bank 3
                    if (ThreadCount > CoreCount)
                    {
                        bResult = UpdateRatio_SMN(baseAddress4SMNIndex0, corePStateAddress, nRatioValue, out pSettingValueb0to21, 3);
                    }
                }
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Writes the SMN address into the first dword of the mapping, then read-modify-writes the
        /// second dword: bits 8-31 are kept and the ratio is ORed into bits 0-7.
        /// pSettingValueb0to21 returns bits 0-21 of the value written.
        /// </summary>
        protected virtual unsafe bool UpdateRatio_SMN(ulong baseAddress4SMNIndex0, uint corePStateAddress, uint nRatioValue, out uint pSettingValueb0to21, uint switchBank)
        {
            bool bResult = false;
            IntPtr SmbPtr = IntPtr.Zero;
            uint MapMemSize = 0;
            ulong NewRatioValue = 0;

            pSettingValueb0to21 = 0;

            if (baseAddress4SMNIndex0 == 0)
            {
                return bResult;
            }
            if (corePStateAddress == 0)
            {
                return bResult;
            }
            if (nRatioValue == 0)
            {
                return bResult;
            }

            try
            {
                // Switch to the selected bank
                baseAddress4SMNIndex0 = baseAddress4SMNIndex0 + (0x2000000 * switchBank);
                MapMemSize = 0x8;
                // Banks are 0x2000000 apart, so bank 2 maps at the index address plus 0x4000000.
                // The sum is truncated to 32 bits for MapMem.
                SmbPtr = YccWrapper.MapMem((uint)baseAddress4SMNIndex0, MapMemSize);
                // A failed map returns false; SmbPtr stays zero, so finally skips UnMapMem.
                if (SmbPtr == IntPtr.Zero)
                {
                    return bResult;
                }

                // write process here
                {
                    uint* p = (uint*)SmbPtr.ToPointer();
                    *p = corePStateAddress;

                    uint* p1 = p + 1;
                    NewRatioValue = *p1 & 0xffff_ff00u;
                    NewRatioValue |= nRatioValue;
                    *p1 = (uint)NewRatioValue;

                    pSettingValueb0to21 = (uint)NewRatioValue & 0x3F_FFFF;

                    bResult = true;
                }
            }
            catch
            {
                bResult = false;
            }
            finally
            {
                // The mapping is released whether the write succeeded or threw.
                if (SmbPtr != IntPtr.Zero)
                {
                    YccWrapper.UnMapMem(SmbPtr, MapMemSize);
                }
            }

            return bResult;
        }

        /// <summary>
        /// Uses the same bank selection as the ratio overload, but writes a full 22-bit setting and
        /// returns only the last bank's result.
        /// </summary>
        protected virtual bool UpdateRatio(ulong baseAddress4SMNIndex0, uint corePStateAddress, uint settingValue0to21)
        {
            bool bResult = false;

            if (baseAddress4SMNIndex0 == 0)
            {
                return bResult;
            }
            if (corePStateAddress == 0)
            {
                return bResult;
            }
            if (settingValue0to21 == 0)
            {
                return bResult;
            }

            try
            {
                // Switch to Bank 0
                bResult = UpdateRatio_SMN(baseAddress4SMNIndex0, corePStateAddress, settingValue0to21, 0);

                // Switch to Bank 1
                if (ThreadCount > CoreCount)
                {
                    bResult = UpdateRatio_SMN(baseAddress4SMNIndex0, corePStateAddress, settingValue0to21, 1);
                }

                // CCD/CCX2
                if (CoreCount > 16)
                {
                    // Switch to Bank 2
                    bResult = UpdateRatio_SMN(baseAddress4SMNIndex0, corePStateAddress, settingValue0to21, 2);

                    // Switch to Bank 3
                    if (ThreadCount > CoreCount)
                    {
                        bResult = UpdateRatio_SMN(baseAddress4SMNIndex0, corePStateAddress, settingValue0to21, 3);
                    }
                }
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }
        /// <summary>
        /// Works like the ratio writer, except that bits 22-31 of the data dword are kept and
        /// settingValue0to21 is ORed into bits 0-21. The data pointer, built as the raw address
        /// plus 4, is the same dword as p + 1.
        /// </summary>
        protected virtual unsafe bool UpdateRatio_SMN(ulong baseAddress4SMNIndex0, uint corePStateAddress, uint settingValue0to21, uint switchBank)
        {
            bool bResult = false;
            IntPtr SmbPtr = IntPtr.Zero;
            uint MapMemSize = 0;
            ulong NewRatioValue = 0;

            if (baseAddress4SMNIndex0 == 0)
            {
                return bResult;
            }
            if (corePStateAddress == 0)
            {
                return bResult;
            }
            if (settingValue0to21 == 0)
            {
                return bResult;
            }

            try
            {
                // Switch to the selected bank
                baseAddress4SMNIndex0 = baseAddress4SMNIndex0 + (0x2000000 * switchBank);
                MapMemSize = 0x8;
                SmbPtr = YccWrapper.MapMem((uint)baseAddress4SMNIndex0, MapMemSize);
                if (SmbPtr == IntPtr.Zero)
                {
                    return bResult;
                }

                // write process here
                {
                    uint* p = (uint*)SmbPtr.ToPointer();
                    *p = corePStateAddress;

                    uint* p1 = (uint*)(SmbPtr.ToInt64() + 4);
                    NewRatioValue = *p1 & 0xffc0_0000u;
                    NewRatioValue |= settingValue0to21;
                    *p1 = (uint)NewRatioValue;

                    bResult = true;
                }
            }
            catch
            {
                bResult = false;
            }
            finally
            {
                if (SmbPtr != IntPtr.Zero)
                {
                    YccWrapper.UnMapMem(SmbPtr, MapMemSize);
                }
            }

            return bResult;
        }

        /// <summary>
        /// Returns true at once when the high-performance plan is already active, skipping the
        /// wait. Otherwise it activates the plan and waits 200 ms before the ratio writes that
        /// follow. Errors give false.
        /// </summary>
        private bool ChangePowerPolicy2HighPerformance()
        {
            bool bResult = false;
            PowerPolicyManagement oPowerPolicyManagement = null;
            PowerPlans oHighPerformance = PowerPlans.HighPerformance;

            try
            {
                oPowerPolicyManagement = new PowerPolicyManagement();
                if (oPowerPolicyManagement.IsActive(oHighPerformance))
                {
                    bResult = true;
                    return bResult;
                }

                bResult = oPowerPolicyManagement.SetActive(oHighPerformance);
                Thread.Sleep(200);
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }
    }
}
