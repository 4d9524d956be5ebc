namespace Norrano.VeldeNo.Processor.Amd.Graphics
{
    /// <summary>
    /// What AMDRyzenMasterCmd.exe (016) is asked to export or import, passed as its --Type number:
    /// GFXClockGen, the integrated graphics clock and voltage, is the number of
    /// OverClockControlTypes.Graphic, the only type that program handles.
    /// </summary>
    internal enum AMDDriverIOType
    {
        GFXClockGen = 2
    }
}
