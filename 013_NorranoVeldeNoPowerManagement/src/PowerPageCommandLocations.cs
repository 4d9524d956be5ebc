namespace Norrano.VeldeNo.PowerManagement
{
    /// <summary>
    /// The PMBus page (loop) a register belongs to on a two-loop controller. Disable (None): the
    /// register needs no PAGE command; Loop1 is page 0, Loop2 page 1.
    /// </summary>
    public enum PowerPageCommandLocations
    {
        Disable = 0,
        None = Disable,
        Loop1,
        Loop2
    }
}
