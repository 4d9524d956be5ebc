/*
 * Stores and reads liquid-cooling flow indicator settings as values under one registry subkey in
 * the LocalMachine hive. The constructors resolve the subkey path once through InitObjects and
 * create missing levels of it. Every public accessor then goes through the private
 * WriteValue/ReadValue pairs, which recheck that the subkey exists before each access. Flags and
 * fan speed limits are stored as DWORDs, while the flow factor and growth rate are stored as en-US
 * formatted strings and parsed back into doubles. Read methods fall back to fixed defaults when a
 * value is absent or unreadable, and the auto detection flag is kept separately per CPU vendor.
 */
namespace Norrano.EnvironmentControl.Common.CoolingDevice.Liquid.Preferences
{
    public class FlowIndicatorPreferences
    {
        /// <summary>
        /// Subfolder name handed to RegistryNorranoKeyPath.Get whenever a constructor is not given
        /// one.
        /// </summary>
        private const string REG_SUBKEY_DEFAULT_ROOT_SUBFOLDER = "LiquidCooling\\FlowIndicator";
        private const string REG_NAME_AUTO_DETECTION = "AutoDetectionFlag";
        /// <summary>
        /// Intel and AMD auto detection flags are separate values; the vendor switches below map
        /// Unknow and any unlisted vendor to the Intel one.
        /// </summary>
        private const string REG_NAME_AUTO_DETECTION_INTEL = "AutoDetectionIntelFlag";
        private const string REG_NAME_AUTO_DETECTION_AMD = "AutoDetectionAmdFlag";
        private const string REG_NAME_FLOW_INDICATOR = "FlowIndicatorFlag";
        private const string REG_NAME_FLOW_FACTOR = "FlowFactor";
        private const string REG_NAME_FAN_SPEED_LOWER_LIMIT = "FanSpeedLowerLimitValue";
        private const string REG_NAME_FAN_SPEED_UPPER_LIMIT = "FanSpeedUpperLimitValue";
        private const string REG_NAME_FAN_CONTROL_REQUIRE_PERCENTAGE_OF_GROWTH_RATE = "FanControlRequirePercentageOfGrowthRate";
        /// <summary>
        /// Flags are stored as DWORDs, and readers treat only exactly 1 as enabled, so any other
        /// stored number reads as disabled.
        /// </summary>
        private const uint VAL_DISABLE_FLAG = 0;
        private const uint VAL_ENABLE_FLAG = 1;

        /// <summary>
        /// Created in InitObjects and used by every registry access; the private helpers return
        /// false instead of throwing when it is null.
        /// </summary>
        private Norrano.WinRegistry.RegistryKeyHandle m_registryKeyManager;

        /// <summary>
        /// Uses the SIV profile's RootFolder as the product name, so all instances built this way
        /// resolve the same subkey.
        /// </summary>
        public FlowIndicatorPreferences()
            : this(Norrano.SIV.Profile.SIVProfileText.Instance.RootFolder,
            REG_SUBKEY_DEFAULT_ROOT_SUBFOLDER)
        {
        }

        public FlowIndicatorPreferences(string productName)
            : this(productName,
            REG_SUBKEY_DEFAULT_ROOT_SUBFOLDER)
        {
        }

        public FlowIndicatorPreferences(string productName,
            string subfolderName)
        {
            // The result of InitObjects is discarded and its exceptions are swallowed, so
            // construction succeeds even when the subkey cannot be created; later reads and writes
            // then fail through their IsSubkeyExist checks.
            this.InitObjects(productName,
                subfolderName);
        }

        public string ProductName
        {
            get;
            protected set;
        }

        /// <summary>
        /// Set to LocalMachine by InitObjects; the DWORD helpers pass this property while the
        /// string helpers name LocalMachine directly, so both address the same hive.
        /// </summary>
        public Microsoft.Win32.RegistryHive BaseKey
        {
            get;
            protected set;
        }

        public string Subkey
        {
            get;
            protected set;
        }

        /// <summary>
        /// Detects the CPU vendor on every call and stores the flag under that vendor's value name;
        /// the second output of the vendor query is not used.
        /// </summary>
        public bool EnableAutoDetection(bool bEnableFlag)
        {
            bool isWriteValueBaseBaseRegistrySuccessful = false;

            Norrano.Processor.ProcessorVendors processorVendor = Norrano.Processor.ProcessorVendors.Intel;
            uint maximumExtendedCpuidInput = 0;
            Norrano.Processor.ProcessorInterpretor.GetProcessorManufacturerByPreparation(out processorVendor, out maximumExtendedCpuidInput);

            isWriteValueBaseBaseRegistrySuccessful = this.EnableAutoDetection(bEnableFlag,
                processorVendor);

            return isWriteValueBaseBaseRegistrySuccessful;
        }

