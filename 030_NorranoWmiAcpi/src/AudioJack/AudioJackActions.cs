/*
 * Jack event codes: 0 means unplugged and 1 means plugged in.
 */
namespace Norrano.WmiAcpi.AudioJack
{
    public enum AudioJackActions
    {
        UnPlug,
        Plug,
    }
}
