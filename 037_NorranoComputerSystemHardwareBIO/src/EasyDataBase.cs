/*
 * Base class for reading one BIOS easy-function data area and its localized device strings. The
 * constructor detects the CPU vendor and stores a Classification string and the default language
 * settings. Each protected SMI helper sends a command word of 0xB000, 0xB100 or 0xB200 plus the
 * function index to the software SMI port: to query support, to fetch the buffer's physical
 * address, or to ask for an update. WriteAllBytes reads m_headerParser, m_dataBuffer and
 * m_bufferPhysicalAddress, so these must be filled in before it is called. RetrieveFilePath finds
 * the language XML files, and RetrieveDeviceStringCollectionFromXmlFile loads them, merging a
 * localized file over the base file.
 */
using System;
using System.Globalization;
using System.IO;

using Norrano.EnvironmentControl.LowPinCount;
using Norrano.MultiLanguage;
using Norrano.Processor;
using Norrano.Processor.Amd;
using Norrano.Processor.Intel;
using Norrano.SystemManagement;
using Norrano.Win32.YCC;

namespace Norrano.ComputerSystemHardware.BIOS.EasyMethods {
    internal abstract class EasyDataBase {
        #region constants
        /// <summary>
        /// RetrieveFilePath combines this folder with the working directory and a language code,
        /// giving for example &lt;dir&gt;\Languages\ENG.
        /// </summary>
        protected const string STR_LANGUAGE_FOLDER_NAME = "Languages";  //must make this folder under where the module is located
        protected const string STR_INTEL_PREFIX = "I", STR_AMD_PREFIX = "A";
        /// <summary>
        /// Used when the registry lookup throws, and as the second language RetrieveFilePath tries
        /// when the current language has no folder or files.
        /// </summary>
        protected const string STR_LANGUAGE_DEFAULT = "ENG";
        protected const int MAX_LANGUAGE_STRING_LENGTH = 3;
        protected const int VAL_MAX_BUFFER_SIZE = 256;
        #endregion
        #region non-static
        #region fields
        /// <summary>
        /// While null, IsSupported reports false, DeviceCount reports 0 and WriteAllBytes returns
        /// 0. Its Length also decides how many bytes WriteAllBytes copies.
        /// </summary>
        protected EasyFunctionHeader m_headerParser;
        /// <summary>
        /// Receives the copied function data. It must hold at least m_headerParser.Length bytes, or
        /// Marshal.Copy throws and WriteAllBytes returns 0. The whole array is written to the file,
        /// whatever its length.
        /// </summary>
        protected byte[] m_dataBuffer;
        /// <summary>
        /// Only the low 32 bits are passed to MapMem, because the mapping call takes a UInt32
        /// address.
        /// </summary>
        protected UInt64 m_bufferPhysicalAddress;
        /// <summary>
        /// Created empty in the constructor so that it is never null when a derived class fills it.
        /// </summary>
        protected DeviceStringCollection m_deviceStrings;
        #endregion
        #region properties

        //abtain from IEasyFunctionHeader interface
        public bool IsSupported {
            get { 
                if( m_headerParser == null ) 
                    return false;

                return m_headerParser.Supported;
            }
        }
        public UInt32 DeviceCount {
            get { 
                if(m_headerParser == null) 
                    return 0;

                return m_headerParser.DeviceDescriptorCount; 
            }
        }

        public EasyDataLanguage Language { get; protected set; }

        public EasyFunctionFeatures EasyFeatureName { get; set; }

        public ProcessorVendors CpuVender{ get; protected set; }

        /// <summary>
        /// Holds the Intel code name, or the AMD socket type, as text. It is empty for any other
        /// vendor.
        /// </summary>
        public string Classification { get; protected set; }
        #endregion

        #region methods
        /// <summary>
        /// Constructor
        /// </summary>
        public EasyDataBase() {
            // Starting values that the out parameters of the detection and parser calls overwrite.
            var cpuVendor = ProcessorVendors.Intel;
            uint preparedID = 0;
            var intelCpuClass = IntelCodeNames.None;
            var amdAmm = AmdCodeNames.Unknown;
            var amdSktType = AmdSocketTypes.Unknown;

            this.Language = new EasyDataLanguage();
            this.Language.IsLanguagePackSupported = false;
            this.Language.IsEnabled = false;
            this.Language.BaseFilePath = string.Empty;
            this.Language.FilePath = string.Empty;
            this.Language.AabbreviationCode = STR_LANGUAGE_DEFAULT;

            this.EasyFeatureName = EasyFunctionFeatures.Unknown;

            this.m_deviceStrings = new DeviceStringCollection();

            // The prepared ID returned here is the input both vendor parsers use to work out the
            // classification.
            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out cpuVendor, out preparedID);

