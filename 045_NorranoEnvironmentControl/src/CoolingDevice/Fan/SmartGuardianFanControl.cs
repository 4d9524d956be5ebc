/*
 * Drives the fan hardware through one of two regulator kinds, chosen once in the constructor from
 * the processor vendor and a mainboard group number. InitObjects first makes sure the registry
 * folders exist under LocalMachine. It then reads the vendor, and the Intel or AMD init path reads
 * a group number: values above 0xFFFF build an IT86xx regulator, and smaller ones build a legacy
 * regulator whose counts and support flag are copied into the properties. Public calls forward to
 * the IT86xx regulator when it exists, else to the legacy one, else return their defaults.
 * Instance creates one shared object on first read.
 */
namespace Norrano.EnvironmentControl.CoolingDevice.Fan
{
	using Common.CoolingDevice.Fan;
	using Microsoft.Win32;
	using Processor;
	using System;
	using System.Collections.Generic;
	using WinRegistry;

	// Extension.
	using IntelIT86XX = CoolingDevice.Fan.Intel.IT86XX;
	using AmdIT86XX = CoolingDevice.Fan.Amd.IT86XX;
	using IntelMbIdentification = Common.Mainboard.GroupNumber.Intel;
	using AmdMbIdentification = Common.Mainboard.GroupNumber.Amd;
	using IntelMbIdentifier = Mainboard.GroupNumber.Intel;
	using AmdMbIdentifier = Mainboard.GroupNumber.Amd;

	[Serializable]
	public class SmartGuardianFanControl : ISmartGuardianFanControl
	{
		#region Constants

		/// <summary>
		/// Product name handed to InitObjects, where RegistryNorranoKeyPath turns it into the
		/// product key path and the base folder that becomes Subkey.
		/// </summary>
		private const string REG_SUBKEY_DEFAULT_ROOT_FOLDER = @"ThermalConsole";

		#endregion

		#region Static Variables

		/// <summary>
		/// Filled by the Instance getter on its first read and returned on every later read.
		/// </summary>
		private static SmartGuardianFanControl m_instance;

		#endregion

		#region Variables

		/// <summary>
		/// Legacy regulator, set only by the 16-bit init paths; public calls use it only when
		/// m_it86xxfanManager is null.
		/// </summary>
		private FanCooler m_fanManager;
		/// <summary>
		/// IT86xx regulator, set only by the 64-bit init paths and only when the identifier reports
		/// the group number as supported; when set, it wins in every forwarding method that checks
		/// both regulators.
		/// </summary>
		private IT86xxFanCooler m_it86xxfanManager;
		/// <summary>
		/// Identifier cached by whichever init method runs. The 64-bit paths and the Intel 16-bit
		/// path cast it to the type they need and return without a regulator when the cast fails.
		/// </summary>
		private Mainboard.GroupNumber.MotherboardHealthIdentifierBase m_mbHealthIdentifier;
		/// <summary>
		/// Used only by InitObjects to test for registry subkeys and create the missing ones; it is
		/// created there on first use.
		/// </summary>
		private RegistryKeyHandle m_registryKeyManager;

		#endregion

		#region Constructors

		public SmartGuardianFanControl() : base()
		{
			// Counts and IsSupported keep these values when no regulator is built or when init
			// throws; GroupNumber can still be changed by the init paths before that point.
			FanControlCount = 0;
			FanTachometerInputCount = 0;
			TemperatureInputCount = 0;
			IsSupported = false;
			GroupNumber = 0ul;
			
			// Runs all hardware detection. InitObjects catches every exception, so the constructor
			// returns either with a configured regulator or with the defaults above.
			this.InitObjects(REG_SUBKEY_DEFAULT_ROOT_FOLDER);
		}

		#endregion

		#region Properties

		public static SmartGuardianFanControl Instance
		{
			get
			{
				// The ?? operator runs the constructor only when the field is still null, so later
				// reads return the same object.
				return (m_instance ?? (m_instance = new SmartGuardianFanControl()));
			}
		}

		public String ProductName
		{
			get;
			protected set;
		}

		public RegistryHive BaseKey
		{
			get;
			protected set;
		}

		public String Subkey
		{
			get;
			protected set;
		}

		public ProcessorVendors ProcessorVendor
		{
			get;
			protected set;
		}
		
