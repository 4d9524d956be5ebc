/*
 * Stores overclock tuning settings as an XML tree and reads them back. Each tree is tagged with
 * the processor it was made on, so a later read can tell whether it fits the current machine.
 * Writers get the current vendor and signature from ProcessorInterpretor. They build a root
 * carrying ProfileIndex, CpuVendor and either CpuSignature or CpuCodeName plus CpuSocket, then
 * append one child element per OverclockProfileData. On the reading side, CheckRootAttribute
 * compares a loaded document's root with the current processor and picks a name-based or
 * signature-based rule from the attributes present, while the UpdateOutput methods sort children
 * back into category lists by Type.
 */
#region using directives

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;

using Norrano.Processor;
using Norrano.Processor.Intel;
using Norrano.Processor.Amd;
using Norrano.Xml;

#endregion

namespace Norrano.VeldeNo.Common.Profiles
{
    /// <summary>
    /// Abstract base that holds the shared XML layout and processor matching; concrete subclasses
    /// implement the Read, Write and DeleteFile members that do the actual storage.
    /// </summary>
    internal abstract class OverclockProfileDataAccessBase
    {
        /// <summary>
        /// Root element and root attribute names. Writing and reading both go through these
        /// constants, so renaming one changes which stored documents the readers recognise.
        /// </summary>
        protected const string XML_ELEMENT_ROOT = "OverclockProfileDatas";
        protected const string XML_ATTRIBUTE_PROFILE_INDEX = "ProfileIndex";
        protected const string XML_ATTRIBUTE_PROCESSOR_VENDOR = "CpuVendor";
        protected const string XML_ATTRIBUTE_PROCESSOR_CODENAME = "CpuCodeName";
        protected const string XML_ATTRIBUTE_PROCESSOR_SOCKET = "CpuSocket";
        /// <summary>
        /// Written only by the signature-style root, where it takes the place of CpuCodeName and
        /// CpuSocket.
        /// </summary>
        protected const string XML_ATTRIBUTE_PROCESSOR_SIGNATURE = "CpuSignature";

        /// <summary>
        /// Returns false unless a subclass overrides it.
        /// </summary>
        public virtual bool Exists { get { return false; } }

        /// <summary>
        /// The Read overloads differ in which category lists they fill: four lists, five with power
        /// limit, six with uncore, or one combined list. The lists are passed by ref, so an
        /// implementation may replace a list as well as add to it; the UpdateOutput helpers below
        /// only add.
        /// </summary>
        public abstract void Read(ref List<OverclockProfileData> pCoresDatas, ref List<OverclockProfileData> pFrequencyDatas, ref List<OverclockProfileData> pGraphicDatas, ref List<OverclockProfileData> pVoltageDatas);
        public abstract void Read(ref List<OverclockProfileData> pCoresDatas, ref List<OverclockProfileData> pFrequencyDatas, ref List<OverclockProfileData> pGraphicDatas, ref List<OverclockProfileData> pVoltageDatas, ref List<OverclockProfileData> pPowerLimitDatas);
        public abstract void Read(ref List<OverclockProfileData> pCoresDatas, ref List<OverclockProfileData> pFrequencyDatas, ref List<OverclockProfileData> pGraphicDatas, ref List<OverclockProfileData> pVoltageDatas, ref List<OverclockProfileData> pPowerLimitDatas, ref List<OverclockProfileData> pUncoreDatas);
        public abstract void Read(ref List<OverclockProfileData> pAllDatas);
        /// <summary>
        /// These overloads also hand back pbCompatibleProfile, and take bIgnoreCompatibleCheck,
        /// whose effect is left to the implementation.
        /// </summary>
        public abstract void Read(ref List<OverclockProfileData> pCoresDatas, ref List<OverclockProfileData> pFrequencyDatas, ref List<OverclockProfileData> pGraphicDatas, ref List<OverclockProfileData> pVoltageDatas, bool bIgnoreCompatibleCheck, out bool pbCompatibleProfile);
        public abstract void Read(ref List<OverclockProfileData> pCoresDatas, ref List<OverclockProfileData> pFrequencyDatas, ref List<OverclockProfileData> pGraphicDatas, ref List<OverclockProfileData> pVoltageDatas, ref List<OverclockProfileData> pPowerLimitDatas, bool bIgnoreCompatibleCheck, out bool pbCompatibleProfile);
        public abstract void Read(ref List<OverclockProfileData> pCoresDatas, ref List<OverclockProfileData> pFrequencyDatas, ref List<OverclockProfileData> pGraphicDatas, ref List<OverclockProfileData> pVoltageDatas, ref List<OverclockProfileData> pPowerLimitDatas, ref List<OverclockProfileData> pUncoreDatas, bool bIgnoreCompatibleCheck, out bool pbCompatibleProfile);
        public abstract void Read(ref List<OverclockProfileData> pCoresDatas, ref List<OverclockProfileData> pFrequencyDatas, ref List<OverclockProfileData> pGraphicDatas, ref List<OverclockProfileData> pVoltageDatas, out bool pbCompatibleProfile);
        public abstract void Read(ref List<OverclockProfileData> pCoresDatas, ref List<OverclockProfileData> pFrequencyDatas, ref List<OverclockProfileData> pGraphicDatas, ref List<OverclockProfileData> pVoltageDatas, ref List<OverclockProfileData> pPowerLimitDatas, out bool pbCompatibleProfile);
        public abstract void Read(ref List<OverclockProfileData> pCoresDatas, ref List<OverclockProfileData> pFrequencyDatas, ref List<OverclockProfileData> pGraphicDatas, ref List<OverclockProfileData> pVoltageDatas, ref List<OverclockProfileData> pPowerLimitDatas, ref List<OverclockProfileData> pUncoreDatas, out bool pbCompatibleProfile);
        public abstract void Read(ref List<OverclockProfileData> pAllDatas, out bool pbCompatibleProfile);

