/*
 * Converts between fan RPM and coolant flow in litres or US gallons per minute, using a linear
 * flow factor read from preferences. The gallon methods go through the litre methods, so a flow
 * factor of zero or less makes every conversion return 0.
 */
using Norrano.EnvironmentControl.Common.CoolingDevice.Liquid.Preferences;

namespace Norrano.SIV.Profile.CoolingDevice.Liquid.FlowIndicator
{
    public class FlowIndicatorConverter
    {

        /// <summary>
        /// The two unit constants are not exact reciprocals: 0.264 × 3.7854 ≈ 0.9993, so a GPM to
        /// RPM to GPM round trip returns about 0.07% less.
        /// </summary>
        private const double VAL_1_LPM_TO_GPM_CONVERSION_BASE = 0.264;
        private const double VAL_1_GPM_TO_LPM_CONVERSION_BASE = 3.7854;

        public FlowIndicatorConverter()
        {
            double flowFactor = 0;

            // The value that ReadFlowFactor writes through its out parameter replaces the 0.0118
            // set here.
            FlowFactor = 0.0118;

            FlowIndicatorPreferences flowIndicatorPreferences = new FlowIndicatorPreferences();

            flowIndicatorPreferences.ReadFlowFactor(out flowFactor);

            FlowFactor = flowFactor;
        }

        public double FlowFactor { get; set; }

        public double RPMToLPM(double targetFanSpeed)
        {
            double literPerMinute = 0;

            if (targetFanSpeed == 0)
            {
                return literPerMinute;
            }

            if (FlowFactor <= 0)
            {
                return literPerMinute;
            }

            // For example, with a factor of 0.0118, 2000 RPM gives 23.6 L/min.
            literPerMinute = targetFanSpeed * FlowFactor;

            return literPerMinute;
        }

        public double RPMToGPM(double targetFanSpeed)
        {
            double literPerMinute = 0;
            double gallonPerMinute = 0;

            literPerMinute = RPMToLPM(targetFanSpeed);

            // Only a positive litre rate is converted, so a negative RPM gives 0 GPM, while
            // RPMToLPM would return a negative litre rate.
            if (literPerMinute > 0)
            {
                gallonPerMinute = literPerMinute * VAL_1_LPM_TO_GPM_CONVERSION_BASE;
            }

            return gallonPerMinute;
        }

        public double LPMToRPM(double targetLiterPerMinute)
        {
            double fanRPM = 0;

            if (targetLiterPerMinute == 0)
            {
                return fanRPM;
            }

            if (FlowFactor <= 0)
            {
                return fanRPM;
            }

            fanRPM = targetLiterPerMinute / FlowFactor;

            return fanRPM;
        }

        public double GPMToRPM(double targetGallonPerMinute)
        {
            double fanRPM = 0;
            double literPerMinute = 0;

            if (targetGallonPerMinute == 0)
            {
                return fanRPM;
            }

            if (FlowFactor <= 0)
            {
                return fanRPM;
            }

            // For example, 1 GPM becomes 3.7854 L/min, which with a factor of 0.0118 is about
            // 320.8 RPM.
            literPerMinute = targetGallonPerMinute * VAL_1_GPM_TO_LPM_CONVERSION_BASE;

            fanRPM = LPMToRPM(literPerMinute);

            return fanRPM;
        }
    }
}
