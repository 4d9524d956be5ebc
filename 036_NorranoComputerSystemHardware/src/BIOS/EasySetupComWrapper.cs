using System;
using System.Collections.Generic;

namespace Norrano.ComputerSystemHardware.BIOS
{
    /// <summary>
    /// Managed wrapper for EasySetup Interface
    /// </summary>
    public class EasySetupComWrapper : IEasySetup
    {
        /// <summary>
        /// Header Parser
        /// </summary>
        private EasySetupHeader m_headerParser;
        /// <summary>
        /// Easy Setup manager handle
        /// </summary>
        private EasySetupData m_easySetupDataMgr;


        /// <summary>
        /// Nullary Constructor
        /// </summary>
        public EasySetupComWrapper()
        {
            try
            {
                // Header parser
                m_headerParser = new EasySetupHeader();
                // The outcome is only tested for an early return, so a caller learns about support
                // through Supported rather than from this constructor.
                bool bEasySetupEnabled = false;
                bEasySetupEnabled = InitObject(ref m_headerParser);
                if (false == bEasySetupEnabled)
                    return;
            }
            catch(Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Is EasySetup Supported
        /// </summary>
        public bool Supported
        {
            get;
            protected set;
        }

        /// <summary>
        /// Is Smi Supported
        /// </summary>
        public bool SmiSupported
        {
            get
            {
                return m_headerParser.Supported;
            }
        }

        /// <summary>
        /// Is Language Pack Supported
        /// </summary>
        public bool LanguagePackSupported
        {
            get
            {
                bool bOperationGood = false;
                // Without a data manager, which exists only for a supported version, this reports
                // false instead of throwing.
                if(null == m_easySetupDataMgr)
                    return bOperationGood;
                bOperationGood = m_easySetupDataMgr.IsLanguagePackSupported;
                return bOperationGood;
            }
        }

        /// <summary>
        /// Signature
        /// </summary>
        public string Signature
        {
            get
            {
                return m_headerParser.Signature;
            }
        }
        /// <summary>
        /// Header Length
        /// </summary>
        public int Length
        {
            get
            {
                return m_headerParser.Length;
            }
        }
        /// <summary>
        /// Header Revison
        /// </summary>
        public int Revision
        {
            get
            {
                return m_headerParser.Revision;
            }
        }
        /// <summary>
        /// Header Checksum
        /// </summary>
        public int Checksum
        {
            get
            {
                return m_headerParser.Checksum;
            }
        }
        /// <summary>
        /// Device count 
        /// </summary>
        public UInt32 DeviceCount
        {
            get
            {
                return m_headerParser.DeviceDescriptorCount;
            }
        }

        /// <summary>
        /// Easy Setup Accessor Interface
        /// </summary>
        /// <param name="ulDeviceIndex">Device index</param>
        /// <param name="pEasySetupDeviceDescription">Easy Setup Device Descriptor</param>
        public void GetCurrentValue(UInt64 ulDeviceIndex, ref EasySetupDeviceDescription pEasySetupDeviceDescription)
        {
            // Every accessor returns silently when the version was not supported, so callers
            // should check Supported first.
            if(null == m_easySetupDataMgr)
                return;
            try
            {
                m_easySetupDataMgr.GetCurrentValue(ulDeviceIndex, ref pEasySetupDeviceDescription);
            }
            catch(Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Easy Setup Accessor Interface
        /// </summary>
        /// <param name="pEasySetupDeviceDescriptions">Easy Setup Device Descriptor collection</param>
        public void GetCurrentValue(ref List<EasySetupDeviceDescription> pEasySetupDeviceDescriptions)
        {
            // The list is cleared before the manager check, so an unsupported version gives back
            // an empty list rather than stale entries; a null list throws here.
            if(pEasySetupDeviceDescriptions.Count > 0)
            {
                pEasySetupDeviceDescriptions.Clear();
            }
            if(null == m_easySetupDataMgr)
                return;
            try
            {
                m_easySetupDataMgr.GetCurrentValue(ref pEasySetupDeviceDescriptions);
            }
            catch(Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Easy Setup Accessor Interface
        /// </summary>
        /// <param name="ulDeviceIndex">Device index</param>
        /// <param name="newValue">New value</param>
        public void SetCurrentValue(UInt64 ulDeviceIndex, UInt64 newValue)
        {
            if(null == m_easySetupDataMgr)
                return;
            try
            {
                m_easySetupDataMgr.SetCurrentValue(ulDeviceIndex, newValue);
            }
            catch(Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Easy Setup Accessor Interface
        /// </summary>
        /// <param name="oEasyCurrentValues">Device index along with new value</param>
        public void SetCurrentValue(List<EasyCurrentValue> oEasyCurrentValues)
        {
            if(null == m_easySetupDataMgr)
                return;
            try
            {
                m_easySetupDataMgr.SetCurrentValue(oEasyCurrentValues);
            }
            catch(Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Easy Setup Accessor Interface
        /// </summary>
        /// <param name="stringTokenId">String token id</param>
        /// <param name="pTitle">out - Localized Title</param>
        public void GetTitle(UInt16 stringTokenId, out String pTitle)
        {
            // Set before the manager check so callers always receive a non-null title, even when
            // nothing is read.
            pTitle = String.Empty;
            if(null == m_easySetupDataMgr)
                return;
            try
            {
                m_easySetupDataMgr.GetTitle(stringTokenId, out pTitle);
            }
            catch(Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// File write
        /// </summary>
        /// <param name="filePath">File path</param>
        /// <returns>The data manager's result, or 0 when nothing is written</returns>
        public int WriteAllBytes(string filePath)
        {
            int uiFileSize = 0;
            if(null == m_easySetupDataMgr)
                return uiFileSize;
            // IsNullOrWhiteSpace covers null and empty too; a blank path exits without writing any
            // file.
            if(String.IsNullOrEmpty(filePath) || String.IsNullOrWhiteSpace(filePath))
                return uiFileSize;
            try
            {
                uiFileSize = m_easySetupDataMgr.WriteAllBytes(filePath);
            }
            catch(Exception)
            {
                throw;
            }
            return uiFileSize;
        }

        /// <summary>
        /// Initialize EasySetup object
        /// </summary>
        /// <param name="headerParser">EasySetup Header Parser</param>
        /// <returns>True if the EasySetup version is supported</returns>
        private bool InitObject(ref EasySetupHeader headerParser)
        {
            bool bOperationGood = false;
            // Zeroed first so that, if GetVersion leaves the fields untouched, the version check
            // below fails instead of passing by chance.
            EASY_FUNCTION_VERSION functionVersion = new EASY_FUNCTION_VERSION();
            functionVersion.majorVersion = 0;
            functionVersion.minorVersion = 0;
            headerParser.GetVersion(out functionVersion);
            try
            {
                // Version 2.00 is currently supported by EasySetup
                if((2 == functionVersion.majorVersion) && (0 == functionVersion.minorVersion))
                {
                    m_easySetupDataMgr = new EasySetupData();
                    bOperationGood = true;
                }
                // Assigned on both outcomes, so Supported is false after any version mismatch.
                Supported = bOperationGood;
            }
            catch(Exception)
            {
                throw;
            }
            return bOperationGood;
        }
    }
}
