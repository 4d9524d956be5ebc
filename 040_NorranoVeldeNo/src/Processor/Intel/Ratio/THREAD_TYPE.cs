namespace Norrano.VeldeNo.Processor.Intel.Ratio
{
    /// <summary>
    /// The kind of a logical processor of a hybrid processor, as the ratio managers sort them:
    /// ProcessorInterpretor.GetCoreType gives 1 for an efficient (Atom) core and 2 for a
    /// performance core; PCORE_LOW is the managers' other performance-core kind, which
    /// GetCoreType does not give.
    /// </summary>
    internal enum THREAD_TYPE : uint
    {
        ATOM = 1,
        PCORE_HIGH = 2,
        PCORE_LOW = 3
    }
}
