namespace Norrano.ComputerSystemHardware.BIOS.EasyFunctions
{
    using System;
    using System.Collections.Generic;

    using Norrano.ComputerSystemHardware.BIOS;

    /// <summary>
    /// The easy setup com wrapper class implements the IEasySetup interface.
    /// This class is a wrapper class and uses the other easy function related classes
    /// to implement the IEasySetup interface.
    /// </summary>
    /// <remarks>
    /// The easy setup com wrapper.
    /// </remarks>
    public class EasySetupComWrapper : IEasySetup
    {
        // for singleton
        private static EasySetupComWrapper m_instance = null;

        private EasySetupHeader m_headerParser;
        /// <summary>
        /// Stays null unless the header version check passes; every data method checks for null and
        /// returns quietly instead of throwing.
        /// </summary>
        private EasySetupData m_easySetupDataMgr; // Single instance is enough

        /// <summary>
        /// Initializes a new instance of the EasySetupComWrapper class.
        /// </summary>
        /// <remarks>
        /// The header is read and its version is checked. Only when the version
        /// is supported is the easy setup data manager created.
        /// </remarks>
        public EasySetupComWrapper()
        {
            // Any exception during header reading leaves Supported false rather than escaping the
            // constructor.
            bool bInitialized = false;

            try
            {
                m_headerParser = new EasySetupHeader();

                // True only when the header reports version 2.0; that is also what creates the
                // data manager.
                bInitialized = this.InitObject(ref m_headerParser); // Is EasySetup installed?

                Supported = bInitialized;
            }
            catch
            {
                Supported = false;
            }
        }

        /// <summary>
        /// Gets Instance.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        /// <remarks>
        /// Creates the single instance on first use.
        /// </remarks>
        public static EasySetupComWrapper Instance
        {
            get
            {
                // Lazy creation with no locking, so two threads arriving at the same time could
                // each build an instance.
                return m_instance ?? (m_instance = new EasySetupComWrapper());
            }
        }
        #region Properties

        /// <summary>
        /// Gets a value indicating whether Supported.
        /// </summary>
        /// <value>
        /// Value specifying whether the computer support easy setup.
        /// </value>
        /// <remarks>
        /// Check whether the variable has been initialized.
        /// </remarks>
        public bool Supported
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets a value indicating whether SmiSupported.
        /// </summary>
        /// <value>
        /// The get easy setup supported status value.
        /// </value>
        /// <remarks>
        /// Whether the EasySetup SMI functions are supported.
        /// </remarks>
        public bool SmiSupported //  EASYSETUP_GetSupportStatus
        {
            get
            {
                // Reflects the SMI support flag from the header, which is separate from Supported,
                // the version check result.
                return m_headerParser.Supported;
            }
        }
        /// <summary>
        /// Gets a value indicating whether LanguagePackSupported.
        /// </summary>
        /// <value>
        /// Value specifying whether the computer supports language pack.
        /// </value>
        /// <remarks>
        /// The easy setup language pack supported status value.
        /// </remarks>
        public bool LanguagePackSupported
        {
            get
            {
                bool bSupported = false;

                // Reports false, not an error, when the version check failed.
                if (null == m_easySetupDataMgr) { return bSupported; }

                bSupported = m_easySetupDataMgr.Language.IsLanguagePackSupported;

                return bSupported;
            }
        }
        /// <summary>
        /// Gets the easy setup signature.
        /// </summary>
        /// <remarks>
        /// The get easy setup signature.
        /// </remarks>
        public string Signature // GetSignature
        {
            get
            {
                return m_headerParser.Signature;
            }
        }

        /// <summary>
        /// Gets the easy setup length.
        /// </summary>
        /// <remarks>
        /// The get easy setup length.
        /// </remarks>
        public int Length // GetLength
        {
            get
            {
                return m_headerParser.Length;
            }
        }

        /// <summary>
        /// Gets the easy setup revision.
        /// </summary>
        /// <remarks>
        /// The get easy setup revision.
        /// </remarks>
        public int Revision // GetRevision
        {
            get
            {
                return m_headerParser.Revision;
            }
        }

