/*
 * Kinds of connector a display can be attached through, as numbered values. No member has the
 * value 9, so a raw 9 cast to this type has no name.
 */
namespace Norrano.GraphicsCard
{
    public enum DisplayConnectorType
    {
        Unknown = 0,
        VGA = 1,
        DVI_D = 2,
        DVI_I = 3,
        ATICVDONGLE_NTS = 4,
        ATICVDONGLE_JPN = 5,
        ATICVDONGLE_NONI2C_JPN = 6,
        ATICVDONGLE_NONI2C_NTSC = 7,
        PROPRIETARY = 8,
        HDMI_TYPE_A = 10,
        HDMI_TYPE_B = 11,
        SVIDEO = 12,
        Composite = 13,
        RCA_3COMPONENT = 14,
        DisplayPort = 15,
        EDP = 16,
        WirelessDisplay = 17,
    }
}
