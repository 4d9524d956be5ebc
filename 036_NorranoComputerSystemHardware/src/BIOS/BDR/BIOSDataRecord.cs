/*
 * Holds the decoded fields of one BIOS data record as plain settable values, kept apart from the
 * raw memory structure it is read from. BIOSDataRecordAid fills one of these from mapped flash
 * memory, then caches a clone of it. Its SMI port and motherboard queries later read from that
 * clone. Clone gives a copy that changes to the source cannot reach, and Equals compares records
 * field by field.
 */
using System;

namespace Norrano.ComputerSystemHardware.BIOS.BDR
{
    public class BIOSDataRecord
        : IEquatable<BIOSDataRecord>
    {
        /// <summary>
        /// Built from the raw four-byte identifier by BitConverter, so the number follows the
        /// machine's byte order.
        /// </summary>
        public uint BdrID { get; set; }
        public UInt32 TotalLength { get; set; }
        /// <summary>
        /// The reader only builds a record after the raw signature matches its expected value, so a
        /// filled record carries that value here and a default record carries zero.
        /// </summary>
        public UInt16 Signature2 { get; set; }
        public Version BdrVersion { get; set; }
        public Version FWUtilityVersion { get; set; }
        public Version SWUtilityVersion { get; set; }
        public UInt64 BiosPartNumber { get; set; }
        /// <summary>
        /// Four raw bytes packed into one number; GetMotherboardInfo turns it back into bytes and
        /// then text, so the byte order must match the one BitConverter used to pack it.
        /// </summary>
        public UInt32 BiosVersion { get; set; }
        /// <summary>
        /// Stays at DateTime's default when the stored year, month and day do not parse as a date.
        /// </summary>
        public DateTime BiosDate { get; set; }
        public UInt64 ProjectID { get; set; }
        public UInt16 SwSmiPort { get; set; }
        public UInt16 BDRSwSmi { get; set; }
        /// <summary>
        /// Trailing NUL characters are trimmed when the record is read.
        /// </summary>
        public string ModelName { get; set; }

        /// <summary>
        /// Copies every property into a new record; the Version and string values are shared
        /// references, but neither type can change after creation, so edits to one record never
        /// reach the other.
        /// </summary>
        public object Clone()
        {
            return new BIOSDataRecord() {
                BdrID = this.BdrID,
                TotalLength = TotalLength,
                Signature2 = Signature2,
                BdrVersion = BdrVersion,
                FWUtilityVersion = FWUtilityVersion,
                SWUtilityVersion = SWUtilityVersion,
                BiosPartNumber = BiosPartNumber,
                BiosVersion = BiosVersion,
                BiosDate = BiosDate,
                ProjectID = ProjectID,
                SwSmiPort = SwSmiPort,
                BDRSwSmi = BDRSwSmi,
                ModelName = ModelName
            };
        }

        /// <summary>
        /// Checks one field at a time and returns false at the first difference; the Version fields
        /// go through Version's inequality operator, which compares values rather than references.
        /// </summary>
        public bool Equals(BIOSDataRecord other)
        {
            bool Result = false;

            if (this.BdrID != other.BdrID)
            {
                return Result;
            }

            if (this.TotalLength != other.TotalLength)
            {
                return Result;
            }

            if (this.Signature2 != other.Signature2)
            {
                return Result;
            }

            if (this.BdrVersion != other.BdrVersion)
            {
                return Result;
            }

            if (this.FWUtilityVersion != other.FWUtilityVersion)
            {
                return Result;
            }

            if (this.SWUtilityVersion != other.SWUtilityVersion)
            {
                return Result;
            }

            if (this.BiosPartNumber != other.BiosPartNumber)
            {
                return Result;
            }

            if (this.BiosVersion != other.BiosVersion)
            {
                return Result;
            }

            if (this.BiosDate != other.BiosDate)
            {
                return Result;
            }

            if (this.SwSmiPort != other.SwSmiPort)
            {
                return Result;
            }

            if (this.BDRSwSmi != other.BDRSwSmi)
            {
                return Result;
            }

            // Case is ignored under the invariant culture, so "abc" and "ABC" match, and two null
            // names also compare as equal.
            if(string.Compare(this.ModelName, other.ModelName, true, System.Globalization.CultureInfo.InvariantCulture) != 0)
            {
                return Result;
            }

            // Reached only when none of the checks above returned early.
            Result = true;

            return Result;
        }
    }
}
