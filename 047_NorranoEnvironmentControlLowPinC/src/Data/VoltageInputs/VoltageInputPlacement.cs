/*
 * Describes one voltage input by its index, a display title and the chip model it belongs to.
 */
using System;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.Data.VoltageInputs
{
    /// <summary>
    /// 
    /// </summary>
    public class VoltageInputPlacement
    {
        /// <summary>
        /// 
        /// </summary>
        public VoltageInputPlacement()
        {
            // An Index of -1 and ChipModels.Unknown mark an unset entry, which the lookups never
            // match by index.
            Index = -1;
            Title = string.Empty;
            ChipModel = ChipModels.Unknown;
        }

        /// <summary>
        /// 
        /// </summary>
        public Int32 Index { get; set; }

        /// <summary>
        /// 
        /// </summary>
        public String Title { get; set; }

        /// <summary>
        /// 
        /// </summary>
        public ChipModels ChipModel { get; set; }
    }
}