        /// <summary>
        /// The Write overloads mirror the Read groups; profileIndex reaches the ProfileIndex root
        /// attribute when an implementation builds its tree with the GenerateXml helpers below.
        /// </summary>
        public abstract void Write(int profileIndex, ref List<OverclockProfileData> coresDatas, ref List<OverclockProfileData> frequencyDatas, ref List<OverclockProfileData> graphicDatas, ref List<OverclockProfileData> voltageDatas);
        public abstract void Write(int profileIndex, ref List<OverclockProfileData> coresDatas, ref List<OverclockProfileData> frequencyDatas, ref List<OverclockProfileData> graphicDatas, ref List<OverclockProfileData> voltageDatas, ref List<OverclockProfileData> powerLimitDatas);
        public abstract void Write(int profileIndex, ref List<OverclockProfileData> coresDatas, ref List<OverclockProfileData> frequencyDatas, ref List<OverclockProfileData> graphicDatas, ref List<OverclockProfileData> voltageDatas, ref List<OverclockProfileData> powerLimitDatas, ref List<OverclockProfileData> uncoreDatas);
        public abstract void Write(int profileIndex, ref List<OverclockProfileData> allDatas);

        public abstract void DeleteFile();

        /// <summary>
        /// Decides whether a loaded document was made for the current processor, returning false
        /// for a null document. If the root has both a non-blank CpuCodeName and a non-blank
        /// CpuSocket, the name-based overload decides. Otherwise the signature is read and the
        /// signature-based overload decides, so a root with neither form of attributes ends up
        /// false because its signature stays 0.
        /// </summary>
        protected bool CheckRootAttribute(XDocument xDocumentObject)
        {
            bool bCompatibleProfile = false;
            int profileIndex = 0;
            string processorVendor = string.Empty;
            string processorCodename = string.Empty;
            string processorSocket = string.Empty;
            uint processorSignature = 0;

            if (xDocumentObject == null) return bCompatibleProfile;

            // The profile index is read here but not used by this method.
            this.RetriveRootAttribute(xDocumentObject, out profileIndex, out processorVendor, out processorCodename, out processorSocket);
            // A code name of "   " counts as missing under the whitespace test and sends the
            // document to the signature branch.
            if (!string.IsNullOrEmpty(processorCodename) && !string.IsNullOrWhiteSpace(processorCodename) && !string.IsNullOrEmpty(processorSocket) && !string.IsNullOrWhiteSpace(processorSocket))
            {
                bCompatibleProfile = this.CheckRootAttribute(processorVendor, processorCodename, processorSocket);
            }
            else
            {
                // The root is read a second time for the signature form. A document written by
                // GenerateXmlInitialContent4CpuSignature has no code name or socket, so it always
                // reaches this branch.
                this.RetriveRootAttribute(xDocumentObject, out profileIndex, out processorVendor, out processorSignature);
                bCompatibleProfile = this.CheckRootAttribute(processorVendor, processorSignature);
            }

            return bCompatibleProfile;
        }
 
