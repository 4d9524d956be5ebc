using System;
using System.Linq;
using Norrano.Processor;
using Norrano.Processor.Amd;
using Norrano.WinRegistry;
using Microsoft.Win32;
using Norrano.Processor.Intel;

namespace Norrano.VeldeNo.Common.Overclock.QuickBoost
{
    /// <summary>
    /// Quick boost estimates, per-level enable flags and the chosen levels are kept as values under
    /// one HKEY_LOCAL_MACHINE subkey. The readers treat a missing value as disabled, 0 or empty
    /// instead of raising an error.
    /// </summary>
    public class QuickBoostEstermation : System.IDisposable
    {
        #region Constants

        /// <summary>
        /// The root subkey for reading this veldeno.
        /// </summary>
        private const string REG_SUBKEY_DEFAULT_ROOT_FOLDER = "VeldeNo";

        /// <summary>
        /// The subkey for reading this veldeno.
        /// </summary>
        private const string REG_SUBKEY_FOLDER = "SmartBoost";

        /// <summary>
        /// The value name for original CPU frequency.
        /// </summary>
        private const string REG_ORIGINAL_FREQENCY_NAME = "OriginalCPUFreq";

        /// <summary>
        /// The value name for current quick boost level.
        /// </summary>
        private const string REG_QB_CURRENT_LEVEL = "QBCurrentLevel";

        /// <summary>
        /// The value name for new quick boost level.
        /// </summary>
        private const string REG_QB_NEW_LEVEL = "QBNewLevel";

        /// <summary>
        /// The value name for quick boost level one frequency.
        /// </summary>
        private const string REG_QB_LEVEL1_FREQENCY_NAME = "QBLevel1Freq";

        /// <summary>
        /// The value name for quick boost level two frequency.
        /// </summary>
        private const string REG_QB_LEVEL2_FREQENCY_NAME = "QBLevel2Freq";

        /// <summary>
        /// The value name for quick boost level three frequency.
        /// </summary>
        private const string REG_QB_LEVEL3_FREQENCY_NAME = "QBLevel3Freq";

        /// <summary>
        /// The value name for quick boost level default frequency.
        /// </summary>
        private const string REG_QB_LEVELDEFAULT_FREQENCY_NAME = "QBLevelDFreq";

        /// <summary>
        /// The value name for quick boost level energy saving frequency.
        /// </summary>
        private const string REG_QB_LEVELESAVING_FREQENCY_NAME = "QBLevelEFreq";

        /// <summary>
        /// The value name for disable or enable for quick boost level one.
        /// </summary>
        private const string REG_QB_LEVEL1_ENABLE_NAME = "QBLevel1Enable";

        /// <summary>
        /// The value name for disable or enable for quick boost level two.
        /// </summary>
        private const string REG_QB_LEVEL2_ENABLE_NAME = "QBLevel2Enable";

        /// <summary>
        /// The value name for disable or enable for quick boost level three.
        /// </summary>
        private const string REG_QB_LEVEL3_ENABLE_NAME = "QBLevel3Enable";

        /// <summary>
        /// The value name for disable or enable for quick boost level default.
        /// </summary>
        private const string REG_QB_LEVELDEFAULT_ENABLE_NAME = "QBLevelDEnable";

        /// <summary>
        /// The value name for disable or enable for quick boost level energy saving.
        /// </summary>
        private const string REG_QB_LEVELESAVING_ENABLE_NAME = "QBLevelEEnable";

        /// <summary>
        /// The value name for checking auto tuning enable function.
        /// </summary>
        private const string REG_QB_AUTOTUNING_ENABLE_NAME = "QBAutoTuEnable";

        /// <summary>
        /// The value name for enable/disable Quick Boost flag.
        /// </summary>
        private const string REG_QB_ENABLE_NAME = "QuickBoostEnable";

        /// <summary>
        /// The value name for if load overclock profile configuration.
        /// </summary>
        private const string REG_QB_ENABLEOVERCLOCK_CONFIG = "EnableOverclockConfig";

        /// <summary>
        /// Disable the item group.
        /// </summary>
        private const uint VAL_DISABLE_FLAG = 0x00000000;

        /// <summary>
        /// Enable the item group.
        /// </summary>
        private const uint VAL_ENABLE_FLAG = 0x00000001;

        #endregion Constants

        #region Variables

        /// <summary>
        /// The registry key handle manager.
        /// </summary>
        private RegistryKeyHandle m_registryKeyManager = null;

