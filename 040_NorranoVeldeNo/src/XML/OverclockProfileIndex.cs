/*
 * Numbers profile slots 1 to 5, between UnknownProfile (0) and MaxProfile (6).
 */
namespace Norrano.VeldeNo.XML
{
    public enum OverclockProfileIndex
    {
        UnknownProfile,
        Profile1,
        Profile2,
        Profile3,
        Profile4,
        Profile5,
        MaxProfile
    }
}
