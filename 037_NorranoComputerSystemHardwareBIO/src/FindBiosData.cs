/*
 * Finds a device's position in a list, returning -1 when the list is empty or nothing matches. One
 * lookup matches setup descriptions by application id, and the other scans device strings by their
 * Index.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Norrano.ComputerSystemHardware.BIOS.EasyMethods
{
    public static class FindBiosData 
    {
        const Int32 VAL_DATANOTFOUND = -1; //-1表示資料錯誤或不存在

        /// <summary>
        /// 依照曾定義好的EasySetupDeviceAttribute從EasySetupDeviceDescription取得列表的index
        /// </summary>
        public static Int32 IndexOf(Int32 applicationId,List<EasySetupDeviceDescription> sourceEasySetupDeviceDescription)
        {
            Int32 index = 0;

            EasySetupDeviceDescription oEasySetupDeviceDescription = null;

            // An empty list returns -1 without searching; a null list throws here, outside the
            // try.
            if (sourceEasySetupDeviceDescription.Count == 0)
            {
                index = VAL_DATANOTFOUND;
                return index;
            }

            try
            {
                // Single throws when zero or several entries match, and the catch turns that into
                // -1, so a duplicated id is reported as not found.
                oEasySetupDeviceDescription = sourceEasySetupDeviceDescription
                    .Where(f => f.Attribute.cApplicationId == applicationId)
                    .Single();

                if (oEasySetupDeviceDescription == null)
                    return index;

                // This class does not override equality, so List.IndexOf returns the position of
                // the exact object just found.
                index = sourceEasySetupDeviceDescription.IndexOf(oEasySetupDeviceDescription);
            }
            catch
            {
                index = VAL_DATANOTFOUND;
            }
            return index;
        }

        public static Int32 IndexOf(int deviceIndex, DeviceStringCollection sourceDeviceStrings)
        {
            Int32 index = 0;
            Boolean bFind = false;

            if (sourceDeviceStrings.Count == 0)
            {
                index = VAL_DATANOTFOUND;
                return index;
            }


            // Counts entries up to the first whose Index equals deviceIndex; for Indexes 5, 7, 9,
            // a search for 9 gives 2 and a search for 8 gives -1.
            foreach (DeviceString item in sourceDeviceStrings)
            {
                if (item.Index != deviceIndex)
                    index++;
                else
                {
                    bFind = true;
                    break;
                }
            }
            if (!bFind)
                index = VAL_DATANOTFOUND;

            return index;
        }
        
        
    }
}
