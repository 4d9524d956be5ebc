namespace Norrano.VeldeNo.Mainboard
{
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
