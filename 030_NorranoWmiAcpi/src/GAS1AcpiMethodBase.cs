using System;
using System.Management;

namespace Norrano.WmiAcpi
{
	/// <summary>
	/// GAS1Acpi method base for each devices
	/// </summary>
	public abstract class GAS1AcpiMethodBase
	{
		#region Constant or Readonly member variables of the class
		/// <summary>
		/// Declared for the event watcher timeout; nothing shown reads it.
		/// </summary>
		protected const int VAL_EVENT_WATCHER_TIMEOUT = 5;

		#endregion

		#region Private and Protected member variables of the class

		//
		// Bios Event Watcher object
		// Used to check BIOS event if device support it
		// Host can get the feedback from BIOS immediately
		//
		protected ManagementEventWatcher m_biosEventWatcher = null;

		#endregion

		/// <summary>
		/// Constructor & Destructor declaration
		/// </summary>
		public GAS1AcpiMethodBase()
		{
			//
			// Initialize WMI GAS1_ACPIMethod instance
			//
			WmiNamespace = "root\\WMI";
			// Every derived device reads and writes through this one class; the instance name is
			// filled in later by the derived constructor.
			ManagementPath = "GSA1_ACPIMethod";

			InstanceName = string.Empty;
			Capability = 0;
			IsSupported = false;

			IsDisposed = false;
		}


		#region Member Properties of the class

		//
		// WMI: Namespace
		//
		public string WmiNamespace
		{
			get;
			protected set;
		}
		//
		// WMI: Management Path
		//
		public string ManagementPath
		{
			get;
			protected set;
		}
		//
		// WMI: Instance Name
		//
		public string InstanceName
		{
			get;
			protected set;
		}
		//
		// WMI: Capability
		//
		public UInt32 Capability
		{
			get;
			protected set;
		}
		//
		//  Check function availability.
		//
		public bool IsSupported
		{
			get;
			protected set;
		}
		//
		// Dispose flag
		//
		public bool IsDisposed
		{
			get;
			protected set;
		}

		#endregion



		#region Public Methods of the class

		#region Interface:IDisposable member method

		//
		// The Dispose pattern is described at:
		// http://msdn.microsoft.com/en-us/library/b1yfkh5e%28VS.80%29.aspx
		//
		public void Dispose()
		{
			// Standard dispose pattern; the protected overload does the work and the finalizer
			// call is skipped afterwards.
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion

		#endregion



		#region Protected Methods of the class

		#region Interface:IDisposable member method

		//
		// Method: Free Clean-up
		//
		protected virtual void Dispose(bool disposing)
		{
			// Guards against disposing the watcher twice when Dispose is called repeatedly.
			if (!IsDisposed)
			{
				if (disposing)
				{
					// Free other state (managed objects).
					//
					if (m_biosEventWatcher != null)
					{
						m_biosEventWatcher.Dispose();
					}
				}

				// We are disposed.
				IsDisposed = true;
			}
		}
		#endregion



		/// <summary>
		/// Retrieve instanceName from WMI
		/// </summary>
		protected void RetrieveInstanceName(out bool pbActive, out string pInstanceName)
		{
			// Default
			pbActive = false;
			pInstanceName = string.Empty;

			// Retrieve instanceName
			try
			{
				// Make Query
				string wmiQuery = string.Format("SELECT * FROM {0}", ManagementPath);
				ManagementObjectSearcher omcObject = new ManagementObjectSearcher(WmiNamespace, wmiQuery);

				// The last instance returned wins when several exist.
				foreach (ManagementObject instanceFound in omcObject.Get())
				{
					Console.WriteLine("-----------------------------------");
					Console.WriteLine(string.Format("{0} instance", ManagementPath));
					Console.WriteLine("-----------------------------------");
					Console.WriteLine("Active: {0}", instanceFound["Active"]);
					Console.WriteLine("InstanceName: {0}", instanceFound["InstanceName"]);

					// Parse
					if (!bool.TryParse(instanceFound["Active"].ToString(), out pbActive))
					{
						pbActive = false;
					}
					pInstanceName = instanceFound["InstanceName"].ToString();
				}
			}
			catch
			{
				pbActive = false;
				pInstanceName = string.Empty;
			}
		}

		/// <summary>
		/// Retrieve capability from method indicator
		/// </summary>
		protected void RetrieveCapability(out UInt32 pCapability)
		{
			// Retrieve capability
			try
			{
				// Any failure, including an unset instance name, yields capability 0, which
				// derived classes read as unsupported.
				RetrieveDataFromBios("GsaGetCapabilityD0", out pCapability);
			}
			catch
			{
				pCapability = 0;
			}
		}

		/// <summary>
		/// Retrieve data from GAS1 method
		/// </summary>
		protected void RetrieveDataFromBios(string methodName, out UInt32 pResultData)
		{
			// Default
			pResultData = 0;

			// Validation
			if (string.IsNullOrEmpty(InstanceName) || string.IsNullOrWhiteSpace(InstanceName))
			{
				// Returns 0 silently rather than throwing when the instance name has not been
				// retrieved yet.
				return;
			}
			if (string.IsNullOrEmpty(methodName) || string.IsNullOrWhiteSpace(methodName))
			{
				return;
			}


			// Retrieve data from GAS1 Method
			try
			{
				// Make Query
				string sqlCommand = string.Format("{0}.InstanceName='{1}'", ManagementPath, InstanceName);


				// Prepare input object
				ManagementObject mboCurrentInstance = new ManagementObject(WmiNamespace, sqlCommand, null);


				// Execute method
				ManagementBaseObject outResult = mboCurrentInstance.InvokeMethod(methodName, null, null);


				// Retrieve data
				pResultData = Convert.ToUInt32(outResult["Value"]);
			}
			catch
			{
				// Errors from WMI reach the caller unchanged; the callers wrap this in their own
				// try/catch.
				throw;
			}
		}

		/// <summary>
		/// Update new data to GAS1 method
		/// </summary>
		protected void UpdateDataToBios(string methodName, UInt32 newData)
		{
			// Validation
			// Check if this device is supported or not
			if (!IsSupported)
			{
				// Writes are dropped silently while IsSupported is false, so derived constructors
				// must set it before any write.
				return;
			}
			// Validation
			if (string.IsNullOrEmpty(InstanceName) || string.IsNullOrWhiteSpace(InstanceName))
			{
				return;
			}
			if (string.IsNullOrEmpty(methodName) || string.IsNullOrWhiteSpace(methodName))
			{
				return;
			}


			// Update data to GAS1 Method
			try
			{
				// Make Query
				string sqlCommand = string.Format("{0}.InstanceName='{1}'", ManagementPath, InstanceName);


				// Prepare input object
				ManagementObject mboCurrentInstance = new ManagementObject(WmiNamespace, sqlCommand, null);


				// Prepare value object
				// Update data
				ManagementBaseObject inParameter = mboCurrentInstance.GetMethodParameters(methodName);
				// GAS1 methods take and return their argument in a property named Value; OCPanel
				// methods use Data instead.
				inParameter["Value"] = newData;


				// Execute method
				mboCurrentInstance.InvokeMethod(methodName, inParameter, null);
			}
			catch
			{
				throw;
			}
		}

		#endregion
	}





