namespace Norrano.VeldeNo.Processor.Amd.Graphics
{
    public enum AmdRyzenMemoryInterleavingMode
    {
        /// <summary>
        /// These members take the implicit values 0, 1 and 2; MAX_INTERLEAVE_VALUE is 3, one past
        /// the last valid mode.
        /// </summary>
        eNone,
        eChannelMode, //Interleaving between channels
        eDieMode,  //Interleaving between dies

        MAX_INTERLEAVE_VALUE // for index check.
    };
}
