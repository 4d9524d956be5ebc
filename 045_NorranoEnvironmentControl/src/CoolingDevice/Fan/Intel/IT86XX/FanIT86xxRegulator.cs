/*
 * Controls fans and reads temperatures on boards where monitoring is split between an IT86xx-class
 * Super I/O chip and, on some boards, an IT8792 embedded controller reached through an H2RAM
 * manager. The constructor resolves a motherboard group id and picks placement managers for that
 * group. It then finds the chips and builds lists that map each caller-facing fan or temperature
 * index to a chip model and that chip's own Index. Most public calls check IsSupported and the
 * index, look up the placement, and dispatch on its chip model either to the Super I/O object or
 * to the H2RAM manager. Temperature selections are kept as logical list positions for callers,
 * turned into chip-physical inputs on writes, and turned back on reads. Super I/O reads and writes
 * of curves, selections and sensor data are wrapped in a SetupSmbusSlave0 setup and release pair,
 * and the returned mutex is closed afterwards.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.CoolingDevice.Fan.Intel.IT86XX.FanArrangement;
using Norrano.EnvironmentControl.CoolingDevice.Fan.Intel.IT86XX.TemperatureArrangement;
using Norrano.EnvironmentControl.EasyFunctions;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.TemperatureInputs;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT86xxModel;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves;
using Norrano.EnvironmentControl.Mainboard.GroupNumber.Intel;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Intel.IT86XX
{
	/// <summary>
	/// Derives from IT86xxFanCooler. The counts, IsSupported, m_iteMgr,
	/// m_it879XSynchronizationManager and SetupSmbusSlave0 used below are inherited members, and
	/// this class sets the counts and IsSupported during construction.
	/// </summary>
	internal class FanIT86xxRegulator : IT86xxFanCooler
	{
		/// <summary>
		/// Resolves and validates motherboard group numbers. It is set to the shared Instance when
		/// the constructor must detect the group, and is otherwise created in InitObjects.
		/// </summary>
		private MotherboardGroupIdentifier m_mbHealthIdentifier;

		/// <summary>
		/// Locates the chips. It is supplied by the caller or created as a v1 finder in
		/// InitObjects, and InitFanObjects returns early while it is null.
		/// </summary>
		private IT8XXXFinder m_superioFinder;

		/// <summary>
		/// Backs Write2NVRAM and IsWrite2NVRAMSupported. It is created only after InitObjects
		/// returns without throwing, so it stays null when initialization fails and both calls then
		/// return false.
		/// </summary>
		private EasySmartFanSendManagement m_smartFanPokeManager;

		/// <summary>
		/// H2RAM access to the IT8792 embedded controller. It is non-null only when the placement
		/// manager asked for H2RAM and the finder found it. IT8792 curve, calibration and selection
		/// calls all go through it, using the placement's chip-local Index.
		/// </summary>
		private ITH2RamSmartFanMultiCurve m_iteH2RamManager;

		/// <summary>
		/// Second chip object, used to read IT8792 temperatures and fans. It is built from the
		/// H2RAM manager's chip model, base address and version when H2RAM exists, or found
		/// directly when only the IT879x flag is set.
		/// </summary>
		private IT8XXXBase m_ite879xMgr;

		/// <summary>
		/// Group-specific source of the fan placement list, the counts, and the flags that say
		/// which chips to initialize. The group-id switch chooses it, and it stays null for groups
		/// that switch does not list.
		/// </summary>
		private IntelBaseFanControlPlacementManagement m_fanControlPlacementManager;

		/// <summary>
		/// Caller fan index i is position i here. Each entry gives the chip model, the chip-local
		/// Index, a title, high-amp header limits and the cached logical TemperatureInputIndex. It
		/// is filled in InitFanMappingTable and is never empty once that succeeds.
		/// </summary>
		private List<FanControlPlacement> m_fanControlPlacements;

		/// <summary>
		/// Group-specific source of the temperature placement list, picked by a second switch that
		/// mirrors the fan switch.
		/// </summary>
		private IntelBaseTemperatureInputPlacementManagement m_temperatureInputPlacementManager;

		/// <summary>
		/// Logical temperature index i is position i here, and each entry's Index is the
		/// chip-physical input. GetLogicalIndex and GetPhysicalIndex translate between the two over
		/// this list, so its order defines the logical numbering callers see.
		/// </summary>
		private List<TemperatureInputPlacement> m_temperatureInputPlacements;

		/// <summary>
		/// Titles and EC-side indices for temperature inputs the IT8792 can select through H2RAM.
		/// It is filled only when H2RamFlag is set and read only by
		/// ChangeTemperatureInputSelection4H2Ram.
		/// </summary>
		private List<TemperatureInputPlacement> m_temperatureInputPlacements4External;

		/// <summary>
		/// True only when both the H2RAM manager and the IT879x object exist after InitFanObjects.
		/// It gates the external temperature list and the IT8792 fan readings.
		/// </summary>
		public bool H2RamFlag { get; protected set; }

		/// <summary>
		/// The group id the placement managers were built for. It stays DEFAULT when the group was
		/// not supported and InitObjects returned early.
		/// </summary>
		public MotherboardGroupIdentification HealthNumber { get; protected set; }

		/// <summary>
		/// Detects the group number at run time and creates its own chip finder.
		/// </summary>
		public FanIT86xxRegulator()
			: this(MotherboardGroupIdentification.DEFAULT, null)
		{
		}

		/// <summary>
		/// Uses the given group id, or detects one when it is DEFAULT, and creates its own chip
		/// finder.
		/// </summary>
		public FanIT86xxRegulator(MotherboardGroupIdentification healthid)
			: this(healthid, null)
		{
		}

		/// <summary>
		/// On any failure the object is still created, with IsSupported false. Callers must test
		/// IsSupported or a false result rather than expect an exception.
		/// </summary>
		public FanIT86xxRegulator(MotherboardGroupIdentification healthid, IT8XXXFinder oIT87XXFinder)
		{
			ulong numVal = 0uL;
			MotherboardGroupIdentification motherboardGroupIdentification = MotherboardGroupIdentification.DEFAULT;
			// Counts and flags start at zero or false, so an early return or an exception in
			// InitObjects leaves a consistent unsupported state.
			FanControlCount = 0;
			FanTachometerInputCount = 0;
			TemperatureInputCount = 0;
			IsSupported = false;
			H2RamFlag = false;
			HealthNumber = MotherboardGroupIdentification.DEFAULT;
			// DEFAULT means detect: the group number is read from the shared identifier and used
			// only if IsSupport accepts it. Otherwise the id stays DEFAULT, and InitObjects later
			// returns without setting anything up.
			if (healthid == MotherboardGroupIdentification.DEFAULT)
			{
				if (m_mbHealthIdentifier == null)
				{
					m_mbHealthIdentifier = MotherboardGroupIdentifier.Instance;
				}
				m_mbHealthIdentifier.GetGroupNumber(true, out numVal);
				if (m_mbHealthIdentifier.IsSupport(numVal))
				{
					// The raw number is cast straight to the enum, so supported numbers must equal
					// the enum values.
					motherboardGroupIdentification = (MotherboardGroupIdentification)numVal;
				}
			}
			else
			{
				motherboardGroupIdentification = healthid;
			}
			try
			{
				// InitObjects throws NotSupportedException when no Super I/O object or no
				// placements are found. The catch turns that into IsSupported false, and the poke
				// manager is then never created.
				InitObjects(motherboardGroupIdentification, oIT87XXFinder);
				m_smartFanPokeManager = new EasySmartFanSendManagement();
			}
			catch
			{
				IsSupported = false;
			}
			finally
			{
				// Runs after both success and failure. Groups that MotherboardGroupParser reports
				// as system computers are switched off even when initialization succeeded.
				if (IsSupported && MotherboardGroupParser.IsSystemComputer(motherboardGroupIdentification))
				{
					IsSupported = false;
				}
			}
		}

		/// <summary>
		/// Reads the current smart-fan curve for one caller fan index into pCurrentConfig, and
		/// returns true only if a chip-specific path completed. It returns false for a null config,
		/// an unsupported object, an index at or above FanControlCount, or a missing or empty
		/// placement list.
		/// </summary>
		public override bool Get(int fanControlIndex, ref SmartFanControlConfig pCurrentConfig)
		{
			bool result = false;
			FanControlPlacement fanControlPlacement = null;
			SmartGuardianFanConfig smartGuardianFanConfig = null;
			List<FanExtraVectorConfig> extraVectorConfigs = null;
			if (pCurrentConfig == null)
			{
				return result;
			}
			if (!IsSupported)
			{
				return result;
			}
			if (fanControlIndex >= FanControlCount)
			{
				return result;
			}
			if (m_fanControlPlacements == null)
			{
				return result;
			}
			if (m_fanControlPlacements.Count == 0)
			{
				return result;
			}
			// The placement decides the chip. Super I/O models go to helpers that set up the bus,
			// and IT8792 goes to the H2RAM manager.
			fanControlPlacement = m_fanControlPlacements[fanControlIndex];
			if (fanControlPlacement == null)
			{
				return result;
			}
			switch (fanControlPlacement.ChipModel)
			{
			case ChipModels.IT8686E:
				result = Retrieve4IT8686(fanControlIndex, ref pCurrentConfig);
				break;
			case ChipModels.IT8688E:
				result = Retrieve4IT8688(fanControlIndex, ref pCurrentConfig);
				break;
			case ChipModels.IT8792:
				if (m_iteH2RamManager != null)
				{
					// The H2RAM manager fills the caller's FanConfig and ExtraVectorConfigs
					// through local ref copies. Changes inside those objects reach the caller, but
					// a new object assigned through the ref would stay in the local.
					smartGuardianFanConfig = pCurrentConfig.FanConfig;
					extraVectorConfigs = pCurrentConfig.ExtraVectorConfigs;
					m_iteH2RamManager.Get(fanControlPlacement.Index, ref smartGuardianFanConfig, ref extraVectorConfigs);
					// The chip reports a physical temperature input. This call rewrites every
					// extra vector to the logical index of the fan's current selection, so callers
					// see the numbering GetTemperatureInputSelection uses.
					ChangeTemperatureInputLogicalIndex4ExtraVector(fanControlIndex, ref extraVectorConfigs);
					// The result is true once the H2RAM calls return.
					result = true;
				}
				break;
			// Other chip models, such as IT8790F, have no curve path and yield false.
			default:
				result = false;
				break;
			}
			return result;
		}

		/// <summary>
		/// Writes a new smart-fan curve for one caller fan index, using the same guards and chip
		/// dispatch as Get.
		/// </summary>
		public override bool Set(int fanControlIndex, SmartFanControlConfig newSmartFanControlConfig)
		{
			bool result = false;
			FanControlPlacement fanControlPlacement = null;
			SmartGuardianFanConfig smartGuardianFanConfig = null;
			List<FanExtraVectorConfig> srouceFanExtraVectorConfigs = null;
			if (!IsSupported)
			{
				return result;
			}
			if (fanControlIndex >= FanControlCount)
			{
				return result;
			}
			if (m_fanControlPlacements == null)
			{
				return result;
			}
			if (m_fanControlPlacements.Count == 0)
			{
				return result;
			}
			fanControlPlacement = m_fanControlPlacements[fanControlIndex];
			if (fanControlPlacement == null)
			{
				return result;
			}
			switch (fanControlPlacement.ChipModel)
			{
			case ChipModels.IT8686E:
				result = Set4IT8686(fanControlIndex, newSmartFanControlConfig);
				break;
			case ChipModels.IT8688E:
				result = Set4IT8688(fanControlIndex, newSmartFanControlConfig);
				break;
			case ChipModels.IT8792:
				if (m_iteH2RamManager != null)
				{
					smartGuardianFanConfig = newSmartFanControlConfig.FanConfig;
					// Callers give logical temperature indices. When the first extra vector names
					// one (0 or more), a fresh list is built in which every vector carries that
					// index's physical value. Only the first vector's selection is looked at. If
					// the lookup gives -1, the fresh list stays empty and that empty list is sent.
					if (newSmartFanControlConfig.ExtraVectorConfigs.Count > 0 && newSmartFanControlConfig.ExtraVectorConfigs[0].TemperatureInputSelection >= 0)
					{
						srouceFanExtraVectorConfigs = new List<FanExtraVectorConfig>();
						ChangeTemperatureInputPhysicalIndex4ExtraVector(newSmartFanControlConfig.ExtraVectorConfigs[0].TemperatureInputSelection, newSmartFanControlConfig.ExtraVectorConfigs, ref srouceFanExtraVectorConfigs);
					}
					else
					{
						// With a negative first selection or no vectors, the caller's list is sent
						// unchanged. ExtraVectorConfigs must be non-null, since its Count is read
						// first.
						srouceFanExtraVectorConfigs = newSmartFanControlConfig.ExtraVectorConfigs;
					}
					// The chip-local Index, not the caller index, selects the fan on the embedded
					// controller.
					result = m_iteH2RamManager.Set(fanControlPlacement.Index, smartGuardianFanConfig, srouceFanExtraVectorConfigs);
				}
				break;
			default:
				result = false;
				break;
			}
			return result;
		}

		/// <summary>
		/// Dispatches like the two-argument Set. bCalibrateMode is passed to the IT8686E and
		/// IT8688E helpers, and on IT8792 it chooses between writing the curve and resetting the
		/// calibration PWM.
		/// </summary>
		public override bool Set(int fanControlIndex, bool bCalibrateMode, SmartFanControlConfig newSmartFanControlConfig)
		{
			bool result = false;
			FanControlPlacement fanControlPlacement = null;
			SmartGuardianFanConfig smartGuardianFanConfig = null;
			List<FanExtraVectorConfig> srouceFanExtraVectorConfigs = null;
			if (!IsSupported)
			{
				return result;
			}
			if (fanControlIndex >= FanControlCount)
			{
				return result;
			}
			if (m_fanControlPlacements == null)
			{
				return result;
			}
			if (m_fanControlPlacements.Count == 0)
			{
				return result;
			}
			fanControlPlacement = m_fanControlPlacements[fanControlIndex];
			if (fanControlPlacement == null)
			{
				return result;
			}
			switch (fanControlPlacement.ChipModel)
			{
			case ChipModels.IT8686E:
				result = Set4IT8686(fanControlIndex, bCalibrateMode, newSmartFanControlConfig);
				break;
			case ChipModels.IT8688E:
				result = Set4IT8688(fanControlIndex, bCalibrateMode, newSmartFanControlConfig);
				break;
			case ChipModels.IT8792:
				if (m_iteH2RamManager != null)
				{
					if (!bCalibrateMode)
					{
						smartGuardianFanConfig = newSmartFanControlConfig.FanConfig;
						if (newSmartFanControlConfig.ExtraVectorConfigs.Count > 0 && newSmartFanControlConfig.ExtraVectorConfigs[0].TemperatureInputSelection >= 0)
						{
							srouceFanExtraVectorConfigs = new List<FanExtraVectorConfig>();
							ChangeTemperatureInputPhysicalIndex4ExtraVector(newSmartFanControlConfig.ExtraVectorConfigs[0].TemperatureInputSelection, newSmartFanControlConfig.ExtraVectorConfigs, ref srouceFanExtraVectorConfigs);
						}
						else
						{
							srouceFanExtraVectorConfigs = newSmartFanControlConfig.ExtraVectorConfigs;
						}
						result = m_iteH2RamManager.Set(fanControlPlacement.Index, smartGuardianFanConfig, srouceFanExtraVectorConfigs);
					}
					else
					{
						// Calibrate mode ignores the new config and only resets the calibration
						// PWM for this fan.
						result = m_iteH2RamManager.ResetCalibrationPwm(fanControlPlacement.Index);
					}
				}
				break;
			default:
				result = false;
				break;
			}
			return result;
		}

		/// <summary>
		/// The result is false in every case, supported or not, so the control mode is fixed for
		/// callers.
		/// </summary>
		public override bool IsFanSpeedControlModeChangeable(int fanControlIndex)
		{
			bool result = false;
			if (!IsSupported)
			{
				return result;
			}
			return result;
		}

		/// <summary>
		/// Reports PWM for every index without checking support or range.
		/// </summary>
		public override void GetFanSpeedControlMode(int fanControlIndex, out FanSpeedControlModes pCurrentMode)
		{
			pCurrentMode = FanSpeedControlModes.PWM;
		}

		public override bool SetFanSpeedControlMode(int fanControlIndex, FanSpeedControlModes newMode)
		{
			bool result = false;
			if (!IsSupported)
			{
				return result;
			}
			return result;
		}

		/// <summary>
		/// True for any index below FanControlCount on a supported object. It does not check the
		/// chip model or whether any compatible input exists.
		/// </summary>
		public override bool IsTemperatureInputSelectionChangeable(int fanControlIndex)
		{
			bool result = false;
			if (!IsSupported)
			{
				return result;
			}
			if (fanControlIndex >= FanControlCount)
			{
				return result;
			}
			result = true;
			return result;
		}

		/// <summary>
		/// Returns the cached logical index kept in the placement, not a chip read. The cache is
		/// set from hardware at initialization and after each successful change. It falls back to 0
		/// when unsupported, out of range or with no placements.
		/// </summary>
		public override void GetTemperatureInputSelection(int fanControlIndex, out int pCurrentTemperatureInputSelection)
		{
			pCurrentTemperatureInputSelection = 0;
			if (!IsSupported)
			{
				return;
			}
			if (fanControlIndex >= FanControlCount)
			{
				return;
			}
			if (m_fanControlPlacements == null)
			{
				return;
			}
			if (m_fanControlPlacements.Count == 0)
			{
				return;
			}
			pCurrentTemperatureInputSelection = m_fanControlPlacements[fanControlIndex].TemperatureInputIndex;
		}

		/// <summary>
		/// Accepts either a motherboard input or an H2RAM external input, as classified by
		/// ToProductDeviceType. Any other class returns false.
		/// </summary>
		public override bool SetTemperatureInputSelection(int fanControlIndex, int newTemperatureInputSelection)
		{
			bool result = false;
			ProductDeviceTypes productDeviceTypes = ProductDeviceTypes.None;
			if (!IsSupported)
			{
				return result;
			}
			if (fanControlIndex >= FanControlCount)
			{
				return result;
			}
			if (m_fanControlPlacements == null)
			{
				return result;
			}
			// One integer space carries both kinds of selection, so the raw value is classified
			// before any range check.
			productDeviceTypes = SmartFanMultiCurveConfigConverter.ToProductDeviceType(newTemperatureInputSelection);
			switch (productDeviceTypes)
			{
			case ProductDeviceTypes.Motherboard:
				// Motherboard selections are logical positions in the temperature list.
				// ChangeTemperatureInputSelection then also requires the input to match the fan's
				// chip unless the fan is on IT8792.
				if (newTemperatureInputSelection < TemperatureInputCount)
				{
					result = ChangeTemperatureInputSelection(fanControlIndex, newTemperatureInputSelection);
				}
				break;
			case ProductDeviceTypes.H2Ram:
				// H2RAM selections are decoded and bounds-checked inside the helper, so no count
				// check happens here.
				result = ChangeTemperatureInputSelection4H2Ram(fanControlIndex, newTemperatureInputSelection);
				break;
			default:
				result = false;
				break;
			}
			return result;
		}

		/// <summary>
		/// Motherboard-only variant: it rejects any selection at or above TemperatureInputCount
		/// before delegating, and it has no H2RAM path.
		/// </summary>
		private bool SetTemperatureInputSelection2(int fanControlIndex, int newTemperatureInputSelection)
		{
			bool result = false;
			if (!IsSupported)
			{
				return result;
			}
			if (fanControlIndex >= FanControlCount)
			{
				return result;
			}
			if (newTemperatureInputSelection >= TemperatureInputCount)
			{
				return result;
			}
			if (m_fanControlPlacements == null)
			{
				return result;
			}
			result = ChangeTemperatureInputSelection(fanControlIndex, newTemperatureInputSelection);
			return result;
		}

		/// <summary>
		/// IT8792 and IT8790F placements always report false. Other chips ask the Super I/O object
		/// using the chip-local Index, and an exception from that call becomes false.
		/// </summary>
		public override bool IsEnableTachometerClosedLoopMode(int fanControlIndex)
		{
			bool result = false;
			FanControlPlacement fanControlPlacement = null;
			if (m_fanControlPlacements == null || m_fanControlPlacements.Count == 0)
			{
				return result;
			}
			fanControlPlacement = m_fanControlPlacements[fanControlIndex];
			if (fanControlPlacement == null)
			{
				return result;
			}
			try
			{
				switch (fanControlPlacement.ChipModel)
				{
				default:
				{
					if (m_iteMgr != null)
					{
						result = m_iteMgr.IsEnableTachometerClosedLoopMode(fanControlPlacement.Index);
					}
					break;
				}
				case ChipModels.IT8792:
				case ChipModels.IT8790F:
					result = false;
					break;
				}
				return result;
			}
			catch
			{
				result = false;
				return result;
			}
		}

		/// <summary>
		/// Same dispatch as IsEnableTachometerClosedLoopMode, but it writes bEnable. It reads the
		/// placement list before any support check, so fanControlIndex must already be a valid
		/// position.
		/// </summary>
		public override bool EnableTachometerClosedLoopMode(int fanControlIndex, bool bEnable)
		{
			bool result = false;
			FanControlPlacement fanControlPlacement = null;
			fanControlPlacement = m_fanControlPlacements[fanControlIndex];
			if (fanControlPlacement == null)
			{
				return result;
			}
			try
			{
				switch (fanControlPlacement.ChipModel)
				{
				default:
				{
					if (m_iteMgr != null)
					{
						result = m_iteMgr.EnableTachometerClosedLoopMode(fanControlPlacement.Index, bEnable);
					}
					break;
				}
				case ChipModels.IT8792:
				case ChipModels.IT8790F:
					result = false;
					break;
				}
				return result;
			}
			catch
			{
				result = false;
				return result;
			}
		}

		/// <summary>
		/// Sets one fan to a fixed duty cycle for calibration. pwmPercentage is converted by
		/// SmartFanDutyCycleConverter.ToPwm with 255 as its first argument.
		/// </summary>
		public override bool SetCalibrationPwm(int fanControlIndex, int pwmPercentage)
		{
			bool result = false;
			FanControlPlacement fanControlPlacement = null;
			float pwm = 0f;
			if (!IsSupported)
			{
				return result;
			}
			if (fanControlIndex >= FanControlCount)
			{
				return result;
			}
			if (m_fanControlPlacements == null)
			{
				return result;
			}
			if (m_fanControlPlacements.Count == 0)
			{
				return result;
			}
			fanControlPlacement = m_fanControlPlacements[fanControlIndex];
			if (fanControlPlacement == null)
			{
				return result;
			}
			// This value is used by the IT8792 path. The IT8686E and IT8688E helpers take the
			// percentage and convert it themselves.
			pwm = SmartFanDutyCycleConverter.ToPwm(255f, pwmPercentage);
			switch (fanControlPlacement.ChipModel)
			{
			case ChipModels.IT8686E:
				result = SetCalibrationPwm4IT8686(fanControlIndex, pwmPercentage);
				break;
			case ChipModels.IT8688E:
				result = SetCalibrationPwm4IT8688(fanControlIndex, pwmPercentage);
				break;
			case ChipModels.IT8792:
				if (m_iteH2RamManager != null)
				{
					// High-amp headers have a floor: a request below MinimumDutyCyclePercentage is
					// replaced by that minimum. For example, with a minimum of 30, a request of 20
					// sends the PWM for 30, while a request of 40 is sent as is. The Super I/O
					// paths do not apply this floor.
					if (fanControlPlacement.HighAmpFanHeaderInfo.Status && pwmPercentage < fanControlPlacement.HighAmpFanHeaderInfo.MinimumDutyCyclePercentage)
					{
						pwm = SmartFanDutyCycleConverter.ToPwm(255f, fanControlPlacement.HighAmpFanHeaderInfo.MinimumDutyCyclePercentage);
					}
					// Convert.ToInt32 on a float rounds to the nearest integer, with halves going
					// to the even neighbour: 127.5 becomes 128 and 126.5 becomes 126.
					result = m_iteH2RamManager.SetCalibrationPwm(fanControlPlacement.Index, Convert.ToInt32(pwm));
				}
				break;
			default:
				result = false;
				break;
			}
			return result;
		}

		/// <summary>
		/// Only the last placement in the list is examined. If it is an IT8792 fan and the H2RAM
		/// manager exists, that fan's calibration PWM is reset. IT8686E, IT8688E and any other
		/// model leave the call with no effect.
		/// </summary>
		public override void ResetCalibrationPwm()
		{
			FanControlPlacement fanControlPlacement = null;
			int index = 0;
			if (!IsSupported)
			{
				return;
			}
			if (m_fanControlPlacements == null)
			{
				return;
			}
			if (m_fanControlPlacements.Count == 0)
			{
				return;
			}
			// Count - 1 picks the last fan: with five fans, that is position 4.
			index = m_fanControlPlacements.Count - 1;
			fanControlPlacement = m_fanControlPlacements[index];
			if (fanControlPlacement == null)
			{
				return;
			}
			switch (fanControlPlacement.ChipModel)
			{
			default:
				if (fanControlPlacement.ChipModel == ChipModels.IT8792 && m_iteH2RamManager != null)
				{
					m_iteH2RamManager.ResetCalibrationPwm(fanControlPlacement.Index);
				}
				break;
			case ChipModels.IT8686E:
			case ChipModels.IT8688E:
				break;
			}
		}

		public override void GetFanControlTitle(int fanControlIndex, out string pTitle)
		{
			// Falls back to "Fan" when unsupported or when the index is out of range.
			pTitle = "Fan";
			if (!IsSupported)
			{
				return;
			}
			if (fanControlIndex >= FanControlCount)
			{
				return;
			}
			pTitle = m_fanControlPlacements[fanControlIndex].Title;
		}

		public override void GetFanTachometerInputTitle(int fanTachometerIndex, out string pTitle)
		{
			pTitle = "Fan";
			if (!IsSupported)
			{
				return;
			}
			if (fanTachometerIndex >= FanTachometerInputCount)
			{
				return;
			}
			// Tachometer i takes the title of fan placement i, so tachometer and fan-control
			// numbering share positions.
			pTitle = m_fanControlPlacements[fanTachometerIndex].Title;
		}

		public override void GetTemperatureInputTitle(int temperatureInputIndex, out string pTitle)
		{
			// Falls back to "Temperature". Otherwise the title comes from the logical temperature
			// list.
			pTitle = "Temperature";
			if (!IsSupported)
			{
				return;
			}
			if (temperatureInputIndex >= TemperatureInputCount)
			{
				return;
			}
			pTitle = m_temperatureInputPlacements[temperatureInputIndex].Title;
		}

		/// <summary>
		/// Clears and refills both lists, temperatures first and then fan speeds. A null
		/// temperature list returns before the fan list is touched. Exceptions while reading are
		/// swallowed, so the lists may come back partly filled or empty.
		/// </summary>
		public override void GetHardwareMonitorDatas(ref List<float> pTemperatureDatas, ref List<float> pFanSpeedDatas)
		{
			if (!IsSupported)
			{
				return;
			}
			if (pTemperatureDatas == null)
			{
				return;
			}
			if (pTemperatureDatas.Count > 0)
			{
				pTemperatureDatas.Clear();
			}
			if (pFanSpeedDatas == null)
			{
				return;
			}
			if (pFanSpeedDatas.Count > 0)
			{
				pFanSpeedDatas.Clear();
			}
			try
			{
				RetrieveHardwareMonitorDatas4TemperatureAndFan(ref pTemperatureDatas, ref pFanSpeedDatas);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Returns false in every case.
		/// </summary>
		public override bool IsSoftwareOperationMode(int fanControlIndex)
		{
			bool result = false;
			if (!IsSupported)
			{
				return result;
			}
			result = false;
			return result;
		}

		/// <summary>
		/// Returns the poke manager's Poke result, or false when the poke manager was never
		/// created.
		/// </summary>
		public override bool Write2NVRAM()
		{
			bool result = false;
			if (m_smartFanPokeManager != null)
			{
				result = m_smartFanPokeManager.Poke();
			}
			return result;
		}

		/// <summary>
		/// Returns the poke manager's own support answer, or false when it was never created.
		/// </summary>
		public override bool IsWrite2NVRAMSupported()
		{
			bool result = false;
			if (m_smartFanPokeManager != null)
			{
				result = m_smartFanPokeManager.IsSupported();
			}
			return result;
		}

		/// <summary>
		/// Finds the chips this group needs and sets the counts. It returns without change when a
		/// Super I/O object already exists, when no finder is set, or when the group has no
		/// placement manager; in the last two cases IsSupported stays false.
		/// </summary>
		protected void InitFanObjects(MotherboardGroupIdentification healthNumber)
		{
			bool bInitSuperIo = false;
			bool bInitH2Ram = false;
			bool bInitIT879x = false;
			int numberOfFan = 0;
			int numberOfTmin = 0;
			IT879XSmbusNotification smbusNotification = null;
			if (m_iteMgr != null)
			{
				return;
			}
			if (m_superioFinder == null)
			{
				return;
			}
			try
			{
				// The placement manager must exist first, because its flags decide which chips to
				// look for.
				InitFanControlPlacementManagementObject(healthNumber, m_superioFinder);
				if (m_fanControlPlacementManager == null)
				{
					return;
				}
				// The three flags come from the group's placement manager and say which of the
				// Super I/O, H2RAM and IT879x chips this board uses.
				m_fanControlPlacementManager.GetInitializeFlag(out bInitSuperIo, out bInitH2Ram, out bInitIT879x);
				if (bInitSuperIo)
				{
					m_superioFinder.Find(true, out m_iteMgr);
				}
				// The Super I/O object is mandatory. Without it, the NotSupportedException
				// propagates to the constructor, whose catch leaves the object unsupported.
				if (m_iteMgr == null)
				{
					throw new NotSupportedException();
				}
				if (bInitH2Ram)
				{
					m_superioFinder.Find(out m_iteH2RamManager, out numberOfFan, out numberOfTmin);
					// When H2RAM is found, an IT8790 object is built over the same embedded
					// controller from its model, base address and version, so its temperatures and
					// fans can be read through it.
					if (m_iteH2RamManager != null)
					{
						m_ite879xMgr = new IT8790(m_iteH2RamManager.ChipModel, m_iteH2RamManager.ECAddressMap.BaseAddress, m_iteH2RamManager.Version);
					}
				}
				// Looks for the IT879x chip directly only when H2RAM did not already supply one.
				if (m_ite879xMgr == null && bInitIT879x)
				{
					m_superioFinder.Find(false, out m_ite879xMgr);
				}
				// One synchronization manager is built from the finder's SMBus notification the
				// first time the embedded controller is needed. It is kept afterwards.
				if ((bInitH2Ram || bInitIT879x) && m_it879XSynchronizationManager == null)
				{
					m_superioFinder.Find(out smbusNotification);
					m_it879XSynchronizationManager = new IT879XSynchronizationManagement(smbusNotification);
				}
				// IsSupported becomes true here, before the remaining counts.
				// TemperatureInputCount is later replaced by the temperature list size in
				// InitTemperatureMappingTable.
				FanControlCount = m_fanControlPlacementManager.FanControlCount;
				IsSupported = true;
				FanTachometerInputCount = m_fanControlPlacementManager.FanTachometerInputCount;
				TemperatureInputCount = m_fanControlPlacementManager.TemperatureInputCount;
				if (m_ite879xMgr != null)
				{
					// H2RamFlag is true only when both objects exist. With only a directly found
					// IT879x chip it is false, so IT8792 fans are not read.
					H2RamFlag = m_iteH2RamManager != null;
				}
			}
			catch
			{
				// Rethrows with the original stack so the constructor's catch sees the failure.
				throw;
			}
		}

		/// <summary>
		/// Fills the fan placement list from the manager. An empty result throws
		/// NotSupportedException. With no manager, the list is left empty and nothing is thrown.
		/// </summary>
		protected virtual void InitFanMappingTable(MotherboardGroupIdentification healthid)
		{
			if (m_fanControlPlacements == null)
			{
				m_fanControlPlacements = new List<FanControlPlacement>();
			}
			if (m_fanControlPlacements.Count > 0)
			{
				m_fanControlPlacements.Clear();
			}
			if (m_fanControlPlacementManager != null)
			{
				m_fanControlPlacementManager.Get(ref m_fanControlPlacements);
				if (m_fanControlPlacements.Count == 0)
				{
					// Throwing here ends InitObjects before the temperature tables are built, and
					// the constructor then resets IsSupported to false.
					throw new NotSupportedException();
				}
			}
		}

		/// <summary>
		/// Maps each listed group id to one series-specific placement manager, and ids not listed
		/// leave the field null. It returns at once if a manager already exists, so the first group
		/// used wins.
		/// </summary>
		protected void InitFanControlPlacementManagementObject(MotherboardGroupIdentification healthid, IT8XXXFinder oIT87XXFinder)
		{
			if (m_fanControlPlacementManager != null)
			{
				return;
			}
			switch (healthid)
			{
			case MotherboardGroupIdentification.MGID_10020407:
			case MotherboardGroupIdentification.MGID_10030407:
			case MotherboardGroupIdentification.MGID_10040607:
			case MotherboardGroupIdentification.MGID_10050607:
			case MotherboardGroupIdentification.MGID_1005060B:
			case MotherboardGroupIdentification.MGID_1006090B:
			case MotherboardGroupIdentification.MGID_1008090B:
			case MotherboardGroupIdentification.MGID_1108090B:
				m_fanControlPlacementManager = new Intel200SeriesFanControlPlacementManagement(healthid);
				break;
			case MotherboardGroupIdentification.MGID_40020407:
			case MotherboardGroupIdentification.MGID_40030307:
			case MotherboardGroupIdentification.MGID_40030407:
			case MotherboardGroupIdentification.MGID_40040607:
			case MotherboardGroupIdentification.MGID_40050607:
			case MotherboardGroupIdentification.MGID_4006090B:
			case MotherboardGroupIdentification.MGID_4008090A:
			case MotherboardGroupIdentification.MGID_4008090B:
			case MotherboardGroupIdentification.MGID_41030607:
			case MotherboardGroupIdentification.MGID_4106090B:
			case MotherboardGroupIdentification.MGID_42040607:
				m_fanControlPlacementManager = new Intel390SeriesFanControlPlacementManagement(healthid);
				break;
			case MotherboardGroupIdentification.MGID_20050809:
			case MotherboardGroupIdentification.MGID_2005080B:
			case MotherboardGroupIdentification.MGID_2008090B:
			case MotherboardGroupIdentification.MGID_2108090B:
			case MotherboardGroupIdentification.MGID_2208090B:
				m_fanControlPlacementManager = new IntelX299SeriesFanControlPlacementManagement(healthid);
				break;
			case MotherboardGroupIdentification.MGID_2308090B:
			case MotherboardGroupIdentification.MGID_2408090B:
				m_fanControlPlacementManager = new IntelA1XSeriesFanControlPlacementManagement(healthid);
				break;
			case MotherboardGroupIdentification.MGID_30020407:
			case MotherboardGroupIdentification.MGID_30030407:
			case MotherboardGroupIdentification.MGID_30040607:
			case MotherboardGroupIdentification.MGID_30050607:
			case MotherboardGroupIdentification.MGID_3008090B:
			case MotherboardGroupIdentification.MGID_31020407:
			case MotherboardGroupIdentification.MGID_31050607:
			case MotherboardGroupIdentification.MGID_3108090B:
			case MotherboardGroupIdentification.MGID_32050607:
				m_fanControlPlacementManager = new Intel300SeriesFanControlPlacementManagement(healthid);
				break;
			case MotherboardGroupIdentification.MGID_5008090A:
			case MotherboardGroupIdentification.MGID_5108090A:
				m_fanControlPlacementManager = new IntelX299GSeriesFanControlPlacementManagement(healthid);
				break;
			case MotherboardGroupIdentification.MGID_60020407:
			case MotherboardGroupIdentification.MGID_60030407:
			case MotherboardGroupIdentification.MGID_60040407:
			case MotherboardGroupIdentification.MGID_60040607:
			case MotherboardGroupIdentification.MGID_60050607:
			case MotherboardGroupIdentification.MGID_6008090B:
			case MotherboardGroupIdentification.MGID_61050607:
			case MotherboardGroupIdentification.MGID_6108090A:
			case MotherboardGroupIdentification.MGID_6208090B:
			case MotherboardGroupIdentification.MGID_63030607:
			case MotherboardGroupIdentification.MGID_6306090B:
			case MotherboardGroupIdentification.MGID_6308090B:
			case MotherboardGroupIdentification.MGID_6406090B:
			case MotherboardGroupIdentification.MGID_6508090B:
				m_fanControlPlacementManager = new Intel490SeriesFanControlPlacementManagement(healthid);
				break;
			}
		}

		/// <summary>
		/// Syncs each cached TemperatureInputIndex with the selection the chip currently holds. The
		/// chip gives a physical input, and GetLogicalIndex over the temperature list turns it into
		/// a list position. A -1 from either step leaves that fan's cached value unchanged.
		/// </summary>
		protected virtual void RefreshFanMappingTable4TemperatureInputSelection()
		{
			int pTemperatureInputSelection = 0;
			int targetValue = 0;
			if (m_fanControlPlacements == null)
			{
				return;
			}
			if (m_fanControlPlacements.Count == 0)
			{
				return;
			}
			for (int i = 0; i < m_fanControlPlacements.Count; i++)
			{
				RetrieveTemperatureInputSelection(i, out pTemperatureInputSelection);
				if (pTemperatureInputSelection != -1)
				{
					TemperatureInputPlacementFind.GetLogicalIndex(m_temperatureInputPlacements, pTemperatureInputSelection, out targetValue);
					if (targetValue != -1 && m_fanControlPlacements[i].TemperatureInputIndex != targetValue)
					{
						m_fanControlPlacements[i].TemperatureInputIndex = targetValue;
					}
				}
			}
		}

		/// <summary>
		/// Builds the logical temperature list and sets TemperatureInputCount to its size,
		/// replacing the count taken from the fan manager. With no manager for the group, the list
		/// is left empty without throwing.
		/// </summary>
		protected virtual void InitTemperatureMappingTable(MotherboardGroupIdentification healthid)
		{
			if (m_temperatureInputPlacements == null)
			{
				m_temperatureInputPlacements = new List<TemperatureInputPlacement>();
			}
			if (m_temperatureInputPlacements.Count > 0)
			{
				m_temperatureInputPlacements.Clear();
			}
			InitTemperatureInputPlacementManagementObject(healthid);
			if (m_temperatureInputPlacementManager != null)
			{
				m_temperatureInputPlacementManager.Get(ref m_temperatureInputPlacements);
				if (m_temperatureInputPlacements.Count == 0)
				{
					// An empty list ends initialization. IsSupported, already true from
					// InitFanObjects, is then reset by the constructor's catch.
					throw new NotSupportedException();
				}
				TemperatureInputCount = m_temperatureInputPlacements.Count;
			}
		}

		/// <summary>
		/// Picks the temperature placement manager from the same group-id lists as the fan switch.
		/// A group added to only one of the two switches gets fans but an empty temperature list.
		/// </summary>
		protected virtual void InitTemperatureInputPlacementManagementObject(MotherboardGroupIdentification healthid)
		{
			if (m_temperatureInputPlacementManager != null)
			{
				return;
			}
			switch (healthid)
			{
			case MotherboardGroupIdentification.MGID_10020407:
			case MotherboardGroupIdentification.MGID_10030407:
			case MotherboardGroupIdentification.MGID_10040607:
			case MotherboardGroupIdentification.MGID_10050607:
			case MotherboardGroupIdentification.MGID_1005060B:
			case MotherboardGroupIdentification.MGID_1006090B:
			case MotherboardGroupIdentification.MGID_1008090B:
			case MotherboardGroupIdentification.MGID_1108090B:
				m_temperatureInputPlacementManager = new Intel200SeriesTemperatureInputPlacementManagement(healthid);
				break;
			case MotherboardGroupIdentification.MGID_40020407:
			case MotherboardGroupIdentification.MGID_40030307:
			case MotherboardGroupIdentification.MGID_40030407:
			case MotherboardGroupIdentification.MGID_40040607:
			case MotherboardGroupIdentification.MGID_40050607:
			case MotherboardGroupIdentification.MGID_4006090B:
			case MotherboardGroupIdentification.MGID_4008090A:
			case MotherboardGroupIdentification.MGID_4008090B:
			case MotherboardGroupIdentification.MGID_41030607:
			case MotherboardGroupIdentification.MGID_4106090B:
			case MotherboardGroupIdentification.MGID_42040607:
				m_temperatureInputPlacementManager = new Intel390SeriesTemperatureInputPlacementManagement(healthid);
				break;
			case MotherboardGroupIdentification.MGID_20050809:
			case MotherboardGroupIdentification.MGID_2005080B:
			case MotherboardGroupIdentification.MGID_2008090B:
			case MotherboardGroupIdentification.MGID_2108090B:
			case MotherboardGroupIdentification.MGID_2208090B:
				m_temperatureInputPlacementManager = new IntelX299SeriesTemperatureInputPlacementManagement(healthid);
				break;
			case MotherboardGroupIdentification.MGID_2308090B:
			case MotherboardGroupIdentification.MGID_2408090B:
				m_temperatureInputPlacementManager = new IntelA1XSeriesTemperatureInputPlacementManagement(healthid);
				break;
			case MotherboardGroupIdentification.MGID_30020407:
			case MotherboardGroupIdentification.MGID_30030407:
			case MotherboardGroupIdentification.MGID_30040607:
			case MotherboardGroupIdentification.MGID_30050607:
			case MotherboardGroupIdentification.MGID_3008090B:
			case MotherboardGroupIdentification.MGID_31020407:
			case MotherboardGroupIdentification.MGID_31050607:
			case MotherboardGroupIdentification.MGID_3108090B:
			case MotherboardGroupIdentification.MGID_32050607:
				m_temperatureInputPlacementManager = new Intel300SeriesTemperatureInputPlacementManagement(healthid);
				break;
			case MotherboardGroupIdentification.MGID_5008090A:
			case MotherboardGroupIdentification.MGID_5108090A:
				m_temperatureInputPlacementManager = new IntelX299GSeriesTemperatureInputPlacementManagement(healthid);
				break;
			case MotherboardGroupIdentification.MGID_60020407:
			case MotherboardGroupIdentification.MGID_60030407:
			case MotherboardGroupIdentification.MGID_60040407:
			case MotherboardGroupIdentification.MGID_60040607:
			case MotherboardGroupIdentification.MGID_60050607:
			case MotherboardGroupIdentification.MGID_6008090B:
			case MotherboardGroupIdentification.MGID_61050607:
			case MotherboardGroupIdentification.MGID_6108090A:
			case MotherboardGroupIdentification.MGID_6208090B:
			case MotherboardGroupIdentification.MGID_63030607:
			case MotherboardGroupIdentification.MGID_6306090B:
			case MotherboardGroupIdentification.MGID_6308090B:
			case MotherboardGroupIdentification.MGID_6406090B:
			case MotherboardGroupIdentification.MGID_6508090B:
				m_temperatureInputPlacementManager = new Intel490SeriesTemperatureInputPlacementManagement(healthid);
				break;
			}
		}

		/// <summary>
		/// The external list is rebuilt on each call. It is filled from the embedded controller's
		/// main and sub version only when H2RamFlag is set; otherwise it stays empty and H2RAM
		/// selections are refused.
		/// </summary>
		protected virtual void InitTemperatureMappingTable4ExternalTemperatureInput()
		{
			if (m_temperatureInputPlacements4External == null)
			{
				m_temperatureInputPlacements4External = new List<TemperatureInputPlacement>();
			}
			if (m_temperatureInputPlacements4External.Count > 0)
			{
				m_temperatureInputPlacements4External.Clear();
			}
			if (H2RamFlag && m_iteH2RamManager != null)
			{
				TemperatureInNameGenerator.ToTitle(m_iteH2RamManager.MainVersion, m_iteH2RamManager.SubVersion, ref m_temperatureInputPlacements4External);
			}
		}

		/// <summary>
		/// Overwrites every extra vector in place with the logical index of the fan's current
		/// hardware selection; the selections the vectors held are discarded. Nothing changes when
		/// the list is empty or when the selection or its logical index is -1.
		/// </summary>
		protected void ChangeTemperatureInputLogicalIndex4ExtraVector(int fanControlIndex, ref List<FanExtraVectorConfig> targetFanExtraVectorConfigs)
		{
			int pTemperatureInputSelection = 0;
			int targetValue = 0;
			if (targetFanExtraVectorConfigs.Count == 0)
			{
				return;
			}
			RetrieveTemperatureInputSelection(fanControlIndex, out pTemperatureInputSelection);
			if (pTemperatureInputSelection != -1)
			{
				TemperatureInputPlacementFind.GetLogicalIndex(m_temperatureInputPlacements, pTemperatureInputSelection, out targetValue);
				if (targetValue != -1)
				{
					for (int i = 0; i < targetFanExtraVectorConfigs.Count; i++)
					{
						targetFanExtraVectorConfigs[i].TemperatureInputSelection = targetValue;
					}
				}
			}
		}

		/// <summary>
		/// Copy variant: it clears the destination and adds a copy of each source vector carrying
		/// the logical index. If the selection cannot be read or mapped, the destination is left
		/// empty.
		/// </summary>
		protected void ChangeTemperatureInputLogicalIndex4ExtraVector(int fanControlIndex, List<FanExtraVectorConfig> srouceFanExtraVectorConfigs, ref List<FanExtraVectorConfig> destinationFanExtraVectorConfigs)
		{
			int pTemperatureInputSelection = 0;
			int targetValue = 0;
			if (srouceFanExtraVectorConfigs.Count == 0)
			{
				return;
			}
			if (destinationFanExtraVectorConfigs == null)
			{
				return;
			}
			if (destinationFanExtraVectorConfigs.Count > 0)
			{
				destinationFanExtraVectorConfigs.Clear();
			}
			RetrieveTemperatureInputSelection(fanControlIndex, out pTemperatureInputSelection);
			if (pTemperatureInputSelection != -1)
			{
				TemperatureInputPlacementFind.GetLogicalIndex(m_temperatureInputPlacements, pTemperatureInputSelection, out targetValue);
				if (targetValue != -1)
				{
					for (int i = 0; i < srouceFanExtraVectorConfigs.Count; i++)
					{
						destinationFanExtraVectorConfigs.Add(new FanExtraVectorConfig
						{
							StartLimit = srouceFanExtraVectorConfigs[i].StartLimit,
							Slope = srouceFanExtraVectorConfigs[i].Slope,
							TemperatureInputSelection = targetValue,
							RangeSelection = srouceFanExtraVectorConfigs[i].RangeSelection,
							FullLimit = srouceFanExtraVectorConfigs[i].FullLimit
						});
					}
				}
			}
		}

		/// <summary>
		/// In-place physical variant: it sets every vector to the physical value of
		/// logicalTemperatureInputIndex and returns true. It returns false and changes nothing for
		/// an empty list or a failed lookup.
		/// </summary>
		protected bool ChangeTemperatureInputPhysicalIndex4ExtraVector(int logicalTemperatureInputIndex, ref List<FanExtraVectorConfig> targetFanExtraVectorConfigs)
		{
			bool result = false;
			int targetValue = 0;
			if (targetFanExtraVectorConfigs.Count == 0)
			{
				return result;
			}
			TemperatureInputPlacementFind.GetPhysicalIndex(m_temperatureInputPlacements, logicalTemperatureInputIndex, out targetValue);
			if (targetValue == -1)
			{
				return result;
			}
			for (int i = 0; i < targetFanExtraVectorConfigs.Count; i++)
			{
				targetFanExtraVectorConfigs[i].TemperatureInputSelection = targetValue;
			}
			result = true;
			return result;
		}

		/// <summary>
		/// Copy variant used by the Set paths: it clears the destination, then fills it with copies
		/// carrying the physical index. On a failed lookup it returns false with the destination
		/// already cleared, so the caller holds an empty list.
		/// </summary>
		protected bool ChangeTemperatureInputPhysicalIndex4ExtraVector(int logicalTemperatureInputIndex, List<FanExtraVectorConfig> srouceFanExtraVectorConfigs, ref List<FanExtraVectorConfig> destinationFanExtraVectorConfigs)
		{
			bool result = false;
			int targetValue = 0;
			if (srouceFanExtraVectorConfigs.Count == 0)
			{
				return result;
			}
			if (destinationFanExtraVectorConfigs == null)
			{
				return result;
			}
			if (destinationFanExtraVectorConfigs.Count > 0)
			{
				destinationFanExtraVectorConfigs.Clear();
			}
			TemperatureInputPlacementFind.GetPhysicalIndex(m_temperatureInputPlacements, logicalTemperatureInputIndex, out targetValue);
			if (targetValue == -1)
			{
				return result;
			}
			for (int i = 0; i < srouceFanExtraVectorConfigs.Count; i++)
			{
				// StartLimit, Slope, RangeSelection and FullLimit are copied across, only
				// TemperatureInputSelection changes, and the source vectors are left as they were.
				destinationFanExtraVectorConfigs.Add(new FanExtraVectorConfig
				{
					StartLimit = srouceFanExtraVectorConfigs[i].StartLimit,
					Slope = srouceFanExtraVectorConfigs[i].Slope,
					TemperatureInputSelection = targetValue,
					RangeSelection = srouceFanExtraVectorConfigs[i].RangeSelection,
					FullLimit = srouceFanExtraVectorConfigs[i].FullLimit
				});
			}
			result = true;
			return result;
		}

		/// <summary>
		/// Reads temperatures and then fans under one bus setup instead of one per reading. When no
		/// Super I/O object exists, both reads run without any setup.
		/// </summary>
		protected virtual void RetrieveHardwareMonitorDatas4TemperatureAndFan(ref List<float> pTemperatureHardwareMonitorDatas, ref List<float> pFanHardwareMonitorDatas)
		{
			bool bSmbusLocked = false;
			Mutex mutex = null;
			if (!IsSupported)
			{
				return;
			}
			try
			{
				if (m_iteMgr != null)
				{
					// The bus is set up once here for both reads, so the inner methods get
					// bSyncWithIT8792EC false and do not set it up a second time. The matching
					// call with bEnable true in the finally block runs only if this first
					// call returned.
					SetupSmbusSlave0(false, true, ref mutex);
					bSmbusLocked = true;
				}
				RetrieveTemperatureHardwareMonitorDatas(bSyncWithIT8792EC: false, ref pTemperatureHardwareMonitorDatas);
				RetrieveFanHardwareMonitorDatas(bSyncWithIT8792EC: false, ref pFanHardwareMonitorDatas);
			}
			catch
			{
				throw;
			}
			finally
			{
				if (bSmbusLocked)
				{
					SetupSmbusSlave0(true, true, ref mutex);
					if (mutex != null)
					{
						mutex.Close();
					}
				}
			}
		}

		/// <summary>
		/// Fills pHardwareMonitorDatas in two passes: first every Super I/O placement (IT8686E,
		/// IT8688E, IT8620E, IT8628E) in list order, then every IT8792 placement in list order.
		/// Output positions match logical indices only when Super I/O placements come before IT8792
		/// ones. When bSyncWithIT8792EC is true, this method sets up and releases the bus itself.
		/// </summary>
		protected virtual void RetrieveTemperatureHardwareMonitorDatas(bool bSyncWithIT8792EC, ref List<float> pHardwareMonitorDatas)
		{
			List<float> rawDatas = null;
			bool bSmbusLocked = false;
			Mutex mutex = null;
			int ecIndex = 0;
			if (!IsSupported)
			{
				return;
			}
			if (pHardwareMonitorDatas == null)
			{
				return;
			}
			if (pHardwareMonitorDatas.Count > 0)
			{
				pHardwareMonitorDatas.Clear();
			}
			if (m_temperatureInputPlacements == null)
			{
				return;
			}
			if (m_temperatureInputPlacements.Count == 0)
			{
				return;
			}
			try
			{
				rawDatas = new List<float>();
				if (m_iteMgr != null)
				{
					if (bSyncWithIT8792EC)
					{
						SetupSmbusSlave0(false, true, ref mutex);
						bSmbusLocked = true;
					}
					// Only temperatures are refreshed before the read; PWM, fan and voltage data
					// are not.
					m_iteMgr.Update(bUpdatePWMControl: false, bUpdateTemperature: true, bUpdateFanSpeed: false, bUpdateVoltage: false);
					m_iteMgr.GetTemperatureHardwareMonitorDatas(ref rawDatas);
					// If the chip returns no samples, no Super I/O entries are added and the
					// output is shorter than TemperatureInputCount.
					if (rawDatas.Count > 0)
					{
						foreach (TemperatureInputPlacement temperatureInputPlacement in m_temperatureInputPlacements)
						{
							switch (temperatureInputPlacement.ChipModel)
							{
							case ChipModels.IT8686E:
							case ChipModels.IT8688E:
							case ChipModels.IT8620E:
							case ChipModels.IT8628E:
								// The chip-local Index picks the raw sample.
								pHardwareMonitorDatas.Add(rawDatas[temperatureInputPlacement.Index]);
								break;
							}
						}
					}
					// Emptied so the IT8792 pass cannot mix in Super I/O samples if the getter
					// adds to the list.
					rawDatas.Clear();
				}
				// IT8792 temperatures are read whenever the IT879x object exists, whether or not
				// H2RamFlag is set.
				if (m_ite879xMgr != null)
				{
					m_ite879xMgr.Update(bUpdatePWMControl: false, bUpdateTemperature: true, bUpdateFanSpeed: false, bUpdateVoltage: false);
					m_ite879xMgr.GetTemperatureHardwareMonitorDatas(ref rawDatas);
					if (rawDatas.Count > 0)
					{
						foreach (TemperatureInputPlacement temperatureInputPlacement2 in m_temperatureInputPlacements)
						{
							if (temperatureInputPlacement2.ChipModel == ChipModels.IT8792)
							{
								// IT8792 temperature placements are offset by 6 from the EC's raw
								// list: Index 6 reads rawDatas[0], and Index 8 reads rawDatas[2].
								ecIndex = temperatureInputPlacement2.Index - 6;
								pHardwareMonitorDatas.Add(rawDatas[ecIndex]);
							}
						}
					}
					rawDatas.Clear();
				}
			}
			catch
			{
				throw;
			}
			finally
			{
				if (bSmbusLocked)
				{
					SetupSmbusSlave0(true, true, ref mutex);
					if (mutex != null)
					{
						mutex.Close();
					}
				}
			}
		}

		/// <summary>
		/// Uses the same two-pass layout as the temperature reader: Super I/O fans first in list
		/// order, then IT8792 fans. The IT8792 fans are read only when H2RamFlag is set.
		/// </summary>
		protected virtual void RetrieveFanHardwareMonitorDatas(bool bSyncWithIT8792EC, ref List<float> pHardwareMonitorDatas)
		{
			List<float> rawDatas = null;
			bool bSmbusLocked = false;
			Mutex mutex = null;
			int ecIndex = 0;
			if (!IsSupported)
			{
				return;
			}
			if (pHardwareMonitorDatas == null)
			{
				return;
			}
			if (pHardwareMonitorDatas.Count > 0)
			{
				pHardwareMonitorDatas.Clear();
			}
			if (m_fanControlPlacements == null)
			{
				return;
			}
			if (m_fanControlPlacements.Count == 0)
			{
				return;
			}
			try
			{
				rawDatas = new List<float>();
				if (m_iteMgr != null)
				{
					if (bSyncWithIT8792EC)
					{
						SetupSmbusSlave0(false, true, ref mutex);
						bSmbusLocked = true;
					}
					// Only fan speeds are refreshed before the read.
					m_iteMgr.Update(bUpdatePWMControl: false, bUpdateTemperature: false, bUpdateFanSpeed: true, bUpdateVoltage: false);
					m_iteMgr.GetFanHardwareMonitorDatas(ref rawDatas);
					foreach (FanControlPlacement fanControlPlacement in m_fanControlPlacements)
					{
						if (fanControlPlacement.ChipModel != ChipModels.IT8792)
						{
							// Every non-IT8792 placement, whatever its Super I/O model, reads
							// rawDatas at its chip-local Index.
							pHardwareMonitorDatas.Add(rawDatas[fanControlPlacement.Index]);
						}
					}
					rawDatas.Clear();
				}
				if (H2RamFlag && m_ite879xMgr != null)
				{
					m_ite879xMgr.Update(bUpdatePWMControl: false, bUpdateTemperature: false, bUpdateFanSpeed: true, bUpdateVoltage: false);
					m_ite879xMgr.GetFanHardwareMonitorDatas(ref rawDatas);
					foreach (FanControlPlacement fanControlPlacement in m_fanControlPlacements)
					{
						if (fanControlPlacement.ChipModel == ChipModels.IT8792)
						{
							// IT8792 fan placements carry the EC's own fan index: Index 0 reads
							// the EC's rawDatas[0].
							ecIndex = fanControlPlacement.Index;
							pHardwareMonitorDatas.Add(rawDatas[ecIndex]);
						}
					}
					rawDatas.Clear();
				}
			}
			catch
			{
				throw;
			}
			finally
			{
				if (bSmbusLocked)
				{
					SetupSmbusSlave0(true, true, ref mutex);
					if (mutex != null)
					{
						mutex.Close();
					}
				}
			}
		}

		/// <summary>
		/// Gives the chip-physical temperature input the fan currently follows. It gives -1 when
		/// the placement is null, no matching chip object exists, the H2RAM value is negative, or
		/// the read throws. The index is not range-checked, so it must be below the placement
		/// count.
		/// </summary>
		protected virtual void RetrieveTemperatureInputSelection(int fanControlIndex, out int pTemperatureInputSelection)
		{
			FanControlPlacement fanControlPlacement = null;
			int pTemperatureInputSelection2 = 0;
			pTemperatureInputSelection = -1;
			fanControlPlacement = m_fanControlPlacements[fanControlIndex];
			if (fanControlPlacement == null)
			{
				return;
			}
			try
			{
				if (fanControlPlacement.ChipModel != ChipModels.IT8792)
				{
					if (m_iteMgr != null)
					{
						m_iteMgr.GetTemperatureInputSelection(fanControlPlacement.Index, false, out pTemperatureInputSelection);
					}
				}
				else if (m_iteH2RamManager != null)
				{
					// The H2RAM value is copied only when it is 0 or more; a negative value leaves
					// the -1 set at entry.
					m_iteH2RamManager.GetTemperatureInputSelection(fanControlPlacement.Index, out pTemperatureInputSelection2);
					if (pTemperatureInputSelection2 >= 0)
					{
						pTemperatureInputSelection = pTemperatureInputSelection2;
					}
				}
			}
			catch
			{
				pTemperatureInputSelection = -1;
			}
		}

		/// <summary>
		/// Writes a logical temperature selection to the hardware after
		/// CheckAccept4ChangeTemperatureInputSelection approves it. The chip receives the chosen
		/// placement's physical Index, while the cache keeps the logical index, so a later read
		/// shows the caller's number.
		/// </summary>
		protected virtual bool ChangeTemperatureInputSelection(int fanControlIndex, int newTemperatureInputSelection)
		{
			bool result = false;
			FanControlPlacement fanControlPlacement = null;
			TemperatureInputPlacement temperatureInputPlacement = null;
			int pValue = 0;
			Mutex mutex = null;
			if (!CheckAccept4ChangeTemperatureInputSelection(fanControlIndex, newTemperatureInputSelection))
			{
				return result;
			}
			fanControlPlacement = m_fanControlPlacements[fanControlIndex];
			if (fanControlPlacement == null)
			{
				return result;
			}
			temperatureInputPlacement = m_temperatureInputPlacements[newTemperatureInputSelection];
			if (temperatureInputPlacement == null)
			{
				return result;
			}
			try
			{
				if (fanControlPlacement.ChipModel != ChipModels.IT8792)
				{
					if (m_iteMgr != null)
					{
						// Only Super I/O fans need the bus set up. The finally block tests the
						// same chip condition, so the release pairs with this setup.
						SetupSmbusSlave0(false, true, ref mutex);
						pValue = temperatureInputPlacement.Index;
						result = m_iteMgr.SetTemperatureInputSelection(fanControlPlacement.Index, false, pValue);
					}
				}
				else if (m_iteH2RamManager != null)
				{
					// IT8792 fans are written through H2RAM without any bus setup.
					pValue = temperatureInputPlacement.Index;
					result = m_iteH2RamManager.SetTemperatureInputSelection(fanControlPlacement.Index, pValue);
				}
				if (result)
				{
					// The cache changes only after the chip has accepted the write.
					m_fanControlPlacements[fanControlIndex].TemperatureInputIndex = newTemperatureInputSelection;
				}
			}
			catch
			{
				result = false;
			}
			finally
			{
				if (fanControlPlacement.ChipModel != ChipModels.IT8792)
				{
					SetupSmbusSlave0(true, true, ref mutex);
					if (mutex != null)
					{
						mutex.Close();
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Writes an external temperature selection to an IT8792 fan.
		/// ToTemperatureInputSelection4EC decodes the caller's value into a position in the
		/// external list, and -1 or a position past its end returns false. On success the cache
		/// stores the caller's original value, not the decoded position, so
		/// GetTemperatureInputSelection hands back the same encoded number.
		/// </summary>
		protected virtual bool ChangeTemperatureInputSelection4H2Ram(int fanControlIndex, int newTemperatureInputSelection)
		{
			bool result = false;
			FanControlPlacement fanControlPlacement = null;
			TemperatureInputPlacement temperatureInputPlacement = null;
			int pValue = 0;
			int ecTemperatureInputSelection = 0;
			Mutex mutex = null;
			if (m_iteH2RamManager == null || !m_iteH2RamManager.IsSupported)
			{
				return result;
			}
			if (m_fanControlPlacements == null || fanControlIndex >= m_fanControlPlacements.Count)
			{
				return result;
			}
			fanControlPlacement = m_fanControlPlacements[fanControlIndex];
			// Only IT8792 fans can take an external input.
			if (fanControlPlacement == null || fanControlPlacement.ChipModel != ChipModels.IT8792)
			{
				return result;
			}
			if (m_temperatureInputPlacements4External == null || m_temperatureInputPlacements4External.Count == 0)
			{
				return result;
			}
			ecTemperatureInputSelection = SmartFanMultiCurveConfigConverter.ToTemperatureInputSelection4EC(newTemperatureInputSelection);
			if (ecTemperatureInputSelection == -1)
			{
				return result;
			}
			if (ecTemperatureInputSelection >= m_temperatureInputPlacements4External.Count)
			{
				return result;
			}
			temperatureInputPlacement = m_temperatureInputPlacements4External[ecTemperatureInputSelection];
			if (temperatureInputPlacement == null)
			{
				return result;
			}
			try
			{
				pValue = temperatureInputPlacement.Index;
				// The embedded controller receives the external placement's Index.
				result = m_iteH2RamManager.SetTemperatureInputSelection(fanControlPlacement.Index, pValue);
				if (result)
				{
					m_fanControlPlacements[fanControlIndex].TemperatureInputIndex = newTemperatureInputSelection;
				}
			}
			catch
			{
				result = false;
			}
			finally
			{
				if (fanControlPlacement.ChipModel != ChipModels.IT8792)
				{
					SetupSmbusSlave0(true, true, ref mutex);
					if (mutex != null)
					{
						mutex.Close();
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Allows a change only for a supported object, a fan and an input that both exist, and a
		/// matching chip. A Super I/O fan must take an input from its own chip model, while an
		/// IT8792 fan may take any listed motherboard input. For example, an IT8688E fan asking for
		/// an IT8792 input is refused.
		/// </summary>
		protected virtual bool CheckAccept4ChangeTemperatureInputSelection(int fanControlIndex, int newTemperatureInputSelection)
		{
			bool result = false;
			FanControlPlacement fanControlPlacement = null;
			TemperatureInputPlacement temperatureInputPlacement = null;
			if (!IsSupported)
			{
				return result;
			}
			if (m_fanControlPlacements == null)
			{
				return result;
			}
			if (fanControlIndex >= m_fanControlPlacements.Count)
			{
				return result;
			}
			if (m_temperatureInputPlacements == null)
			{
				return result;
			}
			if (newTemperatureInputSelection >= m_temperatureInputPlacements.Count)
			{
				return result;
			}
			fanControlPlacement = m_fanControlPlacements[fanControlIndex];
			if (fanControlPlacement == null)
			{
				return result;
			}
			temperatureInputPlacement = m_temperatureInputPlacements[newTemperatureInputSelection];
			if (temperatureInputPlacement == null)
			{
				return result;
			}
			if (fanControlPlacement.ChipModel != ChipModels.IT8792)
			{
				result = fanControlPlacement.ChipModel == temperatureInputPlacement.ChipModel;
			}
			else
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Order matters here. Fan objects come first because they create the placement manager and
		/// set H2RamFlag, and the fan table needs that manager. The temperature table must exist
		/// before the refresh can map hardware selections to logical indices, and the external list
		/// needs H2RamFlag. An unsupported group returns before any of this, leaving IsSupported
		/// false.
		/// </summary>
		private void InitObjects(MotherboardGroupIdentification healthNumber, IT8XXXFinder oIT87XXFinder)
		{
			if (m_mbHealthIdentifier == null)
			{
				// The field is null here only when the caller passed a non-DEFAULT group id; a
				// separate identifier is then created instead of the shared Instance.
				m_mbHealthIdentifier = new MotherboardGroupIdentifier();
			}
			if (!m_mbHealthIdentifier.IsSupport(healthNumber))
			{
				return;
			}
			if (m_superioFinder == null)
			{
				if (oIT87XXFinder != null)
				{
					// A caller-supplied finder takes precedence and is kept for all later chip
					// lookups.
					m_superioFinder = oIT87XXFinder;
				}
				else
				{
					m_superioFinder = IT8XXXFinder.CreateInstance(IT8XXXFinderVersionTypes.v1);
				}
			}
			HealthNumber = healthNumber;
			InitFanObjects(HealthNumber);
			InitFanMappingTable(HealthNumber);
			InitTemperatureMappingTable(HealthNumber);
			InitTemperatureMappingTable4ExternalTemperatureInput();
			RefreshFanMappingTable4TemperatureInputSelection();
		}

		/// <summary>
		/// Reads an IT8686E fan's curve and requires the Super I/O object to be an IT8686. It
		/// repeats the public guards and returns false if the chip call throws.
		/// </summary>
		private bool Retrieve4IT8686(int fanControlIndex, ref SmartFanControlConfig pCurrentConfig)
		{
			bool result = false;
			FanControlPlacement fanControlPlacement = null;
			IT8686 it8686 = null;
			SmartGuardianFanConfig pSmartFanConfig = null;
			List<FanExtraVectorConfig> extraVectorConfigs = null;
			Mutex mutex = null;
			if (pCurrentConfig == null)
			{
				return result;
			}
			if (!IsSupported)
			{
				return result;
			}
			if (fanControlIndex >= FanControlCount)
			{
				return result;
			}
			if (m_fanControlPlacements == null)
			{
				return result;
			}
			fanControlPlacement = m_fanControlPlacements[fanControlIndex];
			if (fanControlPlacement == null)
			{
				return result;
			}
			if (fanControlPlacement.ChipModel != ChipModels.IT8686E)
			{
				return result;
			}
			// The as cast gives null when the Super I/O object is some other type, and the method
			// then returns false without touching the bus.
			it8686 = m_iteMgr as IT8686;
			if (it8686 == null)
			{
				return result;
			}
			try
			{
				// Every chip access in this class follows the same pattern: set up with
				// bEnable false, then finally call again with true and close the returned
				// mutex. This keeps the second call running even when the chip access throws.
				SetupSmbusSlave0(false, true, ref mutex);
				pSmartFanConfig = pCurrentConfig.FanConfig;
				extraVectorConfigs = pCurrentConfig.ExtraVectorConfigs;
				// The chip fills the caller's objects in place through the local references. The
				// extra vectors are then rewritten to logical indices.
				it8686.GetFanSmartGuardianConfig(fanControlPlacement.Index, ref pSmartFanConfig, ref extraVectorConfigs);
				ChangeTemperatureInputLogicalIndex4ExtraVector(fanControlIndex, ref extraVectorConfigs);
				result = true;
			}
			catch
			{
				result = false;
			}
			finally
			{
				SetupSmbusSlave0(true, true, ref mutex);
				if (mutex != null)
				{
					mutex.Close();
				}
			}
			return result;
		}

		/// <summary>
		/// Same as the IT8686E reader, but it accepts any IT86XXBase object rather than a specific
		/// IT8688 type.
		/// </summary>
		private bool Retrieve4IT8688(int fanControlIndex, ref SmartFanControlConfig pCurrentConfig)
		{
			bool result = false;
			FanControlPlacement fanControlPlacement = null;
			IT86XXBase it86xx = null;
			SmartGuardianFanConfig pSmartFanConfig = null;
			List<FanExtraVectorConfig> extraVectorConfigs = null;
			Mutex mutex = null;
			if (pCurrentConfig == null)
			{
				return result;
			}
			if (!IsSupported)
			{
				return result;
			}
			if (fanControlIndex >= FanControlCount)
			{
				return result;
			}
			if (m_fanControlPlacements == null)
			{
				return result;
			}
			fanControlPlacement = m_fanControlPlacements[fanControlIndex];
			if (fanControlPlacement == null)
			{
				return result;
			}
			if (fanControlPlacement.ChipModel != ChipModels.IT8688E)
			{
				return result;
			}
			// The broader IT86XXBase cast accepts any object of that family.
			it86xx = m_iteMgr as IT86XXBase;
			if (it86xx == null)
			{
				return result;
			}
			try
			{
				SetupSmbusSlave0(false, true, ref mutex);
				pSmartFanConfig = pCurrentConfig.FanConfig;
				extraVectorConfigs = pCurrentConfig.ExtraVectorConfigs;
				it86xx.GetFanSmartGuardianConfig(fanControlPlacement.Index, ref pSmartFanConfig, ref extraVectorConfigs);
				ChangeTemperatureInputLogicalIndex4ExtraVector(fanControlIndex, ref extraVectorConfigs);
				result = true;
			}
			catch
			{
				result = false;
			}
			finally
			{
				SetupSmbusSlave0(true, true, ref mutex);
				if (mutex != null)
				{
					mutex.Close();
				}
			}
			return result;
		}

		/// <summary>
		/// Writes an IT8686E curve under the bus setup. A null newSmartFanControlConfig throws
		/// inside the try and is returned as false.
		/// </summary>
		private bool Set4IT8686(int fanControlIndex, SmartFanControlConfig newSmartFanControlConfig)
		{
			bool result = false;
			FanControlPlacement fanControlPlacement = null;
			IT8686 it8686 = null;
			SmartGuardianFanConfig pSmartFanConfig = null;
			List<FanExtraVectorConfig> srouceFanExtraVectorConfigs = null;
			Mutex mutex = null;
			if (!IsSupported)
			{
				return result;
			}
			if (fanControlIndex >= FanControlCount)
			{
				return result;
			}
			if (m_fanControlPlacements == null)
			{
				return result;
			}
			if (m_fanControlPlacements.Count == 0)
			{
				return result;
			}
			fanControlPlacement = m_fanControlPlacements[fanControlIndex];
			if (fanControlPlacement == null)
			{
				return result;
			}
			if (fanControlPlacement.ChipModel != ChipModels.IT8686E)
			{
				return result;
			}
			if (m_iteMgr == null)
			{
				return result;
			}
			it8686 = m_iteMgr as IT8686;
			if (it8686 == null)
			{
				return result;
			}
			try
			{
				SetupSmbusSlave0(false, true, ref mutex);
				pSmartFanConfig = newSmartFanControlConfig.FanConfig;
				// Logical-to-physical conversion as in the public Set: a failed lookup sends an
				// empty vector list.
				if (newSmartFanControlConfig.ExtraVectorConfigs.Count > 0 && newSmartFanControlConfig.ExtraVectorConfigs[0].TemperatureInputSelection >= 0)
				{
					srouceFanExtraVectorConfigs = new List<FanExtraVectorConfig>();
					ChangeTemperatureInputPhysicalIndex4ExtraVector(newSmartFanControlConfig.ExtraVectorConfigs[0].TemperatureInputSelection, newSmartFanControlConfig.ExtraVectorConfigs, ref srouceFanExtraVectorConfigs);
				}
				else
				{
					srouceFanExtraVectorConfigs = newSmartFanControlConfig.ExtraVectorConfigs;
				}
				// The chip's own result for the write becomes the return value.
				result = it8686.SetFanSmartGuardianConfig(fanControlPlacement.Index, pSmartFanConfig, srouceFanExtraVectorConfigs);
			}
			catch
			{
				result = false;
			}
			finally
			{
				SetupSmbusSlave0(true, true, ref mutex);
				if (mutex != null)
				{
					mutex.Close();
				}
			}
			return result;
		}

		/// <summary>
		/// IT8688E counterpart of the IT8686E writer, writing through the IT86XXBase object.
		/// </summary>
		private bool Set4IT8688(int fanControlIndex, SmartFanControlConfig newSmartFanControlConfig)
		{
			bool result = false;
			FanControlPlacement fanControlPlacement = null;
			IT86XXBase it86xx = null;
			SmartGuardianFanConfig pSmartFanConfig = null;
			List<FanExtraVectorConfig> srouceFanExtraVectorConfigs = null;
			Mutex mutex = null;
			if (!IsSupported)
			{
				return result;
			}
			if (fanControlIndex >= FanControlCount)
			{
				return result;
			}
			if (m_fanControlPlacements == null)
			{
				return result;
			}
			if (m_fanControlPlacements.Count == 0)
			{
				return result;
			}
			fanControlPlacement = m_fanControlPlacements[fanControlIndex];
			if (fanControlPlacement == null)
			{
				return result;
			}
			if (fanControlPlacement.ChipModel != ChipModels.IT8688E)
			{
				return result;
			}
			if (m_iteMgr == null)
			{
				return result;
			}
			it86xx = m_iteMgr as IT86XXBase;
			if (it86xx == null)
			{
				return result;
			}
			try
			{
				SetupSmbusSlave0(false, true, ref mutex);
				pSmartFanConfig = newSmartFanControlConfig.FanConfig;
				if (newSmartFanControlConfig.ExtraVectorConfigs.Count > 0 && newSmartFanControlConfig.ExtraVectorConfigs[0].TemperatureInputSelection >= 0)
				{
					srouceFanExtraVectorConfigs = new List<FanExtraVectorConfig>();
					ChangeTemperatureInputPhysicalIndex4ExtraVector(newSmartFanControlConfig.ExtraVectorConfigs[0].TemperatureInputSelection, newSmartFanControlConfig.ExtraVectorConfigs, ref srouceFanExtraVectorConfigs);
				}
				else
				{
					srouceFanExtraVectorConfigs = newSmartFanControlConfig.ExtraVectorConfigs;
				}
				result = it86xx.SetFanSmartGuardianConfig(fanControlPlacement.Index, pSmartFanConfig, srouceFanExtraVectorConfigs);
			}
			catch
			{
				result = false;
			}
			finally
			{
				SetupSmbusSlave0(true, true, ref mutex);
				if (mutex != null)
				{
					mutex.Close();
				}
			}
			return result;
		}

		/// <summary>
		/// Calibrate-mode overload for IT8686E. It writes the given curve with the same guard,
		/// setup, conversion and release steps as the two-argument helper.
		/// </summary>
		private bool Set4IT8686(int fanControlIndex, bool bCalibrateMode, SmartFanControlConfig newSmartFanControlConfig)
		{
			bool result = false;
			FanControlPlacement fanControlPlacement = null;
			IT8686 it8686 = null;
			SmartGuardianFanConfig pSmartFanConfig = null;
			List<FanExtraVectorConfig> srouceFanExtraVectorConfigs = null;
			Mutex mutex = null;
			if (!IsSupported)
			{
				return result;
			}
			if (fanControlIndex >= FanControlCount)
			{
				return result;
			}
			if (m_fanControlPlacements == null)
			{
				return result;
			}
			fanControlPlacement = m_fanControlPlacements[fanControlIndex];
			if (fanControlPlacement == null)
			{
				return result;
			}
			if (fanControlPlacement.ChipModel != ChipModels.IT8686E)
			{
				return result;
			}
			if (m_iteMgr == null)
			{
				return result;
			}
			it8686 = m_iteMgr as IT8686;
			if (it8686 == null)
			{
				return result;
			}
			try
			{
				SetupSmbusSlave0(false, true, ref mutex);
				pSmartFanConfig = newSmartFanControlConfig.FanConfig;
				if (newSmartFanControlConfig.ExtraVectorConfigs.Count > 0 && newSmartFanControlConfig.ExtraVectorConfigs[0].TemperatureInputSelection >= 0)
				{
					srouceFanExtraVectorConfigs = new List<FanExtraVectorConfig>();
					ChangeTemperatureInputPhysicalIndex4ExtraVector(newSmartFanControlConfig.ExtraVectorConfigs[0].TemperatureInputSelection, newSmartFanControlConfig.ExtraVectorConfigs, ref srouceFanExtraVectorConfigs);
				}
				else
				{
					srouceFanExtraVectorConfigs = newSmartFanControlConfig.ExtraVectorConfigs;
				}
				result = it8686.SetFanSmartGuardianConfig(fanControlPlacement.Index, pSmartFanConfig, srouceFanExtraVectorConfigs);
			}
			catch
			{
				result = false;
			}
			finally
			{
				SetupSmbusSlave0(true, true, ref mutex);
				if (mutex != null)
				{
					mutex.Close();
				}
			}
			return result;
		}

		/// <summary>
		/// IT8688E counterpart of the calibrate-mode IT8686E writer.
		/// </summary>
		private bool Set4IT8688(int fanControlIndex, bool bCalibrateMode, SmartFanControlConfig newSmartFanControlConfig)
		{
			bool result = false;
			FanControlPlacement fanControlPlacement = null;
			IT86XXBase it86xx = null;
			SmartGuardianFanConfig pSmartFanConfig = null;
			List<FanExtraVectorConfig> srouceFanExtraVectorConfigs = null;
			Mutex mutex = null;
			if (!IsSupported)
			{
				return result;
			}
			if (fanControlIndex >= FanControlCount)
			{
				return result;
			}
			if (m_fanControlPlacements == null)
			{
				return result;
			}
			fanControlPlacement = m_fanControlPlacements[fanControlIndex];
			if (fanControlPlacement == null)
			{
				return result;
			}
			if (fanControlPlacement.ChipModel != ChipModels.IT8688E)
			{
				return result;
			}
			if (m_iteMgr == null)
			{
				return result;
			}
			it86xx = m_iteMgr as IT86XXBase;
			if (it86xx == null)
			{
				return result;
			}
			try
			{
				SetupSmbusSlave0(false, true, ref mutex);
				pSmartFanConfig = newSmartFanControlConfig.FanConfig;
				if (newSmartFanControlConfig.ExtraVectorConfigs.Count > 0 && newSmartFanControlConfig.ExtraVectorConfigs[0].TemperatureInputSelection >= 0)
				{
					srouceFanExtraVectorConfigs = new List<FanExtraVectorConfig>();
					ChangeTemperatureInputPhysicalIndex4ExtraVector(newSmartFanControlConfig.ExtraVectorConfigs[0].TemperatureInputSelection, newSmartFanControlConfig.ExtraVectorConfigs, ref srouceFanExtraVectorConfigs);
				}
				else
				{
					srouceFanExtraVectorConfigs = newSmartFanControlConfig.ExtraVectorConfigs;
				}
				result = it86xx.SetFanSmartGuardianConfig(fanControlPlacement.Index, pSmartFanConfig, srouceFanExtraVectorConfigs);
			}
			catch
			{
				result = false;
			}
			finally
			{
				SetupSmbusSlave0(true, true, ref mutex);
				if (mutex != null)
				{
					mutex.Close();
				}
			}
			return result;
		}

		/// <summary>
		/// Calibrates an IT8686E fan by writing a fixed-duty profile. The percentage is converted
		/// to PWM, RetrieveRPMFixedModeProfile builds a full SmartFanControlConfig for that value,
		/// and that config is written as the fan's curve. No high-amp minimum and no temperature
		/// index conversion are applied.
		/// </summary>
		private bool SetCalibrationPwm4IT8686(int fanControlIndex, int pwmPercentage)
		{
			bool result = false;
			FanControlPlacement fanControlPlacement = null;
			IT8686 it8686 = null;
			SmartGuardianFanConfig pSmartFanConfig = null;
			List<FanExtraVectorConfig> extraVectorConfigs = null;
			SmartFanControlConfig pCurrentConfig = null;
			float pwm = 0f;
			Mutex mutex = null;
			if (!IsSupported)
			{
				return result;
			}
			if (fanControlIndex >= FanControlCount)
			{
				return result;
			}
			if (m_fanControlPlacements == null)
			{
				return result;
			}
			if (m_fanControlPlacements.Count == 0)
			{
				return result;
			}
			fanControlPlacement = m_fanControlPlacements[fanControlIndex];
			if (fanControlPlacement == null)
			{
				return result;
			}
			if (fanControlPlacement.ChipModel != ChipModels.IT8686E)
			{
				return result;
			}
			if (m_iteMgr == null)
			{
				return result;
			}
			it8686 = m_iteMgr as IT8686;
			if (it8686 == null)
			{
				return result;
			}
			try
			{
				pwm = SmartFanDutyCycleConverter.ToPwm(255f, pwmPercentage);
				SetupSmbusSlave0(false, true, ref mutex);
				// The profile builder takes a whole PWM value, so the converted float is rounded
				// here.
				RetrieveRPMFixedModeProfile(Convert.ToInt32(pwm), out pCurrentConfig);
				pSmartFanConfig = pCurrentConfig.FanConfig;
				extraVectorConfigs = pCurrentConfig.ExtraVectorConfigs;
				// The fixed profile replaces the fan's current curve, selected by its chip-local
				// Index.
				result = it8686.SetFanSmartGuardianConfig(fanControlPlacement.Index, pSmartFanConfig, extraVectorConfigs);
			}
			catch
			{
				result = false;
			}
			finally
			{
				SetupSmbusSlave0(true, true, ref mutex);
				if (mutex != null)
				{
					mutex.Close();
				}
			}
			return result;
		}

		/// <summary>
		/// IT8688E counterpart, writing the same kind of fixed-duty profile through the IT86XXBase
		/// object.
		/// </summary>
		private bool SetCalibrationPwm4IT8688(int fanControlIndex, int pwmPercentage)
		{
			bool result = false;
			FanControlPlacement fanControlPlacement = null;
			IT86XXBase it86xx = null;
			SmartGuardianFanConfig pSmartFanConfig = null;
			List<FanExtraVectorConfig> extraVectorConfigs = null;
			SmartFanControlConfig pCurrentConfig = null;
			float pwm = 0f;
			Mutex mutex = null;
			if (!IsSupported)
			{
				return result;
			}
			if (fanControlIndex >= FanControlCount)
			{
				return result;
			}
			if (m_fanControlPlacements == null)
			{
				return result;
			}
			if (m_fanControlPlacements.Count == 0)
			{
				return result;
			}
			fanControlPlacement = m_fanControlPlacements[fanControlIndex];
			if (fanControlPlacement == null)
			{
				return result;
			}
			if (fanControlPlacement.ChipModel != ChipModels.IT8688E)
			{
				return result;
			}
			if (m_iteMgr == null)
			{
				return result;
			}
			it86xx = m_iteMgr as IT86XXBase;
			if (it86xx == null)
			{
				return result;
			}
			try
			{
				pwm = SmartFanDutyCycleConverter.ToPwm(255f, pwmPercentage);
				SetupSmbusSlave0(false, true, ref mutex);
				RetrieveRPMFixedModeProfile(Convert.ToInt32(pwm), out pCurrentConfig);
				pSmartFanConfig = pCurrentConfig.FanConfig;
				extraVectorConfigs = pCurrentConfig.ExtraVectorConfigs;
				result = it86xx.SetFanSmartGuardianConfig(fanControlPlacement.Index, pSmartFanConfig, extraVectorConfigs);
			}
			catch
			{
				result = false;
			}
			finally
			{
				SetupSmbusSlave0(true, true, ref mutex);
				if (mutex != null)
				{
					mutex.Close();
				}
			}
			return result;
		}
	}
}