		/// <summary>
		/// Raw signature stored by InitObjects; the Intel 16-bit path compares it against
		/// 0x00030780 to decide whether to consult the health identifier at all.
		/// </summary>
		private UInt32 ProcessorSignature
		{
			get;
			set;
		}

		public Int32 FanControlCount
		{
			get;
			protected set;
		}

		public Int32 FanTachometerInputCount
		{
			get;
			protected set;
		}

		public Int32 TemperatureInputCount
		{
			get;
			protected set;
		}

		public bool IsSupported
		{
			get;
			protected set;
		}

#pragma warning disable CS3001 // Argument type is not CLS-compliant
		/// <summary>
		/// Zero means no group was stored, and IsFanSpeedControlModeChangeable then answers false.
		/// The 16-bit paths store the derived health number, the 64-bit paths the raw group number.
		/// </summary>
		public UInt64 GroupNumber
#pragma warning restore CS3001 // Argument type is not CLS-compliant
		{
			get;
			protected set;
		}

		#endregion

		#region Methods

#pragma warning disable CS3002 // Return type is not CLS-compliant
		public void Get(Int32 fanControlIndex, ref SmartFanControlConfig pCurrentSmartFanControlConfig)
#pragma warning restore CS3002 // Return type is not CLS-compliant
		{
			SmartGuardianFanConfigCollection recvSmartGuardianFanConfigCollection = null;

			// With neither regulator present, the caller's config comes back untouched.
			if (m_it86xxfanManager != null)
			{
				m_it86xxfanManager.Get(fanControlIndex, ref pCurrentSmartFanControlConfig);
			}
			else if (m_fanManager != null)
			{
				// The legacy regulator reads into its own collection type, so a fresh collection
				// is filled first and then converted into the caller's config.
				recvSmartGuardianFanConfigCollection = new SmartGuardianFanConfigCollection();
				m_fanManager.GetProtectValue(fanControlIndex, ref recvSmartGuardianFanConfigCollection);

				SmartFanControlConfigConverter.To(recvSmartGuardianFanConfigCollection, ref pCurrentSmartFanControlConfig);
			}
		}

#pragma warning disable CS3002 // Return type is not CLS-compliant
		public void Set(Int32 fanControlIndex, SmartFanControlConfig newSmartFanControlConfig)
#pragma warning restore CS3002 // Return type is not CLS-compliant
		{
			SmartGuardianFanConfigCollection recvSmartGuardianFanConfigCollection = null;

			if (m_it86xxfanManager != null)
			{
				m_it86xxfanManager.Set(fanControlIndex, newSmartFanControlConfig);
			}
			else if (m_fanManager != null)
			{
				// Conversion runs opposite to Get: the caller's config is turned into a collection
				// before the legacy regulator stores it.
				recvSmartGuardianFanConfigCollection = new SmartGuardianFanConfigCollection();
				SmartFanControlConfigConverter.To(newSmartFanControlConfig, ref recvSmartGuardianFanConfigCollection);

				m_fanManager.SetProtectValue(fanControlIndex, ref recvSmartGuardianFanConfigCollection);
			}
		}

#pragma warning disable CS3002 // Return type is not CLS-compliant
		public void Set(Int32 fanControlIndex, Boolean bCalibrateMode, SmartFanControlConfig newSmartFanControlConfig)
#pragma warning restore CS3002 // Return type is not CLS-compliant
		{
			SmartGuardianFanConfigCollection recvSmartGuardianFanConfigCollection = null;

			if (m_it86xxfanManager != null)
			{
				m_it86xxfanManager.Set(fanControlIndex, bCalibrateMode, newSmartFanControlConfig);
			}
			else if (m_fanManager != null)
			{
				recvSmartGuardianFanConfigCollection = new SmartGuardianFanConfigCollection();
				SmartFanControlConfigConverter.To(newSmartFanControlConfig, ref recvSmartGuardianFanConfigCollection);

				m_fanManager.SetProtectValue(fanControlIndex, bCalibrateMode, ref recvSmartGuardianFanConfigCollection);
			}
		}

#pragma warning disable CS3002 // Return type is not CLS-compliant
		public void Set(Int32 fanControlIndex, Int32 slopeIndex, SmartFanControlConfig newSmartFanControlConfig)
#pragma warning restore CS3002 // Return type is not CLS-compliant
		{
			SmartGuardianFanConfigCollection recvSmartGuardianFanConfigCollection = null;

			if (m_it86xxfanManager != null)
			{
				// The IT86xx regulator gets the same call as the two-argument Set, so slopeIndex
				// only affects the legacy regulator.
				m_it86xxfanManager.Set(fanControlIndex, newSmartFanControlConfig);
			}
			else if (m_fanManager != null)
			{
				recvSmartGuardianFanConfigCollection = new SmartGuardianFanConfigCollection();
				SmartFanControlConfigConverter.To(newSmartFanControlConfig, ref recvSmartGuardianFanConfigCollection);

				m_fanManager.SetProtectValue(fanControlIndex, slopeIndex, ref recvSmartGuardianFanConfigCollection);
			}
		}

#pragma warning disable CS3002 // Return type is not CLS-compliant
		public void Set(Int32 fanControlIndex, Int32 slopeIndex, Boolean bCalibrateMode, SmartFanControlConfig newSmartFanControlConfig)
#pragma warning restore CS3002 // Return type is not CLS-compliant
		{
			SmartGuardianFanConfigCollection recvSmartGuardianFanConfigCollection = null;

			if (m_it86xxfanManager != null)
			{
				// As above, slopeIndex reaches only the legacy regulator, while bCalibrateMode
				// reaches both.
				m_it86xxfanManager.Set(fanControlIndex, bCalibrateMode, newSmartFanControlConfig);
			}
			else if (m_fanManager != null)
			{
				recvSmartGuardianFanConfigCollection = new SmartGuardianFanConfigCollection();
				SmartFanControlConfigConverter.To(newSmartFanControlConfig, ref recvSmartGuardianFanConfigCollection);

				m_fanManager.SetProtectValue(fanControlIndex, slopeIndex, bCalibrateMode, ref recvSmartGuardianFanConfigCollection);
			}
		}

#pragma warning disable CS3002 // Return type is not CLS-compliant
		public Boolean IsFanSpeedControlModeChangeable(Int32 fanControlIndex)
#pragma warning restore CS3002 // Return type is not CLS-compliant
		{
			Boolean bIsChangeable = false;
			// Example: on Intel with a signature below 0x00030780, the generic regulator is built
			// and GroupNumber stays zero, so this returns false without asking the regulator.
			if (this.GroupNumber == 0)
			{
				//IsChangeable Fixed to false on unsupport motherboard!
				return bIsChangeable;
			}
			
			if (m_it86xxfanManager != null)
			{
				bIsChangeable = m_it86xxfanManager.IsFanSpeedControlModeChangeable(fanControlIndex);
			}
			else if (m_fanManager != null)
			{
				bIsChangeable = m_fanManager.IsFanSpeedControlModeChangeable(fanControlIndex);
			}

			return bIsChangeable;
		}

#pragma warning disable CS3002 // Return type is not CLS-compliant
		public void GetFanSpeedControlMode(Int32 fanControlIndex, out FanSpeedControlModes pCurrentMode)
#pragma warning restore CS3002 // Return type is not CLS-compliant
		{
			// Assigned first so the out value is zero when no regulator exists.
			pCurrentMode = 0;

			if (m_it86xxfanManager != null)
			{
				m_it86xxfanManager.GetFanSpeedControlMode(fanControlIndex, out pCurrentMode);
			}
			else if (m_fanManager != null)
			{
				m_fanManager.GetFanSpeedControlMode(fanControlIndex, out pCurrentMode);
			}
		}

#pragma warning disable CS3002 // Return type is not CLS-compliant
		public Boolean SetFanSpeedControlMode(Int32 fanControlIndex, FanSpeedControlModes newMode)
#pragma warning restore CS3002 // Return type is not CLS-compliant
		{
			Boolean bIsSucceeded = false;

			if (m_it86xxfanManager != null)
			{
				bIsSucceeded = m_it86xxfanManager.SetFanSpeedControlMode(fanControlIndex, newMode);
			}
			else if (m_fanManager != null)
			{
				// The legacy call's outcome is not read; success is reported as true whenever it
				// returns without throwing.
				m_fanManager.SetFanSpeedControlMode(fanControlIndex, newMode);
				bIsSucceeded = true;
			}

			return bIsSucceeded;
		}

#pragma warning disable CS3002 // Return type is not CLS-compliant
		public Boolean IsTemperatureInputSelectionChangeable(Int32 fanControlIndex)
#pragma warning restore CS3002 // Return type is not CLS-compliant
		{
			// Only the IT86xx regulator is asked. The legacy regulator, from either vendor path,
			// and the no-regulator case both yield false.
			Boolean bIsChangeable = false;

			if (m_it86xxfanManager != null)
			{
				bIsChangeable = m_it86xxfanManager.IsTemperatureInputSelectionChangeable(fanControlIndex);
			}
			else if (m_fanManager != null)
			{
				// SmartGuardian AMD define no any methods to Set TemperatureInputSwitchType!
				bIsChangeable = false;
			}

			return bIsChangeable;
		}

#pragma warning disable CS3002 // Return type is not CLS-compliant
		public void GetTemperatureInputSelection(Int32 fanControlIndex, out Int32 pCurrentTemperatureInputSelection)
#pragma warning restore CS3002 // Return type is not CLS-compliant
		{
			pCurrentTemperatureInputSelection = 0;

			if (m_it86xxfanManager != null)
			{
				m_it86xxfanManager.GetTemperatureInputSelection(fanControlIndex, out pCurrentTemperatureInputSelection);
			}
			else if (m_fanManager != null)
			{
				m_fanManager.GetTemperatureInputSelection(fanControlIndex, out pCurrentTemperatureInputSelection);
			}
		}

#pragma warning disable CS3002 // Return type is not CLS-compliant
		public Boolean SetTemperatureInputSelection(Int32 fanControlIndex, Int32 newTemperatureInputSelection)
#pragma warning restore CS3002 // Return type is not CLS-compliant
		{
			Boolean bIsSucceeded = false;

			if (m_it86xxfanManager != null)
			{
				bIsSucceeded = m_it86xxfanManager.SetTemperatureInputSelection(fanControlIndex, newTemperatureInputSelection);
			}
			else if (m_fanManager != null)
			{
				// Unlike IsTemperatureInputSelectionChangeable, this still forwards to the legacy
				// regulator and returns its result.
				bIsSucceeded = m_fanManager.SetTemperatureInputSelection(fanControlIndex, newTemperatureInputSelection);
			}

			return bIsSucceeded;
		}

#pragma warning disable CS3002 // Return type is not CLS-compliant
		public Boolean IsEnableTachometerClosedLoopMode(Int32 fanControlIndex)
#pragma warning restore CS3002 // Return type is not CLS-compliant
		{
			Boolean bEnable = false;

			if (m_it86xxfanManager != null)
			{
				bEnable = m_it86xxfanManager.IsEnableTachometerClosedLoopMode(fanControlIndex);
			}
			else if (m_fanManager != null)
			{
				bEnable = m_fanManager.IsEnableTachometerClosedLoopMode(fanControlIndex);
			}

			return bEnable;
		}

#pragma warning disable CS3002 // Return type is not CLS-compliant
		public Boolean EnableTachometerClosedLoopMode(Int32 fanControlIndex, Boolean bEnable)
#pragma warning restore CS3002 // Return type is not CLS-compliant
		{
			Boolean bIsSucceeded = false;

			if (m_it86xxfanManager != null)
			{
				bIsSucceeded = m_it86xxfanManager.EnableTachometerClosedLoopMode(fanControlIndex, bEnable);
			}
			else if (m_fanManager != null)
			{
				bIsSucceeded = m_fanManager.EnableTachometerClosedLoopMode(fanControlIndex, bEnable);
			}

			return bIsSucceeded;
		}

#pragma warning disable CS3002 // Return type is not CLS-compliant
		public void SetCalibrationPwm(Int32 fanControlIndex, Int32 pwmPercentage)
#pragma warning restore CS3002 // Return type is not CLS-compliant
		{
			if (m_it86xxfanManager != null)
			{
				m_it86xxfanManager.SetCalibrationPwm(fanControlIndex, pwmPercentage);
			}
			else if (m_fanManager != null)
			{
				// Convert.ToByte throws OverflowException outside 0..255, so 300 fails here while
				// 50 passes as byte 50; the IT86xx path receives the Int32 unchanged.
				m_fanManager.SetCalibrationPwm(fanControlIndex, Convert.ToByte(pwmPercentage));
			}
		}

