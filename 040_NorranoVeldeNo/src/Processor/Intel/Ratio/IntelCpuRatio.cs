/*
 * Reads and writes processor frequency ratios through model-specific registers and through one
 * 32-bit word at a mapped physical address, as a CpuRatio implementation. Construction reads turbo
 * support, the flex ratio, the maximum non-turbo ratio and the core and thread counts once, and
 * later reads and writes depend on these cached values. Ratio reads use the byte at
 * REALTIME_CHANGE_ADDRESS to choose between a per-core ratio-limit mode and a real-time mode.
 * RetrieveTurboRatioLimit then merges the read entries with EasySetupTableManagement table data
 * through UpdateDefaultValue. Writes to the performance control register are repeated for each
 * logical processor by pinning the process affinity to one thread at a time, then restoring it.
 */
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.Processor.Intel.Mailbox;
using Norrano.Processor;
using Norrano.Win32.YCC;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Norrano.VeldeNo.Processor.Intel.Ratio
{
    /// <summary>
    /// The public overrides delegate to protected virtual worker methods, so a derived class
    /// changes register handling by overriding the workers while the public entry points stay the
    /// same.
    /// </summary>
    class IntelCpuRatio : CpuRatio
    {
        #region fields
        /// <summary>
        /// UpdateUncorRatioOCMailBox skips every mailbox step while this is null; this class does
        /// not assign it.
        /// </summary>
        protected OverclockingMailbox m_overclockingMailboxManager = null;
        /// <summary>
        /// Chosen in InitObjects. If it is still null, RetrieveTurboRatioLimit replaces it with the
        /// shared Instance before fetching table data.
        /// </summary>
        protected EasySetupTableManagement m_easySetupMgr = null;
        #endregion

        #region constructor
        /// <summary>
        /// Passing null makes InitObjects fall back to EasySetupTableManagement.Instance.
        /// </summary>
        public IntelCpuRatio() : this(null)
        {
        }

        /// <summary>
        /// The properties are reset first, then InitObjects overwrites them from the registers. An
        /// exception from the core and thread count query propagates out of the constructor.
        /// </summary>
        public IntelCpuRatio(EasySetupTableManagement oEasySetupTableManager)
        {
            TurboModeSupport = false;
            FlexRatio = 0;
            // MaximumNonTurboRatio is inherited and is distinct from MaxNonTurboRatio below.
            // InitObjects sets both to the same value, and the ratio write paths compare against
            // MaximumNonTurboRatio.
            MaximumNonTurboRatio = 0;
            IsSpeedShiftSupported = false;
            InitObjects(oEasySetupTableManager);
        }
        #endregion

        #region Constants
        /// <summary>
        /// Register indices passed to ReadMSR and WriteMSR. The bit fields taken from each are
        /// described where the methods below read them.
        /// </summary>
        protected const uint MSR_CORE_THREAD_COUNT = 0x35;
        protected const uint MSR_PLATFORM_INFO = 0xCE;
        protected const uint MSR_FLEX_RATIO = 0x194;
        protected const uint MSR_IA32_PERF_CTL = 0x199;
        protected const uint MSR_TURBO_RATIO_LIMIT = 0x1AD;
        protected const uint MSR_TURBO_RATIO_LIMIT1 = 0x1AE;
        protected const uint MSR_TURBO_RATIO_LIMIT2 = 0x1AF;
        /// <summary>
        /// Mapped for 8 bytes, but only the first 32-bit word is read or written. 0xFF there
        /// selects per-core ratio-limit mode, and any other value is taken as the real-time ratio.
        /// </summary>
        protected const uint REALTIME_CHANGE_ADDRESS = 0xFED15990;
        protected const uint MSR_RING_RATIO_LIMIT = 0x620;
        protected const uint MSR_IA32_MISC_ENABLES = 0x1A0;
        protected const uint MSR_ATOM_RATIO_LIMIT = 0x650;
        protected const uint MSR_ATOM_RATIO_LIMIT1 = 0x651;
        #endregion

        #region properties

        /// <summary>
        /// True when bit 28 of MSR_PLATFORM_INFO was set at construction.
        /// </summary>
        public bool TurboModeSupport { get; protected set; }
        /// <summary>
        /// Bits 17 to 19 of MSR_FLEX_RATIO, so 0 to 7. The ratio-range read adds it to the current
        /// ratio when the unlock field is neither 0 nor 7.
        /// </summary>
        public uint FlexRatio { get; protected set; }
        /// <summary>
        /// Bits 8 to 15 of MSR_PLATFORM_INFO. Stays 0 when the turbo-support bit is clear, because
        /// RetrieveFlexRatio returns before reading it.
        /// </summary>
        public uint MaxNonTurboRatio { get; protected set; }
        /// <summary>
        /// This class only assigns false. While it is false, RetrieveTurboRatioLimit uses the
        /// UpdateDefaultValue overload that leaves the range base unchanged.
        /// </summary>
        public bool IsSpeedShiftSupported { get; protected set; }

        #endregion

        #region Methods
        /// <summary>
        /// Accepts the list but writes nothing and reports that no reboot is needed.
        /// </summary>
        public override void SetRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
        {
            bRebootSystem = false;
        }

        /// <summary>
        /// bRebootSystem becomes true only when UpdateTurboRatioLimitMsr returns without throwing.
        /// Any exception is swallowed and leaves it false.
        /// </summary>
        public override void SetRatio(uint ratioValue, int threadcount, out bool bRebootSystem)
        {
            bRebootSystem = false;
            try
            {
                UpdateTurboRatioLimitMsr(ratioValue, threadcount);
                bRebootSystem = true;
            }
            catch
            {
                bRebootSystem = false;
            }
        }

        /// <summary>
        /// SCratiovalue is not read, and the cached ThreadCount decides how many logical processors
        /// are written. bRebootSystem stays false whether the update succeeds or throws.
        /// </summary>
        public override void SetRatio(uint ratioValue, uint SCratiovalue, out bool bRebootSystem)
        {
            bRebootSystem = false;
            int threadcount = Convert.ToInt32(ThreadCount);
            try
            {
                UpdateTurboRatioLimitMsr(ratioValue, threadcount);
            }
            catch
            {
                bRebootSystem = false;
            }
            return;
        }

        /// <summary>
        /// Appends per-core or real-time entries to the list and merges table defaults into them. A
        /// null list is returned unchanged.
        /// </summary>
        public override void GetRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            RetrieveTurboRatioLimit(ref pTunningConfigDatas);
        }

        /// <summary>
        /// The mode-dependent minimum and maximum set first are later overwritten from
        /// MSR_PLATFORM_INFO and MSR_FLEX_RATIO.
        /// </summary>
        public override void GetRatio(ref uint pRatioValue, ref CpuRatioRange pRatioRange)
        {
            RetrieveTurboRatioLimitMsr(ref pRatioValue, ref pRatioRange);
        }

        /// <summary>
        /// threadcount is the number of logical processors, counted from 0, that receive the write.
        /// </summary>
        public override void SetSavingMode(int iMode, int threadcount)
        {
            EnableSavingMode(iMode, threadcount);
        }

        /// <summary>
        /// Uses the ThreadCount cached at construction instead of a count from the caller.
        /// </summary>
        public override void SetSavingMode(int iMode)
        {
            EnableSavingMode(iMode);
        }

        /// <summary>
        /// Reports no uncore entries. A non-null list is emptied, and a null list is left as it is.
        /// </summary>
        public override void GetUncoreRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            if (pTunningConfigDatas == null)
            {
                return;
            }

            if (pTunningConfigDatas.Count > 0)
            {
                pTunningConfigDatas.Clear();
            }
        }

        /// <summary>
        /// The list form is not implemented. The uint overload writes MSR_RING_RATIO_LIMIT.
        /// </summary>
        public override void SetUncoreRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// When the read succeeds, the range is fixed at 8 to 80 in steps of 1 and is not read from
        /// hardware. On any exception, all four outputs are zeroed.
        /// </summary>
        public override void GetUncoreRatio(ref uint pRatioValue, ref CpuRatioRange pRatioRange)
        {
            try
            {
                RetrieveUncorRatioMsr(out pRatioValue);
                pRatioRange.RatioMax = 80;
                pRatioRange.RatioMin = 8;
                pRatioRange.Step = 1;
            }
            catch
            {
                pRatioValue = 0;
                pRatioRange.RatioMax = 0;
                pRatioRange.RatioMin = 0;
                pRatioRange.Step = 0;
            }
        }

        /// <summary>
        /// There is no try block, so register access failures reach the caller.
        /// </summary>
        public override void SetUncoreRatio(uint newUncoreRatio)
        {
            UpdateUncorRatioMsr(newUncoreRatio);
        }

        /// <summary>
        /// Per-core ratios are reported only through the GetRatio list overload.
        /// </summary>
        public override void GetPerCoresRatio(ref List<TuningConfigData> pTunningConfigDatas)
        {
            throw new NotSupportedException();
        }

        public override void SetPerCoresRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns false in this class. Together with IsSpeedShiftSupported being false, this sends
        /// RetrieveTurboRatioLimit down the merge path that keeps the range base.
        /// </summary>
        public virtual bool IsSpeedShiftEnabled()
        {
            return false;
        }

        /// <summary>
        /// Appends tuning entries; it never clears the list. In per-core mode, each byte of
        /// MSR_TURBO_RATIO_LIMIT, up to CoreCount bytes, becomes an editable entry titled by its
        /// active-core count with ApplicationId index+3. In real-time mode, a single entry with
        /// ApplicationId 2 carries the mapped byte.
        /// </summary>
        protected virtual unsafe void RetrieveTurboRatioLimitMsr(ref List<TuningConfigData> pTunningConfigDatas)
        {
            UInt64 ulRetVal = 0;
            int iRatioValue = 0;
            int iShiftNumber = 0;
            IntPtr pAddress = IntPtr.Zero;
            UInt32 dwMapSize = 0;
            UInt32 dwTemp = 0;
            UInt32* pdwTemp = null;
            UInt32 dwActiveCoreValue = 0;
            int index = 0;
            TuningConfigData fData = null;

            try
            {
                // Read before mapping, but used only in per-core mode.
                NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out ulRetVal);
                dwMapSize = 8;
                // If mapping fails, dwActiveCoreValue stays 0. That is not 0xFF, so the real-time
                // branch runs with a ratio of 0.
                pAddress = NativeYccMethodWrapper.MapMem(REALTIME_CHANGE_ADDRESS, dwMapSize);
                if (pAddress != IntPtr.Zero)
                {
                    pdwTemp = (UInt32*)pAddress;
                    // Only the low byte counts here, unlike the single-value overload, which
                    // compares the whole word.
                    dwActiveCoreValue = (*pdwTemp) & 0xff;

                    // Unmapped as soon as the byte is read. Clearing pAddress stops the finally
                    // block from unmapping it again.
                    NativeYccMethodWrapper.UnMapMem(pAddress, dwMapSize);
                    pAddress = IntPtr.Zero;
                }

                if (dwActiveCoreValue == 0xFF)
                {
                    //dwActiveCoreValue != 0xFF:Real Time change mode
                    //dwActiveCoreValue == 0xFF:Core Ratio limit mode

                    for (index = 0; index < this.CoreCount; index++)
                    {
                        iRatioValue = 0;
                        iShiftNumber = 0;
                        // A shift of 0 gives the same result, so both branches take byte index of
                        // the register. Example: a register of 0x2A2B2C2D with CoreCount 4 gives
                        // 45, 44, 43 and 42 for 1 to 4 active cores.
                        if (index > 0)
                        {
                            iShiftNumber = (8 * index);
                            iRatioValue = (int)((ulRetVal >> iShiftNumber) & 0xFF);
                        }
                        else
                        {
                            iRatioValue = (int)((ulRetVal) & 0xFF);
                        }

                        // A zero byte ends the list, so fewer entries than cores can be returned.
                        if (iRatioValue == 0)
                        {
                            break;
                        }

                        fData = new TuningConfigData();
                        // Every entry gets the fixed range 16 to 64. UpdateDefaultValue later
                        // copies MaximumValue from the table and may replace BaseValue.
                        fData.ValueRanges.Add(new TuningValueRange() { BaseValue = 16, Increment = 1, MaximumValue = 64, Precision = 0 });
                        // Ids start at 3 for one active core. Id 2 is left for the real-time
                        // entry, which UpdateTurboRatioLimitMsr recognises by that id.
                        fData.ApplicationId = index + 3;
                        fData.Type = TuningConfigDataType.CpuCoreRatio;
                        fData.Title = string.Format("{0} Active Core", index + 1);
                        // Both values are the per-core ratio just read. UpdateDefaultValue later
                        // replaces them with firmware defaults.
                        fData.DefaultValue = (uint)iRatioValue;
                        fData.CurrentValue = (uint)iRatioValue;
                        fData.IsEditable = true;
                        pTunningConfigDatas.Add(fData);
                    }
                }
                else
                {
                    fData = new TuningConfigData();
                    fData.ValueRanges.Add(new TuningValueRange() { BaseValue = 16, Increment = 1, MaximumValue = 64, Precision = 1 });
                    fData.ApplicationId = 2;
                    fData.Title = string.Format("Real Time Ratio");
                    // The value was masked to its low byte, and 0xFF took the other branch, so it
                    // lies between 0 and 254.
                    fData.DefaultValue = dwActiveCoreValue;
                    fData.CurrentValue = dwActiveCoreValue;
                    fData.IsEditable = true;
                    pTunningConfigDatas.Add(fData);
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                // Covers an exception thrown between MapMem and the explicit UnMapMem, so the
                // mapping is still released.
                if (pAddress != IntPtr.Zero)
                {
                    NativeYccMethodWrapper.UnMapMem(pAddress, dwMapSize);
                }

            }
        }

        /// <summary>
        /// Produces one ratio and a range in two phases. First, per-core mode gives the smallest
        /// non-zero byte of MSR_TURBO_RATIO_LIMIT as the ratio and the smallest to largest bytes as
        /// the range, while real-time mode gives the mapped word and 16 to 64. Then RatioMin is
        /// replaced from MSR_PLATFORM_INFO and RatioMax from the flex unlock field.
        /// </summary>
        protected virtual unsafe void RetrieveTurboRatioLimitMsr(ref uint pRatioValue, ref CpuRatioRange pRatioRange)
        {
            UInt64 ulRetVal = 0;
            uint iRatioValue = 0;
            int iShiftNumber = 0;
            IntPtr pAddress = IntPtr.Zero;
            UInt32 dwMapSize = 0;
            UInt32 dwTemp = 0;
            UInt32* pdwTemp = null;
            UInt32 dwActiveCoreValue = 0;
            List<uint> vecRatioValues = null;

            // The outputs start at 0 before any register access.
            pRatioValue = 0;
            pRatioRange.RatioMax = 0;
            pRatioRange.RatioMin = 0;
            pRatioRange.Step = 0;

            try
            {
                NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out ulRetVal);
                
                dwMapSize = 8;
                pAddress = NativeYccMethodWrapper.MapMem(REALTIME_CHANGE_ADDRESS, dwMapSize);
                if (pAddress != IntPtr.Zero)
                {
                    pdwTemp = (UInt32*)pAddress;
                    // The full 32-bit word is kept, so per-core mode is chosen only when the upper
                    // three bytes are also zero.
                    dwActiveCoreValue = (*pdwTemp);
                    NativeYccMethodWrapper.UnMapMem(pAddress, dwMapSize);
                    pAddress = IntPtr.Zero;
                }

                vecRatioValues = new List<uint>();
                if (dwActiveCoreValue == 0xFF)
                {
                    //dwActiveCoreValue != 0xFF:Real Time change mode
                    //dwActiveCoreValue == 0xFF:Core Ratio limit mode
                    for (int i = 0; i < this.CoreCount; i++)
                    {
                        iRatioValue = 0;
                        iShiftNumber = 0;
                        if (i > 0)
                        {
                            iShiftNumber = (8 * i);
                            iRatioValue = (uint)((ulRetVal >> iShiftNumber) & 0xFF);
                        }
                        else
                        {
                            iRatioValue = (uint)((ulRetVal) & 0xFF);
                        }

                        if (iRatioValue == 0)
                        {
                            break;
                        }

                        vecRatioValues.Add(iRatioValue);
                    }
                    // Min() throws InvalidOperationException on an empty list. That happens when
                    // byte 0 of the register is 0 or CoreCount is 0, and the exception propagates
                    // through the catch.
                    pRatioValue = vecRatioValues.Min();
                    pRatioRange.RatioMin = vecRatioValues.Min();
                    pRatioRange.RatioMax = vecRatioValues.Max();
                    pRatioRange.Step = 1;
                }
                else
                {
                    // In real-time mode, the whole mapped word becomes the ratio.
                    pRatioValue = dwActiveCoreValue;
                    pRatioRange.RatioMin = 16;
                    pRatioRange.RatioMax = 64;
                    pRatioRange.Step = 1;
                }

                NativeYccMethodWrapper.ReadMSR(MSR_PLATFORM_INFO, out ulRetVal);

                // Bits 48 to 51 of MSR_PLATFORM_INFO replace the minimum in both modes. Example:
                // 0x0008000000000000 gives a RatioMin of 8.
                pRatioRange.RatioMin = (UInt32)((ulRetVal & 0xF000000000000) >> 48);

                NativeYccMethodWrapper.ReadMSR(MSR_FLEX_RATIO, out ulRetVal);

                int iUnlockRatioLimit = 0;
                // The mask covers bits 16 to 19, but the shift is 17, so bit 16 falls off and the
                // result lies between 0 and 7.
                iUnlockRatioLimit = (int)((ulRetVal & 0xF0000) >> 17);
                // A field value of 7 sets the maximum to 80 (0x50). A value of 0 keeps the ratio
                // reported above. Any other value adds the flex ratio to that ratio.
                if (iUnlockRatioLimit == 7)
                {
                    pRatioRange.RatioMax = 0x50;
                }
                else if (iUnlockRatioLimit == 0)
                {
                    pRatioRange.RatioMax = pRatioValue;
                }
                else
                {
                    // Example: with a ratio of 40 and a field of 3, RatioMax becomes 43 when
                    // FlexRatio holds the same 3. RetrieveFlexRatio reads FlexRatio from the same
                    // bits.
                    pRatioRange.RatioMax = pRatioValue + this.FlexRatio;
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                if (pAddress != IntPtr.Zero)
                {
                    NativeYccMethodWrapper.UnMapMem(pAddress, dwMapSize);
                }

            }
            
        }

        /// <summary>
        /// Applies edited entries. A single entry with ApplicationId 2 is written to the mapped
        /// word and also passed to UpdateFlexRatio. Otherwise the last entry's CurrentValue is
        /// compared with the maximum non-turbo ratio. At or above it, the mapped word becomes 0xFF
        /// and the entry values are packed into MSR_TURBO_RATIO_LIMIT. Below it, that value is
        /// written to the mapped word instead.
        /// </summary>
        protected virtual unsafe void UpdateTurboRatioLimitMsr(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            UInt64 ulValue = 0;
            UInt64 ulValue2 = 0;
            IntPtr pAddress = IntPtr.Zero;
            UInt32 dwMapSize = 0;
            UInt32* pdwTemp = null;
            int index = 0;
            UInt64 ulFlexRatio = 0;
            UInt64 ulMaxNonTurboRatio = 0;
            UInt64 ulActiveCoreCount = 0;

            // An empty list writes nothing. A null list throws NullReferenceException here, before
            // the try block.
            if (pSaveTunningConfigDatas.Count == 0)
            {
                return;
            }

            try
            {
                if (pSaveTunningConfigDatas.Count == 1 && pSaveTunningConfigDatas[0].ApplicationId == 2)
                {
                    //Real Time Change Mode.

                    SaveTunningConfigData fData = null;
                    dwMapSize = 8;
                    pAddress = NativeYccMethodWrapper.MapMem(REALTIME_CHANGE_ADDRESS, dwMapSize);
                    // If mapping fails, nothing is written and UpdateFlexRatio is not called.
                    if (pAddress == IntPtr.Zero)
                    {
                        return;
                    }

                    fData = pSaveTunningConfigDatas[0];
                    // Only the first 4 of the 8 mapped bytes are written.
                    pdwTemp = (UInt32*)pAddress;
                    *pdwTemp = fData.CurrentValue;

                    NativeYccMethodWrapper.UnMapMem(pAddress, dwMapSize);
                    pAddress = IntPtr.Zero;

                    // UpdateFlexRatio makes a single write with no affinity change, unlike the
                    // per-thread loops used elsewhere.
                    UpdateFlexRatio((int)fData.CurrentValue);
                }
                else
                {
                    // The CurrentValue of the last entry decides the branch below.
                    index = pSaveTunningConfigDatas.Count - 1;
                    ulActiveCoreCount = pSaveTunningConfigDatas[index].CurrentValue;

                    NativeYccMethodWrapper.ReadMSR(MSR_PLATFORM_INFO, out ulValue);

                    // Read fresh from bits 8 to 15 instead of from the cached property.
                    ulMaxNonTurboRatio = (ulValue & 0xff00) >> 8;

                    //Set up 255 ratio for active core count.
                    dwMapSize = 8;
                    pAddress = NativeYccMethodWrapper.MapMem(REALTIME_CHANGE_ADDRESS, dwMapSize);
                    // A failed mapping returns before any register write.
                    if (pAddress == IntPtr.Zero)
                    {
                        return;
                    }
                    // Example: with a platform value of 36, a last entry of 40 takes the per-core
                    // path. A last entry of 30 writes 30 to the mapped word and leaves
                    // MSR_TURBO_RATIO_LIMIT untouched.
                    if (ulActiveCoreCount >= ulMaxNonTurboRatio)
                    {
                        //Set up core(s) Ratio
                        ulValue = pSaveTunningConfigDatas[0].CurrentValue;

                        // Entry n goes into byte n. The else branches add nothing, so bytes with
                        // no entry stay 0 until the merge below. Example: entries 45, 44 and 43
                        // give 0x2B2C2D.
                        if (pSaveTunningConfigDatas.Count > 1)
                        {
                            ulValue |= (UInt64)pSaveTunningConfigDatas[1].CurrentValue << 8;
                        }
                        else
                        {
                            ulValue |= 0;
                            ulValue |= 0;
                            ulValue |= 0;
                            ulValue |= 0;
                            ulValue |= 0;
                        }

                        if (pSaveTunningConfigDatas.Count > 2)
                        {
                            ulValue |= (UInt64)pSaveTunningConfigDatas[2].CurrentValue << 16;
                        }
                        else
                        {
                            ulValue |= 0;
                            ulValue |= 0;
                            ulValue |= 0;
                            ulValue |= 0;
                        }

                        if (pSaveTunningConfigDatas.Count > 3)
                        {
                            ulValue |= (UInt64)pSaveTunningConfigDatas[3].CurrentValue << 24;
                        }
                        else
                        {
                            ulValue |= 0;
                            ulValue |= 0;
                            ulValue |= 0;
                        }

                        if (pSaveTunningConfigDatas.Count > 4)
                        {
                            ulValue |= (UInt64)pSaveTunningConfigDatas[4].CurrentValue << 32;
                        }
                        else
                        {
                            ulValue |= 0;
                            ulValue |= 0;
                        }

                        if (pSaveTunningConfigDatas.Count > 5)
                        {
                            ulValue |= (UInt64)pSaveTunningConfigDatas[5].CurrentValue << 40;
                        }
                        else
                        {
                            ulValue |= 0;
                        }

                        if (pSaveTunningConfigDatas.Count > 6)
                        {
                            ulValue |= (UInt64)pSaveTunningConfigDatas[6].CurrentValue << 48;
                        }

                        // The eighth entry fills byte 7, and entries after it are not packed.
                        if (pSaveTunningConfigDatas.Count > 7)
                        {
                            ulValue |= (UInt64)pSaveTunningConfigDatas[7].CurrentValue << 56;
                        }

                        // Writing 0xFF selects per-core ratio-limit mode, matching the 0xFF check
                        // in the read methods.
                        pdwTemp = (UInt32*)pAddress;
                        *pdwTemp = 0xFF;
                        NativeYccMethodWrapper.UnMapMem(pAddress, dwMapSize);
                        pAddress = IntPtr.Zero;

                        // Re-read so that bytes beyond the supplied entries keep their current
                        // ratios.
                        NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out ulValue2);

                        // Clears one byte for each supplied entry so that the OR inserts the new
                        // bytes there. Example: with three entries, bytes 0 to 2 are replaced and
                        // bytes 3 to 7 keep their old values.
                        for (index = 0; index < pSaveTunningConfigDatas.Count; index++)
                        {
                            ulValue2 &= ~((UInt64)0xFF << (index * 8));
                        }

                        ulValue |= ulValue2;
                        NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref ulValue);
                    }
                    else
                    {
                        pdwTemp = (UInt32*)pAddress;
                        *pdwTemp = (UInt32)ulActiveCoreCount;
                        NativeYccMethodWrapper.UnMapMem(pAddress, dwMapSize);
                        pAddress = IntPtr.Zero;
                    }
                }

                return;
            }
            catch
            {
                throw;
            }
            finally
            {
                if (pAddress != IntPtr.Zero)
                {
                    NativeYccMethodWrapper.UnMapMem(pAddress, dwMapSize);
                }

            }
        }

        /// <summary>
        /// Puts the low byte of ratioValue into bytes 0 to 3 of MSR_TURBO_RATIO_LIMIT. The value
        /// read first is overwritten, so bytes 4 to 7 are written as zero. Example: 42 gives
        /// 0x2A2A2A2A. It then sets bits 8 to 15 of the performance control register on threadcount
        /// logical processors.
        /// </summary>
        protected virtual void UpdateTurboRatioLimitMsr(uint ratioValue, int threadcount)
        {
            UInt64 ulValue = 0;
            UInt64 ulRatioValue = 0;
            // Captured before the loop changes affinity. The finally block restores it even if a
            // write throws.
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            try
            {
                NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out ulValue);

                ulRatioValue = ratioValue & 0xFF;
                ulRatioValue |= ((UInt64)(ratioValue & 0xFF) << 8);
                ulRatioValue |= ((UInt64)(ratioValue & 0xFF) << 16);
                ulRatioValue |= ((UInt64)(ratioValue & 0xFF) << 24);
                ulValue = ulRatioValue;

                NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref ulValue);

                //set the bit 8~15 to 0.
                NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out ulValue);
                ulValue &= (0xFFFFFFFFFFFF00FF);

                // Example: with a maximum of 36, a ratio of 40 sets the field to 0xFF (0xFF00),
                // and a ratio of 30 gives 0x1E00.
                if (ratioValue >= this.MaximumNonTurboRatio)
                {
                    ulRatioValue = (0xFF00);
                }
                else
                {
                    ulRatioValue = (ratioValue << 8);
                }
                ulValue |= ulRatioValue;

                // 1L << i sets only bit i of the affinity mask, so the loop targets logical
                // processors 0 to threadcount-1.
                for (int i = 0; i < threadcount; i++)
                {
                    // The performance control register is per logical processor. The process is
                    // pinned to each thread in turn so that the write reaches every thread. The
                    // affinity is restored afterwards.
                    Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << i);
                    NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref ulValue);
                }


            }
            catch
            {
                throw;
            }
            finally
            {
                Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
            }
        }


        /// <summary>
        /// Merges table entries (source) into register-derived entries (destination) by position.
        /// If either list is empty, nothing changes. A shorter source is extended to the
        /// destination's length first. Each destination's first range takes the MaximumValue of the
        /// source's first range.
        /// </summary>
        protected virtual void UpdateDefaultValue(ref List<TuningConfigData> pSourceData, ref List<TuningConfigData> pDestinationData)
        {
            if (pSourceData.Count == 0)
            {
                return;
            }

            if (pDestinationData.Count == 0)
            {
                return;
            }

            if (pSourceData.Count < pDestinationData.Count)
            {
                //Clone a new data! This should be 4 or more core(s).

                TuningConfigData fSourceData = new TuningConfigData();

                // Each pass appends the entry at position i-1. Below position 6 its ApplicationId
                // goes up by one. From position 6 on, ids are set to 19, 20 and so on.
                for (int i = pSourceData.Count; i < pDestinationData.Count; i++)
                {
                    fSourceData = pSourceData[i - 1];

                    if (pSourceData.Count < 6)
                    {
                        fSourceData.ApplicationId++;
                    }
                    else
                    {
                        fSourceData.ApplicationId = 19 + (i - 6);
                    }

                    pSourceData.Add(fSourceData);
                }
            }


            for (int i = 0; i < pDestinationData.Count; i++)
            {

                TuningConfigData fSourceData = null;
                TuningConfigData fDestinationData = null;

                fSourceData = pSourceData[i];
                fDestinationData = pDestinationData[i];

                // Example: with a table default of 40, a register default of 42 and a table
                // current value of 0, the destination keeps 42 as its default and its current
                // value stays as read.
                if (fDestinationData.DefaultValue != fSourceData.DefaultValue && fSourceData.CurrentValue == 0)
                {
                    fDestinationData.DefaultValue = fDestinationData.CurrentValue;
                }
                else
                {
                    fDestinationData.DefaultValue = fSourceData.DefaultValue;
                    // Zero active or current values fall back to the source default. Example: a
                    // default of 40, an active of 0 and a current of 45 give an active of 40 and a
                    // current of 45.
                    fDestinationData.ActiveValue = fSourceData.ActiveValue > 0 ? fSourceData.ActiveValue : fSourceData.DefaultValue;
                    fDestinationData.CurrentValue = fSourceData.CurrentValue > 0 ? fSourceData.CurrentValue : fSourceData.DefaultValue;
                }
                // Throws if either entry has no value range.
                fDestinationData.ValueRanges[0].MaximumValue = fSourceData.ValueRanges[0].MaximumValue;
            }
        }

        /// <summary>
        /// Update the default value.
        /// </summary>
        /// <param name="pSourceData"></param>
        /// <param name="pDestinationData"></param>
        protected virtual void UpdateDefaultValue(uint baseValue, ref List<TuningConfigData> pSourceData, ref List<TuningConfigData> pDestinationData)
        {
            // Same merge as the other overload, with two differences. When the defaults differ and
            // the source current value is non-zero, default, active and current all take that
            // value. Every destination's first range also gets BaseValue set to baseValue.
            if (pSourceData.Count == 0)
            {
                return;
            }

            if (pDestinationData.Count == 0)
            {
                return;
            }

            if (pSourceData.Count < pDestinationData.Count)
            {
                //Clone a new data! This should be 4 or more core(s).
                TuningConfigData fSourceData = new TuningConfigData();

                for (int i = pSourceData.Count; i < pDestinationData.Count; i++)
                {
                    fSourceData = pSourceData[i - 1];

                    if (pSourceData.Count < 6)
                    {
                        fSourceData.ApplicationId++;
                    }
                    else
                    {
                        fSourceData.ApplicationId = 19 + (i - 6);
                    }

                    pSourceData.Add(fSourceData);
                }
            }


            for (int i = 0; i < pDestinationData.Count; i++)
            {
                TuningConfigData fSourceData = pSourceData[i];
                TuningConfigData fDestinationData = pDestinationData[i];

                // Example: with a table default of 40, a table current of 44 and a register
                // default of 42, the destination's default, active and current all become 44.
                if (fDestinationData.DefaultValue != fSourceData.DefaultValue && fSourceData.CurrentValue != 0)
                {
                    fDestinationData.DefaultValue = fSourceData.CurrentValue;
                    fDestinationData.ActiveValue = fSourceData.CurrentValue;
                    fDestinationData.CurrentValue = fSourceData.CurrentValue;
                }
                else
                {
                    fDestinationData.DefaultValue = fSourceData.DefaultValue;
                    fDestinationData.ActiveValue = fSourceData.ActiveValue > 0 ? fSourceData.ActiveValue : fSourceData.DefaultValue;
                    fDestinationData.CurrentValue = fSourceData.CurrentValue > 0 ? fSourceData.CurrentValue : fSourceData.DefaultValue;
                }
                fDestinationData.ValueRanges[0].MaximumValue = fSourceData.ValueRanges[0].MaximumValue;
                // Replaces the base of 16 set when the entries were built. RetrieveTurboRatioLimit
                // passes the maximum non-turbo ratio here.
                fDestinationData.ValueRanges[0].BaseValue = baseValue;

            }
        }


        /// <summary>
        /// If bit 28 of MSR_PLATFORM_INFO is clear, returns with false and zeros. Otherwise it
        /// reports turbo support, the maximum non-turbo ratio from bits 8 to 15, and the flex
        /// ratio. All exceptions are swallowed, leaving whatever outputs were already set. Example:
        /// 0x10002400 gives true and 36.
        /// </summary>
        protected void RetrieveFlexRatio(out bool pSupportTurboMode, out UInt32 pFlexRatio, out UInt32 pMaxNonTurboRatio)
        {
            UInt64 ulRetVal = 0;
            UInt64 ulFlexRatioMsr = 0;
            UInt64 ulFlexRatioMask = 0;
            int flexRatioValue = 0;

            pSupportTurboMode = false;
            pFlexRatio = 0;
            pMaxNonTurboRatio = 0;

            try
            {
                NativeYccMethodWrapper.ReadMSR(MSR_PLATFORM_INFO, out ulRetVal);
                if ((ulRetVal & 0x10000000) != 0)
                {
                    pSupportTurboMode = true;
                }
                else
                {
                    //CPU Support Lock Ratio.
                    return;
                }

                pMaxNonTurboRatio = Convert.ToUInt32((ulRetVal & 0xFF00) >> 8);


                NativeYccMethodWrapper.ReadMSR(MSR_FLEX_RATIO, out ulFlexRatioMsr);
                ulFlexRatioMask = 0xE0000;
                // Example: an MSR_FLEX_RATIO value of 0x60000 gives 0x60000 >> 17 = 3.
                flexRatioValue = (int)((ulFlexRatioMsr & ulFlexRatioMask) >> 17);
                pFlexRatio = Convert.ToUInt32(flexRatioValue);
            }
            catch
            {
            }


        }

        /// <summary>
        /// Returns without writing when bit 28 of MSR_PLATFORM_INFO is clear. Otherwise it puts
        /// flexRatio, or 0xFF when flexRatio is at or above the cached maximum non-turbo ratio,
        /// into bits 8 to 15 of the performance control register with one write.
        /// </summary>
        protected virtual void UpdateFlexRatio(int flexRatio)
        {
            UInt64 msrPlatformInfo = 0;
            UInt64 msrPerfCtl = 0;
            UInt64 ulMask = 0;
            UInt64 ulTemp = 0;
            UInt64 ulTemp1 = 0;

            try
            {
                NativeYccMethodWrapper.ReadMSR(MSR_PLATFORM_INFO, out msrPlatformInfo);
                if ((msrPlatformInfo & 0x10000000) == 0)
                {
                    //Not support flex ratio! This is the lock platform.
                    return;
                }

                NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out msrPerfCtl);
                ulMask = 0xFFFFFFFFFFFF00FF;//Reserved bit(s).
                ulTemp = msrPerfCtl & ulMask;

                if (MaximumNonTurboRatio <= flexRatio)
                {
                    ulTemp1 = ulTemp | 0xFF00;
                }
                else
                {
                    ulTemp1 = ulTemp | ((UInt64)flexRatio << 8);
                }

                NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref ulTemp1);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// iMode above 0 puts 0x0C into bits 8 to 15 of the performance control register. 0 or
        /// below copies byte 0 of MSR_TURBO_RATIO_LIMIT there. The register is read once, and that
        /// value is written to threadcount logical processors before the affinity is restored.
        /// </summary>
        protected virtual void EnableSavingMode(int iMode, int threadcount)
        {
            UInt64 msrPerfCtl = 0;
            UInt64 msrTurboRatio = 0;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out msrPerfCtl);
            // 0xFFFF00FF is a 32-bit constant, so this also clears bits 32 to 63 of the value
            // read.
            msrPerfCtl &= 0xFFFF00FF;

            if (iMode > 0)
            {
                //Ignore Turbo Mode
                msrPerfCtl |= 0x00000C00;
            }
            else
            {
                //On  
                NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out msrTurboRatio);
                // Example: if byte 0 of the turbo limit is 0x2D, the field becomes 45, giving
                // 0x2D00.
                msrTurboRatio &= 0xFF;
                msrPerfCtl |= (msrTurboRatio << 8);
            }

            for (int i = 0; i < threadcount; i++)
            {
                Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << i);
                NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref msrPerfCtl);
            }
            Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
        }
        /// <summary>
        /// Same as the overload above, but loops over the cached ThreadCount.
        /// </summary>
        protected virtual void EnableSavingMode(int iMode)
        {
            UInt64 msrPerfCtl = 0;
            UInt64 msrTurboRatio = 0;
            IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;

            NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out msrPerfCtl);
            msrPerfCtl &= 0xFFFF00FF;

            if (iMode > 0)
            {
                //Ignore Turbo Mode
                msrPerfCtl |= 0x00000C00;
            }
            else
            {
                //On  
                NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out msrTurboRatio);
                msrTurboRatio &= 0xFF;
                msrPerfCtl |= (msrTurboRatio << 8);
            }

            for (int i = 0; i < this.ThreadCount; i++)
            {
                Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << i);
                NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref msrPerfCtl);
            }
            Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
        }
        /// <summary>
        /// Returns bits 0 to 6 of MSR_RING_RATIO_LIMIT, or 0 if the read throws.
        /// </summary>
        protected virtual void RetrieveUncorRatioMsr(out uint pCurrentUncoreRatio)
        {
            UInt64 msrUncoreRation = 0;

            pCurrentUncoreRatio = 0;
            try
            {
                NativeYccMethodWrapper.ReadMSR(MSR_RING_RATIO_LIMIT, out msrUncoreRation);
                pCurrentUncoreRatio = (UInt32)(msrUncoreRation & 0x7F);
            }
            catch
            {
                pCurrentUncoreRatio = 0;
            }
        }
        /// <summary>
        /// Clears bits 0 to 6 and 8 to 14, then writes newUncoreRatio into both fields. Bits 7, 15
        /// and everything above keep their values. Example: 40 (0x28) gives a low word of 0x2828.
        /// The input is not masked, so values above 0x7F spill into the neighbouring bits.
        /// </summary>
        protected virtual void UpdateUncorRatioMsr(uint newUncoreRatio)
        {
            UInt64 msrUncoreRation = 0;

            NativeYccMethodWrapper.ReadMSR(MSR_RING_RATIO_LIMIT, out msrUncoreRation);

            msrUncoreRation &= (0xFFFFFFFFFFFF8080);
            msrUncoreRation = msrUncoreRation | ((UInt64)newUncoreRatio << 8) | newUncoreRatio;

            NativeYccMethodWrapper.WriteMSR(MSR_RING_RATIO_LIMIT, ref msrUncoreRation);
        }

        /// <summary>
        /// Performs the same MSR_RING_RATIO_LIMIT update first. If a mailbox manager exists and
        /// Lock(false) succeeds, it sends two write commands laid out as the inline comments
        /// describe, the second carrying newUncoreRatio in bits 0 to 7.
        /// </summary>
        protected virtual void UpdateUncorRatioOCMailBox(uint newUncoreRatio)
        {
            UInt64 msrUncoreRation = 0;
            try
            {
                NativeYccMethodWrapper.ReadMSR(MSR_RING_RATIO_LIMIT, out msrUncoreRation);

                msrUncoreRation &= (0xFFFFFFFFFFFF8080);
                msrUncoreRation = msrUncoreRation | ((UInt64)newUncoreRatio << 8) | newUncoreRatio;

                NativeYccMethodWrapper.WriteMSR(MSR_RING_RATIO_LIMIT, ref msrUncoreRation);

                if (m_overclockingMailboxManager == null)
                {
                    return;
                }
                if (!m_overclockingMailboxManager.Lock(false))
                {
                    return;
                }

                msrUncoreRation = 0;
                msrUncoreRation = 0x8000000000000000;// Run Busy
                msrUncoreRation |= 0x020000000000;// Command = Write
                msrUncoreRation |= 0x1000000000;// Write Data ([31:0] --> [63:32]) = Enable manual OC specification  

                m_overclockingMailboxManager.Write(msrUncoreRation);

                m_overclockingMailboxManager.Read(out msrUncoreRation);
                msrUncoreRation &= 0xFFFFFF00;
                msrUncoreRation = 0x8000000000000000;// Run Busy
                msrUncoreRation |= 0x020000000000;// Command = Write
                msrUncoreRation |= 0x1100000000;// Write Data ([31:0] --> [63:32])
                msrUncoreRation |= newUncoreRatio;//[7:0]
                m_overclockingMailboxManager.Write(msrUncoreRation);
            }
            catch
            {
                throw;
            }
            finally
            {
                // Runs on every exit once a manager exists, whether or not Lock was reached or
                // succeeded.
                if (m_overclockingMailboxManager != null)
                {
                    m_overclockingMailboxManager.Unlock();
                }
            }
        }

        #endregion

        #region init methods

        /// <summary>
        /// The table manager is chosen first. Then RetrieveFlexRatio fills the ratio properties,
        /// swallowing its own exceptions. Last, ProcessorInterpretor supplies the core and thread
        /// counts that the read loops and EnableSavingMode(int) depend on.
        /// </summary>
        private void InitObjects(EasySetupTableManagement oEasySetupTableManager)
        {
            Boolean pSupportTurboMode = false;
            UInt32 pFlexRatio = 0;
            UInt32 pMaxNonTurboRatio = 0;
            uint iCoreCount = 0;
            uint iThreadCount = 0;

            try
            {
                if (oEasySetupTableManager == null)
                {
                    m_easySetupMgr = EasySetupTableManagement.Instance;
                }
                else
                {
                    m_easySetupMgr = oEasySetupTableManager;
                }

                RetrieveFlexRatio(out pSupportTurboMode, out pFlexRatio, out pMaxNonTurboRatio);
                this.TurboModeSupport = pSupportTurboMode;
                this.FlexRatio = pFlexRatio;
                this.MaxNonTurboRatio = pMaxNonTurboRatio;

                // Both properties get the same value. UpdateTurboRatioLimitMsr(uint, int) and
                // UpdateFlexRatio compare against MaximumNonTurboRatio.
                this.MaximumNonTurboRatio = pMaxNonTurboRatio;

                ProcessorInterpretor.GetCoreThreadCountFromMsr(out iCoreCount, out iThreadCount);
                this.CoreCount = iCoreCount;
                this.ThreadCount = iThreadCount;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Runs the register read, then fetches a table and merges it into the read entries. The
        /// overload that also sets the range base to the maximum non-turbo ratio is used only when
        /// speed shift is both supported and enabled.
        /// </summary>
        private void RetrieveTurboRatioLimit(ref List<TuningConfigData> pTunningConfigDatas)
        {
            List<TuningConfigData> pEasySetupData = null;

            if (pTunningConfigDatas == null)
            {
                return;
            }

            RetrieveTurboRatioLimitMsr(ref pTunningConfigDatas);

            if (m_easySetupMgr == null)
            {
                m_easySetupMgr = EasySetupTableManagement.Instance;
            }

            pEasySetupData = new List<TuningConfigData>();
            // Count includes any entries the caller's list already held, because the read appends.
            // One entry, either the real-time case or a per-core read that stopped after one byte,
            // selects the Ratio table. Zero entries go to TurboRatio, and the merge then returns
            // at once.
            if (pTunningConfigDatas.Count == 1)
            {
                m_easySetupMgr.GetData(EasySetupControlTypes.Ratio, ref pEasySetupData);
            }
            else
            {
                m_easySetupMgr.GetData(EasySetupControlTypes.TurboRatio, ref pEasySetupData);
            }

            if (!IsSpeedShiftSupported || !IsSpeedShiftEnabled())
            {
                this.UpdateDefaultValue(ref pEasySetupData, ref pTunningConfigDatas);
                return;
            }

            Boolean pSupportTurboMode = false;
            UInt32 pFlexRatio = 0;
            UInt32 pMaxNonTurboRatio = 0;

            // Read fresh rather than taken from the cached MaxNonTurboRatio. It is 0 when the
            // turbo-support bit is clear, because RetrieveFlexRatio returns early.
            RetrieveFlexRatio(out pSupportTurboMode, out pFlexRatio, out pMaxNonTurboRatio);
            this.UpdateDefaultValue(pMaxNonTurboRatio, ref pEasySetupData, ref pTunningConfigDatas);
        }
        #endregion
    }
}
