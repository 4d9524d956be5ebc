/*
 * Decides whether the running processor gets the diverse-core optimization from its vendor and
 * code name. A non-Intel vendor or a zero _fms value answers false, a KabyLake part answers true,
 * a Coffeelake part answers true only with at most 10 cores, and every other code name answers
 * false.
 */
namespace Norrano.VeldeNo.Common.Overclock.Intel
{
    using Norrano.WinRegistry;
    using Norrano.Processor;
    using Norrano.Processor.Intel;
    using Norrano.Utilities;

    public static class TurboBoostMaxTechnology
    {
        /// <summary>
        /// Public entry point; the answer comes only from the code-name check below.
        /// </summary>
        public static bool IsSupport4DiverseCoreOptimization()
        {
            bool isSupport = false;
            isSupport = TurboBoostMaxTechnology.CheckSupport4DiverseCoreOptimizationByCodeName();
            return isSupport;
        }

        private static bool CheckSupport4DiverseCoreOptimizationByCodeName()
        {
            bool isSupport = false;

            // CPU Info
            ProcessorVendors _manu = ProcessorVendors.Intel;
            uint _fms = 0;
            IntelCodeNames _codeName = IntelCodeNames.Unknown;

            // CPU vendor
            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out _manu, out _fms);
            // Both early exits return the initial false.
            if (_manu != ProcessorVendors.Intel) { return isSupport; }

            if (_fms == 0) { return isSupport; }

            // Check code name
            IntelCPUParser.ToCodeName(_fms, out _codeName);
            switch (_codeName)
            {
                case IntelCodeNames.Coffeelake:
                    // These starting counts are replaced by the out values; with 10 cores the
                    // answer is true, with 12 it is false.
                    int _core = 8;
                    int _thread = 8;
                    ProcessorInterpretor.GetCoreThreadCount(out _core, out _thread);
                    if (_core > 10)
                    {
                        isSupport = false;
                    }
                    else
                    {
                        isSupport = true;
                    }
                    break;

                case IntelCodeNames.KabyLake:
                    isSupport = true;
                    break;

                default:
                    isSupport = false;
                    break;
            }

            return isSupport;
        }
    }
}
