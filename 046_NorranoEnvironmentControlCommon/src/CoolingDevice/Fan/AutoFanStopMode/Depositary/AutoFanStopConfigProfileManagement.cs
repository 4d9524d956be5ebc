using System;
using System.Collections.Generic;

using Microsoft.Win32;

using Norrano.EnvironmentControl.Common.CoolingDevice;
using Norrano.Xml;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan.AutoFanStopMode.Depositary
{
    /// <summary>
    /// Norrano auto fan stop configuration profile management automatically
    ///  at any time.
    /// </summary>
    /// <remarks>
    /// 宣告Norrano.EnvironmentControl.Common.CoolingDevice.Fan.AutoFanStopMode.Depositary命名空間，<see cref="AutoFanStopConfigProfileManagement"/>類別並實作<see cref="IDisposable"/>介面。
    /// </remarks>
    public class AutoFanStopConfigProfileManagement
        : IDisposable
    {
        #region ====================常數====================
        /// <summary>
        /// Constant that specifies the name of default root subkey of thermal control.
        /// </summary>
        /// <remarks>
        /// 宣告<see cref="REG_SUBKEY_DEFAULT_ROOT_FOLDER"/>常數來指定Thermal control root folder的subkey名稱。
        /// </remarks>
        private const string REG_SUBKEY_DEFAULT_ROOT_FOLDER = "ThermalConsole";

        /// <summary>
        /// Constant that specifies the name of default subkey of Fan auto fan stop.
        /// </summary>
        /// <remarks>
        /// 宣告<see cref="REG_SUBKEY_DEFAULT_ROOT_SUBFOLDER"/>常數來指定auto fan stop mode設定檔的subkey名稱。
        /// </remarks>
        private const string REG_SUBKEY_DEFAULT_ROOT_SUBFOLDER = @"Fan\AutoFanStopMode";
        #endregion

        #region ====================變數====================
        /// <summary>
        /// Indicates the feature of generic adjustment of configuration for fan control.
        /// </summary>
        /// <remarks>
        /// 宣告名稱(亦即，互動識別/ID)為<see cref="m_fanControlConfigManager"/>變數儲存<see cref="AutoFanStopConfigProfileManagement"/>類別內部實體管理的auto fan stop mode設定。
        /// </remarks>
        private GenericConfigurationRegister<List<AutoFanStopConfig>> m_fanControlConfigManager = null;
        #endregion

        #region ====================建構====================
        /// <summary>
        /// Constructor for initializing this class.
        /// </summary>
        /// <remarks>
        /// 宣告<see cref="AutoFanStopConfigProfileManagement()"/>(建構章/方法)用來負責初始化<see cref="AutoFanStopConfigProfileManagement"/>類別實體。
        /// </remarks>
        public AutoFanStopConfigProfileManagement()
        {
            this.IsDisposed = false;

            // The profile lives under the thermal root subkey and the fan auto stop subfolder, as
            // the value named "FanControlConfigs". Read, Write, Delete and Exists all go through
            // this one register.
            this.m_fanControlConfigManager = new GenericConfigurationRegister<List<AutoFanStopConfig>>(
                                                        AutoFanStopConfigProfileManagement.REG_SUBKEY_DEFAULT_ROOT_FOLDER,
                                                        AutoFanStopConfigProfileManagement.REG_SUBKEY_DEFAULT_ROOT_SUBFOLDER,
                                                        "FanControlConfigs",
                                                        false);
        }
        #endregion

        #region ====================事件====================
        /// <summary>
        /// Indicates the event of changing auto fan stop mode config profile.
        /// </summary>
        /// <remarks>
        /// 宣告<see cref="Changed"/>事件來指示變更定義檔。
        /// </remarks>
        public event EventHandler Changed;
        #endregion

        #region ====================屬性====================
        /// <summary>
        /// Indicates whether the auto fan stop mode config profile exists or not.
        /// </summary>
        /// <remarks>
        /// 宣告<see cref="Exists"/>屬性來指示auto fan stop mode設定檔已經存在或不存在。
        /// </remarks>
        public bool Exists
        {
            get
            {
                bool result = false;

                // Without a register there is nowhere to look, so the profile is reported as
                // absent.
                if (this.m_fanControlConfigManager == null)
                {
                    return result;
                }
                else
                {
                    // A profile counts as present only when the register itself reports that it
                    // exists.
                    if (this.m_fanControlConfigManager.Exists == false)
                    {
                        return result;
                    }
                }

                result = true;
                return result;
            }
        }

        /// <summary>
        /// Indicates whether this instance was disposed (TRUE) or not were disposed (FALSE).
        /// </summary>
        /// <remarks>
        /// 宣告<see cref="IsDisposed"/>屬性來指示釋放(TRUE)或未釋放此<see cref="AutoFanStopConfigProfileManagement"/>類別實體(FALSE)。
        /// </remarks>
        public bool IsDisposed { get; protected set; }
        #endregion

        #region ====================方法====================
        /// <summary>
        /// Reads the names in the portion of generic configuration tool.
        /// </summary>
        /// <param name="pCurrentConfigs">
        /// The configuration data array with current all values as reference that if you want to read configurations to be impacted at target device(s).
        /// </param>
        /// <returns>
        /// true if succeeded to read values from name at store; if not, false.
        /// </returns>
        /// <remarks>
        /// 宣告<see cref="Read(ref List&lt;AutoFanStopConfig&gt;)"/>方法來讀取定義檔的名稱在通用組態工具部分。
        /// </remarks>
        public bool Read(ref List<AutoFanStopConfig> pCurrentConfigs)
        {
            bool result = false;

            // A null list cannot receive results, so the read fails before anything is touched.
            if (pCurrentConfigs == null)
            {
                return result;
            }

            // The caller's list is emptied before the existence checks. On any later false return,
            // the caller is left with an empty list rather than entries from an earlier read.
            if (pCurrentConfigs.Count > 0)
            {
                pCurrentConfigs.Clear();
            }

            // Stops here when no profile is stored, and the caller keeps the list that was cleared
            // above.
            if (this.Exists == false)
            {
                return result;
            }

            if (this.m_fanControlConfigManager == null)
            {
                return result;
            }
            else
            {
                if (this.m_fanControlConfigManager.Exists == false)
                {
                    return result;
                }
            }

            // The outcome from here on rests entirely on the register's own read of the stored
            // list.
            result = this.m_fanControlConfigManager.Read(ref pCurrentConfigs);
            return result;
        }

        /// <summary>
        /// Writes the config profile
        /// </summary>
        /// <returns>
        /// true if succeeded to write settings file in the registry; if not, false.
        /// </returns>
        /// <remarks>
        /// 宣告<see cref="Write(List&lt;AutoFanStopConfig&gt;)"/>方法來寫入設定檔的輪廓。
        /// </remarks>
        public bool Write(List<AutoFanStopConfig> newConfigs)
        {
            bool result = false;

            // An empty list is never stored. It returns false with the stored profile untouched
            // and no event raised.
            if (newConfigs.Count == 0)
            {
                return result;
            }

            if (this.m_fanControlConfigManager == null)
            {
                return result;
            }

            result = this.m_fanControlConfigManager.Write(newConfigs);
            if (result == false)
            {
                return result;
            }

            // Listeners hear of a change only after the register reports a successful write. A
            // failed or rejected write raises nothing. Delete never raises this event either.
            this.OnFanControlConfigChanged(this, EventArgs.Empty);
            return result;
        }

        /// <summary>
        /// Deletes the saved settings file.
        /// </summary>
        /// <remarks>
        /// 宣告<see cref="Delete"/>方法來刪除保存的設定檔。
        /// </remarks>
        public void Delete()
        {
            // With no register, Delete quietly does nothing. In either case no Changed event
            // follows.
            if (this.m_fanControlConfigManager != null)
            {
                this.m_fanControlConfigManager.Delete();
            }
        }

        /// <summary>
        /// Disposes this instance and it's resources.
        /// </summary>
        /// <remarks>
        /// 宣告<see cref="Dispose()"/>方法用來釋放<see cref="AutoFanStopConfigProfileManagement"/>類別實體與其資源。
        /// </remarks>
        public void Dispose()
        {
            this.Dispose(true);
            // Dispose(true) has already done the cleanup, so the finalizer does not need to run.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes this instance and it's resources.
        /// </summary>
        /// <param name="disposing">
        /// true if dispose the the unmanaged resources and managed resources; false if dispose the managed resources.
        /// </param>
        /// <remarks>
        /// 宣告<see cref="Dispose(bool)"/>方法用來釋放<see cref="AutoFanStopConfigProfileManagement"/>類別實體與其資源。
        /// </remarks>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.IsDisposed)
            {
                // The register is disposed only on the explicit Dispose path, not when called with
                // false.
                if (disposing)
                {
                    if (this.m_fanControlConfigManager != null)
                    {
                        this.m_fanControlConfigManager.Dispose();
                    }
                }

                // The flag is set whether or not managed resources were released. A later call,
                // with either argument, does nothing, so repeated Dispose calls are harmless.
                this.IsDisposed = true;
            }
        }
        #endregion

        #region ====================程序====================
        /// <summary>
        /// Raises the <see cref="Changed"/> event.
        /// </summary>
        /// <remarks>
        /// 宣告Sets多載來<see cref="OnFanControlConfigChanged(object, EventArgs)"/>，當auto fan stop mode設定已經改變時，提高<see cref="Changed"/>事件。
        /// </remarks>
        protected virtual void OnFanControlConfigChanged(object sender, EventArgs e)
        {
            // When no handlers are attached, raising the event is skipped.
            if (this.Changed == null)
            {
                return;
            }

            // The sender passed on is always this instance, not the sender argument given to this
            // method.
            this.Changed(this, e);
        }
        #endregion
    }
}
