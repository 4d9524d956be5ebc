/*
 * Provides the shared base for every quick boost implementation. On construction it asks
 * QuickBoostEstermation for a registry hive and three subkey paths, keeps the hive and the full
 * path, and makes sure all three keys exist through a RegistryKeyHandle that derived classes
 * reuse. Derived classes supply level reading, level writing and frequency estimates through the
 * abstract methods, and can read XMP mode and memory speed through RetrieveXMPInfos. The two
 * config classes hold clock, ratio and memory values for Intel and AMD as plain settable
 * properties.
 */
namespace Norrano.VeldeNo.Overclock.QuickBoost
{
    using Common.Overclock.QuickBoost;
    using Memory;
    using Microsoft.Win32;
    using WinRegistry;

    internal class IntelQuickBoostDataConfig
    {
        public uint BCLK { get; set; }

        public uint Ratio { get; set; }

        public uint SmallCoreRatio { get; set; }

        public uint DDR { get; set; }

        public uint GFX { get; set; }

        public bool XMPStatus { get; set; }
    }

    internal class AmdQuickBoostDataConfig
    {
        public uint BCLK { get; set; }

        public uint DDR { get; set; }

        public uint DDR_1 { get; set; }

        public uint DDR_2 { get; set; }

        public uint PStateRatio { get; set; }

        public uint CPBRatio { get; set; }

        public uint CPBStatus { get; set; }
    }

    abstract class QuickBoostBase
    {
        #region - Constant -
        private const string REG_SUBKEY_DEFAULT_ROOT_FOLDER = @"VeldeNo";
        private const string REG_SUBKEY_FOLDER = @"SmartBoost";
        protected const string REG_QB_ENABLE_NAME = @"QuickBoostEnable";
        protected const string REG_QB_CURRENT_LEVEL = @"QBCurrentLevel";
        protected const string REG_QB_NEW_LEVEL = @"QBNewLevel";
        protected const int VAL_IDX_OC_UNKNOW_PROFILE = 0;
        #endregion

        #region - Members -
        /// <summary>
        /// Created in the constructor before any subkey check; protected so derived classes work
        /// through the same handle.
        /// </summary>
        protected RegistryKeyHandle m_registryKeyManager;
        #endregion

        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        public QuickBoostBase()
        {
            // Both flags start false; only derived classes can change them, through the protected
            // setters.
            Unlocked = false;
            IsSupport = false;

            RegistryHive baseKey;
            string subKey, subKey2, fullSubKey;
            
            QuickBoostEstermation.GetKeyNode(out baseKey, out subKey, out subKey2, out fullSubKey);

            // ProductName is the fixed root folder name, not read from the registry; Subkey keeps
            // only the full path, while the two shorter paths serve just the existence checks
            // below.
            ProductName = REG_SUBKEY_DEFAULT_ROOT_FOLDER;
            BaseKey = baseKey;
            Subkey = fullSubKey;

            m_registryKeyManager = new RegistryKeyHandle();
            // Each of the three paths is created only when IsSubkeyExist reports it missing,
            // checked in the order subKey, subKey2, fullSubKey.
            if (!m_registryKeyManager.IsSubkeyExist(BaseKey, subKey))
            {
                m_registryKeyManager.CreateSubKey(BaseKey, subKey);
            }

            if (!m_registryKeyManager.IsSubkeyExist(BaseKey, subKey2))
            {
                m_registryKeyManager.CreateSubKey(BaseKey, subKey2);
            }

            if (!m_registryKeyManager.IsSubkeyExist(BaseKey, fullSubKey))
            {
                m_registryKeyManager.CreateSubKey(BaseKey, fullSubKey);
            }
        }

        #region - Methods -
        public string ProductName { get; protected set; }
        
        /// <summary>
        /// Gets base key.
        /// </summary>
        public RegistryHive BaseKey { get; protected set; }

        /// <summary>
        /// Gets subkey.
        /// </summary>
        public string Subkey { get; protected set; }

        /// <summary>
        /// Gets unlocked status.
        /// </summary>
        public bool Unlocked { get; protected set; }        

        /// <summary>
        /// Gets support status.
        /// </summary>
        /// <description>Is API support status.</description>
        public bool IsSupport { get; protected set; }
        #endregion
        /// <summary>
        /// Not assigned in the constructor, so it reads false unless a derived class sets it.
        /// </summary>
        public bool IsECOSupport { get; protected set; }

        #region - Abstract Methods -
        public abstract void SetLevel(QuickBoostLevels newLevel);

        public abstract void GetLevel(out QuickBoostLevels pLevel);
        public abstract void GetCpuFrequencyEstermation(QuickBoostLevels level, out float pFrequency);
        public abstract void GetOriginalCpuFrequency(out float pFrequency);
        /// <summary>
        /// Sets the specified level without reboot.
        /// </summary>
        /// <param name="newLevel">The new level.</param>
        public abstract void SetLevel_RealTime(QuickBoostLevels newLevel);
        #endregion

        /// <summary>
        /// Builds a new ExtremeMemoryProfile on each call and hands its two outputs straight back
        /// to the caller.
        /// </summary>
        protected void RetrieveXMPInfos(out int pXmpMode, out int pMemorySpeed)
        {
            ExtremeMemoryProfile memoryManager = new ExtremeMemoryProfile();
            memoryManager.GetInfo(out pXmpMode, out pMemorySpeed);
        }
    }
}
