/*
 * Chooses a processor-vendor-specific bus helper and forwards bus-type questions to it. The
 * constructor asks ProcessorInterpretor.GetManuature for the vendor, builds an
 * IntelVoltageDeviceBusHelper or AmdVoltageDeviceBusHelper, and copies that helper's Flags once.
 * The first read of Instance runs the constructor, and later reads return the same object. For any
 * other vendor no helper is made, Flags stays None, and ToBusType answers None for every ID.
 */
using System;
using Norrano.Processor;
using Norrano.WmiAcpi.PowerManagement.Voltage.Amd;
using Norrano.WmiAcpi.PowerManagement.Voltage.Intel;

namespace Norrano.WmiAcpi.PowerManagement.Voltage
{
    /// <summary>
    /// VoltageDeviceBusHelper
    /// </summary>
    internal class VoltageDeviceBusHelper : IVoltageDeviceBusHelper
    {
        /// <summary>
        /// 
        /// </summary>
        private static VoltageDeviceBusHelper m_instance;

        /// <summary>
        /// 
        /// </summary>
        private VoltageDeviceBusHelperBase m_deviceBusHelper = null;

        /// <summary>
        /// VoltageDeviceBusHelper
        /// </summary>
        public VoltageDeviceBusHelper()
        {
            ProcessorVendors vendor = ProcessorVendors.Intel;
            UInt32 id = 0x00000000;

            this.m_deviceBusHelper = null;

            this.Flags = VoltageBusTypes.None;

            // The Intel value assigned above is only a starting value; the out parameter
            // overwrites it with the reported vendor before the switch reads it.
            ProcessorInterpretor.GetManuature(out vendor, out id);
            switch (vendor)
            {
                case ProcessorVendors.Intel:
                    this.m_deviceBusHelper = new IntelVoltageDeviceBusHelper();
                    break;
                case ProcessorVendors.Amd:
                    this.m_deviceBusHelper = new AmdVoltageDeviceBusHelper();
                    break;
            }

            // Flags is copied at this point only, and it stays None when the vendor matched
            // neither case.
            if (this.m_deviceBusHelper != null)
            {
                this.Flags = this.m_deviceBusHelper.Flags;
            }
        }

        /// <summary>
        /// Instance
        /// </summary>
        public static VoltageDeviceBusHelper Instance
        {
            get
            {
                return m_instance ?? (m_instance = new VoltageDeviceBusHelper());
            }
        }

        /// <summary>
        /// Flags
        /// </summary>
        public VoltageBusTypes Flags
        {
            get;
            protected set;
        }

        /// <summary>
        /// ToBusType
        /// </summary>
        public VoltageBusTypes ToBusType(UInt32 targetApplicationID)
        {
            VoltageBusTypes busType = VoltageBusTypes.None;

            // A null helper here means the vendor was neither Intel nor Amd, so every ID maps to
            // None.
            if (this.m_deviceBusHelper == null)
            {
                return busType;
            }

            busType = this.m_deviceBusHelper.ToBusType(targetApplicationID);

            return busType;
        }
    }
}
