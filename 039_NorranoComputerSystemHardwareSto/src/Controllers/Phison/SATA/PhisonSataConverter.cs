/*
 * Maps a SATA controller's firmware revision string to a Phison chip model and a set of supported
 * features, and turns download-microcode error codes into messages. GetFeatureFlag calls ToModel,
 * which first tries a fixed table of revision prefixes (ToModelByExample) and falls back to
 * ToModelByLooseRule only when that table finds nothing. The loose rule builds a model by adding a
 * converted character to the base of the SATA model range. ToControllerType reverses that offset,
 * and IsContain checks whether a model falls between a given start and the top of that range. All
 * members are static and share no state beyond the two range constants.
 */
using System;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.Phison.SATA
{
    /// <summary>
    /// Provides methods to convert sources to destinations.
    /// </summary>
    internal static class PhisonSataConverter
    {

        #region Fields

        /// <summary>
        /// These two constants bound the enum values treated as SATA models, 3100 through 3199
        /// inclusive. ToModelByLooseRule adds to the lower bound, ToControllerType subtracts it,
        /// and IsContain compares against the upper bound.
        /// </summary>
        private const int VAL_SATA_MODEL_BEGIN_INDEX = 3100;
        private const int VAL_SATA_MODEL_END_INDEX = 3199;

        #endregion


        /// <summary>
        /// Gets feature flag.
        /// </summary>
        /// <param name="sourceFirmwareRevision">提供 Firmware revision 的資訊。</param>
        /// <param name="destinationChipset">取得 Chipset，不會是 null。</param>
        /// <param name="destinationFeatureFlag">取得 feature flag。</param>
        public static void GetFeatureFlag(string sourceFirmwareRevision, out PhisonControllerChipModels destinationChipset, out StorageControllerFeatureTypes destinationFeatureFlag)
        {
            // Both out parameters get their defaults before any check, so every early return
            // leaves them assigned: Unknown and None for null, empty or whitespace input.
            destinationChipset = PhisonControllerChipModels.Unknown;
            destinationFeatureFlag = StorageControllerFeatureTypes.None;

            if (string.IsNullOrEmpty(sourceFirmwareRevision) == true || string.IsNullOrWhiteSpace(sourceFirmwareRevision) == true)
                return;

            //--Firmware/Revision 不屬於 SMART 範疇，因為它不是針對硬碟做查詢，只是從硬碟獲取組態。
            destinationFeatureFlag = StorageControllerFeatureTypes.Summary;

            // From here on, a non-blank revision always reports Summary, even when no model is
            // recognized. An Unknown model returns with Summary alone.
            destinationChipset = ToModel(sourceFirmwareRevision);
            if (destinationChipset == PhisonControllerChipModels.Unknown)
                return;

            // Any recognized model adds Smart and Optimization. SecureErase is then added per chip
            // below.
            destinationFeatureFlag = StorageControllerFeatureTypes.Summary | StorageControllerFeatureTypes.Smart | StorageControllerFeatureTypes.Optimization;

            //--針對特定的 Chipset，支援 Secure Erase。
            switch (destinationChipset)
            {
                // These three models get SecureErase by name, without the range check.
                case PhisonControllerChipModels.PS3110:
                case PhisonControllerChipModels.PS3111:
                case PhisonControllerChipModels.PS3112:
                    {
                        destinationFeatureFlag = destinationFeatureFlag | StorageControllerFeatureTypes.SecureErase;
                        break;
                    }
                // Every other recognized model gets SecureErase only if IsContain finds its
                // numeric enum value at or above PS3110's value and no higher than 3199. The
                // outcome therefore depends on the numeric values assigned to the enum members.
                default:
                    {
                        //--排除法，唯一例外。
                        //--NGFF 3110-S11。
                        if (IsContain(destinationChipset, PhisonControllerChipModels.PS3110) == true)
                            destinationFeatureFlag = destinationFeatureFlag | StorageControllerFeatureTypes.SecureErase;

                        break;
                    }
            }
        }

        /// <summary>
        /// Formats message for SATA download microcode.
        /// </summary>
        /// <param name="newErrorFlag">提供 error flag。</param>
        /// <param name="errorMessage">取得訊息。</param>
        public static void FormatMessage4SataDownLoadMicroCode(uint newErrorFlag, out string errorMessage)
        {
            // Codes 1 through 7 map to fixed English messages. Zero and any other value yield
            // "Unknown Error.", so errorMessage is always assigned.
            switch (newErrorFlag)
            {
                case 1u:
                    errorMessage = "CheckController Failed.";
                    break;
                case 2u:
                    errorMessage = "Get BIN File-GetModuleHandle Failed.";
                    break;
                case 3u:
                    errorMessage = "Create Handle Failed.";
                    break;
                case 4u:
                    errorMessage = "LockVolume Failed.";
                    break;
                case 5u:
                    errorMessage = "DisMountVolume Failed.";
                    break;
                case 6u:
                    errorMessage = "DownLoadMicroCode PreFormat Enable Failed.";
                    break;
                case 7u:
                    errorMessage = "DownLoadMicroCode Failed.";
                    break;
                default:
                    errorMessage = "Unknown Error.";
                    break;
            }
        }


        #region To Model

        /// <summary>
        /// To model.
        /// </summary>
        /// <param name="sourceFirmwareRevision">提供 firmware revision 的資訊。</param>
        /// <returns>回傳 model。</returns>
        public static PhisonControllerChipModels ToModel(string sourceFirmwareRevision)
        {
            PhisonControllerChipModels destinationModel = PhisonControllerChipModels.Unknown;

            // The prefix table takes priority. The loose rule is consulted only when the table
            // returns Unknown.
            destinationModel = ToModelByExample(sourceFirmwareRevision);
            if (destinationModel != PhisonControllerChipModels.Unknown)
                return destinationModel;

            destinationModel = ToModelByLooseRule(sourceFirmwareRevision);

            return destinationModel;
        }

        /// <summary>
        /// To model by example.
        /// </summary>
        /// <param name="sourceFirmwareRevision">提供 firmware revision 的資訊。</param>
        /// <returns>回傳 model。</returns>
        public static PhisonControllerChipModels ToModelByExample(string sourceFirmwareRevision)
        {
            PhisonControllerChipModels destinationModel = PhisonControllerChipModels.Unknown;
            StringComparison vIgnoreCase = StringComparison.InvariantCultureIgnoreCase;
            destinationModel = PhisonControllerChipModels.Unknown;

            if (string.IsNullOrEmpty(sourceFirmwareRevision) == true || string.IsNullOrWhiteSpace(sourceFirmwareRevision) == true)
                return destinationModel;

            //--以默認的數值提供 Controller Model，只要不是必要的，都使用 3110 來表示。
            if (sourceFirmwareRevision.IndexOf("SCFM", vIgnoreCase) == 0 || sourceFirmwareRevision.IndexOf("SCRM", vIgnoreCase) == 0 /*6.6.10-1.6*/)
                destinationModel = PhisonControllerChipModels.PS3112;
            else if (sourceFirmwareRevision.IndexOf("SBFM", vIgnoreCase) == 0 || sourceFirmwareRevision.IndexOf("SBRM", vIgnoreCase) == 0 /*6.8.10-1.6*/)
                destinationModel = PhisonControllerChipModels.PS3111;
            else if (sourceFirmwareRevision.IndexOf("SAF", vIgnoreCase) == 0 || sourceFirmwareRevision.IndexOf("SAR", vIgnoreCase) == 0 || sourceFirmwareRevision.IndexOf("SAB", vIgnoreCase) == 0 /*5.1.20-1.2、#SAB1218005-2.3，1218 有 -.#*/)
                destinationModel = PhisonControllerChipModels.PS3110;
            else if (sourceFirmwareRevision.IndexOf("S9F", vIgnoreCase) == 0 || sourceFirmwareRevision.IndexOf("S9R", vIgnoreCase) == 0 || sourceFirmwareRevision.IndexOf("S9B", vIgnoreCase) == 0 /*S9F0A01-1.2、S9R0508#-2.1、#S9B0434002-2.3*/
            || sourceFirmwareRevision.IndexOf("S8R", vIgnoreCase) == 0 || sourceFirmwareRevision.IndexOf("S8B", vIgnoreCase) == 0 || sourceFirmwareRevision.IndexOf("S8F", vIgnoreCase) == 0 /*#S8F0430400-2.4*/
            || sourceFirmwareRevision.IndexOf("SBF", vIgnoreCase) == 0 || sourceFirmwareRevision.IndexOf("SBR", vIgnoreCase) == 0 || sourceFirmwareRevision.IndexOf("SBB", vIgnoreCase) == 0 /*#SBR060900-5.1.1、#SBB090100-3.1.0、-.#*/) /*SSD, 2511-B43-NGF1-N7133-R*/
                destinationModel = PhisonControllerChipModels.PS3110;
            else if (sourceFirmwareRevision.IndexOf("Ver", 0, Math.Min(3, sourceFirmwareRevision.Length), vIgnoreCase) == 0 /*Ver 3.9*/)
                destinationModel = PhisonControllerChipModels.PS3107;
            else if (sourceFirmwareRevision.IndexOf("S8", 0, Math.Min(2, sourceFirmwareRevision.Length), vIgnoreCase) == 0 /*S8，開發中的 Firmware Revision，沒有標準的格式。』*/)
                destinationModel = PhisonControllerChipModels.PS3108;

            // Returns Unknown when no prefix matched, and ToModel then tries the loose rule.
            return destinationModel;
        }

        /// <summary>
        /// To model by loose rule.
        /// </summary>
        /// <param name="sourceFirmwareRevision">提供 firmware revision 的資訊。</param>
        /// <returns>回傳 model。</returns>
        public static PhisonControllerChipModels ToModelByLooseRule(string sourceFirmwareRevision)
        {
            PhisonControllerChipModels destinationModel = PhisonControllerChipModels.Unknown;
            StringComparison vIgnoreCase = StringComparison.InvariantCultureIgnoreCase;
            string destinationValue = string.Empty;
            int vValue = 0;

            if (string.IsNullOrEmpty(sourceFirmwareRevision) == true || string.IsNullOrWhiteSpace(sourceFirmwareRevision) == true)
                return destinationModel;

            // The loose rule accepts only strings of exactly 8 characters whose first character is
            // S, in either case.
            if (sourceFirmwareRevision.Length != 8)
                return destinationModel;

            if (sourceFirmwareRevision.IndexOf("S", 0, 1, vIgnoreCase) != 0)
                return destinationModel;

            // The second character is upper-cased and passed to PhisonNumeric.TryToInt32. If that
            // conversion fails, the result is Unknown.
            if (PhisonNumeric.TryToInt32(sourceFirmwareRevision.Substring(1, 1).ToUpper()[0], out vValue) == false)
                return destinationModel;

            // The converted value is offset from the range base, so a value of 5 gives enum value
            // 3105. The cast does not check that a member with that value is declared.
            destinationModel = (PhisonControllerChipModels)(VAL_SATA_MODEL_BEGIN_INDEX + vValue);

            return destinationModel;
        }

        #endregion

        /// <summary>
        /// To controller type.
        /// </summary>
        /// <param name="sourceControllerModel">提供 controller chipset。</param>
        /// <returns>回傳 controller 的類別，沒有找到回傳 0。</returns>
        public static int ToControllerType(PhisonControllerChipModels sourceControllerModel)
        {
            // Returns 0 for Unknown and for any value outside 3100–3199. Otherwise it returns the
            // offset from the base, so 3112 gives 12. An in-range value of exactly 3100 also gives
            // 0, the same as "not found".
            int destinationControllerType = 0;
            if (sourceControllerModel == PhisonControllerChipModels.Unknown)
                return destinationControllerType;
            int vControllerChipModel = (int)sourceControllerModel;

            if (vControllerChipModel < VAL_SATA_MODEL_BEGIN_INDEX || vControllerChipModel > VAL_SATA_MODEL_END_INDEX)
                return destinationControllerType;

            destinationControllerType = vControllerChipModel - VAL_SATA_MODEL_BEGIN_INDEX;

            return destinationControllerType;
        }

        /// <summary>
        /// Is contain.
        /// </summary>
        /// <param name="targetValue">提供數值。</param>
        /// <param name="sourceStart">提供起始值。</param>
        /// <returns>回傳包含與否。</returns>
        public static bool IsContain(PhisonControllerChipModels targetValue, PhisonControllerChipModels sourceStart)
        {
            // Returns false for Unknown or for any value below sourceStart.
            bool destinationIsContain = false;
            if (targetValue == PhisonControllerChipModels.Unknown)
                return destinationIsContain;

            if (targetValue < sourceStart)
                return destinationIsContain;

            // Otherwise the result is true only up to the 3199 ceiling, making this an inclusive
            // range check from sourceStart to 3199. For example, a target of 3150 with a start of
            // 3110 gives true, while a target of 3205 gives false.
            destinationIsContain = targetValue <= (PhisonControllerChipModels)VAL_SATA_MODEL_END_INDEX;

            return destinationIsContain;
        }
    }
}
