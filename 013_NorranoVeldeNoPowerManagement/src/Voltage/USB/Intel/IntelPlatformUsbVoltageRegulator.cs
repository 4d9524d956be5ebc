/*
 * Reads and writes USB voltage settings on Intel platforms by talking to voltage registers over
 * SMBus and switching a GPIO line per register. The constructor resolves the SMBus base address
 * and loads a register table chosen by CPU code name. It sets IsSupported only when that table is
 * non-empty, and Read and Write both refuse to run otherwise. Read turns each register's current
 * byte, or 0xFF when its GPIO reports disabled, into a TuningConfigData entry. Write maps each
 * requested voltage to a table index, writes that index to the register and switches the
 * register's GPIO on, or switches it off when the value counts as a disable value.
 */
using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.PowerManagement.GeneralPurposeInputOutput.Intel;
using Norrano.VeldeNo.PowerManagement.PowerRegisterFomular;
using Norrano.VeldeNo.PowerManagement.Voltage.USB.Intel.BasinFalls;
using Norrano.Processor;
using Norrano.Processor.Intel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Norrano.VeldeNo.PowerManagement.Voltage.USB.Intel
{
    public class IntelPlatformUsbVoltageRegulator : IntelBaseVoltageRegulator
    {
        private const int MAX_LEN_GPIO_VALUE = 8;

        public IntelPlatformUsbVoltageRegulator()
            : this(0)
        { }
        /// <summary>
        /// A base address of 0 means it is looked up from the SMBus controller; any other value is
        /// used as given. Every early return below skips setting IsSupported to true.
        /// </summary>
        public IntelPlatformUsbVoltageRegulator(UInt32 targetSMBusBaseAddress)
            : base()
        {
            UInt32 uiSMBusBaseAddress = 0;
            if (targetSMBusBaseAddress == 0)
            {
                // If the address cannot be read, construction stops before the SMBus command
                // object or the register table exist.
                if (!Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus.SMBusBaseAddress.Instance.Read(true,out uiSMBusBaseAddress))
                { return; }
            }
            else
            {
                uiSMBusBaseAddress = targetSMBusBaseAddress;
            }

            m_smbusCommandManager = new Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus.SMBusCommand(uiSMBusBaseAddress);

            // step3: 2. combine table.
            m_powerRegisters = new List<PowerRegister>();
            // An unrecognised CPU code name makes this return false without filling the list, so
            // the regulator stays unsupported.
            if (!InitPowerRegisterObject(ref m_powerRegisters))
            { return; }

            if (m_powerRegisters.Count == 0)
            { return; }

            // step4: 3. produce application item.
            IsSupported = true;
        }

        /// <summary>
        /// Fills the caller's list with one entry per register whose values could be collected. The
        /// list is cleared before the other checks, so an early false after that point leaves it
        /// empty. The result is true after any loop that throws nothing, even if no entry was
        /// added, so it does not reflect individual SMBus read failures.
        /// </summary>
        public override bool Read(ref List<TuningConfigData> pCurrentTuningConfigDatas)
        {
            bool bResult = false;
            byte btRegisterValue = 0;
            List<Byte> listRegisterValue = null;
            IntelUsbVoltageGPIOManagement swManager = null;
            bool bEnable = false;

            if (pCurrentTuningConfigDatas == null)
            { return bResult; }

            if (pCurrentTuningConfigDatas.Count > 0)
            { pCurrentTuningConfigDatas.Clear(); }

            if (!IsSupported)
            { return bResult; }

            if (m_powerRegisters == null)
            { return bResult; }

            if (m_powerRegisters.Count == 0)
            { return bResult; }

            if (m_smbusCommandManager == null)
            { return bResult; }

            try
            {
                swManager = new IntelUsbVoltageGPIOManagement();
                listRegisterValue = new List<byte>();

                foreach (PowerRegister item in m_powerRegisters)
                {
                    listRegisterValue.Clear();
                    foreach (PowerRegisterAddressDescription itemSubItem in item.SettingAddress)
                    {
                        // Only the first GPIO address of a register decides whether its bytes are
                        // read from the bus.
                        if (item.GPIOAddrss.Count > 0)
                        {
                            bEnable = swManager.IsEnable(item.GPIOAddrss[0]);
                        }

                        btRegisterValue = 0;

                        if (bEnable)
                        {
                            // A failed SMBus read adds nothing, so a register whose reads all fail
                            // is skipped by the Count check below.
                            bResult = m_smbusCommandManager.ReadByte(item.SlaveAddress, itemSubItem.Address, out btRegisterValue);
                            if (bResult)
                            { listRegisterValue.Add(btRegisterValue); }
                        }
                        else
                        {
                            // A disabled GPIO is recorded without touching the bus, as the
                            // physical form of logical index 0, which ToPhysicalIndex gives as
                            // 0xFF.
                            btRegisterValue = Convert.ToByte(PowerUsbIndexNumericLookupTableHelper.ToPhysicalIndex(0));
                            listRegisterValue.Add(btRegisterValue);
                        }
                    }

                    if (listRegisterValue.Count == 0)
                    { continue; }

                    TuningConfigData newTuningConfigData = null;
                    // Only the first collected byte is used, even when the register has several
                    // setting addresses.
                    bResult = GenerateUsbVoltageTuningConfigData(item, listRegisterValue[0], out newTuningConfigData);
                    if (bResult && newTuningConfigData != null)
                    { pCurrentTuningConfigDatas.Add(newTuningConfigData); }
                }

                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Applies only USB_Voltage items whose ApplicationId matches a loaded register, and skips
        /// the rest. An empty list returns false. A list in which nothing matches returns true,
        /// because only a failed register write sets the failure flag.
        /// </summary>
        public override bool Write(List<SaveTunningConfigData> newSaveTuningConfigDatas)
        {
            bool bResult = false;
            int iIndexFound = -1;
            double dSourceValue = 0.0;
            List<IndexNumericLookupItem> listIndexLookupTable = null;
            int iIndex = 0;
            bool bWriteFailed = false;

            if (newSaveTuningConfigDatas.Count == 0)
            { return bResult; }

            if (!IsSupported)
            { return bResult; }

            if (m_powerRegisters == null)
            { return bResult; }

            if (m_powerRegisters.Count == 0)
            { return bResult; }

            if (m_smbusCommandManager == null)
            { return bResult; }

            try
            {
                listIndexLookupTable = new List<IndexNumericLookupItem>();

                foreach (SaveTunningConfigData item in newSaveTuningConfigDatas)
                {
                    if (item.Type != TuningConfigDataType.USB_Voltage)
                    { continue; }

                    iIndexFound = PowerRegisterFinder.IndexOf(m_powerRegisters, item.ApplicationId);
                    if (iIndexFound == -1)
                    { continue; }

                    // Builds the value-to-index table for this register; a register without a
                    // table is skipped.
                    bResult = IndexNumericLookupTableConvertor.GenerateTable(m_powerRegisters[iIndexFound], ref listIndexLookupTable);
                    if (!bResult)
                    { continue; }

                    if (listIndexLookupTable.Count == 0)
                    { continue; }

                    TuningValueRangeConvertor.TuningValueToDouble(item.CurrentValue, out dSourceValue);

                    // A requested value found in the table is written as that entry's index, and
                    // then the register's USB power is switched on. The result of the GPIO call
                    // does not affect the return value.
                    iIndex = IndexNumericLookupItemFinder.IndexOf(listIndexLookupTable, dSourceValue);
                    if (iIndex >= 0)
                    {
                        bResult = Write2PowerRegister(m_powerRegisters[iIndexFound], Convert.ToByte(listIndexLookupTable[iIndex].Index));
                        if (bResult)
                        { EnableUsbPower(item.ApplicationId, true); }
                        else
                        { bWriteFailed = true; }
                    }
                    else
                    {
                        // A value not found in the table turns USB power off only if it rounds to
                        // below 5.0 at one decimal, for example 3.3 or 0; any other unmatched
                        // value changes nothing.
                        if (PowerUsbIndexNumericLookupTableHelper.IsDisableValue(dSourceValue))
                        {
                            EnableUsbPower(item.ApplicationId, false);
                        }
                    }
                }

                // False when the register write of a matched item failed.
                bResult = !bWriteFailed;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Chooses the register layout by CPU code name. SkylakeX and KabylakeX use the X299 series
        /// table, and every other code name returns false with the list untouched.
        /// </summary>
        private bool InitPowerRegisterObject(ref List<PowerRegister> pCurrentPowerRegisters)
        {
            bool bResult = false;

            // step1: check the platform is found.
            ProcessorVendors cpuVendor = ProcessorVendors.Intel;
            UInt32 CpuId = 0;
            IntelCodeNames intelCodeName = IntelCodeNames.SkylakeX;

            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out cpuVendor, out CpuId);
            IntelCPUParser.ToCodeName(CpuId, out intelCodeName);

            switch (intelCodeName)
            {
                case IntelCodeNames.SkylakeX:
                case IntelCodeNames.KabylakeX:
                    {
                        IntelX299SeriesPowerRegisterPlacementManagement platformManager = new IntelX299SeriesPowerRegisterPlacementManagement();
                        bResult = platformManager.Read(ref pCurrentPowerRegisters);
                    }
                    break;
                default:
                    {
                        bResult = false;
                    }
                    break;
            }

            return bResult;
        }

        /// <summary>
        /// Switches the GPIO of the register matching applicationId. Returns false when no register
        /// matches or the register has no GPIO address, and otherwise returns the GPIO manager's
        /// result.
        /// </summary>
        private bool EnableUsbPower(int applicationId, bool bEnable)
        {
            bool bResult = false;
            int iItem = 0;
            IntelUsbVoltageGPIOManagement gpioManager = null;

            if (m_powerRegisters == null)
            { return bResult; }

            if (m_powerRegisters.Count == 0)
            { return bResult; }

            iItem = PowerRegisterFinder.IndexOf(m_powerRegisters, applicationId);
            if (iItem == -1)
            { return bResult; }

            if (iItem >= m_powerRegisters.Count)
            { return bResult; }

            if (m_powerRegisters[iItem].GPIOAddrss.Count == 0)
            { return bResult; }

            gpioManager = new IntelUsbVoltageGPIOManagement();
            bResult = gpioManager.Enable(m_powerRegisters[iItem].GPIOAddrss[0], bEnable);

            return bResult;
        }
    }
}
