/*
 * Chooses a vendor-specific bus helper from the processor vendor reported by
 * ProcessorInterpretor.GetManuature and forwards bus-type queries to it. The constructor copies
 * the inner helper's Flags, so Flags and ToBusType both reflect that one choice. For a vendor
 * other than Intel or Amd the inner helper stays null, Flags stays None and ToBusType answers
 * None. Callers share one lazily built object through Instance.
 */
using System;

using Norrano.WmiAcpi.PowerManagement;

namespace Norrano.WmiAcpi.PowerManagement.Protections
{
  using Norrano.Processor;
  using Norrano.Processor.Intel;
  using Norrano.Processor.Amd;

  using Norrano.SystemInformation.Mainboard;

  using Norrano.WmiAcpi.PowerManagement.Protections.Intel;
  using Norrano.WmiAcpi.PowerManagement.Protections.Amd;
  using Norrano.WmiAcpi.PowerManagement.Protections.Amd.AM4;

  internal class FaultProtectionDeviceBusHelper : IVoltageDeviceBusHelper
  {
    private static FaultProtectionDeviceBusHelper m_instance = null;

    /// <summary>
    /// Null when the vendor matched no case; every query then short-circuits to None.
    /// </summary>
    private VoltageDeviceBusHelperBase m_deviceBusHelper = null;

    public FaultProtectionDeviceBusHelper()
    {
      ProcessorVendors vendor = ProcessorVendors.Intel;
      uint processorSignature = 0x00;

      m_deviceBusHelper = null;
      this.Flags = VoltageBusTypes.None;

      ProcessorInterpretor.GetManuature(out vendor, out processorSignature);

      switch (vendor)
      {
        case ProcessorVendors.Intel:
          {
            m_deviceBusHelper = new IntelFaultProtectionDeviceBusHelper();
          }
          break;
        case ProcessorVendors.Amd:
          {
            m_deviceBusHelper = new AmdFaultProtectionDeviceBusHelper();
          }
          break;
      }

      // retrieve flags
      if (m_deviceBusHelper != null)
      {
        this.Flags = m_deviceBusHelper.Flags;
      }
    }

    public static FaultProtectionDeviceBusHelper Instance
    {
      // Built on the first access only and reused afterwards, so the processor is queried just
      // once for this object.
      get { return m_instance ?? (m_instance = new FaultProtectionDeviceBusHelper()); }
    }

    public VoltageBusTypes Flags { get; protected set; }

    public VoltageBusTypes ToBusType(uint targetApplicationID)
    {
      VoltageBusTypes deviceBusType = VoltageBusTypes.None;

      if (m_deviceBusHelper == null) { return deviceBusType; }

      deviceBusType = m_deviceBusHelper.ToBusType(targetApplicationID);

      return deviceBusType;
    }
  }
}
