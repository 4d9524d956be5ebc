/*
 * Rebuilds the SMI data file from live firmware headers and checks language pack availability
 * across the voltage, health and setup wrappers. UpdateFile builds one header per function and
 * copies each header's signature, support flag, port and buffer address into an SmiData entry. It
 * then writes the collection through the SmiDataFile it owns. IsLanguagePackSupported constructs
 * the three wrappers and reports true only when each of them says it supports language packs.
 */
using System;
using Norrano.EasyFunctions.DataStructure;

namespace Norrano.EasyFunctions
{
    public class EasyTableComWrapper
    {
        /// <summary>
        /// Created once per wrapper. FilePath and FileExists report on it, and UpdateFile writes
        /// through it.
        /// </summary>
        private SmiDataFile m_smiDataMgr = null;

        public EasyTableComWrapper()
        {
            m_smiDataMgr = new SmiDataFile();
        }

        public String FilePath { get { return m_smiDataMgr.FilePath; } }
        public bool FileExists { get { return m_smiDataMgr.FileExists; } }

        public void UpdateFile()
        {
            // Only the health and smart fan headers query the port. Setup and voltage reuse the
            // health header's, and all four read live, so the file is rebuilt from firmware rather
            // than from itself.
            EasyHealthHeader easyHealthHeader = new EasyHealthHeader(false);
            EasySetupHeader easySetupHeader = new EasySetupHeader(false, easyHealthHeader.SwSmiPort);
            EasyVoltageHeader easyVoltageHeader = new EasyVoltageHeader(false, easyHealthHeader.SwSmiPort);
            EasySmartFanHeader easySmartFanHeader = new EasySmartFanHeader(false);
            SmiDataCollection oSmiDataCollection = new SmiDataCollection();

            SmiData oSmiDataHealth = new SmiData();
            SmiData oSmiDataSetup = new SmiData();
            SmiData oSmiDataVoltage = new SmiData();
            SmiData oSmiDataSmartFan = new SmiData();

            try
            {
                #region Add EasyTable-Health
                // Every entry is added unconditionally, so an unsupported function is still
                // written, just with its Supported flag false.
                oSmiDataHealth.Signature = easyHealthHeader.Signature;
                oSmiDataHealth.Supported = easyHealthHeader.Supported;
                oSmiDataHealth.Port = easyHealthHeader.SwSmiPort;
                oSmiDataHealth.BufferPhysicalAddress = easyHealthHeader.BufferPhysicalAddress;
                oSmiDataCollection.Add(oSmiDataHealth);
                #endregion

                #region Add EasyTable-Setup
                oSmiDataSetup.Signature = easySetupHeader.Signature;
                oSmiDataSetup.Supported = easySetupHeader.Supported;
                oSmiDataSetup.Port = easySetupHeader.SwSmiPort;
                oSmiDataSetup.BufferPhysicalAddress = easySetupHeader.BufferPhysicalAddress;
                oSmiDataCollection.Add(oSmiDataSetup);
                #endregion

                #region Add EasyTable-Voltage
                oSmiDataVoltage.Signature = easyVoltageHeader.Signature;
                oSmiDataVoltage.Supported = easyVoltageHeader.Supported;
                oSmiDataVoltage.Port = easyVoltageHeader.SwSmiPort;
                oSmiDataVoltage.BufferPhysicalAddress = easyVoltageHeader.BufferPhysicalAddress;
                oSmiDataCollection.Add(oSmiDataVoltage);
                #endregion

                #region Add EasyTable-SmartFan
                oSmiDataSmartFan.Signature = easySmartFanHeader.Signature;
                oSmiDataSmartFan.Supported = easySmartFanHeader.Supported;
                oSmiDataSmartFan.Port = easySmartFanHeader.SwSmiPort;
                oSmiDataSmartFan.BufferPhysicalAddress = easySmartFanHeader.BufferPhysicalAddress;
                oSmiDataCollection.Add(oSmiDataSmartFan);
                #endregion

                // The file receives health, setup, voltage and smart fan entries in that order.
                m_smiDataMgr.Write(ref oSmiDataCollection);
            }
            catch (Exception)
            {
                // Errors from filling the entries or writing the file reach the caller. The header
                // constructors run before the try block, so their errors reach the caller as well.
                throw;
            }
        }


        public bool IsLanguagePackSupported()
        {
            bool bRet = false;

            try
            {
                // All three wrappers are constructed before any check, so each one reads its
                // header even when an earlier check would already fail.
                EasyVoltageComWrapper easyVoltage = new EasyVoltageComWrapper();
                EasyHealthComWrapper easyHealth = new EasyHealthComWrapper();
                EasySetupComWrapper easySetup = new EasySetupComWrapper();

                // Checks run in the order voltage, health, setup, and the first false ends the
                // method with false.
                if (!easyVoltage.LanguagePackSupported) return bRet;
                if (!easyHealth.LanguagePackSupported) return bRet;
                if (!easySetup.LanguagePackSupported) return bRet;

                bRet = true;
            }
            catch(Exception)
            {

            }
            // Any exception while constructing or checking is swallowed and reported as false.
            return bRet;   
        }
    }
}
