/*
 * Stores named groups of T settings for one application through an ICFileStream that always uses
 * XML. Every public method first checks IsSupported, which is false when the application is None
 * or the stream reports it cannot work, then hands off to the stream's group calls. Construction
 * runs a self-check: it loads the group index and then each listed profile, and if any load fails
 * or throws, it deletes every .xml file in the application's directory. RemoveGroup and CopyGroup
 * also require a supported ICFileInfoIndexManagement for the source group's application.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Norrano.IC.Profile
{
    public class ICFunctionPreference<T>
    {
        public ICFunctionPreference(ICAPPTypes appSelection)
        {
            ICDataFormats dataFormat = ICDataFormats.XML;
            FunctionSelection = appSelection;

            // With None, no stream is created, so IsSupported stays false and no validation or
            // deletion runs.
            if (appSelection != ICAPPTypes.None)
            {
                m_fileStreamer = new ICFileStream<T>(appSelection, dataFormat);

                ValidateXmlFile(appSelection, dataFormat);
            }
        }

        public bool IsSupported
        {
            get
            {
                if (m_fileStreamer == null)
                {
                    return false;
                }

                return m_fileStreamer.IsSupported;
            }
        }

        public ICAPPTypes FunctionSelection { get; private set; }

        /// <summary>
        /// The list is cleared before the support check, so an unsupported instance hands back an
        /// empty list rather than stale entries; a null list is ignored.
        /// </summary>
        public void Read(ref List<ICFileInfoIndex> pUserConfiguration)
        {
            if (pUserConfiguration == null)
            {
                return;
            }

            if (pUserConfiguration.Count > 0)
            {
                pUserConfiguration.Clear();
            }

            if (!IsSupported)
            {
                return;
            }

            m_fileStreamer.GetGroup(ref pUserConfiguration);
        }

        /// <summary>
        /// Returns false without writing when unsupported or when newConfigs is empty; newConfigs
        /// must not be null, since its Count is read directly.
        /// </summary>
        public bool Add(ICFileInfoIndex newFileInfo, List<T> newConfigs)
        {
            bool wResult = false;

            if (!IsSupported)
            {
                return wResult;
            }

            if (newConfigs.Count == 0)
            {
                return wResult;
            }

            wResult = m_fileStreamer.AddGroup(newFileInfo, newConfigs);

            return wResult;
        }

        public bool ReadProfile(ICFileInfoIndex sourceFileInfo, ref List<T> destinationConfigs)
        {
            bool wResult = false;

            if (!IsSupported)
            {
                return wResult;
            }

            wResult = m_fileStreamer.ReadProfile(sourceFileInfo, ref destinationConfigs);

            return wResult;
        }

        public bool UpdateGroup(ICFileInfoIndex sourceFileInfo)
        {
            bool wResult = false;

            if (!IsSupported)
            {
                return wResult;
            }

            wResult = m_fileStreamer.UpdateGroup(sourceFileInfo);

            return wResult;
        }

        public void RemoveGroup(ICFileInfoIndex sourceFileInfo)
        {
            ICFileInfoIndexManagement wFileInfoMgmt = null;

            if (!IsSupported)
            {
                return;
            }

            // The management instance acts only as a gate: removal is skipped when it cannot be
            // created or is unsupported for the group's application.
            wFileInfoMgmt = ICFileInfoIndexManagement.CreateInstance(sourceFileInfo.APPIndex, ICDataFormats.XML);

            if (wFileInfoMgmt == null || !wFileInfoMgmt.IsSupported)
            {
                return;
            }

            m_fileStreamer.RemoveGroup(sourceFileInfo);
        }

        /// <summary>
        /// Reads the whole source profile into a fresh list and adds it under destinationFileInfo;
        /// a failed read or an empty profile returns false, so no empty group is created.
        /// </summary>
        public bool CopyGroup(ICFileInfoIndex sourceFileInfo, ICFileInfoIndex destinationFileInfo)
        {
            bool wResult = false;
            ICFileInfoIndexManagement wFileInfoMgmt = null;
            List<T> wProfileTable = null;

            if (!IsSupported)
            {
                return wResult;
            }

            wFileInfoMgmt = ICFileInfoIndexManagement.CreateInstance(sourceFileInfo.APPIndex, ICDataFormats.XML);

            if (wFileInfoMgmt == null || !wFileInfoMgmt.IsSupported)
            {
                return wResult;
            }

            wProfileTable = new List<T>();
            wResult = m_fileStreamer.ReadProfile(sourceFileInfo, ref wProfileTable);

            if (!wResult)
            {
                return wResult;
            }

            if (wProfileTable.Count == 0)
            {
                wResult = false;
                return wResult;
            }

            wResult = m_fileStreamer.AddGroup(destinationFileInfo, wProfileTable);

            return wResult;
        }

        /// <summary>
        /// The index is checked first and profiles are read only if it loaded; either failure
        /// clears the whole directory for this application and format.
        /// </summary>
        private void ValidateXmlFile(ICAPPTypes targetAppSelection, ICDataFormats targetFileFormat)
        {
            List<ICFileInfoIndex> wICFileInfoIndexTable = new List<ICFileInfoIndex>();
            string wSaveDirectoryPath = string.Empty;
            string wSaveFileSearchPattern = string.Empty;
            bool wIsNeedToBeClear = false;

            if (!ValidateIndexXmlFile(ref wICFileInfoIndexTable))
            {
                wIsNeedToBeClear = true;
            }
            else if (!ValidateProfileXmlFile(wICFileInfoIndexTable))
            {
                wIsNeedToBeClear = true;
            }    

            if (wIsNeedToBeClear)
            {
                wSaveDirectoryPath = ICFilePath.ToDirectoryPath(targetAppSelection, false);
                // Only files of the chosen format are removed, e.g. "*.xml" for XML, leaving other
                // files in the directory.
                wSaveFileSearchPattern = (targetFileFormat == ICDataFormats.XML ? "*.xml" : "*.json");
                DeleteAll(wSaveDirectoryPath, wSaveFileSearchPattern);
            }
        }

        /// <summary>
        /// Returns true whenever Read completes without throwing, including when it yields no
        /// entries; the list is filled as a side effect for the profile check.
        /// </summary>
        private bool ValidateIndexXmlFile(ref List<ICFileInfoIndex> pUserConfiguration)
        {
            bool wResult = false;

            if (pUserConfiguration == null)
            {
                return wResult;
            }

            if (pUserConfiguration.Count > 0)
            {
                pUserConfiguration.Clear();
            }

            try
            {
                Read(ref pUserConfiguration);
                wResult = true;
            }
            catch (System.Exception)
            {
                wResult = false;
            }

            return wResult;
        }

        private bool ValidateProfileXmlFile(List<ICFileInfoIndex> targetICFileInfoIndexTable)
        {
            bool wResult = true;
            List<T> wConfigTable = null;

            // A missing or empty index has nothing to check and counts as valid.
            if (targetICFileInfoIndexTable == null || targetICFileInfoIndexTable.Count == 0)
            {
                return wResult;
            }

            wResult = false;

            try
            {
                wResult = true;
                wConfigTable = new List<T>();

                // Stops at the first profile that reports failure; one shared list receives each
                // read.
                foreach (ICFileInfoIndex wItem in targetICFileInfoIndexTable)
                {
                    if (!this.ReadProfile(wItem, ref wConfigTable))
                    {
                        wResult = false;
                        break;
                    }
                }
            }
            catch (System.Exception)
            {
                wResult = false;
            }

            return wResult;
        }

        /// <summary>
        /// Deletes files in the directory, all of them when the pattern is blank; exceptions are
        /// swallowed, so a failure partway leaves the remaining files in place.
        /// </summary>
        private void DeleteAll(string saveDirectoryPath, string searchPattern)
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
                string[] wFiles = null;

                if (string.IsNullOrEmpty(searchPattern) || string.IsNullOrWhiteSpace(searchPattern))
                {
                    wFiles = Directory.GetFiles(saveDirectoryPath);
                }
                else
                {
                    wFiles = Directory.GetFiles(saveDirectoryPath, searchPattern);
                }

                if (wFiles.Count() == 0)
                {
                    return;
                }

                foreach (string wItemPath in wFiles)
                {
                    File.Delete(wItemPath);
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Null when the application is None; IsSupported checks for that before any call reaches
        /// it.
        /// </summary>
        private ICFileStream<T> m_fileStreamer = null;
    }
}
