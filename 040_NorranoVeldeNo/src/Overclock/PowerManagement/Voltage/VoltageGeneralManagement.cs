/*
 * Picks one voltage backend per process and forwards support checks, reads and writes to it. The
 * constructor keeps the direct platform backend when it reports support or MSR access; otherwise
 * it asks for the processor vendor and signature and lets Intel code names or AMD socket types
 * choose between the easy backend and the direct one. A zero signature or a vendor other than
 * Intel and AMD leaves no backend, so IsSupported reports false and GetData and SetData return
 * false.
 */
namespace Norrano.VeldeNo.Overclock.PowerManagement.Voltage;

using System.Collections.Generic;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.Common.Overclock.Voltage;
using Norrano.VeldeNo.PowerManagement;
using Norrano.Processor;
using Norrano.Processor.Amd;
using Norrano.Processor.Intel;

/// <summary>
/// The voltage manager.
/// </summary>
internal class VoltageGeneralManagement
{
    /// <summary>
    /// Created on first read of Instance and reused afterwards.
    /// </summary>
    private static VoltageGeneralManagement m_instance;
    private VoltageManagementBase m_voltageManager;

    /// <summary>
    /// Initializes a new instance of the <see cref = "VoltageGeneralManagement" /> class.
    /// </summary>
    public VoltageGeneralManagement()
    {
        // Placeholders; both are overwritten by the out parameters below.
        ProcessorVendors vendor = ProcessorVendors.Intel;
        uint processorSignature = 0;

        m_voltageManager = new VoltageDirectManagement();
        if (m_voltageManager.IsSupported)
        {
            return;
        }
        // Reached only when the direct backend reported no support; MSR access still keeps it, so
        // this class then reports whatever that backend's IsSupported says later.
        if (m_voltageManager.AccessType == PowerManagementAccess.MsrAccess)
        {
            return;
        }
        else
        {
            // Cleared first so that a vendor case that assigns nothing leaves the object without a
            // backend.
            m_voltageManager = null;

            ProcessorInterpretor.GetProcessorManufacturerByPreparation(out vendor, out processorSignature);

            // There is no default branch, so other vendors keep the null backend.
            switch (vendor)
            {
                case ProcessorVendors.Intel:
                    this.InitIntelPowerProtectionManagementObject(processorSignature);
                    break;
                case ProcessorVendors.Amd:
                    this.InitAmdPowerProtectionManagementObject(processorSignature);
                    break;
            }
        }
    }

    /// <summary>
    /// Gets the instance.
    /// </summary>
    public static VoltageGeneralManagement Instance
    {
        get
        {
            // The ?? assignment builds the instance only while the field is null.
            return m_instance ?? (m_instance = new VoltageGeneralManagement());
        }
    }

    /// <summary>
    /// Gets a value indicating whether is supported.
    /// </summary>
    public bool IsSupported
    {
        get
        {
            bool status = false;
            if (m_voltageManager == null)
            {
                return status;
            }

            status = m_voltageManager.IsSupported;
            return status;
        }
    }

    /// <summary>
    /// Gets the data.
    /// </summary>
    /// <param name = "pTunningConfigDatas">The p tunning config datas.</param>
    /// <returns>True: Success False: Failed</returns>
    public bool GetData(ref List<TuningConfigData> pTunningConfigDatas)
    {
        bool status = false;
        // A null list returns false untouched; otherwise the list is emptied before the support
        // check, so an unsupported backend yields false with an empty list.
        if (pTunningConfigDatas == null)
        {
            return status;
        }

        if (pTunningConfigDatas.Count > 0)
        {
            pTunningConfigDatas.Clear();
        }

        if (!this.IsSupported)
        {
            return status;
        }

        status = m_voltageManager.GetData(ref pTunningConfigDatas);
        return status;
    }

    /// <summary>
    /// Sets the data.
    /// </summary>
    /// <param name = "pSaveTunningConfigDatas">The p save tunning config datas.</param>
    /// <returns>True: Success False: Failed</returns>
    public bool SetData(ref List<SaveTunningConfigData> pSaveTunningConfigDatas)
    {
        bool status = false;
        if (pSaveTunningConfigDatas == null)
        {
            return status;
        }

        // An empty change list is rejected here without reaching the backend.
        if (pSaveTunningConfigDatas.Count == 0)
        {
            return status;
        }

        if (!this.IsSupported)
        {
            return status;
        }

        status = m_voltageManager.SetData(ref pSaveTunningConfigDatas);
        return status;
    }

    /// <summary>
    /// Inits the intel power protection management object.
    /// </summary>
    /// <param name="processorSignature">
    /// The processor signature.
    /// </param>
    /// <returns>
    /// True: Success False: Failed
    /// </returns>
    private bool InitIntelPowerProtectionManagementObject(uint processorSignature)
    {
        bool status = false;
        IntelCodeNames codeName;
        // A zero signature returns false before any assignment, leaving the backend null from the
        // constructor; the constructor does not inspect this return value.
        if (processorSignature == 0)
        {
            return status;
        }

        IntelCPUParser.ToCodeName(processorSignature, out codeName);
        switch (codeName)
        {
            case IntelCodeNames.Conroe:
            case IntelCodeNames.Allendale:
            case IntelCodeNames.Wolfdale:
            case IntelCodeNames.Kentsfield:
            case IntelCodeNames.Yorkfield:
            case IntelCodeNames.Nehalem:
            case IntelCodeNames.Sandybridge:
            case IntelCodeNames.IvyBridge:
            case IntelCodeNames.Haswell:
            case IntelCodeNames.Broadwell:
            case IntelCodeNames.Skylake:
                // The listed code names get the easy backend and every other code name the direct
                // one.
                m_voltageManager = new EasyVoltageManagement();
                break;
            default:
                m_voltageManager = new VoltageDirectManagement();
                break;
        }

        status = true;
        return status;
    }

    /// <summary>
    /// Inits the AMD power protection management object.
    /// </summary>
    /// <param name="processorSignature">
    /// The processor signature.
    /// </param>
    /// <returns>
    /// True: Success False: Failed
    /// </returns>
    private bool InitAmdPowerProtectionManagementObject(uint processorSignature)
    {
        bool status = false;
        AmdCodeNames codeName = AmdCodeNames.SummitRidge;
        AmdSocketTypes socketType = AmdSocketTypes.Unknown;

        if (processorSignature == 0)
        {
            return status;
        }

        AmdCPUParser.ToCodeName(processorSignature, out codeName, out socketType);

        // Selection uses only the socket type; the code name output plays no part in it.
        switch (socketType)
        {
            case AmdSocketTypes.AM3:
            case AmdSocketTypes.AM3Plus:
            case AmdSocketTypes.AM4:
            case AmdSocketTypes.FM2:
            case AmdSocketTypes.FM2Plus:
                m_voltageManager = new EasyVoltageManagement();
                break;
            default:
                m_voltageManager = new VoltageDirectManagement();
                break;
        }

        status = m_voltageManager != null;
        if (status)
        {
            return status;
        }

        m_voltageManager = new VoltageDirectManagement();
        status = m_voltageManager != null;
        return status;
    }
}
