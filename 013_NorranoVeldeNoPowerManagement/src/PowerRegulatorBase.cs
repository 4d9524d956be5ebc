using System;
using System.Collections.Generic;

using Norrano.ComputerSystemHardware.PCI.BusProtocol.SystemManagementBus;
using Norrano.Utilities;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.PowerManagement.InternationalRectifier.Security;
using Norrano.VeldeNo.PowerManagement.PowerRegisterFomular;

namespace Norrano.VeldeNo.PowerManagement
{
    /// <summary>
    /// Base of the regulators that reach their chips over SMBus: the register placements
    /// (m_powerRegisters), the bus (m_smbusCommandManager), masked register writes, the
    /// conversion of raw register values into tuning items, and the IR password unlock/relock
    /// around a sequence of transfers.
    /// A field of a register is the bits under its address's ValueMask, counted from the mask's
    /// lowest set bit; a value spread over several setting addresses takes the first address as
    /// its most significant part.
    /// </summary>
    public abstract class PowerRegulatorBase : PowerManagementBase
    {
        protected List<PowerRegister> m_powerRegisters;
        protected SMBusCommand m_smbusCommandManager;
        protected IRPPasswordKeeper m_IRPPasswordKeeper;

        private readonly List<uint> m_unlockedSlaveAddresses = new List<uint>();

        /// <summary>
        /// The BIOS EasyVoltage group number the regulator was built for (0: none, found by probing).
        /// </summary>
        public uint EasyVoltageGroupNumber { get; protected set; }

        /// <summary>
        /// The named mutex a regulator holds across a whole read or write sequence (unlock,
        /// transfers, relock): the SMBus controller's own, so no other SMBus user comes between.
        /// </summary>
        protected string MutexName
        {
            get { return SMBusCommand.GlobalMutexName; }
        }

        public override PowerManagementAccess AccessType
        {
            get { return PowerManagementAccess.MsrAccess; }
        }

        public abstract override bool Read(ref List<TuningConfigData> pCurrentTuningConfigDatas);

        public abstract override bool Write(List<SaveTunningConfigData> newSaveTuningConfigDatas);

        #region Register writes

        protected bool Write2PowerRegister(PowerRegister sourcePowerRegister, byte newPowerValue)
        {
            return Write2PowerRegister(sourcePowerRegister, new List<byte>() { newPowerValue });
        }

        protected bool Write2PowerRegister(PowerRegister sourcePowerRegister, ushort newPowerValue)
        {
            if (sourcePowerRegister.AccessMode == PowerRegisterAccessModes.Word)
            {
                return Write2PowerRegister(sourcePowerRegister, new List<ushort>() { newPowerValue });
            }
            return Write2PowerRegister(sourcePowerRegister, new List<byte>() { Convert.ToByte(newPowerValue) });
        }

        protected bool Write2PowerRegister(PowerRegister sourcePowerRegister, uint newPowerValue)
        {
            if (sourcePowerRegister.AccessMode == PowerRegisterAccessModes.Word)
            {
                return Write2PowerRegister(sourcePowerRegister, new List<ushort>() { Convert.ToUInt16(newPowerValue) });
            }
            return Write2PowerRegister(sourcePowerRegister, new List<byte>() { Convert.ToByte(newPowerValue) });
        }

        /// <summary>
        /// Writes one field per setting address (byte registers): reads the register, replaces the
        /// bits under the mask with the field and writes it back, so other fields sharing the
        /// register keep their bits.
        /// </summary>
        protected virtual bool Write2PowerRegister(PowerRegister sourcePowerRegister, List<byte> newPowerValues)
        {
            bool result = false;
            byte current = 0;

            if (m_smbusCommandManager == null || newPowerValues == null) { return result; }
            if (newPowerValues.Count == 0) { return result; }
            if (sourcePowerRegister.SettingAddress.Count == 0) { return result; }
            if (sourcePowerRegister.IsReadOnly) { return result; }

            for (int i = 0; i < newPowerValues.Count && i < sourcePowerRegister.SettingAddress.Count; i++)
            {
                PowerRegisterAddressDescription address = sourcePowerRegister.SettingAddress[i];
                uint mask = address.ValueMask & 0xFF;
                uint field = ToRegisterBits(newPowerValues[i], mask);

                if (mask != 0xFF)
                {
                    result = m_smbusCommandManager.ReadByte(sourcePowerRegister.SlaveAddress, address.Address, out current);
                    if (!result) { return result; }
                }
                result = m_smbusCommandManager.WriteByte(sourcePowerRegister.SlaveAddress, address.Address,
                    Convert.ToByte((current & ~mask & 0xFF) | field));
                if (!result) { return result; }
            }

            return result;
        }