            this.CpuVender = cpuVendor;
            switch (cpuVendor) {
                case ProcessorVendors.Intel:
                    IntelCPUParser.ToCodeName(preparedID, out intelCpuClass);
                    this.Classification = intelCpuClass.ToString();
                    break;
                case ProcessorVendors.Amd:
                    AmdCPUParser.ToCodeName(preparedID, out amdAmm, out amdSktType);
                    // For AMD the classification comes from the socket type, not from the code
                    // name in amdAmm.
                    this.Classification = amdSktType.ToString();
                    break;
                default:
                    this.Classification = string.Empty;
                    break;
            }
        }

        /// <summary>
        /// This function will only write the function feature data into the file path.
        /// </summary>
        public virtual int WriteAllBytes(string filePath) {
            // Returns the number of bytes copied from the function's memory area, or 0 in every
            // failure case: a blank path, no header parser, an unsupported function, a failed
            // mapping, or any exception.
            int result = 0;

            IntPtr pMemory = IntPtr.Zero;
            UInt32 pMemoryLength = 0;
            if (string.IsNullOrEmpty(filePath) || string.IsNullOrWhiteSpace(filePath)) {
                return result;
            }

            if (this.m_headerParser == null) {
                return result;
            }

            if (!this.m_headerParser.Supported) {
                return result;
            }

            try {
                UInt32 MemAddress = (UInt32)this.m_bufferPhysicalAddress;
                // Convert.ToUInt32 throws on a negative Length. The catch turns that into a result
                // of 0.
                pMemoryLength = Convert.ToUInt32(this.m_headerParser.Length);
                pMemory = NativeYccMethodWrapper.MapMem(MemAddress, pMemoryLength);
                if (pMemory == IntPtr.Zero) {
                    return result;
                }

                //copy the function data to the buffer that pMemory refers to from the buffer mapped by the pMemory pointer.
                System.Runtime.InteropServices.Marshal.Copy(pMemory, this.m_dataBuffer, 0, this.m_headerParser.Length);

                // unmap
                NativeYccMethodWrapper.UnMapMem(pMemory, pMemoryLength);
                // Clearing the pointer after the normal unmap stops the finally block from
                // unmapping the same view a second time.
                pMemory = IntPtr.Zero;

                // Writes all of m_dataBuffer, so the file's size is the buffer's size. Only the
                // first Length bytes come from the mapped memory.
                File.WriteAllBytes(filePath, this.m_dataBuffer);

                // The reported count is the header length. A header Length of 512 returns 512 even
                // when the buffer is longer.
                result = this.m_headerParser.Length;
            } catch {
                result = 0;
            } finally {
                //unmap when it's exception occurs
                if (pMemory != IntPtr.Zero) {
                    NativeYccMethodWrapper.UnMapMem(pMemory, pMemoryLength);
                }
            }
            return result;
        }

        /// <summary>
        /// Sends 0xB000 plus functionIndex; index 3 gives 0xB003. SMICmd writes the reply back into
        /// Feature, and a reply of 0 means supported. Returns true when the command went through,
        /// with pVal holding the support flag. Returns false when the port is 0 or SMICmd fails.
        /// Exceptions are rethrown.
        /// </summary>
        protected bool RetrieveSupportStatus(UInt32 functionIndex, int smiPort, out bool pVal) {
            bool result = false;

            UInt32 Feature = 0;

            UInt32 ignoring1 = 0, ignoring2 = 0, ignoring3 = 0, ignoring4 = 0, ignoring5 = 0;


            pVal = false;
            if (smiPort == 0) {
                return result;
            }

            try {
                Feature = 0xB000 + functionIndex;
                ignoring5 = ignoring4 = ignoring3 = ignoring2 = ignoring1 = 0;
                UInt32 port = (UInt32)smiPort;
                if (!NativeYccMethodWrapper.SMICmd(ref Feature, ref ignoring1, ref ignoring2, ref port, ref ignoring3, ref ignoring4, ref ignoring5)) {
                    return result;
                }
                pVal = (Feature == 0) ? true : false;
                result = true;
            } catch {
                throw;
            }

            return result;
        }
        /// <summary>
        /// Sends 0xB100 plus functionIndex. The first attribute register returns the buffer's
        /// physical address. A zero address counts as failure, so true always comes with a non-zero
        /// address. Only that 32-bit register is used, so the address never exceeds 32 bits.
        /// </summary>
        protected bool RetrieceAttribute(UInt32 functionIndex, int smiPort, out UInt64 bufferPhysicalAddress) {
            bool result = false;
            UInt32 Feature = 0;
            UInt32 AttributeBytes0 = 0, AttributeBytes1 = 0, AttributeBytes2 = 0, AttributeBytes3 = 0, AttributeBytes4 = 0;

            bufferPhysicalAddress = 0;
            if (smiPort == 0) {
                return result;
            }

            try {
                Feature = 0xB100 + functionIndex;
                AttributeBytes1 = AttributeBytes0 = 0;
                AttributeBytes4 = AttributeBytes3 = AttributeBytes2 = 0;
                var port = (UInt32)smiPort;
                if (!NativeYccMethodWrapper.SMICmd(ref Feature, ref AttributeBytes0, ref AttributeBytes1, ref port, ref AttributeBytes2, ref AttributeBytes3, ref AttributeBytes4)) {
                    return result;
                }
                if (AttributeBytes0 == 0) {
                    return result;
                }

                bufferPhysicalAddress = AttributeBytes0;
                result = true;
            } catch {
                throw;
            }
            return result;
        }


