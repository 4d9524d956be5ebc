/*
 * Reads turbo ratio settings into TuningConfigData entries ranged 8 to 64 in steps of 1, and
 * forwards ratio writes to the base class. A byte read through a mapping of a fixed physical
 * address selects the form of the read. 0xff gives one entry per active-core count, taken from the
 * bytes of the turbo ratio MSR; any other value gives a single real-time ratio entry carrying that
 * byte. EnableSavingMode writes that same byte, so it decides which form the next read returns.
 */
using TuningConfigDataType = Norrano.VeldeNo.Common.TuningConfigDataType;
using Norrano.VeldeNo.Common;
using System;
using System.Collections.Generic;
using Norrano.NativeAPI;
using Norrano.VeldeNo.DataStructure;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.Mainboard;

namespace Norrano.VeldeNo.CPU
{
    internal class IntelCpuRatioSandyBridgeE : IntelCpuRatio
    {
        /// <summary>
        /// Both constructors only forward to the base class; the second passes the setup table on.
        /// </summary>
        public IntelCpuRatioSandyBridgeE()
            : base()
        { }

        public IntelCpuRatioSandyBridgeE(EasySetupTable oEasySetupTableManager)
            : base(oEasySetupTableManager)
        { }

        /// <summary>
        /// Forwards the saved entries to the base update. bRebootSystem is set false before the
        /// call, and any exception from the update reaches the caller unchanged.
        /// </summary>
        public override void SetRatio(ref List<SaveTunningConfigData> pSaveTunningConfigData, out bool bRebootSystem)
        {
            bRebootSystem = false;

            try
            {
                UpdateTurboRatioLimitMsr(ref pSaveTunningConfigData);
            }
            catch(Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Single-ratio form of the same forwarding, which also reports no reboot.
        /// </summary>
        public override void SetRatio(uint ratioValue, int threadcount, out bool bRebootSystem)
        {
            bRebootSystem = false;

            try
            {
                UpdateTurboRatioLimitMsr(ratioValue, threadcount);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public override void GetRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
        }

        /// <summary>
        /// Appends to the caller's list without clearing it. With the mapped byte at 0xff, byte i
        /// of the MSR value becomes the ratio for i + 1 active cores, under ApplicationId i + 3.
        /// Example: low bytes 0x2C, 0x2B, 0x2A, then 0 yield 44, 43 and 42 under ids 3, 4 and 5.
        /// </summary>
        protected override void RetrieveTurboRatioLimitMsr(ref List<TuningConfigData> pTunningConfigDatas)
        {
            unsafe
            {
                ulong llMsrValue = 0;
                int iRatio = 0;
                int iMsrShift = 0;
                ulong llPhyAddr = 0;
                uint uiMode = 0;
                uint* pV = null;
                try
                {
                    NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out llMsrValue);
                    // Only the low byte of the mapped word is kept as the mode. If the mapping
                    // returns 0, the mode stays 0 and the single Real Time Ratio entry is reported
                    // with value 0.
                    llPhyAddr = NativeYccMethods.MapMemEx(0xFED15990, 1);
                    if (llPhyAddr > 0) {
                        pV = (uint*)(UIntPtr)llPhyAddr;
                        uiMode = *pV & 0xff;
                        NativeYccMethods.UnMapMemEx(llPhyAddr);
                    }
                }
                catch (Exception)
                {
                    throw;
                }

                if (uiMode == 0xff)
                {
                    for (int i = 0; i < CoreCount; i++ )
                    {
                        iRatio = 0;
                        iMsrShift = 0;
                        if (i > 0)
                        {
                            iMsrShift = 8 * i;
                            iRatio = (int)(llMsrValue >> iMsrShift) & 0xff;
                        }
                        else
                        {
                            iRatio = (int)llMsrValue & 0xff;
                        }

                        // The first zero byte ends the list, so later nonzero bytes get no entry;
                        // at most CoreCount entries are added.
                        if (iRatio == 0)
                        {
                            break;
                        }

                        TuningConfigData oTuningConfigData = new TuningConfigData();

                        oTuningConfigData.ValueRanges.Add(new TuningValueRange() { BaseValue = 8, Increment = 1, MaximumValue = 64, Precision = 1 });
                        oTuningConfigData.ApplicationId = (i + 3);
                        oTuningConfigData.Type = TuningConfigDataType.OC_Cores;
                        oTuningConfigData.Title = string.Format("{0} Active Core", i + 1);
                        // DefaultValue and CurrentValue take the core's ratio byte, iRatio.
                        oTuningConfigData.DefaultValue = (uint)iRatio;
                        oTuningConfigData.CurrentValue = (uint)iRatio;
                        oTuningConfigData.IsEditable = true;
                        pTunningConfigDatas.Add(oTuningConfigData);
                    }
                }
                else
                {
                    // Any mode other than 0xff, including the unmapped case, yields one entry with
                    // ApplicationId 2 whose value is the mode byte itself.
                    TuningConfigData oTuningConfigData = new TuningConfigData();
                    oTuningConfigData.ValueRanges.Add(new TuningValueRange() { BaseValue = 8, Increment = 1, MaximumValue = 64, Precision = 1 });
                    oTuningConfigData.ApplicationId = (2);
                    oTuningConfigData.Title = string.Format("Real Time Ratio");
                    oTuningConfigData.DefaultValue = uiMode;
                    oTuningConfigData.CurrentValue = uiMode;
                    oTuningConfigData.IsEditable = true;
                    pTunningConfigDatas.Add(oTuningConfigData);
                }
            }
        }

        /// <summary>
        /// A positive iMode writes 8 to the mapped word; otherwise it writes 0xff, the value the
        /// read path treats as per-core mode. After iMode 0 or below, the next read lists per-core
        /// entries; after a positive iMode, it reports a real-time ratio of 8.
        /// </summary>
        protected override void EnableSavingMode(int iMode, int threadcount)
        {
            unsafe
            {
                ulong llMsrValue = 0;
                ulong llPhyAddr = 0;
                uint *pV = null;
                try
                {
                    NativeYccMethods.ReadMSR(MSR_TURBO_RATIO_LIMIT, out llMsrValue);
                    llPhyAddr = NativeYccMethods.MapMemEx(0xFED15990, 1);

                    // As on the read path, a zero mapping skips the write.
                    if (llPhyAddr > 0) {
                        pV = (uint*)(UIntPtr)llPhyAddr;
                        if (iMode > 0) {
                            *pV = 8;
                        }
                        else {
                            *pV = 0xff;
                        }

                        NativeYccMethods.UnMapMemEx(llPhyAddr);
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns the low 7 bits of the ring ratio MSR, 0 to 127, through UncoreRatio. If the read
        /// throws, UncoreRatio keeps its prior value.
        /// </summary>
        protected void RetrieveUncorRatioMsr(ref uint UncoreRatio)
        {
            ulong llMsrValue = 0;

            try
            {
                NativeYccMethods.ReadMSR(MSR_RING_RATIO_LIMIT, out llMsrValue);

                UncoreRatio = (uint)(llMsrValue & 0x7f);

            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
