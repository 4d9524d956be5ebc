using System;

namespace Norrano.EnvironmentControl.Common.PowerManagementProtocol
{
    /// <summary>
    /// 廠商資訊。
    /// </summary>
    [Serializable]
	public class ManufacturerInformation : IEquatable<ManufacturerInformation>
	{
        /// <summary>
        /// 取得或設定裝置內索引值。
        /// </summary>
		public int Index { get; set; }
		
        /// <summary>
        /// 取得或設定裝置是否有插上。
        /// </summary>
		public bool PlugIn { get; set; }
		
        /// <summary>
        /// 取得或設定關聯的 PMBus Revision 資訊。
        /// </summary>
		public PMBusRevision PMBus { get; set; }
		
        /// <summary>
        /// 取得或設定關聯的供應商詳細資訊。
        /// </summary>
		public InventoryInformation Inventory { get; set; }
		
		/// <summary>
        /// 指定現有的執行個體是否等於另一個的值。
        /// </summary>
        /// <param name="other">傳入 ManufacturerInformation 執行個體進行比較。</param>
        /// <returns>如果是且僅是兩個物件的值完全相等，則為 true，否則為 false。</returns>
		public bool Equals(ManufacturerInformation other)
		{
			// PMBus and Inventory are compared without null checks, so Equals needs both objects
			// to have these set.
			bool isEqual = false;
			
            //Index
            if (Index != other.Index) return isEqual;
				
            //PlugIn
            if (PlugIn != other.PlugIn) return isEqual;

            //PMBus
            if (PMBus.Equals(other.PMBus) == false) return isEqual;
				
            //Inventory
            if (Inventory.Equals(other.Inventory) == false) return isEqual;

			isEqual = true;
			
			return isEqual;
		}
		
        /// <summary>
        /// 建立 ManufacturerInformation 的一份複製。
        /// </summary>
        /// <returns>傳回 object 的複製。</returns>
		public object Clone()
		{
			ManufacturerInformation cloned = new ManufacturerInformation
			{
				Index = Index, PlugIn = PlugIn
			};
			
			// A null part stays null in the copy; otherwise the copy gets its own clone instead of
			// a shared reference.
			if (PMBus != null)
			{    			
				cloned.PMBus = (PMBusRevision)PMBus.Clone();
			}
			
			if (Inventory != null)
			{
				cloned.Inventory = (InventoryInformation)Inventory.Clone();
			}
			
			return cloned;
		}
	}
}
