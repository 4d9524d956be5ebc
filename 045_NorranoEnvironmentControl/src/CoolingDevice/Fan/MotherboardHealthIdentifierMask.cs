/*
 * Splits a raw health identifier by bit masks. ToHealthNumber keeps bits 15-8 and 3-0, and
 * ToLedNumber keeps bits 7-4, so 0x12A5 yields 0x1205 and 0xA0. A zero input returns zero from
 * both without masking.
 */
namespace Norrano.EnvironmentControl.CoolingDevice.Fan
{
    using System;

    /// <summary>
    /// Provides various mask methods relational system health identification.
    /// </summary>
    internal static class MotherboardHealthIdentifierMask
    {
        public static UInt32 ToHealthNumber(uint healthID)
        {
            UInt32 healthSupport = 0;

            if (healthID == 0)
            {
                return healthSupport;
            }

            // Initializes.
            healthSupport = 0xff0f & healthID;

            return healthSupport;
        }

        public static UInt32 ToLedNumber(uint healthID)
        {
            UInt32 ledSupport = 0;

            if (healthID == 0)
            {
                return ledSupport;
            }

            // Initializes.
            ledSupport = 0xf0 & healthID;

            return ledSupport;
        }
    }
}
