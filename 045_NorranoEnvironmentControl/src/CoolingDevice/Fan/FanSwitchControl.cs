using System;

using Norrano.Processor;
using EnvCtrl = Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.CoolingDevice.Fan.Amd;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan
{
    /// <summary>
    /// Picks a vendor-specific fan switch controller once at construction and forwards every call
    /// to it; all members fall back to zero, false or no-op when none was chosen.
    /// </summary>
    [Serializable()]
    public class FanSwitchControl : EnvCtrl.CoolingDevice.Fan.IFanSwitchControl
    {
        #region CONSTANTS
        private const string REG_SUBKEY_DEFAULT_ROOT_FOLDER = "ThermalConsole";
        #endregion
        
        #region MEMBERS

        /// <summary>
        /// Stays null when the processor vendor is neither Intel nor AMD; every member checks for
        /// that.
        /// </summary>
        private EnvCtrl.CoolingDevice.Fan.IFanSwitchControl m_fanSwitchMgr;
        #endregion

        #region CONSTRUCTORs
        /// <summary>
        /// Initialize an instance of the <see cref="FanSwitchControl"/> class.
        /// 
        /// Initialize an instance of the <see cref="FanSwitchControl"/> class.
        /// </summary>
        /// <seealso cref=" EnvCtrl.Fan.FanSwitchControl"/>
        public FanSwitchControl() : this(REG_SUBKEY_DEFAULT_ROOT_FOLDER)
        {
        }

        /// <summary>
        /// Initialize an instance of the <see cref="FanSwitchControl"/> class with the specified <paramref name="productName" />.
        /// 
        /// Initialize an instance of the <see cref="FanSwitchControl"/> class.
        /// 
        /// The key to store data in registry will be under HKEY_LOCAL_MACHINE\SOFTWARE\NORRANO\SystemInformation\<paramref name="productName" />.
        /// 
        /// In the folder named as string of <paramref name="productName" /> above, the program will create another sub-folder named "SIO",
        /// used as a root folder to store all kinds of data about Super IO items.
        /// 
        /// Under "SIO", the program will record fan count, in order to speed up the speed of reading fan count in the future,
        /// while users run this program later.
        /// </summary>
        /// <param name="productName">
        /// IN - A non-empty string that specifies the name of the sub folder under HKEY_LOCAL_MACHINE 
        /// SOFTWARE\NORRANO\SystemInformation\.
        /// 
        /// IN - 一個非空的字串，指定在 HKEY_LOCAL_MACHINE\SOFTWARE\NORRANO\SystemInformation\機碼下的子機碼。
        /// </param>
        /// <example>
        /// Getting fan count example:
        /// <code>
        /// EnvCtrl.Fan.FanSwitchControl fanSwitchControl = new EnvCtrl.Fan.FanSwitchControl(programName);
        ///
        /// int fanCounts = fanSwitchControl.FanCount;
        /// int fanContolCounts = fanSwitchControl.FanControlCount;
        ///
        /// .
        /// .
        /// .
        /// </code>
        /// </example>
        public FanSwitchControl(string productName)
        {
            // A null, empty or whitespace-only name falls back to "ThermalConsole", so the
            // registry folder name is never blank.
            String strProductName = productName;

            // IsNullOrWhiteSpace already returns true for null and empty input, so the
            // IsNullOrEmpty test adds no case.
            if(String.IsNullOrEmpty(productName) || String.IsNullOrWhiteSpace(productName))
            {
                strProductName = REG_SUBKEY_DEFAULT_ROOT_FOLDER;
            }

            this.InitObjects(strProductName);
        }
        #endregion

        #region PROPERTIES
        /// <summary>
        /// Get the product name used in this environment monitor.
        /// 
        /// 取得此設備管理程式產品名稱。
        /// </summary>
        /// <seealso cref=" EnvCtrl.Fan.FanSwitchControl"/>
        public string ProductName
        {
            get
            {
                if (this.m_fanSwitchMgr == null)
                {
                    // Gives the default folder name when no controller exists, even if the
                    // constructor was given a different name.
                    return REG_SUBKEY_DEFAULT_ROOT_FOLDER;
                }

                return this.m_fanSwitchMgr.ProductName;
            }
        }

        /// <summary>
        /// Get fan count.
        ///
        /// 取得風扇計數。
        /// </summary>
        /// <value>The value of fan count</value>
        /// <seealso cref=" EnvCtrl.Fan.FanSwitchControl"/>
        public int FanCount
        {
            get
            {
                if (this.m_fanSwitchMgr == null)
                {
                    // Zero means either no supported vendor or no fans; callers cannot tell the
                    // two apart from this value.
                    return 0;
                }

                return this.m_fanSwitchMgr.FanCount;
            }
        }

        /// <summary>
        /// Get fan control output count.
        /// 
        /// 取得風扇控制器輸出計數。
        /// </summary>
        /// <value>The value of fan control count</value>
        /// <seealso cref=" EnvCtrl.Fan.FanSwitchControl"/>
        public int FanControlCount
        {
            get
            {
                if (this.m_fanSwitchMgr == null)
                {
                    return 0;
                }

                return this.m_fanSwitchMgr.FanControlCount;
            }
        }

        /// <summary>
        /// Get temperature input count.
        /// 
        /// 取得溫度感測輸入計數。
        /// </summary>
        /// <value>The value of temperature input count</value>
        /// <seealso cref=" EnvCtrl.Fan.FanSwitchControl"/>
        public int TemperatureInputCount
        {
            get
            {
                if (this.m_fanSwitchMgr == null)
                {
                    return 0;
                }

                return this.m_fanSwitchMgr.TemperatureInputCount;
            }
        }

        /// <summary>
        /// Get Health number to indicate health level for IT87-based fan system driver. If more entries,
        /// then the higher level health degree of fan system.
        /// 
        /// 取得一個代表「基於 IT87 系列風扇系統驅動程式」的健康等級。如果這個數值的欄位存放愈多筆目，那麼代表著此風扇系統之健康等級
        /// 就愈高。
        /// </summary>
        /// <value>The value of health number</value>
        /// <seealso cref=" EnvCtrl.Fan.FanSwitchControl"/>
        public UInt32 HealthNumber
        {
            get
            {
                if (this.m_fanSwitchMgr == null)
                {
                    return 0U;
                }

                return this.m_fanSwitchMgr.HealthNumber;
            }
        }
        #endregion

        #region METHODS
        /// <summary>
        /// Get Fan Tachometer Enable Status (on/off) for first three fan's tachometers.
        /// 
        /// 取得 Super IO 之前三支風扇轉速功能啟用狀態（開/關）。
        /// </summary>
        /// <param name="fanTac1Enable">OUT - Fan tachometer input 1.</param>
        /// <param name="fanTac2Enable">OUT - Fan tachometer input 2.</param>
        /// <param name="fanTac3Enable">OUT - Fan tachometer input 3.</param>
        /// <seealso cref=" EnvCtrl.Fan.FanSwitchControl"/>
        public void GetFanTachometerEnableStatus(out bool fanTac1Enable, out bool fanTac2Enable, out bool fanTac3Enable)
        {
            // The outs are cleared first, so an unsupported vendor reports every tachometer as
            // disabled.
            fanTac1Enable = false;
            fanTac2Enable = false;
            fanTac3Enable = false;

            if (this.m_fanSwitchMgr == null)
            {
                return;
            }

            this.m_fanSwitchMgr.GetFanTachometerEnableStatus(out fanTac1Enable, out fanTac2Enable, out fanTac3Enable);
        }

        /// <summary>
        /// Set Fan Tachometer Enable Status (on/off) for first three fan's tachometers.
        /// 
        /// 設定 Super IO 之前三支風扇轉速功能啟用狀態（開/關）。
        /// </summary>
        /// <param name="fanTac1Enable">IN - Fan tachometer input 1.</param>
        /// <param name="fanTac2Enable">IN - Fan tachometer input 2.</param>
        /// <param name="fanTac3Enable">IN - Fan tachometer input 3.</param>
        public void EnableFanTachometerEnableStatus(bool fanTac1Enable, bool fanTac2Enable, bool fanTac3Enable)
        {
            if (this.m_fanSwitchMgr == null)
            {
                return;
            }

            this.m_fanSwitchMgr.EnableFanTachometerEnableStatus(fanTac1Enable, fanTac2Enable, fanTac3Enable);
        }

        /// <summary>
        /// Get Fan Tachometer Enable Status for fan's 4 and 5 tachometer.
        /// 
        /// 取得 Super IO 之第 4 及第 5 支風扇轉速功能啟用狀態（開/關）。
        /// </summary>
        /// <param name="fanTac4Enable">OUT - Fan tachometer input 4.</param>
        /// <param name="fanTac5Enable">OUT - Fan tachometer input 5.</param>
        /// <exception cref="exception">catch any exception and throw</exception>
        public void GetFanTachometer4And5EnableStatus(out bool fanTac4Enable, out bool fanTac5Enable)
        {
            // Defaults to disabled for an unsupported vendor, the same as for tachometers 1 to 3.
            fanTac4Enable = false;
            fanTac5Enable = false;

            if (this.m_fanSwitchMgr == null)
            {
                return;
            }

            this.m_fanSwitchMgr.GetFanTachometer4And5EnableStatus(out fanTac4Enable, out fanTac5Enable);
        }

        /// <summary>
        /// Enable fan tachometer of fan input 4 and 5.
        /// 
        /// 啟用 Super IO 之第 4 及第 5 支風扇轉速功能啟用狀態（開/關）。
        /// </summary>
        /// <param name="fanTac4Enable">IN - Fan tachometer input 4.</param>
        /// <param name="fanTac5Enable">IN - Fan tachometer input 5.</param>
        public void EnableFanTachometer4And5(bool fanTac4Enable, bool fanTac5Enable)
        {
            if (this.m_fanSwitchMgr == null)
            {
                return;
            }

            this.m_fanSwitchMgr.EnableFanTachometer4And5(fanTac4Enable, fanTac5Enable);
        }

        /// <summary>
        /// Setup tachometer pins of fan setting.
        /// 
        /// 設定風扇之轉速計數腳位。
        /// </summary>
        public void SetupFanTachometers()
        {
            if (this.m_fanSwitchMgr == null)
            {
                return;
            }

            this.m_fanSwitchMgr.SetupFanTachometers();
        }

        /// <summary>
        /// Enable as secondary environment controller via Fan SPI
        /// 
        /// 透過風扇 SPI 啟用成為備援環境控制
        /// </summary>
        public void EnableFSPI4SecondaryEnvironmentController()
        {
            if (this.m_fanSwitchMgr == null)
            {
                return;
            }

            this.m_fanSwitchMgr.EnableFSPI4SecondaryEnvironmentController();
        }

        /// <summary>
        /// Enable as smart fan control for secondary environment controller
        /// 
        /// 啟用智慧型風扇控制器做為備用環境控制器
        /// </summary>
        /// <param name="bEnable">in, a logic value that enables or disables smart fan control configuration for secondary environment controller</param>
        /// <exception cref="exception">catch any exception and throw</exception>
        public void EnableSmartFanControl4Secondary(bool bEnable)
        {
            if (this.m_fanSwitchMgr == null)
            {
                return;
            }

            this.m_fanSwitchMgr.EnableSmartFanControl4Secondary(bEnable);
        }

        private void InitObjects(string productName)
        {
            // Guard against running twice, so an existing controller is never replaced.
            if (this.m_fanSwitchMgr != null)
            {
                return;
            }

            ProcessorVendors procVendor;
            UInt32 procFsb;

            // procFsb is not used; only the vendor picks the implementation.
            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out procVendor, out procFsb);

            switch (procVendor)
            {
                case ProcessorVendors.Intel:
                    this.m_fanSwitchMgr = new Intel.FanSwitchRegulator(productName);
                    break;

                case ProcessorVendors.Amd:
                    this.m_fanSwitchMgr = new AmdFanSwitchRegulator(productName);
                    break;
                // Other vendors leave m_fanSwitchMgr null, so the object still builds but does
                // nothing.
                default:
                    break;
            }
        }

        #endregion
    }
}
