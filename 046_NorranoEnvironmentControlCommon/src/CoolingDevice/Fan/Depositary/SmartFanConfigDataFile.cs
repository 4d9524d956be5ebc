/*
 * Persists one SmartFanConfig as an XML file at FilePath, and the file's existence drives Exists,
 * Read and Delete. Write serializes to a side file, replaces the target, marks it Hidden and
 * raises ProfilesChanged from the base class. Read and Write rethrow any failure, while the static
 * GetCount and DeleteAll work on a whole directory filtered by a search pattern and swallow
 * errors.
 */
using System;
using System.Linq;
using System.IO;
using Microsoft.Win32;
using Norrano.Xml;
using Norrano.WinRegistry;
using System.Management;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan.Depositary
{
    /// <summary> 用來存取或監控在檔案資料庫中之智慧風扇設定資訊之處理 </summary>
    internal class SmartFanConfigDataFile : SmartFanConfigAccessBase
    {
        #region [ Constructor & Destructor ]

        /// <summary> 建構 </summary>
        public SmartFanConfigDataFile()
            : this(string.Empty)
        {
        }

        /// <summary> 建構 </summary>
        /// <param name="filePath">指定檔案路徑名稱 </param>
        public SmartFanConfigDataFile(string filePath)
        {
            // The path is not validated; a blank path makes Exists false and Write a no-op.
            this.FilePath = filePath;
        }
        #endregion

        #region [ Field & Property ]

        /// <summary> 檔案路徑名稱</summary>
        public string FilePath
        {
            get;
            set;
        }

        /// <summary> 是否存在 </summary>
        public override bool Exists
        {
            get
            {
                if (string.IsNullOrEmpty(this.FilePath))
                {
                    return false;
                }

                if (string.IsNullOrWhiteSpace(this.FilePath))
                {
                    return false;
                }

                // File.Exists also returns false when the path names a directory, so Read and
                // Delete skip such a path.
                return File.Exists(this.FilePath);
            }
        }
        #endregion

        #region [ Methods ]

        /// <summary> 讀取資料 </summary>
        /// <param name="pFanConfig">(To be used in process)智慧風扇設定資訊</param>
        public override void Read(ref SmartFanConfig pFanConfig)
        {
            if (!Exists)
            {
                return;
            }

            try
            {
                // The caller's reference is replaced by a newly deserialized object; when the file
                // is absent the reference is left untouched, so a caller can pre-fill defaults
                // before calling.
                pFanConfig = XmlGenerater.SerializeObjectFromXML<SmartFanConfig>(this.FilePath);
            }
            catch
            {
                throw;
            }
        }

        /// <summary> 寫入資料 </summary>
        /// <param name="pFanConfig">智慧風扇設定資訊</param>
        public override void Write(ref SmartFanConfig pFanConfig)
        {
            if (string.IsNullOrEmpty(this.FilePath))
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(this.FilePath))
            {
                return;
            }

            try
            {
                // The profile is serialized to a temporary file first; the old file is deleted
                // only after that succeeded, which also gets past a Hidden attribute that can
                // block overwriting in place.
                string tempPath = this.FilePath + ".tmp";
                // For a FilePath of "fan.xml" the side file is "fan.xml.tmp", in the same
                // directory as the target.
                XmlGenerater.SerializeObjectToXML<SmartFanConfig>(pFanConfig, tempPath);
                if (File.Exists(FilePath))
                {
                    File.Delete(FilePath);
                }
                // File.Move fails if the destination exists, which is why the old file is deleted
                // first.
                File.Move(tempPath, this.FilePath);

                // The Hidden bit is added only when it is missing, and it is OR-ed into the
                // current attributes so that other attribute flags are kept.
                if ((File.GetAttributes(this.FilePath) & FileAttributes.Hidden) != FileAttributes.Hidden)
                {
                    File.SetAttributes(this.FilePath, File.GetAttributes(this.FilePath) | FileAttributes.Hidden);
                }

                // Raised only after the file is in place; a failure at any earlier step skips the
                // event and the exception propagates.
                OnProfilesChanged(this, EventArgs.Empty);
            }
            catch
            {
                throw;
            }
        }

        /// <summary> 刪除資料 </summary>
        public override void Delete()
        {
            if (!Exists)
            {
                return;
            }

            // No try block here, so IO errors from the delete reach the caller.
            File.Delete(this.FilePath);
        }

        /// <summary> 取得設定檔數量 </summary>
        /// <param name="saveDirectoryPath">儲存設定檔的目錄路徑</param>
        /// <param name="searchPattern">過濾設定檔的搜尋樣式</param>
        public static int GetCount(string saveDirectoryPath, string searchPattern)
        {
            // Returns 0 for a blank or missing directory or a blank pattern; otherwise it counts
            // matching files in the top directory only, and any exception also gives 0.
            Int32 result = 0;

            string checkSaveDirectoryPath = string.Empty;
            string checkSearchPattern = string.Empty;

            try
            {
                #region [ Check whether target is exist ]

                if (string.IsNullOrEmpty(saveDirectoryPath) || string.IsNullOrWhiteSpace(saveDirectoryPath))
                {
                    return result;
                }

                if (!Directory.Exists(saveDirectoryPath))
                {
                    return result;
                }

                checkSaveDirectoryPath = saveDirectoryPath;

                // A blank pattern gives 0 rather than counting every file, whereas DeleteAll
                // treats a blank pattern as matching all files.
                if (string.IsNullOrEmpty(searchPattern) || string.IsNullOrWhiteSpace(searchPattern))
                {
                    return result;
                }

                checkSearchPattern = searchPattern;
                #endregion

                result = Directory.GetFiles(checkSaveDirectoryPath, checkSearchPattern).Count<string>();
            }
            catch
            {
                result = 0;
            }

            return result;
        }

        /// <summary> 刪除所有設定檔 </summary>
        /// <param name="saveDirectoryPath">儲存設定檔的目錄路徑</param>
        /// <param name="searchPattern">過濾設定檔的搜尋樣式</param>
        public static void DeleteAll(string saveDirectoryPath, string searchPattern)
        {
            #region [ Check whether target is exist ]

            if (string.IsNullOrEmpty(saveDirectoryPath) || string.IsNullOrWhiteSpace(saveDirectoryPath))
            {
                return;
            }

            if (!Directory.Exists(saveDirectoryPath))
            {
                return;
            }
            #endregion

            try
            {
                string[] files;
                // With no pattern, every file in the top directory is deleted.
                if (string.IsNullOrEmpty(searchPattern) || string.IsNullOrWhiteSpace(searchPattern))
                {
                    files = Directory.GetFiles(saveDirectoryPath);
                }
                else
                {
                    files = Directory.GetFiles(saveDirectoryPath, searchPattern);
                }

                if (files.Count<string>() == 0)
                {
                    return;
                }

                // Exceptions are swallowed, so a failure partway leaves the earlier files deleted
                // and the remaining files in place.
                foreach (string eachFile in files)
                {
                    File.Delete(eachFile);
                }
            }
            catch
            {
            }
        }
        #endregion
    }
}
