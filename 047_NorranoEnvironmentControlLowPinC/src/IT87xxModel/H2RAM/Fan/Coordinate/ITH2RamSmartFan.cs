using System;
using System.Collections.Generic;
using System.Threading;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.LowPinCount.ITE.Converters;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.Coordinate
{
    /// <summary>
    /// The single-curve H2RAM smart fan of the secondary (0x4E/0x4F) chip. Its callers are
    /// IT8XXXFinder, IT8XXXFinderEx and IT87XXFinder: the finders build it from the chip model,
    /// the environment controller's base address, the H2RAM base address register value and the
    /// version; they switch its automatic control on and off
    /// and read the firmware version. The smart-fan block sits at function offset 0x0900 of the
    /// H2RAM window with its feature-control byte at 0x47, as in its multi-curve successor; the
    /// firmware version is the EC1 version of the 0x0A00 block (ITH2RamFirmwareVersion).
    /// The fan regulators of 045 (FanRegulator, FanGenericRegulator, FanReverseArrangementRegulator)
    /// read and write its curves, fixed duties, calibration duty, tachometers and temperatures over
    /// the multi-curve layout of the same block: temperatures TMPIN1-3 at 0x02-0x04, 16-bit fan
    /// speeds FAN1-3 at 0x16/0x18/0x1A, the calibration duty at 0x20 (0 = off), duties at
    /// 0x21-0x23, and one 16-byte control body per fan at 0x50/0x60/0x70: +0 temperature input
    /// (low nibble) and delta temperature (high nibble), +1 off, +2 start and +3 full-speed
    /// temperature limits, +4 start PWM, +5 slope register, then three further segments (start
    /// temperature, slope register) at +6/+7, +8/+9, +0x0A/+0x0B (a start of 0: segment unused).
    /// </summary>
    public class ITH2RamSmartFan : ITH2RamBase
    {
        protected const int EC_SPACE_OFFSET_BASE = 0x0900;
        protected const int EC_SPACE_OFFSET_SMARTFAN_FEATURE_CONTROL = 0x47;
        private const int MAX_EC_SPACE_BUFFER_SIZE = 0xFF;
        private const int EC_SPACE_OFFSET_CALIBRATION_DUTY = 0x20;
        private const int EC_SPACE_FAN_CONTROL_BODY_SIZE = 0x10;
        private static readonly int[] EC_SPACE_OFFSET_TEMPERATURES = { 0x02, 0x03, 0x04 };
        private static readonly int[] EC_SPACE_OFFSET_FAN_SPEEDS = { 0x16, 0x18, 0x1A };
        private static readonly int[] EC_SPACE_OFFSET_FAN_CONTROL_BODIES = { 0x50, 0x60, 0x70 };
        private const int EXTRA_SEGMENT_COUNT = 3;

        private List<float> m_temperatures = new List<float>();
        private List<float> m_fanSpeeds = new List<float>();

        public ITH2RamSmartFan(ChipModels chip, UInt16 baseAddress, uint h2ramAddressBits, byte version)
        {
            this.ChipModel = chip;
            this.Version = version;
            this.ECAddressMap.BaseAddress = baseAddress;
            this.IsSupported = false;
            this.FanControlRegisterCount = EC_SPACE_OFFSET_FAN_CONTROL_BODIES.Length;
            this.FanTachometerCount = EC_SPACE_OFFSET_FAN_SPEEDS.Length;

            this.H2RAMBaseAddressSet.RegisterValue.Value = h2ramAddressBits;
            this.H2RAMBaseAddressSet.RegisterValue.FunctionOffset = EC_SPACE_OFFSET_BASE;
            this.H2RAMBaseAddressSet.PhysicalMemoryMap.Reset();

            try
            {
                ITH2RamFirmwareVersion firmwareVersion = new ITH2RamFirmwareVersion(chip, h2ramAddressBits, version);
                this.FirmwareMainVersion = firmwareVersion.MainVersion;
                this.FirmwareSubVersion = firmwareVersion.SubVersion;
                this.IsSupported = firmwareVersion.IsSupported;
            }
            catch (NotSupportedException)
            {
                this.IsSupported = false;
            }
        }

        public int FirmwareMainVersion { get; protected set; }
        public int FirmwareSubVersion { get; protected set; }
        public int FanControlRegisterCount { get; protected set; }
        public int FanTachometerCount { get; protected set; }

        /// <summary>Switches the firmware's automatic fan control on (1) or off (0).</summary>
        public void Enable(bool bEnable)
        {
            byte value = 0;
            this.AccessFeatureControl(true, (byte)(bEnable ? 1 : 0), out value);
        }

        /// <summary>True only when the feature-control byte reads exactly 1.</summary>
        public bool IsEnable()
        {
            byte value = 0;
            return this.AccessFeatureControl(false, 0, out value) && (value == 1);
        }

        /// <summary>
        /// The fan's curve as slopeCount segments: the first is the control body's curve, each
        /// further one starts at its segment's start temperature with the PWM the segment before it
        /// reaches there (an unused segment continues flat from the full-speed limit).
        /// </summary>
        public void GetFanSmartGuardianConfig(int fanControlIndex, int slopeCount, ref SmartGuardianFanConfigCollection pSmartGuardianFanConfigs)
        {
            if (pSmartGuardianFanConfigs == null)
            {
                return;
            }

            if (pSmartGuardianFanConfigs.Count > 0)
            {
                pSmartGuardianFanConfigs.Clear();
            }

            SmartGuardianFanConfigCollection configs = pSmartGuardianFanConfigs;
            this.AccessFanControlBody(fanControlIndex, (body) =>
            {
                bool valid = false;
                SmartGuardianFanConfig first = new SmartGuardianFanConfig();
                byte selection = this.ReadByteEx(body, out valid);
                first.DeltaTemperature = (byte)((selection >> 4) & 0x0F);
                first.TemperatureLimitValueOfFanOff = this.ReadByteEx(body + 0x01, out valid);
                first.TemperatureLimitValueOfFanStart = this.ReadByteEx(body + 0x02, out valid);
                first.TemperatureLimitValueOfFanFullSpeed = this.ReadByteEx(body + 0x03, out valid);
                first.StartPWM = this.ReadByteEx(body + 0x04, out valid);
                first.Slope = ITEConverter.SlopePwm2Slope(this.ReadByteEx(body + 0x05, out valid));
                configs.Add(first);

                SmartGuardianFanConfig previous = first;
                for (int segment = 0; segment < EXTRA_SEGMENT_COUNT && configs.Count < slopeCount; segment++)
                {
                    byte start = this.ReadByteEx(body + 0x06 + (segment * 2), out valid);
                    byte slopeRegister = this.ReadByteEx(body + 0x07 + (segment * 2), out valid);
                    SmartGuardianFanConfig next = new SmartGuardianFanConfig();
                    next.DeltaTemperature = first.DeltaTemperature;
                    next.TemperatureLimitValueOfFanOff = first.TemperatureLimitValueOfFanOff;
                    next.TemperatureLimitValueOfFanStart = (start == 0) ? previous.TemperatureLimitValueOfFanFullSpeed : start;
                    next.TemperatureLimitValueOfFanFullSpeed = first.TemperatureLimitValueOfFanFullSpeed;
                    next.StartPWM = ToPwm(previous.StartPWM + (previous.Slope * (next.TemperatureLimitValueOfFanStart - previous.TemperatureLimitValueOfFanStart)));
                    next.Slope = (start == 0) ? 0 : ITEConverter.SlopePwm2Slope(slopeRegister);
                    if (next.TemperatureLimitValueOfFanFullSpeed < next.TemperatureLimitValueOfFanStart)
                    {
                        next.TemperatureLimitValueOfFanFullSpeed = next.TemperatureLimitValueOfFanStart;
                    }
                    configs.Add(next);
                    previous = next;
                }
                return true;
            });
        }

        /// <summary>
        /// Writes the first segment into the control body's curve and the next ones into its
        /// further segments (start temperature and slope); segments not given are switched off.
        /// </summary>
        public void SetFanSmartGuardianConfig(int fanControlIndex, ref SmartGuardianFanConfigCollection smartGuardianFanConfigs)
        {
            if (smartGuardianFanConfigs == null || smartGuardianFanConfigs.Count == 0)
            {
                return;
            }

            SmartGuardianFanConfigCollection configs = smartGuardianFanConfigs;
            this.AccessFanControlBody(fanControlIndex, (body) =>
            {
                bool valid = false;
                SmartGuardianFanConfig first = configs[0];
                byte selection = this.ReadByteEx(body, out valid);
                this.WriteByteEx(body, (byte)(((first.DeltaTemperature & 0x0F) << 4) | (selection & 0x0F)));
                this.WriteByteEx(body + 0x01, first.TemperatureLimitValueOfFanOff);
                this.WriteByteEx(body + 0x02, first.TemperatureLimitValueOfFanStart);
                this.WriteByteEx(body + 0x03, first.TemperatureLimitValueOfFanFullSpeed);
                this.WriteByteEx(body + 0x04, first.StartPWM);
                this.WriteByteEx(body + 0x05, ITEConverter.Slope2SlopePwm(first.Slope, false));
                for (int segment = 0; segment < EXTRA_SEGMENT_COUNT; segment++)
                {
                    SmartGuardianFanConfig next = (segment + 1 < configs.Count) ? configs[segment + 1] : null;
                    this.WriteByteEx(body + 0x06 + (segment * 2), (next == null) ? (byte)0 : next.TemperatureLimitValueOfFanStart);
                    this.WriteByteEx(body + 0x07 + (segment * 2), (next == null) ? (byte)0 : ITEConverter.Slope2SlopePwm(next.Slope, false));
                }
                return true;
            });
        }

        /// <summary>
        /// A fixed duty: the curve starts at the given PWM from 0 degrees and stays flat.
        /// </summary>
        public void SetFanSmartGuardianConfig(int fanControlIndex, int startPwm)
        {
            this.AccessFanControlBody(fanControlIndex, (body) =>
            {
                this.WriteByteEx(body + 0x01, 0);
                this.WriteByteEx(body + 0x02, 0);
                this.WriteByteEx(body + 0x04, ToPwm(startPwm));
                this.WriteByteEx(body + 0x05, 0);
                for (int segment = 0; segment < EXTRA_SEGMENT_COUNT; segment++)
                {
                    this.WriteByteEx(body + 0x06 + (segment * 2), 0);
                    this.WriteByteEx(body + 0x07 + (segment * 2), 0);
                }
                return true;
            });
        }

        /// <summary>Every fan runs at the given duty until ResetCalibrationPwm (a duty of 0 is written as 1).</summary>
        public void SetCalibrationPwm(int dutyCycleValue)
        {
            byte value = ToPwm(dutyCycleValue);
            this.AccessShareMemory(() => this.WriteByteEx(EC_SPACE_OFFSET_CALIBRATION_DUTY, (value == 0) ? (byte)1 : value));
        }

        public void ResetCalibrationPwm()
        {
            this.AccessShareMemory(() => this.WriteByteEx(EC_SPACE_OFFSET_CALIBRATION_DUTY, 0));
        }

        /// <summary>Reads the temperatures and fan speeds that the Get...HardwareMonitorDatas methods hand out.</summary>
        public void Update()
        {
            List<float> temperatures = new List<float>();
            List<float> fanSpeeds = new List<float>();

            if (!this.AccessShareMemory(() =>
            {
                bool valid = false;
                foreach (int offset in EC_SPACE_OFFSET_TEMPERATURES)
                {
                    byte value = this.ReadByteEx(offset, out valid);
                    temperatures.Add(valid ? value : 0);
                }
                foreach (int offset in EC_SPACE_OFFSET_FAN_SPEEDS)
                {
                    ushort value = this.ReadUInt16Ex(offset, out valid);
                    fanSpeeds.Add(valid ? value : 0);
                }
                return true;
            }))
            {
                return;
            }

            m_temperatures = temperatures;
            m_fanSpeeds = fanSpeeds;
        }

        public void GetFanHardwareMonitorDatas(ref List<float> pHardwareMonitorDatas)
        {
            CopyTo(m_fanSpeeds, ref pHardwareMonitorDatas);
        }

        public void GetTemperatureHardwareMonitorDatas(ref List<float> pHardwareMonitorDatas)
        {
            CopyTo(m_temperatures, ref pHardwareMonitorDatas);
        }

        /// <summary>
        /// The input in the low nibble of the control body's first byte: 0-2 are the block's
        /// TMPIN1-3 (TemperatureSensor1Input-3Input); anything else is Unknown.
        /// </summary>
        public void GetTemperatureInputSelection(int fanControlIndex, ref FanTemperatureInput pTemperatureInputSelection)
        {
            FanTemperatureInput selection = FanTemperatureInput.Unknown;
            this.AccessFanControlBody(fanControlIndex, (body) =>
            {
                bool valid = false;
                int input = this.ReadByteEx(body, out valid) & 0x0F;
                if (valid && input < EC_SPACE_OFFSET_TEMPERATURES.Length)
                {
                    selection = FanTemperatureInput.TemperatureSensor1Input + input;
                }
                return valid;
            });
            pTemperatureInputSelection = selection;
        }

        private static byte ToPwm(float value)
        {
            if (value < 0)
            {
                return 0;
            }
            return (value > 0xFF) ? (byte)0xFF : (byte)Math.Round(value);
        }

        private static void CopyTo(List<float> source, ref List<float> pDestination)
        {
            if (pDestination == null || source.Count == 0)
            {
                return;
            }
            pDestination.Clear();
            pDestination.AddRange(source);
        }

        private bool AccessFanControlBody(int fanControlIndex, Func<int, bool> action)
        {
            if (fanControlIndex < 0 || fanControlIndex >= EC_SPACE_OFFSET_FAN_CONTROL_BODIES.Length)
            {
                return false;
            }
            int body = EC_SPACE_OFFSET_FAN_CONTROL_BODIES[fanControlIndex];
            return this.AccessShareMemory(() => action(body));
        }

        /// <summary>
        /// Runs the action with the window mapped, under the window's mutex (as AccessFeatureControl).
        /// </summary>
        private bool AccessShareMemory(Func<bool> action)
        {
            bool isMounted = false;
            bool isEnabled = false;
            bool result = false;
            bool isCreatedNewMutex = false;
            Mutex mutex = null;

            if (!this.IsSupported)
            {
                return result;
            }

            try
            {
                if (!String.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName))
                {
                    mutex = new Mutex(false, this.H2RAMBaseAddressSet.MutexName, out isCreatedNewMutex);
                    mutex.WaitOne();
                }

                if (!this.EnableShareMemory(true, out isEnabled))
                {
                    return result;
                }

                isMounted = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (!isMounted)
                {
                    return result;
                }

                result = action();
            }
            catch
            {
                result = false;
            }
            finally
            {
                if (isMounted)
                {
                    this.UnmountShareMemory();
                }

                this.EnableShareMemory(false);

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                }
            }

            return result;
        }

        private bool AccessFeatureControl(bool bWrite, byte newValue, out byte pValue)
        {
            bool isMounted = false;
            bool isEnabled = false;
            bool result = false;
            bool isCreatedNewMutex = false;
            Mutex mutex = null;

            pValue = 0;

            if (!this.IsSupported)
            {
                return result;
            }

            try
            {
                if (!String.IsNullOrWhiteSpace(this.H2RAMBaseAddressSet.MutexName))
                {
                    mutex = new Mutex(false, this.H2RAMBaseAddressSet.MutexName, out isCreatedNewMutex);
                    mutex.WaitOne();
                }

                if (!this.EnableShareMemory(true, out isEnabled))
                {
                    return result;
                }

                isMounted = this.MountShareMemory(MAX_EC_SPACE_BUFFER_SIZE);
                if (!isMounted)
                {
                    return result;
                }

                if (bWrite)
                {
                    result = this.WriteByteEx(EC_SPACE_OFFSET_SMARTFAN_FEATURE_CONTROL, newValue);
                }

                pValue = this.ReadByteEx(EC_SPACE_OFFSET_SMARTFAN_FEATURE_CONTROL, out result);
            }
            catch
            {
                result = false;
            }
            finally
            {
                if (isMounted)
                {
                    this.UnmountShareMemory();
                }

                this.EnableShareMemory(false);

                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                }
            }

            return result;
        }
    }
}
