/*
 * Saves a list of SmartFanConfig objects as an XML profile tagged with the board's product name,
 * and loads such a profile back so it can be merged into live fan settings. WriteFile reads the
 * product from WMI Win32_BaseBoard. It then serializes each config with XmlGenerater under a root
 * element that carries the product as an attribute, and puts the file in place through a temporary
 * file. The ReadFile with an out product parses a file into a fresh list plus the root attribute.
 * The other ReadFile builds on it: it can require the file's product to match the current board,
 * then copies differing values into the caller's configs index by index. No state is kept between
 * calls.
 */
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.Xml;
using System;
using System.Globalization;
using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Xml.Linq;

namespace Norrano.SIV.Profile.CoolingDevice.Fan.Depositary
{
    /// <summary>
    /// Holds only constants, so each call works purely on its arguments and one instance can serve
    /// any number of files.
    /// </summary>
    public class SmartFanConfigProfileImportExportManagement
    {
        // const
        // TAG, COMMAND, ATTRIBUTE 可不要加 prefix
        protected const string XML_ELEMENT_ROOT = "SmartFanConfigs";
        /// <summary>
        /// Serves as both the root attribute name in the profile and the name of the
        /// Win32_BaseBoard property read in RetrieveProduct, so changing it affects the file format
        /// and the WMI lookup together.
        /// </summary>
        protected const string XML_ATTRIBUTE_PRODUCT = "Product";

        public SmartFanConfigProfileImportExportManagement()
        {
        }


