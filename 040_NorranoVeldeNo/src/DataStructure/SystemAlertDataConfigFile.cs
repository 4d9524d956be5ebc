/*
 * Stores alert settings in an XML file. The root element carries a CycleDetection attribute and
 * holds one serialized SystemAlertDataConfig per child element. XmlBaseFile keeps the path and
 * offers existence checks and deletion. SystemAlertDataConfigFile adds Read overloads that parse
 * the attribute and deserialize each child with XmlSerializer into lists by sensor type, and Write
 * overloads that build the tree with XmlGenerater.ToXElement. Writing goes through a temporary
 * file that replaces the old one, after which the file is marked hidden. All catch blocks only
 * rethrow, so every failure reaches the caller.
 */
using Norrano.Xml;
using SENSOR_TYPE = Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Norrano.VeldeNo.DataStructure
{
    /// <summary>
    /// Base class that holds only a file path. An empty path counts as no file, so Exists reports
    /// false and Delete does nothing.
    /// </summary>
    internal class XmlBaseFile
    {

        // data member
        protected string m_filePath = string.Empty;

        /// <summary>
        /// the file path
        /// </summary>
        public String FilePath
        {
            get { return m_filePath; }
            set { m_filePath = value; }
        }

        /// <summary>
        /// whether is exist?
        /// </summary>
        public Boolean Exists
        {
            get
            {
                if (FilePath.Length == 0)
                {
                    return false;
                }

                return System.IO.File.Exists(FilePath);
            }
        }

        /// <summary>
        /// Deleting a missing file does nothing, so callers need not check Exists first.
        /// </summary>
        public void Delete()
        {
            if (FilePath.Length == 0)
            {
                return;
            }

            if (System.IO.File.Exists(FilePath) == false)
            {
                return;
            }

            System.IO.File.Delete(FilePath);
        }

    }

    internal class SystemAlertDataConfigFile : XmlBaseFile
    {

        /// <summary>
        /// Element and attribute names shared by Read and Write. Changing either one leaves files
        /// written earlier unreadable, because Read looks up the attribute by this exact name.
        /// </summary>
        private const String STR_XML_ROOT_ELEMENT_NAME = "SystemAlertDataConfig";
        private const String STR_XML_ATRRIBYTE_SCANTIME = "CycleDetection";

        /// <summary>
        /// constructor
        /// </summary>
        public SystemAlertDataConfigFile()
        {
            m_filePath = String.Empty;

        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="filePath"></param>
        public SystemAlertDataConfigFile(String filePath)
        {
            m_filePath = filePath;

        }

        #region Public interface

        /// <summary>
        /// Read data by cycleDetection
        /// </summary>
        /// <param name="cycleDetection"></param>
        public void Read(ref Int32 cycleDetection)
        {
            // cycleDetection is zeroed before any check, so the caller sees 0 whenever this method
            // throws.
            cycleDetection = 0;

            if (this.FilePath.Length == 0)
            {
                throw new System.IO.FileNotFoundException();
            }
            if (System.IO.File.Exists(this.FilePath) == false)
            {
                throw new System.IO.FileNotFoundException();
            }

            try
            {
                XDocument xmlDoc = XDocument.Load(this.FilePath);
                // A missing CycleDetection attribute makes Attribute return null, so reading Value
                // throws. A non-integer value makes Int32.Parse throw a FormatException.
                string str = xmlDoc.Root.Attribute(STR_XML_ATRRIBYTE_SCANTIME).Value;

                cycleDetection = Int32.Parse(str);
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Read data by cycleDetection, FanAlertConfigs and TemperatureAlertConfigs
        /// </summary>
        /// <param name="cycleDetection"></param>
        /// <param name="pFanAlertConfigs"></param>
        /// <param name="pTemperatureAlertConfigs"></param>
        public void Read(ref Int32 cycleDetection, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            cycleDetection = 0;

            if (this.FilePath.Length == 0)
            {
                throw new System.IO.FileNotFoundException();
            }
            if (System.IO.File.Exists(this.FilePath) == false)
            {
                throw new System.IO.FileNotFoundException();
            }
            // The path checks run before the lists are cleared, so a missing file leaves the
            // caller's lists as they were.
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
                XDocument xmlDoc = XDocument.Load(this.FilePath);
                string str = xmlDoc.Root.Attribute(STR_XML_ATRRIBYTE_SCANTIME).Value;

                cycleDetection = Int32.Parse(str);

                // The file is loaded a second time as an XElement to walk the root's children.
                // Each child must deserialize as a SystemAlertDataConfig, or the whole read fails
                // partway with the lists partly filled.
                XElement d = XElement.Load(this.FilePath);
                SystemAlertDataConfig data;

                foreach (XElement element in d.Elements())
                {
                    data = this.DeSerializer(element);
                    // This overload keeps only fan and temperature records. Frequency and voltage
                    // records are skipped here, and any other type is dropped by the chain below.
                    if (data.Type == SENSOR_TYPE.Frequency
                        || data.Type == SENSOR_TYPE.Voltage)
                    {
                        continue;
                    }

                    if (data.Type == SENSOR_TYPE.Fan)
                    {
                        pFanAlertConfigs.Add(data);
                    }
                    else if (data.Type == SENSOR_TYPE.Temperature)
                    {
                        pTemperatureAlertConfigs.Add(data);
                    }
                }
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Read data by cycleDetection, FrequencyAlertConfigs, VoltageAlertConfigs, FanAlertConfigs and TemperatureAlertConfigs
        /// </summary>
        /// <param name="cycleDetection"></param>
        /// <param name="pFrequencyAlertConfigs"></param>
        /// <param name="pVoltageAlertConfigs"></param>
        /// <param name="pFanAlertConfigs"></param>
        /// <param name="pTemperatureAlertConfigs"></param>
        public void Read(ref Int32 cycleDetection, ref List<SystemAlertDataConfig> pFrequencyAlertConfigs, ref List<SystemAlertDataConfig> pVoltageAlertConfigs, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            cycleDetection = 0;

            if (this.FilePath.Length == 0)
            {
                throw new System.IO.FileNotFoundException();
            }
            if (System.IO.File.Exists(this.FilePath) == false)
            {
                throw new System.IO.FileNotFoundException();
            }
            if (pFrequencyAlertConfigs.Count > 0)
            {
                pFrequencyAlertConfigs.Clear();
            }
            if( pVoltageAlertConfigs.Count > 0)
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
                XDocument xmlDoc = XDocument.Load(this.FilePath);
                string str = xmlDoc.Root.Attribute(STR_XML_ATRRIBYTE_SCANTIME).Value;

                cycleDetection = Int32.Parse(str);

                XElement d = XElement.Load(this.FilePath);
                SystemAlertDataConfig data;

                foreach (XElement element in d.Elements())
                {
                    data = this.DeSerializer(element);

                    // Records are sorted into four lists by their own Type, so their order in the
                    // file does not matter. A record of any other type is not kept.
                    if (data.Type == SENSOR_TYPE.Frequency)
                    {
                        pFrequencyAlertConfigs.Add(data);
                    }
                    else if (data.Type == SENSOR_TYPE.Voltage)
                    {
                        pVoltageAlertConfigs.Add(data);
                    }
                    else if (data.Type == SENSOR_TYPE.Fan)
                    {
                        pFanAlertConfigs.Add(data);
                    }
                    else if (data.Type == SENSOR_TYPE.Temperature)
                    {
                        pTemperatureAlertConfigs.Add(data);
                    }
                }

            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Write data by cycleDetection, FanAlertConfigs and TemperatureAlertConfigs
        /// </summary>
        /// <param name="cycleDetection"></param>
        /// <param name="pFanAlertConfigs"></param>
        /// <param name="pTemperatureAlertConfigs"></param>
        public void Write(Int32 cycleDetection, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            if (this.FilePath.Length == 0)
            {
                throw new System.IO.FileNotFoundException();
            }
            // Both lists must be non-empty, or an ArgumentException is thrown before anything is
            // written. Fan records are written before temperature records; the five-list Read
            // would return empty frequency and voltage lists for such a file.
            if (pFanAlertConfigs.Count == 0)
            {
                throw new System.ArgumentException();
            }
            if (pTemperatureAlertConfigs.Count == 0)
            {
                throw new System.ArgumentException();
            }
            try
            {
                // CycleDetection is stored as an attribute of the root, which Read parses back
                // with Int32.Parse.
                XElement root = new XElement(STR_XML_ROOT_ELEMENT_NAME, new XAttribute(STR_XML_ATRRIBYTE_SCANTIME, cycleDetection));
                XElement element;
               
                foreach (SystemAlertDataConfig data in pFanAlertConfigs)
                {
                    element = Norrano.Xml.XmlGenerater.ToXElement<SystemAlertDataConfig>(data);
                    root.Add(element);
                }
                
                foreach (SystemAlertDataConfig data in pTemperatureAlertConfigs)
                {
                    element = Norrano.Xml.XmlGenerater.ToXElement<SystemAlertDataConfig>(data);
                    root.Add(element);
                }
                
                // The file is hidden only after it has been saved. The old file is deleted only
                // after the new content was saved to a temporary file, which then takes its place.
                string tempPath = this.FilePath + ".tmp";
                // XElement.Save creates the .tmp file, or overwrites one left from an earlier run.
                root.Save(tempPath);
                if (System.IO.File.Exists(this.FilePath) == true)
                {
                    // File.Move throws when the destination exists, so the old file is deleted
                    // first; between Delete and Move, only the .tmp copy holds the data.
                    System.IO.File.Delete(this.FilePath);
                }
                System.IO.File.Move(tempPath, this.FilePath);
                // hide file
                System.IO.FileAttributes fileAttribute;
                fileAttribute = System.IO.File.GetAttributes(this.FilePath);

                // Hidden is added only when missing. It is combined with the current attributes by
                // OR, so any other attributes stay set.
                if ((fileAttribute & System.IO.FileAttributes.Hidden) != System.IO.FileAttributes.Hidden)
                {
                    System.IO.File.SetAttributes(this.FilePath, System.IO.File.GetAttributes(this.FilePath) | System.IO.FileAttributes.Hidden);
                }
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Write data by cycleDetection, FrequencyAlertConfigs, VoltageAlertConfigs, FanAlertConfigs and TemperatureAlertConfigs
        /// </summary>
        /// <param name="cycleDetection"></param>
        /// <param name="pFrequencyAlertConfigs"></param>
        /// <param name="pVoltageAlertConfigs"></param>
        /// <param name="pFanAlertConfigs"></param>
        /// <param name="pTemperatureAlertConfigs"></param>
        public void Write(Int32 cycleDetection, ref List<SystemAlertDataConfig> pFrequencyAlertConfigs, ref List<SystemAlertDataConfig> pVoltageAlertConfigs, ref List<SystemAlertDataConfig> pFanAlertConfigs, ref List<SystemAlertDataConfig> pTemperatureAlertConfigs)
        {
            if (this.FilePath.Length == 0)
            {
                throw new System.IO.FileNotFoundException();
            }
            // The fan and temperature lists must be non-empty; the frequency and voltage lists may
            // be empty, as on a system without such sensors. A write made with this overload is
            // read back in full only by the five-list Read.
            if (pFanAlertConfigs.Count == 0
                || pTemperatureAlertConfigs.Count == 0)
            {
                throw new System.ArgumentException();
            }
            try
            {
                // Records are grouped as frequency, voltage, fan, then temperature. Read sorts
                // them by each record's Type, so this order is not needed to read them back.
                XElement root = new XElement(STR_XML_ROOT_ELEMENT_NAME, new XAttribute(STR_XML_ATRRIBYTE_SCANTIME, cycleDetection));
                XElement element;

                foreach (SystemAlertDataConfig data in pFrequencyAlertConfigs)
                {
                    element = Norrano.Xml.XmlGenerater.ToXElement<SystemAlertDataConfig>(data);
                    root.Add(element);
                }

                foreach (SystemAlertDataConfig data in pVoltageAlertConfigs)
                {
                    element = Norrano.Xml.XmlGenerater.ToXElement<SystemAlertDataConfig>(data);
                    root.Add(element);
                }


                foreach (SystemAlertDataConfig data in pFanAlertConfigs)
                {
                    element = Norrano.Xml.XmlGenerater.ToXElement<SystemAlertDataConfig>(data);
                    root.Add(element);
                }

                foreach (SystemAlertDataConfig data in pTemperatureAlertConfigs)
                {
                    element = Norrano.Xml.XmlGenerater.ToXElement<SystemAlertDataConfig>(data);
                    root.Add(element);
                }

                // Same temporary-file replacement and hiding as the three-list Write.
                string tempPath = this.FilePath + ".tmp";
                root.Save(tempPath);
                if (System.IO.File.Exists(this.FilePath) == true)
                {
                    System.IO.File.Delete(this.FilePath);
                }
                System.IO.File.Move(tempPath, this.FilePath);
                // hide file
                System.IO.FileAttributes fileAttribute;
                fileAttribute = System.IO.File.GetAttributes(this.FilePath);

                if ((fileAttribute & System.IO.FileAttributes.Hidden) != System.IO.FileAttributes.Hidden)
                {
                    System.IO.File.SetAttributes(this.FilePath, System.IO.File.GetAttributes(this.FilePath) | System.IO.FileAttributes.Hidden);
                }
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// A new XmlSerializer is built for each element. The element must have the name and shape
        /// that XmlSerializer expects for SystemAlertDataConfig, or Deserialize throws an
        /// InvalidOperationException.
        /// </summary>
        private SystemAlertDataConfig DeSerializer(XElement element)
        {
            XmlSerializer xs = new XmlSerializer(typeof(SystemAlertDataConfig));

            return (SystemAlertDataConfig)xs.Deserialize(element.CreateReader());
        }

        #endregion Public interface

    }


}
