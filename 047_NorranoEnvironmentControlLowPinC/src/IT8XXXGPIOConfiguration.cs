namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
    using System;

    /// <summary>
    /// SIO の GPIO デバイスに対する設定です。
    /// </summary>
    public class IT8XXXGPIOConfiguration : ICloneable
    {
        /// <summary>
        /// 初期化。
        /// </summary>
        public IT8XXXGPIOConfiguration()
        {
            this.BaseAddress = 0;
        }

        /// <summary>
        /// ベースアドレス。
        /// </summary>
        public ushort BaseAddress { get; set; }

        /// <summary>
        /// 複製を生成します。
        /// </summary>
        /// <returns>複製です。</returns>
        public object Clone()
        {
            // Copies the single ushort, so the clone shares no state with the source.
            return new IT8XXXGPIOConfiguration()
            {
                BaseAddress = this.BaseAddress
            };
        }
    }
}