        /// <summary>
        /// The quick boost manager.
        /// </summary>
        private IQuickBoostControl m_quickBoostMgr = null;

        /// <summary>
        /// The graphics card synchronizer.
        /// </summary>
        private QuickBoostGraphicsSynchronization m_graphicsSynchronizer = null;

        #endregion Variables

        #region Constructor & Destructor

        /// <summary>
        /// Construct new instance of <see cref="QuickBoostEstermation"/> object.
        /// </summary>
        public QuickBoostEstermation() : this(null) { }

        /// <summary>
        /// Construct new instance of <see cref="QuickBoostEstermation"/> object.
        /// </summary>
        /// <param name="quickBoostManager">Given a quick boost manager instance.</param>
        public QuickBoostEstermation(IQuickBoostControl quickBoostManager)
        {
            // IsDisposed is cleared before InitObjects. If InitObjects throws, the constructor
            // fails and no instance reaches the caller.
            this.IsDisposed = false;
            // The constructor creates the registry subkeys at once, so constructing an instance
            // needs write access to HKEY_LOCAL_MACHINE.
            this.InitObjects(quickBoostManager,
                             REG_SUBKEY_DEFAULT_ROOT_FOLDER,
                             REG_SUBKEY_FOLDER);
        }

        #endregion Constructor & Destructor

        #region Properties

        /// <summary>
        /// Gets the software product name.
        /// </summary>
        public string ProductName { protected set; get; }

        /// <summary>
        /// Gets the basse key of registry manager object.
        /// </summary>
        public RegistryHive BaseKey { protected set; get; }

        /// <summary>
        /// Gets the subkey of the registry manager object.
        /// </summary>
        public string Subkey { protected set; get; }

        /// <summary>
        /// Gets the value of the check disposed.
        /// </summary>
        public bool IsDisposed { protected set; get; }

        #endregion Properties

        #region Methods - Enable Flag Interface

        /// <summary>
        /// Check a quick boost level is enable or not.
        /// </summary>
        /// <param name="level">Given a specific quick boost leven.</param>
        /// <returns>Return true means this level is enable, otherwise it is disable.</returns>
        public bool IsEnable(QuickBoostLevels level)
        {
            bool inResult = false;
            string valueName = string.Empty;

            // Each level has its own enable value name. Adding a level needs a matching case both
            // here and in GetFrequency.
            switch (level)
            {
                case QuickBoostLevels.Default: valueName = REG_QB_LEVELDEFAULT_ENABLE_NAME; break;
                case QuickBoostLevels.PowerSaving: valueName = REG_QB_LEVELESAVING_ENABLE_NAME; break;
                case QuickBoostLevels.One: valueName = REG_QB_LEVEL1_ENABLE_NAME; break;
                case QuickBoostLevels.Two: valueName = REG_QB_LEVEL2_ENABLE_NAME; break;
                case QuickBoostLevels.Three: valueName = REG_QB_LEVEL3_ENABLE_NAME; break;
                default: valueName = string.Empty; break;
            }

            // Levels outside the five known ones map to an empty name and report disabled without
            // touching the registry.
            if ((string.IsNullOrEmpty(valueName) == true) ||
                (string.IsNullOrWhiteSpace(valueName) == true))
            {
                return inResult;
            }

            inResult = this.CheckEnableState(valueName);
            return inResult;
        }

        /// <summary>
        /// Check the quick boost is enable or not.
        /// </summary>
        /// <returns>Return true means quick boost is enable, otherwise is disable.</returns>
        public bool IsEnable()
        {
            string valueName = REG_QB_ENABLE_NAME;
            return this.CheckEnableState(valueName);
        }

        /// <summary>
        /// Check the auto tune is enable or not.
        /// </summary>
        /// <returns>Return true means auto tune is enable, otherwise is disable.</returns>
        public bool IsEnableAutoTune()
        {
            string valueName = REG_QB_AUTOTUNING_ENABLE_NAME;
            return this.CheckEnableState(valueName);
        }

        #endregion Methods - Retrieve Flag Interface

        #region Methods - Retrieve Information Interface

