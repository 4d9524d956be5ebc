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
			pRatioValue = 0U;
			pRatioRange.RatioMax = 80U;
			pRatioRange.RatioMin = 8U;
			pRatioRange.Step = 1U;
		}

		protected override unsafe void RetrieveTurboRatioLimitMsr(ref List<TuningConfigData> pTunningConfigDatas)
		{
			int num = 0;
			int num2 = 0;
			IntPtr value = IntPtr.Zero;
			uint num3 = 0U;
			uint num4 = 0U;
			try
			{
				ulong num5;
				// Only the low 8 bits of each byte lane are used below; lane i holds the turbo
				// ratio limit for i+1 active cores.
				NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out num5);
				num3 = 8U;
				value = NativeYccMethodWrapper.MapMem(REALTIME_CHANGE_ADDRESS, num3);
				if (value != IntPtr.Zero)
				{
					num4 = (*(uint*)value.ToPointer() & 255U);
					NativeYccMethodWrapper.UnMapMem(value, num3);
					value = IntPtr.Zero;
				}
				// A low byte of 255 in the mapped real-time register means real-time control is
				// off, so the per-core turbo limits are listed instead of a single live ratio.
				if (num4 == 255U)
				{
					for (int i = 0; i < (long)((ulong)this.CoreCount); i++)
					{
						num = 0;
						num2 = 0;
						if (i > 0)
						{
							// Byte lane i starts at bit 8*i, for example lane 2 covers bits 16 to
							// 23.
							num2 = 8 * i;
							num = (int)(num5 >> num2 & 255UL);
						}
						else
						{
							num = (int)(num5 & 255UL);
						}
						// A zero lane ends the list, so cores after the first empty lane are not
						// reported even when CoreCount is larger.
						if (num == 0)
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
						// Per-core entries use ids starting at 3; id 2 is the real-time ratio
						// entry in the branch below.
						tuningConfigData.ApplicationId = i + 3;
						tuningConfigData.Type = TuningConfigDataType.CpuCoreRatio;
						tuningConfigData.Title = string.Format("{0} Active Core", i + 1);
						tuningConfigData.DefaultValue = Convert.ToUInt32(num);
						tuningConfigData.CurrentValue = Convert.ToUInt32(num);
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
					tuningConfigData.ApplicationId = 2;
					tuningConfigData.Title = string.Format("Real Time Ratio", Array.Empty<object>());
					tuningConfigData.DefaultValue = num4;
					tuningConfigData.CurrentValue = num4;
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
				// Only non-zero here if an exception was thrown between mapping and the unmap in
				// the try block.
				if (value != IntPtr.Zero)
				{
					NativeYccMethodWrapper.UnMapMem(value, num3);
				}
			}
		}

		protected override unsafe void EnableSavingMode(int iMode, int threadcount)
		{
			IntPtr value = IntPtr.Zero;
			uint num = 0U;
			try
			{
				ulong num2;
				NativeYccMethodWrapper.ReadMSR(MSR_TURBO_RATIO_LIMIT, out num2);
				num = 8U;
				value = NativeYccMethodWrapper.MapMem(REALTIME_CHANGE_ADDRESS, num);
				if (value != IntPtr.Zero)
				{
					uint* ptr = (uint*)value.ToPointer();
					// A positive mode writes ratio 8 into the real-time register; zero or a
					// negative mode writes 255, which the read path treats as real-time control
					// off.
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
				if (value != IntPtr.Zero)
				{
					NativeYccMethodWrapper.UnMapMem(value, num);
				}
			}
		}
	}
}