        public bool EnableAutoDetection(bool bEnableFlag,
            Norrano.Processor.ProcessorVendors cpuVendor)
        {
            bool isWriteValueBaseBaseRegistrySuccessful = false;

            string targetValueName = string.Empty;
            uint newValue = 0;
            // Example: Amd writes AutoDetectionAmdFlag, while Intel, Unknow or any other vendor
            // write AutoDetectionIntelFlag, so those vendors share one setting.
            switch (cpuVendor)
            {
                case Norrano.Processor.ProcessorVendors.Amd:
                    targetValueName = REG_NAME_AUTO_DETECTION_AMD;
                    break;
                case Norrano.Processor.ProcessorVendors.Intel:
                case Norrano.Processor.ProcessorVendors.Unknow:
                default:
                    targetValueName = REG_NAME_AUTO_DETECTION_INTEL;
                    break;
            }

            newValue = bEnableFlag ? VAL_ENABLE_FLAG : VAL_DISABLE_FLAG;
            isWriteValueBaseBaseRegistrySuccessful = this.WriteValue(targetValueName,
                newValue);

            return isWriteValueBaseBaseRegistrySuccessful;
        }

        /// <summary>
        /// Repeats the CPU vendor query on each call, including each call made from IsEnable.
        /// </summary>
        public bool IsEnableAutoDetection()
        {
            bool isWriteValueBaseBaseRegistrySuccessful = false;

            Norrano.Processor.ProcessorVendors processorVendor = Norrano.Processor.ProcessorVendors.Intel;
            uint maximumExtendedCpuidInput = 0;
            Norrano.Processor.ProcessorInterpretor.GetProcessorManufacturerByPreparation(out processorVendor, out maximumExtendedCpuidInput);

            isWriteValueBaseBaseRegistrySuccessful = this.IsEnableAutoDetection(processorVendor);

            return isWriteValueBaseBaseRegistrySuccessful;
        }

        public bool IsEnableAutoDetection(Norrano.Processor.ProcessorVendors cpuVendor)
        {
            string targetValueName = string.Empty;
            uint currentValue = 0;
            bool isEnableCoolingDevice = false;
            switch (cpuVendor)
            {
                case Norrano.Processor.ProcessorVendors.Amd:
                    targetValueName = REG_NAME_AUTO_DETECTION_AMD;
                    break;
                case Norrano.Processor.ProcessorVendors.Intel:
                case Norrano.Processor.ProcessorVendors.Unknow:
                default:
                    targetValueName = REG_NAME_AUTO_DETECTION_INTEL;
                    break;
            }

            // A missing value or failed read leaves the result false, so auto detection counts as
            // off until a flag of 1 is written for this vendor.
            if(this.ReadValue(targetValueName,
                out currentValue))
            {
                isEnableCoolingDevice = (currentValue == VAL_ENABLE_FLAG);
            }

            return isEnableCoolingDevice;
        }

        public bool Enable(bool bEnableFlag)
        {
            bool isWriteValueBaseBaseRegistrySuccessful = false;

            uint newValue = 0;
            newValue = bEnableFlag ? VAL_ENABLE_FLAG : VAL_DISABLE_FLAG;
            isWriteValueBaseBaseRegistrySuccessful = this.WriteValue(REG_NAME_FLOW_INDICATOR, 
                newValue);

            return isWriteValueBaseBaseRegistrySuccessful;
        }

        /// <summary>
        /// Reports enabled only when both the current vendor's auto detection flag and
        /// FlowIndicatorFlag are 1; with auto detection off, FlowIndicatorFlag is never read.
        /// </summary>
        public bool IsEnable()
        {
            uint currentValue = 0;
            bool isEnableCoolingDevice = false;

            if (!this.IsEnableAutoDetection())
            {
                return isEnableCoolingDevice;
            }

            if (this.ReadValue(REG_NAME_FLOW_INDICATOR,
                out currentValue))
            {
                isEnableCoolingDevice = (currentValue == VAL_ENABLE_FLAG);
            }

            return isEnableCoolingDevice;
        }

