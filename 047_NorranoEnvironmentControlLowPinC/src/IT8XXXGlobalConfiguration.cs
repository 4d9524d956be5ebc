namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
    using System;

    /// <summary>
    /// Global デバイスに対する設定のクラスです。
    /// </summary>
    public class IT8XXXGlobalConfiguration : ICloneable
    {
        /// <summary>
        /// 初期化。
        /// </summary>
        public IT8XXXGlobalConfiguration()
        {
            // All zero on creation; a chip number of zero is decoded as an unknown model.
            this.ChipNumber = 0;
            this.Version = 0;
            this.ECMMIO = 0;
        }

        /// <summary>
        /// チップ ナンバー。
        /// </summary>
        public ushort ChipNumber { get; set; }

        /// <summary>
        /// バージョン。
        /// </summary>
        public byte Version { get; set; }

        /// <summary>
        /// EC MMIO 番号です。
        /// </summary>
        public byte ECMMIO { get; set; }

        /// <summary>
        /// 複製を生成します。
        /// </summary>
        /// <returns>複製です。</returns>
        public object Clone()
        {
            // All three members are value types, so the copy is fully independent of this
            // instance.
            return new IT8XXXGlobalConfiguration()
            {
                ChipNumber = this.ChipNumber,
                Version = this.Version,
                ECMMIO = this.ECMMIO
            };
        }
    }
}
