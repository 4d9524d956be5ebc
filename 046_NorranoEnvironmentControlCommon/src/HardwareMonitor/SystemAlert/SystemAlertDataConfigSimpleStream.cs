/*
 * Stores and loads per-sensor alert settings and the cycle-detection value, in either the Windows
 * registry or a file, through one front object. SystemAlertDataConfigSimpleStream picks a backend
 * in Initialize, points it at a profile name or path derived from ProfileFilePath before each
 * call, and forwards the backend's Changed event to its own subscribers. It also builds default
 * alert settings from monitored hardware data, grouped by sensor category, and merges or splits
 * these category lists around a single flat list that the backend reads and writes. The remaining
 * types are the abstract backend base and the change-notifying config objects with their
 * collection.
 */
using Norrano.App.DataPath;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert
{
	using Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges;

	/// <summary>
	/// Front end over one storage backend, which is held in m_profileCreater and replaced whenever
	/// the save type changes. Every read, write, exists and delete call first copies the current
	/// profile name or path onto that backend, so ProfileFilePath can be changed between calls.
	/// </summary>
	[Serializable]
	public class SystemAlertDataConfigSimpleStream : IDisposable
	{
		/// <summary>
		/// Value given to cycleDetection at the start of every multi-list read, so callers get 3
		/// when nothing can be read.
		/// </summary>
		protected const Int32 VAL_MAX_CYCLE_DETECTION = 3;

		/// <summary>
		/// Fan defaults used by ConvertTo: alert below 1000, adjustable from 100 to 10000 in steps
		/// of 100.
		/// </summary>
		protected const Int32 VAL_FAN_DEFAULT_LIMIT = 1000;
		protected const Int32 VAL_FAN_DEFAULT_STEP = 100;
		protected const Int32 VAL_FAN_MAX_LIMIT = 10000;
		protected const Int32 VAL_FAN_MIN_LIMIT = 100;

		/// <summary>
		/// Temperature defaults used by ConvertTo: alert above 80, adjustable from 0 to 100 in
		/// steps of 1.
		/// </summary>
		protected const Int32 VAL_TEMPERATURE_DEFAULT_LIMIT = 80;
		protected const Int32 VAL_TEMPERATURE_DEFAULT_STEP = 1;
		protected const Int32 VAL_TEMPERATURE_MAX_LIMIT = 100;
		protected const Int32 VAL_TEMPERATURE_MIN_LIMIT = 0;

		/// <summary>
		/// Pieces of the default profile location; the folder and the prefix plus extension are
		/// combined in the constructor.
		/// </summary>
		private const String STR_DEFAULT_ROOT_FOLDER = "SIV";
		private const String STR_PROFILE_FOLDER_NAME = "Profile";
		private const String STR_SYSTEMALERT_PROFILE_EXTENSION_NAME = "xml";
		private const String STR_SYSTEMALERT_PROFILE_PREFIX_NAME = "SystemAlertConfig";

		/// <summary>
		/// Current backend, registry or file, created by Initialize; its Changed event is wired to
		/// SystemAlertDataConfig_Changed while it is held here.
		/// </summary>
		private SystemAlertDataConfigSimpleAccessBase m_profileCreater;
		/// <summary>
		/// Created on the first ConvertTo call with that call's motherboard group number, then
		/// reused, so later group numbers are ignored.
		/// </summary>
		private Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert.WarningRanges.SensorWarningRangeArchivist m_sensorWarningRangeArchivist;

		#region 建構/解構函式
		/// <summary>
		/// Builds the default profile path under the application data folder, e.g.
		/// &lt;appdata&gt;\Profile\SystemAlertConfig.xml, then selects the registry backend.
		/// </summary>
		public SystemAlertDataConfigSimpleStream()
		{
			String rootProfileFolderName;
			AppDataLocation systemAlertFolder = new AppDataLocation();
			systemAlertFolder.GetPath(out rootProfileFolderName);
			rootProfileFolderName = Path.Combine(rootProfileFolderName, STR_PROFILE_FOLDER_NAME);

			this.ProfileFolderName = STR_PROFILE_FOLDER_NAME;
			this.ProfileDirectory = rootProfileFolderName;

			var fileName = String.Format("{0}.{1}", STR_SYSTEMALERT_PROFILE_PREFIX_NAME, STR_SYSTEMALERT_PROFILE_EXTENSION_NAME);

			this.ProfileFilePath = Path.Combine(rootProfileFolderName, fileName);

			// Initialize returns early when the requested type equals the current one, so the type
			// is first set to Unknown to make the registry selection below take effect.
			this.ProfileSaveType = ProfileSaveTypes.Unknown;

			this.Initialize(ProfileSaveTypes.WindowsRegistry); // 預設使用Windows登錄做為儲存設定方法
		}
		#endregion

		#region 事件宣告
		public event EventHandler Changed;
		#endregion

		#region 屬性定義
		public ProfileSaveTypes ProfileSaveType { get; protected set; }
		public String ProfileFolderName { get; protected set; }

		public String ProfileDirectory { get; set; }
		public String ProfileFilePath { get; set; }
		#endregion

		#region 公開函式
		/// <summary>
		/// Swaps the storage backend: the old one is unhooked and disposed, then a new registry or
		/// file backend is created and hooked. Asking for the current type does nothing; if
		/// creating the backend throws, the type falls back to Unknown.
		/// </summary>
		public void Initialize(ProfileSaveTypes saveType)
		{
			if (this.ProfileSaveType == saveType)
				return;

			if (this.m_profileCreater != null)
			{
				this.m_profileCreater.Changed -= SystemAlertDataConfig_Changed;
				this.m_profileCreater.Dispose();
			}

			try
			{
				this.ProfileSaveType = saveType;

				switch (saveType)
				{
					case ProfileSaveTypes.Unknown:
						break;
					case ProfileSaveTypes.WindowsRegistry:
						this.m_profileCreater = new SystemAlertDataConfigSimpleRegistry();
						this.m_profileCreater.Changed += SystemAlertDataConfig_Changed;
						break;
					case ProfileSaveTypes.File:
						this.m_profileCreater = new SystemAlertDataConfigSimpleFile();
						this.m_profileCreater.Changed += SystemAlertDataConfig_Changed;
						break;
				}
			}
			catch
			{
				this.ProfileSaveType = ProfileSaveTypes.Unknown;
			}
		}

		/// <summary>
		/// True only when the selected backend can actually read the profile; see the two
		/// CheckProfileExist helpers.
		/// </summary>
		public Boolean IsExist()
		{
			return this.CheckProfileExist();
		}

		/// <summary>
		/// Builds default alert settings for every monitored sensor and writes them as a new
		/// profile. It does nothing when no backend is selected or the hardware collection is
		/// empty. The six lists are cleared and refilled by ConvertTo, then merged into one list
		/// for the write; cycleDection is written as passed and is not changed.
		/// </summary>
		public void CreateNew(UInt64 motherboardGroupNumber, HardwareMonitoredDataCollection targetHardwareMonitoredDatas, ref Int32 cycleDection, ref List<SystemAlertDataConfig> pFrequencyAlertConfigs, ref List<SystemAlertDataConfig> pVoltageAlertConfigs, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs, ref List<SystemAlertDataConfig> pPowerAlertConfigs, ref List<SystemAlertDataConfig> pSoundAlertConfigs)
		{
			SystemAlertDataConfigSimpleAccessBase dataCreater = null;
			List<SystemAlertDataConfig> targetObject = null;

			if (this.ProfileSaveType == ProfileSaveTypes.Unknown)
				return;

			if (targetHardwareMonitoredDatas.Count <= 0)
				return;

			switch (this.ProfileSaveType)
			{
				case ProfileSaveTypes.WindowsRegistry:
					// The registry backend is keyed by file name alone, e.g. "SystemAlertConfig"
					// for the default path, while the file backend gets the full path.
					var winRegDriect = this.m_profileCreater as SystemAlertDataConfigSimpleRegistry;
					if (winRegDriect != null)
						winRegDriect.ProfileName = Path.GetFileNameWithoutExtension(this.ProfileFilePath);
					dataCreater = winRegDriect;
					break;
				case ProfileSaveTypes.File:
					var fileDriect = this.m_profileCreater as SystemAlertDataConfigSimpleFile;
					if (fileDriect != null)
						fileDriect.FilePath = this.ProfileFilePath;
					dataCreater = fileDriect;
					break;
			}

			if (dataCreater == null)
				return;

			this.ConvertTo(motherboardGroupNumber, targetHardwareMonitoredDatas, ref pFrequencyAlertConfigs, ref pVoltageAlertConfigs, ref pFanAlertConfigs, ref pTemperatureAlertConfigs, ref pPowerAlertConfigs, ref pSoundAlertConfigs);

			SystemAlertDataConfigConverter.CopyTo(pFrequencyAlertConfigs, pVoltageAlertConfigs, pFanAlertConfigs, pTemperatureAlertConfigs, pPowerAlertConfigs, pSoundAlertConfigs, out targetObject);

			dataCreater.Write(cycleDection, targetObject);
		}

		/// <summary>
		/// Reads only the cycle-detection value. An empty or blank path, or one with no file name,
		/// leaves cycleDetection untouched.
		/// </summary>
		public void Read(
			ref Int32 cycleDetection)
		{
			var fileName = String.Empty;

			if (String.IsNullOrEmpty(this.ProfileFilePath) || String.IsNullOrWhiteSpace(this.ProfileFilePath))
				return;

			fileName = Path.GetFileNameWithoutExtension(this.ProfileFilePath);

			if (String.IsNullOrEmpty(fileName))
				return;

			switch (this.ProfileSaveType)
			{
				case ProfileSaveTypes.WindowsRegistry:
					var winRegDriect = this.m_profileCreater as SystemAlertDataConfigSimpleRegistry;

					winRegDriect.ProfileName = fileName;

					winRegDriect.Read(out cycleDetection);
					break;
				case ProfileSaveTypes.File:
					var fileDriect = this.m_profileCreater as SystemAlertDataConfigSimpleFile;

					fileDriect.FilePath = this.ProfileFilePath;

					fileDriect.Read(out cycleDetection);
					break;
			}
		}

		/// <summary>
		/// Convenience overload for callers without power and sound lists; it passes null for both,
		/// and the full overload then skips clearing them.
		/// </summary>
		public void Read(
			ref Int32 cycleDetection,
			ref List<SystemAlertDataConfig> pFrequencyAlertConfigs,
			ref List<SystemAlertDataConfig> pVoltageAlertConfigs,
			ref List<SystemAlertDataConfig> pFanAlertConfigs,
			ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
		{
			List<SystemAlertDataConfig> pPowerAlertConfigs = null;
			List<SystemAlertDataConfig> pSoundAlertConfigs = null;

			this.Read(ref cycleDetection, ref pFrequencyAlertConfigs, ref pVoltageAlertConfigs, ref pFanAlertConfigs, ref pTemperatureAlertConfigs, ref pPowerAlertConfigs, ref pSoundAlertConfigs);
		}
		/// <summary>
		/// Clears whichever lists are non-null before any check, so callers see empty lists if the
		/// path is invalid or nothing is stored. The stored configs are read as one flat list and
		/// then split into the per-category lists by the converter.
		/// </summary>
		public void Read(
			ref Int32 cycleDetection,
			ref List<SystemAlertDataConfig> pFrequencyAlertConfigs,
			ref List<SystemAlertDataConfig> pVoltageAlertConfigs,
			ref List<SystemAlertDataConfig> pFanAlertConfigs,
			ref List<SystemAlertDataConfig> pTemperatureAlertConfigs,
			ref List<SystemAlertDataConfig> pPowerAlertConfigs,
			ref List<SystemAlertDataConfig> pSoundAlertConfigs)
		{
			var fileName = String.Empty;
			var allSystemAlertDataConfigs = default(List<SystemAlertDataConfig>);
			cycleDetection = VAL_MAX_CYCLE_DETECTION; // 預設為最小值

			if (pFrequencyAlertConfigs != null && pFrequencyAlertConfigs.Count > 0)
				pFrequencyAlertConfigs.Clear();

			if (pVoltageAlertConfigs != null && pVoltageAlertConfigs.Count > 0)
				pVoltageAlertConfigs.Clear();

			if (pFanAlertConfigs != null && pFanAlertConfigs.Count > 0)
				pFanAlertConfigs.Clear();

			if (pTemperatureAlertConfigs != null && pTemperatureAlertConfigs.Count > 0)
				pTemperatureAlertConfigs.Clear();

			if (pPowerAlertConfigs != null && pPowerAlertConfigs.Count > 0)
				pPowerAlertConfigs.Clear();

			if (pSoundAlertConfigs != null && pSoundAlertConfigs.Count > 0)
				pSoundAlertConfigs.Clear();

			if (String.IsNullOrEmpty(this.ProfileFilePath) || String.IsNullOrWhiteSpace(this.ProfileFilePath))
				return;

			fileName = Path.GetFileNameWithoutExtension(this.ProfileFilePath);

			if (String.IsNullOrEmpty(fileName) || String.IsNullOrWhiteSpace(fileName))
				return;

			allSystemAlertDataConfigs = new List<SystemAlertDataConfig>();

			// This call sets cycleDetection again from the backend, replacing the default assigned
			// above.
			this.Read(ref cycleDetection, ref allSystemAlertDataConfigs);

			if (allSystemAlertDataConfigs.Count <= 0)
				return;

			SystemAlertDataConfigConverter.CopyToiIdividual(allSystemAlertDataConfigs, ref pFrequencyAlertConfigs, ref pVoltageAlertConfigs, ref pFanAlertConfigs, ref pTemperatureAlertConfigs, ref pPowerAlertConfigs, ref pSoundAlertConfigs);
		}

		/// <summary>
		/// Reads every stored config into one caller-owned list plus the cycle value. A null list
		/// returns at once with cycleDetection left at 3.
		/// </summary>
		public void Read(ref Int32 cycleDetection, ref List<SystemAlertDataConfig> pAllSystemAlertDataConfigs)
		{
			var fileName = String.Empty;
			cycleDetection = VAL_MAX_CYCLE_DETECTION; // 預設為最小值

			if (pAllSystemAlertDataConfigs == null)
				return;

			if (pAllSystemAlertDataConfigs.Count <= 0)
				pAllSystemAlertDataConfigs.Clear();

			if (String.IsNullOrEmpty(this.ProfileFilePath) || String.IsNullOrWhiteSpace(this.ProfileFilePath))
				return;

			fileName = Path.GetFileNameWithoutExtension(this.ProfileFilePath);

			if (String.IsNullOrEmpty(fileName) || String.IsNullOrWhiteSpace(fileName))
				return;

			switch (this.ProfileSaveType)
			{
				case ProfileSaveTypes.WindowsRegistry:
					var winRegDriect = this.m_profileCreater as SystemAlertDataConfigSimpleRegistry;

					winRegDriect.ProfileName = fileName;

					winRegDriect.Read(out cycleDetection, ref pAllSystemAlertDataConfigs);
					break;
				case ProfileSaveTypes.File:
					var fileDriect = this.m_profileCreater as SystemAlertDataConfigSimpleFile;

					fileDriect.FilePath = this.ProfileFilePath;

					fileDriect.Read(out cycleDetection, ref pAllSystemAlertDataConfigs);
					break;
			}
		}
		
		/// <summary>
		/// Merges the six category lists into one flat list and writes it with cycleDetection to
		/// the current backend. An empty or blank path, or one with no file name, writes nothing.
		/// </summary>
		public void Write(Int32 cycleDetection, List<SystemAlertDataConfig> pFrequencyAlertConfigs, List<SystemAlertDataConfig> pVoltageAlertConfigs, List<SystemAlertDataConfig> pFanAlertConfigs, List<SystemAlertDataConfig> pTemperatureAlertConfigs, List<SystemAlertDataConfig> pPowerAlertConfigs, List<SystemAlertDataConfig> pSoundAlertConfigs)
		{
			var fileName = String.Empty;
			var confgis = default(List<SystemAlertDataConfig>);

			if (String.IsNullOrEmpty(this.ProfileFilePath) || String.IsNullOrWhiteSpace(this.ProfileFilePath))
				return;

			fileName = Path.GetFileNameWithoutExtension(this.ProfileFilePath);

			if (String.IsNullOrEmpty(fileName) || String.IsNullOrWhiteSpace(fileName))
				return;

			confgis = new List<SystemAlertDataConfig>();

			// CopyTo hands back the merged list through its out parameter, so the list created
			// just above is replaced by it.
			SystemAlertDataConfigConverter.CopyTo(pFrequencyAlertConfigs, pVoltageAlertConfigs, pFanAlertConfigs, pTemperatureAlertConfigs, pPowerAlertConfigs, pSoundAlertConfigs, out confgis);

			switch (this.ProfileSaveType)
			{
				case ProfileSaveTypes.WindowsRegistry:
					var winRegDriect = this.m_profileCreater as SystemAlertDataConfigSimpleRegistry;

					winRegDriect.ProfileName = fileName;

					winRegDriect.Write(cycleDetection, confgis);
					break;
				case ProfileSaveTypes.File:
					var fileDriect = this.m_profileCreater as SystemAlertDataConfigSimpleFile;

					fileDriect.FilePath = this.ProfileFilePath;

					fileDriect.Write(cycleDetection, confgis);
					break;
			}
		}

		/// <summary>
		/// Deletes the stored profile only if IsExist confirms it can be read; for the registry
		/// this also needs at least one stored config.
		/// </summary>
		public void Delete()
		{
			if (!this.IsExist())
				return;

			switch (this.ProfileSaveType)
			{
				case ProfileSaveTypes.WindowsRegistry:
					this.DeleteFile4WinRegistry();
					break;
				case ProfileSaveTypes.File:
					this.DeleteFile4FileBase();
					break;
			}
		}

		/// <summary>
		/// Standard dispose pattern: releases the backend and stops finalization.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion

		#region 保護函式
		/// <summary>
		/// Unhooks the forwarding handler before disposing the backend so no Changed event reaches
		/// this object's subscribers afterwards. A backend already marked disposed is skipped.
		/// </summary>
		protected virtual void Dispose(Boolean disposing)
		{
			if (this.m_profileCreater != null && !this.m_profileCreater.IsDisposed)
			{
				this.m_profileCreater.Changed -= SystemAlertDataConfig_Changed;
				this.m_profileCreater.Dispose();
			}
		}
		#endregion

		#region 私有函式
		/// <summary>
		/// Turns monitored hardware data into default alert configs, one per item, added to the
		/// list for its sensor type. Lists are checked in order; the first null list ends the
		/// method, so every list must be non-null for any configs to be built. Items whose type is
		/// none of the six handled ones are dropped.
		/// </summary>
		private void ConvertTo(UInt64 motherboardGroupNumber, HardwareMonitoredDataCollection targetHardwareMonitoredDatas, ref List<SystemAlertDataConfig> pFrequencyAlertConfigs, ref List<SystemAlertDataConfig> pVoltageAlertConfigs, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs, ref List<SystemAlertDataConfig> pPowerAlertConfigs, ref List<SystemAlertDataConfig> pSoundAlertConfigs)
		{
			if (pFrequencyAlertConfigs == null)
				return;
			
			if (pFrequencyAlertConfigs.Count > 0)
				pFrequencyAlertConfigs.Clear();

			if (pVoltageAlertConfigs == null)
				return;

			if (pVoltageAlertConfigs.Count > 0)
				pVoltageAlertConfigs.Clear();

			if (pFanAlertConfigs == null)
				return;

			if (pFanAlertConfigs.Count > 0)
				pFanAlertConfigs.Clear();

			if (pTemperatureAlertConfigs == null)
				return;

			if (pTemperatureAlertConfigs.Count > 0)
				pTemperatureAlertConfigs.Clear();

			if (pPowerAlertConfigs == null)
				return;

			if (pPowerAlertConfigs.Count > 0)
				pPowerAlertConfigs.Clear();

			if (pSoundAlertConfigs == null)
				return;

			if (pSoundAlertConfigs.Count > 0)
				pSoundAlertConfigs.Clear();

			if (this.m_sensorWarningRangeArchivist == null)
				this.m_sensorWarningRangeArchivist = new SensorWarningRangeArchivist(motherboardGroupNumber);

			foreach (HardwareMonitoredData hmData in targetHardwareMonitoredDatas)
			{
				var config = new SystemAlertDataConfig();

				config.Title = hmData.Title;
				config.DeviceUUID = hmData.DeviceUUID;
				config.Unit = hmData.Unit;
				// All generated configs start visible and with audio off; only the range settings
				// differ by type.
				config.DisplayItem = true;
				config.Type = hmData.Type;

				switch (hmData.Type)
				{
					// Frequency, power and sound are shown read-only with no selectable range, so
					// every range value is zero.
					case SensorTypes.Frequency:
						// Sensor
						config.EnableAudio = false;
						config.ReadOnly = true;

						// Control
						config.SelectingRangeType = TuningSelectingRangeTypes.None;
						config.ValueRange.MaximumValue = 0;
						config.ValueRange.BaseValue = 0;
						config.ValueRange.Increment = 0;
						config.ValueRange.Precision = 0;
						pFrequencyAlertConfigs.Add(config);
						break;
					case SensorTypes.Power:
						// Sensor
						config.EnableAudio = false;
						config.ReadOnly = true;

						// Control
						config.SelectingRangeType = TuningSelectingRangeTypes.None;
						config.ValueRange.MaximumValue = 0;
						config.ValueRange.BaseValue = 0;
						config.ValueRange.Increment = 0;
						config.ValueRange.Precision = 0;
						pPowerAlertConfigs.Add(config);
						break;
					// Voltage takes its selection and value ranges from the warning-range
					// archivist, looked up by sensor type and device id.
					case SensorTypes.Voltage:
						// Sensor
						config.EnableAudio = false;
						config.ReadOnly = false;

						// Control
						var tempRange = default(WarningRangeParameter);
						this.m_sensorWarningRangeArchivist.Get(SensorTypes.Voltage, config.DeviceUUID, out tempRange);

						config.SelectionRange.Precision = tempRange.SelectionRange.Precision;
						config.SelectionRange.LowerValue = tempRange.SelectionRange.LowerValue;
						config.SelectionRange.UpperValue = tempRange.SelectionRange.UpperValue;
						config.SelectingRangeType = tempRange.SelectingRangeType;
						config.ValueRange.MaximumValue = tempRange.ValueRange.MaximumValue;
						config.ValueRange.BaseValue = tempRange.ValueRange.BaseValue;
						config.ValueRange.Increment = tempRange.ValueRange.Increment;
						config.ValueRange.Precision = tempRange.ValueRange.Precision;

						// Add the configuration 
						pVoltageAlertConfigs.Add(config);
						break;
					// Fan alerts use a lower limit: with these constants the alert sits at 1000 on
					// a 100 to 10000 scale stepping by 100.
					case SensorTypes.Fan:
						// Sensor
						config.EnableAudio = false;
						config.ReadOnly = false;

						// Control
						config.SelectionRange.Precision = 1;
						config.SelectionRange.LowerValue = VAL_FAN_DEFAULT_LIMIT;
						config.SelectingRangeType = TuningSelectingRangeTypes.LowerLimit;
						config.ValueRange.MaximumValue = VAL_FAN_MAX_LIMIT;
						config.ValueRange.BaseValue = VAL_FAN_MIN_LIMIT;
						config.ValueRange.Increment = VAL_FAN_DEFAULT_STEP;
						config.ValueRange.Precision = 1;

						// Add the configuration
						pFanAlertConfigs.Add(config);
						break;
					// Temperature alerts use an upper limit: 80 on a 0 to 100 scale stepping by 1.
					case SensorTypes.Temperature:
						// Sensor
						config.EnableAudio = false;

						// Control
						config.SelectionRange.Precision = 1;
						config.SelectionRange.UpperValue = VAL_TEMPERATURE_DEFAULT_LIMIT;
						config.SelectingRangeType = TuningSelectingRangeTypes.UpperLimit;
						config.ReadOnly = false;
						config.ValueRange.MaximumValue = VAL_TEMPERATURE_MAX_LIMIT;
						config.ValueRange.BaseValue = VAL_TEMPERATURE_MIN_LIMIT;
						config.ValueRange.Increment = VAL_TEMPERATURE_DEFAULT_STEP;
						config.ValueRange.Precision = 1;

						// Add the configuration
						pTemperatureAlertConfigs.Add(config);
						break;
					case SensorTypes.Sound:
						// Sensor
						config.EnableAudio = false;
						config.ReadOnly = true;

						// Control
						config.SelectingRangeType = TuningSelectingRangeTypes.None;
						config.ValueRange.MaximumValue = 0;
						config.ValueRange.BaseValue = 0;
						config.ValueRange.Increment = 0;
						config.ValueRange.Precision = 0;
						pSoundAlertConfigs.Add(config);
						break;
				}
			}
		}
		/// <summary>
		/// Dispatches the existence check to the current backend; Unknown or any other type counts
		/// as not existing.
		/// </summary>
		private Boolean CheckProfileExist()
		{
			var isExist = default(Boolean);

			switch (this.ProfileSaveType)
			{
				case ProfileSaveTypes.WindowsRegistry:
					isExist = this.CheckProfileExist4WinRegistry();
					break;
				case ProfileSaveTypes.File:
					isExist = this.CheckProfileExist4FileBase();
					break;
				default:
					isExist = false;
					break;
			}

			return isExist;
		}

		/// <summary>
		/// Treats the file profile as existing when the backend reports it exists and a full read
		/// succeeds, even if that read yields no configs. Any exception during the check gives
		/// false.
		/// </summary>
		private Boolean CheckProfileExist4FileBase()
		{
			var rtVal = false;
			var cycleDetection = 0;
			var allSystemAlertDataConfigs = default(List<SystemAlertDataConfig>);
			var fileDriect = default(SystemAlertDataConfigSimpleFile);

			try
			{
				if (String.IsNullOrEmpty(this.ProfileFilePath))
					return rtVal;

				fileDriect = this.m_profileCreater as SystemAlertDataConfigSimpleFile;

				fileDriect.FilePath = this.ProfileFilePath;

				if (!this.m_profileCreater.Exists)
					return rtVal;

				allSystemAlertDataConfigs = new List<SystemAlertDataConfig>();

				fileDriect.Read(out cycleDetection, ref allSystemAlertDataConfigs);

				rtVal = true;
			}
			catch
			{
				rtVal = false;
			}

			return rtVal;
		}

		/// <summary>
		/// Registry variant of the existence check: the key must exist and a read must return at
		/// least one config. Exceptions give false.
		/// </summary>
		private Boolean CheckProfileExist4WinRegistry()
		{
			var rtVal = false;
			var fileName = String.Empty;
			var cycleDection = 0;
			var allSystemAlertDataConfigs = default(List<SystemAlertDataConfig>);
			var regDriect = default(SystemAlertDataConfigSimpleRegistry);

			try
			{
				if (String.IsNullOrEmpty(this.ProfileFilePath))
					return rtVal;

				regDriect = this.m_profileCreater as SystemAlertDataConfigSimpleRegistry;

				fileName = Path.GetFileNameWithoutExtension(this.ProfileFilePath);

				if (String.IsNullOrEmpty(fileName))
					return rtVal;

				regDriect.ProfileName = fileName;

				if (!this.m_profileCreater.Exists)
					return rtVal;

				allSystemAlertDataConfigs = new List<SystemAlertDataConfig>();

				regDriect.Read(out cycleDection, ref allSystemAlertDataConfigs);

				rtVal = (allSystemAlertDataConfigs.Count > 0);
			}
			catch
			{
				rtVal = false;
			}

			return rtVal;
		}

		/// <summary>
		/// Deletes the profile file directly through File, without going through the backend.
		/// </summary>
		private void DeleteFile4FileBase()
		{
			if (String.IsNullOrEmpty(this.ProfileFilePath))
				return;

			if (!File.Exists(this.ProfileFilePath))
				return;

			File.Delete(this.ProfileFilePath);
		}

		/// <summary>
		/// Points the registry backend at the profile name taken from ProfileFilePath and deletes
		/// it only when the backend reports that it exists.
		/// </summary>
		private void DeleteFile4WinRegistry()
		{
			var filePath = String.Empty;
			var fileName = String.Empty;
			var regDriect = default(SystemAlertDataConfigSimpleRegistry);

			filePath = this.ProfileFilePath;

			if (String.IsNullOrEmpty(filePath) || String.IsNullOrWhiteSpace(filePath))
				return;

			fileName = Path.GetFileNameWithoutExtension(filePath);

			if (String.IsNullOrEmpty(fileName) || String.IsNullOrWhiteSpace(fileName))
				return;

			regDriect = this.m_profileCreater as SystemAlertDataConfigSimpleRegistry;

			regDriect.ProfileName = fileName;

			if (!regDriect.Exists)
				return;

			regDriect.Delete();
		}

		/// <summary>
		/// Re-raises the backend's Changed event to this object's subscribers, keeping the backend
		/// as sender.
		/// </summary>
		private void SystemAlertDataConfig_Changed(Object sender, EventArgs e)
		{
			if (this.Changed == null)
				return;

			this.Changed(sender, e);
		}
		#endregion
	}

	/// <summary>
	/// Abstract storage backend: subclasses implement the read and write overloads for different
	/// numbers of category lists plus file deletion, and raise Changed through OnChanged. Exists is
	/// false unless a subclass overrides it.
	/// </summary>
	internal abstract class SystemAlertDataConfigAccessBase : IDisposable
	{
		#region 常數定義
		/// <summary>
		/// Names of the XML root element and of the attribute that holds the cycle-detection value.
		/// </summary>
		protected const String STR_XML_ROOT_ELEMENT_NAME = "SystemAlertDataConfig";
		protected const String STR_XML_ATRRIBYTE_SCANTIME = "CycleDetection";
		#endregion

		#region 建構/解構函式
		protected SystemAlertDataConfigAccessBase() { }
		#endregion

		#region 事件宣告
		public event EventHandler Changed;
		#endregion

		#region 虛擬機及抽象屬性定義
		public virtual Boolean Exists
		{
			get { return false; }
		}
		#endregion

		#region 屬性定義
		public Boolean IsDisposed { get; protected set; }
		#endregion

		#region 虛擬機及抽象函式
		public abstract void Read(ref Int32 cycleDetection);
		public abstract void Read(ref Int32 cycleDetection, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs);
		public abstract void Read(ref Int32 cycleDetection, ref List<SystemAlertDataConfig> pFrequencyAlertConfigs, ref List<SystemAlertDataConfig> pVoltageAlertConfigs, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs);
		public abstract void Read(ref Int32 cycleDetection, ref List<SystemAlertDataConfig> pFrequencyAlertConfigs, ref List<SystemAlertDataConfig> pVoltageAlertConfigs, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs, ref List<SystemAlertDataConfig> pPowerAlertConfigs);

		public abstract void Write(Int32 cycleDetection, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs);
		public abstract void Write(Int32 cycleDetection, ref List<SystemAlertDataConfig> pFrequencyAlertConfigs, ref List<SystemAlertDataConfig> pVoltageAlertConfigs, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs);
		public abstract void Write(Int32 cycleDetection, ref List<SystemAlertDataConfig> pFrequencyAlertConfigs, ref List<SystemAlertDataConfig> pVoltageAlertConfigs, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs, ref List<SystemAlertDataConfig> pPowerAlertConfigs);

		public abstract void DeleteFile();
		#endregion

		#region 公開函式
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion

		#region 虛擬機器函式
		/// <summary>
		/// The base only records that disposal happened; subclasses override this to release their
		/// own resources.
		/// </summary>
		protected virtual void Dispose(Boolean disposing)
		{
			if (!this.IsDisposed)
				this.IsDisposed = true;
		}
		#endregion

		#region 保護函式
		/// <summary>
		/// Raises Changed with this backend as sender; does nothing when no one is subscribed.
		/// </summary>
		protected void OnChanged(EventArgs e)
		{
			if (this.Changed == null)
				return;

			this.Changed(this, e);
		}
		#endregion
	}

	/// <summary>
	/// Sensor alert fields common to every config, each raising PropertyChanged only when its value
	/// really changes.
	/// </summary>
	[Serializable]
	public class SystemAlertDataConfigBase : INotifyPropertyChanged
	{
		#region 變數宣告
		private String m_title;
		private UInt16 m_deviceUUID;
		private SensorTypes m_sensorType;
		private Boolean m_enableAudio;
		private Boolean m_readOnly;
		private Boolean m_displayItem;
		private Int32 m_sequenceNumber;
		private String m_unit;
		#endregion

		#region 建構/解構函式
		public SystemAlertDataConfigBase()
		{
			this.Title = String.Empty;
			this.DeviceUUID = 0;
			this.Type = SensorTypes.None;
			this.EnableAudio = false;
			this.ReadOnly = false;
			this.DisplayItem = true;
			this.SequenceNumber = 0;
			this.Unit = String.Empty;
		}
		#endregion

		#region 屬性定義
		public String Title
		{
			get { return this.m_title; }
			// The comparison ignores case, so changing only the case of the title, e.g. "cpu" to
			// "CPU", keeps the old value and raises no event.
			set
			{
				if (String.Compare(this.m_title, value, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
					return;

				this.m_title = value;
				this.onPropertyChanged(this, "Title");
			}
		}

		public UInt16 DeviceUUID
		{
			get { return this.m_deviceUUID; }
			set
			{
				if (this.m_deviceUUID != value)
				{
					this.m_deviceUUID = value;
					this.onPropertyChanged(this, "DeviceUUID");
				}
			}
		}

		public SensorTypes Type
		{
			get { return this.m_sensorType; }
			set
			{
				if (this.m_sensorType != value)
				{
					this.m_sensorType = value;
					this.onPropertyChanged(this, "Type");
				}
			}
		}

		public Boolean EnableAudio
		{
			get { return this.m_enableAudio; }
			set
			{
				if (this.m_enableAudio != value)
				{
					this.m_enableAudio = value;
					this.onPropertyChanged(this, "EnableAudio");
				}
			}
		}

		public Boolean ReadOnly
		{
			get { return this.m_readOnly; }
			set
			{
				if (this.m_readOnly == value)
					return;

				this.m_readOnly = value;
				this.onPropertyChanged(this, "ReadOnly");
			}
		}

		public Boolean DisplayItem
		{
			get { return this.m_displayItem; }
			set
			{
				if (this.m_displayItem == value)
					return;

				this.m_displayItem = value;
				this.onPropertyChanged(this, "DisplayItem");
			}
		}

		public Int32 SequenceNumber
		{
			get { return this.m_sequenceNumber; }
			set
			{
				if (this.m_sequenceNumber == value)
					return;

				this.m_sequenceNumber = value;
				this.onPropertyChanged(this, "SequenceNumber");
			}
		}

		public String Unit
		{
			get { return this.m_unit; }
			set
			{
				// Unlike Title, Unit uses ordinary string equality, so a change of case alone is
				// stored and notified.
				if (this.m_unit == value)
					return;

				this.m_unit = value;
				this.onPropertyChanged(this, "Unit");
			}
		}
		#endregion

		#region 事件宣告
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion

		#region 受保護函式
		/// <summary>
		/// The sender is passed in explicitly, so the event can be raised on behalf of another
		/// object.
		/// </summary>
		protected void onPropertyChanged(Object sender, String propertyName)
		{
			if (this.PropertyChanged != null)
				PropertyChanged(sender, new PropertyChangedEventArgs(propertyName));
		}
		#endregion
	}

	/// <summary>
	/// Alert config for one sensor holding its live value, alert limit and adjustable value range;
	/// it supports deep copy and field-by-field equality.
	/// </summary>
	[Serializable]
	public class SystemAlertControlDataConfig : SystemAlertDataConfigBase, IEquatable<SystemAlertControlDataConfig>
	{
		#region 變數宣告
		private Single m_hardwareMonitorValue;
		private Single m_hardwareMonitorLimitValue;
		private ControlValueRange<Single> m_valueRange;
		#endregion

		#region 建構/解構函式
		public SystemAlertControlDataConfig()
		{
			this.HardwareMonitorValue = 0.0f;
			this.LimitValue = 0.0f;
			this.ValueRange = new ControlValueRange<Single>();
		}
		#endregion

		#region 屬性定義
		public Single HardwareMonitorValue
		{
			get { return this.m_hardwareMonitorValue; }
			set
			{
				if (this.m_hardwareMonitorValue == value)
					return;

				this.m_hardwareMonitorValue = value;
				this.onPropertyChanged(this, "HardwareMonitorValue");
			}
		}
		public Single LimitValue
		{
			get { return this.m_hardwareMonitorLimitValue; }
			set
			{
				if (this.m_hardwareMonitorLimitValue == value)
					return;

				this.m_hardwareMonitorLimitValue = value;
				this.onPropertyChanged(this, "LimitValue");
			}
		}
		/// <summary>
		/// Uses reference equality, so assigning a distinct range object with equal contents still
		/// replaces the range and raises the event.
		/// </summary>
		public ControlValueRange<Single> ValueRange
		{
			get { return this.m_valueRange; }
			set
			{
				if (Object.ReferenceEquals(this.m_valueRange, value))
					return;

				this.m_valueRange = value;
				this.onPropertyChanged(this, "ValueRange");
			}
		}
		#endregion

		#region 公開函式
		/// <summary>
		/// Copies every field through the property setters and clones ValueRange, so the copy does
		/// not share the range object with the original.
		/// </summary>
		public Object Clone()
		{
			var rtVal = new SystemAlertControlDataConfig();

			rtVal.Title = this.Title;
			rtVal.DeviceUUID = this.DeviceUUID;
			rtVal.Type = this.Type;
			rtVal.EnableAudio = this.EnableAudio;
			rtVal.ReadOnly = this.ReadOnly;
			rtVal.DisplayItem = this.DisplayItem;
			rtVal.SequenceNumber = this.SequenceNumber;
			rtVal.Unit = this.Unit;
			rtVal.HardwareMonitorValue = this.HardwareMonitorValue;
			rtVal.LimitValue = this.LimitValue;
			rtVal.ValueRange = (ControlValueRange<Single>)this.ValueRange.Clone();

			return rtVal;
		}
		#endregion

		#region IEquatable<SystemAlertControlDataConfig> 成員
		/// <summary>
		/// Equal only when every field matches; Title and Unit are compared without regard to case,
		/// floats must match exactly, and the range is compared with its own Equals.
		/// </summary>
		public Boolean Equals(SystemAlertControlDataConfig other)
		{
			var rtVal = false;

			if (String.Compare(this.Title, other.Title, true, System.Globalization.CultureInfo.InvariantCulture) != 0)
				return rtVal;

			if (this.DeviceUUID != other.DeviceUUID)
				return rtVal;

			if (this.Type != other.Type)
				return rtVal;

			if (this.EnableAudio != other.EnableAudio)
				return rtVal;

			if (this.ReadOnly != other.ReadOnly)
				return rtVal;

			if (this.DisplayItem != other.DisplayItem)
				return rtVal;

			if (this.SequenceNumber != other.SequenceNumber)
				return rtVal;

			if (String.Compare(this.Unit, other.Unit, true, System.Globalization.CultureInfo.InvariantCulture) != 0)
				return rtVal;

			if (this.HardwareMonitorValue != other.HardwareMonitorValue)
				return rtVal;

			if (this.LimitValue != other.LimitValue)
				return rtVal;

			if (!this.ValueRange.Equals(other.ValueRange))
				return rtVal;

			rtVal = true;

			return rtVal;
		}
		#endregion
	}

	/// <summary>
	/// Observable list of control configs for binding; it adds no members to ObservableCollection.
	/// </summary>
	[Serializable]
	public class SystemAlertControlDataConfigCollection : System.Collections.ObjectModel.ObservableCollection<SystemAlertControlDataConfig>
	{
	}
}
