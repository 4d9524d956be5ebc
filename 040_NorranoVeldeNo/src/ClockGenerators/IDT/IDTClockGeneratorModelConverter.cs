using System;

namespace Norrano.VeldeNo.ClockGenerators.IDT
{
    /// <summary>
    /// IDT Clock Generator Model Enum converter.
    /// </summary>
    public class IDTClockGeneratorModelConverter
    {
        /// <summary>
        /// Checks if the specified device is supported.
        /// </summary>
        /// <param name="targetDeviceNumber"></param>
        public bool IsSupported(UInt32 targetDeviceNumber)
        {
            // Casts the raw number to the enum and accepts it only if it equals a declared member
            // other than Unknown.
            bool isSupported = false;

            IDTClockGeneratorModels intelChipset = IDTClockGeneratorModels.Unknown;

            // A cast to an enum never fails in C#, even for undeclared values, so CheckSupport
            // does the real membership test.
            intelChipset = (IDTClockGeneratorModels)targetDeviceNumber;
            isSupported = this.CheckSupport(intelChipset);

            return (isSupported);

        }// end IsSupported()

        /// <summary>
        /// Converts UInt32 type to IDTClockGeneratorModels enum.
        /// </summary>
        /// <param name="targetDeviceNumber"></param>
        /// <param name="pCurrentModel"></param>
        public void ToEnum(UInt32 targetDeviceNumber, out IDTClockGeneratorModels pCurrentModel)
        {
            // Unsupported numbers leave the output as Unknown, so callers can test for Unknown
            // rather than for a separate flag.
            pCurrentModel = IDTClockGeneratorModels.Unknown;

            if (!(this.IsSupported(targetDeviceNumber)))
            {
                return;
            }

            pCurrentModel = (IDTClockGeneratorModels)(targetDeviceNumber);
        }

        /// <summary>
        /// Check if the device is supported.
        /// </summary>
        /// <param name="targetDeviceNumber"></param>
        private bool CheckSupport(IDTClockGeneratorModels targetDeviceNumber)
        {
            bool isSupported = false;

            // Zero maps to Unknown and is always rejected, even though Unknown is a declared
            // member.
            if (targetDeviceNumber == IDTClockGeneratorModels.Unknown)
            {
                return (isSupported);
            }

            // A linear scan over the declared values. It works the same as Enum.IsDefined for this
            // enum.
            foreach (IDTClockGeneratorModels device in Enum.GetValues(typeof(IDTClockGeneratorModels)))
            {
                if (targetDeviceNumber == device)
                {
                    isSupported = true;
                    break;
                }
            }

            return (isSupported);
        }
    }
}
