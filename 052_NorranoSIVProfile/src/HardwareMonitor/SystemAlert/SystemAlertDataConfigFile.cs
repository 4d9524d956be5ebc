/*
 * Stores sensor alert settings in an XML file at FilePath and loads them back. The root element
 * carries a scan-time attribute that is read and written as cycleDetection. Each child element is
 * one SystemAlertDataConfig, which DeSerializer rebuilds and the Read overloads route by Type into
 * the caller's lists. The Read overloads differ only in which sensor types they keep. The Write
 * overloads differ in which lists they serialize, in a fixed order, through
 * XmlGenerater.ToXElement, before saving via a temporary file and marking the result hidden. Every
 * Read and Write overload first rejects an empty FilePath with FileNotFoundException.
 */
namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert
{
	using Norrano.EnvironmentControl.Common.HardwareMonitor;
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Xml.Linq;
    using Norrano.Xml;
	using System.Xml.Serialization;

	internal class SystemAlertDataConfigFile : SystemAlertDataConfigAccessBase
    {
        #region Properties

        /// <summary>
        /// An empty path makes Exists false and makes every Read and Write throw until FilePath is
        /// set.
        /// </summary>
        public SystemAlertDataConfigFile() : this(string.Empty)
        {
        }

        public SystemAlertDataConfigFile(string filePath)
		{
			this.FilePath = filePath;
		}

		public string FilePath
		{
			get;
			set;
		}

		public override bool Exists
		{
			get
			{
				// An empty path is answered without any file-system check.
				if (this.FilePath.Length == 0)
				{
					return false;
				}

				return File.Exists(this.FilePath);
			}
		}

		#endregion Properties

		/// <summary>
		/// Reads only the scan-time attribute and ignores the child elements.
		/// </summary>
		public override void Read(ref int cycleDetection)
        {
			// Because the parameter is by ref, the caller already sees 0 if any later step throws.
			cycleDetection = 0;

			// Both an empty path and a missing file give a FileNotFoundException that carries no
			// file name.
			if (this.FilePath.Length == 0)
            {
                throw new FileNotFoundException();
            }

            if (!File.Exists(this.FilePath))
			{
				throw new FileNotFoundException();
			}

			try
			{
				XDocument docu = XDocument.Load(this.FilePath);
				// If the root lacks the attribute, Attribute returns null and .Value throws. A
				// non-integer value makes int.Parse throw FormatException. The bare rethrow in the
				// catch passes either exception on unchanged, with its stack.
				string attriValue = docu.Root.Attribute(STR_XML_ATRRIBYTE_SCANTIME).Value;
				cycleDetection = int.Parse(attriValue);
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Keeps only fan and temperature entries. Both lists must be non-null, since their Count
		/// is read without a check.
		/// </summary>
		public override void Read(ref int cycleDetection, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
		{
			cycleDetection = 0;

			if (this.FilePath.Length == 0)
			{
				throw new FileNotFoundException();
			}

			if (!File.Exists(this.FilePath))
			{
				throw new FileNotFoundException();
			}

			// The lists are cleared before parsing, so if loading fails they are left empty rather
			// than holding old entries.
			if (pFanAlertConfigs.Count > 0)
			{
				pFanAlertConfigs.Clear();
			}

			if (pTemperatureAlertConfigs.Count > 0)
			{
				pTemperatureAlertConfigs.Clear();
			}

			try
			{
				XDocument xDoc = XDocument.Load(this.FilePath);
				string attriValue = xDoc.Root.Attribute(STR_XML_ATRRIBYTE_SCANTIME).Value;
				cycleDetection = int.Parse(attriValue);

				// The file is parsed a second time here to walk the root's child elements. Each
				// child is deserialized before its Type is checked, so a malformed frequency or
				// voltage element still throws.
				foreach (XElement element in XElement.Load(this.FilePath).Elements())
				{
					SystemAlertDataConfig sysAlertCfg = DeSerializer(element);

					// Frequency and voltage are skipped explicitly; power, sound and any other
					// type fall past both checks and are dropped too.
					if (sysAlertCfg.Type == SensorTypes.Frequency || sysAlertCfg.Type == SensorTypes.Voltage)
					{
						continue;
					}

					if (sysAlertCfg.Type == SensorTypes.Fan)
					{
						pFanAlertConfigs.Add(sysAlertCfg);
						continue;
					}

					if (sysAlertCfg.Type == SensorTypes.Temperature)
					{
						pTemperatureAlertConfigs.Add(sysAlertCfg);
					}
				}
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Keeps frequency, voltage, fan and temperature entries; power and sound entries in the
		/// file are dropped.
		/// </summary>
		public override void Read(ref int cycleDetection, ref List<SystemAlertDataConfig> pFrequencyAlertConfigs, ref List<SystemAlertDataConfig> pVoltageAlertConfigs, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
		{
			cycleDetection = 0;

			if (this.FilePath.Length == 0)
			{
				throw new FileNotFoundException();
			}

			if (!File.Exists(this.FilePath))
			{
				throw new FileNotFoundException();
			}

			if (pFrequencyAlertConfigs.Count > 0)
			{
				pFrequencyAlertConfigs.Clear();
			}

			if (pVoltageAlertConfigs.Count > 0)
			{
				pVoltageAlertConfigs.Clear();
			}

			if (pFanAlertConfigs.Count > 0)
			{
				pFanAlertConfigs.Clear();
			}

			if (pTemperatureAlertConfigs.Count > 0)
			{
				pTemperatureAlertConfigs.Clear();
			}

			try
			{
				XDocument xDoc = XDocument.Load(this.FilePath);
				string attriValue = xDoc.Root.Attribute(STR_XML_ATRRIBYTE_SCANTIME).Value;
				cycleDetection = int.Parse(attriValue);

				foreach (XElement element in XElement.Load(this.FilePath).Elements())
				{
					SystemAlertDataConfig sysAlertCfg = DeSerializer(element);

					if (sysAlertCfg.Type == SensorTypes.Frequency)
					{
						pFrequencyAlertConfigs.Add(sysAlertCfg);
						continue;
					}

					if (sysAlertCfg.Type == SensorTypes.Voltage)
					{
						pVoltageAlertConfigs.Add(sysAlertCfg);
						continue;
					}

					if (sysAlertCfg.Type == SensorTypes.Fan)
					{
						pFanAlertConfigs.Add(sysAlertCfg);
						continue;
					}

					if (sysAlertCfg.Type == SensorTypes.Temperature)
					{
						pTemperatureAlertConfigs.Add(sysAlertCfg);
					}
				}
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Behaves like the four-list overload plus power. Only pPowerAlertConfigs may be null; a
		/// null power list is not cleared and power entries are then dropped.
		/// </summary>
		public override void Read(ref int cycleDetection, ref List<SystemAlertDataConfig> pFrequencyAlertConfigs, ref List<SystemAlertDataConfig> pVoltageAlertConfigs, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs, ref List<SystemAlertDataConfig> pPowerAlertConfigs)
		{
			cycleDetection = 0;

			if (this.FilePath.Length == 0)
			{
				throw new FileNotFoundException();
			}

			if (!File.Exists(this.FilePath))
			{
				throw new FileNotFoundException();
			}

			if (pFrequencyAlertConfigs.Count > 0)
			{
				pFrequencyAlertConfigs.Clear();
			}

			if (pVoltageAlertConfigs.Count > 0)
			{
				pVoltageAlertConfigs.Clear();
			}

			if (pFanAlertConfigs.Count > 0)
			{
				pFanAlertConfigs.Clear();
			}

			if (pTemperatureAlertConfigs.Count > 0)
			{
				pTemperatureAlertConfigs.Clear();
			}

			if (pPowerAlertConfigs != null && pPowerAlertConfigs.Count > 0)
			{
				pPowerAlertConfigs.Clear();
			}

			try
			{
				XDocument xDoc = XDocument.Load(this.FilePath);
				string attriValue = xDoc.Root.Attribute(STR_XML_ATRRIBYTE_SCANTIME).Value;
				cycleDetection = int.Parse(attriValue);

				foreach (XElement element in XElement.Load(this.FilePath).Elements())
				{
					SystemAlertDataConfig sysAlertCfg = DeSerializer(element);

					if (sysAlertCfg.Type == SensorTypes.Frequency)
					{
						pFrequencyAlertConfigs.Add(sysAlertCfg);
						continue;
					}

					if (sysAlertCfg.Type == SensorTypes.Voltage)
					{
						pVoltageAlertConfigs.Add(sysAlertCfg);
						continue;
					}

					if (sysAlertCfg.Type == SensorTypes.Fan)
					{
						pFanAlertConfigs.Add(sysAlertCfg);
						continue;
					}

					if (sysAlertCfg.Type == SensorTypes.Temperature)
					{
						pTemperatureAlertConfigs.Add(sysAlertCfg);
						continue;
					}

					// Sound and any other type reach the end of the loop unused.
					if (sysAlertCfg.Type == SensorTypes.Power && pPowerAlertConfigs != null)
					{
						pPowerAlertConfigs.Add(sysAlertCfg);
					}
				}
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Writes fan entries, then temperature entries. Both lists must be non-empty or
		/// ArgumentException is thrown, and no existence check is made because the file is created
		/// here.
		/// </summary>
		public override void Write(int cycleDetection, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
		{
			if (this.FilePath.Length == 0)
			{
				throw new FileNotFoundException();
			}

			if (pFanAlertConfigs.Count == 0)
			{
				throw new ArgumentException();
			}

			if (pTemperatureAlertConfigs.Count == 0)
			{
				throw new ArgumentException();
			}

			try
			{
				// The scan-time attribute is written from cycleDetection so the Read overloads can
				// parse it back as an integer.
				XElement root = new XElement(STR_XML_ROOT_ELEMENT_NAME, new XAttribute(STR_XML_ATRRIBYTE_SCANTIME, cycleDetection));

				foreach (SystemAlertDataConfig dataSys in pFanAlertConfigs)
				{
					XElement versionElement = XmlGenerater.ToXElement<SystemAlertDataConfig>(dataSys);
					root.Add(versionElement);
				}

				foreach (SystemAlertDataConfig dataSys in pTemperatureAlertConfigs)
				{
					XElement versionElement = XmlGenerater.ToXElement<SystemAlertDataConfig>(dataSys);
					root.Add(versionElement);
				}

				// The old file is replaced only after the new one has been saved. The new one is
				// copied, not moved, into place, so the alert file watcher sees a write.
				string tempPath = this.FilePath + ".tmp";
				// root.Save overwrites any temp file left by an earlier failed write; a FilePath
				// of alerts.xml puts alerts.xml.tmp beside it.
				root.Save(tempPath);

				if (File.Exists(this.FilePath))
				{
					File.Delete(this.FilePath);
				}

				File.Copy(tempPath, this.FilePath);
				File.Delete(tempPath);

				// The target was deleted and recreated by the copy, so the hidden flag is checked
				// again and OR-ed onto its current attributes, keeping any other flags.
				if (!File.GetAttributes(this.FilePath).HasFlag(System.IO.FileAttributes.Hidden))
				{
					File.SetAttributes(this.FilePath, File.GetAttributes(this.FilePath) | System.IO.FileAttributes.Hidden);
				}
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Writes frequency, voltage, fan, then temperature. If any of the four lists is empty,
		/// ArgumentException is thrown before anything is written.
		/// </summary>
		public override void Write(int cycleDetection, ref List<SystemAlertDataConfig> pFrequencyAlertConfigs, ref List<SystemAlertDataConfig> pVoltageAlertConfigs, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
		{
			if (this.FilePath.Length == 0)
			{
				throw new FileNotFoundException();
			}

			if (pFrequencyAlertConfigs.Count == 0 || pVoltageAlertConfigs.Count == 0 || pFanAlertConfigs.Count == 0 || pTemperatureAlertConfigs.Count == 0)
			{
				throw new ArgumentException();
			}

			try
			{
				XElement root = new XElement(STR_XML_ROOT_ELEMENT_NAME, new XAttribute(STR_XML_ATRRIBYTE_SCANTIME, cycleDetection));

				foreach (SystemAlertDataConfig dataSys in pFrequencyAlertConfigs)
				{
					XElement versionElement = XmlGenerater.ToXElement<SystemAlertDataConfig>(dataSys);
					root.Add(versionElement);
				}

				foreach (SystemAlertDataConfig dataSys in pVoltageAlertConfigs)
				{
					XElement versionElement = XmlGenerater.ToXElement<SystemAlertDataConfig>(dataSys);
					root.Add(versionElement);
				}

				foreach (SystemAlertDataConfig dataSys in pFanAlertConfigs)
				{
					XElement versionElement = XmlGenerater.ToXElement<SystemAlertDataConfig>(dataSys);
					root.Add(versionElement);
				}

				foreach (SystemAlertDataConfig dataSys in pTemperatureAlertConfigs)
				{
					XElement versionElement = XmlGenerater.ToXElement<SystemAlertDataConfig>(dataSys);
					root.Add(versionElement);
				}

				// Uses the same replace sequence as the two-list overload: save to FilePath plus
				// .tmp, delete the old file, copy the temp into place, then remove the temp.
				string tempPath = this.FilePath + ".tmp";
				root.Save(tempPath);

				if (File.Exists(this.FilePath))
				{
					File.Delete(this.FilePath);
				}

				File.Copy(tempPath, this.FilePath);
				File.Delete(tempPath);

				if (!File.GetAttributes(this.FilePath).HasFlag(System.IO.FileAttributes.Hidden))
				{
					File.SetAttributes(this.FilePath, File.GetAttributes(this.FilePath) | System.IO.FileAttributes.Hidden);
				}
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Adds power entries after temperature. Power is not part of the emptiness check, so an
		/// empty power list writes no power elements, while the other four lists must each hold at
		/// least one entry.
		/// </summary>
		public override void Write(int cycleDetection, ref List<SystemAlertDataConfig> pFrequencyAlertConfigs, ref List<SystemAlertDataConfig> pVoltageAlertConfigs, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs, ref List<SystemAlertDataConfig> pPowerAlertConfigs)
		{
			if (this.FilePath.Length == 0)
			{
				throw new FileNotFoundException();
			}

			if (pFrequencyAlertConfigs.Count == 0 || pVoltageAlertConfigs.Count == 0 || pFanAlertConfigs.Count == 0 || pTemperatureAlertConfigs.Count == 0)
			{
				throw new ArgumentException();
			}

			try
			{
				XElement root = new XElement(STR_XML_ROOT_ELEMENT_NAME, new XAttribute(STR_XML_ATRRIBYTE_SCANTIME, cycleDetection));

				foreach (SystemAlertDataConfig dataSys in pFrequencyAlertConfigs)
				{
					XElement versionElement = XmlGenerater.ToXElement<SystemAlertDataConfig>(dataSys);
					root.Add(versionElement);
				}

				foreach (SystemAlertDataConfig dataSys in pVoltageAlertConfigs)
				{
					XElement versionElement = XmlGenerater.ToXElement<SystemAlertDataConfig>(dataSys);
					root.Add(versionElement);
				}

				foreach (SystemAlertDataConfig dataSys in pFanAlertConfigs)
				{
					XElement versionElement = XmlGenerater.ToXElement<SystemAlertDataConfig>(dataSys);
					root.Add(versionElement);
				}

				foreach (SystemAlertDataConfig dataSys in pTemperatureAlertConfigs)
				{
					XElement versionElement = XmlGenerater.ToXElement<SystemAlertDataConfig>(dataSys);
					root.Add(versionElement);
				}

				// Power entries are written last, so the file order is frequency, voltage, fan,
				// temperature, power.
				foreach (SystemAlertDataConfig dataSys in pPowerAlertConfigs)
				{
					XElement versionElement = XmlGenerater.ToXElement<SystemAlertDataConfig>(dataSys);
					root.Add(versionElement);
				}

				string tempPath = this.FilePath + ".tmp";
				root.Save(tempPath);

				if (File.Exists(this.FilePath))
				{
					File.Delete(this.FilePath);
				}

				File.Copy(tempPath, this.FilePath);
				File.Delete(tempPath);

				if (!File.GetAttributes(this.FilePath).HasFlag(System.IO.FileAttributes.Hidden))
				{
					File.SetAttributes(this.FilePath, File.GetAttributes(this.FilePath) | System.IO.FileAttributes.Hidden);
				}
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Returns quietly when FilePath is empty or the file is missing, using the same test as
		/// Exists.
		/// </summary>
		public override void DeleteFile()
		{
			if (!this.Exists)
			{
				return;
			}

			File.Delete(this.FilePath);
		}

		#region Private methods

		/// <summary>
		/// Builds a new XmlSerializer for each element and reads from a reader over that element
		/// alone. The child's element name and content must therefore match what XmlSerializer
		/// expects for SystemAlertDataConfig.
		/// </summary>
		private SystemAlertDataConfig DeSerializer(XElement element)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(SystemAlertDataConfig));
            return (SystemAlertDataConfig)serializer.Deserialize(element.CreateReader());
        }

        #endregion Private methods
	}
}
