/*
 * Extends the base IT8XXX finder so that, when the main controller reports EC hardware-monitor
 * MMIO mode, controllers are located and built here rather than by the base class. Nearly every
 * public member first calls IsMainControllerECHWMMMIOEnable; when that is false it defers to the
 * base override with the same arguments. When it is true it takes m_findLock, fetches a special
 * address port by index (0 for the main controller, 1 for the secondary H2RAM chip) and passes it
 * to a private builder. Each builder reads the chip's configuration registers, decodes a chip
 * model from the chip number and constructs the matching MMIO-backed object.
 */
using System;
using Norrano.ComputerSystemHardware.PCI;
using Norrano.ComputerSystemHardware.PCI.ISABridge.Intel;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT86xxModel;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT86xxModel.MMIO;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.Coordinate;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves.MMIO;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Lighting;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.PMBus;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.PowerManagement;
using Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.PowerManagement.MMIO;
using Norrano.Processor;

namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
    /// <summary>
    /// Shares m_findLock, m_specialAddressPorts and the port and configuration helpers with
    /// IT8XXXFinder, and overrides its Find overloads one controller type at a time.
    /// </summary>
    public class IT8XXXFinderEx : IT8XXXFinder
    {
        public IT8XXXFinderEx()
        {
        }

        /// <summary>
        /// Only a request for the main controller while MMIO mode is on is handled here. A
        /// secondary-controller request, or any request with MMIO mode off, goes to the base
        /// finder.
        /// </summary>
        public override bool Find(
          bool bMainController,
          out IT8XXXBase pEnvironmentController)
        {
            bool found = false;
            pEnvironmentController = null;
            // && short-circuits, so the MMIO check is skipped entirely for non-main requests.
            if (bMainController && this.IsMainControllerECHWMMMIOEnable())
            {
                // The lock is taken here and not inside FindMainEnvironmentController, so that
                // private path relies on its caller to serialise access to the ports and
                // configuration registers.
                lock (this.m_findLock)
                    found = this.FindMainEnvironmentController(out pEnvironmentController);
            }
            else
                found = base.Find(bMainController, out pEnvironmentController);
            return found;
        }

        /// <summary>
        /// Under MMIO mode no plain smart-fan controller is offered: the method returns false and a
        /// null out value without touching any port. Only when MMIO mode is off does the base
        /// finder search.
        /// </summary>
        public override bool Find(out ITH2RamSmartFan pEnvironmentController)
        {
            bool found = false;
            pEnvironmentController = null;
            if (this.IsMainControllerECHWMMMIOEnable())
                found = false;
            else
                found = base.Find(out pEnvironmentController);
            return found;
        }

        /// <summary>
        /// Chooses which multi-curve smart-fan layout to build from the firmware's smart-fan
        /// version. The version numbers are passed back to the caller whether or not a controller
        /// is found.
        /// </summary>
        public override bool Find(
          out ITH2RamSmartFanMultiCurve pEnvironmentController,
          out int majorVersion,
          out int minorVersion)
        {
            bool found = false;
            ITH2RamSmartFanMultiCurve multiCurve = null;
            ITH2RamSmartFanMultiCurveV0002 multiCurveV0002 = null;
            ITH2RamSmartFanMultiCurveV0004 multiCurveV0004 = null;
            pEnvironmentController = null;
            majorVersion = 0;
            minorVersion = 0;
            if (this.IsMainControllerECHWMMMIOEnable())
            {
                // This takes and releases m_findLock on its own, and each Find below takes it
                // again. The version read and the construction therefore happen under separate
                // lock holds.
                this.GetSmartFanVersion(out majorVersion, out minorVersion);
                // Only major version 0 is mapped. Any other major version leaves found false and
                // the out controller null, but still reports the version read.
                if (majorVersion == 0)
                {
                    // Example: a chip reporting version 0.3 builds ITH2RamSmartFanMultiCurveV0002,
                    // and 0.4 builds V0004. A minor version of 0, 2 or 5 matches no case and
                    // returns false.
                    switch (minorVersion)
                    {
                        case 1:
                            // These calls resolve to this class's typed overloads, which repeat
                            // the MMIO check and fetch port index 1 themselves.
                            found = this.Find(out multiCurve);
                            if (!found)
                                break;
                            pEnvironmentController = multiCurve;
                            break;
                        case 3:
                            found = this.Find(out multiCurveV0002);
                            if (!found)
                                break;
                            pEnvironmentController = multiCurveV0002;
                            break;
                        case 4:
                            found = this.Find(out multiCurveV0004);
                            if (!found)
                                break;
                            pEnvironmentController = multiCurveV0004;
                            break;
                    }
                }
            }
            else
                found = base.Find(out pEnvironmentController, out majorVersion, out minorVersion);
            return found;
        }

        /// <summary>
        /// Builds the original multi-curve smart-fan controller from the secondary port (index 1)
        /// when MMIO mode is on.
        /// </summary>
        public override bool Find(out ITH2RamSmartFanMultiCurve pEnvironmentController)
        {
            bool found = false;
            SpecialAddressPort addressPort = null;
            pEnvironmentController = null;
            if (this.IsMainControllerECHWMMMIOEnable())
            {
                lock (this.m_findLock)
                {
                    // Index 1 is the secondary H2RAM chip's port. A null result means no such port
                    // is known, and the method returns false while the lock is released by the
                    // lock statement.
                    this.RetrieveSpecialAddressPort(1, out addressPort);
                    if (addressPort == null)
                        return found;
                    // Any exception while building leaves the out value null, so found stays
                    // false.
                    try
                    {
                        this.FindIT8790H2RAM(addressPort, out pEnvironmentController);
                        // Success is judged by the out value rather than by the builder's return
                        // value. A builder can return true from the configuration read yet leave
                        // the out value null.
                        found = pEnvironmentController != null;
                    }
                    catch
                    {
                        pEnvironmentController = null;
                    }
                }
            }
            else
                found = base.Find(out pEnvironmentController);
            return found;
        }

        /// <summary>
        /// Same flow as the V0001 overload, building the V0002 layout from port index 1.
        /// </summary>
        public override bool Find(out ITH2RamSmartFanMultiCurveV0002 pEnvironmentController)
        {
            bool found = false;
            SpecialAddressPort addressPort = null;
            pEnvironmentController = null;
            if (this.IsMainControllerECHWMMMIOEnable())
            {
                lock (this.m_findLock)
                {
                    this.RetrieveSpecialAddressPort(1, out addressPort);
                    if (addressPort == null)
                        return found;
                    try
                    {
                        this.FindIT8790H2RAM(addressPort, out pEnvironmentController);
                        found = pEnvironmentController != null;
                    }
                    catch
                    {
                        pEnvironmentController = null;
                    }
                }
            }
            else
                found = base.Find(out pEnvironmentController);
            return found;
        }

        /// <summary>
        /// Same flow again, building the V0004 layout from port index 1.
        /// </summary>
        public override bool Find(out ITH2RamSmartFanMultiCurveV0004 pEnvironmentController)
        {
            bool found = false;
            SpecialAddressPort addressPort = null;
            pEnvironmentController = null;
            if (this.IsMainControllerECHWMMMIOEnable())
            {
                lock (this.m_findLock)
                {
                    this.RetrieveSpecialAddressPort(1, out addressPort);
                    if (addressPort == null)
                        return found;
                    try
                    {
                        this.FindIT8790H2RAM(addressPort, out pEnvironmentController);
                        found = pEnvironmentController != null;
                    }
                    catch
                    {
                        pEnvironmentController = null;
                    }
                }
            }
            else
                found = base.Find(out pEnvironmentController);
            return found;
        }

        /// <summary>
        /// Builds the high-amperage fan-header manager from port index 1 under MMIO mode. There is
        /// no local try/catch here; the builder catches its own exceptions and reports them as a
        /// null out value.
        /// </summary>
        public override bool Find(out ITH2RamHighAmperageFanHeader pITH2RamHighAmpFanHeaderManager)
        {
            bool found = false;
            SpecialAddressPort addressPort = null;
            pITH2RamHighAmpFanHeaderManager = null;
            if (this.IsMainControllerECHWMMMIOEnable())
            {
                lock (this.m_findLock)
                {
                    this.RetrieveSpecialAddressPort(1, out addressPort);
                    if (addressPort == null)
                        return found;
                    this.FindIT8790H2RAM(addressPort, out pITH2RamHighAmpFanHeaderManager);
                    found = pITH2RamHighAmpFanHeaderManager != null;
                }
            }
            else
                found = base.Find(out pITH2RamHighAmpFanHeaderManager);
            return found;
        }

        /// <summary>
        /// Builds the USB DAC manager from the secondary port under MMIO mode, following the same
        /// lock, port-index-1 and non-null rule as the fan-header overload.
        /// </summary>
        public override bool Find(out ITH2RamUSBDACUP pITH2RamUSBDACManager)
        {
            bool found = false;
            SpecialAddressPort addressPort = null;
            pITH2RamUSBDACManager = null;
            if (this.IsMainControllerECHWMMMIOEnable())
            {
                lock (this.m_findLock)
                {
                    this.RetrieveSpecialAddressPort(1, out addressPort);
                    if (addressPort == null)
                        return found;
                    this.FindIT8790H2RAM(addressPort, out pITH2RamUSBDACManager);
                    found = pITH2RamUSBDACManager != null;
                }
            }
            else
                found = base.Find(out pITH2RamUSBDACManager);
            return found;
        }

        /// <summary>
        /// Builds the multi-curve fan-stop manager from the secondary port under MMIO mode. Success
        /// again means a non-null out value.
        /// </summary>
        public override bool Find(
          out ITH2RamSmartFanMultiCurveFanStop pITH2RamSmartFanMultiCurveFanStopManager)
        {
            bool found = false;
            SpecialAddressPort addressPort = null;
            pITH2RamSmartFanMultiCurveFanStopManager = null;
            if (this.IsMainControllerECHWMMMIOEnable())
            {
                lock (this.m_findLock)
                {
                    this.RetrieveSpecialAddressPort(1, out addressPort);
                    if (addressPort == null)
                        return found;
                    this.FindIT8790H2RAM(addressPort, out pITH2RamSmartFanMultiCurveFanStopManager);
                    found = pITH2RamSmartFanMultiCurveFanStopManager != null;
                }
            }
            else
                found = base.Find(out pITH2RamSmartFanMultiCurveFanStopManager);
            return found;
        }

        /// <summary>
        /// Reports the firmware version as major and minor numbers, defaulting to 0.0. Under MMIO
        /// mode it prefers the multi-curve controller's firmware-version registers and falls back
        /// to the plain smart-fan controller's version properties.
        /// </summary>
        public override void GetFirmwareVersion(out int majorVersion, out int minorVersion)
        {
            ITH2RamSmartFan smartFan = null;
            ITH2RamSmartFanMultiCurve multiCurve = null;
            ITH2RamBinFirmwareVersionMMIO firmwareVersionMmio = null;
            majorVersion = 0;
            minorVersion = 0;
            if (this.IsMainControllerECHWMMMIOEnable())
            {
                // The bool result is ignored. The null and IsSupported checks below decide whether
                // the controller can be used.
                this.Find(out multiCurve);
                if (multiCurve != null && multiCurve.IsSupported)
                {
                    // Builds a firmware-version reader over the same H2RAM base address and
                    // version that the multi-curve controller was created with. Main and Sub
                    // become the reported major and minor numbers.
                    firmwareVersionMmio = new ITH2RamBinFirmwareVersionMMIO(multiCurve.ChipModel, multiCurve.H2RAMBaseAddressSet.RegisterValue.Value, multiCurve.Version);
                    majorVersion = firmwareVersionMmio.FirmwareVersion.Main;
                    minorVersion = firmwareVersionMmio.FirmwareVersion.Sub;
                }
                else
                {
                    // Reached when no multi-curve controller was built or it reports itself
                    // unsupported. The version stays 0.0 unless a supported smart-fan controller
                    // is returned.
                    this.Find(out smartFan);
                    if (smartFan != null && smartFan.IsSupported)
                    {
                        majorVersion = smartFan.FirmwareMainVersion;
                        minorVersion = smartFan.FirmwareSubVersion;
                    }
                }
            }
            else
                base.GetFirmwareVersion(out majorVersion, out minorVersion);
        }

        /// <summary>
        /// Reads the smart-fan feature version through a version-only multi-curve object built on
        /// port index 1. The result stays 0.0 when the port or the controller cannot be obtained.
        /// </summary>
        public override void GetSmartFanVersion(out int majorVersion, out int minorVersion)
        {
            ITH2RamSmartFanMultiCurveBase pITH2RamSmartFanMultiCurveVersion = null;
            SpecialAddressPort addressPort = null;
            majorVersion = 0;
            minorVersion = 0;
            if (this.IsMainControllerECHWMMMIOEnable())
            {
                lock (this.m_findLock)
                {
                    this.RetrieveSpecialAddressPort(1, out addressPort);
                    if (addressPort == null)
                        return;
                    // The version builder needs both address port 78 and data port 79. Any other
                    // port pair leaves the object null and the version at 0.0.
                    this.FindIT8790H2RAM(addressPort, out pITH2RamSmartFanMultiCurveVersion);
                    if (pITH2RamSmartFanMultiCurveVersion == null)
                        return;
                    // Major and minor come from MainVersion and SubVersion; the Find dispatch
                    // above keys its layout choice on this pair.
                    majorVersion = pITH2RamSmartFanMultiCurveVersion.MainVersion;
                    minorVersion = pITH2RamSmartFanMultiCurveVersion.SubVersion;
                }
            }
            else
                base.GetSmartFanVersion(out majorVersion, out minorVersion);
        }

        /// <summary>
        /// Color control needs at least two special address ports before anything else is checked.
        /// With fewer, or with none, it returns false without consulting MMIO mode or the base
        /// finder.
        /// </summary>
        public override bool Find(out ITH2RamColorControl pColorController)
        {
            bool found = false;
            pColorController = null;
            if (this.m_specialAddressPorts == null || this.m_specialAddressPorts.Count < 2)
                return found;
            // Under MMIO mode no color controller is returned, even though a color-control builder
            // exists below. Only the base finder produces one.
            if (this.IsMainControllerECHWMMMIOEnable())
                found = false;
            else
                found = base.Find(out pColorController);
            return found;
        }

        /// <summary>
        /// Builds a PMBus manager from port index 1 under MMIO mode. The guard below requires at
        /// least two known ports, matching the use of index 1.
        /// </summary>
        public override bool Find(out ITH2RamPMBus pPMBusManager)
        {
            bool found = false;
            SpecialAddressPort addressPort = null;
            pPMBusManager = null;
            // With a null port list or only one port, the method returns false for both modes. The
            // base finder is then never consulted.
            if (this.m_specialAddressPorts == null || this.m_specialAddressPorts.Count < 2)
                return found;
            if (this.IsMainControllerECHWMMMIOEnable())
            {
                lock (this.m_findLock)
                {
                    this.RetrieveSpecialAddressPort(1, out addressPort);
                    if (addressPort == null)
                        return found;
                    // This builder checks only the address port, not the data port, and accepts
                    // only the chip models listed in its switch.
                    this.FindIT8790H2RAM(addressPort, out pPMBusManager);
                    found = pPMBusManager != null;
                }
            }
            else
                found = base.Find(out pPMBusManager);
            return found;
        }

        /// <summary>
        /// Builds a voltage-input reader from port index 1 under MMIO mode. It uses the same
        /// two-port guard as the PMBus overload.
        /// </summary>
        public override bool Find(out ITH2RamVoltageInput pVoltageInputReader)
        {
            bool found = false;
            SpecialAddressPort addressPort = null;
            pVoltageInputReader = null;
            if (this.m_specialAddressPorts == null || this.m_specialAddressPorts.Count < 2)
                return found;
            if (this.IsMainControllerECHWMMMIOEnable())
            {
                lock (this.m_findLock)
                {
                    this.RetrieveSpecialAddressPort(1, out addressPort);
                    if (addressPort == null)
                        return found;
                    this.FindIT8790H2RAM(addressPort, out pVoltageInputReader);
                    found = pVoltageInputReader != null;
                }
            }
            else
                found = base.Find(out pVoltageInputReader);
            return found;
        }

        /// <summary>
        /// Resolves port index 0, the main controller's port, and hands it to the model-decoding
        /// overload. It returns false when no such port exists.
        /// </summary>
        private bool FindMainEnvironmentController(out IT8XXXBase pEnvironmentController)
        {
            bool found = false;
            SpecialAddressPort addressPort = null;
            pEnvironmentController = null;
            this.RetrieveSpecialAddressPort(0, out addressPort);
            if (addressPort == null)
                return found;
            found = this.FindMainEnvironmentController(addressPort, out pEnvironmentController);
            return found;
        }

        /// <summary>
        /// Reads the main chip's configuration through the given port, decodes a model with the
        /// major decode range, and builds the matching controller class. It returns false for a
        /// wrong port, an unreadable configuration, an unmatched model or any exception.
        /// </summary>
        private bool FindMainEnvironmentController(
          SpecialAddressPort targetAddressPort,
          out IT8XXXBase pEnvironmentController)
        {
            bool found = false;
            ChipModels chipModel = ChipModels.Unknown;
            pEnvironmentController = null;
            // Only address port 46 is accepted for the main controller, and the data port is not
            // checked. Any other address port returns false before any register access.
            if (targetAddressPort.AddressPort != 46)
                return found;
            try
            {
                IT8XXXConfiguration pConfiguration;
                // The helper's result is kept in found. The null check is still needed because a
                // true result does not by itself guarantee a configuration object.
                found = this.RetrieveConfigurationRegistrer4MainEnvironmentController(targetAddressPort, out pConfiguration);
                if (!found || pConfiguration == null)
                    return found;
                chipModel = IT8XXXDecodeRange.MajorConfiguration(pConfiguration.Global.ChipNumber);
                // A zero chip number or one of all bits set passes on even when the decode gives
                // no model, so an absent or floating chip still reaches the switch below, where no
                // case matches, and the method returns false. Only a nonzero, non-all-ones number
                // that decodes to no model returns early, also reporting false.
                if (chipModel == ChipModels.Unknown && pConfiguration.Global.ChipNumber != 0 && pConfiguration.Global.ChipNumber != ushort.MaxValue)
                    return false;
                // Every case creates a controller. A model with no case, including Unknown from a
                // zero or all-ones chip number, leaves the out value null, so found becomes false
                // below.
                switch (chipModel)
                {
                    case ChipModels.IT8728F:
                        // The IT8728, IT8620/IT8628 and IT8686 classes take the environment
                        // controller base address. The IT8688 and later classes below take ECMMIO
                        // instead.
                        pEnvironmentController = new IT8728(chipModel, pConfiguration.EnvironmentControler.BaseAddress, pConfiguration.Global.Version);
                        break;
                    case ChipModels.IT8620E:
                    case ChipModels.IT8628E:
                        pEnvironmentController = new IT8620(chipModel, pConfiguration.EnvironmentControler.BaseAddress, pConfiguration.Global.Version);
                        break;
                    case ChipModels.IT8686E:
                        pEnvironmentController = new IT8686(chipModel, pConfiguration.EnvironmentControler.BaseAddress, pConfiguration.Global.Version);
                        break;
                    case ChipModels.IT8688E:
                        // Configuration version 2 of an IT8688E is built with the IT8689 eSPI
                        // class, ahead of and regardless of the bus interface check.
                        if (pConfiguration.Global.Version == 2)
                        {
                            pEnvironmentController = new IT8689ECMMIOeSPI(chipModel, pConfiguration.Global.Version, pConfiguration.Global.ECMMIO);
                            break;
                        }
                        // For other versions the ISA bridge's bus interface picks the class. Only
                        // an Intel processor can yield eSPI here, so on AMD or unknown vendors the
                        // non-eSPI IT8688ECMMIO is built.
                        BusInterfaceTypes busInterface4ISaBridgeDevice = this.RetrieveBusInterface4ISABridgeDevice();
                        if (busInterface4ISaBridgeDevice == BusInterfaceTypes.eSPI)
                        {
                            pEnvironmentController = new IT8688ECMMIOeSPI(chipModel, pConfiguration.Global.Version, pConfiguration.Global.ECMMIO);
                            break;
                        }
                        pEnvironmentController = new IT8688ECMMIO(chipModel, pConfiguration.Global.Version, pConfiguration.Global.ECMMIO);
                        break;
                    // These three models always use the eSPI ECMMIO class. There is no version or
                    // bus check for them.
                    case ChipModels.IT8689E:
                    case ChipModels.IT8696E:
                    case ChipModels.IT8698E:
                        pEnvironmentController = new IT8689ECMMIOeSPI(chipModel, pConfiguration.Global.Version, pConfiguration.Global.ECMMIO);
                        break;
                }
                // This recomputes found from the out value, replacing the true left by the
                // configuration read.
                found = pEnvironmentController != null;
            }
            catch (Exception)
            {
                found = false;
            }
            return found;
        }

        /// <summary>
        /// Builds the original multi-curve smart-fan MMIO controller from the secondary chip's
        /// configuration. The port must be address 78 with data 79.
        /// </summary>
        private bool FindIT8790H2RAM(
          SpecialAddressPort targetAddressPort,
          out ITH2RamSmartFanMultiCurve pEnvironmentController)
        {
            bool found = false;
            ChipModels chipModel = ChipModels.Unknown;
            pEnvironmentController = null;
            // Both port numbers must match exactly. Any other pair returns false before any
            // configuration read.
            if (targetAddressPort.AddressPort != 78)
                return found;
            if (targetAddressPort.DataPort != 79)
                return found;
            try
            {
                IT8XXXConfiguration pConfiguration;
                // This reads the secondary chip's configuration rather than the main controller's
                // configuration read used for port 46.
                found = this.RetrieveConfigurationRegistrer4SecondaryEnvironmentController(targetAddressPort, out pConfiguration);
                if (!found || pConfiguration == null)
                    return found;
                // The alternate decode range differs from the main path's major range. The same
                // chip number can therefore map to different models on the two paths.
                chipModel = IT8XXXDecodeRange.AlternateConfiguration(pConfiguration.Global.ChipNumber);
                // Here found is still true from the configuration read, so this early return
                // reports true with a null out value. Callers test the out value.
                if (chipModel == ChipModels.Unknown && pConfiguration.Global.ChipNumber != 0 && pConfiguration.Global.ChipNumber != ushort.MaxValue)
                    return found;
                // Unlike the main path there is no model switch. A chip number of 0 or all ones
                // passes the guard with ChipModels.Unknown, and a controller is still built with
                // that model.
                pEnvironmentController = new ITH2RamSmartFanMultiCurveMMIO(chipModel, pConfiguration.EnvironmentControler.BaseAddress, pConfiguration.SMFI.H2RamBaseAddress, pConfiguration.Global.Version);
                found = true;
            }
            catch
            {
                found = false;
            }
            return found;
        }

        /// <summary>
        /// Same checks and decode as the V0001 builder, constructing the V0002 MMIO class.
        /// </summary>
        private bool FindIT8790H2RAM(
          SpecialAddressPort targetAddressPort,
          out ITH2RamSmartFanMultiCurveV0002 pEnvironmentController)
        {
            bool found = false;
            ChipModels chipModel = ChipModels.Unknown;
            pEnvironmentController = null;
            if (targetAddressPort.AddressPort != 78)
                return found;
            if (targetAddressPort.DataPort != 79)
                return found;
            try
            {
                IT8XXXConfiguration pConfiguration;
                found = this.RetrieveConfigurationRegistrer4SecondaryEnvironmentController(targetAddressPort, out pConfiguration);
                if (!found || pConfiguration == null)
                    return found;
                chipModel = IT8XXXDecodeRange.AlternateConfiguration(pConfiguration.Global.ChipNumber);
                if (chipModel == ChipModels.Unknown && pConfiguration.Global.ChipNumber != 0 && pConfiguration.Global.ChipNumber != ushort.MaxValue)
                    return found;
                pEnvironmentController = new ITH2RamSmartFanMultiCurveMMIOV0002(chipModel, pConfiguration.EnvironmentControler.BaseAddress, pConfiguration.SMFI.H2RamBaseAddress, pConfiguration.Global.Version);
                found = true;
            }
            catch
            {
                found = false;
            }
            return found;
        }

        /// <summary>
        /// Same checks and decode as the V0001 builder, constructing the V0004 MMIO class.
        /// </summary>
        private bool FindIT8790H2RAM(
          SpecialAddressPort targetAddressPort,
          out ITH2RamSmartFanMultiCurveV0004 pEnvironmentController)
        {
            bool found = false;
            ChipModels chipModel = ChipModels.Unknown;
            pEnvironmentController = null;
            if (targetAddressPort.AddressPort != 78)
                return found;
            if (targetAddressPort.DataPort != 79)
                return found;
            try
            {
                IT8XXXConfiguration pConfiguration;
                found = this.RetrieveConfigurationRegistrer4SecondaryEnvironmentController(targetAddressPort, out pConfiguration);
                if (!found || pConfiguration == null)
                    return found;
                chipModel = IT8XXXDecodeRange.AlternateConfiguration(pConfiguration.Global.ChipNumber);
                if (chipModel == ChipModels.Unknown && pConfiguration.Global.ChipNumber != 0 && pConfiguration.Global.ChipNumber != ushort.MaxValue)
                    return found;
                pEnvironmentController = new ITH2RamSmartFanMultiCurveMMIOV0004(chipModel, pConfiguration.EnvironmentControler.BaseAddress, pConfiguration.SMFI.H2RamBaseAddress, pConfiguration.Global.Version);
                found = true;
            }
            catch
            {
                found = false;
            }
            return found;
        }

        /// <summary>
        /// Builds a color controller from the H2RAM base address alone; it does not use the
        /// environment controller base.
        /// </summary>
        private bool FindIT8790H2RAM(
          SpecialAddressPort targetAddressPort,
          out ITH2RamColorControl pColorController)
        {
            bool found = false;
            ChipModels chipModel = ChipModels.Unknown;
            pColorController = null;
            // Only the address port is checked here; the data port is not compared with 79.
            if (targetAddressPort.AddressPort != 78)
                return found;
            try
            {
                IT8XXXConfiguration pConfiguration;
                found = this.RetrieveConfigurationRegistrer4SecondaryEnvironmentController(targetAddressPort, out pConfiguration);
                if (!found || pConfiguration == null)
                    return found;
                chipModel = IT8XXXDecodeRange.AlternateConfiguration(pConfiguration.Global.ChipNumber);
                if (chipModel == ChipModels.Unknown && pConfiguration.Global.ChipNumber != 0 && pConfiguration.Global.ChipNumber != ushort.MaxValue)
                    return found;
                pColorController = new ITH2RamColorControl(chipModel, pConfiguration.SMFI.H2RamBaseAddress, pConfiguration.Global.Version);
                found = true;
            }
            catch
            {
                found = false;
            }
            return found;
        }

        /// <summary>
        /// Builds a PMBus manager for the secondary chip. Only the IT8795E, IT8791E and IT8790F
        /// models get one.
        /// </summary>
        private bool FindIT8790H2RAM(SpecialAddressPort targetAddressPort, out ITH2RamPMBus pPMBusManager)
        {
            bool found = false;
            ChipModels chipModel = ChipModels.Unknown;
            pPMBusManager = null;
            if (targetAddressPort.AddressPort != 78)
                return found;
            try
            {
                IT8XXXConfiguration pConfiguration;
                found = this.RetrieveConfigurationRegistrer4SecondaryEnvironmentController(targetAddressPort, out pConfiguration);
                if (!found || pConfiguration == null)
                    return found;
                chipModel = IT8XXXDecodeRange.AlternateConfiguration(pConfiguration.Global.ChipNumber);
                if (chipModel == ChipModels.Unknown && pConfiguration.Global.ChipNumber != 0 && pConfiguration.Global.ChipNumber != ushort.MaxValue)
                    return found;
                // IT8795E has its own class. IT8791E and IT8790F share the generic MMIO class, and
                // both take only the H2RAM base address.
                switch (chipModel)
                {
                    case ChipModels.IT8795E:
                        pPMBusManager = new ITH2RamPMBus8795(chipModel, pConfiguration.SMFI.H2RamBaseAddress, pConfiguration.Global.Version);
                        break;
                    case ChipModels.IT8791E:
                    case ChipModels.IT8790F:
                        pPMBusManager = new ITH2RamPMBusMMIO(chipModel, pConfiguration.SMFI.H2RamBaseAddress, pConfiguration.Global.Version);
                        break;
                }
                // An unlisted model, including Unknown, leaves the manager null and the result
                // false.
                found = pPMBusManager != null;
            }
            catch
            {
                found = false;
            }
            return found;
        }

        /// <summary>
        /// Builds the high-amperage fan-header MMIO manager. It requires ports 78 and 79 and uses
        /// both base addresses.
        /// </summary>
        private bool FindIT8790H2RAM(
          SpecialAddressPort targetAddressPort,
          out ITH2RamHighAmperageFanHeader pITH2RamHighAmpFanHeaderManager)
        {
            bool found = false;
            ChipModels chipModel = ChipModels.Unknown;
            pITH2RamHighAmpFanHeaderManager = null;
            if (targetAddressPort.AddressPort != 78)
                return found;
            if (targetAddressPort.DataPort != 79)
                return found;
            try
            {
                IT8XXXConfiguration pConfiguration;
                found = this.RetrieveConfigurationRegistrer4SecondaryEnvironmentController(targetAddressPort, out pConfiguration);
                if (!found || pConfiguration == null)
                    return found;
                chipModel = IT8XXXDecodeRange.AlternateConfiguration(pConfiguration.Global.ChipNumber);
                if (chipModel == ChipModels.Unknown && pConfiguration.Global.ChipNumber != 0 && pConfiguration.Global.ChipNumber != ushort.MaxValue)
                    return found;
                pITH2RamHighAmpFanHeaderManager = new ITH2RamHighAmperageFanHeaderMMIO(chipModel, pConfiguration.EnvironmentControler.BaseAddress, pConfiguration.SMFI.H2RamBaseAddress, pConfiguration.Global.Version);
                found = true;
            }
            catch
            {
                found = false;
            }
            return found;
        }

        /// <summary>
        /// Builds the USB DAC MMIO manager with the same port, decode and Unknown-model rules as
        /// the other secondary builders.
        /// </summary>
        private bool FindIT8790H2RAM(
          SpecialAddressPort targetAddressPort,
          out ITH2RamUSBDACUP pITH2RamUSBDACManager)
        {
            bool found = false;
            ChipModels chipModel = ChipModels.Unknown;
            pITH2RamUSBDACManager = null;
            if (targetAddressPort.AddressPort != 78)
                return found;
            if (targetAddressPort.DataPort != 79)
                return found;
            try
            {
                IT8XXXConfiguration pConfiguration;
                found = this.RetrieveConfigurationRegistrer4SecondaryEnvironmentController(targetAddressPort, out pConfiguration);
                if (!found || pConfiguration == null)
                    return found;
                chipModel = IT8XXXDecodeRange.AlternateConfiguration(pConfiguration.Global.ChipNumber);
                if (chipModel == ChipModels.Unknown && pConfiguration.Global.ChipNumber != 0 && pConfiguration.Global.ChipNumber != ushort.MaxValue)
                    return found;
                pITH2RamUSBDACManager = new ITH2RamUSBDACUPMMIO(chipModel, pConfiguration.EnvironmentControler.BaseAddress, pConfiguration.SMFI.H2RamBaseAddress, pConfiguration.Global.Version);
                found = true;
            }
            catch
            {
                found = false;
            }
            return found;
        }

        /// <summary>
        /// Builds the fan-stop variant of the multi-curve MMIO controller, with the same port and
        /// decode rules.
        /// </summary>
        private bool FindIT8790H2RAM(
          SpecialAddressPort targetAddressPort,
          out ITH2RamSmartFanMultiCurveFanStop pITH2RamSmartFanMultiCurveFanStopManager)
        {
            bool found = false;
            ChipModels chipModel = ChipModels.Unknown;
            pITH2RamSmartFanMultiCurveFanStopManager = null;
            if (targetAddressPort.AddressPort != 78)
                return found;
            if (targetAddressPort.DataPort != 79)
                return found;
            try
            {
                IT8XXXConfiguration pConfiguration;
                found = this.RetrieveConfigurationRegistrer4SecondaryEnvironmentController(targetAddressPort, out pConfiguration);
                if (!found || pConfiguration == null)
                    return found;
                chipModel = IT8XXXDecodeRange.AlternateConfiguration(pConfiguration.Global.ChipNumber);
                if (chipModel == ChipModels.Unknown && pConfiguration.Global.ChipNumber != 0 && pConfiguration.Global.ChipNumber != ushort.MaxValue)
                    return found;
                pITH2RamSmartFanMultiCurveFanStopManager = new ITH2RamSmartFanMultiCurveMMIOFanStop(chipModel, pConfiguration.EnvironmentControler.BaseAddress, pConfiguration.SMFI.H2RamBaseAddress, pConfiguration.Global.Version);
                found = true;
            }
            catch
            {
                found = false;
            }
            return found;
        }

        /// <summary>
        /// Builds the version-only multi-curve object that GetSmartFanVersion reads MainVersion and
        /// SubVersion from. Ports 78 and 79 are required.
        /// </summary>
        private bool FindIT8790H2RAM(
          SpecialAddressPort targetAddressPort,
          out ITH2RamSmartFanMultiCurveBase pITH2RamSmartFanMultiCurveVersion)
        {
            bool found = false;
            ChipModels chipModel = ChipModels.Unknown;
            IT8XXXConfiguration pConfiguration = null;
            pITH2RamSmartFanMultiCurveVersion = null;
            if (targetAddressPort.AddressPort != 78)
                return found;
            if (targetAddressPort.DataPort != 79)
                return found;
            try
            {
                found = this.RetrieveConfigurationRegistrer4SecondaryEnvironmentController(targetAddressPort, out pConfiguration);
                if (!found || pConfiguration == null)
                    return found;
                chipModel = IT8XXXDecodeRange.AlternateConfiguration(pConfiguration.Global.ChipNumber);
                if (chipModel == ChipModels.Unknown && pConfiguration.Global.ChipNumber != 0 && pConfiguration.Global.ChipNumber != ushort.MaxValue)
                    return found;
                pITH2RamSmartFanMultiCurveVersion = new ITH2RamSmartFanMultiCurveMMIOVersion(chipModel, pConfiguration.EnvironmentControler.BaseAddress, pConfiguration.SMFI.H2RamBaseAddress, pConfiguration.Global.Version);
                found = true;
            }
            catch
            {
                found = false;
            }
            return found;
        }

        /// <summary>
        /// Builds the voltage-input MMIO reader. Like the color and PMBus builders, it checks only
        /// the address port.
        /// </summary>
        private bool FindIT8790H2RAM(
          SpecialAddressPort targetAddressPort,
          out ITH2RamVoltageInput pITH2RamVoltageInput)
        {
            bool found = false;
            ChipModels chipModel = ChipModels.Unknown;
            pITH2RamVoltageInput = null;
            if (targetAddressPort.AddressPort != 78)
                return found;
            try
            {
                IT8XXXConfiguration pConfiguration;
                found = this.RetrieveConfigurationRegistrer4SecondaryEnvironmentController(targetAddressPort, out pConfiguration);
                if (!found || pConfiguration == null)
                    return found;
                chipModel = IT8XXXDecodeRange.AlternateConfiguration(pConfiguration.Global.ChipNumber);
                if (chipModel == ChipModels.Unknown && pConfiguration.Global.ChipNumber != 0 && pConfiguration.Global.ChipNumber != ushort.MaxValue)
                    return found;
                pITH2RamVoltageInput = new ITH2RamVoltageInputMMIO(chipModel, pConfiguration.EnvironmentControler.BaseAddress, pConfiguration.SMFI.H2RamBaseAddress, pConfiguration.Global.Version);
                found = true;
            }
            catch
            {
                found = false;
            }
            return found;
        }

        /// <summary>
        /// Reports the ISA bridge's bus interface, which the IT8688E path uses to decide whether to
        /// build the eSPI class. It returns None for every vendor except Intel.
        /// </summary>
        private BusInterfaceTypes RetrieveBusInterface4ISABridgeDevice()
        {
            BusInterfaceTypes interfaceTypes = BusInterfaceTypes.None;
            ProcessorVendors vendor_id = default(ProcessorVendors);
            uint signature = 0;
            // The processor vendor selects how the bus interface is read. The signature output is
            // not used here.
            ProcessorInterpretor.GetManuature(out vendor_id, out signature);
            switch (vendor_id)
            {
                case ProcessorVendors.Intel:
                    // This reads the interface through the shared IntelD31F0Target instance.
                    interfaceTypes = IntelD31F0Target.Instance.ReadBusInterface();
                    break;
                // AMD and any other vendor both report None, so the IT8688E path treats them as
                // not eSPI.
                case ProcessorVendors.AMD:
                    interfaceTypes = BusInterfaceTypes.None;
                    break;
                default:
                    interfaceTypes = BusInterfaceTypes.None;
                    break;
            }
            return interfaceTypes;
        }
    }
}
