/*
 * Reports and switches the processor ratio by combining the turbo-ratio MSR with an eight-byte
 * block of physical memory mapped at REALTIME_CHANGE_ADDRESS. The low byte of that block decides
 * what RetrieveTurboRatioLimitMsr reports: 255 yields one editable entry per core built from the
 * MSR bytes, and any other value yields a single real-time ratio entry. EnableSavingMode writes
 * that same byte, 8 or 255, so it sets which of the two shapes a later read returns. Both SetRatio
 * overloads hand the write to the inherited UpdateTurboRatioLimitMsr overloads, and each mapping
 * is released in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.Win32.YCC;

namespace Norrano.VeldeNo.Processor.Intel.Ratio
{
	internal class IntelCpuRatioSandyBridgeE : IntelCpuRatio
	{
		public IntelCpuRatioSandyBridgeE()
		{
		}

		public IntelCpuRatioSandyBridgeE(EasySetupTableManagement oEasySetupTableManager) : base(oEasySetupTableManager)
		{
		}

		public override void SetRatio(ref List<SaveTunningConfigData> pSaveTunningConfigData, out bool bRebootSystem)
		{
			// No reboot is ever requested here; the list goes unchanged to the inherited MSR
			// update.
			bRebootSystem = false;
			UpdateTurboRatioLimitMsr(ref pSaveTunningConfigData);
		}

		public override void SetRatio(uint ratioValue, int threadcount, out bool bRebootSystem)
		{
			bRebootSystem = false;
			UpdateTurboRatioLimitMsr(ratioValue, threadcount);
		}

		public override void GetRatio(ref List<TuningConfigData> pTunningConfigDatas)
		{
			// GetRatio never fills the list: a null list is ignored and any existing entries are
			// removed, so callers get an empty list back.
			if (pTunningConfigDatas == null)
			{
				return;
			}
			if (pTunningConfigDatas.Count > 0)
			{
				pTunningConfigDatas.Clear();
			}
		}

		public override void GetUncoreRatio(ref uint pRatioValue, ref CpuRatioRange pRatioRange)
		{
			// Nothing is read from hardware: the range is fixed at 8 to 80 in steps of 1, and the
			// current uncore ratio is reported as 0.
			pRatioValue = 0U;
			pRatioRange.RatioMax = 80U;
			pRatioRange.RatioMin = 8U;
			pRatioRange.Step = 1U;
		}

		protected override unsafe void RetrieveTurboRatioLimitMsr(ref List<TuningConfigData> pTunningConfigDatas)
		{
			int coreRatio = 0;
			int bitShift = 0;
			IntPtr mappedMemory = IntPtr.Zero;
			uint mapLength = 0U;
			uint realTimeRatio = 0U;
			try
			{
				ulong msrTurboRatio;
				NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out msrTurboRatio);
				// Only the low byte of the first uint in the eight-byte mapping is used; if MapMem
				// returns zero, realTimeRatio stays 0 and the single-entry branch below reports 0.
				mapLength = 8U;
				mappedMemory = NativeYccMethodWrapper.MapMem(REALTIME_CHANGE_ADDRESS, mapLength);
				if (mappedMemory != IntPtr.Zero)
				{
					realTimeRatio = (*(uint*)mappedMemory.ToPointer() & 255U);
					NativeYccMethodWrapper.UnMapMem(mappedMemory, mapLength);
					// Cleared after unmapping so that the finally block does not unmap the same
					// memory a second time.
					mappedMemory = IntPtr.Zero;
				}
				// Example: MSR low bytes 40, 38, 36 followed by a zero byte give three entries
				// with ApplicationIds 3, 4, 5, titled "1 Active Core" to "3 Active Core"; the zero
				// byte ends the loop even when CoreCount is larger.
				if (realTimeRatio == 255U)
				{
					for (int i = 0; i < (long)((ulong)this.CoreCount); i++)
					{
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
							MaximumValue = 64U,
							Precision = 1U
						});
						tuningConfigData.ApplicationId = i + 3;
						tuningConfigData.Type = TuningConfigDataType.CpuCoreRatio;
						tuningConfigData.Title = string.Format("{0} Active Core", i + 1);
						tuningConfigData.DefaultValue = Convert.ToUInt32(coreRatio);
						tuningConfigData.CurrentValue = Convert.ToUInt32(coreRatio);
						tuningConfigData.IsEditable = true;
						pTunningConfigDatas.Add(tuningConfigData);
					}
				}
				else
				{
					TuningConfigData tuningConfigData = new TuningConfigData();
					tuningConfigData.ValueRanges.Add(new TuningValueRange
					{
						BaseValue = 8U,
						Increment = 1U,
						MaximumValue = 64U,
						Precision = 1U
					});
					// ApplicationId 2 marks the real-time entry, and unlike the per-core entries
					// its Type is left at its default.
					tuningConfigData.ApplicationId = 2;
					tuningConfigData.Title = string.Format("Real Time Ratio", Array.Empty<object>());
					tuningConfigData.DefaultValue = realTimeRatio;
					tuningConfigData.CurrentValue = realTimeRatio;
					tuningConfigData.IsEditable = true;
					pTunningConfigDatas.Add(tuningConfigData);
				}
			}
			catch
			{
				throw;
			}
			finally
			{
				if (mappedMemory != IntPtr.Zero)
				{
					NativeYccMethodWrapper.UnMapMem(mappedMemory, mapLength);
				}
			}
		}

		protected override unsafe void EnableSavingMode(int iMode, int threadcount)
		{
			IntPtr mappedMemory = IntPtr.Zero;
			uint mapLength = 0U;
			try
			{
				ulong msrTurboRatio;
				NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out msrTurboRatio);
				mapLength = 8U;
				mappedMemory = NativeYccMethodWrapper.MapMem(REALTIME_CHANGE_ADDRESS, mapLength);
				if (mappedMemory != IntPtr.Zero)
				{
					// A positive iMode writes 8 and anything else writes 255, the value
					// RetrieveTurboRatioLimitMsr treats as per-core mode; if mapping fails nothing
					// is written.
					uint* ptr = (uint*)mappedMemory.ToPointer();
					if (iMode > 0)
					{
						*ptr = 8U;
					}
					else
					{
						*ptr = 255U;
					}
				}
			}
			catch
			{
				throw;
			}
			finally
			{
				if (mappedMemory != IntPtr.Zero)
				{
					NativeYccMethodWrapper.UnMapMem(mappedMemory, mapLength);
				}
			}
		}
	}
}
