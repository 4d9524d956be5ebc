/*
 * Gives public access to the setup table, following the same pattern as the health wrapper but
 * also allowing values to be written. The constructor builds an EasySetupHeader and creates an
 * EasySetupData manager only when the header reports version 2.0 exactly. Reads, writes, titles
 * and file dumps then pass through to the manager. When there is no manager, they do nothing or
 * return empty or zero. There is no multi-language switch here.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Security.Permissions;

namespace Norrano.ComputerSystemHardware.BIOS.EasyMethods
{
    public class EasySetupComWrapper : IEasySetup
    {
        /// <summary>
        /// Shared instance, created on the first read of Instance and reused after that.
        /// </summary>
        private static EasySetupComWrapper m_instance = null;
        private EasySetupHeader m_headerParser = null;
        private EasySetupData m_easySetupDataMgr = null;

        /// <summary>
        /// Any exception from building the header or checking its version is caught and shows only
        /// as Supported being false.
        /// </summary>
        public EasySetupComWrapper()
        {
            bool bSmi = false;

            try
            {
                m_headerParser = new EasySetupHeader();

                bSmi = InitObject(ref m_headerParser);
                Supported = bSmi;
            }
            catch
            {
                Supported = false;
            }
        }

        public static EasySetupComWrapper Instance
        {
            get
            {
                // Built once with the parameterless constructor, and the same object is returned
                // on every later read.
                if (m_instance == null)
                    m_instance = new EasySetupComWrapper();

                return m_instance;
            }
        }

        public bool Supported { get; protected set; }

        /// <summary>
        /// Reports only what the header found. It can be true while Supported is false, when the
        /// version is not 2.0.
        /// </summary>
        public bool SmiSupported
        {
            get { return m_headerParser.Supported; }
        }

        public bool LanguagePackSupported
        {
            get
            {
                bool bSupported = false;
                if (m_easySetupDataMgr == null) return bSupported;

                bSupported = m_easySetupDataMgr.Language.IsLanguagePackSupported;
                return bSupported;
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
        /// With no manager, the caller's description is left exactly as it was passed in.
        /// </summary>
        public void GetCurrentValue(UInt64 ulDeviceIndex, ref EasySetupDeviceDescription pEasySetupDeviceDescription)
        {
            if (m_easySetupDataMgr == null) return;

            try
            {
                m_easySetupDataMgr.GetCurrentValue(ulDeviceIndex, ref pEasySetupDeviceDescription);
            }
            catch
            {
                throw;
            }
        }

        public void GetCurrentValue(ref List<EasySetupDeviceDescription> pEasySetupDeviceDescriptions)
        {
            // Emptied before the manager check, so an unsupported wrapper returns an empty list.
            if (pEasySetupDeviceDescriptions.Count > 0)
                pEasySetupDeviceDescriptions.Clear();

            if (m_easySetupDataMgr == null) return;

            try
            {
                m_easySetupDataMgr.GetCurrentValue(ref pEasySetupDeviceDescriptions);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Without a manager the write silently does nothing, so callers must check Supported to
        /// know whether a value could have been written.
        /// </summary>
        public void SetCurrentValue(UInt64 ulDeviceIndex, UInt64 newValue)
        {
            if (m_easySetupDataMgr == null) return;

            try
            {
                m_easySetupDataMgr.SetCurrentValue(ulDeviceIndex, newValue);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The list is handed over unchanged, and without a manager nothing is written.
        /// </summary>
        public void SetCurrentValue(List<EasyCurrentValue> oEasyCurrentValues)
        {
            if (m_easySetupDataMgr == null) return;

            try
            {
                m_easySetupDataMgr.SetCurrentValue(oEasyCurrentValues);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Set first so the out value is defined even when there is no manager.
        /// </summary>
        public void GetTitle(UInt16 stringTokenId, out string pTitle)
        {
            pTitle = string.Empty;
            if (m_easySetupDataMgr == null) return;

            try
            {
                m_easySetupDataMgr.GetTitle(stringTokenId, out pTitle);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns 0 without a manager or for a null, empty or whitespace path. Otherwise it passes
        /// the manager's result straight back, and any exception from the manager reaches the
        /// caller.
        /// </summary>
        public int WriteAllBytes(string filePath)
        {
            int bSucceeded = 0;

            if (m_easySetupDataMgr == null) return bSucceeded;
            if (string.IsNullOrEmpty(filePath) || string.IsNullOrWhiteSpace(filePath)) return bSucceeded;

            bSucceeded = m_easySetupDataMgr.WriteAllBytes(filePath);

            return bSucceeded;
        }

        /// <summary>
        /// Only version 2.0 exactly creates the manager. Any other version leaves it null, which
        /// makes Supported false.
        /// </summary>
        private bool InitObject(ref EasySetupHeader headerParser)
        {
            bool bSmi = false;
            EASY_FUNCTION_VERSION oVer;

            oVer.majorVersion = 0;
            oVer.minorVersion = 0;

            headerParser.GetVersion(out oVer);
            if (oVer.majorVersion == 2 && oVer.minorVersion == 0)
            {
                m_easySetupDataMgr = new EasySetupData();
                bSmi = true;
            }

            return bSmi;
        }
    }
}
