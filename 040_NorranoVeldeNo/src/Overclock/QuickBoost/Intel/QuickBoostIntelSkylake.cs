/*
 * Puts QuickBoost overclock levels into effect on Intel Skylake, Skylake_X, Kaby_Lake and
 * Kaby_Lake_X processors, on Z200 or X299 chipsets or on boards that have the IDT 9FGP310 clock
 * generator. PrepareQuickBoostDataConfigs builds a four-entry level table from the easy-setup
 * table and the ratio manager's FlexRatio. RetrievePrimaryFrequency reads BCLK, ratio, XMP, memory
 * and graphics targets from that table. UpdateNewLevel applies a level through the easy-setup
 * table and the core or frequency data. UpdateNewLevel_RealTime applies it live through processor
 * ratio, BCLK, load-line calibration and CPU DVID writes. RetrieveCurrentLevel works the level
 * back out from the core ratio, BCLK, load line and DVID, and stores it in the registry. The level
 * table and the easy-setup list are shared fields that are filled lazily on first use.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Norrano;
using Norrano.ComputerSystemHardware.Mainboard;
using Norrano.VeldeNo;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.ClockGenerators;
using Norrano.VeldeNo.ClockGenerators.IDT;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock;
using Norrano.VeldeNo.Common.Overclock.Voltage;
using Norrano.VeldeNo.Common.Overclock.QuickBoost;
using Norrano.VeldeNo.Processor.Intel.Ratio;
using Norrano.Processor;
using Norrano.Processor.Intel;
using Norrano.Utilities;
using StringToken = Norrano.Utilities.StringToken;

namespace Norrano.VeldeNo.Overclock.QuickBoost.Intel
{
	internal class QuickBoostIntelSkylake : QuickBoostIntelHaswellE
	{
		/// <summary>
		/// BCLK value stored in the level One to Three entries when the IDT 9FGP310 clock generator
		/// is present. RetrieveCurrentLevel also compares the first Frequency entry with it to
		/// recognize a boosted level.
		/// </summary>
		private const int		IDT310_BCLK			= 10260;

		#region Private Fields
		

		/// <summary>
		/// Converts between TuningConfigData lists, ControlConfigData collections and
		/// SaveTunningConfigData lists. It is created only in InitObjects. While it is null,
		/// UpdateNewLevel, UpdateNewLevel_RealTime and the load-line, VccIo and voltage adjustments
		/// return without doing anything.
		/// </summary>
		private TuningConfigDataConverter	m_tcdConverter					= null;
		/// <summary>
		/// Created on first use by the load-line adjustment, the VccIo adjustment or the load-line
		/// level check, and reused after that.
		/// </summary>
		private PowerProtectionControl		m_powerControl					= null;
		/// <summary>
		/// Supplies the processor ratio and voltage configuration. It comes from the constructor
		/// argument, or InitObjects creates it when the argument is null.
		/// </summary>
		private OverclockBasicControl		m_overclockBasicMgr				= null;
		#endregion

		#region #Public Methods -Instatnce Methods
		/// <summary>
		/// Passes no managers, so InitObjects creates both of them on top of the shared easy-setup
		/// table instance.
		/// </summary>
		public QuickBoostIntelSkylake() : this(null, null)
		{

		}

		/// <summary>
		/// Finds the processor type with a preparation-based query and falls back to a second query
		/// when that query yields type 0. The type is then mapped to an Intel code name. For an
		/// unsupported code name InitObjects is skipped, so m_tcdConverter and m_overclockBasicMgr
		/// stay null and the methods that check them return early. Any exception thrown during
		/// detection or initialization sets IsSupport to false.
		/// </summary>
		public QuickBoostIntelSkylake(OverclockBasicControl oOverclockBasicManager, OverclockAdvancedControl oOverclockAdvancedManager)
		{
			ProcessorVendors	cpuVendor;
			uint				cpuType				= 0;
			IntelCodeNames		cpuCodeName;

			cpuVendor = ProcessorVendors.Intel;
			cpuType = 0;
			cpuCodeName = IntelCodeNames.Unknown;

			// Both flags start false, so they stay false whenever InitObjects is skipped.
			IsIDT9FGP310	= false;
			IsOC5G			= false;

			try
			{
				ProcessorInterpretor.GetProcessorManufacturerByPreparation(out cpuVendor, out cpuType);
				if (cpuType == 0)
				{
					ProcessorInterpretor.GetManuature(out cpuVendor, out cpuType);
				}

				IntelCPUParser.ToCodeName(cpuType, out cpuCodeName);
				if (!CheckSupportStatus(cpuCodeName))
					return;

				InitObjects(oOverclockBasicManager, oOverclockAdvancedManager);
			}
			catch
			{
				IsSupport				= false;
			}
		}
		/// <summary>
		/// True when the clock generator's vendor is IDT and its device number maps to the 9FGP310
		/// model. It moves level changes from core ratio writes to BCLK writes.
		/// </summary>
		public bool IsIDT9FGP310 { get; protected set; }
		/// <summary>
		/// True when the first core ratio entry has a default value of at least 50. It changes the
		/// load-line index chosen for Default and lower levels.
		/// </summary>
		public bool IsOC5G { get; protected set; }
		public override void SetLevel(QuickBoostLevels newLevel)
		{
			UpdateNewLevel(newLevel);
		}

		public override void GetLevel(out QuickBoostLevels pLevel)
		{
			RetrieveCurrentLevel(out pLevel);
		}

		public override void SetLevel_RealTime(QuickBoostLevels newLevel)
		{
			UpdateNewLevel_RealTime(newLevel);
		}
		#endregion

		#region #Protected Mehods


		
		/// <summary>
		/// Reads the core ratios and frequency data through the advanced manager, then compares the
		/// first core ratio with its default plus a share of the boost range. The load-line and
		/// DVID checks decide Default and PowerSaving and can block level Two. Any exception turns
		/// the result into Unknow. An empty core or frequency list returns before anything is
		/// written to the registry.
		/// </summary>
		protected override void RetrieveCurrentLevel(out QuickBoostLevels pLevel)
		{
			UInt32							iCurrentLevel;
			UInt32							iCurrentTargetRatio;
			List<TuningConfigData>			tdRatios			= null;
			List<TuningConfigData>			tcdSourceBclks		= null;
			bool							is9FGP310Mode		= false;
			QuickBoostLevels				cpuLoadLineLevel;
			QuickBoostLevels				cpuDVIDLevel;

			iCurrentLevel = 0;
			iCurrentTargetRatio = 0;
			cpuLoadLineLevel = QuickBoostLevels.Unknow;
			cpuDVIDLevel = QuickBoostLevels.Unknow;

			pLevel = QuickBoostLevels.Unknow;

			// When either manager is missing, pLevel stays Unknow and the registry is left
			// unchanged.
			if (m_overclockAdvancedMgr == null)
				return;

			if (m_registryKeyManager == null)
				return;

			try
			{
				tdRatios = new List<TuningConfigData>();
				m_overclockAdvancedMgr.GetData(OverClockControlTypes.Cores, ref tdRatios);

				if (tdRatios.Count == 0)
					return;

				if (IsIDT9FGP310)
				{
					is9FGP310Mode		= true;
				}				
				
				tcdSourceBclks = new List<TuningConfigData>();
				m_overclockAdvancedMgr.GetData(OverClockControlTypes.Frequency, ref tcdSourceBclks);
				if (tcdSourceBclks.Count == 0)
					return;

				Check_CPULoadLine_Level(out cpuLoadLineLevel);
				Check_DVID_Level(out cpuDVIDLevel);

				// A FlexRatio of 7, the value InitObjects also treats as Unlocked, becomes a boost
				// range of 3, so each level adds one ratio step.
				if (m_cpuRatioMgr.FlexRatio == 7)
				{
					iCurrentTargetRatio = 3;
				}
				else
				{
					iCurrentTargetRatio = m_cpuRatioMgr.FlexRatio;
				}

				// Example: default ratio 40 and FlexRatio 6 give level One at 42, Two at 44 and
				// Three at 46. With FlexRatio 7 they are 41, 42 and 43. On an IDT 9FGP310 board
				// whose first Frequency entry equals IDT310_BCLK, the result is One.
				if ((tdRatios[0].CurrentValue == tdRatios[0].DefaultValue) && (cpuDVIDLevel == QuickBoostLevels.Default))
				{
					pLevel = QuickBoostLevels.Default;
				}
				else if (tdRatios[0].CurrentValue == (tdRatios[0].DefaultValue + iCurrentTargetRatio/3) ||
						(is9FGP310Mode && (tcdSourceBclks[0].CurrentValue == IDT310_BCLK)))
				{
					pLevel = QuickBoostLevels.One;
				}
				else if (tdRatios[0].CurrentValue == (tdRatios[0].DefaultValue + iCurrentTargetRatio*2/3) &&
						(cpuDVIDLevel != QuickBoostLevels.PowerSaving) ||
						(is9FGP310Mode && (tcdSourceBclks[0].CurrentValue == IDT310_BCLK)))
				{
					pLevel = QuickBoostLevels.Two;
				}
				else if (tdRatios[0].CurrentValue == (tdRatios[0].DefaultValue + iCurrentTargetRatio) ||
						(is9FGP310Mode && (tcdSourceBclks[0].CurrentValue == IDT310_BCLK)))
				{
					pLevel = QuickBoostLevels.Three;
				}
				else if ((cpuLoadLineLevel == QuickBoostLevels.PowerSaving) && (cpuDVIDLevel == QuickBoostLevels.PowerSaving))
				{
					pLevel = QuickBoostLevels.PowerSaving;
				}
				else
				{
					pLevel = QuickBoostLevels.Unknow;
				}
			}
			catch
			{
				pLevel = QuickBoostLevels.Unknow;
			}

			// Every path that passes the checks above stores the result, Unknow included, as the
			// current level in the registry.
			iCurrentLevel = (UInt32)pLevel;
			m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, REG_QB_CURRENT_LEVEL, iCurrentLevel);
		}

		/// <summary>
		/// Appends four entries to m_quickBoostConfigs. Each entry's ratio comes from the table's
		/// minimum ratio plus a share of FlexRatio, and its graphics target from the table's
		/// default graphics ratio. The entries are appended and never cleared, so the method must
		/// run only while the list is empty, as RetrievePrimaryFrequency ensures.
		/// </summary>
		protected override void PrepareQuickBoostDataConfigs()
		{
			UInt32				cpuMinRatio			= 0;
			UInt32				cpuMaxRatio			= 0;
			UInt32				gfxBaseRatio		= 0;
			UInt32				iDivisor			= 1;
			bool				bIsTriditionXMP		= false;

			IntelQuickBoostDataConfig	initialDataBasic		= new IntelQuickBoostDataConfig();
			IntelQuickBoostDataConfig	minDataBasic			= new IntelQuickBoostDataConfig();
			IntelQuickBoostDataConfig	standardData			= new IntelQuickBoostDataConfig();
			IntelQuickBoostDataConfig	turboData				= new IntelQuickBoostDataConfig();

			// Reads the easy-setup table only if the shared list is still empty, and leaves it
			// filled for later methods.
			if (m_ezSetupDatas.Count == 0)
				RetrieveEasySetupTable(ref m_ezSetupDatas);

			foreach (TuningConfigData tcdSource in m_ezSetupDatas)
			{
				if (tcdSource.ApplicationId == (uint)EasySetupTableManagement.EasySetupSettingIDs.CPU_MIN_RATIO)
				{
					cpuMinRatio	= tcdSource.DefaultValue;
				}

				// The boosted entries' XMPStatus is set whenever the table contains an XMP entry,
				// whatever that entry's value is.
				if (tcdSource.ApplicationId == (uint)EasySetupTableManagement.EasySetupSettingIDs.XMP)
				{
					bIsTriditionXMP = true;
				}

				if (tcdSource.ApplicationId == (uint)EasySetupTableManagement.EasySetupSettingIDs.GRAPHIC)
				{
					gfxBaseRatio	= tcdSource.DefaultValue;
				}
			}

			cpuMaxRatio = m_cpuRatioMgr.FlexRatio;

			#region Build Basic Data
			//basic ratios
			initialDataBasic.Ratio = 0;
			initialDataBasic.XMPStatus = false;

			// Entry 0 is the baseline used for PowerSaving and unrecognized levels. Entries 1 to 3
			// follow for levels One, Two and Three, the index order RetrievePrimaryFrequency
			// relies on.
			m_quickBoostConfigs.Add(initialDataBasic);

			

			// The Skylake override always returns 2, so with a FlexRatio of 7 the fixed steps 2, 4
			// and 6 below add 1, 2 and 3 to the minimum ratio.
			RetrieveDivisor4CpuRatio(cpuMinRatio, out iDivisor);

			minDataBasic.DDR		= 0;
			minDataBasic.XMPStatus	 = bIsTriditionXMP;
			// With the IDT 9FGP310 clock the ratio stays at the minimum ratio for every level, and
			// IDT310_BCLK carries the boost.
			if(IsIDT9FGP310)
			{
				minDataBasic.BCLK	= IDT310_BCLK;
				minDataBasic.Ratio	= cpuMinRatio;
			}
			else if (cpuMaxRatio == 7)
			{
				minDataBasic.Ratio		= cpuMinRatio + 2 / iDivisor;
			}
			else
			{
				// Example: minimum ratio 40 and FlexRatio 9 give 43 here, 46 for the standard
				// entry and 49 for turbo. Integer division drops any remainder, so FlexRatio 8
				// gives 42, 45 and 48.
				minDataBasic.Ratio		= cpuMinRatio + cpuMaxRatio/3;
			}

			//gfx base ratio 1100
			if (gfxBaseRatio <= 900)
			{
				minDataBasic.GFX = 1100;
			}
			else if (gfxBaseRatio >= 1350)
			{
				minDataBasic.GFX = 1500;
			}
			else
			{
				minDataBasic.GFX = 1350;
			}
			m_quickBoostConfigs.Add(minDataBasic);


			standardData.DDR = 0;
			standardData.XMPStatus = bIsTriditionXMP;
			if(IsIDT9FGP310)
			{
				standardData.BCLK	= IDT310_BCLK;
				standardData.Ratio	= cpuMinRatio;
			}
			else if (cpuMaxRatio == 7)
			{
				standardData.Ratio		= cpuMinRatio + 4 / iDivisor;
			}
			else
			{
				standardData.Ratio		= cpuMinRatio + cpuMaxRatio*2/3;
			}

			if(IsIDT9FGP310)
			{
				minDataBasic.BCLK	= IDT310_BCLK;
			}	
			//standard
			if (gfxBaseRatio <= 900)
			{
				standardData.GFX = 1200;
			}
			else if (gfxBaseRatio >= 1350)
			{
				standardData.GFX = 1650;
			}
			else
			{
				standardData.GFX = 1500;
			}
			m_quickBoostConfigs.Add(standardData);

			turboData.DDR = 0;
			turboData.XMPStatus = bIsTriditionXMP;
			if(IsIDT9FGP310)
			{
				turboData.BCLK	= IDT310_BCLK;
				turboData.Ratio	= cpuMinRatio;
			}
			else if (cpuMaxRatio == 7)
			{
				turboData.Ratio		= cpuMinRatio + 6/iDivisor;
			}
			else
			{
				turboData.Ratio		= cpuMinRatio + cpuMaxRatio;
			}

			if(IsIDT9FGP310)
			{
				minDataBasic.BCLK	= IDT310_BCLK;
			}	
            //turbo
			if (gfxBaseRatio <= 900)
			{
				turboData.GFX = 1350;
			}
			else if (gfxBaseRatio >= 1350)
			{
				turboData.GFX = 1650;
			}
			else
			{
				turboData.GFX = 1600;
			}
			m_quickBoostConfigs.Add(turboData);
			#endregion
		}

		/// <summary>
		/// Refreshes the easy-setup table and writes it back. It then writes the level's BCLK to
		/// all Frequency entries on an IDT 9FGP310 board, or the level's ratio to all core entries
		/// otherwise. Exceptions are rethrown to the caller.
		/// </summary>
		protected override void UpdateNewLevel(QuickBoostLevels newlevel)
		{
			UInt32					iBclk			= 0;
			UInt32					iRatio			= 0;
			UInt32					iXMP			= 0;
			UInt32					iMemory			= 0;
			UInt32					iGFX			= 0;
			bool					bSetRet			= false;

			if (m_ezSetupDatas == null)
				return;

			if (m_overclockAdvancedMgr == null)
				return;

			if (m_tcdConverter == null)
				return;

			try
			{

				if (m_ezSetupDatas.Count == 0)
					RetrieveEasySetupTable(ref m_ezSetupDatas);

				// All five inputs are still 0 at this point, so the table's BCLK, ratio, memory,
				// graphics, DMI and initial voltage entries become 0, and so does XMP, before the
				// table is written back.
				UpdateEasySetupDatas(iBclk, iRatio, iXMP, iMemory, iGFX, ref m_ezSetupDatas);

				UpdateEasySetupTable(ref m_ezSetupDatas);

				// Only the BCLK and the ratio from this lookup are used below. XMP, memory and
				// graphics are not written by this method.
				RetrievePrimaryFrequency(newlevel, out iBclk, out iRatio, out iXMP, out iMemory, out iGFX);
				if(IsIDT9FGP310)
				{
					List<TuningConfigData> tdBclks;

					tdBclks = new List<TuningConfigData>();
					m_overclockAdvancedMgr.GetData(OverClockControlTypes.Frequency, ref tdBclks);
					foreach(var item in tdBclks)
					{
						// A BCLK of 0 means the level has no BCLK of its own, so each entry goes
						// back to its default value.
						if(iBclk == 0)
						{
							item.CurrentValue = item.DefaultValue;
						}	
						else
						{
							item.CurrentValue = iBclk;
						}
					}

					List<SaveTunningConfigData> stcBclks;

					stcBclks = new List<SaveTunningConfigData>();
					m_tcdConverter.ToSaveTunningConfigData(ref tdBclks, ref stcBclks);
					m_overclockAdvancedMgr.SetData(OverClockControlTypes.Frequency, ref stcBclks, out bSetRet);
					

				}
				else
				{
					// Each core entry gets the level's ratio, or its default when the ratio is 0,
					// which is the case for PowerSaving and unrecognized levels.
					List<TuningConfigData> tdRatios;

					tdRatios = new List<TuningConfigData>();
					m_overclockAdvancedMgr.GetData(OverClockControlTypes.Cores, ref tdRatios);

					foreach (TuningConfigData item in tdRatios)
					{
						if(iRatio == 0)
						{
							item.CurrentValue = item.DefaultValue;
						}
						else
						{
							item.CurrentValue = iRatio;
						}
					}
					List<SaveTunningConfigData> stcRatios;

					stcRatios = new List<SaveTunningConfigData>();
					m_tcdConverter.ToSaveTunningConfigData(ref tdRatios, ref stcRatios);

					m_overclockAdvancedMgr.SetData(OverClockControlTypes.Cores, ref stcRatios, out bSetRet);
				}
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Rebuilds the caller's list from the easy-setup table manager, reading seven control
		/// groups one after another. When there is no table manager the list is left empty.
		/// </summary>
		protected override void RetrieveEasySetupTable(ref List<TuningConfigData> pEasySetupDatas)
		{
			// The list is emptied first, so the reads below start from an empty list.
			if (pEasySetupDatas.Count > 0)
				//always clean first
				pEasySetupDatas.Clear();

			if (m_ezSetupTableMgr == null)
				return;

			try
			{
				//bclk	Memory control/common clock options
				m_ezSetupTableMgr.GetData(EasySetupControlTypes.BCLK, ref pEasySetupDatas);
				//dmiSpeed	uncore/System agent control
				m_ezSetupTableMgr.GetData(EasySetupControlTypes.TurboRatio, ref pEasySetupDatas);
				//CPU cache
				m_ezSetupTableMgr.GetData(EasySetupControlTypes.Ratio, ref pEasySetupDatas);
				//gfxRatio  IGPU_GRAPHICS_CONTROL
				m_ezSetupTableMgr.GetData(EasySetupControlTypes.GFX, ref pEasySetupDatas);
				//memoryRatio MEMORY_CONTROL
				m_ezSetupTableMgr.GetData(EasySetupControlTypes.Memory, ref pEasySetupDatas);
				//XMP data	"highest data rate" "Memory profile" "XMP support"
				m_ezSetupTableMgr.GetData(EasySetupControlTypes.XMP, ref pEasySetupDatas);
				//Other voltage and MCH features control
				m_ezSetupTableMgr.GetData(EasySetupControlTypes.Voltage, ref pEasySetupDatas);
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Converts level targets into easy-setup entries, using ApplicationId to choose the rule
		/// for each entry. IDs not listed here keep their current value. An empty list raises
		/// ArgumentException, so callers fill it through RetrieveEasySetupTable first.
		/// </summary>
		protected override void UpdateEasySetupDatas(UInt32 iBclk, UInt32 iRatio, UInt32 iXMP, UInt32 iMemory, UInt32 iGFX, ref List<TuningConfigData> pDestDatas)
		{
			if (pDestDatas.Count == 0)
				throw new ArgumentException();

			foreach (TuningConfigData tdData in pDestDatas)
			{
				switch ((EasySetupTableManagement.EasySetupSettingIDs)tdData.ApplicationId)
				{
					case EasySetupTableManagement.EasySetupSettingIDs.BCLK:
						// Here 0 means leave the entry at its default, so both a zero input and
						// the default value store 0. Any other value becomes a step count: BCLK
						// 10300 with base 10000 and precision 100 stores (10300 - 10000) / 100 =
						// 3.
						if (iBclk == 0 || iBclk == tdData.DefaultValue)
						{
							tdData.CurrentValue = 0;
						}
						else if (tdData.ValueRanges.Count > 0)
						{
							tdData.CurrentValue = (iBclk - tdData.ValueRanges[0].BaseValue) / tdData.ValueRanges[0].Precision;
						}
						break;
					// The DMI speed is reset to 0 on every call.
					case EasySetupTableManagement.EasySetupSettingIDs.DMI_SPEED:
						tdData.CurrentValue = 0;
						break;
					// Every ratio and extreme entry gets the ratio exactly as passed in, so a zero
					// ratio stores 0.
					case EasySetupTableManagement.EasySetupSettingIDs.CPU_MIN_RATIO:
					case EasySetupTableManagement.EasySetupSettingIDs.CPU_MAX_RATIO:
					case EasySetupTableManagement.EasySetupSettingIDs.AI_TWEAK:
					case EasySetupTableManagement.EasySetupSettingIDs.EXTREME_BCLK:
					case EasySetupTableManagement.EasySetupSettingIDs.EXTREME_DRAM:
					case EasySetupTableManagement.EasySetupSettingIDs.EXTREME_IA_CORE:
					case EasySetupTableManagement.EasySetupSettingIDs.EXTREME_CPU_GFX:
					case EasySetupTableManagement.EasySetupSettingIDs.EXTREME_RING:
					case EasySetupTableManagement.EasySetupSettingIDs.EXTREME_RMT:
					case EasySetupTableManagement.EasySetupSettingIDs.EXTREME_MRC_FT:
					case EasySetupTableManagement.EasySetupSettingIDs.EXTREME_SERVER_FASTBOOT:
					case EasySetupTableManagement.EasySetupSettingIDs.EXTREME_OLTPB_LLC1:
					case EasySetupTableManagement.EasySetupSettingIDs.EXTREME_OLTPB_LLC2:
					case EasySetupTableManagement.EasySetupSettingIDs.EXTREME_OLTPB_CORE1:
					case EasySetupTableManagement.EasySetupSettingIDs.EXTREME_OLTPB_CORE2:
					case EasySetupTableManagement.EasySetupSettingIDs.EXTREME_SPECINT_CORE1:
					case EasySetupTableManagement.EasySetupSettingIDs.EXTREME_SPECINT_CORE2:
					case EasySetupTableManagement.EasySetupSettingIDs.EXTREME_SPECINT_FT:
					case EasySetupTableManagement.EasySetupSettingIDs.EXTREME_SPECINT_PRE:
					case EasySetupTableManagement.EasySetupSettingIDs.EXTREME_SPECINT_HIT:
					case EasySetupTableManagement.EasySetupSettingIDs.EXTREME_DECODER:
						tdData.CurrentValue = (iRatio == 0) ? 0 : iRatio;
						break;
					// XMP is copied directly, without the default-value check that memory and
					// graphics get.
					case EasySetupTableManagement.EasySetupSettingIDs.XMP:
						tdData.CurrentValue = iXMP;
						break;
					case EasySetupTableManagement.EasySetupSettingIDs.MEMORY:

						if (iMemory == 0 || iMemory == tdData.DefaultValue)
						{
							tdData.CurrentValue = 0;
						}
						else
						{
							tdData.CurrentValue = iMemory;
						}

						break;
					case EasySetupTableManagement.EasySetupSettingIDs.GRAPHIC:
						if (iGFX == 0 || iGFX == tdData.DefaultValue)
						{
							tdData.CurrentValue = 0;
						}
						else
						{
							tdData.CurrentValue = iGFX;
						}
						break;
					// The initial load-line and voltage entries are reset to 0 on every call.
					case EasySetupTableManagement.EasySetupSettingIDs.INITIAL_LLC:
						tdData.CurrentValue = 0;
						break;
					case EasySetupTableManagement.EasySetupSettingIDs.INITIAL_VCCSA:
						tdData.CurrentValue = 0;
						break;
					case EasySetupTableManagement.EasySetupSettingIDs.INITIAL_VCORE:
						tdData.CurrentValue = 0;
						break;
					case EasySetupTableManagement.EasySetupSettingIDs.INITIAL_VDRAM:
						tdData.CurrentValue = 0;
						break;
					default:
						break;
				}
			}//foreach
		}

		/// <summary>
		/// Ignores the ratio and always reports 2. PrepareQuickBoostDataConfigs divides its fixed
		/// steps of 2, 4 and 6 by this value.
		/// </summary>
		protected override void RetrieveDivisor4CpuRatio(UInt32 cpuRatio, out uint pDivisor)
		{
			pDivisor = 2;
		}

		/// <summary>
		/// Sets the VccIo power-protection voltage for the new level. PowerSaving returns without
		/// any change.
		/// </summary>
		protected override void AutoAdjustQuickBoost_OCP(QuickBoostLevels newLevel)
		{
			int iIndex		= 0;

			if (newLevel == QuickBoostLevels.PowerSaving)
				return;

			if (m_tcdConverter == null)
				return;

			try
			{
				if (m_powerControl == null)
					m_powerControl = new PowerProtectionControl();

				List<TuningConfigData>			tdVccios	= new List<TuningConfigData>();
				ControlConfigDataCollection		ccdcVccIo	= new ControlConfigDataCollection();
				List<SaveTunningConfigData>		stcVccIo	= new List<SaveTunningConfigData>();

				m_powerControl.GetData(PowerProtectionTypes.Voltage ,ref tdVccios);
				m_tcdConverter.ToControlConfigData(ref tdVccios, ref ccdcVccIo);

				// iIndex counts the entries before the VccIo one, so it relies on the converted
				// collection keeping the order of tdVccios.
				foreach (TuningConfigData tdData in tdVccios)
				{
					if ((tdData.ApplicationId == (uint)PowerProtectionApplicationIDs.VccIo) && (tdData.ValueRanges.Count > 0))
					{
						// Level Two selects the last index of the VccIo value ranges. Every other
						// level restores the default index.
						if (newLevel != QuickBoostLevels.Two)
						{
							ccdcVccIo[iIndex].CurrentIndex = ccdcVccIo[iIndex].DefaultIndex;
						}
						else
						{
							ccdcVccIo[iIndex].CurrentIndex = (tdData.ValueRanges.Count - 1);
						}

						break;
					}//if

					iIndex++;
				}//foreach

				// The data is written back even when no VccIo entry was found.
				m_tcdConverter.ToSaveTunningConfigData(ref tdVccios, ref ccdcVccIo, ref stcVccIo);
				m_powerControl.SetData(PowerProtectionTypes.Voltage, ref stcVccIo);
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Fills the shared managers and flags in an order the later steps depend on: the ratio
		/// manager comes before Unlocked, the support check and Check5GStatus, and IsIDT9FGP310
		/// comes before the chipset support check.
		/// </summary>
		private void InitObjects(OverclockBasicControl oOverclockBasicManager, OverclockAdvancedControl oOverclockAdvancedManager)
		{
			SeriesChipsets	chipsetInfo		= SeriesChipsets.Unknow;

			m_ezSetupTableMgr = EasySetupTableManagement.Instance;
			if (oOverclockAdvancedManager != null)
				m_overclockAdvancedMgr = oOverclockAdvancedManager;
			else
				m_overclockAdvancedMgr = new OverclockAdvancedControl(m_ezSetupTableMgr);

			m_cpuRatioMgr = new IntelCpuRatioSkylake(m_ezSetupTableMgr);
			
			m_ezSetupDatas = new List<TuningConfigData>();

			m_tcdConverter = new TuningConfigDataConverter();

			if (oOverclockBasicManager != null)
				m_overclockBasicMgr = oOverclockBasicManager;
			else
				m_overclockBasicMgr = new OverclockBasicControl(m_ezSetupTableMgr);
			
			// FlexRatio 7 marks the processor as Unlocked. CheckSupportStatus below reads
			// FlexRatio as well.
			Unlocked		= (m_cpuRatioMgr.FlexRatio == 7);

			Motherboard.GetSeriesChipsets(ref chipsetInfo);

			// The clock-generator check runs before the chipset check because an unsupported
			// chipset is still accepted when the IDT 9FGP310 is present.
			IsIDT9FGP310	= CheckStatus4IDT9FGP310();
			IsSupport = CheckSupportStatus(chipsetInfo);

			// Check5GStatus reads the first core ratio entry. An empty list throws there, and the
			// constructor's catch then sets IsSupport to false.
			IsOC5G	= Check5GStatus();
		}

		/// <summary>
		/// A Z200 or X299 chipset is supported when FlexRatio is above 2, or when there is no ratio
		/// manager. Any other chipset is supported only with the IDT 9FGP310 clock generator.
		/// </summary>
		private bool CheckSupportStatus(SeriesChipsets chipsetInfo)
		{
			bool bRet = false;

			if ((chipsetInfo == SeriesChipsets.Intel_Z200Series) || (chipsetInfo == SeriesChipsets.Intel_X299Series))
			{
				bRet = true;
			}
			else
			{
				bRet = false;
			}

			if(!bRet)
			{
				if(IsIDT9FGP310)
					bRet = true;

				return bRet;
			}


			if(m_cpuRatioMgr == null)
					return bRet;

			bRet = (m_cpuRatioMgr.FlexRatio > 2);

			return bRet;
		}

		/// <summary>
		/// Only Skylake, Skylake_X, Kaby_Lake and Kaby_Lake_X pass. For any other code name the
		/// constructor stops before initialization.
		/// </summary>
		private bool CheckSupportStatus(IntelCodeNames sourceCpuCodeName)
		{
			bool bRet = false;

			switch (sourceCpuCodeName)
			{
				case IntelCodeNames.Skylake:
				case IntelCodeNames.Skylake_X:
				case IntelCodeNames.Kaby_Lake:
				case IntelCodeNames.Kaby_Lake_X:
					bRet = true;
					break;
				default:
					bRet = false;
					break;
			}

			return bRet;
		}

		private bool Check5GStatus()
		{
			List<TuningConfigData> tdRatios;

			tdRatios = new List<TuningConfigData>();
			m_cpuRatioMgr.GetRatio(ref tdRatios);

			return (tdRatios[0].DefaultValue >= 50);
		}
		
		/// <summary>
		/// Returns the numeric index stored in front of a label in a comma-separated option text,
		/// matching the label without regard to case, or -1 when it cannot be found. Example: for
		/// the text "0=Auto,1=Low,2=High" and the keyword "High", the item "2=high" matches and 2
		/// is returned.
		/// </summary>
		private int FindIndexOfKeyword(string specialText, string keyword)
		{
			int				Ret_Index			= -1;
			int				iIndex				= 0;
			string			strKeyword			= string.Empty;
			string			strContent			= string.Empty;
			string			strIndexPart		= string.Empty;
			string			strIndex			= string.Empty;

			if (string.IsNullOrEmpty(specialText) || string.IsNullOrWhiteSpace(specialText))
				return Ret_Index;

			if(string.IsNullOrEmpty(keyword) || string.IsNullOrWhiteSpace(keyword))
				return Ret_Index;

			strKeyword		= keyword.ToLower();

			List<string>	strContents;

			strContents = new List<string>();

			StringToken.Split(specialText, ",", ref strContents);
			if (strContents.Count == 0)
				return Ret_Index;

			// The first item that contains the keyword wins, so a keyword that is part of a longer
			// label can match that label instead.
			foreach (string item in strContents)
			{
				strContent = item.ToLower();
				if (strContent.IndexOf(strKeyword) != -1)
				{
					strIndexPart = strContent;
					break;
				}
			}

			//make sure get something!
			if (string.IsNullOrEmpty(strIndexPart) || string.IsNullOrWhiteSpace(strIndexPart))
				return Ret_Index;
			
			List<string> strTemps;
			strTemps = new List<string>();
			StringToken.Split(strIndexPart, "=", ref strTemps);

			// Fewer than two pieces, an empty first piece or a first piece that is not an integer
			// all return -1.
			if (strTemps.Count < 2)
				return Ret_Index;

			strIndex = strTemps[0];

			if (string.IsNullOrEmpty(strIndex) || string.IsNullOrWhiteSpace(strIndex))
				return Ret_Index;

			if (Int32.TryParse(strIndex, out iIndex))
				Ret_Index = iIndex;

			return Ret_Index;
		}


		/// <summary>
		/// Reads the vendor ID from the programmable clock device and returns false for any vendor
		/// but IDT. Only then does it read the device number and map it to an IDT model, and it
		/// returns true only for the 9FGP310.
		/// </summary>
		private bool CheckStatus4IDT9FGP310()
		{
			bool							bRet			= false;
			FindProgrammableClockDevice		fpcDevice		= null;
			ClockGeneratorVendors			cgvVendor		= ClockGeneratorVendors.Unknown;
			UInt32							uDeviceNumber;
			IDTClockGeneratorModels			cgmInternalCG		= IDTClockGeneratorModels.Unknown;
			IDTClockGeneratorModelConverter	cgmcConverter	= null;

			fpcDevice		= new FindProgrammableClockDevice();
			fpcDevice.ReadVendorID(out cgvVendor);
			if (cgvVendor != ClockGeneratorVendors.IDT)
			{
				return bRet;
			}

			fpcDevice.ReadDeviceNumber(out uDeviceNumber);
			cgmcConverter = new IDTClockGeneratorModelConverter();
			cgmcConverter.ToEnum(uDeviceNumber, out cgmInternalCG);
			bRet		= (cgmInternalCG == IDTClockGeneratorModels.IDT9FGP310);

			return bRet;
		}

		/// <summary>
		/// Level indexes follow the order built in PrepareQuickBoostDataConfigs. Graphics comes
		/// from the entry of the boosted level that is picked. LowerRange and unknown
		/// levels use index 0 with ratio 0.
		/// </summary>
		protected override void RetrievePrimaryFrequency(QuickBoostLevels level, out uint pBclk, out uint pRatio, out uint pXMP, out uint pMemory, out uint pGFX)
		{
			int					iIndex		= 0;
			UInt32				ddrSource	= 0;

			if (m_quickBoostConfigs.Count == 0)
				PrepareQuickBoostDataConfigs();

			switch (level)
			{
				case QuickBoostLevels.One:
					iIndex = 1;
					break;
				case QuickBoostLevels.Two:
					iIndex = 2;
					break;
				case QuickBoostLevels.Three:
					iIndex = 3;
					break;
				default:
					break;
			}

			if (m_ezSetupDatas.Count == 0)
				RetrieveEasySetupTable(ref m_ezSetupDatas);

			// pXMP takes the current value of the XMP entry, the last one if there are several. It
			// stays 0 when the table has no XMP entry.
			foreach (TuningConfigData tdSource in m_ezSetupDatas)
			{
				if (tdSource.ApplicationId == (uint)EasySetupTableManagement.EasySetupSettingIDs.XMP)
				{
					ddrSource = tdSource.CurrentValue;
				}
			}

			// PowerSaving always reads the baseline entry, and its ratio is forced to 0, so it
			// never gets a boosted ratio.
			if (level == QuickBoostLevels.PowerSaving)
			{
				pBclk = m_quickBoostConfigs[0].BCLK;
			}
			else
			{
				pBclk = m_quickBoostConfigs[iIndex].BCLK;
			}

			// Memory always comes from the baseline entry, whatever the level.
			pMemory =  m_quickBoostConfigs[0].DDR;
			pXMP	= ddrSource;

			pGFX	=	m_quickBoostConfigs[iIndex].GFX;

			if (level == QuickBoostLevels.PowerSaving)
			{
				pRatio = 0;
			}
			else
			{
				pRatio = m_quickBoostConfigs[iIndex].Ratio;
			}
		}

		/// <summary>
		/// Applies a level live, without the easy-setup table, and orders the ratio, BCLK,
		/// load-line and voltage writes by the direction of the change. Both level values are
		/// written to the registry at the end. Exceptions are rethrown to the caller.
		/// </summary>
		protected override void UpdateNewLevel_RealTime(QuickBoostLevels newlevel)
		{
			UInt32						iBclk				= 0;
			UInt32						iRatio				= 0;
			UInt32						iXMP				= 0;
			UInt32						iMemory				= 0;
			UInt32						iGFX				= 0;
			bool						bSetRet				= false;
			QuickBoostLevels			currentLevel		= QuickBoostLevels.Unknow;

			if (m_overclockBasicMgr == null)
				return;

			if (m_registryKeyManager == null)
				return;

			if (m_tcdConverter == null)
				return;

			try
			{
				// Unknow returns at once, without touching hardware or the registry.
				if (newlevel == QuickBoostLevels.Unknow)
					return;

				// Detecting the current level also writes it to the registry.
				RetrieveCurrentLevel(out currentLevel);

				// Entering or leaving PowerSaving first sets the processor ratio to 0. The thread
				// then waits 300 ms before the load line is changed.
				if ((currentLevel == QuickBoostLevels.PowerSaving) || (newlevel == QuickBoostLevels.PowerSaving))
					m_overclockBasicMgr.SetProcessorRatio(0, out bSetRet);

				Thread.Sleep(300);

				AutoAdjustQuickBoost_LoadLine(newlevel);

				RetrievePrimaryFrequency(newlevel, out iBclk, out iRatio, out iXMP, out iMemory, out iGFX);

				List<TuningConfigData> pEasySetupDatas;
				List<SaveTunningConfigData>		tcsEasySetupDatas	= new List<SaveTunningConfigData>();
				pEasySetupDatas	= new List<TuningConfigData>();
				// Only the first Frequency entry is changed, to the level's BCLK or back to its
				// default. An empty list makes this index throw, and the exception reaches the
				// caller.
				m_overclockAdvancedMgr.GetData(OverClockControlTypes.Frequency, ref pEasySetupDatas);
				
				if(iBclk == 0)
				{
					pEasySetupDatas[0].CurrentValue = pEasySetupDatas[0].DefaultValue;
				}	
				else
				{
					pEasySetupDatas[0].CurrentValue = iBclk;
				}

				m_tcdConverter.ToSaveTunningConfigData(ref pEasySetupDatas, ref tcsEasySetupDatas);

				// A nonzero ratio means level One, Two or Three. When the enum value rises, the
				// voltage is adjusted before the new ratio is set. When it falls or stays the
				// same, the ratio is set first and the voltage afterwards. On an IDT 9FGP310 board
				// only the BCLK is written and the voltage is left as it is.
				if(iRatio != 0)
				{
					if (currentLevel < newlevel)
					{
						if(IsIDT9FGP310)
						{
							m_overclockAdvancedMgr.SetData(OverClockControlTypes.Frequency, ref tcsEasySetupDatas, out bSetRet);
						}
						else
						{
							AutoAdjustQuickBoost_Voltage(newlevel);
							m_overclockBasicMgr.SetProcessorRatio(iRatio, out bSetRet);
						}
					}
					else
					{
						if(IsIDT9FGP310)
						{
							m_overclockAdvancedMgr.SetData(OverClockControlTypes.Frequency, ref tcsEasySetupDatas, out bSetRet);
						}
						else
						{
							m_overclockBasicMgr.SetProcessorRatio(iRatio, out bSetRet);
							AutoAdjustQuickBoost_Voltage(newlevel);
						}
					}
				}
				else
				{
					// A zero ratio, as for Default or PowerSaving, writes whole core entries
					// instead. Levels above Default get each entry's active value and the others
					// get its default. The voltage adjustment comes after the write when the level
					// rises and before it otherwise.
					List<TuningConfigData> tdEasySetupDatas;
					List<SaveTunningConfigData> stcEasySetupDatas;

					tdEasySetupDatas		= new List<TuningConfigData>();
					stcEasySetupDatas		= new List<SaveTunningConfigData>();

					m_overclockAdvancedMgr.GetData(OverClockControlTypes.Cores, ref tdEasySetupDatas);

					foreach (TuningConfigData tdData in tdEasySetupDatas)
					{
						if (newlevel > QuickBoostLevels.Default)
						{
							tdData.CurrentValue = tdData.ActiveValue;
						}
						else
						{
							tdData.CurrentValue = tdData.DefaultValue;
						}
					}
					m_tcdConverter.ToSaveTunningConfigData(ref tdEasySetupDatas, ref stcEasySetupDatas);

					if (currentLevel < newlevel)
					{
						if(IsIDT9FGP310)
						{
							m_overclockAdvancedMgr.SetData(OverClockControlTypes.Frequency, ref tcsEasySetupDatas, out bSetRet);
						}
						else
						{
							m_overclockAdvancedMgr.SetData(OverClockControlTypes.Cores, ref stcEasySetupDatas, out bSetRet);
						}
						AutoAdjustQuickBoost_Voltage(newlevel);
					}
					else
					{
						AutoAdjustQuickBoost_Voltage(newlevel);
						if(IsIDT9FGP310)
						{
							m_overclockAdvancedMgr.SetData(OverClockControlTypes.Frequency, ref tcsEasySetupDatas, out bSetRet);
						}
						else
						{
							m_overclockAdvancedMgr.SetData(OverClockControlTypes.Cores, ref stcEasySetupDatas, out bSetRet);
						}
					}
				}

				// Both the current and the requested level registry values are set to the new
				// level once all the writes have been issued.
				m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, REG_QB_CURRENT_LEVEL, (UInt32)newlevel);
				m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, REG_QB_NEW_LEVEL, (UInt32)newlevel);
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Selects a CPU load-line calibration index for the new level and writes the
		/// power-protection voltage data back. Levels above Default prefer the option labelled
		/// High. Default and lower levels keep the default index, except on a processor flagged
		/// IsOC5G, which prefers the option labelled Low. When no label is found, an entry with
		/// more than three value ranges takes Parameters.Count - 3 and any other entry takes index
		/// 0.
		/// </summary>
		private void AutoAdjustQuickBoost_LoadLine(QuickBoostLevels newLevel)
		{
			int					iIndex			= 0;
			int					iValiedIndex	= 0;

			if (m_tcdConverter == null)
				return;

			try
			{
				if (m_powerControl == null)
					m_powerControl = new PowerProtectionControl();

				List<TuningConfigData>			tdLoadLines				= new List<TuningConfigData>();
				ControlConfigDataCollection		ccdcLoadLines			= new ControlConfigDataCollection();
				List<SaveTunningConfigData>		scdcSaveLoadLines		= new List<SaveTunningConfigData>();

				m_powerControl.GetData(PowerProtectionTypes.Voltage, ref tdLoadLines);
				if (tdLoadLines.Count == 0)
					return;

				m_tcdConverter.ToControlConfigData(ref tdLoadLines, ref ccdcLoadLines);
				if (ccdcLoadLines.Count == 0)
					return;

				foreach (TuningConfigData tdData in tdLoadLines)
				{
					if (tdData.ApplicationId == (UInt32)PowerProtectionApplicationIDs.CPU_LoadLine_Calibration && (tdData.ValueRanges.Count > 0))
					{
						if (newLevel <= QuickBoostLevels.Default)
						{
							if(IsOC5G)
							{
								iValiedIndex		= FindIndexOfKeyword(tdData.SpecialString, "Low");
								if (iValiedIndex >= 0)
								{
									ccdcLoadLines[iIndex].CurrentIndex = iValiedIndex;
									break;
								}
								if (tdData.ValueRanges.Count > 3)
								{
									ccdcLoadLines[iIndex].CurrentIndex = (ccdcLoadLines[iIndex].Parameters.Count - 3);
									break;
								}
								ccdcLoadLines[iIndex].CurrentIndex = 0;
								break;
							}
							ccdcLoadLines[iIndex].CurrentIndex = ccdcLoadLines[iIndex].DefaultIndex;
						}
						else
						{
							iValiedIndex		= FindIndexOfKeyword(tdData.SpecialString, "High");
							if (iValiedIndex >= 0)
							{
								ccdcLoadLines[iIndex].CurrentIndex = iValiedIndex;
								break;
							}
							if (tdData.ValueRanges.Count > 3)
							{
								ccdcLoadLines[iIndex].CurrentIndex = (ccdcLoadLines[iIndex].Parameters.Count - 3);
								break;
							}
							ccdcLoadLines[iIndex].CurrentIndex = 0;
						}
						break;
					}//if

					// iIndex tracks the position of the load-line entry so the same position can
					// be used in the converted collection.
					iIndex++;
				}//foreach

				// The data is written back even when no load-line entry was found.
				m_tcdConverter.ToSaveTunningConfigData(ref tdLoadLines, ref ccdcLoadLines, ref scdcSaveLoadLines);
				m_powerControl.SetData(PowerProtectionTypes.Voltage, ref scdcSaveLoadLines);
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Reads the basic voltage configuration and resets CPU VCore and external voltage to their
		/// defaults for Default and PowerSaving. When such a voltage is at or above its default, it
		/// moves the first DVID entry after it to the index RetrieveCPUDVID gives, then saves the
		/// configuration.
		/// </summary>
		protected override void AutoAdjustQuickBoost_Voltage(QuickBoostLevels pLevel)
		{
			List<TuningConfigData>			tcdVoltages;
			ControlConfigDataCollection		voltConfigs;
			List<SaveTunningConfigData>		stcVoltages;
			bool							isOffsetMode	= false;

			if (m_overclockBasicMgr == null)
				return;

			if (m_tcdConverter == null)
				return;

			tcdVoltages = new List<TuningConfigData>();
			voltConfigs = new ControlConfigDataCollection();

			try
			{
				m_overclockBasicMgr.GetVoltageConfig(ref tcdVoltages);
				if (tcdVoltages.Count == 0)
					return;

				m_tcdConverter.ToControlConfigData(ref tcdVoltages, ref voltConfigs);
				if (voltConfigs.Count == 0)
					return;

				// tcdVoltages and voltConfigs share one index, so both must hold the same entries
				// in the same order.
				for (int i = 0; i < voltConfigs.Count; i++)
				{
					if (tcdVoltages[i].ApplicationId == (uint)OverClockerApplicationIDs.CPUVCore || 
						(tcdVoltages[i].ApplicationId == (uint)OverClockerApplicationIDs.CPU_Ext_Voltage))
					{
						// isOffsetMode carries over from one iteration to the next, so it applies
						// only to DVID entries that come after a VCore or external voltage entry
						// in the list.
						if (tcdVoltages[i].CurrentValue < tcdVoltages[i].DefaultValue)
						{
							isOffsetMode = false;
						}
						else
						{
							isOffsetMode = true;
						}
					
						if (pLevel == QuickBoostLevels.Default || pLevel == QuickBoostLevels.PowerSaving)
						{
							tcdVoltages[i].CurrentValue = tcdVoltages[i].DefaultValue;
						}
					}

					if (isOffsetMode)
					{
						if( (tcdVoltages[i].ApplicationId == (uint)OverClockerApplicationIDs.CPUVDIF) ||
						(tcdVoltages[i].ApplicationId == (uint)OverClockerApplicationIDs.CPU_Ext_DVID) )
						{
							int iindex = 0 ;
							TuningConfigData tdVoltage;
							ControlConfigData ccdVoltage;

							tdVoltage = tcdVoltages[i];
							ccdVoltage = voltConfigs[i];
							RetrieveCPUDVID(pLevel, ref tdVoltage, ref ccdVoltage, out iindex);

							// Only the first matching DVID entry is changed, and it is marked
							// editable along with its new index.
							voltConfigs[i].CurrentIndex = iindex;
							voltConfigs[i].IsEditable = true;

							break;
						}
					}
				}//for

				stcVoltages = new List<SaveTunningConfigData>();
				m_tcdConverter.ToSaveTunningConfigData(ref tcdVoltages, ref voltConfigs, ref stcVoltages);
				if (stcVoltages.Count == 0)
					return;

				m_overclockBasicMgr.SetVoltageConfig(ref stcVoltages);

				tcdVoltages.Clear();
				voltConfigs.Clear();
				stcVoltages.Clear();
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Classifies the current load-line calibration index. The default index gives Default. An
		/// entry with more than three ranges gives PowerSaving at Parameters.Count - 3, the index
		/// AutoAdjustQuickBoost_LoadLine falls back to. An entry with three ranges or fewer gives
		/// PowerSaving at its last parameter. Anything else, a missing entry or an exception gives
		/// Unknow.
		/// </summary>
		private void Check_CPULoadLine_Level(out QuickBoostLevels pLevel)
		{
			List<TuningConfigData>			tcdPowerProtectionDatas		= null;
			ControlConfigDataCollection		ccdcPowerProtectionConfigs	= null;
			int								loadLineIndex				= 0;
			int								loadLineIndex2				= 0;

			pLevel = QuickBoostLevels.Unknow;

			if (m_tcdConverter == null)
				return;

			try
			{
				if (m_powerControl == null)
					m_powerControl = new PowerProtectionControl();

				tcdPowerProtectionDatas = new List<TuningConfigData>();
				m_powerControl.GetData(PowerProtectionTypes.Voltage, ref tcdPowerProtectionDatas);
				if (tcdPowerProtectionDatas.Count == 0)
					return;

				ccdcPowerProtectionConfigs = new ControlConfigDataCollection();
				m_tcdConverter.ToControlConfigData(ref tcdPowerProtectionDatas, ref ccdcPowerProtectionConfigs);
				if (ccdcPowerProtectionConfigs.Count == 0)
					return;

				// The entry is located separately in the tuning list and in the converted
				// collection, and each index is used only with its own list.
				loadLineIndex = FindData.IndexOf((int)PowerProtectionApplicationIDs.CPU_LoadLine_Calibration, ref tcdPowerProtectionDatas);
				if (loadLineIndex < 0)
					return;

				if (tcdPowerProtectionDatas[loadLineIndex].ValueRanges.Count == 0)
					return;

				loadLineIndex2 = FindData.IndexOf((int)PowerProtectionApplicationIDs.CPU_LoadLine_Calibration, ref ccdcPowerProtectionConfigs);
				if (loadLineIndex2 < 0)
					return;

				if (ccdcPowerProtectionConfigs[loadLineIndex2].Parameters.Count == 0)
					return;

				if (ccdcPowerProtectionConfigs[loadLineIndex2].CurrentIndex == ccdcPowerProtectionConfigs[loadLineIndex2].DefaultIndex)
				{
					pLevel = QuickBoostLevels.Default;
				}
				else if (((tcdPowerProtectionDatas[loadLineIndex].ValueRanges.Count > 3) &&
						(ccdcPowerProtectionConfigs[loadLineIndex2].CurrentIndex == (ccdcPowerProtectionConfigs[loadLineIndex2].Parameters.Count - 3)))
						||
						((tcdPowerProtectionDatas[loadLineIndex].ValueRanges.Count <= 3) &&
						(ccdcPowerProtectionConfigs[loadLineIndex2].CurrentIndex  == (ccdcPowerProtectionConfigs[loadLineIndex2].Parameters.Count - 1))))
				{
					pLevel = QuickBoostLevels.PowerSaving;
				}
				else
				{
					pLevel = QuickBoostLevels.Unknow;
				}
			}
			catch
			{
				pLevel = QuickBoostLevels.Unknow;
			}
		}

		/// <summary>
		/// Classifies the first CPU VDIF entry by its distance from the default value, scaled by
		/// the range precision. An entry without ranges or with zero precision leaves Unknow.
		/// </summary>
		private void Check_DVID_Level(out QuickBoostLevels pLevel)
		{
			List<TuningConfigData>		tdVoltConfigs;
			double						dNonPrecisionV					= 0.12;
			double						dPrecisonV						= 0.1;
			int							iNonPrecisionV					= 0;
			int							iPrecisonV						= 0;

			pLevel = QuickBoostLevels.Unknow;
			if (m_overclockBasicMgr == null)
				return;

			try
			{
				tdVoltConfigs = new List<TuningConfigData>();
				m_overclockBasicMgr.GetVoltageConfig(ref tdVoltConfigs);
				if (tdVoltConfigs.Count == 0)
					return;

				foreach (TuningConfigData tdData in tdVoltConfigs)
				{
					if (tdData.ApplicationId == (UInt32)OverClockerApplicationIDs.CPUVDIF)
					{
						if (tdData.ValueRanges.Count == 0 || tdData.ValueRanges[0].Precision == 0)
							break;

						// Example: precision 1000 gives offsets 120 and 100, so with a default of
						// 1200 the value 1080 reads as PowerSaving and 1300 as Two. Any other
						// value stays Unknow.
						iNonPrecisionV	= (Int32)Math.Round(dNonPrecisionV * tdData.ValueRanges[0].Precision);
						iPrecisonV		= (Int32)Math.Round(dPrecisonV * tdData.ValueRanges[0].Precision);

						if (tdData.CurrentValue == tdData.DefaultValue)
						{
							pLevel = QuickBoostLevels.Default;
						}
						else if (tdData.CurrentValue == (tdData.DefaultValue - iNonPrecisionV))
						{
							pLevel = QuickBoostLevels.PowerSaving;
						}
						else if (tdData.CurrentValue == (tdData.DefaultValue + iPrecisonV))
						{
							pLevel = QuickBoostLevels.Two;
						}

						break;
					}
				}
			}
			catch
			{
				pLevel = QuickBoostLevels.Unknow;
			}
		}

		/// <summary>
		/// Same scheme as Check_DVID_Level but applied to the graphics VCore entry, with one offset
		/// of 0.13 times the precision. It can only report Default or PowerSaving.
		/// </summary>
		private void Check_VAXGDVID_Level(out QuickBoostLevels pLevel)
		{
			List<TuningConfigData>		tdVoltConfigs;
			double						dNonPrecisionV					= 0.13;
			int							iNonPrecisionV					= 0;

			pLevel = QuickBoostLevels.Unknow;
			if (m_overclockBasicMgr == null)
				return;

			try
			{
				tdVoltConfigs = new List<TuningConfigData>();
				m_overclockBasicMgr.GetVoltageConfig(ref tdVoltConfigs);
				if (tdVoltConfigs.Count == 0)
					return;

				foreach (TuningConfigData tdData in tdVoltConfigs)
				{
					//GA_XG_DVID
					if (tdData.ApplicationId == (UInt32)OverClockerApplicationIDs.GraphicVCore)
					{
						if (tdData.ValueRanges.Count == 0 || tdData.ValueRanges[0].Precision == 0)
							break;

						iNonPrecisionV	= (Int32)Math.Round(dNonPrecisionV * tdData.ValueRanges[0].Precision);

						if (tdData.CurrentValue == tdData.DefaultValue)
						{
							pLevel = QuickBoostLevels.Default;
						}
						else if (tdData.CurrentValue == (tdData.DefaultValue - iNonPrecisionV))
						{
							pLevel = QuickBoostLevels.PowerSaving;
						}

						break;
					}
				}
			}
			catch
			{
				pLevel = QuickBoostLevels.Unknow;
			}
		}

		/// <summary>
		/// Returns a control index offset from the default by 0.1 times the precision, divided by
		/// the increment and truncated. PowerSaving moves down, Default keeps the default index,
		/// and every other level moves up. Example: precision 1000 and increment 5 give an offset
		/// of 20. Missing ranges, a zero precision or increment, or no advanced manager return 0.
		/// </summary>
		private void RetrieveVCore(QuickBoostLevels targetLevel, ref TuningConfigData targetConfig, ref ControlConfigData targetControlConfig, out int newIndex)
		{
			newIndex			=	0;
			if (m_overclockAdvancedMgr == null)
				return;
			if (targetConfig.ValueRanges.Count == 0)
				return;
			if (targetConfig.ValueRanges[0].Precision == 0)
				return;
			if (targetConfig.ValueRanges[0].Increment == 0)
				return;
			double dPrecision = 0.0;

			try
			{

				dPrecision = 0.1;
				dPrecision *= (targetConfig.ValueRanges[0].Precision);

				if (targetLevel == QuickBoostLevels.Default)
				{
					newIndex = targetControlConfig.DefaultIndex;
				}
				else if (targetLevel == QuickBoostLevels.PowerSaving)
				{
					newIndex = targetControlConfig.DefaultIndex - (int)(dPrecision / targetConfig.ValueRanges[0].Increment);
				}
				else
				{
					newIndex = targetControlConfig.DefaultIndex + (int)(dPrecision / targetConfig.ValueRanges[0].Increment);
				}
			}
			catch
			{
				newIndex = 0;
			}
		}

		/// <summary>
		/// Returns the default index for every level except PowerSaving, which moves down by
		/// round(0.07 × precision) divided by the increment. Example: precision 1000 and increment
		/// 5 give 70 / 5 = 14 steps. Level Two computes a 0.1 factor, but only PowerSaving uses the
		/// offset, so Two also gets the default index.
		/// </summary>
		private void RetrieveCPUDVID(QuickBoostLevels targetLevel, ref TuningConfigData targetConfig, ref ControlConfigData targetControlConfig, out int newIndex)
		{
			newIndex			=	0;

			if (targetConfig.ValueRanges.Count == 0)
				return;
			if (targetConfig.ValueRanges[0].Precision == 0)
				return;
			if (targetConfig.ValueRanges[0].Increment == 0)
				return;

			double		dPrecision		= 0.07;
			int			iPrecision		= 0;

			try
			{
				if (targetLevel == QuickBoostLevels.Two)
				{
					dPrecision = 0.1;
				}

				iPrecision = (int)Math.Round(dPrecision * targetConfig.ValueRanges[0].Precision) / (int)targetConfig.ValueRanges[0].Increment;

				if (targetLevel == QuickBoostLevels.PowerSaving)
				{
					newIndex = targetControlConfig.DefaultIndex - iPrecision;
				}
				else
				{
					newIndex = targetControlConfig.DefaultIndex;
				}
			}
			catch
			{
				newIndex = 0;
			}
		}
		/// <summary>
		/// Same as RetrieveCPUDVID with a factor of 0.13. Example: precision 1000 and increment 5
		/// give 130 / 5 = 26 steps below the default index for PowerSaving, and the default index
		/// for every other level.
		/// </summary>
		private void RetrieveGAXGDVID(QuickBoostLevels targetLevel, ref TuningConfigData targetConfig, ref ControlConfigData targetControlConfig, out int newIndex)
		{
			newIndex			=	0;

			if (targetConfig.ValueRanges.Count == 0)
				return;
			if (targetConfig.ValueRanges[0].Precision == 0)
				return;
			if (targetConfig.ValueRanges[0].Increment == 0)
				return;

			double		dPrecision		= 0.13;
			int			iPrecision		= 0;
			try
			{

				iPrecision = (int)Math.Round(dPrecision * targetConfig.ValueRanges[0].Precision) / (int)targetConfig.ValueRanges[0].Increment;

				if (targetLevel == QuickBoostLevels.PowerSaving)
				{
					newIndex = targetControlConfig.DefaultIndex - iPrecision;
				}
				else
				{
					newIndex = targetControlConfig.DefaultIndex;
				}
			}
			catch
			{
				newIndex = 0;
			}
		}

		#endregion
	}
}
