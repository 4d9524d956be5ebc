/*
 * Keeps a hardware-monitor logging area in the local-machine registry ready for use. Constructing
 * an instance opens a RegistryKeyHandle, fixes the hive and subkey path, and gives every expected
 * value name a DWORD 0 or an empty string when it is missing. Initialize turns a non-empty
 * HardwareMonitoredDataCollection into comma-joined title, unit and type text through
 * RetrieveBasicData. Log hands the collection to WriteLog from LogRecord.
 */
using System;
using System.Management;

using Microsoft.Win32;

using Norrano.WinRegistry;

namespace Norrano.VeldeNo.HwMonitor.Log
{
    /// <summary>
    /// Registry-backed LogRecord. Every registry call goes through m_registryMgr and names
    /// HiveMemberName, RegistrySubkeyPath and a value name explicitly.
    /// </summary>
    public class LogRecord4WinRegistry : LogRecord, IDisposable
    {
        /// <summary>
        /// The doubled escapes leave two backslash characters between each segment in the resulting
        /// text; RegistrySubkeyPath then adds a single backslash before REG_SUBKEY_FOLDER.
        /// </summary>
        private const string REG_SUBKEY_ROOT = "SOFTWARE\\\\Norrano\\\\SIV";
        private const string REG_SUBKEY_FOLDER = "HistoryRecord";

        /// <summary>
        /// Value names kept under RegistrySubkeyPath. Total, the stop flag, status, interval,
        /// duration and time-consuming entries are seeded as DWORDs; the lists and the start and
        /// stop times are seeded as strings.
        /// </summary>
        private const string REG_NAME_TOTAL_DEVICE = "Total";
        private const string REG_NAME_TITLE_LIST = "ListOfTitle";
        private const string REG_NAME_UNIT_LIST = "ListofUnit";
        private const string REG_NAME_TYPE_LIST = "ListOfType";
        private const string REG_NAME_CURRENT_VALUES = "ListOfCurrentValue";

        private const string REG_NAME_STOP_RECORD = "RecordStopFlag";
        private const string REG_NAME_RECORD_STATUS = "RecordStatus";
        private const string REG_NAME_RECORD_INTERVAL = "RecordInterval";
        private const string REG_NAME_RECORD_DURATION = "RecordDuration";
        private const string REG_NAME_RECORD_STARTTIME = "RecordStartTime";
        private const string REG_NAME_RECORD_STOPTIME = "RecordStopTime";
        private const string REG_NAME_RECORD_TIME_CONSUMING = "RecordTimeConsuming";

        /// <summary>
        /// Values for the RecordStopFlag DWORD; InitObjects seeds it with 0, the inactive value.
        /// </summary>
        private const uint VAL_RECORD_STOP_FLAG_ACTIVE = 1;
        private const uint VAL_RECORD_STOP_FLAG_INACTIVE = 0;


        /// <summary>
        /// Created once by InitObjects; a non-null value means this instance has already checked
        /// the registry layout.
        /// </summary>
        private RegistryKeyHandle m_registryMgr;

        private ManagementEventWatcher m_recordStopFlagWatcher;


        /// <summary>
        /// Constructor.
        /// </summary>
        public LogRecord4WinRegistry()
            : base()
        {
            // Runs the registry setup during construction, so creating an instance may write under
            // HKEY_LOCAL_MACHINE, and any registry failure surfaces from the constructor.
            InitObjects();
        }


        /// <summary>
        /// Set to RegistryHive.LocalMachine by InitObjects; the protected setter lets derived
        /// classes reassign it.
        /// </summary>
        public RegistryHive HiveMemberName { get; protected set; }

        /// <summary>
        /// Built as REG_SUBKEY_ROOT, one backslash, then REG_SUBKEY_FOLDER.
        /// </summary>
        public string RegistrySubkeyPath { get; protected set; }


