using Norrano.WinRegistry;
using Microsoft.Win32;
using System;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan
{
    /// <summary>
    /// Stores fan, fan control, temperature and voltage input counts as DWORD values under
    /// HKEY_LOCAL_MACHINE, so later runs can read the counts instead of probing hardware again.
    /// </summary>
    internal class FanRelatedWinRegistry
    {
        #region CONSTANCES
        const string REG_SUBKEY_DEFAULT_ROOT_FOLDER = "ThermalConsole";
        
        const string REG_SUBKEY_FOLDER = "SIO";
        const string REG_FAN_COUNT_NAME = "FanCount";
        const string REG_FAN_CONTROL_COUNT_NAME = "FanControlCount";
        const string REG_TEMPERATURE_INPUT_COUNT_NAME = "TemperatureInputCount";
        const string REG_VOLTAGE_INPUT_COUNT_NAME = "VoltageInputCount";

        #endregion

        #region MEMBERS

        private RegistryKeyHandle m_registryKeyManager;
        #endregion

        public FanRelatedWinRegistry()
        {
            // The default constructor always uses "ThermalConsole" as the product folder; no other
            // folder can be chosen through this class.
            this.InitObjects(REG_SUBKEY_DEFAULT_ROOT_FOLDER);
        }

        /// <summary>
        /// Get or protected Whether Data exist in the table
        /// </summary>
        public bool DataExist { get; protected set; }

        /// <summary>
        /// Get or protected ProductName
        /// </summary>
        public String ProductName { get; protected set; }

        /// <summary>
        /// Get or protected BaseKey
        /// </summary>
        public RegistryHive BaseKey { get; protected set; }

        /// <summary>
        /// Get or protected Subkey
        /// </summary>
        public string Subkey { get; protected set; }

        /// <summary>
        /// Write temperature sensor input total count into registry
        /// </summary>
        /// <param name="temperatureInputCount">IN - temperature input count</param>
        /// <exception cref="Exception">catch any exception and throw</exception>
        public void WriteTemperatureInputCount(int temperatureInputCount)
        {
            // DataExist becomes true only after InitObjects has created every key, so a write
            // never goes to a partly built key path.
            if (!this.DataExist)
            {
                return;
            }

            if (this.m_registryKeyManager == null)
            {
                return;
            }

            // Convert.ToUInt32 throws OverflowException for a negative count, so callers must pass
            // zero or more.
            this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, FanRelatedWinRegistry.REG_TEMPERATURE_INPUT_COUNT_NAME, Convert.ToUInt32(temperatureInputCount));
        }

        /// <summary>
        /// Read temperature sensor input total count from registry
        /// </summary>
        /// <param name="pTemperatureInputCount">IN - pTemperatureInputCount</param>
        /// <exception cref="Exception">catch any exception and throw</exception>
        public void ReadTemperatureInputCount(ref int pTemperatureInputCount)
        {
            UInt32 numTemperatureInputCount = 0U;

            // The out value is zeroed first, so every early return reports a count of zero, the
            // same as a freshly seeded value.
            pTemperatureInputCount = 0;

            if (!this.DataExist)
            {
                return;
            }

            if (this.m_registryKeyManager == null)
            {
                return;
            }

            this.m_registryKeyManager.ReadDwordValue(this.BaseKey, this.Subkey, FanRelatedWinRegistry.REG_TEMPERATURE_INPUT_COUNT_NAME, out numTemperatureInputCount);
            // A stored DWORD above Int32.MaxValue makes Convert.ToInt32 throw instead of wrapping
            // to a negative count.
            pTemperatureInputCount = Convert.ToInt32(numTemperatureInputCount);
        }

        /// <summary>
        /// Write fan input total count into registry
        /// </summary>
        /// <param name="fanCount">IN - fan count</param>
        /// <exception cref="Exception">catch any exception and throw</exception>
        public void WriteFanCount(int fanCount)
        {
            if (!this.DataExist)
            {
                return;
            }

            if (this.m_registryKeyManager == null)
            {
                return;
            }

            this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, FanRelatedWinRegistry.REG_FAN_COUNT_NAME, Convert.ToUInt32(fanCount));
        }
        
        /// <summary>
        /// Read fan input total count from registry
        /// </summary>
        /// <param name="pFanCount">IN - pFanCount</param>
        /// <exception cref="Exception">catch any exception and throw</exception>
        public void ReadFanCount(ref int pFanCount)
        {
            UInt32 numFanCount = 0U;

            pFanCount = 0;

            if (!this.DataExist)
            {
                return;
            }

            if (this.m_registryKeyManager == null)
            {
                return;
            }

            this.m_registryKeyManager.ReadDwordValue(this.BaseKey, this.Subkey, FanRelatedWinRegistry.REG_FAN_COUNT_NAME, out numFanCount);
            // Same conversion rule as the other readers: a value above Int32.MaxValue throws
            // OverflowException.
            pFanCount = Convert.ToInt32(numFanCount);
        }

        /// <summary>
        /// Write fan control total count into registry
        /// </summary>
        /// <param name="fanControlCount">IN - fan control count</param>
        /// <exception cref="Exception">catch any exception and throw</exception>
        public void WriteFanControlCount(int fanControlCount)
        {
            if (!this.DataExist)
            {
                return;
            }

            if (this.m_registryKeyManager == null)
            {
                return;
            }

            // FanControlCount is not seeded by InitObjects, so reading it before this first write
            // depends on how ReadDwordValue treats a missing value name.
            this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, FanRelatedWinRegistry.REG_FAN_CONTROL_COUNT_NAME, Convert.ToUInt32(fanControlCount));
        }

        /// <summary>
        /// Read fan control input total count from registry
        /// </summary>
        /// <param name="pFanControlCount">IN - pFanControlCount</param>
        /// <exception cref="Exception">catch any exception and throw</exception>
        public void ReadFanControlCount(ref int pFanControlCount)
        {
            UInt32 numFanCount = 0U;

            pFanControlCount = 0;

            if (!this.DataExist)
            {
                return;
            }

            if (this.m_registryKeyManager == null)
            {
                return;
            }

            this.m_registryKeyManager.ReadDwordValue(this.BaseKey, this.Subkey, FanRelatedWinRegistry.REG_FAN_CONTROL_COUNT_NAME, out numFanCount);
            // A stored value above Int32.MaxValue throws here rather than returning a negative
            // count.
            pFanControlCount = Convert.ToInt32(numFanCount);
        }
        
        /// <summary>
        /// Write voltage input total count into registry
        /// </summary>
        /// <param name="voltageInputCount">IN - voltage input count</param>
        /// <exception cref="Exception">catch any exception and throw</exception>
        public void WriteVoltageInputCount(int voltageInputCount)
        {
            if (!this.DataExist)
            {
                return;
            }

            if (this.m_registryKeyManager == null)
            {
                return;
            }

            this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, FanRelatedWinRegistry.REG_VOLTAGE_INPUT_COUNT_NAME, Convert.ToUInt32(voltageInputCount));
        }

        /// <summary>
        /// Read voltage sensor input total count from registry
        /// </summary>
        /// <param name="pVoltageInputCount">IN - pVoltageInputCount</param>
        /// <exception cref="Exception">catch any exception and throw</exception>
        public void ReadVoltageInputCount(ref int pVoltageInputCount)
        {
            UInt32 numVoltageInputCount = 0U;

            pVoltageInputCount = 0;

            if (!this.DataExist)
            {
                return;
            }

            if (this.m_registryKeyManager == null)
            {
                return;
            }

            this.m_registryKeyManager.ReadDwordValue(this.BaseKey, this.Subkey, FanRelatedWinRegistry.REG_VOLTAGE_INPUT_COUNT_NAME, out numVoltageInputCount);
            pVoltageInputCount = Convert.ToInt32(numVoltageInputCount);
        }

        /// <summary>
        /// Builds the key path one level at a time, parent before child, then seeds missing count
        /// values with zero so readers find every name but FanControlCount.
        /// </summary>
        private void InitObjects(string productName)
        {
            try
            {
                if (this.m_registryKeyManager == null)
                {
                    this.m_registryKeyManager = new RegistryKeyHandle();
                }

                // DataExist is cleared before the work begins, so an exception part way through
                // leaves it false and turns every read and write into a no-op.
                this.DataExist = false;
                this.ProductName = productName;
                this.BaseKey = RegistryHive.LocalMachine;
                String subKey_HtkFolder;
                String subKey_NorranoFolder;
                String subKey_ConditionFolder;

                // REG_SUBKEY_FOLDER is passed so the condition folder ends in the "SIO" subfolder,
                // and Subkey is taken from that last out value.
                RegistryNorranoKeyPath.Get(productName, REG_SUBKEY_FOLDER, true, out subKey_HtkFolder, out subKey_NorranoFolder, out subKey_ConditionFolder);

                this.Subkey = subKey_ConditionFolder;

                if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, subKey_HtkFolder))
                {
                    this.m_registryKeyManager.CreateSubKey(this.BaseKey, subKey_HtkFolder);
                }

                if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, subKey_NorranoFolder))
                {
                    this.m_registryKeyManager.CreateSubKey(this.BaseKey, subKey_NorranoFolder);
                }

                if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, subKey_ConditionFolder))
                {
                    this.m_registryKeyManager.CreateSubKey(this.BaseKey, subKey_ConditionFolder);
                }

                // Existing values are left alone, so counts saved by an earlier run survive a
                // restart.
                if (!this.m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, REG_TEMPERATURE_INPUT_COUNT_NAME))
                {
                    this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, REG_TEMPERATURE_INPUT_COUNT_NAME, 0U);
                }

                if (!this.m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, REG_FAN_COUNT_NAME))
                {
                    this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, REG_FAN_COUNT_NAME, 0U);
                }

                if (!this.m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, REG_VOLTAGE_INPUT_COUNT_NAME))
                {
                    this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, REG_VOLTAGE_INPUT_COUNT_NAME, 0U);
                }

                this.DataExist = true;
            }
            catch 
            {
                // Rethrows with the original stack, so a registry failure propagates out of the
                // constructor.
                throw;
            }
        }
    }
}
