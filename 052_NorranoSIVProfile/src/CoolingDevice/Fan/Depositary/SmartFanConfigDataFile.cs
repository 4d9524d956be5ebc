/*
 * Stores a SmartFanConfig as a hidden XML file at FilePath. Write serializes to a temporary file,
 * replaces the old file with it, marks the result hidden and then raises the profile-changed
 * event; Read replaces the caller's object with the deserialized one. Read and Write pass every
 * exception on to the caller. The static GetCount and DeleteAll act on every file in a directory
 * that matches a search pattern.
 */
using System;
using System.Linq;

using Norrano;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.Xml;
using System.IO;

namespace Norrano.SIV.Profile.CoolingDevice.Fan.Depositary
{
	internal class SmartFanConfigDataFile : SmartFanConfigAccessBase
	{
		public SmartFanConfigDataFile() : this(string.Empty)
		{
		}

		public SmartFanConfigDataFile(string filePath)
		{
			FilePath = filePath;
		}

		public string FilePath
		{
			get;
			set;
		}

		/// <summary>
		/// False for a null, empty or whitespace path, so Read and Delete do nothing in those
		/// cases.
		/// </summary>
		public override bool Exists
		{
			get 
			{
				if (string.IsNullOrEmpty(FilePath))
				{
					return false;
				}
				if (string.IsNullOrWhiteSpace(FilePath))
				{
					return false;
				}

				return File.Exists(FilePath);
			}
		}

		#region Override Method
		//  READ
		public override void Read(ref SmartFanConfig pFanConfig)
		{
			// A missing file leaves the caller's object unchanged instead of resetting it.
			if (!Exists)
			{
				return;
			}

			try
			{
				pFanConfig = XmlGenerater.SerializeObjectFromXML<SmartFanConfig>(FilePath);
			}
			catch
			{
				throw;
			}
		}

		// WRITE
		public override void Write(ref SmartFanConfig pFanConfig)
		{
			if (string.IsNullOrEmpty(FilePath))
			{
				return;
			}
			if (string.IsNullOrWhiteSpace(FilePath))
			{
				return;
			}
			try
			{
				// The profile is serialized to a temporary file first; the old file is deleted
				// only after that succeeded.
				string tempPath = FilePath + ".tmp";
				XmlGenerater.SerializeObjectToXML<SmartFanConfig>(pFanConfig, tempPath);
				if (File.Exists(FilePath))
				{
					// The old file is removed first so that File.Move can take its name.
					File.Delete(FilePath);
				}
				File.Move(tempPath, FilePath);
				// The hidden attribute is added only when missing, keeping the file's other
				// attributes.
				if ((File.GetAttributes(FilePath) & FileAttributes.Hidden) != FileAttributes.Hidden)
				{
					File.SetAttributes(FilePath, File.GetAttributes(FilePath) | FileAttributes.Hidden);
				}
				// Only a successful Write raises the change event; Delete raises none.
				OnProfilesChanged(this, EventArgs.Empty);
			}
			catch
			{
				throw;
			}
		}

		// DELETE
		public override void Delete()
		{
			if (!Exists)
			{
				return;
			}

			File.Delete(FilePath);
		}
		#endregion


		#region Public Constant Methods
		/// <summary>
		/// Returns 0 for a blank or missing directory, for a blank pattern, or on any exception;
		/// only files directly in the directory are counted.
		/// </summary>
		public static int GetCount(string saveDirectoryPath, string searchPattern)
		{
			int nReturn = 0;
			string strProfileFileSavePath = string.Empty;
			string strProfileFileSearchPattern = string.Empty;

			try
			{
				if (string.IsNullOrEmpty(saveDirectoryPath) || string.IsNullOrWhiteSpace(saveDirectoryPath))
				{
					return nReturn;
				}
				if (Directory.Exists(saveDirectoryPath) == false)
				{
					return nReturn;
				}
				strProfileFileSavePath = saveDirectoryPath;

				if (string.IsNullOrEmpty(searchPattern) || string.IsNullOrWhiteSpace(searchPattern))
				{
					return nReturn;
				}
				strProfileFileSearchPattern = searchPattern;

				nReturn = Directory.GetFiles(strProfileFileSavePath, strProfileFileSearchPattern).Count();
			}
			catch
			{
				nReturn = 0;
			}

			return nReturn;
		}

		/// <summary>
		/// Unlike GetCount, a blank pattern here selects every file in the directory. Errors are
		/// swallowed, so files deleted before a failure stay deleted.
		/// </summary>
		public static void DeleteAll(string saveDirectoryPath, string searchPattern)
		{
			string[] strFiles;

			if (string.IsNullOrEmpty(saveDirectoryPath) || string.IsNullOrWhiteSpace(saveDirectoryPath))
			{
				return;
			}
			if (Directory.Exists(saveDirectoryPath) == false)
			{
				return;
			}

			try
			{
				if (string.IsNullOrEmpty(searchPattern) || string.IsNullOrWhiteSpace(searchPattern))
				{
					strFiles = Directory.GetFiles(saveDirectoryPath);
				}
				else
				{
					strFiles = Directory.GetFiles(saveDirectoryPath, searchPattern);
				}
				if (strFiles.Count() == 0)
				{
					return;
				}

				foreach (string str in strFiles)
				{
					File.Delete(str);
				}
			}
			catch
			{ }
		}
		#endregion
	}
}
