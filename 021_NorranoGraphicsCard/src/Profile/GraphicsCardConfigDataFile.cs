/*
 * Keeps a profile as an XML file at FilePath, which the caller sets before each call. Read
 * replaces the caller's object only when the file exists, Write replaces the file and marks it
 * hidden, and Delete removes the file if it is present.
 */
using System.IO;
using Norrano.Xml;

using Norrano.GraphicsCard.Common.Profiles;
namespace Norrano.GraphicsCard.Profile
{
    internal class GraphicsCardConfigDataFile
        : GraphicsCardConfigDataAccessBase
    {
        #region Constructor

        public GraphicsCardConfigDataFile()
        {
            FilePath = string.Empty;
        }
        public GraphicsCardConfigDataFile(string filePath)
        {
            FilePath = filePath;
        }

        #endregion Constructor

        #region Properties

        public string FilePath { get; set; }

        #endregion Properties

        #region Override Properties

        public override bool Exists
        {
            get
            {
                if (string.IsNullOrEmpty(FilePath))
                    return false;

                return File.Exists(FilePath);
            }
        }

        #endregion Override Properties

        #region Override Method

        public override void Read(ref GraphicsCardConfigData pProfileData)
        {
            // A missing path or file is not an error: the caller's object is left as it was passed
            // in.
            if (string.IsNullOrEmpty(FilePath)) return;
            if (!File.Exists(FilePath)) return;

            try
            {
                // The ref parameter is reassigned to the newly built object, so the caller's
                // variable points at the loaded profile afterwards.
                pProfileData = XmlGenerater.SerializeObjectFromXML<GraphicsCardConfigData>(FilePath);
            }
            catch
            {
                throw;
            }
        }

        public override void Write(ref GraphicsCardConfigData newProfileData)
        {
            // An empty path is treated as a missing file and throws, unlike Read and Delete, which
            // just return.
            if (FilePath.Length == 0)
                throw new FileNotFoundException();

            try
            {
                // The profile is serialized to a temporary file first, and the old file is removed
                // only after that succeeded, so a failed serialize leaves the previous profile.
                XmlGenerater.SerializeObjectToXML<GraphicsCardConfigData>(newProfileData, FilePath + ".tmp");
                // File.Move will not overwrite an existing target, so the old profile is deleted
                // first; for a FilePath ending in gpucfg2.xml the data goes to gpucfg2.xml.tmp and
                // is then renamed.
                if (File.Exists(FilePath))
                    File.Delete(FilePath);
                File.Move(FilePath + ".tmp", FilePath);

                FileAttributes attrib = File.GetAttributes(FilePath);

                // The hidden attribute is added only when missing, and it is OR-ed in, so the file
                // keeps any other attributes it already had.
                if ((attrib & FileAttributes.Hidden) != FileAttributes.Hidden)
                    File.SetAttributes(FilePath, File.GetAttributes(FilePath) | FileAttributes.Hidden);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Deleting a profile that does not exist quietly does nothing.
        /// </summary>
        public override void Delete()
        {
            if (string.IsNullOrEmpty(FilePath)) return;
            if (!File.Exists(FilePath)) return;

            File.Delete(FilePath);
        }

        #endregion Override Method
    }
}
