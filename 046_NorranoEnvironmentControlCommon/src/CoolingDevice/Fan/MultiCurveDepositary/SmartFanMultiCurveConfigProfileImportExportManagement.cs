/*
 * Saves and loads lists of multi-curve fan configs as XML files whose root element records the
 * board's product name, read from WMI. WriteFile serializes each config as a child of the root and
 * swaps the result into place through a temporary file. The three-argument ReadFile parses a file
 * into a fresh list plus its product attribute. The merging ReadFile overloads build on it: they
 * can require the file's product to match the current board, then copy the file's mode, fixed and
 * smart settings into the caller's configs header by header. The static helpers return paths under
 * the user's Documents folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Xml.Linq;
using System.Xml.XPath;
using System.IO;

using System.Management;

using Norrano.Xml;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan.MultiCurveDepositary
{
    public class SmartFanMultiCurveConfigProfileImportExportManagement
    {
        #region XML Document Element and Attribute Definition
        protected const string XML_ELEMENT_ROOT = "SmartFanConfigs";
        /// <summary>
        /// The same name is both the root attribute in the XML and the Win32_BaseBoard property
        /// queried in RetrieveProduct.
        /// </summary>
        protected const string XML_ATTRIBUTE_PRODUCT = "Product";
        #endregion




        public SmartFanMultiCurveConfigProfileImportExportManagement()
        {
        }

        /// <summary>
        /// Returns without writing when the path is blank or the list is null or empty.
        /// Serialization and file errors reach the caller through the rethrow, while the product
        /// lookup itself never throws.
        /// </summary>
        public void WriteFile(string xmlFilePath, List<SmartFanMultiCurveConfig> newSmartFanConfigs)
        {
            string strPropduct = string.Empty;

            XElement newDocument = null;

            #region Condition Checking
            if ((string.IsNullOrEmpty(xmlFilePath) || string.IsNullOrWhiteSpace(xmlFilePath)))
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
                RetrieveProduct(out strPropduct);

                // The root carries the current board's product so that a later ReadFile with
                // bCompareAttribute can reject profiles saved on other hardware.
                newDocument = new XElement(XML_ELEMENT_ROOT, new XAttribute(XML_ATTRIBUTE_PRODUCT, strPropduct));

                foreach (SmartFanMultiCurveConfig newSmartFanConfig in newSmartFanConfigs)
                {
                    XElement newSmartFanConfigElement = XmlGenerater.ToXElement<SmartFanMultiCurveConfig>(newSmartFanConfig);

                    newDocument.Add(newSmartFanConfigElement);
                }

                #region Despose Repeat Profile
                // Any existing file is deleted only after the new profile was saved to a
                // temporary file, which then takes its place.
                string tempPath = xmlFilePath + ".tmp";
                // The temporary file sits beside the target with a ".tmp" suffix, so if Save
                // throws the existing profile is left untouched.
                newDocument.Save(tempPath);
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
        /// Treats every header as unable to stop its fan by passing a list of false flags, one per
        /// config. As a result, any nonzero fan-off temperature in the file's smart settings is
        /// reset to 0 when merged.
        /// </summary>
        public bool ReadFile(string xmlFilePath, bool bCompareAttribute, ref List<SmartFanMultiCurveConfig> pSmartFanConfigs, out bool pbSameAttribute)
        {
            int headerCount = 0;
            List<bool> bSupportFanStopList = null;

            headerCount = pSmartFanConfigs.Count;
            bSupportFanStopList = new List<bool>();
            for (int index = 0; index < headerCount; index++)
            {
                bSupportFanStopList.Add(false);
            }

            return ReadFile(xmlFilePath, bCompareAttribute, bSupportFanStopList, ref pSmartFanConfigs, out pbSameAttribute);
        }

        /// <summary>
        /// Merges a saved profile into pSmartFanConfigs in place and returns true only if at least
        /// one value was copied. pbSameAttribute ends false only when a comparison was requested
        /// and did not succeed.
        /// </summary>
        public bool ReadFile(string xmlFilePath, bool bCompareAttribute, List<bool> bSupportFanStopHeaderList, ref List<SmartFanMultiCurveConfig> pSmartFanConfigs, out bool pbSameAttribute)
        {
            bool bHasChanged = false;
            string strCurrentAttribute = string.Empty;
            string strFileAttribute = string.Empty;


            List<SmartFanMultiCurveConfig> fileSmartFanConfigs = null;

            int compareCount = 0;

            #region Condition Checking
            // Set before any early return so the out value is defined on every path.
            pbSameAttribute = (bCompareAttribute ? false : true);

            if ((string.IsNullOrEmpty(xmlFilePath) || string.IsNullOrWhiteSpace(xmlFilePath)))
            {
                return bHasChanged;
            }

            if (pSmartFanConfigs == null)
            {
                return bHasChanged;
            }

            if (pSmartFanConfigs.Count == 0)
            {
                return bHasChanged;
            }

            // One fan-stop flag is needed per config, otherwise nothing is merged.
            if (bSupportFanStopHeaderList.Count != pSmartFanConfigs.Count)
            {
                return bHasChanged;
            }
            #endregion

            try
            {
                fileSmartFanConfigs = new List<SmartFanMultiCurveConfig>();

                // Loads into a separate list so the caller's objects are only touched field by
                // field below.
                if (!ReadFile(xmlFilePath, out strFileAttribute, ref fileSmartFanConfigs))
                {
                    return bHasChanged;
                }

                if (fileSmartFanConfigs.Count == 0)
                {
                    return bHasChanged;
                }


                if (bCompareAttribute)
                {
                    pbSameAttribute = false;

                    RetrieveProduct(out strCurrentAttribute);

                    if ((string.IsNullOrEmpty(strCurrentAttribute) || string.IsNullOrWhiteSpace(strCurrentAttribute)))
                    {
                        return bHasChanged;
                    }

                    // Case-insensitive invariant comparison, so "ABC" in the file matches "abc"
                    // from WMI. An empty product from WMI has already returned false above.
                    if (string.Compare(strCurrentAttribute, strFileAttribute, true, System.Globalization.CultureInfo.InvariantCulture) != 0)
                    {
                        return bHasChanged;
                    }

                    pbSameAttribute = true;
                }


                // Only the overlapping prefix is merged. For example, with 4 headers and 2 configs
                // in the file, headers 0 and 1 are updated and headers 2 and 3 are left as they
                // are.
                if (pSmartFanConfigs.Count > fileSmartFanConfigs.Count)
                {
                    compareCount = fileSmartFanConfigs.Count;
                }
                else
                {
                    compareCount = pSmartFanConfigs.Count;
                }


                for (int headerIndex = 0; headerIndex < compareCount; headerIndex++)
                {
                    // The test uses the caller's current mode, so a header in TachometerMode keeps
                    // all its settings whatever the file holds.
                    if (pSmartFanConfigs[headerIndex].Mode != FanConfigMode.TachometerMode)
                    {
                        if (pSmartFanConfigs[headerIndex].Mode != fileSmartFanConfigs[headerIndex].Mode)
                        {
                            pSmartFanConfigs[headerIndex].Mode = fileSmartFanConfigs[headerIndex].Mode;

                            if (!bHasChanged)
                            {
                                bHasChanged = true;
                            }
                        }

                        if (!pSmartFanConfigs[headerIndex].FixedModeConfig.Equals(fileSmartFanConfigs[headerIndex].FixedModeConfig))
                        {
                            // Cloned so the caller's config does not share an object with the
                            // discarded file list.
                            pSmartFanConfigs[headerIndex].FixedModeConfig = (SmartFanControlConfig)fileSmartFanConfigs[headerIndex].FixedModeConfig.Clone();

                            if (!bHasChanged)
                            {
                                bHasChanged = true;
                            }
                        }

                        // For a header without fan-stop support, a nonzero fan-off limit in the
                        // file is copied and then forced to 0. For example, a file value of 40
                        // becomes 0. This branch always reports a change, even when the result
                        // equals what the caller had.
                        if ((headerIndex < bSupportFanStopHeaderList.Count) && (!bSupportFanStopHeaderList[headerIndex]) && (fileSmartFanConfigs[headerIndex].SmartModeConfig.FanConfig.TemperatureLimitValueOfFanOff != 0))
                        {
                            pSmartFanConfigs[headerIndex].SmartModeConfig = (SmartFanControlConfig)fileSmartFanConfigs[headerIndex].SmartModeConfig.Clone();
                            pSmartFanConfigs[headerIndex].SmartModeConfig.FanConfig.TemperatureLimitValueOfFanOff = 0;

                            if (!bHasChanged)
                            {
                                bHasChanged = true;
                            }
                        }
                        else
                        {
                            // In all other cases the smart settings are copied only when they
                            // differ.
                            if (!pSmartFanConfigs[headerIndex].SmartModeConfig.Equals(fileSmartFanConfigs[headerIndex].SmartModeConfig))
                            {
                                pSmartFanConfigs[headerIndex].SmartModeConfig = (SmartFanControlConfig)fileSmartFanConfigs[headerIndex].SmartModeConfig.Clone();

                                if (!bHasChanged)
                                {
                                    bHasChanged = true;
                                }
                            }
                        }
                    }
                }

            }
            catch
            {
                // Any exception turns the result into false, but headers already updated before
                // the failure keep their new values.
                bHasChanged = false;
            }

            return bHasChanged;
        }
        /// <summary>
        /// Replaces the contents of pSmartFanConfigs with the configs in the file and returns true
        /// only if at least one was parsed. pProduct stays empty when the root has no usable
        /// Product attribute.
        /// </summary>
        public bool ReadFile(string xmlFilePath, out string pProduct, ref List<SmartFanMultiCurveConfig> pSmartFanConfigs)
        {
            bool bExecuted = false;

            XDocument xDocumentSave = null;
            

            pProduct = string.Empty;


            #region Condition Checking
            if ((string.IsNullOrEmpty(xmlFilePath) || string.IsNullOrWhiteSpace(xmlFilePath)))
            {
                return bExecuted;
            }

            if (!File.Exists(xmlFilePath))
            {
                return bExecuted;
            }
            
            if (pSmartFanConfigs == null)
            {
                return bExecuted;
            }

            if (pSmartFanConfigs.Count > 0)
            {
                pSmartFanConfigs.Clear();
            }
            #endregion


            try
            {
                // The file is parsed twice: as a document for the root attribute and as an element
                // for its children.
                xDocumentSave = XDocument.Load(xmlFilePath);

                RetriveRootAttribute(xDocumentSave, out pProduct);

                XElement xsfd = XElement.Load(xmlFilePath);

                // Each direct child of the root is deserialized in document order, whatever its
                // element name.
                foreach (XElement xeSmartFanConfig in xsfd.Elements())
                {
                    SmartFanMultiCurveConfig newSmartFanConfig = XmlGenerater.FromXElement<SmartFanMultiCurveConfig>(xeSmartFanConfig);
                    pSmartFanConfigs.Add(newSmartFanConfig);
                }

                // A root with no children counts as a failed read.
                if (pSmartFanConfigs.Count > 0)
                {
                    bExecuted = true;
                }
            }
            catch
            {
                bExecuted = false;
            }
            
            return bExecuted;
        }


        public static string GetExportPath()
        {
            // Gives the Documents folder combined with "SIV" and "Profiles"; the path is only
            // built, not created.
            return Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.Personal), "SIV", "Profiles");
        }
        public static string GetExportRootPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }



        #region Supporting Function
        /// <summary>
        /// Falls back to "NORRANO" if the WMI query fails or returns no rows. With several
        /// baseboard rows, the last one's Product value wins.
        /// </summary>
        protected void RetrieveProduct(out string pProduct)
        {
            ObjectQuery wmiQ;
            pProduct = "NORRANO";

            try
            {
                ManagementScope oMs = new ManagementScope("root\\CIMV2");
                wmiQ = new ObjectQuery("SELECT * FROM Win32_BaseBoard");
                ManagementObjectSearcher wmiOs = new ManagementObjectSearcher(oMs, wmiQ);

                foreach (ManagementObject managementObject in wmiOs.Get())
                {
                    // Convert.ToString turns a null property into an empty string. ReadFile treats
                    // an empty product as a failed comparison.
                    pProduct = Convert.ToString(managementObject[XML_ATTRIBUTE_PRODUCT]);
                }
            }
            catch
            {
                pProduct = "NORRANO";
            }
        }
        /// <summary>
        /// A missing root or missing attribute throws inside the try and is swallowed, leaving
        /// pProduct empty.
        /// </summary>
        protected void RetriveRootAttribute(XDocument xDocumentObject, out string pProduct)
        {
            string value = string.Empty;

            pProduct = string.Empty;

            try
            {
                value = xDocumentObject.Root.Attribute(XML_ATTRIBUTE_PRODUCT).Value;

                // A whitespace-only attribute is treated the same as a missing one.
                if (!string.IsNullOrEmpty(value) && !string.IsNullOrWhiteSpace(value))
                {
                    pProduct = value;
                }
            }
            catch 
            { 
            }
        }
        #endregion
    }

}
