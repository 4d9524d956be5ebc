/*
 * Describes firmware update rules: which new binary (version and relative path) applies to a
 * controller vendor at a given current firmware revision. Combinations list a single current
 * version, and V2 combinations list many old versions. MetadataFileInfo builds the paths of the
 * FirmwareModules folder and its XML file, and looks up the first matching combination. Value
 * types copy field by field in Clone and compare strings case-insensitively with the invariant
 * culture in Equals.
 */
using Norrano.ComputerSystemHardware.Storage.Controllers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace Norrano.ComputerSystemHardware.Storage.Metadata
{
    public class FirmwareUpdateNewBinaryInfo : IEquatable<FirmwareUpdateNewBinaryInfo>, ICloneable
    {
        public FirmwareUpdateNewBinaryInfo()
        {
            this.NewVersion = string.Empty;
            this.RelativePath = string.Empty;
        }

        public string NewVersion { get; set; }
        public string RelativePath { get; set; }

        public virtual object Clone()
        {
            FirmwareUpdateNewBinaryInfo clone = new FirmwareUpdateNewBinaryInfo()
            {
                NewVersion = this.NewVersion,
                RelativePath = this.RelativePath
            };

            return clone;
        }

        /// <summary>
        /// Two binaries are equal when both version and relative path match, ignoring case.
        /// </summary>
        public bool Equals(FirmwareUpdateNewBinaryInfo other)
        {
            bool status = false;

            if (string.Compare(this.NewVersion, other.NewVersion, true, CultureInfo.InvariantCulture) != 0)
                return status;

            if (string.Compare(this.RelativePath, other.RelativePath, true, CultureInfo.InvariantCulture) != 0)
                return status;

            status = true;

            return status;
        }
    }

    public class FirmwareUpdateCombination : IEquatable<FirmwareUpdateCombination>
    {
        public FirmwareUpdateCombination()
        {
            this.ControllerVendorID = StorageControllerVendors.Unknown;
            this.CurrentVersion = string.Empty;
            this.NewVersionFile = new FirmwareUpdateNewBinaryInfo();
        }

        public StorageControllerVendors ControllerVendorID { get; set; }
        public string CurrentVersion { get; set; }
        public FirmwareUpdateNewBinaryInfo NewVersionFile { get; set; }

        /// <summary>
        /// The nested initializer NewVersionFile = { ... } sets properties on the instance the
        /// constructor already created instead of assigning a new one, so the clone gets its own
        /// copy of the binary info.
        /// </summary>
        public virtual object Clone()
        {
            FirmwareUpdateCombination clone = new FirmwareUpdateCombination()
            {
                ControllerVendorID = this.ControllerVendorID,
                CurrentVersion = this.CurrentVersion,
                NewVersionFile =
                {
                    NewVersion = this.NewVersionFile.NewVersion,
                    RelativePath = this.NewVersionFile.RelativePath
                }
            };

            return clone;
        }

        /// <summary>
        /// Compares vendor exactly and the three strings case-insensitively; all four must match.
        /// </summary>
        public bool Equals(FirmwareUpdateCombination other)
        {
            bool status = false;

            if (this.ControllerVendorID != other.ControllerVendorID)
                return status;

            if (string.Compare(this.CurrentVersion, other.CurrentVersion, true, CultureInfo.InvariantCulture) != 0)
                return status;

            if (string.Compare(this.NewVersionFile.NewVersion, other.NewVersionFile.NewVersion, true, CultureInfo.InvariantCulture) != 0)
                return status;

            if (string.Compare(this.NewVersionFile.RelativePath, other.NewVersionFile.RelativePath, true, CultureInfo.InvariantCulture) != 0)
                return status;

            status = true;

            return status;
        }
    }

    public class FirmwareUpdateCombinationV2 : IEquatable<FirmwareUpdateCombinationV2>, ICloneable
    {
        public FirmwareUpdateCombinationV2()
        {
            this.ControllerVendorID = StorageControllerVendors.Unknown;
            this.OldVersionTable = new List<string>();
            this.NewVersionFile = new FirmwareUpdateNewBinaryInfo();
        }

        public StorageControllerVendors ControllerVendorID { get; set; }
        public List<string> OldVersionTable { get; set; }
        public FirmwareUpdateNewBinaryInfo NewVersionFile { get; set; }

        /// <summary>
        /// Copies each old-version string into the clone's own new list, so adding to or removing
        /// from one table does not change the other.
        /// </summary>
        public virtual object Clone()
        {
            FirmwareUpdateCombinationV2 clone = new FirmwareUpdateCombinationV2();

            clone.ControllerVendorID = this.ControllerVendorID;

            for (int loopI = 0; loopI < this.OldVersionTable.Count; loopI++)
                clone.OldVersionTable.Add(this.OldVersionTable[loopI]);

            clone.NewVersionFile.NewVersion = this.NewVersionFile.NewVersion;
            clone.NewVersionFile.RelativePath = this.NewVersionFile.RelativePath;

            return clone;
        }

        /// <summary>
        /// Old-version tables must have the same length and match entry by entry in the same order,
        /// ignoring case, so the same versions in a different order are not equal. The new binary
        /// is then compared as in the other combinations.
        /// </summary>
        public bool Equals(FirmwareUpdateCombinationV2 other)
        {
            bool status = false;

            if (this.ControllerVendorID != other.ControllerVendorID)
                return status;

            if (this.OldVersionTable.Count != other.OldVersionTable.Count)
                return status;

            status = true;

            for (int loopI = 0; loopI < this.OldVersionTable.Count; loopI++)
            {
                if (string.Compare(this.OldVersionTable[loopI], other.OldVersionTable[loopI], true, CultureInfo.InvariantCulture) != 0)
                {
                    status = false;
                    break;
                }
            }

            if (status == false)
                return status;

            status = false;

            if (string.Compare(this.NewVersionFile.NewVersion, other.NewVersionFile.NewVersion, true, CultureInfo.InvariantCulture) != 0)
                return status;

            if (string.Compare(this.NewVersionFile.RelativePath, other.NewVersionFile.RelativePath, true, CultureInfo.InvariantCulture) != 0)
                return status;

            status = true;

            return status;
        }
    }

    public static class MetadataFileInfo
    {
        private const string TXT_FOLDER_NAME = @"FirmwareModules";
        private const string TXT_XML_FILE_NAME = @"FirmwareModules.xml";

        public static string GetFilePath()
        {
            return GetFilePath(string.Empty);
        }

        /// <summary>
        /// A blank or whitespace-only root falls back to the folder of the running executable. For
        /// example, a root of R gives R\FirmwareModules\FirmwareModules.xml.
        /// </summary>
        public static string GetFilePath(string appRootPath)
        {
            string filePath = string.Empty;
            string rootPath = string.Empty;

            rootPath = appRootPath;

            if (string.IsNullOrEmpty(rootPath) || string.IsNullOrWhiteSpace(rootPath))
                filePath = GetCurrentDirectory();
            else
                filePath = rootPath;

            return Path.Combine(filePath, TXT_FOLDER_NAME, TXT_XML_FILE_NAME);
        }

        public static string GetFirmwareModulesDirectoryPath()
        {
            return GetFirmwareModulesDirectoryPath(string.Empty);
        }

        /// <summary>
        /// Same root fallback as GetFilePath, but it stops at the FirmwareModules folder.
        /// </summary>
        public static string GetFirmwareModulesDirectoryPath(string appRootPath)
        {
            string filePath = string.Empty;
            string rootPath = string.Empty;

            rootPath = appRootPath;

            if (string.IsNullOrEmpty(rootPath) || string.IsNullOrWhiteSpace(rootPath))
                filePath = GetCurrentDirectory();
            else
                filePath = rootPath;

            return Path.Combine(filePath, TXT_FOLDER_NAME);
        }

        /// <summary>
        /// Returns the index of the first combination whose vendor matches and whose CurrentVersion
        /// equals the revision ignoring case, or -1. It also returns -1 without searching when the
        /// vendor is Unknown, the revision is blank, or the list is empty.
        /// </summary>
        public static int IndexOf(List<FirmwareUpdateCombination> sourceFirmwareUpdateCombinations,
                                  StorageControllerVendors sourceControllerVendirID,
                                  string sourceFirmwareRevision)
        {
            int indexValue = -1;

            if (sourceControllerVendirID == StorageControllerVendors.Unknown)
                return indexValue;

            if (string.IsNullOrEmpty(sourceFirmwareRevision) ||
                string.IsNullOrWhiteSpace(sourceFirmwareRevision))
                return indexValue;

            if (sourceFirmwareUpdateCombinations.Count == 0)
                return indexValue;

            for (int loopI = 0; loopI < sourceFirmwareUpdateCombinations.Count; loopI++)
            {

                if (sourceFirmwareUpdateCombinations[loopI].ControllerVendorID != sourceControllerVendirID)
                    continue;

                if (string.Compare(sourceFirmwareRevision, sourceFirmwareUpdateCombinations[loopI].CurrentVersion, true, CultureInfo.InvariantCulture) != 0)
                    continue;

                indexValue = loopI;
                break;
            }

            return indexValue;
        }

        /// <summary>
        /// Returns the index of the first V2 combination with the same vendor whose old-version
        /// table contains the revision, ignoring case, or -1. The same early -1 cases apply as in
        /// the single-version overload.
        /// </summary>
        public static int IndexOf(List<FirmwareUpdateCombinationV2> sourceFirmwareUpdateCombinations,
                                  StorageControllerVendors sourceControllerVendirID,
                                  string sourceFirmwareRevision)
        {
            int indexValue = -1;
            int indexSubValue = 0;

            if (sourceControllerVendirID == StorageControllerVendors.Unknown)
                return indexValue;

            if (string.IsNullOrEmpty(sourceFirmwareRevision) ||
                string.IsNullOrWhiteSpace(sourceFirmwareRevision))
                return indexValue;

            if (sourceFirmwareUpdateCombinations.Count == 0)
                return indexValue;

            for (int loopI = 0; loopI < sourceFirmwareUpdateCombinations.Count; loopI++)
            {
                if (sourceFirmwareUpdateCombinations[loopI].ControllerVendorID != sourceControllerVendirID)
                    continue;

                indexSubValue = 0;

                // Resolves to the List<string> overload below, which returns the position of the
                // revision in this combination's table or -1.
                indexSubValue = IndexOf(sourceFirmwareUpdateCombinations[loopI].OldVersionTable, sourceFirmwareRevision);

                if (indexSubValue == -1)
                    continue;

                if (string.Compare(sourceFirmwareRevision, sourceFirmwareUpdateCombinations[loopI].OldVersionTable[indexSubValue], true, CultureInfo.InvariantCulture) != 0)
                    continue;

                indexValue = loopI;
                break;
            }

            return indexValue;
        }

        /// <summary>
        /// Returns the position of the first non-blank entry that equals the revision ignoring
        /// case, or -1 for an empty table or a blank revision; blank entries are skipped, never
        /// matched.
        /// </summary>
        public static int IndexOf(List<string> sourceOldFirmwareRevisionTable,
                                  string sourceFirmwareRevision)
        {
            int indexValue = -1;
            int sourceFirmwareRevisionTableCount = 0;

            if (sourceOldFirmwareRevisionTable.Count == 0)
                return indexValue;

            if (string.IsNullOrEmpty(sourceFirmwareRevision) || string.IsNullOrWhiteSpace(sourceFirmwareRevision))
                return indexValue;

            sourceFirmwareRevisionTableCount = sourceOldFirmwareRevisionTable.Count;

            for (int loopI = 0; loopI < sourceFirmwareRevisionTableCount; loopI++)
            {
                if (string.IsNullOrEmpty(sourceOldFirmwareRevisionTable[loopI]) ||
                    string.IsNullOrWhiteSpace(sourceOldFirmwareRevisionTable[loopI]))
                    continue;

                if (string.Compare(sourceFirmwareRevision, sourceOldFirmwareRevisionTable[loopI], true, CultureInfo.InvariantCulture) != 0)
                    continue;

                indexValue = loopI;
                break;
            }

            return indexValue;
        }

        /// <summary>
        /// Uses the directory of the process's main module file, not the process working directory,
        /// so the result does not change when the working directory changes.
        /// </summary>
        private static string GetCurrentDirectory()
        {
            return Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
        }
    }
}
