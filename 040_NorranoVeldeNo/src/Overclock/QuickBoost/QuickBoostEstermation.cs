/*
 * Stores QuickBoost CPU frequency estimates and enable flags as values under one registry subkey
 * of HKEY_LOCAL_MACHINE, and reads them back. Construction resolves that subkey through
 * RegistryNorranoKeyPath and creates any missing part of its path, so later reads and writes can
 * assume it exists. EstermateFrequency takes frequencies, support and the current level from a
 * QuickBoostControl and writes them all. The IsEnable, GetFrequency and Get*Level methods read
 * them back through three private helpers, which return defaults when the key or value is absent.
 * Static members locate, test and delete the same subkey without needing an instance.
 */
using System;
using System.Linq;
using Norrano;
using System.Security.Principal;
using System.ServiceProcess;
using Norrano.WinRegistry;
using Microsoft.Win32;
using Norrano.VeldeNo.Common.Overclock.QuickBoost;

namespace Norrano.VeldeNo.Overclock.QuickBoost
{
    public class QuickBoostEstermation : IDisposable
    {
        #region Constant define

        /// <summary>
        /// Product and folder names passed to RegistryNorranoKeyPath.Get to build the root, product
        /// and subfolder paths. The constructor and both GetKeyNode overloads use the same pair, so
        /// instance and static code agree on one location.
        /// </summary>
        private const string REG_SUBKEY_DEFAULT_ROOT_FOLDER = "VeldeNo";
        private const string REG_SUBKEY_FOLDER = "SmartBoost";
        /// <summary>
        /// Every value name below lives under the same subfolder key. Frequencies are stored as
        /// strings, while enable flags and levels are stored as DWORDs.
        /// </summary>
        private const string REG_ORIGINAL_FREQENCY_NAME = "OriginalCPUFreq";
        private const string REG_QB_CURRENT_LEVEL = "QBCurrentLevel";
        private const string REG_QB_NEW_LEVEL = "QBNewLevel";
        private const string REG_QB_LEVEL1_FREQENCY_NAME = "QBLevel1Freq";
        private const string REG_QB_LEVEL2_FREQENCY_NAME = "QBLevel2Freq";
        private const string REG_QB_LEVEL3_FREQENCY_NAME = "QBLevel3Freq";
        private const string REG_QB_LEVELDEFAULT_FREQENCY_NAME = "QBLevelDFreq";
        private const string REG_QB_LEVELESAVING_FREQENCY_NAME = "QBLevelEFreq";
        private const string REG_QB_LEVEL1_ENABLE_NAME = "QBLevel1Enable";
        private const string REG_QB_LEVEL2_ENABLE_NAME = "QBLevel2Enable";
        private const string REG_QB_LEVEL3_ENABLE_NAME = "QBLevel3Enable";
        private const string REG_QB_LEVELDEFAULT_ENABLE_NAME = "QBLevelDEnable";
        private const string REG_QB_LEVELESAVING_ENABLE_NAME = "QBLevelEEnable";
        private const string REG_QB_AUTOTUNING_ENABLE_NAME = "QBAutoTuEnable";
        private const string REG_QB_ENABLE_NAME = "QuickBoostEnable";
        /// <summary>
        /// When this DWORD reads 1, GetCurrentLevel and GetNewLevel report Unknow instead of
        /// reading the stored level. No method in this class writes it.
        /// </summary>
        private const string REG_QB_ENABLEOVERCLOCK_CONFIG = "EnableOverclockConfig";

        /// <summary>
        /// CheckEnableState counts only exactly 1 as enabled, so any other stored DWORD, such as 2,
        /// reads as disabled.
        /// </summary>
        private const uint VAL_DISABLE_FLAG = 0x0;
        private const uint VAL_ENABLE_FLAG = 0x1;

        #endregion

        #region Member

        /// <summary>
        /// Registry helper created in InitObjects. Every read and write goes through it with
        /// BaseKey and Subkey.
        /// </summary>
        RegistryKeyHandle m_registryKeyMgr;
        /// <summary>
        /// Source of estimates for EstermateFrequency. It is null after the parameterless
        /// constructor, and then EstermateFrequency returns false while the read methods and
        /// SetCurrentLevel still work.
        /// </summary>
        QuickBoostControl m_quickBoostMgr;

