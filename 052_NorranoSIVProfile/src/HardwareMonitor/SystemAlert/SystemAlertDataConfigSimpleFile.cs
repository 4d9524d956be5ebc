/*
 * Reads and writes system alert settings as an XML file. The file's root carries a scan-time
 * attribute and holds one child element per alert, kept in one combined list instead of being
 * split by sensor kind. Both Read overloads throw FileNotFoundException when FilePath is empty or
 * the file is absent. Write saves to a temporary file first and then copies it into place as a
 * hidden file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using System.Xml.Serialization;

using Norrano.Xml;

namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert
{
    class SystemAlertDataConfigSimpleFile : SystemAlertDataConfigSimpleAccessBase
    {
        #region Constructors

        public SystemAlertDataConfigSimpleFile() : this(string.Empty)
        {
        }

        public SystemAlertDataConfigSimpleFile(string filePath)
        {
            this.FilePath = filePath;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Must not be null, because Exists and both Read overloads take its Length. The
        /// parameterless constructor sets it to an empty string, which makes Exists false.
        /// </summary>
        public string FilePath { get; set; }

        public override bool Exists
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

        #endregion

        #region Public APIs

        public override void Read(out int cycleDetection)
        {
            // Zeroed first so the out value has a value on every normal return. A missing
            // scan-time attribute throws instead of falling back to a default.
            cycleDetection = 0;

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
                string strCycleDetection = XDocument.Load(this.FilePath).Root.Attribute(STR_XML_ATRRIBYTE_SCANTIME).Value;
                cycleDetection = int.Parse(strCycleDetection);
            }
            catch
            {
                throw;
            }
        }

        public override void Read(out int cycleDetection, ref List<SystemAlertDataConfig> pAllSystemAlertDataConfigs)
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

            // The list is cleared before parsing, so a failure inside the loop leaves it holding
            // only the entries read so far.
            if (pAllSystemAlertDataConfigs.Count > 0)
            {
                pAllSystemAlertDataConfigs.Clear();
            }

            try
            {
                // The file is loaded twice: once for the scan time and again to walk its alert
                // children.
                string strCycleDetection = XDocument.Load(this.FilePath).Root.Attribute(STR_XML_ATRRIBYTE_SCANTIME).Value;
                cycleDetection = int.Parse(strCycleDetection);
                foreach (XElement tempElement in XElement.Load(this.FilePath).Elements())
                {
                    SystemAlertDataConfig alertConfig = DeSerializer(tempElement);
                    pAllSystemAlertDataConfigs.Add(alertConfig);
                }
            }
            catch
            {
                throw;
            }
        }

        public override void Write(int cycleDetection, List<SystemAlertDataConfig> newAllSystemAlertDataConfigs)
        {
            if (String.IsNullOrEmpty(this.FilePath) || string.IsNullOrWhiteSpace(this.FilePath))
            {
                throw new FileNotFoundException();
            }

            // An empty list throws ArgumentException, so this method never stores a file with no
            // alerts.
            if (newAllSystemAlertDataConfigs.Count == 0)
            {
                throw new ArgumentException();
            }

            try
            {
                XElement root = new XElement(STR_XML_ROOT_ELEMENT_NAME);
                root.Add(new XAttribute(STR_XML_ATRRIBYTE_SCANTIME, cycleDetection));

                foreach (SystemAlertDataConfig tempElement in newAllSystemAlertDataConfigs)
                {
                    XElement xElement = XmlGenerater.ToXElement<SystemAlertDataConfig>(tempElement);
                    root.Add(xElement);
                }

                // For example, alert.xml is first saved as alert.xml.tmp. A leftover file with
                // that name is overwritten by the save.
                string tempPath = this.FilePath + ".tmp";
                root.Save(tempPath);

                // File exists.
                if (File.Exists(this.FilePath))
                {
                    // The old file is deleted only after the new one has been saved. The new one is
                    // copied, not moved, into place, so the alert file watcher sees a write.
                    File.Delete(this.FilePath);
                }

                // File.Copy without overwrite fails when the target exists, which is why the
                // target is deleted first. The hidden attribute is then added while the other
                // attributes are kept.
                File.Copy(tempPath, this.FilePath);
                File.Delete(tempPath);
                if ((File.GetAttributes(this.FilePath) & FileAttributes.Hidden) != FileAttributes.Hidden)
                {
                    File.SetAttributes(this.FilePath, File.GetAttributes(this.FilePath) | FileAttributes.Hidden);
                }
            }
            catch
            {
                throw;
            }
        }

        public override void Delete()
        {
            // Does nothing when FilePath is empty or the file is missing.
            if (!Exists)
            {
                return;
            }

            File.Delete(this.FilePath);
        }

        #endregion

        #region Private APIs

        /// <summary>
        /// Uses XmlSerializer directly on the element, while Write uses XmlGenerater.ToXElement.
        /// The two must produce compatible XML for a write followed by a read to round-trip.
        /// </summary>
        private SystemAlertDataConfig DeSerializer(XElement element)
        {
            //Create an instance of XmlSerializer for SystemAlertDataConfig.
            XmlSerializer newXmlser = new XmlSerializer(typeof(SystemAlertDataConfig));
            //Call the Deserialize method to restore the object's state with
            //data from the XML document.
            return (SystemAlertDataConfig)newXmlser.Deserialize(element.CreateReader());
        }

        #endregion
    }

}