        /// <summary>
        /// Reads the device strings of a single XML file.
        /// </summary>
        /// <param name="xmlFilePath"></param>
        /// <param name="pDeviceStrings"></param>
        /// <returns></returns>
        protected bool RetrieveDeviceStringCollectionFromXmlFile(string xmlFilePath, ref DeviceStringCollection pDeviceStrings) {
            // Returns true only when the file exists and yields at least one entry. A zero-length
            // path or a missing file returns false with the collection untouched. Errors from
            // reading the file or parsing the XML are rethrown.
            var result = false;

            if (xmlFilePath.Length == 0) {
                return result;
            }

            if( !File.Exists(xmlFilePath)) {
                return result;
            }

            // The collection is cleared first, so its count afterwards reflects only this file.
            if (pDeviceStrings.Count > 0) {
                pDeviceStrings.Clear();
            }

            try {
                var xml = new DeviceStringFile(xmlFilePath);
                xml.Read(ref pDeviceStrings);
                if (pDeviceStrings.Count > 0) {
                    result = true;
                }
            } catch {
                throw;
            }

            return result;
        }
        /// <summary>
        /// Merges a localized file over the base file by Index. Each base entry is replaced by the
        /// custom entry with the same Index, if there is one. Custom-only indices are then
        /// appended. Base {1:A, 2:B} with custom {2:b, 5:e} gives {1:A, 2:b, 5:e}, in base order
        /// first. All failures return false, and any exception is swallowed.
        /// </summary>
        protected bool RetrieveDeviceStringCollectionFromXmlFile(string baseXmlFilePath, string xmlFilePath, ref DeviceStringCollection pDeviceStrings) {
            var result = false;

            DeviceStringFile xml = null;

            const bool canIgnoreCase = true;
            CultureInfo culture = CultureInfo.InvariantCulture;
            DeviceStringCollection baseStrs = null;
            DeviceStringCollection customStrs = null;
            int foundIndex = 0;

            if (baseXmlFilePath.Length == 0) {
                return result;
            }

            if (File.Exists(baseXmlFilePath) == false) {
                return result;
            }

            if (xmlFilePath.Length == 0) {
                return result;
            }

            if (File.Exists(xmlFilePath) == false) {
                return result;
            }

            if (pDeviceStrings.Count > 0) {
                pDeviceStrings.Clear();
            }

            // When both paths name the same file, ignoring case, the single-file overload reads it
            // once and no merge takes place.
            if (string.Compare(baseXmlFilePath, xmlFilePath, canIgnoreCase, culture) == 0) {
                result = this.RetrieveDeviceStringCollectionFromXmlFile(xmlFilePath, ref pDeviceStrings);
                return result;
            }

            try {
                baseStrs = new DeviceStringCollection();

                //read the English data
                xml = new DeviceStringFile(baseXmlFilePath);
                xml.Read(ref baseStrs);
                // An empty base file, or an empty custom file at 585, returns false and leaves
                // pDeviceStrings empty.
                if (baseStrs.Count == 0) {
                    return result;
                }

                customStrs = new DeviceStringCollection();
                // The same reader object is pointed at the second file. Read clears customStrs
                // before filling it.
                xml.FilePath = xmlFilePath;
                xml.Read(ref customStrs);
                if (customStrs.Count == 0) {
                    return result;
                }

                //copying all of data from the other languages, if there is's different language
                foreach (var baseStr in baseStrs) {
                    // Any negative index from FindBiosData.IndexOf is treated as "no entry with
                    // this Index".
                    foundIndex = FindBiosData.IndexOf(baseStr.Index, customStrs);
                    //if it's not index, use the English data
                    if (foundIndex == -1) {
                        // New objects are added, so the result shares no instances with the
                        // temporary lists cleared below.
                        pDeviceStrings.Add(new DeviceString() { Index = baseStr.Index, Name = baseStr.Name });
                    }
                    //else use current different language
                    else {
                        var customStr = customStrs[foundIndex];
                        pDeviceStrings.Add(new DeviceString() { Index = customStr.Index, Name = customStr.Name });
                    }
                }

                //copying all of the Bios data from the other option ROM languages (If the function count is more than the function count of the base option ROM)
                foreach (var customStr in customStrs) {
                    foundIndex = FindBiosData.IndexOf(customStr.Index, baseStrs);
                    if (foundIndex < 0) {
                        pDeviceStrings.Add(new DeviceString() { Index = customStr.Index, Name = customStr.Name });
                    }
                }
                // Success means the merge produced at least one entry. An exception thrown during
                // the merge returns false, but the entries already added stay in pDeviceStrings.
                result = pDeviceStrings.Count > 0;
                baseStrs.Clear();
                customStrs.Clear();
            } catch {
                result = false;
                //ignore exception
            }

            return result;
        }