		/// <summary>
		/// Forwards the reset to whichever regulator exists; unlike SetCalibrationPwm, it takes no
		/// fan index.
		/// </summary>
		public void ResetCalibrationPwm()
		{
			if (m_it86xxfanManager != null)
			{
				m_it86xxfanManager.ResetCalibrationPwm();
			}
			else if (m_fanManager != null)
			{
				m_fanManager.ResetCalibrationPwm();
			}
		}

#pragma warning disable CS3002 // Return type is not CLS-compliant
		public void GetFanControlTitle(Int32 fanControlIndex, out String pTitle)
#pragma warning restore CS3002 // Return type is not CLS-compliant
		{
			// Empty when no regulator exists; the legacy regulator supplies the title through
			// GetFanControlDisplayName.
			pTitle = String.Empty;

			if (m_it86xxfanManager != null)
			{
				m_it86xxfanManager.GetFanControlTitle(fanControlIndex, out pTitle);
			}
			else if (m_fanManager != null)
			{
				m_fanManager.GetFanControlDisplayName(fanControlIndex, out pTitle);
			}
		}

#pragma warning disable CS3002 // Return type is not CLS-compliant
		public void GetFanTachometerInputTitle(Int32 fanTachometerIndex, out String pTitle)
#pragma warning restore CS3002 // Return type is not CLS-compliant
		{
			pTitle = String.Empty;

			if (m_it86xxfanManager != null)
			{
				m_it86xxfanManager.GetFanTachometerInputTitle(fanTachometerIndex, out pTitle);
			}
			else if (m_fanManager != null)
			{
				// For the legacy regulator, the tachometer index is passed to
				// GetFanControlDisplayName.
				m_fanManager.GetFanControlDisplayName(fanTachometerIndex, out pTitle);
			}
		}

#pragma warning disable CS3002 // Return type is not CLS-compliant
		public void GetTemperatureInputTitle(Int32 temperatureInputIndex, out String pTitle)
#pragma warning restore CS3002 // Return type is not CLS-compliant
		{
			pTitle = String.Empty;

			if (m_it86xxfanManager != null)
			{
				m_it86xxfanManager.GetTemperatureInputTitle(temperatureInputIndex, out pTitle);
			}
			else if (m_fanManager != null)
			{
				m_fanManager.GetTemperatureDisplayName(temperatureInputIndex, out pTitle);
			}
		}
#pragma warning disable CS3002 // Return type is not CLS-compliant
		/// <summary>
		/// Both lists are passed by reference, so the regulator can fill or replace them; with no
		/// regulator they come back unchanged.
		/// </summary>
		public void GetHardwareMonitorDatas(ref List<Single> pTemperatureDatas, ref List<Single> pFanSpeedDatas)
#pragma warning restore CS3002 // Return type is not CLS-compliant
		{
			if (m_it86xxfanManager != null)
			{
				m_it86xxfanManager.GetHardwareMonitorDatas(ref pTemperatureDatas, ref pFanSpeedDatas);
			}
			else if (m_fanManager != null)
			{
				m_fanManager.GetHardwareMonitorDatas(ref pTemperatureDatas, ref pFanSpeedDatas);
			}
		}

#pragma warning disable CS3002 // Return type is not CLS-compliant
		public Boolean IsSoftwareOperationMode(Int32 fanControlIndex)
#pragma warning restore CS3002 // Return type is not CLS-compliant
		{
			Boolean bIsSoftwareOperationMode = false;

			// Both regulators are checked in turn, with the IT86xx check last. Each init path
			// builds at most one of them, so at most one assignment happens.
			if (m_fanManager != null)
			{
				bIsSoftwareOperationMode = m_fanManager.IsSoftwareOperationMode(fanControlIndex);
			}

			if (m_it86xxfanManager != null)
			{
				bIsSoftwareOperationMode = m_it86xxfanManager.IsSoftwareOperationMode(fanControlIndex);
			}

			return bIsSoftwareOperationMode;
		}

