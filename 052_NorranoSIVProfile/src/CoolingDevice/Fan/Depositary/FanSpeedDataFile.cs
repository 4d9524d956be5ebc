/*
 * Persists a fan speed data collection as an XML file, one child element per entry under a
 * FanSpeedDatas root, converting each entry with XmlGenerater. An instance works on the single
 * path in FilePath, which the caller sets before calling Exists, Read, Write or Delete. The static
 * GetCount and DeleteAll act on every file matching a pattern in a directory. Read and Write
 * report failure by returning false instead of throwing.
 */
namespace Norrano.SIV.Profile.CoolingDevice.Fan.Depositary
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    using Norrano.Xml;

    using DSC = Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

    internal class FanSpeedDataFile : FanSpeedDataAccessBase
    {
        public string FilePath        { get; set; }

        public FanSpeedDataFile()
            : this(string.Empty)
        {
        }

        public FanSpeedDataFile(string filePath)
        {
            this.FilePath = filePath;
        }

        /// <summary>
        /// False for a null or empty path, so an accessor with no path set reports nothing to read.
        /// </summary>
        public override bool Exists
        {
            get
            {
                if (string.IsNullOrEmpty(this.FilePath))
                {
                    return false;
                }

                return File.Exists(this.FilePath);
            }
        }

        /// <summary>
        /// Clears the caller's collection before checking the file, so a missing file leaves it
        /// empty. A conversion failure leaves only the entries added before it. Returns false for a
        /// null collection, a missing file or any exception.
        /// </summary>
        public override bool Read(ref DSC.FanSpeedDataCollection pFanSpeedDatas)
        {
            bool isSucceed = false;

            if (pFanSpeedDatas == null)
            {
                return isSucceed;
            }

            if (pFanSpeedDatas.Count > 0)
            {
                pFanSpeedDatas.Clear();
            }

            if (!this.Exists)
            {
                return isSucceed;
            }

            try
            {
                // Takes the root's direct child elements, each converted to one FanSpeedData. The
                // query runs lazily inside the foreach, so a conversion error surfaces there and
                // lands in the catch.
                var fanSpeedDatas = XElement.Load(this.FilePath).Elements();

                var readFanSpeedDatas = from fanSpeedData in fanSpeedDatas
                            select XmlGenerater.FromXElement<DSC.FanSpeedData>(fanSpeedData);

                foreach(var fanSpeedData in readFanSpeedDatas)
                {
                    pFanSpeedDatas.Add(fanSpeedData);
                }

                isSucceed = true;
            }
            catch
            {
                isSucceed = false;
            }

            return isSucceed;
        }

        /// <summary>
        /// Returns false for a blank path or an empty collection. A null collection throws on
        /// Count, outside the try.
        /// </summary>
        public override bool Write(DSC.FanSpeedDataCollection newFanSpeedDatas)
        {
            bool isSucceed = false;

            if (string.IsNullOrEmpty(this.FilePath) || string.IsNullOrWhiteSpace(this.FilePath))
            {
                return isSucceed;
            }

            if (newFanSpeedDatas.Count == 0)
            {
                return isSucceed;
            }

            try
            {
                XElement root = new XElement("FanSpeedDatas");
                foreach (DSC.FanSpeedData fanSpeedData in newFanSpeedDatas)
                {
                    var fanSpeedDataElement = XmlGenerater.ToXElement<DSC.FanSpeedData>(fanSpeedData);
                    root.Add(fanSpeedDataElement);
                }

                // Example: FanCalibrate0.xml is first saved as FanCalibrate0.xml.tmp, so a failed
                // save leaves the existing file intact.
                string tempPath = this.FilePath + ".tmp";
                root.Save(tempPath);

                // Remove previous file only after the new one is saved
                if (File.Exists(this.FilePath))
                {
                    File.Delete(this.FilePath);
                }

                // File.Move does not overwrite an existing destination, hence the delete first;
                // the moved file carries none of the old file's attributes.
                File.Move(tempPath, this.FilePath);

                isSucceed = true;
            }
            catch
            {
                isSucceed = false;
            }

            return isSucceed;
        }

        /// <summary>
        /// There is no try here, so I/O errors from File.Delete reach the caller.
        /// </summary>
        public override void Delete()
        {
            if (string.IsNullOrEmpty(this.FilePath) || string.IsNullOrWhiteSpace(this.FilePath))
            {
                return;
            }

            if (!File.Exists(this.FilePath))
            {
                return;
            }

            File.Delete(this.FilePath);
        }

        /// <summary>
        /// Returns 0 for a blank or missing directory, a blank pattern, or any exception while
        /// listing.
        /// </summary>
        public static int GetCount(string saveDirectoryPath, string searchPattern)
        {
            int count = 0;
            try
            {
                if (string.IsNullOrEmpty(saveDirectoryPath) || string.IsNullOrWhiteSpace(saveDirectoryPath))
                {
                    return count;
                }

                if (!Directory.Exists(saveDirectoryPath))
                {
                    return count;
                }

                if (string.IsNullOrEmpty(searchPattern) || string.IsNullOrWhiteSpace(searchPattern))
                {
                    return count;
                }

                count = Directory.GetFiles(saveDirectoryPath, searchPattern).Count();
            }
            catch
            {
                count = 0;
            }
            return count;
        }

        /// <summary>
        /// A blank pattern deletes every file in the directory. The first failing delete ends the
        /// loop silently, leaving the remaining files.
        /// </summary>
        public static void DeleteAll(string saveDirectoryPath, string searchPattern)
        {
            if (string.IsNullOrEmpty(saveDirectoryPath) || string.IsNullOrWhiteSpace(saveDirectoryPath))
            {
                return;
            }

            if (!Directory.Exists(saveDirectoryPath))
            {
                return;
            }

            try
            {
                string[] filesPaths = null;
                if (string.IsNullOrEmpty(searchPattern) || string.IsNullOrWhiteSpace(searchPattern))
                {
                    filesPaths = Directory.GetFiles(saveDirectoryPath);
                }
                else
                {
                    filesPaths = Directory.GetFiles(saveDirectoryPath, searchPattern);
                }

                if (filesPaths.Count() == 0)
                {
                    return;
                }

                foreach(string filePath in filesPaths)
                {
                    File.Delete(filePath);
                }
            }
            catch
            { 
            }
        }
    }
}
