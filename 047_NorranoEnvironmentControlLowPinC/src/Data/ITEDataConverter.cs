/*
 * Copies list contents element by element into an existing destination list. There are two
 * overloads, one for Int32 lists and one for Single lists, and they follow the same steps. The
 * destination is passed by ref but never reassigned, so the caller's list object stays the same
 * and only its contents change. The property setters of the offset and container classes use this
 * to keep their backing lists for the life of the object.
 */
using System;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.Data
{
    /// <summary>
    /// 
    /// </summary>
    internal static class ITEDataConverter
    {
        /// <summary>
        /// 
        /// </summary>
        /// <param name="sourceValue"></param>
        /// <param name="destinationValue"></param>
        public static void CopyValue(List<Int32> sourceValue, ref List<Int32> destinationValue)
        {
            int numOfValues = 0;

            // If the destination is null, it stays null and nothing is copied.
            if (destinationValue == null)
            {
                return;
            }

            // Copying a list onto itself would clear it before anything was read and lose every
            // value. Returning here leaves it as it is.
            if (ReferenceEquals(sourceValue, destinationValue))
            {
                return;
            }

            // The old contents are dropped first, so the destination ends up as an exact copy of
            // the source rather than a longer list.
            if (destinationValue.Count > 0)
            {
                destinationValue.Clear();
            }

            // An empty source leaves the destination empty. The source is read without a null
            // check, so it must not be null.
            if (sourceValue.Count == 0)
            {
                return;
            }

            numOfValues = sourceValue.Count;

            // The values are added in source order, so index i in the destination matches index i
            // in the source.
            for (int index = 0; index < numOfValues; index++)
            {
                Int32 currentValue = sourceValue[index];

                destinationValue.Add(currentValue);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sourceValue"></param>
        /// <param name="destinationValue"></param>
        public static void CopyValue(List<Single> sourceValue, ref List<Single> destinationValue)
        {
            // Runs the same steps as the Int32 overload, for Single values.
            int numOfValues = 0;

            if (destinationValue == null)
            {
                return;
            }

            // Returning here for the same list keeps a self-assignment from wiping the readings.
            if (ReferenceEquals(sourceValue, destinationValue))
            {
                return;
            }

            if (destinationValue.Count > 0)
            {
                destinationValue.Clear();
            }

            if (sourceValue.Count == 0)
            {
                return;
            }

            numOfValues = sourceValue.Count;

            for (int index = 0; index < numOfValues; index++)
            {
                Single currentValue = sourceValue[index];

                destinationValue.Add(currentValue);
            }
        }
    }
}
