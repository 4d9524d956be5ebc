using System;
using System.Globalization;

namespace Norrano.EnvironmentControl.Common.PowerManagementProtocol
{
    /// <summary>
    /// 供應商詳細資訊。
    /// Block memory indicates the supported inventory information for the device supplied voltage.
    /// </summary>
    [Serializable]
    public class InventoryInformation : IEquatable<InventoryInformation>
    {
        /// <summary>
        /// 初始化 InventoryInformation 執行個體。
        /// </summary>
        public InventoryInformation()
        {
            // Every field starts as "-" and not null, so Equals can compare two new instances
            // without null handling, and blank fields read as "-".
            ID = "-";

            Model = "-";

            Revision = "-";

            Location = "-";

            Date = "-";

            SerialNumber = "-";

            ICDeviceID = "-";

            ICDeviceRevision = "-";
        }

        /// <summary>
        /// 取得或設定裝置供應電壓的供應商 ID 號。
        /// </summary>
        public string ID { get; set; }
		
        /// <summary>
        /// 取得或設定裝置供應電壓的供應商應具備的模型資訊。
        /// </summary>
        public string Model { get; set; }
		
        /// <summary>
        /// 取得或設定裝置供應電壓的供應商應具備的型號資訊。
        /// </summary>
        public string Revision { get; set; }
        
        /// <summary>
        /// 取得或設定裝置供應電壓的供應商應具備的位置資訊。
        /// </summary>
        public string Location { get; set; }
		
        /// <summary>
        /// 取得或設定裝置供應電壓的供應商應具備的日期資訊。
        /// </summary>
        public string Date { get; set; }
        
        /// <summary>
        /// 取得或設定裝置供應電壓的供應商應具備的序號資訊。
        /// </summary>
        public string SerialNumber { get; set; }
        
        /// <summary>
        /// 取得或設定裝置供應電壓的供應商應具備的 IC 設置資訊。
        /// </summary>
        public string ICDeviceID { get; set; }
        
        /// <summary>
        /// 取得或設定裝置供應電壓的供應商應具備的 IC 設備型號資訊。
        /// </summary>
        public string ICDeviceRevision { get; set; }

        /// <summary>
        /// 指定現有的執行個體是否等於另一個的值。
        /// </summary>
        /// <param name="other">傳入 InventoryInformation 執行個體進行比對。</param>
        /// <returns>如果是且僅是兩個物件的值完全相等，則為 true，否則為 false。</returns>
		public bool Equals(InventoryInformation other)
		{
			bool isEqual = false;
			
            //deviceInformation.ID
            if (string.Compare(ID, other.ID, true, CultureInfo.InvariantCulture) != 0) return isEqual;
				
            //deviceInformation.Model
            if (string.Compare(Model, other.Model, true, CultureInfo.InvariantCulture) != 0) return isEqual;
			
            //deviceInformation.Revision
            if (string.Compare(Revision, other.Revision, true, CultureInfo.InvariantCulture) != 0) return isEqual;
			
            //deviceInformation.Location
            if (string.Compare(Location, other.Location, true, CultureInfo.InvariantCulture) != 0) return isEqual;
			
            //deviceInformation.Date
            if (string.Compare(Date, other.Date, true, CultureInfo.InvariantCulture) != 0) return isEqual;
			
            //deviceInformation.SerialNumber
            if (string.Compare(SerialNumber, other.SerialNumber, true, CultureInfo.InvariantCulture) != 0) return isEqual;

            //deviceInformation.ICDeviceID
            if (string.Compare(ICDeviceID, other.ICDeviceID, true, CultureInfo.InvariantCulture) != 0) return isEqual;

            //deviceInformation.ICDeviceRevision
            if (string.Compare(ICDeviceRevision, other.ICDeviceRevision, true, CultureInfo.InvariantCulture) != 0) return isEqual;

			isEqual = true;
			
			return isEqual;
		}

        /// <summary>
        /// 建立 InventoryInformation 物件的一份複製。
        /// </summary>
        /// <returns>複製的物件。</returns>
        public object Clone()
        {
            // Copying the string references is enough, since strings are immutable; the copy is
            // fully independent.
            return new InventoryInformation
			{
				ID = ID, Model = Model, Revision = Revision, Location = Location, Date = Date, SerialNumber = SerialNumber, ICDeviceID = ICDeviceID, ICDeviceRevision = ICDeviceRevision
			};            
		}
    }
}
