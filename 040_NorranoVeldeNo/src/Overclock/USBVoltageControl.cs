/*
 * Reports and edits the voltages of USB audio devices. They are picked out of the easy-voltage COM
 * wrapper's device list by three application IDs. IsSupport and GetData run the same filter, and
 * IsSupport uses it only to see whether anything matched. SetData hands the caller's settings to
 * the inherited UpdateSettingData. Each result is tagged as a USB voltage entry.
 */
using System;

using System.Collections.Generic;

using Norrano.VeldeNo.Common;
using Norrano.ComputerSystemHardware.BIOS;
using Norrano.ComputerSystemHardware.BIOS.EasyMethods;

using Norrano.VeldeNo.Common.Overclock.Voltage;


namespace Norrano.VeldeNo.Overclock
{
    [Serializable]
    public class USBVoltageControl : EasyVoltageBase,
                                     IUSBVoltageControl
    {
        #region private const fields
        /// <summary>
        /// Application IDs of the devices this class keeps; any other ID in the wrapper's list is
        /// ignored.
        /// </summary>
        private const byte APPID_USB_DAC = 0x70;
        private const byte APPID_GAMING_HEADSET1 = 0x71;
        private const byte APPID_GAMING_HEADSET2 = 0x72;
        #endregion

        #region ctor
        /// <summary>
        /// The wrapper field comes from EasyVoltageBase and is created here only when the base has
        /// not set it. If creation fails, the exception reaches the caller.
        /// </summary>
        public USBVoltageControl()
        {
            try
            {
                if (m_easyVoltageMgr == null)
                {
                    m_easyVoltageMgr = new EasyVoltageComWrapper();
                }
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region IVoltageControl 成員
        /*
            Summary:
                Determines whether the IVoltageControl support the specified object.
            return:
                true:  the specified object support
                false: the specified object does not support
        */
        public bool IsSupport()
        {
            bool bSupport = false;
            List<TuningConfigData> pTunningConfigDatas = new List<TuningConfigData>();

            try
            {
                // Support means at least one matching device was found, not the wrapper's
                // Supported flag. Any failure while reading counts as unsupported. The probe list
                // is emptied in the finally block because only its count matters.
                RetrieveUSBDacData(ref pTunningConfigDatas);
                if (pTunningConfigDatas.Count > 0)
                {
                    bSupport = true;
                }
            }
            catch
            {
                bSupport = false;
            }
            finally
            {
                if (pTunningConfigDatas.Count > 0)
                {
                    pTunningConfigDatas.Clear();
                }
            }

            return bSupport;
        }

        public void GetData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            // Unlike IsSupport, the data methods check the wrapper's Supported flag first and
            // throw NotSupportedException when it is false.
            if (m_easyVoltageMgr.Supported == false)
            {
                throw new System.NotSupportedException();
            }

            try
            {
                // Matching entries are appended, so anything already in the caller's list stays
                // ahead of them.
                RetrieveUSBDacData(ref pTunningConfigDatas);
            }
            catch
            {
                throw;
            }
        }

        public void SetData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
        {
            if (m_easyVoltageMgr.Supported == false)
            {
                throw new System.NotSupportedException();
            }

            try
            {
                UpdateSettingData(ref pSaveTunningConfigDatas);
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region private method
        private void RetrieveUSBDacData(ref List<TuningConfigData> pTunningConfigDatas)
        {
            try
            {
                List<EasyVoltageDeviceDescription> pEasyVoltageDeviceDescriptions = new List<EasyVoltageDeviceDescription>();
                m_easyVoltageMgr.GetCurrentValue(ref pEasyVoltageDeviceDescriptions);

                foreach (EasyVoltageDeviceDescription voltage in pEasyVoltageDeviceDescriptions)
                {
                    EasyVoltageDeviceDescription oTmpVoltageDesc = voltage;
                    var objTmpTunningConfigData = new TuningConfigData();

                    switch (voltage.Attribute.ApplicationId)
                    {
                        case APPID_USB_DAC:
                        case APPID_GAMING_HEADSET1:
                        case APPID_GAMING_HEADSET2:
                            RetrieveConfiguration(ref oTmpVoltageDesc, ref objTmpTunningConfigData);
                            // The type is set after RetrieveConfiguration fills the entry, so this
                            // assignment is the value that remains.
                            objTmpTunningConfigData.Type = TuningConfigDataType.USB_Voltage;
                            pTunningConfigDatas.Add(objTmpTunningConfigData);
                            break;
                    }
                }
            }
            catch
            {
                throw;
            }
        }
        #endregion
    }
}
