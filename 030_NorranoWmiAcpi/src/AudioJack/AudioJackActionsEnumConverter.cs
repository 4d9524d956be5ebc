/*
 * Checks raw unsigned codes against AudioJackActions and converts them, so that only defined codes
 * (0 or 1) get through as jack actions.
 */
using System;

namespace Norrano.WmiAcpi.AudioJack
{
    public static class AudioJackActionsEnumConverter
    {
        public static bool IsSupport(uint targetEnumValue)
        {
            bool bIsDefined = false;

            // Values above int.MaxValue are rejected before Convert.ToInt32 runs, because && stops
            // at the first false test.
            bIsDefined = targetEnumValue <= int.MaxValue &&
                         Enum.IsDefined(typeof(AudioJackActions), Convert.ToInt32(targetEnumValue));

            return bIsDefined;
        }

        public static bool TryParseEnum(this uint targetEnumValue,
                                        out AudioJackActions retVal)
        {
            bool bIsDefined = false;

            // The out value stays UnPlug whenever the code is not defined, e.g. 7.
            retVal = AudioJackActions.UnPlug;

            bIsDefined = Enum.IsDefined(typeof(AudioJackActions), Convert.ToInt32(targetEnumValue));
            if (!bIsDefined)
            {
                return bIsDefined;
            }

            retVal = (AudioJackActions)Enum.ToObject(typeof(AudioJackActions), Convert.ToInt32(targetEnumValue));

            return bIsDefined;
        }
    }
}
