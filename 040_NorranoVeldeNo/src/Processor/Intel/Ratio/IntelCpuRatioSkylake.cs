/*
 * Reads and writes core, turbo and uncore ratios through MSRs and an overclocking mailbox. A ratio
 * write takes the mailbox lock, puts the ratio into bits 8–15 of MSR_IA32_PERF_CTL on each logical
 * processor by pinning the process affinity to each in turn, rewrites the per-core bytes of
 * MSR_TURBO_RATIO_LIMIT, then sends a write, read, write sequence to the mailbox. Affinity and
 * lock are released in finally blocks. Reads turn the turbo-ratio bytes into one editable entry
 * per core and the ring-ratio MSR into a single Uncore entry with ApplicationId 16384, the id
 * SetUncoreRatio looks for. Only the constructor taking a setup table creates the mailbox; without
 * it both ratio writes return without touching hardware.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.Processor.Intel.Mailbox;
using Norrano.Win32.YCC;

namespace Norrano.VeldeNo.Processor.Intel.Ratio
{
	internal class IntelCpuRatioSkylake : IntelCpuRatio
	{
		public IntelCpuRatioSkylake() : base(null)
		{
		}

		public IntelCpuRatioSkylake(EasySetupTableManagement oEasySetupTableManager) : base(oEasySetupTableManager)
		{
			m_overclockingMailboxManager = new OverclockingMailbox();
		}

		public override void SetRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
		{
			bRebootSystem = false;
			UpdateTurboRatioLimitMsr(ref pSaveTunningConfigDatas);
		}

		public override void SetRatio(uint ratioValue, int threadcount, out bool bRebootSystem)
		{
			// True is reported once the update returns, which includes the early returns taken
			// when the mailbox is missing or cannot be locked.
			bRebootSystem = false;
			UpdateTurboRatioLimitMsr(ratioValue, threadcount);
			bRebootSystem = true;
		}

		public override void GetRatio(ref uint pRatioValue, ref CpuRatioRange pRatioRange)
		{
			// The per-core list is built only to take its first entry's range maximum, which then
			// replaces the flex-derived RatioMax set by RetrieveTurboRatioLimitMsr; with no
			// entries or no ranges the flex-derived value stays.
			List<TuningConfigData> tunningConfigDatas = null;
			tunningConfigDatas = new List<TuningConfigData>();
			RetrieveTurboRatioLimit(ref tunningConfigDatas);
			RetrieveTurboRatioLimitMsr(ref pRatioValue, ref pRatioRange);
			if (tunningConfigDatas.Count == 0)
			{
				return;
			}
			if (tunningConfigDatas[0].ValueRanges.Count == 0)
			{
				return;
			}
			pRatioRange.RatioMax = tunningConfigDatas[0].ValueRanges[0].MaximumValue;
		}

		public override void GetUncoreRatio(ref List<TuningConfigData> pTunningConfigDatas)
		{
			RetrieveUncorRatio(ref pTunningConfigDatas);
		}

		public override void SetUncoreRatio(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
		{
			uint uncoreRatio = 0U;
			bool hasUncoreEntry = false;
			try
			{
				foreach (SaveTunningConfigData saveTunningConfigData in pSaveTunningConfigDatas)
				{
					// The loop does not stop at a match, so if several uncore entries are present
					// the last one's value is written; with none, the ring-ratio MSR is left
					// alone.
					if (saveTunningConfigData.ApplicationId == 16384 && saveTunningConfigData.Type == TuningConfigDataType.Uncore)
					{
						hasUncoreEntry = true;
						uncoreRatio = saveTunningConfigData.CurrentValue;
					}
				}
				if (hasUncoreEntry)
				{
					UpdateUncorRatio(ref uncoreRatio);
				}
			}
			catch
			{
				throw;
			}
		}

		protected override void UpdateTurboRatioLimitMsr(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
		{
			ulong msrPerfCtl = 0UL;
			int index = 0;
			ulong firstCoreRatio = 0UL;
			ulong registerValue = 0UL;
			ulong coreRatioBits = 0UL;
			IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;
			// Entries are read by position: the last entry's value picks the PERF_CTL branch, the
			// first entry's value is the ratio written, and entry j supplies turbo byte j, so the
			// list needs one entry for each core counted, up to eight.
			if (pSaveTunningConfigDatas.Count == 0)
			{
				return;
			}
			if (m_overclockingMailboxManager == null)
			{
				return;
			}
			try
			{
				// Returning here still runs the finally block, which restores affinity and calls
				// Unlock.
				if (!m_overclockingMailboxManager.Lock(false))
				{
					return;
				}
				index = pSaveTunningConfigDatas.Count - 1;
				ulong currentValue = pSaveTunningConfigDatas[index].CurrentValue;
				firstCoreRatio = pSaveTunningConfigDatas[0].CurrentValue;
				NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out msrPerfCtl);
				// The mask clears bits 8–15; a last value below 8 fills them with 255, otherwise
				// they take the first entry's ratio, so ratio 45 gives 45 << 8.
				msrPerfCtl &= 18446744073709486335UL;
				if (currentValue < 8UL)
				{
					msrPerfCtl |= 65280UL;
				}
				else
				{
					msrPerfCtl |= firstCoreRatio << 8;
				}
				for (int i = 0; i < this.ThreadCount; i++)
				{
					// The affinity is moved to each logical processor in turn so that every thread
					// gets the write.
					Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << i);
					NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref msrPerfCtl);
				}
				NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out registerValue);
				for (int j = 0; j < this.CoreCount; j++)
				{
					if (j == 8)
					{
						break;
					}
					// Each pass clears bits 0 to 8*j+7, so after the loop bytes 0 to
					// min(CoreCount, 8) - 1 are zero and the higher bytes keep their MSR values;
					// with CoreCount 4, bytes 0–3 are cleared and filled from entries 0–3.
					registerValue &= 18446744073709551360UL << j * 8;
					coreRatioBits |= (ulong)(pSaveTunningConfigDatas[j].CurrentValue & 255U) << 8 * j;
				}
				registerValue |= coreRatioBits;
				NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref registerValue);
				registerValue = 0UL;
				// The first mailbox command has bits 63 and 36 set; its reply is read back, its
				// low byte is replaced by the first entry's ratio, and the result is sent with
				// bits 63, 36 and 32 set.
				registerValue |= 9223372105574252544UL;
				m_overclockingMailboxManager.Write(registerValue);
				registerValue = 0UL;
				m_overclockingMailboxManager.Read(out registerValue);
				registerValue &= 18446744073709551360UL;
				registerValue |= firstCoreRatio;
				registerValue |= 9223372109869219840UL;
				m_overclockingMailboxManager.Write(registerValue);
			}
			catch
			{
				throw;
			}
			finally
			{
				// Restores the affinity captured before the per-thread loop so the process does
				// not stay bound to the last logical processor it was pinned to.
				Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
				m_overclockingMailboxManager.Unlock();
			}
		}

		protected override void RetrieveTurboRatioLimitMsr(ref uint pRatioValue, ref CpuRatioRange pRatioRange)
		{
			ulong msrValue = 0UL;
			uint firstCoreRatio = 0U;
			// Outputs are zeroed first, so an exception from a later MSR read leaves the caller
			// with only the fields set before it.
			pRatioValue = 0U;
			pRatioRange.RatioMax = 0U;
			pRatioRange.RatioMin = 0U;
			pRatioRange.Step = 0U;
			try
			{
				NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out msrValue);
				firstCoreRatio = (uint)(msrValue & 255UL);
				pRatioValue = firstCoreRatio;
				pRatioRange.RatioMin = 8U;
				pRatioRange.RatioMax = 83U;
				pRatioRange.Step = 1U;
				NativeYccMethodWrapper.ReadMSR(MSR_PLATFORM_INFO, out msrValue);
				// RatioMin becomes bits 40–43 of MSR_PLATFORM_INFO, a value from 0 to 15,
				// replacing the 8 set above.
				pRatioRange.RatioMin = (uint)((msrValue & 16492674416640UL) >> 40);
				NativeYccMethodWrapper.ReadMSR(MSR_FLEX_RATIO, out msrValue);
				int flexRatioField = 0;
				// Bits 16–19 are masked but shifted by 17, so the field is bits 17–19 with values
				// 0 to 7; with a first-core ratio of 45, field 0 gives RatioMax 45, field 3 gives
				// 45 + FlexRatio, and field 7 gives 83.
				flexRatioField = (int)((msrValue & 983040UL) >> 17);
				if (flexRatioField == 7)
				{
					pRatioRange.RatioMax = 83U;
				}
				else if (flexRatioField == 0)
				{
					pRatioRange.RatioMax = firstCoreRatio;
				}
				else
				{
					pRatioRange.RatioMax = firstCoreRatio + this.FlexRatio;
				}
			}
			catch
			{
				throw;
			}
		}

		protected override void RetrieveTurboRatioLimitMsr(ref List<TuningConfigData> pTunningConfigDatas)
		{
			ulong msrTurboRatio = 0UL;
			int coreRatio = 0;
			int bitShift = 0;
			try
			{
				NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out msrTurboRatio);
				// At most eight cores are read, one per byte of the MSR, and a zero byte ends the
				// list early.
				for (int i = 0; i < this.CoreCount; i++)
				{
					if (i == 8)
					{
						break;
					}
					coreRatio = 0;
					bitShift = 0;
					if (i > 0)
					{
						bitShift = 8 * i;
						coreRatio = (int)(msrTurboRatio >> bitShift & 255UL);
					}
					else
					{
						coreRatio = (int)(msrTurboRatio & 255UL);
					}
					if (coreRatio == 0)
					{
						break;
					}
					TuningConfigData tuningConfigData = new TuningConfigData();
					tuningConfigData.ValueRanges.Add(new TuningValueRange
					{
						BaseValue = 8U,
						Increment = 1U,
						MaximumValue = 83U,
						Precision = 1U
					});
					// Ids run 3 to 8 for the first six cores and jump to 19 and 20 for the seventh
					// and eighth.
					if (i < 6)
					{
						tuningConfigData.ApplicationId = i + 3;
					}
					else
					{
						tuningConfigData.ApplicationId = i + 13;
					}
					tuningConfigData.Type = TuningConfigDataType.CpuCoreRatio;
					tuningConfigData.Title = string.Format("{0} Active Core", i + 1);
					tuningConfigData.DefaultValue = Convert.ToUInt32(coreRatio);
					tuningConfigData.CurrentValue = Convert.ToUInt32(coreRatio);
					tuningConfigData.ActiveValue = Convert.ToUInt32(coreRatio);
					tuningConfigData.IsEditable = true;
					pTunningConfigDatas.Add(tuningConfigData);
				}
			}
			catch
			{
				throw;
			}
		}

		protected override void EnableSavingMode(int iMode, int threadcount)
		{
			ulong msrPerfCtl = 0UL;
			ulong msrTurboRatio = 0UL;
			IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;
			try
			{
				NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out msrPerfCtl);
				msrPerfCtl &= 18446744073709486335UL;
				// A positive mode writes ratio 12 into bits 8–15, since 3072 is 12 << 8; otherwise
				// the first-core byte of MSR_TURBO_RATIO_LIMIT is put back there. The same value
				// is written on each logical processor.
				if (iMode > 0)
				{
					msrPerfCtl |= 3072UL;
				}
				else
				{
					NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out msrTurboRatio);
					msrTurboRatio &= 255UL;
					msrPerfCtl |= msrTurboRatio << 8;
				}
				for (int i = 0; i < this.ThreadCount; i++)
				{
					Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << i);
					NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref msrPerfCtl);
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

		protected void RetrieveUncorRatio(ref List<TuningConfigData> pTunningConfigDatas)
		{
			ulong msrValue = 0UL;
			uint currentValue = 0U;
			TuningConfigData tuningConfigData = new TuningConfigData();
			TuningValueRange valueRange = new TuningValueRange();
			tuningConfigData.Type = TuningConfigDataType.Uncore;
			tuningConfigData.IsUsingFormula = true;
			tuningConfigData.IsEditable = true;
			tuningConfigData.Unit = "";
			NativeYccMethodWrapper.ReadMSR(MSR_RING_RATIO_LIMIT, out msrValue);
			// The current uncore ratio is bits 0–6 of MSR_RING_RATIO_LIMIT, while the default
			// shown is bits 8–15 of MSR_PLATFORM_INFO; the range is fixed at 8 to 80 in steps of
			// 1.
			currentValue = (uint)(msrValue & 127UL);
			valueRange.BaseValue = 8U;
			valueRange.MaximumValue = 80U;
			valueRange.Precision = 1U;
			valueRange.Increment = 1U;
			tuningConfigData.ValueRanges.Add(valueRange);
			tuningConfigData.ApplicationId = 16384;
			tuningConfigData.Title = string.Format("Uncore", Array.Empty<object>());
			tuningConfigData.Hint = string.Format("{0} displayed for this element in the user interface", tuningConfigData.Title);
			tuningConfigData.IsAutoOption = false;
			NativeYccMethodWrapper.ReadMSR(MSR_PLATFORM_INFO, out msrValue);
			tuningConfigData.DefaultValue = Convert.ToUInt32((msrValue & 65280UL) >> 8);
			tuningConfigData.CurrentValue = currentValue;
			tuningConfigData.ActiveValue = currentValue;
			pTunningConfigDatas.Add(tuningConfigData);
		}

		protected void UpdateUncorRatio(ref uint UncoreRatio)
		{
			ulong msrRingRatio = 0UL;
			NativeYccMethodWrapper.ReadMSR(MSR_RING_RATIO_LIMIT, out msrRingRatio);
			// The mask clears bits 7–14, then the ratio is ORed in at bit 8 and at bit 0, so a
			// ratio of 40 adds 40 << 8 | 40. It is written only on the processor the call runs on.
			msrRingRatio &= 18446744073709518976UL;
			msrRingRatio = (msrRingRatio | (ulong)UncoreRatio << 8 | UncoreRatio);
			NativeYccMethodWrapper.WriteMSR(MSR_RING_RATIO_LIMIT, ref msrRingRatio);
		}

		protected override void UpdateTurboRatioLimitMsr(uint ratioValue, int threadcount)
		{
			ulong registerValue = 0UL;
			ulong coreRatioBits = 0UL;
			ulong defaultRatio = 0UL;
			ulong msrPlatformInfo = 0UL;
			ulong msrPerfCtl = 0UL;
			IntPtr originalAffinity = Process.GetCurrentProcess().ProcessorAffinity;
			if (m_overclockingMailboxManager == null)
			{
				return;
			}
			try
			{
				if (!m_overclockingMailboxManager.Lock(false))
				{
					return;
				}
				NativeYccMethodWrapper.ReadMSR(MSR_PLATFORM_INFO, out msrPlatformInfo);
				defaultRatio = (msrPlatformInfo & 65280UL) >> 8;
				NativeYccMethodWrapper.ReadMSR(MSR_IA32_PERF_CTL, out msrPerfCtl);
				msrPerfCtl &= 18446744073709486335UL;
				// Ratios below 8 fall back to bits 8–15 of MSR_PLATFORM_INFO, so 0 with that field
				// at 36 writes 36. The chosen ratio then goes into PERF_CTL on every logical
				// processor, into each turbo byte, and into the low byte of the second mailbox
				// command.
				if (ratioValue < 8U)
				{
					ratioValue = (uint)defaultRatio;
				}
				msrPerfCtl |= ratioValue << 8;
				for (int i = 0; i < this.ThreadCount; i++)
				{
					Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << i);
					NativeYccMethodWrapper.WriteMSR(MSR_IA32_PERF_CTL, ref msrPerfCtl);
				}
				NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out registerValue);
				for (int j = 0; j < this.CoreCount; j++)
				{
					if (j == 8)
					{
						break;
					}
					// Same cumulative byte clearing as the list overload, but every cleared byte,
					// up to eight, receives the single ratioValue.
					registerValue &= 18446744073709551360UL << j * 8;
					coreRatioBits |= (ulong)(ratioValue & 255U) << 8 * j;
				}
				registerValue |= coreRatioBits;
				NativeYccMethodWrapper.WriteMSR(MSR_TURBO_RATIO_LIMIT, ref registerValue);
				registerValue = 0UL;
				registerValue |= 9223372105574252544UL;
				m_overclockingMailboxManager.Write(registerValue);
				registerValue = 0UL;
				m_overclockingMailboxManager.Read(out registerValue);
				registerValue &= 18446744073709551360UL;
				registerValue |= ratioValue;
				registerValue |= 9223372109869219840UL;
				m_overclockingMailboxManager.Write(registerValue);
			}
			catch
			{
				throw;
			}
			finally
			{
				Process.GetCurrentProcess().ProcessorAffinity = originalAffinity;
				m_overclockingMailboxManager.Unlock();
			}
		}

		private void RetrieveTurboRatioLimit(ref List<TuningConfigData> pTunningConfigDatas)
		{
			List<TuningConfigData> defaultConfigData = null;
			if (pTunningConfigDatas == null)
			{
				return;
			}
			RetrieveTurboRatioLimitMsr(ref pTunningConfigDatas);
			// When no setup table was passed in, EasySetupTableManagement.Instance is taken on
			// first use and kept; its TurboRatio data and the per-core list just read are then
			// handed to UpdateDefaultValue.
			if (m_easySetupMgr == null)
			{
				m_easySetupMgr = EasySetupTableManagement.Instance;
			}
			defaultConfigData = new List<TuningConfigData>();
			m_easySetupMgr.GetData(EasySetupControlTypes.TurboRatio, ref defaultConfigData);
			UpdateDefaultValue(ref defaultConfigData, ref pTunningConfigDatas);
		}

		private void SwtichEIST_Status(bool bEnable)
		{
			ulong msrMiscEnables = 0UL;
			// MSR_IA32_MISC_ENABLES is read once on the current processor, bit 16 is set or
			// cleared, and that single value is written on each logical processor in turn.
			NativeYccMethodWrapper.ReadMSR(MSR_IA32_MISC_ENABLES, out msrMiscEnables);
			if (bEnable)
			{
				msrMiscEnables |= 65536UL;
			}
			else
			{
				msrMiscEnables &= 18446744073709486079UL;
			}
			for (int i = 0; i < this.ThreadCount; i++)
			{
				Process.GetCurrentProcess().ProcessorAffinity = (IntPtr)(1L << i);
				NativeYccMethodWrapper.WriteMSR(MSR_IA32_MISC_ENABLES, ref msrMiscEnables);
			}
		}
	}
}
