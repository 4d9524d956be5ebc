namespace Norrano.VeldeNo.PowerManagement
{
    /// <summary>
    /// The regulator chip a PowerRegister sits in. The unlock/relock loops stop at the first
    /// NCT3933, Any or Unknown entry.
    /// </summary>
    public enum PowerRegisterModels
    {
        Unknown = 0,
        Any,
        IR35201,
        IR35204,
        ISL69133,
        ISL69138,
        ISL95866_VRA,
        ISL95866_VRB,
        NCT3933
    }
}
