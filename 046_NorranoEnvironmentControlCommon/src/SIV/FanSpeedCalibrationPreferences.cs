/*
 * Keeps four fan speed calibration settings as DWORD values under a per-product subkey of
 * HKEY_LOCAL_MACHINE: an intermediate duty cycle, upper and lower half wait times, and a minimum
 * fan speed. The constructor picks the product name and calls InitObjects, which builds the subkey
 * path, creates absent path entries and fixes BaseKey and Subkey. The read methods first set every
 * out value to its built-in default and then replace only the values that exist in the registry.
 * The write methods return false when the subkey is unset or absent, or when a conversion or write
 * throws.
 */
using System;
using System.Collections.Generic;
using Norrano.WinRegistry;
using Microsoft.Win32;




namespace Norrano.SIV.Profile.CoolingDevice.Fan.Preferences
{
    /// <summary>
    /// SmartFan頁面的風扇轉速校正的設定
    /// 1.SIV Advance/Adv+轉速校正的Duty
    /// 2.SIV Advance/Adv+轉速校正的Wait Time Upper Half/Lower Half
    /// </summary>
    public class FanSpeedCalibrationPreferences
    {
        /// <summary>
        /// Relative folder that InitObjects passes to RegistryNorranoKeyPath.Get, which joins it to
        /// the product name to form Subkey.
        /// </summary>
        private const string REG_SUBKEY_FOLDER            = @"Fan\FanSpeedCalibration";
        private const string REG_NAME_INTERMEDIATE_DUTY_CYCLE = "IntermediateDutyCycle"; //中階轉速Duty
        private const string REG_NAME_UPPER_HALF_WAIT_TIME    = "UpperHalfWaitTime"; //Phase1-2 前半等待時間
        private const string REG_NAME_LOWER_HALF_WAIT_TIME    = "LowerHalfWaitTime"; //Phase1-2 後半等待時間
        private const string REG_NAME_MIN_FAN_SPEED = "MinFanSpeed"; //Phase-1 最低轉速RPM
        private const uint   VAL_DISABLE_FLAG             = 0;
        private const uint   VAL_ENABLE_FLAG              = 1;
        private const int VAL_DEFAULT_INTERMEDIATE_DUTY_CYCLE = 60; //暫時寫死
        /// <summary>
        /// These defaults are what the read methods return whenever the subkey, a value name or a
        /// conversion is missing or fails.
        /// </summary>
        private const int VAL_DEFAULT_UPPER_HALF_WAIT_TIME    = 2000; 
        private const int VAL_DEFAULT_LOWER_HALF_WAIT_TIME    = 5000;
        private const int VAL_DEFAULT_MIN_FAN_SPEED           = 400;

        //
        private RegistryKeyHandle m_registryKeyManager;

        /// <summary>
        /// Constructor
        /// only for API inherit
        /// </summary>
        public FanSpeedCalibrationPreferences()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="newProductName"></param>
        public FanSpeedCalibrationPreferences(string newProductName)
        {
            string lstrProductName = string.Empty;

            //
            if (string.IsNullOrWhiteSpace(newProductName) == false)
            {
                lstrProductName = newProductName; //外部指定的Product name
            }
            else
            {
                // A null, empty or whitespace-only name falls back to the profile root folder, so
                // the parameterless constructor always takes this branch.
                lstrProductName = SIVProfileText.Instance.RootFolder;
            }

            //
            this.InitObjects(lstrProductName, REG_SUBKEY_FOLDER);
            return;
        }

        /// <summary>
        /// ProductName, BaseKey and Subkey are set only by InitObjects; if it throws before
        /// assigning Subkey, Subkey stays null and every read and write method returns at its first
        /// guard.
        /// </summary>
        public string ProductName { get; protected set; }
        public RegistryHive BaseKey { get; protected set; }
        public string Subkey { get; protected set; }

