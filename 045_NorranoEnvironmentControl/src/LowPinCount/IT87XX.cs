/*
 * Reads and writes the hardware-monitor registers of a Super I/O chip through an address/data port
 * pair, and turns raw bytes into fan speeds, voltages, temperatures, control percentages and
 * fan-control settings. Every register access goes through ReadByte and WriteByte, which write the
 * register number to AddressRegister, move one byte through DataRegister, then read
 * AddressRegister back to judge success, holding a named system mutex whenever MutexName is set.
 * Nothing in this class fills the register lists, counts, gain or port addresses, so a derived
 * class has to set them before Update or any setter runs. Update refreshes four cached lists, and
 * the GetXHardwareMonitorDatas methods copy those caches out. Setters for shared control registers
 * read, change only their own bits, and write back, so other fans' bits are kept.
 */
using Norrano.Utilities;
using System;
using System.Collections.Generic;
using System.Threading;

using Norrano.NativeFunctions;

using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

namespace Norrano.EnvironmentControl.LowPinCount
{
    /// <summary>
    /// Base IT87XX
    /// </summary>
    internal abstract class IT87XX
    {
        #region Fields

        //zone
        protected const int VAL_FAN_CONTROL_1 = 0;
        /// <summary>
        /// Zero-based fan control indices, so VAL_FAN_CONTROL_4 (3) is the fourth control. The
        /// switches in GetFanTachometerEnableStatus and GetFanControlOutputModeSelection and the
        /// fan 4/5 branch of GetTemperatureInputSelection match against these values.
        /// </summary>
        protected const int VAL_FAN_CONTROL_2 = 1;
        protected const int VAL_FAN_CONTROL_3 = 2;
        protected const int VAL_FAN_CONTROL_4 = 3;
        protected const int VAL_FAN_CONTROL_5 = 4;
        protected const int VAL_FAN_CONTROL_6 = 5;

        protected const byte ITE_VENDOR_ID = 0x90;
        protected const byte VAL_REGISTER_DEFAULT_UNKNOW = 0x80;

        // Common addresses - only some bits are used per chip
        protected const byte ADDRESS_REGISTER_OFFSET = 0x05;
        protected const byte DATA_REGISTER_OFFSET = 0x06;
        protected const byte CONFIGURATION_REGISTER = 0x00;
        /// <summary>
        /// Register 0x0B has two names. UpdateFanSpeedDatas reads it as the tachometer divisor,
        /// with three bits per fan for the first two fans. GetTemperatureInputSelection reads it as
        /// two-bit temperature source fields for fans 4 and 5. Which meaning applies depends on the
        /// chip, as the trailing notes say.
        /// </summary>
        protected const byte FAN_TACHOMETER_DIVISOR_REGISTER = 0x0B;// For 87 32 33
        protected const byte FAN_PWM_SMOOTHING_STEP_FREQUENCY_SELECTION_REGISTER = 0x0B;//For87 39 58 66
        /// <summary>
        /// Bits 4 and 5 of this register hold the enable flags for tachometers 4 and 5. They are
        /// read and written by the 4And5 methods, which keep the other bits intact.
        /// </summary>
        protected const byte FAN_TACHOMETER_CONTROL_REGISTER = 0x0C;
        /// <summary>
        /// Bits 0 to 2 select PWM (1) or DAC (0) output for fan controls 1 to 3, and bits 4 to 6
        /// enable tachometers 1 to 3. Because several setters share this register, each one reads
        /// it first and only changes its own bits.
        /// </summary>
        protected const byte FAN_CONTROLLER_MAIN_CONTROL_REGISTER = 0x13;
        protected const byte VENDOR_ID_REGISTER = 0x58;


        /// <summary>
        /// Register address of each fan control, indexed by fan control index. The addresses are
        /// stored as int and narrowed with Convert.ToByte before each access, which throws
        /// OverflowException for any entry outside 0 to 255.
        /// </summary>
        protected List<int> m_pwmControlRegisters = null;
        /// <summary>
        /// One set of Smart Guardian register addresses per fan control, indexed like
        /// m_pwmControlRegisters. When it is null or empty, the smart guardian getters and setters
        /// throw or return early instead of touching hardware.
        /// </summary>
        protected List<SmartGuardianAutomaticModeRegister> m_smartGuardianAutomaticModeRegisters = null;
        protected List<int> m_voltageReadingRegisters = null;
        protected List<int> m_temperatureReadingRegisters = null;
        /// <summary>
        /// In 8-bit mode only this list is read. When Has16bitFanCounter is set, each entry is
        /// paired by index with m_fanTachometerReadingMsbRegisters, so that list needs at least as
        /// many entries.
        /// </summary>
        protected List<int> m_fanTachometerReadingLsbRegisters = null;//10 bit or 16bit
        protected List<int> m_fanTachometerReadingMsbRegisters = null;//16bit
        protected List<SpecialFanControlModeExtraVectorRegister> m_specialFanControlModeExtraVectorRegisters = null;
        /// <summary>
        /// Cached results of the last Update. When a list is null, its Update method returns
        /// without reading hardware and its GetXHardwareMonitorDatas method copies nothing, so
        /// leaving a list null switches that sensor group off.
        /// </summary>
        protected List<float> m_fanSpeeds = null;
        protected List<float> m_voltages = null;
        protected List<float> m_temperatures = null;
        protected List<float> m_controlValues = null;

        #endregion

        #region Properties

