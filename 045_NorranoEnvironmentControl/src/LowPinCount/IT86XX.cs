/*
 * Drives a hardware monitor and fan controller through a pair of index and data registers. Every
 * access goes through ReadByte and WriteByte, which put a register index at AddressRegister, move
 * one byte through DataRegister and count the access valid only if AddressRegister still holds
 * that index afterwards. The protected Init methods fill the register tables (PWM control, Smart
 * Guardian groups, extra-vector groups, voltage, temperature and tachometer registers) and the
 * four value buffers; until they run, those lists are null and most methods return early. Update
 * reads every table into the buffers, and the Get...Datas methods copy those buffers out to
 * callers. Fan control methods read or rewrite the live registers, and the extra-vector registers
 * carry bank 0x02, so those paths take the bank mutex, switch with SelectBank and switch back in a
 * finally block.
 */
using System;
using System.Collections.Generic;
using Norrano.NativeFunctions;
using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE;
using System.Threading;
using Norrano.Utilities;

namespace Norrano.EnvironmentControl.LowPinCount
{
    /// <summary>
    /// Abstract base whose register tables come from virtual Init methods, so a derived type can
    /// replace any table. Only BankIndex is assigned in this class; the ports, counts, VoltageGain
    /// and mutex names have protected setters and must be set by a derived type before register
    /// access is meaningful.
    /// </summary>
    internal abstract class IT86XX
    {
        #region FIELDS

        protected const byte ITE_VENDOR_ID = 0x90;
        protected const byte VAL_REGISTER_DEFAULT_UNKNOW = 0x80; //Initialize by ITE
        /// <summary>
        /// Register 0x06, read and rewritten by SelectBank; its bits 6..5 hold the selected bank
        /// index.
        /// </summary>
        protected const byte SMI_MASK_REGISTER3 = 0x06;
        #endregion

        #region Register for PWM Control
        /// <summary>
        /// Register indexes of the PWM control registers; list position is the fan control index
        /// used by the mode and temperature-input methods, and UpdateBufferData4PWMControl fills
        /// m_controlValues in the same order.
        /// </summary>
        protected List<byte> m_pwmControlRegisters;
        #endregion

        #region Register for Fan Control
        /// <summary>
        /// One group of seven Smart Guardian registers per fan control index, in the order
        /// InitSmartGuardianAutomaticModeRegisters adds them.
        /// </summary>
        protected List<SmartGuardianAutomaticModeRegister> m_smartGuardianAutomaticModeRegisters;
        /// <summary>
        /// Extra-vector register groups, one per fan control index, built by
        /// InitFanExtraVectorRegisters from RetrieveFanExtraVectorRegister; every group carries
        /// BankNumber 0x02.
        /// </summary>
        protected List<FanExtraVectorGroupRegister> m_fanControlExtraVectorRegisters;
        #endregion

        #region Register for hardware monitor
        protected List<byte> m_voltageReadingRegisters;
        protected List<byte> m_temperatureReadingRegisters;
        /// <summary>
        /// Each entry pairs the LSB and MSB registers of one tachometer count; UpdateBufferData4Fan
        /// combines them into a 16-bit count.
        /// </summary>
        protected List<BigEndianUInt16> m_fanTachometerReadingRegisters;
        #endregion

        /// <summary>
        /// Buffers filled by Update and copied out by the Get...Datas methods: m_fanSpeeds holds
        /// RPM, m_voltages raw bytes times VoltageGain, m_temperatures signed bytes as floats. A
        /// failed read stores 0, so each index still lines up with its register table.
        /// </summary>
        protected List<float> m_fanSpeeds;
        protected List<float> m_voltages;
        protected List<float> m_temperatures;
        /// <summary>
        /// Raw PWM control register bytes in m_pwmControlRegisters order;
        /// ReadRegister4FanControlPWMModeOperationSelection decides the mode from this buffer, not
        /// from a fresh register read.
        /// </summary>
        protected List<byte> m_controlValues;

        #region PROPERTIES
        public ChipModels ChipModel { get; protected set; }
        public byte Version { get; protected set; }
        public int MaxPwmValue { get; protected set; }
        /// <summary>
        /// FanControlRegisterCount bounds the Smart Guardian and extra-vector index checks, while
        /// ActualFanControlRegisterCount bounds only RetrieveTemperatureInputSelection.
        /// </summary>
        public int FanControlRegisterCount { get; protected set; }
        public int ActualFanControlRegisterCount { get; protected set; }
        public int FanTachometerCount { get; protected set; }
        public int VoltageCount { get; protected set; }
        public int TemperatureCount { get; protected set; }

        public ushort BaseAddress { get; protected set; }
        /// <summary>
        /// Index and data register pair used by ReadByte and WriteByte for every register access in
        /// this class.
        /// </summary>
        public ushort AddressRegister { get; protected set; }
        public ushort DataRegister { get; protected set; }
        /// <summary>
        /// Factor applied to each raw voltage byte in UpdateBufferData4Voltage.
        /// </summary>
        public float VoltageGain { get; protected set; }

        /// <summary>
        /// Updated by SelectBank whenever it finds the requested bank already selected or writes a
        /// new one.
        /// </summary>
        public int BankIndex { get; protected set; }
        /// <summary>
        /// Name of the mutex taken around each single register access in ReadByte and WriteByte;
        /// when it is null or empty no mutex is used.
        /// </summary>
        public string MutexName { get; protected set; }
        /// <summary>
        /// Name of the mutex held across a whole bank switch, the extra-vector access and the bank
        /// restore; when it is null or empty no mutex is used.
        /// </summary>
        public string MutexName4BankSelection { get; protected set; }
        #endregion

        #region Public Functions For Control
        /// <summary>
        /// Reads only the seven Smart Guardian registers; unlike the three-argument overload, the
        /// ArgumentOutOfRangeException for a bad index reaches the caller.
        /// </summary>
        public virtual void GetFanSmartGuardianConfig(int fanControlIndex, ref SmartGuardianFanConfig pFanConfig)
        {
            RetrieveFanSmartGuardianConfig(fanControlIndex, ref pFanConfig);
        }

