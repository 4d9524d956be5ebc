/*
 * Raw panel button codes: 0 is None, 1 has no member, and 2 to 7 are buttons.
 */
namespace Norrano.WmiAcpi.Overclock.Buttons
{
    public enum OverclockPanelButtons
    {
        None = 0,
        RatioDown = 2,
        RatioUp = 3,
        BCLKDown = 4,
        BCLKUp = 5,
        BCLKGearDown = 6,
        BCLKGearUp = 7,
    }
}
