/*
 * Flattens a register's lookup items into one comma-separated line of index=value pairs. The index
 * is the item's position in the list, and the value is its text or its number, depending on
 * TextRepresentation.
 */
using System.Collections.Generic;

namespace Norrano.VeldeNo.PowerManagement
{
    public static class PowerRegisterLookupItemConvertor
    {
        public static string ToSpecialString(List<PowerRegisterLookupItem> sourcePowerRegisterLookupitems)
        {
            string Content = string.Empty;

            // An empty list gives an empty string.
            if (sourcePowerRegisterLookupitems.Count == 0)
            {
                return Content;
            }

            for (int i = 0; i < sourcePowerRegisterLookupitems.Count; i++)
            {
                // After the first item, Content always holds at least "0=", so only the first pair
                // lacks a leading comma. For items [text "Off", number 1.5] the result is
                // "0=Off,1=1.5".
                if (string.IsNullOrEmpty(Content))
                {
                    if (sourcePowerRegisterLookupitems[i].TextRepresentation)
                    {
                        Content = string.Format("{0}={1}", i, sourcePowerRegisterLookupitems[i].TextContent);
                    }
                    else
                    {
                        Content = string.Format("{0}={1}", i, sourcePowerRegisterLookupitems[i].NumericContent);
                    }

                }
                else
                {
                    if (sourcePowerRegisterLookupitems[i].TextRepresentation)
                    {
                        Content += string.Format(",{0}={1}", i, sourcePowerRegisterLookupitems[i].TextContent);
                    }
                    else
                    {
                        Content += string.Format(",{0}={1}", i, sourcePowerRegisterLookupitems[i].NumericContent);
                    }
                }
            }

            return Content;
        }
    }

}
