using System;
using System.Globalization;

namespace Norrano.EnvironmentControl.Common.PowerManagementProtocol
{
    /// <summary>
    /// PMBus 標籤資訊。
    /// 該欄位用於指示兼容 PMBus 的等級。
    /// </summary>
    [Serializable]
    public class PMBusRevision : IEquatable<PMBusRevision>
    {
        /// <summary>
        /// 初始化 PMBus Revision 執行個體。
        /// </summary>
        public PMBusRevision()
        {
            // "-" marks a value not yet read, so a new instance compares equal to any other unread
            // instance.
            Part1 = "-";

            Part2 = "-";
        }

        /// <summary>
        /// 取得或設定有關 PMBus Revision Title 的資訊。
        /// </summary>
        public string Part1 { get; set; }
		
        /// <summary>
        /// 取得或設定有關 PMBus Revision Silicon Revision 的資訊。
        /// </summary>
        public string Part2 { get; set; }

        /// <summary>
        /// 指定現有的執行個體是否等於另一個的值。
        /// </summary>
        /// <param name="other">傳入 PMBusRevisions 執行個體進行比對。</param>
        /// <returns>如果是且僅是兩個物件的值完全相等，則為 true，否則為 false。</returns>
        public bool Equals(PMBusRevision other)
		{
			bool isEqual = false;
			
            //Part1
            if (string.Compare(Part1, other.Part1, true, CultureInfo.InvariantCulture) != 0) return isEqual;

            //Part2
            if (string.Compare(Part2, other.Part2, true, CultureInfo.InvariantCulture) != 0) return isEqual;
			
			isEqual = true;
			
			return isEqual;
		}

        /// <summary>
        /// 建立 PMBusRevision 物件的一份複製。
        /// </summary>
        /// <returns>複製的物件。</returns>
        public object Clone()
        {
            // Strings are immutable, so copying the references is enough for an independent copy.
            return new PMBusRevision
            {
                Part1 = Part1, Part2 = Part2
            };            
        }
    }
}
