/*
 * Two fan control modes, implicitly numbered AUTO = 0 and MANUAL = 1.
 */
namespace Norrano.GraphicsCard.Synchronization
{
    enum GVCONFIG_FANCTRL_MODE
    {
        GVCONFIG_FANCTRL_MODE_AUTO,
        GVCONFIG_FANCTRL_MODE_MANUAL,
    }
}
