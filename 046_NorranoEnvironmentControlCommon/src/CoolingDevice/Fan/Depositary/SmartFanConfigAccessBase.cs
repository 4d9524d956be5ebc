using System;
using System.Dynamic;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan.Depositary
{
    /// <summary> 用來存取或監控智慧風扇設定資訊資料庫之處理 </summary>
    internal abstract class SmartFanConfigAccessBase : IDisposable
    {
        #region [ Field & Property ]

        /// <summary> 是否存在 </summary>
        public virtual bool Exists
        {
            // The base type reports false, so a subclass that does not override Exists always
            // looks empty.
            get
            {
                return false;
            }
        }

        /// <summary> 設定檔已被異動 </summary>
        public event EventHandler ProfilesChanged;

        /// <summary> 是否已釋放資源 </summary>
        public bool IsDisposed
        {
            get;
            protected set;
        }
        #endregion

        #region [ Methods ]

        /// <summary> 釋放資源 </summary>
        public void Dispose()
        {
            Dispose(true);
            // No finalizer is declared here, so this call only matters for subclasses that add
            // one.
            GC.SuppressFinalize(this);
        }

        /// <summary> 釋放資源 </summary>
        /// <param name="disposing">執行解構</param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls are no-ops after the first. Overrides set IsDisposed
            // themselves and do not call this base method.
            if (!IsDisposed)
            {
                IsDisposed = true;
            }
        }

        /// <summary> 讀取資料 </summary>
        /// <param name="pFanConfig">(To be used in process)智慧風扇設定資訊</param>
        public abstract void Read(ref SmartFanConfig pFanConfig);

        /// <summary> 寫入資料 </summary>
        /// <param name="pFanConfig">智慧風扇設定資訊</param>
        public abstract void Write(ref SmartFanConfig pFanConfig);

        /// <summary> 刪除資料 </summary>
        public abstract void Delete();

        /// <summary> 設定檔登錄值變動 </summary>
        protected virtual void OnProfilesChanged(object sender, EventArgs e)
        {
            // The event is read twice, so a handler removed between the null check and the call on
            // another thread can cause a null invocation.
            if (ProfilesChanged == null)
            {
                return;
            }

            ProfilesChanged(this, e);
        }
        #endregion
    }
}
