/*
 * Reads and writes voltage-protection settings over SMBus on Skylake and KabyLake systems. The
 * constructor resolves an SMBus base address, builds the register list for the detected processor
 * and creates the password keeper, and it sets IsSupported only when all of that succeeds. Read
 * and Write follow one shape: unlock the password-capable chips listed ahead of the first NCT3933
 * or Any entry, move bytes for each register, then relock those same entries. Read turns register
 * bytes into TuningConfigData through the base class, and Write turns lookup-table values into
 * bytes and writes them back.
 */
using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;
using Norrano.VeldeNo.PowerManagement.InternationalRectifier.Security;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.PowerManagement.Protections.Intel.BasinFalls;
using Norrano.Processor;
using Norrano.Processor.Intel;
using System;
using System.Threading;

namespace Norrano.VeldeNo.PowerManagement.Protections.Intel
{
    public class IntelPlatformFaultProtection : IntelBaseFaultProtection
    {
        /// <summary>
        /// Created just before IsSupported is set, and Read and Write return early unless
        /// IsSupported is true, so in this class their unlock and relock passes run only after it
        /// exists.
        /// </summary>
        protected IRPPasswordKeeper m_IRPPasswordKeeper = null;

        public IntelPlatformFaultProtection() : this(0)
        {
        }

        public IntelPlatformFaultProtection(uint targetSMBusBaseAddress)
        {
            SMBusBaseAddress pSMBusBaseAddress = null;
            uint currentBaseAddress = 0;

            // Zero means no address was given, so it is looked up through SMBusBaseAddress; if
            // that lookup fails the constructor returns with nothing built and IsSupported not
            // set.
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
            // An unrecognised code name, a failed list build or an empty list ends construction
            // here, leaving IsSupported unset so Read and Write refuse to run.
            if (!(InitPowerRegisterObject(ref m_powerRegisters)))
            {
                return;
            }

            if (m_powerRegisters.Count == 0)
            {
                return;
            }

            m_IRPPasswordKeeper = new IRPPasswordKeeper();

            IsSupported = true;
        }

