/*
 * Static helpers that read the hardware values behind the snapshot and the support checks, each
 * zeroing its out parameter before filling it.
 */
using System.Linq;
using Norrano;
using Norrano.SystemInformation.Mainboard;
using Norrano.Processor;

namespace MB.CPNT.EZTune
{
    internal class ConfigFileBase
    {
        protected static void RetrieveCPUParameter(out ulong processorVendorID, out ulong processorProductID)
        {
            ProcessorVendors cpuVendor = 0;
            uint productID = 0;

            processorVendorID = 0;
            processorProductID = 0;

            ProcessorInterpretor.GetManuature(out cpuVendor, out productID);

            // Only Intel maps to 0x8086; AMD and any unrecognised vendor both map to 0x1002.
            processorVendorID = cpuVendor == ProcessorVendors.Intel ? 0x8086u : 0x1002u;

            processorProductID = productID;
        }

        protected static void RetrieveSIVParameter(out ulong sivID)
        {
            // Callers treat a zero result as no usable group number: support checks fail and
            // snapshot writes are skipped.
            sivID = 0;

            //Starting from VeldeNoEngine v1.0.0f15, SIV is replaced with GroupNumber, please see T18U-200 for the definition.
            MotherboardGroupNumber.Instance.GetGroupNumber(out sivID);
        }

        protected static void RetrieveEasyVoltageParameter(out ulong easyVoltageID)
        {
            // Always yields zero, so the voltage field of every snapshot is zero.
            easyVoltageID = 0;
        }
    }
}