        /// <summary>
        /// Reads the Smart Guardian registers, then switches to bank 0x02 under the bank mutex to
        /// read the extra-vector points and restores the earlier bank. Every exception, including
        /// the ArgumentOutOfRangeException from RetrieveFanSmartGuardianConfig, is written to the
        /// console and not rethrown; in that case the extra-vector list keeps whatever it held.
        /// </summary>
        public virtual void GetFanSmartGuardianConfig(int fanControlIndex, ref SmartGuardianFanConfig pFanConfig, ref List<FanExtraVectorConfig> pFanExtraVectorConfigs)
        {
            byte previousBankIndex = 0x00;
            byte tempIndex = 0x00;
            bool createdNew = false;
            Mutex mutex4BankSelect = null;
            try
            {
                // Runs before any bank switch, so these registers are read in whichever bank is
                // current at the time.
                RetrieveFanSmartGuardianConfig(fanControlIndex, ref pFanConfig);

                if (!string.IsNullOrEmpty(MutexName4BankSelection) || !string.IsNullOrWhiteSpace(MutexName4BankSelection))
                {
                    // A newly created mutex is already owned by this thread; an existing one is
                    // owned only after WaitOne returns. Either way this thread holds it until the
                    // finally block.
                    mutex4BankSelect = new Mutex(true, MutexName4BankSelection, out createdNew);
                    if (!createdNew)
                    {
                        mutex4BankSelect.WaitOne();
                    }
                }
                // previousBankIndex is set just before the switch so the finally block can tell
                // whether a switch took place; if an exception comes earlier, both values are
                // still 0 and no restore is done.
                previousBankIndex = 0x02;
                // tempIndex receives the bank selected before the call, for example 0 when bits
                // 6..5 of register 0x06 were 00; if register 0x06 could not be read it stays 0.
                SelectBank(previousBankIndex, out tempIndex);
                Read4FanExtraVector(fanControlIndex, ref pFanExtraVectorConfigs);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            finally
            {
                // Restores the earlier bank only when it differs from 0x02. Example: tempIndex 0
                // against previousBankIndex 2 selects bank 0 again, while tempIndex 2 means bank 2
                // was already current and nothing is written. The restore runs before the mutex
                // release, so switch, access and restore all happen while the bank mutex is held.
                if (previousBankIndex != tempIndex)
                {
                    previousBankIndex = tempIndex;
                    tempIndex = 0x00;
                    SelectBank(previousBankIndex, out tempIndex);
                }
                if (mutex4BankSelect != null)
                {
                    mutex4BankSelect.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Passes an empty list, which makes the full overload clear the enable bit on this fan's
        /// extra-vector points through EnableFanExtraVector.
        /// </summary>
        public virtual void SetFanSmartGuardianConfig(int fanControlIndex, SmartGuardianFanConfig fanConfig)
        {
            List<FanExtraVectorConfig> tempList = new List<FanExtraVectorConfig>();
            SetFanSmartGuardianConfig(fanControlIndex, fanConfig, tempList);
        }

        /// <summary>
        /// Writes the changed Smart Guardian registers first. Then, in bank 0x02, it either writes
        /// the given extra-vector points or, for a null or empty list, clears the enable bit on all
        /// of this fan's points. Exceptions are written to the console and not rethrown, and the
        /// bank restore and mutex release follow the same rules as the three-argument
        /// GetFanSmartGuardianConfig.
        /// </summary>
        public virtual void SetFanSmartGuardianConfig(int fanControlIndex, SmartGuardianFanConfig fanConfig, List<FanExtraVectorConfig> fanExtraVectorConfigs)
        {
            byte previousBankIndex = 0x00;
            byte tempIndex = 0x00;
            bool createdNew = false;
            Mutex mutex4BankSelect = null;
            try
            {
                // Returns without writing if the index is out of range, but the extra-vector step
                // below still runs with its own bounds checks.
                UpdateFanSmartGuardianConfig(fanControlIndex, ref fanConfig);

                if (!string.IsNullOrEmpty(MutexName4BankSelection) || !string.IsNullOrWhiteSpace(MutexName4BankSelection))
                {
                    // Same ownership rule as the read path: a new mutex is already owned, and an
                    // existing one is waited on.
                    mutex4BankSelect = new Mutex(true, MutexName4BankSelection, out createdNew);
                    if (!createdNew)
                    {
                        mutex4BankSelect.WaitOne();
                    }
                }
                previousBankIndex = 0x02;
                SelectBank(previousBankIndex, out tempIndex);
                // Write2FanExtraVector writes each Slope byte as given, so whether each written
                // point ends up enabled depends on the caller's Slope values.
                if (fanExtraVectorConfigs != null && fanExtraVectorConfigs.Count > 0)
                {
                    Write2FanExtraVector(fanControlIndex, fanExtraVectorConfigs);
                }
                else
                {
                    // An empty or null list disables the fan's extra vectors rather than leaving
                    // them as they were.
                    EnableFanExtraVector(fanControlIndex, false);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            finally
            {
                if (previousBankIndex != tempIndex)
                {
                    previousBankIndex = tempIndex;
                    tempIndex = 0x00;
                    SelectBank(previousBankIndex, out tempIndex);
                }
                if (mutex4BankSelect != null)
                {
                    mutex4BankSelect.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Reads the live PWM control register rather than the buffer, and yields Unknown when the
        /// index or the read fails.
        /// </summary>
        public virtual void GetTemperatureInputSelection(int fanControlIndex, ref FanTemperatureInput pTemperatureInputSelection)
        {
            RetrieveTemperatureInputSelection(fanControlIndex, ref pTemperatureInputSelection);
        }

        /// <summary>
        /// Refreshes all of m_controlValues with a read of every PWM control register, then decides
        /// the mode from the buffered byte at fanControlIndex.
        /// </summary>
        public virtual void GetFanControlPWMModeOperationSelection(int fanControlIndex, out FanControlPWMModeOperationSelection pPWMModeOperationSelection)
        {
            #region register for pwm output control
            UpdateBufferData4PWMControl(ref m_controlValues);
            #endregion
            ReadRegister4FanControlPWMModeOperationSelection(fanControlIndex, out pPWMModeOperationSelection);
        }

        /// <summary>
        /// Reads, changes and writes the live PWM control register; m_controlValues is not
        /// refreshed, so buffered readers see the old mode until the next Update or
        /// GetFanControlPWMModeOperationSelection call.
        /// </summary>
        public virtual void SetFanControlPWMModeOperationSelection(int fanControlIndex, FanControlPWMModeOperationSelection newPWMModeOperationSelection)
        {
            WriteRegister4FanControlPWMModeOperationSelection(fanControlIndex, newPWMModeOperationSelection);
        }

        #endregion

        #region Public Functions For Monitor
        /// <summary>
        /// Refreshes all four buffers from hardware; each buffer is cleared and refilled, so a
        /// failed read shows as 0 at its index rather than as a stale value.
        /// </summary>
        public void Update()
        {
            UpdateBufferData4Voltage(ref m_voltages);
            UpdateBufferData4Temperature(ref m_temperatures);
            UpdateBufferData4Fan(ref m_fanSpeeds);
            UpdateBufferData4PWMControl(ref m_controlValues);
        }

        /// <summary>
        /// Copies buffered values only, so the numbers are as current as the last Update call.
        /// </summary>
        public void GetHardwareMonitorDatas(ref List<float> pFanSpeedDatas, ref List<float> pVoltageDatas, ref List<float> pTemperatureDatas)
        {
            GetFanHardwareMonitorDatas(ref pFanSpeedDatas);
            GetVoltageHardwareMonitorDatas(ref pVoltageDatas);
            GetTemperatureHardwareMonitorDatas(ref pTemperatureDatas);
        }

        /// <summary>
        /// Replaces the caller's list contents with a copy of m_fanSpeeds. When the buffer is null
        /// or empty, or the caller's list is null, the caller's list is left as it was and may
        /// still hold older values.
        /// </summary>
        public void GetFanHardwareMonitorDatas(ref List<float> pHardwareMonitorDatas)
        {
            if (m_fanSpeeds == null)
            {
                return;
            }
            if (pHardwareMonitorDatas != null && m_fanSpeeds.Count > 0)
            {
                if (pHardwareMonitorDatas.Count > 0)
                {
                    pHardwareMonitorDatas.Clear();
                }
                float newData;
                foreach (float data in m_fanSpeeds)
                {
                    newData = data;
                    pHardwareMonitorDatas.Add(newData);
                }
            }
        }

        /// <summary>
        /// Same copy rules as GetFanHardwareMonitorDatas, applied to m_temperatures.
        /// </summary>
        public void GetTemperatureHardwareMonitorDatas(ref List<float> pHardwareMonitorDatas)
        {
            if (m_temperatures == null)
            {
                return;
            }
            if (pHardwareMonitorDatas != null && m_temperatures.Count > 0)
            {
                if (pHardwareMonitorDatas.Count > 0)
                {
                    pHardwareMonitorDatas.Clear();
                }
                float newData;
                foreach (float data in m_temperatures)
                {
                    newData = data;
                    pHardwareMonitorDatas.Add(newData);
                }
            }
        }

        /// <summary>
        /// Same copy rules as GetFanHardwareMonitorDatas, applied to m_voltages.
        /// </summary>
        public void GetVoltageHardwareMonitorDatas(ref List<float> pHardwareMonitorDatas)
        {
            if (m_voltages == null)
            {
                return;
            }
            if (pHardwareMonitorDatas != null && m_voltages.Count > 0)
            {
                if (pHardwareMonitorDatas.Count > 0)
                {
                    pHardwareMonitorDatas.Clear();
                }
                float newData;
                foreach (float data in m_voltages)
                {
                    newData = data;
                    pHardwareMonitorDatas.Add(newData);
                }
            }
        }

        /// <summary>
        /// Same copy rules as GetFanHardwareMonitorDatas, applied to the raw PWM control bytes in
        /// m_controlValues.
        /// </summary>
        public void GetPWMControlDatas(ref List<byte> pHardwareMonitorDatas)
        {
            if (m_controlValues == null)
            {
                return;
            }
            if (pHardwareMonitorDatas != null && m_controlValues.Count > 0)
            {
                if (pHardwareMonitorDatas.Count > 0)
                {
                    pHardwareMonitorDatas.Clear();
                }
                foreach (byte data in m_controlValues)
                {
                    pHardwareMonitorDatas.Add(data);
                }
            }
        }
        #endregion

        /// <summary>
        /// Six PWM control registers whose order sets the fan control index, for example index 3 is
        /// register 0x7F and index 5 is 0xAF. Calling again clears and rebuilds the list in place.
        /// </summary>
        protected virtual void InitPWMControlRegisters()
        {
            if (m_pwmControlRegisters == null)
            {
                m_pwmControlRegisters = new List<byte>();
            }
            if (m_pwmControlRegisters.Count > 0)
            {
                m_pwmControlRegisters.Clear();
            }

            m_pwmControlRegisters.Add(0x15);
            m_pwmControlRegisters.Add(0x16);
            m_pwmControlRegisters.Add(0x17);
            m_pwmControlRegisters.Add(0x7F);
            m_pwmControlRegisters.Add(0xA7);
            m_pwmControlRegisters.Add(0xAF);
        }

        /// <summary>
        /// Reads each PWM control register into the caller's list in table order. Returns with the
        /// list untouched when the register table is missing or empty or the list is null.
        /// </summary>
        protected virtual void UpdateBufferData4PWMControl(ref List<byte> pPWMControlDatas)
        {
            bool valid = false;
            byte tempData = 0x00;

            if (m_pwmControlRegisters == null)
            {
                return;
            }
            if (m_pwmControlRegisters.Count == 0)
            {
                return;
            }
            if (pPWMControlDatas == null)
            {
                return;
            }
            if (pPWMControlDatas.Count > 0)
            {
                pPWMControlDatas.Clear();
            }

            for (int i = 0; i < m_pwmControlRegisters.Count; i++)
            {
                // A failed read adds 0x00 instead of skipping, so list index i always belongs to
                // register i.
                tempData = ReadByte(m_pwmControlRegisters[i], out valid);
                if (!valid)
                {
                    tempData = 0x00;
                    pPWMControlDatas.Add(tempData);
                    continue;
                }
                pPWMControlDatas.Add(tempData);
            }
        }

        #region Override Functions
        #region Functions for PWM Control

        #region PWM Control Mode
        /// <summary>
        /// Works only from m_controlValues and returns Automatic when the buffer is missing, empty
        /// or too short for fanControlIndex, so Automatic alone does not show that a register was
        /// read.
        /// </summary>
        protected void ReadRegister4FanControlPWMModeOperationSelection(int fanControlIndex, out FanControlPWMModeOperationSelection pPWMModeOperationSelection)
        {
            byte tempData;

            //default
            pPWMModeOperationSelection = FanControlPWMModeOperationSelection.Automatic;

            if (m_controlValues == null)
            {
                return;
            }
            if (m_controlValues.Count == 0)
            {
                return;
            }
            if (fanControlIndex >= m_controlValues.Count)
            {
                return;
            }
            else
            {
                tempData = m_controlValues[fanControlIndex];
                // The bit tested with IsBitSet(0x08) selects the mode: set means Automatic, clear
                // means Manual.
                pPWMModeOperationSelection = tempData.IsBitSet(0x08) ? FanControlPWMModeOperationSelection.Automatic : FanControlPWMModeOperationSelection.Manual;
            }
        }

        /// <summary>
        /// Read-modify-write of one PWM control register in which only the bit passed as 0x08
        /// changes and every other bit is written back as read. Nothing is written when the read is
        /// invalid or the register already has the requested mode.
        /// </summary>
        protected void WriteRegister4FanControlPWMModeOperationSelection(int fanControlIndex, FanControlPWMModeOperationSelection newPWMModeOperationSelection)
        {
            byte pwmControlValue;
            bool valid = false;
            byte calibratedValue;
            if (m_pwmControlRegisters == null)
            {
                return;
            }
            if (m_pwmControlRegisters.Count == 0)
            {
                return;
            }
            pwmControlValue  = ReadByte(m_pwmControlRegisters[fanControlIndex], out valid);
            if (!valid)
            {
                return;
            }
            FanControlPWMModeOperationSelection oldControlMode;
            oldControlMode = pwmControlValue.IsBitSet(0x08) ? FanControlPWMModeOperationSelection.Automatic : FanControlPWMModeOperationSelection.Manual;
            // Skipping the write when the mode already matches avoids a needless register access.
            if (oldControlMode == newPWMModeOperationSelection)
            {
                return;
            }
            else
            {
                if (newPWMModeOperationSelection == FanControlPWMModeOperationSelection.Automatic)
                {
                    // The same bit position that ReadRegister4FanControlPWMModeOperationSelection
                    // tests, so a later read reports the mode written here.
                    calibratedValue = pwmControlValue.SetBit(0x08, true);
                }
                else
                {
                    calibratedValue = pwmControlValue.SetBit(0x08, false);
                }
            }
            WriteByte(m_pwmControlRegisters[fanControlIndex], calibratedValue);
        }
        #endregion

        /// <summary>
        /// Reads the fan's PWM control register and maps its temperature-source field to a
        /// FanTemperatureInput. Out-of-range indexes, a failed read or any exception all yield
        /// Unknown.
        /// </summary>
        protected virtual void RetrieveTemperatureInputSelection(int fanControlIndex, ref FanTemperatureInput pTemperatureInputSelection)
        {
            bool valid = false;
            byte fanControlRegister = 0x00;
            byte data = 0x00;
            int temperatureSourceSelection = 0x00;

            pTemperatureInputSelection = FanTemperatureInput.Unknown;

            if (m_pwmControlRegisters == null)
            {
                return;
            }
            if (m_pwmControlRegisters.Count == 0)
            {
                return;
            }
            // The index must fall inside both ActualFanControlRegisterCount and the PWM register
            // table.
            if (fanControlIndex >= ActualFanControlRegisterCount)
            {
                return;
            }
            if (fanControlIndex >= m_pwmControlRegisters.Count)
            {
                return;
            }
            try
            {
                fanControlRegister = m_pwmControlRegisters[fanControlIndex];
                data = ReadByte(fanControlRegister, out valid);
                if (!valid)
                {
                    return;
                }
                // Mask 0x38 keeps bits 5..3 and the shift moves them down: data 0x10 gives 0x10 >>
                // 3 = 2, which maps to Thermistor2, and data 0x08 gives 1, which maps to
                // Thermistor3.
                temperatureSourceSelection = (data & 0x38) >> 0x03;  //3~5 bits
                // Only codes 0, 1 and 2 are mapped, with code 1 giving Thermistor3 and code 2
                // giving Thermistor2; 5 and every other code fall to Unknown.
                switch (temperatureSourceSelection)
                {
                    case 0x00:
                        pTemperatureInputSelection = FanTemperatureInput.Thermistor1;
                        break;
                    case 0x01:
                        pTemperatureInputSelection = FanTemperatureInput.Thermistor3;
                        break;
                    case 0x02:
                        pTemperatureInputSelection = FanTemperatureInput.Thermistor2;
                        break;
                    case 0x05:
                    default:
                        pTemperatureInputSelection = FanTemperatureInput.Unknown;
                        break;
                }
            }
            catch
            {
                pTemperatureInputSelection = FanTemperatureInput.Unknown;
            }
        }
        #endregion

        #region Functions For Fan Control
        #region Smart Guardian
        /// <summary>
        /// Six groups, one per fan control index in the order added, each holding seven consecutive
        /// registers that start at 0x60, 0x68, 0x70, 0x78, 0xA0 and 0xA8. Calling again clears and
        /// rebuilds the list.
        /// </summary>
        protected virtual void InitSmartGuardianAutomaticModeRegisters()
        {
            if (m_smartGuardianAutomaticModeRegisters == null)
            {
                m_smartGuardianAutomaticModeRegisters = new List<SmartGuardianAutomaticModeRegister>();
            }
            if (m_smartGuardianAutomaticModeRegisters.Count > 0)
            {
                m_smartGuardianAutomaticModeRegisters.Clear();
            }
            //CPU_FAN
            m_smartGuardianAutomaticModeRegisters.Add(new SmartGuardianAutomaticModeRegister
            {
                TemperatureLimitValueOfOff = 0x60,
                TemperatureLimitValueOfFanStart = 0x61,
                TemperatureLimitValueOfFullSpeed = 0x62,
                StartPwm = 0x63,
                Control = 0x64,
                DeltaTemperature = 0x65,
                TargetZone = 0x66
            });
            //SYS_FAN1
            m_smartGuardianAutomaticModeRegisters.Add(new SmartGuardianAutomaticModeRegister
            {
                TemperatureLimitValueOfOff = 0x68,
                TemperatureLimitValueOfFanStart = 0x69,
                TemperatureLimitValueOfFullSpeed = 0x6A,
                StartPwm = 0x6B,
                Control = 0x6C,
                DeltaTemperature = 0x6D,
                TargetZone = 0x6E
            });
            //SYS_FAN2
            m_smartGuardianAutomaticModeRegisters.Add(new SmartGuardianAutomaticModeRegister
            {
                TemperatureLimitValueOfOff = 0x70,
                TemperatureLimitValueOfFanStart = 0x71,
                TemperatureLimitValueOfFullSpeed = 0x72,
                StartPwm = 0x73,
                Control = 0x74,
                DeltaTemperature = 0x75,
                TargetZone = 0x76
            });
            //SYS_FAN3
            m_smartGuardianAutomaticModeRegisters.Add(new SmartGuardianAutomaticModeRegister
            {
                TemperatureLimitValueOfOff = 0x78,
                TemperatureLimitValueOfFanStart = 0x79,
                TemperatureLimitValueOfFullSpeed = 0x7A,
                StartPwm = 0x7B,
                Control = 0x7C,
                DeltaTemperature = 0x7D,
                TargetZone = 0x7E
            });
            //SYS_FAN4?
            m_smartGuardianAutomaticModeRegisters.Add(new SmartGuardianAutomaticModeRegister
            {
                TemperatureLimitValueOfOff = 0xA0,
                TemperatureLimitValueOfFanStart = 0xA1,
                TemperatureLimitValueOfFullSpeed = 0xA2,
                StartPwm = 0xA3,
                Control = 0xA4,
                DeltaTemperature = 0xA5,
                TargetZone = 0xA6
            });
            //SYS_FAN5?
            m_smartGuardianAutomaticModeRegisters.Add(new SmartGuardianAutomaticModeRegister
            {
                TemperatureLimitValueOfOff = 0xA8,
                TemperatureLimitValueOfFanStart = 0xA9,
                TemperatureLimitValueOfFullSpeed = 0xAA,
                StartPwm = 0xAB,
                Control = 0xAC,
                DeltaTemperature = 0xAD,
                TargetZone = 0xAE
            });
        }

        /// <summary>
        /// Reads the seven Smart Guardian registers into a scratch config and copies it into the
        /// caller's object only after all seven reads are valid, so a failed read leaves the
        /// caller's config unchanged. A null config returns at once, before the index checks; an
        /// index at or beyond FanControlRegisterCount or the group table throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        protected virtual void RetrieveFanSmartGuardianConfig(int fanControlIndex, ref SmartGuardianFanConfig pSmartGuardianFanConfig)
        {
            bool valid = false;
            SmartGuardianAutomaticModeRegister smartGuardianAutomaticModeRegister = null;
            SmartGuardianFanConfig tempSmartGuardianFanConfig = null;
            byte tempSlopePwm = 0x00;

            if (pSmartGuardianFanConfig == null)
            {
                return;
            }

            if (fanControlIndex >= FanControlRegisterCount)
            {
                throw new ArgumentOutOfRangeException();
            }

            if (m_smartGuardianAutomaticModeRegisters == null)
            {
                throw new ArgumentOutOfRangeException();
            }
            if (fanControlIndex >= m_smartGuardianAutomaticModeRegisters.Count)
            {
                throw new ArgumentOutOfRangeException();
            }

            try
            {
                valid = false;
                smartGuardianAutomaticModeRegister = m_smartGuardianAutomaticModeRegisters[fanControlIndex];
                // The scratch object receives the reads, so an early return never leaves the
                // caller's object half filled.
                tempSmartGuardianFanConfig = new SmartGuardianFanConfig();
                tempSmartGuardianFanConfig.TemperatureLimitValueOfFanOff = 0x00;
                tempSmartGuardianFanConfig.TemperatureLimitValueOfFanStart = 0x00;
                tempSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed = 0x00;
                tempSmartGuardianFanConfig.StartPWM = 0x00;
                tempSmartGuardianFanConfig.Slope = 0;
                tempSmartGuardianFanConfig.DeltaTemperature = 0x00;
                tempSmartGuardianFanConfig.TargetZoneBoundary = 0x00;

                tempSmartGuardianFanConfig.TemperatureLimitValueOfFanOff = ReadByte(smartGuardianAutomaticModeRegister.TemperatureLimitValueOfOff, out valid);
                if (!valid)
                {
                    return;
                }
                tempSmartGuardianFanConfig.TemperatureLimitValueOfFanStart = ReadByte(smartGuardianAutomaticModeRegister.TemperatureLimitValueOfFanStart, out valid);
                if (!valid)
                {
                    return;
                }
                tempSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed = ReadByte(smartGuardianAutomaticModeRegister.TemperatureLimitValueOfFullSpeed, out valid);
                if (!valid)
                {
                    return;
                }
                tempSmartGuardianFanConfig.StartPWM = ReadByte(smartGuardianAutomaticModeRegister.StartPwm, out valid);
                if (!valid)
                {
                    return;
                }
                // The Control byte is not stored as is; ITEConverter.SlopePwm2Slope turns it into
                // the Slope value kept in the config.
                tempSlopePwm = ReadByte(smartGuardianAutomaticModeRegister.Control, out valid);
                if (!valid)
                {
                    return;
                }
                tempSmartGuardianFanConfig.Slope = ITEConverter.SlopePwm2Slope(tempSlopePwm);
                tempSmartGuardianFanConfig.DeltaTemperature = ReadByte(smartGuardianAutomaticModeRegister.DeltaTemperature, out valid);
                if (!valid)
                {
                    return;
                }
                tempSmartGuardianFanConfig.TargetZoneBoundary = ReadByte(smartGuardianAutomaticModeRegister.TargetZone, out valid);
                if (!valid)
                {
                    return;
                }

                // Fields are copied one by one into the caller's instance, so the caller's
                // reference is not replaced even though it is passed by ref.
                pSmartGuardianFanConfig.TemperatureLimitValueOfFanOff = tempSmartGuardianFanConfig.TemperatureLimitValueOfFanOff;
                pSmartGuardianFanConfig.TemperatureLimitValueOfFanStart = tempSmartGuardianFanConfig.TemperatureLimitValueOfFanStart;
                pSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed = tempSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed;
                pSmartGuardianFanConfig.StartPWM = tempSmartGuardianFanConfig.StartPWM;
                pSmartGuardianFanConfig.Slope = tempSmartGuardianFanConfig.Slope;
                pSmartGuardianFanConfig.DeltaTemperature = tempSmartGuardianFanConfig.DeltaTemperature;
                pSmartGuardianFanConfig.TargetZoneBoundary = tempSmartGuardianFanConfig.TargetZoneBoundary;
            }
            catch
            {
                throw;
            }

        }

        /// <summary>
        /// Compares the new config with a fresh read from hardware and writes only the registers
        /// whose value differs, one WriteByte each. An out-of-range index or an empty group table
        /// returns without writing; an out-of-range index in RetrieveFanSmartGuardianConfig cannot
        /// occur here because the same bounds are checked first.
        /// </summary>
        protected virtual void UpdateFanSmartGuardianConfig(int fanControlIndex, ref SmartGuardianFanConfig newSmartGuardianFanConfig)
        {
            SmartGuardianAutomaticModeRegister smartGuardianAutomaticModeRegister = null;
            SmartGuardianFanConfig oldSmartGuardianFanConfig = null;
            byte tempSlopePwm = 0x00;
            if (fanControlIndex >= FanControlRegisterCount)
            {
                return;
            }
            if (m_smartGuardianAutomaticModeRegisters == null || m_smartGuardianAutomaticModeRegisters.Count == 0)
            {
                return;
            }
            if (fanControlIndex >= m_smartGuardianAutomaticModeRegisters.Count)
            {
                return;
            }

            try
            {
                smartGuardianAutomaticModeRegister = m_smartGuardianAutomaticModeRegisters[fanControlIndex];
                oldSmartGuardianFanConfig = new SmartGuardianFanConfig();
                // If any of the seven reads fails, this object keeps the values its constructor
                // gave it, and each field of the new config that differs from those values is
                // written.
                RetrieveFanSmartGuardianConfig(fanControlIndex, ref oldSmartGuardianFanConfig);
                // A null new config throws NullReferenceException at this first comparison, and
                // the catch rethrows it.
                if (oldSmartGuardianFanConfig.TemperatureLimitValueOfFanOff != newSmartGuardianFanConfig.TemperatureLimitValueOfFanOff)
                {
                    WriteByte(smartGuardianAutomaticModeRegister.TemperatureLimitValueOfOff, newSmartGuardianFanConfig.TemperatureLimitValueOfFanOff);
                }
                if (oldSmartGuardianFanConfig.TemperatureLimitValueOfFanStart != newSmartGuardianFanConfig.TemperatureLimitValueOfFanStart)
                {
                    WriteByte(smartGuardianAutomaticModeRegister.TemperatureLimitValueOfFanStart, newSmartGuardianFanConfig.TemperatureLimitValueOfFanStart);
                }
                if (oldSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed != newSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed)
                {
                    WriteByte(smartGuardianAutomaticModeRegister.TemperatureLimitValueOfFullSpeed, newSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed);
                }
                if (oldSmartGuardianFanConfig.StartPWM != newSmartGuardianFanConfig.StartPWM)
                {
                    WriteByte(smartGuardianAutomaticModeRegister.StartPwm, newSmartGuardianFanConfig.StartPWM);
                }
                // Slope is compared in its converted form and written through
                // ITEConverter.Slope2SlopePwm, whose result becomes the whole byte written to the
                // Control register.
                if (oldSmartGuardianFanConfig.Slope != newSmartGuardianFanConfig.Slope)
                {
                    tempSlopePwm = ITEConverter.Slope2SlopePwm(newSmartGuardianFanConfig.Slope, true);
                    WriteByte(smartGuardianAutomaticModeRegister.Control, tempSlopePwm);
                }
                if (oldSmartGuardianFanConfig.DeltaTemperature != newSmartGuardianFanConfig.DeltaTemperature)
                {
                    WriteByte(smartGuardianAutomaticModeRegister.DeltaTemperature, newSmartGuardianFanConfig.DeltaTemperature);
                }
                if (oldSmartGuardianFanConfig.TargetZoneBoundary != newSmartGuardianFanConfig.TargetZoneBoundary)
                {
                    WriteByte(smartGuardianAutomaticModeRegister.TargetZone, newSmartGuardianFanConfig.TargetZoneBoundary);
                }

            }
            catch
            {
                throw;
            }
        }
        #endregion
        #region Fan Extra Vector
        /// <summary>
        /// Asks RetrieveFanExtraVectorRegister for groups 0 to 5 and keeps each non-null result, so
        /// list position equals fan control index as long as none comes back null.
        /// </summary>
        protected virtual void InitFanExtraVectorRegisters()
        {
            if (m_fanControlExtraVectorRegisters == null)
            {
                m_fanControlExtraVectorRegisters = new List<FanExtraVectorGroupRegister>();
            }
            if (m_fanControlExtraVectorRegisters.Count > 0)
            {
                m_fanControlExtraVectorRegisters.Clear();
            }
            for (int a = 0; a < 6; a++)
            {
                FanExtraVectorGroupRegister tempFanControlExtraVectorRegister = null;
                RetrieveFanExtraVectorRegister(a, out tempFanControlExtraVectorRegister);
                if (tempFanControlExtraVectorRegister != null)
                {
                    m_fanControlExtraVectorRegisters.Add(tempFanControlExtraVectorRegister);
                }
            }
        }


        /// <summary>
        /// Builds the register map for one fan's extra vector: three points, each with four
        /// registers at consecutive addresses, plus a FullLimit register on the third point only.
        /// Group n starts at 0x10 * (n + 1); for example index 3 gives points at 0x40, 0x44 and
        /// 0x48 with FullLimit 0x4C. A negative index returns null.
        /// </summary>
        protected virtual void RetrieveFanExtraVectorRegister(int fanControlIndex, out FanExtraVectorGroupRegister pNewFanControlExtraVectorRegister)
        {
            pNewFanControlExtraVectorRegister = null;
            //Fan Index should be between 0 and 5
            if (fanControlIndex < 0 || fanControlIndex > 6)
            {
                return;
            }
            pNewFanControlExtraVectorRegister = new FanExtraVectorGroupRegister();
            // Every group uses bank 0x02, the bank GetFanSmartGuardianConfig and
            // SetFanSmartGuardianConfig switch to before they touch these registers.
            pNewFanControlExtraVectorRegister.BankNumber = 0x02;
            switch (fanControlIndex)
            {
                case 0:
                    // FullLimit 0x00 on the first two points is never read or written, because
                    // Write2FanExtraVector and Read4FanExtraVector use FullLimit only at point
                    // index 2.
                    pNewFanControlExtraVectorRegister.Registers.Add(new FanExtraVectorRegister
                    {
                        StartLimit = 0x10,
                        Slope = 0x11,
                        TemperatureInput = 0x12,
                        RangeSelection = 0x13,
                        FullLimit = 0x00
                    });
                    pNewFanControlExtraVectorRegister.Registers.Add(new FanExtraVectorRegister
                    {
                        StartLimit = 0x14,
                        Slope = 0x15,
                        TemperatureInput = 0x16,
                        RangeSelection = 0x17,
                        FullLimit = 0x00
                    });
                    pNewFanControlExtraVectorRegister.Registers.Add(new FanExtraVectorRegister
                    {
                        StartLimit = 0x18,
                        Slope = 0x19,
                        TemperatureInput = 0x1A,
                        RangeSelection = 0x1B,
                        FullLimit = 0x1C
                    });
                    break;
                case 1:
                    pNewFanControlExtraVectorRegister.Registers.Add(new FanExtraVectorRegister
                    {
                        StartLimit = 0x20,
                        Slope = 0x21,
                        TemperatureInput = 0x22,
                        RangeSelection = 0x23,
                        FullLimit = 0x00
                    });
                    pNewFanControlExtraVectorRegister.Registers.Add(new FanExtraVectorRegister
                    {
                        StartLimit = 0x24,
                        Slope = 0x25,
                        TemperatureInput = 0x26,
                        RangeSelection = 0x27,
                        FullLimit = 0x00
                    });
                    pNewFanControlExtraVectorRegister.Registers.Add(new FanExtraVectorRegister
                    {
                        StartLimit = 0x28,
                        Slope = 0x29,
                        TemperatureInput = 0x2A,
                        RangeSelection = 0x2B,
                        FullLimit = 0x2C
                    });
                    break;
                case 2:
                    pNewFanControlExtraVectorRegister.Registers.Add(new FanExtraVectorRegister
                    {
                        StartLimit = 0x30,
                        Slope = 0x31,
                        TemperatureInput = 0x32,
                        RangeSelection = 0x33,
                        FullLimit = 0x00
                    });
                    pNewFanControlExtraVectorRegister.Registers.Add(new FanExtraVectorRegister
                    {
                        StartLimit = 0x34,
                        Slope = 0x35,
                        TemperatureInput = 0x36,
                        RangeSelection = 0x37,
                        FullLimit = 0x00
                    });
                    pNewFanControlExtraVectorRegister.Registers.Add(new FanExtraVectorRegister
                    {
                        StartLimit = 0x38,
                        Slope = 0x39,
                        TemperatureInput = 0x3A,
                        RangeSelection = 0x3B,
                        FullLimit = 0x3C
                    });
                    break;
                case 3:
                    pNewFanControlExtraVectorRegister.Registers.Add(new FanExtraVectorRegister
                    {
                        StartLimit = 0x40,
                        Slope = 0x41,
                        TemperatureInput = 0x42,
                        RangeSelection = 0x43,
                        FullLimit = 0x00
                    });
                    pNewFanControlExtraVectorRegister.Registers.Add(new FanExtraVectorRegister
                    {
                        StartLimit = 0x44,
                        Slope = 0x45,
                        TemperatureInput = 0x46,
                        RangeSelection = 0x47,
                        FullLimit = 0x00
                    });
                    pNewFanControlExtraVectorRegister.Registers.Add(new FanExtraVectorRegister
                    {
                        StartLimit = 0x48,
                        Slope = 0x49,
                        TemperatureInput = 0x4A,
                        RangeSelection = 0x4B,
                        FullLimit = 0x4C
                    });
                    break;
                case 4:
                    pNewFanControlExtraVectorRegister.Registers.Add(new FanExtraVectorRegister
                    {
                        StartLimit = 0x50,
                        Slope = 0x51,
                        TemperatureInput = 0x52,
                        RangeSelection = 0x53,
                        FullLimit = 0x00
                    });
                    pNewFanControlExtraVectorRegister.Registers.Add(new FanExtraVectorRegister
                    {
                        StartLimit = 0x54,
                        Slope = 0x55,
                        TemperatureInput = 0x56,
                        RangeSelection = 0x57,
                        FullLimit = 0x00
                    });
                    pNewFanControlExtraVectorRegister.Registers.Add(new FanExtraVectorRegister
                    {
                        StartLimit = 0x58,
                        Slope = 0x59,
                        TemperatureInput = 0x5A,
                        RangeSelection = 0x5B,
                        FullLimit = 0x5C
                    });
                    break;
                case 5:
                    pNewFanControlExtraVectorRegister.Registers.Add(new FanExtraVectorRegister
                    {
                        StartLimit = 0x60,
                        Slope = 0x61,
                        TemperatureInput = 0x62,
                        RangeSelection = 0x63,
                        FullLimit = 0x00
                    });
                    pNewFanControlExtraVectorRegister.Registers.Add(new FanExtraVectorRegister
                    {
                        StartLimit = 0x64,
                        Slope = 0x65,
                        TemperatureInput = 0x66,
                        RangeSelection = 0x67,
                        FullLimit = 0x00
                    });
                    pNewFanControlExtraVectorRegister.Registers.Add(new FanExtraVectorRegister
                    {
                        StartLimit = 0x68,
                        Slope = 0x69,
                        TemperatureInput = 0x6A,
                        RangeSelection = 0x6B,
                        FullLimit = 0x6C
                    });
                    break;
                default:
                    return;
            }

        }

        /// <summary>
        /// Sets or clears the enable bit, the bit passed as 0x8, in the Slope register of each
        /// point in the fan's group, writing only points whose bit differs. Unreadable points are
        /// skipped and the rest are still processed. It selects no bank itself;
        /// SetFanSmartGuardianConfig calls it after selecting bank 0x02.
        /// </summary>
        protected void EnableFanExtraVector(int fanControlIndex, bool bEnable)
        {
            bool valid = false;
            byte slopeRegister = 0x00;
            byte calibratedSlopeRegister = 0x00;
            bool b7Bit = false;
            FanExtraVectorGroupRegister fanControlExtraVectorRegister = null;
            if (m_fanControlExtraVectorRegisters == null || m_fanControlExtraVectorRegisters.Count == 0)
            {
                return;
            }
            if (fanControlIndex >= m_fanControlExtraVectorRegisters.Count)
            {
                return;
            }
            try
            {
                fanControlExtraVectorRegister = m_fanControlExtraVectorRegisters[fanControlIndex];
                if (fanControlExtraVectorRegister == null)
                {
                    return;
                }
                if (fanControlExtraVectorRegister.Registers.Count == 0)
                {
                    return;
                }

                foreach (FanExtraVectorRegister register in fanControlExtraVectorRegister.Registers)
                {
                    slopeRegister = ReadByte(register.Slope, out valid);
                    if (!valid)
                    {
                        continue;
                    }
                    // Comparing first means a point already in the requested state gets no write.
                    b7Bit = slopeRegister.IsBitSet(0x8);
                    if (b7Bit != bEnable)
                    {
                        calibratedSlopeRegister = slopeRegister.SetBit(0x8, bEnable);
                        WriteByte(register.Slope, calibratedSlopeRegister);
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Reports whether the fan's extra vector is on by testing the enable bit in the first
        /// point's Slope register only. Returns false for an out-of-range index, an empty group, a
        /// failed read or any exception. It selects no bank, so it reads from whichever bank is
        /// current.
        /// </summary>
        protected bool Check4EnableFanExtraVector(int fanControlIndex)
        {
            bool enableFanExtraVector = false;
            bool valid = false;
            byte slopeRegister = 0x00;
            FanExtraVectorGroupRegister fanControlExtraVectorRegister = null;
            if (fanControlIndex >= FanControlRegisterCount)
            {
                return enableFanExtraVector;
            }
            if (m_fanControlExtraVectorRegisters == null || m_fanControlExtraVectorRegisters.Count == 0)
            {
                return enableFanExtraVector;
            }
            if (fanControlIndex >= m_fanControlExtraVectorRegisters.Count)
            {
                return enableFanExtraVector;
            }
            try
            {
                fanControlExtraVectorRegister = m_fanControlExtraVectorRegisters[fanControlIndex];
                if (fanControlExtraVectorRegister == null)
                {
                    return enableFanExtraVector;
                }
                if (fanControlExtraVectorRegister.Registers.Count == 0)
                {
                    return enableFanExtraVector;
                }
                slopeRegister = ReadByte(fanControlExtraVectorRegister.Registers[0].Slope, out valid);
                if (!valid)
                {
                    return enableFanExtraVector;
                }
                enableFanExtraVector = slopeRegister.IsBitSet(0x8);
            }
            catch
            {
                enableFanExtraVector = false;
            }
            return enableFanExtraVector;
        }

        /// <summary>
        /// Writes one config per register in the group, up to the number of configs given. Points
        /// beyond the end of the caller's list are left as they are.
        /// </summary>
        protected void Write2FanExtraVector(int fanControlIndex, List<FanExtraVectorConfig> fanExtraVectorConfigs)
        {
            FanExtraVectorGroupRegister fanControlExtraVectorRegister = null;
            FanExtraVectorRegister fanExtraVectorRegister = null;
            FanExtraVectorConfig fanExtraVectorConfig = null;
            if (m_fanControlExtraVectorRegisters == null || m_fanControlExtraVectorRegisters.Count == 0)
            {
                return;
            }
            if (fanControlIndex >= m_fanControlExtraVectorRegisters.Count)
            {
                return;
            }
            if (fanExtraVectorConfigs == null || fanExtraVectorConfigs.Count == 0)
            {
                return;
            }
            try
            {
                fanControlExtraVectorRegister = m_fanControlExtraVectorRegisters[fanControlIndex];
                if (fanControlExtraVectorRegister == null)
                {
                    return;
                }

                // The loop stops at the shorter of the group and the caller's list; with two
                // configs only points 0 and 1 are written and point 2 keeps its values.
                for (int i = 0; i < fanControlExtraVectorRegister.Registers.Count && i < fanExtraVectorConfigs.Count; i++)
                {
                    fanExtraVectorRegister = fanControlExtraVectorRegister.Registers[i];
                    fanExtraVectorConfig = fanExtraVectorConfigs[i];
                    WriteByte(fanExtraVectorRegister.StartLimit, fanExtraVectorConfig.StartLimit);
                    // Slope is written as the raw byte given, enable bit included, with no
                    // ITEConverter conversion, unlike the Smart Guardian Control register.
                    WriteByte(fanExtraVectorRegister.Slope, fanExtraVectorConfig.Slope);
                    WriteByte(fanExtraVectorRegister.TemperatureInput, fanExtraVectorConfig.TemperatureInput);
                    WriteByte(fanExtraVectorRegister.RangeSelection, fanExtraVectorConfig.RangeSelection);
                    // FullLimit exists only on the third point, index 2; the first two points
                    // carry 0x00 there.
                    if (i == 0x02)
                    {
                        WriteByte(fanExtraVectorRegister.FullLimit, fanExtraVectorConfig.FullLimit);
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Clears the caller's list, then reads points in order and stops at the first one whose
        /// Slope is unreadable or whose enable bit is clear, so the list holds only the leading
        /// enabled points, between none and three. When the group table is missing, the index is
        /// out of range or the list is null, the list keeps its old contents.
        /// </summary>
        protected void Read4FanExtraVector(int fanControlIndex, ref List<FanExtraVectorConfig> pFanExtraVectorConfigs)
        {
            FanExtraVectorGroupRegister fanControlExtraVectorRegister = null;
            FanExtraVectorRegister fanExtraVectorRegister = null;
            byte data = 0x00;
            bool valid = false;

            if (m_fanControlExtraVectorRegisters == null || m_fanControlExtraVectorRegisters.Count == 0)
            {
                return;
            }
            if (fanControlIndex >= m_fanControlExtraVectorRegisters.Count)
            {
                return;
            }
            if (pFanExtraVectorConfigs == null)
            {
                return;
            }
            if (pFanExtraVectorConfigs.Count > 0)
            {
                pFanExtraVectorConfigs.Clear();
            }

            try
            {
                fanControlExtraVectorRegister = m_fanControlExtraVectorRegisters[fanControlIndex];
                if (fanControlExtraVectorRegister == null)
                {
                    return;
                }

                for (int i = 0; i < fanControlExtraVectorRegister.Registers.Count; i++)
                {
                    FanExtraVectorConfig fanExtraVectorConfig = null;
                    fanExtraVectorRegister = fanControlExtraVectorRegister.Registers[i];
                    data = ReadByte(fanExtraVectorRegister.Slope, out valid);
                    // Example: if point 0 is enabled and point 1 has its enable bit clear, the
                    // list ends with one entry even when point 2 is enabled.
                    if (!valid || !data.IsBitSet(0x08))
                    {
                        break;
                    }
                    fanExtraVectorConfig = new FanExtraVectorConfig();
                    // Slope is kept as the raw register byte, enable bit included, matching what
                    // Write2FanExtraVector writes back.
                    fanExtraVectorConfig.Slope = data;
                    data = ReadByte(fanExtraVectorRegister.StartLimit, out valid);
                    if (!valid)
                    {
                        // A failed read after the Slope drops this partly filled point and ends
                        // the loop, so every entry in the list is complete.
                        break;
                    }
                    fanExtraVectorConfig.StartLimit = data;
                    data = ReadByte(fanExtraVectorRegister.TemperatureInput, out valid);
                    if (!valid)
                    {
                        break;
                    }
                    fanExtraVectorConfig.TemperatureInput = data;
                    data = ReadByte(fanExtraVectorRegister.RangeSelection, out valid);
                    if (!valid)
                    {
                        break;
                    }
                    fanExtraVectorConfig.RangeSelection = data;
                    if (i == 0x02)
                    {
                        data = ReadByte(fanExtraVectorRegister.FullLimit, out valid);
                        if (!valid)
                        {
                            break;
                        }
                        fanExtraVectorConfig.FullLimit = data;
                    }
                    pFanExtraVectorConfigs.Add(fanExtraVectorConfig);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Reads bits 6..5 of register 0x06 as the current bank and reports it through
        /// pPreviousBankIndex even when the read or write fails. Returns false both when the bank
        /// was already selected and when the write fails, so callers compare indices rather than
        /// trust the return value.
        /// </summary>
        protected virtual bool SelectBank(byte newBankIndex, out byte pPreviousBankIndex)
        {
            bool valid = false;
            bool succeeded = false;
            byte tempData = 0x00;
            byte calibratedBank = 0x00;
            byte temp = 0x00;
            pPreviousBankIndex = 0x00;
            tempData = ReadByte(SMI_MASK_REGISTER3, out valid);
            if (!valid)
            {
                return succeeded;
            }
            // Example: tempData 0x40 gives bits 6..5 = 10, so temp is 2.
            temp = BitHelper.GetBits(tempData, 6, 2);
            pPreviousBankIndex = temp;
            if (temp == newBankIndex)
            {
                // BankIndex is refreshed even when no write is needed.
                BankIndex = temp;
                return succeeded;
            }
            // The old bank bits 6..5 are cleared and the new index is placed there, matching the
            // read side. Selecting 0x02 sets bit 6 (0x02 << 5 = 0x40).
            calibratedBank = Convert.ToByte((tempData & 0x9F) | newBankIndex << 0x05);
            // The write's success comes from WriteByte's address read-back check only.
            succeeded = WriteByte(SMI_MASK_REGISTER3, calibratedBank);
            if (!succeeded)
            {
                return succeeded;
            }
            BankIndex = newBankIndex;
            return succeeded;

        }

        #endregion

        #region Function for Hardware Monitor
        #region Pure Virtual Function
        /// <summary>
        /// Creates or empties the four value buffers. Until it runs they stay null, so the base
        /// Update readers return without filling anything and the Get...Datas methods copy nothing.
        /// </summary>
        protected virtual void InitBuffer4HardwareMonitor()
        {
            if (m_fanSpeeds == null)
            {
                m_fanSpeeds = new List<float>();
            }
            if (m_fanSpeeds.Count > 0)
            {
                m_fanSpeeds.Clear();
            }
            if (m_voltages == null)
            {
                m_voltages = new List<float>();
            }
            if (m_voltages.Count > 0)
            {
                m_voltages.Clear();
            }
            if (m_temperatures == null)
            {
                m_temperatures = new List<float>();
            }
            if (m_temperatures.Count > 0)
            {
                m_temperatures.Clear();
            }
            if (m_controlValues == null)
            {
                m_controlValues = new List<byte>();
            }
            if (m_controlValues.Count > 0)
            {
                m_controlValues.Clear();
            }
        }

        /// <summary>
        /// Seven voltage registers, 0x20 to 0x26; UpdateBufferData4Voltage gives one value per
        /// entry in this order.
        /// </summary>
        protected virtual void InitVoltageReadingRegisters()
        {
            if (m_voltageReadingRegisters == null)
            {
                m_voltageReadingRegisters = new List<byte>();
            }
            if (m_voltageReadingRegisters.Count > 0)
            {
                m_voltageReadingRegisters.Clear();
            }
            m_voltageReadingRegisters.Add(0x20);
            m_voltageReadingRegisters.Add(0x21);
            m_voltageReadingRegisters.Add(0x22);
            m_voltageReadingRegisters.Add(0x23);
            m_voltageReadingRegisters.Add(0x24);
            m_voltageReadingRegisters.Add(0x25);
            m_voltageReadingRegisters.Add(0x26);
        }

        /// <summary>
        /// Multiplies each raw voltage byte by VoltageGain: raw 200 with a gain of 0.016 gives 3.2.
        /// A failed read stores 0.0. Exceptions are swallowed, which can leave the list shorter
        /// than the register table.
        /// </summary>
        protected virtual void UpdateBufferData4Voltage(ref List<float> pVoltageDatas)
        {
            bool valid = false;
            float newData = 0.0f;
            float rawData = 0.0f;
            if (m_voltageReadingRegisters == null)
            {
                return;
            }
            if (m_voltageReadingRegisters.Count == 0)
            {
                return;
            }
            if (pVoltageDatas == null)
            {
                return;
            }
            if(pVoltageDatas.Count >0)
            {
                pVoltageDatas.Clear();
            }
            try
            {
                for (int i = 0; i < m_voltageReadingRegisters.Count; i++)
                {
                    rawData = ReadByte(m_voltageReadingRegisters[i], out valid);
                    if (valid)
                    {
                        newData = VoltageGain*rawData;
                        pVoltageDatas.Add(newData);
                        continue;
                    }
                    newData = 0.0f;
                    pVoltageDatas.Add(newData);

                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Six temperature registers, 0x29 to 0x2E, read in this order by
        /// UpdateBufferData4Temperature.
        /// </summary>
        protected virtual void InitTemperatureReadingRegisters()
        {
            if (m_temperatureReadingRegisters == null)
            {
                m_temperatureReadingRegisters = new List<byte>();
            }
            if (m_temperatureReadingRegisters.Count > 0)
            {
                m_temperatureReadingRegisters.Clear();
            }
            m_temperatureReadingRegisters.Add(0x29);
            m_temperatureReadingRegisters.Add(0x2A);
            m_temperatureReadingRegisters.Add(0x2B);
            m_temperatureReadingRegisters.Add(0x2C);
            m_temperatureReadingRegisters.Add(0x2D);
            m_temperatureReadingRegisters.Add(0x2E);
        }

        /// <summary>
        /// Converts each temperature byte to a float, storing 0 for a failed read. An exception is
        /// written to the console and ends the loop, leaving the list partly filled.
        /// </summary>
        protected virtual void UpdateBufferData4Temperature(ref List<float> pTemperatureDatas)
        {
            bool valid = false;
            sbyte rawData = 0;
            float newData = 0.0f;
            if (m_temperatureReadingRegisters == null)
            {
                return;
            }
            if (m_temperatureReadingRegisters.Count == 0)
            {
                return;
            }
            if (pTemperatureDatas == null)
            {
                return;
            }
            if (pTemperatureDatas.Count > 0)
            {
                pTemperatureDatas.Clear();
            }
            try
            {
                for (int i = 0; i < m_temperatureReadingRegisters.Count; i++)
                {
                    // The cast reads the byte as signed, so 0x2D gives 45 and 0xF6 gives -10.
                    rawData = (sbyte) ReadByte(m_temperatureReadingRegisters[i], out valid);
                    if (valid)
                    {
                        newData = Convert.ToSingle(rawData);
                        pTemperatureDatas.Add(newData);
                        continue;
                    }
                    rawData = 0;
                    pTemperatureDatas.Add(rawData);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Six tachometer pairs; UpdateBufferData4Fan reads the register named by LSB first and the
        /// one named by MSB second.
        /// </summary>
        protected virtual void InitFanTachometerReadingRegisters()
        {
            if (m_fanTachometerReadingRegisters == null)
            {
                m_fanTachometerReadingRegisters = new List<BigEndianUInt16>();
            }
            if (m_fanTachometerReadingRegisters.Count > 0)
            {
                m_fanTachometerReadingRegisters.Clear();
            }
            m_fanTachometerReadingRegisters.Add(new BigEndianUInt16(0x18, 0x0D));
            m_fanTachometerReadingRegisters.Add(new BigEndianUInt16(0x19, 0x0E));
            m_fanTachometerReadingRegisters.Add(new BigEndianUInt16(0x1A, 0x0F));
            m_fanTachometerReadingRegisters.Add(new BigEndianUInt16(0x81, 0x80));
            m_fanTachometerReadingRegisters.Add(new BigEndianUInt16(0x83, 0x82));
            m_fanTachometerReadingRegisters.Add(new BigEndianUInt16(0x4D, 0x4C));
        }

        /// <summary>
        /// Builds a 16-bit count from LSB then MSB and converts it to RPM as 1.35e6 / (count * 2).
        /// Example: count 900 gives 1,350,000 / 1800 = 750 RPM. Counts of 0x3F or less, the value
        /// 0xFFFF and a failed read of either byte all give 0.
        /// </summary>
        protected virtual void UpdateBufferData4Fan(ref List<float> pFanSpeedDatas)
        {
            bool valid = false;
            int rawData = 0;
            float fanSpeedRPM = 0.0f;
            if (m_fanTachometerReadingRegisters == null)
            {
                return;
            }
            if (m_fanTachometerReadingRegisters.Count == 0)
            {
                return;
            }
            if (pFanSpeedDatas == null)
            {
                return;
            }
            if (pFanSpeedDatas.Count > 0)
            {
                pFanSpeedDatas.Clear();
            }
            for (int i = 0; i < m_fanTachometerReadingRegisters.Count; i++)
            {
                fanSpeedRPM = 0.0f;
                rawData = ReadByte(Convert.ToByte(m_fanTachometerReadingRegisters[i].LSB), out valid);
                if (!valid)
                {
                    pFanSpeedDatas.Add(fanSpeedRPM);
                    continue;
                }
                // The MSB is shifted into bits 15..8; if its read fails, the LSB already read is
                // discarded and 0 RPM is stored.
                rawData |= ReadByte(Convert.ToByte(m_fanTachometerReadingRegisters[i].MSB), out valid) << 0x08;
                if (!valid)
                {
                    pFanSpeedDatas.Add(fanSpeedRPM);
                    continue;
                }
                // Counts of 63 or less would give very high RPM values, for example count 1 gives
                // 675,000, so they are reported as 0 instead.
                if (rawData > 0x3F)
                {
                    // 0xFFFF is the largest 16-bit count and is reported as 0 rather than about 10
                    // RPM.
                    fanSpeedRPM = rawData < 0xFFFF ? 1.35e6f / (rawData * 2) : 0;
                }
                else
                {
                    fanSpeedRPM = 0;
                }
                pFanSpeedDatas.Add(fanSpeedRPM);
            }
        }
        #endregion
        #endregion
        #endregion
        #endregion

        #region Fans Speed Control Functions
        /// <summary>
        /// Takes the MutexName mutex for one access, writes the register index with gb_outp at
        /// AddressRegister, reads the value with gb_inp at DataRegister, then reads AddressRegister
        /// back. valid is true only when that read-back equals the index; on a mismatch the value
        /// read is still returned, with valid false. An exception gives 0 and invalid.
        /// </summary>
        protected byte ReadByte(byte register, out bool valid)
        {
            bool createdNew = false;
            Mutex mutex = null;
            byte value = 0;
            valid = false;
            try
            {
                // The mutex is held across all three port calls so that the index write, the data
                // read and the read-back form one unit for every holder of that name.
                if (!string.IsNullOrEmpty(MutexName) || !string.IsNullOrWhiteSpace(MutexName))
                {
                    mutex = new Mutex(true, MutexName, out createdNew);
                    if (!createdNew)
                    {
                        mutex.WaitOne();
                    }
                }
                NativeYccMethods.gb_outp(AddressRegister, register);
                value = NativeYccMethods.gb_inp(DataRegister);
                valid = (register == NativeYccMethods.gb_inp(AddressRegister));
            }
            catch
            {
                value = 0;
                valid = false;
                
            }
            finally
            {
                if (mutex != null)
                {
                    // Release happens in finally so the mutex is freed even when a port call
                    // throws.
                    mutex.ReleaseMutex();
                }
            }
            return value;
        }

        /// <summary>
        /// Uses the same mutex and index handling as ReadByte: writes the index, then the value
        /// through DataRegister, and returns true only when AddressRegister still reads back the
        /// index. A true result confirms only that read-back, not the stored value.
        /// </summary>
        protected bool WriteByte(byte register, byte value)
        {
            bool succeeded = false;
            bool createdNew = false;
            Mutex mutex = null;
            try
            {
                if (!string.IsNullOrEmpty(MutexName) || !string.IsNullOrWhiteSpace(MutexName))
                {
                    mutex = new Mutex(true, MutexName, out createdNew);
                    if (!createdNew)
                    {
                        mutex.WaitOne();
                    }
                }
                NativeYccMethods.gb_outp(AddressRegister, register);
                NativeYccMethods.gb_outp(DataRegister, value);
                // The read-back check is the only success test; an exception before it leaves the
                // result false.
                succeeded = (register == NativeYccMethods.gb_inp(AddressRegister));
            }
            catch
            {
                succeeded = false;
                
            }
            finally
            {
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }
            return succeeded;
        }
        #endregion
    }
}
