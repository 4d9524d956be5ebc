/*
 * Keeps each profile as one string value under a fixed subkey of HKEY_LOCAL_MACHINE, with
 * ProfileName as the value name and the profile serialized to XML as the data. The constructor
 * builds the subkey path and creates the key if it is missing, so merely constructing this class
 * touches the registry. ProfileName must be set before Read, Write or Delete; each of them returns
 * without effect when the helper, subkey or name is empty.
 */
using Microsoft.Win32;
using Norrano.Xml;
using Norrano.WinRegistry;

using Norrano.GraphicsCard.Common.Profiles;
namespace Norrano.GraphicsCard.Profile
{
    internal class GraphicsCardConfigDataRegistry
        : GraphicsCardConfigDataAccessBase
    {
        #region Private member variable(s)

        /// <summary>
        /// These two constants become the last two parts of Subkey.
        /// </summary>
        private const string REG_SUBKEY_DEFAULT_ROOT_FOLDER = @"V-TUNER";
        private const string REG_SUBKEY_FOLDER = @"Profile";

        /// <summary>
        /// Helper that performs every registry read, write, existence check and delete for this
        /// instance; InitObjects creates it once.
        /// </summary>
        private RegistryKeyHandle m_registryKeyMgr;

        #endregion Private member variable(s)

        #region Constructor

        /// <summary>
        /// With an empty name the store points at the subkey but has no value to act on until
        /// ProfileName is assigned.
        /// </summary>
        public GraphicsCardConfigDataRegistry()
            : this(string.Empty)
        {
        }

        public GraphicsCardConfigDataRegistry(string targetProfileName)
        {
            InitObjects(REG_SUBKEY_DEFAULT_ROOT_FOLDER, REG_SUBKEY_FOLDER, targetProfileName);
        }

        #endregion Constructor

        #region Override Properties

        public override bool Exists
        {
            get
            {
                return CheckProfileExist();
            }
        }

        #endregion Override Properties

        #region Properties

        public string ProductName { get; protected set; }

        public RegistryHive HiveMemberName { get; protected set; }

        public string Subkey { get; protected set; }

        /// <summary>
        /// Registry value name of the profile, and the one member callers change between
        /// operations, as the stream class does for each profile index.
        /// </summary>
        public string ProfileName { get; set; }

        #endregion Properties

        #region Override Method

        public override void Read(ref GraphicsCardConfigData pProfileData)
        {
            // Returning early leaves the caller's object unchanged when the value is absent.
            if (!CheckProfileExist())
                return;

            if (m_registryKeyMgr == null)
                return;

            if (string.IsNullOrEmpty(Subkey))
                return;

            if (string.IsNullOrEmpty(ProfileName))
                return;

            try
            {
                string regValue;
                m_registryKeyMgr.ReadStringValue(HiveMemberName, Subkey, ProfileName, out regValue);
                // An empty stored string is treated like a missing profile.
                if (string.IsNullOrEmpty(regValue))
                    return;

                // The ref parameter is replaced by the object parsed from the stored XML.
                pProfileData = XmlGenerater.XmlDeserializeFromString<GraphicsCardConfigData>(regValue);
            }
            catch
            {
                throw;
            }
        }

        public override void Write(ref GraphicsCardConfigData newProfileData)
        {
            if (m_registryKeyMgr == null)
                return;

            if (string.IsNullOrEmpty(Subkey))
                return;

            if (string.IsNullOrEmpty(ProfileName))
                return;

            try
            {
                string content = XmlGenerater.XmlSerializeToString(newProfileData);
                // An empty serialization result writes nothing, so any existing value is kept.
                if (string.IsNullOrEmpty(content))
                    return;

                m_registryKeyMgr.WriteStringValue(HiveMemberName, Subkey, ProfileName, content);
            }
            catch
            {
                throw;
            }
        }

        public override void Delete()
        {
            if (m_registryKeyMgr == null)
                return;

            if (string.IsNullOrEmpty(Subkey))
                return;

            if (string.IsNullOrEmpty(ProfileName))
                return;

            // Checking the key and the value first makes deleting an absent profile a quiet no-op;
            // failures in DeleteValue itself are swallowed as well.
            if (!m_registryKeyMgr.IsSubkeyExist(HiveMemberName, Subkey))
                return;

            if (!m_registryKeyMgr.IsValueNameExist(HiveMemberName, Subkey, ProfileName))
                return;

            try
            {
                m_registryKeyMgr.DeleteValue(HiveMemberName, Subkey, ProfileName);
            }
            catch
            {
            }
        }

        #endregion Override Method

        #region Private Method

        private void InitObjects(string productName, string folderName, string targetProfileName)
        {
            try
            {
                if (m_registryKeyMgr == null)
                    m_registryKeyMgr = new RegistryKeyHandle();

                ProfileName = targetProfileName;
                ProductName = productName;
                // Profiles always live under the LocalMachine hive.
                HiveMemberName = RegistryHive.LocalMachine;

                string ret = null;
                RegistryNorranoKeyPath.Get(out ret);

                // If the base path returned above is B, the subkey becomes B\<productName>\Profile
                // for both constructors, since each passes the same two constants.
                Subkey = string.Format("{0}\\{1}\\{2}", ret, productName, folderName);
                if (!m_registryKeyMgr.IsSubkeyExist(HiveMemberName, Subkey))
                    m_registryKeyMgr.CreateSubKey(HiveMemberName, Subkey);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// True only when the helper, subkey and name are set and both the subkey and the named
        /// value exist; the stored data is not parsed here.
        /// </summary>
        private bool CheckProfileExist()
        {
            bool res = false;

            string valueName = string.Empty;

            if (m_registryKeyMgr == null)
                return res;

            if (string.IsNullOrEmpty(Subkey))
                return res;

            if (string.IsNullOrEmpty(ProfileName))
                return res;

            if (!m_registryKeyMgr.IsSubkeyExist(HiveMemberName, Subkey))
                return res;

            valueName = ProfileName;
            if (!m_registryKeyMgr.IsValueNameExist(HiveMemberName, Subkey, valueName))
                return res;

            res = true;

            return res;
        }

        #endregion
    }
}
