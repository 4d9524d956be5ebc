using System.IO;
using System.Linq;
using System.Text;
using Norrano.ComputerSystemHardware.Storage.Controllers.Phison.SATA;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.Phison.FirmwareModules
{
    /// <summary>
    /// Checks a firmware file against a drive before an update, using the 4-character model acronym
    /// and the 4-character revision taken from both the drive revision and the file name, plus one
    /// byte inside the file.
    /// </summary>
    public static class PhisonFirmwareBinaryInspector
    {
        /// <summary>
        /// Determine if an input Binary file is an evolution of the same model as the attached device
        /// </summary>
        /// <param name="sourceChipModel">Source device controller chip model flag</param>
        /// <param name="currentFirmwareRevision">Firmware revision for currently deployed device</param>
        /// <param name="newBinaryFilePath">File path for firmware to be updated</param>
        /// <returns>true : The two firmware are the same model and the binary is the right file to update</returns>
        public static bool IsSameModel(PhisonControllerChipModels sourceChipModel, string currentFirmwareRevision, string newBinaryFilePath)
        {
            var functionResult = false;
            PhisonFirmwareBriefInfo currentFirmwareInfo = null;

            // The drive's revision string must be at least 8 characters after trimming. For
            // example, "ABCD1234" splits into model "ABCD" and revision "1234".
            ExtractFirmwareInfo(currentFirmwareRevision, out currentFirmwareInfo);

            if(currentFirmwareInfo == null)
            {
                return functionResult;
            }

            PhisonFirmwareBriefInfo newBinaryFirmwareInfo = null;

            // Only the file name without extension is parsed, so the file must be named model plus
            // revision, such as "ABCD1234.bin".
            ExtractFirmwareInfoFromFilePath(newBinaryFilePath, out newBinaryFirmwareInfo);
            if (newBinaryFirmwareInfo == null)
            {
                return functionResult;
            }

            // The model acronym comparison ignores case and uses the invariant culture.
            if(string.Compare(currentFirmwareInfo.ModelAcronym, newBinaryFirmwareInfo.ModelAcronym, true, System.Globalization.CultureInfo.InvariantCulture) != 0)
            {
                return functionResult;
            }
            
            switch (sourceChipModel)
            {
                case PhisonControllerChipModels.PS3110:
                    functionResult = SATA.PhisonS10FirmwareNamingRule.IsSameMainNumber(currentFirmwareInfo.RevisionNumber, newBinaryFirmwareInfo.RevisionNumber);
                    break;
                case PhisonControllerChipModels.PS3111:
                case PhisonControllerChipModels.PS3112:
                    functionResult = SATA.PhisonS11FirmwareNamingRule.IsSameMainNumber(currentFirmwareInfo.RevisionNumber, newBinaryFirmwareInfo.RevisionNumber);
                    break;
                case PhisonControllerChipModels.PS5008:
                    functionResult = PCIe.PhisonE8FirmwareNamingRule.IsSameMainNumber(currentFirmwareInfo.RevisionNumber, newBinaryFirmwareInfo.RevisionNumber);
                     break;
                case PhisonControllerChipModels.PS5012:
                    functionResult = PCIe.PhisonE12FirmwareNamingRule.IsSameMainNumber(currentFirmwareInfo.RevisionNumber, newBinaryFirmwareInfo.RevisionNumber);
                    break;
                // Unlisted chips whose flags include PS3111 use the S11 rule. All others fall back
                // to comparing the first two revision characters.
                default: // Uses the given version for the SATA series for now
                    if (PhisonSataConverter.IsContain(sourceChipModel, PhisonControllerChipModels.PS3111))
                    {
                        functionResult = SATA.PhisonS11FirmwareNamingRule.IsSameMainNumber(currentFirmwareInfo.RevisionNumber, newBinaryFirmwareInfo.RevisionNumber);
                    }
                    else
                    {
                        functionResult = IsSameMainNumber(currentFirmwareInfo.RevisionNumber, newBinaryFirmwareInfo.RevisionNumber);
                    }
                    break;
            }

            if(functionResult == false)
            {
                return functionResult;
            }
            // The file content is read only after the name checks pass, so a mismatched name never
            // opens the file.
            functionResult = IsCorrectBinary(newBinaryFirmwareInfo, newBinaryFilePath);

            return functionResult;
        }

        /// <summary>
        /// Both revisions must be at least 4 characters long. Only the first two are compared,
        /// ignoring case, so "12AB" matches "12ZZ".
        /// </summary>
        public static bool IsSameMainNumber(string currentRevisionNumber, string binaryRevisionNumber)
        {
            var functionResult = false;
            var currentRevisionMainNumber = string.Empty;
            var binaryRevisionMainNumber = string.Empty;

            if (string.IsNullOrEmpty(currentRevisionNumber) || string.IsNullOrWhiteSpace(currentRevisionNumber)
                || currentRevisionNumber.Length < 4)
            {
                return functionResult;
            }
            if (string.IsNullOrEmpty(binaryRevisionNumber) || string.IsNullOrWhiteSpace(binaryRevisionNumber)
                || binaryRevisionNumber.Length < 4)
            {
                return functionResult;
            }

            try
            {
                currentRevisionMainNumber = currentRevisionNumber.Substring(0, 2);
                binaryRevisionMainNumber = binaryRevisionNumber.Substring(0, 2);
                functionResult = string.Compare(currentRevisionMainNumber, binaryRevisionMainNumber, true, System.Globalization.CultureInfo.InvariantCulture) == 0;
            }
            catch
            {
                functionResult = false;
            }

            return functionResult;
        }

        /// <summary>
        /// Examines that the specified file is a payload file created for the value stored in the input structure [Firmware-model-specific]. 
        /// </summary>
        /// <param name="sourceBinaryFilePath">The full file path for the firmware payload file to access</param>
        /// <returns>
        /// If the method succeeds, return true, otherwise value is not false. 
        ///   - true : For device inspection, this request should only be issued to confirmed devices 
        ///   - false : The file payload data is not accessible. (Invalid parameter, File directory does not exist... )
        /// </returns>
        public static bool IsCorrectBinary(string sourceBinaryFilePath)
        {
            var functionResult = false;

            PhisonFirmwareBriefInfo binaryFirmwareInfo = null;

            ExtractFirmwareInfoFromFilePath(sourceBinaryFilePath, out binaryFirmwareInfo);

            if (binaryFirmwareInfo == null)
            {
                return functionResult;
            }

            functionResult = IsCorrectBinary(binaryFirmwareInfo, sourceBinaryFilePath);

            return functionResult;
        }
        /// <summary>
        /// Examines that the specified file is a payload file created for the value stored in the input structure [Firmware-model-specific]. 
        /// </summary>
        /// <param name="sourceBinaryFirmwareInfo">Target Firmware brief information to inspect based on file name</param>
        /// <param name="sourceBinaryFilePath">The full file path for the firmware payload file to access</param>
        /// <returns>
        /// If the method succeeds, return true, otherwise value is not false. 
        ///   - true : For device inspection, this request should only be issued to confirmed devices 
        ///   - false : The file payload data is not accessible. (Invalid parameter, File directory does not exist... )
        /// </returns>
        public static bool IsCorrectBinary(PhisonFirmwareBriefInfo sourceBinaryFirmwareInfo, string sourceBinaryFilePath)
        {
            var functionResult = false;            
            var analysisTargetFlag = new byte[] { };

            if (sourceBinaryFirmwareInfo == null)
            {
                return functionResult;
            }


            if(string.IsNullOrEmpty(sourceBinaryFirmwareInfo.ModelAcronym) || string.IsNullOrWhiteSpace(sourceBinaryFirmwareInfo.ModelAcronym))
            {
                return functionResult;
            }

            if (string.IsNullOrEmpty(sourceBinaryFirmwareInfo.RevisionNumber) || string.IsNullOrWhiteSpace(sourceBinaryFirmwareInfo.RevisionNumber))
            {
                return functionResult;
            }

            if(string.IsNullOrEmpty(sourceBinaryFilePath) || string.IsNullOrWhiteSpace(sourceBinaryFilePath))
            {
                return functionResult;
            }

            if (File.Exists(sourceBinaryFilePath) == false)
            {
                return functionResult;
            }

            // The revision is compared as ASCII bytes, and only its first character is used below.
            analysisTargetFlag = Encoding.ASCII.GetBytes(sourceBinaryFirmwareInfo.RevisionNumber);

            // Requires at least 2 bytes, even though only index 0 is read.
            if (analysisTargetFlag.Count() < 2)
            {
                return functionResult;
            }
            
            using (var reader = new BinaryReader(File.Open(sourceBinaryFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                if (reader.BaseStream.Length > 0)
                {
                    // The file must have at least 15 bytes. The check passes when byte 5 equals
                    // the first revision character, for example revision "12AB" needs byte 5 to
                    // equal '1' (0x31).
                    var dataFlag = reader.ReadBytes(15);

                    if (dataFlag.Count() == 15)
                    {
                        functionResult = dataFlag[5] == analysisTargetFlag[0];
                    }
                }
            }

            return functionResult;
        }

        /// <summary>
        /// Examines the storage device's firmware revision value and extracts the model and firmware revision that make up the firmware revision.
        /// </summary>
        /// <param name="sourceFirmwareRevision">Original Firmware Revision for target device</param>
        /// <param name="destinationInfo">Parsing information </param>
        public static void ExtractFirmwareInfo(string sourceFirmwareRevision, out PhisonFirmwareBriefInfo destinationInfo)
        {
            var dataSource = string.Empty;
            var modelAcronym = string.Empty;
            var firmwareRevision = string.Empty;

            destinationInfo = null;

            if (string.IsNullOrEmpty(sourceFirmwareRevision) || string.IsNullOrWhiteSpace(sourceFirmwareRevision))
            {
                return;
            }

            try
            {
                dataSource = sourceFirmwareRevision.Trim();
                // Shorter strings leave destinationInfo null. Characters past the eighth are
                // ignored.
                if (dataSource.Length >= 8)
                {
                    modelAcronym = dataSource.Substring(0, 4);
                    firmwareRevision = dataSource.Substring(4, 4);

                    destinationInfo = new PhisonFirmwareBriefInfo();
                    destinationInfo.ModelAcronym = modelAcronym;
                    destinationInfo.RevisionNumber = firmwareRevision;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Examine the firmware file name and extract the model and firmware revision that compose the firmware revision.
        /// </summary>
        /// <param name="sourceBinaryFilePath">The full file path for the firmware payload file to access</param>
        /// <param name="destinationInfo">Parsing information </param>
        public static void ExtractFirmwareInfoFromFilePath(string sourceBinaryFilePath, out PhisonFirmwareBriefInfo destinationInfo)
        {
            var dataSource = string.Empty;
            var modelAcronym = string.Empty;
            var firmwareRevision = string.Empty;

            destinationInfo = null;

            if (string.IsNullOrEmpty(sourceBinaryFilePath) || string.IsNullOrWhiteSpace(sourceBinaryFilePath))
            {
                return;
            }

            try
            {
                // GetFileNameWithoutExtension throws on invalid path characters on this framework.
                // The empty catch turns that into a null result.
                dataSource = Path.GetFileNameWithoutExtension(sourceBinaryFilePath).Trim();
                if (dataSource.Length >= 8)
                {
                    modelAcronym = dataSource.Substring(0, 4);
                    firmwareRevision = dataSource.Substring(4, 4);

                    destinationInfo = new PhisonFirmwareBriefInfo();
                    destinationInfo.ModelAcronym = modelAcronym;
                    destinationInfo.RevisionNumber = firmwareRevision;
                }
            }
            catch
            {
            }
        }
    }
}