        /// <summary>
        /// Sends 0xB200 plus functionIndex. Unlike the support query, this returns true only when
        /// the reply written back to Feature is 0. A port of 0 or a failed SMICmd returns false,
        /// and exceptions are rethrown.
        /// </summary>
        protected bool UpdateAttribute(UInt32 functionIndex, int smiPort) {
            var result = false;

            UInt32 Feature = 0;
            UInt32 ignoring1 = 0, ignoring2 = 0, ignoring3 = 0, ignoring4 = 0, ignoring5 = 0;

            if (smiPort == 0) {
                return result;
            }

            try {
                Feature = 0xB200 + functionIndex;
                ignoring5 = ignoring4 = ignoring3 = ignoring2 = ignoring1 = 0;
                var port = (UInt32)smiPort;
                if (!NativeYccMethodWrapper.SMICmd(ref Feature, ref ignoring1, ref ignoring2, ref port, ref ignoring3, ref ignoring4, ref ignoring5)) {
                    return result;
                }

                if (Feature == 0) {
                    result = true;
                }

            } catch {
                throw;
            }
            return result;
        }
        /// <summary>
        /// Convenience overload that discards the previous-status output.
        /// </summary>
        protected bool EnableShareMemory(bool bEnable) {
            bool pPreviousEnableStatus = false;
            return EnableShareMemory(bEnable, out pPreviousEnableStatus);
        }
        /// <summary>
        /// if enable communication buffer
        /// </summary>
        /// <param name="bEnable">status that new is to be set up</param>
        /// <param name="pPreviousEnableStatus">status that before executing this function</param>
        /// <returns>if opereting result is successful</returns>
        protected bool EnableShareMemory(bool bEnable, out bool pPreviousEnableStatus) {
            var result = false;

            LPCBIOSDecode objLpcDecode = null;

            // No path in this method assigns another value, so pPreviousEnableStatus is always
            // false on return.
            pPreviousEnableStatus = false;

            objLpcDecode = LPCBIOSDecode.CreateInstance(LPCBIOSDecodeDeviceTypes.SuperIO2nd);
            if (!objLpcDecode.IsSupported) {
                // Callers receive success when the second Super I/O decoder does not exist, so
                // they carry on as if the memory window were already set.
                result = true;  //   return true on purpose;
                return result;
            }

            if (bEnable) {
                // Enabling switches the decode to MMIO; disabling returns it to Normal. The result
                // reports whether Active succeeded.
                result = objLpcDecode.Active(LPCBIOSDecodeAddressActionTypes.MMIO);
            } else {
                result = objLpcDecode.Active(LPCBIOSDecodeAddressActionTypes.Normal);
            }
            return result;
        }

