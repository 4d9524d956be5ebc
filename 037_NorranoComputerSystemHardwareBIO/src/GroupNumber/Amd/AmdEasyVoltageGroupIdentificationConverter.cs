/*
 * Checks a raw group number against the defined enum values and converts it, mapping anything
 * undefined to EVGID_Unknown.
 */
using System;

namespace Norrano.ComputerSystemHardware.BIOS.EasyMethods.GroupNumber.Amd
{
    public static class AmdEasyVoltageGroupIdentificationConverter
    {

        public static Boolean IsSupported(uint targetGroupNumber)
        {
            Boolean bResult = false;
            AmdEasyVoltageGroupIdentification targetID = AmdEasyVoltageGroupIdentification.EVGID_Unknown;

            // Zero is rejected early, since it equals EVGID_Unknown and would otherwise match as
            // defined.
            if (targetGroupNumber == 0)
            {
                return bResult;
            }

            // The cast never fails; it only relabels the number, and the loop below decides
            // whether it names a defined member, so 39902 matches and 39903 does not.
            targetID = (AmdEasyVoltageGroupIdentification)targetGroupNumber;

            foreach (AmdEasyVoltageGroupIdentification item in Enum.GetValues(typeof(AmdEasyVoltageGroupIdentification)))
            {
                if (targetID == item)
                {
                    bResult = true;
                    break;
                }
            }
            return bResult;
        }

        public static AmdEasyVoltageGroupIdentification To(uint targetGroupNumber)
        {
            AmdEasyVoltageGroupIdentification result = AmdEasyVoltageGroupIdentification.EVGID_Unknown;

            // An undefined number returns EVGID_Unknown, so callers cannot tell it apart from a
            // zero input.
            if (!IsSupported(targetGroupNumber))
            {
                return result;
            }

            result = (AmdEasyVoltageGroupIdentification)targetGroupNumber;
            return result;
        }
    }
}
