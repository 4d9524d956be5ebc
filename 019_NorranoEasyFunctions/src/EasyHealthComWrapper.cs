using System;
using System.Collections.Generic;
using Norrano.EasyFunctions;

namespace Norrano.EasyFunctions
{
    /// <summary>
    /// Exposes the EasyHealth header and sensor data. The data manager is only created when the
    /// firmware reports revision 2.0. Otherwise every data call returns empty results instead of
    /// throwing.
    /// </summary>
    public class EasyHealthComWrapper : Norrano.EasyFunctions.IEasyHealth
    {
        /// <summary>
        ///  Header information
        /// </summary>
        private EasyHealthHeader m_headerParser;

        /// <summary>
        /// Stays null unless InitObject succeeds. Every member that uses it checks for null first.
        /// </summary>
        private EasyHealthData m_easyHealthDataMgr;
        /// <summary>
        /// Initializes a new instance of the <see cref="EasyHealthComWrapper"/> class.
        /// </summary>
        public EasyHealthComWrapper()
        {
            try
            {
                m_headerParser = new EasyHealthHeader();
                bool br = false;
                // An early return on false leaves Supported false and m_easyHealthDataMgr null.
                // The object is still usable, and its getters return defaults.
                br = InitObject(ref m_headerParser, false);
                if (!br)
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="EasyHealthComWrapper"/> class.
        /// </summary>
        /// <param name="bEnableMultiLanguage">if set to <c>true</c> [b enable multi language].</param>
        public EasyHealthComWrapper(bool bEnableMultiLanguage)
        {
            try
            {
                m_headerParser = new EasyHealthHeader();
                bool br = false;
                // Same as the parameterless constructor, but the language setting is passed
                // through to EasyHealthData.
                br = InitObject(ref m_headerParser, bEnableMultiLanguage);
                if (!br)
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [supported].
        /// </summary>
        /// <value><c>true</c> if [supported]; otherwise, <c>false</c>.</value>
        public bool Supported { get; protected set; }
        /// <summary>
        /// Solution wants to retrieve the SMI support status
        /// </summary>
        public bool SmiSupported { get { return m_headerParser.Supported; } }
        /// <summary>
        /// Gets a value indicating whether [language pack supported].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [language pack supported]; otherwise, <c>false</c>.
        /// </value>
        public bool LanguagePackSupported
        {
            get
            {
                bool br = false;
                if (m_easyHealthDataMgr == null)
                {
                    return br;
                }
                br = m_easyHealthDataMgr.LanguagePackSupported;
                return br;
            }
        }
        /// <summary>
        /// Gets a value indicating whether [enable multi language].
        /// </summary>
        /// <value><c>true</c> if [enable multi language]; otherwise, <c>false</c>.</value>
        public bool EnableMultiLanguage
        {
            get
            {
                bool br = false;
                if (m_easyHealthDataMgr == null)
                {
                    return br;
                }
                br = m_easyHealthDataMgr.EnableMultiLanguage;
                return br;
            }
        }

        /// <summary>
        /// Solution wants to retrieve the function's signature
        /// </summary>
        public String Signature { get { return m_headerParser.Signature; } }
        /// <summary>
        ///  Solution wants to retrieve the data's length
        /// </summary>
        public Int32 Length { get { return m_headerParser.Length; } }
        /// <summary>
        ///  Solution wants to retrieve the function's revision
        /// </summary>
        public Int32 Revision { get { return m_headerParser.Revision; } }
        /// <summary>
        ///  Solution wants to retrieve the function's checksum
        /// </summary>
        public Int32 Checksum { get { return m_headerParser.Checksum; } }
        /// <summary>
        ///  Solution wants to retrieve the function's device count
        /// </summary>
        public UInt32 DeviceCount { get { return m_headerParser.DeviceDescriptorCount; } }

        /// <summary>
        /// Solution wants to retrieve the device description
        /// </summary>
        /// <param name="ulDeviceIndex">the device index of the function</param>
        /// <param name="pEasyHealthDeviceDescription">the device description</param>
        public void GetCurrentValue(UInt64 ulDeviceIndex, ref EasyHealthDeviceDescription pEasyHealthDeviceDescription)
        {
            if (m_easyHealthDataMgr == null)
            {
                return;
            }

            try
            {
                m_easyHealthDataMgr.GetCurrentValue(ulDeviceIndex, ref pEasyHealthDeviceDescription);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }
        /// <summary>
        /// Solution wants to retrieve the device descriptions
        /// </summary>
        /// <param name="pEasyHealthDeviceDescriptions">the device descriptions</param>
        public void GetCurrentValue(ref List<EasyHealthDeviceDescription> pEasyHealthDeviceDescriptions)
        {
            // The caller's list is always cleared first, so an unsupported object returns an empty
            // list and not stale entries.
            if (pEasyHealthDeviceDescriptions.Count > 0)
            {
                pEasyHealthDeviceDescriptions.Clear();
            }
            if (m_easyHealthDataMgr == null)
            {
                return;
            }

            try
            {
                m_easyHealthDataMgr.GetCurrentValue(ref pEasyHealthDeviceDescriptions);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }
        /// <summary>
        /// Retrieves the title.
        /// </summary>
        /// <param name="applicationID">The application ID.</param>
        /// <param name="pTitle">The p title.</param>
        public void GetTitle(UInt16 applicationID, out String pTitle)
        {
            // Set before the null check so the caller gets an empty string when there is no data
            // manager.
            pTitle = string.Empty;
            if (m_easyHealthDataMgr == null)
            {
                return;
            }

            try
            {
                m_easyHealthDataMgr.GetTitle(applicationID, out pTitle);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Inits the object.
        /// </summary>
        /// <param name="headerParser">The header parser.</param>
        /// <param name="bEnableMultiLanguage">if set to <c>true</c> [b enable multi language].</param>
        /// <returns></returns>
        private bool InitObject(ref EasyHealthHeader headerParser, bool bEnableMultiLanguage)
        {
            bool br = false;

            EASY_FUNCTION_VERSION version = new EASY_FUNCTION_VERSION();
            version.majorVersion = 0;
            version.minorVersion = 0;

            // get the version of EasyHealth
            headerParser.GetVersion(out version);

            try
            {
                // Only version 2.0 is accepted. Any other version leaves the data manager null and
                // Supported false.
                if ((version.majorVersion == 2) && (version.minorVersion == 0))
                {
                    m_easyHealthDataMgr = new EasyHealthData(bEnableMultiLanguage);
                    br = true;
                }

                this.Supported = br;
            }
            catch (Exception ex)
            {
                throw;
            }

            return br;
        }


    } // class EasyHealthComWrapper   
} // namespace Norrano.EasyFunctions
