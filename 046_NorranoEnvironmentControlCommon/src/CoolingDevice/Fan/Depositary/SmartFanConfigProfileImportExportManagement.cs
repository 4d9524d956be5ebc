/*
 * Exports and imports smart fan configuration lists as XML. WriteFile tags a SmartFanConfigs root
 * with the board product read through WMI and serializes each SmartFanConfig as a child. The
 * ReadFile overloads load such a file, and the four-argument overload merges it into an existing
 * list. Merging can first require the file's Product attribute to match this machine, then copies
 * the mode, fixed-mode settings and smart-mode settings entry by entry, changing only what
 * differs. FileNameIndexParser separately turns names such as FanConfig12.xml into their number.
 */
using Norrano.Xml;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Management;
using System.Xml.Linq;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan.Depositary
{
    public class SmartFanConfigProfileImportExportManagement
    {
        /// <summary>
        /// Name of the root element and of its attribute that holds the board product string,
        /// shared by WriteFile and RetriveRootAttribute.
        /// </summary>
        protected const string XML_ELEMENT_ROOT = "SmartFanConfigs";
        protected const string XML_ATTRIBUTE_PRODUCT = "Product";
        #region ## Construct ##
        public SmartFanConfigProfileImportExportManagement() { }
        #endregion

        #region ## Public Methods ##
        /// <summary>
        /// Does nothing for a blank path or a null or empty list, and any serialization or file
        /// error reaches the caller. The root records the current machine's board product, so a
        /// later ReadFile with bCompareAttribute set can reject files written on a different board.
        /// </summary>
        public void WriteFile(
            string xmlFilePath,
            List<SmartFanConfig> newSmartFanConfigs)
        {
            string strCurrentProduct = string.Empty;
            XElement xSmartFanConfigs = null;

            #region ## Check Parameters ##
            if (string.IsNullOrEmpty(xmlFilePath)
                || string.IsNullOrWhiteSpace(xmlFilePath))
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
            #endregion

            try
            {
                #region ## Root element ##
                RetrieveProduct(out strCurrentProduct);
                xSmartFanConfigs = new XElement(
                    XML_ELEMENT_ROOT,
                    new XAttribute(
                        XML_ATTRIBUTE_PRODUCT,
                        strCurrentProduct));
                #endregion

                #region ## Add children element ##
                foreach (SmartFanConfig smartFanConfig in newSmartFanConfigs)
                {
                    XElement xSmartFanConfig =
                        XmlGenerater.ToXElement<SmartFanConfig>(smartFanConfig);
                    xSmartFanConfigs.Add(xSmartFanConfig);
                }
                #endregion

                #region ## Write File ##
                // Any existing file is removed only after the new content was saved to a
                // temporary file, which then takes its place.
                string tempPath = xmlFilePath + ".tmp";
                xSmartFanConfigs.Save(tempPath);
                if (File.Exists(xmlFilePath))
                {
                    File.Delete(xmlFilePath);
                }
                File.Move(tempPath, xmlFilePath);
                #endregion
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Merges a saved file into pSmartFanConfigs, which must already hold at least one entry
        /// because it is updated in place rather than filled. Returns true only when at least one
        /// value actually changed; an identical file, a missing or unreadable file, a product
        /// mismatch or any exception gives false. pbSameAttribute starts as true when no comparison
        /// is requested, and as false otherwise until the product check passes.
        /// </summary>
        public bool ReadFile(
            string xmlFilePath,
            bool bCompareAttribute,
            ref List<SmartFanConfig> pSmartFanConfigs,
            out bool pbSameAttribute)
        {
            bool bIsOK = false;
            string strCurrentProduct = string.Empty;
            string strMachineProduct = string.Empty;
            List<SmartFanConfig> SmartFanConfigLst = null;
            int i = 0;
            SmartGuardianFanConfigCollection tSmartModeConfig = null;
            SmartGuardianFanConfigCollection rSmartModeConfig = null;
            
            pbSameAttribute = (bCompareAttribute) ?
                false :
                true;

            #region ## Check Parameters ##
            if (string.IsNullOrEmpty(xmlFilePath)
                || string.IsNullOrWhiteSpace(xmlFilePath))
            {
                return bIsOK;
            }
            if (pSmartFanConfigs == null)
            {
                return bIsOK;
            }
            if (pSmartFanConfigs.Count == 0)
            {
                return bIsOK;
            }
            #endregion


            try
            {
                #region ## Read FIle ##
                SmartFanConfigLst = new List<SmartFanConfig>();
                // The file is loaded into a separate list first, so pSmartFanConfigs stays
                // untouched if the file cannot be read or is empty.
                if (!ReadFile(xmlFilePath, out strCurrentProduct, ref SmartFanConfigLst))
                {
                    return bIsOK;
                }
                if (SmartFanConfigLst.Count == 0)
                {
                    return bIsOK;
                }
                #endregion


                #region ## Compare Product ##
                // Product names are compared case-insensitively with the invariant culture, so a
                // file tagged ABC-123 matches a board reporting abc-123. An empty product from WMI
                // fails the check.
                if (bCompareAttribute)
                {
                    pbSameAttribute = false;
                    RetrieveProduct(out strMachineProduct);
                    if (string.IsNullOrEmpty(strMachineProduct)
                        || string.IsNullOrWhiteSpace(strMachineProduct))
                    {
                        return bIsOK;
                    }
                    if (string.Compare(
                            strMachineProduct,
                            strCurrentProduct,
                            true,
                            CultureInfo.InvariantCulture) != 0)
                    {
                        return bIsOK;
                    }
                    pbSameAttribute = true;
                }
                #endregion

                #region ## Operate with pointers ##
                // Only positions present in both lists are merged. With 4 entries in
                // pSmartFanConfigs and 3 in the file, j runs from 0 to 2 and entry 3 keeps its
                // values; extra entries in the file are ignored.
                if (pSmartFanConfigs.Count > SmartFanConfigLst.Count)
                {
                    i = SmartFanConfigLst.Count;
                }
                else
                {
                    i = pSmartFanConfigs.Count;
                }
                for (int j = 0; j < i; j++)
                {
                    if (pSmartFanConfigs[j].Mode != SmartFanConfigLst[j].Mode)
                    {
                        pSmartFanConfigs[j].Mode = SmartFanConfigLst[j].Mode;
                        #region ## Write Back ##
                        if (!bIsOK)
                        {
                            bIsOK = true;
                        }
                        #endregion
                    }
                    // Fixed-mode values are copied field by field into the existing object, so
                    // other references to pSmartFanConfigs[j].FixedModeConfig see the new values.
                    if (CheckDifferent(
                            pSmartFanConfigs[j].FixedModeConfig,
                            SmartFanConfigLst[j].FixedModeConfig))
                    {
                        pSmartFanConfigs[j].FixedModeConfig.TemperatureLimitValueOfFanOff = SmartFanConfigLst[j].FixedModeConfig.TemperatureLimitValueOfFanOff;
                        pSmartFanConfigs[j].FixedModeConfig.TemperatureLimitValueOfFanStart = SmartFanConfigLst[j].FixedModeConfig.TemperatureLimitValueOfFanStart;
                        pSmartFanConfigs[j].FixedModeConfig.TemperatureLimitValueOfFanFullSpeed = SmartFanConfigLst[j].FixedModeConfig.TemperatureLimitValueOfFanFullSpeed;
                        pSmartFanConfigs[j].FixedModeConfig.StartPWM = SmartFanConfigLst[j].FixedModeConfig.StartPWM;
                        pSmartFanConfigs[j].FixedModeConfig.Slope = SmartFanConfigLst[j].FixedModeConfig.Slope;
                        pSmartFanConfigs[j].FixedModeConfig.DeltaTemperature = SmartFanConfigLst[j].FixedModeConfig.DeltaTemperature;
                        pSmartFanConfigs[j].FixedModeConfig.TargetZoneBoundary = SmartFanConfigLst[j].FixedModeConfig.TargetZoneBoundary;
                        pSmartFanConfigs[j].FixedModeConfig.FanSpeed = SmartFanConfigLst[j].FixedModeConfig.FanSpeed;
                        #region ## Write Back ##
                        if (!bIsOK)
                        {
                            bIsOK = true;
                        }
                        #endregion
                    }
                    // Here the file's smart-mode list is the source and the caller's list the
                    // destination. The collection overload of CheckDifferent returns false when
                    // the counts differ, so lists of different lengths are never synced.
                    if (CheckDifferent(
                            SmartFanConfigLst[j].SmartModeConfig,
                            pSmartFanConfigs[j].SmartModeConfig))
                    {
                        tSmartModeConfig = SmartFanConfigLst[j].SmartModeConfig;
                        rSmartModeConfig = pSmartFanConfigs[j].SmartModeConfig;
                        SyncSmartModeConfig(
                            ref tSmartModeConfig,
                            ref rSmartModeConfig);
                        tSmartModeConfig = null;
                        rSmartModeConfig = null;
                        #region ## Write Back ##
                        if (!bIsOK)
                        {
                            bIsOK = true;
                        }
                        #endregion
                    }
                }
                #endregion
            }
            catch
            {
                // Values copied before an exception stay in pSmartFanConfigs even though false is
                // returned.
                bIsOK = false;
            }

            return bIsOK;
        }
        /// <summary>
        /// Clears pSmartFanConfigs, fills it with one SmartFanConfig per child of the root and sets
        /// pProduct from the root's Product attribute, which is empty if the attribute is absent.
        /// Returns true only when at least one entry was read; a parse or deserialize error returns
        /// false and keeps any entries added so far.
        /// </summary>
        public bool ReadFile(
            string xmlFilePath,
            out string pProduct,
            ref List<SmartFanConfig> pSmartFanConfigs)
        {
            bool bIsOK = false;
            XDocument xDocSmartFanConfigs = null;

            pProduct = string.Empty;

            #region ## Check Parameters ##
            if (string.IsNullOrEmpty(xmlFilePath)
                || string.IsNullOrWhiteSpace(xmlFilePath))
            {
                return bIsOK;
            }
            if (!File.Exists(xmlFilePath))
            {
                return bIsOK;
            }
            if (pSmartFanConfigs == null)
            {
                return bIsOK;
            }
            if (pSmartFanConfigs.Count > 0)
            {
                pSmartFanConfigs.Clear();
            }
            #endregion

            try
            {
                #region ## Document Object ##
                xDocSmartFanConfigs = XDocument.Load(xmlFilePath);

                #region ## Product ##
                RetriveRootAttribute(
                    xDocSmartFanConfigs,
                    out pProduct);
                #endregion
                #endregion

                #region ## DeserializeObject ##
                // Each direct child of the root is deserialized, whatever its element name.
                foreach (XElement xSmartFanConfig
                                  in XElement.Load(xmlFilePath).Elements())
                {
                    SmartFanConfig smartFanConfig =
                        XmlGenerater.FromXElement<SmartFanConfig>(xSmartFanConfig);

                    pSmartFanConfigs.Add(smartFanConfig);
                }

                if (pSmartFanConfigs.Count > 0)
                {
                    bIsOK = true;
                }
                #endregion
            }
            catch
            {
                bIsOK = false;
            }

            return bIsOK;
        }
        #endregion

        #region ## Public Static Methods ##
        /// <summary>
        /// Combines the Personal special folder with SIV and Profiles; the directory is not created
        /// here.
        /// </summary>
        public static string GetExportPath()
        {
            return Path.Combine(
                        Environment.GetFolderPath(
                            Environment.SpecialFolder.Personal),
                        "SIV",
                        "Profiles");
        }
        /// <summary>
        /// Returns the Personal special folder alone, the base under which GetExportPath builds its
        /// SIV and Profiles path.
        /// </summary>
        public static string GetExportRootPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }
        #endregion

        #region ## Protected Methods ##
        /// <summary>
        /// Queries WMI for Win32_BaseBoard in root\CIMV2 and takes its Product property; when
        /// several objects are returned, the last one wins. A failed query leaves the built-in
        /// default string, while a null property becomes an empty string through Convert.ToString.
        /// </summary>
        protected void RetrieveProduct(out string pProduct)
        {
            ObjectQuery oquerySelectWmi = null;

            pProduct = "NORRANO";

            #region ## Execute WMI Query ##
            try
            {
                ManagementScope mgScope =
                    new ManagementScope(@"root\CIMV2");
                oquerySelectWmi =
                    new ObjectQuery("SELECT * FROM Win32_BaseBoard");
                ManagementObjectSearcher mgObjSearcher =
                    new ManagementObjectSearcher(mgScope, oquerySelectWmi);
                foreach (ManagementObject queryObj in mgObjSearcher.Get())
                {
                    pProduct = Convert.ToString(queryObj[@"Product"]);
                }
            }
            catch
            {
                pProduct = "NORRANO";
            }
            #endregion
        }
        /// <summary>
        /// Reads the root's Product attribute. A missing root or attribute throws inside the try
        /// and leaves pProduct empty, and a blank value also leaves it empty.
        /// </summary>
        protected void RetriveRootAttribute(
            XDocument xDocumentObject,
            out string pProduct)
        {
            string strProduct = null;

            pProduct = string.Empty;

            #region ## RetriveRootAttribute ##
            try
            {
                strProduct = string.Empty;
                strProduct = xDocumentObject
                                .Root
                                .Attribute(XML_ATTRIBUTE_PRODUCT)
                                .Value;
                #region ## Write Back ##
                if (!string.IsNullOrEmpty(strProduct)
                    && !string.IsNullOrWhiteSpace(strProduct))
                {
                    pProduct = strProduct;
                }
                #endregion
            }
            catch
            {
            }
            #endregion
        }
        /// <summary>
        /// Returns true as soon as a pair at the same position differs. Lists of different lengths
        /// return false, the same as equal lists, and two empty lists do too.
        /// </summary>
        protected bool CheckDifferent(
            SmartGuardianFanConfigCollection sourceData,
            SmartGuardianFanConfigCollection destinationData)
        {
            bool bIsOK = false;

            if (sourceData.Count != destinationData.Count)
            {
                return bIsOK;
            }

            for (int i = 0; i < sourceData.Count; i++)
            {
                bIsOK = CheckDifferent(sourceData[i], destinationData[i]);
                if (bIsOK)
                {
                    break;
                }
            }

            return bIsOK;
        }
        /// <summary>
        /// Returns true on the first field that differs. A null on either side counts as not
        /// different.
        /// </summary>
        protected bool CheckDifferent(
            SmartGuardianFanConfig sourceData,
            SmartGuardianFanConfig destinationData)
        {
            bool bIsOK = false;

            if (sourceData == null
                || destinationData == null)
            {
                return bIsOK;
            }

            bIsOK = (sourceData.TemperatureLimitValueOfFanOff !=
                        destinationData.TemperatureLimitValueOfFanOff);
            if (bIsOK)
            {
                return bIsOK;
            }
            bIsOK = (sourceData.TemperatureLimitValueOfFanStart !=
                        destinationData.TemperatureLimitValueOfFanStart);
            if (bIsOK)
            {
                return bIsOK;
            }
            bIsOK = (sourceData.TemperatureLimitValueOfFanFullSpeed !=
                        destinationData.TemperatureLimitValueOfFanFullSpeed);
            if (bIsOK)
            {
                return bIsOK;
            }
            bIsOK = (sourceData.StartPWM != destinationData.StartPWM);
            if (bIsOK)
            {
                return bIsOK;
            }
            bIsOK = (sourceData.Slope != destinationData.Slope);
            if (bIsOK)
            {
                return bIsOK;
            }
            bIsOK = (sourceData.DeltaTemperature != destinationData.DeltaTemperature);
            if (bIsOK)
            {
                return bIsOK;
            }
            bIsOK = (sourceData.TargetZoneBoundary != destinationData.TargetZoneBoundary);
            if (bIsOK)
            {
                return bIsOK;
            }
            bIsOK = (sourceData.FanSpeed != destinationData.FanSpeed);

            return bIsOK;
        }
        /// <summary>
        /// Copies the eight tuning fields from each source entry into the destination entry at the
        /// same position, keeping the destination objects themselves. Nothing is copied when either
        /// list is null or empty or when the lengths differ.
        /// </summary>
        protected void SyncSmartModeConfig(
            ref SmartGuardianFanConfigCollection sourceData,
            ref SmartGuardianFanConfigCollection destinationData)
        {
            int i = 0;

            #region ## Check parameters ##
            if (sourceData == null) { return; }
            if (sourceData.Count == 0) { return; }
            if (destinationData == null) { return; }
            if (destinationData.Count == 0) { return; }
            if (sourceData.Count != destinationData.Count) { return; }
            #endregion

            i = destinationData.Count;
            for (int j = 0; j < i; j++)
            {
                destinationData[j].TemperatureLimitValueOfFanOff = sourceData[j].TemperatureLimitValueOfFanOff;
                destinationData[j].TemperatureLimitValueOfFanStart = sourceData[j].TemperatureLimitValueOfFanStart;
                destinationData[j].TemperatureLimitValueOfFanFullSpeed = sourceData[j].TemperatureLimitValueOfFanFullSpeed;
                destinationData[j].StartPWM = sourceData[j].StartPWM;
                destinationData[j].Slope = sourceData[j].Slope;
                destinationData[j].DeltaTemperature = sourceData[j].DeltaTemperature;
                destinationData[j].TargetZoneBoundary = sourceData[j].TargetZoneBoundary;
                destinationData[j].FanSpeed = sourceData[j].FanSpeed;
            }
        }
        #endregion
    }

    /// <summary>
    /// Extracts the number from names of the form FanConfig followed by a number and .xml; prefix
    /// and extension match case-insensitively, and any other name gives -1.
    /// </summary>
    public static class FileNameIndexParser
    {
        private const string STR_PREFIX_FAN = "FanConfig";
        private const string STR_POSTFIX_EXTENSION = ".xml";
        public static int GetFanFileIndex(string fileName)
        {
            int intIndexNumber = -1;
            int intStrLength = 0;
            FileInfo fileInformation = null;
            #region ## Check Parameters ##
            if (string.IsNullOrEmpty(fileName) || string.IsNullOrWhiteSpace(fileName))
            {
                return intIndexNumber;
            }
            #endregion
            // FileInfo lets a full path be passed: only its file name part is checked and parsed.
            fileInformation = new FileInfo(fileName);
            #region ## Check Filename Extension ##
            if (string.Compare(
                    fileInformation.Extension,
                    STR_POSTFIX_EXTENSION,
                    true,
                    CultureInfo.InvariantCulture) != 0)
            {
                return intIndexNumber;
            }
            #endregion

            #region ## Check Prefix Name ##
            if (fileInformation.Name.IndexOf(
                    STR_PREFIX_FAN,
                    StringComparison.InvariantCultureIgnoreCase) != 0)
            {
                return intIndexNumber;
            }
            #endregion

            #region ## Compute Length ##
            // Gives the length of the part between prefix and extension. For FanConfig12.xml it is
            // 15 - 9 - 4 = 2, so Substring(9, 2) yields 12; FanConfig.xml gives 0 and returns -1.
            intStrLength =
                fileInformation.Name.Length -
                    STR_PREFIX_FAN.Length -
                    STR_POSTFIX_EXTENSION.Length;

            if (intStrLength == 0)
            {
                return intIndexNumber;
            }
            #endregion

            #region ## Transform ##
            try
            {
                // Convert.ToInt32 throws for text that is not a number, as in FanConfigA.xml; the
                // message is written to the console and -1 is returned.
                intIndexNumber = Convert.ToInt32(
                        fileInformation.Name.Substring(
                            STR_PREFIX_FAN.Length, intStrLength));
            }
            catch (Exception exp)
            {
                Console.WriteLine("Error: {0}", exp.Message);
            }
            #endregion

            return intIndexNumber;
        }
    }
}
