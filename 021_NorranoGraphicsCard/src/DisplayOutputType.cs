/*
 * Kinds of output signal a display can use, from composite to digital.
 */
namespace Norrano.GraphicsCard
{
    public enum DisplayOutputType
    {
        Unknown = 0,
        Composite = 1,
        SVideo = 2,
        Analog = 3,
        Digital = 4,
    }
}
