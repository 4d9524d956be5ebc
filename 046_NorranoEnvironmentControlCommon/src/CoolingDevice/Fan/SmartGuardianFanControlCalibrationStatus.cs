/*
 * Keeps a fan calibration on/off flag as a DWORD named FanCalibrateStatus in the local-machine
 * registry. The flag sits under a subkey obtained from WinRegistry.RegistryNorranoKeyPath for the
 * name ThermalConsole. Construction sets up the registry handle and creates the subkeys if they
 * are missing. IsEnable then reads the flag, and Enable writes it.
 */
using Microsoft.Win32;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    public class SmartGuardianFanControlCalibrationStatus
    {
        #region 物件變數宣告區
        /// <summary>
        /// Backs Instance, which creates it on first access. The constructor is public, so other
        /// instances can exist beside this one.
        /// </summary>
        private static SmartGuardianFanControlCalibrationStatus m_instance = null;

        private const uint VAL_FLAG_STOP = 0;
        private const uint VAL_FLAG_START = 1;

        private const string REG_SUBKEY_DEFAULT_ROOT_FOLDER = "ThermalConsole";
        private const string REG_FAN_CALIBRATE_STATUS = "FanCalibrateStatus";

        private WinRegistry.RegistryKeyHandle m_registryKeyManager = null;
        #endregion

        #region 建構式
        public SmartGuardianFanControlCalibrationStatus()
        {
            InitObjects(REG_SUBKEY_DEFAULT_ROOT_FOLDER);
        }
        #endregion

        #region 物件屬性宣告區
        public static SmartGuardianFanControlCalibrationStatus Instance
        {
            get
            {
                return m_instance ?? (m_instance = new SmartGuardianFanControlCalibrationStatus());
            }
        }

        public string ProductName { get; protected set; }
        public RegistryHive BaseKey { get; protected set; }
        public string Subkey { get; protected set; }
        #endregion

        #region 物件公開方法宣告
        /// <summary>
        /// Reports true only when the stored value is exactly 1. A missing handle or an empty
        /// subkey gives false without any read.
        /// </summary>
        public bool IsEnable()
        {
            bool bRet = false;
            uint calibrateStatus = VAL_FLAG_STOP;

            if (this.m_registryKeyManager == null) { return bRet; }
            if (string.IsNullOrEmpty(this.Subkey)) { return bRet; }

            this.m_registryKeyManager.ReadDwordValue(this.BaseKey, this.Subkey,
                SmartGuardianFanControlCalibrationStatus.REG_FAN_CALIBRATE_STATUS, out calibrateStatus);

            bRet = (calibrateStatus == VAL_FLAG_START);
            
            return bRet;
        }

        /// <summary>
        /// true writes 1 and false writes 0. Nothing is written when the handle or the subkey is
        /// missing.
        /// </summary>
        public void Enable(bool bEnable)
        {
            uint calibrateStatus = VAL_FLAG_START;

            if (this.m_registryKeyManager == null) { return; }
            if (string.IsNullOrEmpty(this.Subkey)) { return; }

            calibrateStatus = (bEnable != false) ? VAL_FLAG_START : VAL_FLAG_STOP;

            this.m_registryKeyManager.WriteDwordValue(this.BaseKey, this.Subkey,
                SmartGuardianFanControlCalibrationStatus.REG_FAN_CALIBRATE_STATUS, calibrateStatus);
        }
        #endregion

        #region 物件私用方法宣告
        /// <summary>
        /// Both paths returned by Get are created when absent, but only subKeyNoRGB is kept as
        /// Subkey and used for reading and writing the flag.
        /// </summary>
        private void InitObjects(string productName)
        {
            if (this.m_registryKeyManager == null)
            {
                this.m_registryKeyManager = new WinRegistry.RegistryKeyHandle();
            }

            this.ProductName = productName;
            this.BaseKey = RegistryHive.LocalMachine;

            string subKey = null, subKeyNoRGB = null;
            WinRegistry.RegistryNorranoKeyPath.Get(productName, true, out subKey, out subKeyNoRGB);

            this.Subkey = subKeyNoRGB;

            if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, subKey))
            {
                this.m_registryKeyManager.CreateSubKey(this.BaseKey, subKey);
            }

            if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, subKeyNoRGB))
            {
                this.m_registryKeyManager.CreateSubKey(this.BaseKey, subKeyNoRGB);
            }
        }
        #endregion
    }
}
