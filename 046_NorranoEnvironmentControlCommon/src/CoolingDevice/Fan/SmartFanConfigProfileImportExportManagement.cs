/*
 * Exports and imports lists of fan configurations as an XML file whose root carries the
 * motherboard product name read through WMI. WriteFile stores each configuration as one child
 * element, and the three-argument ReadFile parses such a file back into a list. The four-argument
 * ReadFile builds on it to merge file values into configurations the caller already holds,
 * optionally only when the file's product matches the current board. The CheckDifferent overloads
 * decide which entries need copying, and SyncSmartModeConfig copies smart-mode entries field by
 * field.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Management;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    public class SmartFanConfigProfileImportExportManagement
    {
        #region Constants
        protected const string XML_ELEMENT_ROOT = "SmartFanConfigs";
        protected const string XML_ATTRIBUTE_PRODUCT = "Product";
        #endregion

        public SmartFanConfigProfileImportExportManagement()
        {
        }

        /// <summary>
        /// Any existing file is replaced only after the new content was saved to a temporary file. If
        /// building or saving fails, the old file stays and the exception reaches the caller.
        /// </summary>
        public void WriteFile(string xmlFilePath, List<SmartFanConfig> newSmartFanConfigs)
        {
            string product = string.Empty;
            XElement rootElement = null;

            // Empty, whitespace or null paths and null or empty lists return without writing and
            // without an exception.
            if (string.IsNullOrEmpty(xmlFilePath) || string.IsNullOrWhiteSpace(xmlFilePath))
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
                this.RetrieveProduct(out product);

                // The product attribute falls back to NORRANO when WMI cannot be queried.
                rootElement = new XElement(XML_ELEMENT_ROOT, new XAttribute(XML_ATTRIBUTE_PRODUCT, product));

                XElement xElement;
                // Each configuration becomes one child of the root in list order, the same order
                // in which ReadFile restores them.
                foreach (SmartFanConfig profile in newSmartFanConfigs)
                {
                    xElement = Norrano.Xml.XmlGenerater.ToXElement<SmartFanConfig>(profile);

                    rootElement.Add(xElement);
                }

                // The temporary file sits beside the target with .tmp appended, so profiles.xml is
                // staged as profiles.xml.tmp.
                string tempPath = xmlFilePath + ".tmp";
                rootElement.Save(tempPath);
                if (File.Exists(xmlFilePath))
                {
                    File.Delete(xmlFilePath);
                }
                File.Move(tempPath, xmlFilePath);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Merges the file into pSmartFanConfigs in place and returns true only when at least one
        /// value changed. The caller's list must be non-empty. A missing or unreadable file, a file
        /// with no entries, or a product mismatch returns false and changes nothing.
        /// </summary>
        public bool ReadFile(string xmlFilePath, bool bCompareAttribute, ref List<SmartFanConfig> pSmartFanConfigs)
        {
            bool bResult = false;
            bool bExistChange = false;
            string product = string.Empty;
            string rootProduct = string.Empty;
            List<SmartFanConfig> smartFanConfigs = null;
            int modeCountForRef = 0;
            SmartGuardianFanConfigCollection src1 = null;
            SmartGuardianFanConfigCollection src2 = null;

            if (string.IsNullOrEmpty(xmlFilePath) || string.IsNullOrWhiteSpace(xmlFilePath))
            {
                return bExistChange;
            }
            if (pSmartFanConfigs == null)
            {
                return bExistChange;
            }
            if (pSmartFanConfigs.Count == 0)
            {
                return bExistChange;
            }
            
            try
            {
                smartFanConfigs = new List<SmartFanConfig>();
                
                bResult = this.ReadFile(xmlFilePath, out rootProduct, ref smartFanConfigs);

                if (bResult == false)
                {
                    return bExistChange;
                }
                if (smartFanConfigs.Count == 0)
                {
                    return bExistChange;
                }

                if (bCompareAttribute)
                {
                    this.RetrieveProduct(out product);

                    // RetrieveProduct falls back to a fixed name, so this check rejects only a
                    // blank product returned by WMI. The comparison with the file's product
                    // ignores case.
                    if (string.IsNullOrEmpty(product) || string.IsNullOrWhiteSpace(product))
                    {
                        return bExistChange;
                    }
                    if (string.Compare(product, rootProduct, true) != 0)
                    {
                        return bExistChange;
                    }
                }

                // Only the first min(count) entries are merged. For example, three held
                // configurations and two in the file update only the first two.
                if (pSmartFanConfigs.Count > smartFanConfigs.Count)
                {
                    modeCountForRef = smartFanConfigs.Count;
                }
                else
                {
                    modeCountForRef = pSmartFanConfigs.Count;
                }

                for (int i = 0; i < modeCountForRef; i++)
                {
                    if (pSmartFanConfigs[i].Mode != smartFanConfigs[i].Mode)
                    {
                        pSmartFanConfigs[i].Mode = smartFanConfigs[i].Mode;

                        if (bExistChange == false)
                        {
                            bExistChange = true;
                        }
                    }
                    // The fixed-mode curve is copied field by field into the caller's existing
                    // object, so references the caller holds see the new values.
                    if (this.CheckDifferent(pSmartFanConfigs[i].FixedModeConfig, smartFanConfigs[i].FixedModeConfig))
                    {
                        pSmartFanConfigs[i].FixedModeConfig.TemperatureLimitValueOfFanOff = smartFanConfigs[i].FixedModeConfig.TemperatureLimitValueOfFanOff;
                        pSmartFanConfigs[i].FixedModeConfig.TemperatureLimitValueOfFanStart = smartFanConfigs[i].FixedModeConfig.TemperatureLimitValueOfFanStart;
                        pSmartFanConfigs[i].FixedModeConfig.TemperatureLimitValueOfFanFullSpeed = smartFanConfigs[i].FixedModeConfig.TemperatureLimitValueOfFanFullSpeed;
                        pSmartFanConfigs[i].FixedModeConfig.StartPWM = smartFanConfigs[i].FixedModeConfig.StartPWM;
                        pSmartFanConfigs[i].FixedModeConfig.Slope = smartFanConfigs[i].FixedModeConfig.Slope;
                        pSmartFanConfigs[i].FixedModeConfig.DeltaTemperature = smartFanConfigs[i].FixedModeConfig.DeltaTemperature;
                        pSmartFanConfigs[i].FixedModeConfig.TargetZoneBoundary = smartFanConfigs[i].FixedModeConfig.TargetZoneBoundary;
                        pSmartFanConfigs[i].FixedModeConfig.FanSpeed = smartFanConfigs[i].FixedModeConfig.FanSpeed;

                        if (bExistChange == false)
                        {
                            bExistChange = true;
                        }
                    }
                    
                    // CheckDifferent returns false when the two lists differ in length, so
                    // smart-mode lists of different sizes are left as they are.
                    if (this.CheckDifferent(smartFanConfigs[i].SmartModeConfig, pSmartFanConfigs[i].SmartModeConfig))
                    {
                        src1 = smartFanConfigs[i].SmartModeConfig;
                        src2 = pSmartFanConfigs[i].SmartModeConfig;

                        this.SyncSmartModeConfig(ref src1, ref src2);
                        
                        src1 = null;
                        src2 = null;

                        if (bExistChange == false)
                        {
                            bExistChange = true;
                        }
                    }
                }
            }
            catch
            {
                // Any exception reports no change, but entries already updated before it stay
                // updated.
                bExistChange = false;
            }

            return bExistChange;
        }

        /// <summary>
        /// Fills pSmartFanConfigs with one configuration per child element of the root and returns
        /// true if at least one was read. The list is cleared once the path is known to exist, so a
        /// later failure can leave it empty or partly filled. pProduct is empty when the root has
        /// no non-blank Product attribute.
        /// </summary>
        public bool ReadFile(string xmlFilePath, out string pProduct, ref List<SmartFanConfig> pSmartFanConfigs)
        {
            bool bResult = false;
            XDocument xDocument = null;
            XElement rootElement = null;

            pProduct = string.Empty;

            if (string.IsNullOrEmpty(xmlFilePath) || string.IsNullOrWhiteSpace(xmlFilePath))
            {
                return bResult;
            }
            if (File.Exists(xmlFilePath) == false)
            {
                return bResult;
            }
            if (pSmartFanConfigs == null)
            {
                return bResult;
            }
            if (pSmartFanConfigs.Count > 0)
            {
                pSmartFanConfigs.Clear();
            }
            
            try 
            {
                // With DTD processing prohibited and no resolver set, the reader fetches no
                // external entities or documents.
                XmlReaderSettings readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };

                using (XmlReader reader = XmlReader.Create(xmlFilePath, readerSettings))
                {
                    xDocument = XDocument.Load(reader);
                }
                // The file is opened twice: the first load supplies the root attribute and the
                // second supplies the elements to deserialize.
                this.RetriveRootAttribute(xDocument, out pProduct);
                using (XmlReader reader = XmlReader.Create(xmlFilePath, readerSettings))
                {
                    rootElement = XElement.Load(reader);
                }
                
                SmartFanConfig fanConfig;

                foreach (XElement xEle in rootElement.Elements())
                {
                    fanConfig = Norrano.Xml.XmlGenerater.FromXElement<SmartFanConfig>(xEle);

                    pSmartFanConfigs.Add(fanConfig);
                }

                bResult = (pSmartFanConfigs.Count > 0);
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Combines the user's Documents folder with SIV\Profiles; the directory is not created
        /// here.
        /// </summary>
        public static string GetExportPath()
        {
            string filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "SIV", "Profiles");

            return filePath;
        }

        public static string GetExportRootPath()
        {
            string filePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            return filePath;
        }

        #region Private Methods
        /// <summary>
        /// Reads the Product property of Win32_BaseBoard. When several boards are returned the last
        /// one wins, and when the query fails or returns none the default name stays.
        /// </summary>
        protected void RetrieveProduct(out string pProduct)
        {
            ManagementScope mScope = null;
            ObjectQuery objQuery = null;
            ManagementObjectSearcher mObjSearcher = null;
            ManagementObjectCollection wmiObjCollection = null;

            pProduct = "NORRANO";

            try 
            {
                mScope = new ManagementScope(@"root\CIMV2");
                objQuery = new ObjectQuery("SELECT * FROM Win32_BaseBoard");
                mObjSearcher = new ManagementObjectSearcher(mScope, objQuery);
                wmiObjCollection = mObjSearcher.Get();

                foreach (ManagementObject wmiObj in wmiObjCollection)
                {
                    pProduct = Convert.ToString(wmiObj[XML_ATTRIBUTE_PRODUCT]);
                }
            }
            catch
            {
                pProduct = "NORRANO";
            }
        }

        /// <summary>
        /// A missing root or a missing Product attribute throws inside the try and leaves pProduct
        /// empty, and so does a blank value.
        /// </summary>
        protected void RetriveRootAttribute(XDocument xDocumentObject, out string pProduct)
        {
            string product = null;
            pProduct = string.Empty;
            
            try 
            {
                product = string.Empty;

                product = xDocumentObject.Root.Attribute(XML_ATTRIBUTE_PRODUCT).Value;

                if (!string.IsNullOrEmpty(product) && !string.IsNullOrWhiteSpace(product))
                {
                    pProduct = product;
                }
            }
            catch
            {
                // do nothing.
            }
        }

        /// <summary>
        /// Compares two lists entry by entry and stops at the first differing pair. Lists of
        /// different lengths, and two empty lists, count as not different.
        /// </summary>
        protected bool CheckDifferent(SmartGuardianFanConfigCollection sourceData, SmartGuardianFanConfigCollection destinationData)
        {
            bool bDifferent = false;

            if (sourceData.Count != destinationData.Count)
            {
                return bDifferent;
            }

            for (int i = 0; i < sourceData.Count; i++)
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
        /// Null entries are treated as not different.
        /// </summary>
        protected bool CheckDifferent(SmartGuardianFanConfig sourceData, SmartGuardianFanConfig destinationData)
        {
            bool bDifferent = false;

            if (sourceData == null || destinationData == null)
            {
                return bDifferent;
            }

            // Fields are checked in a fixed order and the first difference returns true. FanSpeed
            // is included here, unlike in the profile creator's CheckSameFanConfig.
            bDifferent = (sourceData.TemperatureLimitValueOfFanOff != destinationData.TemperatureLimitValueOfFanOff);

            if (bDifferent)
            {
                return bDifferent;
            }

            bDifferent = (sourceData.TemperatureLimitValueOfFanStart != destinationData.TemperatureLimitValueOfFanStart);

            if (bDifferent)
            {
                return bDifferent;
            }

            bDifferent = (sourceData.TemperatureLimitValueOfFanFullSpeed != destinationData.TemperatureLimitValueOfFanFullSpeed);

            if (bDifferent)
            {
                return bDifferent;
            }
            bDifferent = (sourceData.StartPWM != destinationData.StartPWM);

            if (bDifferent)
            {
                return bDifferent;
            }

            bDifferent = (sourceData.Slope != destinationData.Slope);

            if (bDifferent)
            {
                return bDifferent;
            }

            bDifferent = (sourceData.DeltaTemperature != destinationData.DeltaTemperature);

            if (bDifferent)
            {
                return bDifferent;
            }
            bDifferent = (sourceData.TargetZoneBoundary != destinationData.TargetZoneBoundary);

            if (bDifferent)
            {
                return bDifferent;
            }
            bDifferent = (sourceData.FanSpeed != destinationData.FanSpeed);

            return bDifferent;
        }

        /// <summary>
        /// Copies every curve field, FanSpeed included, from each source entry into the destination
        /// entry at the same index, so the destination objects are updated rather than replaced.
        /// Null or empty lists, or lists of different lengths, leave the destination untouched.
        /// </summary>
        protected void SyncSmartModeConfig(ref SmartGuardianFanConfigCollection sourceData, ref SmartGuardianFanConfigCollection destinationData)
        {
            int smartConfigsCount = 0;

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

            smartConfigsCount = destinationData.Count;

            for (int i = 0; i < smartConfigsCount; i++)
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
        }

        #endregion
    }
}