		public Boolean Write2NVRAM()
		{
			Boolean bIsSucceedd = false;

			// Only the IT86xx regulator is asked; without it the result is false.
			if (m_it86xxfanManager != null)
			{
				bIsSucceedd = m_it86xxfanManager.Write2NVRAM();
			}

			return bIsSucceedd;
		}

		public Boolean IsWrite2NVRAMSupported()
		{
			Boolean bIsSucceedd = false;

			if (m_it86xxfanManager != null)
			{
				bIsSucceedd = m_it86xxfanManager.IsWrite2NVRAMSupported();
			}

			return bIsSucceedd;
		}

		private void InitObjects(String productName)
		{
			String strProductKeyPath = String.Empty;
			String strBaseRegistryFolder = String.Empty;

			ProcessorVendors enProcessorVendor = 0;
			UInt32 dwProcessorSignature = 0;

			if (this.m_registryKeyManager == null)
			{
				m_registryKeyManager = new RegistryKeyHandle();
			}

			this.ProductName = productName;
			this.BaseKey = RegistryHive.LocalMachine;
			// Yields the product key path and the base folder path; the base folder is kept as
			// Subkey.
			RegistryNorranoKeyPath.Get(productName, true, out strProductKeyPath, out strBaseRegistryFolder);
			
            this.Subkey = strBaseRegistryFolder;

			// The product key is checked and created before the base folder, each only when
			// missing, so later starts reuse keys that already exist.
			if (!m_registryKeyManager.IsSubkeyExist(
				this.BaseKey, 
				strProductKeyPath))
			{
				m_registryKeyManager.CreateSubKey(this.BaseKey, strProductKeyPath);
			}

			if (!m_registryKeyManager.IsSubkeyExist(
				this.BaseKey,
				strBaseRegistryFolder))
			{
				m_registryKeyManager.CreateSubKey(this.BaseKey, strBaseRegistryFolder);
			}

			// Vendor and signature are read once and stored; InitIntelObjects4UInt16 later reads
			// ProcessorSignature.
			ProcessorInterpretor.GetProcessorManufacturerByPreparation(out enProcessorVendor, out dwProcessorSignature);

			this.ProcessorVendor = enProcessorVendor;
			this.ProcessorSignature = dwProcessorSignature;

			try
			{
				// Any vendor other than Intel, including an unrecognized one, takes the AMD path.
				if (enProcessorVendor == ProcessorVendors.Intel)
				{
					this.InitIntelObjects();
				}
				else
				{
					// Default used is AMD!
					this.InitAmdObjects();
				}
			}
			catch
			{
				// Exceptions from detection or regulator construction end here. A regulator
				// assigned before the throw stays in its field and forwarding still uses it, but
				// IsSupported is forced to false.
				this.IsSupported = false;
			}
		}