	/// <summary>
	/// OCPanelMethod base for each devices
	/// </summary>
	public abstract class OCPanelMethodBase : IDisposable
	{
		#region Constant or Readonly member variables of the class
		protected const int VAL_EVENT_WATCHER_TIMEOUT = 5;

		#endregion

		#region Private and Protected member variables of the class

		//
		// Bios Event Watcher object
		// Used to check BIOS event if device support it
		// Host can get the feedback from BIOS immediately
		//
		protected ManagementEventWatcher m_biosEventWatcher = null;

		#endregion

		/// <summary>
		/// Constructor & Destructor declaration
		/// </summary>
		public OCPanelMethodBase()
		{
			//
			// Initialize WMI OCPanel_Method instance
			//
			WmiNamespace = "root\\WMI";
			// The OCPanel WMI class; its methods are prefixed OCPanel_ in the calls below.
			ManagementPath = "OCPanel_Method";

			InstanceName = string.Empty;
			// ASL version and capability stay 0 until a derived constructor reads them from
			// firmware.
			AslVersion = 0;
			Capability = 0;
			IsSupported = false;

			IsDisposed = false;
		}


		#region Member Properties of the class

		//
		// WMI: Namespace
		//
		public string WmiNamespace
		{
			get;
			protected set;
		}
		//
		// WMI: Management Path
		//
		public string ManagementPath
		{
			get;
			protected set;
		}
		//
		// WMI: Instance Name
		//
		public string InstanceName
		{
			get;
			protected set;
		}
		//
		// WMI: Asl Version
		//
		public UInt32 AslVersion
		{
			get;
			protected set;
		}
		//
		// WMI: Capability
		//
		public UInt32 Capability
		{
			get;
			protected set;
		}
		//
		//  Check function availability.
		//
		public bool IsSupported
		{
			get;
			protected set;
		}
		//
		// Dispose flag
		//
		public bool IsDisposed
		{
			get;
			protected set;
		}

		#endregion



		#region Public Methods of the class

		#region Interface:IDisposable member method

		//
		// The Dispose pattern is described at:
		// http://msdn.microsoft.com/en-us/library/b1yfkh5e%28VS.80%29.aspx
		//
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion

		#endregion



		#region Protected Methods of the class

		#region Interface:IDisposable member method

