using System;
using System.Linq;

namespace Norrano.Xml
{
    /// <summary>
    /// 提供一個泛型可繼承行為之 Configuration 基類。
    /// </summary>
    public abstract class GenericConfigurationAccessBase<T> : IDisposable
    {
        #region [ 虛擬事件 ]
        /// <summary>
        /// 外部監聽物件，當該物件被異動後會觸發該事件。
        /// </summary>
        public event EventHandler Changed;
        #endregion

        #region [ 虛擬屬性 ]
        /// <summary>
        /// 取得資料集是否已存放。
        /// </summary>
        public virtual bool Exists
        {
            get
            {
                // The base class never has a stored copy, so subclasses must override this to
                // report anything else.
                return (false);
            }
        }

        /// <summary>
        /// 取得是否已經釋放該物件。
        /// </summary>
        public bool IsDisposed
        {
            get; protected set;
        }
        #endregion

        #region [ 虛擬方法 ]
        #region [ 從物件集合中取出類別名稱 ]
        /// <summary>
        /// 從物件集合中取出類別名稱。
        /// </summary>
        /// <param name="sourceTypeFullName">原始物件集合類別名稱，通常是變數 GetType()。</param>
        /// <param name="pCurrentTypeName">取出的類別名稱 (完整名稱中最後一段)。</param>
        protected void RetrieveTypeName(string sourceTypeFullName, out string pCurrentTypeName)
        {
            char[] splitTags = new char[] { '.' };
            int typeArrayCount = 0;

            pCurrentTypeName = string.Empty;
            // The IsNullOrWhiteSpace check already covers null and empty; either way the out value
            // stays empty.
            if (string.IsNullOrEmpty(sourceTypeFullName) || string.IsNullOrWhiteSpace(sourceTypeFullName))
            {
                return;
            }

            // Split never returns an empty array for a non-empty string, so the last segment is
            // always taken. For "A.B.Settings" the result is "Settings".
            string[] typeArray = sourceTypeFullName.Split(splitTags);
            if (typeArray.Count() == 0)
            {
                return;
            }

            // For a generic or nested type the last segment may still contain '+' or bracketed
            // argument names.
            typeArrayCount = typeArray.Count() - 1;
            pCurrentTypeName = typeArray[typeArrayCount];
        }
        #endregion

        /// <summary>
        /// 讀取該數值。
        /// </summary>
        /// <param name="pCurrentValue">泛型值。</param>
        /// <returns>狀態由 true (成功) / false(失敗) 所決定。</returns>
        public abstract bool Read(ref T pCurrentValue);

        /// <summary>
        /// 寫入該數值。
        /// </summary>
        /// <param name="newValue">Generic type instance.</param>
        /// <returns>狀態由 true (成功) / false(失敗) 所決定。</returns>
        public abstract bool Write(T newValue);

        /// <summary>
        /// 刪除該數值。
        /// </summary>
        public abstract void Delete();

        /// <summary>
        /// 釋放當前實體類別所使用的系統資源及受控項目。
        /// </summary>
        public void Dispose()
        {
            // Suppressing finalization is harmless here because no finalizer is shown; subclasses
            // do their cleanup in Dispose(bool).
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 根據該參數設計來釋放該物件所使用的系統資源及受控項目。
        /// </summary>
        /// <param name="disposing">確認是否釋放受控項目。true 表示釋放受控和非受控資源；false 只表示釋放非受控資源。</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                // Only sets the flag; the base holds no resources of its own, so overrides must
                // set it themselves when they do not call base.
                IsDisposed = true;
            }
        }

        /// <summary>
        /// 告知外部監聽物件（如果物件存在的話），該物件已有異動。
        /// </summary>
        /// <param name="sender">觸發者。</param>
        /// <param name="e">事件變數。</param>
        protected virtual void OnChanged(object sender, EventArgs e)
        {
            // Subscribers see this instance as the sender, not the sender argument passed in.
            if (Changed == null)
            {
                return;
            }

            Changed(this, e);
        }
        #endregion

    }
}
