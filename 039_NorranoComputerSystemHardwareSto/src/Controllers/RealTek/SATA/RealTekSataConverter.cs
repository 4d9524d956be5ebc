/*
 * Derives a Realtek SATA chip model and its feature flags from a firmware-revision string. ToModel
 * hands the parsing to RealTekSataFirmwareVersion, and GetFeatureFlag turns the model it returns
 * into flags.
 */
using Norrano.ComputerSystemHardware.Storage.Controllers.RealTek.FirmwareModules.SATA;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.RealTek.SATA
{
    static class RealTekSataConverter
    {
        private const int VAL_SATA_MODEL_BEGIN_INDEX = 3100;
        private const int VAL_SATA_MODEL_END_INDEX = 3199;

        /// <summary>
        /// A null or whitespace revision gives Unknown and None. A recognised model gives Summary,
        /// Smart and Optimization, and RTS5733DL adds SecureErase.
        /// </summary>
        public static void GetFeatureFlag(string sourceFirmwareRevision, out RealTekControllerChipModels destinationChipset, out StorageControllerFeatureTypes destinationFeatureFlag)
        {
            // 預設為 Unknown。
            destinationChipset = RealTekControllerChipModels.Unknown;
            destinationFeatureFlag = StorageControllerFeatureTypes.None;

            if (string.IsNullOrEmpty(sourceFirmwareRevision) || string.IsNullOrWhiteSpace(sourceFirmwareRevision))
            {
                return;
            }

            // Summary is set before the model lookup, so a non-empty revision with an Unknown
            // model still returns Summary on its own, not None.
            destinationFeatureFlag = StorageControllerFeatureTypes.Summary;

            // 取得 Realtek Chipset Model。
            destinationChipset = ToModel(sourceFirmwareRevision);

            switch (destinationChipset)
            {
                case RealTekControllerChipModels.Unknown:
                    return;
                default:
                    // 預設功能選項。
                    destinationFeatureFlag = (StorageControllerFeatureTypes.Summary | StorageControllerFeatureTypes.Smart | StorageControllerFeatureTypes.Optimization);
                    if (destinationChipset == RealTekControllerChipModels.RTS5733DL)
                    {
                        // 額外增加 Secure Erase 支援。
                        destinationFeatureFlag = destinationFeatureFlag | StorageControllerFeatureTypes.SecureErase;
                    }
                    break;
            }
        }

        /// <summary>
        /// 使用指定的參數提供 Chipset Model 轉換至 Realtek Model。
        /// </summary>
        public static RealTekControllerChipModels ToModel(string sourceFirmwareRevision)
        {
            // 預設為 Unknown。
            RealTekControllerChipModels result = RealTekControllerChipModels.Unknown;

            // 如果韌體版本字串是空值。
            if ((string.IsNullOrEmpty(sourceFirmwareRevision)) || (string.IsNullOrWhiteSpace(sourceFirmwareRevision)))
            {
                return result;
            }
            
            // Blank input is rejected above, so the RealTekSataFirmwareVersion constructor only
            // ever receives a non-blank string from this method.
            result = new RealTekSataFirmwareVersion(sourceFirmwareRevision).Model;

            return result;
        }
    }
}
