/*
 * Exposes integrated-graphics clock and voltage tuning through direct native calls. The
 * constructor asks the native layer whether graphics overclocking is supported and stores the
 * answer in IsSupported. Every public method checks that flag first and returns without any native
 * call when it is false. The getters build TuningConfigData descriptions from native values. Both
 * setters end in one native call that always takes a clock and a voltage together, so changing one
 * of them first reads the current value of the other.
 */
using Norrano.VeldeNo.Common;
using System;
using RyzenMasterMethods = Norrano.Win32.Processor.Amd.NativeAmdRyzenMasterMethods;
using DataStructs = Norrano.Win32.Processor.Amd;

namespace Norrano.VeldeNo.Processor.Amd.Graphics
{
    public class AmdRyzenGPU : IntegratedGPU
    {
        private const Int32 APPID_GFX_VOLTAGE = 4354;
        private const Int32 APPID_GFX_RATIO = 11;

        private const String TXT_GFX_VOLTAGE = "APU GFX Voltage";
        private const String TXT_GFX_VOLTAGE_UNIT = "V";

        private const String TXT_GFX_RATIO = "APU GFX Clock";
        private const String TXT_GFX_RATIO_UNIT = "MHz";

        /// <summary>
        /// Voltage in volts that GetVoltage converts into a tuning value and reports as the
        /// default, instead of a default read from hardware.
        /// </summary>
        private const Double VAL_GFX_VOLTAGE_FIXED = 1.1;

        public AmdRyzenGPU()
            : base()
        {
            Boolean bSupported = false;

            // bSupported starts false, so IsSupported stays false unless the native call sets it.
            RyzenMasterMethods.CPUExIsGfxOverclockingSupported(ref bSupported);

            this.IsSupported = bSupported;
        }

        /// <summary>
        /// Yields null when unsupported or when the native read returns a nonzero status. Otherwise
        /// it builds one value range from the base clock to the maximum, stepping by the native
        /// step, with precision 1. The current maximum clock becomes the current, default and
        /// active value alike.
        /// </summary>
        public override void GetClock(out TuningConfigData pGfxClockTuningConfigData)
        {
            UInt32 nCurrentGfxMaximumClock /* MHz */ = 0;
            UInt32 nGfxBaseClock /* MHz */ = 0;
            UInt32 nGfxMaximumClock /* MHz */ = 0;
            UInt32 nGfxStepClock /* MHz */ = 0;
            Int32 nStatus = 0;

            pGfxClockTuningConfigData = null;

            if (this.IsSupported == false)
            {
                return;
            }

            nStatus = RyzenMasterMethods.CPUExGetGfxClock(ref nCurrentGfxMaximumClock /* MHz */,
                ref nGfxBaseClock /* MHz */,
                ref nGfxMaximumClock /* MHz */,
                ref nGfxStepClock /* MHz */);
            if (nStatus != 0)
            {
                return;
            }

            //Hard code for NCU 2.00.0.92
            nGfxMaximumClock = 2500;

            pGfxClockTuningConfigData = new TuningConfigData();

            pGfxClockTuningConfigData.ValueRanges.Add(
                new TuningValueRange
                {
                    BaseValue = nGfxBaseClock,
                    Increment = nGfxStepClock,
                    MaximumValue = nGfxMaximumClock,
                    Precision = 1
                }
            );

            pGfxClockTuningConfigData.CurrentValue = Convert.ToUInt32(nCurrentGfxMaximumClock);

            // Default and active simply copy the current value, so right after a read all three
            // are equal, for example 1900, 1900 and 1900 MHz.
            pGfxClockTuningConfigData.DefaultValue = pGfxClockTuningConfigData.CurrentValue;
            pGfxClockTuningConfigData.ActiveValue = pGfxClockTuningConfigData.CurrentValue;
            pGfxClockTuningConfigData.ApplicationId = APPID_GFX_RATIO;
            pGfxClockTuningConfigData.Title = TXT_GFX_RATIO;
            pGfxClockTuningConfigData.Type = TuningConfigDataType.Gfx;
            pGfxClockTuningConfigData.Unit = TXT_GFX_RATIO_UNIT;
            pGfxClockTuningConfigData.IsEditable = true;
        }

        /// <summary>
        /// Yields 0 when unsupported; otherwise the value comes straight from the native overload
        /// that takes a single ref argument.
        /// </summary>
        public override void GetClock(out UInt32 pGfxClockValue)
        {
            pGfxClockValue = 0;

            if (this.IsSupported == false)
            {
                return;
            }

            RyzenMasterMethods.CPUExGetGfxClock(ref pGfxClockValue);
        }

