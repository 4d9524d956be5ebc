/*
 * Stores the run flag, the voltage reset flag and the ratio as separate DWORD values under one
 * subkey of HKEY_LOCAL_MACHINE. The constructor resolves the key paths and creates any that are
 * missing. Each setter then writes its value directly, while each getter first checks that both
 * the subkey and the value name exist, falling back to false or 0 otherwise. Unlike the file
 * store, each value is written on its own, so setting one never rewrites the others.
 */
#region StyleCop

#pragma warning disable SA1200 // Using directives should be placed correctly

using Microsoft.Win32;
using Norrano.WinRegistry;

#pragma warning restore SA1200 // Using directives should be placed correctly
#endregion // StyleCop

namespace Norrano.StressTest.SettingRecords.Repositories
{
    internal class ProcessorSettingRecordRegistry : ProcessorSettingRecordAccessBase
    {
        /// <summary>
        /// These are value names under Subkey; each of the three settings is a separate DWORD.
        /// </summary>
        private const string REG_RUN_FLAG = "RunFlag";
        private const string REG_VOLTAGE_RESET_FLAG = "VoltageResetFlag";
        private const string REG_SETTING_CPU_RATIO = "ratio";

        /// <summary>
        /// Registry helper created in InitObjects; every method returns without effect while it is
        /// null.
        /// </summary>
        private RegistryKeyHandle m_registryKeyManager;

        // Constructors
        public ProcessorSettingRecordRegistry()
        {
            this.InitObjects("VeldeNo", "AutoTune");
        }

        /// Get product name
        /// <summary>
        /// Gets product name.
        /// </summary>
        /// <value></value>
        public string ProductName
        {
            get;
            protected set;
        }

        // Properties
        /// Get base key
        /// <summary>
        /// Gets base key.
        /// </summary>
        /// <value></value>
        public RegistryHive BaseKey
        {
            get;
            protected set;
        }

        /// Get sub key
        /// <summary>
        /// Gets sub key.
        /// </summary>
        /// <value></value>
        public string Subkey
        {
            get;
            protected set;
        }

        // Methods
        public override void EnableVoltageResetFlag(bool bEnable)
        {
            uint value = 0;

            if (this.m_registryKeyManager == null)
            {
                return;
            }

            if (bEnable)
            {
                value = 0x1;
            }
            else
            {
                value = 0x0;
            }

            // Writes without an existence check, relying on the constructor having created Subkey;
            // true becomes 1 and false becomes 0.
            this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, REG_VOLTAGE_RESET_FLAG, value);
        }

        public override bool IsEnableVoltageResetFlag()
        {
            bool result = false;
            uint value = 0x0;

            if (this.m_registryKeyManager == null)
            {
                return result;
            }

            // Both checks run before reading, so a missing key or value reads as disabled instead
            // of reaching ReadDwordValue.
            if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey))
            {
                return result;
            }

            if (!this.m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, REG_VOLTAGE_RESET_FLAG))
            {
                return result;
            }

            this.m_registryKeyManager.ReadDwordValue(this.BaseKey, this.Subkey, REG_VOLTAGE_RESET_FLAG, out value);

            // Only exactly 1 counts as enabled; a stored 2 reads as false.
            result = (value == 0x1) ? true : false;
            return result;
        }

        public override void EnableRunFlag(bool bEnable)
        {
            uint value = 0;

            if (this.m_registryKeyManager == null)
            {
                return;
            }

            if (bEnable)
            {
                value = 0x1;
            }
            else
            {
                value = 0x0;
            }

            this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, REG_RUN_FLAG, value);
        }

        public override bool IsEnableRunFlag()
        {
            bool result = false;
            uint value = 0x0;

            if (this.m_registryKeyManager == null)
            {
                return result;
            }

            if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey))
            {
                return result;
            }

            if (!this.m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, REG_RUN_FLAG))
            {
                return result;
            }

            this.m_registryKeyManager.ReadDwordValue(this.BaseKey, this.Subkey, REG_RUN_FLAG, out value);

            result = (value == 0x1) ? true : false;
            return result;
        }

        public override void WriteRatio(uint cpuRatio)
        {
            if (this.m_registryKeyManager == null)
            {
                return;
            }

            // The ratio is stored as given, with no range check; Reset writes 0 here.
            this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey, REG_SETTING_CPU_RATIO, cpuRatio);
        }

        public override void ReadRatio(out uint pCpuRatio)
        {
            pCpuRatio = 0;

            if (this.m_registryKeyManager == null)
            {
                return;
            }

            if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey))
            {
                return;
            }

            if (!this.m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, REG_SETTING_CPU_RATIO))
            {
                return;
            }

            // Reached only when the value exists; otherwise pCpuRatio stays 0 from the first line.
            this.m_registryKeyManager.ReadDwordValue(this.BaseKey, this.Subkey, REG_SETTING_CPU_RATIO, out pCpuRatio);
        }

        /// <summary>
        /// Clears the run flag and sets the ratio to 0 as two independent writes; the voltage reset
        /// flag is left untouched.
        /// </summary>
        public override void Reset()
        {
            this.EnableRunFlag(false);
            this.WriteRatio(0);
        }

        /// <summary>
        /// Clears only the voltage reset flag, leaving the run flag and the ratio as stored.
        /// </summary>
        public override void Completed()
        {
            this.EnableVoltageResetFlag(false);
        }

        private void InitObjects(string productName, string subfolder)
        {
            string registyPath = string.Empty;
            string eazyTunePath = string.Empty;
            string subkey = string.Empty;

            this.ProductName = productName;
            this.BaseKey = RegistryHive.LocalMachine;

            // Returns three key paths for the product and subfolder; only the last one, subkey,
            // holds the values read and written here.
            RegistryNorranoKeyPath.Get(productName, subfolder, true, out eazyTunePath, out registyPath, out subkey);
            this.Subkey = subkey;

            if (this.m_registryKeyManager == null)
            {
                this.m_registryKeyManager = new RegistryKeyHandle();
            }

            // Each of the three paths is created only if it is missing, in the order returned, so
            // a second construction leaves existing keys and their values intact.
            if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, eazyTunePath))
            {
                this.m_registryKeyManager.CreateSubKey(this.BaseKey, eazyTunePath);
            }

            if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, registyPath))
            {
                this.m_registryKeyManager.CreateSubKey(this.BaseKey, registyPath);
            }

            if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey))
            {
                this.m_registryKeyManager.CreateSubKey(this.BaseKey, this.Subkey);
            }
        }
    }
}
