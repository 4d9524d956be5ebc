namespace Norrano.ControlHelper
{
    /// <summary>
    /// Windows implement this to move their grids again, for example after a resize.
    /// </summary>
    public interface IDynamicGridArea
    {
        /// <summary>
        /// Adjust grids' position on this window
        /// </summary>
        void ArrangeGrids();
    }
}
