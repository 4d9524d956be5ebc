/*
 * Looks up a WMI object and reads a capability value from it, caching the results on one shared
 * finder. A lazily created static instance (Instance or CreateInstance) holds the namespace and
 * class name to query, and setting either one clears the cached instance name and capability.
 * ReadInstanceName queries the class and keeps the Active flag and InstanceName of the first
 * object returned. ReadCapability needs a non-blank WmiInstanceName, normally set by a prior
 * ReadInstanceName, and uses it to build an object path. It then invokes a method on that object
 * and parses the method's "Value" output. Both read methods catch exceptions and report false, an
 * empty string or zero instead.
 */
using System;
using System.Management;

namespace Norrano.WmiAcpi
{
    public class WmiACPIFinder
    {
        /// <summary>
        /// Defaults used whenever a constructor argument is null, empty or whitespace only.
        /// </summary>
        const string TXT_WMI_NAMESPACE_ = @"root\WMI";
        const string TXT_WMI_MANAGEMENT_PATH = "GSA1_ACPIMethod";

        /// <summary>
        /// Singleton pattern based instance
        /// </summary>
        private static WmiACPIFinder m_instance;

        /// <summary>
        /// Target WMI namespace for retrieving information
        /// </summary>
        private string m_wmiNamespace;

        /// <summary>
        /// Target WMI MOF for retrieving information.
        /// </summary>
        private string m_wmiManagementPath;

        public WmiACPIFinder() : this(TXT_WMI_NAMESPACE_, TXT_WMI_MANAGEMENT_PATH)
        {
        }

        /// <summary>
        /// Each argument falls back to its default on its own, so passing "  " and "MyClass" gives
        /// root\WMI with MyClass.
        /// </summary>
        public WmiACPIFinder(string wmiNamespace, string wmiManagementPath)
        {
            string wmiDefaultNamespace = string.Empty;
            string wmiDefaultManagementPath = string.Empty;

            if (!string.IsNullOrEmpty(wmiNamespace) && !string.IsNullOrWhiteSpace(wmiNamespace))
            {
                wmiDefaultNamespace = wmiNamespace;
            }
            else
            {
                wmiDefaultNamespace = TXT_WMI_NAMESPACE_;
            }

            if (!string.IsNullOrEmpty(wmiManagementPath) && !string.IsNullOrWhiteSpace(wmiManagementPath))
            {
                wmiDefaultManagementPath = wmiManagementPath;
            }
            else
            {
                wmiDefaultManagementPath = TXT_WMI_MANAGEMENT_PATH;
            }

            // These go through the property setters, which also clear the cached name and
            // capability.
            WmiNamespace = wmiDefaultNamespace;
            WmiManagementPath = wmiDefaultManagementPath;

            WmiInstanceName = String.Empty;
            Capability = 0;
            IsReadCapability = false;
            // The setters leave IsActive alone, so it is reset here explicitly.
            IsActive = false;
        }

        /// <summary>
        /// This is a singleton instance, default wmi set (root\WMI) and target wmi structure (GSA1_ACPIMethod).
        /// </summary>
        public static WmiACPIFinder Instance
        {
            get
            {
                // Whichever of Instance or CreateInstance runs first fixes the settings, and later
                // calls get that same object.
                if (m_instance == null)
                {
                    m_instance = new WmiACPIFinder();
                }
                return m_instance;
            }
        }

        /// <summary>
        /// This is a singleton instance, the wmi set and target WMI structure must be defined in advance.
        /// If there is an existing singleton instance, that existing singleton is returned.
        /// </summary>
        /// <param name="wmiNamespace">Target WMI namespace for retrieving information</param>
        /// <param name="wmiManagementPath">Target WMI MOF for retrieving information.</param>
        /// <returns>A singleton instance of WmiACPIFinder class</returns>
        public static WmiACPIFinder CreateInstance(string wmiNamespace, string wmiManagementPath)
        {
            if (m_instance == null)
            {
                m_instance = new WmiACPIFinder(wmiNamespace, wmiManagementPath);
            }
            return m_instance;
        }

        /// <summary>
        /// Target WMI namespace for retrieving information
        /// </summary>
        public string WmiNamespace
        {
            get
            {
                return m_wmiNamespace;
            }
            set
            {
                // A new namespace makes the cached lookup results stale, so they are cleared and
                // the next reads query WMI again. IsActive keeps its old value.
                m_wmiNamespace = value;
                WmiInstanceName = String.Empty;
                Capability = 0;
                IsReadCapability = false;
            }
        }

        /// <summary>
        /// Target WMI MOF for retrieving information.
        /// </summary>
        public string WmiManagementPath
        {
            get
            {
                return m_wmiManagementPath;
            }
            set
            {
                // Same reset as WmiNamespace, for the same reason.
                m_wmiManagementPath = value;
                WmiInstanceName = String.Empty;
                Capability = 0;
                IsReadCapability = false;
            }
        }

        public string WmiInstanceName
        {
            get;
            set;
        }

        public uint Capability
        {
            get;
            set;
        }

        public Boolean IsReadCapability
        {
            get;
            set;
        }

