using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.LowPinCount.ITE.Data.H2RAM;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves
{
    /// <summary>
    /// A versioin V0002 of interface of handling H2RAM SmartFan Multiple Curve.
    /// </summary>
    public class ITH2RamSmartFanMultiCurveV0002 : ITH2RamSmartFanMultiCurve
    {
        /// <summary>
        /// Declares the offset address of first space of shared memory to set the PWM value of
        /// BIOS EC SmartFan Multiple Curve debug mode.
        /// </summary>
        protected const int EC_SPACE_OFFSET_DEBUG_DUTY1 = 14; // 0x0E
        /// <summary>
        /// Declares the offset address of second space of shared memory to set the PWM value of
        /// BIOS EC SmartFan Multiple Curve debug mode.
        /// </summary>
        protected const int EC_SPACE_OFFSET_DEBUG_DUTY2 = 15; // 0x0F;
        /// <summary>
        /// Declares the offset address of third space of shared memory to set the PWM value of
        /// BIOS EC SmartFan Multiple Curve debug mode.
        /// </summary>
        protected const int EC_SPACE_OFFSET_DEBUG_DUTY3 = 16; // 0x10;

        /// <summary>
        /// Declares the space of setting the debug duty.
        /// </summary>
        private List<int> m_pwmDebugDutySpaceOffsets;

        /// <summary>
        /// Initializes a new instance of the Norrano.EnvironmentControl.LowPinCount.ITE.IT8783Model.
        /// IT8783Model.MultiCurves.H2Ram.ITH2RamSmartFanMultiCurveV0002 class with H2RAM physical memory
        /// address information.
        /// </summary>
        /// <param name="chip">The referencee of Norrano.EnvironmentControl.LowPinCount.ITE.ChipModels.
        /// A specified platform Norrano.EnvironmentControl.LowPinCount.ITE.ChipModels.</param>
        /// <param name="baseAddress">The referencee of System.UInt16, a base address of LPC interface.</param>
        /// <param name="h2ramAddressBits">The referencee of System.UInt32, a block of address bits about
        /// H2RAM physical memory address.</param>
        /// <param name="version">The referencee of System.Byte, a parsing version as FAN version.</param>
        public ITH2RamSmartFanMultiCurveV0002(ChipModels chip, UInt16 baseAddress, UInt32 h2ramAddressBits, Byte version)
        {
            // The constructor returns early for an unsupported chip, leaving every property at its
            // default, so IsSupported stays false and every setter below refuses to run.
            Boolean bChipIsSupported = false;
            Boolean bVerIsSupported = false;
            Int32 mainVer = 0;
            Int32 subVer = 0;

            // IT8791E is the only chip this class accepts; any other ChipModels value ends
            // construction here.
            switch (chip)
            {
                case ChipModels.IT8791E:
                    bChipIsSupported = true;
                    break;
                default:
                    bChipIsSupported = false;
                    break;
            }

            if (!bChipIsSupported)
            {
                return;
            }
            //---------------------------
            // Init the global variables.
            //---------------------------
            this.ECAddressMap.BaseAddress = baseAddress;
            this.ChipModel = chip;
            this.Version = version;
            // IsSupported is held false until both the chip check and the firmware version check
            // pass.
            this.IsSupported = false;
            //---------------------------
            // Init H2RAM address bits
            //---------------------------
            this.H2RAMBaseAddressSet.RegisterValue.Value = h2ramAddressBits;
            //---------------------------
            // To fill Base Address
            // D3h(45)  IT879X Share Memory Space Base Address Hi
            // D4h(46)  IT879X Share Memory Space Base Address Mid  
            // Bit[23:16]-> *D4h(46) IT879X Share memory Base Address bit[31:24]
            // Bit[15:8] -> *D3h(45) IT879X Share memory Base Address bit[23:16]:
            //---------------------------
            this.H2RAMBaseAddressSet.RegisterValue.FunctionOffset = EC_SPACE_OFFSET_BASE;
            //---------------------------
            // Reset the last used memory map.
            //---------------------------
            this.H2RAMBaseAddressSet.PhysicalMemoryMap.Reset();
            //---------------------------
            // Declare number of current zones.
            //---------------------------
            this.FanControlRegisterCount = 3;
            // Three zones are both declared and present, so the loop count and the index check in
            // SetCalibrationPwm agree with the three debug duty offsets.
            this.ActualFanControlRegisterCount = 3;
            //---------------------------
            // Be the same as all of configuration register are.
            //---------------------------
            this.FanTachometerInputCount = this.ActualFanControlRegisterCount;
            this.TemperatureInputCount = 3;
            this.VoltageInputCount = 0;

            // Duty cycles are single bytes, so the top PWM value is 255.
            this.MaxPwmValue = 0xFF;
            this.IsSupported = false;
            //---------------------------
            // Check Firmware version
            //---------------------------
            this.RetrieveVersion(out mainVer, out subVer);
            this.MainVersion = mainVer;
            this.SubVersion = subVer;
            //---------------------------
            if (mainVer != 0)
            {
                return;
            }

            // This class accepts only sub version 3; a derived class runs its own check after this
            // constructor and may turn support back on.
            switch (subVer)
            {
                case 3:
                    bVerIsSupported = true;
                    break;
                default:
                    bVerIsSupported = false;
                    break;
            }
            if (!bVerIsSupported)
            {
                return;
            }
            //---------------------------
            this.IsSupported = true;
            // The offset tables are built only for a supported version, so on an unsupported one
            // m_pwmDebugDutySpaceOffsets stays null and the setters return false.
            this.InitSymbolSpaceOffsets();
            return;
        }

        /// <summary>
        /// Sets a fan control duty cycle value to calibrate a fan duty cycle value.
        /// </summary>
        /// <param name="fanControlIndex">The referencee of System.Int32, a specified fan
        /// control in order to configuraion.</param>
        /// <param name="dutyCycleValue">The referencee of System.Int32, a duty cycle value
        /// in order of a fan control. The valid value is from 0 to 255.</param>
        /// <returns>True if to configure duty cycle value with a specified fan control successful;
        /// otherwise,return false.</returns>
        public override Boolean SetCalibrationPwm(Int32 fanControlIndex, Int32 dutyCycleValue)
        {
            // The method returns false on every failed check or thrown error, and true only after
            // the byte has been written.
            Boolean bIsSuccess = false;
            Boolean bAccessSuccess = false;
            Boolean bPreviousEnableStatus;
            System.Threading.Mutex mutex = null;
            Boolean bInitiallyOwned = false;
            Boolean bCreatedNew = false;
            //---------------------------
            // Validation checking
            //---------------------------
            if (!this.IsSupported)
            {
                return bIsSuccess;
            }
            //---------------------------
            // Validation checking
            //---------------------------
            if (fanControlIndex > this.FanControlRegisterCount)
            {
                return bIsSuccess;
            }

            //---------------------------
            // Validation checking
            //---------------------------
            if (this.m_pwmDebugDutySpaceOffsets == null)
            {
                return bIsSuccess;
            }

            //---------------------------
            // Validation checking
            //---------------------------
            if (this.m_pwmDebugDutySpaceOffsets.Count == 0)
            {
                return bIsSuccess;
            }

            //---------------------------
            // Validation checking
            //---------------------------
            if (fanControlIndex >= this.m_pwmDebugDutySpaceOffsets.Count)
            {
                return bIsSuccess;
            }
            //---------------------------
            try
            {
                // A named mutex is used only when a name is configured; with no name, access is
                // not serialized with other users of the same shared memory.
                if (!String.IsNullOrEmpty(this.H2RAMBaseAddressSet.MutexName) ||
                    !String.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName))
                {
                    mutex = new System.Threading.Mutex(bInitiallyOwned, this.H2RAMBaseAddressSet.MutexName, out bCreatedNew);
                    // bInitiallyOwned is always false here, so the wait always runs and the call
                    // blocks until no other holder has the mutex.
                    if (!(bInitiallyOwned && bCreatedNew))
                    {
                        mutex.WaitOne();
                    }
                }

                // The shared memory window must be decoded before it can be mounted; an early
                // return here still passes through the finally block.
                bIsSuccess = this.EnableShareMemory(true, out bPreviousEnableStatus);
                if (!bIsSuccess)
                {
                    return bIsSuccess;
                }
                // The mount result is kept apart from bIsSuccess so that the finally block
                // unmounts only what was actually mounted.
                bAccessSuccess = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (!bAccessSuccess)
                {
                    bIsSuccess = false;
                    return bIsSuccess;
                }
                //---------------------------
                // Converts a type of value
                //---------------------------
                Byte dutyCycleByte = Convert.ToByte(dutyCycleValue);

                if (dutyCycleByte > 0xFF)
                {
                    dutyCycleByte = 0xFF;
                }
                //---------------------------
                // Inits a buffer
                // Checks status
                //---------------------------
                Int32 spaceOffset = this.m_pwmDebugDutySpaceOffsets[fanControlIndex];

                // For example, fan index 1 writes the duty byte to offset 15 (0x0F).
                this.WriteByteEx(spaceOffset, dutyCycleByte);
                //---------------------------
                bIsSuccess = true;
            }
            catch
            {
                bIsSuccess = false;
            }
            finally
            {
                //------------------------------
                // Free H2RAM function
                //------------------------------
                if (bAccessSuccess)
                {
                    this.UnmountShareMemory();
                }
                // The disable call runs even when enabling failed, so the window is never left
                // decoded.
                this.EnableShareMemory(false);

                if (mutex != null)
                {
                    // ReleaseMutex is called only when the mutex was created, and that path always
                    // waited for it first, so this thread owns it.
                    mutex.ReleaseMutex();
                    mutex.Close();
                    mutex = null;
                }
                //---------------------------
                // Enable to use EC RAM as original way.
                //---------------------------
                this.EnableSoftwareOpertation(true);
            }
            return bIsSuccess;
        }
        /// <summary>
        /// Sets all of fan control duty cycle value to name a specified duty cycle value.
        /// </summary>
        /// <param name="dutyCycleValue">The referencee of System.Int32, a duty cycle value
        /// in order of a fan control. The valid value is from 0 to 255.</param>
        /// <returns>True if to configure duty cycle value with a specified fan control successful;
        /// otherwise,return false.</returns>
        public override Boolean SetCalibrationPwm(Int32 dutyCycleValue)
        {
            Boolean bIsSuccess = false;
            //---------------------------
            // Validation checking
            //---------------------------
            if (!this.IsSupported)
            {
                return bIsSuccess;
            }

            // The result starts as true and goes false if any single fan fails, but the remaining
            // fans are still tried.
            bIsSuccess = true;
            //---------------------------
            for (Int32 fanControlIndex = 0; fanControlIndex < this.FanControlRegisterCount; fanControlIndex++)
            {
                //---------------------------
                if (!this.SetCalibrationPwm(fanControlIndex, dutyCycleValue))
                {
                    if (bIsSuccess)
                    {
                        bIsSuccess = false;
                    }
                }
            }

            return bIsSuccess;
        }
        /// <summary>
        /// Sets a fan control duty cycle value as null state to configure a fan witout specified.
        /// </summary>
        /// <param name="fanControlIndex">The referencee of System.Int32, a specified fan
        /// control in order to configuraion.</param>
        /// <returns>True if to reset duty cycle value with a specified fan control successful;
        /// otherwise,return false.</returns>
        public override Boolean ResetCalibrationPwm(Int32 fanControlIndex)
        {
            // A duty value of 0 is the reset value; it uses the same checks and the same write
            // path as setting a duty.
            return this.SetCalibrationPwm(fanControlIndex, 0);
        }
        /// <summary>
        /// Sets all of fan control duty cycle value to null state to configure a fan witout specified.
        /// </summary>
        /// <returns>True if to reset duty cycle value with a specified fan control successful;
        /// otherwise,return false.</returns>
        public override Boolean ResetCalibrationPwm()
        {
            Boolean bIsSuccess = false;

            //---------------------------
            // Validation checking
            //---------------------------
            if (!this.IsSupported)
            {
                return bIsSuccess;
            }

            bIsSuccess = true;
            //---------------------------
            for (Int32 fanControlIndex = 0; fanControlIndex < this.FanControlRegisterCount; fanControlIndex++)
            {
                //---------------------------
                if (!this.ResetCalibrationPwm(fanControlIndex))
                {
                    if (bIsSuccess)
                    {
                        bIsSuccess = false;
                    }
                }
            }
            return bIsSuccess;
        }
        /// <summary>
        /// Inits buffers about the space offset address of shared memory.
        /// </summary>
        protected override void InitSymbolSpaceOffsets()
        {
            // This holds each zone's base address in turn; 0 ends the loop below.
            Int32 magicAddressTemp = 0;

            //---------------------------
            // New Instance of temperture space offsets
            //---------------------------
            if (this.m_temperatures == null)
            {
                this.m_temperatures = new List<float>();
            }
            //---------------------------
            if (this.m_temperatures.Count > 0)
            {
                this.m_temperatures.Clear();
            }
            //---------------------------
            // New Instance of PWM ro dutycycle space offsets
            //---------------------------
            if (this.m_pwmDutyValues == null)
            {
                this.m_pwmDutyValues = new List<int>();
            }

            if (this.m_pwmDutyValues.Count > 0)
            {
                this.m_pwmDutyValues.Clear();
            }
            //---------------------------
            // Space offset address of temperature in order to understand each zone temperature.
            //---------------------------
            this.m_temperatureSpaceOffsets = new List<int>();
            //---------------------------
            // New Instance of H2RAM temperature space offset
            //---------------------------

            this.m_temperatureSpaceOffsets.Add(0x02);
            this.m_temperatureSpaceOffsets.Add(0x03);
            this.m_temperatureSpaceOffsets.Add(0x04);
            this.m_temperatureSpaceOffsets.Add(0x05);
            this.m_temperatureSpaceOffsets.Add(0x06);
            this.m_temperatureSpaceOffsets.Add(0x07);
            this.m_temperatureSpaceOffsets.Add(0x08);
            this.m_temperatureSpaceOffsets.Add(0x09);
            this.m_temperatureSpaceOffsets.Add(0x0A);

            //---------------------------
            // Space offset address of temperature in order to simulate BIOS SmartFan.
            //---------------------------
            if (this.m_emulationTemperatureSpaceOffsets == null)
            {
                this.m_emulationTemperatureSpaceOffsets = new List<int>();
            }
            //---------------------------
            if (this.m_emulationTemperatureSpaceOffsets.Count > 0)
            {
                this.m_emulationTemperatureSpaceOffsets.Clear();
            }
            //---------------------------
            // New Instance of H2RAM emulation temperature space offset
            //---------------------------
            this.m_emulationTemperatureSpaceOffsets.Add(0x0B);
            this.m_emulationTemperatureSpaceOffsets.Add(0x0C);
            this.m_emulationTemperatureSpaceOffsets.Add(0x0D);

            //---------------------------
            // Space offset address of PWM/duty cycle value in order to understand one zone.
            //---------------------------
            if (this.m_pwmDebugDutySpaceOffsets == null)
            {
                this.m_pwmDebugDutySpaceOffsets = new List<int>();
            }
            //---------------------------
            if (this.m_pwmDebugDutySpaceOffsets.Count > 0)
            {
                this.m_pwmDebugDutySpaceOffsets.Clear();
            }
            //---------------------------
            // Space offset address of PWM/duty cycle value in order to understand one zone.
            //---------------------------
            this.m_pwmDebugDutySpaceOffsets.Add(ITH2RamSmartFanMultiCurveV0002.EC_SPACE_OFFSET_DEBUG_DUTY1);
            this.m_pwmDebugDutySpaceOffsets.Add(ITH2RamSmartFanMultiCurveV0002.EC_SPACE_OFFSET_DEBUG_DUTY2);
            this.m_pwmDebugDutySpaceOffsets.Add(ITH2RamSmartFanMultiCurveV0002.EC_SPACE_OFFSET_DEBUG_DUTY3);

            //---------------------------
            // Space offset address of shared memory to set fan control mode.
            // It's a sorted instance.
            //---------------------------
            if (this.m_fanControlSpaceOffsets == null)
            {
                this.m_fanControlSpaceOffsets = new List<ITH2RamSmartGuardianFanConfigOffset>();
            }
            //---------------------------
            if (this.m_fanControlSpaceOffsets.Count > 0)
            {
                this.m_fanControlSpaceOffsets.Clear();
            }
            //---------------------------
            for (Int32 fanControlIndex = 0; fanControlIndex < 3; fanControlIndex++)
            {
                switch (fanControlIndex)
                {
                    case (0):
                        magicAddressTemp = 0x50;
                        break;
                    case (1):
                        magicAddressTemp = 0x60;
                        break;
                    case (2):
                        magicAddressTemp = 0x70;
                        break;
                    default:
                        magicAddressTemp = 0;
                        break;
                }

                if (magicAddressTemp == 0)
                {
                    break;
                }
                //---------------------------
                ITH2RamSmartGuardianFanConfigOffset fanConfigOffset = new ITH2RamSmartGuardianFanConfigOffset();
                //---------------------------
                fanConfigOffset.TemperatureInputSelection = magicAddressTemp;
                fanConfigOffset.TemperatureLimitValueOfFanOff = magicAddressTemp + 1;
                fanConfigOffset.TemperatureLimitValueOfFanStart = magicAddressTemp + 2;
                fanConfigOffset.TemperatureLimitValueOfFanFullSpeed = magicAddressTemp + 3;
                fanConfigOffset.StartPWM = magicAddressTemp + 4;
                fanConfigOffset.Slope = magicAddressTemp + 5;

                // The three extra curve points are stored as pairs (start temperature, slope) at
                // base+6/7, base+8/9 and base+10/11; for zone 2 the last pair is 0x7A and 0x7B.
                fanConfigOffset.ExtraVectors.Add(new ITH2RamFanExtraVectorOffset { TemperatureLimitValueOfFanStart = magicAddressTemp + 6, Slop = magicAddressTemp + 7 });
                fanConfigOffset.ExtraVectors.Add(new ITH2RamFanExtraVectorOffset { TemperatureLimitValueOfFanStart = magicAddressTemp + 8, Slop = magicAddressTemp + 9 });
                fanConfigOffset.ExtraVectors.Add(new ITH2RamFanExtraVectorOffset { TemperatureLimitValueOfFanStart = magicAddressTemp + 10, Slop = magicAddressTemp + 11 });

                this.m_fanControlSpaceOffsets.Add(fanConfigOffset);
            }
            return;
        }
    }
}
