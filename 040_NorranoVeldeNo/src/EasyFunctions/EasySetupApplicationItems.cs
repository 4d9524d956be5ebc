namespace Norrano.VeldeNo.EasyFunctions
{
    /// <summary>
    /// Application ids of the Easy Setup tuning items the Haswell-E / Ivy Bridge-E ratio classes
    /// add: per-core ratio items are "first id + core index" in four blocks (1-6 active cores from
    /// 0x03, 7-8 from 0x1C, 9-16 from 0x27, 17 and up from 0x2F), as the other ratio classes number
    /// them; the ring ratio limit is 0x4000.
    /// </summary>
    public enum EasySetup_SaveApplicationDataItem
    {
        EasySetup_PER_CORE_Ratio = 0x03
    }

    public enum EasySetup_SaveApplicationDataItemX
    {
        EasySetup_PER_CORE_RatioX = 0x1C - 6
    }

    public enum EasySetup_SaveApplicationDataItemX1
    {
        EasySetup_PER_CORE_RatioX1 = 0x27
    }

    public enum EasySetup_SaveApplicationDataItemX2
    {
        EasySetup_PER_CORE_RatioX2 = 0x2F
    }

    public enum EasySetup_HardwareLiteItemID
    {
        EasySetup_RING_RATIO_LIMIT = 0x4000
    }
}
