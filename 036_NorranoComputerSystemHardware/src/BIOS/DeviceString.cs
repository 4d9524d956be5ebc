/*
 * Stores and looks up numbered device names kept in an XML file. DeviceStringFile reads the root's
 * child elements into a DeviceStringCollection, and writes a collection back under a DeviceStrings
 * root, converting each entry with XmlGenerater. FindBiosData.IndexOf then finds an entry by its
 * Index within a loaded collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Norrano.Xml;

namespace Norrano.ComputerSystemHardware.BIOS
{
    public class DeviceString
    {
        public int Index { get; set; }
        public string Name { get; set; }
    }

    public class DeviceStringCollection : List<DeviceString>
    {
    }

    /// <summary>
    /// Read and Write each check FilePath when called, so the path can be set through either
    /// constructor or the property before the first call. With the default constructor the path is
    /// empty, and both methods throw FileNotFoundException.
    /// </summary>
    internal class DeviceStringFile
    {
        public DeviceStringFile()
        {
            FilePath = string.Empty;
        }
        
        public DeviceStringFile(string filePath)
        {
            FilePath = filePath;
        }

        public string FilePath { get; set; }

        /// <summary>
        /// An empty path gives false without touching the file system. A null path throws
        /// NullReferenceException when Length is read.
        /// </summary>
        public bool FileExists
        {
            get
            {
                bool bResult = false;

                if (FilePath.Length == 0)
                {
                    return bResult;
                }

                bResult = File.Exists(FilePath);
                return bResult;
            }
        }

        /// <summary>
        /// Existing entries are cleared first, so on success the collection holds only what the
        /// file contains: one entry per child element of the root, in document order.
        /// </summary>
        public void Read(ref DeviceStringCollection pDeviceStrings)
        {
            if (FilePath.Length == 0)
            {
                throw new FileNotFoundException();
            }

            if (File.Exists(FilePath) == false)
            {
                throw new FileNotFoundException();
            }

            if (pDeviceStrings.Count > 0)
            {
                pDeviceStrings.Clear();
            }

            try
            {
                XElement root = XElement.Load(FilePath);
                foreach (XElement item in root.Elements())
                {
                    DeviceString data;
                    data = XmlGenerater.FromXElement<DeviceString>(item);
                    pDeviceStrings.Add(data);
                }
            }
            catch
            {
                throw;
            }
        }

        public void Write(ref DeviceStringCollection pDeviceStrings)
        {
            if (FilePath.Length == 0)
            {
                throw new FileNotFoundException();
            }

            // An empty collection is rejected before anything is written, so an existing file is
            // never replaced by an empty one.
            if (pDeviceStrings.Count == 0)
            {
                throw new System.ArgumentException();
            }

            try
            {
                XElement root = new XElement("DeviceStrings");
                foreach (DeviceString data in pDeviceStrings)
                {
                    XElement element = XmlGenerater.ToXElement<DeviceString>(data);
                    root.Add(element);
                }
                // The old file is deleted only after the new one was saved to a temporary file.
                root.Save(FilePath + ".tmp");
                if (File.Exists(FilePath))
                {
                    File.Delete(FilePath);
                }
                File.Move(FilePath + ".tmp", FilePath);
            }
            catch
            {
                throw;
            }
        }
    }

    public static class FindBiosData
    {
        private const Int32 VAL_DATANOTFOUND = -1;

        /// <summary>
        /// Returns the zero-based position of the first entry whose Index equals deviceIndex, or -1
        /// if there is none. For entries with Index 5, 7 and 9, asking for 7 gives 1 and asking for
        /// 8 gives -1.
        /// </summary>
        public static Int32 IndexOf(Int32 deviceIndex, ref DeviceStringCollection pDeviceStrings)
        {
            Int32 iResult = 0;
            bool bFound = false;

            if (pDeviceStrings.Count == 0)
            {
                iResult = VAL_DATANOTFOUND;
                return iResult;
                
            }

            foreach (DeviceString element in pDeviceStrings)
            {
                if (element.Index != deviceIndex)
                {
                    iResult++;
                    continue;
                }
                bFound = true;
                break;
            }

            if (!bFound)
            {
                iResult = VAL_DATANOTFOUND;
            }

            return iResult;
        }
    }
} //namespace.
