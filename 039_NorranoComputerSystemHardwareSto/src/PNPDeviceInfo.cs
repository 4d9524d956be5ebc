/*
 * Parses a Plug and Play device ID string into a vendor value and a product value, typed as T.
 * Assigning Id stores the raw text and parses it right away. When T is uint, the hex VID_/PID_
 * fields become numbers, with a fallback that matches fixed vendor strings. When T is string, the
 * text after VEN_ and PROD_ is kept as it is. For any other T, VendorID and ProductID are left at
 * their current values.
 */
namespace Norrano.ComputerSystemHardware.Storage
{
    using System;
    using System.Linq;
    using System.Reflection;

    public class PNPDeviceInfo<T>
    {
        public const string TXT_PREFIX_VENDOR = "VEN_";
        public const string TXT_PREFIX_PRODUCT = "PROD_";
        public const string TXT_PREFIX_VENDORID = "VID_";
        public const string TXT_PREFIX_PRODUCTID = "PID_";

        /// <summary>
        /// Raw ID text as last assigned; starts empty so Id never returns null before its first
        /// assignment.
        /// </summary>
        private string m_pnpDeviceIdText;
        public PNPDeviceInfo()
        {
            this.m_pnpDeviceIdText = string.Empty;
        }

        public string Id
        {
            get
            {
                return this.m_pnpDeviceIdText;
            }
            set
            {
                // The locals double as type probes: vendorID.GetType() is uint and
                // vendorValue.GetType() is string, so they pick the branch that matches T.
                uint vendorID = 0, productID = 0;
                string vendorValue = string.Empty, productValue = string.Empty;
                Type targetType = null;

                this.m_pnpDeviceIdText = value;

                targetType = typeof(T);

                if (vendorID.GetType() == targetType)
                {
                    PNPDeviceIdToVendorDeviceId(this.m_pnpDeviceIdText, out vendorID, out productID);

                    // The fallback runs only when the VID_ parse left the vendor at 0, and it
                    // replaces both outputs, product included.
                    if (vendorID == 0)
                    {
                        PNPDeviceIdToVendorDeviceIdByVendorString(this.m_pnpDeviceIdText, out vendorID, out productID);
                    }

                    // Each parse result is written on every assignment, so an unparsable ID resets
                    // earlier values to 0 or to an empty string.
                    this.TrySetProperty(this, "VendorID", vendorID);
                    this.TrySetProperty(this, "ProductID", productID);
                }
                else if (vendorValue.GetType() == targetType)
                {
                    PNPDeviceIdToVendorDeviceId(this.m_pnpDeviceIdText, out vendorValue, out productValue);

                    this.TrySetProperty(this, "VendorID", vendorValue);
                    this.TrySetProperty(this, "ProductID", productValue);
                }
            }
        }
        public T VendorID { get; private set; }
        public T ProductID { get; private set; }

        /// <summary>
        /// The copy gets only Id; its setter parses again, so VendorID and ProductID are rebuilt
        /// rather than copied.
        /// </summary>
        public virtual object Clone()
        {
            return new PNPDeviceInfo<T>()
            {
                Id = this.Id,
            };
        }

