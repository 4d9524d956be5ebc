namespace Norrano.VeldeNo.Mainboard
{
    enum SeriesChipsets
    {
        /// <summary>
        /// Zero means the chipset was not matched; the Intel and AMD series follow in one shared
        /// numbering.
        /// </summary>
        Unknow,
        Intel_Z97Series,
        Intel_H97Series,
        Intel_Z87Series,
        Intel_Z85Series,
        Intel_H81Series,
        Intel_H86Series,
        Intel_H87Series,
        Intel_Q85Series,
        Intel_Q87Series,
        Intel_B85Series,
        Intel_X99Series,
        AMD_AM2Series,
        AMD_AM3Series,
        AMD_FM1Series,
        AMD_AM3PlusSeries,
        AMD_FM2Series,
        AMD_FM2PlusSeries
    }

    enum Model
    {
        /// <summary>
        /// Starts explicitly at 0 and each following model takes the next integer, so inserting a
        /// model renumbers all after it.
        /// </summary>
        G1SNIPER3 = 0,
        G1SNIPER3S,
        Z77XD3H,
        Z77UD5H,
        Z77XUD3H,
        H77MD3H,
        Z77MXD3H,
        Z77MD3H,
        B75D3V,
        P75D3,
        P75MD3H,
        B75MD3V,
        Q77MD2H,
        Z77D3H,
        H77D3H,
        Z77DS3H,
        H77DS3H
    }
}
