using Norrano.Processor;

namespace MB.CPNT.EZTune.Utilities.Processor
{
    /// <summary>
    /// The running processor's vendor, read once through CPUID (<see cref="ProcessorInterpretor"/>)
    /// and kept for the panels that lay themselves out per vendor.
    /// </summary>
    internal sealed class ProcessorBasicInfo
    {
        private static ProcessorBasicInfo m_instance;

        private ProcessorBasicInfo()
        {
            ProcessorVendors vendor = 0;
            uint productID = 0;

            ProcessorInterpretor.GetManuature(out vendor, out productID);
            this.Vendor = vendor;
        }

        public static ProcessorBasicInfo Instance
        {
            get { return m_instance ?? (m_instance = new ProcessorBasicInfo()); }
        }

        public ProcessorVendors Vendor { get; private set; }
    }
}
