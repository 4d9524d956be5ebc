using System.Collections.Generic;
using Norrano.VeldeNo.Common;

namespace Norrano.IC.Engine.Overclock
{
    internal static class OverclockDataConverter
    {
        /// <summary>
        /// Adds a clone of every item in <paramref name="sourceData"/> to <paramref name="destinationData"/>.
        /// </summary>
        /// <param name="bAppend">If true then the content of destinationData will not be cleared.</param>
        public static void CopyToSameClass(
            List<TuningConfigData> sourceData,
            ref List<TuningConfigData> destinationData,
            bool bAppend = false)
        {
            // A null destination is left untouched and the source is never read, so a null source
            // goes unnoticed here.
            if (destinationData == null)
            {
                return;
            }

            // Clearing happens before the source check, so an empty source still empties the
            // destination unless appending.
            if (bAppend == false && destinationData.Count > 0)
            {
                destinationData.Clear();
            }

            // Verify the source data.
            if (sourceData.Count == 0)
            {
                return;
            }

            for (int nTuningConfigData = 0; nTuningConfigData < sourceData.Count; nTuningConfigData++)
            {
                // Each item is cloned, so later edits to the destination do not change the source
                // items.
                destinationData.Add((TuningConfigData)sourceData[nTuningConfigData].Clone());
            }
        }
    }
}
