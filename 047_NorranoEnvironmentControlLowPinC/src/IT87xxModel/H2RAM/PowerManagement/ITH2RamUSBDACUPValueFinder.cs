/*
 * Maps an application ID to a USB DAC level index: 0x71 gives 0, 0x72 gives 1 and 0x70 gives 2.
 * The results fit the 0-2 range ITH2RamUSBDACUP's single-index Read and Write accept, and any
 * other ID gives -1, which those methods reject.
 */
namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.PowerManagement
{
    public static class ITH2RamUSBDACUPValueFinder
    {
        private const int APPID_USB_DAC = 0x70;
        private const int APPID_GAMING_HEADSET1 = 0x71;
        private const int APPID_GAMING_HEADSET2 = 0x72;

        public static int IndexOf(int applicationID)
        {
            var count = -1;

            switch (applicationID)
            {
                case APPID_GAMING_HEADSET1:
                    count = 0;
                    break;
                case APPID_GAMING_HEADSET2:
                    count = 1;
                    break;
                case APPID_USB_DAC:
                    count = 2;
                    break;
                default:
                    count = -1;
                    break;
            }

            return count;
        }
    }
}
