using System;
using System.Collections.Generic;
using System.Linq;
using Norrano.VeldeNo.DataStructure;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.XML;

namespace Norrano.VeldeNo.Sensor
{
    /// <summary>
    /// If you want to know more, please refer to 'IT8790E' datasheet.
    /// </summary>
    class IT8790 : IT87XX
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="chip">Sensor chip</param>
        /// <param name="baseAddress">The base I/O address</param>
        /// <param name="gpioAddress">The GPIO device address</param>
        /// <param name="version">To inform your host what version iT87xx F features ( e.g. Smart Guardian (Thermal Cruise),...) that your system supports.</param>
        public IT8790(Chip chip, UInt16 baseAddress, UInt16 gpioAddress, Byte version)
        {
            // Only IT8791E and IT8790F are accepted, and any other chip throws
            // NotSupportedException. Both share the register layout set up below.
            switch (chip)
            {
                case Chip.IT8791E:
                case Chip.IT8790F:
                    BaseAddress = baseAddress;
                    this.chip = chip;
                    Version = version;
                    // The index and data ports sit at fixed offsets from the base address. For a
                    // base of 0x290 they are 0x295 and 0x296. Both are assigned before the chip ID
                    // read below.
                    AddressRegister = (UInt16)(baseAddress + 0x05);
                    DataRegister = (UInt16)(baseAddress + 0x06);
                    GpioAddress = gpioAddress;


                    //ChipID validation.
                    bool valid;
                    // A failed read or any ID other than 0x90 ends construction early. The counts
                    // then keep their defaults and InitiObjects never runs, so the register lists
                    // are not built.
                    Byte chipId = ReadByte((Byte)0x58, out valid);

                    if (!valid || chipId != 0x90)
                    {
                        return;
                    }
                    //The SFI module must be enabled.
                    byte cfgreg = ReadByte((byte)0x00, out valid);
                    if (valid)
                    {
                        // 1 << 4 is 0x10, so only bit 4 of register 0x00 counts. A value of 0x13
                        // keeps 0x10 and construction continues, while 0x03 gives 0 and returns.
                        // An invalid read also returns.
                        byte sfimodule = (byte)(cfgreg & (1 << 4));
                        if (sfimodule == 0x00)
                            return;
                    }
                    else
                        return;

                    VoltageGain = 0.011f;
                    Has16bitFanCounter = true;
                    GpioCount = 0;                    
                    // Only three fan controls have PWM and SmartGuardian registers below. The
                    // actual count comes from the detected tachometer amount and can be larger.
                    // GetTemperatureInputSelection handles indices from 3 up to it through
                    // register 0x0B.
                    FanControlRegisterCount = 3;
                    ActualFanControlRegisterCount = RetrieveFanTachometerAmount();
                    // FanTachometerCount follows the detected value, not the five LSB/MSB register
                    // pairs listed in InitiObjects.
                    FanTachometerCount = ActualFanControlRegisterCount;
                    TemperatureCount = 3;
                    VoltageCount = 6;
                    MaxPwmValue = 0xff;

                    // The lists are built last, and only once the ID and bit 4 checks have passed.
                    InitiObjects();
                    break;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Sets the control value of assigned fan control index
        /// </summary>
        /// <param name="fanControlIndex">index of fan control</param>
        /// <param name="newValue">new value</param>
        /// <remarks>
        /// For iT8790, we will transfer the value to byte and write it .
        /// </remarks>
        public override void SetControl(int fanControlIndex, int newValue)
        {
            Byte tmp = 0;
            int tmpInt = 0;

            // The bound is the PWM register list, which holds three entries. Indices 3 and 4
            // therefore throw here even when a fourth or fifth tachometer exists.
            if (fanControlIndex < 0 || fanControlIndex >= m_pwmControlRegisters.Count)
                throw new System.ArgumentOutOfRangeException();

            // The value is halved before writing, so 200 becomes 100 and 255 becomes 127.
            // Convert.ToByte throws OverflowException for 512 and above. It also throws for any
            // negative value, because the shift keeps the sign (-2 becomes -1).
            tmpInt = newValue >> 1;
            tmp = Convert.ToByte(tmpInt);
            this.WriteByte(Convert.ToByte(m_pwmControlRegisters[fanControlIndex]), tmp);
        }

        /// <summary>
        /// Update IO Datas
        /// </summary>
        public override void Update()
        {
            //Voltage
            this.UpdateVoltageDatas();
            //Temperature
            this.UpdateTemperatureDatas();
            //FanSpeed
            this.UpdateFanSpeedDatas();
            //Control
            this.UpdateControlDatas();
        }

        /// <summary>
        /// Set start pwm
        /// </summary>
        /// <param name="PwmValue">pwm value.</param>
        public override void SetStartPWM(int fanControlIndex, byte pwmValue)
        {
            // The catch only rethrows with throw;, which keeps the original stack trace. The
            // wrappers below follow the same pattern and add no handling.
            try
            {
                this.UpdateStartPWM(fanControlIndex, pwmValue);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Get the assigned Fan Control's SmartGuardian infomation.
        /// </summary>
        /// <param name="fanControlIndex">index of Fan Control</param>
        /// <param name="fanConfig">infomation</param>
        public override void GetFanSmartGuardianConfig(int fanControlIndex, ref SmartGuardianFanConfig fanConfig)
        {
            try
            {
                this.RetrieveFanSmartGuardianConfig(fanControlIndex, ref fanConfig);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Set the assigned Fan Control's SmartGuardian infomation.
        /// </summary>
        /// <param name="fanControlIndex">index of Fan Control</param>
        /// <param name="fanConfig">infomation</param>
        public override void SetFanSmartGuardianConfig(int fanControlIndex, ref SmartGuardianFanConfig fanConfig)
        {
            try
            {
                this.UpdateFanSmartGuardianConfig(fanControlIndex, ref fanConfig);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Get the assigned fan control's SmartGuardian configuration in IT8790 side.
        /// </summary>
        /// <param name="fanControlIndex">index of fan control</param>
        /// <param name="modeSelection">the assingned Fan Control's SmartGuardian configuration in IT8790 side</param>
        /// <remarks>
        /// The mode means SmartGuardian mode in iT8790 side.
        /// </remarks>
        public override void GetFanCtrlOutputSelection(int fanControlIndex, out IT87XX_MODE_SELECTION modeSelection)
        {
            try
            {
                RetrieveFanCtrlOutputSelection(fanControlIndex, out modeSelection);
            }
            catch (Exception ex)
            {
                throw;
            }
        }


        /// <summary>
        /// Get the assigned Fan Tachometer enable status
        /// </summary>
        /// <param name="fanControlIndex">index of fan tachometer</param>
        /// <param name="pbEnable">
        /// fan tachometer status, ture : enable. false : disable
        /// </param>
        /// <exception cref="System.NotSupportedException" >Not supported</exception>
        /// <exception cref="System.ApplicationException">For some unknown reasons,
        /// please refer to the exception returned message for details.
        /// </exception>
        public override void GetFanTachometerEnableStatus(int fanControlIndex, out bool pbEnable)
        {
            bool fanTac1Enable = false;
            bool fanTac2Enable = false;
            bool fanTac3Enable = false;
            bool fanTac4Enable = false;
            bool fanTac5Enable = false;

            try
            {
                pbEnable = false;

                // Only one status group is read per call. Indices below 3 read fans 1 to 3, and
                // all others read fans 4 and 5. Negative indices therefore read the first group.
                if (fanControlIndex < 3)
                {
                    this.RetrieveFanTachometerEnableStatus(out fanTac1Enable, out fanTac2Enable, out fanTac3Enable);

                }
                else
                {
                    this.GetFanTachometer4And5EnableStatus(out fanTac4Enable, out fanTac5Enable);
                }

                switch (fanControlIndex)
                {
                    case 0 :
                        {
                            pbEnable = fanTac1Enable;
                            break;
                        }
                    case 1 :
                        {
                            pbEnable = fanTac2Enable;
                            break;
                        }
                    case 2 :
                        {
                            pbEnable = fanTac3Enable;
                            break;
                        }
                    case 3 :
                        {
                            pbEnable = fanTac4Enable;
                            break;
                        }
                    case 4 :
                        {
                            pbEnable = fanTac5Enable;
                            break;
                        }
                    // Any index outside 0 to 4, negative ones included, yields false after the
                    // hardware read above has already run.
                    default :
                        {
                            pbEnable = false;
                            break;
                        }

                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// To get the status of fan tachometer 1,2 and 3.
        /// </summary>
        /// <param name="fanTac1Enable">fan1 tachmeter enabled or not?</param>
        /// <param name="fanTac2Enable">fan2 tachmeter enabled or not?</param>
        /// <param name="fanTac3Enable">fan3 tachmeter enabled or not?</param>
        /// <exception cref="System.NotSupportedException" >Not supported</exception>
        /// <exception cref="System.ApplicationException">For some unknown reasons,
        /// please refer to the exception returned message for details.
        /// </exception>
        public override void GetFanTachometerEnableStatus(out bool fanTac1Enable, out bool fanTac2Enable, out bool fanTac3Enable)
        {
            try
            {
                this.RetrieveFanTachometerEnableStatus(out fanTac1Enable, out fanTac2Enable, out fanTac3Enable);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// To enable/disable fan1,2,3 tachmeter
        /// </summary>
        /// <param name="fanTac1Enable">set fan1 tachmeter enable or not?</param>
        /// <param name="fanTac2Enable">set fan2 tachmeter enable or not?</param>
        /// <param name="fanTac3Enable">set fan3 tachmeter enable or not?</param>
        /// <exception cref="System.NotSupportedException" >Not supported</exception>
        /// <exception cref="System.ApplicationException">For some unknown reasons,
        /// please refer to the exception returned message for details.
        /// </exception>
        public override void EnableFanTachometer(bool fanTac1Enable, bool fanTac2Enable, bool fanTac3Enable)
        {
            try
            {
                this.UpdateFanTachometerEnableStatus(fanTac1Enable, fanTac2Enable, fanTac3Enable);
            }
            catch (Exception ex)
            {
                throw;
            }

        }

        /// <summary>
        /// To get the status of fan tachometer 4 and 5.
        /// </summary>
        /// <param name="fanTac4Enable">fan4 speed input enabled or not?</param>
        /// <param name="fanTac5Enable">fan5 speed input enabled or not?</param>
        /// <exception cref="System.NotSupportedException" >Not supported</exception>
        /// <exception cref="System.ApplicationException">For some unknown reasons,
        /// please refer to the exception returned message for details.
        /// </exception>
        public override void GetFanTachometer4And5EnableStatus(out bool fanTac4Enable, out bool fanTac5Enable)
        {
            try
            {
                this.RetrieveFanTachometer4And5EnableStatus(out fanTac4Enable, out fanTac5Enable);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// To enable/disable the fan4 and fan5 speed input.
        /// </summary>
        /// <param name="fanTac4Enable">set fan4 speed input enable or not?</param>
        /// <param name="fanTac5Enable">set fan5 speed input enable or not?</param>
        /// <exception cref="System.NotSupportedException" >Not supported</exception>
        /// <exception cref="System.ApplicationException">For some unknown reasons,
        /// please refer to the exception returned message for details.
        /// </exception>
        public override void EnableFanTachometer4And5(bool fanTac4Enable, bool fanTac5Enable)
        {
            try
            {
                this.UpdateFanTachometer4And5EnableStatus(fanTac4Enable, fanTac5Enable);
            }
            catch (Exception ex)
            {
                throw;
            }
        }


        /// <summary>
        /// Get temperature input selection
        /// </summary>
        /// <param name="fanControlIndex">fan control index</param>
        /// <param name="fanTemperatureInput">fan temperature input</param>
        /// <exception cref="System.NotSupportedException" >Not supported</exception>
        /// <exception cref="System.ApplicationException">For some unknown reasons,
        /// please refer to the exception returned message for details.
        /// </exception>
        public override void GetTemperatureInputSelection(int fanControlIndex, ref FanTemperatureInput pTemperatureInputSelection)
        {
            bool valid = false;
            Byte tmp = 0;
            int iTemperatureInputSelection = 0;

            // Unknown is what the caller gets when the index is at or above the actual control
            // count.
            pTemperatureInputSelection = FanTemperatureInput.Unknown;

            //fanControlIndex always  under maximum fan control register count.
            if (fanControlIndex >= ActualFanControlRegisterCount)
                 return;
                        

            // Indices 0 to 2 have their own selection and are read directly.
            if (fanControlIndex < this.FanControlRegisterCount)
            {
                this.RetrieveTemperatureInputSelection(fanControlIndex, ref pTemperatureInputSelection);
            }
            else
            {
                // SYSTEM is set first so that it is the result if register 0x0B cannot be read.
                pTemperatureInputSelection = FanTemperatureInput.SYSTEM;
                tmp = this.ReadByte((Byte)0x0B, out valid);
                if (!valid)
                    return;

                // Register 0x0B packs two 2-bit fields. For 0x0E, index 3 reads 0x0E & 0x03 = 2
                // and index 4 reads (0x0E & 0x0C) >> 2 = 3. Any index above 4 leaves the value at
                // 0.
                if (fanControlIndex == 3)
                {
                    //Use the least 2 bit for temperature 3 input selected.
                    iTemperatureInputSelection = (tmp & 0x03);
                }
                else if (fanControlIndex == 4)
                {
                    //Use bit 2,3 for temperature 4  input selected.
                    iTemperatureInputSelection = ((tmp & 0x0C) >> 2);

                }

                // The field value, 0 to 3, is passed as the first argument where the other branch
                // passes a fan control index.
                this.RetrieveTemperatureInputSelection(iTemperatureInputSelection, ref pTemperatureInputSelection);
            }

        }



        /// <summary>
        /// Initialize necessary objects/lists for storing value and registers.
        /// </summary>
        private void InitiObjects()
        {
            //For storing the "fan speeds" value that got from iT8790E superIO.
            if (m_fanSpeeds == null)
                m_fanSpeeds = new List<float>();
            // Existing lists are cleared instead of replaced, so repeated calls never stack
            // duplicate registers.
            if (m_fanSpeeds.Count > 0)
                m_fanSpeeds.Clear();

            //For storing the "voltages" value that got from iT8790E superIO.
            if (m_voltages == null)
                m_voltages = new List<float>();
            if (m_voltages.Count > 0)
                m_voltages.Clear();

            //For storing the "temperatures" value that got from iT8790E superIO.
            if (m_temperatures == null)
                m_temperatures = new List<float>();
            if (m_temperatures.Count > 0)
                m_temperatures.Clear();

            //For storing the "control" values that got from iT8790E superIO.
            if (m_controlValues == null)
                m_controlValues = new List<float>();
            if (m_controlValues.Count > 0)
                m_controlValues.Clear();

            #region Register list for managing easily.

            //For storing the "Fan speed Lsb register" of combined registers.
            if (m_fanTachometerReadingLsbRegisters == null)
            {
                m_fanTachometerReadingLsbRegisters = new List<int>();
            }
            if (m_fanTachometerReadingLsbRegisters.Count > 0)
                m_fanTachometerReadingLsbRegisters.Clear();
            // The LSB and MSB lists line up by position, one pair per tachometer. The fourth pair
            // is 0x80 and 0x81, and the fifth is 0x82 and 0x83.
            m_fanTachometerReadingLsbRegisters.Add(0x0d);
            m_fanTachometerReadingLsbRegisters.Add(0x0e);
            m_fanTachometerReadingLsbRegisters.Add(0x0f);
            m_fanTachometerReadingLsbRegisters.Add(0x80);
            m_fanTachometerReadingLsbRegisters.Add(0x82);



            //For storing the "Fan speed Msb register" of combined registers.
            if (m_fanTachometerReadingMsbRegisters == null)
                m_fanTachometerReadingMsbRegisters = new List<int>();
            if (m_fanTachometerReadingMsbRegisters.Count > 0)
                m_fanTachometerReadingMsbRegisters.Clear();
            m_fanTachometerReadingMsbRegisters.Add(0x18);
            m_fanTachometerReadingMsbRegisters.Add(0x19);
            m_fanTachometerReadingMsbRegisters.Add(0x1a);
            m_fanTachometerReadingMsbRegisters.Add(0x81);
            m_fanTachometerReadingMsbRegisters.Add(0x83);



            //For storing the "Pwm" registers.the default is 8 bits.
            if (m_pwmControlRegisters == null)
                m_pwmControlRegisters = new List<int>();
            if (m_pwmControlRegisters.Count > 0)
                m_pwmControlRegisters.Clear();
            // The position here is the fan control index that SetControl checks, and only three
            // PWM registers exist.
            m_pwmControlRegisters.Add(0x15);
            m_pwmControlRegisters.Add(0x16);
            m_pwmControlRegisters.Add(0x17);



            //For storing the "Voltage reading" register
            if (m_voltageReadingRegisters == null)
                m_voltageReadingRegisters = new List<int>();
            if (m_voltageReadingRegisters.Count > 0)
                m_voltageReadingRegisters.Clear();

            // Six entries match VoltageCount.
            m_voltageReadingRegisters.Add(0x20);
            m_voltageReadingRegisters.Add(0x21);
            m_voltageReadingRegisters.Add(0x22);
            m_voltageReadingRegisters.Add(0x23);
            m_voltageReadingRegisters.Add(0x24);
            m_voltageReadingRegisters.Add(0x25);


            //For storing the "Temperature reading" registers.
            if (m_temperatureReadingRegisters == null)
                m_temperatureReadingRegisters = new List<int>();
            if (m_temperatureReadingRegisters.Count > 0)
                m_temperatureReadingRegisters.Clear();
            // Three entries match TemperatureCount.
            m_temperatureReadingRegisters.Add(0x29);
            m_temperatureReadingRegisters.Add(0x2a);
            m_temperatureReadingRegisters.Add(0x2b);


            //For storing the "SmartGuardian configuration registers.
            if (m_smartGuardianAutomaticModeRegisters == null)
                m_smartGuardianAutomaticModeRegisters = new List<SmartGuardianAutomaticModeRegister>();
            // Each fan's block starts 8 registers after the previous one (0x60, 0x68, 0x70) and
            // uses offsets 0 to 6 within it. The list position is the fan control index.
            if (m_smartGuardianAutomaticModeRegisters.Count > 0)
                m_smartGuardianAutomaticModeRegisters.Clear();

            //Fan1
            m_smartGuardianAutomaticModeRegisters.Add(new SmartGuardianAutomaticModeRegister()
            {
                TemperatureLimitValueOfOff = 0x60,
                TemperatureLimitValueOfFanStart = 0x61,
                TemperatureLimitValueOfFullSpeed = 0x62,
                StartPwm = 0x63,
                Control = 0x64,
                DeltaTemperature = 0x65,
                TargetZone = 0x66,
            });

            //Fan2
            m_smartGuardianAutomaticModeRegisters.Add(new SmartGuardianAutomaticModeRegister()
            {
                TemperatureLimitValueOfOff = 0x68,
                TemperatureLimitValueOfFanStart = 0x69,
                TemperatureLimitValueOfFullSpeed = 0x6a,
                StartPwm = 0x6b,
                Control = 0x6c,
                DeltaTemperature = 0x6d,
                TargetZone = 0x6e,
            });

            //Fan3
            m_smartGuardianAutomaticModeRegisters.Add(new SmartGuardianAutomaticModeRegister()
            {
                TemperatureLimitValueOfOff = 0x70,
                TemperatureLimitValueOfFanStart = 0x71,
                TemperatureLimitValueOfFullSpeed = 0x72,
                StartPwm = 0x73,
                Control = 0x74,
                DeltaTemperature = 0x75,
                TargetZone = 0x76,
            });

            #endregion

        }

    }
}
