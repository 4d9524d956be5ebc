/*
 * Talks to the fixed WMI class OCPanel_Method in root\WMI, reading and writing unsigned 32-bit
 * values through the Data parameter of its methods. Calls reach WMI only after this class or
 * derived code has set InstanceName, for example from RetrieveInstanceName, and set IsSupport.
 * Until then, reads return 0 and writes do nothing. RetrieveAslVersion and RetrieveCapability wrap
 * RetrieveDataFromBios and map any failure to 0, while RetrieveDataFromBios and UpdateDataToBios
 * rethrow WMI errors. The IDisposable implementation frees the protected event watcher once.
 */
using System;
using System.Management;

namespace Norrano.WmiAcpi
{
    public abstract class OCPanelMethod : IDisposable
    {
        protected const int VAL_EVENT_WATCHER_TIMEOUT = 5;
        /// <summary>
        /// Nothing in this class assigns the watcher; Dispose(true) disposes it only when it is
        /// non-null.
        /// </summary>
        protected ManagementEventWatcher m_biosEventWatcher;
        /// <summary>
        /// Constructor
        /// </summary>

        public OCPanelMethod()
        {
            // Unlike the GSA1 wrapper there is no ManagementPath property: the class name
            // OCPanel_Method is written directly into the query and the object paths below.
            WmiNamespace = "root\\WMI";
            InstanceName = String.Empty;
            AslVersion = 0x00;
            Capability = 0x00;
            // With IsSupport false, every BIOS read returns 0 and every write returns at once
            // until it is set.
            IsSupport = false;
            IsDisposed = false;
        }
        /// <summary>
        /// WMI Namespace
        /// </summary>
        public string WmiNamespace { get; protected set; }
        /// <summary>
        /// WMI instance name
        /// </summary>
        public string InstanceName { get; protected set; }
        /// <summary>
        /// ASL Version
        /// </summary>
        public uint AslVersion { get; protected set; }
        /// <summary>
        /// Capability
        /// </summary>
        public uint Capability { get; protected set; }
        /// <summary>
        /// Supported or not
        /// </summary>
        public bool IsSupport { get; protected set; }
        /// <summary>
        /// Disposed or not
        /// </summary>
        public bool IsDisposed { get; protected set; }
        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // Runs the managed cleanup and then skips finalization for this object.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing">True/False</param>
        protected virtual void Dispose(bool disposing)
        {
            // IsDisposed is set after the first pass, so later calls release nothing twice.
            if (false == this.IsDisposed)
            {
                if (disposing)
                {
                    /*-----------------------*/
                    /*   管理型リソース      */
                    /*-----------------------*/
                    if (null != this.m_biosEventWatcher)
                    {
                        this.m_biosEventWatcher.Dispose();
                    }
                }
                /*-----------------------*/
                /*   非管理型リソース    */
                /*-----------------------*/
                /* Nothing */

                this.IsDisposed = true;
            }
        }
        /// <summary>
        /// Retrieve instance name
        /// </summary>
        /// <param name="pbActive">Is Active</param>
        /// <param name="pInstanceName">Instance Name</param>
        protected void RetrieveInstanceName(out bool pbActive, out string pInstanceName)
        {
            // Defaults that stand when the query finds no OCPanel_Method instance.
            pbActive = false;
            pInstanceName = String.Empty;

            try
            {
                //
                // Create ManagementObjectSearcher
                //

                ManagementObjectSearcher searcher = new ManagementObjectSearcher(this.WmiNamespace, "SELECT * FROM OCPanel_Method");

                // Each instance overwrites the outputs, so only the last one enumerated is kept.
                foreach (ManagementObject instance in searcher.Get())
                {
                    // For Debugging

                    Console.WriteLine("-----------------------------------");
                    Console.WriteLine("OCPanel_Method instance");
                    Console.WriteLine("-----------------------------------");
                    Console.WriteLine("Active: {0}", instance["Active"]);
                    Console.WriteLine("InstanceName: {0}", instance["InstanceName"]);

                    // Set 'Is Active' Flags

                    if (false == Boolean.TryParse(instance["Active"].ToString(), out pbActive))
                    {
                        // Active text other than True or False, in any letter case, is treated as
                        // inactive.
                        pbActive = false;
                    }

                    // Set Instance Name

                    pInstanceName = instance["InstanceName"].ToString();
                }

            }
            catch
            {
                // An exception, for example from calling ToString on a null property, resets both
                // outputs even if an earlier instance had been read.
                pbActive = false;
                pInstanceName = String.Empty;
            }
        }
        /// <summary>
        /// Retrieve ASL Version
        /// </summary>
        /// <param name="pAslVersion">ASL Version</param>
        protected void RetrieveAslVersion(out uint pAslVersion)
        {
            try
            {
                // A failed or unsupported read both give version 0, so 0 cannot be told apart from
                // an error.
                this.RetrieveDataFromBios("OCPanel_GetASLVersion", out pAslVersion);
            }
            catch
            {
                pAslVersion = 0x00;
            }
        }
        /// <summary>
        /// Retrieve Capability
        /// </summary>
        /// <param name="pCapability">Capability Flags</param>
        protected void RetrieveCapability(out uint pCapability)
        {
            try
            {
                // Swallows WMI exceptions; 0 flags come back for errors, for an unsupported object
                // and for an empty instance name alike.
                this.RetrieveDataFromBios("OCPanel_GetCapability", out pCapability);
            }
            catch
            {
                pCapability = 0x00;
            }
        }
        /// <summary>
        /// Retrieve data from BIOS
        /// </summary>
        /// <param name="methodName">Method Name</param>
        /// <param name="pResultData">Result Data</param>
        protected void RetrieveDataFromBios(String methodName, out uint pResultData)
        {
            // Set first so that each guard below can return with a defined value of 0.
            pResultData = 0x00;

            if (false == this.IsSupport)
            {
                // No support

                return;
            }

            if (String.IsNullOrEmpty(this.InstanceName))
            {
                return;
            }
            // Rejects a name of only spaces as well, ending the call with 0.
            if (String.IsNullOrWhiteSpace(this.InstanceName))
            {
                return;
            }

            if (String.IsNullOrEmpty(methodName))
            {
                return;
            }
            // A blank method name also returns 0 without touching WMI.
            if (String.IsNullOrWhiteSpace(methodName))
            {
                return;
            }

            ManagementObject wmiManagementObject;
            ManagementBaseObject wmiReturnedObject;
            // For example, InstanceName ABC_0 gives the path OCPanel_Method.InstanceName='ABC_0';
            // the name is inserted unchanged.
            string wmi_path = string.Format("OCPanel_Method.InstanceName='{0}'", this.InstanceName);

            // Calls the method with no inputs and converts its output property Data; a null Data
            // becomes 0, and a negative or too-large value throws OverflowException.
            try
            {
                // 
                // Create ManagementObject
                // 

                wmiManagementObject = new ManagementObject(this.WmiNamespace, wmi_path, null);

                // 
                // Invoke method
                // 

                wmiReturnedObject = wmiManagementObject.InvokeMethod(methodName, null, null);

                // 
                // Convert value
                // 

                pResultData = System.Convert.ToUInt32(wmiReturnedObject["Data"]);
            }
            catch
            {
                // The rethrow preserves the stack trace, so wrappers such as RetrieveAslVersion
                // can map the error to 0.
                throw;
            }
        }
        /// <summary>
        /// Update configurations to BIOS
        /// </summary>
        /// <param name="methodName">Method Name</param>
        /// <param name="newData">New Data</param>
        protected void UpdateDataToBios(String methodName, uint newData)
        {
            // With no return value, an unsupported object makes the write silently do nothing.
            if (false == this.IsSupport)
            {
                // No support

                return;
            }

            if (String.IsNullOrEmpty(this.InstanceName))
            {
                return;
            }
            if (String.IsNullOrWhiteSpace(this.InstanceName))
            {
                return;
            }

            if (String.IsNullOrEmpty(methodName))
            {
                return;
            }
            if (String.IsNullOrWhiteSpace(methodName))
            {
                return;
            }

            ManagementObject wmiManagementObject;
            ManagementBaseObject parameters;
            // Same object path as the read path, keyed on InstanceName.
            string wmi_path = string.Format("OCPanel_Method.InstanceName='{0}'", this.InstanceName);

            // GetMethodParameters gives the method's input object; newData goes into its Data
            // field, and whatever the method returns is ignored.
            try
            {
                // 
                // Create ManagementObject
                // 

                wmiManagementObject = new ManagementObject(this.WmiNamespace, wmi_path, null);

                // 
                // Get method parameters
                // 

                parameters = wmiManagementObject.GetMethodParameters(methodName);

                // 
                // Set method parameters
                // 

                parameters["Data"] = newData;

                // 
                // Invoke method
                // 

                wmiManagementObject.InvokeMethod(methodName, parameters, null);
            }
            catch
            {
                // Errors such as an unknown method name or a missing Data parameter reach the
                // caller unchanged.
                throw;
            }
        }
    }
}
