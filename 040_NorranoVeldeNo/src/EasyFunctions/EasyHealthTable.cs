namespace Norrano.VeldeNo.EasyFunctions
{
    /// <summary>
    /// Norrano Health table Interface.
    /// </summary>
    internal class EasyHealthTable
    {
        /// <summary>
        /// Holds no state and does nothing on construction.
        /// </summary>
        public EasyHealthTable()
        {
        }
    }
}