        /// <summary>
        /// As the byte form, for word registers.
        /// </summary>
        protected virtual bool Write2PowerRegister(PowerRegister sourcePowerRegister, List<ushort> newPowerValues)
        {
            bool result = false;
            ushort current = 0;

            if (m_smbusCommandManager == null || newPowerValues == null) { return result; }
            if (newPowerValues.Count == 0) { return result; }
            if (sourcePowerRegister.SettingAddress.Count == 0) { return result; }
            if (sourcePowerRegister.IsReadOnly) { return result; }

            for (int i = 0; i < newPowerValues.Count && i < sourcePowerRegister.SettingAddress.Count; i++)
            {
                PowerRegisterAddressDescription address = sourcePowerRegister.SettingAddress[i];
                uint mask = address.ValueMask & 0xFFFF;
                uint field = ToRegisterBits(newPowerValues[i], mask);

                if (mask != 0xFFFF)
                {
                    result = m_smbusCommandManager.ReadWord(sourcePowerRegister.SlaveAddress, address.Address, out current);
                    if (!result) { return result; }
                }
                result = m_smbusCommandManager.WriteWord(sourcePowerRegister.SlaveAddress, address.Address,
                    Convert.ToUInt16((current & ~mask & 0xFFFF) | field));
                if (!result) { return result; }
            }

            return result;
        }

        private static uint ToRegisterBits(uint fieldValue, uint mask)
        {
            int shift = BitWiseHelper.IndexOfBitSet(mask);
            if (shift < 0) { return 0; }
            return (fieldValue << shift) & mask;
        }

        #endregion

        #region Register values to tuning items

        /// <summary>
        /// A register whose value is computed (LeftShift1bitFirstArrayAndAddTogether,
        /// MultiplyBySteping*): one raw byte per setting address.
        /// </summary>
        protected bool GenerateVoltageTuningConfigData(PowerRegister sourcePowerRegister, List<byte> sourceRegisterValues, out TuningConfigData destinationConfigData)
        {
            List<uint> values = new List<uint>();
            foreach (byte value in sourceRegisterValues) { values.Add(value); }
            return GenerateVoltageTuningConfigData(sourcePowerRegister, values, 8, out destinationConfigData);
        }

        protected bool GenerateVoltageTuningConfigData(PowerRegister sourcePowerRegister, List<ushort> sourceRegisterValues, out TuningConfigData destinationConfigData)
        {
            List<uint> values = new List<uint>();
            foreach (ushort value in sourceRegisterValues) { values.Add(value); }
            return GenerateVoltageTuningConfigData(sourcePowerRegister, values, 16, out destinationConfigData);
        }

        private bool GenerateVoltageTuningConfigData(PowerRegister sourcePowerRegister, List<uint> sourceRegisterValues, int bitsPerRegister, out TuningConfigData destinationConfigData)
        {
            double voltage = 0;
            destinationConfigData = null;

            try
            {
                if (!PowerRegisterFormulaCalculator.CalculateVoltage(sourcePowerRegister, sourceRegisterValues, bitsPerRegister, out voltage))
                {
                    return false;
                }
                return ToVoltageTuningConfigData(sourcePowerRegister, voltage, out destinationConfigData);
            }
            catch
            {
                destinationConfigData = null;
                return false;
            }
        }

        /// <summary>
        /// A register whose value is an index into its IndexNumericLookupTable. A value the table
        /// lacks shows the default and is not editable.
        /// </summary>
        protected bool GenerateVoltageIndexNumericLookupTable(PowerRegister sourcePowerRegister, byte sourceRegisterValue, out TuningConfigData destinationConfigData)
        {
            return GenerateVoltageIndexNumericLookupTable(sourcePowerRegister, (uint)sourceRegisterValue, out destinationConfigData);
        }