        /// <summary>
        /// The caller's list is emptied before the support checks, so every early false return
        /// leaves it empty. True means both passes finished without an exception; registers whose
        /// reads fail or whose conversion is rejected are simply absent, so the list can be empty.
        /// </summary>
        public override bool Read(ref System.Collections.Generic.List<TuningConfigData> pCurrentTuningConfigDatas)
        {
            bool bRet = false;
            byte vInput = 0;
            System.Collections.Generic.List<byte> readVoltageValues = null;
            bool bPasswordProcessing = false;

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
                bPasswordProcessing = false;
                // The scan stops at the first NCT3933 or Any entry, so only chips placed before it
                // are unlocked. bPasswordProcessing records whether any unlock happened, and the
                // relock pass runs only in that case.
                foreach (var item in m_powerRegisters)
                {
                    if ((item.ChipModel == PowerRegisterModels.NCT3933) ||
                                    (item.ChipModel == PowerRegisterModels.Any))
                    {
                        break;
                    }

                    if (m_IRPPasswordKeeper.IsSupport(item.SlaveAddress))
                    {
                        bPasswordProcessing = true;
                        m_IRPPasswordKeeper.Unlock(item.SlaveAddress);
                        // Waits 100 ms after each unlock before the next unlock or the first
                        // register read.
                        Thread.Sleep(100);
                    }
                }

                // One byte list serves every register and is cleared at the top of each pass, so
                // bytes never carry over from one register to the next.
                readVoltageValues = new System.Collections.Generic.List<byte>();
                foreach (PowerRegister item in m_powerRegisters)
                {
                    readVoltageValues.Clear();

                    foreach (PowerRegisterAddressDescription subItem in item.SettingAddress)
                    {
                        vInput = 0;
                        // A failed read stops the loop, and the register is then skipped, so no
                        // value is built from an incomplete list.
                        bRet = m_smbusCommandManager.ReadByte(item.SlaveAddress, subItem.Address, out vInput);
                        if (bRet)
                        {
                            readVoltageValues.Add(vInput);
                        }
                        else
                        {
                            break;
                        }
                    }

                    if (readVoltageValues.Count != item.SettingAddress.Count)
                    {
                        continue;
                    }
                    TuningConfigData ttrretret = null;
                    // Bytes arrive in SettingAddress order, so for a register at 0xE3 and 0xE5 the
                    // 0xE3 byte comes first. A rejected or null result drops only this register.
                    bRet = GenerateVoltageProtectionTuningConfigData(item, readVoltageValues, out ttrretret);
                    if ((bRet) && (ttrretret != null))
                    {
                        pCurrentTuningConfigDatas.Add(ttrretret);
                    }
                }

                // Walks the same list with the same stopping rule as the unlock pass, relocking
                // the entries that report password support.
                if (bPasswordProcessing)
                {
                    foreach (var item in m_powerRegisters)
                    {
                        if ((item.ChipModel == PowerRegisterModels.NCT3933) ||
                                        (item.ChipModel == PowerRegisterModels.Any))
                        {
                            break;
                        }

                        if (m_IRPPasswordKeeper.IsSupport(item.SlaveAddress))
                        {
                            m_IRPPasswordKeeper.ReLock(item.SlaveAddress);
                            Thread.Sleep(100);
                        }
                    }
                }

                bRet = true;
            }
            catch
            {
                // Any exception, including one from an unlock or relock, gives false, and the
                // caller's list keeps the entries added before it.
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Applies each entry whose type passes CheckTypeSupport and whose ApplicationId matches a
        /// register; other entries are skipped without affecting the result. A failed lookup-table
        /// calculation or register write is only recorded in bWriteFailed, so later entries and the
        /// relock pass still run, and the call then returns false.
        /// </summary>
        public override bool Write(System.Collections.Generic.List<SaveTunningConfigData> newSaveTuningConfigDatas)
        {
            bool bRet = false;
            int idx = -1;
            uint valueToIndex = 0;
            System.Collections.Generic.List<byte> vOutput = null;
            bool bPasswordProcessing = false;
            bool bWriteFailed = false;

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
                bPasswordProcessing = false;
                foreach (var item in m_powerRegisters)
                {
                    if ((item.ChipModel == PowerRegisterModels.NCT3933) ||
                                    (item.ChipModel == PowerRegisterModels.Any))
                    {
                        break;
                    }

                    if (m_IRPPasswordKeeper.IsSupport(item.SlaveAddress))
                    {
                        bPasswordProcessing = true;
                        m_IRPPasswordKeeper.Unlock(item.SlaveAddress);
                        Thread.Sleep(100);
                    }
                }

                vOutput = new System.Collections.Generic.List<byte>();
                foreach (SaveTunningConfigData item in newSaveTuningConfigDatas)
                {
                    if (CheckTypeSupport(item.Type))
                    {
                        idx = PowerRegisterFinder.IndexOf(m_powerRegisters, item.ApplicationId);
                        if (idx != -1)
                        {
                            // vOutput is shared and cleared for each entry, so a register whose
                            // formula type is not LookupTable keeps it empty and is not written
                            // below.
                            vOutput.Clear();

                            PowerRegisterFomular.PowerRegisterFormulaTypes vType = m_powerRegisters[idx].FormulaType;
                            switch (vType)
                            {
                                case PowerRegisterFomular.PowerRegisterFormulaTypes.LookupTable:
                                    {
                                        // CurrentValue is converted to int and mapped through the
                                        // register's lookup table into valueToIndex.
                                        bRet = PowerRegisterFomular.PowerRegisterFormulaCalculator.CalculateRegisterValue4LookupTable(
                                            m_powerRegisters[idx], Convert.ToInt32(item.CurrentValue),
                                            out valueToIndex);
                                        if (bRet)
                                        {
                                            uint dimenstion = 0;
                                            // Splits valueToIndex into one byte per setting
                                            // address, most significant first. With two addresses
                                            // and 0x1234, loop 0 shifts by 8 and gives 0x12, and
                                            // loop 1 shifts by 0 and gives 0x34, so vOutput is
                                            // [0x12, 0x34]; with one address only the low byte is
                                            // kept, so 0x1FF yields 0xFF.
                                            for (int loop = 0; loop < m_powerRegisters[idx].SettingAddress.Count; loop++)
                                            {
                                                dimenstion = ((valueToIndex >>
                                                    (((m_powerRegisters[idx].SettingAddress.Count - loop - 1) * 8))) &
                                                    0xFF);

                                                vOutput.Add(Convert.ToByte(dimenstion));
                                            }
                                        }
                                        else
                                        {
                                            bWriteFailed = true;
                                        }

                                        break;
                                    }
                                default:
                                    {
                                        break;
                                    }
                            }

                            // bRet can still be true from an earlier entry when this one took the
                            // default branch; the empty-vOutput check is what keeps such a
                            // register from being written.
                            if (bRet)
                            {
                                if (vOutput.Count != 0)
                                {
                                    bRet = Write2PowerRegister(m_powerRegisters[idx], vOutput);
                                    if (!bRet)
                                    {
                                        bWriteFailed = true;
                                    }
                                }
                            }
                        }
                    }
                }

                if (bPasswordProcessing)
                {
                    foreach (var item in m_powerRegisters)
                    {
                        if ((item.ChipModel == PowerRegisterModels.NCT3933) ||
                                        (item.ChipModel == PowerRegisterModels.Any))
                        {
                            break;
                        }

                        if (m_IRPPasswordKeeper.IsSupport(item.SlaveAddress))
                        {
                            m_IRPPasswordKeeper.ReLock(item.SlaveAddress);
                            Thread.Sleep(100);
                        }
                    }
                }

                bRet = !bWriteFailed;
            }
            catch
            {
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Builds the list through an IntelX299SeriesPowerRegisterPlacementManagement for Skylake
        /// and KabyLake; any other code name returns false without touching the list.
        /// </summary>
        private bool InitPowerRegisterObject(ref System.Collections.Generic.List<PowerRegister> pCurrentPowerRegisters)
        {
            bool bRet = false;

            ProcessorVendors vPUVendor = 0;
            uint vPUFamsMod = 0;
            IntelCodeNames vPUCodeName = IntelCodeNames.Skylake;
            GenericBasePowerRegisterPlacementManagement vPRManagement = null;

            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out vPUVendor, out vPUFamsMod);
            IntelCPUParser.ToCodeName(vPUFamsMod, out vPUCodeName);
            IntelCodeNames codeName = vPUCodeName;

            switch (codeName)
            {
                case IntelCodeNames.Skylake:
                case IntelCodeNames.KabyLake:
                    {
                        vPRManagement = new IntelX299SeriesPowerRegisterPlacementManagement();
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

        /// <summary>
        /// Limits Write to PP_Voltage, PP_Phase and PP_Frequency entries; any other type is
        /// skipped.
        /// </summary>
        private bool CheckTypeSupport(TuningConfigDataType sourceTuningConfigDataType)
        {
            bool bRet = false;

            switch (sourceTuningConfigDataType)
            {
                case TuningConfigDataType.PP_Voltage:
                case TuningConfigDataType.PP_Phase:
                case TuningConfigDataType.PP_Frequency:
                    {
                        bRet = true;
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
