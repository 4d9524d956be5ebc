/*
 * Stores, in a hidden index.xml under the directory from WorkingDirectory.GetCurrentDirectory, the
 * current profile index and file name for overclock and for smart fan. The constructor builds the
 * path once and, if the file is missing, writes one holding only an Overclock entry with index 1
 * and an empty name. Each getter loads the whole file, deserializes every child into an
 * XmlProfileIndex and returns the first entry whose Title matches. Each setter rereads all
 * entries, changes the matching ones and hands the full list to UpdateIndexFile, which rewrites
 * the file through a temporary copy and keeps it hidden.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using System.Collections.Generic;
using Norrano.Xml;
using Norrano.SystemManagement;
using System.IO;

namespace Norrano.VeldeNo.XML
{
    internal class XmlProfileIndexFile
    {
        /// <summary>
        /// Only the file name is fixed; the folder comes from the working directory at construction
        /// time.
        /// </summary>
        const string XML_CONFIG_FILE_NAME = "index.xml";

        /// <summary>
        /// The comparisons use ==, so the Title must match this text exactly, case included.
        /// </summary>
        const string STR_OC_TITLE = "Overclock";
        /// <summary>
        /// The index written into the Overclock entry of a newly created file.
        /// </summary>
        const int VAL_OC_IDX_START = 1;

        const string STR_FAN_TITLE = "SmartFan";
        const int VAL_FAN_IDX_START = 1;

        /// <summary>
        /// The full path is set once in the constructor, and every later read and write goes to
        /// this one file.
        /// </summary>
        string m_xmlFilePath;

        public XmlProfileIndexFile() {

            var work_path = WorkingDirectory.GetCurrentDirectory(true);
            var xml_file = XML_CONFIG_FILE_NAME;
            var target_file_path = Path.Combine(work_path, xml_file);
            m_xmlFilePath = target_file_path;

            // Only a missing file is created. An existing file is kept as it is, even one with no
            // Overclock entry.
            if (File.Exists(m_xmlFilePath) == false) {
                CreateNewIndexFile(m_xmlFilePath);
            }

        }

        public bool FileExist {
            get {
                return File.Exists(m_xmlFilePath);
            }
        }

        public string FilePath {
            get {
                return m_xmlFilePath;
            }
        }

        /// <summary>
        /// If no child is titled Overclock, or the root is empty, the out values stay 0 and an
        /// empty string. The break means the first matching entry wins.
        /// </summary>
        public void GetProfileIndexForOverclock(out int profileIndex, out string profileFileName) {

            profileIndex = 0;
            profileFileName = string.Empty;

            if (FileExist == false) {
                throw new FileNotFoundException();
            }
            
            try {

                XElement xRoot = XElement.Load(FilePath);

                foreach (var xEle in xRoot.Elements()) {
                    var prototype = XmlGenerater.FromXElement<XmlProfileIndex>(xEle);
                    if (prototype.Title == STR_OC_TITLE) {
                        profileIndex = prototype.ProfileIndex;
                        profileFileName = prototype.ProfileFileName;
                        break;
                    }
                }

            }catch (Exception){
                // A bare throw rethrows with the original stack trace, so callers see the load or
                // parse error unchanged.
                throw;
            }

            return;
        }

        /// <summary>
        /// Every entry titled Overclock gets the new values, not only the first. Unlike the
        /// SmartFan setter, no entry is added when none matches, so the file is then rewritten with
        /// its entries unchanged.
        /// </summary>
        public void SetProfileIndexForOverclock(int newProfileIndex, string newProfileFileName) {

            List<XmlProfileIndex> list = new List<XmlProfileIndex>();

            if (FileExist == false) {
                throw new FileNotFoundException();
            }

            try {

                XElement xRoot = XElement.Load(FilePath);

                foreach (var xEle in xRoot.Elements()) {

                    var prototype = XmlGenerater.FromXElement<XmlProfileIndex>(xEle);

                    if (prototype.Title == STR_OC_TITLE) {
                        prototype.ProfileIndex = newProfileIndex;
                        prototype.ProfileFileName = newProfileFileName;
                    }

                    // Matched and unmatched entries all go into the list, because UpdateIndexFile
                    // replaces the file's whole content with it.
                    list.Add(prototype);
                }

                UpdateIndexFile(FilePath, ref list);

            }catch (Exception) {
                throw;
            }

            return;
        }

        /// <summary>
        /// A newly created file has no SmartFan entry, so this returns 0 and an empty string until
        /// SetProfileIndexForSmartFan has run once.
        /// </summary>
        public void GetProfileIndexForSmartFan(out int profileIndex, out string profileFileName) {

            profileIndex = 0;
            profileFileName = string.Empty;

            if (FileExist == false) {
                throw new FileNotFoundException();
            }

            try {

                XElement xRoot = XElement.Load(FilePath);

                foreach (var xEle in xRoot.Elements()) {

                    var prototype = XmlGenerater.FromXElement<XmlProfileIndex>(xEle);

                    if (prototype.Title == STR_FAN_TITLE) {
                        profileIndex = prototype.ProfileIndex;
                        profileFileName = prototype.ProfileFileName;
                        break;
                    }
                }
            }
            catch (Exception) {
                throw;
            }

            return;
        }

        public void SetProfileIndexForSmartFan(int newProfileIndex, string newProfileFileName) {

            // True once a "SmartFan" entry is found and updated.
            bool found = false;

            List<XmlProfileIndex> list = new List<XmlProfileIndex>();

            if (FileExist == false) {
                throw new FileNotFoundException();
            }

            try {

                XElement xRoot = XElement.Load(FilePath);

                foreach (var xEle in xRoot.Elements()) {

                    var prototype = XmlGenerater.FromXElement<XmlProfileIndex>(xEle);

                    if (prototype.Title == STR_FAN_TITLE) {
                        prototype.ProfileIndex = newProfileIndex;
                        prototype.ProfileFileName = newProfileFileName;
                        found = true;
                    }
                    
                    list.Add(prototype);
                }

                // With no SmartFan entry present, one is appended at the end. A new file therefore
                // becomes Overclock followed by SmartFan.
                if (found == false) {
                    XmlProfileIndex prototype = new XmlProfileIndex();
                    prototype.ProfileIndex = newProfileIndex;
                    prototype.ProfileFileName = newProfileFileName;
                    prototype.Title = XmlProfileIndexFile.STR_FAN_TITLE;
                    list.Add(prototype);
                }

                UpdateIndexFile(FilePath, ref list);

            }
            catch (Exception) {
                throw;
            }

            return;
        }

        /// <summary>
        /// Writes a root XmlProfileIndexs holding a single Overclock entry (index 1, empty file
        /// name), then marks the file hidden.
        /// </summary>
        private void CreateNewIndexFile(string filePath) {

            XElement prototype = new XElement("XmlProfileIndexs");

            XmlProfileIndex profile = new XmlProfileIndex();
            profile.Title = STR_OC_TITLE;
            profile.ProfileIndex = VAL_OC_IDX_START;
            profile.ProfileFileName = string.Empty;
            XElement member = XmlGenerater.ToXElement<XmlProfileIndex>(profile);

            prototype.Add(member);
            prototype.Save(filePath);

            // FilePath returns m_xmlFilePath, which equals filePath here because the constructor
            // passes that field in.
            FileAttributes fileAttr = File.GetAttributes(FilePath);
            // ORs Hidden into the current attributes, so any other attributes the file has are
            // kept.
            if ((fileAttr & FileAttributes.Hidden) != FileAttributes.Hidden) {
                File.SetAttributes(FilePath, File.GetAttributes(FilePath) | FileAttributes.Hidden);
            }

            return;
        }

        /// <summary>
        /// Saves to a temporary file, then deletes the old file and moves the new one in, because
        /// saving over a hidden file can fail on Windows. If the save throws, the old index stays.
        /// </summary>
        private void UpdateIndexFile(string filePath, ref List<XmlProfileIndex> newXmlProfileIndexs) {

            // The new root is built from the list alone, so any entry left out of the list
            // disappears from the file.
            XElement prototype = new XElement("XmlProfileIndexs");

            XElement member;
            foreach (var x in newXmlProfileIndexs) {
                member = XmlGenerater.ToXElement<XmlProfileIndex>(x);
                prototype.Add(member);
            }

            prototype.Save(filePath + ".tmp");

            // The old file is deleted first because File.Move throws when the destination already
            // exists.
            if(File.Exists(filePath) == true) {
                File.Delete(filePath);
            }
            // Between the Delete and the Move no index file exists. If the Move fails, only the
            // .tmp copy holds the data.
            File.Move(filePath + ".tmp", filePath);

            FileAttributes fileAttr = File.GetAttributes(FilePath);
            if ((fileAttr & FileAttributes.Hidden) != FileAttributes.Hidden) {
                // Unlike CreateNewIndexFile, this sets the attributes to Hidden | Normal rather
                // than adding Hidden to the current ones.
                File.SetAttributes(FilePath, FileAttributes.Hidden | FileAttributes.Normal);
            }

            return;
        }
    }

    /// <summary>
    /// One index entry. Its XmlElement attributes map the properties to child elements named Title,
    /// ProfileIndex and ProfileFileName.
    /// </summary>
    public class XmlProfileIndex
    {
        [System.Xml.Serialization.XmlElement("Title")]
        public string Title { get; set; }

        [System.Xml.Serialization.XmlElement("ProfileIndex")]
        public int ProfileIndex { get; set; }

        [System.Xml.Serialization.XmlElement("ProfileFileName")]
        public string ProfileFileName { get; set; }
        

        /// <summary>
        /// A public parameterless constructor, as System.Xml.Serialization requires for the types
        /// it creates.
        /// </summary>
        public XmlProfileIndex() {

        }
    }

}