        /// <summary>
        /// Gets chip model
        /// </summary>
        /// <value>
        /// The chip model
        /// </value>
        public ChipModels ChipModel { get; protected set; }
        /// <summary>
        /// Gets version
        /// </summary>
        /// <value>
        /// The version
        /// </value>
        public byte Version { get; protected set; }
        /// <summary>
        /// Max pwm
        /// </summary>
        public int MaxPwmValue { get; protected set; }
        /// <summary>
        /// Fan Control counts.
        /// </summary>
        /// <value>
        /// The fan control count
        /// </value>
        public int FanControlRegisterCount { get; protected set; }
        /// <summary>
        /// Gets the actual fan contorl register count
        /// </summary>
        /// <value>
        /// The actual fan contorl count
        /// </value>
        public int ActualFanControlRegisterCount { get; protected set; }
        /// <summary>
        /// Fan tachometer count
        /// </summary>
        /// <value>
        /// The fan tachometer count
        /// </value>
        public int FanTachometerCount { get; protected set; }
        /// <summary>
        /// Voltage count
        /// </summary>
        /// <value>
        /// The voltage count
        /// </value>
        public int VoltageCount { get; protected set; }
        /// <summary>
        /// Temp sensor count
        /// </summary>
        /// <value>
        /// The temperature count
        /// </value>
        public int TemperatureCount { get; protected set; }
        /// <summary>
        /// GPIO port count
        /// </summary>
        /// <value>
        /// The GPIO count
        /// </value>
        public int GpioCount { get; protected set; }
        /// <summary>
        /// I/O portal base address
        /// </summary>
        /// <value>
        /// The base address
        /// </value>
        public ushort BaseAddress { get; protected set; }
        /// <summary>
        /// Configuration Registers addr
        /// </summary>
        public ushort AddressRegister { get; protected set; }
        /// <summary>
        /// Configuration Registers data
        /// </summary>
        public ushort DataRegister { get; protected set; }
        /// <summary>
        /// GPIO address
        /// </summary>
        public ushort GpioAddress { get; protected set; }
        /// <summary>
        /// Gets or sets the voltage gain.
        /// </summary>
        /// <value>
        /// The voltage gain.
        /// </value>
        public float VoltageGain { get; protected set; }
        /// <summary>
        /// Gets has 16bit fan counter
        /// </summary>
        /// <value>
        /// <c>true</c> if [has16bit fan counter]; otherwise, <c>false</c>.
        /// </value>
        public bool Has16bitFanCounter { get; protected set; }
        /// <summary>
        /// Gets or sets the name of the mutex for ECRam.
        /// </summary>
        /// <value>
        /// The name of the mutex for ECRam.
        /// </value>
        public string MutexName { get; protected set; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Sets control
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <param name="newValue"> The new value.</param>
        /// <exception cref="System.ArgumentOutOfRangeException"></exception>
        public virtual void SetControl(int fanControlIndex, int newValue)
        {
            byte register = 0;
            int value = 0;
            // Both bounds are checked against the PWM register list, so an index that passes can
            // never go past m_pwmControlRegisters.
            if (fanControlIndex < 0 || fanControlIndex >= m_pwmControlRegisters.Count)
            {
                throw new ArgumentOutOfRangeException();
            }
            // The shift halves the caller's value onto the 7-bit field that UpdateControlDatas
            // reads back with mask 0x7F. For example, 255 becomes 127 and 200 becomes 100. Inputs
            // of 256 to 511 give 128 or more and set bit 7, which UpdateControlDatas reports as 0.
            // Inputs above 511 or below 0 make Convert.ToByte throw OverflowException before
            // anything is written.
            value = newValue >> 1;
            register = Convert.ToByte(value);
            WriteByte(Convert.ToByte(m_pwmControlRegisters[fanControlIndex]), register);
        }
        /// <summary>
        /// Updates this instance.
        /// </summary>
        public virtual void Update()
        {
            // Each step clears and rebuilds only its own cache and none reads another's results,
            // so the order matters only for when each register is sampled. Afterwards all four
            // lists come from one pass over the hardware.
            UpdateVoltageDatas();
            UpdateTemperatureDatas();
            UpdateFanSpeedDatas();
            UpdateControlDatas();
        }
        /// <summary>
        /// Sets the start PWM
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <param name="pwmValue">new value.</param>
        public virtual void SetStartPWM(int fanControlIndex, byte pwmValue)
        {
            // The catch rethrows unchanged, so ArgumentOutOfRangeException for a bad index and any
            // conversion exception from UpdateStartPWM reach the caller. The byte argument widens
            // to int, so it can never be negative here.
            try
            {
                UpdateStartPWM(fanControlIndex, pwmValue);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Gets the fan smart guardian configuration
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <param name="fanConfig">The fanConfig.</param>
        public virtual void GetFanSmartGuardianConfig(int fanControlIndex, ref SmartGuardianFanConfig fanConfig)
        {
            // The caller's fanConfig is overwritten only when all seven register reads succeed. A
            // failed read leaves its earlier contents in place with no error.
            try
            {
                RetrieveFanSmartGuardianConfig(fanControlIndex, ref fanConfig);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Sets the fan smart guardian configuration
        /// this method will override the all settings of fan control
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <param name="fanConfig">The fanConfig.</param>
        public virtual void SetFanSmartGuardianConfig(int fanControlIndex, ref SmartGuardianFanConfig fanConfig)
        {
            // Only fields that differ from what the chip currently holds are written. A write
            // failure is logged to the console and does not throw.
            try
            {
                UpdateFanSmartGuardianConfig(fanControlIndex, ref fanConfig);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Gets the fan tachometer enable status
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <param name="pbEnable">if set to <c>true</c> [pb enable].</param>
        public virtual void GetFanTachometerEnableStatus(int fanControlIndex, out bool pbEnable)
        {
            bool bFanTac1Enable = false;
            bool bFanTac2Enable = false;
            bool bFanTac3Enable = false;
            bool bFanTac4Enable = false;
            bool bFanTac5Enable = false;
            try
            {
                //create an empty variable
                pbEnable = false;
                // Indices 0 to 2 come from bits 4 to 6 of register 0x13, and every other index,
                // including negative ones, reads register 0x0C. The switch then keeps only the
                // flag for the requested index.
                if (fanControlIndex < 3)
                {
                    RetrieveFanTachometerEnableStatus(out bFanTac1Enable, out bFanTac2Enable, out bFanTac3Enable);
                }
                else
                {
                    GetFanTachometer4And5EnableStatus(out bFanTac4Enable, out bFanTac5Enable);

                }
                switch (fanControlIndex)
                {
                    case VAL_FAN_CONTROL_1:
                        pbEnable = bFanTac1Enable;
                        break;
                    case VAL_FAN_CONTROL_2:
                        pbEnable = bFanTac2Enable;
                        break;
                    case VAL_FAN_CONTROL_3:
                        pbEnable = bFanTac3Enable;
                        break;

                    case VAL_FAN_CONTROL_4:
                        pbEnable = bFanTac4Enable;
                        break;
                    case VAL_FAN_CONTROL_5:
                        pbEnable = bFanTac5Enable;
                        break;

                    // Index 5 and above, and negative indices, end here and report false even
                    // though a register was read.
                    default:
                        pbEnable = false;
                        break;
                }
            }
            catch
            {
                throw;
            }

        }
        /// <summary>
        /// Gets the fan tachometer enable.
        /// </summary>
        /// <param name="fanTac1Enable">if set to <c>true</c> [fan tac1 enable].</param>
        /// <param name="fanTac2Enable">if set to <c>true</c> [fan tac2 enable].</param>
        /// <param name="fanTac3Enable">if set to <c>true</c> [fan tac3 enable].</param>
        public virtual void GetFanTachometerEnableStatus(out bool fanTac1Enable, out bool fanTac2Enable, out bool fanTac3Enable)
        {
            try
            {
                // Exceptions from the register decode pass through unchanged. The flags stay false
                // if the underlying read could not complete.
                RetrieveFanTachometerEnableStatus(out fanTac1Enable, out fanTac2Enable, out fanTac3Enable);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Enables the fan tachometer.
        /// </summary>
        /// <param name="fanTac1Enable">if set to <c>true</c> [fan tac1 enable].</param>
        /// <param name="fanTac2Enable">if set to <c>true</c> [fan tac2 enable].</param>
        /// <param name="fanTac3Enable">if set to <c>true</c> [fan tac3 enable].</param>
        public virtual void EnableFanTachometer(bool fanTac1Enable, bool fanTac2Enable, bool fanTac3Enable)
        {
            try
            {
                // Read-modify-write of register 0x13. Bits 0 to 2 (output modes) and bit 7 are
                // kept, so turning tachometers on or off never changes a fan's PWM/DAC mode.
                UpdateFanTachometerEnableStatus(fanTac1Enable, fanTac2Enable, fanTac3Enable);

            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Gets the fan tachometer4 and5 enable status.
        /// </summary>
        /// <param name="fanTac4Enable">if set to <c>true</c> [fan tac4 enable].</param>
        /// <param name="fanTac5Enable">if set to <c>true</c> [fan tac5 enable].</param>
        public virtual void GetFanTachometer4And5EnableStatus(out bool fanTac4Enable, out bool fanTac5Enable)
        {
            try
            {
                // Reads bits 4 and 5 of register 0x0C. A failed read leaves both flags false.
                RetrieveFanTachometer4And5EnableStatus(out fanTac4Enable, out fanTac5Enable);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Enables the fan tachometer4 and5.
        /// </summary>
        /// <param name="fanTac4Enable">if set to <c>true</c> [fan tac4 enable].</param>
        /// <param name="fanTac5Enable">if set to <c>true</c> [fan tac5 enable].</param>
        public virtual void EnableFanTachometer4And5(bool fanTac4Enable, bool fanTac5Enable)
        {
            try
            {
                // Read-modify-write of register 0x0C that touches only bits 4 and 5.
                UpdateFanTachometer4And5EnableStatus(fanTac4Enable, fanTac5Enable);
            }
            catch
            {
                throw;

            }
        }
        /// <summary>
        /// Gets the temperature input selection
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <param name="pTemperatureInputSelection">The temperature input selection.</param>
        public virtual void GetTemperatureInputSelection(int fanControlIndex, ref FanTemperatureInput pTemperatureInputSelection)
        {
            // Passing false means indices at or beyond ActualFanControlRegisterCount return the
            // zero enum value without any register access.
            GetTemperatureInputSelection(fanControlIndex, false, ref pTemperatureInputSelection);
        }
        /// <summary>
        /// Gets the temperature input.
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <param name="pTemperatureInputSelection">The p temperature input selection.</param>
        public virtual void GetTemperatureInputSelection(int fanControlIndex, bool bIgnoreActualFanControlRegisterCount, ref FanTemperatureInput pTemperatureInputSelection)
        {
            bool bResult = false;
            byte tsir = 0;
            int nTsirValue = 0;
            // Resetting to zero first means every early return below reports the zero enum value
            // rather than whatever the caller passed in.
            pTemperatureInputSelection = 0;

            if (!bIgnoreActualFanControlRegisterCount
                && fanControlIndex >= ActualFanControlRegisterCount)
            {
                return;
            }
            // Indices inside FanControlRegisterCount are answered from the fan's own PWM control
            // register. Higher indices, meaning fans 4 and 5, fall through to the two-bit fields
            // of register 0x0B.
            if (fanControlIndex < FanControlRegisterCount)
            {

                RetrieveTemperatureInputSelection(fanControlIndex, bIgnoreActualFanControlRegisterCount, ref pTemperatureInputSelection);
                return;
            }

            // PWM1TEMP1 is the default from here on. It is kept when the field is 0 or 3, when the
            // index is neither 3 nor 4, or when the read below fails.
            pTemperatureInputSelection = FanTemperatureInput.PWM1TEMP1;
            //read temperature source selection register
            tsir = ReadByte(FAN_PWM_SMOOTHING_STEP_FREQUENCY_SELECTION_REGISTER, out bResult);
            if (!bResult)
            {
                return;
            }
            // Fan 4 uses bits 0 to 1 and fan 5 uses bits 2 to 3. For example, tsir 0x09 gives 1
            // for fan 4 (PWM1TEMP3) and 2 for fan 5 (PWM1TEMP2).
            if (fanControlIndex == VAL_FAN_CONTROL_4)
            {
                nTsirValue = tsir & 0x03;
            }
            else if (fanControlIndex == VAL_FAN_CONTROL_5)
            {
                nTsirValue = (tsir & 0x0C) >> 2;
            }
            // The two-bit field is decoded with the same encoding as the PWM control register.
            if (nTsirValue == 1)
            {
                pTemperatureInputSelection = FanTemperatureInput.PWM1TEMP3;
            }
            else if (nTsirValue == 2)
            {
                pTemperatureInputSelection = FanTemperatureInput.PWM1TEMP2;
            }
            return;
        }
        /// <summary>
        /// Gets the fan control output mode selection
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <param name="modeSelection">The mode selection.</param>
        public virtual void GetFanControlOutputModeSelection(int fanControlIndex, out FanControlOutputModeSelection modeSelection)
        {
            // Every path, including an exception, ends with a defined mode, and PWM is the
            // fallback.
            FanControlOutputModeSelection fanControlOutputMode1 = FanControlOutputModeSelection.PWM;
            FanControlOutputModeSelection fanControlOutputMode2 = FanControlOutputModeSelection.PWM;
            FanControlOutputModeSelection fanControlOutputMode3 = FanControlOutputModeSelection.PWM;
            modeSelection = FanControlOutputModeSelection.PWM;
            try
            {
                // One read of register 0x13 yields all three modes, and the switch picks the one
                // for the index. Indices outside 0 to 2 keep the PWM default.
                GetFanControlOutputModeSelection(out fanControlOutputMode1, out fanControlOutputMode2, out fanControlOutputMode3);
                switch (fanControlIndex)
                {
                    case VAL_FAN_CONTROL_1:
                        modeSelection = fanControlOutputMode1;
                        break;
                    case VAL_FAN_CONTROL_2:
                        modeSelection = fanControlOutputMode2;
                        break;
                    case VAL_FAN_CONTROL_3:
                        modeSelection = fanControlOutputMode3;
                        break;
                }
            }
            catch
            {
                modeSelection = FanControlOutputModeSelection.PWM;
            }
        }
        /// <summary>
        /// Gets the fan control output mode selection
        /// </summary>
        /// <param name="fanControlOutputMode1"></param>
        /// <param name="fanControlOutputMode2"></param>
        /// <param name="fanControlOutputMode3"></param>
        public virtual void GetFanControlOutputModeSelection(
            out FanControlOutputModeSelection fanControlOutputMode1,
            out FanControlOutputModeSelection fanControlOutputMode2,
            out FanControlOutputModeSelection fanControlOutputMode3)
        {
            bool bResult = false;
            int register = 0;
            int value = 0;
            fanControlOutputMode1 = FanControlOutputModeSelection.PWM;
            fanControlOutputMode2 = FanControlOutputModeSelection.PWM;
            fanControlOutputMode3 = FanControlOutputModeSelection.PWM;
            try
            {

                // The verification flag from ReadByte is not consulted here, so the byte is
                // decoded whatever the address read-back showed.
                register = ReadByte(FAN_CONTROLLER_MAIN_CONTROL_REGISTER, out bResult);
                // A set bit means PWM and a clear bit means DAC. For example, 0x05 gives PWM for
                // control 1, DAC for control 2 and PWM for control 3.
                value = register & 0x01;
                fanControlOutputMode1 = (value == 1) ? FanControlOutputModeSelection.PWM : FanControlOutputModeSelection.DAC;
                value = (register >> 1) & 0x01;
                fanControlOutputMode2 = (value == 1) ? FanControlOutputModeSelection.PWM : FanControlOutputModeSelection.DAC;
                value = (register >> 2) & 0x01;
                fanControlOutputMode3 = (value == 1) ? FanControlOutputModeSelection.PWM : FanControlOutputModeSelection.DAC;
            }
            catch
            {
                // Any exception is swallowed and all three controls are reported as PWM.
                fanControlOutputMode1 = FanControlOutputModeSelection.PWM;
                fanControlOutputMode2 = FanControlOutputModeSelection.PWM;
                fanControlOutputMode3 = FanControlOutputModeSelection.PWM;
            }
        }
        /// <summary>
        /// Sets the fan control output mode selection
        /// </summary>
        /// <param name="fanControlOutputMode1"></param>
        /// <param name="fanControlOutputMode2"></param>
        /// <param name="fanControlOutputMode3"></param>
        public virtual void SetFanControlOutputModeSelection(
          FanControlOutputModeSelection fanControlOutputMode1,
          FanControlOutputModeSelection fanControlOutputMode2,
          FanControlOutputModeSelection fanControlOutputMode3)
        {
            bool bResult = false;
            int register = 0;
            try
            {

                // The current value is read first so that the tachometer enable bits 4 to 6 and
                // bit 7 survive the write. If the read fails, the method returns and nothing is
                // written.
                register = ReadByte(FAN_CONTROLLER_MAIN_CONTROL_REGISTER, out bResult);
                if (!bResult)
                {
                    return;
                }
                if (fanControlOutputMode1 == FanControlOutputModeSelection.PWM)
                {
                    register = register | 0x01;
                }
                else
                {
                    // Each AND mask clears one mode bit and keeps all others. For example,
                    // starting from 0x77 with modes DAC, PWM, PWM, the mask 0xFE gives 0x76 and
                    // the two ORs leave it at 0x76.
                    register = register & 0xFE;
                }
                if (fanControlOutputMode2 == FanControlOutputModeSelection.PWM)
                {
                    register = register | 0x02;
                }
                else
                {
                    register = register & 0xFD;
                }
                if (fanControlOutputMode3 == FanControlOutputModeSelection.PWM)
                {
                    register = register | 0x04;
                }
                else
                {
                    register = register & 0xFB;
                }
                // The OR and AND operations keep register within 0 to 0xFF, so this conversion
                // cannot overflow.
                bResult = WriteByte(FAN_CONTROLLER_MAIN_CONTROL_REGISTER, Convert.ToByte(register));
                if (!bResult)
                {
                    return;
                }

            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Gets the hardware monitor datas.
        /// </summary>
        /// <param name="pFanSpeedDatas">The p fan speed datas.</param>
        /// <param name="pVoltageDatas">The p voltage datas.</param>
        /// <param name="pTemperatureDatas">The p temperature datas.</param>
        public void GetHardwareMonitorDatas(
            ref List<float> pFanSpeedDatas,
            ref List<float> pVoltageDatas,
            ref List<float> pTemperatureDatas)
        {
            // These calls only copy the caches filled by Update and do not touch hardware, so
            // callers get fresh values only after calling Update first.
            GetFanHardwareMonitorDatas(ref pFanSpeedDatas);
            GetVoltageHardwareMonitorDatas(ref pVoltageDatas);
            GetTemperatureHardwareMonitorDatas(ref pTemperatureDatas);
        }
        /// <summary>
        /// Gets the fan hardware monitor datas.
        /// </summary>
        /// <param name="pHardwareMonitorDatas">The p hardware monitor datas.</param>
        public void GetFanHardwareMonitorDatas(ref List<float> pHardwareMonitorDatas)
        {
            // A null cache, a null destination or an empty cache all leave the destination list
            // exactly as it was, including any older contents.
            if (m_fanSpeeds == null)
                return;
            if (pHardwareMonitorDatas != null)
            {
                if (m_fanSpeeds.Count > 0)
                {
                    if (pHardwareMonitorDatas.Count > 0)
                    {
                        // The destination is cleared before filling, so it ends up as an
                        // element-by-element copy of m_fanSpeeds. Because float is a value type, a
                        // later Update does not change it.
                        pHardwareMonitorDatas.Clear();
                    }
                    foreach (float value in m_fanSpeeds)
                    {
                        float fan = value;
                        pHardwareMonitorDatas.Add(fan);
                    }
                }
            }
        }
        /// <summary>
        /// Gets the temperature hardware monitor datas.
        /// </summary>
        /// <param name="pHardwareMonitorDatas">The p hardware monitor datas.</param>
        public void GetTemperatureHardwareMonitorDatas(ref List<float> pHardwareMonitorDatas)
        {
            // Same copy rules as the fan list. When the cache is empty the destination keeps its
            // previous values instead of being cleared.
            if (m_temperatures == null)
                return;
            if (pHardwareMonitorDatas != null)
            {
                if (m_temperatures.Count > 0)
                {
                    if (pHardwareMonitorDatas.Count > 0)
                    {
                        pHardwareMonitorDatas.Clear();
                    }
                    foreach (float value in m_temperatures)
                    {
                        float temperature = value;
                        pHardwareMonitorDatas.Add(temperature);
                    }
                }
            }
        }
        /// <summary>
        /// Gets the voltage hardware monitor datas.
        /// </summary>
        /// <param name="pHardwareMonitorDatas">The p hardware monitor datas.</param>
        public void GetVoltageHardwareMonitorDatas(ref List<float> pHardwareMonitorDatas)
        {
            // Same copy rules as the fan list, using the voltage cache built by
            // UpdateVoltageDatas.
            if (m_voltages == null)
                return;
            if (pHardwareMonitorDatas != null)
            {
                if (m_voltages.Count > 0)
                {
                    if (pHardwareMonitorDatas.Count > 0)
                    {
                        pHardwareMonitorDatas.Clear();
                    }
                    foreach (float value in m_voltages)
                    {
                        float voltage = value;
                        pHardwareMonitorDatas.Add(voltage);
                    }
                }
            }
        }
        #endregion
        #region Protected Methods
        /// <summary>
        /// Gets the fan smart guardian configuration
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <param name="pSmartGuardianFanConfig">The fan configuration.</param>
        /// <exception cref="System.ArgumentOutOfRangeException"></exception>
        protected virtual void RetrieveFanSmartGuardianConfig(int fanControlIndex, ref SmartGuardianFanConfig pSmartGuardianFanConfig)
        {
            // Only the upper bound is checked here. A negative index, or one beyond the register
            // list, is then rejected by the list indexer with ArgumentOutOfRangeException.
            if (fanControlIndex >= FanControlRegisterCount)
            {
                throw new ArgumentOutOfRangeException();
            }
            if (m_smartGuardianAutomaticModeRegisters == null)
            {
                throw new ArgumentOutOfRangeException();
            }
            try
            {
                bool bResult = false;

                // Each field of sgamr is a register address that is passed to ReadByte.
                SmartGuardianAutomaticModeRegister sgamr = m_smartGuardianAutomaticModeRegisters[fanControlIndex];
                // Values are collected in a scratch object and copied to the caller only after all
                // seven reads succeed. A failure part way returns without touching
                // pSmartGuardianFanConfig.
                SmartGuardianFanConfig smartGuardianFanConfig = new SmartGuardianFanConfig();
                smartGuardianFanConfig.TemperatureLimitValueOfFanOff = 0;
                smartGuardianFanConfig.TemperatureLimitValueOfFanStart = 0;
                smartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed = 0;
                smartGuardianFanConfig.StartPWM = 0;
                smartGuardianFanConfig.Slope = 0;
                smartGuardianFanConfig.DeltaTemperature = 0;
                smartGuardianFanConfig.TargetZoneBoundary = 0;
                smartGuardianFanConfig.TemperatureLimitValueOfFanOff = ReadByte(sgamr.TemperatureLimitValueOfOff, out bResult);
                if (!bResult)
                {
                    return;
                }
                smartGuardianFanConfig.TemperatureLimitValueOfFanStart = ReadByte(sgamr.TemperatureLimitValueOfFanStart, out bResult);
                if (!bResult)
                {
                    return;
                }
                smartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed = ReadByte(sgamr.TemperatureLimitValueOfFullSpeed, out bResult);
                if (!bResult)
                {
                    return;
                }
                smartGuardianFanConfig.StartPWM = ReadByte(sgamr.StartPwm, out bResult);
                if (!bResult)
                {
                    return;
                }
                byte averageFlagAndSlope = 0;
                // The Control register packs the slope into its low 7 bits. Bit 7 is masked off
                // before conversion, so the stored slope always lies between 0 and 15.875.
                averageFlagAndSlope = ReadByte(sgamr.Control, out bResult);
                if (!bResult)
                {
                    return;
                }
                //converting slope Control value to real slope value.
                smartGuardianFanConfig.Slope = ConvertSlopePwmToSlope((byte)(averageFlagAndSlope & 0x7F));
                smartGuardianFanConfig.DeltaTemperature = ReadByte(sgamr.DeltaTemperature, out bResult);
                if (!bResult)
                {
                    return;
                }
                smartGuardianFanConfig.TargetZoneBoundary = ReadByte(sgamr.TargetZone, out bResult);
                if (!bResult)
                {
                    return;
                }
                // Reaching this copy means every read verified, so the caller sees one consistent
                // snapshot of the registers.
                pSmartGuardianFanConfig.TemperatureLimitValueOfFanOff = smartGuardianFanConfig.TemperatureLimitValueOfFanOff;
                pSmartGuardianFanConfig.TemperatureLimitValueOfFanStart = smartGuardianFanConfig.TemperatureLimitValueOfFanStart;
                pSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed = smartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed;
                pSmartGuardianFanConfig.StartPWM = smartGuardianFanConfig.StartPWM;
                pSmartGuardianFanConfig.Slope = smartGuardianFanConfig.Slope;
                pSmartGuardianFanConfig.DeltaTemperature = smartGuardianFanConfig.DeltaTemperature;
                pSmartGuardianFanConfig.TargetZoneBoundary = smartGuardianFanConfig.TargetZoneBoundary;

            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Gets the temperature input selection.
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <param name="pTemperatureInputSelection">The temperature input selection.</param>
        protected virtual void RetrieveTemperatureInputSelection(int fanControlIndex, ref FanTemperatureInput pTemperatureInputSelection)
        {
            // Passing false applies the ActualFanControlRegisterCount limit, matching the public
            // single-index overload.
            RetrieveTemperatureInputSelection(fanControlIndex, false, ref pTemperatureInputSelection);
        }
        /// <summary>
        /// Gets the temperature input selection.
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <param name="bIgnoreActualFanControlRegisterCount">ignore actual Fan register count while checking</param>
        /// <param name="pTemperatureInputSelection"> the temperature input selection.</param>
        protected virtual void RetrieveTemperatureInputSelection(int fanControlIndex, bool bIgnoreActualFanControlRegisterCount, ref FanTemperatureInput pTemperatureInputSelection)
        {
            bool bResult = false;
            byte fcr = 0;
            byte fccr = 0;
            int nFccrValue = 0;
            // Zero is what every early return below reports, including a failed read and a field
            // value of 3.
            pTemperatureInputSelection = 0;

            if (!bIgnoreActualFanControlRegisterCount
                && fanControlIndex >= ActualFanControlRegisterCount)
            {
                return;
            }
            // Guards the list index. An index within the count limits but without a PWM register
            // entry also reports zero.
            if (fanControlIndex >= m_pwmControlRegisters.Count)
                return;
            //read fan control register
            fcr = Convert.ToByte(m_pwmControlRegisters[fanControlIndex]);
            // The fan's own PWM control register carries the temperature source selection in bits
            // 0 and 1.
            fccr = ReadByte(fcr, out bResult);
            if (!bResult)
            {
                return;
            }
            //get temperature source selection flag
            nFccrValue = fccr & 0x03;
            // Field values map as 0 to PWM1TEMP1, 1 to PWM1TEMP3 and 2 to PWM1TEMP2, and 3 leaves
            // the zero value. For example, a register value of 0x82 has field 2 and gives
            // PWM1TEMP2.
            if (nFccrValue == 0)
            {
                pTemperatureInputSelection = FanTemperatureInput.PWM1TEMP1;
                return;
            }
            if (nFccrValue == 1)
            {
                pTemperatureInputSelection = FanTemperatureInput.PWM1TEMP3;
                return;
            }
            if (nFccrValue == 2)
            {
                pTemperatureInputSelection = FanTemperatureInput.PWM1TEMP2;
                return;
            }
        }
        /// <summary>
        /// Gets the fan tachometer enable status.
        /// </summary>
        /// <param name="fanTac1Enable">if set to <c>true</c> [fan tac1 enable].</param>
        /// <param name="fanTac2Enable">if set to <c>true</c> [fan tac2 enable].</param>
        /// <param name="fanTac3Enable">if set to <c>true</c> [fan tac3 enable].</param>
        protected virtual void RetrieveFanTachometerEnableStatus(out bool fanTac1Enable, out bool fanTac2Enable, out bool fanTac3Enable)
        {
            // All three flags start false, so they read false for any tachometer whose bit is
            // clear.
            bool bResult = false;
            int fccr = 0;
            int nValue = 0;
            fanTac1Enable = false;
            fanTac2Enable = false;
            fanTac3Enable = false;
            try
            {
                //read fan controller main control register                           
                fccr = ReadByte(FAN_CONTROLLER_MAIN_CONTROL_REGISTER, out bResult);
                // Tachometers 1 to 3 are bits 4, 5 and 6 of register 0x13. For example, 0x57
                // enables tachometers 1 and 3 but not 2. The read's verification flag is not
                // checked before decoding.
                nValue = (fccr >> 4) & 0x01;
                if (nValue == 1)
                {
                    fanTac1Enable = true;
                }
                nValue = (fccr >> 5) & 0x01;
                if (nValue == 1)
                {
                    fanTac2Enable = true;
                }
                nValue = (fccr >> 6) & 0x01;
                if (nValue == 1)
                {
                    fanTac3Enable = true;
                }
            }
            catch
            {
                throw;
            }

        }
        /// <summary>
        /// Gets the fan tachometer4 and5 enable status.
        /// </summary>
        /// <param name="fanTac4Enable">if set to <c>true</c> [fan tac4 enable].</param>
        /// <param name="fanTac5Enable">if set to <c>true</c> [fan tac5 enable].</param>
        protected virtual void RetrieveFanTachometer4And5EnableStatus(out bool fanTac4Enable, out bool fanTac5Enable)
        {
            int fccr = 0;
            int value = 0;
            bool bResult = false;
            fanTac4Enable = false;
            fanTac5Enable = false;
            try
            {
                fccr = ReadByte(FAN_TACHOMETER_CONTROL_REGISTER, out bResult);
                // When the read cannot be verified, both flags stay false.
                if (!bResult)
                {
                    return;
                }
                // Bits 4 and 5 of register 0x0C. For example, 0x30 enables both tachometers, and
                // 0x10 enables only tachometer 4.
                value = (fccr >> 4) & 0x01;

                if (value == 1)
                {
                    fanTac4Enable = true;
                }
                value = (fccr >> 5) & 0x01;
                if (value == 1)
                {
                    fanTac5Enable = true;
                }
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Retrieves the fan tachometer amount.
        /// </summary>
        /// <returns></returns>
        protected virtual int RetrieveFanTachometerAmount()
        {
            // The count is the number of set enable bits across both registers. For example, 0x13
            // reading 0x70 and 0x0C reading 0x10 gives 3 + 1 = 4.
            int fanTachometerCount = 0;
            bool fanTac1Enable = false;
            bool fanTac2Enable = false;
            bool fanTac3Enable = false;
            bool fanTac4Enable = false;
            bool fanTac5Enable = false;
            try
            {
                RetrieveFanTachometerEnableStatus(out fanTac1Enable, out fanTac2Enable, out fanTac3Enable);
                RetrieveFanTachometer4And5EnableStatus(out fanTac4Enable, out fanTac5Enable);
                //fan1
                if (fanTac1Enable)
                {
                    fanTachometerCount++;
                }
                //fan2
                if (fanTac2Enable)
                {
                    fanTachometerCount++;
                }
                //fan3
                if (fanTac3Enable)
                {
                    fanTachometerCount++;
                }
                //fan4
                if (fanTac4Enable)
                {
                    fanTachometerCount++;
                }
                //fan5
                if (fanTac5Enable)
                {
                    fanTachometerCount++;
                }
            }
            catch
            {
                throw;
            }
            return fanTachometerCount;
        }
        /// <summary>
        /// Retrieves the fan control amount.
        /// </summary>
        /// <returns></returns>
        protected virtual int RetrieveFanControlAmount()
        {
            // The DAC initial values are always replaced by the call below. If that call hits an
            // exception it reports PWM for all three, which counts as 3.
            int fanControlCount = 0;
            FanControlOutputModeSelection outputModeSelection1 = FanControlOutputModeSelection.DAC;
            FanControlOutputModeSelection outputModeSelection2 = FanControlOutputModeSelection.DAC;
            FanControlOutputModeSelection outputModeSelection3 = FanControlOutputModeSelection.DAC;
            GetFanControlOutputModeSelection(out outputModeSelection1, out outputModeSelection2, out outputModeSelection3);
            // Only controls in PWM mode are counted. For example, register 0x13 reading 0x03 gives
            // 2.
            if (outputModeSelection1 == FanControlOutputModeSelection.PWM)
            {
                fanControlCount++;
            }
            if (outputModeSelection2 == FanControlOutputModeSelection.PWM)
            {
                fanControlCount++;
            }
            if (outputModeSelection3 == FanControlOutputModeSelection.PWM)
            {
                fanControlCount++;
            }
            return fanControlCount;
        }
        /// <summary>
        /// Updates the fan smart guardian configuration
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <param name="newSmartGuardianFanConfig">The fan configuration.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// </exception>
        protected virtual void UpdateFanSmartGuardianConfig(int fanControlIndex, ref SmartGuardianFanConfig newSmartGuardianFanConfig)
        {
            // Invalid indices fail fast before any hardware access, but a missing or empty
            // register list makes the method return silently.
            if (fanControlIndex >= FanControlRegisterCount)
            {
                throw new ArgumentOutOfRangeException();
            }
            if (m_smartGuardianAutomaticModeRegisters == null
                || m_smartGuardianAutomaticModeRegisters.Count == 0)
            {
                return;
            }
            if (fanControlIndex >= m_smartGuardianAutomaticModeRegisters.Count)
            {
                throw new ArgumentOutOfRangeException();
            }
            SmartGuardianAutomaticModeRegister sgamr = m_smartGuardianAutomaticModeRegisters[fanControlIndex];
            try
            {
                bool result = false;
                // The current settings are read first so that only changed fields are written. If
                // that read fails part way, the scratch object keeps its constructed values and
                // every field is compared against those instead.
                SmartGuardianFanConfig smartGuardianFanConfig = new SmartGuardianFanConfig();
                // Get old configuration
                RetrieveFanSmartGuardianConfig(fanControlIndex, ref smartGuardianFanConfig);

                if (!smartGuardianFanConfig.TemperatureLimitValueOfFanOff.Equals(newSmartGuardianFanConfig.TemperatureLimitValueOfFanOff))
                {
                    // A failed write is logged and the remaining fields are still attempted, so a
                    // partial update is possible and is never reported to the caller.
                    result = WriteByte(sgamr.TemperatureLimitValueOfOff, newSmartGuardianFanConfig.TemperatureLimitValueOfFanOff);
                    if (!result)
                    {
                        Console.WriteLine("Error: Fail to write temperatureLimitValueOfFanOff.");
                    }
                }
                if (!smartGuardianFanConfig.TemperatureLimitValueOfFanStart.Equals(newSmartGuardianFanConfig.TemperatureLimitValueOfFanStart))
                {
                    result = WriteByte(sgamr.TemperatureLimitValueOfFanStart, newSmartGuardianFanConfig.TemperatureLimitValueOfFanStart);
                    if (!result)
                    {
                        Console.WriteLine("Error: Fail to write temperatureLimitValueOfFanStart.");
                    }
                }
                if (!smartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed.Equals(newSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed))
                {
                    result = WriteByte(sgamr.TemperatureLimitValueOfFullSpeed, newSmartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed);
                    if (!result)
                    {
                        Console.WriteLine("Error: Fail to write temperatureLimitValueOfFanFullSpeed.");
                    }
                }
                if (!smartGuardianFanConfig.StartPWM.Equals(newSmartGuardianFanConfig.StartPWM))
                {
                    result = WriteByte(sgamr.StartPwm, newSmartGuardianFanConfig.StartPWM);
                    if (!result)
                    {
                        Console.WriteLine("Error: Fail to write startPWM.");
                    }
                }
                if (!smartGuardianFanConfig.Slope.Equals(newSmartGuardianFanConfig.Slope))
                {
                    // The slope is encoded with smoothing off, and the whole Control byte is
                    // replaced rather than merged. For example, a slope of 2.5 becomes 0x14 with
                    // bit 7 cleared.
                    byte convertedSlopePwmValue = ConvertSlopeToSlopePwm(newSmartGuardianFanConfig.Slope, false);
                    result = WriteByte(sgamr.Control, convertedSlopePwmValue);
                    if (!result)
                    {
                        Console.WriteLine("Error: Fail to write slope.");
                    }
                }
                if (!smartGuardianFanConfig.DeltaTemperature.Equals(newSmartGuardianFanConfig.DeltaTemperature))
                {
                    result = WriteByte(sgamr.DeltaTemperature, newSmartGuardianFanConfig.DeltaTemperature);
                    if (!result)
                    {
                        Console.WriteLine("Error: Fail to write deltaTemperature.");
                    }
                }
                if (!smartGuardianFanConfig.TargetZoneBoundary.Equals(newSmartGuardianFanConfig.TargetZoneBoundary))
                {
                    result = WriteByte(sgamr.TargetZone, newSmartGuardianFanConfig.TargetZoneBoundary);
                    if (!result)
                    {
                        Console.WriteLine("Error: Fail to write targetZoneBoundary.");
                    }
                }
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Updates the start PWM.
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <param name="pwmValue">The new PWM value.</param>
        /// <exception cref="System.ArgumentOutOfRangeException"></exception>
        protected virtual void UpdateStartPWM(int fanControlIndex, int pwmValue)
        {
            bool bResult = false;
            byte value = 0;
            if (fanControlIndex >= FanControlRegisterCount)
            {
                throw new ArgumentOutOfRangeException();
            }
            if (m_smartGuardianAutomaticModeRegisters == null
                || m_smartGuardianAutomaticModeRegisters.Count == 0)
            {
                return;
            }
            if (fanControlIndex >= m_smartGuardianAutomaticModeRegisters.Count)
            {
                throw new ArgumentOutOfRangeException();
            }
            // Only the upper bound is clamped. A negative value, or a MaxPwmValue above 255, makes
            // Convert.ToByte throw OverflowException.
            if (pwmValue > MaxPwmValue)
            {
                pwmValue = MaxPwmValue;
            }

            SmartGuardianAutomaticModeRegister sgamr = m_smartGuardianAutomaticModeRegisters[fanControlIndex];
            try
            {
                value = Convert.ToByte(pwmValue);
                // Only the start PWM register is written, and the other Smart Guardian fields are
                // left as they are.
                bResult = WriteByte(sgamr.StartPwm, value);
                if (!bResult)
                {
                    Console.WriteLine("Error: Fail to write startPWM.");
                }
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Updates the fan tachometer enable status.
        /// </summary>
        /// <param name="fanTac1Enable">if set to <c>true</c> [fan tac1 enable].</param>
        /// <param name="fanTac2Enable">if set to <c>true</c> [fan tac2 enable].</param>
        /// <param name="fanTac3Enable">if set to <c>true</c> [fan tac3 enable].</param>
        protected virtual void UpdateFanTachometerEnableStatus(bool fanTac1Enable, bool fanTac2Enable, bool fanTac3Enable)
        {
            int fccr = 0;
            bool bResult = false;
            try
            {
                //read fan controller main control register    
                fccr = ReadByte(FAN_CONTROLLER_MAIN_CONTROL_REGISTER, out bResult);
                // If the current value cannot be verified, nothing is written, so a failed read
                // never wipes the mode bits.
                if (!bResult)
                {
                    return;
                }
                // Bits 4 to 6 are set or cleared one at a time. For example, 0x07 with enables
                // true, false, true becomes 0x17, stays 0x17, then becomes 0x57, and mode bits 0
                // to 2 are unchanged.
                if (fanTac1Enable)
                {
                    fccr = fccr | 0x10;
                }
                else
                {
                    fccr = fccr & 0xEF;
                }
                if (fanTac2Enable)
                {
                    fccr = fccr | 0x20;
                }
                else
                {
                    fccr = fccr & 0xDF;
                }
                if (fanTac3Enable)
                {
                    fccr = fccr | 0x40;
                }
                else
                {
                    fccr = fccr & 0xBF;
                }
                bResult = WriteByte(FAN_CONTROLLER_MAIN_CONTROL_REGISTER, Convert.ToByte(fccr));
                if (!bResult)
                {
                    return;
                }
            }
            catch
            {
                throw;
            }

        }
        /// <summary>
        /// Updates the fan tachometer4 and5 enable status.
        /// </summary>
        /// <param name="fanTac4Enable">if set to <c>true</c> [fan tac4 enable].</param>
        /// <param name="fanTac5Enable">if set to <c>true</c> [fan tac5 enable].</param>
        protected virtual void UpdateFanTachometer4And5EnableStatus(bool fanTac4Enable, bool fanTac5Enable)
        {
            int fccr = 0;
            bool bResult = false;
            try
            {
                fccr = ReadByte(FAN_TACHOMETER_CONTROL_REGISTER, out bResult);
                if (!bResult)
                {
                    return;
                }
                // For example, 0x0C reading 0x00 with enables true and false becomes 0x10. Bits
                // other than 4 and 5 pass through unchanged.
                if (fanTac4Enable)
                {
                    fccr = fccr | 0x10;
                }
                else
                {
                    fccr = fccr & 0xEF;
                }
                if (fanTac5Enable)
                {
                    fccr = fccr | 0x20;
                }
                else
                {
                    fccr = fccr & 0xDF;
                }
                bResult = WriteByte(FAN_TACHOMETER_CONTROL_REGISTER, Convert.ToByte(fccr));
                if (!bResult)
                {
                    return;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Initializes the extra vector objects.
        /// </summary>
        protected virtual void InitExtraVectorObjects()
        {
            // The list is rebuilt from scratch on every call, so repeated calls never add
            // duplicate entries. Entry 0 is fan 4 and entry 1 is fan 5, the order
            // CheckEnableVectorRegisters relies on.
            if (m_specialFanControlModeExtraVectorRegisters == null)
            {
                m_specialFanControlModeExtraVectorRegisters = new List<SpecialFanControlModeExtraVectorRegister>();
            }
            if (m_specialFanControlModeExtraVectorRegisters.Count > 0)
            {
                m_specialFanControlModeExtraVectorRegisters.Clear();
            }
            m_specialFanControlModeExtraVectorRegisters.Add(new SpecialFanControlModeExtraVectorRegister()
            {
                TemperatureLimitValueOfFanStart = 0x90,
                Control = 0x91,
                DeltaTemperature = 0x92
            });//FAN4 
            m_specialFanControlModeExtraVectorRegisters.Add(new SpecialFanControlModeExtraVectorRegister()
            {
                TemperatureLimitValueOfFanStart = 0x94,
                Control = 0x95,
                DeltaTemperature = 0x96
            });//FAN5
        }
        /// <summary>
        /// Resets the extra vector registers.
        /// </summary>
        protected virtual void ResetExtraVectorRegisters()
        {
            // Builds the register list on first use. It then writes 0xFF, 0x00, 0x00 to each
            // vector, the exact pattern that CheckEnableVectorRegisters treats as disabled.
            if (m_specialFanControlModeExtraVectorRegisters == null)
            {
                InitExtraVectorObjects();
            }
            if (m_specialFanControlModeExtraVectorRegisters == null)
                return;
            if (m_specialFanControlModeExtraVectorRegisters.Count == 0)
                return;
            // Each vector is written independently, so a failure on fan 4 does not stop fan 5 from
            // being reset.
            foreach (SpecialFanControlModeExtraVectorRegister evr in m_specialFanControlModeExtraVectorRegisters)
            {
                UpdateExtraVector(evr, 0xFF, 0x00, 0x00);
            }
        }
        /// <summary>
        /// Check the extra vector registers for enable or disable
        /// </summary>
        /// <returns></returns>
        protected virtual bool CheckEnableVectorRegisters()
        {
            // Unlike ResetExtraVectorRegisters, this method does not build the list. Before
            // InitExtraVectorObjects has run, it reports false without reading hardware.
            bool enabled = false;
            byte fan4Value1 = 0;
            byte fan4Value2 = 0;
            byte fan4Value3 = 0;
            byte fan5Value1 = 0;
            byte fan5Value2 = 0;
            byte fan5Value3 = 0;
            if (m_specialFanControlModeExtraVectorRegisters == null)
                return enabled;
            if (m_specialFanControlModeExtraVectorRegisters.Count == 0)
                return enabled;
            // Only the first two entries are read, into the fan 4 and fan 5 slots. Any further
            // entries are ignored.
            for (int i = 0; i < m_specialFanControlModeExtraVectorRegisters.Count; i++)
            {
                if (i == 0)
                {
                    RetrieveExtraVector(m_specialFanControlModeExtraVectorRegisters[i],
                         out fan4Value1,
                         out fan4Value2,
                         out fan4Value3);
                }
                else if (i == 1)
                {
                    RetrieveExtraVector(m_specialFanControlModeExtraVectorRegisters[i],
                         out fan5Value1,
                         out fan5Value2,
                         out fan5Value3);
                }
            }
            // The result is false only when both vectors hold exactly 0xFF, 0x00, 0x00. Any other
            // value gives true, including zeros left by a failed read or by a missing fan 5 entry.
            if (fan4Value1 == 0xFF
                && fan4Value2 == 0x00
                && fan4Value3 == 0x00
                && fan5Value1 == 0xFF
                && fan5Value2 == 0x00
                && fan5Value3 == 0x00)
            {
                return enabled;
            }
            enabled = true;
            return enabled;
        }
        /// <summary>
        /// Updates the extra vector. 
        /// </summary>
        /// <param name="newExtraVector">The new extra vector.</param>
        /// <param name="temperatureLimitValueOfFanStart">The first value of special fan control mode extra vector registers.</param>
        /// <param name="slope">The second value of special fan control mode extra vector registers.</param>
        /// <param name="deltaTemperature">The third value of special fan control mode extra vector registers.</param>
        protected virtual void UpdateExtraVector(
            SpecialFanControlModeExtraVectorRegister newExtraVector,
            byte temperatureLimitValueOfFanStart,
            byte slope,
            byte deltaTemperature)
        {
            // The registers are written in the order start limit, control, delta temperature. The
            // first failed write stops the sequence, so the later registers keep their old values.
            bool bResult = false;
            bResult = false;
            // set level
            bResult = WriteByte(newExtraVector.TemperatureLimitValueOfFanStart, temperatureLimitValueOfFanStart);
            if (!bResult)
            {
                return;
            }
            bResult = false;
            // set slope
            bResult = WriteByte(newExtraVector.Control, slope);
            if (!bResult)
            {
                return;
            }
            bResult = false;
            // set delta temperature
            bResult = WriteByte(newExtraVector.DeltaTemperature, deltaTemperature);
        }
        /// <summary>
        /// Retrieves the extra vector.
        /// </summary>
        /// <param name="newExtraVector">The new extra vector.</param>
        /// <param name="pTemperatureLimitValueOfFanStart">The p first value of special fan control mode extra vector registers.</param>
        /// <param name="pSlope">The p second value of special fan control mode extra vector registers.</param>
        /// <param name="pDeltaTemperature">The p third value of special fan control mode extra vector registers.</param>
        protected virtual void RetrieveExtraVector(
            SpecialFanControlModeExtraVectorRegister newExtraVector,
            out byte pTemperatureLimitValueOfFanStart,
            out byte pSlope,
            out byte pDeltaTemperature)
        {
            // All outputs start at 0 and each is filled only after its own read succeeds. The
            // first failure returns, so the remaining outputs stay 0.
            bool bResult = false;
            byte value = 0;
            pTemperatureLimitValueOfFanStart = 0;
            pSlope = 0;
            pDeltaTemperature = 0;
            bResult = false;
            // read level
            value = ReadByte(newExtraVector.TemperatureLimitValueOfFanStart, out bResult);
            if (!bResult)
            {
                return;
            }
            pTemperatureLimitValueOfFanStart = value;
            bResult = false;
            // read slope
            value = ReadByte(newExtraVector.Control, out bResult);
            if (!bResult)
            {
                return;
            }
            pSlope = value;
            bResult = false;
            // read delta temperature
            value = ReadByte(newExtraVector.DeltaTemperature, out bResult);
            if (!bResult)
            {
                return;
            }
            pDeltaTemperature = value;
        }

        /// <summary>
        /// Updates the voltage datas.
        /// </summary>
        protected virtual void UpdateVoltageDatas()
        {
            bool bResult = false;
            float value = 0.0f;
            float voltage = 0.0f;
            // A null cache turns voltage reading off entirely.
            if (m_voltages == null)
                return;
            if (m_voltages.Count > 0)
            {
                m_voltages.Clear();
            }

            // A failed read still adds 0, so m_voltages stays index-aligned with
            // m_voltageReadingRegisters. Each value is the raw byte times VoltageGain; for
            // example, a gain of 0.01 and a raw byte of 150 give 1.5.
            for (int i = 0; i < m_voltageReadingRegisters.Count; i++)
            {
                voltage = ReadByte(Convert.ToByte(m_voltageReadingRegisters[i]), out bResult);
                if (!bResult)
                {
                    value = 0.0f;
                    m_voltages.Add(value);
                    continue;
                }
                value = VoltageGain * voltage;
                m_voltages.Add(value);
            }
        }
        /// <summary>
        /// Updates the temperature datas.
        /// </summary>
        protected virtual void UpdateTemperatureDatas()
        {
            bool bResult = false;
            sbyte value = 0;
            float temperature = 0.0f;
            if (m_temperatures == null)
                return;
            if (m_temperatures.Count > 0)
            {
                m_temperatures.Clear();
            }
            for (int i = 0; i < m_temperatureReadingRegisters.Count; i++)
            {
                // The cast reads the byte as two's complement, so 0xFB becomes -5 while 0 to 127
                // are unchanged.
                value = (sbyte)ReadByte(Convert.ToByte(m_temperatureReadingRegisters[i]), out bResult);
                // Failed reads are skipped rather than filled with a placeholder, so later
                // temperatures shift down one position and no longer line up with their registers.
                if (!bResult)
                {
                    continue;
                }
                temperature = Convert.ToSingle(value);
                m_temperatures.Add(temperature);
            }
        }
        /// <summary>
        /// Updates the fan speed datas.
        /// </summary>
        protected virtual void UpdateFanSpeedDatas()
        {
            bool bResult = false;
            int tachometer = 0;
            int divisor = 0;
            float speed = 0f;
            if (m_fanSpeeds == null)
                return;
            if (m_fanSpeeds.Count > 0)
            {
                m_fanSpeeds.Clear();
            }
            //get 16bit hardware counter
            if (Has16bitFanCounter)
            {
                // In 16-bit mode each count combines the LSB register with the MSB register at the
                // same index shifted left 8. A failed read of either byte drops that fan from the
                // list.
                for (int i = 0; i < m_fanTachometerReadingLsbRegisters.Count; i++)
                {
                    tachometer = ReadByte(Convert.ToByte(m_fanTachometerReadingLsbRegisters[i]), out bResult);
                    if (!bResult)
                    {
                        continue;
                    }
                    tachometer = tachometer | (ReadByte(Convert.ToByte(m_fanTachometerReadingMsbRegisters[i]), out bResult) << 8);
                    if (!bResult)
                    {
                        continue;
                    }

                    // Counts of 0x3F or less and the value 0xFFFF give 0. Otherwise speed is
                    // 1350000 / (count × 2); for example, a count of 1350 (0x0546) gives 500.
                    if (tachometer > 0x3f)
                    {
                        speed = tachometer < 0xffff ? 1350000 / ((float)(tachometer * 2)) : 0.0f;
                    }
                    else
                    {
                        speed = 0;
                    }
                    m_fanSpeeds.Add(speed);

                }
                return;
            }
            // The 8-bit path uses a single register per fan and a divisor instead of an MSB byte.
            // Failed reads skip the fan, so list positions can shift.
            for (int i = 0; i < m_fanTachometerReadingLsbRegisters.Count; i++)
            {
                tachometer = ReadByte(Convert.ToByte(m_fanTachometerReadingLsbRegisters[i]), out bResult);

                if (!bResult)
                {
                    continue;
                }
                // Fans from index 2 onward always use a divisor of 2. Only the first two fans read
                // their divisor from register 0x0B.
                int div = 2;
                if (i < 2)
                {
                    //read divisor register
                    divisor = ReadByte(FAN_TACHOMETER_DIVISOR_REGISTER, out bResult);
                    if (!bResult)
                    {
                        continue;
                    }
                    // Multiplication binds tighter than the shift, so fan i uses bits 3i to 3i+2
                    // and the divisor is 2 to the power of that field. For example, divisor 0x1A
                    // gives 4 for fan 1 and 8 for fan 2.
                    div = 1 << ((divisor >> 3 * i) & 0x07);
                }
                // A count of 0 or of 0xFF gives 0. Otherwise speed is 1350000 / (count × div); for
                // example, a count of 135 with div 4 gives 2500.
                if (tachometer > 0)
                {
                    speed = tachometer < 0xff ? 1350000 / ((float)(tachometer * div)) : 0.0f;
                }
                else
                {
                    speed = 0;
                }
                m_fanSpeeds.Add(speed);
            }
        }
        /// <summary>
        /// Updates the control datas.
        /// </summary>
        protected virtual void UpdateControlDatas()
        {
            bool bResult = false;
            byte value = 0;
            float control = 0.0f;
            if (m_controlValues == null)
                return;
            if (m_controlValues.Count > 0)
            {
                m_controlValues.Clear();
            }
            for (int i = 0; i < m_pwmControlRegisters.Count; i++)
            {
                value = ReadByte(Convert.ToByte(m_pwmControlRegisters[i]), out bResult);
                if (!bResult)
                {
                    continue;
                }
                // When bit 7 is set, the control is reported as 0. Otherwise the low 7 bits are
                // scaled to a percentage of 127 and rounded. For example, 0x40 (64) gives 6400 /
                // 127 ≈ 50.4, which rounds to 50.
                if ((value & 0x80) > 0)
                {
                    control = 0;
                    m_controlValues.Add(control);
                }
                else
                {
                    control = (float)Math.Round((double)(((float)(value & 0x7F) * 100) / 0x7F));
                    //add to list
                    m_controlValues.Add(control);
                }
            }
        }

        /// <summary>
        /// Converts the slope PWM to slope value.
        /// </summary>
        /// <param name="srcValue">The source value.</param>
        /// <returns></returns>
        protected float ConvertSlopePwmToSlope(byte srcValue)
        {
            // Bits 3 to 6 give the whole part and bits 0 to 2 give eighths. For example, 0x14
            // gives 2 + 4/8 = 2.5, and the largest masked input, 0x7F, gives 15.875.
            float FraValue = 0.0f;
            float SlopeValue = 0.0f;
            float resultValue = 0.0f;
            FraValue = (float)(srcValue >> 3);
            SlopeValue = (float)(srcValue & 0x07);
            if (SlopeValue > 0)
            {
                resultValue = FraValue + (float)(SlopeValue / 8);
            }
            else
            {
                resultValue = FraValue;
            }
            return resultValue;
        }
        /// <summary>
        /// Converts the slope to slope PWM value.
        /// </summary>
        /// <param name="srcValue">The source value.</param>
        /// <param name="bEnableFanSmoothing">if set to <c>true</c> [b enable fan smoothing].</param>
        /// <returns></returns>
        protected byte ConvertSlopeToSlopePwm(float srcValue, bool bEnableFanSmoothing)
        {
            // This is the inverse of ConvertSlopePwmToSlope: the whole part is shifted left 3 and
            // the fraction times 8 is floored into the low bits. For example, 2.5 gives 20, and
            // 3.3 gives floor(24 + 2.64) = 26, which reads back as 3.25. A slope of exactly 0
            // returns 0 at once.
            int FraValue = 0;
            float SlopeValue = 0.0f;
            float PwmValue = 0.0f;
            float FraPwmValue = 0.0f;
            byte convertedValue = 0;
            byte tempValue = 0;
            if (srcValue == 0)
            {
                return convertedValue;
            }
            FraValue = (int)Math.Floor(srcValue);
            if (FraValue > 0)
            {
                PwmValue = (FraValue << 3);
            }
            SlopeValue = srcValue - FraValue;
            if (SlopeValue > 0)
            {
                FraPwmValue = SlopeValue * 8;
            }
            convertedValue = (byte)Math.Floor(PwmValue + FraPwmValue);
            // Capped at 127, so the slope never reaches bit 7, the smoothing flag.
            if (convertedValue > 127)
            {
                convertedValue = 127;
            }
            if (bEnableFanSmoothing)
            {
                tempValue = convertedValue;
                // Reached only when bEnableFanSmoothing is true. UpdateFanSmartGuardianConfig
                // always passes false, so its writes never take this branch.
                convertedValue = Norrano.Utilities.BitHelper.SetBit(tempValue, 8, true);
            }
            return convertedValue;
        }
        /// <summary>
        /// Reads the byte.
        /// </summary>
        /// <param name="register">The register.</param>
        /// <param name="valid">if set to <c>true</c> [valid].</param>
        /// <returns></returns>
        protected byte ReadByte(byte register, out bool valid)
        {
            // valid starts false, so it stays false if anything below throws before the address
            // read-back.
            bool createNew = false;
            Mutex mutex = null;
            byte value = 0;
            valid = false;
            try
            {
                // The condition holds whenever MutexName is non-null and non-empty, including a
                // name made only of whitespace. Without a name, the port access runs with no
                // cross-process lock.
                if (!string.IsNullOrEmpty(MutexName) || !string.IsNullOrWhiteSpace(MutexName))
                {
                    // With initiallyOwned set to true, the thread owns the mutex only if this call
                    // created it. Otherwise it blocks in WaitOne until it acquires the mutex, and
                    // the finally block releases it either way.
                    mutex = new Mutex(true, MutexName, out createNew);
                    if (!createNew)
                    {
                        mutex.WaitOne();
                    }
                }
                // This is the index/data protocol: the register number goes to the address port
                // and the value is then read from the data port.
                NativeYccMethods.gb_outp(AddressRegister, register);
                value = NativeYccMethods.gb_inp(DataRegister);
                // The read counts as valid only if the address port still reads back the same
                // register number afterwards.
                valid = (register == NativeYccMethods.gb_inp(AddressRegister));
            }
            catch
            {
                // Any exception from the mutex or the port calls yields 0 with valid false, so
                // callers only ever need to check the flag.
                value = 0;
                valid = false;
            }
            finally
            {
                if (mutex != null)
                {
                    // Release happens only after the port sequence, so the address write, the data
                    // access and the read-back form one unit for every process using the same
                    // mutex name.
                    mutex.ReleaseMutex();
                }
            }
            return value;
        }
        /// <summary>
        /// Writes the byte.
        /// </summary>
        /// <param name="register">The register.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        protected bool WriteByte(byte register, byte value)
        {
            bool success = false;
            bool createNew = false;
            Mutex mutex = null;
            try
            {
                // Same locking rule as ReadByte, so reads and writes under one MutexName never
                // interleave their address and data steps.
                if (!string.IsNullOrEmpty(MutexName) || !string.IsNullOrWhiteSpace(MutexName))
                {
                    mutex = new Mutex(true, MutexName, out createNew);
                    if (!createNew)
                    {
                        mutex.WaitOne();
                    }
                }
                NativeYccMethods.gb_outp(AddressRegister, register);
                // The value goes to the data port only after the address port has been set to the
                // target register.
                NativeYccMethods.gb_outp(DataRegister, value);
                // Success is judged only by reading back the address port, so the written value
                // itself is never read back.
                success = (register == NativeYccMethods.gb_inp(AddressRegister));
            }
            catch
            {
                success = false;
            }
            finally
            {
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }
            return success;
        }
        /// <summary>
        /// Checks the status of the fan control
        /// </summary>
        /// <param name="fanControlIndex">Index of the fan control.</param>
        /// <returns></returns>
        protected bool CheckActivated(int fanControlIndex)
        {
            bool enabled = true;
            SmartGuardianFanConfig fanConfig = new SmartGuardianFanConfig();
            try
            {
                // Any exception, such as a bad index or a missing register list, marks the control
                // as not activated instead of propagating.
                RetrieveFanSmartGuardianConfig(fanControlIndex, ref fanConfig);
            }
            catch
            {
                enabled = false;
            }
            if (!enabled)
            {
                return enabled;
            }
            // The control counts as activated when any of the off limit, start limit, start PWM or
            // slope is non-zero. The full-speed limit, delta temperature and target zone are not
            // considered.
            if (fanConfig.TemperatureLimitValueOfFanOff > 0)
            {
                return enabled;
            }
            if (fanConfig.TemperatureLimitValueOfFanStart > 0)
            {
                return enabled;
            }
            if (fanConfig.StartPWM > 0)
            {
                return enabled;
            }
            if (fanConfig.Slope > 0)
            {
                return enabled;
            }
            enabled = false;
            return enabled;
        }
        #endregion
    }
}
