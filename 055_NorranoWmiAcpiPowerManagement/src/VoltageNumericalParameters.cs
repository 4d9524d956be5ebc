/*
 * Models a numeric voltage setting as a list of segments. VoltageNumericalSegmentItem holds one
 * segment's Minimum, Maximum, Step and Precision; VoltageNumericalSegmentParameter holds Current,
 * Default, Unit, OperationMode and the ordered Range list. Both Clone methods build new objects,
 * and the parameter also clones each segment, so a copy can be edited without touching the
 * original. Segments compare by value, and the parameter's Equals relies on that through its list
 * comparison.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Norrano.WmiAcpi.PowerManagement
{
    /// <summary>
    /// 
    /// </summary>
    public class VoltageNumericalSegmentItem : IEquatable<VoltageNumericalSegmentItem>
    {
        /// <summary>
        /// 
        /// </summary>
        public VoltageNumericalSegmentItem()
        {
            this.Minimum = 0;
            this.Maximum = 0;
            this.Step = 0;
            this.Precision = 0;
        }

        /// <summary>
        /// 
        /// </summary>
        public int Minimum
        {
            get;
            set;
        }

        /// <summary>
        /// 
        /// </summary>
        public int Maximum
        {
            get;
            set;
        }

        /// <summary>
        /// 
        /// </summary>
        public UInt32 Step
        {
            get;
            set;
        }

        /// <summary>
        /// 
        /// </summary>
        public UInt32 Precision
        {
            get;
            set;
        }

        /// <summary>
        /// 
        /// </summary>
        public Object Clone()
        {
            // All four fields are value types, so this new object is fully independent of the
            // source.
            return new VoltageNumericalSegmentItem
            {
                Minimum = this.Minimum,
                Maximum = this.Maximum,
                Step = this.Step,
                Precision = this.Precision
            };
        }

        /// <summary>
        /// 
        /// </summary>
        public bool Equals(VoltageNumericalSegmentItem other)
        {
            // All four fields must match, and other must not be null. For example, {0, 100, 5, 2}
            // and {0, 100, 5, 3} differ only in Precision and are not equal.
            bool result = false;

            if (this.Minimum != other.Minimum)
            {
                return result;
            }

            if (this.Maximum != other.Maximum)
            {
                return result;
            }

            if (this.Step != other.Step)
            {
                return result;
            }

            if (this.Precision != other.Precision)
            {
                return result;
            }

            result = true;
            return result;
        }
    }

    /// <summary>
    /// Voltage Segment Configuration
    /// </summary>
    public class VoltageNumericalSegmentParameter : IEquatable<VoltageNumericalSegmentParameter>
    {
        /// <summary>
        /// 
        /// </summary>
        public VoltageNumericalSegmentParameter()
        {
            this.Unit = string.Empty;
            this.Current = 0;
            this.Default = 0;
            // Range starts as an empty list so that Clone can iterate it and Equals can read its
            // Count without null checks.
            this.Range = new List<VoltageNumericalSegmentItem>();
            this.OperationMode = VoltageOperationModes.Unknown;
        }

        /// <summary>
        /// 
        /// </summary>
        public string Unit
        {
            get;
            set;
        }

        /// <summary>
        /// 
        /// </summary>
        public int Current
        {
            get;
            set;
        }

        /// <summary>
        /// 
        /// </summary>
        public int Default
        {
            get;
            set;
        }

        /// <summary>
        /// 
        /// </summary>
        public List<VoltageNumericalSegmentItem> Range
        {
            get;
            set;
        }

        /// <summary>
        /// 
        /// </summary>
        public VoltageOperationModes OperationMode
        {
            get;
            set;
        }

        /// <summary>
        /// 
        /// </summary>
        public Object Clone()
        {
            VoltageNumericalSegmentParameter clonedData = null;

            clonedData = new VoltageNumericalSegmentParameter
            {
                Unit = this.Unit,
                Current = this.Current,
                Default = this.Default,
                OperationMode = this.OperationMode,
            };
            // Each segment is cloned rather than added by reference, so editing a segment in the
            // copy leaves the original's segment unchanged.
            foreach (VoltageNumericalSegmentItem item in this.Range)
            {
                clonedData.Range.Add((VoltageNumericalSegmentItem)item.Clone());
            }

            return clonedData;
        }

        /// <summary>
        /// 
        /// </summary>
        public bool Equals(VoltageNumericalSegmentParameter other)
        {
            bool result = false;

            if (this.Current != other.Current)
            {
                return result;
            }

            if (this.Default != other.Default)
            {
                return result;
            }

            // The Range lists are compared item by item, in order; Unit and OperationMode are
            // not compared.
            if (this.Range.Count != other.Range.Count)
            {
                // Lists of different length end the check here, before any segment is compared.
                return result;
            }

            // SequenceEqual uses the default equality comparer, which picks
            // VoltageNumericalSegmentItem's IEquatable Equals, so segments match by their four
            // fields rather than by reference. Two lists holding the same segments in a different
            // order are unequal.
            if (!this.Range.SequenceEqual(other.Range))
            {
                return result;
            }

            result = true;
            return result;
        }
    }
}
