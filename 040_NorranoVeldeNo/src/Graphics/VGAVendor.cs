namespace Norrano.VeldeNo.Graphics
{
    /// <summary>
    /// Maker of the discrete graphics card ExternalGPU found (by the PCI vendor ID of the card).
    /// </summary>
    public enum VGAVendor
    {
        Unknown,
        nVidia,
        ATi,
    }

    /// <summary>
    /// The setting ExternalGPU.GetData/SetData reads or writes.
    /// </summary>
    public enum VGA_CONTROL_TYPE
    {
        GPUFrequency,
        MemoryFrequency,
        GPUVoltage,
        Power,
    }
}
