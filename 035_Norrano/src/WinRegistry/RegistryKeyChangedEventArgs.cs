/*
 * Carries the registry change data from a RegistryKeyChange watcher to handlers.
 * GenericConfigurationRegister passes it on through its Changed event.
 */
using Norrano.WinRegistry.WMI;
using System;

namespace Norrano.WinRegistry
{
    /// <summary>
    /// 提供修改過登入檔內容時所送出回饋值。
    /// </summary>
    public class RegistryKeyChangedEventArgs : EventArgs
    {
        private RegistryKeyChangeEvent data;
        /// <summary>
        /// 取得修改過登入檔內容之參數。
        /// </summary>
        public RegistryKeyChangeEvent RegistryKeyChangeData
        {
            get
            {
                return (data);
            }
        }

        /// <summary>
        /// 初始化 RegistryKeyChangedEventArgs 類別的新執行個體，並傳入修改過登入檔內容之參數。
        /// </summary>
        /// <param name="Data">修改過登入檔內容之參數。</param>
        public RegistryKeyChangedEventArgs(RegistryKeyChangeEvent Data)
        {
            // Stored as given. A null argument is kept and later returned by
            // RegistryKeyChangeData.
            this.data = Data;
        }
    }
}
