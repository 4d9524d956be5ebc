/*
 * Stores a list of fan speed calibration entries as one XML document in a multi-string registry
 * value under HKEY_LOCAL_MACHINE, with one value per profile name. The constructor resolves the
 * subkey path from the two constants and creates any missing keys along it. Exists, Read, Write
 * and Delete then act on the value named by ProfileName under Subkey, and each returns quietly or
 * reports false when the manager, Subkey or ProfileName is missing or blank. Read and Write turn
 * each FanSpeedData into, or back from, a child XElement of a single root. The static GetCount and
 * DeleteAll resolve the path again on their own and act on every profile at once, without an
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Win32;

using Norrano.WinRegistry;
using System.Management;
using Norrano.Xml;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan.Depositary
{
    /// <summary> 用來存取或監控在註冊編錄資料庫中之風扇(CPU及GPU)速度設定資訊之處理 </summary>
    internal class FanSpeedDataRegistry : FanSpeedDataAccessBase
    {
        #region [ Constructor & Destructor ]

        /// <summary> 建構 </summary>
        public FanSpeedDataRegistry() : this(string.Empty)
        {
        }

        /// <summary> 建構 </summary>
        /// <param name="targetProfileName">指定要存取的設定檔名稱</param>
        public FanSpeedDataRegistry(string targetProfileName)
        {
            // The bool from InitObjects is not checked, and InitObjects catches every exception,
            // so construction succeeds even when the keys could not be created; Exists then
            // reports false because the subkey is absent.
            InitObjects(REG_SUBKEY_DEFAULT_ROOT_FOLDER, REG_SUBKEY_DEFAULT_ROOT_SUBFOLDER, targetProfileName);
        }
        #endregion

        #region [ Field & Property ]

        /// <summary>
        /// Product folder segment passed to RegistryNorranoKeyPath; the constructor, GetCount and
        /// DeleteAll all build their paths from this same constant.
        /// </summary>
        private const string REG_SUBKEY_DEFAULT_ROOT_FOLDER = "ThermalConsole";

        /// <summary>
        /// Path below the product folder; the backslash makes it two key levels rather than one.
        /// </summary>
        private const string REG_SUBKEY_DEFAULT_ROOT_SUBFOLDER = @"Fan\FanSpeedCalibrateProfile";

        /// <summary> 註冊編錄管理者 </summary>
        private RegistryKeyHandle m_registryKeyManager;

        /// <summary> 是否存在 </summary>
        public override bool Exists
        {
            get
            {
                return CheckProfileExist();
            }
        }

        /// <summary> 產品名稱 </summary>
        public string ProductName
        {
            get;
            protected set;
        }

        /// <summary> 路徑基底 - 全域 or 製造商 or 系統本機 or 使用者 or 環境變數 or 登錄檔</summary>
        public RegistryHive BaseKey
        {
            get;
            protected set;
        }

        /// <summary> 子鍵 </summary>
        public string Subkey
        {
            get;
            protected set;
        }

        /// <summary> 設定檔名稱</summary>
        public string ProfileName
        {
            // Publicly settable, so an instance can be pointed at another profile after
            // construction; the empty name given by the parameterless constructor makes Exists
            // false and Read, Write and Delete no-ops until a name is assigned.
            get;
            set;
        }
        #endregion

        #region [ Methods ]

        /// <summary> 讀取資料 </summary>
        /// <param name="pFanSpeedDatas">(To be used in process)風扇(CPU及GPU)速度設定資訊集合</param>
        public override bool Read(ref FanSpeedDataCollection pFanSpeedDatas)
        {
            bool result = false;

            string profileString = string.Empty;

            // CheckProfileExist fails when the key or the named value is absent, so a missing
            // profile returns false before the caller's collection is touched.
            if (!CheckProfileExist())
            {
                return result;
            }

            if (m_registryKeyManager == null)
            {
                return result;
            }

            if (string.IsNullOrEmpty(this.Subkey) || string.IsNullOrWhiteSpace(this.Subkey))
            {
                return result;
            }

            if (string.IsNullOrEmpty(this.ProfileName) || string.IsNullOrWhiteSpace(this.ProfileName))
            {
                return result;
            }

            // The collection is cleared only after every precondition has passed; any earlier
            // return leaves the caller's items as they were.
            if (pFanSpeedDatas.Count > 0)
            {
                pFanSpeedDatas.Clear();
            }

            try
            {
                m_registryKeyManager.ReadMultipleStringValue(this.BaseKey, this.Subkey, ProfileName, out profileString);
                // An empty stored value returns false with the caller's collection already
                // emptied.
                if (string.IsNullOrEmpty(profileString))
                {
                    return result;
                }

                // Each direct child of the stored root becomes one FanSpeedData, in document
                // order; a root with two children yields a collection of Count 2. The root's own
                // name is not checked. If parsing or conversion throws partway, the entries added
                // so far stay in the collection while the method returns false.
                foreach (XElement eachElem in XElement.Parse(profileString).Elements())
                {
                    FanSpeedData readFanSpeedData = eachElem.FromXElement<FanSpeedData>();
                    pFanSpeedDatas.Add(readFanSpeedData);
                }

                result = true;
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary> 寫入資料 </summary>
        /// <param name="newFanSpeedDatas">風扇(CPU及GPU)速度設定資訊集合</param>
        public override bool Write(FanSpeedDataCollection newFanSpeedDatas)
        {
            bool result = false;

            string profileString = string.Empty;

            if (m_registryKeyManager == null)
            {
                return result;
            }

            if (string.IsNullOrEmpty(this.Subkey) || string.IsNullOrWhiteSpace(this.Subkey))
            {
                return result;
            }

            if (string.IsNullOrEmpty(this.ProfileName) || string.IsNullOrWhiteSpace(this.ProfileName))
            {
                return result;
            }

            // An empty collection is refused rather than stored as an empty root, so removing a
            // profile has to go through Delete.
            if (newFanSpeedDatas.Count == 0)
            {
                return result;
            }

            try
            {
                // Read walks only the children of whatever root it finds, so this root name
                // matters only to the stored text.
                XElement rootElem = new XElement("FanSpeedDatas");
                foreach (FanSpeedData eachFanSpeedData in newFanSpeedDatas)
                {
                    XElement elem = eachFanSpeedData.ToXElement<FanSpeedData>();
                    rootElem.Add(elem);
                }

                // The whole list is stored as a single XML string under the profile's value name;
                // a later Write with the same ProfileName targets the same value.
                profileString = rootElem.ToString();
                if (string.IsNullOrEmpty(profileString))
                {
                    return result;
                }

                m_registryKeyManager.WriteMultipleStringValue(BaseKey, this.Subkey, ProfileName, profileString);

                result = true;
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary> 刪除資料 </summary>
        public override void Delete()
        {
            // Both the key and the named value are checked before deleting, and any exception from
            // the delete is swallowed, so the caller gets no signal whether anything was removed.
            if (string.IsNullOrEmpty(this.Subkey) || string.IsNullOrWhiteSpace(this.Subkey))
            {
                return;
            }

            if (string.IsNullOrEmpty(this.ProfileName) || string.IsNullOrWhiteSpace(this.ProfileName))
            {
                return;
            }

            if (m_registryKeyManager == null)
            {
                return;
            }

            if (!m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey))
            {
                return;
            }

            if (!m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, this.ProfileName))
            {
                return;
            }

            try
            {
                m_registryKeyManager.DeleteValue(BaseKey, this.Subkey, this.ProfileName);
            }
            catch
            {
            }
        }

        /// <summary> 取得設定檔數量 </summary>
        public static int GetCount()
        {
            // Counts the value names under the resolved LocalMachine path, with each value counted
            // as one profile; any exception during path resolution or enumeration gives 0.
            int result = 0;

            try
            {
                #region [ Read configure files from registry ]

                #region [ Build Settings ]

                #region [ Build Cooliris SmartFan root folder structure ]

                string productName = REG_SUBKEY_DEFAULT_ROOT_FOLDER;

                string norranoKeyNativePath = null;
                string productKeyNativePath = null;
                string fullSubKeyNativePath = null;
                // Only the full subkey path is used; the other two out values are discarded here.
                RegistryNorranoKeyPath.Get(productName, REG_SUBKEY_DEFAULT_ROOT_SUBFOLDER, true, out norranoKeyNativePath, out productKeyNativePath, out fullSubKeyNativePath);
                #endregion
                #endregion

                RegistryKeyHandle registryKeyManager = new RegistryKeyHandle();

                List<string> valueNames = new List<string>();
                registryKeyManager.GetValueNames(RegistryHive.LocalMachine, fullSubKeyNativePath, ref valueNames);

                result = valueNames.Count<string>();

                #endregion
            }
            catch
            {
                result = 0;
            }

            return result;
        }

        /// <summary> 刪除所有設定檔 </summary>
        public static void DeleteAll()
        {
            string productName = REG_SUBKEY_DEFAULT_ROOT_FOLDER;

            string norranoKeyNativePath = null;
            string productKeyNativePath = null;
            string fullSubKeyNativePath = null;
            // Resolves the path the same way as GetCount, then removes the whole subkey together
            // with every profile stored in it. There is no try block, so exceptions from the
            // registry calls reach the caller.
            RegistryNorranoKeyPath.Get(productName, REG_SUBKEY_DEFAULT_ROOT_SUBFOLDER, true, out norranoKeyNativePath, out productKeyNativePath, out fullSubKeyNativePath);

            if (string.IsNullOrEmpty(fullSubKeyNativePath) || string.IsNullOrWhiteSpace(fullSubKeyNativePath))
            {
                return;
            }

            RegistryKeyHandle registryKeyManager = new RegistryKeyHandle();

            if (registryKeyManager.IsSubkeyExist(RegistryHive.LocalMachine, fullSubKeyNativePath))
            {
                registryKeyManager.DeleteSubKey(RegistryHive.LocalMachine, fullSubKeyNativePath);
            }
        }

        /// <summary> 初始化物件 </summary>
        /// <param name="productName">產品名稱</param>
        /// <param name="subfolderName">子資料夾名稱</param>
        /// <param name="targetProfileName">目標設定檔名稱</param>
        private bool InitObjects(string productName, string subfolderName, string targetProfileName)
        {
            // Sets BaseKey, ProductName, ProfileName and Subkey, then walks the list built by
            // RegistryNorranoKeyPath.ToPathList and creates each missing key in list order.
            // Returns true only when the full subkey exists at the end; any exception gives false
            // instead of propagating.
            bool result = false;

            string fullSubKeyNativePath = string.Empty;
            List<string> norranoKeyPathList = null;
            try
            {
                if (m_registryKeyManager == null)
                {
                    m_registryKeyManager = new RegistryKeyHandle();
                }

                this.BaseKey = RegistryHive.LocalMachine;
                this.ProductName = productName;
                this.ProfileName = targetProfileName;

                fullSubKeyNativePath = RegistryNorranoKeyPath.Get(productName, true, subfolderName);
                this.Subkey = fullSubKeyNativePath;

                norranoKeyPathList = new List<string>();
                RegistryNorranoKeyPath.ToPathList(fullSubKeyNativePath, ref norranoKeyPathList);
                foreach (var eachItem in norranoKeyPathList)
                {
                    if (string.IsNullOrEmpty(eachItem) || string.IsNullOrWhiteSpace(eachItem))
                    {
                        continue;
                    }

                    // Entries that contain no backslash are skipped, so single-segment entries
                    // from the list are never created here.
                    if (eachItem.IndexOf(@"\", StringComparison.InvariantCultureIgnoreCase) == -1)
                    {
                        continue;
                    }

                    if (m_registryKeyManager.IsSubkeyExist(RegistryHive.LocalMachine, eachItem))
                    {
                        continue;
                    }

                    m_registryKeyManager.CreateSubKey(RegistryHive.LocalMachine, eachItem);
                }

                result = m_registryKeyManager.IsSubkeyExist(RegistryHive.LocalMachine, fullSubKeyNativePath);
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary> 檢查設定檔是否存在 </summary>
        private bool CheckProfileExist()
        {
            // True only when the manager exists, Subkey and ProfileName are both non-blank, the
            // subkey exists under BaseKey, and a value named ProfileName exists in it; the first
            // failing condition returns false. Exists and Read both depend on this check.
            bool result = false;

            string profileName = string.Empty;

            if (m_registryKeyManager == null)
            {
                return result;
            }

            if (string.IsNullOrEmpty(this.Subkey) || string.IsNullOrWhiteSpace(this.Subkey))
            {
                return result;
            }

            if (string.IsNullOrEmpty(this.ProfileName) || string.IsNullOrWhiteSpace(this.ProfileName))
            {
                return result;
            }

            if (!m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey))
            {
                return result;
            }

            profileName = this.ProfileName;
            if (!m_registryKeyManager.IsValueNameExist(this.BaseKey, this.Subkey, profileName))
            {
                return result;
            }

            result = true;

            return result;
        }
        #endregion
    }
}
