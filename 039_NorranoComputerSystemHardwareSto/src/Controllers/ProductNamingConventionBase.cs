/*
 * Selects a product naming rule set and names a storage vendor from text found in a model number.
 * CreateInstance returns a shared, lazily created object held in a static field for each version,
 * so repeated calls for the same version return the same object. Subclasses supply the
 * manufacturer and serial checks and can call ToVendor, which scans a model number for known
 * vendor names.
 */
using System;

namespace Norrano.ComputerSystemHardware.Storage.Controllers
{
    internal abstract class ProductNamingConventionBase
    {
        public const String TXT_VENDOR_NORRANO = "NORRANO";
        public const String TXT_VENDOR_REALTEK = "RealTek";
        public const String TXT_VENDOR_INTEL = "Intel";
        public const String TXT_VENDOR_WDC = "WDC";
        public const String TXT_VENDOR_KINGSTON = "KINGSTON";

        /// <summary>
        /// Each field stays null until CreateInstance first asks for its version. After that, the
        /// same object is returned for every later request.
        /// </summary>
        protected static ProductNamingConventionV1 m_instance;
        protected static ProductNamingConventionV2 m_instanceV2;

        protected const int VAL_INDEX_0_PREFIX_VENDOR = 0;

        public ProductNamingRules RuleVersion { get; protected set; }

        public static ProductNamingConventionBase CreateInstance(ProductNamingRules versionSelection)
        {
            ProductNamingConventionBase retInstance = null;

            // Only Version2 gets its own object. Version1, or any other value, falls through to
            // default and returns the Version1 instance.
            switch (versionSelection)
            {
                case ProductNamingRules.Version2:
                    {
                        if (m_instanceV2 == null)
                        {
                            m_instanceV2 = new ProductNamingConventionV2();
                        }
                        retInstance = m_instanceV2;
                    }
                    break;

                default:
                    {
                        if (m_instance == null)
                        {
                            m_instance = new ProductNamingConventionV1();
                        }
                        retInstance = m_instance;
                    }
                    break;
            }

            return retInstance;
        }

        /// <summary>
        /// Case-insensitive substring search, tried in a fixed order where the first hit wins.
        /// Example: "Intel WDC drive" yields Intel, because WDC is never reached. When no name
        /// matches, the result is Unknown. A null argument is not checked here, so IndexOf throws
        /// on it.
        /// </summary>
        protected StorageManufacturers ToVendor(String sourceModelNumber)
        {
            StorageManufacturers retValue = StorageManufacturers.Unknown;

            StringComparison strComparison = StringComparison.InvariantCultureIgnoreCase;

            if (sourceModelNumber.IndexOf(TXT_VENDOR_NORRANO, strComparison) >= 0)
            {
                retValue = StorageManufacturers.Norrano;
                return retValue;
            }

            if (sourceModelNumber.IndexOf(TXT_VENDOR_REALTEK, strComparison) >= 0)
            {
                retValue = StorageManufacturers.RealTek;
                return retValue;
            }

            if (sourceModelNumber.IndexOf(TXT_VENDOR_INTEL, strComparison) >= 0)
            {
                retValue = StorageManufacturers.Intel;
                return retValue;
            }

            if (sourceModelNumber.IndexOf(TXT_VENDOR_WDC, strComparison) >= 0)
            {
                retValue = StorageManufacturers.WDC;
                return retValue;
            }

            if (sourceModelNumber.IndexOf(TXT_VENDOR_KINGSTON, strComparison) >= 0)
            {
                retValue = StorageManufacturers.Kingston;
                return retValue;
            }

            return retValue;
        }


        /// <summary>
        /// Subclasses must resolve a manufacturer from a model number, optionally with a serial
        /// number, and must decide whether a serial number is well formed.
        /// </summary>
        public abstract StorageManufacturers ToManufacturer(String sourceModelNumber);
        public abstract StorageManufacturers ToManufacturer(String sourceModelNumber, String sourceSerialNumber);
        public abstract Boolean IsSerialNumberFormatCorrect(String sourceSerialNumber);
    }
}