        #endregion

        #region Contruction


        /// <summary>
        /// Delegates with a null manager, so this instance can read stored values and set levels
        /// but cannot produce new estimates.
        /// </summary>
        public QuickBoostEstermation()
            : this(null)
        { }

        /// <summary>
        /// Constructor of the class
        /// </summary>
        /// <param name="quickBoostManager">QuickBoost manager</param>
        public QuickBoostEstermation(QuickBoostControl quickBoostManager)
        {
            this.IsDisposed = false;
            // Any exception from InitObjects, such as failing to create a key, propagates out of
            // the constructor.
            this.InitObjects(quickBoostManager, REG_SUBKEY_DEFAULT_ROOT_FOLDER, REG_SUBKEY_FOLDER);
        }

        #endregion

        #region Property

        /// <summary>
        /// Get the product name
        /// </summary>
        public string ProductName { get; protected set; }

        /// <summary>
        /// Get the register path of the parent key.
        /// Default is LocalMachine
        /// </summary>
        public RegistryHive BaseKey { get; protected set; }

        /// <summary>
        /// Get the register path of the sub-key.
        /// </summary>
        public string Subkey { get; protected set; }

        /// <summary>
        /// Get whether the class has been disposed
        /// </summary>
        public bool IsDisposed { get; protected set; }

        #endregion

        #region Function

        /// <summary>
        /// Get the specified level's enable flag
        /// </summary>
        /// <param name="level">QuickBoost level</param>
        /// <returns>true indicates the specified level is enable</returns>
        public bool IsEnable(QuickBoostLevels level)
        {
            bool result = false;
            string valueName = string.Empty;

            // Maps each level to its enable value name. A level not listed, such as Unknow, leaves
            // the name empty, so the method returns false without touching the registry.
            switch (level)
            {
                case QuickBoostLevels.Default:
                    valueName = REG_QB_LEVELDEFAULT_ENABLE_NAME;
                    break;

                case QuickBoostLevels.PowerSaving:
                    valueName = REG_QB_LEVELESAVING_ENABLE_NAME;
                    break;

                case QuickBoostLevels.One:
                    valueName = REG_QB_LEVEL1_ENABLE_NAME;
                    break;

                case QuickBoostLevels.Two:
                    valueName = REG_QB_LEVEL2_ENABLE_NAME;
                    break;

                case QuickBoostLevels.Three:
                    valueName = REG_QB_LEVEL3_ENABLE_NAME;
                    break;

                default:
                    valueName = string.Empty;
                    break;
            }

            if (string.IsNullOrEmpty(valueName))
            {
                return result;
            }

            // CheckEnableState also yields false when the subkey or value is missing, so a level
            // whose estimate was never written reads as disabled.
            result = this.CheckEnableState(valueName);

            return result;
        }

        /// <summary>
        /// Get the global enable flag
        /// </summary>
        /// <returns>true indicates it is enable</returns>
        public bool IsEnable()
        {
            bool result = false;
            string valueName = REG_QB_ENABLE_NAME;

            // QuickBoostEnable is set from IsSupported by EstermateFrequency and is toggled by
            // level in SetCurrentLevel.
            result = this.CheckEnableState(valueName);

            return result;
        }

        /// <summary>
        /// Get whether the nessary functions is enable
        /// Includes the autotuning function
        /// </summary>
        /// <returns>true indicates the nessary functions is enable</returns>
        public bool IsEnableAutoTune()
        {
            bool result = false;
            string valueName = REG_QB_AUTOTUNING_ENABLE_NAME;

            // The autotune flag is written only by EstermateFrequency, from the same IsSupported
            // check that sets the global flag.
            result = this.CheckEnableState(valueName);

            return result;
        }

