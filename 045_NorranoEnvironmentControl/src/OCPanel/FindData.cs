/*
 * Finds the position of a configuration entry by application ID, using -1 to mean "not found".
 */
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.OCPanel
{
    public class FindData
    {
        private const int VAL_DATANOTFOUND = -1;

        /// <summary>
        /// Counts non-matching items until the first match, so with duplicates the lowest index
        /// wins; for IDs [4, 7, 7] and 7 it returns 1, and an empty list returns -1.
        /// </summary>
        public static int IndexOf(int applicationID, ref List<OCPanelConfigData> sourceConfigDatas)
        {
            int iIndex = 0x00;
            bool bFindData = false;
            if (sourceConfigDatas.Count == 0x00)
            {
                iIndex = VAL_DATANOTFOUND;
                return iIndex;
            }
            foreach (OCPanelConfigData item in sourceConfigDatas)
            {
                if (item.ApplicationID != applicationID)
                {
                    iIndex++;
                    continue;
                }
                bFindData = true;
                break;
            }
            if (!bFindData)
            {
                iIndex = VAL_DATANOTFOUND;
            }
            return iIndex;
        }
    }
}