        /// <summary>
        /// Looks up a public instance property by name and sets it through reflection; returns
        /// false if the property is missing or has no setter. The boxed value must match the
        /// property type, which the caller's branch on T ensures.
        /// </summary>
        private bool TrySetProperty(object target, string property, object value)
        {
            PropertyInfo propertyInfo = target.GetType().GetProperty(property, BindingFlags.Instance | BindingFlags.Public);

            if (propertyInfo != null && propertyInfo.CanWrite)
            {
                propertyInfo.SetValue(target, value, null);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only the second backslash segment is used, and it must split into exactly two '&amp;'
        /// parts. Example: "USB\VID_1A2B&amp;PID_3C4D\x" gives "VID_1A2B&amp;PID_3C4D", then vendor
        /// 0x1A2B = 6699 and product 0x3C4D = 15437. Any other shape leaves both at 0.
        /// </summary>
        private void PNPDeviceIdToVendorDeviceId(string sourcePNPDeviceId, out uint destinationVendorId, out uint destinationProductId)
        {
            string targetInfoText = string.Empty;
            int totoItemCount = 0;

            destinationVendorId = 0;
            destinationProductId = 0;

            if (string.IsNullOrEmpty(sourcePNPDeviceId) || string.IsNullOrWhiteSpace(sourcePNPDeviceId))
            {
                return;
            }

            string[] pnpIdTitleItems = sourcePNPDeviceId.Split(new char[] { '\\' });

            if (pnpIdTitleItems.Count() < 2)
            {
                return;
            }

            targetInfoText = pnpIdTitleItems[1].Trim();

            if (string.IsNullOrEmpty(targetInfoText) || string.IsNullOrWhiteSpace(targetInfoText))
            {
                return;
            }

            string[] pnpIdSubItems = targetInfoText.Split(new char[] { '&' });

            if (pnpIdSubItems.Count() != 2)
            {
                return;
            }

            totoItemCount = pnpIdSubItems.Count();

            for (int subIndex = 0; subIndex < totoItemCount; subIndex++)
            {
                // The prefix must sit at index 0, compared without regard to case, so "vid_1a2b"
                // also matches.
                if (pnpIdSubItems[subIndex].IndexOf(TXT_PREFIX_VENDORID, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    destinationVendorId = SplitToID(pnpIdSubItems[subIndex]);
                }

                if (pnpIdSubItems[subIndex].IndexOf(TXT_PREFIX_PRODUCTID, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    destinationProductId = SplitToID(pnpIdSubItems[subIndex]);
                }
            }
        }

        /// <summary>
        /// Needs exactly one underscore; "VID_1A2B" gives "1A2B", read as hex. Text after the
        /// underscore that is not valid hex makes Convert.ToUInt32 throw.
        /// </summary>
        private uint SplitToID(string targetIdMixString)
        {
            uint result = 0U;

            if (string.IsNullOrEmpty(targetIdMixString) || string.IsNullOrWhiteSpace(targetIdMixString))
            {
                return result;
            }

            string[] pnpVendorIdWithHex = targetIdMixString.Split(new char[] { '_' });

            if (pnpVendorIdWithHex.Count() != 2)
            {
                return result;
            }

            result = Convert.ToUInt32(pnpVendorIdWithHex[1], 16);

            return result;
        }

        private void PNPDeviceIdToVendorDeviceIdByVendorString(string sourcePNPDeviceId, out uint destinationVendorId, out uint destinationProductId)
        {
            destinationVendorId = 0;
            destinationProductId = 0;

            if (string.IsNullOrEmpty(sourcePNPDeviceId) || string.IsNullOrWhiteSpace(sourcePNPDeviceId))
            {
                return;
            }

            // IndexOf greater than 0 counts a match only when the text is not at the very start. A
            // VEN_WDC match is checked second, so it overrides an earlier VEN_VISION result.
            if (sourcePNPDeviceId.IndexOf("VEN_VISION") > 0)
            {
                destinationVendorId = 1044;

                if (sourcePNPDeviceId.IndexOf("PROD_DRIVE") > 0)
                {
                    destinationProductId = 8245;
                }
            }

            if (sourcePNPDeviceId.IndexOf("VEN_WDC") > 0)
            {
                destinationVendorId = 4184;
                destinationProductId = 0;
            }
        }



        /// <summary>
        /// Example: "SCSI\DISK&amp;VEN_ABC&amp;PROD_XYZ\0" splits into three '&amp;' parts, giving
        /// vendor "ABC" and product "XYZ". With fewer than three parts, both stay empty.
        /// </summary>
        private void PNPDeviceIdToVendorDeviceId(string sourcePNPDeviceId, out string destinationVendorId, out string destinationProductId)
        {
            string targetInfoText = string.Empty;
            int totoItemCount = 0;

            destinationVendorId = string.Empty;
            destinationProductId = string.Empty;

            if (string.IsNullOrEmpty(sourcePNPDeviceId) || string.IsNullOrWhiteSpace(sourcePNPDeviceId))
            {
                return;
            }

            string[] pnpIdTitleItems = sourcePNPDeviceId.Split(new char[] { '\\' });

            if (pnpIdTitleItems.Count() < 2)
            {
                return;
            }

            targetInfoText = pnpIdTitleItems[1].Trim();

            if (string.IsNullOrEmpty(targetInfoText) || string.IsNullOrWhiteSpace(targetInfoText))
            {
                return;
            }

            string[] pnpIdSubItems = targetInfoText.Split(new char[] { '&' });

            if (pnpIdSubItems.Count() < 3)
            {
                return;
            }

            totoItemCount = pnpIdSubItems.Count();

            for (int subIndex = 0; subIndex < totoItemCount; subIndex++)
            {
                if (pnpIdSubItems[subIndex].IndexOf(TXT_PREFIX_VENDOR, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    // The Substring offsets 4 and 5 are the lengths of "VEN_" and "PROD_". If a
                    // part repeats a prefix, the last match wins.
                    destinationVendorId = pnpIdSubItems[subIndex].Substring(4);
                }
                else if (pnpIdSubItems[subIndex].IndexOf(TXT_PREFIX_PRODUCT, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    destinationProductId = pnpIdSubItems[subIndex].Substring(5);
                }
            }
        }
    }
}
