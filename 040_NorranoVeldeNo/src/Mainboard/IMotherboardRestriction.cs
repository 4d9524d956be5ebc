using Norrano.VeldeNo.Common;

namespace Norrano.VeldeNo.Mainboard
{
    /// <summary>
    /// Motherboard Restrction.
    /// </summary>
    internal interface IMotherboardRestriction
    {
        /// <summary>
        /// Checks system restirction.
        /// </summary>
        /// <param name="targetDataType"></param>
        bool IsEditable(TuningConfigDataType targetDataType);
    }
}
