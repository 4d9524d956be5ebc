using System;
using System.Collections.Generic;

namespace Norrano.ComputerSystemHardware.BIOS.EasyMethods
{
    /// <summary>
    /// Voltage access wrapper. The data manager is created only for header version 2.1, and every
    /// data call quietly does nothing without it.
    /// </summary>
    public class EasyVoltageComWrapper : IEasyVoltage
    {
        private static EasyVoltageComWrapper m_instance;
        private EasyVoltageHeader m_headerParser;
        private EasyVoltageData m_easyVoltageDataMgr;

        /// <summary>
        /// Exceptions in construction are caught and leave Supported false. Supported reflects the
        /// version check, not only the firmware support flag.
        /// </summary>
        public EasyVoltageComWrapper()
        {
            bool bSuccess = false;

            try
            {
                m_headerParser = new EasyVoltageHeader();
                bSuccess = InitObject(ref m_headerParser);
                Supported = bSuccess;
            }
            catch
            {
                Supported = false;
            }
        }

        public static EasyVoltageComWrapper Instance
        {
            // Lazy creation without locking, the same as the fan wrapper.
            get { return m_instance ?? (m_instance = new EasyVoltageComWrapper()); }
        }

        /// <summary>
        /// Specifies a value indicating whether easy volt method is supported.
        /// </summary>
        public bool Supported
        {
            get;
            protected set;
        }
        /// <summary>
        /// Specifies a value indicating whether easy volt method of software interrupt is supported.
        /// </summary>
        public bool SmiSupported
        {
            get
            {
                return m_headerParser.Supported;
            }
        }

        /// <summary>
        /// Specifies a value indicating whether the title language pack is supported.
        /// </summary>
        public bool LanguagePackSupported
        {
            get
            {
                bool bSuccess = false;

                if (m_easyVoltageDataMgr == null)
                    return bSuccess;

                bSuccess = m_easyVoltageDataMgr.Language.IsLanguagePackSupported;

                return bSuccess;
            }
        }

        /// <summary>
        /// Gets a string containing header informations.
        /// </summary>
        public string Signature
        {
            get
            {
                return m_headerParser.Signature;
            }
        }

        /// <summary>
        /// Gets an integer, as in binary form, containing the length in bytes of the header from this item of data.
        /// </summary>
        public int Length
        {
            get
            {
                return m_headerParser.Length;
            }
        }

        /// <summary>
        /// Gets an integer, as in binary form, containing the revision of the header from this item of data.
        /// </summary>
        public int Revision
        {
            get
            {
                return m_headerParser.Revision;
            }
        }

        /// <summary>
        /// Gets an integer, as in binary form, containing the checksum of the header from this item of data.
        /// </summary>
        public int Checksum
        {
            get
            {
                return m_headerParser.Checksum;
            }
        }

        /// <summary>
        /// Gets an Unsigned integer, as in binary form, containing the device count of the specified item.
        /// </summary>
        public uint DeviceCount
        {
            get
            {
                return m_headerParser.DeviceDescriptorCount;
            }
        }

        /// <summary>
        /// Retrieves the current value.
        /// </summary>
        /// <param name="ulDeviceIndex">Specifies the device index of the voltage.</param>
        /// <param name="pEasyVoltageDeviceDescription">Specifies a reference to an structure object that will receive voltage information.</param>
        /// <exception cref="System.Runtime.InteropServices.COMException">
        /// Failed to retrieve the device information form BIOS SMI data.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        /// The specified device index is not supported. 
        /// </exception>
        public void GetCurrentValue(ulong ulDeviceIndex, ref EasyVoltageDeviceDescription pEasyVoltageDeviceDescription)
        {
            if (m_easyVoltageDataMgr == null)
                return;
            try
            {
                m_easyVoltageDataMgr.GetCurrentValue(ulDeviceIndex, ref pEasyVoltageDeviceDescription);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Retrieves the current value.
        /// </summary>
        /// <param name="pEasyVoltageDeviceDescriptions">Specifies a reference to an list object that will receive voltage information.</param>
        /// <exception cref="System.Runtime.InteropServices.COMException">
        /// Failed to retrieve the device informations form BIOS SMI data.
        /// </exception>
        public void GetCurrentValue(ref List<EasyVoltageDeviceDescription> pEasyVoltageDeviceDescriptions)
        {
            if (pEasyVoltageDeviceDescriptions.Count > 0)
            {
                pEasyVoltageDeviceDescriptions.Clear();
            }

            if (m_easyVoltageDataMgr == null)
                return;
            try
            {
                m_easyVoltageDataMgr.GetCurrentValue(ref pEasyVoltageDeviceDescriptions);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sets a new current value to the specified voltage.
        /// </summary>
        /// <param name="ulDeviceIndex">Specifies the device index of the voltage.</param>
        /// <param name="newValue">Specifies the new voltage value.</param>
        /// <exception cref="System.Runtime.InteropServices.COMException">
        /// Failed to set the current value form BIOS SMI data.
        /// </exception>
        public void SetCurrentValue(ulong ulDeviceIndex, ulong newValue)
        {
            if (m_easyVoltageDataMgr == null)
                return;
            try
            {
                m_easyVoltageDataMgr.SetCurrentValue(ulDeviceIndex, newValue);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sets the current values.
        /// </summary>
        /// <param name="oEasyCurrentValues">Specifies a collection object that containing the device index and updated value.</param>
        /// <exception cref="System.Runtime.InteropServices.COMException">
        /// Failed to set the current values form BIOS SMI data.
        /// </exception>
        public void SetCurrentValue(List<EasyCurrentValue> oEasyCurrentValues)
        {
            if (m_easyVoltageDataMgr == null)
                return;
            try
            {
                m_easyVoltageDataMgr.SetCurrentValue(oEasyCurrentValues);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Retrieves the voltage device title.
        /// </summary>
        /// <param name="stringTokenId">Specifies the title's token value.</param>
        /// <param name="pTitle">Specifies the title of this item of data.</param>
        /// <exception cref="System.Runtime.InteropServices.COMException">
        /// Failed to retrieve the title form BIOS data.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        /// The TITLE language pack is not supported.
        /// </exception>
        public void GetTitle(ulong stringTokenId, out string pTitle)
        {
            pTitle = string.Empty;

            if (m_easyVoltageDataMgr == null)
                return;

            m_easyVoltageDataMgr.GetTitle(stringTokenId, out pTitle);
        }

        /// <summary>
        /// A missing manager or a blank path skips the write and returns 0.
        /// </summary>
        public int WriteAllBytes(string filePath)
        {
            int writeBytes = 0;
            if (m_easyVoltageDataMgr == null)
                return writeBytes;

            if (string.IsNullOrEmpty(filePath) || string.IsNullOrWhiteSpace(filePath))
                return writeBytes;

            try
            {
                writeBytes = m_easyVoltageDataMgr.WriteAllBytes(filePath);
            }
            catch
            {
                throw;
            }

            return writeBytes;
        }

        /// <summary>
        /// Only major version 2 with minor version 1 creates the data manager. Every other version
        /// leaves it null and returns false.
        /// </summary>
        private bool InitObject(ref EasyVoltageHeader headerParser)
        {
            bool bSuccess = false;
            EASY_FUNCTION_VERSION eVersion;
            eVersion.majorVersion = 0;
            eVersion.minorVersion = 0;

            headerParser.GetVersion(out eVersion);
            if (eVersion.majorVersion == 2 && eVersion.minorVersion == 1)
            {
                m_easyVoltageDataMgr = new EasyVoltageData();
                bSuccess = true;
            }

            return bSuccess;
        }
    }
}
