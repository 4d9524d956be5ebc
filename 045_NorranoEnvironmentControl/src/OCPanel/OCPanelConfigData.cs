using System;
using System.Linq;

namespace Norrano.EnvironmentControl.OCPanel
{
    /// <summary>
    /// Holds one OCPanel setting: raw integer values plus the attribute bits that OCPanelConvert
    /// decodes into read-only, control type and refresh flags.
    /// </summary>
    public class OCPanelConfigData
    {
        public OCPanelConfigData()
        {
            ApplicationID = 0;
            CurrentValue = 0;
            DefaultValue = 0;
            Attribute = 0;
            // ValueRange starts non-null so CompareToValueRange and ToCurrentValue can read
            // Maximum, Minimum and Precision on a fresh object.
            ValueRange = new OCPanelValueRange();
        }

        /// <summary>
        /// The Application ID to identity pin on AP.
        /// </summary>
        public int ApplicationID { get; set; }

        /// <summary>
        /// The Current status to identity voltage level, BCLK level or others value.
        /// Note. Need to convert to be float.
        /// </summary>
        public UInt32 CurrentValue { get; set; }

        /// <summary>
        /// The default status to identity voltage level, BCLK level or others value.
        /// Note. Need to convert to be float.
        /// </summary>
        public UInt32 DefaultValue { get; set; }

        /// <summary>
        /// Value ralate to the control type of AP.
        /// Include value range(Maximum, Minimum and Precision).
        /// </summary>
        /// <remarks>
        /// No precision if this data is writting from OCPanel.
        /// Using current value to identify the precision by our self.
        /// Please refer to Table 5-5 in OCPanel 2.0 Spec.
        /// </remarks>
        public OCPanelValueRange ValueRange { get; set; }

        /// <summary>
        /// The Attribute to identity permission and available.
        /// Please refer to 1.5.3.2 of OCPanel 2.0 Spec.
        /// </summary>
        public UInt32 Attribute { get; set; }

        /// <summary>
        /// Compare current value to other OCPanel Config Data.
        /// </summary>
        /// <param name="targetConfigData">Specific the other config data.</param>
        /// <returns>
        /// < 0 if this.CurrentValue < targetConfigData.CurrentValue
        /// = 0 if this.CurrentValue = targetConfigData.CurrentValue
        /// > 0 if this.CurrentValue > targetConfigData.CurrentValue
        /// </returns>
        public int CompareTo(OCPanelConfigData targetConfigData)
        {
            // Only CurrentValue takes part; ApplicationID, Attribute and ValueRange are ignored,
            // so two settings for different pins can compare equal.
            int result = 0;

            if (this.CurrentValue > targetConfigData.CurrentValue) // Value is High
            {
                result = 1;
            }
            else if (this.CurrentValue < targetConfigData.CurrentValue) // Value is Low.  
            {
                result = -1;
            }
            else // Value is equal.  
            {
                result = 0;
            }

            return result;
        }

        /// <summary>
        /// Compare current value to other OCPanel Valuse Range.
        /// </summary>
        /// <param name="targetConfigData">Specific the other config data.</param>
        /// <returns>
        /// < 0 if this.CurrentValue < targetConfigData.ValueRange.Minimum
        /// = 0 if this.CurrentValue between targetConfigData.ValueRange.Maximum and targetConfigData.ValueRange.Minimum
        /// > 0 if this.CurrentValue > targetConfigData.ValueRange.Maximum
        /// </returns>
        public int CompareToValueRange(OCPanelConfigData targetConfigData)
        {
            // The Maximum test runs first, so if a range has Minimum above Maximum, a value above
            // Maximum still returns 1.
            int result = 0;

            // Both bounds are inclusive: a value equal to Maximum or Minimum returns 0.
            if (this.CurrentValue > targetConfigData.ValueRange.Maximum) // Value is High
            {
                result = 1;
            }
            else if (this.CurrentValue < targetConfigData.ValueRange.Minimum) // Value is Low.  
            {
                result = -1;
            }
            else // Value is in range.  
            {
                result = 0;
            }

            return result;
        }
    }
}