        /// <summary>
        /// Read registry key value
        /// </summary>
        /// <param name="pCurrentIntermediateDutyCycle"></param>
        /// <param name="pCurrentUpperHalfWaitTime"></param>
        /// <param name="pCurrentLowerHalfWaitTime"></param>
        public void ReadWaitingTime(out int pCurrentIntermediateDutyCycle, out int pCurrentUpperHalfWaitTime, out int pCurrentLowerHalfWaitTime)
        {
            string lstrValueName = string.Empty;
            uint lnReadData = 0;

            //
            pCurrentIntermediateDutyCycle = VAL_DEFAULT_INTERMEDIATE_DUTY_CYCLE;
            // The defaults are assigned before any guard so the out parameters hold them on every
            // early return.
            pCurrentUpperHalfWaitTime = VAL_DEFAULT_UPPER_HALF_WAIT_TIME;
            pCurrentLowerHalfWaitTime = VAL_DEFAULT_LOWER_HALF_WAIT_TIME;

            //
            if (string.IsNullOrWhiteSpace(this.Subkey))
            {
                return;
            }
            if (m_registryKeyManager == null)
            {
                return;
            }
            
            //
            if (m_registryKeyManager.IsSubkeyExist(BaseKey, Subkey) == false)
            {
                // A missing subkey yields the defaults; reading never creates the key.
                return;
            }

            //
            try
            {
                //1. Read IntermediateDutyCycle
                lstrValueName = REG_NAME_INTERMEDIATE_DUTY_CYCLE; 
                // Each value is checked on its own, so a partly filled key mixes stored and
                // default values; with only UpperHalfWaitTime stored, the result is (60, stored
                // value, 5000).
                if (m_registryKeyManager.IsValueNameExist(BaseKey, Subkey, lstrValueName) == true)
                {
                    m_registryKeyManager.ReadDwordValue(BaseKey, Subkey, lstrValueName, out lnReadData); //Read
                    // Convert.ToInt32 throws OverflowException for a stored DWORD above
                    // int.MaxValue, which sends control to the catch block below.
                    pCurrentIntermediateDutyCycle = Convert.ToInt32(lnReadData);
                }

                //2. Read Upper Half Wait Time
                lstrValueName = REG_NAME_UPPER_HALF_WAIT_TIME;
                if (m_registryKeyManager.IsValueNameExist(BaseKey, Subkey, lstrValueName) == true)
                {
                    m_registryKeyManager.ReadDwordValue(BaseKey, Subkey, lstrValueName, out lnReadData); //Read
                    pCurrentUpperHalfWaitTime = Convert.ToInt32(lnReadData);
                }

                //
                lstrValueName = REG_NAME_LOWER_HALF_WAIT_TIME; //Read
                if (m_registryKeyManager.IsValueNameExist(BaseKey, Subkey, lstrValueName) == true)
                {
                    m_registryKeyManager.ReadDwordValue(BaseKey, Subkey, lstrValueName, out lnReadData); //Read
                    pCurrentLowerHalfWaitTime = Convert.ToInt32(lnReadData);
                }
            }
            catch
            {
                // The catch block resets all three outputs, so values already read successfully
                // before the failure are discarded too.
                pCurrentIntermediateDutyCycle = VAL_DEFAULT_INTERMEDIATE_DUTY_CYCLE;
                pCurrentUpperHalfWaitTime     = VAL_DEFAULT_UPPER_HALF_WAIT_TIME;
                pCurrentLowerHalfWaitTime     = VAL_DEFAULT_LOWER_HALF_WAIT_TIME;
            }
        }

        /// <summary>
        /// Write registry key value
        /// </summary>
        /// <param name="newIntermediateDutyCycle"></param>
        /// <param name="newUpperHalfWaitTime"></param>
        /// <param name="newLowerHalfWaitTime"></param>
        /// <returns></returns>
        public bool WriteWaitingTime(int newIntermediateDutyCycle, int newUpperHalfWaitTime, int newLowerHalfWaitTime)
        {
            bool lbIsSucceed = false;
            string lstrValueName = string.Empty;
            uint lnWriteData = 0;

            //
            if (string.IsNullOrWhiteSpace(this.Subkey))
            {
                return lbIsSucceed;
            }
            if (m_registryKeyManager == null)
            {
                return lbIsSucceed;
            }

            //
            if (m_registryKeyManager.IsSubkeyExist(BaseKey, Subkey) == false)
            {
                // Writing requires the subkey to exist already; this method never creates it and
                // relies on InitObjects having done so.
                return lbIsSucceed;
            }

            //
            try
            {
                //1. Write IntermediateDutyCycle
                lstrValueName = REG_NAME_INTERMEDIATE_DUTY_CYCLE;
                // Convert.ToUInt32 throws OverflowException for a negative argument, so for
                // example a duty cycle of -1 makes the method return false.
                lnWriteData = Convert.ToUInt32(newIntermediateDutyCycle); //Write
                m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, lstrValueName, lnWriteData);

                //2. Write UpperHalfWaitTime
                lstrValueName = REG_NAME_UPPER_HALF_WAIT_TIME;
                // The writes are not atomic: if this second conversion or write fails, the duty
                // cycle written just above stays in the registry while the method still returns
                // false.
                lnWriteData = Convert.ToUInt32(newUpperHalfWaitTime); //Write
                m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, lstrValueName, lnWriteData);

                //3. Write LowerHalfWaitTime
                lstrValueName = REG_NAME_LOWER_HALF_WAIT_TIME;
                lnWriteData = Convert.ToUInt32(newLowerHalfWaitTime); //Write
                m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, lstrValueName, lnWriteData);

