/*
 * Exposes an EasyTable voltage function through the IEasyVoltage interface. Header queries go to
 * EasyVoltageHeader, and value reads and writes go to EasyVoltageData. The constructor reads the
 * header version and creates the data manager only for version 2.1; otherwise the data manager
 * stays null. Every data method checks for that null first and returns without effect, so an
 * unsupported version yields empty results rather than errors.
 */
using System;
using System.Collections.Generic;

namespace Norrano.EasyFunctions
{
    public class EasyVoltageComWrapper : Norrano.EasyFunctions.IEasyVoltage
    {
        /// <summary>
        /// Structure of EasyTable header. 
        /// The header interface is under the Header folder
        /// </summary>
        private EasyVoltageHeader m_headerParser;
        /// <summary>
        /// Null unless the header version is 2.1. Each data method and LanguagePackSupported tests
        /// it before use.
        /// </summary>
        private EasyVoltageData m_easyVoltageDataMgr;

        public EasyVoltageComWrapper()
        {
            bool Result = false;

            #region Checking version and check weather the version support .NET COM
            try
            {
                #region Parse header
                m_headerParser = new EasyVoltageHeader();
                Result = InitObject(ref m_headerParser);
                if (!Result) return;
                #endregion
            }
            catch (Exception)
            {
                throw;
            }
            #endregion
        }

        /// <summary>
        /// Set by InitObject to true only for header version 2.1, which matches whether
        /// m_easyVoltageDataMgr was created.
        /// </summary>
        public bool Supported { get; protected set; }

        /// <summary>
        /// To identify the caller program, if the EasyTable is supported by the SMIDataTable
        /// </summary>
        public bool SmiSupported { get { return m_headerParser.Supported; } }
        /// <summary>
        /// Reports false when the data manager was not created, so an unsupported version never
        /// counts as having a language pack.
        /// </summary>
        public bool LanguagePackSupported
        {
            get
            {
                bool bRet = false;

                if (m_easyVoltageDataMgr == null) return bRet;
                bRet = m_easyVoltageDataMgr.LanguagePackSupported;

                return bRet;
            }
        }

        #region Header interface
        /// <summary>
        /// These read straight from the header parser, and DeviceCount maps to its
        /// DeviceDescriptorCount.
        /// </summary>
        public String Signature { get { return m_headerParser.Signature; } }
        public int Length { get { return m_headerParser.Length; } }
        public int Revision { get { return m_headerParser.Revision; } }
        public int Checksum { get { return m_headerParser.Checksum; } }
        public uint DeviceCount { get { return m_headerParser.DeviceDescriptorCount; } }
        #endregion

        #region EasyVoltageDevideDescription
        public void GetCurrentValue(ulong ulDeviceIndex, ref Norrano.EasyFunctions.EasyVoltageDeviceDescription pEasyVoltageDeviceDescription)
        {
            if (m_easyVoltageDataMgr == null) return;

            try
            {
                m_easyVoltageDataMgr.GetCurrentValue(ulDeviceIndex, ref pEasyVoltageDeviceDescription);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        public void GetCurrentValue(ref List<Norrano.EasyFunctions.EasyVoltageDeviceDescription> pEasyVoltageDeviceDescriptions)
        {
            // The caller's list is cleared before the null check, so when there is no data manager
            // it comes back empty rather than unchanged.
            if (pEasyVoltageDeviceDescriptions.Count > 0) pEasyVoltageDeviceDescriptions.Clear();
            if (m_easyVoltageDataMgr == null) return;

            try
            {
                m_easyVoltageDataMgr.GetCurrentValue(ref pEasyVoltageDeviceDescriptions);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Writes are skipped without notice when no data manager exists. Failures from the data
        /// manager are logged and rethrown.
        /// </summary>
        public void SetCurrentValue(ulong ulDeviceIndex, ulong newValue)
        {
            if (m_easyVoltageDataMgr == null) return;

            try
            {
                m_easyVoltageDataMgr.SetCurrentValue(ulDeviceIndex, newValue);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        public void SetCurrentValue(List<EasyCurrentValue> oEasyCurrentValues)
        {
            if (m_easyVoltageDataMgr == null) return;

            try
            {
                m_easyVoltageDataMgr.SetCurrentValue(oEasyCurrentValues);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }
        #endregion

        #region Level 4
        public void GetTitle(ulong stringTokenId, out string pTitle)
        {
            // pTitle is set to empty first because an out parameter must be assigned on every
            // path, including the early return.
            pTitle = string.Empty;

            if (m_easyVoltageDataMgr == null) return;

            m_easyVoltageDataMgr.GetTitle(stringTokenId, out pTitle);
        }
        #endregion

        #region Private member
        private bool InitObject(ref EasyVoltageHeader headerParser)
        {
            bool bRet = false;

            Norrano.NativeAPI.NativeDataStructure.EASY_FUNCTION_VERSION stucVersion;
            stucVersion.majorVersion = 0x00;
            stucVersion.minorVersion = 0x00;

            //get Header Version
            headerParser.GetVersion(out stucVersion);

            try
            {
                // Only an exact 2.1 match creates the data manager. Version 2.2 or 3.1, for
                // example, leaves Supported false and returns false, and the constructor then
                // stops.
                if (stucVersion.majorVersion == 0x02 && stucVersion.minorVersion == 0x01)
                {
                    m_easyVoltageDataMgr = new EasyVoltageData();
                    bRet = true;
                }
                Supported = bRet;
            }
            catch (Exception)
            {
                throw;
            }
            return bRet;
        }
        #endregion
}
}
