/*
 * Reads the analog voltage inputs of AMD mainboards through one or two ITE LPC/SuperIO
 * controllers, and turns the raw readings into converted values and display names. Construction
 * runs InitObjects once. It picks a finder, chooses a chipset-family layout manager from the
 * mainboard group, finds the first controller and, when the layout calls for it, a second
 * controller plus an SMBus synchronization manager. Each GetHardwareMonitorDatas call reads the
 * first controller between two paired SetupSmbusSlave0 calls, converts the values through the
 * layout manager, and then appends the converted values of the second controller. GetDisplayName
 * takes titles from the placement list copied out of the same layout manager.
 */
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.HardwareMonitor.Amd.Voltage.VoltageArrangement;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.VoltageInputs;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Norrano.EnvironmentControl.HardwareMonitor.Amd.Voltage
{
    /// <summary>
    /// AMD 电压感测对象(电压模拟信号输入检测器)
    /// </summary>
    internal class AmdVoltageAnalogInputDetector : VoltageMeter
    {
        #region 变数宣告

        #region AMD - Voltage Input Placement Management Object
        /// <summary>
        /// Layout manager picked from the mainboard group during InitObjects. It supplies the input
        /// count, the second-controller flag and the per-input titles, and its ToVoltageGain turns
        /// raw controller readings into output values. While it is null, both read paths return
        /// early.
        /// </summary>
        AmdBaseVoltageInputPlacementManagement m_voltageInputPlacementManager;
        #endregion

        #endregion

        #region 建构 / 解构

        /// <summary>
        /// 初始化 AMD 电压模拟信号输入感测器 [使用 NONE 进行初始化]
        /// </summary>
        public AmdVoltageAnalogInputDetector()
            : this(0, null)
        {

        }

        /// <summary>
        /// 初始化 AMD 电压模拟信号输入感测器
        /// </summary>
        /// <param name="healthid">群组号码</param>
        public AmdVoltageAnalogInputDetector(AmdMotherboardGroupIdentification healthid)
            : this(healthid, null)
        {

        }

        /// <summary>
        /// 初始化 AMD 电压模拟信号输入感测器
        /// </summary>
        /// <param name="healthid">群组号码</param>
        /// <param name="oIT87XXFinder">LPC 搜寻器</param>
        public AmdVoltageAnalogInputDetector(AmdMotherboardGroupIdentification healthid, IT8XXXFinder oIT87XXFinder)
            : base()
        {
            // These defaults are set before InitObjects runs, so a detector whose initialization
            // stops early still reports itself unsupported, with zero inputs.
            Supported = false;
            VoltageCount = 0;
            HealthNumber = 0;
            // InitObjects overwrites HealthNumber and HealthID as its first step, so these two
            // defaults only survive if that call never runs.
            HealthID = AmdMotherboardGroupIdentification.NONE;
            InitObjects(healthid, oIT87XXFinder);
        }

        #endregion

        #region 属性

        /// <summary>
        /// 群组号码
        /// </summary>
        public ulong HealthNumber { get; set; }

        /// <summary>
        /// 群组代码
        /// </summary>
        public AmdMotherboardGroupIdentification HealthID { get; protected set; }

        #endregion

        #region 函式

        /// <summary>
        /// 获取电压称号。
        /// </summary>
        /// <param name="voltageIndex">电压编索引</param>
        /// <param name="pDisplayName">外部传入的参数,用以输出 电压称号。</param>
        public override void GetDisplayName(int voltageIndex, out string pDisplayName)
        {
            // The fallback name is "VIN" followed by the index, so index 3 gives "VIN3". It is
            // kept when there is no placement list, the list is empty, the index is past its end,
            // or the title is blank.
            pDisplayName = string.Format("{0}{1}", "VIN", voltageIndex);
            if (m_voltageInputPlacements == null) return;
            if (m_voltageInputPlacements.Count == 0) return;
            // Only the upper bound is checked. A negative index reaches the list indexer, which
            // throws ArgumentOutOfRangeException.
            if (voltageIndex >= m_voltageInputPlacements.Count) return;

            // A title made only of whitespace also keeps the "VINn" fallback, because
            // IsNullOrWhiteSpace covers the empty case as well.
            if (string.IsNullOrEmpty(m_voltageInputPlacements[voltageIndex].Title) || string.IsNullOrWhiteSpace(m_voltageInputPlacements[voltageIndex].Title)) return;
            pDisplayName = m_voltageInputPlacements[voltageIndex].Title;
        }

        /// <summary>
        /// 获取电压监控数据
        /// </summary>
        /// <param name="pVoltageDatas">外部传入的参数,用以输出 电压数据。</param>
        public override void GetHardwareMonitorDatas(ref List<float> pVoltageDatas)
        {
            #region defence

            //防呆
            if (pVoltageDatas == null) return;

            //确认 数量是否大于 0，大于 0 则清空
            if (pVoltageDatas.Count > 0) pVoltageDatas.Clear();

            #endregion

            #region First LPC/SuperIO

            //从第一/一级 LPC/SuperIO 取得 场控数据
            if (!RetrieveHardwareMonitorDatas(ref pVoltageDatas)) return;

            //区分是否存在 第二/二级 LPC/SuperIO
            if (m_voltageInputPlacementManager == null) return;
            // The second controller is read only when the layout reports one. Its values are
            // appended after the first controller's, so with 7 first-controller values and 3
            // second-controller values, indices 7 to 9 hold the second controller.
            if (!m_voltageInputPlacementManager.IsSecondSuperIOExist) return;

            //从第二/二级 LPC/SuperIO 取得 场控数据
            RetrieveHardwareMonitorDatas4SecondController(ref pVoltageDatas);

            #endregion
        }

        #region 初始化

        /// <summary>
        /// 初始化相关对象
        /// </summary>
        /// <param name="healthid">群组号码</param>
        /// <param name="oIT87XXFinder">LPC 搜寻器</param>
        /// <returns>True: 成功。False : 失败。</returns>
        private bool InitObjects(AmdMotherboardGroupIdentification healthid, IT8XXXFinder oIT87XXFinder)
        {
            #region defind

            //function
            bool bRet = false;

            //data
            int nCurretVoltageInputCount = 0;
            // Both locals default to the "nothing found" state, so any early return leaves them
            // reporting no second controller and no exception.
            bool bSecondSuperIoExist = false;
            bool bIsExceptionHappened = false;

            //LPC/SuperIO
            LowPinCount.ITE.IT879XSmbusNotification oIT879XSmbusNotification = null;

            #endregion

            #region declaration

            // The group value passes through a uint cast before it widens to ulong. If the enum's
            // underlying type were wider, only its low 32 bits would survive.
            HealthNumber = (uint)healthid;
            HealthID = healthid;

            #endregion

            #region defence

            // When a first controller is already held, the method reports success without touching
            // the finder or the layout. This return sits before the try, so the finally that sets
            // Supported does not run for it.
            if (m_iteMgr != null)//确认是否已经被初始化
            {
                bRet = true;
                return bRet;
            }

            try
            {
                #endregion

                #region implement

                //default
                bIsExceptionHappened = false;

                //LPC/SuperIO Finder
                if (m_superioFinder == null)
                {
                    // An existing finder is kept. Otherwise a finder passed in by the caller is
                    // preferred, and only then is a Version1 instance created. The same finder
                    // object is used for both controllers and for the SMBus notification lookup.
                    if (oIT87XXFinder != null)
                    {
                        m_superioFinder = oIT87XXFinder;
                    }
                    else
                    {
                        m_superioFinder = IT8XXXFinder.CreateInstance(IT8XXXFinderVersionTypes.Version1);
                    }
                }

                //Voltage Input Placement Management
                bRet = InitVoltagePlacementManagementObject(healthid, out bSecondSuperIoExist, out nCurretVoltageInputCount);
                if (!bRet) return bRet;
                // VoltageCount comes from the layout and is set before any controller is searched
                // for, so it keeps that count even when the later controller lookup fails.
                VoltageCount = nCurretVoltageInputCount;

                //初始化 IT87XX
                bRet = InitIT87XX(healthid, out m_iteMgr);
                // When the finder cannot return a first controller, m_iteMgr stays null. The
                // finally then leaves Supported false, and nothing about the second controller is
                // attempted.
                if (!bRet) return bRet;

                //区分是否需要初始化 二级/第二 IT87XX
                if (!bSecondSuperIoExist) return bRet;

                //初始化 二级/第二 IT87XX
                bRet = InitIT87XX4SecondController(healthid, out m_ite8790Mgr);
                // A missing second controller makes InitObjects return false, yet m_iteMgr is
                // already set, so Supported is still true. The synchronization manager is not
                // created on this path.
                if (!bRet) return bRet;

                //IT879X Synchronization Manager Initial
                if (healthid != AmdMotherboardGroupIdentification.NONE)
                {
                    // This Find overload is asked for an IT879X SMBus notification object. The
                    // synchronization manager is built only if one comes back; otherwise it stays
                    // unassigned.
                    m_superioFinder.Find(out oIT879XSmbusNotification);
                    if (oIT879XSmbusNotification != null)
                    {
                        m_it879XSynchronizationManager = new IT879XSynchronizationManagement(oIT879XSmbusNotification);
                    }
                }

                bRet = true;

                #endregion

                #region exception

            }
            catch
            {
                // Every exception is swallowed here. The flag set in this block is what the
                // finally uses to keep Supported false.
                bIsExceptionHappened = true;
                bRet = false;
            }
            finally
            {
                // Supported needs no exception and a first controller. An unknown group, an
                // empty layout or a first controller the finder cannot find all leave
                // Supported false, because the earlier returns sit inside the try and this
                // finally runs for them too; a missing second controller keeps the first.
                Supported = !bIsExceptionHappened && m_iteMgr != null;
            }

            #endregion

            // True means the first controller, the layout and, when the layout requires one, the
            // second controller were all set up. A failure during the SMBus notification step
            // would surface through the catch above.
            return bRet;
        }

        #region 子模块

        /// <summary>
        /// Builds the layout manager for the group, then copies out its second-controller flag, its
        /// input count and its placement list. Both outputs are given their "none" values first, so
        /// every early return hands the caller false and 0.
        /// </summary>
        bool InitVoltagePlacementManagementObject(AmdMotherboardGroupIdentification healthid, out bool pbSecondSuperIoExist, out int pCurrentVoltageInputCount)
        {
            #region declaration

            //功能
            bool bRet = false;

            //资料
            pbSecondSuperIoExist = false;
            pCurrentVoltageInputCount = 0;

            #endregion

            #region defence

            // If a layout manager already exists, this returns false and leaves both outputs at
            // their defaults.
            if (m_voltageInputPlacementManager != null) return bRet;

            #endregion

            #region implement

            //初始化 Voltage Input Placement Management Object
            bRet = InitVoltagePlacementManagementObjectByGroupNumber(healthid, ref m_voltageInputPlacementManager);
            // False here means the group is NONE, the group is in no family list, or constructing
            // the family manager threw.
            if (!bRet) return bRet;

            #region defence

            if (m_voltageInputPlacementManager == null) return bRet;
            // At this point bRet already holds the true from the group lookup. An empty layout
            // therefore returns true with a count of 0 and no placement list, and InitObjects goes
            // on to search for controllers.
            if (m_voltageInputPlacementManager.VoltageInputCount == 0) return bRet;

            #endregion

            #region get info

            // These two values feed InitObjects' choice of whether to set up a second controller,
            // and the VoltageCount it publishes.
            pbSecondSuperIoExist = m_voltageInputPlacementManager.IsSecondSuperIOExist;
            pCurrentVoltageInputCount = m_voltageInputPlacementManager.VoltageInputCount;

            //创建接收讯息的对象
            m_voltageInputPlacements = new List<VoltageInputPlacement>();

            //将管理层的对象给接收讯息的对象
            m_voltageInputPlacementManager.Get(ref m_voltageInputPlacements);

            #endregion

            #endregion

            #region end

            bRet = true;
            return bRet;

            #endregion
        }

        /// <summary>
        /// Maps the mainboard group to the layout manager of its chipset family, writing straight
        /// into the ref argument, which is the field. It returns true only when a manager exists
        /// afterwards.
        /// </summary>
        bool InitVoltagePlacementManagementObjectByGroupNumber(AmdMotherboardGroupIdentification healthid, ref AmdBaseVoltageInputPlacementManagement oVoltageInputPlacementManager)
        {
            #region declaration

            //function
            bool bRet = false;

            #endregion

            #region defence

            // An existing manager is left in place and counts as success, so repeated calls do not
            // build a second one.
            if (oVoltageInputPlacementManager != null)
            {
                bRet = true;
                return bRet;
            }

            // NONE never gets a layout. InitObjects stops at that point, and Supported stays
            // false.
            if (healthid == AmdMotherboardGroupIdentification.NONE) return bRet;

            #endregion

            #region implement

            // A constructor that throws leaves the ref argument unassigned by this block, because
            // the assignment never completes. The catch then returns false.
            try
            {
                // Each branch compares the group against a fixed list for one chipset family. For
                // example, AM4_MICRO_ATX_MOTHERBOARD_X470_CHIPSET_GROUP_0X30020507 fails the B450
                // and X399 lists and lands in the third branch, which builds the X470 family
                // manager.
                if (
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_B450_CHIPSET_GROUP_0X10020507 ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_B450_CHIPSET_GROUP_0X10030507 ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_B450_CHIPSET_GROUP_0X10040607 ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_B450_CHIPSET_GROUP_0X10050607 ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_B450_CHIPSET_GROUP_0X1008090B ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_B450_CHIPSET_GROUP_0X11050607 ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_B450_CHIPSET_GROUP_0X12020507
                    )
                {
                    // The group is passed on to the family manager, so a single family class
                    // serves every group listed in its branch.
                    oVoltageInputPlacementManager = new AmdAm4SeriesVoltageInputPlacementManagement(healthid);
                }
                else if (
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_X399_CHIPSET_GROUP_0X2008090D ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_X399_CHIPSET_GROUP_0X2108090D ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_X399_CHIPSET_GROUP_0X2208090D
                    )
                {
                    oVoltageInputPlacementManager = new AmdAm4Ax399SeriesVoltageInputPlacementManagement(healthid);
                }
                else if (
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_X470_CHIPSET_GROUP_0X30020507 ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_X470_CHIPSET_GROUP_0X30030507 ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_X470_CHIPSET_GROUP_0X30040607 ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_X470_CHIPSET_GROUP_0X30050607 ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_X470_CHIPSET_GROUP_0X30080907 ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_X470_CHIPSET_GROUP_0X3008090B ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_X470_CHIPSET_GROUP_0X31020507 ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_X470_CHIPSET_GROUP_0X31030507 ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_X470_CHIPSET_GROUP_0X31040607 ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_X470_CHIPSET_GROUP_0X31050607 ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_X470_CHIPSET_GROUP_0X3108090B ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_X470_CHIPSET_GROUP_0X32020507 ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_X470_CHIPSET_GROUP_0X32030507 ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_X470_CHIPSET_GROUP_0X32040607 ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_X470_CHIPSET_GROUP_0X32050607
                    )
                {
                    oVoltageInputPlacementManager = new AmdAm4Ax470SeriesVoltageInputPlacementManagement(healthid);
                }
                else if (
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_X570_CHIPSET_GROUP_0X40030407 ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_X570_CHIPSET_GROUP_0X40050607 ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_X570_CHIPSET_GROUP_0X4008090A ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_X570_CHIPSET_GROUP_0X4008090B ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_X570_CHIPSET_GROUP_0X4108090B ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_X570_CHIPSET_GROUP_0X4208090B ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_X570_CHIPSET_GROUP_0X4308090B
                    )
                {
                    oVoltageInputPlacementManager = new AmdAm4Ax570SeriesVoltageInputPlacementManagement(healthid);
                }
                else if (
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_X570_REFRESH_CHIPSET_GROUP_0X80030407 ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_X570_REFRESH_CHIPSET_GROUP_0X80060607 ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_X570_REFRESH_CHIPSET_GROUP_0X8008090A ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_X570_REFRESH_CHIPSET_GROUP_0X800A090A ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_X570_REFRESH_CHIPSET_GROUP_0X8108090A
                    )
                {
                    oVoltageInputPlacementManager = new AmdAm4Ax570SeriesRefreshVoltageInputPlacementManagement(healthid);
                }
                else if (
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_X599_CHIPSET_GROUP_0X5008090B ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_X599_CHIPSET_GROUP_0X5108090B ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_X599_CHIPSET_GROUP_0X5208090B ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_X599_CHIPSET_GROUP_0X5308090A
                    )
                {
                    oVoltageInputPlacementManager = new AmdAm4Ax599SeriesVoltageInputPlacementManagement(healthid);
                }
                else if (
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_B550_CHIPSET_GROUP_0X60030507 ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_B550_CHIPSET_GROUP_0X60050607 ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_B550_CHIPSET_GROUP_0X60060507 ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_B550_CHIPSET_GROUP_0X60060607 ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_B550_CHIPSET_GROUP_0X6008090B ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_B550_CHIPSET_GROUP_0X61020507 ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_B550_CHIPSET_GROUP_0X61030507 ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_B550_CHIPSET_GROUP_0X61040507 ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_B550_CHIPSET_GROUP_0X61050607 ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_B550_CHIPSET_GROUP_0X6108090B
                    )
                {
                    oVoltageInputPlacementManager = new AmdAm4B550SeriesVoltageInputPlacementManagement(healthid);
                }
                else if (
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_A520_CHIPSET_GROUP_0X70020507 ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_A520_CHIPSET_GROUP_0X70030507 ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_A520_CHIPSET_GROUP_0X70050607 ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_A520_CHIPSET_GROUP_0X71020507 ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_A520_CHIPSET_GROUP_0X71030507 ||
                    healthid == AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_A520_CHIPSET_GROUP_0X71050607
                    )
                {
                    oVoltageInputPlacementManager = new AmdAm4A520SeriesVoltageInputPlacementManagement(healthid);
                }
                else if (
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X670_CHIPSET_GROUP_0X90030406 ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X670_CHIPSET_GROUP_0X90030506 ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X670_CHIPSET_GROUP_0X90030606 ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X670_CHIPSET_GROUP_0X90040507 ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X670_CHIPSET_GROUP_0X90040606 ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X670_CHIPSET_GROUP_0X90050506 ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X670_CHIPSET_GROUP_0X90050606 ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X670_CHIPSET_GROUP_0X90060507 ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X670_CHIPSET_GROUP_0X90060606 ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X670_CHIPSET_GROUP_0X90080909 ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X670_CHIPSET_GROUP_0X90090909 ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X670_CHIPSET_GROUP_0X900A0909 ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X670_CHIPSET_GROUP_0X91030506 ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X670_CHIPSET_GROUP_0X91040606 ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X670_CHIPSET_GROUP_0X910A0909 ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X670_CHIPSET_GROUP_0X92040606 ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X670_CHIPSET_GROUP_0X9A0A0908 ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X670_CHIPSET_GROUP_0X9A0B0908 ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X670_CHIPSET_GROUP_0XA0030506
                    )
                {
                    // The X670 branch handles every AM5 group whose name carries X670, including
                    // the one whose hex suffix begins with A0.
                    oVoltageInputPlacementManager = new AmdAm5Ax670SeriesVoltageInputPlacementManagement(healthid);
                }
                else if (
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA0030507 ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA0030607 ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA0040507 ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA0040607 ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA0050507 ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA0050607 ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA0060507 ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA0060607 ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA0080908 ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA008090A ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA00A0908 ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA00A090A ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA00B090A ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA00C0908 ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA00C090A ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA1030507 ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA1040507 ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA1060507 ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA108090A ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA10A090A ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA10C0908 ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA2040507 ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA208090A ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA20A090A ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA3080908 ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA308090A ||
                    healthid == AmdMotherboardGroupIdentification.AM5_MICRO_ATX_MOTHERBOARD_X870_CHIPSET_GROUP_0XA408090A
                    )
                {
                    oVoltageInputPlacementManager = new AmdAm5Ax870SeriesVoltageInputPlacementManagement(healthid);
                }
                else
                {
                    // A group that appears in no list gets no manager. A group added to the enum
                    // stays unsupported until it is added to one of these branches.
                    oVoltageInputPlacementManager = null;
                    return bRet;
                }

                // Only reached after a branch has assigned a new manager, so success depends
                // solely on that constructor returning an object.
                if (!(oVoltageInputPlacementManager == null))
                {
                    bRet = true;
                }
            }
            catch
            {
                // The ref argument keeps whatever it held before this method, because no branch
                // finished its assignment.
                bRet = false;
            }

            #endregion

            #region end

            return bRet;

            #endregion
        }

        /// <summary>
        /// 初始化 LPC/SuperIO,存取正常的 LPC/SuperIO 设备(内含 侦测 LPC/SuperIO 是否存取正常的代码)。
        /// </summary>
        /// <param name="healthid">群组号码</param>
        /// <param name="pEnvironmentController">LPC/SuperIO Object</param>
        /// <returns>True : 成功。False :失败。</returns>
        private bool InitIT87XX(AmdMotherboardGroupIdentification healthid, out IT8XXXBase pEnvironmentController)
        {
            #region declaration

            //function
            bool bRet = false;

            //data
            pEnvironmentController = null;

            #endregion

            #region defence

            // Without a finder there is nothing to search with. InitObjects always sets one first,
            // so this guard only matters for other callers.
            if (m_superioFinder == null) return bRet;

            #endregion

            #region find

            // The true argument is what separates this first-controller lookup from the
            // second-controller lookup, which passes false to the same finder.
            m_superioFinder.Find(true, out pEnvironmentController);
            // A null result is the only failure signal. It leaves the out value null, which
            // InitObjects' finally treats as unsupported.
            if (pEnvironmentController == null) return bRet;

            #endregion

            #region end

            bRet = true;
            return bRet;

            #endregion
        }

        /// <summary>
        /// 从感测器读取实时电压监控数据
        /// </summary>
        /// <param name="pVoltageDatas">存放电压监控数据的列表。</param>
        /// <returns>True: 成功。False: 失败。</returns>
        private bool RetrieveHardwareMonitorDatas(ref List<float> pVoltageDatas)
        {
            #region declaration

            //function
            bool bRet = false;

            //data
            List<float> VoltageInputHardwareMonitorDatas = null;
            // Filled by reference by SetupSmbusSlave0. Whatever that call leaves here is closed in
            // the finally.
            Mutex mutextLPC = null;

            #endregion

            #region defence

            // Both the first controller and the layout manager are needed, because raw readings
            // are meaningless here without the layout that converts them.
            if (m_iteMgr == null) return bRet;
            if (m_voltageInputPlacementManager == null) return bRet;

            #endregion

            #region implement

            // The SetupSmbusSlave0 call before the read and its paired call in the finally bracket
            // the controller access. The finally guarantees the restoring call and the mutex close
            // even when Update or the conversion throws.
            try
            {
                //1. 设清 Slave 0
                SetupSmbusSlave0(false, true, ref mutextLPC);

                //2. 刷新监控数据
                m_iteMgr.Update(true, false, false, false);

                //3. 设置 回传用 参数
                VoltageInputHardwareMonitorDatas = new List<float>();

                //4. 取的电压数据
                m_iteMgr.GetVoltageHardwareMonitorDatas(ref VoltageInputHardwareMonitorDatas);

                //5. 计算
                bRet = m_voltageInputPlacementManager.ToVoltageGain(true, VoltageInputHardwareMonitorDatas, ref pVoltageDatas);
            }
            catch
            {
                // An exception at any step only turns into false. GetHardwareMonitorDatas then
                // skips the second controller.
                bRet = false;
            }
            finally
            {
                //1. 恢复 Slave 0
                SetupSmbusSlave0(true, true, ref mutextLPC);

                //2. 释放 mutex lock
                if (mutextLPC != null)
                {
                    // Close releases the handle, and the field is cleared so it cannot be closed
                    // twice through this variable.
                    mutextLPC.Close();
                    mutextLPC = null;
                }
            }

            #endregion

            // The result is the return value of ToVoltageGain, so a conversion failure alone is
            // enough to stop GetHardwareMonitorDatas before the second controller.
            return bRet;
        }

        #endregion

        #region 子模块:二级/第二 LPC/SuperIO

        /// <summary>
        /// 初始化 LPC/SuperIO 2,存取正常的 LPC/SuperIO 设备(内含 侦测 LPC/SuperIO 是否存取正常的代码)。
        /// </summary>
        /// <param name="healthid">群组号码</param>
        /// <param name="pEnvironmentController">LPC/SuperIO Object</param>
        /// <returns>True : 成功。False :失败。</returns>
        private bool InitIT87XX4SecondController(AmdMotherboardGroupIdentification healthid, out IT8XXXBase pEnvironmentController)
        {
            #region declaration

            //function
            bool bRet = false;

            //data
            pEnvironmentController = null;

            #endregion

            #region defence

            // The layout manager is dereferenced without a null check. InitObjects only reaches
            // this call after the group lookup succeeded, and that lookup returns true only with a
            // manager in place.
            if (m_superioFinder == null) return bRet;
            if (!m_voltageInputPlacementManager.IsSecondSuperIOExist) return bRet;

            #endregion

            #region find

            // The false argument asks the shared finder for the second controller rather than the
            // first.
            m_superioFinder.Find(false, out pEnvironmentController);
            // The out value stays null on failure. InitObjects then returns false, yet keeps the
            // first controller and Supported.
            if (pEnvironmentController == null) return bRet;

            #endregion

            #region end

            bRet = true;
            return bRet;

            #endregion
        }

        /// <summary>
        /// 从感测器读取二级/第二 LPC/SuperIO 实时电压监控数据
        /// </summary>
        /// <param name="pVoltageDatas">存放电压监控数据的列表。</param>
        /// <returns>True: 成功。False: 失败。</returns>
        private bool RetrieveHardwareMonitorDatas4SecondController(ref List<float> pVoltageDatas)
        {
            #region declaration

            //function
            bool bRet = false;

            //data
            List<float> oInputs = null;
            // Receives the converted second-controller values before they are appended, so nothing
            // is added to the caller's list until conversion has produced something.
            List<float> oInputGains = null;

            #endregion

            #region defence

            // The second controller may be missing even when the layout expects one, because its
            // lookup failed. The caller's list then keeps only the first controller's values.
            if (m_ite8790Mgr == null) return bRet;
            if (m_voltageInputPlacementManager == null) return bRet;
            // The false passed to ToVoltageGain below selects the second-controller layout, just
            // as the first-controller path passes true.
            if (!m_voltageInputPlacementManager.IsSecondSuperIOExist) return bRet;

            #endregion

            #region read

            //1. 设置 回传用 参数
            oInputs = new List<float>();

            //2. 刷新监控数据
            m_ite8790Mgr.Update(true, false, false, false);

            //3. 取的电压数据
            m_ite8790Mgr.GetVoltageHardwareMonitorDatas(ref oInputs);

            #region defence

            // This path has no SetupSmbusSlave0 bracket, no mutex and no try. An exception from
            // Update, the data read or ToVoltageGain therefore propagates out of
            // GetHardwareMonitorDatas.
            if (oInputs.Count == 0) return bRet;

            #endregion

            //4. 获取 增益数据
            oInputGains = new List<float>();
            // The boolean result of ToVoltageGain is not used here. Success is judged by whether
            // any converted values came back.
            m_voltageInputPlacementManager.ToVoltageGain(false, oInputs, ref oInputGains);

            #region defence

            // If conversion yields nothing, the caller's list keeps only the first controller's
            // values, and this method returns false.
            if (oInputGains.Count == 0) return bRet;

            #endregion

            //5. 复制数据
            for (int i = 0; i < oInputGains.Count; i++)
            {
                // Each value is appended after the first controller's values, so the second
                // controller's inputs occupy the indices that follow them.
                float fData = 0;

                fData = oInputGains[i];
                pVoltageDatas.Add(fData);
            }

            #endregion

            #region end

            // True only when at least one converted second-controller value was appended.
            bRet = true;
            return bRet;

            #endregion
        }

        #endregion

        #endregion

        #endregion
    }
}
