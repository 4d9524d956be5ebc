using System;
using System.Globalization;

namespace Norrano.Globalization.Flow
{
    //START class FlowUnitConverter
    /// <summary>
    /// FlowUnitConverter.cs - This class is to support volumetric flow rate unit converter
    /// </summary>
    public static class FlowUnitConverter
    {
        //START : CONSTANT VARIABLES
        private const double    VAL_1_LPM_TO_GPM_CONVERSION_BASE = 0.264;
        /// <summary>
        /// The two factors are not exact inverses: 3.7854 × 0.264 is about 0.9993, so converting
        /// LPM to GPM and back loses about 0.07 %.
        /// </summary>
        private const double    VAL_1_GPM_TO_LPM_CONVERSION_BASE = 3.7854;
        //END : CONSTANT VARIABLES

        //START : PUBLIC METHODS

        public static bool IsUnit(FlowUnits targetFlowUnit, string targetFlowUnitText)
        {
            bool                                isSucceeded     = false;
            string                              standardUnit    = string.Empty;

            if (string.IsNullOrEmpty(targetFlowUnitText) || string.IsNullOrWhiteSpace(targetFlowUnitText))
            {
                return isSucceeded;
            }

            standardUnit                        = ToUnit(targetFlowUnit);

            if (string.IsNullOrEmpty(standardUnit) || string.IsNullOrWhiteSpace(standardUnit))
            {
                return isSucceeded;
            }

            // Matching ignores case, so "lpm" and "Lpm" both count as LPM.
            isSucceeded                         = (String.Compare(standardUnit, targetFlowUnitText, true, CultureInfo.InvariantCulture) == 0);

            return isSucceeded;
        }

        public static string ToUnit(FlowUnits newFlowUnit)
        {
            string                              targetType      = string.Empty;

            switch (newFlowUnit)
            {
                case FlowUnits.LPM:
                    targetType   = "LPM";
                    break;
                case FlowUnits.GPM:
                    targetType   = "GPM";
                    break;
                // Any unlisted unit maps to an empty string, and IsUnit then returns false.
                default:
                    break;
            }

            return targetType;
        }

        //START RPMToLPM(double targetFanSpeed, double flowFactor)
        /// <summary>
        /// This method is to convert Rotation Per Minute(RPM) to Litter Per Minute(LPM)
        /// </summary>
        /// <param name="targetFanSpeed">Fan Speed Unit(Rotation Per Minute or RPM) to convert. its value can not be null.</param>
        /// <param name="flowFactor">Flow Factor(Flow Rate(LPM) = flowFactor * targetFanSpeed(RPM)). its value can not be null.</param>
        /// <returns>If succeeded to convert it returns converted value. If error is occurred it returns 0.</returns>
        public static double RPMToLPM(double targetFanSpeed, double flowFactor)
        {
            double                              litterPerMinute = 0.00;

            // Only an exact zero speed returns early. Negative speeds pass through and give a
            // negative flow.
            if (targetFanSpeed.Equals(0.00))
            {
                return litterPerMinute;
            }

            // A zero or negative flow factor yields 0, which callers cannot tell apart from a real
            // zero flow.
            if (flowFactor <= 0.00)
            {
                return litterPerMinute;
            }

            // conversion
            // Flow Rate to actually measured : "The Flow Factor * rpm = Flow Rate"
            // Flow Rate unit : LPM(L/m)
            litterPerMinute                     = targetFanSpeed * flowFactor;

            return litterPerMinute;
        }
        //END RPMToLPM(double targetFanSpeed, double flowFactor)

        //START RPMToGPM(double targetFanSpeed, double flowFactor)
        /// <summary>
        /// This method is to convert Gallon Per Minute(GPM) with Rotation Per Minute(RPM)
        /// </summary>
        /// <param name="targetFanSpeed">Fan Speed Unit(Rotation Per Minute or RPM) to convert. its value can not be null.</param>
        /// <param name="flowFactor">Flow Factor(Flow Rate(LPM) = flowFactor * targetFanSpeed(RPM)) to convert. its value can not be null.</param>
        /// <returns>If succeeded to convert it returns converted value(= Gallon Per Minute or GPM). If error is occurred it returns 0.</returns>
        public static double RPMToGPM(double targetFanSpeed, double flowFactor)
        {
            double                              gallonPerMinute = 0.00;
            double                              litterPerMinute = 0.00;

            // conversion 
            // Flow Rate to actually measured : "The Flow Factor * rpm = Flow Rate"
            // Flow Rate unit : gallonPerMinute(GPM)
            litterPerMinute                     = RPMToLPM(targetFanSpeed, flowFactor);

            // Negative results from RPMToLPM are turned into 0 here, unlike in RPMToLPM itself.
            // For example, 60 LPM × 0.264 gives 15.84 GPM.
            if (litterPerMinute > 0.00)
            {
                gallonPerMinute                 = litterPerMinute * VAL_1_LPM_TO_GPM_CONVERSION_BASE;
            }

            return gallonPerMinute;
        }
        //END RPMToGPM(double targetFanSpeed, double flowFactor)


