/*
 * Extends the XML configuration file so a given path is made absolute when the object is built,
 * and the target folder is created before writing. The base constructor runs first and sets the
 * type-based default name, which this constructor replaces when a usable path is given. Reading,
 * deleting, Exists and the static directory helpers are inherited unchanged.
 */
using System;
using System.IO;

namespace Norrano.Xml
{
    /// <summary>
    /// 提供一個泛型化之檔案配置類別。
    /// </summary>
    public class GenericConfigurationFileEx<T> : GenericConfigurationFile<T>
    {
        #region [ Constructors / Destructor ]
        /// <summary>
        /// 初始化 GenericConfigurationFile 類別的新執行個體，預設為空路徑。
        /// </summary>
        public GenericConfigurationFileEx() : this(string.Empty)
        {
        }

        /// <summary>
        /// 初始化 GenericConfigurationFile 類別的新執行個體，並傳入配置檔的絕對路徑。
        /// </summary>
        /// <param name="filePath">檔案路徑。</param>
        public GenericConfigurationFileEx(string filePath)
        {
            string temporaryClassName = string.Empty;
            string targetFolderRootPath = string.Empty;
            string targetAbsolutePath = string.Empty;

            try
            {
                if (!string.IsNullOrEmpty(filePath) && !string.IsNullOrWhiteSpace(filePath))
                {
                    // For a rooted path whose directory part is null or empty, such as the drive
                    // root "C:\", FilePath is not assigned. It keeps the base default.
                    if (Path.IsPathRooted(filePath))
                    {
                        targetFolderRootPath = Path.GetDirectoryName(filePath);
                        if (!string.IsNullOrEmpty(targetFolderRootPath) && !string.IsNullOrWhiteSpace(targetFolderRootPath))
                        {
                            this.FilePath = filePath;
                        }
                    }
                    else
                    {
                        // A relative path such as "cfg\app.xml" is expanded against the current
                        // directory at construction. Later changes of directory therefore do not
                        // move the file.
                        targetAbsolutePath = Path.GetFullPath(filePath);
                        this.FilePath = targetAbsolutePath;
                    }
                }
                else
                {
                    // This default name stays relative, unlike the branch above. It resolves
                    // against whatever the current directory is at each call.
                    RetrieveTypeName(typeof(T).FullName, out temporaryClassName);
                    this.FilePath = string.Format("{0}.xml", temporaryClassName);
                }
            }
            catch
            {
                // A path error, such as invalid characters, leaves FilePath empty. Write then
                // returns false and Exists reports false.
                this.FilePath = string.Empty;
            }
        }
        #endregion

        #region [ Methods ]
        /// <summary>
        /// 將該值進行寫入檔案。
        /// </summary>
        /// <param name="newValue">Generic type instance.</param>
        /// <param name="bHideFile">該檔案是否進行隱藏。</param>
        /// <returns>狀態由 true (成功) / false(失敗) 所決定。</returns>
        public override bool Write(T newValue, bool bHideFile)
        {
            bool succeeded = false;
            string targetFilePath = string.Empty;
            string targetFolderRootPath = string.Empty;

            if (string.IsNullOrEmpty(this.FilePath) || string.IsNullOrWhiteSpace(this.FilePath))
            {
                return (succeeded);
            }

            targetFilePath = this.FilePath;
            try
            {
                // Only a rooted folder is created. A bare file name has no directory part and is
                // written where it resolves. CreateDirectory also creates any missing parent
                // folders.
                targetFolderRootPath = Path.GetDirectoryName(targetFilePath);
                if (!string.IsNullOrEmpty(targetFolderRootPath) && !string.IsNullOrWhiteSpace(targetFolderRootPath))
                {
                    if (Path.IsPathRooted(targetFolderRootPath))
                    {
                        if (!Directory.Exists(targetFolderRootPath))
                        {
                            Directory.CreateDirectory(targetFolderRootPath);
                        }
                    }
                }

                XmlGenerater.SerializeObjectToXML(newValue, targetFilePath);
                if (bHideFile)
                {
                    if ((File.GetAttributes(targetFilePath) & FileAttributes.Hidden) != FileAttributes.Hidden)
                    {
                        File.SetAttributes(targetFilePath, File.GetAttributes(targetFilePath) | FileAttributes.Hidden);
                    }
                }

                OnChanged(this, EventArgs.Empty);
                succeeded = true;
            }
            catch (Exception)
            {
                succeeded = false;
            }

            return (succeeded);
        }
        #endregion

    }
}
