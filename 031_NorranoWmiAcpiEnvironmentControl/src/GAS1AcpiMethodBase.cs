/*
 * Base class for calling methods of a WMI ACPI class in root\WMI. It finds an instance by query,
 * then reads or writes 32-bit values by invoking named WMI methods on that instance's key path,
 * exchanging data through a "Value" parameter. Derived classes fill InstanceName, Capability,
 * HardwareID and IsSupported through the protected setters. The read and write helpers do nothing
 * until InstanceName holds a non-blank value, and writes also need IsSupported. Disposal releases
 * an event watcher that a derived class may assign.
 */
namespace Norrano.WmiAcpi.EnvironmentControl
{
    using System;
    using System.Management;

    public abstract class GAS1AcpiMethodBase
    {
        #region Protected Constant Definitions

        protected const string TXT_METHOD_GET_CAPABILITY = "GsaGetCapabilityD0";

        protected const int VAL_EVENT_WATCHER_TIMEOUT = 5;

        #endregion

        #region Protected Fields

        /// <summary>
        /// Stays null unless a derived class assigns it, and is released only on the Dispose(true)
        /// path.
        /// </summary>
        protected ManagementEventWatcher m_biosEventWatcher = null;

        #endregion

        #region Public Constructors

        // Constructor
        public GAS1AcpiMethodBase()
        {
            // Every query and object path built below uses these two values.
            this.WmiNamespace = @"root\WMI";
            this.ManagementPath = @"GSA1_ACPIMethod";

            // While InstanceName is empty, RetrieveDataFromBios returns 0 and UpdateDataToBios
            // returns without making any WMI call.
            this.InstanceName = string.Empty;
            this.Capability = 0;
            this.HardwareID = 0;
            this.IsSupported = false;
            this.IsDisposed = false;
        }

        #endregion

        #region Public Properties

        public string WmiNamespace
        {
            get;
            protected set;
        }

        public string ManagementPath
        {
            get;
            protected set;
        }

        public string InstanceName
        {
            get;
            protected set;
        }

        public UInt32 Capability
        {
            get;
            protected set;
        }

        public UInt32 HardwareID
        {
            get;
            protected set;
        }

        public bool IsSupported
        {
            get;
            protected set;
        }

        public bool IsDisposed
        {
            get;
            protected set;
        }

        #endregion

        #region Public Method Functions

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Protected Method Functions

        protected virtual void Dispose(bool disposing)
        {
            // The IsDisposed guard makes repeated Dispose calls harmless.
            if (!this.IsDisposed)
            {
                if (disposing && this.m_biosEventWatcher != null)
                {
                    this.m_biosEventWatcher.Dispose();
                }

                this.IsDisposed = true;
            }
        }

        /// <summary>
        /// Queries every instance of ManagementPath, prints each one, and keeps the Active flag and
        /// name of the last instance returned. With no instances, the outputs stay false and empty.
        /// Any exception, such as a missing class or a null property, resets both outputs instead
        /// of propagating.
        /// </summary>
        protected void RetrieveInstanceName(out bool pbActive, out string pInstanceName)
        {
            pbActive = false;
            pInstanceName = string.Empty;

            try
            {
                ManagementObjectSearcher mos = new ManagementObjectSearcher(this.WmiNamespace, string.Format(@"SELECT * FROM {0}", this.ManagementPath));

                foreach (ManagementObject moResult in mos.Get())
                {
                    Console.WriteLine(@"-----------------------------------");
                    Console.WriteLine(string.Format(@"{0} instance", this.ManagementPath));
                    Console.WriteLine(@"-----------------------------------");
                    Console.WriteLine(@"Active: {0}", moResult[@"Active"]);
                    Console.WriteLine(@"InstanceName: {0}", moResult[@"InstanceName"]);

                    // Active is parsed from its string form, so "True" gives true, and text that
                    // does not parse gives false.
                    if (!Boolean.TryParse(moResult[@"Active"].ToString(), out pbActive))
                    {
                        pbActive = false;
                    }

                    pInstanceName = moResult[@"InstanceName"].ToString();
                }
            }
            catch
            {
                pbActive = false;
                pInstanceName = string.Empty;
            }
        }

        /// <summary>
        /// Unlike RetrieveDataFromBios, this swallows exceptions, so a failed WMI call or
        /// conversion reports a capability of 0.
        /// </summary>
        protected void RetrieveCapability(out UInt32 pCapability)
        {
            try
            {
                RetrieveDataFromBios(TXT_METHOD_GET_CAPABILITY, out pCapability);
            }
            catch
            {
                pCapability = 0;
            }
        }

        /// <summary>
        /// Binds the instance by key path, invokes methodName with no input parameters, and
        /// converts the "Value" output to UInt32. Returns 0 without calling WMI when either name is
        /// blank. WMI and conversion exceptions are rethrown to the caller.
        /// </summary>
        protected void RetrieveDataFromBios(string methodName, out UInt32 pResultData)
        {
            pResultData = 0;

            if (string.IsNullOrEmpty(this.InstanceName))
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(this.InstanceName))
            {
                return;
            }

            if (string.IsNullOrEmpty(methodName))
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(methodName))
            {
                return;
            }

            ManagementBaseObject outParams;
            // With the default path and an instance name X, this builds
            // GSA1_ACPIMethod.InstanceName='X', inserting the name unchanged.
            string moLocation = string.Format(@"{0}.InstanceName='{1}'", this.ManagementPath, this.InstanceName);

            try
            {
                // Get management object
                ManagementObject moWmiAcpi = new ManagementObject(this.WmiNamespace, moLocation, null);

                // Execute WMI method
                outParams = moWmiAcpi.InvokeMethod(methodName, null, null);

                // Parse result
                pResultData = Convert.ToUInt32(outParams[@"Value"]);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sends newData as the method's "Value" input parameter and discards the call's output.
        /// Returns silently unless IsSupported is true and both names are non-blank. WMI failures
        /// propagate to the caller.
        /// </summary>
        protected void UpdateDataToBios(string methodName, UInt32 newData)
        {
            if (!this.IsSupported)
            {
                return;
            }

            if (string.IsNullOrEmpty(this.InstanceName))
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(this.InstanceName))
            {
                return;
            }

            if (string.IsNullOrEmpty(methodName))
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(methodName))
            {
                return;
            }

            ManagementBaseObject inParams;
            string moLocation = string.Format(@"{0}.InstanceName='{1}'", this.ManagementPath, this.InstanceName);

            try
            {
                // Get management object
                ManagementObject moWmiAcpi = new ManagementObject(this.WmiNamespace, moLocation, null);

                // Get method execution parameters
                inParams = moWmiAcpi.GetMethodParameters(methodName);

                // Set parameters to update
                inParams[@"Value"] = newData;

                // Execute WMI method
                moWmiAcpi.InvokeMethod(methodName, inParams, null);
            }
            catch
            {
                throw;
            }
        }

        #endregion
    }
}