        /// <summary>
        /// Dispatches on bCpuSignature: true gives a root carrying CpuSignature, false a root
        /// carrying CpuCodeName and CpuSocket derived from the signature. Every caller in this
        /// class passes true.
        /// </summary>
        protected void GenerateXmlInitialContent(int profileIndex, ProcessorVendors processorVendor, uint processorSignature, bool bCpuSignature, out XElement pNewRootXElement)
        {
            pNewRootXElement = null;
            if (bCpuSignature)
            {
                this.GenerateXmlInitialContent4CpuSignature(profileIndex, processorVendor, processorSignature, out pNewRootXElement);
            }
            else
            {
                this.GenerateXmlInitialContent(profileIndex, processorVendor, processorSignature, out pNewRootXElement);
            }
        }

        /// <summary>
        /// Builds the name-style root. The vendor's parser turns the signature into a code name and
        /// socket, and their enum names become the attribute text. For a vendor other than Intel or
        /// AMD both stay empty strings, and CheckRootAttribute(XDocument) would then treat the
        /// document as signature-style with no signature, which gives false.
        /// </summary>
        protected void GenerateXmlInitialContent(int profileIndex, ProcessorVendors processorVendor, uint processorSignature, out XElement pNewRootXElement)
        {
            string processorCodename = string.Empty;
            string processorSocketType = string.Empty;

            IntelCodeNames intelCodeName = 0;
            IntelSocketTypes intelSocketType = 0;
            AmdCodeNames amdCodeName = 0;
            AmdSocketTypes amdSocketType = 0;

            pNewRootXElement = null;
            try
            {
                switch (processorVendor)
                {
                    // Both parts are written, but CheckRootAttribute(string, string, string)
                    // compares only the code name for Intel and only the socket for AMD.
                    case ProcessorVendors.Intel:
                        {
                            IntelCPUParser.ToCodeName(processorSignature, out intelCodeName, out intelSocketType);
                            processorCodename = intelCodeName.ToString();
                            processorSocketType = intelSocketType.ToString();
                            break;
                        }
                    case ProcessorVendors.AMD:
                        {
                            AmdCPUParser.ToCodeName(processorSignature, out amdCodeName, out amdSocketType);
                            processorCodename = amdCodeName.ToString();
                            processorSocketType = amdSocketType.ToString();
                            break;
                        }
                }

                // If a parser throws, the catch discards everything, so no partial root with only
                // the vendor is returned.
                pNewRootXElement = new XElement(XML_ELEMENT_ROOT,
                    new XAttribute(XML_ATTRIBUTE_PROFILE_INDEX, profileIndex),
                    new XAttribute(XML_ATTRIBUTE_PROCESSOR_VENDOR, processorVendor.ToString()),
                    new XAttribute(XML_ATTRIBUTE_PROCESSOR_CODENAME, processorCodename),
                    new XAttribute(XML_ATTRIBUTE_PROCESSOR_SOCKET, processorSocketType));
            }
            catch
            {
                pNewRootXElement = null;
            }
        }
 
        /// <summary>
        /// Builds the signature-style root. The uint signature is written as decimal text, which
        /// uint.TryParse in the signature-form RetriveRootAttribute reads back.
        /// </summary>
        protected void GenerateXmlInitialContent4CpuSignature(int profileIndex, ProcessorVendors processorVendor, uint processorSignature, out XElement pNewRootXElement)
        {
            pNewRootXElement = null;
            try
            {
                pNewRootXElement = new XElement(XML_ELEMENT_ROOT,
                    new XAttribute(XML_ATTRIBUTE_PROFILE_INDEX, profileIndex),
                    new XAttribute(XML_ATTRIBUTE_PROCESSOR_VENDOR, processorVendor.ToString()),
                    new XAttribute(XML_ATTRIBUTE_PROCESSOR_SIGNATURE, processorSignature));
            }
            catch
            {
                pNewRootXElement = null;
            }
        }