        //START LPMToRPM(double targetLiterPerMinute, double flowFactor)
        /// <summary>
        /// This method is to convert Litter Per Minute(LPM) to Rotation Per Minute(RPM)
        /// </summary>
        /// <param name="targetLiterPerMinute">LPM(Litter Per Minute) to convert. its value can not be null.</param>
        /// <param name="flowFactor">Flow Factor(Flow Rate(LPM) = flowFactor * RPM). its value can not be null.</param>
        /// <returns>If succeeded to convert it returns converted value. If error is occurred it returns 0.</returns>
        public static double LPMToRPM(double targetLiterPerMinute, double flowFactor)
        {
            double                              rotationPerMinute = 0.00;

            if (targetLiterPerMinute.Equals(0.00))
            {
                return rotationPerMinute;
            }

            if (flowFactor <= 0.00)
            {
                return rotationPerMinute;
            }

            // conversion
            // Flow Rate to actually measured : "The Flow Factor * rpm = Flow Rate"
            // Flow Rate unit : LPM(L/m)
            rotationPerMinute                    = targetLiterPerMinute / flowFactor;

            return rotationPerMinute;
        }
        //END LPMToRPM(double targetLiterPerMinute, double flowFactor)

        //START GPMToRPM(double targetGallonPerMinute, double flowFactor)
        /// <summary>
        /// This method is to convert Gallon Per Minute(GPM) to Rotation Per Minute(RPM)
        /// </summary>
        /// <param name="targetGallonPerMinute">GPM(Gallon Per Minute) to convert. its value can not be null.</param>
        /// <param name="flowFactor">Flow Factor(Flow Rate(LPM) = flowFactor * RPM). its value can not be null.</param>
        /// <returns>If succeeded to convert it returns converted value. If error is occurred it returns 0.</returns>
        public static double GPMToRPM(double targetGallonPerMinute, double flowFactor)
        {
            double                              rotationPerMinute = 0.00;

            if (targetGallonPerMinute.Equals(0.00))
            {
                return rotationPerMinute;
            }

            if (flowFactor <= 0.00)
            {
                return rotationPerMinute;
            }

            // conversion
            // Flow Rate to actually measured : "The Flow Factor * rpm = Flow Rate"
            // Flow Rate unit : LPM(L/m)
            // Flow Rate unit : GPM(gallonPerMinute)
            rotationPerMinute                   = LPMToRPM((targetGallonPerMinute * VAL_1_GPM_TO_LPM_CONVERSION_BASE), flowFactor);

            return rotationPerMinute;
        }
        //END GPMToRPM(double targetGallonPerMinute, double flowFactor)


        //START LPMToGPM(double targetLiterPerMinute)
        /// <summary>
        /// This method is to convert Litter Per Minute(LPM) to Gallon Per Minute(GPM)
        /// </summary>
        /// <param name="targetLiterPerMinute">LPM(Litter Per Minute) to convert. its value can not be null.</param>
        /// <returns>If succeeded to convert it returns converted value. If error is occurred it returns 0.</returns>
        public static double LPMToGPM(double targetLiterPerMinute)
        {
            double                              gallonPerMinute = 0.00;

            if (targetLiterPerMinute.Equals(0.00))
            {
                return gallonPerMinute;
            }

            // Flow Rate to actually measured : "The Flow Factor * rpm = Flow Rate"
            // Flow Rate unit : LPM(L/m)
            // Flow Rate unit : GPM(gallonPerMinute)
            gallonPerMinute                     = targetLiterPerMinute * VAL_1_LPM_TO_GPM_CONVERSION_BASE;


            return gallonPerMinute;
        }
        //END LPMToGPM(double targetLiterPerMinute)

        //START GPMToLPM(double targetGallonPerMinute)
        /// <summary>
        /// This method is to convert Gallon Per Minute(GPM) to Eltter Per Minute(LPM)
        /// </summary>
        /// <param name="targetGallonPerMinute">GPM(Gallon Per Minute) to convert. its value can not be null.</param>
        public static double GPMToLPM(double targetGallonPerMinute)
        {
            double                              litterPerMinute = 0.00;

            if (targetGallonPerMinute.Equals(0.00))
            {
                return litterPerMinute;
            }

            // Flow Rate to actually measured : "The Flow Factor * rpm = Flow Rate"
            // Flow Rate unit : LPM(L/m)
            // Flow Rate unit : GPM(gallonPerMinute)
            litterPerMinute                     = targetGallonPerMinute * VAL_1_GPM_TO_LPM_CONVERSION_BASE;

            return litterPerMinute;
        }
        //END GPMToLPM(double targetGallonPerMinute)
        //END : PUBLIC METHODS
    }
    //END class FlowUnitConverter
}