                //
                lbIsSucceed = true;
            }
            catch
            {
                lbIsSucceed = false;
            }

            //
            return lbIsSucceed;
        }

        /// <summary>
        /// Read registry key value
        /// </summary>
        /// <param name="pCurrentMinFanSpeed"></param>
        public void ReadMinFanSpeed(out int pCurrentMinFanSpeed)
        {
            string lstrValueName = string.Empty;
            uint lnReadData = 0;

            //
            lstrValueName = REG_NAME_MIN_FAN_SPEED; //Read
            // The default is assigned before the guards, so every early return leaves 400 in the
            // out parameter.
            pCurrentMinFanSpeed = VAL_DEFAULT_MIN_FAN_SPEED;

            //
            if (string.IsNullOrWhiteSpace(this.Subkey))
            {
                return;
            }
            if (m_registryKeyManager == null)
            {
                return;
            }

            //
            if (m_registryKeyManager.IsSubkeyExist(BaseKey, Subkey) == false)
            {
                return;
            }
            // An absent value name returns the default without entering the try block.
            if (m_registryKeyManager.IsValueNameExist(BaseKey, Subkey, lstrValueName) == false)
            {
                return;
            }

            //
            try
            {
                m_registryKeyManager.ReadDwordValue(BaseKey, Subkey, lstrValueName, out lnReadData); //Read
                // A stored value above int.MaxValue overflows here and the catch block restores
                // the default.
                pCurrentMinFanSpeed = Convert.ToInt32(lnReadData);
            }
            catch
            {
                pCurrentMinFanSpeed = VAL_DEFAULT_MIN_FAN_SPEED;
            }
        }

        /// <summary>
        /// Write registry key value
        /// </summary>
        /// <param name="newMinFanSpeed"></param>
        /// <returns></returns>
        public bool WriteMinFanSpeed(int newMinFanSpeed)
        {
            bool lbIsSucceed = false;
            uint lnWriteData = 0;
            string lstrValueName = REG_NAME_MIN_FAN_SPEED; //Write

            //
            if (string.IsNullOrWhiteSpace(this.Subkey))
            {
                return lbIsSucceed;
            }
            if (m_registryKeyManager == null)
            {
                return lbIsSucceed;
            }

            //
            if (m_registryKeyManager.IsSubkeyExist(BaseKey, Subkey) == false)
            {
                return lbIsSucceed;
            }

            //
            try
            {
                // A negative speed makes Convert.ToUInt32 throw, and the method returns false
                // without writing anything.
                lnWriteData = Convert.ToUInt32(newMinFanSpeed); //Write
                m_registryKeyManager.WriteDwordValue(BaseKey, Subkey, lstrValueName, lnWriteData);

                lbIsSucceed = true;
            }
            catch
            {
                lbIsSucceed = false;
            }

            return lbIsSucceed;
        }

        /// <summary>
        /// Init reg key structure
        /// </summary>
        /// <param name="productName"></param>
        /// <param name="subfolderName"></param>
        /// <returns></returns>
        private bool InitObjects(string productName, string subfolderName)
        {
            bool lbIsSucceedd = false;
            string lstrCombineSubkey = string.Empty;
            List<string> lstrSubkeySplitItems = null;

            //
            try
            {
                // An existing handle is reused, so calling InitObjects again does not replace the
                // manager.
                if(m_registryKeyManager == null)
                {
                    m_registryKeyManager = new RegistryKeyHandle();
                }

                //
                BaseKey       = RegistryHive.LocalMachine;
                this.ProductName = productName;

                //
                lstrCombineSubkey = RegistryNorranoKeyPath.Get(productName, true, subfolderName);
                // Subkey is assigned before any key is created, so it is already set even if the
                // creation loop below throws.
                this.Subkey = lstrCombineSubkey;

                //
                lstrSubkeySplitItems = new List<string>();
                // ToPathList fills the list from the combined path; each entry is checked and
                // created if absent, in list order.
                RegistryNorranoKeyPath.ToPathList(lstrCombineSubkey, ref lstrSubkeySplitItems);
                foreach (string lstrSubkeySplit in lstrSubkeySplitItems)
                {
                    if (string.IsNullOrWhiteSpace(lstrSubkeySplit))
                    {
                        continue;
                    }
                    // Entries without a backslash are skipped, so a single top-level name is never
                    // created by this loop.
                    if (lstrSubkeySplit.IndexOf(@"\", StringComparison.InvariantCultureIgnoreCase) == -1)
                    {
                        continue;
                    }

                    //
                    if (m_registryKeyManager.IsSubkeyExist(RegistryHive.LocalMachine, lstrSubkeySplit) == false)
                    {
                        m_registryKeyManager.CreateSubKey(RegistryHive.LocalMachine, lstrSubkeySplit);
                    }
                }

                //
                lbIsSucceedd = m_registryKeyManager.IsSubkeyExist(RegistryHive.LocalMachine, lstrCombineSubkey);
            }
            catch
            {
                // Any exception here leaves the object usable: the read methods fall back to
                // defaults and the write methods return false when the subkey is unset or absent.
                lbIsSucceedd = false;
            }

            return lbIsSucceedd;
        }
    }
}
