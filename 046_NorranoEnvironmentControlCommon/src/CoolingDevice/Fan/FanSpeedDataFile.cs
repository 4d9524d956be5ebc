/*
 * Stores one fan-speed profile as an XML file at FilePath: a FanSpeedDatas root with one child
 * element per FanSpeedData, converted by the ToXElement and FromXElement extension methods.
 * Instance members work on whatever path the caller sets. The static GetCount and DeleteAll work
 * on a directory and search pattern and look only at top-level files.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Linq;

using Norrano.WinRegistry;
using Norrano.Xml;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
	internal class FanSpeedDataFile : FanSpeedDataAccessBase
	{
		#region Constructor
		public FanSpeedDataFile()
			: this(string.Empty)
		{

		}

		public FanSpeedDataFile(string filePath)
			: base()
		{
			this.FilePath = filePath;
		}
		#endregion

		#region Properties
		public string FilePath
		{
			get;
			set;
		}

		/// <summary>
		/// An empty path counts as not existing, so the default constructor gives an instance whose
		/// Exists is false until FilePath is set.
		/// </summary>
		public override bool Exists
		{
			get
			{
				if (string.IsNullOrEmpty(this.FilePath))
					return false;

				return File.Exists(this.FilePath);
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Unlike the registry store, a missing file throws FileNotFoundException. The collection
		/// is cleared before loading, so a load or conversion failure leaves it empty or partly
		/// filled.
		/// </summary>
		public override void Read(ref FanSpeedDataCollection pFanSpeedDatas)
		{
			if (!this.Exists)
				throw new FileNotFoundException();

			if (pFanSpeedDatas.Count > 0)
				pFanSpeedDatas.Clear();

			try
			{
				XElement xmlContents = XElement.Load(this.FilePath);
				FanSpeedData profileData;

				foreach (XElement item in xmlContents.Elements())
				{
					profileData = item.FromXElement<FanSpeedData>();
					pFanSpeedDatas.Add(profileData);
				}
			}
			catch
			{
				throw;
			}
		}
		/// <summary>
		/// An empty FilePath returns without doing anything. The new contents are written to a
		/// temporary file first, and the old file is only replaced once that write has succeeded.
		/// </summary>
		public override void Write(ref FanSpeedDataCollection pFanSpeedDatas)
		{
			if (string.IsNullOrEmpty(this.FilePath))
				return;

			try
			{
				XElement xmlContents = new XElement("FanSpeedDatas");
				XElement profileItem;

				foreach (FanSpeedData item in pFanSpeedDatas)
				{
					profileItem = item.ToXElement<FanSpeedData>();
					xmlContents.Add(profileItem);
				}

				// Example: ...\Profile\FanCalibrate0.xml is saved first as
				// ...\Profile\FanCalibrate0.xml.tmp, then moved to the original name after the old
				// file is deleted.
				string tempPath = this.FilePath + ".tmp";
				xmlContents.Save(tempPath);

				if (File.Exists(this.FilePath))
					File.Delete(this.FilePath);

				File.Move(tempPath, this.FilePath);
			}
			catch
			{
				throw;
			}
		}
		public override void Delete()
		{
			if (string.IsNullOrEmpty(this.FilePath))
				return;

			if (!File.Exists(this.FilePath))
				return;

			File.Delete(this.FilePath);
		}

		/// <summary>
		/// Returns 0 for a blank or missing directory, a blank pattern, or any error; otherwise it
		/// returns the number of top-level files matching the pattern.
		/// </summary>
		public static int GetCount(string saveDirectoryPath, string searchPattern)
		{
			int iResult = 0;

			try
			{
				if (string.IsNullOrEmpty(saveDirectoryPath) || string.IsNullOrWhiteSpace(saveDirectoryPath))
					return iResult;
				if (!Directory.Exists(saveDirectoryPath))
					return iResult;

				if (string.IsNullOrEmpty(searchPattern) || string.IsNullOrWhiteSpace(searchPattern))
					return iResult;

				iResult = Directory.GetFiles(saveDirectoryPath, searchPattern).Count();
			}
			catch
			{
				iResult = 0;
			}

			return iResult;
		}

		/// <summary>
		/// A blank pattern deletes every file in the directory. Errors are swallowed, and a failure
		/// part way through leaves the remaining files in place.
		/// </summary>
		public static void DeleteAll(string saveDirectoryPath, string searchPattern)
		{
			if (string.IsNullOrEmpty(saveDirectoryPath) || string.IsNullOrWhiteSpace(saveDirectoryPath))
				return;
			if (!Directory.Exists(saveDirectoryPath))
				return;

			try
			{
				string[] filePaths;
				if (string.IsNullOrEmpty(searchPattern) || string.IsNullOrWhiteSpace(searchPattern))
					filePaths = Directory.GetFiles(saveDirectoryPath);
				else
					filePaths = Directory.GetFiles(saveDirectoryPath, searchPattern);
				if (filePaths.Count() == 0)
					return;

				foreach (string filePath in filePaths)
					File.Delete(filePath);
			}
			catch
			{
			}
		}
		#endregion
	}
}
