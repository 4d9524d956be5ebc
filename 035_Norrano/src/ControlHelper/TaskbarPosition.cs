/*
 * Screen edge holding the taskbar; Unknown is -1, so Left starts at 0.
 */
namespace Norrano.ControlHelper
{
    public enum TaskbarPosition
    {
        Unknown = -1,
        Left,
        Top,
        Right,
        Bottom,
    }
}