        /// <summary>
        /// Stored as a string so the fractional part survives; see WriteValue(string, double) for
        /// the text format.
        /// </summary>
        public bool WriteFlowFactor(double newFlowFactor)
        {
            bool isWriteValueSuccessful = false;

            isWriteValueSuccessful = this.WriteValue(REG_NAME_FLOW_FACTOR, 
                newFlowFactor);
            return isWriteValueSuccessful;
        }

        public void ReadFlowFactor(out double pCurrentFlowFactor)
        {
            // The fallback applies whenever ReadValue returns false, which covers a missing
            // subkey, a missing value and text that does not parse.
            if (!this.ReadValue(REG_NAME_FLOW_FACTOR,
                out pCurrentFlowFactor))
            {
                pCurrentFlowFactor = 0.0118;//預設值
            }
        }

        /// <summary>
        /// The guards repeat checks that WriteValue also makes, so an unusable subkey fails before
        /// either limit is touched. The lower limit is written first; if it fails the upper is not
        /// attempted, and if the upper fails the lower stays written.
        /// </summary>
        public bool WriteFanSpeedLimitValue(int newFanSpeedLowerLimitValue,
            int newFanSpeedUpperLimitValue)
        {
            bool isWriteValueSuccessful = false;
            uint targetValue = 0;

            if (string.IsNullOrEmpty(this.Subkey) || string.IsNullOrWhiteSpace(this.Subkey))
            {
                return isWriteValueSuccessful;
            }

            if (this.m_registryKeyManager == null)
            {
                return isWriteValueSuccessful;
            }

            if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey))
            {
                return isWriteValueSuccessful;
            }

            // Convert.ToUInt32 throws OverflowException for a negative limit and nothing here
            // catches it, so callers must pass values of zero or more.
            targetValue = System.Convert.ToUInt32(newFanSpeedLowerLimitValue);
            isWriteValueSuccessful = this.WriteValue(REG_NAME_FAN_SPEED_LOWER_LIMIT,
                targetValue
                );
            if (!isWriteValueSuccessful)
            {
                return isWriteValueSuccessful;
            }

            targetValue = System.Convert.ToUInt32(newFanSpeedUpperLimitValue);
            isWriteValueSuccessful = this.WriteValue(REG_NAME_FAN_SPEED_UPPER_LIMIT,
                targetValue
                );