        /// <summary>
        /// Get the CPU frequency
        /// </summary>
        /// <param name="level">Level to read</param>
        /// <param name="pFrequencyString">Output for reading the frequency, the default is 0.00 MHz</param>
        public void GetFrequency(QuickBoostLevels level, out string pFrequencyString)
        {
            string valueName = string.Empty;

            // This default survives only for levels without a switch case. For a mapped level,
            // RetrieveString first resets the output to an empty string, so a missing value yields
            // empty text, not 0.00 MHz.
            pFrequencyString = "0.00 MHz";

            switch (level)
            {
                case QuickBoostLevels.Default:
                    valueName = REG_QB_LEVELDEFAULT_FREQENCY_NAME;
                    break;

                case QuickBoostLevels.PowerSaving:
                    valueName = REG_QB_LEVELESAVING_FREQENCY_NAME;
                    break;

                case QuickBoostLevels.One:
                    valueName = REG_QB_LEVEL1_FREQENCY_NAME;
                    break;

                case QuickBoostLevels.Two:
                    valueName = REG_QB_LEVEL2_FREQENCY_NAME;
                    break;

                case QuickBoostLevels.Three:
                    valueName = REG_QB_LEVEL3_FREQENCY_NAME;
                    break;
            }

            if (string.IsNullOrEmpty(valueName))
            {
                return;
            }

            // Returns the text exactly as EstermateFrequency formatted it, with no parsing. For
            // example, an estimate of 3.456 is stored and returned as "3.46 GHz".
            this.RetrieveString(valueName, out pFrequencyString);
        }

        /// <summary>
        /// Get the current level
        /// </summary>
        public void GetCurrentLevel(out QuickBoostLevels pCurrentLevel)
        {
            uint levelValue = 0;
            pCurrentLevel = QuickBoostLevels.Unknow;

            // A missing EnableOverclockConfig value reads as 0 and lets the stored level through.
            // Only a stored 1 short-circuits to Unknow.
            this.RetrieveValue(REG_QB_ENABLEOVERCLOCK_CONFIG, out levelValue);
            if (1 == levelValue)
            { 
                return;
            }

            // The raw DWORD is cast without a range check. A missing QBCurrentLevel reads as 0 and
            // maps to whichever level has the value 0, and an out-of-range number yields an enum
            // value with no named member.
            this.RetrieveValue(REG_QB_CURRENT_LEVEL, out levelValue);
            pCurrentLevel = (QuickBoostLevels)levelValue;
        }

        /// <summary>
        /// Get the new level
        /// </summary>
        public void GetNewLevel(out QuickBoostLevels pNewLevel)
        {
            uint levelValue = 0;
            pNewLevel = QuickBoostLevels.Unknow;

            // Uses the same EnableOverclockConfig gate as GetCurrentLevel.
            this.RetrieveValue(REG_QB_ENABLEOVERCLOCK_CONFIG, out levelValue);
            if (1 == levelValue)
            {
                return;
            }

            // QBNewLevel is never written by this class, so this returns only what other code
            // stored there, or level 0 when the value is absent.
            this.RetrieveValue(REG_QB_NEW_LEVEL, out levelValue);
            pNewLevel = (QuickBoostLevels)levelValue;
        }

