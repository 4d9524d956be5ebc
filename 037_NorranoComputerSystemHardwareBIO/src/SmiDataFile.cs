/*
 * Stores SmiData entries in a hidden XML file named EasyTable.xml under the directory from
 * WorkingDirectory.GetCurrentDirectory. Read rebuilds entries by pairing the i-th Signature,
 * Supported, Port and BufferPhysicalAddress elements found anywhere in the document. Write
 * serializes each entry under a SmiDatas root and saves to a temporary file, then replaces the old
 * file and marks it hidden.
 */
using Norrano.Xml;
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Norrano.ComputerSystemHardware.BIOS.EasyMethods
{
    internal class SmiDataFile
    {
        const String XML_CONFIG_FILE_NAME = "EasyTable.xml";

        public SmiDataFile()
        {
            String strExePath = Norrano.SystemManagement.WorkingDirectory.GetCurrentDirectory(true);
            String strCfgFilename = XML_CONFIG_FILE_NAME;

            FilePath = System.IO.Path.Combine(strExePath, strCfgFilename);
        }

        public String FilePath { get; set; }
        public Boolean FileExists
        {
            get
            {
                Boolean result = false;

                // A null or empty path gives false without touching the file system.
                if (String.IsNullOrEmpty(FilePath))
                    return result;

                result = System.IO.File.Exists(FilePath);
                return result;
            }
        }

        /// <summary>
        /// Parsing the configureation File. 
        /// </summary>
        public void Read(ref SmiDataCollection pSmiDatas)
        {
            // A null FilePath throws NullReferenceException here rather than
            // FileNotFoundException.
            if (FilePath.Length == 0)
            {
                throw new System.IO.FileNotFoundException();
            }

            if (!File.Exists(FilePath))
            {
                throw new System.IO.FileNotFoundException();
            }

            // Cleared so the result holds only what the file contains, added in document order.
            if (pSmiDatas.Count > 0)
                pSmiDatas.Clear();
            try
            {
                XmlDocument xmlDocument = new XmlDocument();

                xmlDocument.Load(FilePath);

                XmlNodeList signatures = xmlDocument.GetElementsByTagName("Signature");
                XmlNodeList supported = xmlDocument.GetElementsByTagName("Supported");
                XmlNodeList port = xmlDocument.GetElementsByTagName("Port");
                XmlNodeList bufferPhysicalAddress = xmlDocument.GetElementsByTagName("BufferPhysicalAddress");


                // The loop is driven by the Signature count; if another tag list is shorter, its
                // indexer returns null and reading InnerText throws.
                for (int i = 0; i < signatures.Count; i++)
                {
                    SmiData smiData = new SmiData();

                    smiData.Signature = signatures[i].InnerText;

                    // Boolean.Parse accepts True or False in any letter case; any other text
                    // throws FormatException, as does a non-numeric Port.
                    smiData.Supported = Boolean.Parse(supported[i].InnerText);
                    smiData.Port = Int32.Parse(port[i].InnerText);
                    // This is parsed as 64-bit, matching the property, so a stored address above
                    // UInt32.MaxValue reads back.
                    smiData.BufferPhysicalAddress = UInt64.Parse( bufferPhysicalAddress[i].InnerText);

                    pSmiDatas.Add(smiData);
                }
                    
            }
            catch
            {
                throw;
            }
        }

        public void Write(ref SmiDataCollection pSmiDatas)
        {
            if (FilePath.Length == 0)
            {
                throw new System.IO.FileNotFoundException();
            }
            // An empty collection is refused before anything is written, so the existing file is
            // kept.
            if (pSmiDatas.Count == 0)
            {
                throw new System.ArgumentException();
            }

            try
            {
                XElement xSmiDatas = new XElement("SmiDatas");

                foreach (SmiData  item in pSmiDatas)
                {
                    XElement xSmiData = XmlGenerater.ToXElement<SmiData>(item);
                
                    xSmiDatas.Add(xSmiData);
                }

                // Saving to the temporary file first means a failure during serialization or
                // saving leaves the old file untouched.
                xSmiDatas.Save(FilePath + ".tmp");
                Boolean bFileExists = System.IO.File.Exists(FilePath);
                if (bFileExists)      //重新建一个新的
                {
                    // Deleted because File.Move throws when the destination already exists.
                    System.IO.File.Delete(FilePath);
                }
                System.IO.File.Move(FilePath + ".tmp", FilePath);

                // Adds Hidden while keeping the file's other attributes; the check skips the
                // attribute write when the file is already hidden.
                if ((File.GetAttributes(FilePath) & FileAttributes.Hidden) != FileAttributes.Hidden)
                {
                    File.SetAttributes(FilePath, File.GetAttributes(FilePath) | FileAttributes.Hidden);
                }
            }
            catch
            {
                throw;
            }
        }

      

        /// <summary>
        /// Builds an XmlSerializer for SmiData and reads one element through an XmlReader over it.
        /// </summary>
        private SmiData DeSerializer(XElement element)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(SmiData));

            return (SmiData)serializer.Deserialize(element.CreateReader());
        }
    }
}
