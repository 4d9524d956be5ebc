using System.Windows;

namespace Norrano.UserControls.ControlHelper
{
    /// <summary>
    /// Implemented by controls whose grid items are laid out through ArrangeGrids.
    /// </summary>
    public interface IDynamicGridArea
    {
        /// <summary>
        /// Arrange grid items, usually used with dynamically adding items.
        /// </summary>
        void ArrangeGrids();
    }
}
