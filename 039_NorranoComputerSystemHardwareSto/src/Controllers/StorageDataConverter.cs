using System.Collections.Generic;

using Norrano.ComputerSystemHardware.Storage;
using Norrano.ComputerSystemHardware.Storage.Controllers;
using Norrano.ComputerSystemHardware.Storage.Controllers.Phison;
using Norrano.ComputerSystemHardware.Storage.Controllers.RealTek;
using Norrano.ComputerSystemHardware.Storage.Win32.SATA;
using Norrano.ComputerSystemHardware.Storage.Win32.PCIe;

namespace Norrano.ComputerSystemHardware.Storage.Controllers {

	/// <summary>
	/// Define Storage Data Converter Class
	/// </summary>
	public static class StorageDataConverter {

		#region method

		/// <summary>
		/// Get storage controller vendor
		/// </summary>
		/// <param name="sourceVendorID">source vendor ID</param>
		/// <returns>storage controller vendor</returns>
		public static StorageControllerVendors ToControllerVendor(int sourceVendorID) {
			StorageControllerVendors outputControllerVendor = StorageControllerVendors.Unknown;
			switch ( sourceVendorID ) {
				case 6535: outputControllerVendor = StorageControllerVendors.Phison; break;
				case 4332: outputControllerVendor = StorageControllerVendors.RealTek; break;
				case 5964: outputControllerVendor = StorageControllerVendors.AsMedia; break;
				case 5421: outputControllerVendor = StorageControllerVendors.JMicron; break;
				case 32902: outputControllerVendor = StorageControllerVendors.Intel; break;
				case 5197: outputControllerVendor = StorageControllerVendors.Samsung; break;
				case 7614: outputControllerVendor = StorageControllerVendors.Innogrit; break;
				case 4719: outputControllerVendor = StorageControllerVendors.SiliconMotionInc; break;
				// Unlisted IDs are cast straight into the enum, so the result is a numeric value
				// with no named member rather than Unknown. The cases are decimal, for example
				// 32902 is 0x8086.
				default: outputControllerVendor = (StorageControllerVendors)sourceVendorID; break;
			}
			return outputControllerVendor;
		}

		/// <summary>
		/// Get SATA Storage Controller Vendors
		/// </summary>
		/// <param name="sourceSmartInformation">source SMART Information</param>
		/// <returns>storage controller vendor</returns>
		internal static StorageControllerVendors ToSATAControllerVendors(List<DriveAttributeValue> sourceSmartInformation) {
			StorageControllerVendors outputControllerVendor = StorageControllerVendors.Unknown;
			// An empty list returns Unknown before any indexing. A null list is not handled and
			// throws on Count.
			if ( sourceSmartInformation.Count == 0 ) {
				return outputControllerVendor;
			} // End if
			// Phison layouts have 9 at index 1 and RealTek layouts have 5, so both checks never
			// match the same list and their order does not change the result. Any other layout
			// stays Unknown.
			if ( CheckPhison(sourceSmartInformation) ) {
				outputControllerVendor = StorageControllerVendors.Phison;
			} else if ( CheckRealTek(sourceSmartInformation) ) {
				outputControllerVendor = StorageControllerVendors.RealTek;
			} // End if
			return outputControllerVendor;
		}

		/// <summary>
		/// Parse Storage Bus Interface
		/// </summary>
		/// <param name="sourceCommonIdentifyData">source common identify data</param>
		/// <returns>storage bus interface</returns>
		public static StorageBusInterfaceTypes ParseBusInterface(CommonIdentifyData sourceCommonIdentifyData) {
			StorageControllerVendors localControllerVendor = StorageControllerVendors.Unknown;
			StorageBusInterfaceTypes localBusInterface = StorageBusInterfaceTypes.None;
			localControllerVendor = StorageDataConverter.ToControllerVendor(sourceCommonIdentifyData.VendorID);
			// Only RealTek and Phison IDs get a bus type. Every other vendor, including Intel and
			// Samsung, yields None.
			switch ( localControllerVendor ) {
				case StorageControllerVendors.RealTek:
					localBusInterface = StorageDataConverter.ParseRealTekControllerBusInterface(sourceCommonIdentifyData.ConnectInterface);
					break;
				case StorageControllerVendors.Phison:
					localBusInterface = StorageDataConverter.ParsePhisonControllerBusInterface(sourceCommonIdentifyData.ConnectInterface);
					break;
			} // End switch
			return localBusInterface;
		}

