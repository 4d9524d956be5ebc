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
    }
}
