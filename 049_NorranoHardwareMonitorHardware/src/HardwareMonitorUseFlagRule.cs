/*
 * Works out the use flag that results when the user interface or the background thread claims or
 * gives up fan control, keeping the other side's part. Each method treats only its own flag as a
 * claim, and ORs that flag's number into the original. Any other assigned value counts as giving
 * up control, and a switch maps the original state to what the other side still holds.
 */
namespace Norrano.HardwareMonitor.Hardware
{
    public static class HardwareMonitorUseFlagRule
    {
        public static void ToByUserInterface(HardwareMonitorUseFlags assignUseFlag, HardwareMonitorUseFlags originalUseFlag, out HardwareMonitorUseFlags pNewUseFlag)
        {
			HardwareMonitorUseFlags currentUseFlag = HardwareMonitorUseFlags.None;
            HardwareMonitorUseFlags newUseFlag = HardwareMonitorUseFlags.None;
			uint mergeUseFlag = 0;

            // When the assigned and original flags are equal, the assigned flag is returned
            // unchanged.
            pNewUseFlag = assignUseFlag;

            if (assignUseFlag == originalUseFlag)
            {
                return;
            }
            
            currentUseFlag = originalUseFlag;

			// Only SmartFanUserInterface counts as a claim here; None or any other value is
			// handled as the interface giving up control.
			if ((assignUseFlag != HardwareMonitorUseFlags.None) && (assignUseFlag == HardwareMonitorUseFlags.SmartFanUserInterface))
			{
                mergeUseFlag = (uint)assignUseFlag;

                // The original bits are kept, so a profile that already holds control stays set
                // alongside the interface flag.
                newUseFlag = (HardwareMonitorUseFlags)((uint)currentUseFlag | mergeUseFlag);
			}
			else
			{
				// On release, the combined state or a profile alone leaves SmartFanProfile, while
				// None or interface-only gives None. Any original not listed keeps newUseFlag at
				// None.
				switch (currentUseFlag)
				{
					case HardwareMonitorUseFlags.SmartFanUserInterfaceAndProfile:
						newUseFlag = HardwareMonitorUseFlags.SmartFanProfile;
						break;
					case HardwareMonitorUseFlags.SmartFanProfile:
						newUseFlag = HardwareMonitorUseFlags.SmartFanProfile;
						break;
                    case HardwareMonitorUseFlags.None:
                        newUseFlag = HardwareMonitorUseFlags.None;
                        break;
                    case HardwareMonitorUseFlags.SmartFanUserInterface:
                        newUseFlag = HardwareMonitorUseFlags.None;
                        break;
				}
			}

            pNewUseFlag = newUseFlag;
        }

        public static void ToByBackgroundThread(HardwareMonitorUseFlags assignUseFlag, HardwareMonitorUseFlags originalUseFlag, out HardwareMonitorUseFlags pNewUseFlag)
        {
			HardwareMonitorUseFlags currentUseFlag = HardwareMonitorUseFlags.None;
			HardwareMonitorUseFlags newUseFlag = HardwareMonitorUseFlags.None;
			uint mergeUseFlag = 0;

			pNewUseFlag = assignUseFlag;

            if (assignUseFlag == originalUseFlag)
            {
                return;
            }

			currentUseFlag = originalUseFlag;//原始的UseFlag是這個
			//接下來到原始的UseFlag後面加上新的UseFlag的value
			if ((assignUseFlag != HardwareMonitorUseFlags.None) && (assignUseFlag == HardwareMonitorUseFlags.SmartFanProfile))
			{
                mergeUseFlag = (uint)assignUseFlag;

				newUseFlag = (HardwareMonitorUseFlags)((uint)currentUseFlag | mergeUseFlag);
			}
			else
			{
				// On release, the combined state or interface-only leaves SmartFanUserInterface,
				// and None stays None. Any original not listed, including SmartFanProfile alone,
				// falls through to None.
				switch (currentUseFlag)
				{
					case HardwareMonitorUseFlags.SmartFanUserInterfaceAndProfile://原始的UseFlag當SmartFanUserInterfaceAndProfile，應該改成SmartFanUserInterface
						newUseFlag = HardwareMonitorUseFlags.SmartFanUserInterface;
						break;
					case HardwareMonitorUseFlags.SmartFanUserInterface:
						newUseFlag = HardwareMonitorUseFlags.SmartFanUserInterface;
						break;
                    case HardwareMonitorUseFlags.None:
                        newUseFlag = HardwareMonitorUseFlags.None;
                        break;
				}
			}

			pNewUseFlag = newUseFlag;
        }
    }
}
