/*
 * Stores one value of type T as an XML file, using XmlGenerater to write it and read it back. The
 * path comes from the constructor or defaults to the last dot-separated segment of T's full name
 * plus ".xml". Exists, Read, Write and Delete all use FilePath as it is at call time, so changing
 * FilePath redirects later calls. Read and Write report failure as false instead of throwing. A
 * successful Write raises the base Changed event. The static GetCount and DeleteAll work on a
 * whole directory without an instance.
 */
using System;
using System.IO;
using System.Linq;

namespace Norrano.Xml
{
    /// <summary>
    /// 提供一個泛型化之檔案配置類別。
    /// </summary>
    public class GenericConfigurationFile<T> : GenericConfigurationAccessBase<T>
    {
        /// <summary>
        /// 初始化 GenericConfigurationFile 類別的新執行個體，預設為空路徑。
        /// </summary>
        public GenericConfigurationFile() : this(string.Empty)
        {
        }

        /// <summary>
        /// 初始化 GenericConfigurationFile 類別的新執行個體，並傳入配置檔的絕對路徑。
        /// </summary>
        /// <param name="filePath">檔案路徑。</param>
        public GenericConfigurationFile(string filePath)
        {
            string temporaryClassName = string.Empty;

            // A null, empty or whitespace path falls back to the type name. For T =
            // MyApp.Settings, FilePath becomes "Settings.xml", a relative path that file APIs
            // resolve against the process's current directory.
            if (!string.IsNullOrEmpty(filePath) && !string.IsNullOrWhiteSpace(filePath))
            {
                this.FilePath = filePath;
            }
            else
            {
                RetrieveTypeName(typeof(T).FullName, out temporaryClassName);
                this.FilePath = string.Format("{0}.xml", temporaryClassName);
            }
        }

        /// <summary>
        /// 取得或設定配置檔的絕對路徑。
        /// </summary>
        public string FilePath
        {
            // No validation on set; Exists and Write check it for null or whitespace again on each
            // call.
            get; set;
        }

        /// <summary>
        /// 取得或設定配置檔是否已存在。
        /// </summary>
        public override bool Exists
        {
            get
            {
                if (string.IsNullOrEmpty(FilePath))
                {
                    return (false);
                }

                if (string.IsNullOrWhiteSpace(FilePath))
                {
                    return (false);
                }

                return (System.IO.File.Exists(FilePath));
            }
        }

        /// <summary>
        /// 讀取該檔案內之數值。
        /// </summary>
        /// <param name="pCurrentValue">泛型參考值。</param>
        /// <returns>狀態由 true (成功) / false(失敗) 所決定。</returns>
        public override bool Read(ref T pCurrentValue)
        {
            bool succeeded = false;

            // A missing file returns false with pCurrentValue unchanged. The ref value is assigned
            // only after deserialization returns, so a malformed file also leaves it untouched.
            if (!this.Exists)
            {
                return (succeeded);
            }

            try
            {
                pCurrentValue = XmlGenerater.SerializeObjectFromXML<T>(this.FilePath);
                succeeded = true;
            }
            catch (Exception)
            {
                succeeded = false;
            }

            return (succeeded);
        }

        /// <summary>
        /// 將該值進行寫入檔案。
        /// </summary>
        /// <param name="newValue">Generic type instance.</param>
        /// <returns>狀態由 true (成功) / false(失敗) 所決定。</returns>
        public override bool Write(T newValue)
        {
            // Writes without hiding. Because the two-argument Write is virtual, in
            // GenericConfigurationFileEx this call reaches that class's override.
            return (Write(newValue, false));
        }