        public Boolean IsActive
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the cached values when a non-blank instance name is already known and only
        /// queries WMI otherwise.
        /// </summary>
        public virtual void ReadInstanceName(out Boolean pbActive, out string pInstanceName)
        {
            pbActive = false;
            pInstanceName = String.Empty;

            if (!string.IsNullOrEmpty(WmiInstanceName) && !string.IsNullOrWhiteSpace(WmiInstanceName))
            {
                pbActive = IsActive;
                pInstanceName = WmiInstanceName;

                return;
            }

            try
            {
                // If the query finds no objects, the outputs stay false and empty, and the empty
                // name is cached. The next call then queries again.
                RetrieveInstanceName(WmiNamespace, WmiManagementPath, out pbActive, out pInstanceName);

                IsActive = pbActive;
                WmiInstanceName = pInstanceName;
            }
            catch
            {
                // Any failure leaves the cached IsActive and WmiInstanceName untouched.
                pbActive = false;
                pInstanceName = String.Empty;
            }
        }

        /// <summary>
        /// Returns the cached capability once a read has succeeded, and otherwise invokes the
        /// method on the object named by WmiInstanceName.
        /// </summary>
        public virtual void ReadCapability(out uint pCurrentCapability)
        {
            pCurrentCapability = 0;

            // Without an instance name there is no object path to call, so the cache is cleared
            // and zero is returned.
            if (String.IsNullOrEmpty(this.WmiInstanceName) || String.IsNullOrWhiteSpace(this.WmiInstanceName))
            {
                Capability = 0;
                IsReadCapability = false;
                return;
            }

            if(IsReadCapability)
            {
                pCurrentCapability = Capability;
                return;
            }

            try
            {
                // If "Value" cannot be parsed, the call still succeeds with zero, and that zero is
                // cached with IsReadCapability set to true.
                RetrieveDataFromBios(WmiNamespace, WmiManagementPath, WmiInstanceName, "GsaGetCapabilityD0", out pCurrentCapability);

                Capability = pCurrentCapability;
                IsReadCapability = true;
            }
            catch
            {
                pCurrentCapability = 0;
                // Capability keeps its previous value, but IsReadCapability is false, so it is not
                // returned and the next call retries.
                IsReadCapability = false;
            }
        }

        /// <summary>
        /// With the default settings this runs SELECT * FROM GSA1_ACPIMethod in root\WMI. Blank
        /// arguments return false and empty without querying.
        /// </summary>
        protected void RetrieveInstanceName(string wmiNamespace, string wmiManagementPath, out Boolean pbActive, out string pInstanceName)
        {
            string strWmiNamespace = String.Empty;
            string strWmiManagementPath = String.Empty;

            pbActive = false;
            pInstanceName = String.Empty;

            if (String.IsNullOrEmpty(wmiNamespace) || String.IsNullOrWhiteSpace(wmiNamespace))
            {
                return;
            }

            if (String.IsNullOrEmpty(wmiManagementPath) || String.IsNullOrWhiteSpace(wmiManagementPath))
            {
                return;
            }

            strWmiNamespace = wmiNamespace;
            strWmiManagementPath = wmiManagementPath;

            ManagementObjectSearcher searcherObject = new ManagementObjectSearcher(strWmiNamespace, String.Format("SELECT * FROM {0}", strWmiManagementPath));
            
            foreach (ManagementObject wmiAdapter in searcherObject.Get())
            {
                // The property value is converted to text and parsed, so "True" gives true and any
                // unparseable text gives false. A null property makes ToString throw, and
                // ReadInstanceName catches that.
                if (!Boolean.TryParse(wmiAdapter["Active"].ToString(), out pbActive))
                {
                    pbActive = false;
                }

                pInstanceName = wmiAdapter["InstanceName"].ToString();
                // Only the first object returned is used, even if the query returns more.
                break;
            }
        }

        /// <summary>
        /// Invokes a parameterless method on one WMI object and returns its uint "Value" output, or
        /// zero when any argument is blank or the value does not parse.
        /// </summary>
        protected void RetrieveDataFromBios(string wmiNamespace, string wmiManagementPath, string wmiInstanceName, string methodName, out uint pResultData)
        {
            string strWmiNamespace = String.Empty;
            string strWmiManagementPath = String.Empty;
            string strWmiInstanceName = String.Empty;

            string strWmiObjectPath = String.Empty;

            uint uiTmpResultData = 0;
            
            ManagementObject WmiAdapter = null;

            pResultData = 0;

            if (String.IsNullOrEmpty(wmiNamespace) || String.IsNullOrWhiteSpace(wmiNamespace))
            {
                return;
            }

            if (String.IsNullOrEmpty(wmiManagementPath) || String.IsNullOrWhiteSpace(wmiManagementPath))
            {
                return;
            }

            if (String.IsNullOrEmpty(wmiInstanceName) || String.IsNullOrWhiteSpace(wmiInstanceName))
            {
                return;
            }

            if(String.IsNullOrEmpty(methodName) || String.IsNullOrWhiteSpace(methodName))
            {
                return;
            }

            strWmiNamespace = wmiNamespace;
            strWmiManagementPath = wmiManagementPath;
            strWmiInstanceName = wmiInstanceName;

            // For example, an instance name ABC_0 with the default class gives the path
            // GSA1_ACPIMethod.InstanceName='ABC_0'.
            strWmiObjectPath = String.Format("{0}.InstanceName='{1}'", strWmiManagementPath, strWmiInstanceName);
            try
            {
                WmiAdapter = new ManagementObject(strWmiNamespace, strWmiObjectPath, null);
                // The method gets no input parameters. A result such as "-1" or non-numeric text
                // fails TryParse and leaves pResultData at zero.
                if (uint.TryParse(WmiAdapter.InvokeMethod(methodName, null, null)["Value"].ToString(), out uiTmpResultData))
                {
                    pResultData = uiTmpResultData;
                }
            }
            catch
            {
                // Errors from the object lookup or the method call are passed on to the caller,
                // and ReadCapability catches them.
                throw;
            }
        }
    }
}