		private void InitIntelObjects()
		{
#pragma warning disable CS3001 // Argument type is not CLS-compliant
			UInt64 motherboardGroupNumber = 0;
#pragma warning restore CS3001 // Argument type is not CLS-compliant

			// Group numbers above 0xFFFF take the 64-bit path. Smaller values, including zero, take
			// the 16-bit health-number path.
			IntelMbIdentifier.MotherboardGroupIdentifier.Instance.GetGroupNumber(true, out motherboardGroupNumber);

			// Redirect to 64-Bit version.
			if (motherboardGroupNumber > 0xFFFF)
			{
				// Counts, support flag and group number are copied only when the 64-bit init built
				// a regulator; GroupNumber was already set inside InitIntelObjects4UInt64 either
				// way.
				this.InitIntelObjects4UInt64(motherboardGroupNumber);
				if (m_it86xxfanManager != null)
				{
					this.FanControlCount = m_it86xxfanManager.FanControlCount;
					this.FanTachometerInputCount = m_it86xxfanManager.FanTachometerInputCount;
					this.TemperatureInputCount = m_it86xxfanManager.TemperatureInputCount;
					this.IsSupported = m_it86xxfanManager.IsSupported;
					this.GroupNumber = motherboardGroupNumber;
				}
			}
			else
			{
				// The cast cannot lose bits because this branch only sees values up to 0xFFFF. A
				// zero value makes the 16-bit init ask the health identifier instead.
				this.InitIntelObjects4UInt16((UInt32)motherboardGroupNumber);
				if (m_fanManager != null)
				{
					this.FanControlCount = m_fanManager.FanControlCount;
					this.FanTachometerInputCount = m_fanManager.FanTachometerInputCount;
					this.TemperatureInputCount = m_fanManager.TemperatureInputCount;
					this.IsSupported = m_fanManager.IsSupported;
				}
			}
		}

