/*
 * When bit 0 of Capability (VAL_CAPABILITY_SWITCH_SUPPORTED) is set, the method returns true with
 * ApplicationID plus 0x80000000, so 0x00010001 becomes 0x80010001. Otherwise it returns false with
 * an ID of 0.
 */
using System;

namespace Norrano.WmiAcpi.PowerManagement
{
    /// <summary>
    /// 
    /// </summary>
    internal static class VoltageDeviceDescriptionConverter
    {
        /// <summary>
        /// 
        /// </summary>
        private const UInt32 VAL_CAPABILITY_SWITCH_SUPPORTED = 0x00000001;

        /// <summary>
        /// 
        /// </summary>
        private const UInt32 VAL_APPLICATION_ID_ADDITION = 0x80000000;

        /// <summary>
        /// 
        /// </summary>
        public static bool GetSwitchSupportApplicationID(VoltageDeviceDescription sourceData, out UInt32 targetApplicationID)
        {
            bool result = false;

            targetApplicationID = 0x00000000;

            if ((sourceData.Capability & VAL_CAPABILITY_SWITCH_SUPPORTED) != VAL_CAPABILITY_SWITCH_SUPPORTED)
            {
                return result;
            }

            targetApplicationID = sourceData.ApplicationID + VAL_APPLICATION_ID_ADDITION;

            result = true;

            return result;
        }
    }
}
