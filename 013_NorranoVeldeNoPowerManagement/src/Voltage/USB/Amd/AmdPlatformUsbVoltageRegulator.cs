using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.PowerManagement.GeneralPurposeInputOutput.Amd;
using Norrano.VeldeNo.PowerManagement.PowerRegisterFomular;
using Norrano.Processor;
using Norrano.Processor.Amd;
using System;
using System.Collections.Generic;
using System.Linq;
using Norrano.VeldeNo.PowerManagement.Voltage.USB.Amd.AM4;
using Norrano.VeldeNo.PowerManagement.Voltage.USB.Amd.AM4Type2;

namespace Norrano.VeldeNo.PowerManagement.Voltage.USB.Amd
{
    #region Class - AmdPlatformUsbVoltageRegulator

    /// <summary>
    /// To provide the common function for controlling the usb voltage of
    /// PWM IC between memory and voltage regulator.
    /// </summary>
    public class AmdPlatformUsbVoltageRegulator : AmdBaseVoltageRegulator
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AmdPlatformUsbVoltageRegulator"/> class.
        /// </summary>
        public AmdPlatformUsbVoltageRegulator() : this(0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AmdPlatformUsbVoltageRegulator"/> class.
        /// </summary>
        /// <param name="targetSMBusBaseAddress">
        /// the value of SMBus Base Address. if its value is zero will read SMBus Base Address on current running system.
        /// </param>
        public AmdPlatformUsbVoltageRegulator(uint targetSMBusBaseAddress)
        {

            // A zero argument means the SMBus base address is read from the running system; if
            // that read fails, IsSupported stays false.
            uint uiSMBusBaseAddress = 0;

            if (targetSMBusBaseAddress == 0)
            {
                if (!SMBusBaseAddress.Instance.Read(true, out uiSMBusBaseAddress))
                {
                    return;
                }
            }
            else
            {
                uiSMBusBaseAddress = targetSMBusBaseAddress;
            }

            // The register list is created only after a base address is known, so an early return
            // leaves m_powerRegisters null; Read and Write check for this.
            m_smbusCommandManager = new SMBusCommand(uiSMBusBaseAddress);
            m_powerRegisters = new List<PowerRegister>();
            if (!InitPowerRegisterObject(ref m_powerRegisters))
            {
                return;
            }

            // A platform whose placement reader returns success with no entries is still treated
            // as unsupported.
            if (m_powerRegisters.Count == 0)
            {
                return;
            }

            IsSupported = true;
        }

        #endregion

        #region Voltage Regulator's interfaces and delegate

        /// <summary>
        /// To read the USB voltage registers on the given slave address of the PWM IC,
        /// and the reading value will be filled on the returning container.
        /// </summary>
        /// <param name="pCurrentTuningConfigDatas">The container of the current the USB voltage value.</param>
        /// <returns>
        /// true on success, otherwise false.
        /// </returns>
        public override bool Read(ref List<TuningConfigData> pCurrentTuningConfigDatas)
        {
            bool bRet = false;
            byte btValue = 0x00;
            List<byte> pValues = null;

            AmdUsbVoltageGPIOManagement pUsbGpio = null;
            bool bEnableUsb = false;

            if (pCurrentTuningConfigDatas == null)
            {
                return bRet;
            }

            // Validate the count of item is grater than zero, and it will be removed it then add new item in this function.
            if (pCurrentTuningConfigDatas.Count > 0)
            {
                // The output list is cleared before any support checks, so a failed call always
                // leaves it empty.
                pCurrentTuningConfigDatas.Clear();
            }

            if (!IsSupported)
            {
                return bRet;
            }

            if (m_powerRegisters == null)
            {
                return bRet;
            }

            if (m_powerRegisters.Count == 0)
            {
                return bRet;
            }

            if (m_smbusCommandManager == null)
            {
                return bRet;
            }

            try
            {
                pUsbGpio = new AmdUsbVoltageGPIOManagement();
                pValues = new List<byte>();
                foreach (var pData in m_powerRegisters)
                {
                    // One value list is reused for every register and reset here so values never
                    // carry over between registers.
                    pValues.Clear();
                    //To read the values of the slave address for the setting address
                    foreach (var pAddress in pData.SettingAddress)
                    {
                        // If a register has no GPIO entry, bEnableUsb keeps the previous
                        // register's result, which starts as false, and the chip is not read.
                        if (pData.GPIOAddrss.Count > 0)
                        {
                            bEnableUsb = pUsbGpio.IsEnable(pData.GPIOAddrss[0]);
                        }
                        btValue = 0x0;
                        if (bEnableUsb)
                        {
                            bRet = m_smbusCommandManager.ReadByte(pData.SlaveAddress, pAddress.Address, out btValue);
                            if (bRet)
                            {
                                pValues.Add(btValue);
                            }
                        }
                        else
                        {
                            // A port whose power is off reports 0xff instead of a chip reading;
                            // the converter receives this sentinel value.
                            btValue = 0xff;
                            pValues.Add(btValue);
                        }
                    }

                    if (pValues.Count != 0)
                    {
                        TuningConfigData pCurrentTuningConfigData = null;

                        // Only the first value is converted, even when a register has more than
                        // one setting address.
                        bRet = PowerRegisterDataConverter.ToUSBVoltageTuningConfigData(pData, pValues[0], out pCurrentTuningConfigData);
                        if (bRet && pCurrentTuningConfigData != null)
                        {
                            pCurrentTuningConfigDatas.Add(pCurrentTuningConfigData);
                        }
                    }
                }
                // The method returns true once the loop finishes, even if some SMBus reads failed
                // and those registers were skipped.
                bRet = true;
            }
            catch
            {
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// To write the new USB voltage values to USB voltage register on the given slave address of the PWM IC.
        /// </summary>
        /// <param name="newSaveTuningConfigDatas">An container for save the new USB voltage values which will be setting to register.</param>
        /// <returns>
        /// true on success, otherwise false.
        /// </returns>
        public override bool Write(List<SaveTunningConfigData> newSaveTuningConfigDatas)
        {
            bool bRet = false;

            int iIndex = -1;
            double dConvertedValue = 0.0;
            List<IndexNumericLookupItem> pTable = null;
            int iFind = 0;
            bool bWriteFailed = false;

            // newSaveTuningConfigDatas must not be null; no null check comes before Count.
            if (newSaveTuningConfigDatas.Count == 0)
            {
                return bRet;
            }

            if (!IsSupported)
            {
                return bRet;
            }

            if (m_powerRegisters == null)
            {
                return bRet;
            }

            if (m_powerRegisters.Count == 0)
            {
                return bRet;
            }

            if (m_smbusCommandManager == null)
            {
                return bRet;
            }

            try
            {
                List<byte> pValues = new List<byte>();

                // The lookup table is rebuilt for each matching entry by GenerateTable through
                // ref.
                pTable = new List<IndexNumericLookupItem>();
                foreach (var pNewData in newSaveTuningConfigDatas)
                {
                    if (pNewData.Type == TuningConfigDataType.USB_Voltage)
                    {
                        // Entries are matched to registers by ApplicationId; ids that are not
                        // found and types other than USBVoltage are skipped silently.
                        iIndex = PowerRegisterFinder.IndexOf(m_powerRegisters, pNewData.ApplicationId);
                        if (iIndex != -1)
                        {
                            bRet = IndexNumericLookupTableConvertor.GenerateTable(m_powerRegisters[iIndex], ref pTable);
                            if (bRet)
                            {
                                if (pTable.Count != 0)
                                {
                                    // The return value of the conversion is not checked, so if
                                    // conversion fails, the default of 0.0 or an earlier value is
                                    // used.
                                    TuningValueRangeConvertor.TuningValueToDouble(pNewData.CurrentValue, out dConvertedValue);

                                    iFind = IndexNumericLookupItemFinder.IndexOf(pTable, dConvertedValue);
                                    if (iFind >= 0)
                                    {
                                        // The table index, not the voltage, is written to the
                                        // chip; Convert.ToByte throws for indexes above 255, and
                                        // the catch block turns that into false.
                                        bRet = Write2PowerRegister(m_powerRegisters[iIndex], Convert.ToByte(pTable[iFind].Index));
                                        if (bRet)
                                        {
                                            // Power is switched on only after a successful
                                            // register write, so a failed write leaves the port's
                                            // GPIO state unchanged.
                                            EnableUsbPower(pNewData.ApplicationId, true);
                                        }
                                        else
                                        {
                                            bWriteFailed = true;
                                        }
                                    }
                                    else
                                    {
                                        // A value not found in the table either turns the port
                                        // off, if it is the disable value, or is ignored.
                                        if(PowerUsbIndexNumericLookupTableHelper.IsDisableValue(dConvertedValue))
                                        {
                                            EnableUsbPower(pNewData.ApplicationId, false);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Skipped entries do not count; a failed register write gives false.
                bRet = !bWriteFailed;
            }
            catch
            {
                bRet = false;
            }

            return bRet;
        }

        #endregion Voltage Regulator's interfaces and delegate

        #region Implemenatation Delegate
        /// <summary>
        /// To implement the delegate for reading the placement of the power register.
        /// </summary>
        /// <param name="pCurrentPowerRegisters">The container of BaseVoltageManagement.</param>
        /// <returns>true on success, otherwise false.</returns>
        private bool InitPowerRegisterObject(ref List<PowerRegister> pCurrentPowerRegisters)
        {
            bool bRet = false;

            //Get Processor CodeName
            ProcessorVendors pPorcessVendor = ProcessorVendors.Intel;
            uint uiExtendedSignature = 0;
            AmdCodeNames pAMDCodeName = AmdCodeNames.Unknown;

            // The vendor is not checked; the extended signature is interpreted as AMD and unknown
            // code names fall to the default case.
            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out pPorcessVendor, out uiExtendedSignature);
            AmdCPUParser.ToCodeName(uiExtendedSignature, out pAMDCodeName);

            switch (pAMDCodeName)
            {
                //AM4 Series
                case AmdCodeNames.MC:
                case AmdCodeNames.PiC:
                case AmdCodeNames.RnD:
                case AmdCodeNames.PnR:
                    // The AM4 reader clears the list and returns false, so these processors leave
                    // the regulator unsupported.
                    bRet = new AmdAm4SeriesPowerRegisterPlacementManagement().Read(ref pCurrentPowerRegisters);
                    break;
                //AM4-Type2 Series
                case AmdCodeNames.CmB:
                case AmdCodeNames.MwN:
                    bRet = new AmdAm4Type2SeriesPowerRegisterPlacementManagement().Read(ref pCurrentPowerRegisters);
                    break;

                default:
                    // Returning false for unlisted code names keeps IsSupported false in the
                    // constructor.
                    bRet = false;
                    break;
            }
            return bRet;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Enable usb power on/off
        /// </summary>
        /// <param name="applicationId">the application id of the power register</param>
        /// <param name="bEnable">true to turn the power on, false to turn it off</param>
        /// <returns>true on success, otherwise false.</returns>
        private bool EnableUsbPower(int applicationId, bool bEnable)
        {
            bool bRet = false;
            int index = 0;

            if (m_powerRegisters == null)
            {
                return bRet;
            }
            if (m_powerRegisters.Count == 0)
            {
                return bRet;
            }

            index = PowerRegisterFinder.IndexOf(m_powerRegisters, applicationId);
            if (index == -1)
            {
                return bRet;
            }

            // This is a bounds check on the index returned by the finder before it is used.
            if (index >= m_powerRegisters.Count)
            {
                return bRet;
            }

            if (m_powerRegisters[index].GPIOAddrss.Count == 0)
            {
                return bRet;
            }

            AmdUsbVoltageGPIOManagement pUsbGPIOsManagement = new AmdUsbVoltageGPIOManagement();
            // Only the first GPIO entry of the register controls the port's power.
            bRet = pUsbGPIOsManagement.Enable(m_powerRegisters[index].GPIOAddrss[0], bEnable);

            return bRet;
        }

        #endregion
    }

    #endregion Class - AmdPlatformUsbVoltageRegulator
}
