/*
 * Wraps the WMI class named by ManagementPath (GSA1_ACPIMethod by default) in root\WMI, invoking
 * its methods on one instance to read or write unsigned 32-bit values. RetrieveDataFromBios and
 * UpdateDataToBios do nothing unless IsSupport is true and InstanceName is non-blank. Only this
 * class and derived code can set those, for example with the name returned by
 * RetrieveInstanceName. RetrieveCapability and RetrieveStage turn any exception into 0, while the
 * two lower-level calls pass WMI exceptions on to the caller. Dispose releases the protected event
 * watcher once, guarded by IsDisposed.
 */
using System;
using System.Management;

namespace Norrano.WmiAcpi.AudioJack
{
    public abstract class GAS1AcpiMethod
    {
        protected const int VAL_EVENT_WATCHER_TIMEOUT = 5;
        /// <summary>
        /// Nothing in this class assigns the watcher; when it is non-null, Dispose(true) disposes
        /// it.
        /// </summary>
        protected ManagementEventWatcher m_biosEventWatcher;
        /// <summary>
        /// Constructor
        /// </summary>

        public GAS1AcpiMethod()
        {
            // These defaults leave the object inert: with IsSupport false and InstanceName empty,
            // each read yields 0 and each write does nothing.
            WmiNamespace = "root\\WMI";
            ManagementPath = "GSA1_ACPIMethod";
            InstanceName = String.Empty;
            Capability = 0x00;
            IsSupport = false;
            IsDisposed = false;
        }
        /// <summary>
        /// WMI Namespace
        /// </summary>
        public string WmiNamespace { get; protected set; }
        /// <summary>
        /// WMI Management Path
        /// </summary>
        public string ManagementPath { get; protected set; }
        /// <summary>
        /// WMI instance name
        /// </summary>
        public string InstanceName { get; protected set; }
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
            // Runs the managed-resource branch, then tells the garbage collector not to finalize
            // this object.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing">True/False</param>
        protected virtual void Dispose(bool disposing)
        {
            // IsDisposed turns repeated Dispose calls into no-ops, so the watcher is disposed at
            // most once.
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
            // Both outputs start as false and empty, so a query that returns no instances reports
            // an inactive device with no name.
            pbActive = false;
            pInstanceName = String.Empty;

            try
            {
                //
                // Create ManagementObjectSearcher
                //

                ManagementObjectSearcher searcher = new ManagementObjectSearcher(this.WmiNamespace, String.Format("SELECT * FROM {0}", this.ManagementPath));

                // Each returned instance overwrites both outputs, so when there are several
                // instances the last one enumerated wins.
                foreach (ManagementObject instance in searcher.Get())
                {
                    // For Debugging

                    Console.WriteLine("-----------------------------------");
                    Console.WriteLine(String.Format("{0} instance", this.ManagementPath));
                    Console.WriteLine("-----------------------------------");
                    Console.WriteLine("Active: {0}", instance["Active"]);
                    Console.WriteLine("InstanceName: {0}", instance["InstanceName"]);

                    // Set 'Is Active' Flags

                    if (false == Boolean.TryParse(instance["Active"].ToString(), out pbActive))
                    {
                        // TryParse accepts True or False in any letter case; any other text leaves
                        // the device reported as inactive.
                        pbActive = false;
                    }

                    // Set Instance Name

                    pInstanceName = instance["InstanceName"].ToString();
                }

            }
            catch
            {
                // Any failure, such as a null Active or InstanceName property whose ToString
                // throws, also discards values taken from earlier instances.
                pbActive = false;
                pInstanceName = String.Empty;
            }
        }
        /// <summary>
        /// Retrieve Capability from BIOS
        /// </summary>
        /// <param name="pCapability">Capability Flags</param>
        protected void RetrieveCapability(out uint pCapability)
        {
            try
            {
                // Exceptions from the WMI call are swallowed, so the caller gets 0 whether the
                // object is unsupported, has no name, or the call failed.
                this.RetrieveDataFromBios("GetCapabilityD0", out pCapability);
            }
            catch
            {
                pCapability = 0x00;
            }
        }
        /// <summary>
        /// Retrieve current stage from BIOS
        /// </summary>
        /// <param name="pCurrentStage">Current Stage Value</param>
        protected void RetrieveStage(out uint pCurrentStage)
        {
            try
            {
                // Works like RetrieveCapability with the stage method, so a real stage of 0 looks
                // the same as a failure.
                this.RetrieveDataFromBios("AUDIOJACK_GetStage", out pCurrentStage);
            }
            catch
            {
                pCurrentStage = 0x00;
            }
        }
        /// <summary>
        /// Retrieve data from BIOS
        /// </summary>
        /// <param name="methodName">Method Name</param>
        /// <param name="pResultData">Result Data</param>
        protected void RetrieveDataFromBios(String methodName, out uint pResultData)
        {
            // Assigned before the guards so that every early return still yields 0.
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
            // A name made only of spaces also ends the call with 0.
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
            ManagementBaseObject wmiReturnedObject;
            // Builds a WMI object path keyed on the instance name; for example, InstanceName ABC_0
            // gives GSA1_ACPIMethod.InstanceName='ABC_0'.
            string wmi_path = string.Format("{0}.InstanceName='{1}'", this.ManagementPath, this.InstanceName);

            // Invokes the method with no input parameters and reads the output property Value;
            // Convert.ToUInt32 maps a null Value to 0 and throws on a negative or too-large value.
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

                pResultData = System.Convert.ToUInt32(wmiReturnedObject["Value"]);
            }
            catch
            {
                // The rethrow keeps the original stack trace and leaves handling to wrappers such
                // as RetrieveCapability and RetrieveStage.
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
            // There is no output here, so an unsupported or unnamed object turns the write into a
            // silent no-op.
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
            string wmi_path = string.Format("{0}.InstanceName='{1}'", this.ManagementPath, this.InstanceName);

            // GetMethodParameters supplies the method's input-parameter object, whose Value field
            // gets newData before the call; the object returned by the call is discarded.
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

                parameters["Value"] = newData;

                // 
                // Invoke method
                // 

                wmiManagementObject.InvokeMethod(methodName, parameters, null);
            }
            catch
            {
                // Failures, such as an unknown method name or a parameter set without a Value
                // field, reach the caller unchanged.
                throw;
            }
        }
    }
}