		/// <summary>
		/// Parse Phison Controller Bus Interface
		/// </summary>
		/// <param name="sourceConnectInterface">source connect interface</param>
		/// <returns>StorageBusInterfaceTypes</returns>
		public static StorageBusInterfaceTypes ParsePhisonControllerBusInterface(int sourceConnectInterface) {
			StorageBusInterfaceTypes outputTypes = StorageBusInterfaceTypes.None;
			PhisonCommandInterfaceTypes localPhisonCommandInterfaceTypes = PhisonCommandInterfaceTypes.Unknown;
			// The int is cast without a range check. A value matching no case leaves None.
			localPhisonCommandInterfaceTypes = (PhisonCommandInterfaceTypes)sourceConnectInterface;
			switch ( localPhisonCommandInterfaceTypes ) {
				case PhisonCommandInterfaceTypes.PCIe_NVME:
				case PhisonCommandInterfaceTypes.PCIe_SCSI_NVME:
					outputTypes = StorageBusInterfaceTypes.PCIe;
					break;
				case PhisonCommandInterfaceTypes.SATA_IDE:
					outputTypes = StorageBusInterfaceTypes.SATA;
					break;
			} // End switch
			return outputTypes;
		}

		/// <summary>
		/// Parse RealTek Controller Bus Interface
		/// </summary>
		/// <param name="sourceConnectInterface">source connect interface</param>
		/// <returns>StorageBusInterfaceTypes</returns>
		public static StorageBusInterfaceTypes ParseRealTekControllerBusInterface(int sourceConnectInterface) {
			StorageBusInterfaceTypes outputTypes = StorageBusInterfaceTypes.None;
			RealTekCommandInterfaceTypes localRealTekCommandInterfaceTypes = RealTekCommandInterfaceTypes.Unknown;
			// The int is cast without a range check. A value matching no case leaves None.
			localRealTekCommandInterfaceTypes = (RealTekCommandInterfaceTypes)sourceConnectInterface;
			switch ( localRealTekCommandInterfaceTypes ) {
				case RealTekCommandInterfaceTypes.PCIe_NVME:
				case RealTekCommandInterfaceTypes.PCIe_SCSI_NVME:
					outputTypes = StorageBusInterfaceTypes.PCIe;
					break;
				case RealTekCommandInterfaceTypes.SATA_IDE:
					outputTypes = StorageBusInterfaceTypes.SATA;
					break;
			} // End switch
			return outputTypes;
		}

