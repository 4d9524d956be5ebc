/*
 * Keeps the combined alert config list as an XML file at FilePath: a root element carrying the
 * cycle-detection value as an attribute, with one child element per config. Read parses that
 * attribute, and its second form also deserializes each child with XmlSerializer into the caller's
 * list. Write builds the same shape with XmlGenerater, saves it through a temporary file and marks
 * the result hidden. The path checks differ: reads reject only an empty path, while writes also
 * reject whitespace.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;

using System.Xml.Linq;
using Norrano.Xml;

namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert
{
    internal class SystemAlertDataConfigSimpleFile : SystemAlertDataConfigSimpleAccessBase
    {
        /// <summary>
        /// Starts with an empty path, so Exists is false and both reads throw until FilePath is
        /// set.
        /// </summary>
        public SystemAlertDataConfigSimpleFile() : this(filePath: String.Empty) { }

        public SystemAlertDataConfigSimpleFile(String filePath)
        {
            this.FilePath = filePath;
        }

        public String FilePath { get; set; }

        public override Boolean Exists
        {
            get
            {
                if (this.FilePath.Length == 0)
                {
                    return false;
                }

                return File.Exists(this.FilePath);
            }
        }

        public override void Read(out Int32 cycleDetection)
        {
            // An empty path and a missing file both throw FileNotFoundException. A missing
            // CycleDetection attribute makes .Value throw, and non-numeric text makes Int32.Parse
            // throw; the catch only rethrows.
            cycleDetection = 0;

            if (this.FilePath.Length == 0)
            {
                throw new FileNotFoundException();
            }

            if (!File.Exists(path: this.FilePath))
            {
                throw new FileNotFoundException();
            }

            try
            {
                XDocument xDocument = XDocument.Load(uri: this.FilePath);
                var strScanTime = xDocument.Root.Attribute(name: STR_XML_ATRRIBYTE_SCANTIME).Value;
                cycleDetection = Int32.Parse(s: strScanTime);
            }
            catch
            {
                throw;
            }
        }

        public override void Read(out Int32 cycleDetection, ref List<SystemAlertDataConfig> pAllSystemAlertDataConfigs)
        {
            cycleDetection = 0;

            if (this.FilePath.Length == 0)
            {
                throw new FileNotFoundException();
            }

            if (!File.Exists(path: this.FilePath))
            {
                throw new FileNotFoundException();
            }

            // The caller's list must be non-null. It is emptied first, and if parsing fails
            // partway it keeps only the entries added before the failure.
            if (pAllSystemAlertDataConfigs.Count > 0)
            {
                pAllSystemAlertDataConfigs.Clear();
            }

            try
            {
                XDocument xDocument = XDocument.Load(uri: this.FilePath);
                var strScanTime = xDocument.Root.Attribute(name: STR_XML_ATRRIBYTE_SCANTIME).Value;
                cycleDetection = Int32.Parse(s: strScanTime);

                // The file is loaded a second time, as an XElement whose child elements are the
                // configs.
                XElement element = XElement.Load(uri: this.FilePath);

                foreach (XElement childElement in element.Elements())
                {
                    SystemAlertDataConfig pSystemAlertDataConfig = this.DeSerializer(element: childElement);
                    pAllSystemAlertDataConfigs.Add(item: pSystemAlertDataConfig);
                }
            }
            catch
            {
                throw;
            }
        }

        public override void Write(Int32 cycleDetection, List<SystemAlertDataConfig> newAllSystemAlertDataConfigs)
        {
            if (String.IsNullOrEmpty(this.FilePath) || String.IsNullOrWhiteSpace(this.FilePath))
            {
                throw new FileNotFoundException();
            }

            // An empty list is refused with ArgumentException, so this store never writes a file
            // with no entries.
            if (newAllSystemAlertDataConfigs.Count == 0)
            {
                throw new ArgumentException();
            }

            try
            {
                XElement element = new XElement(
                    name: STR_XML_ROOT_ELEMENT_NAME,
                    new XAttribute(name: STR_XML_ATRRIBYTE_SCANTIME, value: cycleDetection));

                foreach (SystemAlertDataConfig item in newAllSystemAlertDataConfigs)
                {
                    XElement childElement = XmlGenerater.ToXElement<SystemAlertDataConfig>(obj: item);
                    element.Add(content: childElement);
                }

                // The whole document goes to FilePath plus ".tmp" first, replacing any leftover
                // temp file. File.Copy with two arguments does not overwrite, so the old file must
                // be gone before the copy, and the temp file is removed afterwards.
                String tempPath = this.FilePath + ".tmp";
                element.Save(fileName: tempPath);

                if (File.Exists(path: this.FilePath))
                {
                    // The old file is deleted only after the new one has been saved. The new one is
                    // copied, not moved, into place, so the alert file watcher sees a write.
                    File.Delete(path: this.FilePath);
                }

                File.Copy(tempPath, this.FilePath);
                File.Delete(tempPath);

                //hidden
                var currentFlags = File.GetAttributes(path: FilePath);
                // The Hidden flag is added only when it is missing, so an already hidden file gets
                // no extra attribute write.
                var newFlags = currentFlags | FileAttributes.Hidden;
                if (newFlags != currentFlags)
                {
                    File.SetAttributes(path: FilePath, fileAttributes: (currentFlags | FileAttributes.Hidden));
                }
            }
            catch
            {
                throw;
            }
        }

        public override void Delete()
        {
            // A no-op when the path is empty or the file is absent.
            if (!this.Exists)
            {
                return;
            }

            File.Delete(path: this.FilePath);
        }

        #region Helper
        /// <summary>
        /// A new XmlSerializer is built for every child element, and the child's element name must
        /// be one XmlSerializer accepts as the root for SystemAlertDataConfig.
        /// </summary>
        private SystemAlertDataConfig DeSerializer(XElement element)
        {
            XmlSerializer serializer = new XmlSerializer(type: typeof(SystemAlertDataConfig));
            return (SystemAlertDataConfig)serializer.Deserialize(xmlReader: element.CreateReader());
        }
        #endregion
    }
}