        /// <summary>
        /// Reads ProfileIndex, CpuVendor, CpuCodeName and CpuSocket. A missing code name or socket
        /// comes back as string.Empty, so CheckRootAttribute(XDocument) then takes the signature
        /// branch.
        /// </summary>
        protected void RetriveRootAttribute(XDocument xDocumentObject, out int pProfileIndex, out string pProcessorVendor, out string pProcessorCodeName, out string pProcessorSocket)
        {
            string attributeValue = null;
            int profileIndex = 0;

            pProfileIndex = 0;
            pProcessorVendor = string.Empty;
            pProcessorCodeName = string.Empty;
            pProcessorSocket = string.Empty;
            
            // Root.Attribute returns null for a missing attribute, so .Value throws and the catch
            // ends all remaining reads. A missing ProfileIndex therefore also leaves vendor, code
            // name and socket at their empty defaults, and a null Root does the same.
            try
            {
                attributeValue = string.Empty;
                attributeValue = xDocumentObject.Root.Attribute(XML_ATTRIBUTE_PROFILE_INDEX).Value;
                if (!string.IsNullOrEmpty(attributeValue) && !string.IsNullOrWhiteSpace(attributeValue))
                {
                    // A value that is not an integer, for example "abc", fails TryParse and leaves
                    // pProfileIndex at 0.
                    if (int.TryParse(attributeValue, out profileIndex))
                    {
                        pProfileIndex = profileIndex;
                    }
                }

                attributeValue = string.Empty;
                attributeValue = xDocumentObject.Root.Attribute(XML_ATTRIBUTE_PROCESSOR_VENDOR).Value;
                if (!string.IsNullOrEmpty(attributeValue) && !string.IsNullOrWhiteSpace(attributeValue))
                {
                    pProcessorVendor = attributeValue;
                }

                attributeValue = string.Empty;
                attributeValue = xDocumentObject.Root.Attribute(XML_ATTRIBUTE_PROCESSOR_CODENAME).Value;
                if (!string.IsNullOrEmpty(attributeValue) && !string.IsNullOrWhiteSpace(attributeValue))
                {
                    pProcessorCodeName = attributeValue;
                }

                attributeValue = string.Empty;
                attributeValue = xDocumentObject.Root.Attribute(XML_ATTRIBUTE_PROCESSOR_SOCKET).Value;
                if (!string.IsNullOrEmpty(attributeValue) && !string.IsNullOrWhiteSpace(attributeValue))
                {
                    pProcessorSocket = attributeValue;
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Name-based compatibility check; any blank argument gives false. Otherwise the stored
        /// vendor must equal the current vendor's enum name, ignoring case. Intel then compares
        /// only the code name, and any other vendor goes through the AMD parser and compares only
        /// the socket. For Intel the socket must be non-blank but is never compared.
        /// </summary>
        protected bool CheckRootAttribute(string processorVendor, string processorCodeName, string processorSocket)
        {
            bool bCompatible = false;
            ProcessorVendors currentProcessorVendor = ProcessorVendors.Intel;
            uint currentProcessorSignature = 0;
            IntelCodeNames currentIntelProcessorCodeName = 0;
            AmdCodeNames currentAmdProcessorCodeName = 0;
            AmdSocketTypes currentAmdProcessorSocket = 0;

            #region Check Parameter Object
            if (string.IsNullOrEmpty(processorVendor) || string.IsNullOrWhiteSpace(processorVendor))
            {
                return bCompatible;
            }

            if (string.IsNullOrEmpty(processorCodeName) || string.IsNullOrWhiteSpace(processorCodeName))
            {
                return bCompatible;
            }

            if (string.IsNullOrEmpty(processorSocket) || string.IsNullOrWhiteSpace(processorSocket))
            {
                return bCompatible;
            }
            #endregion


            #region Check PRD file attribue "CpuVendor" value and "CpuCodeName"
            // Retrive current processor manufacturer
            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out currentProcessorVendor, out currentProcessorSignature);

            // Check processor vendor value
            if (string.Compare(processorVendor, currentProcessorVendor.ToString(), true, CultureInfo.InvariantCulture) != 0)
            {
                return bCompatible;
            }

            // Example: a stored "intel" passes the vendor test on an Intel machine because case is
            // ignored, while a stored "AMD" on the same machine has already returned false.
            if (currentProcessorVendor == ProcessorVendors.Intel)
            {
                IntelCPUParser.ToCodeName(currentProcessorSignature, out currentIntelProcessorCodeName);
                bCompatible = string.Compare(processorCodeName, currentIntelProcessorCodeName.ToString(), true, CultureInfo.InvariantCulture) == 0;
                if (!bCompatible)
                {
                    if (currentIntelProcessorCodeName == IntelCodeNames.HaswellE)
                    {
                        // For HaswellE the stored code name may also be the literal
                        // "Haswell-E/EP" rather than the enum's ToString() form. Both spellings
                        // are accepted, ignoring case.
                        bCompatible = string.Compare(processorCodeName, "Haswell-E/EP", true, CultureInfo.InvariantCulture) == 0;
                    }
                }
            }
            else
            {
                // The AMD code name is computed but not compared, so two different AMD code names
                // on the same socket count as compatible.
                AmdCPUParser.ToCodeName(currentProcessorSignature, out currentAmdProcessorCodeName, out currentAmdProcessorSocket);
                bCompatible = string.Compare(processorSocket, currentAmdProcessorSocket.ToString(), true, CultureInfo.InvariantCulture) == 0;
            }
            #endregion

            return bCompatible;
        }

        /// <summary>
        /// Builds a full signature-style tree from six category lists. If cores, frequency or
        /// voltage is empty it returns a null root without querying the processor; graphic, power
        /// and uncore may be empty. Children are appended in category order, but reading routes
        /// each item by its Type, so the order does not change the result.
        /// </summary>
        protected void GenerateXmlContent(int profileIndex, List<OverclockProfileData> coresDatas, List<OverclockProfileData> frequencyDatas, List<OverclockProfileData> graphicDatas, List<OverclockProfileData> voltageDatas, List<OverclockProfileData> powerDatas, List<OverclockProfileData> uncoreDatas, out XElement pRootXElement)
        {
            ProcessorVendors currentCpuVendor = ProcessorVendors.Intel;
            uint currentCpuSignature = 0;

            pRootXElement = null;
            // A null cores, frequency or voltage list throws here, before the try, and reaches the
            // caller.
            if (coresDatas.Count == 0 || frequencyDatas.Count == 0 || voltageDatas.Count == 0) return;

            // Inside the try, a null graphic, power or uncore list or a null root from
            // GenerateXmlInitialContent makes Add or foreach throw, and the catch leaves
            // pRootXElement null.
            try
            {
                ProcessorInterpretor.GetProcessorManufacturerByPreparation(out currentCpuVendor, out currentCpuSignature);
                // Passing true selects the signature-style root, so the written document is later
                // matched by CheckRootAttribute(string, uint).
                this.GenerateXmlInitialContent(profileIndex, currentCpuVendor, currentCpuSignature, true, out pRootXElement);

                foreach (OverclockProfileData overclockProfileDataObject in coresDatas)
                {
                    XElement overclockProfileDataXElement = XmlGenerater.ToXElement<OverclockProfileData>(overclockProfileDataObject);
                    pRootXElement.Add(overclockProfileDataXElement);
                }

                foreach (OverclockProfileData overclockProfileDataObject in frequencyDatas)
                {
                    XElement overclockProfileDataXElement = XmlGenerater.ToXElement<OverclockProfileData>(overclockProfileDataObject);
                    pRootXElement.Add(overclockProfileDataXElement);
                }

                foreach (OverclockProfileData overclockProfileDataObject in graphicDatas)
                {
                    XElement overclockProfileDataXElement = XmlGenerater.ToXElement<OverclockProfileData>(overclockProfileDataObject);
                    pRootXElement.Add(overclockProfileDataXElement);
                }

                foreach (OverclockProfileData overclockProfileDataObject in voltageDatas)
                {
                    XElement overclockProfileDataXElement = XmlGenerater.ToXElement<OverclockProfileData>(overclockProfileDataObject);
                    pRootXElement.Add(overclockProfileDataXElement);
                }

                foreach (OverclockProfileData overclockProfileDataObject in powerDatas)
                {
                    XElement overclockProfileDataXElement = XmlGenerater.ToXElement<OverclockProfileData>(overclockProfileDataObject);
                    pRootXElement.Add(overclockProfileDataXElement);
                }

                foreach (OverclockProfileData overclockProfileDataObject in uncoreDatas)
                {
                    XElement overclockProfileDataXElement = XmlGenerater.ToXElement<OverclockProfileData>(overclockProfileDataObject);
                    pRootXElement.Add(overclockProfileDataXElement);
                }
            }
            catch
            {
                pRootXElement = null;
            }
        }

        /// <summary>
        /// Single-list variant with no emptiness check: an empty allDatas yields a root carrying
        /// only the three attributes, and a null allDatas is caught and gives a null root.
        /// </summary>
        protected void GenerateXmlContent(int profileIndex, List<OverclockProfileData> allDatas, out XElement pRootXElement)
        {
            ProcessorVendors currentCpuVendor = ProcessorVendors.Intel;
            uint currentCpuSignature = 0;

            pRootXElement = null;

            try
            {
                ProcessorInterpretor.GetProcessorManufacturerByPreparation(out currentCpuVendor, out currentCpuSignature);
                this.GenerateXmlInitialContent(profileIndex, currentCpuVendor, currentCpuSignature, true, out pRootXElement);

                foreach (OverclockProfileData overclockProfileDataObject in allDatas)
                {
                    XElement overclockProfileDataXElement = XmlGenerater.ToXElement<OverclockProfileData>(overclockProfileDataObject);
                    pRootXElement.Add(overclockProfileDataXElement);
                }
            }
            catch
            {
                pRootXElement = null;
            }
        }

        /// <summary>
        /// Writes the overboost categories with the profile index fixed at 0.
        /// UpdateOutputPowerDataStructure reads this output and routes children by the three
        /// Overboost types.
        /// </summary>
        protected void GeneratePowerXmlContent(List<OverclockProfileData> frequencyDatas, List<OverclockProfileData> phaseDatas, List<OverclockProfileData> voltageDatas, out XElement pRootXElement)
        {
            ProcessorVendors currentCpuVendor = ProcessorVendors.Intel;
            uint currentCpuSignature = 0;

            pRootXElement = null;

            try
            {
                ProcessorInterpretor.GetProcessorManufacturerByPreparation(out currentCpuVendor, out currentCpuSignature);
                this.GenerateXmlInitialContent(0, currentCpuVendor, currentCpuSignature, true, out pRootXElement);

                foreach (OverclockProfileData overclockProfileDataObject in frequencyDatas)
                {
                    XElement overclockProfileDataXElement = XmlGenerater.ToXElement<OverclockProfileData>(overclockProfileDataObject);
                    pRootXElement.Add(overclockProfileDataXElement);
                }

                foreach (OverclockProfileData overclockProfileDataObject in phaseDatas)
                {
                    XElement overclockProfileDataXElement = XmlGenerater.ToXElement<OverclockProfileData>(overclockProfileDataObject);
                    pRootXElement.Add(overclockProfileDataXElement);
                }

                foreach (OverclockProfileData overclockProfileDataObject in voltageDatas)
                {
                    XElement overclockProfileDataXElement = XmlGenerater.ToXElement<OverclockProfileData>(overclockProfileDataObject);
                    pRootXElement.Add(overclockProfileDataXElement);
                }
            }
            catch
            {
                pRootXElement = null;
            }
        }
 
        /// <summary>
        /// Signature-form counterpart of the other RetriveRootAttribute, with the same
        /// stop-at-first-missing-attribute behaviour. A signature that is not a valid uint, such as
        /// "-1" or a value above 4294967295, leaves pProcessorSignature at 0.
        /// </summary>
        protected void RetriveRootAttribute(XDocument xDocumentObject, out int pProfileIndex, out string pProcessorVendor, out uint pProcessorSignature)
        {
            string attributeValue = null;
            int profileIndex = 0;
            uint processorSignature = 0;

            pProfileIndex = 0;
            pProcessorVendor = string.Empty;
            pProcessorSignature = 0;
            try
            {
                attributeValue = string.Empty;
                attributeValue = xDocumentObject.Root.Attribute(XML_ATTRIBUTE_PROFILE_INDEX).Value;
                if (!string.IsNullOrEmpty(attributeValue) && !string.IsNullOrWhiteSpace(attributeValue))
                {
                    if (int.TryParse(attributeValue, out profileIndex))
                    {
                        pProfileIndex = profileIndex;
                    }
                }

                attributeValue = string.Empty;
                attributeValue = xDocumentObject.Root.Attribute(XML_ATTRIBUTE_PROCESSOR_VENDOR).Value;
                if (!string.IsNullOrEmpty(attributeValue) && !string.IsNullOrWhiteSpace(attributeValue))
                {
                    pProcessorVendor = attributeValue;
                }

                attributeValue = string.Empty;
                attributeValue = xDocumentObject.Root.Attribute(XML_ATTRIBUTE_PROCESSOR_SIGNATURE).Value;
                if (!string.IsNullOrEmpty(attributeValue) && !string.IsNullOrWhiteSpace(attributeValue))
                {
                    if (uint.TryParse(attributeValue, out processorSignature))
                    {
                        pProcessorSignature = processorSignature;
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Signature-based compatibility check. After the vendor matches, ignoring case, Intel
        /// requires the exact stored signature. AMD runs both signatures through AmdCPUParser and
        /// compares only the resulting socket types, so different AMD signatures on one socket are
        /// compatible. Any other vendor gives false.
        /// </summary>
        protected bool CheckRootAttribute(string processorVendor, uint processorSignature)
        {
            bool bCompatible = false;
            ProcessorVendors currentProcessorVendor = ProcessorVendors.Intel;
            uint currentProcessorSignature = 0;

            AmdCodeNames amdCodeName;
            AmdSocketTypes amdSocketType;
            AmdCodeNames currentAmdCodeName;
            AmdSocketTypes currentAmdSocketType;

            #region Check Parameter Object
            if (string.IsNullOrEmpty(processorVendor) || string.IsNullOrWhiteSpace(processorVendor))
            {
                return bCompatible;
            }

            // Zero is what RetriveRootAttribute leaves for a missing or unparsable signature, so
            // such documents never match.
            if (processorSignature == 0)
            {
                return bCompatible;
            }
            #endregion


            #region Check PRD file attribue "CpuVendor" value and "CpuSignature" value
            // Retrive current processor manufacturer
            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out currentProcessorVendor, out currentProcessorSignature);

            // Check processor vendor value
            if (string.Compare(processorVendor, currentProcessorVendor.ToString(), true, CultureInfo.InvariantCulture) != 0)
            {
                return bCompatible;
            }

            if (string.Compare(currentProcessorVendor.ToString(), processorVendor, true, CultureInfo.InvariantCulture) != 0)
            {
                return bCompatible;
            }

            // Check processor signature value
            switch (currentProcessorVendor)
            {
                case ProcessorVendors.Intel:
                    // No masking or range is applied: a stored 200 against a current 201 is not
                    // compatible.
                    bCompatible = currentProcessorSignature == processorSignature;
                    break;
                case ProcessorVendors.AMD:
                    AmdCPUParser.ToCodeName(currentProcessorSignature, out amdCodeName, out amdSocketType);
                    AmdCPUParser.ToCodeName(processorSignature, out currentAmdCodeName, out currentAmdSocketType);
                    bCompatible = amdSocketType == currentAmdSocketType;
                    break;
                default:
                    bCompatible = false;
                    break;
            }
            #endregion

            return bCompatible;
        }

        /// <summary>
        /// Produces the same tree and applies the same emptiness checks as GenerateXmlContent. The
        /// signature-style root is built inline here rather than through GenerateXmlInitialContent,
        /// so its root cannot come back null.
        /// </summary>
        protected void GenerateXmlData4ProcessorSignature(int profileIndex, List<OverclockProfileData> coresDatas, List<OverclockProfileData> frequencyDatas, List<OverclockProfileData> graphicDatas, List<OverclockProfileData> voltageDatas, List<OverclockProfileData> powerDatas, List<OverclockProfileData> uncoreDatas, out XElement pRootXElement)
        {
            ProcessorVendors currentCpuVendor = ProcessorVendors.Intel;
            uint currentCpuSignature = 0;
            string currentCpuCodeName = string.Empty;
            string currentCpuSocket = string.Empty;

            pRootXElement = null;
            if (coresDatas.Count == 0 || frequencyDatas.Count == 0 || voltageDatas.Count == 0) return;

            try
            {
                ProcessorInterpretor.GetProcessorManufacturerByPreparation(out currentCpuVendor, out currentCpuSignature);

                pRootXElement = new XElement(XML_ELEMENT_ROOT,
                                             new XAttribute(XML_ATTRIBUTE_PROFILE_INDEX, profileIndex),
                                             new XAttribute(XML_ATTRIBUTE_PROCESSOR_VENDOR, currentCpuVendor.ToString()),
                                             new XAttribute(XML_ATTRIBUTE_PROCESSOR_SIGNATURE, currentCpuSignature));
                foreach (OverclockProfileData overclockProfileDataObject in coresDatas)
                {
                    XElement overclockProfileDataXElement = XmlGenerater.ToXElement<OverclockProfileData>(overclockProfileDataObject);
                    pRootXElement.Add(overclockProfileDataXElement);
                }

                foreach (OverclockProfileData overclockProfileDataObject in frequencyDatas)
                {
                    XElement overclockProfileDataXElement = XmlGenerater.ToXElement<OverclockProfileData>(overclockProfileDataObject);
                    pRootXElement.Add(overclockProfileDataXElement);
                }

                foreach (OverclockProfileData overclockProfileDataObject in graphicDatas)
                {
                    XElement overclockProfileDataXElement = XmlGenerater.ToXElement<OverclockProfileData>(overclockProfileDataObject);
                    pRootXElement.Add(overclockProfileDataXElement);
                }

                foreach (OverclockProfileData overclockProfileDataObject in voltageDatas)
                {
                    XElement overclockProfileDataXElement = XmlGenerater.ToXElement<OverclockProfileData>(overclockProfileDataObject);
                    pRootXElement.Add(overclockProfileDataXElement);
                }

                foreach (OverclockProfileData overclockProfileDataObject in powerDatas)
                {
                    XElement overclockProfileDataXElement = XmlGenerater.ToXElement<OverclockProfileData>(overclockProfileDataObject);
                    pRootXElement.Add(overclockProfileDataXElement);
                }

                foreach (OverclockProfileData overclockProfileDataObject in uncoreDatas)
                {
                    XElement overclockProfileDataXElement = XmlGenerater.ToXElement<OverclockProfileData>(overclockProfileDataObject);
                    pRootXElement.Add(overclockProfileDataXElement);
                }
            }
            catch
            {
                pRootXElement = null;
            }
        }

        /// <summary>
        /// Turns each child of sourceXElement back into an OverclockProfileData and appends it to
        /// the list its Type names. Only child elements are visited, so the root attributes never
        /// become data. Lists are appended to and not cleared, so two calls with the same lists
        /// duplicate entries. There is no catch, so an exception from FromXElement or a null list
        /// reaches the caller.
        /// </summary>
        protected void UpdateOutputDataStructure(XElement sourceXElement, ref List<OverclockProfileData> pCoresDatas, ref List<OverclockProfileData> pFrequencyDatas, ref List<OverclockProfileData> pGraphicDatas, ref List<OverclockProfileData> pVoltageDatas, ref List<OverclockProfileData> pPowerLimitDatas, ref List<OverclockProfileData> pUncoreDatas)
        {
            OverclockProfileData overclockProfileDataObject;

            foreach (XElement profileXElement in sourceXElement.Elements())
            {
                overclockProfileDataObject = XmlGenerater.FromXElement<OverclockProfileData>(profileXElement);
                // The Type stored in each element decides the target list; items of the Overboost
                // types match no case here and are dropped.
                switch (overclockProfileDataObject.Type)
                {
                    case TuningConfigDataType.Cpu:
                        pCoresDatas.Add(overclockProfileDataObject);
                        break;
                    case TuningConfigDataType.Frequency:
                        pFrequencyDatas.Add(overclockProfileDataObject);
                        break;
                    case TuningConfigDataType.Graphic:
                        pGraphicDatas.Add(overclockProfileDataObject);
                        break;
                    case TuningConfigDataType.Voltage:
                        pVoltageDatas.Add(overclockProfileDataObject);
                        break;
                    case TuningConfigDataType.PowerLimit:
                        pPowerLimitDatas.Add(overclockProfileDataObject);
                        break;
                    case TuningConfigDataType.Uncore:
                        pUncoreDatas.Add(overclockProfileDataObject);
                        break;
                }
            }
        }

        /// <summary>
        /// Keeps every child regardless of Type and preserves document order.
        /// </summary>
        protected void UpdateOutputDataStructure(XElement sourceXElement, ref List<OverclockProfileData> pALLDatas)
        {
            OverclockProfileData overclockProfileDataObject;

            foreach (XElement profileXElement in sourceXElement.Elements())
            {
                overclockProfileDataObject = XmlGenerater.FromXElement<OverclockProfileData>(profileXElement);
                pALLDatas.Add(overclockProfileDataObject);
            }
        }

        /// <summary>
        /// Counterpart of GeneratePowerXmlContent: keeps only the three Overboost types and drops
        /// every other child, including the core categories.
        /// </summary>
        protected void UpdateOutputPowerDataStructure(XElement sourceXElement, ref List<OverclockProfileData> pFrequencyDatas, ref List<OverclockProfileData> pPhaseDatas, ref List<OverclockProfileData> pVoltageDatas)
        {
            OverclockProfileData overclockProfileDataObject;

            foreach (XElement profileXElement in sourceXElement.Elements())
            {
                overclockProfileDataObject = XmlGenerater.FromXElement<OverclockProfileData>(profileXElement);
                switch (overclockProfileDataObject.Type)
                {
                    case TuningConfigDataType.OverboostFrequency:
                        pFrequencyDatas.Add(overclockProfileDataObject);
                        break;
                    case TuningConfigDataType.OverboostPhase:
                        pPhaseDatas.Add(overclockProfileDataObject);
                        break;
                    case TuningConfigDataType.OverboostVoltage:
                        pVoltageDatas.Add(overclockProfileDataObject);
                        break;
                }
            }
        }
    }
}
