namespace Norrano.SystemInformation.Mainboard
{
    public enum MotherboardLedFormFactors
    {
        /// <summary>
        /// MicroATX is 0 and therefore the default form factor.
        /// </summary>
        MicroATX,
        ATXSmall,
        ATXBig,
        MiniITX,

        // The form factors 034's board picker reads from MotherboardLedInfo. Nothing in the
        // project tells whether they are the four above under other names (SFF has no match
        // above), so they are values of their own.
        ATX,
        ATX_MicroATX,
        AmpmITX,
        SFF,
    }
}
