namespace Norrano.GraphicsCard.Nvidia
{
    /// <summary>
    /// Status codes returned by the NVIDIA library calls (0 is success).
    /// </summary>
    internal enum NvAPI_Status
    {
        NVAPI_OK = 0,
        NVAPI_INVALID_ARGUMENT = -5,
        NVAPI_NOT_SUPPORTED = -104,
    }
}