		private void InitAmdObjects()
		{
#pragma warning disable CS3001 // Argument type is not CLS-compliant
			UInt64 motherboardGroupNumber = 0;
#pragma warning restore CS3001 // Argument type is not CLS-compliant
			// A fresh identifier is used only to read the group number. The cached instance used
			// to build the controller comes from the 64-bit or 16-bit init method.
			AmdMbIdentifier.AmdMotherboardGroupIdentifier recvIdentifier = new AmdMbIdentifier.AmdMotherboardGroupIdentifier();
			
			// Example: 0x10000 takes the 64-bit path, while 0xFFFF and below take the 16-bit path.
			recvIdentifier.GetGroupNumber(out motherboardGroupNumber);

			// Redirect to 64-Bit version.
			if(motherboardGroupNumber > 0xFFFF)
			{
				this.InitAmdObjects4UInt64(motherboardGroupNumber);
				if (m_it86xxfanManager != null)
				{
					this.FanControlCount = m_it86xxfanManager.FanControlCount;
					this.FanTachometerInputCount = m_it86xxfanManager.FanTachometerInputCount;
					this.TemperatureInputCount = m_it86xxfanManager.TemperatureInputCount;
					this.IsSupported = m_it86xxfanManager.IsSupported;
					this.GroupNumber = motherboardGroupNumber;
				}
			}
			else
			{
				this.InitAmdObjects4UInt16((UInt32)motherboardGroupNumber);
				if (m_fanManager != null)
				{
					this.FanControlCount = m_fanManager.FanControlCount;
					this.FanTachometerInputCount = m_fanManager.FanTachometerInputCount;
					this.TemperatureInputCount = m_fanManager.TemperatureInputCount;
					this.IsSupported = m_fanManager.IsSupported;
				}
			}
		}