        /* public function - command */
        public void WriteFile(string xmlFilePath, List<SmartFanConfig> newSmartFanConfigs)
        {
            String product = String.Empty;
            XElement elementRoot = null;

            // A blank path, a null list and an empty list all return without writing anything and
            // without an exception.
            if (String.IsNullOrEmpty(xmlFilePath)
                || String.IsNullOrWhiteSpace(xmlFilePath))
            {
                return;
            }

            if (newSmartFanConfigs == null)
            {
                return;
            }

            if (newSmartFanConfigs.Count == 0)
            {
                return;
            }

            try
            {
                // Falls back to a fixed default name when the WMI query throws, so the root still
                // gets a Product attribute.
                this.RetrieveProduct(out product);

                elementRoot = new XElement(XML_ELEMENT_ROOT,
                                            new XAttribute(XML_ATTRIBUTE_PRODUCT, product));

                // Children keep list order, and the merging ReadFile relies on that order because
                // it pairs file entries with live configs by index.
                foreach (SmartFanConfig item in newSmartFanConfigs)
                {
                    XElement temp = XmlGenerater.ToXElement<SmartFanConfig>(item);
                    elementRoot.Add(temp);
                }

                // Any existing file at this path is removed only after the new profile was saved
                // to a temporary file, which then takes its place.
                String tempPath = xmlFilePath + ".tmp";
                elementRoot.Save(tempPath);
                if (File.Exists(xmlFilePath))
                {
                    File.Delete(xmlFilePath);
                }
                // File.Move throws when the destination already exists, which is why the old file
                // is deleted first.
                File.Move(tempPath, xmlFilePath);
            }
            catch
            {
                // Exceptions from serialization or file access reach the caller, whereas both
                // ReadFile overloads swallow theirs.
                throw;
            }
        }
        /// <summary>
        /// Merges a saved profile into the caller's configs in place and returns true only when at
        /// least one value was copied. pbSameAttribute starts as the negation of bCompareAttribute,
        /// so it reads true when no comparison is asked for. With a comparison, it becomes true
        /// only after the file's product matches the board. An exception during the merge makes the
        /// result false even if some configs were already changed.
        /// </summary>
        public bool ReadFile(string xmlFilePath, bool bCompareAttribute, ref List<SmartFanConfig> pSmartFanConfigs, out bool pbSameAttribute)
        {
            bool bChanged = false;
            String product = String.Empty;
            String sourceProduct = String.Empty;
            List<SmartFanConfig> sourceData = null;
            int nTotalFan = 0;
            SmartGuardianFanConfigCollection pSourceCollection = null;
            SmartGuardianFanConfigCollection pDestinationCollection = null;

            pbSameAttribute = !bCompareAttribute;

            if (String.IsNullOrEmpty(xmlFilePath)
                || String.IsNullOrWhiteSpace(xmlFilePath))
            {
                return bChanged;
            }

            if (pSmartFanConfigs == null)
            {
                return bChanged;
            }

            if (pSmartFanConfigs.Count == 0)
            {
                return bChanged;
            }

            try
            {
                // The inner ReadFile clears and refills this list, so a separate list keeps the
                // caller's configs untouched until the merge starts.
                sourceData = new List<SmartFanConfig>();

                if (!this.ReadFile(xmlFilePath, out sourceProduct, ref sourceData))
                {
                    return bChanged;
                }

                if (sourceData.Count == 0)
                {
                    return bChanged;
                }

                // Example: a board product "ABC" and a file attribute "abc" match because case is
                // ignored. An empty product from WMI ends the merge with pbSameAttribute false and
                // nothing copied.
                if (bCompareAttribute)
                {
                    pbSameAttribute = false;
                    this.RetrieveProduct(out product);
                    if (String.IsNullOrEmpty(product)
                        || String.IsNullOrWhiteSpace(product))
                    {
                        return bChanged;
                    }

                    if (String.Compare(product, sourceProduct, true, CultureInfo.InvariantCulture) != 0)
                    {
                        return bChanged;
                    }

                    pbSameAttribute = true;
                }

                // Only the shorter length is merged. With 4 live configs and 3 in the file,
                // nTotalFan is 3 and the fourth live config is left as it was.
                if (pSmartFanConfigs.Count > sourceData.Count)
                {
                    nTotalFan = sourceData.Count;
                }
                else
                {
                    nTotalFan = pSmartFanConfigs.Count;
                }

                for (int i = 0; i < nTotalFan; i++)
                {
                    if (pSmartFanConfigs[i].Mode != sourceData[i].Mode)
                    {
                        pSmartFanConfigs[i].Mode = sourceData[i].Mode;
                        if (bChanged == false)
                        {
                            bChanged = true;
                        }
                    }

                    // FixedModeConfig is a single config compared field by field. If either side
                    // is null, nothing is copied. Once any field differs, all eight are copied.
                    if (this.CheckDifferent(pSmartFanConfigs[i].FixedModeConfig, sourceData[i].FixedModeConfig))
                    {
                        pSmartFanConfigs[i].FixedModeConfig.TemperatureLimitValueOfFanOff = sourceData[i].FixedModeConfig.TemperatureLimitValueOfFanOff;
                        pSmartFanConfigs[i].FixedModeConfig.TemperatureLimitValueOfFanStart = sourceData[i].FixedModeConfig.TemperatureLimitValueOfFanStart;
                        pSmartFanConfigs[i].FixedModeConfig.TemperatureLimitValueOfFanFullSpeed = sourceData[i].FixedModeConfig.TemperatureLimitValueOfFanFullSpeed;
                        pSmartFanConfigs[i].FixedModeConfig.StartPWM = sourceData[i].FixedModeConfig.StartPWM;
                        pSmartFanConfigs[i].FixedModeConfig.Slope = sourceData[i].FixedModeConfig.Slope;
                        pSmartFanConfigs[i].FixedModeConfig.DeltaTemperature = sourceData[i].FixedModeConfig.DeltaTemperature;
                        pSmartFanConfigs[i].FixedModeConfig.TargetZoneBoundary = sourceData[i].FixedModeConfig.TargetZoneBoundary;
                        pSmartFanConfigs[i].FixedModeConfig.FanSpeed = sourceData[i].FixedModeConfig.FanSpeed;

                        if (bChanged == false)
                        {
                            bChanged = true;
                        }
                    }

                    // SmartModeConfig is a collection whose unequal counts are reported as no
                    // difference, so a fan whose file entry has a different number of points keeps
                    // its live curve.
                    if (this.CheckDifferent(sourceData[i].SmartModeConfig, pSmartFanConfigs[i].SmartModeConfig))
                    {
                        pSourceCollection = sourceData[i].SmartModeConfig;
                        pDestinationCollection = pSmartFanConfigs[i].SmartModeConfig;

                        // The locals exist because a property result cannot be passed by ref. The
                        // sync writes into the shared entry objects, so the live config changes
                        // directly.
                        this.SyncSmartModeConfig(ref pSourceCollection, ref pDestinationCollection);

                        pSourceCollection = null;
                        pDestinationCollection = null;
                        if (bChanged == false)
                        {
                            bChanged = true;
                        }
                    }
                }
            }
            catch
            {
                bChanged = false;
            }

            return bChanged;
        }
        /// <summary>
        /// Loads a profile into pSmartFanConfigs and returns the root Product attribute in
        /// pProduct. The list is cleared only once the path is non-blank, the file exists and the
        /// list is non-null. Returns true only if at least one entry was read. Parse errors give
        /// false and may leave the list partly filled.
        /// </summary>
        public bool ReadFile(string xmlFilePath, out string pProduct, ref List<SmartFanConfig> pSmartFanConfigs)
        {
            bool isSuccess = false;
            XDocument xDocument = null;

            pProduct = String.Empty;

            if (String.IsNullOrEmpty(xmlFilePath)
                || String.IsNullOrWhiteSpace(xmlFilePath))
            {
                return isSuccess;
            }

            if (!File.Exists(xmlFilePath))
            {
                return isSuccess;
            }

            if (pSmartFanConfigs == null)
            {
                return isSuccess;
            }

            if (pSmartFanConfigs.Count > 0)
            {
                pSmartFanConfigs.Clear();
            }

            try
            {

                // The file is parsed twice: once as a document for the root attribute, and again
                // as an element whose direct children are the configs.
                xDocument = XDocument.Load(xmlFilePath);
                RetriveRootAttribute(xDocument, out pProduct);

                // Every direct child of the root is deserialized as a SmartFanConfig, whatever its
                // element name.
                foreach (XElement item in XElement.Load(xmlFilePath).Elements())
                {
                    SmartFanConfig temp = XmlGenerater.FromXElement<SmartFanConfig>(item);
                    pSmartFanConfigs.Add(temp);
                }

                isSuccess = pSmartFanConfigs.Count > 0;
            }
            catch
            {
                isSuccess = false;
            }

            return isSuccess;
        }
        public static string GetExportPath()
        {
            // Builds a SIV\Profiles path under the Personal special folder; the directory is not
            // created here.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "SIV", "Profiles");
        }
        public static string GetExportRootPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }


