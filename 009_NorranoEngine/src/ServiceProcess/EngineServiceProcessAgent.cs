/*
 * Detects which engine components are present and maps component types to Windows service names.
 * GetInstallEngine builds a bit mask by filling an EngineServiceProcessFileInfo for each of three
 * types through the private overload. The two service types count as present when a service with
 * the mapped name is installed, and the background-process type when its executable exists under
 * the 32-bit Program Files folder. EngineServiceProcessFileInfo carries one such result and can be
 * copied and compared.
 */
using System;
using System.IO;
using System.Linq;
using System.ServiceProcess;

namespace Norrano.Engine.ServiceProcess
{
	[Serializable]
	public static class EngineServiceProcessAgent
	{
		public static void GetInstallEngine(
			out EngineServiceProcessTypes pCurrentInstallEngineMask)
		{
			EngineServiceProcessFileInfo checkInfo1, checkInfo2, checkInfo3;

			// Initializes the function of output.
			pCurrentInstallEngineMask = EngineServiceProcessTypes.Unknown;

			checkInfo1 = new EngineServiceProcessFileInfo();
			// Each check fills a fresh info object, and only its FileExist decides whether that
			// type's bit is ORed in.
			GetInstallEngine(EngineServiceProcessTypes.VeldeNo, ref checkInfo1);
			if (checkInfo1.FileExist)
			{
				pCurrentInstallEngineMask = EngineServiceProcessTypes.VeldeNo | pCurrentInstallEngineMask;
			}

			checkInfo2 = new EngineServiceProcessFileInfo();
			GetInstallEngine(EngineServiceProcessTypes.EnvironmentalControl, ref checkInfo2);
			if (checkInfo2.FileExist)
			{
				pCurrentInstallEngineMask = EngineServiceProcessTypes.EnvironmentalControl | pCurrentInstallEngineMask;
			}

			checkInfo3 = new EngineServiceProcessFileInfo();
			GetInstallEngine(EngineServiceProcessTypes.GraphicsCard, ref checkInfo3);
			if (checkInfo3.FileExist)
			{
				// Example: first service installed and executable present but second service
				// missing gives 0x1 | 0x4 = 0x5; nothing found leaves Unknown (0).
				pCurrentInstallEngineMask = EngineServiceProcessTypes.GraphicsCard | pCurrentInstallEngineMask;
			}
		}


		public static void GetServiceName(
			EngineServiceProcessTypes sourceType,
			out string destinationServiceName)
		{
			// initializes the function output.
			destinationServiceName = string.Empty;

			// Only the two service types map to a name; GraphicsCard and any other value,
			// including combined flags, keep the empty string.
			switch (sourceType)
			{
				case EngineServiceProcessTypes.VeldeNo:
					destinationServiceName = "VeldeNoEngineService";
					break;
				case EngineServiceProcessTypes.EnvironmentalControl:
					destinationServiceName = "EnvironmentalControlService";
					break;
			}
		}


		#region SubRoutines (private)

		private static void GetInstallEngine(
			EngineServiceProcessTypes sourceType,
			ref EngineServiceProcessFileInfo destinationInfo)
		{
			string serviceName;

			// check to connect the function output.
			if (destinationInfo == null) return;

			// initialize the function output.
			destinationInfo.Type = sourceType;
			// For GraphicsCard this yields an empty ServiceName, since that type is detected by
			// its file instead.
			GetServiceName(sourceType, out serviceName);

			switch (sourceType)
			{
			// function output : VeldeNoEngineServiceInfo
				case EngineServiceProcessTypes.VeldeNo:
					destinationInfo.Capability = EngineServiceProcessCapabilities.Service;
					destinationInfo.ServiceName = serviceName;
					destinationInfo.FileName = "VeldeNoEngineService.exe";
					// Presence means an installed service with this name; the file name is
					// recorded but not checked.
					destinationInfo.FileExist = CheckServiceInstall(destinationInfo.ServiceName);
					break;
			// function output : EnvironmentalControlServiceInfo
				case EngineServiceProcessTypes.EnvironmentalControl:
					destinationInfo.Capability = EngineServiceProcessCapabilities.Service;
					destinationInfo.ServiceName = serviceName;
					destinationInfo.FileName = "EnvironmentalControlService.exe";
					destinationInfo.FileExist = CheckServiceInstall(destinationInfo.ServiceName);
					break;
			// function output : GraphicsCardEngineInfo
				case EngineServiceProcessTypes.GraphicsCard:
					destinationInfo.Capability = EngineServiceProcessCapabilities.BackgroundProcess;
					destinationInfo.ServiceName = serviceName;
					destinationInfo.FileName = "GraphicsCardEngine.exe";
					// The only file-based check, so its result depends on the Program Files path
					// resolving.
					destinationInfo.FileExist = CheckAppFileExist(destinationInfo.FileName);
					break;
			}
		}


