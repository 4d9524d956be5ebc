/*
 * Declares storage of alert threshold profiles as frequency, voltage, fan, temperature and power
 * config lists plus a cycle-detection count. Initialize takes the save type, and ProfileDirectory
 * and ProfileFilePath expose the location. IsExist, CreateNew, Read, Write and Delete act on the
 * stored profile.
 */
using System.Collections.Generic;
using System.Resources;

namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert
{
    public interface ISystemAlertDataConfigStream
    {
        ProfileSaveTypes ProfileSaveType { get; }
        
        string ProfileFolderName { get; }

        string ProfileDirectory { set; get; }

        string ProfileFilePath { set; get; }

        void Initialize(ProfileSaveTypes saveType);

        bool IsExist();

        /// <summary>
        /// Every list is passed by ref, so an implementation may assign new list objects to the
        /// caller's variables as well as fill the existing ones.
        /// </summary>
        void CreateNew(ref int cycleDection, ref List<SystemAlertDataConfig> pFrequencyAlertConfigs, ref List<SystemAlertDataConfig> pVoltageAlertConfigs, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs, ref List<SystemAlertDataConfig> pPowerAlertConfigs);
        
        /// <summary>
        /// This is the only Read without lists, so the only value it can return through its
        /// parameters is cycleDetection.
        /// </summary>
        void Read(ref int cycleDetection);
        
        /// <summary>
        /// The Read overloads differ only in how many categories they carry: fan and temperature,
        /// then frequency and voltage added, then power as well.
        /// </summary>
        void Read(ref int cycleDetection, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs);
        
        void Read(ref int cycleDetection, ref List<SystemAlertDataConfig> pFrequencyAlertConfigs, ref List<SystemAlertDataConfig> pVoltageAlertConfigs, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs);
        
        void Read(ref int cycleDetection, ref List<SystemAlertDataConfig> pFrequencyAlertConfigs, ref List<SystemAlertDataConfig> pVoltageAlertConfigs, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs, ref List<SystemAlertDataConfig> pPowerAlertConfigs);

        /// <summary>
        /// Write takes cycleDetection by value, so it cannot change the caller's count, while the
        /// lists are still passed by ref.
        /// </summary>
        void Write(int cycleDetection, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs);
        
        void Write(int cycleDetection, ref List<SystemAlertDataConfig> pFrequencyAlertConfigs, ref List<SystemAlertDataConfig> pVoltageAlertConfigs, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs);
        
        void Write(int cycleDetection, ref List<SystemAlertDataConfig> pFrequencyAlertConfigs, ref List<SystemAlertDataConfig> pVoltageAlertConfigs, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs, ref List<SystemAlertDataConfig> pPowerAlertConfigs);

        void Delete();
    }
}
