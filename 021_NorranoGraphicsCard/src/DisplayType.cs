/*
 * Kinds of display device, with Monitor as the zero default.
 */
namespace Norrano.GraphicsCard
{
    public enum DisplayType
    {
        Monitor = 0,
        Television = 1,
        LcdPanel = 2,
        DigitalFlatPanel = 3,
        ComponentVideo = 4,
        Projector = 5,
    }
}
