/*
 * Reads and writes per-fan automatic stop settings through a WMI management object, for boards
 * whose group number appears in an Intel or AMD support list. Construction works out the group
 * number, using the board identifier when 0 is passed, and checks it against the list for the
 * detected processor vendor. It then loads fan and temperature placement tables from an
 * arrangement object, and IsSupported becomes true only when every one of these steps succeeds.
 * Read and Write both first pull enable flags, modes, temperature limits and temperature input
 * selections for every fan channel into parallel lists indexed by channel number. Read turns those
 * lists into config objects, while Write merges the requested configs into them and writes back
 * only the groups that changed.
 */
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.AutoFanStopMode;
using Norrano.Processor;
using Norrano.WmiAcpi.EnvironmentControl.CoolingDevice.Fan.AutoFanStopMode;
using System;
using System.Collections.Generic;
using System.Linq;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.TemperatureInputs;
using Norrano.EnvironmentControl.CoolingDevice.Fan.Intel.IT86XX;
using Norrano.EnvironmentControl.CoolingDevice.Fan.Amd.IT86XX;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.AutoFanStopMode.Wmi
{
	internal class AutoFanStopWmixxRegulator : IT86xxAutoFanStopBase
	{
        /// <summary>
		/// 呼叫管理使用Windows Management Instrumentation(WMI)服务進行NORRANO提供的主機板系統相關功能項目的管理類別。
		/// </summary>
		private GAS1AutoFanStopManagement m_GAS1AutoFanStopManager;

		/// <summary>
		/// Arrangement object for the detected board, set once by an
		/// InitFanAndTemperatureArrangementObject overload. Once it is non-null, later calls to
		/// either overload return true without replacing it, and both placement tables are filled
		/// from it.
		/// </summary>
		private IIT8xxxArrangement m_IT8xxxArrangementManager;

		/// <summary>
		/// Passing 0 makes the other constructor detect the group number from the board instead of
		/// using a given one.
		/// </summary>
		public AutoFanStopWmixxRegulator() : this(0UL)
		{
		}

		/// <summary>
		/// IsSupported and HardwareInfo are reset first, so any early return or exception leaves
		/// the instance marked unsupported.
		/// </summary>
		public AutoFanStopWmixxRegulator(ulong groupNumber)
		{
			ulong currentGroupNumber = 0UL;
			base.IsSupported = false;
			base.HardwareInfo = null;
			// A group number of 0 means none was given. It is then read from the vendor-specific
			// identifier, and currentGroupNumber stays 0 if no identifier exists.
			if (groupNumber == 0UL)
			{
				// If no identifier can be created for the vendor, construction stops here with
				// HardwareInfo still null.
				if (!this.InitMotherboardGroupIdentifierObject())
				{
					return;
				}
				if (this.m_mbHealthIdentifier != null)
				{
					this.m_mbHealthIdentifier.GetGroupNumber(out currentGroupNumber);
				}
			}
			else
			{
				currentGroupNumber = groupNumber;
			}
			// Any exception during initialization is swallowed and the regulator is reported as
			// unsupported rather than failing construction.
			try
			{
				this.InitObjects(currentGroupNumber);
			}
			catch
			{
				base.IsSupported = false;
			}
		}

		/// <summary>
		/// On success the list is refilled with converted configs; on every failure path before the
		/// conversion it is returned empty.
		/// </summary>
		public override bool Read(ref List<AutoFanStopConfig> pCurrentZeroRPMFanModeFanStopConfigs)
		{
			bool result = false;
			List<bool> pCurrentEnableFlagList = null;
			List<int> fanControlModeList = null;
			List<int> minimumValueList = null;
			List<int> debounceValueList = null;
			List<int> temperatureInputSelectionList = null;
			// A null list cannot be refilled, because the parameter is passed by ref but the list
			// object itself is never replaced here.
			if (pCurrentZeroRPMFanModeFanStopConfigs == null)
			{
				return result;
			}
			// Clearing before the support checks means each early return hands the caller an empty
			// list, not stale entries.
			if (pCurrentZeroRPMFanModeFanStopConfigs.Count > 0)
			{
				pCurrentZeroRPMFanModeFanStopConfigs.Clear();
			}
			if (!base.IsSupported)
			{
				return result;
			}
			if (this.m_fanControlPlacements == null)
			{
				return result;
			}
			if (this.m_fanControlPlacements.Count == 0)
			{
				return result;
			}
			pCurrentEnableFlagList = new List<bool>();
			fanControlModeList = new List<int>();
			minimumValueList = new List<int>();
			debounceValueList = new List<int>();
			temperatureInputSelectionList = new List<int>();
			// Fills all five lists with one entry per fan channel, read from WMI, or returns false
			// after the first group that fails.
			result = this.RetrieveWmixxConfigs(ref pCurrentEnableFlagList, ref fanControlModeList, ref minimumValueList, ref debounceValueList, ref temperatureInputSelectionList);
			if (!result)
			{
				return result;
			}
			// The placements map channel indexes in the lists to the fans described by the
			// resulting configs.
			result = AutoFanStopConfigConverter.To(this.m_fanControlPlacements, pCurrentEnableFlagList, fanControlModeList, minimumValueList, debounceValueList, temperatureInputSelectionList, ref pCurrentZeroRPMFanModeFanStopConfigs);
			return result;
		}

		/// <summary>
		/// Current values are read back first and then overlaid with the requested configs, so
		/// channels or fields the caller leaves out keep their hardware values.
		/// </summary>
		public override bool Write(List<AutoFanStopConfig> newZeroRPMFanModeFanStopConfigs)
		{
			bool result = false;
			List<bool> enableFlagList = null;
			List<int> fanControlModeList = null;
			List<int> minimumValueList = null;
			List<int> debounceValueList = null;
			List<int> temperatureInputSelectionList = null;
			bool enableFlagChanged = false;
			bool fanControlModeChanged = false;
			bool minimumValueChanged = false;
			bool debounceValueChanged = false;
			bool temperatureInputSelectionChanged = false;
			// An empty request is treated as a failure, not as a no-op.
			if (newZeroRPMFanModeFanStopConfigs.Count == 0)
			{
				return result;
			}
			if (!base.IsSupported)
			{
				return result;
			}
			if (this.m_fanControlPlacements == null)
			{
				return result;
			}
			if (this.m_fanControlPlacements.Count == 0)
			{
				return result;
			}
			enableFlagList = new List<bool>();
			fanControlModeList = new List<int>();
			minimumValueList = new List<int>();
			debounceValueList = new List<int>();
			temperatureInputSelectionList = new List<int>();
			// Reading before writing gives the converter a complete baseline for every channel and
			// records -1 for channels whose temperature input selection could not be read.
			result = this.RetrieveWmixxConfigs(ref enableFlagList, ref fanControlModeList, ref minimumValueList, ref debounceValueList, ref temperatureInputSelectionList);
			if (!result)
			{
				return result;
			}
			// The converter updates the lists in place with the requested values and reports
			// through the out flags which field groups differ from what was read.
			result = AutoFanStopConfigConverter.To(this.m_fanControlPlacements, newZeroRPMFanModeFanStopConfigs, ref enableFlagList, ref fanControlModeList, ref minimumValueList, ref debounceValueList, ref temperatureInputSelectionList, out enableFlagChanged, out fanControlModeChanged, out minimumValueChanged, out debounceValueChanged, out temperatureInputSelectionChanged);
			if (!result)
			{
				return result;
			}
			// Only these four flags lead to writes. When none is set, nothing is sent to WMI and
			// the call still succeeds.
			if (!enableFlagChanged && !minimumValueChanged && !debounceValueChanged && !temperatureInputSelectionChanged)
			{
				result = true;
				return result;
			}
			// Each step returns on failure, so a failed input-selection write skips the limit and
			// enable-flag writes, and the enable flags are always written last.
			if (temperatureInputSelectionChanged)
			{
				result = this.UpdateWmixxTemperatureInputSelection(temperatureInputSelectionList);
				if (!result)
				{
					return result;
				}
			}
			// Minimum and debounce are written together because each channel's high limit is
			// computed from both; the input-selection list only marks channels to skip.
			if (minimumValueChanged || debounceValueChanged)
			{
				result = this.UpdateWmixxMinimumValues(temperatureInputSelectionList, minimumValueList, debounceValueList);
				if (!result)
				{
					return result;
				}
			}
			// Enable flags go out only for channels whose input selection is not -1, as in the
			// previous steps.
			if (enableFlagChanged)
			{
				result = this.UpdateWmixxEnableFlag(temperatureInputSelectionList, enableFlagList);
				return result;
			}
			return result;
		}

		public override bool ReadPollingTime(out int pCurrentPollingTime)
		{
			bool result = false;
			pCurrentPollingTime = 0;
			if (!base.IsSupported)
			{
				return result;
			}
			if (this.m_temperatureInputPlacements == null)
			{
				return result;
			}
			if (this.m_temperatureInputPlacements.Count == 0)
			{
				return result;
			}
			return result;
		}

		public override bool WritePollingTime(int newPollingTime)
		{
			bool result = false;
			if (!base.IsSupported)
			{
				return result;
			}
			if (this.m_temperatureInputPlacements == null)
			{
				return result;
			}
			int count = this.m_temperatureInputPlacements.Count;
			return result;
		}

		/// <summary>
		/// Reports only whether the WMI management object is available, without looking at any
		/// group number.
		/// </summary>
		public static bool IsSupportByWmi()
		{
			return GAS1AutoFanStopManagement.Instance.IsSupported;
		}

		/// <summary>
		/// Chooses the Intel or AMD group list from the detected processor vendor; any other vendor
		/// is unsupported. Unlike IsSupportByWmi, this checks only the lists, not WMI availability.
		/// </summary>
		public static bool IsSupport(ulong groupNumber)
		{
			bool result = false;
			ProcessorVendors processorVendors = ProcessorVendors.Intel;
			uint processorInformation = 0U;
			ProcessorInterpretor.GetProcessorManufacturerByPreparation(out processorVendors, out processorInformation);
			switch (processorVendors)
			{
			case ProcessorVendors.Intel:
				result = AutoFanStopWmixxRegulator.IsSupportIntelMotherboard(groupNumber);
				break;
			case ProcessorVendors.Amd:
				result = AutoFanStopWmixxRegulator.IsSupportAmdMotherboard(groupNumber);
				break;
			default:
				result = false;
				break;
			}
			return result;
		}

		public static bool IsSupportAmdMotherboard(ulong groupNumber)
		{
			return AutoFanStopWmixxRegulator.CheckAmdGroupNumberSupported(groupNumber);
		}

		public static bool IsSupportIntelMotherboard(ulong groupNumber)
		{
			return AutoFanStopWmixxRegulator.CheckIntelGroupNumberSupported(groupNumber);
		}

		private static bool CheckSupported(ulong groupNumber, out MotherboardGroupIdentificationBasicDescription pCurrentGroupNumberDescription)
		{
			bool result = false;
			pCurrentGroupNumberDescription = null;
			if (groupNumber == 0UL)
			{
				return result;
			}
			pCurrentGroupNumberDescription = new MotherboardGroupIdentificationBasicDescription();
			result = GAS1AutoFanStopManagement.Instance.IsSupported;
			if (!result)
			{
				return result;
			}
			MotherboardGroupBasicParser.ToDescription(groupNumber, out pCurrentGroupNumberDescription);
			return result;
		}

		/// <summary>
		/// On success the description is filled from the group number. On failure it is null for
		/// group 0 and otherwise a new, empty description.
		/// </summary>
		private static bool CheckGroupNumberSupported(ProcessorVendors processorVendor, ulong groupNumber, out MotherboardGroupIdentificationBasicDescription pCurrentGroupNumberDescription)
		{
			bool result = false;
			pCurrentGroupNumberDescription = null;
			if (groupNumber == 0UL)
			{
				return result;
			}
			pCurrentGroupNumberDescription = new MotherboardGroupIdentificationBasicDescription();
			switch (processorVendor)
			{
			case ProcessorVendors.Intel:
				result = AutoFanStopWmixxRegulator.CheckIntelGroupNumberSupported(groupNumber);
				break;
			case ProcessorVendors.Amd:
				result = AutoFanStopWmixxRegulator.CheckAmdGroupNumberSupported(groupNumber);
				break;
			default:
				result = false;
				break;
			}
			if (!result)
			{
				return result;
			}
			MotherboardGroupBasicParser.ToDescription(groupNumber, out pCurrentGroupNumberDescription);
			return result;
		}

		/// <summary>
		/// A group number is accepted only when the Intel identifier exists, reports it as
		/// supported, it does not cast to NotSupport, and it matches one of the values listed
		/// below.
		/// </summary>
		private static bool CheckIntelGroupNumberSupported(ulong groupNumber)
		{
			bool result = false;
			MotherboardGroupIdentifier motherboardGroupIdentifier = null;
			MotherboardGroupIdentification motherboardGroupIdentification = MotherboardGroupIdentification.NotSupport;
			motherboardGroupIdentifier = MotherboardGroupIdentifier.Instance;
			if (motherboardGroupIdentifier == null)
			{
				return result;
			}
			if (!motherboardGroupIdentifier.IsSupport(groupNumber))
			{
				return result;
			}
			// The group number is reinterpreted directly as the enumeration, so the switch
			// compares against its raw numeric value.
			motherboardGroupIdentification = (MotherboardGroupIdentification)groupNumber;
			if (motherboardGroupIdentification == MotherboardGroupIdentification.NotSupport)
			{
				return result;
			}
			// Explicit allow-list of group numbers. Any value not listed falls to default and is
			// rejected, even if the identifier itself supports it.
			switch ((long)motherboardGroupIdentification)
			{
			case 805438471L:
			case 805504007L:
			case 805570055L:
			case 805635591L:
			case 822412807L:
			case 839190023L:
			case 1073873927L:
			case 1073939207L:
			case 1073939463L:
			case 1074005511L:
			case 1074071047L:
			case 1090717191L:
			case 1107559943L:
			case 1610744839L:
			case 1610810375L:
			case 1610875911L:
			case 1610876423L:
			case 1610941959L:
			case 1627522055L:
			case 1627719175L:
			case 1879180295L:
			case 1879245831L:
			case 1879246343L:
			case 1879311367L:
			case 1879311879L:
			case 1879377415L:
			case 1879442951L:
			case 1912931847L:
			case 2147615750L:
			case 2147615751L:
			case 2147681286L:
			case 2147681287L:
			case 2147747334L:
			case 2147747335L:
			case 2147812870L:
			case 2147812871L:
			case 2147878406L:
			case 2147878407L:
			case 2164458503L:
			case 2164524550L:
			case 2164524551L:
			case 2164590087L:
			case 2416116742L:
			case 2416116743L:
			case 2416182790L:
			case 2416182791L:
			case 2416248326L:
			case 2416248327L:
			case 2416313862L:
			case 2416313863L:
			case 2432893958L:
			case 2432893959L:
			case 2432960006L:
			case 2433025542L:
			case 2433091078L:
			case 2433091079L:
			case 2684486663L:
			case 2684552199L:
			case 2684552711L:
			case 2684618247L:
			case 2684683783L:
			case 2684749319L:
			case 2701263879L:
			case 2701329927L:
			case 2701395463L:
			case 2701526535L:
			case 2718107143L:
			case 2952988167L:
			case 2953184775L:
				result = true;
				break;
			default:
				result = false;
				break;
			}
			return result;
		}

		/// <summary>
		/// Same sequence of checks as the Intel version, but using the AMD identifier, the AMD
		/// enumeration and its own allow-list.
		/// </summary>
		private static bool CheckAmdGroupNumberSupported(ulong groupNumber)
		{
			bool result = false;
			AmdMotherboardGroupIdentifier amdMotherboardGroupIdentifier = null;
			AmdMotherboardGroupIdentification amdMotherboardGroupIdentification = AmdMotherboardGroupIdentification.NotSupport;
			amdMotherboardGroupIdentifier = AmdMotherboardGroupIdentifier.Instance;
			if (amdMotherboardGroupIdentifier == null)
			{
				return result;
			}
			if (!amdMotherboardGroupIdentifier.IsSupport(groupNumber))
			{
				return result;
			}
			amdMotherboardGroupIdentification = (AmdMotherboardGroupIdentification)groupNumber;
			if (amdMotherboardGroupIdentification == AmdMotherboardGroupIdentification.NotSupport)
			{
				return result;
			}
			// The AMD allow-list shares some values with the Intel list; which list applies
			// depends only on the vendor detected by the caller.
			switch ((long)amdMotherboardGroupIdentification)
			{
			case 302122247L:
			case 805438727L:
			case 805504263L:
			case 805570055L:
			case 805635591L:
			case 822281479L:
			case 838993159L:
			case 839058695L:
			case 839124487L:
			case 839190023L:
			case 1073939463L:
			case 1074071047L:
			case 1610810631L:
			case 1610941959L:
			case 1611007239L:
			case 1611007495L:
			case 1627522311L:
			case 1627587847L:
			case 1627653383L:
			case 1627719175L:
			case 1879180551L:
			case 1879246087L:
			case 1879377415L:
			case 1895957767L:
			case 1896023303L:
			case 1896154631L:
			case 2147681287L:
			case 2147878407L:
			case 2416116742L:
			case 2416116998L:
			case 2416117254L:
			case 2416182535L:
			case 2416182790L:
			case 2416248070L:
			case 2416248326L:
			case 2416313607L:
			case 2416313862L:
			case 2432894214L:
			case 2432960006L:
			case 2449737222L:
			case 2684552454L:
			case 2684552455L:
			case 2684552711L:
			case 2684617991L:
			case 2684618247L:
			case 2684683527L:
			case 2684683783L:
			case 2684749063L:
			case 2684749319L:
			case 2701329671L:
			case 2701395207L:
			case 2701526279L:
			case 2718172423L:
				result = true;
				break;
			default:
				result = false;
				break;
			}
			return result;
		}

		/// <summary>
		/// Runs in order: vendor detection, group number check, WMI manager, arrangement object,
		/// fan table, temperature table. IsSupported is set only if all of them succeed.
		/// </summary>
		private void InitObjects(ulong groupNumber)
		{
			bool initialized = false;
			ProcessorVendors processorVendor = ProcessorVendors.Intel;
			uint processorInformation = 0U;
			MotherboardGroupIdentificationBasicDescription motherboardGroupIdentificationBasicDescription = null;
			MotherboardGroupIdentification intelHealthId = MotherboardGroupIdentification.NotSupport;
			AmdMotherboardGroupIdentification amdHealthId = AmdMotherboardGroupIdentification.NotSupport;
			ProcessorInterpretor.GetProcessorManufacturerByPreparation(out processorVendor, out processorInformation);
			// An unsupported group still receives a default HardwareInfo, which differs from the
			// null left when the identifier cannot be created.
			if (!AutoFanStopWmixxRegulator.CheckGroupNumberSupported(processorVendor, groupNumber, out motherboardGroupIdentificationBasicDescription))
			{
				base.HardwareInfo = new EnvironmentControllerInfo();
				return;
			}
			// From here on, HardwareInfo carries the group number even if a later step fails and
			// IsSupported stays false.
			base.HardwareInfo = new EnvironmentControllerInfo(groupNumber);
			this.m_GAS1AutoFanStopManager = GAS1AutoFanStopManagement.Instance;
			if (this.m_GAS1AutoFanStopManager == null)
			{
				return;
			}
			if (!this.m_GAS1AutoFanStopManager.IsSupported)
			{
				return;
			}
			// For vendors other than Intel and AMD, initialized stays false and initialization
			// stops at the next check.
			switch (processorVendor)
			{
			case ProcessorVendors.Intel:
				intelHealthId = (MotherboardGroupIdentification)groupNumber;
				initialized = this.InitFanAndTemperatureArrangementObject(intelHealthId);
				break;
			case ProcessorVendors.Amd:
				amdHealthId = (AmdMotherboardGroupIdentification)groupNumber;
				initialized = this.InitFanAndTemperatureArrangementObject(amdHealthId);
				break;
			}
			if (!initialized)
			{
				return;
			}
			// The fan table must be loaded before any Read or Write, since both return false when
			// it is empty.
			initialized = this.InitFanMappingTable();
			if (!initialized)
			{
				return;
			}
			initialized = this.InitTemperatureMappingTable();
			if (!initialized)
			{
				return;
			}
			base.IsSupported = true;
		}

		/// <summary>
		/// Reuses an existing identifier; otherwise it picks the Intel or AMD singleton based on
		/// the detected processor vendor. Returns false for any other vendor or when the singleton
		/// is null.
		/// </summary>
		private bool InitMotherboardGroupIdentifierObject()
		{
			ProcessorVendors processorVendors = ProcessorVendors.Intel;
			uint processorInformation = 0U;
			if (this.m_mbHealthIdentifier != null)
			{
				return true;
			}
			ProcessorInterpretor.GetProcessorManufacturerByPreparation(out processorVendors, out processorInformation);
			switch (processorVendors)
			{
			case ProcessorVendors.Intel:
				this.m_mbHealthIdentifier = MotherboardGroupIdentifier.Instance;
				break;
			case ProcessorVendors.Amd:
				this.m_mbHealthIdentifier = AmdMotherboardGroupIdentifier.Instance;
				break;
			}
			return this.m_mbHealthIdentifier != null;
		}

		/// <summary>
		/// Accepts the arrangement only when the one created for this group number does not report
		/// NotSupport.
		/// </summary>
		private bool InitFanAndTemperatureArrangementObject(MotherboardGroupIdentification healthid)
		{
			bool result = false;
			if (this.m_IT8xxxArrangementManager != null)
			{
				result = true;
				return result;
			}
			result = (FanIT86xxArrangement.CreateInstance(healthid).HealthNumber != MotherboardGroupIdentification.NotSupport);
			if (!result)
			{
				return result;
			}
			this.m_IT8xxxArrangementManager = FanIT86xxArrangement.CreateInstance(healthid);
			return result;
		}

		/// <summary>
		/// AMD counterpart of the overload above, using the AMD arrangement type and enumeration.
		/// </summary>
		private bool InitFanAndTemperatureArrangementObject(AmdMotherboardGroupIdentification healthid)
		{
			bool result = false;
			if (this.m_IT8xxxArrangementManager != null)
			{
				result = true;
				return result;
			}
			result = (AmdFanIT86xxArrangement.CreateInstance(healthid).HealthNumber != AmdMotherboardGroupIdentification.NotSupport);
			if (!result)
			{
				return result;
			}
			this.m_IT8xxxArrangementManager = AmdFanIT86xxArrangement.CreateInstance(healthid);
			return result;
		}

		/// <summary>
		/// The table is reset before reloading, so it holds only the placements reported by the
		/// current arrangement object; an empty result counts as failure.
		/// </summary>
		private bool InitFanMappingTable()
		{
			bool result = false;
			if (this.m_fanControlPlacements == null)
			{
				this.m_fanControlPlacements = new List<FanControlPlacement>();
			}
			if (this.m_fanControlPlacements.Count > 0)
			{
				this.m_fanControlPlacements.Clear();
			}
			if (this.m_IT8xxxArrangementManager == null)
			{
				return result;
			}
			this.m_IT8xxxArrangementManager.Get(ref this.m_fanControlPlacements);
			result = (this.m_fanControlPlacements.Count > 0);
			return result;
		}

		/// <summary>
		/// Same reset-then-load pattern as the fan table, applied to the temperature input
		/// placements.
		/// </summary>
		private bool InitTemperatureMappingTable()
		{
			bool result = false;
			if (this.m_temperatureInputPlacements == null)
			{
				this.m_temperatureInputPlacements = new List<TemperatureInputPlacement>();
			}
			if (this.m_temperatureInputPlacements.Count > 0)
			{
				this.m_temperatureInputPlacements.Clear();
			}
			if (this.m_IT8xxxArrangementManager == null)
			{
				return result;
			}
			this.m_IT8xxxArrangementManager.Get(ref this.m_temperatureInputPlacements);
			result = (this.m_temperatureInputPlacements.Count > 0);
			return result;
		}

		/// <summary>
		/// Works out how many WMI channel indexes to query. It is 0 when there are no placements,
		/// the placement count when there are 5 or more, and otherwise the highest placement Index
		/// plus 1.
		/// </summary>
		private void RetrieveFanControlCount(out int pFanControlCount)
		{
			pFanControlCount = 0;
			if (this.m_fanControlPlacements == null || this.m_fanControlPlacements.Count == 0)
			{
				return;
			}
			if (this.m_fanControlPlacements.Count >= 5)
			{
				pFanControlCount = this.m_fanControlPlacements.Count;
				return;
			}
			// With fewer than 5 placements, gaps in Index are covered: placements with Index 0 and
			// 2 give a count of 3, so channel 1 is also read.
			int maxIndex = this.m_fanControlPlacements.Max((FanControlPlacement t) => t.Index);
			pFanControlCount = maxIndex + 1;
		}

		/// <summary>
		/// All five lists must be non-null and are cleared as they are checked. The reads then run
		/// in a fixed order and stop at the first one that fails, leaving the later lists empty.
		/// </summary>
		private bool RetrieveWmixxConfigs(ref List<bool> pCurrentEnableFlagList, ref List<int> pCurrentBiosFanControlModeList, ref List<int> pCurrentMinimumValueList, ref List<int> pCurrentDebounceValueList, ref List<int> pCurrentTemperatureInputSelectionList)
		{
			bool result = false;
			int fanControlCount = 0;
			if (pCurrentEnableFlagList == null)
			{
				return result;
			}
			if (pCurrentEnableFlagList.Count > 0)
			{
				pCurrentEnableFlagList.Clear();
			}
			if (pCurrentBiosFanControlModeList == null)
			{
				return result;
			}
			if (pCurrentBiosFanControlModeList.Count > 0)
			{
				pCurrentBiosFanControlModeList.Clear();
			}
			if (pCurrentMinimumValueList == null)
			{
				return result;
			}
			if (pCurrentMinimumValueList.Count > 0)
			{
				pCurrentMinimumValueList.Clear();
			}
			if (pCurrentDebounceValueList == null)
			{
				return result;
			}
			if (pCurrentDebounceValueList.Count > 0)
			{
				pCurrentDebounceValueList.Clear();
			}
			if (pCurrentTemperatureInputSelectionList == null)
			{
				return result;
			}
			if (pCurrentTemperatureInputSelectionList.Count > 0)
			{
				pCurrentTemperatureInputSelectionList.Clear();
			}
			this.RetrieveFanControlCount(out fanControlCount);
			if (fanControlCount == 0)
			{
				return result;
			}
			// Every retrieved list has fanControlCount entries, so list position i always means
			// WMI channel i.
			result = this.RetrieveWmixxEnableFlag(fanControlCount, ref pCurrentEnableFlagList);
			if (!result)
			{
				return result;
			}
			result = this.RetrieveWmixxFanControlModes(fanControlCount, ref pCurrentBiosFanControlModeList);
			if (!result)
			{
				return result;
			}
			result = this.RetrieveWmixxMinimumValues(fanControlCount, ref pCurrentMinimumValueList, ref pCurrentDebounceValueList);
			if (!result)
			{
				return result;
			}
			result = this.RetrieveWmixxTemperatureInputSelection(fanControlCount, ref pCurrentTemperatureInputSelectionList);
			return result;
		}

		/// <summary>
		/// Adds one IsEnable result for each channel from 0 to sourceFanControlCount - 1. It fails
		/// only on a zero count or an unavailable manager, not on a per-channel value.
		/// </summary>
		private bool RetrieveWmixxEnableFlag(int sourceFanControlCount, ref List<bool> pCurrentEnableFlagList)
		{
			bool result = false;
			if (pCurrentEnableFlagList == null)
			{
				return result;
			}
			if (pCurrentEnableFlagList.Count > 0)
			{
				pCurrentEnableFlagList.Clear();
			}
			if (sourceFanControlCount == 0)
			{
				return result;
			}
			if (this.m_GAS1AutoFanStopManager == null)
			{
				return result;
			}
			if (!this.m_GAS1AutoFanStopManager.IsSupported)
			{
				return result;
			}
			for (int i = 0; i < sourceFanControlCount; i++)
			{
				pCurrentEnableFlagList.Add(this.m_GAS1AutoFanStopManager.IsEnable(i));
			}
			result = (pCurrentEnableFlagList.Count > 0);
			return result;
		}

		/// <summary>
		/// No mode is read from WMI; every channel is filled with 0 so the list lines up with the
		/// others.
		/// </summary>
		private bool RetrieveWmixxFanControlModes(int sourceFanControlCount, ref List<int> pCurrentBiosFanControlModeList)
		{
			bool result = false;
			if (pCurrentBiosFanControlModeList == null)
			{
				return result;
			}
			if (pCurrentBiosFanControlModeList.Count > 0)
			{
				pCurrentBiosFanControlModeList.Clear();
			}
			if (sourceFanControlCount == 0)
			{
				return result;
			}
			if (this.m_GAS1AutoFanStopManager == null)
			{
				return result;
			}
			if (!this.m_GAS1AutoFanStopManager.IsSupported)
			{
				return result;
			}
			for (int i = 0; i < sourceFanControlCount; i++)
			{
				pCurrentBiosFanControlModeList.Add(0);
			}
			result = (pCurrentBiosFanControlModeList.Count > 0);
			return result;
		}

		/// <summary>
		/// The WMI limits are stored as a minimum plus a debounce width. For example, a low limit
		/// of 40 and a high limit of 45 give minimum 40 and debounce 5.
		/// </summary>
		private bool RetrieveWmixxMinimumValues(int sourceFanControlCount, ref List<int> pCurrentMinimumValueList, ref List<int> pCurrentDebounceValueList)
		{
			bool result = false;
			int lowLimit = 0;
			int highLimit = 0;
			int debounceValue = 0;
			if (pCurrentMinimumValueList == null)
			{
				return result;
			}
			if (pCurrentMinimumValueList.Count > 0)
			{
				pCurrentMinimumValueList.Clear();
			}
			if (pCurrentDebounceValueList == null)
			{
				return result;
			}
			if (pCurrentDebounceValueList.Count > 0)
			{
				pCurrentDebounceValueList.Clear();
			}
			if (sourceFanControlCount == 0)
			{
				return result;
			}
			if (this.m_GAS1AutoFanStopManager == null)
			{
				return result;
			}
			if (!this.m_GAS1AutoFanStopManager.IsSupported)
			{
				return result;
			}
			try
			{
				// Stops at the first channel whose read fails, so fewer than sourceFanControlCount
				// entries are collected.
				for (int i = 0; i < sourceFanControlCount; i++)
				{
					result = this.m_GAS1AutoFanStopManager.ReadTemperatureLimit(i, out lowLimit, out highLimit);
					if (!result)
					{
						break;
					}
					pCurrentMinimumValueList.Add(lowLimit);
					debounceValue = highLimit - lowLimit;
					pCurrentDebounceValueList.Add(debounceValue);
				}
				// A short list means a read failed partway; the finally block then clears both
				// lists so the caller never sees a partial set.
				result = (pCurrentMinimumValueList.Count == sourceFanControlCount);
			}
			catch
			{
				result = false;
			}
			finally
			{
				if (!result)
				{
					pCurrentMinimumValueList.Clear();
					pCurrentDebounceValueList.Clear();
				}
			}
			return result;
		}

		/// <summary>
		/// A failed read for one channel does not fail the whole call. That channel is recorded as
		/// -1 and later writes skip it.
		/// </summary>
		private bool RetrieveWmixxTemperatureInputSelection(int sourceFanControlCount, ref List<int> pCurrentTemperatureInputSelectionList)
		{
			bool result = false;
			int temperatureInputSelection = 0;
			if (pCurrentTemperatureInputSelectionList == null)
			{
				return result;
			}
			if (pCurrentTemperatureInputSelectionList.Count > 0)
			{
				pCurrentTemperatureInputSelectionList.Clear();
			}
			if (sourceFanControlCount == 0)
			{
				return result;
			}
			if (this.m_GAS1AutoFanStopManager == null)
			{
				return result;
			}
			if (!this.m_GAS1AutoFanStopManager.IsSupported)
			{
				return result;
			}
			try
			{
				for (int i = 0; i < sourceFanControlCount; i++)
				{
					temperatureInputSelection = 0;
					result = this.m_GAS1AutoFanStopManager.ReadTemperatureInputSelection(i, out temperatureInputSelection);
					if (!result)
					{
						// For example, with four channels where only channel 2 fails, the list
						// becomes [s0, s1, -1, s3].
						temperatureInputSelection = -1;
					}
					pCurrentTemperatureInputSelectionList.Add(temperatureInputSelection);
				}
				// False here comes only from a zero count or an exception, and in both cases the
				// finally block clears the list.
				result = (pCurrentTemperatureInputSelectionList.Count > 0);
			}
			catch
			{
				result = false;
			}
			finally
			{
				if (!result)
				{
					pCurrentTemperatureInputSelectionList.Clear();
				}
			}
			return result;
		}

		/// <summary>
		/// Channels whose reference input selection is -1 are left untouched. A failed write makes
		/// the result false but does not stop the remaining channels, so some channels may be
		/// written and others not.
		/// </summary>
		private bool UpdateWmixxEnableFlag(List<int> referenceTemperatureInputSelectionList, List<bool> newEnableFlagList)
		{
			bool result = false;
			bool writeResult = false;
			if (newEnableFlagList.Count == 0)
			{
				return result;
			}
			if (this.m_GAS1AutoFanStopManager == null)
			{
				return result;
			}
			if (!this.m_GAS1AutoFanStopManager.IsSupported)
			{
				return result;
			}
			// The lists must be the same length, because position i in both is sent to WMI as
			// channel i.
			if (referenceTemperatureInputSelectionList.Count != newEnableFlagList.Count)
			{
				return result;
			}
			result = true;
			for (int i = 0; i < newEnableFlagList.Count; i++)
			{
				if (referenceTemperatureInputSelectionList[i] != -1)
				{
					writeResult = this.m_GAS1AutoFanStopManager.Enable(i, newEnableFlagList[i]);
					if (!writeResult)
					{
						result = writeResult;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Rebuilds each high limit as minimum plus debounce before writing, which reverses the
		/// split done in RetrieveWmixxMinimumValues.
		/// </summary>
		private bool UpdateWmixxMinimumValues(List<int> referenceTemperatureInputSelectionList, List<int> newMinimumValueList, List<int> newDebounceValueList)
		{
			bool result = false;
			bool writeResult = false;
			int fanControlCount = 0;
			int lowLimit = 0;
			int highLimit = 0;
			if (newMinimumValueList.Count == 0)
			{
				return result;
			}
			if (newMinimumValueList.Count != newDebounceValueList.Count)
			{
				return result;
			}
			if (referenceTemperatureInputSelectionList.Count != newMinimumValueList.Count)
			{
				return result;
			}
			fanControlCount = newMinimumValueList.Count;
			if (this.m_GAS1AutoFanStopManager == null)
			{
				return result;
			}
			if (!this.m_GAS1AutoFanStopManager.IsSupported)
			{
				return result;
			}
			result = true;
			for (int i = 0; i < fanControlCount; i++)
			{
				if (referenceTemperatureInputSelectionList[i] != -1)
				{
					lowLimit = newMinimumValueList[i];
					// For example, minimum 40 with debounce 5 writes low 40 and high 45.
					highLimit = lowLimit + newDebounceValueList[i];
					writeResult = this.m_GAS1AutoFanStopManager.WriteTemperatureLimit(i, lowLimit, highLimit);
					if (!writeResult)
					{
						result = writeResult;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Uses the new list itself to decide which channels to skip; an entry of -1, carried over
		/// from a failed read, is never written.
		/// </summary>
		private bool UpdateWmixxTemperatureInputSelection(List<int> newTemperatureInputSelectionList)
		{
			bool result = false;
			bool writeResult = false;
			if (newTemperatureInputSelectionList.Count == 0)
			{
				return result;
			}
			if (this.m_GAS1AutoFanStopManager == null)
			{
				return result;
			}
			if (!this.m_GAS1AutoFanStopManager.IsSupported)
			{
				return result;
			}
			result = true;
			for (int i = 0; i < newTemperatureInputSelectionList.Count; i++)
			{
				if (newTemperatureInputSelectionList[i] != -1)
				{
					writeResult = this.m_GAS1AutoFanStopManager.WriteTemperatureInputSelection(i, newTemperatureInputSelectionList[i]);
					if (!writeResult)
					{
						result = writeResult;
					}
				}
			}
			return result;
		}
	}
}