		/// <summary>
		/// Parse Enable Feature
		/// </summary>
		/// <param name="sourceCommonIdentifyData">source Common Identify Data</param>
		/// <param name="destinationFeatureEnableTable">destination Feature Enable Table</param>
		public static void ParseEnableFeature(CommonIdentifyData sourceCommonIdentifyData, ref List<string> destinationFeatureEnableTable) {
			string localFeatureItem = string.Empty;
			StorageControllerVendors localControllerVendor = StorageControllerVendors.Unknown;
			StorageBusInterfaceTypes localStorageBusInterfaceTypes = StorageBusInterfaceTypes.None;
			// Check destination variable for null
			if ( destinationFeatureEnableTable == null ) {
				return;
			} // End if
			// if destination variable has elements, need to Clear
			if ( destinationFeatureEnableTable.Count > 0 ) {
				destinationFeatureEnableTable.Clear();
			} // End if
			// parse
			localControllerVendor = StorageDataConverter.ToControllerVendor(sourceCommonIdentifyData.VendorID);
			// The destination was cleared above, so the result always replaces earlier contents.
			// Every branch reads the bus type through the Phison converter, whatever the vendor.
			// When it is neither SATA nor PCIe, the list holds only "S.M.A.R.T.".
			switch ( localControllerVendor ) {
				case StorageControllerVendors.RealTek:
				case StorageControllerVendors.Phison:
					localStorageBusInterfaceTypes = Norrano.ComputerSystemHardware.Storage.Controllers.Phison.PhisonDataConverter.ToStorageInterface(sourceCommonIdentifyData.ConnectInterface);
					switch ( localStorageBusInterfaceTypes ) {
						case StorageBusInterfaceTypes.SATA:
							StorageDataConverter.ParseEnableFeature4SataDevice(sourceCommonIdentifyData, ref destinationFeatureEnableTable);
							break;
						case StorageBusInterfaceTypes.PCIe:
							StorageDataConverter.ParseEnableFeature4PCIeDevice(sourceCommonIdentifyData, ref destinationFeatureEnableTable);
							break;
						default:
							destinationFeatureEnableTable.Add("S.M.A.R.T.");
							break;
					} // End switch
					break;
				case StorageControllerVendors.Innogrit:
					localStorageBusInterfaceTypes = Norrano.ComputerSystemHardware.Storage.Controllers.Phison.PhisonDataConverter.ToStorageInterface(sourceCommonIdentifyData.ConnectInterface);
					// Innogrit SATA drives get only "S.M.A.R.T." and their SATA feature words are
					// not read. Only PCIe is parsed in detail.
					if ( localStorageBusInterfaceTypes == StorageBusInterfaceTypes.SATA ) {
						destinationFeatureEnableTable.Add("S.M.A.R.T.");
					} else if ( localStorageBusInterfaceTypes == StorageBusInterfaceTypes.PCIe ) {
						StorageDataConverter.ParseEnableFeature4PCIeDevice(sourceCommonIdentifyData, ref destinationFeatureEnableTable);
					} else {
						destinationFeatureEnableTable.Add("S.M.A.R.T.");
					} // End if
					break;
				default:
					localStorageBusInterfaceTypes = Norrano.ComputerSystemHardware.Storage.Controllers.Phison.PhisonDataConverter.ToStorageInterface(sourceCommonIdentifyData.ConnectInterface);
					switch ( localStorageBusInterfaceTypes ) {
						case StorageBusInterfaceTypes.SATA:
							StorageDataConverter.ParseEnableFeature4SataDevice(sourceCommonIdentifyData, ref destinationFeatureEnableTable);
							break;
						case StorageBusInterfaceTypes.PCIe:
							StorageDataConverter.ParseEnableFeature4PCIeDevice(sourceCommonIdentifyData, ref destinationFeatureEnableTable);
							break;
						default:
							destinationFeatureEnableTable.Add("S.M.A.R.T.");
							break;
					} // End switch
					break;
			} // End switch
		}

		/// <summary>
		/// Parse Enable Feature 4 PCIe Device
		/// </summary>
		/// <param name="sourceCommonIdentifyData">source Common Identify Data</param>
		/// <param name="destinationFeatureEnableTable">destination Feature Enable Table</param>
		public static void ParseEnableFeature4PCIeDevice(CommonIdentifyData sourceCommonIdentifyData, ref List<string> destinationFeatureEnableTable) {
			string localFeatureItem = string.Empty;
			PCIeIdentifyData localPCIeIdentifyData = null;
			// Check destination variable for null
			if ( destinationFeatureEnableTable == null ) {
				return;
			} // End if
			// if destination variable has elements, Need to Clear
			if ( destinationFeatureEnableTable.Count > 0 ) {
				destinationFeatureEnableTable.Clear();
			} // End if
			// parse
			localPCIeIdentifyData = sourceCommonIdentifyData as PCIeIdentifyData;
			// Data that is not PCIeIdentifyData leaves the list empty, since it was already
			// cleared.
			if ( localPCIeIdentifyData == null ) {
				return;
			} // End if
			// S.M.A.R.T. is always listed first here. TRIM follows only when the Dataset
			// Management bit is set.
			localFeatureItem = "S.M.A.R.T.";
			destinationFeatureEnableTable.Add(localFeatureItem);
			if ( localPCIeIdentifyData.OptionalNVMCommandSupported.HasFlag(OptionalNVMCommandSupportTypes.DatasetManagement) == true ) {
				localFeatureItem = "TRIM";
				destinationFeatureEnableTable.Add(localFeatureItem);
			} // End if
		}