        /// <summary>
        /// An empty collection returns at once. Otherwise the collection goes to RetrieveBasicData,
        /// which builds the joined text.
        /// </summary>
        public void Initialize(ref HardwareMonitoredDataCollection pHardwareMonitoredDatas,
                                                    DateTime startRecordTime, int recordInterval, int recordDuration)
        {
            // Because of this return, RetrieveBasicData is never reached with zero items from
            // here, although it repeats the same check.
            if (pHardwareMonitoredDatas.Count == 0)
                return;

            int count = pHardwareMonitoredDatas.Count;

            try
            {
                string slTitles;
                string slTypes;
                string slUnits;

                RetrieveBasicData(ref pHardwareMonitoredDatas, out slTitles, out slUnits, out slTypes);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Passes the collection straight to WriteLog; any exception is rethrown unchanged.
        /// </summary>
        public override void Log(ref HardwareMonitoredDataCollection pHardwareMonitoredDatas)
        {
            try
            {
                WriteLog(ref pHardwareMonitoredDatas);
            }
            catch
            {
                throw;
            }
        }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
        }


        /// <summary>
        /// Walks the collection once and joins each item's Title, Unit and Type.ToString() with ",
        /// " in item order; for titles CPU and Fan the title text becomes "CPU, Fan". All three
        /// outputs stay string.Empty for an empty collection.
        /// </summary>
        private void RetrieveBasicData(ref HardwareMonitoredDataCollection pHardwareMonitoredDatas,
                                                    out  string pTextTitles, out string pTextTypes, out  string pTextUnits)
        {
            // Out parameters must be assigned before any return, including the empty-collection
            // exit just below.
            pTextTitles = pTextTypes = pTextUnits = string.Empty;

            if (pHardwareMonitoredDatas.Count == 0)
                return;

            try
            {
                #region 合併標題文字
                string slTitle = string.Empty;
                string slType = string.Empty;
                string slUnit = string.Empty;
                int i32Idx;
                for (i32Idx = 0; i32Idx < pHardwareMonitoredDatas.Count; i32Idx++)
                {
                    // The branch depends on whether the accumulated title is still empty, not on
                    // the index. While leading items have null or empty titles, each following
                    // item restarts all three strings instead of appending, so the earlier units
                    // and types are replaced.
                    if (string.IsNullOrEmpty(slTitle) == true)
                    {
                        slTitle = pHardwareMonitoredDatas[i32Idx].Title;
                        slUnit = pHardwareMonitoredDatas[i32Idx].Unit;
                        slType = pHardwareMonitoredDatas[i32Idx].Type.ToString();
                    }
                    else
                    {
                        slTitle += string.Format(", {0}", pHardwareMonitoredDatas[i32Idx].Title);
                        slUnit += string.Format(", {0}", pHardwareMonitoredDatas[i32Idx].Unit);
                        slType += string.Format(", {0}", pHardwareMonitoredDatas[i32Idx].Type.ToString());
                    }
                }
                pTextTitles = slTitle;
                pTextTypes = slType;
                pTextUnits = slUnit;

                #endregion 合併標題文字
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Does its work only while m_registryMgr is null. It makes sure the subkey exists, then
        /// checks each value name separately and writes a default only when that name is absent, so
        /// values left by earlier runs are kept.
        /// </summary>
        private void InitObjects()
        {
            try
            {
                if (m_registryMgr == null)
                {
                    m_registryMgr = new RegistryKeyHandle();

                    this.HiveMemberName = RegistryHive.LocalMachine;
                    this.RegistrySubkeyPath = string.Format("{0}\\{1}", REG_SUBKEY_ROOT, REG_SUBKEY_FOLDER);

                    // The subkey has to exist before any of the value checks or writes below.
                    if (m_registryMgr.IsSubkeyExist(this.HiveMemberName, this.RegistrySubkeyPath) == false)
                    {
                        m_registryMgr.CreateSubKey(this.HiveMemberName, this.RegistrySubkeyPath);
                    }

                    if (m_registryMgr.IsValueNameExist(HiveMemberName, RegistrySubkeyPath, REG_NAME_TOTAL_DEVICE) == false)
                    {
                        m_registryMgr.WriteDwordValue(HiveMemberName, RegistrySubkeyPath, REG_NAME_TOTAL_DEVICE,
                                                                                                0x0);
                    }

                    if (m_registryMgr.IsValueNameExist(HiveMemberName, RegistrySubkeyPath, REG_NAME_TITLE_LIST) == false)
                    {
                        m_registryMgr.WriteStringValue(HiveMemberName, RegistrySubkeyPath, REG_NAME_TITLE_LIST,
                                                                                                string.Empty);
                    }

                    if (m_registryMgr.IsValueNameExist(HiveMemberName, RegistrySubkeyPath, REG_NAME_UNIT_LIST) == false)
                    {
                        m_registryMgr.WriteStringValue(HiveMemberName, RegistrySubkeyPath, REG_NAME_UNIT_LIST,
                                                                                                string.Empty);
                    }

                    if (m_registryMgr.IsValueNameExist(HiveMemberName, RegistrySubkeyPath, REG_NAME_TYPE_LIST) == false)
                    {
                        m_registryMgr.WriteStringValue(HiveMemberName, RegistrySubkeyPath, REG_NAME_TYPE_LIST,
                                                                                                string.Empty);
                    }

                    if (m_registryMgr.IsValueNameExist(HiveMemberName, RegistrySubkeyPath, REG_NAME_CURRENT_VALUES) == false)
                    {
                        m_registryMgr.WriteStringValue(HiveMemberName, RegistrySubkeyPath, REG_NAME_CURRENT_VALUES,
                                                                                                string.Empty);
                    }

                    // The stop flag starts at 0, the same as VAL_RECORD_STOP_FLAG_INACTIVE.
                    if (m_registryMgr.IsValueNameExist(HiveMemberName, RegistrySubkeyPath, REG_NAME_STOP_RECORD) == false)
                    {
                        m_registryMgr.WriteDwordValue(HiveMemberName, RegistrySubkeyPath, REG_NAME_STOP_RECORD,
                                                                                            0x0);
                    }

                    if (m_registryMgr.IsValueNameExist(HiveMemberName, RegistrySubkeyPath, REG_NAME_RECORD_STATUS) == false)
                    {
                        m_registryMgr.WriteDwordValue(HiveMemberName, RegistrySubkeyPath, REG_NAME_RECORD_STATUS,
                                                                                            0x0);
                    }

                    if (m_registryMgr.IsValueNameExist(HiveMemberName, RegistrySubkeyPath, REG_NAME_RECORD_INTERVAL) == false)
                    {
                        m_registryMgr.WriteDwordValue(HiveMemberName, RegistrySubkeyPath, REG_NAME_RECORD_INTERVAL,
                                                                                            0x0);
                    }

                    if (m_registryMgr.IsValueNameExist(HiveMemberName, RegistrySubkeyPath, REG_NAME_RECORD_DURATION) == false)
                    {
                        m_registryMgr.WriteDwordValue(HiveMemberName, RegistrySubkeyPath, REG_NAME_RECORD_DURATION,
                                                                                            0x0);
                    }

                    if (m_registryMgr.IsValueNameExist(HiveMemberName, RegistrySubkeyPath, REG_NAME_RECORD_TIME_CONSUMING) == false)
                    {
                        m_registryMgr.WriteDwordValue(HiveMemberName, RegistrySubkeyPath, REG_NAME_RECORD_TIME_CONSUMING,
                                                                                            0x0);
                    }

                    // Start and stop times are stored as strings and seeded empty, unlike the
                    // DWORD timing values above.
                    if (m_registryMgr.IsValueNameExist(HiveMemberName, RegistrySubkeyPath, REG_NAME_RECORD_STARTTIME) == false)
                    {
                        m_registryMgr.WriteStringValue(HiveMemberName, RegistrySubkeyPath, REG_NAME_RECORD_STARTTIME,
                                                                                                string.Empty);
                    }

                    if (m_registryMgr.IsValueNameExist(HiveMemberName, RegistrySubkeyPath, REG_NAME_RECORD_STOPTIME) == false)
                    {
                        m_registryMgr.WriteStringValue(HiveMemberName, RegistrySubkeyPath, REG_NAME_RECORD_STOPTIME,
                                                                                                string.Empty);
                    }
                }
            }
            catch
            {
                throw;
            }
        }
    }
}
