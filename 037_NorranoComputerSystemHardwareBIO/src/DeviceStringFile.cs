using System;
using System.IO;
using System.Xml.Linq;

using Norrano.Xml;

namespace Norrano.ComputerSystemHardware.BIOS.EasyMethods {
    /// <summary>
    /// Reads and writes a flat XML list of DeviceString elements. Every child of the root is
    /// treated as one entry.
    /// </summary>
    internal class DeviceStringFile {
        // ------------------------------------------------------------------
        // constructor(s) / finalizer
        // ------------------------------------------------------------------

        /// <summary>Default constructor</summary>
        public DeviceStringFile(){
            this.FilePath = string.Empty;
        }
        /// <summary>Constructor with parameters</summary>
        /// <param name="filePath"></param>
        public DeviceStringFile(string filePath) {
            this.FilePath = filePath;
        }

        #region properties

        /// <summary>
        /// Gets or sets the name of the XML file that will be read.
        /// </summary>
        public string FilePath {
            get;
            set;
        }

        public bool FileExists {
            get {
                bool result = false;

                // Throws NullReferenceException if FilePath was set to null.
                if (this.FilePath.Length == 0) {
                    return result;
                }

                result = File.Exists(this.FilePath);

                return result;
            }
        }
        #endregion
        #region functions

        /// <summary>
        /// Gets the result of analysing the XML file.
        /// </summary>
        /// <param name="pDeviceStrings">The references of Strings is used for storing the exported</param>
        public void Read(ref DeviceStringCollection pDeviceStrings){
            if (this.FilePath.Length == 0) {
                throw new FileNotFoundException();
            }

            if(!File.Exists(this.FilePath)) {
                throw new FileNotFoundException();
            }

            // The collection is cleared before parsing, so it holds no old entries even if the
            // load fails partway through.
            if (pDeviceStrings.Count > 0) {
                pDeviceStrings.Clear();
            }

            try {
                var strings = XElement.Load(this.FilePath).Elements();
                foreach (var xElement in strings) {
                    DeviceString devicetring = XmlGenerater.FromXElement<DeviceString>(xElement);
                    pDeviceStrings.Add(devicetring);
                }
            } catch {
                throw;
            }
        }
        /// <summary>
        /// Sets the specified device's device string of the given device.
        /// </summary>
        /// <param name="newDeviceStrings"></param>
        public void Write(DeviceStringCollection newDeviceStrings) {
            if (this.FilePath.Length == 0) {
                throw new FileNotFoundException();
            }

            // An empty collection is rejected, so an existing file is never replaced by one with
            // no entries.
            if (newDeviceStrings.Count == 0) {
                throw new ArgumentException();
            }

            try {
                // The root element name is not checked by Read, which accepts any root element.
                XElement strings = new XElement("DeviceStrings");
                foreach (var newstr in newDeviceStrings) {
                    XElement ele = XmlGenerater.ToXElement<DeviceString>(newstr);
                    strings.Add(ele);
                }
                strings.Save(this.FilePath + ".tmp");
                //delete the exisited one only after the new one was saved
                if (File.Exists(this.FilePath)) {
                    File.Delete(this.FilePath);
                }
                File.Move(this.FilePath + ".tmp", this.FilePath);
            } catch {
                throw;
            }
        }
        #endregion
    }
}
