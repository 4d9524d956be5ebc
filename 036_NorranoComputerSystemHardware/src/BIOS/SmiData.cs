/*
 * Keeps the SMI port, support flag and buffer physical address for each signature in an
 * EasyTable.xml file in the working directory. SmiDataFile.Read parses the file into a
 * SmiDataCollection by pairing same-named elements by position. Write serializes a collection
 * through XmlGenerater, replaces the file via a temporary copy, and marks the result hidden.
 */
using System;
using System.Collections.Generic;

namespace Norrano.ComputerSystemHardware.BIOS
{
    public class SmiData
    {
        public string Signature { get; set; }
        public bool Supported { get; set; }
        public int Port { get; set; }
        public uint BufferPhysicalAddress { get; set; }
    }

    public class SmiDataCollection : List<SmiData>
    {
    }

    internal class SmiDataFile
    {
        private const string XML_CONFIG_FILE_NAME = "EasyTable.xml";

        /// <summary>
        /// The path joins the directory from WorkingDirectory.GetCurrentDirectory(true) with the
        /// fixed file name, so a new instance points to the same file for a given working
        /// directory.
        /// </summary>
        public SmiDataFile()
        {
            string directory = Norrano.SystemManagement.WorkingDirectory.GetCurrentDirectory(true);
            string filePath = XML_CONFIG_FILE_NAME;

            FilePath = System.IO.Path.Combine(directory, filePath);
        }

        public string FilePath { get; set; } 

        /// <summary>
        /// Unlike Read and Write, this check accepts a null path and reports false.
        /// </summary>
        public bool FileExists
        {
            get
            {
                bool bResult = false;

                if (string.IsNullOrEmpty(FilePath))
                {
                    return bResult;
                }

                bResult = System.IO.File.Exists(FilePath);
                return bResult;
            }
        }

        public void Read(ref SmiDataCollection pSmiDatas)
        {
            if (FilePath.Length == 0)
            {
                throw new System.IO.FileNotFoundException();
            }

            if (System.IO.File.Exists(FilePath) == false)
            {
                throw new System.IO.FileNotFoundException();
            }

            // Clearing first means a successful read replaces earlier contents instead of
            // appending to them.
            if (pSmiDatas.Count > 0)
            {
                pSmiDatas.Clear();
            }

            try
            {
                System.Xml.XmlDocument document = new System.Xml.XmlDocument();
                // Setting XmlResolver to null stops the document from resolving external
                // resources, such as DTDs or external entities, while it loads.
                document.XmlResolver = null;
                document.Load(FilePath);

                System.Xml.XmlNodeList signatureList = document.GetElementsByTagName("Signature");
                System.Xml.XmlNodeList supportedList = document.GetElementsByTagName("Supported");
                System.Xml.XmlNodeList portList = document.GetElementsByTagName("Port");
                System.Xml.XmlNodeList physicalAddressList = document.GetElementsByTagName("BufferPhysicalAddress");

                // The four tag lists are gathered across the whole document and joined by index,
                // so the i-th Signature pairs with the i-th Supported, Port and
                // BufferPhysicalAddress. Reading throws, keeping only the entries added so far, if
                // a partner element is missing or if bool.Parse, int.Parse or uint.Parse rejects
                // its text.
                for (int i = 0; i < signatureList.Count; i++)
                {
                    SmiData data = new SmiData();
                    data.Signature = signatureList[i].InnerText;
                    data.Supported = bool.Parse(supportedList[i].InnerText);
                    data.Port = int.Parse(portList[i].InnerText);
                    data.BufferPhysicalAddress = uint.Parse(physicalAddressList[i].InnerText);

                    pSmiDatas.Add(data);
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

            // An empty collection throws ArgumentException before any file is touched.
            if (pSmiDatas.Count == 0)
            {
                throw new System.ArgumentException();
            }

            try
            {
                System.Xml.Linq.XElement root = new System.Xml.Linq.XElement("SmiDatas");
                foreach (SmiData data in pSmiDatas)
                {
                    System.Xml.Linq.XElement element = Norrano.Xml.XmlGenerater.ToXElement<SmiData>(data);
                    root.Add(element);
                }
                root.Save(FilePath + ".tmp");

                // The old file is deleted only after the new one was saved. Deleting also removes
                // the hidden attribute from a stale copy, and Save cannot overwrite a hidden file.
                if (System.IO.File.Exists(FilePath))
                {
                    System.IO.File.Delete(FilePath);
                }
                System.IO.File.Move(FilePath + ".tmp", FilePath);

                //hide.
                System.IO.FileAttributes attr = System.IO.File.GetAttributes(FilePath);
                if ((attr & System.IO.FileAttributes.Hidden) != System.IO.FileAttributes.Hidden)
                {
                    System.IO.File.SetAttributes(FilePath, System.IO.File.GetAttributes(FilePath) | System.IO.FileAttributes.Hidden);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Builds an XmlSerializer for SmiData and deserializes one element through its reader,
        /// returning the resulting entry.
        /// </summary>
        private SmiData DeSerializer(System.Xml.Linq.XElement element)
        {
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(SmiData));
            return (SmiData)serializer.Deserialize(element.CreateReader());
        }
    }
} //namespace.
