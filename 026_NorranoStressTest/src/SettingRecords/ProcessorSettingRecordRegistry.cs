using System;
using Norrano.NativeFunctions;
using Microsoft.Win32;
using Norrano.WinRegistry;

namespace Norrano.StressTest.SettingRecords
{
    /// <summary>
    /// Record flag by Registry
    /// </summary>
    class ProcessorSettingRecordRegistry : ProcessorSettingRecordAccessBase
    {
        //---------------Common function---------------------
        //Using in "ReadXXX" and "WriteXXX" common function
        private const string REG_RUN_FLAG = "RunFlag";
        /// <summary>
        /// These value names are stored under Subkey, and each read looks for exactly these names.
        /// </summary>
        private const string REG_VOLTAGE_RESET_FLAG = "VoltageResetFlag";
        private const string REG_SETTING_CPU_RATIO = "ratio";

        private RegistryKeyHandle m_registryKeyMgr;

        // instance interface
        public ProcessorSettingRecordRegistry()
        {
            // The key path is built from these fixed names, so every instance shares the same
            // registry location under LocalMachine.
            InitObjects("VeldeNo", "AutoTune");
        }

        public string ProductName { get; protected set; }

        public RegistryHive BaseKey { get; protected set; }

        public string Subkey { get; protected set; }

        /// <summary>
        /// enable voltage record flag
        /// instance interface
        /// </summary>
        /// <param name="bEnable">enable flag</param>
        public override void EnableVoltageResetFlag(bool bEnable)
        {
            // The constructor always creates the handle, so this guard only matters if the field
            // is cleared later.
            if( m_registryKeyMgr == null)
            {
                return;
            }
            UInt32 state;
            if (bEnable)
            {
                state = 1; // enable
            }
            else
            {
                state = 0; // disable
            }

            // Each setting is its own DWORD value, so writing one never touches the others.
            m_registryKeyMgr.WriteDwordValue(BaseKey, Subkey, REG_VOLTAGE_RESET_FLAG, state);
        }

        /// <summary>
        /// To check voltage record flag is enable or not
        /// instance interface
        /// </summary>
        /// <returns> true :flag is  enabled.
        /// false:flag is  disabled.
        /// </returns>
        public override bool IsEnableVoltageResetFlag()
        {
            bool bResult = false;
            UInt32 tmpValue = 0;

            if (m_registryKeyMgr == null)
            {
                return bResult;
            }

            // if registry folder isn't exit.
            if (m_registryKeyMgr.IsSubkeyExist(BaseKey, Subkey) == false)
            {
                return bResult;
            }

            // if registry value isn't exit.
            if (m_registryKeyMgr.IsValueNameExist(BaseKey, Subkey, REG_VOLTAGE_RESET_FLAG) == false)
            {
                return bResult;
            }

            m_registryKeyMgr.ReadDwordValue(BaseKey, Subkey, REG_VOLTAGE_RESET_FLAG, out tmpValue);

            // get record status
            if (tmpValue == 1)// enable
            {
                bResult = true;
            }
            else   //disable
            {
                bResult = false;
            }

            return bResult;
        }


        /// <summary>
        /// enable run flag
        /// instance interface
        /// </summary>
        /// <param name="bEnable">enable flag</param>
        public override void EnableRunFlag(bool bEnable)
        {
            if (m_registryKeyMgr == null)
            {
                return;
            }
            

            UInt32 state;
            if (bEnable)
            {
                state = 1; // enable
            }
            else
            {
                state = 0; // disable
            }

            // Only RunFlag is written; the voltage-reset flag and ratio are left untouched.
            m_registryKeyMgr.WriteDwordValue(BaseKey, Subkey, REG_RUN_FLAG, state);
        }

