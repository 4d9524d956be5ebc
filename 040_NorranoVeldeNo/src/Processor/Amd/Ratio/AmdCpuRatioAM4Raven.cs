/*
 * Sets and reads the core P-state multiplier by writing SMN registers through a mapped index/data
 * register pair, repeating each write for up to four banks. The constructor computes the pair's
 * addresses, and SetRatio and GetRatio swallow exceptions from the limit methods.
 * UpdatePstateRatio writes the new multiplier into P-state 0 and keeps bits 0–21 of the resulting
 * register. It then copies those bits into each following P-state register, 8 bytes further on
 * each time. Each UpdateRatio spreads one write across banks chosen by core and thread counts.
 * Each UpdateRatio_SMN maps the pair, writes the register address into the first dword and changes
 * the second.
 */
using System;
using System.Collections.Generic;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.EasyFunctions;
using Microsoft.Win32.SafeHandles;
using YCCW = Norrano.Win32.YCC.NativeYccMethodWrapper;
using Norrano.ComputerSystemHardware.PCI;
using System.Management;
using System.Linq;
namespace Norrano.VeldeNo.Processor.Amd.Ratio
{
    internal class AmdCpuRatioAM4Raven : AmdCpuRatioAM4
    {
        #region Member's Method Variables

        /// <summary>
        /// SMN address of the first P-state register; UpdatePstateRatio reaches later P-states by
        /// adding 8 per state.
        /// </summary>
        private const UInt32 VAL_NB_SMN_CORE_PSTATE_ADDRESS = 0x0005a820;

        #endregion

        public AmdCpuRatioAM4Raven() : this(null) { }

        public AmdCpuRatioAM4Raven(EasySetupTableManagement oEasySetupTableManager)
            : base(oEasySetupTableManager)
        {
            // The boost-state count is forced to zero for this class.
            CorePerformanceBoostCount = 0;

            PciDeviceAddressParser pciBDFManger = null;

            pciBDFManger = new PciDeviceAddressParser();
            // The two addresses differ only in the last argument, 0x60 and 0x64. UpdateRatio_SMN
            // maps 8 bytes from the index address and reaches the data side as the second dword.
            NB_SMNIndex0Address = pciBDFManger.ToConfigAddressUInt64(0, 0, 0, 0x60);
            NB_SMNData0Address = pciBDFManger.ToConfigAddressUInt64(0, 0, 0, 0x64);
        }

        #region AMDCPUTune Base

        /// <summary>
        /// Any exception from the update is reported as no reboot needed.
        /// </summary>
        public override void SetRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas,
                                     out bool bRebootSystem)
        {
            try
            {
                UpdateTurboRatioLimit(ref pSaveTunningConfigDatas, out bRebootSystem);
            }
            catch
            {
                bRebootSystem = false;
            }
        }

