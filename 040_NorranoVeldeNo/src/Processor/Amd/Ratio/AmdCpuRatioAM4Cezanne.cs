/*
 * Adapts the Renoir handler: the constructor reports no core performance boost entries and stores
 * the ratio returned by RetrieveDefaultRatio in a private DefaultRatio property at construction
 * time.
 */
using FindData = Norrano.VeldeNo.Common.FindData;

using YccWrapper = Norrano.Win32.YCC.NativeYccMethodWrapper;

using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.EasyFunctions;



namespace Norrano.VeldeNo.Processor.Amd.Ratio
{
    internal class AmdCpuRatioAM4Cezanne : AmdCpuRatioAM4Renoir
    {
        public AmdCpuRatioAM4Cezanne()
            : this(null) { }

        public AmdCpuRatioAM4Cezanne(EasySetupTableManagement oEasySetupTableManager)
            : base(oEasySetupTableManager)
        {
            CorePerformanceBoostCount = 0; // Cezanne has no CorePerformanceBoostCount
            DefaultRatio = RetrieveDefaultRatio();
        }

        private uint DefaultRatio { get; set; }
    }
}
