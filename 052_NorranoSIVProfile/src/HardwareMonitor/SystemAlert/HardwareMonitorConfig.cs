/*
 * Holds one range-selection alert setting: a monitored float reading plus a selection range and a
 * value range, layered on fields inherited from SystemAlertDataConfigBase. Each property setter
 * stores a value only when it differs from the current one, then reports the property name through
 * the inherited onPropertyChanged. Clone builds an independent copy by copying the inherited
 * fields and cloning both range objects. Equals compares that same set of fields one by one. The
 * static IndexOf overloads scan the collection type for the first entry matching a device UUID or
 * a title, and return its position or -1.
 */
using System;
using System.Linq;
using Norrano.EnvironmentControl.Common;

namespace Norrano.SIV.Profile.HardwareMonitor.SystemAlert
{
    #region SystemAlertControl格式
    /// <summary>
    ///  系统警报指定范围选择控制数据配置
    /// </summary>
    [Serializable]
    public class SystemAlertRangeSelectionControlDataConfig : SystemAlertDataConfigBase, IEquatable<SystemAlertRangeSelectionControlDataConfig>
    {
        /// <summary>
        /// Sentinel that both IndexOf overloads return when the collection is empty or no entry
        /// matches.
        /// </summary>
        private const int VAL_DATANOTFOUND = -1;

        private float m_hardwareMonitorValue;
        private ControlSelectionRange<float> m_selectionRange;
        private ControlValueRange<float> m_valueRange;

        /// <summary>
        /// SystemAlertRangeSelectionControlDataConfig构造器
        /// </summary>
        public SystemAlertRangeSelectionControlDataConfig()
        {
            // The backing field already holds 0, so this assignment raises no notification. The
            // two range assignments below do notify, because a new instance never matches the null
            // reference held at that point.
            this.HardwareMonitorValue = 0.0F;
            this.SelectionRange = new ControlSelectionRange<float>();
            this.ValueRange = new ControlValueRange<float>();
        }

        /// <summary>
        /// 硬件监控值，代表目前监控到的值
        /// </summary>
        public float HardwareMonitorValue
        {
            get
            {
                return m_hardwareMonitorValue;
            }
            set
            {
                // Exact float equality means writing the same reading is ignored. NaN never equals
                // itself, so assigning NaN notifies on every write.
                if (m_hardwareMonitorValue == value)
                {
                    return;
                }
                m_hardwareMonitorValue = value;
                onPropertyChanged(this, "HardwareMonitorValue");
            }
        }
        /// <summary>
        /// 选择范围(最小值，最大值)
        /// </summary>
        public ControlSelectionRange<float> SelectionRange
        {
            get
            {
                return m_selectionRange;
            }
            set
            {
                // Compared by reference, not by content. Assigning a different range instance with
                // identical bounds still raises a notification.
                if (ReferenceEquals(m_selectionRange, value))
                {
                    return;
                }
                m_selectionRange = value;
                onPropertyChanged(this, "SelectionRange");
            }
        }
        /// <summary>
        /// 列表取值范围(最小值，最大值)
        /// </summary>
        public ControlValueRange<float> ValueRange
        {
            get
            {
                return m_valueRange;
            }
            set
            {
                if (ReferenceEquals(m_valueRange, value))
                {
                    return;
                }
                m_valueRange = value;
                onPropertyChanged(this, "ValueRange");
            }
        }

        /// <summary>
        /// 接口clone，调用者可以显示转换为SystemAlertRangeSelectionControlDataConfig类。
        /// </summary>
        public object Clone()
        {
            SystemAlertRangeSelectionControlDataConfig newConfig = new SystemAlertRangeSelectionControlDataConfig();
            newConfig.Title = Title;
            newConfig.DeviceUUID = DeviceUUID;
            newConfig.Type = Type;
            newConfig.EnableAudio = EnableAudio;
            newConfig.ReadOnly = ReadOnly;
            newConfig.DisplayItem = DisplayItem;
            newConfig.SequenceNumber = SequenceNumber;
            newConfig.Unit = Unit;

            newConfig.HardwareMonitorValue = HardwareMonitorValue;
            // The ranges are cloned rather than shared, so editing a range on the copy leaves this
            // instance untouched. The casts rely on each Clone returning its own type.
            newConfig.SelectionRange = (ControlSelectionRange<float>)SelectionRange.Clone();
            newConfig.ValueRange = (ControlValueRange<float>)ValueRange.Clone();

