using System;
using System.Collections.Generic;
using Norrano.NativeAPI;
using Norrano.EasyFunctions.DataStructure;


namespace Norrano.EasyFunctions
{
    /// <summary>
    /// Class EasySetupComWrapper provides a wrapper to retrieve/set firmware setup data.
    /// </summary>
    public class EasySetupComWrapper : IEasySetup
    {
        private EasySetupHeader m_headerParser;
        private EasySetupData m_easySetupDataMgr;

        /// <summary>
        /// A failed version check leaves m_easySetupDataMgr null. Every method then returns without
        /// effect, and Supported stays false.
        /// </summary>
        public EasySetupComWrapper()
        {
            try
            {
                m_headerParser = new EasySetupHeader();
                Boolean bRet = false;
                bRet = InitObject(ref m_headerParser);
                if (!bRet)
                    return;
            }
            catch (System.Exception)
            { throw; }
        }

        public Boolean Supported
        {
            get;
            protected set;
        }

        /// <summary>
        /// Reports SMI support from the header, separately from Supported, which also needs a
        /// matching data-layout version.
        /// </summary>
        public Boolean SmiSupported { get { return m_headerParser.Supported; } }

        public Boolean LanguagePackSupported
        {
            get
            {
                Boolean retValue = false;
                if (m_easySetupDataMgr == null)
                    return retValue;

                retValue = m_easySetupDataMgr.LanguagePackSupported;

                return retValue;
            }
        }

        public String Signature { get { return m_headerParser.Signature; } }

        public Int32 Length { get { return m_headerParser.Length; } }

        public Int32 Revision { get { return m_headerParser.Revision; } }

        public Int32 Checksum { get { return m_headerParser.Checksum; } }

        public UInt32 DeviceCount { get { return m_headerParser.DeviceDescriptorCount; } }

        /// <summary>
        /// Retrieves the current data of a specified device into a device descriptor.
        /// </summary>
        /// <param name="ulDeviceIndex">specifies the index of the device to query</param>
        public void GetCurrentValue(UInt64 ulDeviceIndex, ref EasySetupDeviceDescription pEasySetupDeviceDescription)
        {
            if (m_easySetupDataMgr == null)
                return;

            try
            {
                m_easySetupDataMgr.GetCurrentValue(ulDeviceIndex, ref pEasySetupDeviceDescription);
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Retrieve the current data of each device into device descriptors.
        /// </summary>
        public void GetCurrentValue(ref List<EasySetupDeviceDescription> pEasySetupDeviceDescriptions)
        {
            // The list is cleared even when the data manager is missing, so callers never see
            // stale entries.
            if (pEasySetupDeviceDescriptions.Count > 0)
                pEasySetupDeviceDescriptions.Clear();

            if (m_easySetupDataMgr == null)
                return;

            try
            {
                m_easySetupDataMgr.GetCurrentValue(ref pEasySetupDeviceDescriptions);
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Sets the current value of a device that you specified by its index. 
        /// </summary>
        /// <param name="ulDeviceIndex">specifies by its index, ie. index of the device to set its current value</param>
        /// <param name="newValue">the new value to set to specified device</param>
        public void SetCurrentValue(UInt64 ulDeviceIndex, UInt64 newValue)
        {
            if (m_easySetupDataMgr == null)
                return;

            try
            {
                m_easySetupDataMgr.SetCurrentValue(ulDeviceIndex, newValue);
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        public void SetCurrentValue(List<EasyCurrentValue> oEasyCurrentValues)
        {
            if (m_easySetupDataMgr == null)
                return;

            try
            {
                m_easySetupDataMgr.SetCurrentValue(oEasyCurrentValues);
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Return a human readable title for a specified token id.
        /// </summary>
        /// <param name="stringTokenId">instruct the instance which device"s human readable title it should return</param>
        /// <returns>A human readable title for a specified stringtoken id.</returns>
        public void GetTitle(UInt16 stringTokenId, out String pTitle)
        {
            pTitle = String.Empty;
            if (m_easySetupDataMgr == null)
                return;

            try
            {
                m_easySetupDataMgr.GetTitle(stringTokenId, out pTitle);
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Only version 2.0 of the interface gets a data manager; any other version, including 0.0
        /// when GetVersion fails, leaves the wrapper unsupported.
        /// </summary>
        private Boolean InitObject(ref EasySetupHeader headerParser)
        {
            Boolean bRet = false;
            EASY_FUNCTION_VERSION version;
            version.majorVersion = 0;
            version.minorVersion = 0;
            // The version is read outside the try block, so an exception here propagates
            // unchanged.
            headerParser.GetVersion(out version);

            try
            {
                //init data manager
                if (version.majorVersion == 2
                    && version.minorVersion == 0)
                {
                    m_easySetupDataMgr = new EasySetupData();
                    bRet = true;
                }

                Supported = bRet;
            }
            catch (System.Exception)
            { throw; }

            return bRet;
        }
       
    }
}