		/// <summary>
		/// Parse Enable Feature 4 SATA Device
		/// </summary>
		/// <param name="sourceCommonIdentifyData">source Common Identify Data</param>
		/// <param name="destinationFeatureEnableTable">destination Feature Enable Table</param>
		public static void ParseEnableFeature4SataDevice(CommonIdentifyData sourceCommonIdentifyData, ref List<string> destinationFeatureEnableTable) {
			string localFeatureItem = string.Empty;
			SATAIdentifyData localSATAIdentifyData = null;
			List<string> localFeatureTable = null;
			// Check destination variable for null
			if ( destinationFeatureEnableTable == null ) {
				return;
			} // End if
			// if destination variable has elements, Need to Clear
			if ( destinationFeatureEnableTable.Count > 0 ) {
				destinationFeatureEnableTable.Clear();
			} // End if
			// parse
			localSATAIdentifyData = sourceCommonIdentifyData as SATAIdentifyData;
			// A null or non-SATA object leaves the list empty, since it was already cleared.
			if ( localSATAIdentifyData == null ) {
				return;
			} // End if
			// This overload clears the destination and then fills it with command-set items, so it
			// must run before the appends below or it would wipe them.
			ParseEnableFeature4SataDevice(localSATAIdentifyData.CommandAndFeatureSetsEnabled, ref destinationFeatureEnableTable);
			// One scratch list is shared by three helpers. Each helper clears it first, so earlier
			// items are not appended twice. With Smart and APM enabled, NCQ set, Cleared To Zero
			// not set, TRIM and DEVSLP set, the result is S.M.A.R.T., APM, NCQ, TRIM, DevSleep.
			localFeatureTable = new List<string>();
			ParseCapabilities4SataDevice(localSATAIdentifyData.Capabilities, ref localFeatureTable);
			for ( int currentErrorIndex = 0; currentErrorIndex < localFeatureTable.Count; currentErrorIndex++ ) {
				destinationFeatureEnableTable.Add(localFeatureTable[currentErrorIndex]);
			} // End for
			ParseDataSetManagementCommandSupporteds4SataDevice(localSATAIdentifyData.DataSetManagementCommandSupported, ref localFeatureTable);
			for ( int currentErrorIndex = 0; currentErrorIndex < localFeatureTable.Count; currentErrorIndex++ ) {
				destinationFeatureEnableTable.Add(localFeatureTable[currentErrorIndex]);
			} // End for
			ParseSerialATAFeaturesSupported4SataDevice(localSATAIdentifyData.SerialATAFeaturesSupported, ref localFeatureTable);
			for ( int currentErrorIndex = 0; currentErrorIndex < localFeatureTable.Count; currentErrorIndex++ ) {
				destinationFeatureEnableTable.Add(localFeatureTable[currentErrorIndex]);
			} // End for
		}

		/// <summary>
		/// Find Unused DiskDriveInfos
		/// </summary>
		/// <param name="sourceDDInfos">source DDInfos</param>
		/// <param name="comareDDInfos">comare DDInfos</param>
		/// <param name="destinationDDInfos">destination DDInfos</param>
		public static void FindUnused(List<DiskDriveInfo> sourceDDInfos, List<CommonIdentifyData> comareDDInfos, ref List<DiskDriveInfo> destinationDDInfos) {
			// Check parameter
			if ( sourceDDInfos == null || sourceDDInfos.Count == 0 ) {
				// These early returns leave the destination untouched, not cleared. When the
				// source is empty or the compare list is null, a reused list keeps its earlier
				// entries.
				return;
			} // End if
			if ( comareDDInfos == null ) {
				return;
			} // End if
			if ( destinationDDInfos == null ) {
				return;
			} // End if
			// Check if emptied destination variable
			if ( destinationDDInfos.Count > 0 ) {
				// The list is cleared only after every parameter check has passed.
				destinationDDInfos.Clear();
			} // End if
			// Parse
			foreach ( DiskDriveInfo diskDriveInfo in sourceDDInfos ) {
				// A drive is kept when its Index has no match in comareDDInfos, meaning IndexOf
				// returned a negative value. The Clone result is added, not the source instance.
				if ( CommonIdentifyData.IndexOf(comareDDInfos, diskDriveInfo.Index) < 0 ) {
					destinationDDInfos.Add((DiskDriveInfo)diskDriveInfo.Clone());
				} // End if
			} // End foreach
		}
		/// <summary>
		/// Parse Enable Feature 4 SATA Device
		/// </summary>
		/// <param name="sourceFlagValue">source Flag Value</param>
		/// <param name="destinationFeatureEnableTable">destination Feature Enable Table</param>
		private static void ParseEnableFeature4SataDevice(List<SATACommandAndFeatureSetEnableTypes> sourceFlagValue, ref List<string> destinationFeatureEnableTable) {
			string localFeatureItem = string.Empty;
			// Check destination variable for null
			if ( destinationFeatureEnableTable == null ) {
				return;
			} // End if
			// if destination variable has elements, Need to Clear
			if ( destinationFeatureEnableTable.Count > 0 ) {
				destinationFeatureEnableTable.Clear();
			} // End if
			// parse
			for ( int currentCandFSIndex = 0; currentCandFSIndex < sourceFlagValue.Count; currentCandFSIndex++ ) {
				// Values other than Smart and APM set no label and are skipped. Duplicate values
				// in the source produce duplicate entries.
				switch ( sourceFlagValue[currentCandFSIndex] ) {
					case SATACommandAndFeatureSetEnableTypes.Smart:
						localFeatureItem = "S.M.A.R.T.";
						break;
					case SATACommandAndFeatureSetEnableTypes.APM:
						localFeatureItem = "APM";
						break;
				} // End switch
				if ( string.IsNullOrEmpty(localFeatureItem) == false && string.IsNullOrWhiteSpace(localFeatureItem) == false ) {
					destinationFeatureEnableTable.Add(localFeatureItem);
					// The label is reset after each add, so an unmatched value in the next pass
					// adds nothing.
					localFeatureItem = string.Empty;
				} // End if
			} // End for
		}