        protected bool GenerateVoltageIndexNumericLookupTable(PowerRegister sourcePowerRegister, ushort sourceRegisterValue, out TuningConfigData destinationConfigData)
        {
            return GenerateVoltageIndexNumericLookupTable(sourcePowerRegister, (uint)sourceRegisterValue, out destinationConfigData);
        }

        private bool GenerateVoltageIndexNumericLookupTable(PowerRegister sourcePowerRegister, uint sourceRegisterValue, out TuningConfigData destinationConfigData)
        {
            List<IndexNumericLookupItem> table = new List<IndexNumericLookupItem>();
            int found = -1;
            destinationConfigData = null;

            if (sourcePowerRegister.IsDVIDExist)
            {
                return GenerateVoltageIndexNumericLookupTable4DVIDBaseValueExist(sourcePowerRegister, sourceRegisterValue, out destinationConfigData);
            }

            try
            {
                if (!IndexNumericLookupTableConvertor.GenerateTable(sourcePowerRegister, ref table)) { return false; }
                found = IndexNumericLookupItemFinder.IndexOf(table, Convert.ToInt32(ToField(sourcePowerRegister, sourceRegisterValue)));
                if (!ToVoltageTuningConfigData(sourcePowerRegister,
                        found >= 0 ? table[found].VoltageValue : sourcePowerRegister.ValueRange.DefaultValue,
                        out destinationConfigData))
                {
                    return false;
                }
                if (found < 0)
                {
                    destinationConfigData.IsEditable = false;
                }
                return true;
            }
            catch
            {
                destinationConfigData = null;
                return false;
            }
        }

        /// <summary>
        /// A DVID register: the value is counted in steps from the register's default. The item's
        /// DefaultValue is the default voltage, its range steps by StepValue, and its current value
        /// is the default moved by the steps between the default's table entry and the register's.
        /// </summary>
        protected bool GenerateVoltageIndexNumericLookupTable4DVIDBaseValueExist(PowerRegister sourcePowerRegister, uint sourceRegisterValue, out TuningConfigData destinationConfigData)
        {
            List<IndexNumericLookupItem> table = new List<IndexNumericLookupItem>();
            uint defaultValue = 0;
            uint increment = 0;
            uint currentValue = 0;
            int defaultIndex = -1;
            int currentIndex = -1;
            destinationConfigData = null;

            try
            {
                if (!ToVoltageTuningConfigData(sourcePowerRegister, sourcePowerRegister.ValueRange.DefaultValue, out destinationConfigData)) { return false; }
                destinationConfigData.IsDVIDBaseValueExists = true;

                if (!IndexNumericLookupTableConvertor.GenerateTable(sourcePowerRegister, ref table)) { return true; }
                defaultValue = destinationConfigData.DefaultValue;
                if (destinationConfigData.ValueRanges.Count > 0) { increment = destinationConfigData.ValueRanges[0].Increment; }
                defaultIndex = IndexNumericLookupItemFinder.IndexOf(table, sourcePowerRegister.ValueRange.DefaultValue);
                currentIndex = IndexNumericLookupItemFinder.IndexOf(table, Convert.ToInt32(ToField(sourcePowerRegister, sourceRegisterValue)));
                if (defaultIndex < 0 || currentIndex < 0)
                {
                    destinationConfigData.IsEditable = false;
                    return true;
                }
                TuningValueRangeDvidConvertor.ToTuningValue(defaultValue, defaultIndex, increment, currentIndex, out currentValue);
                destinationConfigData.CurrentValue = currentValue;
                destinationConfigData.ActiveValue = currentValue;
                return true;
            }
            catch
            {
                destinationConfigData = null;
                return false;
            }
        }

        /// <summary>
        /// A USB port voltage register (an index into its table, 0xFF: the port is off); see
        /// PowerRegisterDataConverter.ToUSBVoltageTuningConfigData.
        /// </summary>
        protected bool GenerateUsbVoltageTuningConfigData(PowerRegister sourcePowerRegister, byte sourceRegisterValue, out TuningConfigData destinationConfigData)
        {
            return PowerRegisterDataConverter.ToUSBVoltageTuningConfigData(sourcePowerRegister, sourceRegisterValue, out destinationConfigData);
        }

