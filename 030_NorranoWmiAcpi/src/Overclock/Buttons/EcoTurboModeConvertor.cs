/*
 * Converts between raw BIOS mode numbers and EcoTurboModes; any value it does not recognise, in
 * either direction, becomes Normal, which is 0.
 */
namespace Norrano.WmiAcpi.Overclock.Buttons
{
    public static class EcoTurboModeConvertor
    {
        /// <summary>
        /// Example: 1 gives ECO, 2 gives Turbo, and 0 or 5 give Normal.
        /// </summary>
        public static EcoTurboModes ToMode(uint sourceModeValue)
        {
            EcoTurboModes retVal = EcoTurboModes.Normal;

            switch (sourceModeValue)
            {
                case (uint)EcoTurboModes.ECO:
                    retVal = EcoTurboModes.ECO;
                    break;

                case (uint)EcoTurboModes.Turbo:
                    retVal = EcoTurboModes.Turbo;
                    break;

                // The int-cast label is also 0, and it shares the default branch, so Normal is the
                // fallback.
                case (int)EcoTurboModes.Normal:
                default:
                    retVal = EcoTurboModes.Normal;
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// An enum value with no name, such as (EcoTurboModes)9, reaches the default branch and
        /// returns 0.
        /// </summary>
        public static uint ToValue(EcoTurboModes sourceMode)
        {
            uint retVal = 0;
            switch (sourceMode)
            {
                case EcoTurboModes.ECO:
                    retVal = (uint)EcoTurboModes.ECO;
                    break;

                case EcoTurboModes.Turbo:
                    retVal = (uint)EcoTurboModes.Turbo;
                    break;

                case EcoTurboModes.Normal:
                default:
                    retVal = (uint)EcoTurboModes.Normal;
                    break;
            }

            return retVal;
        }
    }
}
