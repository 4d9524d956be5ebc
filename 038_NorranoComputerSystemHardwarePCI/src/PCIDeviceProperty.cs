using System;
using System.Globalization;
using Microsoft.Win32;

namespace Norrano.ComputerSystemHardware.PCI
{
    /// <summary>
    ///     Class PCIDeviceProperty
    /// 搜索PCI设备会用到的重要信息
    /// </summary>
    public class PCIDeviceProperty : IEquatable<PCIDeviceProperty>
    {
        #region 公共属性

        /// <summary>
        ///     Gets or sets the hardware ID.
        /// </summary>
        /// <value>The hardware ID.</value>
        public string HardwareID { get; set; }

        /// <summary>
        ///     Gets or sets the device ID.
        /// </summary>
        /// <value>The device ID.</value>
        public string DeviceID { get; set; }

        /// <summary>
        ///     Gets or sets the instance ID.
        ///     高优先级
        ///     “HarewareID”不可能是没有的，“InstanceId”是一定有的。
        ///     关键字是“InstanceID”，但在一部分情况下，会出现和“HardwareId”一样的情况，
        ///     但大部分情况都是有效信息区别的。
        /// </summary>
        /// <value>The instance ID.</value>
        public string InstanceID { get; set; }

        /// <summary>
        ///     Gets or sets the name of the friendly.
        /// </summary>
        /// <value>The name of the friendly.</value>
        public string FriendlyName { get; set; }

        /// <summary>
        ///     Gets or sets the device description.
        ///     高优先级
        ///     最有利判定设备类型的参数之一
        /// </summary>
        /// <value>The device description.</value>
        public string DeviceDescription { get; set; }

        /// <summary>
        ///     Gets or sets the type of the device.
        /// </summary>
        /// <value>The type of the device.</value>
        public string DeviceType { get; set; }

        /// <summary>
        ///     Gets or sets the device manufacturer.
        /// </summary>
        /// <value>The device manufacturer.</value>
        public string DeviceManufacturer { get; set; }

        /// <summary>
        ///     Gets or sets the device class.
        ///     高优先级
        ///     非常有利判断设备类型
        /// </summary>
        /// <value>The device class.</value>
        public string DeviceClass { get; set; }

        /// <summary>
        ///     Gets or sets the device location.
        /// </summary>
        /// <value>The device location.</value>
        public string DeviceLocation { get; set; }

        /// <summary>
        ///     Gets or sets the device path.
        /// </summary>
        /// <value>The device path.</value>
        public string DevicePath { get; set; }

        /// <summary>
        ///     Gets or sets the name of the device physical object.
        ///     高优先级
        ///     这个很有利于最后USB Port 动态测试程序判断（硬件追踪）
        /// </summary>
        /// <value>The name of the device physical object.</value>
        public string DevicePhysicalObjectName { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether this <see cref="PCIDeviceProperty" /> is enable.
        /// </summary>
        /// <value><c>true</c> if enable; otherwise, <c>false</c>.</value>
        public bool Enable { get; set; }

        /// <summary>
        /// Shallow member copy. Strings are immutable, so the copy shares nothing that can change.
        /// </summary>
        public object Clone()
        {
            PCIDeviceProperty newObject = null;
            //实现对象的复制方法
            newObject = new PCIDeviceProperty
            {
                HardwareID = HardwareID,
                DeviceID = DeviceID,
                InstanceID = InstanceID,
                FriendlyName = FriendlyName,
                DeviceDescription = DeviceDescription,
                DeviceType = DeviceType,
                DeviceManufacturer = DeviceManufacturer,
                DeviceClass = DeviceClass,
                DeviceLocation = DeviceLocation,
                DevicePath = DevicePath,
                DevicePhysicalObjectName = DevicePhysicalObjectName,
                Enable = Enable
            };
            return newObject;
        }

        /// <summary>
        /// Every property has to match, compared ordinally and case-sensitively. A null other
        /// throws NullReferenceException. Two null strings compare equal.
        /// </summary>
        public bool Equals(PCIDeviceProperty other)
        {
            bool bRt = false;
            // The cheap bool check runs before the string comparisons.
            if (Enable != other.Enable)
            {
                return bRt;
            }
            if (String.Compare(HardwareID, other.HardwareID, false, CultureInfo.InvariantCulture) != 0)
            {
                return bRt;
            }
            if (String.Compare(DeviceID, other.DeviceID, false, CultureInfo.InvariantCulture) != 0)
            {
                return bRt;
            }
            if (String.Compare(InstanceID, other.InstanceID, false, CultureInfo.InvariantCulture) != 0)
            {
                return bRt;
            }
            if (String.Compare(FriendlyName, other.FriendlyName, false, CultureInfo.InvariantCulture) != 0)
            {
                return bRt;
            }
            if (String.Compare(DeviceDescription, other.DeviceDescription, false, CultureInfo.InvariantCulture) != 0)
            {
                return bRt;
            }
            if (String.Compare(DeviceType, other.DeviceType, false, CultureInfo.InvariantCulture) != 0)
            {
                return bRt;
            }
            if (String.Compare(DeviceManufacturer, other.DeviceManufacturer, false, CultureInfo.InvariantCulture) != 0)
            {
                return bRt;
            }
            if (String.Compare(DeviceClass, other.DeviceClass, false, CultureInfo.InvariantCulture) != 0)
            {
                return bRt;
            }
            if (String.Compare(DeviceLocation, other.DeviceLocation, false, CultureInfo.InvariantCulture) != 0)
            {
                return bRt;
            }
            if (String.Compare(DevicePath, other.DevicePath, false, CultureInfo.InvariantCulture) != 0)
            {
                return bRt;
            }
            if (String.Compare(DevicePhysicalObjectName, other.DevicePhysicalObjectName, false, CultureInfo.InvariantCulture) != 0)
            {
                return bRt;
            }
            // Object.Equals and GetHashCode are not overridden, so hash collections and the
            // non-generic Equals still use reference identity.
            bRt = true;
            return bRt;
        }
        #endregion
    }

}