        /* protected function */
        protected void RetrieveProduct(out String pProduct)
        {
            ObjectQuery Sq = null;

            // This default stays if the query throws or finds no board. If several boards are
            // returned, the last one's Product wins.
            pProduct = "NORRANO";
            try
            {
                ManagementScope Ms = new ManagementScope(@"root\CIMV2");
                Sq = new ObjectQuery(@"SELECT * FROM Win32_BaseBoard");

                ManagementObjectSearcher Os = new ManagementObjectSearcher(Ms, Sq);
                foreach (ManagementObject Mo in Os.Get())
                {
                    // A null property value becomes an empty string, which the merging ReadFile
                    // treats as a failed product check.
                    pProduct = Convert.ToString(Mo[SmartFanConfigProfileImportExportManagement.XML_ATTRIBUTE_PRODUCT]);
                }
            }
            catch
            {
                pProduct = "NORRANO";
            }
        }
        /// <summary>
        /// A missing root or attribute throws inside the try and leaves pProduct empty. A
        /// whitespace-only value is also reported as empty.
        /// </summary>
        protected void RetriveRootAttribute(XDocument xDocumentObject, out String pProduct)
        {
            String attrValue = null;

            pProduct = string.Empty;

            try
            {
                attrValue = string.Empty;
                attrValue = xDocumentObject.Root.Attribute(SmartFanConfigProfileImportExportManagement.XML_ATTRIBUTE_PRODUCT).Value;
                if (!String.IsNullOrEmpty(attrValue)
                    && (!String.IsNullOrWhiteSpace(attrValue)))
                {
                    pProduct = attrValue;
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Returns true at the first entry pair that differs. Collections of unequal length are
        /// reported as not different, which makes the caller skip the sync. A null collection
        /// throws here, and the merging ReadFile turns that into a false result.
        /// </summary>
        protected bool CheckDifferent(SmartGuardianFanConfigCollection sourceData, SmartGuardianFanConfigCollection destinationData)
        {
            bool bDifferent = false;

            if (sourceData.Count != destinationData.Count)
            {
                return bDifferent;
            }

            for (int i = 0; i < sourceData.Count;i++)
            {
                bDifferent = this.CheckDifferent(sourceData[i], destinationData[i]);
                if (bDifferent)
                {
                    break;
                }
            }

            return bDifferent;
        }
        /// <summary>
        /// A null on either side counts as no difference, so the caller copies nothing for that
        /// pair.
        /// </summary>
        protected bool CheckDifferent(SmartGuardianFanConfig sourceData, SmartGuardianFanConfig destinationData)
        {
            bool bDifferent = false;

            if (sourceData == null
                || destinationData == null)
            {
                return bDifferent;
            }

            // Fields are checked in order and the check stops at the first mismatch.
            bDifferent = sourceData.TemperatureLimitValueOfFanOff != destinationData.TemperatureLimitValueOfFanOff;
            if (bDifferent) { return bDifferent; }
            bDifferent = sourceData.TemperatureLimitValueOfFanStart != destinationData.TemperatureLimitValueOfFanStart;
            if (bDifferent) { return bDifferent; }
            bDifferent = sourceData.TemperatureLimitValueOfFanFullSpeed != destinationData.TemperatureLimitValueOfFanFullSpeed;
            if (bDifferent) { return bDifferent; }
            bDifferent = sourceData.StartPWM != destinationData.StartPWM;
            if (bDifferent) { return bDifferent; }
            bDifferent = sourceData.Slope != destinationData.Slope;
            if (bDifferent) { return bDifferent; }
            bDifferent = sourceData.DeltaTemperature != destinationData.DeltaTemperature;
            if (bDifferent) { return bDifferent; }
            bDifferent = sourceData.TargetZoneBoundary != destinationData.TargetZoneBoundary;
            if (bDifferent) { return bDifferent; }
            bDifferent = sourceData.FanSpeed != destinationData.FanSpeed;

            return bDifferent;
        }
        /// <summary>
        /// Copies the eight fields of each entry from source to destination in place; neither ref
        /// parameter is reassigned. Null, empty or unequal-length collections copy nothing, and
        /// those early returns repeat the count check CheckDifferent already applied.
        /// </summary>
        protected void SyncSmartModeConfig(ref SmartGuardianFanConfigCollection sourceData, ref SmartGuardianFanConfigCollection destinationData)
        {
            int nTotalSmot = 0;

            if (sourceData == null)
            {
                return;
            }

            if (sourceData.Count == 0)
            {
                return;
            }

            if (destinationData == null)
            {
                return;
            }

            if (destinationData.Count == 0)
            {
                return;
            }

            if (sourceData.Count != destinationData.Count)
            {
                return;
            }

            nTotalSmot = destinationData.Count;
            for (int i = 0; i < nTotalSmot; i++)
            {
                destinationData[i].TemperatureLimitValueOfFanOff = sourceData[i].TemperatureLimitValueOfFanOff;
                destinationData[i].TemperatureLimitValueOfFanStart = sourceData[i].TemperatureLimitValueOfFanStart;
                destinationData[i].TemperatureLimitValueOfFanFullSpeed = sourceData[i].TemperatureLimitValueOfFanFullSpeed;
                destinationData[i].StartPWM = sourceData[i].StartPWM;
                destinationData[i].Slope = sourceData[i].Slope;
                destinationData[i].DeltaTemperature = sourceData[i].DeltaTemperature;
                destinationData[i].TargetZoneBoundary = sourceData[i].TargetZoneBoundary;
                destinationData[i].FanSpeed = sourceData[i].FanSpeed;
            }

            return;
        }
    }
}