            return isWriteValueSuccessful;
        }

        public void ReadFanSpeedLimitValue(out int pCurrentFanSpeedLowerLimitValue,
            out int pCurrentFanSpeedUpperLimitValue)
        {
            bool isReadValueSuccessful = false;
            uint currentValue = 0;

            // Both outputs stay 0 when the subkey is unusable, whereas an existing subkey with a
            // value missing yields the defaults 100 and 400 instead.
            pCurrentFanSpeedLowerLimitValue = 0;
            pCurrentFanSpeedUpperLimitValue = 0;

            if (string.IsNullOrEmpty(this.Subkey) || string.IsNullOrWhiteSpace(this.Subkey))
            {
                return;
            }

            if (this.m_registryKeyManager == null)
            {
                return;
            }

            if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey))
            {
                return;
            }

            isReadValueSuccessful = this.ReadValue(REG_NAME_FAN_SPEED_LOWER_LIMIT,
                out currentValue
                );
            // Convert.ToInt32 throws OverflowException if a stored DWORD exceeds int.MaxValue.
            pCurrentFanSpeedLowerLimitValue = System.Convert.ToInt32(isReadValueSuccessful ? currentValue : 100u);

            isReadValueSuccessful = this.ReadValue(REG_NAME_FAN_SPEED_UPPER_LIMIT,
                out currentValue
                );
            pCurrentFanSpeedUpperLimitValue = System.Convert.ToInt32(isReadValueSuccessful ? currentValue : 400u);

            return;
        }

        public bool WriteFanControlRequirePercentageOfGrowthRate(double newRequirePercentageOfGrowthRate)
        {
            bool isWriteValueSuccessful = false;

            isWriteValueSuccessful = this.WriteValue(REG_NAME_FAN_CONTROL_REQUIRE_PERCENTAGE_OF_GROWTH_RATE, newRequirePercentageOfGrowthRate);
            return isWriteValueSuccessful;
        }

        public void ReadFanControlRequirePercentageOfGrowthRate(out double pCurrentRequirePercentageOfGrowthRate)
        {
            // Falls back under the same conditions as ReadFlowFactor.
            if (!this.ReadValue(REG_NAME_FAN_CONTROL_REQUIRE_PERCENTAGE_OF_GROWTH_RATE,
                out pCurrentRequirePercentageOfGrowthRate))
            {
                pCurrentRequirePercentageOfGrowthRate = 0.2;//預設值
            }
        }

        /// <summary>
        /// Resolves the product's subkey path, then walks the entries produced by ToPathList and
        /// creates each one that is missing. Returns whether the final subkey exists, and any
        /// exception makes it false.
        /// </summary>
        private bool InitObjects(string productName, 
            string subfolderName)
        {
            bool isExist = false;

            string subkeyPath = string.Empty;
            System.Collections.Generic.List<string> registryKeys = null;

            try
            {
                if (this.m_registryKeyManager == null)
                {
                    this.m_registryKeyManager = new Norrano.WinRegistry.RegistryKeyHandle();
                }

                this.BaseKey = Microsoft.Win32.RegistryHive.LocalMachine;

                this.ProductName = productName;
                subkeyPath = Norrano.WinRegistry.RegistryNorranoKeyPath.Get(productName,
                    true,
                    subfolderName);
                this.Subkey = subkeyPath;

                registryKeys = new System.Collections.Generic.List<string>();
                Norrano.WinRegistry.RegistryNorranoKeyPath.ToPathList(
                    subkeyPath,
                    ref registryKeys);

                foreach (string path in registryKeys)
                {
                    if (string.IsNullOrEmpty(path) || string.IsNullOrWhiteSpace(path))
                    {
                        continue;
                    }

                    // Entries without a backslash are skipped and never created here, so only
                    // entries that contain a separator are ensured to exist.
                    if (path.IndexOf("\\", System.StringComparison.InvariantCultureIgnoreCase) == -1)
                    {
                        continue;
                    }

                    // Existing keys are left alone, so constructing another instance for the same
                    // path creates nothing new.
                    if (this.m_registryKeyManager.IsSubkeyExist(
                        Microsoft.Win32.RegistryHive.LocalMachine,
                        path))
                    {
                        continue;
                    }

                    this.m_registryKeyManager.CreateSubKey(
                        Microsoft.Win32.RegistryHive.LocalMachine,
                        path);
                }

                isExist = this.m_registryKeyManager.IsSubkeyExist(
                        Microsoft.Win32.RegistryHive.LocalMachine,
                        subkeyPath);
            }
            catch
            {
                isExist = false;
            }

            return isExist;
        }

        /// <summary>
        /// Writes a DWORD only after checking the value name, subkey path, handle and key
        /// existence; any failure, including an exception from the handle, yields false.
        /// </summary>
        private bool WriteValue(string targetValueName,
            uint newValue)
        {
            bool isWriteValueSuccessful = false;

            if (string.IsNullOrEmpty(targetValueName) || string.IsNullOrWhiteSpace(targetValueName))
            {
                return isWriteValueSuccessful;
            }

            if (string.IsNullOrEmpty(this.Subkey) || string.IsNullOrWhiteSpace(this.Subkey))
            {
                return isWriteValueSuccessful;
            }

            if (this.m_registryKeyManager == null)
            {
                return isWriteValueSuccessful;
            }

            if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey))
            {
                return isWriteValueSuccessful;
            }

            try
            {
                this.m_registryKeyManager.WriteDwordValue(
                    this.BaseKey,
                    this.Subkey,
                    targetValueName,
                    newValue);
                isWriteValueSuccessful = true;
            }
            catch
            {
                isWriteValueSuccessful = false;
            }

            return isWriteValueSuccessful;
        }

        /// <summary>
        /// Also checks that the value name exists before reading, so a missing value returns false
        /// with 0 without raising an exception; callers use that false to choose their defaults.
        /// </summary>
        private bool ReadValue(string targetValueName,
            out uint pCurrentValue)
        {
            bool isReadValueSuccessful = false;

            uint currentValue = 0;
            pCurrentValue = 0;

            if (string.IsNullOrEmpty(targetValueName) || string.IsNullOrWhiteSpace(targetValueName))
            {
                return isReadValueSuccessful;
            }

            if (string.IsNullOrEmpty(this.Subkey) || string.IsNullOrWhiteSpace(this.Subkey))
            {
                return isReadValueSuccessful;
            }

            if (this.m_registryKeyManager == null)
            {
                return isReadValueSuccessful;
            }

            if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey))
            {
                return isReadValueSuccessful;
            }

            if (!this.m_registryKeyManager.IsValueNameExist(this.BaseKey, 
                this.Subkey, 
                targetValueName))
            {
                return isReadValueSuccessful;
            }

            try
            {
                this.m_registryKeyManager.ReadDwordValue(
                    this.BaseKey,
                    this.Subkey,
                    targetValueName,
                    out currentValue);
                pCurrentValue = currentValue;
                isReadValueSuccessful = true;
            }
            catch
            {
                pCurrentValue = 0;
                isReadValueSuccessful = false;
            }

            return isReadValueSuccessful;
        }

        /// <summary>
        /// Stores the double as registry text after the same checks as the DWORD writer, run in a
        /// different order.
        /// </summary>
        private bool WriteValue(string targetValueName, 
            double newValue)
        {
            bool isWriteValueSuccessful = false;
            string newValueName = string.Empty;
            string newValueData = string.Empty;
            
            if (this.m_registryKeyManager == null)
            {
                return isWriteValueSuccessful;
            }

            if (string.IsNullOrEmpty(this.Subkey) || string.IsNullOrWhiteSpace(this.Subkey))
            {
                return isWriteValueSuccessful;
            }

            if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey))
            {
                return isWriteValueSuccessful;
            }

            if (string.IsNullOrEmpty(targetValueName) || string.IsNullOrWhiteSpace(targetValueName))
            {
                return isWriteValueSuccessful;
            }

            newValueName = targetValueName;

            try
            {
                // The en-US culture fixes the decimal separator as a period regardless of the
                // machine culture, e.g. 0.0118 is stored as the text 0.0118 even where the local
                // culture uses a comma.
                newValueData = string.Format(new System.Globalization.CultureInfo("en-US"), "{0}", newValue);
                this.m_registryKeyManager.WriteStringValue(Microsoft.Win32.RegistryHive.LocalMachine,
                    this.Subkey, 
                    newValueName, 
                    newValueData);
                isWriteValueSuccessful = true;
            }
            catch
            {
                isWriteValueSuccessful = false;
            }

            return isWriteValueSuccessful;
        }

        private bool ReadValue(string targetValueName, 
            out double pCurrentValue)
        {
            bool isReadValueSuccessful = false;
            string targetValueNmae = string.Empty;
            string currentValue = string.Empty;
            System.Globalization.CultureInfo usCulture = null;
            // Only AllowDecimalPoint is set, so text with a sign, exponent, thousands separator or
            // surrounding spaces fails to parse and the method returns false with 0. Example: 0.2
            // parses, -0.2 does not.
            System.Globalization.NumberStyles numberStylesValue = System.Globalization.NumberStyles.AllowDecimalPoint;
            double numberValue = 0.0f;

            pCurrentValue = 0;

            if (this.m_registryKeyManager == null)
            {
                return isReadValueSuccessful;
            }

            if (string.IsNullOrEmpty(this.Subkey) || string.IsNullOrWhiteSpace(this.Subkey))
            {
                return isReadValueSuccessful;
            }

            if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey))
            {
                return isReadValueSuccessful;
            }

            if (!this.m_registryKeyManager.IsValueNameExist(this.BaseKey,
                this.Subkey,
                targetValueName))
            {
                return isReadValueSuccessful;
            }

            if (string.IsNullOrEmpty(targetValueName) || string.IsNullOrWhiteSpace(targetValueName))
            {
                return isReadValueSuccessful;
            }

            targetValueNmae = targetValueName;

            try
            {
                // Parsing with en-US mirrors the writer, so a period-separated value reads back
                // the same on any machine culture.
                usCulture = new System.Globalization.CultureInfo("en-us");

                this.m_registryKeyManager.ReadStringValue(Microsoft.Win32.RegistryHive.LocalMachine,
                    this.Subkey, 
                    targetValueNmae, 
                    out currentValue);

                // A failed parse raises no exception, so it reaches the return with false and 0
                // without passing through the catch block.
                if(double.TryParse(currentValue, numberStylesValue, usCulture, out numberValue))
                {
                    pCurrentValue = numberValue;
                    isReadValueSuccessful = true;
                }                
            }
            catch
            {
                pCurrentValue = 0.00;
                isReadValueSuccessful = false;
            }

            return isReadValueSuccessful;
        }
    }
}