		//
		// Method: Free Clean-up
		//
		protected virtual void Dispose(bool disposing)
		{
			if (!IsDisposed)
			{
				if (disposing)
				{
					// Free other state (managed objects).
					//
					if (m_biosEventWatcher != null)
					{
						m_biosEventWatcher.Dispose();
					}
				}

				// We are disposed.
				IsDisposed = true;
			}
		}
		#endregion



		/// <summary>
		/// Retrieve instanceName from WMI
		/// </summary>
		protected void RetrieveInstanceName(out bool pbActive, out string pInstanceName)
		{
			// Default
			pbActive = false;
			pInstanceName = string.Empty;

			// Retrieve instanceName
			try
			{
				// Make Query
				string wmiQuery = string.Format("SELECT * FROM {0}", ManagementPath);
				// The last instance returned wins when several exist.
				ManagementObjectSearcher omcObject = new ManagementObjectSearcher(WmiNamespace, wmiQuery);

				foreach (ManagementObject instanceFound in omcObject.Get())
				{
					Console.WriteLine("-----------------------------------");
					Console.WriteLine(string.Format("{0} instance", ManagementPath));
					Console.WriteLine("-----------------------------------");
					Console.WriteLine("Active: {0}", instanceFound["Active"]);
					Console.WriteLine("InstanceName: {0}", instanceFound["InstanceName"]);

					// Parse
					if (!bool.TryParse(instanceFound["Active"].ToString(), out pbActive))
					{
						pbActive = false;
					}
					pInstanceName = instanceFound["InstanceName"].ToString();
				}
			}
			catch
			{
				pbActive = false;
				pInstanceName = string.Empty;
			}
		}

		/// <summary>
		/// Retrieve asl version from method indicator
		/// </summary>
		protected void RetrieveAslVersion(out UInt32 pAslVersion)
		{
			// Retrieve Asl version
			try
			{
				// Any failure reports version 0.
				RetrieveDataFromBios("OCPanel_GetASLVersion", out pAslVersion);
			}
			catch
			{
				pAslVersion = 0;
			}
		}
		/// <summary>
		/// Retrieve capability from method indicator
		/// </summary>
		protected void RetrieveCapability(out UInt32 pCapability)
		{
			// Retrieve capability
			try
			{
				RetrieveDataFromBios("OCPanel_GetCapability", out pCapability);
			}
			catch
			{
				pCapability = 0;
			}
		}

		/// <summary>
		/// Retrieve data from OCPanel method
		/// </summary>
		protected void RetrieveDataFromBios(string methodName, out UInt32 pResultData)
		{
			// Default
			pResultData = 0;

			// Validation
			// Check if this device is supported or not
			if (!IsSupported)
			{
				// Unlike the GAS1 base, reads are also blocked until IsSupported is true, so a
				// derived constructor must set it before reading the version or capability.
				return;
			}
			// Validation
			if (string.IsNullOrEmpty(InstanceName))
			{
				return;
			}
			if (string.IsNullOrWhiteSpace(InstanceName))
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


			// Retrieve data from OCPanel_Method
			try
			{
				// Make Query
				string sqlCommand = string.Format("{0}.InstanceName='{1}'", ManagementPath, InstanceName);


				// Prepare input object
				ManagementObject mboCurrentInstance = new ManagementObject(WmiNamespace, sqlCommand, null);


				// Execute method
				ManagementBaseObject outResult = mboCurrentInstance.InvokeMethod(methodName, null, null);


				// Retrieve data
				pResultData = Convert.ToUInt32(outResult["Data"]);
			}
			catch
			{
				// WMI errors reach the caller unchanged.
				throw;
			}
		}

		/// <summary>
		/// Update new data to OCPanel method
		/// </summary>
		protected void UpdateDataToBios(string methodName, UInt32 newData)
		{
			// Validation
			// Check if this device is supported or not
			if (!IsSupported)
			{
				return;
			}
			// Validation
			if (string.IsNullOrEmpty(InstanceName))
			{
				return;
			}
			if (string.IsNullOrWhiteSpace(InstanceName))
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


			// Update data to OCPanel_Method
			try
			{
				// Make Query
				string sqlCommand = string.Format("{0}.InstanceName='{1}'", ManagementPath, InstanceName);


				// Prepare input object
				ManagementObject mboCurrentInstance = new ManagementObject(WmiNamespace, sqlCommand, null);


				// Prepare value object
				// Update data
				ManagementBaseObject inParameter = mboCurrentInstance.GetMethodParameters(methodName);
				// OCPanel methods pass their argument in a property named Data.
				inParameter["Data"] = newData;


				// Execute method
				mboCurrentInstance.InvokeMethod(methodName, inParameter, null);
			}
			catch
			{
				throw;
			}
		}

		#endregion
	}

}