		private void InitIntelObjects4UInt16(UInt32 targetGroupNumber)
		{
			UInt32 motherboardGroupNumber = 0;
			UInt32 healthNumber = 0;
			IntelMbIdentification.MotherboardHealthIdentification reverseArrangement = 0;
			IntelMbIdentifier.MotherboardHealthIdentifier recvIdentifier = null;

			try
			{
				// A nonzero target is used directly; zero leaves the local at zero so the
				// identifier is asked below.
				if (targetGroupNumber > 0)
				{
					motherboardGroupNumber = targetGroupNumber;
				}

				// Signatures below 0x00030780 skip board identification and get the generic
				// regulator, leaving GroupNumber unchanged.
				if (this.ProcessorSignature >= 0x00030780)
				{
					if (m_mbHealthIdentifier == null)
					{
						m_mbHealthIdentifier = IntelMbIdentifier.MotherboardHealthIdentifier.Instance;
					}

					// If the cached identifier is not a MotherboardHealthIdentifier, the method
					// returns with no regulator, and InitIntelObjects then copies nothing.
					recvIdentifier = m_mbHealthIdentifier as IntelMbIdentifier.MotherboardHealthIdentifier;
					if (recvIdentifier == null)
					{
						return;
					}

					if (motherboardGroupNumber == 0)
					{
						recvIdentifier.GetGroupNumber(out motherboardGroupNumber, true);
					}

					// The health number, not the group number, decides support and the regulator
					// type, and it becomes GroupNumber.
					healthNumber = Mainboard.GroupNumber.MotherboardHealthIdentifierMask.ToHealthNumber(
						motherboardGroupNumber);

					// An unsupported health number maps to 0, which selects the generic regulator.
					// A supported one is cast and picks either the normal or the
					// reverse-arrangement regulator, except that a supported health number of 0
					// also ends up generic.
					if (!recvIdentifier.IsSupport(healthNumber))
					{
						reverseArrangement = 0;
					}
					else
					{
						reverseArrangement = (IntelMbIdentification.MotherboardHealthIdentification)healthNumber;
					}

					this.GroupNumber = healthNumber;

					if (reverseArrangement == 0)
					{
						m_fanManager = new Intel.FanGenericRegulator();
					}
					else
					{
						if (!recvIdentifier.IsReverseArrangement(reverseArrangement))
						{
							m_fanManager = new Intel.FanRegulator(reverseArrangement);
						}
						else
						{
							m_fanManager = new Intel.FanReverseArrangementRegulator(reverseArrangement);
						}
					}
				}
				else
				{
					m_fanManager = new Intel.FanGenericRegulator();
				}

				// Applied to whichever of the three regulators was built above.
				m_fanManager.UsingExtendedTemperature = false;
			}
			catch
			{
				throw;
			}
		}

