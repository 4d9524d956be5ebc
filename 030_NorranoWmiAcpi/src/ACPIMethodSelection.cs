using System;
using System.Management;

namespace Norrano.WmiAcpi
{
	/// <summary>
	/// ACPIMethod Selection of Norrano
	/// </summary>
	public static class ACPIMethodSelection
	{
		/// <summary>
		/// Identify system's ACPI Method type
		/// </summary>
		public static bool GetMethodType(out ACPIMethodTypes pCurrentACPIMethodType)
		{
			// Default
			pCurrentACPIMethodType = ACPIMethodTypes.None;


			// GAS1 Acpi Method
			if (IsGAS1AcpiMethod())
			{
				// The GAS1 interface is checked first, so a board exposing both interfaces is
				// reported as GAS1.
				pCurrentACPIMethodType = ACPIMethodTypes.GAS1AcpiMethod;
				return true;
			}

			// OCPanelMethod
			if (IsOCPanelMethod())
			{
				// Reached only when no GAS1 instance was found.
				pCurrentACPIMethodType = ACPIMethodTypes.OCPanelMethod;
				return true;
			}



			// None of those Methods above
			return true;
		}


		/// <summary>
		/// Check if system support OCPanelMethod or not
		/// </summary>
		public static bool IsOCPanelMethod()
		{
			// Default
			bool bResult = false;
			string targetManagementPath = string.Empty;

			// Detect Method
			try
			{
				// Check OCPanel_Method
				string targetWmiNamespace = "root\\WMI";
				// A WMI class name in root\WMI; the query fails or returns nothing when the board
				// does not expose it.
				targetManagementPath = "OCPanel_Method";

				// Check if Instance exist
				bool bActive = false;
				string instanceName = string.Empty;
				RetrieveInstanceName(targetWmiNamespace, targetManagementPath, out bActive, out instanceName);

				// Support is decided by the instance name alone; the Active flag is read but not
				// used.
				if (!string.IsNullOrEmpty(instanceName) && !string.IsNullOrWhiteSpace(instanceName))
				{
					bResult = true;
				}
			}
			catch
			{
				// For exception, do nothing and just return false
				bResult = false;
			}

			return bResult;
		}


		/// <summary>
		/// Check if system support IsGAS1AcpiMethod or not
		/// </summary>
		public static bool IsGAS1AcpiMethod()
		{
			// Default
			bool bResult = false;
			string targetManagementPath = string.Empty;

			// Detect Method
			try
			{
				// Check GSA1_ACPIMethod
				string targetWmiNamespace = "root\\WMI";
				// The class name is spelled GSA1 here and in the base class; both must match the
				// firmware's WMI class.
				targetManagementPath = "GSA1_ACPIMethod";

				// Check if Instance exist
				bool bActive = false;
				string instanceName = string.Empty;
				RetrieveInstanceName(targetWmiNamespace, targetManagementPath, out bActive, out instanceName);

				if (!string.IsNullOrEmpty(instanceName) && !string.IsNullOrWhiteSpace(instanceName))
				{
					bResult = true;
				}
			}
			catch
			{
				// For exception, do nothing and just return false
				bResult = false;
			}

			return bResult;
		}


		/// <summary>
		/// Retrieve instanceName from WMI
		/// </summary>
		private static void RetrieveInstanceName(string targetWmiNamespace,
			string targetManagementPath,
			out bool pbActive,
			out string pInstanceName)
		{
			// Default
			pbActive = false;
			pInstanceName = string.Empty;

			// Retrieve instanceName
			try
			{
				// Scope the WMI Namespace
				string wmiScopeString = targetWmiNamespace;

				// Make Query
				string wmiQuery = string.Format("SELECT * FROM {0}", targetManagementPath);
				ManagementObjectSearcher omcObject = new ManagementObjectSearcher(wmiScopeString, wmiQuery);

				// When several instances are returned, each one overwrites the outputs, so the
				// last one wins.
				foreach (ManagementObject instanceFound in omcObject.Get())
				{
					Console.WriteLine("-----------------------------------");
					Console.WriteLine(string.Format("{0} instance", targetManagementPath));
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
				// Any query failure reports an empty name, which callers treat as the interface
				// being absent.
				pbActive = false;
				pInstanceName = string.Empty;
			}
		}
	}
}