        /// <summary>
        /// To check run flag is enable or not
        /// instance interface
        /// </summary>
        /// <returns> true :flag is  enabled.
        /// false:flag is  disabled.
        /// </returns>
        public override bool IsEnableRunFlag()
        {
            bool bResult = false;
            UInt32 tmpValue = 0;

            if (m_registryKeyMgr == null)
            {
                return bResult;
            }

            // if registry folder isn't exit.
            if (m_registryKeyMgr.IsSubkeyExist(BaseKey, Subkey) == false)
            {
                return bResult;
            }
            // if registry value isn't exit.
            if (m_registryKeyMgr.IsValueNameExist(BaseKey, Subkey, REG_RUN_FLAG) == false)
            {
                return bResult;
            }

            m_registryKeyMgr.ReadDwordValue(BaseKey, Subkey, REG_RUN_FLAG, out tmpValue);

            // get record status
            if (tmpValue == 1)// enable
            {
                bResult = true;
            }
            else   //disable
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// write cpu ratio to VeldeNo buffer.
        /// </summary>
        /// <param name="cpuRatio">cpu ratio value</param>
        public override void WriteRatio(UInt32 cpuRatio)
        {
            if (m_registryKeyMgr == null)
            {
                return;
            }

            // Each ratio write replaces the stored value as a whole; 0 is what Reset writes.
            m_registryKeyMgr.WriteDwordValue(BaseKey, Subkey, REG_SETTING_CPU_RATIO, cpuRatio);
        }

        /// <summary>
        /// read cpu ratio value from VeldeNo buffer.
        /// </summary>
        /// <param name="pCpuRatio">cpu ratio value</param>
        public override void ReadRatio(out UInt32 pCpuRatio)
        {
            // Set first so every early return gives 0 when the key or value is absent.
            pCpuRatio = 0;

            if (m_registryKeyMgr == null)
            {
                return;
            }

            // if registry folder isn't exit.
            if (m_registryKeyMgr.IsSubkeyExist(BaseKey, Subkey) == false)
            {
                return;
            }

            // if registry value isn't exit.
            if (m_registryKeyMgr.IsValueNameExist(BaseKey, Subkey, REG_SETTING_CPU_RATIO) == false)
            {
                return;
            }

            m_registryKeyMgr.ReadDwordValue(BaseKey, Subkey,REG_SETTING_CPU_RATIO, out pCpuRatio);
        }

        /// <summary>
        /// instance interface
        /// </summary>
        public override void Reset()
        {
            // The voltage-reset flag is left set, so a pending voltage reset still takes place
            // after a Reset.
            EnableRunFlag(false);
            WriteRatio(0);
        }

        /// <summary>
        /// instance interface
        /// </summary>
        public override void Completed()
        {
            EnableVoltageResetFlag(false);
        }

        private void InitObjects(string productName, string subfolder)
        {
            ProductName = productName;
            // Values live under LocalMachine, so one record is shared by all users of the machine.
            BaseKey = RegistryHive.LocalMachine;
            string regPath;
            string tPath;
            string xPath;
            {
                RegistryNorranoKeyPath.Get(productName, subfolder, true, out regPath, out tPath, out xPath);
                // All flag values are read and written under xPath, the deepest of the three
                // returned paths.
                Subkey = xPath;
            }

            #region backward compatible
            // For backward compatible
            if (m_registryKeyMgr == null)
            {
                m_registryKeyMgr = new RegistryKeyHandle();
            }

            // The keys are created parent first: root, then tuning, then the xtreme key that holds
            // the values.
            if (m_registryKeyMgr.IsSubkeyExist(BaseKey, regPath) == false)
            {
                // root folder (tuning and xtreme) is not exit, try to create.
                m_registryKeyMgr.CreateSubKey(BaseKey, regPath);
            }

            if (m_registryKeyMgr.IsSubkeyExist(BaseKey, tPath) == false)
            {
                // tuning  folder is not exit, try to crate.
                m_registryKeyMgr.CreateSubKey(BaseKey, tPath);
            }

            if (m_registryKeyMgr.IsSubkeyExist(BaseKey, xPath) == false)
            {
                // xtreme folder is not exit, try to crate.
                m_registryKeyMgr.CreateSubKey(BaseKey, xPath);
            }
            #endregion
        }

    }
}
