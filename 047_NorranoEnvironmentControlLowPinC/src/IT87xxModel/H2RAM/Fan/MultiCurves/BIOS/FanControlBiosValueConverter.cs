using System;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves.BIOS
{
    /// <summary>
    /// An internal class that converts fan control mode bit collection to fan control mode collection or mixed byte value.
    /// </summary>
    class FanControlBiosValueConverter
    {
        /// <summary>
        /// Parses a thermal mode number of a fan control with a specified source value.
        /// </summary>
        /// <param name="sourceValue">The referencee of System.UInt16, a source value as a bit collection-mixed value.</param>
        /// <param name="destinationValue">The referencee of System.Collections.Generics.List of System.Int32, a output
        /// value in order to understand the current state of each fan control.</param>
        public static void ToFanControlMode(UInt16 sourceValue, ref List<Int32> destinationValue)
        {
            // Each fan mode takes two bits, lowest fan first; for example, 0x0006 gives 2, 1 and
            // then zeros.
            Int32 bitData = 0;
            //---------------------------
            if (destinationValue == null)
            {
                return;
            }
            //---------------------------
            if (destinationValue.Count > 0)
            {
                destinationValue.Clear();
            }
            //---------------------------
            if (sourceValue == 0)
            {
                for (Int32 loop = 0; loop < 9; loop++)
                {
                    destinationValue.Add(0);
                }
                return;
            }
            //---------------------------
            bitData = (sourceValue & 0x0003);
            destinationValue.Add(bitData);
            //---------------------------
            bitData = ((sourceValue & 0x000C) >> 2);
            destinationValue.Add(bitData);
            //---------------------------
            bitData = ((sourceValue & 0x0030) >> 4);
            destinationValue.Add(bitData);
            //---------------------------
            bitData = ((sourceValue & 0x00C0) >> 6);
            destinationValue.Add(bitData);
            //---------------------------
            bitData = ((sourceValue & 0x0300) >> 8);
            destinationValue.Add(bitData);
            //---------------------------
            bitData = ((sourceValue & 0x0C00) >> 10);
            destinationValue.Add(bitData);
            //---------------------------
            bitData = ((sourceValue & 0x3000) >> 12);
            destinationValue.Add(bitData);
            //---------------------------
            bitData = ((sourceValue & 0xC000) >> 14);
            destinationValue.Add(bitData);
            //---------------------------
            bitData = ((sourceValue & 0x30000) >> 16);
            destinationValue.Add(bitData);
            //---------------------------
        }

        /// <summary>
        /// Parses a thermal mode number of a fan control with a specified source value.
        /// </summary>
        /// <param name="sourceValue">The referencee of System.UInt32, a source value as a bit collection-mixed value.</param>
        /// <param name="destinationValue">The referencee of System.Collections.Generics.List of System.Int32, a output
        /// value in order to understand the current state of each fan control.</param>
        public static void ToFanControlMode(UInt32 sourceValue, ref List<Int32> destinationValue)
        {
            // This UInt32 form reads eleven two-bit modes from bits 0..21.
            Int32 bitData = 0;
            //---------------------------
            if (destinationValue == null)
            {
                return;
            }
            //---------------------------
            if (destinationValue.Count > 0)
            {
                destinationValue.Clear();
            }

            //---------------------------
            if (sourceValue == 0x00)
            {
                for (Int32 loop = 0; loop < 11; loop++)
                {
                    destinationValue.Add(0);
                }
                return;
            }
            //---------------------------
            bitData = (Int32)(sourceValue & 0x0003);
            destinationValue.Add(bitData);
            //---------------------------
            bitData = (Int32)((sourceValue & 0x000C) >> 2);
            destinationValue.Add(bitData);
            //---------------------------
            bitData = (Int32)((sourceValue & 0x0030) >> 4);
            destinationValue.Add(bitData);
            //---------------------------
            bitData = (Int32)((sourceValue & 0x00C0) >> 6);
            destinationValue.Add(bitData);
            //---------------------------
            bitData = (Int32)((sourceValue & 0x0300) >> 8);
            destinationValue.Add(bitData);
            //---------------------------
            bitData = (Int32)((sourceValue & 0x0C00) >> 10);
            destinationValue.Add(bitData);
            //---------------------------
            bitData = (Int32)((sourceValue & 0x3000) >> 12);
            destinationValue.Add(bitData);
            //---------------------------
            bitData = (Int32)((sourceValue & 0xC000) >> 14);
            destinationValue.Add(bitData);
            //---------------------------
            bitData = (Int32)((sourceValue & 0x30000) >> 16);
            destinationValue.Add(bitData);
            //---------------------------
            bitData = (Int32)((sourceValue & 0xC0000) >> 18);
            destinationValue.Add(bitData);
            //---------------------------
            bitData = (Int32)((sourceValue & 0x300000) >> 20);
            destinationValue.Add(bitData);
            //---------------------------
        }
    }
}