        /// <summary>
        /// Set the current level
        /// </summary>
        /// <param name="newLevel">New level to set</param>
        public void SetCurrentLevel(QuickBoostLevels newLevel)
        {
            uint uintValue = 0;

            // Without the helper, nothing is written and no error is reported.
            if (null == this.m_registryKeyMgr)
            {
                return;
            }

            // Write down the CurrentLevel data
            uintValue = (uint)newLevel;
            // The level is stored as its enum number before the global flag is adjusted.
            this.m_registryKeyMgr.WriteDwordValue(this.BaseKey, this.Subkey, REG_QB_CURRENT_LEVEL, uintValue);

            // Levels One to Three turn the global flag on and Default turns it off. PowerSaving
            // and any other level leave QuickBoostEnable as it was.
            switch (newLevel)
            {
                case QuickBoostLevels.One:
                case QuickBoostLevels.Two:
                case QuickBoostLevels.Three:
                    this.m_registryKeyMgr.WriteDwordValue(this.BaseKey, this.Subkey, REG_QB_ENABLE_NAME, VAL_ENABLE_FLAG);
                    break;

                case QuickBoostLevels.Default:
                    this.m_registryKeyMgr.WriteDwordValue(this.BaseKey, this.Subkey, REG_QB_ENABLE_NAME, VAL_DISABLE_FLAG);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Write down the need information to the registry
        /// </summary>
        /// <returns>true indicates it is successful</returns>
        public bool EstermateFrequency()
        {
            bool result = false;
            uint uintValue = 0;
            uint enableValue = 0;
            float estermateFrequency = 0.0f;
            string estermateFrequencyString = string.Empty;

            // The method needs both the registry helper and a QuickBoostControl. If either is
            // missing, it returns false and writes nothing.
            if (null == this.m_registryKeyMgr)
            {
                return result;
            }

            if (null == this.m_quickBoostMgr)
            {
                return result;
            }

            // Values are written one by one with no rollback. An exception part-way returns false
            // but leaves the values already written in place.
            try
            {
                // Write down the enable data
                enableValue = (true == this.m_quickBoostMgr.IsSupported) ? VAL_ENABLE_FLAG : VAL_DISABLE_FLAG;
                // enableValue is reused below for the enable flags of levels One to Three, so
                // those levels follow IsSupported. PowerSaving and Default are always marked
                // enabled.
                this.m_registryKeyMgr.WriteDwordValue(this.BaseKey, this.Subkey, REG_QB_ENABLE_NAME, enableValue);

                // Write down the original frequency
                this.m_quickBoostMgr.GetOriginalCpuFrequency(out estermateFrequency);
                // string.Format uses the current culture and always two decimals. For example,
                // 2.8f becomes "2.80 GHz", or "2,80 GHz" in a culture that uses a comma separator.
                estermateFrequencyString = string.Format("{0:0.00} GHz", estermateFrequency);
                this.m_registryKeyMgr.WriteStringValue(this.BaseKey, this.Subkey, REG_ORIGINAL_FREQENCY_NAME, estermateFrequencyString);

                // Write down the QB Level 'E' frequecy
                this.m_quickBoostMgr.GetCpuFrequencyEstermation(QuickBoostLevels.PowerSaving, out estermateFrequency);
                estermateFrequencyString = string.Format("{0:0.00} GHz", estermateFrequency);
                this.m_registryKeyMgr.WriteStringValue(this.BaseKey, this.Subkey, REG_QB_LEVELESAVING_FREQENCY_NAME, estermateFrequencyString);
                this.m_registryKeyMgr.WriteDwordValue(this.BaseKey, this.Subkey, REG_QB_LEVELESAVING_ENABLE_NAME, VAL_ENABLE_FLAG);

                // Write down the QB Level 'D' frequecy
                this.m_quickBoostMgr.GetCpuFrequencyEstermation(QuickBoostLevels.Default, out estermateFrequency);
                estermateFrequencyString = string.Format("{0:0.00} GHz", estermateFrequency);
                this.m_registryKeyMgr.WriteStringValue(this.BaseKey, this.Subkey, REG_QB_LEVELDEFAULT_FREQENCY_NAME, estermateFrequencyString);
                this.m_registryKeyMgr.WriteDwordValue(this.BaseKey, this.Subkey, REG_QB_LEVELDEFAULT_ENABLE_NAME, VAL_ENABLE_FLAG);

                // Write down the QB Level '1' frequecy
                this.m_quickBoostMgr.GetCpuFrequencyEstermation(QuickBoostLevels.One, out estermateFrequency);
                estermateFrequencyString = string.Format("{0:0.00} GHz", estermateFrequency);
                this.m_registryKeyMgr.WriteStringValue(this.BaseKey, this.Subkey, REG_QB_LEVEL1_FREQENCY_NAME, estermateFrequencyString);
                this.m_registryKeyMgr.WriteDwordValue(this.BaseKey, this.Subkey, REG_QB_LEVEL1_ENABLE_NAME, enableValue);

                // Write down the QB Level '2' frequecy
                this.m_quickBoostMgr.GetCpuFrequencyEstermation(QuickBoostLevels.Two, out estermateFrequency);
                estermateFrequencyString = string.Format("{0:0.00} GHz", estermateFrequency);
                this.m_registryKeyMgr.WriteStringValue(this.BaseKey, this.Subkey, REG_QB_LEVEL2_FREQENCY_NAME, estermateFrequencyString);
                this.m_registryKeyMgr.WriteDwordValue(this.BaseKey, this.Subkey, REG_QB_LEVEL2_ENABLE_NAME, enableValue);

                // Write down the QB Level '3' frequecy
                this.m_quickBoostMgr.GetCpuFrequencyEstermation(QuickBoostLevels.Three, out estermateFrequency);
                estermateFrequencyString = string.Format("{0:0.00} GHz", estermateFrequency);
                this.m_registryKeyMgr.WriteStringValue(this.BaseKey, this.Subkey, REG_QB_LEVEL3_FREQENCY_NAME, estermateFrequencyString);
                this.m_registryKeyMgr.WriteDwordValue(this.BaseKey, this.Subkey, REG_QB_LEVEL3_ENABLE_NAME, enableValue);

                // Write down the CurrentLevel data
                uintValue = (uint)this.m_quickBoostMgr.CurrentLevel;
                // Records the manager's CurrentLevel at estimation time, overwriting any value
                // SetCurrentLevel stored earlier.
                this.m_registryKeyMgr.WriteDwordValue(this.BaseKey, this.Subkey, REG_QB_CURRENT_LEVEL, uintValue);

                // Write down the autotuning supported
                enableValue = (true == this.m_quickBoostMgr.IsSupported) ? VAL_ENABLE_FLAG : VAL_DISABLE_FLAG;
                // Autotune support is recomputed from IsSupported rather than taken from a
                // separate capability.
                this.m_registryKeyMgr.WriteDwordValue(this.BaseKey, this.Subkey, REG_QB_AUTOTUNING_ENABLE_NAME, enableValue);

                // Result configuration
                result = true;
            }
            catch
            {
                // Any exception, whether from the manager or the registry helper, becomes a false
                // return.
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Release any object in the class
        /// </summary>
        public void Dispose()
        {
            // Only the IsDisposed flag changes. No other member checks that flag, so reads and
            // writes still run after disposal.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Get the key name where to read the configuration 
        /// </summary>
        /// <param name="pTopLevelNode">key name</param>
        /// <param name="pSubFolderPath">sub-folder path</param>
        public static void GetKeyNode(out RegistryHive pTopLevelNode, out string pSubFolderPath)
        {
            pTopLevelNode = RegistryHive.LocalMachine;
            string dirtyPath, currentUserKeyString;
            // Discards the root and product paths and passes back only the subfolder path, which
            // is the key that holds every value.
            QuickBoostEstermation.GetKeyNode(out pTopLevelNode, out dirtyPath, out currentUserKeyString, out pSubFolderPath);
        }

        /// <summary>
        /// Get the key name where to read the configuration 
        /// </summary>
        /// <param name="pTopLevelNode">key name</param>
        /// <param name="pNorranoRootPath">Norrano key path</param>
        /// <param name="pProductRootPath">User key path</param>
        /// <param name="pSubFolderPath">sub-folder path</param>
        public static void GetKeyNode(out RegistryHive pTopLevelNode, out string pNorranoRootPath, out string pProductRootPath, out string pSubFolderPath)
        {
            pTopLevelNode = RegistryHive.LocalMachine;
            // Uses the same product and folder names as InitObjects, so static callers resolve the
            // key an instance writes to.
            RegistryNorranoKeyPath.Get(REG_SUBKEY_DEFAULT_ROOT_FOLDER, REG_SUBKEY_FOLDER, true, out pNorranoRootPath, out pProductRootPath, out pSubFolderPath);
        }

        /// <summary>
        /// Check the value is exist
        /// </summary>
        /// <returns>true indicates the result value is exist</returns>
        public static bool IsResultExist()
        {
            bool result = false;

            try
            {
                RegistryHive topLevelNode;
                string RegKeyName;

                // Resolves the path without an instance, so checking never creates the key the way
                // the constructor does.
                QuickBoostEstermation.GetKeyNode(out topLevelNode, out RegKeyName);
                if (string.IsNullOrEmpty(RegKeyName) || string.IsNullOrWhiteSpace(RegKeyName))
                {
                    return result;
                }

                RegistryKeyHandle regKeyMgr = new RegistryKeyHandle();

                // Each check returns false at the first missing piece: first the subkey, then each
                // required value.
                if (false == regKeyMgr.IsSubkeyExist(topLevelNode, RegKeyName))
                {
                    return result;
                }

                // Both QuickBoostEnable and QBCurrentLevel must be present. EstermateFrequency
                // writes the first at its start and the second near its end, so a run that threw
                // part-way can leave the first without the second, and this reports false.
                if (false == regKeyMgr.IsValueNameExist(topLevelNode, RegKeyName, REG_QB_ENABLE_NAME))
                {
                    return result;
                }

                if (false == regKeyMgr.IsValueNameExist(topLevelNode, RegKeyName, REG_QB_CURRENT_LEVEL))
                {
                    return result;
                }

                result = true;
            }
            catch
            {
                // Registry errors, such as denied access, count as no result.
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Delete the value from the registry
        /// </summary>
        public static void DeleteResult()
        {
            try
            {
                RegistryHive topLevelNode;
                string RegKeyName;

                // Resolves the same subfolder path as IsResultExist.
                QuickBoostEstermation.GetKeyNode(out topLevelNode, out RegKeyName);
                if (string.IsNullOrEmpty(RegKeyName) || string.IsNullOrWhiteSpace(RegKeyName))
                {
                    return;
                }

                RegistryKeyHandle regKeyMgr = new RegistryKeyHandle();

                if (false == regKeyMgr.IsSubkeyExist(topLevelNode, RegKeyName))
                {
                    return;
                }

                // Removes only the subfolder key, leaving the root and product keys that
                // InitObjects created. A later instance recreates the subfolder with no values.
                regKeyMgr.DeleteSubKey(topLevelNode, RegKeyName);
            }
            catch
            {
                // Nothing to do
            }
        }


        #endregion
        #region Member Function

        /// <summary>
        /// Release any object in the class
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // The guard makes repeated calls harmless. The disposing argument is not consulted.
            if (false == this.IsDisposed)
            {
                this.IsDisposed = true;
            }
        }


        /// <summary>
        /// Initialize the objects in this class.
        /// </summary>
        private void InitObjects(QuickBoostControl quickBoostManager, string productName, string folderName)
        {
            try
            {
                // Creates the helper only when it is absent, so a repeated call keeps the existing
                // one.
                if (null == this.m_registryKeyMgr)
                {
                    this.m_registryKeyMgr = new RegistryKeyHandle();
                }

                // A null manager leaves m_quickBoostMgr as it was rather than clearing it.
                if (null != quickBoostManager)
                {
                    this.m_quickBoostMgr = quickBoostManager;
                }

                this.BaseKey = RegistryHive.LocalMachine;
                this.ProductName = productName;

                string norranoRootPath, productRootPath, subFolderPath;
                // Produces the root, product and subfolder paths. Only the subfolder path is kept
                // as Subkey, and every value is read from and written to it.
                RegistryNorranoKeyPath.Get(productName, folderName, true, out norranoRootPath, out productRootPath, out subFolderPath);
                this.Subkey = subFolderPath;

                // Each path is checked and created in order from root to subfolder, so a parent
                // exists before its child is created. Keys already present are left untouched.
                if (false == this.m_registryKeyMgr.IsSubkeyExist(this.BaseKey, norranoRootPath))
				{
                    this.m_registryKeyMgr.CreateSubKey(this.BaseKey, norranoRootPath);
		        }

                if (false == this.m_registryKeyMgr.IsSubkeyExist(this.BaseKey, productRootPath))
				{
                    this.m_registryKeyMgr.CreateSubKey(this.BaseKey, productRootPath);
		        }

                if (false == this.m_registryKeyMgr.IsSubkeyExist(this.BaseKey, subFolderPath))
                {
                    this.m_registryKeyMgr.CreateSubKey(this.BaseKey, subFolderPath);
                }
            }
            catch
            {
                // Rethrows with the original stack, so failures surface through the constructor.
                throw;
            }
        }

        /// <summary>
        /// Check whether the specified value name is exist
        /// Return its value
        /// </summary>
        /// <param name="valueName">value name to check</param>
        /// <returns>true indicates it is true</returns>
        private bool CheckEnableState(string valueName)
        {
            bool result = false;
            uint enableState = 0;

            // Each guard returns false, so absence at any level reads as disabled rather than
            // throwing: no name, no helper, no subkey path, no key or no value.
            if (string.IsNullOrEmpty(valueName))
            {
                return result;
            }

            if (null == this.m_registryKeyMgr)
            {
                return result;
            }

            if (string.IsNullOrEmpty(this.Subkey))
            {
                return result;
            }

            if (false == this.m_registryKeyMgr.IsSubkeyExist(this.BaseKey, this.Subkey))
            {
                return result;
            }

            if (false == this.m_registryKeyMgr.IsValueNameExist(this.BaseKey, this.Subkey, valueName))
            {
                return result;
            }

            this.m_registryKeyMgr.ReadDwordValue(this.BaseKey, this.Subkey, valueName, out enableState);
            // Compares exactly with 1, so a stored 0 or any other number gives false.
            result = (VAL_ENABLE_FLAG == enableState) ? true : false;

            return result;
        }

        /// <summary>
        /// Retrieve value data from the specified value name
        /// The return value is a string type
        /// </summary>
        /// <param name="valueName">value name to read its data</param>
        /// <param name="pNewString">the data stored in the value name, accepted null pointer</param>
        /// <returns>true means it is successfull</returns>
        private bool RetrieveString(string valueName, out string pNewString)
        {
            bool result = false;

            // Set before the guards, so every early return hands back an empty string.
            pNewString = string.Empty;

            if (string.IsNullOrEmpty(valueName))
            {
                return result;
            }

            if (null == this.m_registryKeyMgr)
            {
                return result;
            }

            if (string.IsNullOrEmpty(this.Subkey))
            {
                return result;
            }

            if (false == this.m_registryKeyMgr.IsSubkeyExist(this.BaseKey, this.Subkey))
            {
                return result;
            }

            if (false == this.m_registryKeyMgr.IsValueNameExist(this.BaseKey, this.Subkey, valueName))
            {
                return result;
            }

            this.m_registryKeyMgr.ReadStringValue(this.BaseKey, this.Subkey, valueName, out pNewString);

            // true only when the key and value exist. GetFrequency, the only caller here, ignores
            // this return value.
            result = true;
            return result;
        }

        /// <summary>
        /// Retrieve value data from the specified value name
        /// The return value is an DWORD type
        /// </summary>
        /// <param name="valueName">value name to read its data</param>
        /// <param name="pNewValue">the data stored in the value name, accepted null pointer</param>
        /// <returns>true means it is successfull</returns>
        private bool RetrieveValue(string valueName, out uint pNewValue)
        {
            bool result = false;

            // The default of 0 matters to GetCurrentLevel and GetNewLevel. A missing
            // EnableOverclockConfig is treated as 0, and a missing level becomes enum value 0.
            pNewValue = 0;

            if (string.IsNullOrEmpty(valueName))
            {
                return result;
            }

            if (null == this.m_registryKeyMgr)
            {
                return result;
            }

            if (string.IsNullOrEmpty(this.Subkey))
            {
                return result;
            }

            if (false == this.m_registryKeyMgr.IsSubkeyExist(this.BaseKey, this.Subkey))
            {
                return result;
            }

            if (false == this.m_registryKeyMgr.IsValueNameExist(this.BaseKey, this.Subkey, valueName))
            {
                return result;
            }

            this.m_registryKeyMgr.ReadDwordValue(this.BaseKey, this.Subkey, valueName, out pNewValue);

            // Follows the same contract as RetrieveString. GetCurrentLevel and GetNewLevel ignore
            // this result and rely on the 0 default instead.
            result = true;
            return result;
        }
        #endregion
    }
}