		/// <summary>
		/// Parse Capabilities 4 SATA Device
		/// </summary>
		/// <param name="sourceFlagValue">source Flag Value</param>
		/// <param name="destinationFeatureEnableTable">destination Feature Enable Table</param>
		private static void ParseCapabilities4SataDevice(SATACapabilityTypes sourceFlagValue, ref List<string> destinationFeatureEnableTable) {
			// Check destination variable for null
			if ( destinationFeatureEnableTable == null ) {
				return;
			} // End if
			// if destination variable has elements, Need to Clear
			if ( destinationFeatureEnableTable.Count > 0 ) {
				destinationFeatureEnableTable.Clear();
			} // End if
			// When both bits are set, Cleared To Zero is listed before NCQ.
			if ( sourceFlagValue.HasFlag(SATACapabilityTypes.Cleared2Zero) == true ) {
				destinationFeatureEnableTable.Add("Cleared To Zero");
			} // End if
			if ( sourceFlagValue.HasFlag(SATACapabilityTypes.NCQ) == true ) {
				destinationFeatureEnableTable.Add("NCQ");
			} // End if
		}

		/// <summary>
		/// Parse DataSetManagementCommandSupported 4 SATA Device
		/// </summary>
		/// <param name="sourceFlagValue">source Flag Value</param>
		/// <param name="destinationFeatureEnableTable">destination Feature Enable Table</param>
		private static void ParseDataSetManagementCommandSupporteds4SataDevice(SATADataSetManagementCommandSupportTypes sourceFlagValue, ref List<string> destinationFeatureEnableTable) {
			// Check destination variable for null
			if ( destinationFeatureEnableTable == null ) {
				return;
			} // End if
			// if destination variable has elements, need to Clear
			if ( destinationFeatureEnableTable.Count > 0 ) {
				destinationFeatureEnableTable.Clear();
			} // End if
			// check if supported trim
			if ( sourceFlagValue.HasFlag(SATADataSetManagementCommandSupportTypes.Trim) == true ) {
				destinationFeatureEnableTable.Add("TRIM");
			} // End if
		}

		/// <summary>
		/// Parse Serial ATA Features Supported 4 SATA Device
		/// </summary>
		/// <param name="sourceFlagValue">source Flag Value</param>
		/// <param name="destinationFeatureTable">destination Feature Table</param>
		private static void ParseSerialATAFeaturesSupported4SataDevice(SATAFeaturesSupportTypes sourceFlagValue, ref List<string> destinationFeatureTable) {
			// Check destination variable for null
			if ( destinationFeatureTable == null ) {
				return;
			} // End if
			// if destination variable has elements, Need to Clear
			if ( destinationFeatureTable.Count > 0 ) {
				destinationFeatureTable.Clear();
			} // End if
			// parse
			if ( sourceFlagValue.HasFlag(SATAFeaturesSupportTypes.DEVSLP) == true ) {
				destinationFeatureTable.Add("DevSleep");
			} // End if
		}

