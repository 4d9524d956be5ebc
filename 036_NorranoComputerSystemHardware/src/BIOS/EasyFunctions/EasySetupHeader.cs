using System;

namespace Norrano.ComputerSystemHardware.BIOS.EasyFunctions
{    
    /// <summary>
    /// <para>
    /// The EasySetupHeader class is the object declaration of the System BIOS
    /// shared memory buffer that with the RegionSignature "$EZSETUP".
    /// The RegionSignature "$EZSETUP" indicats the shared memoryregion is for
    /// providing users a simple way to modify BIOS settings and read current 
    /// values of BIOS settings.
    /// </para>
    /// <para>
    /// The object is to parse the information of the required data to get 
    /// access to the shared memory and the system BIOS shared memory region
    /// with the RegionSignature "$EZSETUP" to access the buffer.
    /// </para>
    /// </summary>
    /// <seealso cref="Norrano.ComputerSystemHardware.BIOS.EasyFunctions.EasyFunctionHeader"/>
    internal class EasySetupHeader : EasyFunctionHeader
    {
        /// <summary>
        /// The signature and command index must match those in EasySetupData, because both identify
        /// the same shared region and SMI command.
        /// </summary>
        private const string STR_EZSETUP_SIGNATURE = "$EZSETUP";
        private const uint CMD_INDEX_EZSETUP = 0x65;

        /// <summary>
        /// The EasySetupHeader class constructor to get the information to understand
        /// the port of the SW SMI that is used to notify System BIOS and the shared
        /// memory can be accessed for the System BIOS SMRAM buffer.
        /// </summary>
        /// <exception cref="System.Exception">
        /// </exception>
        /// <seealso cref="System.Exception"/>
        public EasySetupHeader()
        {
            bool bSupported;
            int iPort = 0;
            uint ulValue = 0; 

            try
            {
                // Without an SMI data file, the port, support state and buffer address come from
                // live port I/O. Each step depends on the one before, so a failure returns with
                // the remaining properties unset.
                if (!m_smiDataParser.FileExists)
                {
                    if (!RetrieveSmiPort(out iPort))
                        return;

                    SwSmiPort = iPort;

                    if (!RetrieveSupportStatus(CMD_INDEX_EZSETUP, SwSmiPort,
                        out bSupported))
                        return;

                    // Supported is set before the address query. If that query fails, Supported
                    // can be true while BufferPhysicalAddress stays unset.
                    Supported = bSupported;

                    if (!RetrieceAttribute(CMD_INDEX_EZSETUP, SwSmiPort,
                        out ulValue))
                        return;

                    BufferPhysicalAddress = ulValue;
                }
                else
                {
                    // With a data file present, the values for the "$EZSETUP" entry come from the
                    // file instead of port I/O.
                    SmiDataCollection smiDatas = new SmiDataCollection();
                    SmiData smiObj = new SmiData();

                    m_smiDataParser.Read(ref smiDatas);
                    RetrieveSmiData(STR_EZSETUP_SIGNATURE, ref smiDatas, ref smiObj);

                    SwSmiPort = smiObj.Port;
                    Supported = smiObj.Supported;
                    BufferPhysicalAddress = smiObj.BufferPhysicalAddress;
                }

                // The header (length and descriptor count) is read after the source branch, on
                // both paths, from whichever port and address were chosen.
                RetrieveHeaderInfo(CMD_INDEX_EZSETUP, SwSmiPort,
                    BufferPhysicalAddress, STR_EZSETUP_SIGNATURE,
                    out m_ezsHeader);

            }
            catch 
            {
                throw;
            }
        }

