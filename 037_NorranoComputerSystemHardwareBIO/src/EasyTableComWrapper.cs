namespace Norrano.ComputerSystemHardware.BIOS.EasyMethods
{
    /// <summary>
    /// Rebuilds and exposes the cache file that the header classes read in place of live
    /// interrupts.
    /// </summary>
    public class EasyTableComWrapper
    {
        private SmiDataFile m_smiDataMgr;

        public EasyTableComWrapper()
        {
            m_smiDataMgr = new SmiDataFile();
        }

        /// <summary>
        /// Gets a value specifying the physical path of the file.
        /// </summary>
        public string FilePath
        {
            get
            {
                return m_smiDataMgr.FilePath;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the specified file exists.
        /// </summary>
        /// <returns>True if the caller has the required permissions and path contains the name of an existing file; otherwise, false</returns>
        public bool FileExists
        {
            get
            {
                return m_smiDataMgr.FileExists;
            }
        }
        
        /// <summary>
        /// Create or update a cache file used to provide data of veldeno IV, easy vlot and easy fan.
        /// </summary>
        public void UpdateFile()
        {
            // The flag false forces live interrupts for all of these, so a stale cache never feeds
            // back into itself. The setup and voltage headers reuse the port the health header
            // found.
            EasyHealthHeader headerMonitor = new EasyHealthHeader(false);
            EasySetupHeader headerSetup = new EasySetupHeader(false, headerMonitor.SwSmiPort);
            EasyVoltageHeader headerVoltage = new EasyVoltageHeader(false, headerMonitor.SwSmiPort);
            EasySmartFanHeader headerSmartFan = new EasySmartFanHeader(false, headerMonitor.SwSmiPort);
            EasyVoltageHeaderVer48 headerVoltageVer48 = null;
            SmiDataCollection SmiDatas = new SmiDataCollection();
            SmiData SmiData1 = new SmiData();
            SmiData SmiData2 = new SmiData();
            SmiData SmiData3 = new SmiData();
            SmiData SmiData4 = new SmiData();
            try
            {
                SmiData1.Signature = headerMonitor.Signature;
                SmiData1.Supported = headerMonitor.Supported;
                SmiData1.Port = headerMonitor.SwSmiPort;
                SmiData1.BufferPhysicalAddress = headerMonitor.BufferPhysicalAddress;
                SmiDatas.Add(SmiData1);

                SmiData2.Signature = headerSetup.Signature;
                SmiData2.Supported = headerSetup.Supported;
                SmiData2.Port = headerSetup.SwSmiPort;
                SmiData2.BufferPhysicalAddress = headerSetup.BufferPhysicalAddress;
                SmiDatas.Add(SmiData2);

                // The file holds at most one voltage entry. The 4.8 header is tried only when the
                // standard voltage header reports no support.
                if (headerVoltage.Supported)
                {
                    SmiData3.Signature = headerVoltage.Signature;
                    SmiData3.Supported = headerVoltage.Supported;
                    SmiData3.Port = headerVoltage.SwSmiPort;
                    SmiData3.BufferPhysicalAddress = headerVoltage.BufferPhysicalAddress;
                    SmiDatas.Add(SmiData3);
                }
                else
                {
                    headerVoltageVer48 = new EasyVoltageHeaderVer48(false, headerMonitor.SwSmiPort);
                    if (headerVoltageVer48.Supported)
                    {
                        SmiData3.Signature = headerVoltageVer48.Signature;
                        SmiData3.Supported = headerVoltageVer48.Supported;
                        SmiData3.Port = headerVoltageVer48.SwSmiPort;
                        SmiData3.BufferPhysicalAddress = headerVoltageVer48.BufferPhysicalAddress;
                        SmiDatas.Add(SmiData3);
                    }
                }

                SmiData4.Signature = headerSmartFan.Signature;
                SmiData4.Supported = headerSmartFan.Supported;
                SmiData4.Port = headerSmartFan.SwSmiPort;
                SmiData4.BufferPhysicalAddress = headerSmartFan.BufferPhysicalAddress;
                SmiDatas.Add(SmiData4);

                // A voltage entry is written only when one of the two voltage headers reports
                // support; the monitor, setup and smart fan entries are always written.
                m_smiDataMgr.Write(ref SmiDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// True only when all three wrappers report language pack support. Building any of their
        /// singletons can run interrupts, and an exception yields false.
        /// </summary>
        public bool IsLanguagePackSupported()
        {
            bool bSuccess = false;
            try
            {
                if (EasyVoltageComWrapper.Instance.LanguagePackSupported == false)
                    return bSuccess;
                if (EasyHealthComWrapper.Instance.LanguagePackSupported == false)
                    return bSuccess;
                if (EasySetupComWrapper.Instance.LanguagePackSupported == false)
                    return bSuccess;

                bSuccess = true;
            }
            catch
            {
                bSuccess = false;
            }

            return bSuccess;
        }
    }
}