		/// <summary>
		/// Check Phison
		/// </summary>
		/// <param name="sourceSmartInformation">source SMART Information</param>
		/// <returns>if true is match phison</returns>
		private static bool CheckPhison(List<DriveAttributeValue> sourceSmartInformation) {
			bool outputCheck = false;
			// Only the leading entries are compared, each at a fixed position, so attributes after
			// these still match. Count > 10 guarantees indexes 0 to 10 exist before && reaches
			// them. The else-if takes the ten-entry layout that lacks identifier 194, so 218, 231
			// and 241 move up one index.
			if ( sourceSmartInformation.Count > 10 &&
					sourceSmartInformation[0].Identifier == 1 &&
					sourceSmartInformation[1].Identifier == 9 &&
					sourceSmartInformation[2].Identifier == 12 &&
					sourceSmartInformation[3].Identifier == 168 &&
					sourceSmartInformation[4].Identifier == 170 &&
					sourceSmartInformation[5].Identifier == 173 &&
					sourceSmartInformation[6].Identifier == 192 &&
					sourceSmartInformation[7].Identifier == 194 &&
					sourceSmartInformation[8].Identifier == 218 &&
					sourceSmartInformation[9].Identifier == 231 &&
					sourceSmartInformation[10].Identifier == 241 ) {
				outputCheck = true;
			} else if ( sourceSmartInformation.Count > 9 &&
					sourceSmartInformation[0].Identifier == 1 &&
					sourceSmartInformation[1].Identifier == 9 &&
					sourceSmartInformation[2].Identifier == 12 &&
					sourceSmartInformation[3].Identifier == 168 &&
					sourceSmartInformation[4].Identifier == 170 &&
					sourceSmartInformation[5].Identifier == 173 &&
					sourceSmartInformation[6].Identifier == 192 &&
					sourceSmartInformation[7].Identifier == 218 &&
					sourceSmartInformation[8].Identifier == 231 &&
					sourceSmartInformation[9].Identifier == 241 ) {
				outputCheck = true;
			} // End if
			return outputCheck;
		}

		/// <summary>
		/// Check RealTek
		/// </summary>
		/// <param name="sourceSmartInformation">source SMART Information</param>
		/// <returns>if true is match realtek</returns>
		private static bool CheckRealTek(List<DriveAttributeValue> sourceSmartInformation) {
			bool outputCheck = false;
			// The first layout has ten entries with 161 at index 4. The second needs at least
			// twenty entries and has 160 at index 4, so a list can match only one of them. As in
			// CheckPhison, trailing entries are ignored and Count guards every index read.
			if ( sourceSmartInformation.Count > 9 &&
					sourceSmartInformation[0].Identifier == 1 &&
					sourceSmartInformation[1].Identifier == 5 &&
					sourceSmartInformation[2].Identifier == 9 &&
					sourceSmartInformation[3].Identifier == 12 &&
					sourceSmartInformation[4].Identifier == 161 &&
					sourceSmartInformation[5].Identifier == 162 &&
					sourceSmartInformation[6].Identifier == 163 &&
					sourceSmartInformation[7].Identifier == 164 &&
					sourceSmartInformation[8].Identifier == 166 &&
					sourceSmartInformation[9].Identifier == 167 ) {
				outputCheck = true;
			} else if ( sourceSmartInformation.Count > 19 &&
					sourceSmartInformation[0].Identifier == 1 &&
					sourceSmartInformation[1].Identifier == 5 &&
					sourceSmartInformation[2].Identifier == 9 &&
					sourceSmartInformation[3].Identifier == 12 &&
					sourceSmartInformation[4].Identifier == 160 &&
					sourceSmartInformation[5].Identifier == 161 &&
					sourceSmartInformation[6].Identifier == 163 &&
					sourceSmartInformation[7].Identifier == 164 &&
					sourceSmartInformation[8].Identifier == 165 &&
					sourceSmartInformation[9].Identifier == 166 &&
					sourceSmartInformation[10].Identifier == 167 &&
					sourceSmartInformation[11].Identifier == 148 &&
					sourceSmartInformation[12].Identifier == 149 &&
					sourceSmartInformation[13].Identifier == 150 &&
					sourceSmartInformation[14].Identifier == 151 &&
					sourceSmartInformation[15].Identifier == 159 &&
					sourceSmartInformation[16].Identifier == 168 &&
					sourceSmartInformation[17].Identifier == 169 &&
					sourceSmartInformation[18].Identifier == 177 &&
					sourceSmartInformation[19].Identifier == 181 ) {
				outputCheck = true;
			} // End if
			return outputCheck;
		}

		#endregion // method
	} // End class
} // End namespace