        /// <summary>
        /// Given a quick boost level to retrieve its frequency.
        /// </summary>
        /// <param name="level">Given a specific quick boost leven.</param>
        /// <param name="pFrequencyString">Get the result of the quick boost frequency.</param>
        public void GetFrequency(QuickBoostLevels level, out string pFrequencyString)
        {
            string valueName = string.Empty;
            // This preset is returned only for levels without a registry value name.
            pFrequencyString = "0.00 MHz";

            switch (level)
            {
                case QuickBoostLevels.Default: valueName = REG_QB_LEVELDEFAULT_FREQENCY_NAME; break;
                case QuickBoostLevels.PowerSaving: valueName = REG_QB_LEVELESAVING_FREQENCY_NAME; break;
                case QuickBoostLevels.One: valueName = REG_QB_LEVEL1_FREQENCY_NAME; break;
                case QuickBoostLevels.Two: valueName = REG_QB_LEVEL2_FREQENCY_NAME; break;
                case QuickBoostLevels.Three: valueName = REG_QB_LEVEL3_FREQENCY_NAME; break;
            }

            // A level with no mapped value name keeps the preset text.
            if (string.IsNullOrEmpty(valueName) == true)
            {
                return;
            }

            // When the value name or key is missing, RetrieveString sets the output to an empty
            // string. The caller then gets "" instead of the preset text.
            this.RetrieveString(valueName, out pFrequencyString);
        }

        /// <summary>
        /// Given a quick boost current level.
        /// </summary>
        /// <param name="pCurrentLevel">Retrieve the current quick boost level.</param>
        public void GetCurrentLevel(out QuickBoostLevels pCurrentLevel)
        {
            uint inNewValue = 0;
            pCurrentLevel = QuickBoostLevels.Unknow;

            // Do not allow to read setting from registry.
            this.RetrieveValue(REG_QB_ENABLEOVERCLOCK_CONFIG, out inNewValue);
            // When EnableOverclockConfig is exactly 1, the stored level is ignored and Unknow is
            // returned. Any other value, or a missing value read as 0, lets the stored level
            // through.
            if (inNewValue == VAL_ENABLE_FLAG)
            {
                return;
            }

            this.RetrieveValue(REG_QB_CURRENT_LEVEL, out inNewValue);
            // The stored DWORD is cast straight to the enum with no range check, so an
            // out-of-range number becomes an undefined QuickBoostLevels value.
            pCurrentLevel = (QuickBoostLevels)inNewValue;
        }

        /// <summary>
        /// Given a quick boost new level.
        /// </summary>
        /// <param name="pNewLevel">Retrieve the target/new quick boost level.</param>
        public void GetNewLevel(out QuickBoostLevels pNewLevel)
        {
            uint inNewValue = 0;
            pNewLevel = QuickBoostLevels.Unknow;

            // Do not allow to read setting from registry.
            this.RetrieveValue(REG_QB_ENABLEOVERCLOCK_CONFIG, out inNewValue);
            // This uses the same gate as GetCurrentLevel: a value of 1 for EnableOverclockConfig
            // suppresses the read and leaves Unknow.
            if (inNewValue == VAL_ENABLE_FLAG)
            {
                return;
            }

            // A missing QBNewLevel value reads as 0 and is cast to whichever level has the value
            // 0.
            this.RetrieveValue(REG_QB_NEW_LEVEL, out inNewValue);
            pNewLevel = (QuickBoostLevels)inNewValue;
        }

        #endregion Methods - Retrieve Information Interface

        #region Methods - Setting Information Interface

        /// <summary>
        /// Given a quick boost current level and saved to registry.
        /// </summary>
        /// <param name="newLevel">The target/new quick boost level.</param>
        public void SetCurrentLevel(QuickBoostLevels newLevel)
        {
            uint inNewValue = 0;

            // With no registry manager the call does nothing and does not throw.
            if (this.m_registryKeyManager == null)
            {
                return;
            }

            inNewValue = (uint)newLevel;

            // Save the current value first and then next for quick booster estermation setting.
            this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey,
                                                      REG_QB_CURRENT_LEVEL, inNewValue);