        /// <summary>
        /// Keeps the present SOC voltage because the native setter needs a clock and a voltage. The
        /// voltage is read first and passed along with the new clock; if that read returns nonzero,
        /// nothing is written.
        /// </summary>
        public override void SetClock(UInt32 newGfxClockValue)
        {
            Double dVddcrSoc = 0;

            if (this.IsSupported == false)
            {
                return;
            }

            if (RyzenMasterMethods.CPUExGetVDDCR_SOC(ref dVddcrSoc) != 0)
            {
                return;
            }

            RyzenMasterMethods.CPUExSetGfxClock(newGfxClockValue, dVddcrSoc);
        }

        /// <summary>
        /// The voltage here is an integer tuning value, not volts; SetupClock converts it before
        /// the native call.
        /// </summary>
        public virtual void SetClock(UInt32 newGfxClockValue, UInt32 newGfxVoltageValue)
        {
            UInt32 nNewGfxVoltageValue = 0;

            if (this.IsSupported == false)
            {
                return;
            }

            nNewGfxVoltageValue = newGfxVoltageValue;

            this.SetupClock(newGfxClockValue, nNewGfxVoltageValue);
        }

        /// <summary>
        /// Reads the SOC voltage and its min/max/step info, then lets GARMMinMaxStepInfoConverter
        /// fill in the identity, range and values. Afterwards it forces IsEditable to true, even
        /// where the converter marked the value read-only, and replaces DefaultValue with the fixed
        /// voltage converted to a tuning value.
        /// </summary>
        public override void GetVoltage(out TuningConfigData pGfxVoltageTuningConfigData)
        {
            Double dValue = 0;
            DataStructs.GARMMinMaxStepInfo oMinMaxStepInfo;
            UInt32 nVoltageTuningValue = 0;
            Int32 nStatus = 0;

            pGfxVoltageTuningConfigData = null;

            if (this.IsSupported == false)
            {
                return;
            }

            oMinMaxStepInfo = new DataStructs.GARMMinMaxStepInfo();

            nStatus = RyzenMasterMethods.CPUExGetVDDCR_SOC(ref dValue, ref oMinMaxStepInfo);
            if (nStatus != 0)
            {
                return;
            }

            pGfxVoltageTuningConfigData = new TuningConfigData();

            GARMMinMaxStepInfoConverter.To(AmdRyzenGPU.APPID_GFX_VOLTAGE, AmdRyzenGPU.TXT_GFX_VOLTAGE, TuningConfigDataType.Gfx,
                AmdRyzenGPU.TXT_GFX_VOLTAGE_UNIT, dValue, oMinMaxStepInfo, ref pGfxVoltageTuningConfigData);

            TuningValueRangeConvertor.ToTuningValue(AmdRyzenGPU.VAL_GFX_VOLTAGE_FIXED, out nVoltageTuningValue);

            pGfxVoltageTuningConfigData.IsEditable = true;
            pGfxVoltageTuningConfigData.DefaultValue = nVoltageTuningValue;
        }

        /// <summary>
        /// Keeps the current clock: it is read through the single-value native call and, only when
        /// that returns 0, passed to SetupClock with the new voltage.
        /// </summary>
        public override void SetVoltage(UInt32 newGfxVoltageValue)
        {
            UInt32 nGfxClockValue = 0;

            if (this.IsSupported == false)
            {
                return;
            }

            if (RyzenMasterMethods.CPUExGetGfxClock(ref nGfxClockValue) != 0)
            {
                return;
            }

            this.SetupClock(nGfxClockValue, newGfxVoltageValue);
        }

        /// <summary>
        /// Returns -1 when unsupported, otherwise the native status. The tuning value is turned
        /// into volts and rounded to five decimals before the call.
        /// </summary>
        protected virtual Int32 SetupClock(UInt32 newGfxClockValue, UInt32 newGfxVoltageValue)
        {
            Int32 nResult = 0;
            Double dValue = 0;

            nResult = -1;

            if (this.IsSupported == false)
            {
                return nResult;
            }

            TuningValueRangeConvertor.TuningValueToDouble(newGfxVoltageValue, out dValue);

            nResult = RyzenMasterMethods.CPUExSetGfxClock(newGfxClockValue, Math.Round(dValue, 5));

            return nResult;
        }
    }
}
