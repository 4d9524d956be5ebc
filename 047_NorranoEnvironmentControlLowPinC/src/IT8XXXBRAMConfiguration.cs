namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
    using System;

    /// <summary>
    /// BRAM の設定を示すクラスです。
    /// </summary>
    public class IT8XXXBRAMConfiguration : ICloneable
    {
        /// <summary>
        /// 初期化。
        /// </summary>
        public IT8XXXBRAMConfiguration()
        {
            this.Activate = false;
            this.Bank0BaseAddress = 0;
            this.Bank1BaseAddress = 0;
        }

        /// <summary>
        /// 有効か無効か。
        /// </summary>
        public bool Activate { get; set; }

        /// <summary>
        /// Bank 0 のベースアドレス。
        /// </summary>
        public ushort Bank0BaseAddress { get; set; }

        /// <summary>
        /// Bank 1 のベースアドレス。
        /// </summary>
        public ushort Bank1BaseAddress { get; set; }

        /// <summary>
        /// 複製を生成します。
        /// </summary>
        /// <returns>複製です。</returns>
        public object Clone()
        {
            // Every member is a value type, so this copy shares nothing with the source and can be
            // changed on its own.
            return new IT8XXXBRAMConfiguration()
            {
                Activate = this.Activate,
                Bank0BaseAddress = this.Bank0BaseAddress,
                Bank1BaseAddress = this.Bank1BaseAddress
            };
        }
    }
}
