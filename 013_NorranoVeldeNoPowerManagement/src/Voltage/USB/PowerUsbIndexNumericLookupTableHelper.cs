/*
 * Converts between register bytes (physical indexes) and logical indexes. Logical 0 stands for the
 * register value 0xFF, and every other logical n maps to physical n - 1; for example, register
 * 0x02 is logical 3 and logical 3 is physical 2.
 */
using Norrano.VeldeNo.PowerManagement.PowerRegisterFomular;
using System;

namespace Norrano.VeldeNo.PowerManagement.Voltage.USB
{
    public static class PowerUsbIndexNumericLookupTableHelper
    {
        public static int ToLogicalIndex(Byte sourceRegisterValue)
        {
            int iResult = 0;

            if (sourceRegisterValue == 0xFF)
            {
                iResult = 0;
            }
            else
            {
                iResult = sourceRegisterValue + 1;
            }

            return iResult;
        }

        /// <summary>
        /// Same mapping for an int, with -1 instead of 0xFF as the marker for logical 0.
        /// </summary>
        public static int ToLogicalIndex(int targetPhysicalIndex)
        {
            int iResult = 0;

            if (targetPhysicalIndex == -1)
            {
                iResult = 0;
            }
            else
            {
                iResult = targetPhysicalIndex + 1;
            }

            return iResult;
        }

        public static int ToPhysicalIndex(int targetLogicalIndex)
        {
            int iResult = 0;

            if (targetLogicalIndex == 0)
            {
                iResult = 0xFF;
            }
            else
            {
                iResult = targetLogicalIndex - 1;
            }

            return iResult;
        }

        /// <summary>
        /// True when the value rounded to one decimal is below 5, which includes 0 and negatives.
        /// For example, 4.94 rounds to 4.9 and is a disable value, while 4.96 rounds to 5.0 and is
        /// not.
        /// </summary>
        public static bool IsDisableValue(double voltageValue)
        {
            bool bResult = true;

            if (Math.Round(voltageValue, 1) == 0)
            { return bResult; }

            if (Math.Round(voltageValue, 1) < 5)
            { return bResult; }

            bResult = false;

            return bResult;
        }
    }
}