		private void InitAmdObjects4UInt16(UInt32 targetGroupNumber)
		{
			UInt32 motherboardGroupNumber = 0;
			UInt32 healthNumber = 0;
			AmdMbIdentification.AmdMotherboardHealthIdentification reverseArrangement = 0;

			if (targetGroupNumber > 0)
			{
				motherboardGroupNumber = targetGroupNumber;
			}

			try
			{
				// Unlike the Intel path, there is no processor-signature check and no type cast
				// here; the cached identifier is used directly.
				if (m_mbHealthIdentifier == null)
				{
					m_mbHealthIdentifier = Mainboard.GroupNumber.Amd.AmdMotherboardHealthIdentifier.Instance;
				}

				if (motherboardGroupNumber == 0)
				{
					m_mbHealthIdentifier.GetGroupNumber(true, out motherboardGroupNumber);
				}

				healthNumber = Mainboard.GroupNumber.MotherboardHealthIdentifierMask.ToHealthNumber(
								motherboardGroupNumber);

				if (!m_mbHealthIdentifier.IsSupport(healthNumber))
				{
					reverseArrangement = 0;
				}
				else
				{
					reverseArrangement = (AmdMbIdentification.AmdMotherboardHealthIdentification)healthNumber;
				}

				// Stored even when unsupported, so a nonzero but unsupported health number still
				// lets IsFanSpeedControlModeChangeable ask the general regulator.
				this.GroupNumber = healthNumber;

				if (reverseArrangement == 0)
				{
					m_fanManager = new Amd.AmdGeneralFanRegulator();
				}
				else
				{
					m_fanManager = new Amd.AmdFanRegulator(reverseArrangement);
				}
			}
			catch
			{
				throw;
			}
		}

		private void InitIntelObjects4UInt64(UInt64 targetGroupNumber)
		{
			UInt64 motherboardGroupNumber = 0;
			IntelMbIdentification.MotherboardGroupIdentification healthNumber = 0;
			IntelMbIdentifier.MotherboardGroupIdentifier recvIdentifier = null;

			if (targetGroupNumber > 0)
			{
				motherboardGroupNumber = targetGroupNumber;
			}

			try
			{
				if (m_mbHealthIdentifier == null)
				{
					m_mbHealthIdentifier = IntelMbIdentifier.MotherboardGroupIdentifier.Instance;
				}

				// Returns with m_it86xxfanManager still null when the cached identifier has a
				// different type.
				recvIdentifier = m_mbHealthIdentifier as IntelMbIdentifier.MotherboardGroupIdentifier;
				if (recvIdentifier == null)
				{
					return;
				}

				if (motherboardGroupNumber == 0)
				{
					recvIdentifier.GetGroupNumber(true, out motherboardGroupNumber);
				}

				// Stored before the support check, so an unsupported board keeps a nonzero
				// GroupNumber but gets no regulator, and IsSupported stays false.
				this.GroupNumber = motherboardGroupNumber;

				// Only a supported group number builds the IT86xx regulator. The legacy regulator
				// is never built as a fallback, so forwarding methods then return their defaults.
				if (recvIdentifier.IsSupport(motherboardGroupNumber))
				{
					healthNumber = (IntelMbIdentification.MotherboardGroupIdentification)motherboardGroupNumber;
					m_it86xxfanManager = new IntelIT86XX.FanIT86xxRegulator(healthNumber);
				}
			}
			catch
			{
				throw;
			}
		}

		private void InitAmdObjects4UInt64(UInt64 targetGroupNumber)
		{
			UInt64 motherboardGroupNumber = 0;
			AmdMbIdentification.AmdMotherboardGroupIdentification healthNumber = 0;
			AmdMbIdentifier.AmdMotherboardGroupIdentifier recvIdentifier = null;

			if (targetGroupNumber > 0)
			{
				motherboardGroupNumber = targetGroupNumber;
			}

			try
			{
				if (m_mbHealthIdentifier == null)
				{
					m_mbHealthIdentifier = AmdMbIdentifier.AmdMotherboardGroupIdentifier.Instance;
				}

				recvIdentifier = m_mbHealthIdentifier as AmdMbIdentifier.AmdMotherboardGroupIdentifier;
				if (recvIdentifier == null)
				{
					return;
				}

				if (motherboardGroupNumber == 0)
				{
					recvIdentifier.GetGroupNumber(true, out motherboardGroupNumber);
				}

				this.GroupNumber = motherboardGroupNumber;

				// Same rule as the Intel 64-bit path: without support, no regulator of either kind
				// is built.
				if (recvIdentifier.IsSupport(motherboardGroupNumber))
				{
					healthNumber = (AmdMbIdentification.AmdMotherboardGroupIdentification)motherboardGroupNumber;
					m_it86xxfanManager = new AmdIT86XX.AmdFanIT86xxRegulator(healthNumber);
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