        /// <summary>
        /// The EasySetupHeader class constructor to access the shared memory for System
        /// BIOS SMRAM buffer. The constructor can retrieve the port of the SW SMI that is
        /// used to notify System BIOS and obey the value of the input arguement if the 
        /// function library dll has a built-in smi data file.
        /// </summary>
        /// <param name="bSmiDataFile">
        /// <para>true if you don't want to RwMem driver to call native API Port I/O and can
        ///  access to shared memory after building a complete CSH class library.</para>
        /// <para>false if you want to call RwMem driver to access port I/O to get access to
        ///  the shared memory.</para>
        /// </param>
        /// <exception cref="System.Exception">
        /// </exception>
        /// <seealso cref="System.Exception"/>
        public EasySetupHeader(bool bSmiDataFile)
        {
            bool bSupported = false;
            int iSmiPort = 0;
            uint ulValue = 0;
            
            try
            {
                // A data file is used only when the caller asks for one and it exists. Otherwise
                // this falls back to live port queries.
                if (!bSmiDataFile ||
                    (bSmiDataFile && !m_smiDataParser.FileExists))
                {
                    if (!RetrieveSmiPort(out iSmiPort))
                        return;

                    SwSmiPort = iSmiPort;

                    if (!RetrieveSupportStatus(CMD_INDEX_EZSETUP, SwSmiPort,
                        out bSupported))
                        return;

                    Supported = bSupported;

                    if (!RetrieceAttribute(CMD_INDEX_EZSETUP, SwSmiPort,
                        out ulValue))
                        return;

                    BufferPhysicalAddress = ulValue;
                }
                else
                {
                    SmiDataCollection smiDatas = new SmiDataCollection();
                    SmiData smiObj = new SmiData();

                    m_smiDataParser.Read(ref smiDatas);
                    RetrieveSmiData(STR_EZSETUP_SIGNATURE, ref smiDatas, ref smiObj);

                    SwSmiPort = smiObj.Port;
                    Supported = smiObj.Supported;
                    BufferPhysicalAddress = smiObj.BufferPhysicalAddress;
                }

                RetrieveHeaderInfo(CMD_INDEX_EZSETUP, SwSmiPort,
                    BufferPhysicalAddress, STR_EZSETUP_SIGNATURE,
                    out m_ezsHeader);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The EasySetupHeader class constructor to access the shared memory directly.
        /// The constructor obey all the argeuments passed in.
        /// </summary>
        /// <param name="bSmiDataFile">
        /// <para>true if you don't want to RwMem driver to call native API Port I/O and can
        ///  access to shared memory after building a complete CSH class library.</para>
        /// <para>false if you want to call RwMem driver to access port I/O to get access to
        ///  the shared memory.</para>
        /// </param>
        /// <param name="smiPort">
        /// The port of the SW SMI that is used to notify System BIOS
        /// </param>
        /// <exception cref="System.Exception">
        /// </exception>
        /// <seealso cref="System.Exception"/>
        public EasySetupHeader(bool bSmiDataFile, int smiPort)
        {
            bool bSupported = false;
            uint ulValue = 0;

            try
            {
                if (!bSmiDataFile ||
                    (bSmiDataFile && !m_smiDataParser.FileExists))
                {
                    // The caller's port is used as given. No port discovery takes place, so a
                    // wrong port gives a false support result.
                    SwSmiPort = smiPort;

                    if (!RetrieveSupportStatus(CMD_INDEX_EZSETUP, SwSmiPort,
                        out bSupported))
                        return;

                    Supported = bSupported;

                    if (!RetrieceAttribute(CMD_INDEX_EZSETUP, SwSmiPort,
                        out ulValue))
                        return;

                    BufferPhysicalAddress = ulValue;
                }
                else
                {
                    SmiDataCollection smiDatas = new SmiDataCollection();
                    SmiData smiObj = new SmiData();

                    m_smiDataParser.Read(ref smiDatas);
                    RetrieveSmiData(STR_EZSETUP_SIGNATURE, ref smiDatas, ref smiObj);

                    SwSmiPort = smiObj.Port;
                    Supported = smiObj.Supported;
                    BufferPhysicalAddress = smiObj.BufferPhysicalAddress;
                }

                RetrieveHeaderInfo(CMD_INDEX_EZSETUP, SwSmiPort,
                    BufferPhysicalAddress, STR_EZSETUP_SIGNATURE,
                    out m_ezsHeader);
            }
            catch
            {
                throw;
            }
        }
    }
}
