/*
 * Base for the vendor-specific bus helpers: it holds a Flags value naming the available buses and
 * a table from application IDs to a bus type, and ToBusType combines the two. Flags and the table
 * start empty; derived classes set Flags through its protected setter and can fill a table with
 * GenerateDDR5Table. When both SMBus and I2C are flagged, the table decides and unlisted IDs fall
 * back to I2C. With one bus flagged, that bus is returned for every nonzero ID.
 */
using System;
using System.Collections.Generic;

namespace Norrano.WmiAcpi.PowerManagement
{
    /// <summary>
    /// 
    /// </summary>
    internal class VoltageDeviceBusHelperBase : IVoltageDeviceBusHelper
    {
        /// <summary>
        /// 
        /// </summary>
        protected Dictionary<UInt32, VoltageBusTypes> m_deviceBusRelativeTable;

        /// <summary>
        /// 
        /// </summary>
        public VoltageDeviceBusHelperBase()
        {
            this.m_deviceBusRelativeTable = new Dictionary<UInt32, VoltageBusTypes>();
            this.Flags = VoltageBusTypes.None;
        }

        /// <summary>
        /// 
        /// </summary>
        public static bool IsOnlyOneSet(VoltageBusTypes targetFlags)
        {
            // Returns true when exactly one of SMBus and I2C is set: SMBus alone or I2C alone give
            // true, both give false, and None or a value holding neither also gives false.
            bool result = false;

            bool hasSMBus = false;
            bool hasI2C = false;

            if (targetFlags == VoltageBusTypes.None)
            {
                return result;
            }

            hasSMBus = targetFlags.HasFlag(VoltageBusTypes.SMBus);
            hasI2C = targetFlags.HasFlag(VoltageBusTypes.I2C);

            if (hasSMBus && !hasI2C)
            {
                result = true;
            }
            else if (hasSMBus)
            {
                result = false;
            }
            else if (hasI2C)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// 
        /// </summary>
        public VoltageBusTypes Flags
        {
            get;
            protected set;
        }

        /// <summary>
        /// 
        /// </summary>
        public virtual VoltageBusTypes ToBusType(UInt32 targetApplicationID)
        {
            VoltageBusTypes busType = VoltageBusTypes.None;

            VoltageBusTypes selection = VoltageBusTypes.None;

            bool hasSMBus = false;
            bool hasI2C = false;

            // ID 0 and an empty Flags both answer None before any table lookup.
            if (targetApplicationID == 0x00000000)
            {
                return busType;
            }

            if (this.Flags == VoltageBusTypes.None)
            {
                return busType;
            }

            hasSMBus = this.Flags.HasFlag(VoltageBusTypes.SMBus);
            hasI2C = this.Flags.HasFlag(VoltageBusTypes.I2C);

            if (hasSMBus && hasI2C)
            {
                // With both buses flagged but an empty table, the result stays None rather than
                // I2C; only a filled table enables the I2C fallback.
                if (!CheckEmptyRelativeTable())
                {
                    if (CheckExistInRelativeTable(targetApplicationID, out selection))
                    {
                        busType = selection;
                    }
                    else
                    {
                        // Example with the DDR5 table loaded: 0x00010001 maps to SMBus, while
                        // 0x00010002 is not listed and maps to I2C.
                        busType = VoltageBusTypes.I2C;
                    }
                }
            }
            else if (hasSMBus)
            {
                busType = VoltageBusTypes.SMBus;
            }
            else if (hasI2C)
            {
                busType = VoltageBusTypes.I2C;
            }

            return busType;
        }

        /// <summary>
        /// 
        /// </summary>
        protected virtual void GenerateDDR5Table(ref Dictionary<UInt32, VoltageBusTypes> pDeviceBusRelativeTable)
        {
            UInt32 applicationID = 0x00000000;
            VoltageBusTypes busTypeSelection = VoltageBusTypes.SMBus;

            if (pDeviceBusRelativeTable == null)
            {
                return;
            }

            // Clearing first lets the table be rebuilt on a repeat call, since Add throws on a
            // duplicate key.
            if (pDeviceBusRelativeTable.Count > 0)
            {
                pDeviceBusRelativeTable.Clear();
            }

            // The step grows on each pass (1, 2, 3, 4), so this block adds 0x00010001, 0x00010003,
            // 0x00010006 and 0x0001000A. The three blocks below repeat the pattern from
            // 0x00010010, 0x00010020 and 0x00010030, giving 16 keys in all, each mapped to SMBus.
            applicationID = 0x00010000;
            for (uint i = 1; i <= 4; i += 1)
            {
                applicationID += i;

                pDeviceBusRelativeTable.Add(applicationID, busTypeSelection);
            }

            applicationID = 0x00010010;
            for (uint i = 1; i <= 4; i += 1)
            {
                applicationID += i;

                pDeviceBusRelativeTable.Add(applicationID, busTypeSelection);
            }

            applicationID = 0x00010020;
            for (uint i = 1; i <= 4; i += 1)
            {
                applicationID += i;

                pDeviceBusRelativeTable.Add(applicationID, busTypeSelection);
            }

            applicationID = 0x00010030;
            for (uint i = 1; i <= 4; i += 1)
            {
                applicationID += i;

                pDeviceBusRelativeTable.Add(applicationID, busTypeSelection);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        protected bool CheckEmptyRelativeTable()
        {
            bool result = true;

            if (this.m_deviceBusRelativeTable != null && this.m_deviceBusRelativeTable.Count > 0)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// 
        /// </summary>
        protected bool CheckExistInRelativeTable(UInt32 targetApplicationID, out VoltageBusTypes pBusSelection)
        {
            bool result = false;

            pBusSelection = VoltageBusTypes.None;

            if (m_deviceBusRelativeTable == null || m_deviceBusRelativeTable.Count == 0)
            {
                return result;
            }

            result = this.m_deviceBusRelativeTable.TryGetValue(targetApplicationID, out pBusSelection);

            return result;
        }
    }
}