            return newConfig;
        }
        #region IEquatable<SystemAlertRangeSelectionControlDataConfig> 成员
        /// <summary>
        /// Equals
        /// </summary>
        public bool Equals(SystemAlertRangeSelectionControlDataConfig other)
        {
            // other is dereferenced without a null test, so callers must pass an instance. The
            // checks return false at the first field that differs.
            bool bRet = false;

            // Title and Unit compare case-insensitively under the invariant culture, so "CPU" and
            // "cpu" match.
            if (0 != String.Compare(Title, other.Title, ignoreCase: true, culture: System.Globalization.CultureInfo.InvariantCulture))
            {
                return bRet;
            }
            if (DeviceUUID != other.DeviceUUID)
            {
                return bRet;
            }
            if (Type != other.Type)
            {
                return bRet;
            }
            if (EnableAudio != other.EnableAudio)
            {
                return bRet;
            }
            if (ReadOnly != other.ReadOnly)
            {
                return bRet;
            }
            if (DisplayItem != other.DisplayItem)
            {
                return bRet;
            }
            if (SequenceNumber != other.SequenceNumber)
            {
                return bRet;
            }
            if (0 != String.Compare(Unit, other.Unit, ignoreCase: true, culture: System.Globalization.CultureInfo.InvariantCulture))
            {
                return bRet;
            }

            // Exact float comparison, so a NaN reading on either side makes the configurations
            // unequal.
            if (HardwareMonitorValue != other.HardwareMonitorValue)
            {
                return bRet;
            }
            if (!SelectionRange.Equals(other.SelectionRange))
            {
                return bRet;
            }
            if (!ValueRange.Equals(other.ValueRange))
            {
                return bRet;
            }

            bRet = true;
            return bRet;
        }
        #endregion

        /// <summary>
        /// 取指定设备uuid在集合中的索引
        /// </summary>
        public static int IndexOf(UInt16 deviceUUID, ref SystemAlertRangeSelectionControlDataConfigCollection pSystemAlertControlDataConfigs)
        {
            // nIndex counts the skipped entries, so on a match it equals the position of the first
            // entry with that UUID; later duplicates are never reached. For example, searching
            // UUIDs [5, 9, 9] for 9 moves nIndex from 0 to 1, then the match stops the loop and 1
            // is returned.
            int nIndex = 0;
            bool bFound = false;
            if (0 == pSystemAlertControlDataConfigs.Count)
            {
                nIndex = VAL_DATANOTFOUND;
                return nIndex;
            }

            foreach (SystemAlertRangeSelectionControlDataConfig controlConfig in pSystemAlertControlDataConfigs)
            {
                if (controlConfig.DeviceUUID != deviceUUID)
                {
                    nIndex++;
                    continue;
                }
                bFound = true;
                break;
            }
            // A full scan without a match leaves nIndex equal to Count, so it is replaced by the
            // sentinel.
            if (!bFound)
            {
                nIndex = VAL_DATANOTFOUND;
            }
            return nIndex;
        }

        /// <summary>
        /// 取指定标题在集合中的索引
        /// </summary>
        public static int IndexOf(string deviceTitle, ref SystemAlertRangeSelectionControlDataConfigCollection pSystemAlertRangeSelectionControlDataConfigs)
        {
            int nIndex = 0;
            bool bFound = false;
            if (0 == pSystemAlertRangeSelectionControlDataConfigs.Count)
            {
                nIndex = VAL_DATANOTFOUND;
                return nIndex;
            }

            foreach (SystemAlertRangeSelectionControlDataConfig controlConfig in pSystemAlertRangeSelectionControlDataConfigs)
            {
                // String inequality is ordinal and case-sensitive, unlike the title test in
                // Equals. Searching for "cpu" does not find an entry titled "CPU".
                if (controlConfig.Title != deviceTitle)
                {
                    nIndex++;
                    continue;
                }
                bFound = true;
                break;
            }
            // As in the UUID overload, an unmatched scan would otherwise return Count rather than
            // the sentinel.
            if (!bFound)
            {
                nIndex = VAL_DATANOTFOUND;
            }
            return nIndex;

        }

    }

    /// <summary>
    /// 系统警报选择控制数据配置集合
    /// </summary>
    [Serializable]
    public class SystemAlertRangeSelectionControlDataConfigCollection : System.Collections.ObjectModel.ObservableCollection<SystemAlertRangeSelectionControlDataConfig>
    {

    }
    #endregion

}
