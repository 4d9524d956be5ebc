namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
    using System;

    /// <summary>
    /// SIO の EnvironmentController デバイスに対する設定のクラスです。
    /// </summary>
    public class IT8XXXEnvironmentControllerConfiguration : ICloneable
    {
        /// <summary>
        /// 初期化。
        /// </summary>
        public IT8XXXEnvironmentControllerConfiguration()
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
            // A field-by-field copy; the single ushort gives an independent instance.
            return new IT8XXXEnvironmentControllerConfiguration()
            {
                BaseAddress = this.BaseAddress
            };
        }
    }
}
