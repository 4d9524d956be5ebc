/*
 * Gives one entry point for basic overclock settings: core and uncore ratios, base clock, memory
 * ratio and voltages. The constructor detects the processor vendor and signature while holding a
 * named system mutex. It then fills the manager fields with vendor- and generation-specific ratio,
 * voltage and integrated clock objects. The public Get and Set methods check IsSupported and
 * dispatch on ProcessorVendor to those managers. Base-clock and memory values travel as
 * TuningConfigData / SaveTunningConfigData records taken from the easy setup table manager. The
 * base-clock methods can create an AMD clock manager on first use if the constructor did not make
 * one.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Norrano.VeldeNo;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock;
using Norrano.VeldeNo.EasyFunctions;
using Norrano.VeldeNo.Mainboard;
using Norrano.VeldeNo.Mainboard.Amd;
using Norrano.VeldeNo.Overclock.PowerManagement.Voltage;
using Norrano.VeldeNo.Processor;
using Norrano.VeldeNo.Processor.Amd.Ratio;
using Norrano.VeldeNo.Processor.Amd.IntegratedClockController;
using Norrano.VeldeNo.Processor.Intel.Ratio;
using Norrano.VeldeNo.Processor.Intel.Voltage;
using Norrano.VeldeNo.Processor.Intel.IntegratedClockController.ICCProxy;
using Norrano.VeldeNo.Processor.Intel.IntegratedClockController.HECI;
using Norrano.Processor;
using Norrano.Processor.Amd;
using Norrano.Processor.Intel;

namespace Norrano.VeldeNo.Overclock
{
	/// <summary>
	/// Facade over per-generation managers; every manager field is assigned only in the constructor
	/// path or lazily by InitAmdIccObject, and any of them may stay null for a given processor, so
	/// each public method checks the field it needs.
	/// </summary>
	[Serializable]
	public class OverclockBasicControl : IOverclockBasicControl
	{
		/// <summary>
		/// Per-generation Intel core-voltage manager; assigned only for Intel code names whose case
		/// creates one, and null for AMD.
		/// </summary>
		private IntelCpuVoltageHaswell m_cpuVoltageMgr;
		/// <summary>
		/// Source of the BIOS-style setting records for base clock and memory ratio; it is also
		/// passed into most ratio and clock managers so they share one instance.
		/// </summary>
		private EasySetupTableManagement m_easySetupTableMgr;
		/// <summary>
		/// General (non-core) voltage manager; set to the shared VoltageGeneralManagement instance
		/// for every supported generation, and null for AMD SummitRidge.
		/// </summary>
		private VoltageGeneralManagement m_voltageMgr;
		private CpuRatio m_cpuRatioMgr;
		/// <summary>
		/// Integrated clock controller used for base-clock reads and writes; null for some Intel
		/// code names and for AMD SocketAM4Native until InitIccObject runs.
		/// </summary>
		private IccBase m_iccMgr;
		/// <summary>
		/// Receives the clock ranges from the base-clock read done during initialization.
		/// </summary>
		private IccBaseClockRanges m_iccclkRanges;

		/// <summary>
		/// Name of the system-wide mutex that serializes hardware detection and manager setup
		/// across processes.
		/// </summary>
		public string MutexName { get; protected set; }

		public bool IsSupported { get; protected set; }

		/// <summary>
		/// Set to true only when the Intel initialization cannot read the base clock from the
		/// integrated clock manager.
		/// </summary>
		public bool IsIccReadOnly { get; protected set; }

		protected ProcessorVendors ProcessorVendor { get; set; }

		/// <summary>
		/// Raw CPU signature from detection; later methods map it to a code name again instead of
		/// caching the code name.
		/// </summary>
		protected uint ProcessorSignature { get; set; }

		/// <summary>
		/// Chains to the main constructor with null, so the shared
		/// EasySetupTableManagement.Instance is used.
		/// </summary>
		public OverclockBasicControl()
			: this(null)
		{
		}

		public OverclockBasicControl(EasySetupTableManagement oEasySetupTableManager)
		{
			ProcessorVendors manufacturer = ProcessorVendors.Intel;
			uint signature = 0u;
			bool unknownVendor = false;
			bool createdNew = false;
			Mutex mutex = null;
			// Because initiallyOwned stays false, the condition below is always true and the
			// constructor always waits on the mutex before detection.
			bool initiallyOwned = false;
			IsSupported = false;
			IsIccReadOnly = false;
			ProcessorVendor = manufacturer;
			ProcessorSignature = signature;
			MutexName = "VeldeNoOverclock";
			try
			{
				// A named mutex is visible to other processes, so two instances created at once do
				// not probe the hardware at the same time.
				mutex = new Mutex(initiallyOwned, MutexName, out createdNew);
				if (!(initiallyOwned && createdNew))
				{
					mutex.WaitOne();
				}
				// Detection results overwrite the Intel / zero defaults set above; if this call
				// throws, the catch runs and those defaults remain.
				ProcessorInterpretor.GetProcessorManufacturerByPreparation(out manufacturer, out signature);
				ProcessorVendor = manufacturer;
				ProcessorSignature = signature;
				if (oEasySetupTableManager == null)
				{
					m_easySetupTableMgr = EasySetupTableManagement.Instance;
				}
				else
				{
					m_easySetupTableMgr = oEasySetupTableManager;
				}
				// Vendor-specific setup fills the manager fields; an unrecognized vendor is only
				// flagged here so IsSupported can stay false after the mutex is released.
				switch (manufacturer)
				{
				case ProcessorVendors.Intel:
					InitIntelObjects(signature);
					break;
				case ProcessorVendors.Amd:
					InitAmdObjects(signature);
					break;
				default:
					unknownVendor = true;
					break;
				}
			}
			catch
			{
				IsSupported = false;
			}
			finally
			{
				// Runs on success and on failure, so the mutex is released and closed even when
				// detection or manager creation throws.
				if (mutex != null)
				{
					mutex.ReleaseMutex();
					mutex.Close();
					mutex = null;
				}
			}
			// For Intel and AMD this line is passed and IsSupported becomes true, even if the init
			// method or the catch above set it to false; only an unknown vendor leaves it false.
			if (unknownVendor)
			{
				return;
			}
			IsSupported = true;
		}

		/// <summary>
		/// Outputs are zeroed first, so callers see all zeros when support is off, on AMD, or when
		/// the Intel read throws.
		/// </summary>
		public void GetProcessorUncoreRatio(ref uint pRatioValue, ref TuningValueRange pRatioRange)
		{
			pRatioValue = 0u;
			pRatioRange.BaseValue = 0u;
			pRatioRange.Increment = 0u;
			pRatioRange.MaximumValue = 0u;
			pRatioRange.Precision = 0u;
			if (!IsSupported)
			{
				return;
			}
			try
			{
				switch (ProcessorVendor)
				{
				case ProcessorVendors.Intel:
					// Exceptions from the ratio manager surface here and are turned into the
					// zeroed result by the catch below.
					RetrieveIntelProcessorUncoreRatio(ref pRatioValue, ref pRatioRange);
					break;
				case ProcessorVendors.Amd:
					break;
				}
			}
			catch
			{
				pRatioValue = 0u;
				pRatioRange.BaseValue = 0u;
				pRatioRange.Increment = 0u;
				pRatioRange.MaximumValue = 0u;
				pRatioRange.Precision = 0u;
			}
		}

		/// <summary>
		/// Only acts on Intel with a ratio manager present; on any other condition the call returns
		/// without doing anything.
		/// </summary>
		public void SetProcessorUncoreRatio(uint ratioValue)
		{
			if (IsSupported && m_cpuRatioMgr != null && ProcessorVendor == ProcessorVendors.Intel)
			{
				m_cpuRatioMgr.SetUncoreRatio(ratioValue);
			}
		}

		/// <summary>
		/// Reads the current core ratio and its range from the ratio manager, then either exposes
		/// the full range or collapses it when the board forbids editing.
		/// </summary>
		public void GetProcessorRatio(ref uint pRatioValue, ref TuningValueRange pRatioRange)
		{
			uint pValue = 0u;
			CpuRatioRange cpuRatioRange = null;
			pRatioValue = 0u;
			// A null range leaves the output ratio at 0 and returns before any hardware access.
			if (pRatioRange == null)
			{
				return;
			}
			pRatioRange.BaseValue = 0u;
			pRatioRange.Increment = 0u;
			pRatioRange.MaximumValue = 0u;
			pRatioRange.Precision = 0u;
			if (IsSupported && m_cpuRatioMgr != null)
			{
				try
				{
					cpuRatioRange = new CpuRatioRange();
					m_cpuRatioMgr.GetRatio(ref pValue, ref cpuRatioRange);
					// When editing is not allowed, the range collapses to the current value: a
					// current ratio of 36 gives BaseValue 36, MaximumValue 36 and Increment 0, so
					// a caller can pick no other value.
					if (CheckCpuRatioEditable())
					{
						pRatioValue = pValue;
						pRatioRange.BaseValue = cpuRatioRange.RatioMin;
						pRatioRange.MaximumValue = cpuRatioRange.RatioMax;
						pRatioRange.Increment = cpuRatioRange.Step;
						pRatioRange.Precision = 1u;
					}
					else
					{
						pRatioValue = pValue;
						pRatioRange.BaseValue = pValue;
						pRatioRange.MaximumValue = pValue;
						pRatioRange.Increment = 0u;
						pRatioRange.Precision = 1u;
					}
				}
				catch
				{
					pRatioValue = 0u;
					pRatioRange.BaseValue = 0u;
					pRatioRange.Increment = 0u;
					pRatioRange.MaximumValue = 0u;
					pRatioRange.Precision = 0u;
				}
			}
		}

		/// <summary>
		/// This overload passes Environment.ProcessorCount as the second argument of SetRatio;
		/// Intel and AMD take the same call. The reboot flag stays false if the manager throws.
		/// </summary>
		public void SetProcessorRatio(uint ratioValue, out bool bRebootSystem)
		{
			uint ratio = 0u;
			bRebootSystem = false;
			if (IsSupported && m_cpuRatioMgr != null)
			{
				try
				{
					ratio = ratioValue;
					switch (ProcessorVendor)
					{
					case ProcessorVendors.Intel:
						m_cpuRatioMgr.SetRatio(ratio, Environment.ProcessorCount, out bRebootSystem);
						break;
					case ProcessorVendors.Amd:
						m_cpuRatioMgr.SetRatio(ratio, Environment.ProcessorCount, out bRebootSystem);
						break;
					}
				}
				catch
				{
					bRebootSystem = false;
				}
			}
		}

		/// <summary>
		/// Same as the other overload but forwards SCratioValue as the second argument instead of
		/// the logical processor count.
		/// </summary>
		public void SetProcessorRatio(uint ratioValue, uint SCratioValue, out bool bRebootSystem)
		{
			uint ratio = 0u;
			bRebootSystem = false;
			if (!IsSupported || m_cpuRatioMgr == null)
			{
				return;
			}
			try
			{
				ratio = ratioValue;
				switch (ProcessorVendor)
				{
				case ProcessorVendors.Intel:
					m_cpuRatioMgr.SetRatio(ratio, SCratioValue, out bRebootSystem);
					break;
				case ProcessorVendors.Amd:
					m_cpuRatioMgr.SetRatio(ratio, SCratioValue, out bRebootSystem);
					break;
				}
			}
			catch
			{
				bRebootSystem = false;
			}
		}

		/// <summary>
		/// Takes the base-clock record from the easy setup table and fills its current value from
		/// the live clock. On Intel, a null clock manager means no record is produced, because
		/// InitIccObject cannot create one for Intel.
		/// </summary>
		public void GetProcessorBaseClock(out TuningConfigData pBclkConfigData)
		{
			float baseClock = 0f;
			float scaledClock = 0f;
			IccBaseClockRanges clockRanges = null;
			pBclkConfigData = null;
			if (!IsSupported)
			{
				return;
			}
			// The first check tries lazy creation; the second covers the case where InitIccObject
			// reported success without setting the field.
			if (m_iccMgr == null && !InitIccObject())
			{
				return;
			}
			if (m_iccMgr == null)
			{
				return;
			}
			try
			{
				if (m_easySetupTableMgr != null)
				{
					m_easySetupTableMgr.GetBaseClock(out pBclkConfigData);
				}
				if (pBclkConfigData != null)
				{
					m_iccMgr.GetBaseClock(out baseClock, out clockRanges);
					if (baseClock > 0f)
					{
						// The live clock is stored scaled by 100 as an unsigned integer: 100.0
						// becomes 10000 and 99.8 becomes 9980. A zero or negative reading leaves
						// the values from the table untouched.
						scaledClock = baseClock * 100f;
						pBclkConfigData.CurrentValue = Convert.ToUInt32(scaledClock);
						pBclkConfigData.ActiveValue = pBclkConfigData.CurrentValue;
					}
					// Editability follows the clock manager's disabled flag, not the table record.
					pBclkConfigData.IsEditable = !m_iccMgr.IsClockDisabled;
				}
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Validates the requested value against the first range of the current base-clock record,
		/// then converts it back to a frequency and writes it through the clock manager.
		/// </summary>
		public void SetProcessorBaseClock(SaveTunningConfigData bclkConfigData, out bool bRebootSystem)
		{
			float clockFrequency = 0f;
			TuningConfigData pBclkConfigData = null;
			bRebootSystem = false;
			if (!IsSupported)
			{
				return;
			}
			if (m_iccMgr == null && !InitIccObject())
			{
				return;
			}
			if (m_iccMgr == null)
			{
				return;
			}
			try
			{
				GetProcessorBaseClock(out pBclkConfigData);
				if (pBclkConfigData != null)
				{
					// With no range to check against, the request is dropped without error and
					// bRebootSystem stays false.
					if (pBclkConfigData.ValueRanges.Count == 0)
					{
						return;
					}
					if (bclkConfigData.CurrentValue < pBclkConfigData.ValueRanges[0].BaseValue || bclkConfigData.CurrentValue > pBclkConfigData.ValueRanges[0].MaximumValue)
					{
						// Values outside [BaseValue, MaximumValue] of the first range are rejected
						// with ArgumentException, which the catch rethrows to the caller.
						throw new ArgumentException();
					}
					// Dividing by Precision turns the stored value back into a frequency; with a
					// Precision of 100, a value of 10000 becomes 100.
					clockFrequency = bclkConfigData.CurrentValue / pBclkConfigData.ValueRanges[0].Precision;
					m_iccMgr.SetBaseClock(clockFrequency, out bRebootSystem);
				}
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Accepts the frequency directly and scales it by the first range's Precision before
		/// checking the bounds.
		/// </summary>
		public void SetProcessorBaseClock(float newClockFrequency, out bool bRebootSystem)
		{
			float scaledClock = 0f;
			float clockFrequency = 0f;
			TuningConfigData pBclkConfigData = null;
			bRebootSystem = false;
			if (!IsSupported)
			{
				return;
			}
			if (m_iccMgr == null && !InitIccObject())
			{
				return;
			}
			if (m_iccMgr == null)
			{
				return;
			}
			try
			{
				GetProcessorBaseClock(out pBclkConfigData);
				if (pBclkConfigData != null)
				{
					if (pBclkConfigData.ValueRanges.Count == 0)
					{
						return;
					}
					scaledClock = newClockFrequency * pBclkConfigData.ValueRanges[0].Precision;
					if (!(scaledClock < pBclkConfigData.ValueRanges[0].BaseValue) && !(scaledClock > pBclkConfigData.ValueRanges[0].MaximumValue))
					{
						// If the scaled request equals the stored current value (the live clock
						// times 100), nothing is written and bRebootSystem stays false.
						if (scaledClock == pBclkConfigData.CurrentValue)
						{
							return;
						}
						clockFrequency = newClockFrequency;
						m_iccMgr.SetBaseClock(clockFrequency, out bRebootSystem);
						return;
					}
					// Reached only when the scaled value falls below BaseValue or above
					// MaximumValue.
					throw new ArgumentException();
				}
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Passes the request straight to the easy setup table; the output stays null when
		/// unsupported.
		/// </summary>
		public void GetMemoryRatio(out TuningConfigData pMemoryConfigData)
		{
			pMemoryConfigData = null;
			if (IsSupported)
			{
				m_easySetupTableMgr.GetMemoryRatio(out pMemoryConfigData);
			}
		}

		/// <summary>
		/// Writes the memory ratio only when it differs from the stored current value, and then
		/// always reports that a reboot is required.
		/// </summary>
		public void SetMemoryRatio(SaveTunningConfigData memoryConfigData, out bool bRebootSystem)
		{
			List<SaveTunningConfigData> saveDatas = null;
			TuningConfigData pMemoryConfigData = null;
			bRebootSystem = false;
			if (!IsSupported)
			{
				return;
			}
			try
			{
				GetMemoryRatio(out pMemoryConfigData);
				if (pMemoryConfigData.CurrentValue == memoryConfigData.CurrentValue)
				{
					return;
				}
				saveDatas = new List<SaveTunningConfigData>();
				saveDatas.Add(memoryConfigData);
				// The table manager takes a list, so the single record is wrapped before the
				// write.
				m_easySetupTableMgr.SetData(EasySetupControlTypes.Memory, ref saveDatas);
				bRebootSystem = true;
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Rebuilds the caller's list with CPU-specific voltage entries first, followed by the
		/// general voltage entries. A null list is ignored, and an unsupported instance returns an
		/// emptied list.
		/// </summary>
		public void GetVoltageConfig(ref List<TuningConfigData> pTuningConfigDatas)
		{
			List<TuningConfigData> cpuVoltageDatas = null;
			List<TuningConfigData> voltageDatas = null;
			IntelCodeNames codeName = IntelCodeNames.Unknown;
			if (pTuningConfigDatas == null)
			{
				return;
			}
			if (pTuningConfigDatas.Count > 0)
			{
				pTuningConfigDatas.Clear();
			}
			if (!IsSupported)
			{
				return;
			}
			cpuVoltageDatas = new List<TuningConfigData>();
			voltageDatas = new List<TuningConfigData>();
			switch (ProcessorVendor)
			{
			case ProcessorVendors.Intel:
				// Only the listed Intel code names collect CPU-specific voltages here; other Intel
				// code names and AMD get only the general entries.
				IntelCPUParser.ToCodeName(ProcessorSignature, out codeName);
				switch (codeName)
				{
				case IntelCodeNames.Haswell:
				case IntelCodeNames.Haswell_E:
				case IntelCodeNames.Broadwell_E:
				case IntelCodeNames.Skylake_X:
				case IntelCodeNames.Cometlake:
				case IntelCodeNames.Rocketlake:
				case IntelCodeNames.Alderlake:
				case IntelCodeNames.Raptorlake:
				case IntelCodeNames.Arrowlake:
				case IntelCodeNames.Novalake:
					RetreieveCpuVoltageData(ref cpuVoltageDatas);
					break;
				}
				break;
			case ProcessorVendors.Amd:
				break;
			}
			RetreieveVoltageData(ref voltageDatas);
			foreach (TuningConfigData cpuVoltageData in cpuVoltageDatas)
			{
				pTuningConfigDatas.Add(cpuVoltageData);
			}
			foreach (TuningConfigData voltageData in voltageDatas)
			{
				pTuningConfigDatas.Add(voltageData);
			}
		}

		/// <summary>
		/// Passes the same list first to the CPU voltage manager and then to the general voltage
		/// manager, so each can pick out the entries it handles.
		/// </summary>
		public void SetVoltageConfig(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
		{
			if (IsSupported)
			{
				UpdaqteCpuVoltageData(ref pSaveTunningConfigDatas);
				UpdaqteVoltageData(ref pSaveTunningConfigDatas);
			}
		}

		/// <summary>
		/// Power limits are not implemented: the getter always yields null and the setter does
		/// nothing.
		/// </summary>
		public void GetProcessorPowerLimit(out TuningConfigData pPowerLimitConfigData)
		{
			pPowerLimitConfigData = null;
		}

		public void SetProcessorPowerLimit(SaveTunningConfigData powerLimitConfigData)
		{
		}

		/// <summary>
		/// Lazy creator for the clock manager used by the base-clock methods; for Intel it only
		/// reports whether one already exists, since only the AMD path can create one here.
		/// </summary>
		private bool InitIccObject()
		{
			bool result = false;
			if (m_iccMgr != null)
			{
				result = true;
				return result;
			}
			switch (ProcessorVendor)
			{
			case ProcessorVendors.Intel:
				result = false;
				break;
			case ProcessorVendors.Amd:
				result = InitAmdIccObject(ProcessorSignature);
				break;
			default:
				result = false;
				break;
			}
			return result;
		}

		/// <summary>
		/// Maps the signature to an Intel code name and creates that generation's ratio, voltage
		/// and clock managers. An unlisted code name throws PlatformNotSupportedException, which
		/// the catch turns into IsSupported false and a false result.
		/// </summary>
		private bool InitIntelObjects(uint processorSignature)
		{
			bool result = false;
			float clockFrequency = 0f;
			IntelCodeNames codeName = IntelCodeNames.Unknown;
			IntelCpuRatio decision = null;
			try
			{
				IntelCPUParser.ToCodeName(processorSignature, out codeName);
				switch (codeName)
				{
				case IntelCodeNames.Sandybridge:
					m_cpuRatioMgr = new IntelCpuRatio(m_easySetupTableMgr);
					m_voltageMgr = VoltageGeneralManagement.Instance;
					m_iccMgr = new IntelIcc();
					break;
				case IntelCodeNames.Ivybridge:
					m_cpuRatioMgr = new IntelCpuRatioIvyBridge();
					m_voltageMgr = VoltageGeneralManagement.Instance;
					m_iccMgr = new IntelIcc();
					break;
				case IntelCodeNames.Haswell:
					m_cpuRatioMgr = new IntelCpuRatioHaswell(m_easySetupTableMgr);
					m_voltageMgr = VoltageGeneralManagement.Instance;
					m_cpuVoltageMgr = new IntelCpuVoltageHaswell();
					m_iccMgr = new IntelIccHaswell(m_easySetupTableMgr);
					break;
				case IntelCodeNames.Haswell_E:
					m_cpuRatioMgr = new IntelCpuRatioHaswellE(m_easySetupTableMgr);
					m_voltageMgr = VoltageGeneralManagement.Instance;
					m_cpuVoltageMgr = new IntelCpuVoltageHaswellE();
					m_iccMgr = new IntelIccHaswellE(m_easySetupTableMgr);
					break;
				case IntelCodeNames.Broadwell_E:
					m_cpuRatioMgr = new IntelCpuRatioBroadwellE(m_easySetupTableMgr);
					m_voltageMgr = VoltageGeneralManagement.Instance;
					m_cpuVoltageMgr = new IntelCpuVoltageBroadwellE();
					m_iccMgr = new IntelIccBroadwellE(m_easySetupTableMgr);
					break;
				// IvyBridge_E and Broadwell_H_CPU get no clock manager, so base-clock calls return
				// nothing for them.
				case IntelCodeNames.IvyBridge_E:
					m_cpuRatioMgr = new IntelCpuRatioIvyBridgeE();
					m_voltageMgr = VoltageGeneralManagement.Instance;
					break;
				case IntelCodeNames.Broadwell_H_CPU:
					m_cpuRatioMgr = new IntelCpuRatio();
					m_voltageMgr = VoltageGeneralManagement.Instance;
					break;
				case IntelCodeNames.Skylake:
					m_cpuRatioMgr = new IntelCpuRatioSkylake(m_easySetupTableMgr);
					m_voltageMgr = VoltageGeneralManagement.Instance;
					m_cpuVoltageMgr = new IntelCpuVoltageSkylake();
					m_iccMgr = new IntelIccSkylake(m_easySetupTableMgr);
					break;
				case IntelCodeNames.Kabylake:
					m_cpuRatioMgr = new IntelCpuRatioKabylake(m_easySetupTableMgr);
					m_voltageMgr = VoltageGeneralManagement.Instance;
					m_cpuVoltageMgr = new IntelCpuVoltageKabylake();
					m_iccMgr = new IntelIccHeci(m_easySetupTableMgr);
					break;
				case IntelCodeNames.Skylake_X:
					// The ratio manager comes from a lookup here; if the lookup yields null,
					// m_cpuRatioMgr stays null and ratio calls do nothing.
					IntelCpuRatioFind.Instance.Initialize(codeName, out decision);
					if (decision != null)
					{
						m_cpuRatioMgr = decision;
					}
					m_voltageMgr = VoltageGeneralManagement.Instance;
					m_cpuVoltageMgr = new IntelCpuVoltageSkylakeX();
					m_iccMgr = new IntelIccHeci(m_easySetupTableMgr);
					break;
				case IntelCodeNames.Kabylake_X:
					m_cpuRatioMgr = new IntelCpuRatioKabylakeX(m_easySetupTableMgr);
					m_voltageMgr = VoltageGeneralManagement.Instance;
					m_cpuVoltageMgr = new IntelCpuVoltageKabylakeX();
					m_iccMgr = new IntelIccHeci(m_easySetupTableMgr);
					break;
				case IntelCodeNames.Coffeelake:
					m_cpuRatioMgr = new IntelCpuRatioCoffeelake(m_easySetupTableMgr);
					m_voltageMgr = VoltageGeneralManagement.Instance;
					m_iccMgr = new IntelIccHeci(m_easySetupTableMgr);
					break;
				case IntelCodeNames.Rocketlake:
					m_cpuRatioMgr = new IntelCpuRatioRocketlake(m_easySetupTableMgr);
					m_voltageMgr = VoltageGeneralManagement.Instance;
					m_cpuVoltageMgr = new IntelCpuVoltageRocketlake();
					m_iccMgr = new IntelIccHeci(m_easySetupTableMgr);
					break;
				case IntelCodeNames.Cometlake:
					m_cpuVoltageMgr = new IntelCpuVoltageCometlake();
					m_cpuRatioMgr = new IntelCpuRatioCometlake(m_easySetupTableMgr);
					m_voltageMgr = VoltageGeneralManagement.Instance;
					m_iccMgr = new IntelIccHeci(m_easySetupTableMgr);
					break;
				case IntelCodeNames.Alderlake:
					m_cpuRatioMgr = new IntelCpuRatioAlderlake(m_easySetupTableMgr);
					m_voltageMgr = VoltageGeneralManagement.Instance;
					m_cpuVoltageMgr = new IntelCpuVoltageAlderlake();
					m_iccMgr = new IntelIccHeci(m_easySetupTableMgr);
					break;
				case IntelCodeNames.Raptorlake:
					m_cpuRatioMgr = new IntelCpuRatioRaptorlake(m_easySetupTableMgr);
					m_voltageMgr = VoltageGeneralManagement.Instance;
					m_cpuVoltageMgr = new IntelCpuVoltageRaptorlake();
					m_iccMgr = new IntelIccHeci(m_easySetupTableMgr);
					break;
				case IntelCodeNames.Arrowlake:
					m_cpuRatioMgr = new IntelCpuRatioArrowlake(m_easySetupTableMgr);
					m_voltageMgr = VoltageGeneralManagement.Instance;
					m_cpuVoltageMgr = new IntelCpuVoltageArrowlake();
					m_iccMgr = new IntelIccHeci(m_easySetupTableMgr);
					break;
				case IntelCodeNames.Novalake:
					m_cpuRatioMgr = new IntelCpuRatioNovalake(m_easySetupTableMgr);
					m_voltageMgr = VoltageGeneralManagement.Instance;
					m_cpuVoltageMgr = new IntelCpuVoltageNovalake();
					m_iccMgr = new IntelIccHeci(m_easySetupTableMgr);
					break;
				default:
					throw new PlatformNotSupportedException("Unknown CodeName Intel CPU");
				}
				IsSupported = true;
				result = true;
			}
			catch
			{
				IsSupported = false;
			}
			// Runs even after a failed setup; reading the base clock once verifies the clock
			// manager, and any exception marks it read-only instead of failing initialization.
			try
			{
				if (m_iccMgr != null)
				{
					m_iccMgr.GetBaseClock(out clockFrequency, out m_iccclkRanges);
				}
			}
			catch
			{
				IsIccReadOnly = true;
			}
			return result;
		}

		/// <summary>
		/// Chooses AMD managers by socket type and, on AM4, by code name. A zero signature triggers
		/// a fresh detection. Most sockets read the base clock at once, so a clock failure throws
		/// into the catch and sets IsSupported false.
		/// </summary>
		private bool InitAmdObjects(uint processorSignature)
		{
			bool result = false;
			float clockFrequency = 0f;
			ProcessorVendors manufacturer = ProcessorVendors.Amd;
			uint signature = 0u;
			AmdCodeNames codeName = AmdCodeNames.Unknown;
			AmdSocketTypes socketType = AmdSocketTypes.Unknown;
			try
			{
				if (processorSignature > 0)
				{
					signature = processorSignature;
				}
				else
				{
					ProcessorInterpretor.GetProcessorManufacturerByPreparation(out manufacturer, out signature);
				}
				AmdCPUParser.ToCodeName(signature, out codeName, out socketType);
				// The result becomes true whenever no exception occurs, even when the socket is
				// unknown or SummitRidge sets IsSupported false.
				switch (socketType)
				{
				case AmdSocketTypes.AM3:
				case AmdSocketTypes.SocketFM1:
					m_cpuRatioMgr = new AmdCpuRatio(m_easySetupTableMgr);
					m_voltageMgr = VoltageGeneralManagement.Instance;
					m_iccMgr = new AmdIcc(m_easySetupTableMgr);
					m_iccMgr.GetBaseClock(out clockFrequency, out m_iccclkRanges);
					IsSupported = true;
					break;
				case AmdSocketTypes.FM2:
				case AmdSocketTypes.FM2Plus:
					m_cpuRatioMgr = new AmdCpuRatioAM3Plus(m_easySetupTableMgr);
					m_voltageMgr = VoltageGeneralManagement.Instance;
					m_iccMgr = new AmdIccAM3Plus(m_easySetupTableMgr);
					m_iccMgr.GetBaseClock(out clockFrequency, out m_iccclkRanges);
					IsSupported = true;
					break;
				case AmdSocketTypes.AM4:
					switch (codeName)
					{
					case AmdCodeNames.SummitRidge:
						// SummitRidge is explicitly left without ratio and voltage managers.
						m_cpuRatioMgr = null;
						m_voltageMgr = null;
						IsSupported = false;
						break;
					// The default label sits before the named cases, but C# matches case labels by
					// value, so only code names not listed in this switch land here.
					default:
						m_cpuRatioMgr = new AmdCpuRatioAM4(m_easySetupTableMgr);
						m_voltageMgr = VoltageGeneralManagement.Instance;
						m_iccMgr = new AmdIccAM4(m_easySetupTableMgr);
						m_iccMgr.GetBaseClock(out clockFrequency, out m_iccclkRanges);
						IsSupported = true;
						break;
					case AmdCodeNames.RavenRidge:
					case AmdCodeNames.RavenRidge2:
					case AmdCodeNames.Picasso:
					case AmdCodeNames.PinnacleRidge:
					case AmdCodeNames.Renoir:
					case AmdCodeNames.Matisse:
					case AmdCodeNames.MatisseViaPcie:
					case AmdCodeNames.MatisseGoldenPin:
						// All these code names share AmdIccAM4, but the ratio class varies: Renoir
						// and MatisseGoldenPin use the Renoir class, Matisse and MatisseViaPcie
						// the Matisse class, PinnacleRidge the ViaPcie class, and the Raven family
						// the Raven class.
						if (codeName == AmdCodeNames.Renoir || codeName == AmdCodeNames.MatisseGoldenPin)
						{
							m_cpuRatioMgr = new AmdCpuRatioAM4Renoir(m_easySetupTableMgr);
						}
						else if (codeName == AmdCodeNames.Matisse || codeName == AmdCodeNames.MatisseViaPcie)
						{
							m_cpuRatioMgr = new AmdCpuRatioAM4Matisse(m_easySetupTableMgr);
						}
						else if (codeName == AmdCodeNames.PinnacleRidge)
						{
							m_cpuRatioMgr = new AmdCpuRatioAM4ViaPcie(m_easySetupTableMgr);
						}
						else if (codeName == AmdCodeNames.Picasso || codeName == AmdCodeNames.RavenRidge2 || codeName == AmdCodeNames.RavenRidge)
						{
							m_cpuRatioMgr = new AmdCpuRatioAM4Raven(m_easySetupTableMgr);
						}
						else
						{
							m_cpuRatioMgr = new AmdCpuRatioAM4(m_easySetupTableMgr);
						}
						m_voltageMgr = VoltageGeneralManagement.Instance;
						m_iccMgr = new AmdIccAM4(m_easySetupTableMgr);
						m_iccMgr.GetBaseClock(out clockFrequency, out m_iccclkRanges);
						IsSupported = true;
						break;
					}
					break;
				case AmdSocketTypes.AM5:
					m_cpuRatioMgr = new AmdCpuRatioAM5(m_easySetupTableMgr);
					m_voltageMgr = VoltageGeneralManagement.Instance;
					m_iccMgr = new AmdIccAM5(m_easySetupTableMgr);
					m_iccMgr.GetBaseClock(out clockFrequency, out m_iccclkRanges);
					IsSupported = true;
					break;
				// No clock manager is created for this socket here; InitAmdIccObject creates
				// AmdIccAM4 later when a base-clock method first needs it.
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
				default:
					IsSupported = false;
					break;
				}
				result = true;
			}
			catch
			{
				IsSupported = false;
			}
			return result;
		}

		/// <summary>
		/// Creates AmdIccAM4 only for AM4 and SocketAM4Native sockets; for other sockets or on an
		/// exception it reports false and the field stays null.
		/// </summary>
		private bool InitAmdIccObject(uint processorSignature)
		{
			bool result = false;
			AmdCodeNames codeName = AmdCodeNames.Unknown;
			AmdSocketTypes socketType = AmdSocketTypes.Unknown;
			if (m_iccMgr != null)
			{
				result = true;
				return result;
			}
			try
			{
				AmdCPUParser.ToCodeName(processorSignature, out codeName, out socketType);
				switch (socketType)
				{
				case AmdSocketTypes.AM4:
				case AmdSocketTypes.SocketAM4Native:
					m_iccMgr = new AmdIccAM4(m_easySetupTableMgr);
					break;
				}
				result = m_iccMgr != null;
			}
			catch
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Clears the target list and fills it with CPU-specific voltages for the listed Intel code
		/// names, followed by the general voltage data. It returns an empty list when there is no
		/// general voltage manager.
		/// </summary>
		private void RetreieveVoltageData(ref List<TuningConfigData> pTuningConfigDatas)
		{
			IntelCodeNames codeName = IntelCodeNames.Unknown;
			List<TuningConfigData> voltageDatas = null;
			if (pTuningConfigDatas == null)
			{
				return;
			}
			if (pTuningConfigDatas.Count > 0)
			{
				pTuningConfigDatas.Clear();
			}
			if (m_voltageMgr == null)
			{
				return;
			}
			switch (ProcessorVendor)
			{
			case ProcessorVendors.Intel:
				IntelCPUParser.ToCodeName(ProcessorSignature, out codeName);
				switch (codeName)
				{
				case IntelCodeNames.Haswell:
				case IntelCodeNames.Haswell_E:
				case IntelCodeNames.Broadwell_E:
				case IntelCodeNames.Skylake_X:
				case IntelCodeNames.Cometlake:
				case IntelCodeNames.Rocketlake:
				case IntelCodeNames.Alderlake:
				case IntelCodeNames.Arrowlake:
				case IntelCodeNames.Novalake:
					if (m_cpuVoltageMgr != null)
					{
						m_cpuVoltageMgr.GetVoltage(ref pTuningConfigDatas);
					}
					break;
				}
				break;
			case ProcessorVendors.Amd:
				break;
			}
			if (m_voltageMgr != null)
			{
				voltageDatas = new List<TuningConfigData>();
				m_voltageMgr.GetData(ref voltageDatas);
				// General entries are appended after any CPU-specific ones, keeping the same order
				// that GetVoltageConfig produces.
				pTuningConfigDatas.AddRange(voltageDatas);
			}
		}

		/// <summary>
		/// Writes voltages through the CPU voltage manager for the listed Intel code names, then
		/// through the general voltage manager. A null or empty list is ignored.
		/// </summary>
		private void UpdaqteVoltageData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
		{
			IntelCodeNames codeName = IntelCodeNames.Unknown;
			AmdCodeNames amdCodeName = AmdCodeNames.Unknown;
			if (pSaveTunningConfigDatas == null)
			{
				return;
			}
			if (pSaveTunningConfigDatas.Count == 0)
			{
				return;
			}
			switch (ProcessorVendor)
			{
			case ProcessorVendors.Intel:
				IntelCPUParser.ToCodeName(ProcessorSignature, out codeName);
				switch (codeName)
				{
				case IntelCodeNames.Haswell:
				case IntelCodeNames.Haswell_E:
				case IntelCodeNames.Broadwell_E:
				case IntelCodeNames.Skylake_X:
				case IntelCodeNames.Cometlake:
				case IntelCodeNames.Rocketlake:
				case IntelCodeNames.Alderlake:
				case IntelCodeNames.Raptorlake:
				case IntelCodeNames.Arrowlake:
				case IntelCodeNames.Novalake:
					if (m_cpuVoltageMgr != null)
					{
						m_cpuVoltageMgr.SetVoltage(ref pSaveTunningConfigDatas);
					}
					break;
				}
				break;
			case ProcessorVendors.Amd:
				AmdCPUParser.ToCodeName(ProcessorSignature, out amdCodeName);
				// For these two AMD code names, the general voltage manager receives the list here
				// in addition to the unconditional call below.
				if (amdCodeName == AmdCodeNames.Renoir || amdCodeName == AmdCodeNames.MatisseGoldenPin)
				{
					m_voltageMgr?.SetData(ref pSaveTunningConfigDatas);
				}
				break;
			}
			if (m_voltageMgr != null)
			{
				m_voltageMgr.SetData(ref pSaveTunningConfigDatas);
			}
		}

		/// <summary>
		/// Replaces the list's contents with the CPU voltage manager's entries; if there is no
		/// manager the list is just cleared.
		/// </summary>
		private void RetreieveCpuVoltageData(ref List<TuningConfigData> pTuningConfigDatas)
		{
			if (pTuningConfigDatas != null)
			{
				if (pTuningConfigDatas.Count > 0)
				{
					pTuningConfigDatas.Clear();
				}
				if (m_cpuVoltageMgr != null)
				{
					m_cpuVoltageMgr.GetVoltage(ref pTuningConfigDatas);
				}
			}
		}

		private void ConvertString2Float(string source, out float destination)
		{
			string[] separator = new string[1] { " " };
			string[] parts = source.Split(separator, StringSplitOptions.None);
			destination = Convert.ToSingle(parts[0]);
		}

		/// <summary>
		/// Hands a non-empty list to the CPU voltage manager when one exists; a null or empty list
		/// leaves everything unchanged.
		/// </summary>
		private void UpdaqteCpuVoltageData(ref List<SaveTunningConfigData> pTuningConfigDatas)
		{
			if (pTuningConfigDatas != null)
			{
				if (pTuningConfigDatas.Count == 0)
				{
					return;
				}
				if (m_cpuVoltageMgr != null)
				{
					m_cpuVoltageMgr.SetVoltage(ref pTuningConfigDatas);
				}
			}
		}

		/// <summary>
		/// Has no try block, so exceptions go up to GetProcessorUncoreRatio, which zeroes the
		/// outputs. On success Precision is fixed at 1 because ratios are whole numbers.
		/// </summary>
		private void RetrieveIntelProcessorUncoreRatio(ref uint pRatioValue, ref TuningValueRange pRatioRange)
		{
			uint pValue = 0u;
			CpuRatioRange cpuRatioRange = null;
			pRatioValue = 0u;
			pRatioRange.BaseValue = 0u;
			pRatioRange.Increment = 0u;
			pRatioRange.MaximumValue = 0u;
			pRatioRange.Precision = 0u;
			if (IsSupported && m_cpuRatioMgr != null)
			{
				cpuRatioRange = new CpuRatioRange();
				m_cpuRatioMgr.GetUncoreRatio(ref pValue, ref cpuRatioRange);
				pRatioValue = pValue;
				pRatioRange.BaseValue = cpuRatioRange.RatioMin;
				pRatioRange.MaximumValue = cpuRatioRange.RatioMax;
				pRatioRange.Increment = cpuRatioRange.Step;
				pRatioRange.Precision = 1u;
			}
		}

		private void RetrieveIntelProcessorUncoreRatioPrev(ref uint pRatioValue, ref TuningValueRange pRatioRange)
		{
			uint pValue = 0u;
			CpuRatioRange cpuRatioRange = null;
			IntelCodeNames codeName = IntelCodeNames.Unknown;
			pRatioValue = 0u;
			pRatioRange.BaseValue = 0u;
			pRatioRange.Increment = 0u;
			pRatioRange.MaximumValue = 0u;
			pRatioRange.Precision = 0u;
			if (IsSupported && m_cpuRatioMgr != null)
			{
				cpuRatioRange = new CpuRatioRange();
				codeName = IntelCodeNames.Unknown;
				IntelCPUParser.ToCodeName(ProcessorSignature, out codeName);
				pRatioRange.Precision = 1u;
				switch (codeName)
				{
				case IntelCodeNames.Haswell:
					(m_cpuRatioMgr as IntelCpuRatioHaswell).GetUncoreRatio(ref pValue, ref cpuRatioRange);
					pRatioValue = pValue;
					pRatioRange.BaseValue = cpuRatioRange.RatioMin;
					pRatioRange.MaximumValue = cpuRatioRange.RatioMax;
					pRatioRange.Increment = cpuRatioRange.Step;
					break;
				case IntelCodeNames.Haswell_E:
				case IntelCodeNames.Broadwell_E:
				case IntelCodeNames.Skylake_X:
					(m_cpuRatioMgr as IntelCpuRatioHaswellE).GetUncoreRatio(ref pValue, ref cpuRatioRange);
					pRatioValue = pValue;
					pRatioRange.BaseValue = cpuRatioRange.RatioMin;
					pRatioRange.MaximumValue = cpuRatioRange.RatioMax;
					pRatioRange.Increment = cpuRatioRange.Step;
					break;
				case IntelCodeNames.Kabylake:
				case IntelCodeNames.Kabylake_X:
					(m_cpuRatioMgr as IntelCpuRatioKabylake).GetUncoreRatio(ref pValue, ref cpuRatioRange);
					pRatioValue = pValue;
					pRatioRange.BaseValue = cpuRatioRange.RatioMin;
					pRatioRange.MaximumValue = cpuRatioRange.RatioMax;
					pRatioRange.Increment = cpuRatioRange.Step;
					break;
				default:
					(m_cpuRatioMgr as IntelCpuRatioSkylake).GetUncoreRatio(ref pValue, ref cpuRatioRange);
					pRatioValue = pValue;
					pRatioRange.BaseValue = cpuRatioRange.RatioMin;
					pRatioRange.MaximumValue = cpuRatioRange.RatioMax;
					pRatioRange.Increment = cpuRatioRange.Step;
					break;
				}
			}
		}

		/// <summary>
		/// Intel core ratios are always treated as editable; for AMD the shared motherboard
		/// restriction decides whether the core ratio may change.
		/// </summary>
		private bool CheckCpuRatioEditable()
		{
			bool result = true;
			TuningConfigDataType configDataType = TuningConfigDataType.CpuCoreRatio;
			if (ProcessorVendor == ProcessorVendors.Amd)
			{
				result = ((IMotherboardRestriction)AmdMotherboardRestriction.Instance).IsEditable(configDataType);
			}
			return result;
		}
	}
}
