/*
 * Validates a raw group number against the defined members of EasyVoltageGroupIdentification and
 * converts it, with EVGID_Unknown standing for anything undefined.
 */
using System;

namespace Norrano.ComputerSystemHardware.BIOS.EasyMethods.GroupNumber.Intel
{
    public static class EasyVoltageGroupIdentificationConverter
    {
        public static Boolean IsSupported(uint targetGroupNumber)
        {
            Boolean bResult = false;
            EasyVoltageGroupIdentification targetID = EasyVoltageGroupIdentification.EVGID_Unknown;

            // Zero would match EVGID_Unknown, so it is refused before the search.
            if (targetGroupNumber == 0)
            {
                return bResult;
            }

            targetID = (EasyVoltageGroupIdentification)targetGroupNumber;

            // Linear search over every defined member; 401 and 425 pass, while 426 and 502 fail.
            foreach (EasyVoltageGroupIdentification item in Enum.GetValues(typeof(EasyVoltageGroupIdentification)))
            {
                if (targetID == item)
                {
                    bResult = true;
                    break;
                }
            }
            return bResult;
        }

        public static EasyVoltageGroupIdentification To(uint targetGroupNumber)
        {
            EasyVoltageGroupIdentification result = EasyVoltageGroupIdentification.EVGID_Unknown;

            // Unsupported input, including zero, returns EVGID_Unknown.
            if (!IsSupported(targetGroupNumber))
            {
                return result;
            }

            result = (EasyVoltageGroupIdentification)targetGroupNumber;
            return result;
        }
    }
}
