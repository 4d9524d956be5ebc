/*
 * Describes which fan headers exist on a fixed set of Intel 300-series motherboard groups, and how
 * each header is labelled, indexed and driven. The constructor accepts only the nine groups listed
 * in CheckSupport and copies channel counts from the group description. GetInitializeFlag reports
 * which controller paths a caller should bring up for the group. Get rebuilds a caller's list with
 * one FanControlPlacement per header: IT8686E headers first and, for the two groups ending in
 * 08090B, three IT8792 headers after them. Each header's control mode comes from BIOS settings
 * that are read once through H2RAM lookups and cached in this instance, falling back to Voltage
 * when they can't be read, while the high-amperage pump header takes its mode from that header's
 * enable state.
 */
using System;
using System.Collections.Generic;

using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.BIOS;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves;

using ManufacturingCommonGlobalVariables = Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.MotherboardGroupBasicParser;
using MotherboardGroupDescription = Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.MotherboardGroupIdentificationBasicDescription;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan.Intel.IT86XX.FanArrangement
{
	/// <summary>
	/// An instance is bound to one group for life, since HealthNumber is fixed by the constructor.
	/// The two lazily found H2RAM objects and the two BIOS lists are cached on first use and reused
	/// by every later Get.
	/// </summary>
	internal class Intel300SeriesFanControlPlacementManagement : IntelBaseFanControlPlacementManagement
	{
		/// <summary>
		/// Found once by RetrieveHighAmpFanHeaderInfo and then reused; it stays null while the
		/// lookup keeps failing, so each call retries it.
		/// </summary>
		private ITH2RamHighAmperageFanHeader			m_highAmpFanHeaderManager;
		/// <summary>
		/// Set by InitITH2RamSmartFanMultiCurveLowTemperatureTriggerObject and used as the source
		/// of both BIOS lists below; if it is still null after the lookup, the bulk read gives up.
		/// </summary>
		private ITH2RamSmartFanMultiCurveFanStop		m_smartFanMultiCurveLowTemperatureTriggerManager;
		/// <summary>
		/// Raw BIOS mode values, one per physical fan control position as mapped by
		/// FanStopValueConverter. The list is filled once and kept, so BIOS changes made after the
		/// first read are not seen by this instance.
		/// </summary>
		private List<Int32>								m_biosFanControlModeList;
		/// <summary>
		/// Stop-enable flags read alongside the modes and indexed the same way; its length isn't
		/// tied to the mode list's, which is why each list is bounds-checked separately.
		/// </summary>
		private List<Boolean>							m_biosFanControlStopEnableList;		

		#region Constructors
		/// <summary>
		/// Passes zero as the group identification, so this instance is supported only if zero is
		/// itself one of the groups CheckSupport accepts.
		/// </summary>
		public Intel300SeriesFanControlPlacementManagement()
			: this(0)
		{
		}

		public Intel300SeriesFanControlPlacementManagement(MotherboardGroupIdentification healthNumber)
		{
			MotherboardGroupDescription pTargetGroupNumberDescription = null;

			// For an unsupported group the constructor returns here, leaving GroupNumber,
			// HealthNumber and the counts unset; both override methods then check IsSupported and
			// produce nothing.
			IsSupported = CheckSupport(healthNumber);
			if(!IsSupported)
				return;

			GroupNumber = (ulong)healthNumber;
			HealthNumber = healthNumber;
			// Only reached for accepted groups; the description supplies the channel counts copied
			// below.
			ManufacturingCommonGlobalVariables.ToDescription(GroupNumber, out pTargetGroupNumberDescription);

			FanControlCount = pTargetGroupNumberDescription.FanControlCount;
			FanTachometerInputCount = pTargetGroupNumberDescription.FanControlCount;
			TemperatureInputCount = pTargetGroupNumberDescription.TemperatureInputCount;
		}
		#endregion

		#region Override methods
		public override void GetInitializeFlag(out Boolean pbInitFirstSuperIOFlag,
												out Boolean pbInitH2RamFlag,
												out Boolean pbInitSecondSuperIOFlag)
		{
			// All three flags are cleared first, so an unsupported instance reports that nothing
			// needs to be initialised.
			pbInitFirstSuperIOFlag = false;
			pbInitH2RamFlag = false;
			pbInitSecondSuperIOFlag = false;

			if(!IsSupported)
				return;

			switch(HealthNumber)
			{
				// The two groups that carry the IT8792 headers also need H2RAM started; the second
				// super I/O flag stays false in every branch here.
				case MotherboardGroupIdentification.INTEL_300SERIES_GROUP003008090B:
				case MotherboardGroupIdentification.INTEL_300SERIES_GROUP003108090B:
					pbInitFirstSuperIOFlag = true;
					pbInitH2RamFlag = true;
					pbInitSecondSuperIOFlag = false;
					break;

				case MotherboardGroupIdentification.INTEL_300SERIES_GROUP0030020407:
				case MotherboardGroupIdentification.INTEL_300SERIES_GROUP0030030407:
				case MotherboardGroupIdentification.INTEL_300SERIES_GROUP0030040607:
				case MotherboardGroupIdentification.INTEL_300SERIES_GROUP0030050607:
				case MotherboardGroupIdentification.INTEL_300SERIES_GROUP0031020407:
				case MotherboardGroupIdentification.INTEL_300SERIES_GROUP0031050607:
				case MotherboardGroupIdentification.INTEL_300SERIES_GROUP0032050607:
					pbInitFirstSuperIOFlag = true;
					pbInitH2RamFlag = false;
					break;

				// Every accepted group is named above, so only an unlisted value lands here, and
				// it gets the same answer as the single-chip groups.
				default:
					pbInitFirstSuperIOFlag = true;
					pbInitH2RamFlag = false;
					pbInitSecondSuperIOFlag = false;
					break;
			}
		}

		public override void Get(ref List<FanControlPlacement> pTargetFanControlPlacements)
		{
			if(pTargetFanControlPlacements == null)
				return;
			// The list is emptied before the support check, so an unsupported instance hands back
			// an empty list instead of stale entries.
			if(pTargetFanControlPlacements.Count > 0)
				pTargetFanControlPlacements.Clear();
			if(!IsSupported)
				return;

			switch(HealthNumber)
			{
				case MotherboardGroupIdentification.INTEL_300SERIES_GROUP0030020407:
				case MotherboardGroupIdentification.INTEL_300SERIES_GROUP0031020407:
					Init2FanControl3IT8686(ref pTargetFanControlPlacements);
					break;

				case MotherboardGroupIdentification.INTEL_300SERIES_GROUP0030030407:
					Init3FanControl3IT8686(ref pTargetFanControlPlacements);
					break;

				case MotherboardGroupIdentification.INTEL_300SERIES_GROUP0030040607:
					Init4FanControl4IT8686(ref pTargetFanControlPlacements, FanHeaderFunctionTypes.SYSTEM_FAN);
					break;

				case MotherboardGroupIdentification.INTEL_300SERIES_GROUP0030050607:
					Init5FanControl4IT8686(ref pTargetFanControlPlacements, FanHeaderFunctionTypes.SYSTEM_FAN, FanHeaderFunctionTypes.PUMP_FAN);
					break;

				// Order matters here. Init5FanControl4IT8686 clears the list and adds five
				// entries, and only then does Init3FanControl4IT8792 append three, because it does
				// nothing on an empty list. Swapping the calls would leave only the five IT8686E
				// headers. Example: group 003008090B yields eight entries, indices 0–4 on IT8686E
				// followed by 0–2 on IT8792.
				case MotherboardGroupIdentification.INTEL_300SERIES_GROUP003008090B:
					Init5FanControl4IT8686(ref pTargetFanControlPlacements, FanHeaderFunctionTypes.SYSTEM_FAN, FanHeaderFunctionTypes.SYSTEM_FAN);
					Init3FanControl4IT8792(ref pTargetFanControlPlacements);
					break;

				case MotherboardGroupIdentification.INTEL_300SERIES_GROUP003108090B:
					// Same layout as the case above, except that header 2 becomes "System 2/VRM"
					// and reads temperature input 4.
					Init5FanControl4IT8686(ref pTargetFanControlPlacements, FanHeaderFunctionTypes.SYSTEM_FAN_VRM, FanHeaderFunctionTypes.SYSTEM_FAN);
					Init3FanControl4IT8792(ref pTargetFanControlPlacements);
					break;

				case MotherboardGroupIdentification.INTEL_300SERIES_GROUP0031050607:
					Init5FanControl4IT8686(ref pTargetFanControlPlacements, FanHeaderFunctionTypes.SYSTEM_FAN_A_B, FanHeaderFunctionTypes.PUMP_FAN);
					break;

				case MotherboardGroupIdentification.INTEL_300SERIES_GROUP0032050607:
					Init5FanControl4IT8686(ref pTargetFanControlPlacements, FanHeaderFunctionTypes.SYSTEM_FAN_A_B, FanHeaderFunctionTypes.SYSTEM_FAN);
					break;

				default:
					break;
			}
		}
		#endregion

		/// <summary>
		/// Builds five IT8686E headers whose control and tachometer indices both run from 0 to 4 in
		/// order. The two type arguments only change the titles of headers 2 and 3 and, for
		/// SYSTEM_FAN_VRM, header 2's temperature source. The list is cleared first, so this must
		/// run before any call that appends.
		/// </summary>
		protected void Init5FanControl4IT8686(ref List<FanControlPlacement> pFanControlPlacements, FanHeaderFunctionTypes newSystemFan2FunctionType, FanHeaderFunctionTypes newSystemFan3FunctionType)
		{
			FanSpeedControlModes				nCurrentMode				= FanSpeedControlModes.Voltage;
			Boolean								bCurrentStopEnable			= false;
			FanControlPlacement					pCurrentCpuFanController	= null;
			FanControlPlacement					pCurrentSysFanController	= null;
			FanControlPlacement					pCurrentSys2FanController	= null;
			FanControlPlacement					pCurrentSys3FanController	= null;
			FanControlPlacement					pCurrentSys4FanController	= null;

			if(pFanControlPlacements == null)
				return;
			if(pFanControlPlacements.Count > 0)
				pFanControlPlacements.Clear();

			pCurrentCpuFanController = new FanControlPlacement()
			{
				Index = 0,
				FanTachometerInputIndex = 0,
				Title = "CPU",
				ChipModel = ChipModels.IT8686E,
				Mode = FanSpeedControlModes.PWM,
				TemperatureInputIndex = 2
			};
			// The PWM in the initializer is only a placeholder, because the mode is replaced by
			// what the BIOS reports. If that read fails the out value is Voltage, so the CPU
			// header then ends up in Voltage mode as well.
			RetrieveBiosFanControlConfigs(pCurrentCpuFanController.ChipModel, pCurrentCpuFanController.Index, out nCurrentMode, out bCurrentStopEnable);
			pCurrentCpuFanController.Mode = nCurrentMode;
			pFanControlPlacements.Add(pCurrentCpuFanController);

			pCurrentSysFanController = new FanControlPlacement()
			{
				Index = 1,
				FanTachometerInputIndex = 1,
				Title = "System 1",
				ChipModel = ChipModels.IT8686E,
				Mode = FanSpeedControlModes.Voltage,
				TemperatureInputIndex = 0
			};
			RetrieveBiosFanControlConfigs(pCurrentSysFanController.ChipModel, pCurrentSysFanController.Index, out nCurrentMode, out bCurrentStopEnable);
			pCurrentSysFanController.Mode = nCurrentMode;
			pFanControlPlacements.Add(pCurrentSysFanController);

			pCurrentSys2FanController = new FanControlPlacement()
			{
				Index = 2,
				FanTachometerInputIndex = 2,
				ChipModel = ChipModels.IT8686E,
				Mode = FanSpeedControlModes.Voltage,
				TemperatureInputIndex = 0
			};
			// Example: group 0031050607 passes SYSTEM_FAN_A_B, which gives "System 2A&2B" with
			// temperature input 0. Group 003108090B passes SYSTEM_FAN_VRM, which gives "System
			// 2/VRM" reading temperature input 4. Any other value falls through to "System 2".
			switch(newSystemFan2FunctionType)
			{
				case FanHeaderFunctionTypes.SYSTEM_FAN_A_B:
					pCurrentSys2FanController.Title = "System 2A&2B";
					break;
					
				case FanHeaderFunctionTypes.SYSTEM_FAN_VRM:
					pCurrentSys2FanController.Title = "System 2/VRM";
					pCurrentSys2FanController.TemperatureInputIndex = 4;
					break;

				case FanHeaderFunctionTypes.SYSTEM_FAN:
				default:
					pCurrentSys2FanController.Title = "System 2";
					break;
			}
			RetrieveBiosFanControlConfigs(pCurrentSys2FanController.ChipModel, pCurrentSys2FanController.Index, out nCurrentMode, out bCurrentStopEnable);
			pCurrentSys2FanController.Mode = nCurrentMode;
			pFanControlPlacements.Add(pCurrentSys2FanController);

			pCurrentSys3FanController = new FanControlPlacement()
			{
				Index = 3,
				FanTachometerInputIndex = 3,
				Title = "System 3 Pump",
				ChipModel = ChipModels.IT8686E,
				Mode = FanSpeedControlModes.Voltage,
				TemperatureInputIndex = 0
			};
			// The test reduces to equality with PUMP_FAN: only that value keeps "System 3 Pump",
			// while SYSTEM_FAN or anything else gives "System 3". Example: 0030050607 passes
			// PUMP_FAN and keeps the pump title, while 0032050607 passes SYSTEM_FAN and gets
			// "System 3".
			if(newSystemFan3FunctionType != FanHeaderFunctionTypes.SYSTEM_FAN && newSystemFan3FunctionType == FanHeaderFunctionTypes.PUMP_FAN)
				pCurrentSys3FanController.Title = "System 3 Pump";
			else
				pCurrentSys3FanController.Title = "System 3";
			RetrieveBiosFanControlConfigs(pCurrentSys3FanController.ChipModel, pCurrentSys3FanController.Index, out nCurrentMode, out bCurrentStopEnable);
			pCurrentSys3FanController.Mode = nCurrentMode;
			pFanControlPlacements.Add(pCurrentSys3FanController);

			// The fifth header follows the same temperature input as the CPU header, but its
			// placeholder mode is Voltage rather than PWM until the BIOS value overrides it.
			pCurrentSys4FanController = new FanControlPlacement()
			{
				Index = 4,
				FanTachometerInputIndex = 4,
				Title = "CPU OPT",
				ChipModel = ChipModels.IT8686E,
				Mode = FanSpeedControlModes.Voltage,
				TemperatureInputIndex = 2
			};
			RetrieveBiosFanControlConfigs(pCurrentSys4FanController.ChipModel, pCurrentSys4FanController.Index, out nCurrentMode, out bCurrentStopEnable);
			pCurrentSys4FanController.Mode = nCurrentMode;
			pFanControlPlacements.Add(pCurrentSys4FanController);
		}

		/// <summary>
		/// Builds four IT8686E headers; it is called only for group 0030040607 with SYSTEM_FAN, so
		/// the third system header is titled "System 3" there.
		/// </summary>
		protected void Init4FanControl4IT8686(ref List<FanControlPlacement> pFanControlPlacements, FanHeaderFunctionTypes newSystemFan3FunctionType)
		{
			FanSpeedControlModes				nCurrentMode				= FanSpeedControlModes.Voltage;
			Boolean								bCurrentStopEnable			= false;
			FanControlPlacement					pCurrentCpuFanController	= null;
			FanControlPlacement					pCurrentSysFanController	= null;
			FanControlPlacement					pCurrentSys2FanController	= null;
			FanControlPlacement					pCurrentSys3FanController	= null;

			if(pFanControlPlacements == null)
				return;
			if(pFanControlPlacements.Count > 0)
				pFanControlPlacements.Clear();

			pCurrentCpuFanController = new FanControlPlacement()
			{
				Index = 0,
				FanTachometerInputIndex = 0,
				Title = "CPU",
				ChipModel = ChipModels.IT8686E,
				Mode = FanSpeedControlModes.PWM,
				TemperatureInputIndex = 2
			};
			RetrieveBiosFanControlConfigs(pCurrentCpuFanController.ChipModel, pCurrentCpuFanController.Index, out nCurrentMode, out bCurrentStopEnable);
			pCurrentCpuFanController.Mode = nCurrentMode;
			pFanControlPlacements.Add(pCurrentCpuFanController);

			pCurrentSysFanController = new FanControlPlacement()
			{
				Index = 1,
				FanTachometerInputIndex = 1,
				Title = "System 1",
				ChipModel = ChipModels.IT8686E,
				Mode = FanSpeedControlModes.Voltage,
				TemperatureInputIndex = 0
			};
			RetrieveBiosFanControlConfigs(pCurrentSysFanController.ChipModel, pCurrentSysFanController.Index, out nCurrentMode, out bCurrentStopEnable);
			pCurrentSysFanController.Mode = nCurrentMode;
			pFanControlPlacements.Add(pCurrentSysFanController);

			pCurrentSys2FanController = new FanControlPlacement()
			{
				Index = 2,
				FanTachometerInputIndex = 2,
				Title = "System 2",
				ChipModel = ChipModels.IT8686E,
				Mode = FanSpeedControlModes.Voltage,
				TemperatureInputIndex = 0
			};
			RetrieveBiosFanControlConfigs(pCurrentSys2FanController.ChipModel, pCurrentSys2FanController.Index, out nCurrentMode, out bCurrentStopEnable);
			pCurrentSys2FanController.Mode = nCurrentMode;
			pFanControlPlacements.Add(pCurrentSys2FanController);

			// Control index 3 is paired with tachometer input 4 here, unlike the five-header
			// layout where both are 3. Code that matches speed readings to headers must therefore
			// use FanTachometerInputIndex, not Index.
			pCurrentSys3FanController = new FanControlPlacement()
			{
				Index = 3,
				FanTachometerInputIndex = 4,
				Title = "System 3 Pump",
				ChipModel = ChipModels.IT8686E,
				Mode = FanSpeedControlModes.Voltage,
				TemperatureInputIndex = 0
			};
			if(newSystemFan3FunctionType != FanHeaderFunctionTypes.SYSTEM_FAN && newSystemFan3FunctionType == FanHeaderFunctionTypes.PUMP_FAN)
				pCurrentSys3FanController.Title = "System 3 Pump";
			else
				pCurrentSys3FanController.Title = "System 3";
			RetrieveBiosFanControlConfigs(pCurrentSys3FanController.ChipModel, pCurrentSys3FanController.Index, out nCurrentMode, out bCurrentStopEnable);
			pCurrentSys3FanController.Mode = nCurrentMode;
			pFanControlPlacements.Add(pCurrentSys3FanController);
		}

		/// <summary>
		/// Builds three IT8686E headers (CPU, System 1, System 2) for group 0030030407, clearing
		/// the list first like the other IT8686E builders.
		/// </summary>
		protected void Init3FanControl3IT8686(ref List<FanControlPlacement> pFanControlPlacements)
		{
			FanSpeedControlModes				nCurrentMode				= FanSpeedControlModes.Voltage;
			Boolean								bCurrentStopEnable			= false;
			FanControlPlacement					pCurrentCpuFanController	= null;
			FanControlPlacement					pCurrentSysFanController	= null;
			FanControlPlacement					pCurrentSys2FanController	= null;

			if(pFanControlPlacements == null)
				return;
			if(pFanControlPlacements.Count > 0)
				pFanControlPlacements.Clear();

			pCurrentCpuFanController = new FanControlPlacement()
			{
				Index = 0,
				FanTachometerInputIndex = 0,
				Title = "CPU",
				ChipModel = ChipModels.IT8686E,
				Mode = FanSpeedControlModes.PWM,
				TemperatureInputIndex = 2
			};
			RetrieveBiosFanControlConfigs(pCurrentCpuFanController.ChipModel, pCurrentCpuFanController.Index, out nCurrentMode, out bCurrentStopEnable);
			pCurrentCpuFanController.Mode = nCurrentMode;
			pFanControlPlacements.Add(pCurrentCpuFanController);

			pCurrentSysFanController = new FanControlPlacement()
			{
				Index = 1,
				FanTachometerInputIndex = 1,
				Title = "System 1",
				ChipModel = ChipModels.IT8686E,
				Mode = FanSpeedControlModes.Voltage,
				TemperatureInputIndex = 0
			};
			RetrieveBiosFanControlConfigs(pCurrentSysFanController.ChipModel, pCurrentSysFanController.Index, out nCurrentMode, out bCurrentStopEnable);
			pCurrentSysFanController.Mode = nCurrentMode;
			pFanControlPlacements.Add(pCurrentSysFanController);

			pCurrentSys2FanController = new FanControlPlacement()
			{
				Index = 2,
				FanTachometerInputIndex = 2,
				Title = "System 2",
				ChipModel = ChipModels.IT8686E,
				Mode = FanSpeedControlModes.Voltage,
				TemperatureInputIndex = 0
			};
			RetrieveBiosFanControlConfigs(pCurrentSys2FanController.ChipModel, pCurrentSys2FanController.Index, out nCurrentMode, out bCurrentStopEnable);
			pCurrentSys2FanController.Mode = nCurrentMode;
			pFanControlPlacements.Add(pCurrentSys2FanController);
		}

		/// <summary>
		/// Builds two IT8686E headers (CPU and System 1) for groups 0030020407 and 0031020407.
		/// </summary>
		protected void Init2FanControl3IT8686(ref List<FanControlPlacement> pFanControlPlacements)
		{
			FanSpeedControlModes				nCurrentMode				= FanSpeedControlModes.Voltage;
			Boolean								bCurrentStopEnable			= false;
			FanControlPlacement					pCurrentCpuFanController	= null;
			FanControlPlacement					pCurrentSysFanController	= null;

			if(pFanControlPlacements == null)
				return;
			if(pFanControlPlacements.Count > 0)
				pFanControlPlacements.Clear();

			pCurrentCpuFanController = new FanControlPlacement()
			{
				Index = 0,
				FanTachometerInputIndex = 0,
				Title = "CPU",
				ChipModel = ChipModels.IT8686E,
				Mode = FanSpeedControlModes.PWM,
				TemperatureInputIndex = 2
			};
			RetrieveBiosFanControlConfigs(pCurrentCpuFanController.ChipModel, pCurrentCpuFanController.Index, out nCurrentMode, out bCurrentStopEnable);
			pCurrentCpuFanController.Mode = nCurrentMode;
			pFanControlPlacements.Add(pCurrentCpuFanController);

			pCurrentSysFanController = new FanControlPlacement()
			{
				Index = 1,
				FanTachometerInputIndex = 1,
				Title = "System 1",
				ChipModel = ChipModels.IT8686E,
				Mode = FanSpeedControlModes.Voltage,
				TemperatureInputIndex = 0
			};
			RetrieveBiosFanControlConfigs(pCurrentSysFanController.ChipModel, pCurrentSysFanController.Index, out nCurrentMode, out bCurrentStopEnable);
			pCurrentSysFanController.Mode = nCurrentMode;
			pFanControlPlacements.Add(pCurrentSysFanController);
		}

		/// <summary>
		/// Appends three IT8792 headers after the IT8686E entries already in the list. It never
		/// clears the list, and it adds nothing when the list is empty. Indices restart at 0 for
		/// this chip, so an entry is identified by its ChipModel together with its Index.
		/// </summary>
		protected void Init3FanControl4IT8792(ref List<FanControlPlacement> pFanControlPlacements)
		{
			FanControlPlacement					pCpuFanController		 = null;
			HighAmpFanHeader					pHighAmpFanHeader		 = null;
			FanControlPlacement					pSystemFanController1	 = null;
			FanControlPlacement					pSystemFanController2	 = null;
			FanSpeedControlModes				nCurrentMode			 = FanSpeedControlModes.Voltage;
			Boolean								bCurrentStopEnable		 = false;
			
			if(pFanControlPlacements == null)
				return;
			if(pFanControlPlacements.Count == 0)
				return;

			pCpuFanController= new FanControlPlacement();
			pHighAmpFanHeader = new HighAmpFanHeader();
			// The result is kept because a failed lookup is handled differently from a header that
			// is reported as disabled.
			Boolean bValue = RetrieveHighAmpFanHeaderInfo(ref pHighAmpFanHeader);
			
			pCpuFanController.Index = 0;
			pCpuFanController.FanTachometerInputIndex = 0;
			pCpuFanController.Title = "HPWR Pump";
			pCpuFanController.ChipModel = ChipModels.IT8792;
			// An enabled high-amp header runs in Voltage mode and a disabled one in PWM. Unlike
			// the other headers, this one never consults the BIOS mode list.
			pCpuFanController.Mode = (pHighAmpFanHeader.Status) ? FanSpeedControlModes.Voltage : FanSpeedControlModes.PWM;
			pCpuFanController.TemperatureInputIndex = 2;
			pCpuFanController.HighAmpFanHeaderInfo.Status = pHighAmpFanHeader.Status;
			pCpuFanController.HighAmpFanHeaderInfo.MinimumDutyCyclePercentage = pHighAmpFanHeader.MinimumDutyCyclePercentage;

			// When the header state can't be read, the header is treated as enabled: Voltage mode
			// with a 60 percent minimum duty, the same values an enabled header gets from
			// RetrieveHighAmpFanHeaderInfo.
			if(!bValue)
			{
				pCpuFanController.Mode = FanSpeedControlModes.Voltage;
				pCpuFanController.HighAmpFanHeaderInfo.Status = true;
				pCpuFanController.HighAmpFanHeaderInfo.MinimumDutyCyclePercentage = 60;
			}
			pFanControlPlacements.Add(pCpuFanController);

			pSystemFanController1 = new FanControlPlacement()
			{
				Index = 1,
				FanTachometerInputIndex = 1,
				Title = "System 5 Pump",
				ChipModel = ChipModels.IT8792,
				Mode = FanSpeedControlModes.Voltage,
				TemperatureInputIndex = 2
			};
			RetrieveBiosFanControlConfigs(pSystemFanController1.ChipModel, pSystemFanController1.Index, out nCurrentMode, out bCurrentStopEnable);
			pSystemFanController1.Mode = nCurrentMode;
			pFanControlPlacements.Add(pSystemFanController1);

			// This is the only header that reads temperature input 8.
			pSystemFanController2 = new FanControlPlacement()
			{
				Index = 2,
				FanTachometerInputIndex = 2,
				Title = "System 4",
				ChipModel = ChipModels.IT8792,
				Mode = FanSpeedControlModes.Voltage,
				TemperatureInputIndex = 8
			};
			RetrieveBiosFanControlConfigs(pSystemFanController2.ChipModel, pSystemFanController2.Index, out nCurrentMode, out bCurrentStopEnable);
			pSystemFanController2.Mode = nCurrentMode;
			pFanControlPlacements.Add(pSystemFanController2);
		}

		#region Private methods
		/// <summary>
		/// The accepted groups match those that Get and GetInitializeFlag handle by name. A group
		/// added here but not in Get would count as supported yet still return an empty list.
		/// </summary>
		private Boolean CheckSupport(MotherboardGroupIdentification healthNumber)
		{
			Boolean bResult = false;

			switch(healthNumber)
			{
				case MotherboardGroupIdentification.INTEL_300SERIES_GROUP0030020407:
				case MotherboardGroupIdentification.INTEL_300SERIES_GROUP0030030407:
				case MotherboardGroupIdentification.INTEL_300SERIES_GROUP0030040607:
				case MotherboardGroupIdentification.INTEL_300SERIES_GROUP0030050607:
				case MotherboardGroupIdentification.INTEL_300SERIES_GROUP003008090B:
				case MotherboardGroupIdentification.INTEL_300SERIES_GROUP0031020407:
				case MotherboardGroupIdentification.INTEL_300SERIES_GROUP0031050607:
				case MotherboardGroupIdentification.INTEL_300SERIES_GROUP003108090B:
				case MotherboardGroupIdentification.INTEL_300SERIES_GROUP0032050607:
					bResult = true;
					break;
				default:
					bResult = false;
					break;
			}
			return bResult;
		}

		/// <summary>
		/// Finds the H2RAM multi-curve object once. It returns true when a cached object exists, or
		/// when a finder was created even if Find then left the field null. It returns false only
		/// when no finder could be created or an exception was thrown.
		/// </summary>
		private Boolean InitITH2RamSmartFanMultiCurveLowTemperatureTriggerObject()
		{
			Boolean					bResult = false;
			IT8XXXFinder			pIT8XXXFinder = null;
			
			if(m_smartFanMultiCurveLowTemperatureTriggerManager != null)
			{
				bResult = true;
				return bResult;
			}

			try
			{
				pIT8XXXFinder = IT8XXXFinder.CreateInstance(IT8XXXFinderVersionTypes.V2_0);
				if(pIT8XXXFinder == null)
					return bResult;

				// Find's return value is not checked. A null field is caught later by the bulk
				// read, and because the field stays null, the lookup is repeated on the next call.
				pIT8XXXFinder.Find(out m_smartFanMultiCurveLowTemperatureTriggerManager);
				bResult = true;
			}
			catch
			{
				bResult = false;
			}
			return bResult;
		}

		/// <summary>
		/// Gives the BIOS mode and stop-enable flag for one header. The outputs start as Voltage
		/// and false, and every early return leaves them there, so callers always receive a usable
		/// mode. Example: if the chip/index pair maps to physical index 5 and the mode list has six
		/// entries, the mode is converted from entry 5; with only five entries it stays Voltage.
		/// </summary>
		private Boolean RetrieveBiosFanControlConfigs(ChipModels targetChipModel, Int32 targetFanControlIndex, out FanSpeedControlModes pCurrentMode, out Boolean pCurrentStopEnable)
		{
			Boolean					bResult = false;
			Int32					nTargetPhysicalIndex = 0;
			
			pCurrentMode = FanSpeedControlModes.Voltage;
			pCurrentStopEnable = false;

			// Initialize
			bResult = InitITH2RamSmartFanMultiCurveLowTemperatureTriggerObject();
			if(!bResult)
				return bResult;

			// Allocate memory!!
			if(m_biosFanControlModeList == null)
				m_biosFanControlModeList = new List<Int32>();
			if(m_biosFanControlStopEnableList == null)
				m_biosFanControlStopEnableList = new List<Boolean>();

			// The bulk read happens only while the mode list is empty, so after one success it
			// never runs again for this instance. On failure the mode list is emptied, so the next
			// header triggers another attempt.
			if(m_biosFanControlModeList.Count == 0 && !RetrieveBiosFanControlConfigs(ref m_biosFanControlModeList, ref m_biosFanControlStopEnableList))
				m_biosFanControlModeList.Clear();
			if(m_biosFanControlModeList.Count == 0)
				return bResult;
			if(m_biosFanControlStopEnableList.Count == 0)
				return bResult;

			// A value of -1 means the chip and control index have no physical position in the BIOS
			// lists.
			nTargetPhysicalIndex = FanStopValueConverter.GetFanControlPhysicalIndex(targetChipModel, targetFanControlIndex);
			if(nTargetPhysicalIndex == (-1))
				return bResult;
			
			if(nTargetPhysicalIndex < m_biosFanControlModeList.Count)
				pCurrentMode = FanControlModeConvertor.To(m_biosFanControlModeList[nTargetPhysicalIndex]);
			if(nTargetPhysicalIndex < m_biosFanControlStopEnableList.Count)
				pCurrentStopEnable = m_biosFanControlStopEnableList[nTargetPhysicalIndex];
			
			bResult = true;
			return bResult;
		}

		/// <summary>
		/// Clears both lists, then reads the modes and, only if that succeeds, the stop-enable
		/// flags. It returns false when either list is null, when the multi-curve object is missing
		/// or unsupported, or when either read fails. After a failed flag read the mode list may
		/// already hold values.
		/// </summary>
		private Boolean RetrieveBiosFanControlConfigs(ref List<Int32> pCurrentBiosFanControlModeList, ref List<Boolean> pCurrentBiosFanControlStopEnableList)
		{
			Boolean				bResult = false;

			// Missing parameter
			if(pCurrentBiosFanControlModeList == null)
				return bResult;
			if(pCurrentBiosFanControlModeList.Count > 0)
				pCurrentBiosFanControlModeList.Clear();

			if(pCurrentBiosFanControlStopEnableList == null)
				return bResult;
			if(pCurrentBiosFanControlStopEnableList.Count > 0)
				pCurrentBiosFanControlStopEnableList.Clear();

			if(m_smartFanMultiCurveLowTemperatureTriggerManager == null)
				return bResult;
			if(!m_smartFanMultiCurveLowTemperatureTriggerManager.IsSupported)
				return bResult;
			
			bResult = m_smartFanMultiCurveLowTemperatureTriggerManager.ReadBiosFanControlMode(ref pCurrentBiosFanControlModeList);
			if(!bResult)
				return bResult;

			bResult = m_smartFanMultiCurveLowTemperatureTriggerManager.ReadEnableFlags(ref pCurrentBiosFanControlStopEnableList);
			return bResult;
		}

		/// <summary>
		/// Reports whether the high-amp header is enabled, along with its minimum duty cycle. The
		/// output is reset to disabled with 0 percent first, so any failure leaves those values,
		/// and a return of false tells the caller to ignore them.
		/// </summary>
		private Boolean RetrieveHighAmpFanHeaderInfo(ref HighAmpFanHeader pCurrentHighAmpFanHeaderInfo)
		{
			Boolean					bResult = false;
			Boolean					bValue = false;
			
			IT8XXXFinder			pIT8XXXFinder = null;

			pCurrentHighAmpFanHeaderInfo.Status = false;
			pCurrentHighAmpFanHeaderInfo.MinimumDutyCyclePercentage = 0;
			try
			{
				// The manager is looked up only once, and a cached instance counts as found.
				if(m_highAmpFanHeaderManager == null)
				{
					pIT8XXXFinder = IT8XXXFinder.CreateInstance(IT8XXXFinderVersionTypes.V2_0);
					if(pIT8XXXFinder != null)
						bValue = pIT8XXXFinder.Find(out m_highAmpFanHeaderManager);
				}
				else
					bValue = true;

				if(!bValue)
					return bResult;

				// An enabled header gets a 60 percent minimum duty and a disabled one gets 0.
				if(m_highAmpFanHeaderManager.IsEnable())
				{
					pCurrentHighAmpFanHeaderInfo.Status = true;
					pCurrentHighAmpFanHeaderInfo.MinimumDutyCyclePercentage = 60;
				}
				else
				{
					pCurrentHighAmpFanHeaderInfo.Status = false;
					pCurrentHighAmpFanHeaderInfo.MinimumDutyCyclePercentage = 0;
				}
				bResult = true;
			}
			catch
			{
				// Any exception, whether from the lookup or from IsEnable, gives false; the output
				// may already have been reset by then.
				bResult = false;
			}
			return bResult;
		}
		#endregion
	}
}