        /// <summary>
        /// Tries the language code read from the registry first, then falls back to ENG. Any
        /// exception is swallowed. Both outputs stay empty unless one of the attempts succeeds, and
        /// then they are copied together in the finally block.
        /// </summary>
        protected bool RetrieveFilePath(out string pBaseFilePath, out string pUpdateFilPath) {
            bool result = false;

            string curLanguageCode = string.Empty;
            string curDirectoryPath;
            string curBaseFilePath = string.Empty;
            string curFilePath = string.Empty;

            //make it blank before doing nothing and exception occurs
            pBaseFilePath = string.Empty;
            pUpdateFilPath = string.Empty;
            try {
                //retrieve the abbreviation of current language code on menu
                RetrieveLanguageCodeFromRegistry(out curLanguageCode);

                curDirectoryPath = WorkingDirectory.GetCurrentDirectory(true);
                // The return value of RetrieveLanguageCodeFromRegistry is ignored, because that
                // method always returns false. Only the code it returns is used.
                result = RetrieveFilePath(curDirectoryPath, curLanguageCode, out curBaseFilePath, out curFilePath);
                if (result)
                    return result;

                curLanguageCode = STR_LANGUAGE_DEFAULT;
                result = RetrieveFilePath(curDirectoryPath, curLanguageCode, out curBaseFilePath, out curFilePath);

            } catch (Exception) { }     //never throw any exception
            finally {
                if (result) {
                    pBaseFilePath = curBaseFilePath;
                    pUpdateFilPath = curFilePath;
                }
            }
            return result;
        }
        /// <summary>
        /// Builds &lt;dir&gt;\Languages\&lt;code&gt; and requires that folder to exist. Blank
        /// inputs or a missing directory give false with empty outputs. Succeeds when either the
        /// base file or the update file exists. The base path is returned even if only the update
        /// file exists. For vendor Intel, feature Unknown and code ENG, both paths end in
        /// Languages\ENG\Intel.Unknown.xml.
        /// </summary>
        protected bool RetrieveFilePath(string sourceDirectoryPath, string sourceLanguageCode, out string destinationBaseFilePath, out string destinationFilePath) {
            bool result = false;

            string curLanguageCode = string.Empty;
            string curBaseFileName = string.Empty;
            string curFileName = string.Empty;
            string curBaseFullPath = string.Empty;
            string curFullPath = string.Empty;
            string curDirPath;
            bool fileExists = false;

            destinationBaseFilePath = string.Empty;
            destinationFilePath = string.Empty;
            if (string.IsNullOrEmpty(sourceLanguageCode) || string.IsNullOrWhiteSpace(sourceLanguageCode)) {
                return result;
            }

            if (string.IsNullOrEmpty(sourceDirectoryPath) || string.IsNullOrWhiteSpace(sourceDirectoryPath)) {
                return result;
            }

            if (Directory.Exists(sourceDirectoryPath) == false) {
                return result;
            }
            curLanguageCode = sourceLanguageCode;

            //check if sub-directory and base xml file are existed
            curDirPath = Path.Combine(sourceDirectoryPath, STR_LANGUAGE_FOLDER_NAME, curLanguageCode);
            if (Directory.Exists(curDirPath) == false) {
                return result;
            }

            RetrieveFileNames(out curBaseFileName, out curFileName);

            curFullPath = Path.Combine(curDirPath, curFileName);
            curBaseFullPath = Path.Combine(curDirPath, curBaseFileName);
            fileExists = File.Exists(curFullPath);
            if (File.Exists(curBaseFullPath) == false && fileExists == false) {
                return result;
            }

            destinationBaseFilePath = curBaseFullPath;
            // A missing update file falls back to the base path, so callers always receive two
            // paths they can pass on.
            destinationFilePath = fileExists ? curFullPath : curBaseFullPath;

            result = true;
            return result;
        }

        /// <summary>
        /// Retrieve language code from registry
        /// </summary>
        /// <param name="languageCode">the abbreviation code of the language</param>
        /// <returns>always false</returns>
        protected bool RetrieveLanguageCodeFromRegistry(out string languageCode) {
            // Always returns false; the useful output is languageCode. When the registry lookup
            // throws, the code becomes ENG.
            bool result = false;

            MultiLanguagePath env = new MultiLanguagePath();
            try {
                env.GetLanguage(out languageCode);
            } catch {
                languageCode = STR_LANGUAGE_DEFAULT;
            } finally {
                // The language reader is disposed whether or not the lookup threw.
                env.Dispose();
            }

            return result;
        }

        /// <summary>
        /// In this class both names are the same "&lt;vendor&gt;.&lt;feature&gt;.xml", for example
        /// Intel.Unknown.xml. When given these paths, the two-file
        /// RetrieveDeviceStringCollectionFromXmlFile takes its single-file branch. An override can
        /// return different names to make the merge happen.
        /// </summary>
        protected virtual void RetrieveFileNames(out string pBaseFileName, out string pUpdateFileName){
            pBaseFileName = string.Empty;
            pUpdateFileName = string.Empty;
            pUpdateFileName = string.Format("{0}.{1}.xml",this.CpuVender.ToString(), this.EasyFeatureName.ToString());
            pBaseFileName = string.Format("{0}.{1}.xml", this.CpuVender.ToString(), this.EasyFeatureName.ToString());
        }
        #endregion
        #endregion
    }
}
