/*
 * Base class holding a file path, with a check for whether that file exists and a delete of it. It
 * does no reading or writing itself; derived classes supply that.
 */
using System.IO;

namespace Norrano.Xml
{
    /// <summary>
    /// 提供一個 XML 案資料基底型別之類別。
    /// 註: 由於本類別以實作內部多數細項，故用戶端可以直接繼承該類別即可。
    /// 案例: 
    /// public class Configuration : XmlBaseFile
    /// {
    ///     . . .
    /// }
    /// </summary>
    public class XmlBaseFile
    {
        #region [ Properties ]
        /// <summary>
        /// 取得或設定檔案路徑。
        /// </summary>
        public string FilePath
        {
            get; set;
        }

        /// <summary>
        /// 取得或設定檔案是否存在。
        /// </summary>
        public bool Exists
        {
            get
            {
                if (string.IsNullOrEmpty(this.FilePath) || string.IsNullOrWhiteSpace(this.FilePath))
                {
                    return (false);
                }

                return (System.IO.File.Exists(this.FilePath));
            }
        }
        #endregion

        #region [ Methods ]
        /// <summary>
        /// 刪除該檔案。
        /// </summary>
        public void Delete()
        {
            // Unlike Exists, this check lets a whitespace-only path through, but File.Exists
            // returns false for it, so nothing is deleted. Errors from File.Delete reach the
            // caller.
            if (string.IsNullOrEmpty(this.FilePath))
            {
                return;
            }

            if (!System.IO.File.Exists(this.FilePath))
            {
                return;
            }

            System.IO.File.Delete(this.FilePath);
        }
        #endregion

    }
}
