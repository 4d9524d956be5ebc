/*
 * Persists a single settings object of type T for one application in XML or JSON, tracking the
 * choice in ICDataAccessInfo. The constructor checks the application and format, resolves the file
 * path through ICFilePath, and sets IsSupported only when a non-blank path comes back. Write and
 * Read then check that flag and the stored format before handing off to ICXmlGenerater or
 * ICJsonGenerater. An existing file is test-read at construction and deleted if it cannot be
 * parsed; if no file exists, the folder is created so the first Write has somewhere to go.
 */
using System;
using System.IO;

namespace Norrano.IC.Profile
{
    public class ICFunctionModePreference<T> where T : new()
    {
        /// <summary>
        /// Default file name, used by the two-argument constructor and whenever the caller passes a
        /// blank name.
        /// </summary>
        private const string TXT_FILE_NAME_INDEX = "setupmode";

        public ICFunctionModePreference(ICAPPTypes newAPPSelection) : this(newAPPSelection, 
                                                                           ICDataFormats.XML)
        {

        }

        public ICFunctionModePreference(ICAPPTypes newAPPSelection, ICDataFormats newDataFormat) : this(newAPPSelection,
                                                                                                        ICDataFormats.XML,
                                                                                                        TXT_FILE_NAME_INDEX)
        {

        }

        public ICFunctionModePreference(ICAPPTypes newAPPSelection, ICDataFormats newDataFormat, string newFileName)
        {
            string wFilePath = string.Empty;
            string wFileFolder = string.Empty;
            string wFileName = string.Empty;

            // IsSupported starts false and DataAccessInfo is always created, so every early return
            // below leaves a non-null object that Read and Write simply ignore.
            this.IsSupported = false;

            this.DataAccessInfo = new ICDataAccessInfo();

            // Enum.IsDefined rejects values cast from out-of-range integers, such as
            // (ICAPPTypes)99; None is refused separately below.
            if (!Enum.IsDefined(typeof(ICAPPTypes), newAPPSelection))
            {
                return;
            }

            if (newAPPSelection == ICAPPTypes.None)
            {
                return;
            }

            this.DataAccessInfo.APPIndex = newAPPSelection;

            if (!Enum.IsDefined(typeof(ICDataFormats), newDataFormat))
            {
                return;
            }

            if (newDataFormat == ICDataFormats.None)
            {
                return;
            }

            this.DataAccessInfo.DataFormat = newDataFormat;

            if (string.IsNullOrEmpty(newFileName) || string.IsNullOrWhiteSpace(newFileName))
            {
                wFileName = TXT_FILE_NAME_INDEX;
            }
            else
            {
                wFileName = newFileName;
            }

            wFilePath = ICFilePath.ToFilePath(newAPPSelection, this.DataAccessInfo.DataFormat, wFileName);

            if (string.IsNullOrEmpty(wFilePath) || string.IsNullOrWhiteSpace(wFilePath))
            {
                return;
            }

            // The path is stored only after this point, so DataAccessInfo.FilePath stays unset
            // whenever IsSupported is false.
            this.IsSupported = true;

            this.DataAccessInfo.FilePath = wFilePath;

            // A file that throws on load is removed, so later Read calls find no file and leave
            // the caller's object untouched.
            if (File.Exists(wFilePath))
            {
                ValidateXmlFile(newAPPSelection, wFilePath);
            }
            else
            {
                wFileFolder = Path.GetDirectoryName(wFilePath);

                if (!Directory.Exists(wFileFolder))
                {
                    Directory.CreateDirectory(wFileFolder);
                }
            }
        }

        public bool IsSupported { get; private set; }

        public ICDataAccessInfo DataAccessInfo { get; private set; }

        /// <summary>
        /// Overwrites the file with newConfig in the format chosen at construction; a null config
        /// or unsupported instance writes nothing, and IO or serializer exceptions reach the
        /// caller.
        /// </summary>
        public void Write(T newConfig)
        {
            string wFilePath = string.Empty;
            ICDataFormats wDataFormat = ICDataFormats.None;

            if (newConfig == null)
            {
                return;
            }

            if (!this.IsSupported)
            {
                return;
            }

            if (string.IsNullOrEmpty(DataAccessInfo.FilePath) || string.IsNullOrWhiteSpace(DataAccessInfo.FilePath))
            {
                return;
            }

            if (!Enum.IsDefined(typeof(ICDataFormats), DataAccessInfo.DataFormat))
            {
                return;
            }

            if (DataAccessInfo.DataFormat == ICDataFormats.None)
            {
                return;
            }

            wFilePath = DataAccessInfo.FilePath;

            wDataFormat = this.DataAccessInfo.DataFormat;

            switch (wDataFormat)
            {
                case ICDataFormats.XML:

                    ICXmlGenerater.SerializeObjectToXML<T>(newConfig, wFilePath);

                    break;

                case ICDataFormats.JSON:

                    ICJsonGenerater.SerializeObjectToJSON<T>(newConfig, wFilePath);

                    break;
            }
        }

        /// <summary>
        /// Replaces pOriginalConfig with the file's content. The caller must pass a non-null
        /// instance, which is kept unchanged when unsupported or when the file is missing; parse
        /// errors are not caught here.
        /// </summary>
        public void Read(ref T pOriginalConfig)
        {
            string wFilePath = string.Empty;
            ICDataFormats wDataFormat = ICDataFormats.None;

            if (pOriginalConfig == null)
            {
                return;
            }

            if (!this.IsSupported)
            {
                return;
            }

            if (string.IsNullOrEmpty(DataAccessInfo.FilePath) || string.IsNullOrWhiteSpace(DataAccessInfo.FilePath))
            {
                return;
            }

            if (!Enum.IsDefined(typeof(ICDataFormats), DataAccessInfo.DataFormat))
            {
                return;
            }

            if (DataAccessInfo.DataFormat == ICDataFormats.None)
            {
                return;
            }

            wFilePath = DataAccessInfo.FilePath;
            wDataFormat = this.DataAccessInfo.DataFormat;

            if (!File.Exists(wFilePath))
            {
                return;
            }

            switch (wDataFormat)
            {
                case ICDataFormats.XML:

                    pOriginalConfig = ICXmlGenerater.SerializeObjectFromXML<T>(wFilePath);

                    break;

                case ICDataFormats.JSON:

                    pOriginalConfig = ICJsonGenerater.SerializeObjectFromJSON<T>(wFilePath);

                    break;
            }
        }

        /// <summary>
        /// Any exception from Read, such as malformed XML, deletes the file; the loaded value
        /// itself is discarded.
        /// </summary>
        private void ValidateXmlFile(ICAPPTypes targetAppSelection, string targetFilePath)
        {
            try
            {
                T wResult = new T();

                Read(ref wResult);
            }
            catch (Exception)
            {
                if (File.Exists(targetFilePath))
                {
                    File.Delete(targetFilePath);
                }
            }
        }
    }
}
