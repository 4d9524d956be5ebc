using System;
using System.Collections.Generic;
using Norrano.SIV.Profile;
using Norrano.SIV.Profile.CoolingDevice.Fan.CoordinateSystemDepositary;
using IO = System.IO;
using Diagnostics = System.Diagnostics;
using Linq = System.Linq;
using Text = System.Text;
using Threading = System.Threading;
using Norrano.Xml;


namespace MB.CPNT.EZTune.Fan
{
    /// <summary>
    /// Singleton-style manager that saves fan configurations to a file. It loads them back only
    /// when the file's CPU vendor and SIV number match the running machine.
    /// </summary>
    internal class FanConfigFileManagement : ConfigFileBase
    {
        #region Instance Member
        private static FanConfigFileManagement m_instance = null;


        /// <summary>
        /// Constructor
        /// </summary>
        public FanConfigFileManagement()
            : base()
        {

        }


        /// <summary>
        /// Get or set the singleton instance
        /// </summary>
        public static FanConfigFileManagement Instance
        {
            // Created on first access; every later access returns the same object.
            get { return (m_instance ?? (m_instance = new FanConfigFileManagement())); }
        }

        #endregion

        #region Public Method


        #region Export Action
        /// <summary>
        /// To write fan conditional configurations to target file
        /// </summary>
        /// <param name="targetSaveFilePath">The path to save file path</param>
        /// <param name="newConfigs">The fan conditional configurations</param>
        /// <returns>Return true representing the export action succeeded, false otherwise</returns>
        /// <exception cref="ArgumentNullException">Thrown when (one of) argument(s) something wrong</exception>
        /// <exception cref="InvalidOperationException">
        /// Thrown when failed to read SMU firmware version
        /// </exception>
        public bool Export(string targetSaveFilePath, List<SmartFanDataPointConfig> newConfigs)
        {
            FanConditionalConfig configs = null;
            UInt64 cpuVendorID = 0ul;
            UInt64 regFirmwareVer = 0ul;
            UInt64 sivNumber = 0ul;


            // An empty list is rejected the same way as null, so an export never writes a file
            // without configurations.
            if (null == newConfigs || 0 == newConfigs.Count)
                throw new ArgumentNullException();
            if (string.IsNullOrEmpty(targetSaveFilePath) || string.IsNullOrWhiteSpace(targetSaveFilePath))
                throw new ArgumentNullException();

            // Both values must be nonzero. Only the vendor ID is saved, but a zero firmware
            // version still stops the export.
            RetrieveCPUParameter(out cpuVendorID, out regFirmwareVer);
            if ((0 == cpuVendorID) || (0 == regFirmwareVer))
                throw new InvalidOperationException();

            RetrieveSIVParameter(out sivNumber);
            if (0 == sivNumber)
                throw new NotSupportedException();

            // The vendor ID is narrowed to uint and the SIV number is stored in full. Import
            // compares these two fields with the running machine.
            configs = new FanConditionalConfig()
            {
                CPUVendorID = (uint)cpuVendorID,

                SIVNumber = sivNumber
            };
            foreach (SmartFanDataPointConfig cfg in newConfigs)
            {
                // Clones are saved, so later edits to the caller's list do not change the written
                // snapshot.
                configs.Configurations.Add((SmartFanDataPointConfig)(cfg.Clone()));
            }

            GenericConfigurationFile<FanConditionalConfig> fileAccessor = new GenericConfigurationFileEx<FanConditionalConfig>(targetSaveFilePath);

            return fileAccessor.Write(configs, false);
        }

        #endregion


        #region Import Action
        /// <summary>
        /// To read fan conditional configurations from target file
        /// </summary>
        /// <param name="targetSaveFilePath">The target file path</param>
        /// <param name="pCurrentConfigs">The read configurations</param>
        /// <returns>Return true representing the action succecced, false otherwise</returns>
        /// <exception cref="ArgumentNullException">Thrown when (one of) argument(s) something wrong</exception>
        /// <exception cref="IO.FileNotFoundException">Thown when the specified file could not be found</exception>
        /// <exception cref="InvalidOperationException">
        /// Thrown when (one of) following situation(s) occur:
        ///     1. Failed to read SMU firmware version, 
        ///     2. or unknown CPU type occur
        /// </exception>
        /// <exception cref="NotSupportedException">Thrown when unknown SIV number occur</exception>
        /// <exception cref="PlatformNotSupportedException">
        /// Thrown when platform not match, that is, the CPU vendor or sensor interface vertion differs from the one configured in target file
        /// </exception>
        public bool Import(string targetSaveFilePath, ref List<SmartFanDataPointConfig> pCurrentConfigs)
        {
            bool opResult = false;
            FanConditionalConfig configs = null;
            UInt64 cpuVendorID = 0ul;
            UInt64 regFirmwareVer = 0ul;
            UInt64 sivNumber = 0ul;


            if (null == pCurrentConfigs)
                throw new ArgumentNullException();
            // The caller's list is emptied before any check. After every failure or exception from
            // here on, it is left empty.
            if (pCurrentConfigs.Count > 0)
                pCurrentConfigs.Clear();
            if (string.IsNullOrEmpty(targetSaveFilePath) || string.IsNullOrWhiteSpace(targetSaveFilePath))
                throw new ArgumentNullException();
            if (!IO.File.Exists(targetSaveFilePath))
                throw new IO.FileNotFoundException();

            RetrieveCPUParameter(out cpuVendorID, out regFirmwareVer);
            if ((0 == cpuVendorID) || (0 == regFirmwareVer))
                throw new InvalidOperationException();

            RetrieveSIVParameter(out sivNumber);
            if (0 == sivNumber)
                throw new NotSupportedException();

            configs = new FanConditionalConfig();
            // A failed read returns false. A file with no configurations returns true, leaves the
            // list empty and skips the platform check.
            opResult = new GenericConfigurationFileEx<FanConditionalConfig>(targetSaveFilePath).Read(ref configs);
            if (false == opResult)
                return opResult;
            else if (0 == configs.Configurations.Count)
                return opResult;
            // Vendor ID and SIV number must both match. The firmware version is not compared.
            if ((cpuVendorID != configs.CPUVendorID) || (sivNumber != configs.SIVNumber))
                throw new PlatformNotSupportedException();
            foreach (SmartFanDataPointConfig cfg in configs.Configurations)
            {
                // Clones keep the returned entries independent of the container that was read.
                pCurrentConfigs.Add((SmartFanDataPointConfig)(cfg.Clone()));
            }
            return opResult;
        }

        #endregion

        #endregion
    }
}