        private static uint ToField(PowerRegister sourcePowerRegister, uint sourceRegisterValue)
        {
            uint field = 0;
            if (sourcePowerRegister.SettingAddress.Count == 0) { return sourceRegisterValue; }
            PowerRegisterFormulaCalculator.ToField(sourceRegisterValue, sourcePowerRegister.SettingAddress[0].ValueMask, out field);
            return field;
        }

        private static bool ToVoltageTuningConfigData(PowerRegister sourcePowerRegister, double voltage, out TuningConfigData destinationConfigData)
        {
            uint currentValue = 0;
            uint defaultValue = 0;
            TuningValueRange range = null;

            destinationConfigData = null;
            if (!TuningValueRangeConvertor.ToTuningValue(voltage, out currentValue)) { return false; }
            if (!TuningValueRangeConvertor.ToTuningValue(sourcePowerRegister.ValueRange.DefaultValue, out defaultValue)) { return false; }

            destinationConfigData = new TuningConfigData()
            {
                ApplicationId = sourcePowerRegister.ApplicationId,
                Title = sourcePowerRegister.Title,
                Unit = sourcePowerRegister.Unit,
                Type = TuningConfigDataType.Voltage,
                CurrentValue = currentValue,
                DefaultValue = defaultValue,
                ActiveValue = currentValue,
                IsEditable = !sourcePowerRegister.IsReadOnly,
                IsDVIDBaseValueExists = sourcePowerRegister.IsDVIDExist
            };
            if (TuningValueRangeConvertor.ToTuningValueRange(sourcePowerRegister.ValueRange.MinimumValue,
                    sourcePowerRegister.ValueRange.MaximumValue, sourcePowerRegister.ValueRange.StepValue, out range))
            {
                destinationConfigData.ValueRanges.Add(range);
            }
            return true;
        }

        #endregion

        #region IR password

        /// <summary>
        /// Unlocks every password-locked IR chip of the list (stopping at the first NCT3933, Any or
        /// Unknown entry, as the regulators' own loops do). previousUnlock: a chip was unlocked, so
        /// LockPassword must lock it again.
        /// </summary>
        protected void UnlockPassword(List<PowerRegister> sourcePowerRegisters, out bool previousUnlock)
        {
            previousUnlock = false;
            m_unlockedSlaveAddresses.Clear();

            if (sourcePowerRegisters == null) { return; }
            if (m_IRPPasswordKeeper == null) { m_IRPPasswordKeeper = new IRPPasswordKeeper(); }

            foreach (PowerRegister powerRegister in sourcePowerRegisters)
            {
                if (powerRegister.ChipModel == PowerRegisterModels.NCT3933 ||
                    powerRegister.ChipModel == PowerRegisterModels.Any ||
                    powerRegister.ChipModel == PowerRegisterModels.Unknown)
                {
                    break;
                }
                if (m_unlockedSlaveAddresses.Contains(powerRegister.SlaveAddress)) { continue; }
                if (!m_IRPPasswordKeeper.IsSupport(powerRegister.SlaveAddress)) { continue; }
                if (!m_IRPPasswordKeeper.IsLock(powerRegister.SlaveAddress)) { continue; }
                if (m_IRPPasswordKeeper.Unlock(powerRegister.SlaveAddress))
                {
                    m_unlockedSlaveAddresses.Add(powerRegister.SlaveAddress);
                    previousUnlock = true;
                }
            }
        }

        /// <summary>
        /// Locks again the chips the last UnlockPassword opened.
        /// </summary>
        protected void LockPassword(List<PowerRegister> sourcePowerRegisters)
        {
            if (m_IRPPasswordKeeper == null) { return; }

            foreach (uint slaveAddress in m_unlockedSlaveAddresses)
            {
                m_IRPPasswordKeeper.ReLock(slaveAddress);
            }
            m_unlockedSlaveAddresses.Clear();
        }

        #endregion
    }
}
