/*
 * Detects the processor vendor and family once, under a named system mutex, and builds the
 * matching hardware managers: core ratio, CPU voltage, general voltage, integrated clock
 * controller, integrated graphics and dynamic memory clock. GetData routes a control type to a
 * Retrieve method, which clears the caller's list and fills it with TuningConfigData. SetData
 * routes SaveTunningConfigData lists to Update methods that write through those managers or the
 * easy setup table. The mixed-list SetData splits entries by type into copies and applies them in
 * a fixed order: frequency, uncore, power, voltage and core ratios, then graphics. It then copies
 * the resulting CurrentValue back by application id, with reboot requests from each step combined
 * into one bRebootSystem flag.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;


using Norrano.SystemManagement;
using Norrano.Processor;
using Norrano.Processor.Amd;
using Norrano.Processor.Intel;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock;
using Norrano.VeldeNo.Mainboard.Amd;
using Norrano.VeldeNo.Overclock.Verification.Intel;
using Norrano.VeldeNo.Overclock.PowerManagement.Voltage;
using Norrano.VeldeNo.Processor;
using Norrano.VeldeNo.Processor.Amd;
using Norrano.VeldeNo.Processor.Amd.Graphics;
using Norrano.VeldeNo.Processor.Amd.IntegratedClockController;
using Norrano.VeldeNo.Processor.Amd.Ratio;
using Norrano.VeldeNo.Processor.Intel.Graphics;
using Norrano.VeldeNo.Processor.Intel.IntegratedClockController.ICCProxy;
using Norrano.VeldeNo.Processor.Intel.Ratio;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.Processor.Intel.Voltage;
using Norrano.VeldeNo.Processor.Intel.Memory;
using Norrano.VeldeNo.Processor.Intel.IntegratedClockController.HECI;

namespace Norrano.VeldeNo.Overclock
{
	/// <summary>
	/// Every GetData and SetData entry point applies nothing while IsSupported is false. The
	/// managers below are chosen in the constructor and then reused by every call.
	/// </summary>
	[Serializable]
	public class OverclockAdvancedControl : Common.Overclock.IOverclockAdvancedControl, Common.Overclock.IOverclockAdvancedControlEx
	{
		#region const members variable declaration

		/// <summary>
		/// Application ids that are compared against ApplicationId on incoming and outgoing
		/// entries; they identify which setting an entry carries.
		/// </summary>
		const byte APPID_CPU_BCLK								= 1;
		const byte APPID_CPU_RATIO								= 2;
		/// <summary>
		/// On Intel, UpdateCoresData uses APPID_CPU_RATIO and APPID_CPU_22C as the lower and upper
		/// bounds of its id range, so the per-core ids between them are matched by range rather
		/// than one by one.
		/// </summary>
		const byte APPID_CPU_1C									= 3;
		const byte APPID_CPU_6C									= 8;
		const byte APPID_DDR_RATIO								= 9;
		const byte APPID_DDR_XMP								= 10;
		const byte APPID_GFX_RATIO								= 11;
		/// <summary>
		/// Declared as int rather than byte because 4354 does not fit in a byte (0 to 255).
		/// </summary>
		const int APPID_GFX_VOLTAGE								= 4354;
		const byte APPID_CPU_7C									= 28;
		const byte APPID_CPU_8C									= 29;
		const byte APPID_CPU_9C									= 39;
		const byte APPID_CPU_10C								= 40;
		const byte APPID_CPU_11C								= 41;
		const byte APPID_CPU_12C								= 42;
		const byte APPID_CPU_13C								= 43;
		const byte APPID_CPU_14C								= 44;
		const byte APPID_CPU_15C								= 45;
		const byte APPID_CPU_16C								= 46;
		const byte APPID_CPU_17C								= 47;
		const byte APPID_CPU_18C								= 48;
		const byte APPID_CPU_19C								= 49;
		const byte APPID_CPU_20C								= 50;
		const byte APPID_CPU_21C								= 51;
		const byte APPID_CPU_22C								= 52;
		/// <summary>
		/// Looked up by UpdateMemoryData and UpdateMemoryRealtimeMode to find the dynamic memory
		/// clock entry.
		/// </summary>
		const byte APPID_DDR_REALTIME_MODE						= 160;
		/// <summary>
		/// Together with VAL_IDX_OC_START_PROFILE this bounds the profile index that
		/// RetrieveProfileFilePath accepts, so only 1 and 2 pass its check.
		/// </summary>
		const int VAL_MAX_OC_PROFILE						= 2;
		const int VAL_IDX_OC_UNKNOW_PROFILE				= 0;
		const int VAL_IDX_OC_START_PROFILE					= 1;

		/// <summary>
		/// Parts of the profile path: &lt;working directory&gt;/Profile/ocProfile&lt;index&gt;.xml.
		/// </summary>
		const string STR_PROFILE_FOLDER_NAME				= "Profile";
		const string STR_OC_PROFILE_EXTENSION_NAME			= "xml";
		const string STR_OC_PROFILE_PREFIX_NAME				= "ocProfile";

		#endregion

		#region private member variable declaration
		/// <summary>
		/// Assigned subclass instances for many Intel families; it stays null on AMD, so power,
		/// per-core voltage and the Intel-specific voltage steps do nothing there.
		/// </summary>
		private IntelCpuVoltageHaswell m_cpuVoltageMgr;
		/// <summary>
		/// Code name cached by InitIntelObjects; the per-core methods read this field, while the
		/// other methods decode ProcessorSignature again on each call.
		/// </summary>
		private IntelCodeNames IntelCodeName;

		/// <summary>
		/// Shared VoltageGeneralManagement instance; InitIntelObjects also requires its IsSupported
		/// before it reads base clock ranges.
		/// </summary>
		private VoltageGeneralManagement m_voltageMgr;
		/// <summary>
		/// Either the table passed to the constructor or the shared EasySetupTableManagement
		/// instance; it serves as the read and write path for memory ratio, XMP, base clock and
		/// Intel graphics entries.
		/// </summary>
		private EasySetupTableManagement m_easySetupTableMgr;
		/// <summary>
		/// Family-specific ratio manager; it stays null when no branch assigns it, for example
		/// SummitRidge or an unlisted Intel family, and the ratio retrievals then return an empty
		/// list.
		/// </summary>
		private CpuRatio m_cpuRatioMgr;
		/// <summary>
		/// Integrated clock controller used for base clock reads and writes; on AMD, InitIccObject
		/// can create it later if construction left it null.
		/// </summary>
		private IccBase m_iccMgr;
		/// <summary>
		/// Ranges filled by GetBaseClock during initialization; the frequency methods read fresh
		/// ranges into locals instead.
		/// </summary>
		private IccBaseClockRanges m_iccclkRanges;

		/// <summary>
		/// Integrated graphics manager; it stays null for families without one, and the graphics
		/// retrieval then returns an empty list.
		/// </summary>
		private IntegratedGPU m_internalGpuMgr = null;

		// Dynamic Memory Clock
		private IDynamicMemoryClock m_dynamicMemoryClockManager = null;

		/// <summary>
		/// Cleared only for StormPeak on sTRX50; when false, RetrieveMemoryData leaves out the XMP
		/// entry.
		/// </summary>
		private bool m_bXMPSupported = true;
		#endregion
		#region constructor, destructor

		/// <summary>
		/// Delegates with null, so the constructor falls back to the shared setup table instance.
		/// </summary>
		public OverclockAdvancedControl()
			: this(null)
		{
		}

		/// <summary>
		/// Holds the named mutex while detecting the processor and building managers, so
		/// construction is serialized with other holders of the same name. Any exception or an
		/// unknown vendor leaves IsSupported false.
		/// </summary>
		public OverclockAdvancedControl(EasySetupTableManagement oEasySetupTableManager)
        {
            // Initial values only; GetProcessorManufacturerByPreparation overwrites both before
            // they are used.
            ProcessorVendors cpuVendor = ProcessorVendors.Intel;
            uint processorSignature = 0x0;
			bool bInitialiseProcessorInfoFailure = false;
			bool bSigTerm = false;
			Mutex mtxOc = null;
			bool bInitiallyOwned = false;

			// Start unsupported and read-only, so an early failure leaves the object inert.
			IsSupported = false;
			IsIccReadOnly = true;
			MutexName = "VeldeNoOverclock";
			m_bXMPSupported = true;
			try
			{
				// Creates the mutex or opens an existing one, not initially owned; bSigTerm
				// receives whether this call created it.
				mtxOc = new Mutex(bInitiallyOwned, MutexName, out bSigTerm);
				// bInitiallyOwned is false, so this test is always true and WaitOne always runs,
				// blocking until any other holder releases the mutex.
				if (!(bInitiallyOwned && bSigTerm))
				{
					mtxOc.WaitOne();
				}
				// Vendor and signature are stored in the protected properties, which later methods
				// decode into code names and socket types.
				ProcessorInterpretor.GetProcessorManufacturerByPreparation(out cpuVendor, out processorSignature);
				ProcessorVendor = cpuVendor;
				ProcessorSignature = processorSignature;

				// A null table argument selects the shared instance, so the parameterless
				// constructor and a null argument behave alike.
				if (oEasySetupTableManager == null)
				{
					m_easySetupTableMgr = EasySetupTableManagement.Instance;
				}
				else
				{
					m_easySetupTableMgr = oEasySetupTableManager;
				}

				// Only Intel and AMD have initializers; any other vendor counts as a failure and
				// IsSupported stays false.
				switch (cpuVendor)
				{
					case ProcessorVendors.Intel:
						InitIntelObjects(processorSignature);
						break;

					case ProcessorVendors.Amd:
						InitAmdObjects(processorSignature);
						break;
					default:
						bInitialiseProcessorInfoFailure = true;
						break;
				}
			}
			catch
			{
				bInitialiseProcessorInfoFailure = true;
			}
			finally
			{
				// Runs on success and failure alike, so the mutex acquired by WaitOne is released
				// and its handle closed before the constructor returns.
				if (mtxOc != null)
				{
					mtxOc.ReleaseMutex();
					mtxOc.Close();
					mtxOc = null;
				}
			}

			if (bInitialiseProcessorInfoFailure)
			{
				return;
			}

			IsSupported = true;

		}
		#endregion
		#region Public Properties

		/// <summary>
		/// Name of the system mutex taken during construction.
		/// </summary>
		public string MutexName { get; protected set; }

		/// <summary>
		/// PropOCAvailable
		/// Check System IsSupport OC Funtonality
		/// </summary>
		public bool IsSupported { get; protected set; }

		public bool IsIccReadOnly { get; protected set; }

		// IOverclockAdvancedControl asks for these too; this control sets neither (Pentium K and automatic
		// QuickBoost are the older OverclockControl's).
		public bool IsAutoQuickBoost { get; protected set; }

		public bool IsPentiumK { get; protected set; }


		#endregion

		#region Interface Implementation Of IOverclockAdvancedControl,
		/// <summary>
		/// Each Retrieve method clears the caller's list before filling it, so the list holds only
		/// the requested category afterwards. A control type with no case throws
		/// IndexOutOfRangeException, which the catch passes on unchanged.
		/// </summary>
		public void GetData(OverClockControlTypes controlType, ref List<TuningConfigData> pTunningConfigDatas)
		{
			if (!IsSupported)
			{
				return;
			}

			try
			{
				switch (controlType)
				{
					case OverClockControlTypes.Memory:
						RetrieveMemoryData(ref pTunningConfigDatas);
						break;
					case OverClockControlTypes.Cores:
						RetrieveCpuRatioData(ref pTunningConfigDatas);
						break;
					case OverClockControlTypes.Frequency:
						RetrieveFrequencyData(ref pTunningConfigDatas);
						break;
					case OverClockControlTypes.Graphic:
						RetrieveGraphicData(ref pTunningConfigDatas);
						break;
					case OverClockControlTypes.Voltage:
						RetrieveVoltageData(ref pTunningConfigDatas);
						break;
					case OverClockControlTypes.Power:
						RetrievePowerData(ref pTunningConfigDatas);
						break;
					case OverClockControlTypes.UnCore:
						RetrieveUncoreData(ref pTunningConfigDatas);
						break;
					case OverClockControlTypes.PerCoersRatio:
						RetrievePerCoreData(ref pTunningConfigDatas);
						break;
					case OverClockControlTypes.PerCoersVoltage:
						RetrievePerCoresVoltageData(ref pTunningConfigDatas);
						break;
					default:
						throw new IndexOutOfRangeException();
				}
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Only Memory, Cores and Frequency can set bRebootSystem; the other categories always
		/// report false. UnCore and any unlisted type have no case here, so they do nothing and
		/// throw nothing, unlike GetData.
		/// </summary>
		public void SetData(OverClockControlTypes controlType, ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
		{
			bRebootSystem = false;
			if (!IsSupported)
			{
				return;
			}
			try
			{
				switch (controlType)
				{
					case OverClockControlTypes.Memory:
						UpdateMemoryData(ref pSaveTunningConfigDatas, out bRebootSystem);
						break;
					case OverClockControlTypes.Cores:
						UpdateCoresData(ref pSaveTunningConfigDatas, out bRebootSystem);
						break;
					case OverClockControlTypes.Frequency:
						UpdateFrequencyData(ref pSaveTunningConfigDatas, out bRebootSystem);
						break;
					case OverClockControlTypes.Graphic:
						UpdateGraphicRatioData(ref pSaveTunningConfigDatas);
						break;
					case OverClockControlTypes.Voltage:
						UpdateVoltageData(ref pSaveTunningConfigDatas);
						break;
					case OverClockControlTypes.Power:
						UpdatePowerData(ref pSaveTunningConfigDatas);
						break;
					case OverClockControlTypes.PerCoersRatio:
						UpdatePerCoresRatioData(ref pSaveTunningConfigDatas);
						break;
					case OverClockControlTypes.PerCoersVoltage:
						UpdatePerCoresVoltageData(ref pSaveTunningConfigDatas);
						break;
				}
			}
			catch
			{
				throw;
			}

		}

		/// <summary>
		/// Set Data For Export Config Wizard
		/// </summary>
		/// <param name="pVoltageConfigDatas"></param>
		/// <param name="pCoreConfigDatas"></param>
		/// <param name="pFrequencyConfigDatas"></param>
		/// <param name="pGraphicConfigDatas"></param>
		public void SetData(ref List<SaveTunningConfigData> pVoltageConfigDatas, ref List<SaveTunningConfigData> pCoreConfigDatas, ref List<SaveTunningConfigData> pFrequencyConfigDatas, ref List<SaveTunningConfigData> pGraphicConfigDatas, out bool bRebootSystem)
		{
			// An empty power list fails the Count check in the six-list overload, so no power step
			// runs.
			List<SaveTunningConfigData> pPowerConfigDatas = new List<SaveTunningConfigData>();
			SetData(ref pVoltageConfigDatas, ref pCoreConfigDatas, ref pFrequencyConfigDatas, ref pGraphicConfigDatas, ref pPowerConfigDatas, out bRebootSystem);
		}

		/// <summary>
		/// Set Data For Export Config Wizard
		/// </summary>
		/// <param name="pVoltageConfigDatas"></param>
		/// <param name="pCoreConfigDatas"></param>
		/// <param name="pFrequencyConfigDatas"></param>
		/// <param name="pGraphicConfigDatas"></param>
		/// <param name="pPowerConfigDatas"></param>
		public void SetData(ref List<SaveTunningConfigData> pVoltageConfigDatas, ref List<SaveTunningConfigData> pCoreConfigDatas, ref List<SaveTunningConfigData> pFrequencyConfigDatas, ref List<SaveTunningConfigData> pGraphicConfigDatas, ref List<SaveTunningConfigData> pPowerConfigDatas, out bool bRebootSystem)
		{
			// Likewise, an empty uncore list skips the uncore step.
			List<SaveTunningConfigData> pUncoreConfigDatas = new List<SaveTunningConfigData>();
			SetData(ref  pVoltageConfigDatas, ref pCoreConfigDatas, ref pFrequencyConfigDatas,
			ref pGraphicConfigDatas, ref pPowerConfigDatas, ref pUncoreConfigDatas, out bRebootSystem);
		}

		/// <summary>
		/// Sorts mixed data by type, applies it and copies the results back
		/// </summary>
		/// <param name="pSaveTunningConfigDatas"></param>
		public void SetData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
		{
			List<SaveTunningConfigData> pVoltageConfigDatas = null;
			List<SaveTunningConfigData> pCoreConfigDatas = null;
			List<SaveTunningConfigData> pFrequencyConfigDatas = null;
			List<SaveTunningConfigData> pGraphicConfigDatas = null;
			List<SaveTunningConfigData> pPowerConfigDatas = null;
			List<SaveTunningConfigData> pUncoreConfigDatas = null;

			List<SaveTunningConfigData> pAssignValueConfigDatas = null;

			bRebootSystem = false;
			// A null or empty list returns at once with no reboot request.
			if (pSaveTunningConfigDatas == null)
			{
				return;
			}
			if (pSaveTunningConfigDatas.Count == 0)
			{
				return;
			}

			// Working copies let the regulators and update steps change CurrentValue without
			// touching the caller's entries until AssignCurrentValue copies the values back.
			pVoltageConfigDatas = new List<SaveTunningConfigData>();
			pCoreConfigDatas = new List<SaveTunningConfigData>();
			pFrequencyConfigDatas = new List<SaveTunningConfigData>();
			pGraphicConfigDatas = new List<SaveTunningConfigData>();
			pPowerConfigDatas = new List<SaveTunningConfigData>();
			pUncoreConfigDatas = new List<SaveTunningConfigData>();

			foreach (SaveTunningConfigData pSaveTunningConfigData in pSaveTunningConfigDatas)
			{
				// Reset on each pass so an entry whose Type has no case below is dropped and not
				// added to the previous entry's list.
				pAssignValueConfigDatas = null;
				switch (pSaveTunningConfigData.Type)
				{
					case TuningConfigDataType.Voltage:
						pAssignValueConfigDatas = pVoltageConfigDatas;
						break;
					case TuningConfigDataType.CpuCoreRatio:
						pAssignValueConfigDatas = pCoreConfigDatas;
						break;
					case TuningConfigDataType.Frequency:
						pAssignValueConfigDatas = pFrequencyConfigDatas;
						break;
					case TuningConfigDataType.Gfx:
						pAssignValueConfigDatas = pGraphicConfigDatas;
						break;
					case TuningConfigDataType.PowerLimit:
						pAssignValueConfigDatas = pPowerConfigDatas;
						break;
					case TuningConfigDataType.Uncore:
						pAssignValueConfigDatas = pUncoreConfigDatas;
						break;
				}
				if (pAssignValueConfigDatas != null)
				{
					// Only ApplicationId, Type, CurrentValue and IsEditable are carried over to
					// the copy.
					pAssignValueConfigDatas.Add(new SaveTunningConfigData() { ApplicationId = pSaveTunningConfigData.ApplicationId, Type = pSaveTunningConfigData.Type, CurrentValue = pSaveTunningConfigData.CurrentValue, IsEditable = pSaveTunningConfigData.IsEditable });
				}
			}

			// Applies all six lists in the fixed order of the main overload; a required reboot can
			// stop later categories from being applied.
			SetData(ref pVoltageConfigDatas, ref pCoreConfigDatas, ref pFrequencyConfigDatas, ref pGraphicConfigDatas, ref pPowerConfigDatas, ref pUncoreConfigDatas, out bRebootSystem);

			// ReAssign Values!
			AssignCurrentValue(ref pVoltageConfigDatas, ref pSaveTunningConfigDatas);
			// Each call matches copies to caller entries by ApplicationId, so a value changed by a
			// regulator or manager reaches the caller even when it differs from the value that was
			// requested.
			AssignCurrentValue(ref pCoreConfigDatas, ref pSaveTunningConfigDatas);
			AssignCurrentValue(ref pFrequencyConfigDatas, ref pSaveTunningConfigDatas);
			AssignCurrentValue(ref pGraphicConfigDatas, ref pSaveTunningConfigDatas);
			AssignCurrentValue(ref pPowerConfigDatas, ref pSaveTunningConfigDatas);
			AssignCurrentValue(ref pUncoreConfigDatas, ref pSaveTunningConfigDatas);
		}

		/// <summary>
		///  Main Function, Setup Every Control Parameters 
		/// </summary>	
		/// <param name="pVoltageConfigDatas"></param>
		/// <param name="pCoreConfigDatas"></param>
		/// <param name="pFrequencyConfigDatas"></param>
		/// <param name="pGraphicConfigDatas"></param>
		/// <param name="bRebootSystem"></param>
		public void SetData(ref List<SaveTunningConfigData> pVoltageConfigDatas, ref List<SaveTunningConfigData> pCoreConfigDatas, ref List<SaveTunningConfigData> pFrequencyConfigDatas, ref List<SaveTunningConfigData> pGraphicConfigDatas,
			ref List<SaveTunningConfigData> pPowerConfigDatas, ref List<SaveTunningConfigData> pUncoreConfigDatas, out bool bRebootSystem)
		{
			bool bLocalRebootSystem = false;
			IntelCodeNames intelCodeName = IntelCodeNames.Unknown;

			bRebootSystem = false;
			if (!IsSupported)
			{
				return;
			}

			try
			{
				// On Intel, Haswell, HaswellE, BroadwellE, Skylake and Kabylake first pass all six
				// lists to a family regulator, which may rewrite them before anything is applied.
				// The clock controller is cast with as, so a mismatched type reaches the regulator
				// as null. Other Intel families skip this analysis.
				if (ProcessorVendor == ProcessorVendors.Intel)
				{
					IntelCPUParser.ToCodeName(ProcessorSignature, out intelCodeName);
					if (intelCodeName == IntelCodeNames.Haswell)
					{
						new OverclockRegulatorIntelHaswell(m_iccMgr as IntelIccHaswell).AnalyzeConfig(ref pVoltageConfigDatas, ref pCoreConfigDatas, ref pFrequencyConfigDatas, ref pGraphicConfigDatas, ref pPowerConfigDatas, ref pUncoreConfigDatas);
					}
					else if (intelCodeName == IntelCodeNames.HaswellE)
					{
						new OverclockRegulatorIntelHaswellE(m_iccMgr as IntelIccHaswellE).AnalyzeConfig(ref pVoltageConfigDatas, ref pCoreConfigDatas, ref pFrequencyConfigDatas, ref pGraphicConfigDatas, ref pPowerConfigDatas, ref pUncoreConfigDatas);
					}
					else if (intelCodeName == IntelCodeNames.BroadwellE)
					{
						new OverclockRegulatorIntelBroadwellE(m_iccMgr as IntelIccBroadwellE).AnalyzeConfig(ref pVoltageConfigDatas, ref pCoreConfigDatas, ref pFrequencyConfigDatas, ref pGraphicConfigDatas, ref pPowerConfigDatas, ref pUncoreConfigDatas);
					}
					else if (intelCodeName == IntelCodeNames.Skylake)
					{
						new OverclockRegulatorIntelSkylake(m_iccMgr as IntelIccHeci).AnalyzeConfig(ref pVoltageConfigDatas, ref pCoreConfigDatas, ref pFrequencyConfigDatas, ref pGraphicConfigDatas, ref pPowerConfigDatas, ref pUncoreConfigDatas);
					}
					else if (intelCodeName == IntelCodeNames.Kabylake)
					{
						new OverclockRegulatorIntelKabylake(m_iccMgr as IntelIccHeci).AnalyzeConfig(ref pVoltageConfigDatas, ref pCoreConfigDatas, ref pFrequencyConfigDatas, ref pGraphicConfigDatas, ref pPowerConfigDatas, ref pUncoreConfigDatas);
					}
					// Each step requires a non-empty list whose first entry has the expected type;
					// lists built by the mixed-list overload always pass, but a caller list that
					// starts with another type is skipped as a whole.
					if (pFrequencyConfigDatas.Count > 0 && pFrequencyConfigDatas[0].Type == TuningConfigDataType.Frequency)
					{
						UpdateFrequencyData(ref pFrequencyConfigDatas, out bLocalRebootSystem);
						// Worked case: a base clock change that needs a reboot sets the flag here,
						// and the return skips uncore, power, voltage, cores and graphics in the
						// same call.
						if (bRebootSystem == false)
						{
							bRebootSystem = bLocalRebootSystem;
						}
						if (bRebootSystem == true)
						{
							return;
						}
					}

					if (pUncoreConfigDatas.Count > 0 && pUncoreConfigDatas[0].Type == TuningConfigDataType.Uncore)
					{
						// Uncore entries go through UpdateUncoresData, which acts only when an
						// entry with application id 16384 is present.
						UpdateUncoresData(ref pUncoreConfigDatas, out bLocalRebootSystem);
						if (bRebootSystem == false)
						{
							bRebootSystem = bLocalRebootSystem;
						}
						if (bRebootSystem == true)
						{
							return;
						}
					}

					// Power writes report no reboot, so they never stop the later steps.
					if (pPowerConfigDatas.Count > 0 && pPowerConfigDatas[0].Type == TuningConfigDataType.PowerLimit)
					{
						UpdatePowerData(ref pPowerConfigDatas);
					}
					// SkylakeX applies core ratios before voltages; every other Intel family
					// applies voltages first. A reboot request from the core step is recorded but
					// does not stop the graphics step.
					if (intelCodeName == IntelCodeNames.SkylakeX)
					{
						if (pCoreConfigDatas.Count > 0 && pCoreConfigDatas[0].Type == TuningConfigDataType.CpuCoreRatio)
						{
							UpdateCoresData(ref pCoreConfigDatas, out bLocalRebootSystem);
							if (bRebootSystem == false)
							{
								bRebootSystem = bLocalRebootSystem;
							}
						}

						if (pVoltageConfigDatas.Count > 0 && pVoltageConfigDatas[0].Type == TuningConfigDataType.Voltage)
						{
							UpdateVoltageData(ref pVoltageConfigDatas);
						}
					}
					else
					{
						if (pVoltageConfigDatas.Count > 0 && pVoltageConfigDatas[0].Type == TuningConfigDataType.Voltage)
						{
							UpdateVoltageData(ref pVoltageConfigDatas);
						}
						if (pCoreConfigDatas.Count > 0 && pCoreConfigDatas[0].Type == TuningConfigDataType.CpuCoreRatio)
						{
							UpdateCoresData(ref pCoreConfigDatas, out bLocalRebootSystem);
							if (bRebootSystem == false)
							{
								bRebootSystem = bLocalRebootSystem;
							}
						}
					}

					// Graphics is applied last and reports no reboot.
					if (pGraphicConfigDatas.Count > 0 && pGraphicConfigDatas[0].Type == TuningConfigDataType.Gfx)
					{
						UpdateGraphicRatioData(ref pGraphicConfigDatas);
					}
				}
				else
				{
					// Non-Intel processors get no regulator analysis and no uncore step. The order
					// is frequency, power, voltage, core ratios, then graphics.
					if (pFrequencyConfigDatas.Count > 0 && pFrequencyConfigDatas[0].Type == TuningConfigDataType.Frequency)
					{
						UpdateFrequencyData(ref pFrequencyConfigDatas, out bLocalRebootSystem);
						if (bRebootSystem == false)
						{
							bRebootSystem = bLocalRebootSystem;
						}
						if (bRebootSystem == true)
						{
							return;
						}
					}

					if (pPowerConfigDatas.Count > 0 && pPowerConfigDatas[0].Type == TuningConfigDataType.PowerLimit)
					{
						UpdatePowerData(ref pPowerConfigDatas);
					}

					if (pVoltageConfigDatas.Count > 0 && pVoltageConfigDatas[0].Type == TuningConfigDataType.Voltage)
					{
						UpdateVoltageData(ref pVoltageConfigDatas);
					}
					if (pCoreConfigDatas.Count > 0 && pCoreConfigDatas[0].Type == TuningConfigDataType.CpuCoreRatio)
					{
						UpdateCoresData(ref pCoreConfigDatas, out bLocalRebootSystem);
						if (bRebootSystem == false)
						{
							bRebootSystem = bLocalRebootSystem;
						}
					}
					if (pGraphicConfigDatas.Count > 0 && pGraphicConfigDatas[0].Type == TuningConfigDataType.Gfx)
					{
						UpdateGraphicRatioData(ref pGraphicConfigDatas);
					}
				}
			}
			catch
			{
				throw;
			}
		}
		#endregion
		#region protected properties & Member functions
		/// <summary>
		/// PropProcessorVendor
		/// </summary>
		protected ProcessorVendors ProcessorVendor { get; set; }
		/// <summary>
		/// Get / Set Processor Signature
		/// </summary>
		protected uint ProcessorSignature { get; set; }

		/// <summary>
		/// Returns true if a clock controller already exists. Intel never creates one lazily and
		/// gets false; AMD tries InitAmdIccObject.
		/// </summary>
		private bool InitIccObject()
		{
			bool bSuound = false;

			if (m_iccMgr != null)
			{
				bSuound = true;
				return bSuound;
			}

			switch (ProcessorVendor)
			{
				case ProcessorVendors.Intel:
					bSuound = false;
					break;
				case ProcessorVendors.Amd:
					bSuound = InitAmdIccObject(ProcessorSignature);
					break;
				default:
					bSuound = false;
					break;
			}
			return bSuound;
		}

		/// <summary>
		/// Assigns the managers for each Intel family; families differ in which managers they get.
		/// HaswellE and BroadwellE get no graphics manager, and IvyBridgeE and SandyBridgeE get no
		/// clock controller. A second stage requires a clock controller and a supported voltage
		/// manager, then reads the base clock ranges.
		/// </summary>
		private void InitIntelObjects(uint processorSignature)
		{
			float baseClockFrequency = 0f;
			IntelCodeNames intlCodeName = IntelCodeNames.Unknown;
			IntelCpuRatio intelCpuRatio = null;

			try
			{
				IntelCPUParser.ToCodeName(processorSignature, out intlCodeName);
				// Cached for the per-core methods, which read this field instead of decoding the
				// signature again.
				IntelCodeName = intlCodeName;
				switch (intlCodeName)
				{
					case IntelCodeNames.SandyBridge:
						m_cpuRatioMgr = new IntelCpuRatio();
						m_voltageMgr = VoltageGeneralManagement.Instance;
						m_internalGpuMgr = new IntelGPUSandyBridge();
						m_iccMgr = new IntelIcc();
						IsSupported = true;
						break;
					case IntelCodeNames.IvyBridge:
						m_cpuRatioMgr = new IntelCpuRatioIvyBridge();
						m_voltageMgr = VoltageGeneralManagement.Instance;
						m_internalGpuMgr = new IntelGPUIvyBridge();
						m_iccMgr = new IntelIcc();
						IsSupported = true;
						break;
					case IntelCodeNames.Haswell:
						m_cpuRatioMgr = new IntelCpuRatioHaswell(m_easySetupTableMgr);
						m_voltageMgr = VoltageGeneralManagement.Instance;
						m_internalGpuMgr = new IntelGPUHaswell();
						m_cpuVoltageMgr = new IntelCpuVoltageHaswell();
						m_iccMgr = new IntelIccHaswell(m_easySetupTableMgr);
						IsSupported = true;
						break;
					case IntelCodeNames.HaswellE:
						m_cpuRatioMgr = new IntelCpuRatioHaswellE(m_easySetupTableMgr);
						m_voltageMgr = VoltageGeneralManagement.Instance;
						m_cpuVoltageMgr = new IntelCpuVoltageHaswellE();
						m_iccMgr = new IntelIccHaswellE(m_easySetupTableMgr);
						IsSupported = true;
						break;
					case IntelCodeNames.BroadwellE:
						m_cpuRatioMgr = new IntelCpuRatioBroadwellE(m_easySetupTableMgr);
						m_voltageMgr = VoltageGeneralManagement.Instance;
						m_cpuVoltageMgr = new IntelCpuVoltageBroadwellE();
						m_iccMgr = new IntelIccBroadwellE(m_easySetupTableMgr);
						IsSupported = true;
						break;
					case IntelCodeNames.IvyBridgeE:
						m_cpuRatioMgr = new IntelCpuRatioIvyBridgeE();
						m_voltageMgr = VoltageGeneralManagement.Instance;
						IsSupported = true;
						break;
					case IntelCodeNames.SandyBridgeE:
						m_cpuRatioMgr = new IntelCpuRatio();
						m_voltageMgr = VoltageGeneralManagement.Instance;
						IsSupported = true;
						break;
					case IntelCodeNames.Skylake:
						m_cpuRatioMgr = new IntelCpuRatioSkylake(m_easySetupTableMgr);
						m_voltageMgr = VoltageGeneralManagement.Instance;
						m_internalGpuMgr = new IntelGPUSkylake();
						m_cpuVoltageMgr = new IntelCpuVoltageSkylake();
						m_iccMgr = new IntelIccHeci(m_easySetupTableMgr);
						IsSupported = true;
						break;
					case IntelCodeNames.Kabylake:
						m_cpuRatioMgr = new IntelCpuRatioKabylake(m_easySetupTableMgr);
						m_voltageMgr = VoltageGeneralManagement.Instance;
						m_internalGpuMgr = new IntelGPUKabylake();
						m_cpuVoltageMgr = new IntelCpuVoltageKabylake();
						m_iccMgr = new IntelIccHeci(m_easySetupTableMgr);
						IsSupported = true;
						break;
					case IntelCodeNames.SkylakeX:
						// SkylakeX gets its ratio manager from the IntelCpuRatioFind instance; if
						// that yields null, m_cpuRatioMgr keeps its prior value, which is null on
						// a fresh object.
						IntelCpuRatioFind.Instance.Initialize(intlCodeName, out intelCpuRatio);
						if (intelCpuRatio != null)
							m_cpuRatioMgr = intelCpuRatio;
						m_voltageMgr = VoltageGeneralManagement.Instance;
						m_cpuVoltageMgr = new IntelCpuVoltageSkylakeX();
						m_iccMgr = new IntelIccHeci(m_easySetupTableMgr);
						IsSupported = true;
						break;
					case IntelCodeNames.KabylakeX:
						m_cpuRatioMgr = new IntelCpuRatioKabylakeX(m_easySetupTableMgr);
						m_voltageMgr = VoltageGeneralManagement.Instance;
						m_cpuVoltageMgr = new IntelCpuVoltageKabylakeX();
						m_iccMgr = new IntelIccHeci(m_easySetupTableMgr);
						IsSupported = true;
						break;
					case IntelCodeNames.Coffeelake:
						m_cpuVoltageMgr = new IntelCpuVoltageCoffeelake();
						m_cpuRatioMgr = new IntelCpuRatioCoffeelake(m_easySetupTableMgr);
						m_voltageMgr = VoltageGeneralManagement.Instance;
						m_internalGpuMgr = new IntelGPUCoffeelake();
						m_iccMgr = new IntelIccHeci(m_easySetupTableMgr);
						IsSupported = true;
						break;
					case IntelCodeNames.Cometlake:
						m_cpuVoltageMgr = new IntelCpuVoltageCometlake();
						m_cpuRatioMgr = new IntelCpuRatioCometlake(m_easySetupTableMgr);
						m_voltageMgr = VoltageGeneralManagement.Instance;
						m_internalGpuMgr = new IntelGPUCometlake();
						m_iccMgr = new IntelIccHeci(m_easySetupTableMgr);
						IsSupported = true;
						break;
					case IntelCodeNames.Rocketlake:
						m_cpuVoltageMgr = new IntelCpuVoltageRocketlake();
						m_cpuRatioMgr = new IntelCpuRatioRocketlake(m_easySetupTableMgr);
						m_voltageMgr = VoltageGeneralManagement.Instance;
						m_internalGpuMgr = new IntelGPURocketlake();
						m_iccMgr = new IntelIccHeci(m_easySetupTableMgr);
						IsSupported = true;
						break;
					case IntelCodeNames.Alderlake:
						m_cpuVoltageMgr = new IntelCpuVoltageAlderlake();
						m_cpuRatioMgr = new IntelCpuRatioAlderlake(m_easySetupTableMgr);
						m_voltageMgr = VoltageGeneralManagement.Instance;
						m_internalGpuMgr = new IntelGPUAlderlake();
						m_iccMgr = new IntelIccHeci(m_easySetupTableMgr);
						// Only Alderlake and the later families listed after it get a dynamic
						// memory clock manager; elsewhere the realtime memory entry is neither
						// reported nor applied.
						m_dynamicMemoryClockManager = new IntelDynamicMemoryClock();
						IsSupported = true;
						break;
					case IntelCodeNames.Raptorlake:
						m_cpuVoltageMgr = new IntelCpuVoltageRaptorlake();
						m_cpuRatioMgr = new IntelCpuRatioRaptorlake(m_easySetupTableMgr);
						m_voltageMgr = VoltageGeneralManagement.Instance;
						m_internalGpuMgr = new IntelGPURaptorlake();
						m_iccMgr = new IntelIccHeci(m_easySetupTableMgr);
						m_dynamicMemoryClockManager = new IntelDynamicMemoryClock();
						IsSupported = true;
						break;
					case IntelCodeNames.Arrowlake:
						m_cpuRatioMgr = new IntelCpuRatioArrowlake(m_easySetupTableMgr);
						m_voltageMgr = VoltageGeneralManagement.Instance;
						m_internalGpuMgr = new IntelGPUArrowlake();
						m_iccMgr = new IntelIccHeci(m_easySetupTableMgr);
						m_dynamicMemoryClockManager = new IntelDynamicMemoryClock();
						IsSupported = true;
						break;
					case IntelCodeNames.Novalake:
						m_cpuRatioMgr = new IntelCpuRatioNovalake(m_easySetupTableMgr);
						m_voltageMgr = VoltageGeneralManagement.Instance;
						m_internalGpuMgr = new IntelGPUNovalake();
						m_iccMgr = new IntelIccHeci(m_easySetupTableMgr);
						m_dynamicMemoryClockManager = new IntelDynamicMemoryClock();
						IsSupported = true;
						break;
					// Silvermont and any code name without a case are marked unsupported.
					case IntelCodeNames.Silvermont:
					default:
						IsSupported = false;
						break;

				}
			}
			catch (Exception)
			{
				IsSupported = false;
			}

			try
			{
				// Without a clock controller or a supported voltage manager the processor is
				// marked unsupported, and the base clock ranges are not read.
				if ((m_iccMgr == null) || (m_voltageMgr.IsSupported == false))
				{
					IsSupported = false;
					return;
				}

				// Only the ranges are kept; the current frequency read here is discarded.
				m_iccMgr.GetBaseClock(out baseClockFrequency, out m_iccclkRanges);
			}
			catch
			{
				// A failure reading the base clock leaves the controller marked read-only instead
				// of failing initialization.
				IsIccReadOnly = true;
			}
		}

		/// <summary>
		/// Chooses managers by socket type first and then by code name. It returns true whenever no
		/// exception occurred, even for an unsupported socket. The constructor does not use this
		/// return value.
		/// </summary>
		private bool InitAmdObjects(uint processorSignature)
		{
			bool bSuound = false;

			float baseClockFrequency = 0f;
			AmdCodeNames codeName = AmdCodeNames.Unknown;
			AmdSocketTypes socketType = AmdSocketTypes.Unknown;

			try
			{
				AmdCPUParser.ToCodeName(processorSignature, out codeName, out socketType);

				switch (socketType)
				{
					case AmdSocketTypes.FM2:
					case AmdSocketTypes.FM2Plus:
						m_cpuRatioMgr = new Processor.Amd.Ratio.AmdCpuRatio();
						m_voltageMgr = VoltageGeneralManagement.Instance;
						m_iccMgr = new Processor.Amd.IntegratedClockController.AmdIcc(m_easySetupTableMgr);
						// Reading the base clock here also fills m_iccclkRanges; an exception from
						// it reaches the catch below and marks the processor unsupported.
						m_iccMgr.GetBaseClock(out baseClockFrequency, out m_iccclkRanges);
						IsSupported = true;
						break;
					// FM1 and AM3+ share the AM3Plus ratio and clock classes.
					case AmdSocketTypes.SocketFM1:
					case AmdSocketTypes.AM3Plus:
						m_cpuRatioMgr = new Processor.Amd.Ratio.AmdCpuRatioAM3Plus(m_easySetupTableMgr);
						m_voltageMgr = VoltageGeneralManagement.Instance;
						m_iccMgr = new Processor.Amd.IntegratedClockController.AmdIccAM3Plus(m_easySetupTableMgr);
						m_iccMgr.GetBaseClock(out baseClockFrequency, out m_iccclkRanges);
						IsSupported = true;
						break;
					case AmdSocketTypes.AM4:
						switch (codeName)
						{
							// SummitRidge gets no managers and is marked unsupported.
							case AmdCodeNames.SummitRidge:
								m_cpuRatioMgr = null;
								m_voltageMgr = null;
								IsSupported = false;
								break;
							case AmdCodeNames.PinnacleRidge:
							case AmdCodeNames.RavenRidge:
							case AmdCodeNames.RavenRidge2:
							case AmdCodeNames.Matisse:
							case AmdCodeNames.Picasso:
							case AmdCodeNames.Renoir:
							case AmdCodeNames.MatisseViaPcie:
							case AmdCodeNames.MatisseGoldenPin:
								// IntPtr.Size is 8 only in a 64-bit process.
								// RetrieveGraphicData4Amd's AmdRyzenGPU cast therefore succeeds
								// only in a 64-bit process, and UpdateGraphicRatioData4Amd's
								// AmdRyzenGPUByCmd cast only in a 32-bit one.
								if (IntPtr.Size == 8)
								{
									m_internalGpuMgr = new AmdRyzenGPU();
								}
								else
								{
									m_internalGpuMgr = new AmdRyzenGPUByCmd();
								}

								// Ratio class by code name: Renoir and MatisseGoldenPin use the
								// Renoir class, Matisse and MatisseViaPcie the Matisse class,
								// PinnacleRidge the ViaPcie class, and Picasso and both RavenRidge
								// names the Raven class.
								if ((codeName == AmdCodeNames.Renoir) || (codeName == AmdCodeNames.MatisseGoldenPin))
								{
									m_cpuRatioMgr = new AmdCpuRatioAM4Renoir(m_easySetupTableMgr);
								}
								else if ((codeName == AmdCodeNames.Matisse) || (codeName == AmdCodeNames.MatisseViaPcie))
								{
									m_cpuRatioMgr = new AmdCpuRatioAM4Matisse(m_easySetupTableMgr);
								}
								else if (codeName == AmdCodeNames.PinnacleRidge)
								{
									m_cpuRatioMgr = new AmdCpuRatioAM4ViaPcie(m_easySetupTableMgr);
								}
								else if ((codeName == AmdCodeNames.Picasso) || (codeName == AmdCodeNames.RavenRidge2) || (codeName == AmdCodeNames.RavenRidge))
								{
									m_cpuRatioMgr = new AmdCpuRatioAM4Raven(m_easySetupTableMgr);
								}
								else
								{
									m_cpuRatioMgr = new AmdCpuRatioAM4(m_easySetupTableMgr);
								}

								m_voltageMgr = VoltageGeneralManagement.Instance;
								m_iccMgr = new AmdIccAM4(m_easySetupTableMgr);
								m_iccMgr.GetBaseClock(out baseClockFrequency, out m_iccclkRanges);
								IsSupported = true;
								break;
							// Other AM4 code names get the generic AM4 ratio and clock classes and
							// no graphics manager.
							default:
								m_cpuRatioMgr = new AmdCpuRatioAM4(m_easySetupTableMgr);
								m_voltageMgr = VoltageGeneralManagement.Instance;
								m_iccMgr = new AmdIccAM4(m_easySetupTableMgr);
								m_iccMgr.GetBaseClock(out baseClockFrequency, out m_iccclkRanges);
								IsSupported = true;
								break;
						}

						break;
					case AmdSocketTypes.AM5:
						// Only Phoenix, Raphael and GraniteRidge get managers on AM5; Phoenix and
						// GraniteRidge also pass the signature to their ratio class, while Raphael
						// uses the generic AM5 class.
						if ((codeName == AmdCodeNames.Phoenix) || (codeName == AmdCodeNames.Raphael) || (codeName == AmdCodeNames.GraniteRidge))
						{
							if (codeName == AmdCodeNames.Phoenix)
							{
								m_cpuRatioMgr = new AmdCpuRatioAM5PHX(m_easySetupTableMgr, processorSignature);
							}
							else if (codeName == AmdCodeNames.GraniteRidge)
							{
								m_cpuRatioMgr = new AmdCpuRatioAM5GRA(m_easySetupTableMgr, processorSignature);
							}
							else
							{
								m_cpuRatioMgr = new AmdCpuRatioAM5(m_easySetupTableMgr);
							}

							m_voltageMgr = VoltageGeneralManagement.Instance;
							m_iccMgr = new AmdIccAM5(m_easySetupTableMgr);
							m_iccMgr.GetBaseClock(out baseClockFrequency, out m_iccclkRanges);
							IsSupported = true;
						}

						break;
					// No clock controller is built for this socket here; InitAmdIccObject can
					// create an AmdIccAM4 later when a frequency method needs one.
					case AmdSocketTypes.SocketAM4Native:
						if (codeName == AmdCodeNames.VauxhallPfR)
						{
							m_cpuRatioMgr = new AmdCpuRatioAM4Matisse(m_easySetupTableMgr);
						}
						else
						{
							m_cpuRatioMgr = new AmdCpuRatioAM4(m_easySetupTableMgr);
						}

						m_voltageMgr = VoltageGeneralManagement.Instance;
						IsSupported = true;
						break;
					// Only StormPeak is handled on sTRX50, and it also turns off XMP reporting.
					case AmdSocketTypes.SocketSTRX50:
						if (codeName == AmdCodeNames.StormPeak)
						{
							m_cpuRatioMgr = new AmdCpuRatioTRX50(m_easySetupTableMgr);
							m_voltageMgr = VoltageGeneralManagement.Instance;
							m_iccMgr = new AmdIccTRX50(m_easySetupTableMgr);
							m_iccMgr.GetBaseClock(out baseClockFrequency, out m_iccclkRanges);
							IsSupported = true;
							m_bXMPSupported = false;
						}

						break;

					default:
						IsSupported = false;
						break;
				}

				// Reached once the switch completes, whether or not the socket was supported.
				bSuound = true;
			}
			catch
			{
				IsSupported = false;
				bSuound = false;
			}

			return bSuound;
		}

		/// <summary>
		/// Lazily creates a clock controller for AM4, native AM4 and AM5 sockets, using the AM4
		/// class for all three. It returns whether a controller now exists, and returns false when
		/// decoding throws.
		/// </summary>
		private bool InitAmdIccObject(uint processorSignature)
		{
			bool bSuound = false;

			AmdCodeNames codeName = AmdCodeNames.Unknown;
			AmdSocketTypes socketType = AmdSocketTypes.Unknown;

			if (m_iccMgr != null)
			{
				bSuound = true;
				return bSuound;
			}

			try
			{
				AmdCPUParser.ToCodeName(processorSignature, out codeName, out socketType);

				switch (socketType)
				{
					case AmdSocketTypes.AM4:
					case AmdSocketTypes.SocketAM4Native:
					case AmdSocketTypes.AM5:
						m_iccMgr = new AmdIccAM4(m_easySetupTableMgr);
						break;
					default:
						break;
				}

				bSuound = (m_iccMgr != null);
			}
			catch
			{
				bSuound = false;
			}

			return bSuound;
		}

		/// <summary>
		/// Validates the index (1 or 2, else IndexOutOfRangeException) and ensures the Profile
		/// folder exists under the working directory. It then returns the full file path, for
		/// example index 2 gives Profile/ocProfile2.xml.
		/// </summary>
		private void RetrieveProfileFilePath(int profileIndex, out string pProfileFilePath)
		{
			string profilePath = string.Empty;
			string profileFilename = string.Empty;
			pProfileFilePath = string.Empty;

			if ((profileIndex < VAL_IDX_OC_START_PROFILE) || (profileIndex > VAL_MAX_OC_PROFILE))
			{
				throw new IndexOutOfRangeException();
			}
			profilePath = WorkingDirectory.GetCurrentDirectory(true);
			profilePath = Path.Combine(profilePath, STR_PROFILE_FOLDER_NAME);
			if (!Directory.Exists(profilePath))
			{
				// The folder is created only when missing and is then marked hidden through the
				// DirectoryInfo that CreateDirectory returns.
				Directory.CreateDirectory(profilePath).Attributes = FileAttributes.Directory | FileAttributes.Hidden;
				Console.WriteLine("The directory was created successfully at {0}.", Directory.GetCreationTime(profilePath));
			}

			profileFilename = string.Format("{0}{1}.{2}", STR_OC_PROFILE_PREFIX_NAME, profileIndex, STR_OC_PROFILE_EXTENSION_NAME);
			pProfileFilePath = Path.Combine(profilePath, profileFilename);
		}

		/// <summary>
		/// Builds the same Profile folder path as RetrieveProfileFilePath but neither creates the
		/// folder nor takes an index.
		/// </summary>
		private void RetrieveProfileDirectoryPath(out string pProfilePath)
		{
			string profilePath = string.Empty;

			pProfilePath = string.Empty;


			profilePath = WorkingDirectory.GetCurrentDirectory(true);
			pProfilePath = Path.Combine(profilePath, STR_PROFILE_FOLDER_NAME);
		}

		#endregion

		#region Retrieve RW/RO Data methods
		/// <summary>
		/// Scans for one qualifying entry and, if found, passes the whole list once to the ratio
		/// manager. On Intel an id qualifies when it is at least 2 and either at most 52 or at
		/// least 64: id 3 or 70 qualifies, while 1 or 60 does not. On AMD only ids 2 and 3 do.
		/// </summary>
		private void UpdateCoresData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
		{
			bRebootSystem = false;
			if (ProcessorVendor == ProcessorVendors.Intel)
			{
				foreach (SaveTunningConfigData data in pSaveTunningConfigDatas)
				{
					if ((data.ApplicationId >= APPID_CPU_RATIO) && ((data.ApplicationId <= APPID_CPU_22C) || (data.ApplicationId >= 64)))
					{
						UpdateRatioData(ref pSaveTunningConfigDatas, out bRebootSystem);
						break;
					}
				}
			}
			else
			{
				foreach (SaveTunningConfigData data in pSaveTunningConfigDatas)
				{
					if ((data.ApplicationId == APPID_CPU_RATIO) || (data.ApplicationId == APPID_CPU_1C))
					{
						UpdateRatioData(ref pSaveTunningConfigDatas, out bRebootSystem);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Checks base clock, memory ratio and XMP independently in that order. Any sub-step that
		/// needs a reboot makes the result true, and the later sub-steps still run.
		/// </summary>
		private void UpdateFrequencyData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
		{
			bool bLocalRebootSystem = false;

			bRebootSystem = false;
			try
			{
				if (FindData.IndexOf(APPID_CPU_BCLK, ref pSaveTunningConfigDatas) >= 0)
				{
					UpdateCpuFrequencyData(ref pSaveTunningConfigDatas, out bLocalRebootSystem);
					if (bLocalRebootSystem == true)
					{
						bRebootSystem = true;
					}
				}

				if (FindData.IndexOf(APPID_DDR_RATIO, ref pSaveTunningConfigDatas) >= 0)
				{
					UpdateMemoryRatioData(ref pSaveTunningConfigDatas, out bLocalRebootSystem);
					if (bLocalRebootSystem == true)
					{
						bRebootSystem = true;
					}
				}

				if (FindData.IndexOf(APPID_DDR_XMP, ref pSaveTunningConfigDatas) >= 0)
				{
					UpdateMemoryXMPData(ref pSaveTunningConfigDatas, out bLocalRebootSystem);
					if (bLocalRebootSystem == true)
					{
						bRebootSystem = true;
					}
				}
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Both vendor branches behave the same: an entry with id 16384 sends the list to the
		/// two-argument UpdateUncoreData. That overload calls SetUncoreRatio without a family check
		/// and always reports no reboot.
		/// </summary>
		private void UpdateUncoresData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
		{

			bRebootSystem = false;
			if (ProcessorVendor == ProcessorVendors.Intel)
			{
				foreach (SaveTunningConfigData data in pSaveTunningConfigDatas)
				{
					if (data.ApplicationId == 16384)
					{
						UpdateUncoreData(ref pSaveTunningConfigDatas, out bRebootSystem);
						break;
					}
				}
			}
			else
			{
				foreach (SaveTunningConfigData data in pSaveTunningConfigDatas)
				{
					if (data.ApplicationId == 16384)
					{
						UpdateUncoreData(ref pSaveTunningConfigDatas, out bRebootSystem);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Applies XMP before the memory ratio, the reverse of UpdateFrequencyData, then the
		/// realtime mode, which reports no reboot.
		/// </summary>
		private void UpdateMemoryData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
		{
			bool bLocalRebootSystem = false;

			bRebootSystem = false;
			if (FindData.IndexOf(APPID_DDR_XMP, ref pSaveTunningConfigDatas) >= 0)
			{
				UpdateMemoryXMPData(ref pSaveTunningConfigDatas, out bLocalRebootSystem);
				if (bLocalRebootSystem == true)
				{
					bRebootSystem = true;
				}
			}

			if (FindData.IndexOf(APPID_DDR_RATIO, ref pSaveTunningConfigDatas) >= 0)
			{
				UpdateMemoryRatioData(ref pSaveTunningConfigDatas, out bLocalRebootSystem);
				if (bLocalRebootSystem == true)
				{
					bRebootSystem = true;
				}
			}

			// Dynamic Memory Clock
			if (FindData.IndexOf(APPID_DDR_REALTIME_MODE, ref pSaveTunningConfigDatas) >= 0)
			{
				UpdateMemoryRealtimeMode(pSaveTunningConfigDatas);
			}
		}

		/// <summary>
		/// For each source entry, finds the destination entry with the same ApplicationId through
		/// FindData.IndexOf and copies CurrentValue; a source id not found (-1) is skipped.
		/// </summary>
		private void AssignCurrentValue(ref List<SaveTunningConfigData> sourceDatas, ref List<SaveTunningConfigData> destinationDatas)
		{
			int index = 0;
			foreach (SaveTunningConfigData source in sourceDatas)
			{
				index = 0;
				index = FindData.IndexOf(source.ApplicationId, ref destinationDatas);
				if (index != -1)
				{
					destinationDatas[index].CurrentValue = source.CurrentValue;
				}
			}
		}

		/// <summary>
		/// Builds the memory list from the setup table's ratio and XMP entries, then adds the
		/// dynamic memory clock entry. Exceptions are swallowed in each part, so a failure can
		/// leave a partial list; for example, an XMP read that throws keeps the ratio entry.
		/// </summary>
		private void RetrieveMemoryData(ref List<TuningConfigData> pTunningConfigDatas)
		{
			TuningConfigData pRatioTuningConfigData = null;
			TuningConfigData pXMPTuningConfigData = null;
			TuningConfigData pRealTimeConfigData = null;

			if (pTunningConfigDatas == null)
			{
				return;
			}
			if (pTunningConfigDatas.Count > 0)
			{
				pTunningConfigDatas.Clear();
			}
			if (m_easySetupTableMgr != null)
			{
				try
				{
					m_easySetupTableMgr.GetMemoryRatio(out pRatioTuningConfigData);
					if (pRatioTuningConfigData != null)
					{
						pTunningConfigDatas.Add(pRatioTuningConfigData);
					}
					if (m_bXMPSupported)
					{
						m_easySetupTableMgr.GetMemoryXMP(out pXMPTuningConfigData);
						if (pXMPTuningConfigData != null)
						{
							pTunningConfigDatas.Add(pXMPTuningConfigData);
						}
					}
				}
				catch (Exception) { }
			}

			// Dynamic Memory Clock
			try
			{
				if ((m_dynamicMemoryClockManager != null) && (m_dynamicMemoryClockManager.IsSupported))
				{
					m_dynamicMemoryClockManager.Get(out pRealTimeConfigData);
					// An entry whose ApplicationId is 0 is treated as absent and not added.
					if ((pRealTimeConfigData != null) && (pRealTimeConfigData.ApplicationId != 0))
					{
						pTunningConfigDatas.Add(pRealTimeConfigData);
					}
				}
			}
			catch (Exception) { }
		}

		/// <summary>
		/// RetrieveFrequencyData
		/// Get Base Clock From m_easySetupTableMgr
		/// </summary>
		/// <param name="pTunningConfigDatas"></param>
		private bool RetrieveFrequencyData(ref List<TuningConfigData> pTunningConfigDatas)
		{
			bool bSuccess = false;
			TuningConfigData pClockTuningConfigData = null;
			float currentFrequency = 0;
			float finalFrequency = 0;
			IccBaseClockRanges pBaseClockRanges = null;

			if (pTunningConfigDatas == null)
			{
				return bSuccess;
			}
			if (pTunningConfigDatas.Count > 0)
			{
				pTunningConfigDatas.Clear();
			}
			if (m_easySetupTableMgr == null)
			{
				return bSuccess;
			}
			try
			{
				m_easySetupTableMgr.GetBaseClock(out pClockTuningConfigData);
				if (pClockTuningConfigData == null)
				{
					return bSuccess;
				}
				if (m_iccMgr == null)
				{
					bSuccess = InitIccObject();
					if (!bSuccess)
					{
						return bSuccess;
					}
				}

				if (m_iccMgr != null)
				{
					currentFrequency = 0F;
					finalFrequency = 0F;
					m_iccMgr.GetBaseClock(out currentFrequency, out pBaseClockRanges);
					if (currentFrequency > 0F)
					{
						// The frequency is stored scaled by 100 as an unsigned integer, for
						// example 100.25 becomes 10025.
						finalFrequency = currentFrequency * 100;
						pClockTuningConfigData.CurrentValue = Convert.ToUInt32(finalFrequency);
						pClockTuningConfigData.ActiveValue = pClockTuningConfigData.CurrentValue;
						// Ranges are rewritten only when the clock is enabled and no clock buffer
						// is reported. With Precision 2, a range of 90.0 to 125.0 becomes a base
						// of 9000, a maximum of 12500 and a Precision field of 100. A scaled value
						// above 65535 makes Convert.ToUInt16 throw, so the catch returns false
						// before the entry is added.
						if ((m_iccMgr.IsClockDisabled == false) && (m_iccMgr.IsClockBufferSupported == false))
						{
							pClockTuningConfigData.ValueRanges[0].MaximumValue = Convert.ToUInt16(pBaseClockRanges.FrequencyMax * Math.Pow(10, pBaseClockRanges.Precision));
							pClockTuningConfigData.ValueRanges[0].BaseValue = Convert.ToUInt16(pBaseClockRanges.FrequencyMin * Math.Pow(10, pBaseClockRanges.Precision));
							pClockTuningConfigData.ValueRanges[0].Precision = Convert.ToUInt16(Math.Pow(10, pBaseClockRanges.Precision));
						}
					}
					// A disabled clock is reported as not editable, even when its value was read.
					pClockTuningConfigData.IsEditable = !m_iccMgr.IsClockDisabled;
				}

				pTunningConfigDatas.Add(pClockTuningConfigData);
				bSuccess = true;


			}
			catch
			{
				bSuccess = false;
			}
			return bSuccess;
		}

		/// <summary>
		/// Finds the base clock entry by application id and applies it through the single-entry
		/// overload; the list is left unchanged when no such entry exists.
		/// </summary>
		private void UpdateCpuFrequencyData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
		{
			int valueIndex = 0;
			try
			{
				bRebootSystem = false;
				valueIndex = FindData.IndexOf(APPID_CPU_BCLK, ref pSaveTunningConfigDatas);
				if (valueIndex == -1)
				{
					return;
				}
				SaveTunningConfigData pClockSaveTunningConfigData = pSaveTunningConfigDatas[valueIndex];
				UpdateCpuFrequencyData(ref pClockSaveTunningConfigData, out bRebootSystem);
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Applies one base clock entry; any other id is ignored. It creates the controller lazily
		/// on AMD and reads the current ranges for their Precision. The requested value is then
		/// written through the clock controller or the setup table, depending on the family.
		/// </summary>
		private void UpdateCpuFrequencyData(ref SaveTunningConfigData pSaveTunningConfigData, out bool bRebootSystem)
		{
			float newFrequency = 0;
			IccBaseClockRanges pBaseClockRanges = null;
			IntelCodeNames pIntelCodeName = IntelCodeNames.Unknown;
			AmdCodeNames pAmdCodeName = AmdCodeNames.Unknown;
			AmdSocketTypes pAmdSocketTypes = AmdSocketTypes.Unknown;


			bRebootSystem = false;

			if (pSaveTunningConfigData == null)
			{
				return;
			}
			if (pSaveTunningConfigData.ApplicationId != APPID_CPU_BCLK)
			{
				return;
			}

			if (m_iccMgr == null)
			{
				if (!InitIccObject())
				{
					return;
				}
			}
			if (m_iccMgr == null)
			{
				return;
			}

			try
			{
				m_iccMgr.GetBaseClock(out newFrequency, out pBaseClockRanges);
				Convert.ToSingle(Math.Pow(10, pBaseClockRanges.Precision));

				if (ProcessorVendor == ProcessorVendors.Intel)
				{
					IntelCPUParser.ToCodeName(ProcessorSignature, out pIntelCodeName);
					switch (pIntelCodeName)
					{
						case IntelCodeNames.Haswell:
						case IntelCodeNames.HaswellE:
						case IntelCodeNames.BroadwellE:
						case IntelCodeNames.Skylake:
						case IntelCodeNames.Kabylake:
						case IntelCodeNames.SkylakeX:
						case IntelCodeNames.KabylakeX:
						case IntelCodeNames.Coffeelake:
						case IntelCodeNames.Cometlake:
						case IntelCodeNames.Rocketlake:
						case IntelCodeNames.Alderlake:
						case IntelCodeNames.Raptorlake:
						case IntelCodeNames.Arrowlake:
						case IntelCodeNames.Novalake:
							// Reverses the scaling done on retrieval: CurrentValue 10050 with
							// Precision 2 gives 100.5, and the controller reports whether a reboot
							// is needed.
							newFrequency = (float)(pSaveTunningConfigData.CurrentValue / Math.Pow(10, pBaseClockRanges.Precision));
							m_iccMgr.SetBaseClock(newFrequency, out bRebootSystem);
							break;
						// The two Ivy Bridge code names write through the setup table instead and
						// always request a reboot; other unlisted Intel families do nothing.
						case IntelCodeNames.IvyBridge:
						case IntelCodeNames.IvyBridgeE:
							if (m_easySetupTableMgr == null)
							{
								break;
							}
							m_easySetupTableMgr.SetBaseClock(ref pSaveTunningConfigData);
							bRebootSystem = true;
							break;
					}
				}
				else
				{
					AmdCPUParser.ToCodeName(ProcessorSignature, out pAmdCodeName, out pAmdSocketTypes);
					// On AMD, FM2, FM2+, AM4, native AM4 and AM5 write through the controller;
					// other sockets, such as AM3+ or sTRX50, leave the clock unchanged.
					switch (pAmdSocketTypes)
					{
						case AmdSocketTypes.FM2:
						case AmdSocketTypes.FM2Plus:
						case AmdSocketTypes.AM4:
						case AmdSocketTypes.SocketAM4Native:
						case AmdSocketTypes.AM5:
							newFrequency = (float)(pSaveTunningConfigData.CurrentValue / Math.Pow(10, pBaseClockRanges.Precision));
							m_iccMgr.SetBaseClock(newFrequency, out bRebootSystem);
							break;
					}
				}
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Acts only on a non-empty list whose first entry has the frequency type. It compares the
		/// table's current memory ratio with the requested entry of the same id. An equal value
		/// does nothing and needs no reboot; a different one writes the whole list to the table and
		/// requests a reboot.
		/// </summary>
		private void UpdateMemoryRatioData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
		{
			TuningConfigData pRatioConfigData = null;
			int valueIndex = 0;
			SaveTunningConfigData pSaveTunningConfigData = null;

			bRebootSystem = false;
			if (pSaveTunningConfigDatas == null)
			{
				return;
			}
			if (pSaveTunningConfigDatas.Count == 0)
			{
				return;
			}
			if (pSaveTunningConfigDatas[0].Type != TuningConfigDataType.Frequency)
			{
				return;
			}
			if (m_easySetupTableMgr == null)
			{
				return;
			}
			try
			{
				m_easySetupTableMgr.GetMemoryRatio(out pRatioConfigData);
				if (pRatioConfigData == null)
				{
					return;
				}

				valueIndex = FindData.IndexOf(pRatioConfigData.ApplicationId, ref pSaveTunningConfigDatas);
				if (valueIndex == -1)
				{
					return;
				}

				pSaveTunningConfigData = pSaveTunningConfigDatas[valueIndex];
				if (pRatioConfigData.CurrentValue == pSaveTunningConfigData.CurrentValue)
				{
					return;
				}

				m_easySetupTableMgr.SetData(EasySetupControlTypes.Memory, ref pSaveTunningConfigDatas);
				bRebootSystem = true;

			}
			catch
			{
				bRebootSystem = false;
				throw;
			}
		}

		/// <summary>
		/// Same compare-then-write rule as UpdateMemoryRatioData, but for the XMP entry; the list
		/// must not be null because its Count is read first.
		/// </summary>
		private void UpdateMemoryXMPData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
		{
			TuningConfigData pXMPTuningConfigData = null;
			int valueIndex = 0;
			SaveTunningConfigData pSaveTunningConfigData = null;

			bRebootSystem = false;
			if (pSaveTunningConfigDatas.Count == 0)
			{
				return;
			}
			if (pSaveTunningConfigDatas[0].Type != TuningConfigDataType.Frequency)
			{
				return;
			}
			if (m_easySetupTableMgr == null)
			{
				return;
			}

			try
			{
				m_easySetupTableMgr.GetMemoryXMP(out pXMPTuningConfigData);
				if (pXMPTuningConfigData == null)
				{
					return;
				}

				valueIndex = FindData.IndexOf(pXMPTuningConfigData.ApplicationId, ref pSaveTunningConfigDatas);
				if (valueIndex == -1)
				{
					return;
				}

				pSaveTunningConfigData = pSaveTunningConfigDatas[valueIndex];
				if (pXMPTuningConfigData.CurrentValue == pSaveTunningConfigData.CurrentValue)
				{
					return;
				}

				m_easySetupTableMgr.SetData(EasySetupControlTypes.XMP, ref pSaveTunningConfigDatas);
				bRebootSystem = true;
			}
			catch
			{
				bRebootSystem = false;
				throw;
			}
		}

		/// <summary>
		/// Passes the realtime memory entry to the dynamic memory clock manager; this change never
		/// requests a reboot.
		/// </summary>
		private void UpdateMemoryRealtimeMode(List<SaveTunningConfigData> pSaveTunningConfigDatas)
		{
			int valueIndex = 0;
			SaveTunningConfigData pDdrMode = null;

			if ((pSaveTunningConfigDatas == null) || (pSaveTunningConfigDatas.Count == 0))
			{
				return;
			}
			// The realtime memory mode is only applied when the list's first entry is of the
			// frequency type, as for the memory ratio and profile, and the dynamic memory clock
			// manager reports support; otherwise the call does nothing.
			if (pSaveTunningConfigDatas[0].Type != TuningConfigDataType.Frequency)
			{
				return;
			}
			if ((m_dynamicMemoryClockManager == null) || (m_dynamicMemoryClockManager.IsSupported == false))
			{
				return;
			}

			valueIndex = FindData.IndexOf(APPID_DDR_REALTIME_MODE, ref pSaveTunningConfigDatas);

			if (valueIndex < 0)
			{
				return;
			}

			pDdrMode = pSaveTunningConfigDatas[valueIndex];
			m_dynamicMemoryClockManager.Set(pDdrMode);
		}



		/// <summary>
		/// Fills the list from the ratio manager. On AMD, when the motherboard restriction reports
		/// core ratios as not editable, every core ratio entry is marked read-only; Intel entries
		/// keep the editability the manager set.
		/// </summary>
		private void RetrieveCpuRatioData(ref List<TuningConfigData> pTunningConfigDatas)
		{
			TuningConfigDataType checkDataType = TuningConfigDataType.CpuCoreRatio;
			bool bValidRatioData = false;

			if (pTunningConfigDatas == null)
			{
				return;
			}
			if (pTunningConfigDatas.Count > 0)
			{
				pTunningConfigDatas.Clear();
			}
			if (m_cpuRatioMgr == null)
			{
				return;
			}
			m_cpuRatioMgr.GetRatio(ref pTunningConfigDatas);

			if (ProcessorVendor == ProcessorVendors.Amd)
			{
				bValidRatioData = ((Mainboard.IMotherboardRestriction)AmdMotherboardRestriction.Instance).IsEditable(checkDataType);
				if (!bValidRatioData)
				{
					foreach (TuningConfigData data in pTunningConfigDatas)
					{
						if (data.Type == checkDataType)
						{
							data.IsEditable = bValidRatioData;
						}
					}
				}
			}
		}

		/// <summary>
		/// Passes the whole list to the ratio manager and forwards its reboot request;
		/// m_cpuRatioMgr must be non-null here.
		/// </summary>
		private void UpdateRatioData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
		{
			bRebootSystem = false;
			try
			{
				m_cpuRatioMgr.SetRatio(ref pSaveTunningConfigDatas, out bRebootSystem);
			}
			catch { throw; }
		}

		/// <summary>
		/// Writes uncore ratios without checking the family or m_cpuRatioMgr, and always reports no
		/// reboot.
		/// </summary>
		private void UpdateUncoreData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas, out bool bRebootSystem)
		{
			bRebootSystem = false;
			try
			{
				m_cpuRatioMgr.SetUncoreRatio(ref pSaveTunningConfigDatas);
			}
			catch { throw; }
		}

		/// <summary>
		/// Returns an empty list when no supported graphics manager exists; otherwise the
		/// vendor-specific method fills it.
		/// </summary>
		private void RetrieveGraphicData(ref List<TuningConfigData> pTunningConfigDatas)
		{
			if (pTunningConfigDatas == null)
			{
				return;
			}
			if (pTunningConfigDatas.Count > 0)
			{
				pTunningConfigDatas.Clear();
			}
			if (m_internalGpuMgr == null)
			{
				return;
			}
			if (!m_internalGpuMgr.IsSupported)
			{
				return;
			}

			try
			{
				switch (ProcessorVendor)
				{
					case Norrano.Processor.ProcessorVendors.Intel:
						RetrieveGraphicData4Intel(ref pTunningConfigDatas);
						break;
					case Norrano.Processor.ProcessorVendors.Amd:
						RetrieveGraphicData4Amd(ref pTunningConfigDatas);
						break;
				}
			}
			catch { throw; }
		}

		/// <summary>
		/// Takes the graphics entries from the setup table, falling back to the shared instance if
		/// none is set. It then overwrites the graphics ratio entry with the live clock times 50,
		/// for example a clock of 23 gives 1150. A clock of 0 leaves the table values.
		/// </summary>
		private void RetrieveGraphicData4Intel(ref List<TuningConfigData> pTunningConfigDatas)
		{
			uint clock = 0;

			if (pTunningConfigDatas.Count > 0)
			{
				pTunningConfigDatas.Clear();
			}

			if (m_internalGpuMgr == null)
			{
				return;
			}
			if (!m_internalGpuMgr.IsSupported)
			{
				return;
			}
			if (m_easySetupTableMgr == null)
			{
				m_easySetupTableMgr = EasySetupTableManagement.Instance;
			}
			m_easySetupTableMgr.GetData(EasySetupControlTypes.GFX, ref pTunningConfigDatas);
			m_internalGpuMgr.GetClock(out clock);
			if (clock > 0)
			{
				foreach (TuningConfigData data in pTunningConfigDatas)
				{
					if ((data.Type == TuningConfigDataType.Gfx) && (data.ApplicationId == APPID_GFX_RATIO))
					{
						data.CurrentValue = clock * 50;
						data.ActiveValue = data.CurrentValue;
						data.DefaultValue = data.DefaultValue;
						break;
					}
				}
			}
		}

		/// <summary>
		/// For RavenRidge, RavenRidge2, Picasso, Renoir and MatisseGoldenPin the clock is read only
		/// through an AmdRyzenGPU manager; other code names use the base manager. A null result
		/// adds nothing.
		/// </summary>
		private void RetrieveGraphicData4Amd(ref List<TuningConfigData> pTunningConfigDatas)
		{
			TuningConfigData graphicRatioTunningConfigData = null;
			TuningConfigData graphicVoltageTunningConfigData = null;
			AmdCodeNames codeName = AmdCodeNames.Unknown;
			AmdRyzenGPU amdRyzenGPUMgr = null;

			if (pTunningConfigDatas.Count > 0)
			{
				pTunningConfigDatas.Clear();
			}

			if (m_internalGpuMgr == null)
			{
				return;
			}
			if (!m_internalGpuMgr.IsSupported)
			{
				return;
			}

			AmdCPUParser.ToCodeName(ProcessorSignature, out codeName);

			switch (codeName)
			{
				case AmdCodeNames.RavenRidge:
				case AmdCodeNames.RavenRidge2:
				case AmdCodeNames.Picasso:
				case AmdCodeNames.Renoir:
				case AmdCodeNames.MatisseGoldenPin:
					amdRyzenGPUMgr = m_internalGpuMgr as AmdRyzenGPU;
					if ((amdRyzenGPUMgr != null) && (amdRyzenGPUMgr.IsSupported))
					{
						amdRyzenGPUMgr.GetClock(out graphicRatioTunningConfigData);
					}
					break;
				default:
					m_internalGpuMgr.GetClock(out graphicRatioTunningConfigData);
					break;
			}

			if(graphicRatioTunningConfigData!=null)
			{ 
				pTunningConfigDatas.Add(graphicRatioTunningConfigData);
			}

			if (graphicVoltageTunningConfigData != null)
			{
				pTunningConfigDatas.Add(graphicVoltageTunningConfigData);
			}
		}

		/// <summary>
		/// Intel handling depends on the family. SandyBridge writes through the setup table,
		/// IvyBridge sets the clock from the first entry, and Haswell sets it from each graphics
		/// ratio entry. Other Intel families do nothing. AMD goes to UpdateGraphicRatioData4Amd.
		/// </summary>
		private void UpdateGraphicRatioData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
		{
			uint clock = 0;
			IntelCodeNames codeName = IntelCodeNames.Unknown;

			try
			{
				if (ProcessorVendor == ProcessorVendors.Intel)
				{
					IntelCPUParser.ToCodeName(ProcessorSignature, out codeName);

					if (codeName == IntelCodeNames.SandyBridge)
					{
						if (m_easySetupTableMgr != null)
						{
							m_easySetupTableMgr.SetData(EasySetupControlTypes.GFX, ref pSaveTunningConfigDatas);
						}
					}
					else if (codeName == IntelCodeNames.IvyBridge)
					{
						// Uses the first entry whatever its id, so the list must hold at least one
						// entry. Integer division turns 1175 into a clock of 23.
						clock = pSaveTunningConfigDatas[0].CurrentValue / 50;
						m_internalGpuMgr.SetClock(clock);
					}
					else if (codeName == IntelCodeNames.Haswell)
					{
						foreach (SaveTunningConfigData data in pSaveTunningConfigDatas)
						{
							if (data.ApplicationId == APPID_GFX_RATIO)
							{
								clock = data.CurrentValue / 50;
								m_internalGpuMgr.SetClock(clock);
							}
						}
					}
					return;
				}

				if (ProcessorVendor == ProcessorVendors.Amd)
				{
					UpdateGraphicRatioData4Amd(ref pSaveTunningConfigDatas);
				}
			}
			catch { throw; }
		}

		/// <summary>
		/// Collects the ratio and voltage from the graphics entries of the list, where a later
		/// entry with the same id overrides an earlier one. It applies them only through an
		/// AmdRyzenGPUByCmd manager.
		/// </summary>
		private void UpdateGraphicRatioData4Amd(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
		{
			uint ratio = 0;
			uint voltage = 0;
			List<SaveTunningConfigData> tmpGraphicConfigDatas = null;
			AmdRyzenGPUByCmd amdRyzenGPUMgr = null;


			tmpGraphicConfigDatas = new List<SaveTunningConfigData>();
			foreach (SaveTunningConfigData item in pSaveTunningConfigDatas)
			{
				if (item.Type == TuningConfigDataType.Gfx)
				{
					tmpGraphicConfigDatas.Add(new SaveTunningConfigData() { ApplicationId = item.ApplicationId, CurrentValue = item.CurrentValue, IsEditable = item.IsEditable, Type = item.Type });
				}
			}

			if (tmpGraphicConfigDatas.Count == 0)
			{
				return;
			}

			foreach (SaveTunningConfigData data in tmpGraphicConfigDatas)
			{
				if ((data.ApplicationId == APPID_GFX_RATIO) || (data.ApplicationId == APPID_GFX_VOLTAGE))
				{
					switch (data.ApplicationId)
					{
						case APPID_GFX_RATIO:
							ratio = data.CurrentValue;
							break;
						case APPID_GFX_VOLTAGE:
							voltage = data.CurrentValue;
							break;
					}
				}
			}

			amdRyzenGPUMgr = m_internalGpuMgr as AmdRyzenGPUByCmd;
			if (amdRyzenGPUMgr == null)
			{
				return;
			}

			if ((ratio != 0) && (voltage != 0))
			{
				amdRyzenGPUMgr.SetClock(ratio, voltage);
			}
			else if ((ratio != 0) && (voltage == 0))
			{
				// A ratio without a voltage is sent with the fixed voltage 120000; for example,
				// ratio 1400 with no voltage entry calls SetClock(1400, 120000).
				voltage = 120000;
				amdRyzenGPUMgr.SetClock(ratio, voltage);
			}
			else
			{
				// With no ratio, only the voltage is written, and this branch also runs when both
				// values are 0.
				amdRyzenGPUMgr.SetVoltage(voltage);
			}
		}

		/// <summary>
		/// Listed Intel families add CPU voltage entries first, and general voltage entries are
		/// appended after them. Every entry's DefaultValue is then overwritten with its
		/// CurrentValue, so defaults reflect the values at read time. The list must not be null.
		/// </summary>
		private void RetrieveVoltageData(ref List<TuningConfigData> pTunningConfigDatas)
		{
			if (pTunningConfigDatas.Count > 0)
			{
				pTunningConfigDatas.Clear();
			}

			IntelCodeNames intelCodeName = IntelCodeNames.Unknown;

			List<TuningConfigData> pCoreIntegratedVoltageData = new List<TuningConfigData>();

			if (ProcessorVendor == ProcessorVendors.Intel)
			{
				IntelCPUParser.ToCodeName(ProcessorSignature, out intelCodeName);
				switch (intelCodeName)
				{
					case IntelCodeNames.Haswell:
					case IntelCodeNames.HaswellE:
					case IntelCodeNames.BroadwellE:
					case IntelCodeNames.SkylakeX:
					case IntelCodeNames.Cometlake:
					case IntelCodeNames.Rocketlake:
					case IntelCodeNames.Alderlake:
					case IntelCodeNames.Raptorlake:
						if (m_cpuVoltageMgr != null)
						{
							m_cpuVoltageMgr.GetVoltage(ref pTunningConfigDatas);
						}
						break;
				}
			}


			if (m_voltageMgr != null)
			{
				m_voltageMgr.GetData(ref pCoreIntegratedVoltageData);

				pTunningConfigDatas.AddRange(pCoreIntegratedVoltageData);
			}

			foreach (TuningConfigData tunningConfigData in pTunningConfigDatas)
			{
				tunningConfigData.DefaultValue = tunningConfigData.CurrentValue;
			}
		}

		/// <summary>
		/// Listed Intel families pass the list to the CPU voltage manager; the general voltage
		/// manager then receives the same full list on every vendor.
		/// </summary>
		private void UpdateVoltageData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
		{
			IntelCodeNames intelCodeName = IntelCodeNames.Unknown;

			try
			{
				if (ProcessorVendor == ProcessorVendors.Intel)
				{
					IntelCPUParser.ToCodeName(ProcessorSignature, out intelCodeName);
					switch (intelCodeName)
					{
						case IntelCodeNames.Haswell:
						case IntelCodeNames.HaswellE:
						case IntelCodeNames.BroadwellE:
						case IntelCodeNames.SkylakeX:
						case IntelCodeNames.Cometlake:
						case IntelCodeNames.Rocketlake:
						case IntelCodeNames.Alderlake:
						case IntelCodeNames.Raptorlake:
							if (m_cpuVoltageMgr != null)
							{
								m_cpuVoltageMgr.SetVoltage(ref pSaveTunningConfigDatas);
							}
							break;
					}
				}

				if (this.m_voltageMgr != null)
				{
					m_voltageMgr.SetData(ref pSaveTunningConfigDatas);
				}

			} catch { throw; }

		}

		/// <summary>
		/// Only the listed Intel families with a CPU voltage manager report power entries;
		/// everything else returns the cleared, empty list.
		/// </summary>
		private void RetrievePowerData(ref List<TuningConfigData> pTunningConfigDatas)
		{
			IntelCodeNames intlCodeName = IntelCodeNames.Unknown;
			if (pTunningConfigDatas.Count > 0)
			{
				pTunningConfigDatas.Clear();
			}

			try
			{
				if (ProcessorVendor == ProcessorVendors.Intel)
				{
					IntelCPUParser.ToCodeName(ProcessorSignature, out intlCodeName);
					switch (intlCodeName)
					{
						case IntelCodeNames.Haswell:
						case IntelCodeNames.HaswellE:
						case IntelCodeNames.BroadwellE:
						case IntelCodeNames.Skylake:
						case IntelCodeNames.Kabylake:
						case IntelCodeNames.SkylakeX:
						case IntelCodeNames.KabylakeX:
						case IntelCodeNames.Coffeelake:
						case IntelCodeNames.Cometlake:
						case IntelCodeNames.Rocketlake:
						case IntelCodeNames.Alderlake:
						case IntelCodeNames.Raptorlake:
						case IntelCodeNames.Arrowlake:
						case IntelCodeNames.Novalake:
							if (m_cpuVoltageMgr != null)
							{
								m_cpuVoltageMgr.GetPower(ref pTunningConfigDatas);
							}

							break;
					}
				}
			}
			catch { throw; }
		}

		/// <summary>
		/// Writes power entries for the same Intel families as RetrievePowerData, and does nothing
		/// on AMD.
		/// </summary>
		private void UpdatePowerData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
		{
			IntelCodeNames intlCodeName = IntelCodeNames.Unknown;

			try
			{
				if (ProcessorVendor == ProcessorVendors.Intel)
				{
					IntelCPUParser.ToCodeName(ProcessorSignature, out intlCodeName);
					switch (intlCodeName)
					{
						case IntelCodeNames.Haswell:
						case IntelCodeNames.HaswellE:
						case IntelCodeNames.BroadwellE:
						case IntelCodeNames.Skylake:
						case IntelCodeNames.Kabylake:
						case IntelCodeNames.SkylakeX:
						case IntelCodeNames.KabylakeX:
						case IntelCodeNames.Coffeelake:
						case IntelCodeNames.Cometlake:
						case IntelCodeNames.Rocketlake:
						case IntelCodeNames.Alderlake:
						case IntelCodeNames.Raptorlake:
						case IntelCodeNames.Arrowlake:
						case IntelCodeNames.Novalake:
							if (m_cpuVoltageMgr != null)
							{
								m_cpuVoltageMgr.SetPower(ref pSaveTunningConfigDatas);
							}
							break;
					}
				}
			}
			catch { throw; }
		}

		/// <summary>
		/// Uncore ratios are read only for the listed Intel families; AMD and other Intel families
		/// return an empty list.
		/// </summary>
		private void RetrieveUncoreData(ref List<TuningConfigData> pTunningConfigDatas)
		{
			IntelCodeNames intelCodeName = IntelCodeNames.Unknown;
			if (pTunningConfigDatas.Count > 0)
			{
				pTunningConfigDatas.Clear();
			}
			if (m_cpuRatioMgr == null)
			{
				return;
			}

			try
			{
				if (ProcessorVendor == ProcessorVendors.Intel)
				{
					IntelCPUParser.ToCodeName(ProcessorSignature, out intelCodeName);
					switch (intelCodeName)
					{
						case IntelCodeNames.Haswell:
						case IntelCodeNames.HaswellE:
						case IntelCodeNames.BroadwellE:
						case IntelCodeNames.SkylakeX:
						case IntelCodeNames.Skylake:
						case IntelCodeNames.Kabylake:
						case IntelCodeNames.KabylakeX:
						case IntelCodeNames.Coffeelake:
						case IntelCodeNames.Cometlake:
						case IntelCodeNames.Rocketlake:
						case IntelCodeNames.Alderlake:
						case IntelCodeNames.Raptorlake:
						case IntelCodeNames.Arrowlake:
						case IntelCodeNames.Novalake:
							m_cpuRatioMgr.GetUncoreRatio(ref pTunningConfigDatas);
							break;
					}
				}
			}
			catch { throw; }
		}

		/// <summary>
		/// Unlike the two-argument overload, this one checks m_cpuRatioMgr and restricts writes to
		/// the listed Intel families.
		/// </summary>
		private void UpdateUncoreData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
		{
			IntelCodeNames intelCodeName = IntelCodeNames.Unknown;

			if (m_cpuRatioMgr == null)
			{
				return;
			}

			try
			{
				if (ProcessorVendor == ProcessorVendors.Intel)
				{
					IntelCPUParser.ToCodeName(ProcessorSignature, out intelCodeName);
					switch (intelCodeName)
					{
						case IntelCodeNames.Haswell:
						case IntelCodeNames.HaswellE:
						case IntelCodeNames.BroadwellE:
						case IntelCodeNames.SkylakeX:
						case IntelCodeNames.Skylake:
						case IntelCodeNames.Kabylake:
						case IntelCodeNames.KabylakeX:
						case IntelCodeNames.Coffeelake:
						case IntelCodeNames.Cometlake:
						case IntelCodeNames.Rocketlake:
						case IntelCodeNames.Alderlake:
						case IntelCodeNames.Raptorlake:
						case IntelCodeNames.Arrowlake:
						case IntelCodeNames.Novalake:
							m_cpuRatioMgr.SetUncoreRatio(ref pSaveTunningConfigDatas);
							break;
					}
				}
			}
			catch { throw; }
		}

		/// <summary>
		/// Per-core ratios come from the same GetRatio call as the core data, but only for
		/// Raptorlake, Arrowlake and Novalake. It also requires a CPU voltage manager, and the AMD
		/// editability rule is not applied here.
		/// </summary>
		private void RetrievePerCoreData(ref List<TuningConfigData> pTunningConfigDatas)
		{
			if (pTunningConfigDatas == null)
			{
				return;
			}
			if (pTunningConfigDatas.Count > 0)
			{
				pTunningConfigDatas.Clear();
			}
			if (m_cpuRatioMgr == null)
			{
				return;
			}

			try
			{
				if (ProcessorVendor == ProcessorVendors.Intel)
				{
					IntelCodeNames pIntelCodeName = IntelCodeName;
					if ((pIntelCodeName == IntelCodeNames.Raptorlake) || (pIntelCodeName == IntelCodeNames.Arrowlake) || (pIntelCodeName == IntelCodeNames.Novalake)){
						if (m_cpuVoltageMgr != null)
						{
							m_cpuRatioMgr.GetRatio(ref pTunningConfigDatas);
						}
					}
				}
			}
			catch { throw; }
		}

		/// <summary>
		/// Reads per-core voltages only for Raptorlake, Arrowlake and Novalake when a CPU voltage
		/// manager exists.
		/// </summary>
		private void RetrievePerCoresVoltageData(ref List<TuningConfigData> pTunningConfigDatas)
		{
			if (pTunningConfigDatas == null)
			{
				return;
			}
			if (pTunningConfigDatas.Count > 0)
			{
				pTunningConfigDatas.Clear();
			}
			if (m_cpuVoltageMgr == null)
			{
				return;
			}

			try
			{
				if (ProcessorVendor == Norrano.Processor.ProcessorVendors.Intel)
				{
					IntelCodeNames pIntelCodeName = IntelCodeName;
					if ((pIntelCodeName == IntelCodeNames.Raptorlake) || (pIntelCodeName == IntelCodeNames.Arrowlake) || (pIntelCodeName == IntelCodeNames.Novalake)){
						if (m_cpuVoltageMgr != null)
						{
							m_cpuVoltageMgr.GetPerCoersVoltage(ref pTunningConfigDatas);
						}
					}
				}
			}
			catch { throw; }
		}

		/// <summary>
		/// Writes per-core ratios only for Arrowlake and Novalake, a narrower set than retrieval,
		/// which also includes Raptorlake. The ratio manager's reboot request is discarded.
		/// </summary>
		private void UpdatePerCoresRatioData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
		{
			bool bRebootSystem = false;
			try
			{
				if (ProcessorVendor == ProcessorVendors.Intel)
				{
					IntelCodeNames pIntelCodeName = IntelCodeName;
					if (((pIntelCodeName == IntelCodeNames.Arrowlake) || (pIntelCodeName == IntelCodeNames.Novalake)) && (m_cpuVoltageMgr != null))
					{
						m_cpuRatioMgr.SetRatio(ref pSaveTunningConfigDatas, out bRebootSystem);
					}
				}
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Writes per-core voltages only for Arrowlake and Novalake when a CPU voltage manager
		/// exists; it requests no reboot.
		/// </summary>
		private void UpdatePerCoresVoltageData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
		{
			try
			{
				if (ProcessorVendor == ProcessorVendors.Intel)
				{
					IntelCodeNames pIntelCodeName = IntelCodeName;
					if (((pIntelCodeName == IntelCodeNames.Arrowlake) || (pIntelCodeName == IntelCodeNames.Novalake)) && (m_cpuVoltageMgr != null))
					{
						m_cpuVoltageMgr.SetPerCoersVoltage(ref pSaveTunningConfigDatas);
					}
				}
			}
			catch
			{
				throw;
			}
		}
		#endregion
	}
}
