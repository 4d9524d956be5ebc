/*
 * Picks a smart fan UI version from the CPU vendor and the motherboard group number, and caches it
 * in the instance that computed it. Instance lazily creates one shared object on first access.
 * ToVersion computes a version only while UIVersion is still None. After a successful call, later
 * calls return the cached version whatever group number they pass.
 */
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.Processor;

namespace Norrano.EnvironmentControl.Common.CoolingDevice.Fan
{
    public class SmartFanUIInfo
    {
        /// <summary>
        /// Shared object, created on the first read of Instance.
        /// </summary>
        static SmartFanUIInfo m_instance = null;

        /// <summary>
        /// The constructor is public, so separately created objects keep their own cache apart from
        /// Instance.
        /// </summary>
        public SmartFanUIInfo()
        {
            UIVersion = SmartFanUIVersion.None;
        }

        public static SmartFanUIInfo Instance
        {
            get { return m_instance ?? (m_instance = new SmartFanUIInfo()); }
        }

        public SmartFanUIVersion UIVersion
        {
            get;
            // Written only by ToVersion; other code can only read it.
            private set;
        }

        public void ToVersion(ulong sourceGroupNumber,
                              out SmartFanUIVersion destinationUIInfo)
        {
            ProcessorVendors nativeCpuVedorName = ProcessorVendors.Unknown;
            uint nativePorcessorServer = 0;

            MotherboardGroupIdentificationBasicDescription tempDesc = null;

            destinationUIInfo = SmartFanUIVersion.None;

            // Vendors other than Intel and AMD leave UIVersion at None, so the next call tries
            // again and outputs None.
            if (UIVersion == SmartFanUIVersion.None)
            {
                ProcessorInterpretor.GetManuature(out nativeCpuVedorName,
                                                  out nativePorcessorServer);

                switch (nativeCpuVedorName)
                {
                    case ProcessorVendors.INTEL:
                        MotherboardGroupBasicParser.ToDescription(sourceGroupNumber,
                                                                  out tempDesc);

                        // For example, PlatformNumber 7 or higher gives Six and 6 gives Five;
                        // tempDesc is used without a null check.
                        if (tempDesc.PlatformNumber >= 7)
                        {
                            UIVersion = SmartFanUIVersion.Six;
                        }
                        else
                        {
                            UIVersion = SmartFanUIVersion.Five;
                        }

                        destinationUIInfo = UIVersion;
                        break;

                    // Every AMD board gets Five, without parsing the group number.
                    case ProcessorVendors.AMD:
                        UIVersion = SmartFanUIVersion.Five;
                        destinationUIInfo = UIVersion;
                        break;
                }
            }
            else
            {
                // Returns the cached version; sourceGroupNumber is ignored on this path.
                destinationUIInfo = UIVersion;
            }
        }
    }
}