            // Only levels One to Three turn the global quick boost flag on. Default, PowerSaving,
            // Unknow and anything outside that range turn it off. The check against Default is
            // redundant only if Default lies outside One..Three.
            if ((newLevel != QuickBoostLevels.Default) &&
                ((newLevel >= QuickBoostLevels.One) && (newLevel <= QuickBoostLevels.Three)))
            {
                this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey,
                                                          REG_QB_ENABLE_NAME, VAL_ENABLE_FLAG);
            }
            else
            {
                this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey,
                                                          REG_QB_ENABLE_NAME, VAL_DISABLE_FLAG);
            }
        }

        /// <summary>
        /// Given a quick boost new level.
        /// </summary>
        /// <param name="newLevel">The target/new quick boost level.</param>
        public void SetNewLevel(QuickBoostLevels newLevel)
        {
            uint inNewValue = 0;

            if (this.m_registryKeyManager == null)
            {
                return;
            }

            inNewValue = (uint)newLevel;

            // Save the current value first and then next for quick booster estermation setting.
            this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey,
                                                      REG_QB_NEW_LEVEL, inNewValue);

            // This follows the same rule as SetCurrentLevel: a new level of One to Three enables
            // quick boost, and any other level disables it.
            if ((newLevel != QuickBoostLevels.Default) &&
                ((newLevel >= QuickBoostLevels.One) && (newLevel <= QuickBoostLevels.Three)))
            {
                this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey,
                                                          REG_QB_ENABLE_NAME, VAL_ENABLE_FLAG);
            }
            else
            {
                this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey,
                                                          REG_QB_ENABLE_NAME, VAL_DISABLE_FLAG);
            }
        }

        #endregion Methods - Setting Information Interface

        #region Methods - Estermation Interface

        /// <summary>
        /// Starting the thread of the estermation of the quick booster.
        /// </summary>
        /// <returns>Return true means estermation successful, otherwise means failed.</returns>
        public bool EstermateFrequency()
        {
            bool inResult = false;
            uint inIsSupportValue = 0;
            uint inValue = 0;
            float inActualValue = 0.0f;
            string valueName = string.Empty;

            // Brand check value.
            ProcessorVendors inTypeValue = ProcessorVendors.Unknow;
            int inModelValue = 0, inSteppingValue = 0;
            uint modelId = 0;
            IntelCodeNames intelCodeName = IntelCodeNames.Unknow;

            // Without a registry manager or a quick boost manager nothing is written and the
            // result is false. The parameterless constructor always leaves m_quickBoostMgr null,
            // so estimation always fails for that instance.
            if (this.m_registryKeyManager == null)
            {
                return inResult;
            }

            if (this.m_quickBoostMgr == null)
            {
                return inResult;
            }

            // Every write is inside this try block, so a failure partway leaves the earlier values
            // written and later ones stale. The method then returns false.
            try
            {
                // Intel
                // 1) Skylake is disabled
                // 2) If frequency is greater than 5GHz, the Turbo should be disabled.

                // 1) Detect and setting information.
                ProcessorInterpretor.GetManuature(out inTypeValue,
                                                  out modelId,
                                                  out inSteppingValue, 
                                                  out inModelValue);

                // The same support flag is written as the overall quick boost flag and reused
                // below as the enable flag for levels One to Three. All three levels are on or off
                // together.
                inIsSupportValue = (this.m_quickBoostMgr.IsSupported == true) ? 
                                    VAL_ENABLE_FLAG : VAL_DISABLE_FLAG;

                // This overwrites any QuickBoostEnable value that SetCurrentLevel or SetNewLevel
                // stored earlier.
                this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey,
                                                          REG_QB_ENABLE_NAME,
                                                          inIsSupportValue);

                // 2) Detect and setting original cpu frequency.
                this.m_quickBoostMgr.GetOriginalCpuFrequency(out inActualValue);
                // Frequencies are stored as text with two decimals and a GHz suffix. For example,
                // 3.6f is stored as "3.60 GHz".
                valueName = string.Format("{0:0.00} GHz", inActualValue);
                this.m_registryKeyManager.WriteStringValue(this.BaseKey, this.Subkey,
                                                           REG_ORIGINAL_FREQENCY_NAME,
                                                           valueName);

                this.m_quickBoostMgr.GetCpuFrequencyEstermation(
                    QuickBoostLevels.PowerSaving, out inActualValue);
                valueName = string.Format("{0:0.00} GHz", inActualValue);
                this.m_registryKeyManager.WriteStringValue(this.BaseKey, this.Subkey,
                                                           REG_QB_LEVELESAVING_FREQENCY_NAME,
                                                           valueName);

                // Check 2.
                if (inTypeValue == ProcessorVendors.AMD)
                {
                    this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey,
                        REG_QB_LEVELESAVING_ENABLE_NAME, VAL_DISABLE_FLAG);
                }
                else
                {
                    // On non-AMD processors, a stepping value of 0x0C or higher turns the
                    // power-saving level off. Lower values leave it on. The comparison uses the
                    // stepping out value only, not the model.
                    if (inSteppingValue >= 0x0C)
                    {
                        this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey,
                                                                  REG_QB_LEVELESAVING_ENABLE_NAME,
                                                                  VAL_DISABLE_FLAG);
                    }
                    else
                    {
                        this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey,
                                                                  REG_QB_LEVELESAVING_ENABLE_NAME,
                                                                  VAL_ENABLE_FLAG);
                    }
                }

                this.m_quickBoostMgr.GetCpuFrequencyEstermation(
                    QuickBoostLevels.Default, out inActualValue);
                valueName = string.Format("{0:0.00} GHz", inActualValue);
                this.m_registryKeyManager.WriteStringValue(this.BaseKey, this.Subkey,
                                                           REG_QB_LEVELDEFAULT_FREQENCY_NAME,
                                                           valueName);
                // The default level is always marked enabled, even when quick boost is
                // unsupported.
                this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey,
                                                          REG_QB_LEVELDEFAULT_ENABLE_NAME,
                                                          VAL_ENABLE_FLAG);

                // Check 2. After final value of frequency.
                this.m_quickBoostMgr.GetCpuFrequencyEstermation(QuickBoostLevels.One,
                                                                out inActualValue);
                valueName = string.Format("{0:0.00} GHz", inActualValue);
                this.m_registryKeyManager.WriteStringValue(this.BaseKey, this.Subkey,
                                                           REG_QB_LEVEL1_FREQENCY_NAME,
                                                           valueName);
                this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey,
                                                          REG_QB_LEVEL1_ENABLE_NAME,
                                                          inIsSupportValue);

                this.m_quickBoostMgr.GetCpuFrequencyEstermation(QuickBoostLevels.Two,
                                                                out inActualValue);
                valueName = string.Format("{0:0.00} GHz", inActualValue);
                this.m_registryKeyManager.WriteStringValue(this.BaseKey, this.Subkey,
                                                           REG_QB_LEVEL2_FREQENCY_NAME,
                                                           valueName);
                this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey,
                                                          REG_QB_LEVEL2_ENABLE_NAME,
                                                          inIsSupportValue);

                this.m_quickBoostMgr.GetCpuFrequencyEstermation(QuickBoostLevels.Three,
                                                                out inActualValue);
                valueName = string.Format("{0:0.00} GHz", inActualValue);
                this.m_registryKeyManager.WriteStringValue(this.BaseKey, this.Subkey,
                                                           REG_QB_LEVEL3_FREQENCY_NAME,
                                                           valueName);
                this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey,
                                                          REG_QB_LEVEL3_ENABLE_NAME,
                                                          inIsSupportValue);

                // 3) Updated current level value to the registry.
                inValue = (uint)this.m_quickBoostMgr.CurrentLevel;
                this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey,
                                                          REG_QB_CURRENT_LEVEL, inValue);

                // Get and check auto tune also don't support.
                ProcessorInterpretor.GetProcessorManufacturerByPreparation(out inTypeValue,
                                                                           out modelId);
                // The code-name lookup runs for every vendor. For AMD it is computed but not used.
                IntelCPUParser.ToCodeName(modelId, out intelCodeName);
                // Any vendor other than Intel or AMD falls through with inIsSupportValue
                // unchanged. That value is still the quick boost support flag, so auto-tuning
                // follows plain support for those vendors.
                switch (inTypeValue)
                {
                    case ProcessorVendors.Intel:
                        // Check clock is supported and clock value is over 5GHz also disable...
                        inIsSupportValue = (this.m_quickBoostMgr.IsSupported == true) ?
                                            VAL_ENABLE_FLAG : VAL_DISABLE_FLAG;
                        // inActualValue still holds the level Three estimate read just above, so
                        // the 5 GHz limit is checked against the highest boost level. For example,
                        // a level Three estimate of 5.10 disables auto-tuning even when quick
                        // boost is supported.
                        if ((inActualValue >= 5.0) || (intelCodeName >= IntelCodeNames.Skylake))
                        {
                            inIsSupportValue = VAL_DISABLE_FLAG;
                        }
                        break;
                    case ProcessorVendors.AMD: inIsSupportValue = VAL_DISABLE_FLAG; break;
                }               
                this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey,
                    REG_QB_AUTOTUNING_ENABLE_NAME, inIsSupportValue);

                inResult = true;
            }
            catch
            {
                inResult = false;
            }

            return inResult;
        }

        #endregion Methods - Estermation Interface

        #region Methods - Retrieve Graphics Card Interface

        /// <summary>
        /// Get the graphics card core and memory frequency for estermation the core and memory 
        /// frequency value.
        /// </summary>
        /// <param name="level">Given a quick boost level.</param>
        /// <param name="pGraphicsFrequencyText">Retrieve the graphics card core frequency.</param>
        /// <param name="pGraphicsMemoryFrequencyText">Retrieve the graphics card memory frequency.
        /// </param>
        public void GetGraphicsCardFrequency(QuickBoostLevels level,
                                             out string pGraphicsFrequencyText,
                                             out string pGraphicsMemoryFrequencyText)
        {
            QuickBoostGraphicsLevels inGraphicsSpecialLevel;

            pGraphicsFrequencyText = "0.00 MHz";
            pGraphicsMemoryFrequencyText = "0.00 MHz";

            try
            {
                // The synchronizer is created on first use and kept for later calls. Dispose
                // releases it.
                if (this.m_graphicsSynchronizer == null)
                {
                    this.m_graphicsSynchronizer = new QuickBoostGraphicsSynchronization();
                }

                // The three boost levels share the graphics Turbo setting. Default, Unknow and any
                // undefined level fall back to the graphics Default setting.
                switch (level)
                {
                    case QuickBoostLevels.PowerSaving: inGraphicsSpecialLevel = QuickBoostGraphicsLevels.PowerSaving; break;
                    case QuickBoostLevels.One:
                    case QuickBoostLevels.Two:
                    case QuickBoostLevels.Three: inGraphicsSpecialLevel = QuickBoostGraphicsLevels.Turbo; break;
                    // The Default label is listed only for clarity, because the default branch
                    // already covers it.
                    case QuickBoostLevels.Default: 
                    default: inGraphicsSpecialLevel = QuickBoostGraphicsLevels.Default; break;
                }

                this.m_graphicsSynchronizer.Read(inGraphicsSpecialLevel,
                                                 out pGraphicsFrequencyText,
                                                 out pGraphicsMemoryFrequencyText);
            }
            catch
            {
                pGraphicsFrequencyText = "0.00 MHz";
                pGraphicsMemoryFrequencyText = "0.00 MHz";
            }
        }

        #endregion Methods - Retrieve Graphics Card Interface

        #region Methods - Interface IDisposable

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        public void Dispose()
        {
            // SuppressFinalize is called although the class declares no finalizer. This keeps the
            // standard pattern in place for derived types.
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        #endregion Methods - Interface IDisposable

        #region Methods - Static Helper

        /// <summary>
        /// Gets and generate the base key and subkey, have no any exception handler for
        /// key path get.
        /// </summary>
        /// <param name="pTopLevelNode">Retrieve the topelevenode of the registry key handle for
        /// query/cerate subkey in this class.</param>
        /// <param name="pSubFolderPath">Retrieve the full path of the subkey for creating subkey</param>
        public static void GetKeyNode(out RegistryHive pTopLevelNode,
                                      out string pSubFolderPath)
        {
            // This assignment is replaced by the four-argument overload, which also sets
            // LocalMachine.
            pTopLevelNode = RegistryHive.LocalMachine;

            string norranoRootSubPath, unused;
            QuickBoostEstermation.GetKeyNode(out pTopLevelNode,
                                             out norranoRootSubPath,
                                             out unused,
                                             out pSubFolderPath);
        }

        /// <summary>
        /// Get the key node and exception handring for without exception handling.
        /// </summary>
        /// <param name="pTopLevelNode">Retrieve the topelevenode of the registry key handle for
        /// query/cerate subkey in this class.</param>
        /// <param name="pNorranoRootPath">Retrieve the norrano root subpath of the
        /// veldeno registry path</param>
        /// <param name="pProductRootPath">Retrieve the product root subpath of the
        /// veldeno registry path</param>
        /// <param name="pSubFolderPath">Retrieve the full path of the subkey for creating subkey</param>
        public static void GetKeyNode(out RegistryHive pTopLevelNode, 
                                      out string pNorranoRootPath,
                                      out string pProductRootPath,
                                      out string pSubFolderPath)
        {
            pTopLevelNode = RegistryHive.LocalMachine;

            // The key is always under HKEY_LOCAL_MACHINE. Writing there usually needs
            // administrator rights, which InitObjects relies on when creating subkeys.
            RegistryNorranoKeyPath.Get(QuickBoostEstermation.REG_SUBKEY_DEFAULT_ROOT_FOLDER,
                                        QuickBoostEstermation.REG_SUBKEY_FOLDER,
                                        true,
                                        out pNorranoRootPath,
                                        out pProductRootPath,
                                        out pSubFolderPath);
        }
        
        /// <summary>
        /// Check there is have result exist or not.
        /// </summary>
        /// <returns>Return true means the result exists, otherwise it does not.</returns>
        public static bool IsResultExist()
        {
            bool inResult = false;

            try
            {
                RegistryHive baseKey;
                string subFolderPath;

                QuickBoostEstermation.GetKeyNode(out baseKey, out subFolderPath);
                // An empty or blank path means no result, so the registry is not probed.
                if ((string.IsNullOrEmpty(subFolderPath) == true) ||
                    (string.IsNullOrWhiteSpace(subFolderPath) == true))
                {
                    return inResult;
                }

                // Generate the current registry path and subpath for 
                RegistryKeyHandle registryKeyHandler = new RegistryKeyHandle();

                // Check subkey and item is exist or not.
                if (registryKeyHandler.IsSubkeyExist(baseKey, subFolderPath) == false)
                {
                    return inResult;
                }

                // Check enable flag value name is exist or not.
                if (registryKeyHandler.IsValueNameExist(baseKey, subFolderPath,
                    REG_QB_ENABLE_NAME) == false)
                {
                    return inResult;
                }

                if (registryKeyHandler.IsValueNameExist(baseKey, subFolderPath,
                    REG_QB_CURRENT_LEVEL) == false)
                {
                    return inResult;
                }

                inResult = true;
            }
            catch
            {
                inResult = false;
            }

            return inResult;
        }

        /// <summary>
        /// Delete result exist of the old record for estermation.
        /// </summary>
        public static void DeleteResult()
        {
            try
            {
                RegistryHive baseKey;
                string subFolderPath;

                QuickBoostEstermation.GetKeyNode(out baseKey, out subFolderPath);
                if ((string.IsNullOrEmpty(subFolderPath) == true) ||
                    (string.IsNullOrWhiteSpace(subFolderPath) == true))
                {
                    return;
                }

                // Generate the current registry path and subpath for 
                RegistryKeyHandle registryKeyHandler = new RegistryKeyHandle();

                // Check subkey and item is exist or not.
                if (registryKeyHandler.IsSubkeyExist(baseKey, subFolderPath) == false)
                {
                    return;
                }

                // This removes the whole SmartBoost subkey, including flags written by
                // SetCurrentLevel and SetNewLevel, not just the estimates.
                registryKeyHandler.DeleteSubKey(baseKey, subFolderPath);
            }
            catch
            {
            }
        }

        #endregion Methods - Static Helper

        #region Methods - Common

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing">True to release managed resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The IsDisposed guard makes repeated Dispose calls harmless.
            if (this.IsDisposed == false)
            {
                if (disposing == true)
                {
                    // Dispose managed resources.
                    if (this.m_graphicsSynchronizer != null)
                    {
                        // The synchronizer is left referenced after disposal. A later
                        // GetGraphicsCardFrequency call would reuse the disposed instance because
                        // it is not null.
                        this.m_graphicsSynchronizer.Dispose();
                    }
                }

                // There are no unmanaged resources to release, but
                // if we add them, they need to be released here.
                this.IsDisposed = true;
            }
        }

        /// <summary>
        /// Given a VeldeNo Group API and Function Name for initializing all objects.
        /// End of than, this function will flush the main key status to registry.
        /// </summary>
        /// <param name="quickBoostManager">Given a quick boost manager instance.</param>
        /// <param name="productName">Given a product name for initializing all objects.</param>
        /// <param name="folderName">Given a subfolder name for initializing all objects.</param>
        private void InitObjects(IQuickBoostControl quickBoostManager,
                                 string productName, string folderName)
        {
            try
            {
                if (this.m_registryKeyManager == null)
                {
                    this.m_registryKeyManager = new RegistryKeyHandle();
                }

                // A null manager leaves any existing m_quickBoostMgr in place. On a fresh instance
                // it stays null.
                if (quickBoostManager != null)
                {
                    this.m_quickBoostMgr = quickBoostManager;
                }

                // 1) Generate full path.
                RegistryHive inBaseKey;
                string registryRootPath, registryProductRootPath, registryFullPath;

                // BaseKey and Subkey are set before any subkey is created. They are already
                // populated if creation throws below.
                inBaseKey = RegistryHive.LocalMachine;
                this.BaseKey = inBaseKey;
                this.ProductName = productName;
                RegistryNorranoKeyPath.Get(productName, folderName, true,
                                            out registryRootPath,
                                            out registryProductRootPath,
                                            out registryFullPath);
                this.Subkey = registryFullPath;

                // 2) Check exist and create in set subkey.
                if (this.m_registryKeyManager.IsSubkeyExist(inBaseKey, registryRootPath) == false)
                {
                    this.m_registryKeyManager.CreateSubKey(inBaseKey, registryRootPath);
                }
                if (this.m_registryKeyManager.IsSubkeyExist(inBaseKey, registryProductRootPath) == false)
                {
                    this.m_registryKeyManager.CreateSubKey(inBaseKey, registryProductRootPath);
                }
                if (this.m_registryKeyManager.IsSubkeyExist(inBaseKey, registryFullPath) == false)
                {
                    this.m_registryKeyManager.CreateSubKey(inBaseKey, registryFullPath);
                }
            }
            catch
            {
                // Errors from the constructor are rethrown unchanged, so an instance is never
                // returned with the subkey only partly created.
                throw;
            }
        }

        /// <summary>
        /// Given a value name for check state enable or disable.
        /// </summary>
        /// <param name="valueName">Given a value name.</param>
        /// <returns>Return true means enable, otherwise is disable.</returns>
        private bool CheckEnableState(string valueName)
        {
            bool inResult = false;
            UInt32 inValue = 0;

            if (string.IsNullOrEmpty(valueName) == true)
            {
                return inResult;
            }

            if (this.m_registryKeyManager == null)
            {
                return inResult;
            }

            if (string.IsNullOrEmpty(this.Subkey) == true)
            {
                return inResult;
            }

            // Every missing piece (manager, subkey path, key or value) yields false rather than an
            // exception. A read failure inside ReadDwordValue is not caught here.
            if (this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey) == false)
            {
                return inResult;
            }

            if (this.m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey,
                                                           valueName) == false)
            {
                return inResult;
            }

            // Retrieve information for enable/disable for check state.
            this.m_registryKeyManager.ReadDwordValue(this.BaseKey, this.Subkey,
                                                     valueName, out inValue);
            // Only the exact value 1 counts as enabled. 0, 2 or any other number reads as
            // disabled.
            inResult = (inValue == QuickBoostEstermation.VAL_ENABLE_FLAG) ? true : false;

            return inResult;
        }

        /// <summary>
        /// Given a value name for retrieving the string type information.
        /// </summary>
        /// <param name="valueName">Given a value name for retrieve information.</param>
        /// <param name="pNewString">Retrieve the string type information.</param>
        /// <returns>Return true means successfully, otherwise is failed.</returns>
        private bool RetrieveString(string valueName, out string pNewString)
        {
            bool inResult = false;
            pNewString = string.Empty;

            if (string.IsNullOrEmpty(valueName) == true)
            {
                return inResult;
            }

            if (this.m_registryKeyManager == null)
            {
                return inResult;
            }

            if (string.IsNullOrEmpty(this.Subkey) == true)
            {
                return inResult;
            }

            if (this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey) == false)
            {
                return inResult;
            }

            if (this.m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey,
                                                           valueName) == false)
            {
                return inResult;
            }

            // Retrieve information for enable/disable for check state.
            this.m_registryKeyManager.ReadStringValue(this.BaseKey, this.Subkey,
                                                      valueName, out pNewString);
            // True is set once the value exists, whatever ReadStringValue itself produced.
            inResult = true;

            return inResult;
        }

        /// <summary>
        /// Given a value name for retrieving unsigned integer type information.
        /// </summary>
        /// <param name="valueName">Given a value name.</param>
        /// <param name="pNewValue">Retrieve the unsigned integer type information.</param>
        /// <returns>Return true means successfully, otherwise is failed.</returns>
        private bool RetrieveValue(string valueName, out UInt32 pNewValue)
        {
            bool inResult = false;
            pNewValue = 0;

            if (string.IsNullOrEmpty(valueName) == true)
            {
                return inResult;
            }

            if (this.m_registryKeyManager == null)
            {
                return inResult;
            }

            if (string.IsNullOrEmpty(this.Subkey) == true)
            {
                return inResult;
            }

            if (this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey) == false)
            {
                return inResult;
            }

            if (this.m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey,
                                                           valueName) == false)
            {
                return inResult;
            }

            // Retrieve information for enable/disable for check state.
            this.m_registryKeyManager.ReadDwordValue(this.BaseKey, this.Subkey,
                                                     valueName, out pNewValue);
            // A missing value leaves pNewValue at 0 and returns false. Callers in this class
            // ignore the return value and act on the 0.
            inResult = true;

            return inResult;
        }

        #endregion Methods - Common
    }
}