		private static bool CheckServiceInstall(string serviceName)
		{
			var isInstall = false;

			if (String.IsNullOrEmpty(serviceName) || String.IsNullOrWhiteSpace(serviceName)) return isInstall;

			try
			{
				// Same exact, case-sensitive match as
				// EngineServiceController.CheckInstall(string); any enumeration error reads as not
				// installed.
				isInstall = (from s in ServiceController.GetServices() where s.ServiceName == serviceName select s).FirstOrDefault() !=
				            null;
			}
			catch
			{
				isInstall = false;
			}

			return isInstall;
		}


		private static bool CheckAppFileExist(string newFileName)
		{
			var fileExist = false;
			var targetFilePath4ProgramFilesx86 = string.Empty;

			if (String.IsNullOrEmpty(newFileName) || String.IsNullOrWhiteSpace(newFileName)) return fileExist;

			RetrieveProgramFilesx86(out targetFilePath4ProgramFilesx86);
			// The environment variable may be unset, leaving the path null; that counts as not
			// found instead of reaching Path.Combine.
			if (String.IsNullOrEmpty(targetFilePath4ProgramFilesx86) || String.IsNullOrWhiteSpace(targetFilePath4ProgramFilesx86)) return fileExist;

			// Looks in one fixed subfolder under that path, the same for every file name passed.
			fileExist = File.Exists(Path.Combine(targetFilePath4ProgramFilesx86, "NORRANO", "VeldeNoEngineService", newFileName));

			return fileExist;
		}


		/// <summary>
		/// Retrieve the program files x86 path.
		/// </summary>
		private static void RetrieveProgramFilesx86(
			out string pPath4ProgramFilesx86)
		{
			pPath4ProgramFilesx86 = String.Empty;

			// IntPtr.Size 8 means a 64-bit process and PROCESSOR_ARCHITEW6432 is set for a 32-bit
			// process on 64-bit Windows; both read ProgramFiles(x86), otherwise ProgramFiles.
			if (IntPtr.Size == 8 || !String.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432")))
			{
				// Get the value from a 64-bit process or a 32-bit WOW client.
				pPath4ProgramFilesx86 = Environment.GetEnvironmentVariable("ProgramFiles(x86)");
			}
			else
			{
				// Get the value from a non-WOW client.
				pPath4ProgramFilesx86 = Environment.GetEnvironmentVariable("ProgramFiles");
			}
		}

		#endregion SubRoutines (private)
	}


	/// <summary>
	/// Provides capabilities for Engine about ServiceProcess.
	/// </summary>
	internal class EngineServiceProcessFileInfo : IEquatable<EngineServiceProcessFileInfo>
	{
		public EngineServiceProcessFileInfo()
		{
			// Defaults describe an unchecked entry: unknown type and capability, empty names, not
			// found.
			this.Type = EngineServiceProcessTypes.Unknown;
			this.Capability = EngineServiceProcessCapabilities.Unknow;
			this.ServiceName = String.Empty;
			this.FileName = String.Empty;
			this.FileExist = false;
		}


		public EngineServiceProcessTypes Type
		{
			get;
			set;
		}


		public EngineServiceProcessCapabilities Capability
		{
			get;
			set;
		}


		public string ServiceName
		{
			get;
			set;
		}


		public string FileName
		{
			get;
			set;
		}


		public bool FileExist
		{
			get;
			set;
		}


		public object Clone()
		{
			// Copies each property; strings are immutable, so the copy shares no changeable state
			// with the original.
			var targetObject = new EngineServiceProcessFileInfo
			{
				Type = this.Type,
				Capability = this.Capability,
				ServiceName = this.ServiceName,
				FileName = this.FileName,
				FileExist = this.FileExist
			};

			return targetObject;
		}


		public bool Equals(EngineServiceProcessFileInfo other)
		{
			var isEqual = false;

			if (this.Type != other.Type) return isEqual;
			if (this.Capability != other.Capability) return isEqual;
			// Names compare case-insensitively with the invariant culture, so "Svc.exe" and
			// "svc.EXE" are equal; enums and FileExist must match exactly.
			if (String.Compare(this.ServiceName, other.ServiceName, true, System.Globalization.CultureInfo.InvariantCulture) != 0) return isEqual;
			if (String.Compare(this.FileName, other.FileName, true, System.Globalization.CultureInfo.InvariantCulture) != 0) return isEqual;
			if (this.FileExist != other.FileExist) return isEqual;

			isEqual = true;
			return isEqual;
		}
	}
}