        /// <summary>
        /// 將該值進行寫入檔案。
        /// </summary>
        /// <param name="newValue">Generic type instance.</param>
        /// <param name="bHideFile">該檔案是否進行隱藏。</param>
        /// <returns>狀態由 true (成功) / false(失敗) 所決定。</returns>
        public virtual bool Write(T newValue, bool bHideFile)
        {
            bool succeeded = false;
            string targetFilePath = string.Empty;

            if (string.IsNullOrEmpty(this.FilePath) || string.IsNullOrWhiteSpace(this.FilePath))
            {
                return (succeeded);
            }

            targetFilePath = this.FilePath;
            try
            {
                // StreamWriter with append false replaces any existing content. If the folder does
                // not exist, the exception is caught and false is returned.
                XmlGenerater.SerializeObjectToXML(newValue, targetFilePath);
                if (bHideFile)
                {
                    // Hidden is ORed into the current attributes, so others such as ReadOnly or
                    // Archive are kept. It is set only when not already present.
                    if ((File.GetAttributes(targetFilePath) & FileAttributes.Hidden) != FileAttributes.Hidden)
                    {
                        File.SetAttributes(targetFilePath, File.GetAttributes(targetFilePath) | FileAttributes.Hidden);
                    }
                }

                // Changed is raised inside the try after the file is written, so an exception
                // thrown by a handler is also caught here and makes the result false.
                OnChanged(this, EventArgs.Empty);
                succeeded = true;
            }
            catch(Exception)
            {
                succeeded = false;
            }

            return (succeeded);
        }

        /// <summary>
        /// 刪除該檔案。
        /// </summary>
        public override void Delete()
        {
            if (!Exists)
            {
                return;
            }

            // Outside any try, so an IO or permission error from File.Delete reaches the caller.
            File.Delete(this.FilePath);
        }

        /// <summary>
        /// 取得某檔案路徑下所有檔案總數。
        /// </summary>
        /// <param name="saveDirectoryPath">目錄層絕對路徑。</param>
        /// <param name="searchPattern">命名規則。</param>
        /// <returns>檔案總數。</returns>
        public static int GetCount(string saveDirectoryPath, string searchPattern)
        {
            int count = 0;
            string targetDirectoryPath = string.Empty;
            string targetSearchPattern = string.Empty;

            try
            {
                // A blank directory, a missing directory or a blank pattern all return 0.
                // DeleteAll instead treats a blank pattern as every file.
                if (string.IsNullOrEmpty(saveDirectoryPath) || string.IsNullOrWhiteSpace(saveDirectoryPath))
                {
                    return (count);
                }

                if (!Directory.Exists(saveDirectoryPath))
                {
                    return (count);
                }
                targetDirectoryPath = saveDirectoryPath;

                if (string.IsNullOrEmpty(searchPattern) || string.IsNullOrWhiteSpace(searchPattern))
                {
                    return (count);
                }
                targetSearchPattern = searchPattern;

                // Searches only the top directory. With a.xml, b.xml and c.txt present, the
                // pattern "*.xml" gives 2.
                count = Directory.GetFiles(targetDirectoryPath, targetSearchPattern).Count();
            }
            catch
            {
                count = 0;
            }

            return (count);
        }

        /// <summary>
        /// 刪除某檔案路徑下所有檔案總數。
        /// </summary>
        /// <param name="saveDirectoryPath">目錄層絕對路徑。</param>
        /// <param name="searchPattern">命名規則。</param>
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
                string[] fileNameCollection = null;

                // With no pattern, every file in the directory is deleted, not only XML files.
                if (string.IsNullOrEmpty(searchPattern) || string.IsNullOrWhiteSpace(searchPattern))
                {
                    fileNameCollection = Directory.GetFiles(saveDirectoryPath);
                }
                else
                {
                    fileNameCollection = Directory.GetFiles(saveDirectoryPath, searchPattern);
                }

                if (fileNameCollection.Count() == 0)
                {
                    return;
                }

                // A single try surrounds the loop, so the first failing delete ends it silently.
                // Files already deleted stay deleted and the rest remain.
                foreach (string fileName in fileNameCollection)
                {
                    File.Delete(fileName);
                }
            }
            catch
            {
                // Nothing to do ...
            }
        }
    }
}
