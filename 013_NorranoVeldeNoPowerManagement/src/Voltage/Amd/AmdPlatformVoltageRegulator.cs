/*
 * Reads and writes voltage settings for AMD platforms over SMBus. The constructor resolves the
 * SMBus base address and builds the register list for the detected processor code name, and it
 * sets IsSupported only when that list is non-empty; Read and Write check that flag before
 * touching the bus. Read converts each register's raw bytes into TuningConfigData through the base
 * class, and Write converts volts back into register bytes and writes them.
 */
using System.Collections.Generic;
using System;
using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;
using Norrano.VeldeNo.Common;
using Norrano.Processor.Amd;
using Norrano.Processor;
using Norrano.VeldeNo.PowerManagement.Voltage.Amd.AM4;

namespace Norrano.VeldeNo.PowerManagement.Voltage.Amd
{
    public class AmdPlatformVoltageRegulator : AmdBaseVoltageRegulator
    {
        public AmdPlatformVoltageRegulator() : this(0)
        {
        }

        /// <summary>
        /// A zero address means the base address is looked up through SMBusBaseAddress. If that
        /// lookup or the list build fails, or the list comes back empty, the constructor returns
        /// early and IsSupported is not set.
        /// </summary>
        public AmdPlatformVoltageRegulator(uint targetSMBusBaseAddress)
        {
            SMBusBaseAddress pSMBusBaseAddress = null;
            uint currentBaseAddress = 0;

            if (targetSMBusBaseAddress == 0)
            {
                pSMBusBaseAddress = new SMBusBaseAddress();
                if (!pSMBusBaseAddress.Read(out currentBaseAddress))
                {
                    return;
                }
            }
            else
            {
                currentBaseAddress = targetSMBusBaseAddress;
            }

            m_smbusCommandManager = new SMBusCommand(currentBaseAddress);
            m_powerRegisters = new System.Collections.Generic.List<PowerRegister>();
            if (!(InitPowerRegisterObject(ref m_powerRegisters)))
            {
                return;
            }

            if (m_powerRegisters.Count == 0)
            {
                return;
            }

            IsSupported = true;
        }

        /// <summary>
        /// The caller's list is cleared before any support check, so every early false return
        /// leaves it empty. The method returns true once every register has been handled without an
        /// exception; registers the base-class converter rejects are left out.
        /// </summary>
        public override bool Read(ref System.Collections.Generic.List<TuningConfigData> pCurrentTuningConfigDatas)
        {
            bool bRet = false;
            byte vInput = 0;
            System.Collections.Generic.List<byte> readVoltageValues = null;

            if (pCurrentTuningConfigDatas == null)
            {
                return bRet;
            }

            if (pCurrentTuningConfigDatas.Count > 0)
            {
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
                readVoltageValues = new System.Collections.Generic.List<byte>();
                foreach (PowerRegister item in m_powerRegisters)
                {
                    readVoltageValues.Clear();
                    foreach (PowerRegisterAddressDescription subItem in item.SettingAddress)
                    {
                        vInput = 0;
                        // The byte left in vInput by a failed ReadByte is still appended, so
                        // readVoltageValues always holds one byte per SettingAddress entry, in
                        // that order, and no register is skipped for a failed read.
                        bRet = m_smbusCommandManager.ReadByte(item.SlaveAddress, subItem.Address, out vInput);
                        if (bRet)
                        {
                            readVoltageValues.Add(vInput);
                        }
                        else
                        {
                            readVoltageValues.Add(vInput);
                        }
                    }

                    TuningConfigData ttrretret = null;
                    bRet = GenerateVoltageTuningConfigData(item, readVoltageValues, out ttrretret);
                    if ((bRet) && (ttrretret != null))
                    {
                        pCurrentTuningConfigDatas.Add(ttrretret);
                    }
                }

                bRet = true;
            }
            catch
            {
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Writes each Voltage entry whose ApplicationId matches a register and whose CurrentValue
        /// is positive; other types, unknown ids and values of zero or less are skipped. The result
        /// is false for an empty input, an unsupported object or an exception.
        /// </summary>
        public override bool Write(System.Collections.Generic.List<SaveTunningConfigData> newSaveTuningConfigDatas)
        {
            bool bRet = false;
            int idx = -1;
            double voltage = 0;
            System.Collections.Generic.List<byte> vOutput = null;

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
                vOutput = new System.Collections.Generic.List<byte>();
                foreach (SaveTunningConfigData item in newSaveTuningConfigDatas)
                {
                    if (item.Type == TuningConfigDataType.Voltage)
                    {
                        idx = PowerRegisterFinder.IndexOf(m_powerRegisters, item.ApplicationId);
                        if ((idx != -1) && (item.CurrentValue > 0))
                        {
                            // CurrentValue is in tuning units (volts x DefaultPrecision) and is converted to volts. For
                            // example, 125000 becomes 1.25.
                            voltage = item.CurrentValue / (double)TuningValueRangeConvertor.DefaultPrecision;
                            // vOutput is passed by ref and reused across entries to receive this
                            // register's bytes for the given volts; only a successful calculation
                            // leads to a bus write.
                            bRet = PowerRegisterFomular.PowerRegisterFormulaCalculator.CalculateRegisterValue(
                                m_powerRegisters[idx], Convert.ToDouble(voltage), ref vOutput);
                            if (bRet)
                            {
                                bRet = Write2PowerRegister(m_powerRegisters[idx], vOutput);
                            }
                        }
                    }
                }

                // Reaching the end reports success; per-entry calculation and write results are
                // not carried into the return value.
                bRet = true;
            }
            catch
            {
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Maps the processor code name to a placement manager: RavenRidge and Picasso use the AM4
        /// manager, and every other code name returns false with the list left as given.
        /// </summary>
        private bool InitPowerRegisterObject(ref System.Collections.Generic.List<PowerRegister> pCurrentPowerRegisters)
        {
            bool bRet = false;

            ProcessorVendors vPUVendor = 0;
            uint vPUFamsMod = 0;
            AmdCodeNames vPUCodeName = 0;
            AmdBasePowerRegisterPlacementManagement vPRManagement = null;

            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out vPUVendor, out vPUFamsMod);
            AmdCPUParser.ToCodeName(vPUFamsMod, out vPUCodeName);
            AmdCodeNames codeName = vPUCodeName;

            switch (codeName)
            {
                case AmdCodeNames.RavenRidge:
                case AmdCodeNames.Picasso:
                    {
                        vPRManagement = new AmdAm4SeriesPowerRegisterPlacementManagement();
                        bRet = vPRManagement.Read(ref pCurrentPowerRegisters);
                        break;
                    }
                default:
                    {
                        bRet = false;
                        break;
                    }
            }

            return bRet;
        }
    }
}