        /// <summary>
        /// Gets the easy setup checksum.
        /// </summary>
        /// <remarks>
        /// The get easy setup checksum.
        /// </remarks>
        public int Checksum // GetChecksum
        {
            get
            {
                return m_headerParser.Checksum;
            }
        }

        /// <summary>
        /// Gets the device count for the easy setup.
        /// </summary>
        /// <remarks>
        /// The get count.
        /// </remarks>
        public uint DeviceCount
        {
            get
            {
                return m_headerParser.DeviceDescriptorCount;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// This function gets the current value of the specified device index 
        /// </summary>
        /// <param name="ulDeviceIndex">device index of the device</param>
        /// <param name="pEasySetupDeviceDescription">the easy setup device description</param>
        public void GetCurrentValue(ulong ulDeviceIndex, ref EasySetupDeviceDescription pEasySetupDeviceDescription) // GetValue
        {
            if (null == m_easySetupDataMgr) { return; }

            try
            {
                m_easySetupDataMgr.GetCurrentValue(ulDeviceIndex, ref pEasySetupDeviceDescription);
            }
            catch { throw; }
        }

        /// <summary>
        /// This function gets all the current value of the specified device 
        /// </summary>
        /// <param name="pEasySetupDeviceDescriptions">the easy setup device descriptions</param>
        public void GetCurrentValue(ref List<EasySetupDeviceDescription> pEasySetupDeviceDescriptions)  // GetValues
        {
            // The list is emptied before the null check, so an unsupported platform returns an
            // empty list rather than stale entries.
            if (pEasySetupDeviceDescriptions.Count > 0)
            {
                pEasySetupDeviceDescriptions.Clear();
            }

            if (null == m_easySetupDataMgr) { return; }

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
        /// Does nothing when the data manager was never created, so callers get no sign that the
        /// write was skipped.
        /// </summary>
        public void SetCurrentValue(ulong ulDeviceIndex, ulong newValue)  // SetValue
        {
            if (null == m_easySetupDataMgr) { return; }

            try
            {
                m_easySetupDataMgr.SetCurrentValue(ulDeviceIndex, newValue);
            }
            catch
            {
                throw;
            }
        }

        public void SetCurrentValue(List<EasyCurrentValue> oEasyCurrentValues)  // SetValues
        {
            if (null == m_easySetupDataMgr) { return; }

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
        /// This function gets the title of the specified string token.
        /// </summary>
        /// <param name="stringTokenId">The token ID.</param>
        /// <param name="pTitle">The title.</param>
        public void GetTitle(ushort stringTokenId, out string pTitle)  // GetTitle
        {
            // Set first so the out value is defined even on the early return.
            pTitle = string.Empty;

            if (null == m_easySetupDataMgr) { return; }
            try
            {
                m_easySetupDataMgr.GetTitle(stringTokenId, out pTitle);
            }
            catch { throw; }
        }

        public int WriteAllBytes(string filePath)
        {
            int retVal = 0;

            if (null == m_easySetupDataMgr) { return retVal; }

            // IsNullOrWhiteSpace already covers the null and empty cases; any such path returns 0
            // without writing.
            if (string.IsNullOrEmpty(filePath) || string.IsNullOrWhiteSpace(filePath)) { return retVal; }

            // Whatever the data manager returns is passed back unchanged; 0 is also returned for
            // the early exits.
            retVal = m_easySetupDataMgr.WriteAllBytes(filePath);

            return retVal;
        }
        #endregion

        #region Helper Methods
        private bool InitObject(ref EasySetupHeader headerParser)
        {
            bool bInitialized = false;

            // Check whether the platform supports this API.

            EASY_FUNCTION_VERSION easyFunctionVersion;
            easyFunctionVersion.majorVersion = 0;
            easyFunctionVersion.minorVersion = 0;

            headerParser.GetVersion(out easyFunctionVersion);

            // Only exactly 2.0 is accepted; 2.1 or 3.0 leaves the platform unsupported.
            if ( 2 == easyFunctionVersion.majorVersion && 0 == easyFunctionVersion.minorVersion )
            {
                m_easySetupDataMgr = new EasySetupData();
                bInitialized = true;
            }

            return bInitialized;
        }
        #endregion

    }
}
