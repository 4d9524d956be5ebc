/*
 * Converts between ChipModels values and display names or numeric chip IDs. One Get overload maps
 * a model to its display string through a fixed switch. The other overload maps a raw ID back to a
 * model by scanning the enum's values.
 */
namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
    using System;

    /// <summary>
    /// ChipModels を扱う為の拡張メソッド集です。
    /// </summary>
    public static class ChipModelConverter
    {
        /// <summary>
        /// 型を文字列に変換します。
        /// </summary>
        /// <param name="chip">型です。</param>
        /// <returns>文字列です。</returns>
        public static string Get(ChipModels chip)
        {
            // Returned as is for any model without a case below, including Unknown.
            var chipName = "Unkown";

            switch (chip)
            {
                case ChipModels.IT8620E: chipName = "ITE IT8620E"; break;
                case ChipModels.IT8728F: chipName = "ITE IT8728F"; break;
                case ChipModels.IT8790F: chipName = "ITE IT8790F"; break;
                case ChipModels.IT8791E: chipName = "ITE IT8791E"; break;
                case ChipModels.IT8795E: chipName = "ITE IT8795E"; break;
                case ChipModels.IT8686E: chipName = "ITE IT8686E/AX"; break;
                case ChipModels.IT8688E: chipName = "ITE IT8688E"; break;
                case ChipModels.IT8689E: chipName = "ITE IT8689E"; break;
                case ChipModels.IT8696E: chipName = "ITE IT8696E"; break;
                case ChipModels.IT8698E: chipName = "ITE IT8698E"; break;
                case ChipModels.IT5701: chipName = "ITE IT5701"; break;
                default: break;
            }

            return chipName;
        }

        /// <summary>
        /// 取得します。
        /// </summary>
        /// <param name="targetChipID">対象のチップ ID です。</param>
        /// <returns>型を取得できた場合は型、見つからない場合は Unknown です。</returns>
        public static ChipModels Get(ushort targetChipID)
        {
            var result = ChipModels.Unknown;

            // An ID of zero returns Unknown straight away, without scanning the enum.
            if (targetChipID == 0)
            {
                return result;
            }

            // Enum.GetValues yields the values in ascending numeric order, so the first value
            // whose ushort cast equals the ID wins. If nothing matches, result stays Unknown.
            foreach (ChipModels chip in Enum.GetValues(typeof(ChipModels)))
            {
                if ((ushort)chip == targetChipID)
                {
                    result = chip;
                    break;
                }
            }

            return result;
        }
    }
}
