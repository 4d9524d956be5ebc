/*
 * Prepares the machine for hardware verification by choosing an Intel or AMD hardware helper from
 * the detected processor vendor, aligning that helper's project name with the requested one, and
 * making sure the registry path for this product exists under the local machine hive. All the work
 * is done once in the constructor through InitObjects. The public methods then only forward to the
 * helper, so registry info creation, existence checks and model comparison all depend on the
 * vendor chosen at construction.
 */
using Microsoft.Win32;
using Norrano.ComputerSystemHardware.Processor;
using Norrano.EnvironmentControl.Diagnostics;
using Norrano.WinRegistry;
using Norrano.Processor;

namespace Norrano.EnvironmentControl.Mainboard
{
    public class MotherboardVerification
    {
        /// <summary>
        /// Last segment of the verification key, e.g. company path C and product ThermalConsole
        /// give C\ThermalConsole\Verification.
        /// </summary>
        protected const string REG_SUBKEY_FOLDER = "Verification";
        protected const string REG_DEFAULT_PROJECT_NAME = "ThermalConsole";
        private HardwareAssistance m_hardwareHelper;
        private RegistryKeyHandle m_registryMgr;

        public MotherboardVerification() : this(REG_DEFAULT_PROJECT_NAME)
        {
        }

        public MotherboardVerification(string projectName)
        {
            // An empty name falls back to the default product name, so every key path below has a
            // non-empty product segment.
            string pName = (projectName.Length > 0) ? projectName : REG_DEFAULT_PROJECT_NAME;
            InitObjects(pName);
        }

        public string ProductName
        {
            get;
            protected set;
        }

        public string SubkeyPath
        {
            get;
            protected set;
        }

        /// <summary>
        /// Does nothing when no helper was created, as do the other forwarding methods below.
        /// </summary>
        public void CreateHardwareRegInfo()
        {
            if (m_hardwareHelper == null)
            {
                return;
            }
            m_hardwareHelper.CreateHardwareRegInfo();
        }

        /// <summary>
        /// Reports false rather than throwing when no helper exists, so a missing helper looks the
        /// same as missing registry info.
        /// </summary>
        public bool IsHardwareRegInfoExist()
        {
            if (m_hardwareHelper == null)
            {
                return false;
            }
            return m_hardwareHelper.IsHardwareRegInfoExist();
        }

        public void ReviseModel()
        {
            if (m_hardwareHelper == null)
            {
                return;
            }
            m_hardwareHelper.RenewModelInfo();
        }

        /// <summary>
        /// With no helper this returns false, which reads as "model unchanged".
        /// </summary>
        public bool IsModelDifferent()
        {
            if (m_hardwareHelper == null)
            {
                return false;
            }
            return m_hardwareHelper.IsModelDifferent();
        }

        /// <summary>
        /// Builds only the leaf path, in the same format as the three-path overload, and reads
        /// ProductName, so it must run after ProductName is set.
        /// </summary>
        protected void RetrieveSubKey(ref string pSubkey)
        {
            string coKeyPath = string.Empty;
            RegistryNorranoKeyPath.Get(out coKeyPath);
            pSubkey = string.Format(@"{0}\{1}\{2}", coKeyPath, ProductName, REG_SUBKEY_FOLDER);
        }

        protected void RetrieveSubKey(ref string pCompanySubkey, ref string pRootSubkey, ref string pSubkey)
        {
            string coKeyPath = string.Empty;
            RegistryNorranoKeyPath.Get(out coKeyPath);
            pCompanySubkey = coKeyPath;
            pRootSubkey = string.Format(@"{0}\{1}", coKeyPath, ProductName);
            pSubkey = string.Format(@"{0}\{1}\{2}", coKeyPath, ProductName, REG_SUBKEY_FOLDER);
        }

        private void InitObjects(string projectName)
        {
            ProcessorVendors processorVendors = ProcessorVendors.Intel;
            uint pNumberOfCoreIDBits = 0x00;
            // Any vendor other than Intel, not just AMD, gets the AMD helper below.
            ProcessorInterpretor.GetManuature(out processorVendors, out pNumberOfCoreIDBits);
            if (processorVendors == ProcessorVendors.Intel)
            {
                m_hardwareHelper = new IntelHardwareAid();
            }
            else
            {
                m_hardwareHelper = new AmdHardwareAid();
            }
            // The comparison ignores case, so "thermalconsole" and "ThermalConsole" count as equal
            // and the helper keeps its current name.
            if (string.Compare(m_hardwareHelper.ProjectName, projectName, true) != 0)
            {
                m_hardwareHelper.ChangeProjectName(projectName);
            }
            if (m_registryMgr == null)
            {
                m_registryMgr = new RegistryKeyHandle();
            }

            // ProductName must be set before RetrieveSubKey, because the root and leaf paths are
            // built from it.
            ProductName = projectName;
            string pCompanySubkey = string.Empty;
            string pRootSubkey = string.Empty;
            string subkeyPath = string.Empty;
            RetrieveSubKey(ref pCompanySubkey, ref pRootSubkey, ref subkeyPath);
            SubkeyPath = subkeyPath;
            // Keys are checked and created from parent to child (company, product root, then
            // Verification), so each CreateSubKey runs under a key that already exists.
            if (!m_registryMgr.IsSubkeyExist(RegistryHive.LocalMachine, pCompanySubkey))
            {
                m_registryMgr.CreateSubKey(RegistryHive.LocalMachine, pCompanySubkey);
            }
            if (!m_registryMgr.IsSubkeyExist(RegistryHive.LocalMachine, pRootSubkey))
            {
                m_registryMgr.CreateSubKey(RegistryHive.LocalMachine, pRootSubkey);
            }
            if (!m_registryMgr.IsSubkeyExist(RegistryHive.LocalMachine, subkeyPath))
            {
                m_registryMgr.CreateSubKey(RegistryHive.LocalMachine, subkeyPath);
            }
        }
    }
}