        public override void GetRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            try
            {
                RetrieveTurboRatioLimit(ref pTunningConfigDatas);
            }
            catch
            {
            }
        }
   /// <summary>
   /// bRebootSystem is set before the call, so it stays false on success as well as on failure.
   /// </summary>
   public override void SetRatio(UInt32 ratioValue, int threadcount, out bool bRebootSystem)
   {
            bRebootSystem = false;
            try
            {
               UpdateCPURatioMsr(ratioValue, threadcount); 
            }
            catch
            {
                bRebootSystem = false;
            }
        }
        #endregion

        protected override void UpdatePstateRatio(int nRatioIndex, Single nRatioValue)
        {
            UInt32 nPstateRatio = 0;
            UInt32 nPstateSetting = 0;
            UInt32 nBackupPstateAddress = 0;

            bool bUpdate = false;

            if (nRatioValue == 0)
            {
                throw new System.ArgumentException();
            }

            // The value is divided by 25 and rounded, so 3600 becomes 144.
            nPstateRatio = Convert.ToUInt32(nRatioValue / 25f);

            // P-state 0 gets the multiplier and reports its low 22 bits in nBackupPstateAddress;
            // each later P-state receives those 22 bits unchanged. With three P-states the
            // addresses are 0x5a820, 0x5a828 and 0x5a830.
            for (int i = 0; i < PstateCount; i++)
            {
                if (i == 0)
                {
                    nPstateSetting = VAL_NB_SMN_CORE_PSTATE_ADDRESS;
                    UpdateRatio(NB_SMNIndex0Address, nPstateSetting, nPstateRatio,
                             out nBackupPstateAddress);
                }
                else
                {
                    nPstateSetting = nPstateSetting + 8u;
                    // If the first write failed, nBackupPstateAddress is still 0, so this call
                    // returns false at once without touching hardware.
                    UpdateRatio(NB_SMNIndex0Address, nPstateSetting, nBackupPstateAddress);
                }
            }
        }


        /// <summary>
        /// A zero in any argument returns false with no write.
        /// </summary>
        protected override bool UpdateRatio(UInt64 baseAddress4SMNIndex0,
                                            UInt32 corePStateAddress,
                                            UInt32 nRatioValue,
                                            out UInt32 pSettingValueb0to21)
        {
            Boolean bRet = false;

            pSettingValueb0to21 = 0;

            if (baseAddress4SMNIndex0 == 0)
            {
                return bRet;
            }

            if (corePStateAddress == 0)
            {
                return bRet;
            }

            if (nRatioValue == 0)
            {
                return bRet;
            }

            // Once the guards pass, bank 0 is written. Bank 1 is written when there are more
            // threads than cores, and banks 2 and 3 follow the same pattern when there are more
            // than 16 cores. Eight cores with 16 threads touch banks 0 and 1; 24 cores with 48
            // threads touch all four.
            try
            {
                bRet = UpdateRatio_SMN(
                            baseAddress4SMNIndex0,
                            corePStateAddress,
                            nRatioValue,
                            out pSettingValueb0to21,
                            0);

                // Each call overwrites bRet and pSettingValueb0to21, so both report only the last
                // bank written.
                if (ThreadCount > CoreCount)
                {
                    bRet = UpdateRatio_SMN(
                                baseAddress4SMNIndex0,
                                corePStateAddress,
                                nRatioValue,
                                out pSettingValueb0to21,
                                1);
                }

                if (CoreCount > 16)
                {
                    bRet = UpdateRatio_SMN(
                                baseAddress4SMNIndex0,
                                corePStateAddress,
                                nRatioValue,
                                out pSettingValueb0to21,
                                2);
                    if (ThreadCount > CoreCount)
                    {
                        bRet = UpdateRatio_SMN(
                                    baseAddress4SMNIndex0,
                                    corePStateAddress,
                                    nRatioValue,
                                    out pSettingValueb0to21,
                                    3);
                    }
                }
            }
            catch
            {
                bRet = false;
            }

            return bRet;
        }

        protected override void RetrieveTurboRatioLimit(ref List<TuningConfigData> pTunningConfigDatas)
        {
            List<TuningConfigData> tunningConfigDatasMSR = new List<TuningConfigData>();
            TuningConfigData pConfigData;
            Single nRatioValue = 0;

            // P-state 0 is read without first checking PstateCount.
            if (pTunningConfigDatas.Count() > 0)
                pTunningConfigDatas.Clear();

            try
            {
                RetrievePstateRatio(0, out nRatioValue);

                //Get EasySetup Limit Configuration
                m_easySetupMgr.GetData(EasySetupControlTypes.BCLK, ref tunningConfigDatasMSR);
                if (tunningConfigDatasMSR.Count > 0)
                {
                    TuningConfigData tunningMsr = tunningConfigDatasMSR[0];
                    GenerateTuningConfigData(ref tunningMsr, nRatioValue, out pConfigData);
                    pTunningConfigDatas.Add(pConfigData);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Applies saved settings only when every entry has type CpuCoreRatio; an empty list or any
        /// other type returns without writing. This method never sets bRebootSystem to true.
        /// </summary>
        protected override void UpdateTurboRatioLimit(ref List<SaveTunningConfigData> pSaveTunningConfigDatas,
                                                      out bool bRebootSystem)
        {
            Boolean bCurrentTunning = false;
            List<TuningConfigData> pTunningConfigDatas;
            int nIndex = 0;

            bRebootSystem = false;

            foreach (SaveTunningConfigData pConfigData in pSaveTunningConfigDatas)
            {
                if (pConfigData.Type == TuningConfigDataType.CpuCoreRatio)
                {
                    bCurrentTunning = true;
                    continue;
                }
                else
                {
                    bCurrentTunning = false;
                    break;
                }
            }

            if (!bCurrentTunning)
            {
                return;
            }


            pTunningConfigDatas = new List<TuningConfigData>();

            // Current values are read so that unchanged settings can be skipped.
            RetrieveTurboRatioLimit(ref pTunningConfigDatas);

            foreach (SaveTunningConfigData configData in pSaveTunningConfigDatas)
            {
                // Entries whose ApplicationId is not found in the current data are ignored.
                nIndex = FindData.IndexOf(configData.ApplicationId, ref pTunningConfigDatas);

                if (nIndex >= 0)
                {
                    if (pTunningConfigDatas[nIndex].CurrentValue == configData.CurrentValue)
                    {
                        continue;
                    }

                    // A changed value goes to both the boost limit writer and the P-state limit
                    // writer, in that order.
                    UpdateCpbRatioLimit(configData.CurrentValue);
                    UpdatePstateRatioLimit(configData.CurrentValue);
                }
            }
        }

        protected override unsafe bool UpdateRatio_SMN(UInt64 baseAddress4SMNIndex0,
                                                       UInt32 corePStateAddress,
                                                       UInt32 nRatioValue,
                                                       out UInt32 pSettingValueb0to21,
                                                       UInt32 switchbank)
        {
            #region Member's Method Variables

            Boolean bRet = false;

            IntPtr vaddr = IntPtr.Zero;
            UInt32 size = sizeof(UInt32) * 2;
            UInt64 RegValue = 0x0;

            #endregion

            pSettingValueb0to21 = 0;

            if (baseAddress4SMNIndex0 == 0)
            {
                return bRet;
            }

            if (corePStateAddress == 0)
            {
                return bRet;
            }

            if (nRatioValue == 0)
            {
                return bRet;
            }

            try
            {
                // Each bank sits 0x2000000 above the previous one, so bank 2 adds 0x4000000. The
                // sum is cast to UInt32 before mapping, so only the low 32 bits of the address are
                // used.
                baseAddress4SMNIndex0 = baseAddress4SMNIndex0 + (0x2000000u * switchbank);
                size = sizeof(UInt32) * 2;
                //Map Memory stage1
                vaddr = YCCW.MapMem((UInt32)baseAddress4SMNIndex0, size);
                if (vaddr == IntPtr.Zero)
                {
                    return bRet;
                }

                unsafe
                {
                    UInt32* ptr;
                    // Writing the first dword selects the SMN register; the second dword then
                    // reads and writes that register's contents.
                    ptr = (UInt32*)vaddr.ToPointer();
                    *ptr = corePStateAddress;
                    ptr = (UInt32*)(vaddr.ToInt64() + sizeof(UInt32));

                    RegValue = *ptr;
                    // Only bits 0–7 are replaced by the new multiplier. For example, 0x00ABCD12
                    // with 0x90 becomes 0x00ABCD90.
                    RegValue = RegValue & 0xffffff00;
                    RegValue |= nRatioValue;

                    *ptr = (UInt32)RegValue;

                    // Bits 22–31 are dropped from the reported value, so 0x00ABCD90 is reported as
                    // 0x002BCD90, which is ready for the 22-bit copy done by the other
                    // UpdateRatio_SMN.
                    pSettingValueb0to21 = (UInt32)RegValue & 0x3fffff;
                    bRet = true;
                    return bRet;
                }
            }
            catch
            {
                bRet = false;
                return bRet;
            }
            finally
            {
                // Unmapping runs on every exit after a successful map, including the return inside
                // the try block.
                if (vaddr != IntPtr.Zero)
                {
                    //Unmap Memory stage3
                    YCCW.UnMapMem(vaddr, size);
                }
            }
        }

        /// <summary>
        /// Uses the same bank pattern as the other UpdateRatio, but writes a full 22-bit setting
        /// instead of a multiplier and reports nothing back.
        /// </summary>
        protected override bool UpdateRatio(UInt64 baseAddress4SMNIndex0,
                                            UInt32 corePStateAddress,
                                            UInt32 settingValue0to21)
        {
            Boolean bRet = false;

            if (baseAddress4SMNIndex0 == 0)
            {
                return bRet;
            }

            if (corePStateAddress == 0)
            {
                return bRet;
            }

            if (settingValue0to21 == 0)
            {
                return bRet;
            }

            try
            {
                bRet = UpdateRatio_SMN(
                            baseAddress4SMNIndex0,
                            corePStateAddress,
                            settingValue0to21,
                            0);

                if (ThreadCount > CoreCount)
                {
                    bRet = UpdateRatio_SMN(
                                baseAddress4SMNIndex0,
                                corePStateAddress,
                                settingValue0to21,
                                1);
                }

                if (CoreCount > 16)
                {
                    bRet = UpdateRatio_SMN(
                                baseAddress4SMNIndex0,
                                corePStateAddress,
                                settingValue0to21,
                                2);
                    if (ThreadCount > CoreCount)
                    {
                        bRet = UpdateRatio_SMN(
                                    baseAddress4SMNIndex0,
                                    corePStateAddress,
                                    settingValue0to21,
                                    3);
                    }
                }
            }
            catch
            {
                bRet = false;
            }

            return bRet;
        }

        protected override unsafe bool UpdateRatio_SMN(UInt64 baseAddress4SMNIndex0,
                                                       UInt32 corePStateAddress,
                                                       UInt32 settingValue0to21,
                                                       UInt32 switchbank)
        {
            #region Member's Method Variables

            Boolean bRet = false;

            IntPtr vaddr = IntPtr.Zero;
            UInt32 size = sizeof(UInt32) * 2;
            UInt64 RegValue = 0x0;

            #endregion

            if (baseAddress4SMNIndex0 == 0)
            {
                return bRet;
            }

            if (corePStateAddress == 0)
            {
                return bRet;
            }

            if (settingValue0to21 == 0)
            {
                return bRet;
            }

            try
            {
                baseAddress4SMNIndex0 = baseAddress4SMNIndex0 + (0x2000000u * switchbank);
                size = sizeof(UInt32) * 2;
                //Map Memory stage1
                vaddr = YCCW.MapMem((UInt32)baseAddress4SMNIndex0, size);
                if (vaddr == IntPtr.Zero)
                {
                    return bRet;
                }

                unsafe
                {
                    UInt32* ptr;
                    ptr = (UInt32*)vaddr.ToPointer();
                    *ptr = corePStateAddress;
                    ptr = (UInt32*)(vaddr.ToInt64() + sizeof(UInt32));

                    RegValue = *ptr;
                    // Bits 22–31 of the existing register are kept and bits 0–21 are replaced. For
                    // example, 0xFFC12345 with setting 0x002BCD90 becomes 0xFFEBCD90.
                    RegValue = RegValue & 0xffc00000;
                    RegValue |= settingValue0to21;

                    *ptr = (UInt32)RegValue;
                    bRet = true;
                    return bRet;
                }
            }
            catch
            {
                bRet = false;
                return bRet;
            }
            finally
            {
                if (vaddr != IntPtr.Zero)
                {
                    //Unmap Memory stage3
                    YCCW.UnMapMem(vaddr, size);
                }
            }
        }

    }

}
