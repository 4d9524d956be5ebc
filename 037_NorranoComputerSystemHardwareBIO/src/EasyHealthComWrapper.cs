/*
 * Gives public access to the health table. The constructor builds an EasyHealthHeader, and it
 * creates an EasyHealthData manager only when the header reports version 2.0 exactly. Signature,
 * length, revision, checksum and device count are read straight from the header object. Value,
 * title and file requests go to the manager. When there is no manager, these requests return at
 * once with empty or zero results, so Supported tells callers whether any data will come back.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Security.Permissions;

namespace Norrano.ComputerSystemHardware.BIOS.EasyMethods
{
    public class EasyHealthComWrapper : IEasyHealth
    {
        /// <summary>
        /// Shared instance, created on the first read of Instance and reused after that.
        /// </summary>
        private static EasyHealthComWrapper m_instance = null;
        private EasyHealthHeader m_headerParser = null;
        private EasyHealthData m_easyHealthDataMgr = null;

        public EasyHealthComWrapper() : this(false)
        {

        }
        /// <summary>
        /// Any exception from building the header or checking its version is caught here and shows
        /// only as Supported being false. The parameterless constructor passes false, so
        /// multi-language titles are off unless this overload is used.
        /// </summary>
        public EasyHealthComWrapper(bool bEnableMultiLanguage)
        {
            bool bSmi = false;

            try
            {
                m_headerParser = new EasyHealthHeader();

                bSmi = InitObject(ref m_headerParser, bEnableMultiLanguage);
                Supported = bSmi;
            }
            catch
            {
                Supported = false;
            }
        }

        public static EasyHealthComWrapper Instance
        {
            get
            {
                // Built with the parameterless constructor, so the shared instance always has
                // multi-language titles turned off.
                if (m_instance == null)
                    m_instance = new EasyHealthComWrapper();

                return m_instance;
            }
        }

        public bool Supported { get; protected set; }

        /// <summary>
        /// Reports only what the header found. It can be true while Supported is false, for example
        /// when the header reports version 1.0.
        /// </summary>
        public bool SmiSupported
        {
            get { return m_headerParser.Supported; }
        }

        /// <summary>
        /// False when no manager was created, because there is then no language state to ask.
        /// </summary>
        public bool LanguagePackSupported
        {
            get
            {
                bool bSupported = false;
                if (m_easyHealthDataMgr == null) return bSupported;

                bSupported = m_easyHealthDataMgr.Language.IsLanguagePackSupported;
                return bSupported;
            }
        }

        public bool EnableMultiLanguage
        {
            get
            {
                bool bEnabled = false;
                if (m_easyHealthDataMgr == null) return bEnabled;

                bEnabled = m_easyHealthDataMgr.Language.IsEnabled;
                return bEnabled;
            }
        }

        public string Signature
        {
            get { return m_headerParser.Signature; }
        }

        public int Length
        {
            get { return m_headerParser.Length; }
        }

        public int Revision
        {
            get { return m_headerParser.Revision; }
        }

        public int Checksum
        {
            get { return m_headerParser.Checksum; }
        }

        public uint DeviceCount
        {
            get { return m_headerParser.DeviceDescriptorCount; }
        }

        /// <summary>
        /// With no manager, the caller's description is left exactly as it was passed in. The
        /// manager itself zeroes it before reading.
        /// </summary>
        public void GetCurrentValue(UInt64 ulDeviceIndex, ref EasyHealthDeviceDescription pEasyHealthDeviceDescription)
        {
            if (m_easyHealthDataMgr == null) return;

            try
            {
                m_easyHealthDataMgr.GetCurrentValue(ulDeviceIndex, ref pEasyHealthDeviceDescription);
            }
            catch
            {
                throw;
            }
        }

        public void GetCurrentValue(ref List<EasyHealthDeviceDescription> pEasyHealthDeviceDescriptions)
        {
            // The list is emptied before the manager check, so an unsupported wrapper hands back
            // an empty list and not stale entries.
            if (pEasyHealthDeviceDescriptions.Count > 0)
                pEasyHealthDeviceDescriptions.Clear();

            if (m_easyHealthDataMgr == null) return;

            try
            {
                m_easyHealthDataMgr.GetCurrentValue(ref pEasyHealthDeviceDescriptions);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Set first so the out value is defined even when there is no manager.
        /// </summary>
        public void GetTitle(UInt16 applicationID, out string pTitle)
        {
            pTitle = string.Empty;
            if (m_easyHealthDataMgr == null) return;

            try
            {
                m_easyHealthDataMgr.GetTitle(applicationID, out pTitle);
            }
            catch
            {
                throw;
            }
        }

        public int WriteAllBytes(string filePath)
        {
            // Returns 0 without a manager, or when the path is null, empty or only whitespace.
            int bSucceeded = 0;

            if (m_easyHealthDataMgr == null) return bSucceeded;
            if (string.IsNullOrEmpty(filePath) || string.IsNullOrWhiteSpace(filePath)) return bSucceeded;

            try
            {
                // The data manager's result is returned so callers can tell whether the write worked.
                bSucceeded = Convert.ToInt32(m_easyHealthDataMgr.WriteAllBytes(filePath));
            }
            catch
            {
                throw;
            }

            return bSucceeded;
        }

        /// <summary>
        /// Only version 2.0 exactly is accepted. A header reporting 2.1 or 3.0 leaves the manager
        /// null, which makes Supported false.
        /// </summary>
        private bool InitObject(ref EasyHealthHeader headerParser, bool bEnableMultiLanguage)
        {
            bool bSmi = false;
            EASY_FUNCTION_VERSION oVer;

            oVer.majorVersion = 0;
            oVer.minorVersion = 0;

            headerParser.GetVersion(out oVer);
            if (oVer.majorVersion == 2 && oVer.minorVersion == 0)
            {
                m_easyHealthDataMgr = new EasyHealthData(bEnableMultiLanguage);
                bSmi = true;
            }

            return bSmi;
        }
    }
}
