/*
 * Reads and writes per-adapter GPU tuning offsets through a native GvVGAConfig library, and
 * reports changes under a product registry key. GvVGAConfigWrapper binds two native entry points
 * in its static constructor. GvVGAConfigSync builds the ID and performance structs from caller
 * values and reads the current settings; Write then sends only the items that differ. Read and
 * Write both require the registry subkey resolved at construction to still exist. The registry
 * watcher is created at construction, started only when a handler subscribes to
 * ConfigureRegistryTreeChanged, and stopped on unsubscribe or Dispose.
 */
using System;
using System.Management;
using Microsoft.Win32;

namespace Norrano.GraphicsCard.Synchronization
{
    using Norrano.WinRegistry;

    /// <summary>
    /// Passed by ref to the native get and set calls. As a struct, its fields use sequential layout
    /// in declaration order, so reordering or adding properties changes what native code reads.
    /// PrepareVgaPerformance keeps the values within the Int16 range.
    /// </summary>
    internal struct GVCONFIG_VGA_PERFORMANCE
    {
        public int nGpuClk { get; set; }

        public int nMemClk { get; set; }

        public int nGpuVol { get; set; }

        public int nPower { get; set; }

        public int nTemperature { get; set; }

        public GVCONFIG_FANCTRL_MODE nFanMode { get; set; }
    }

    /// <summary>
    /// Holds four 16-bit IDs that PrepareVgaID builds from two packed 32-bit values; the struct is
    /// passed by value to the native calls.
    /// </summary>
    internal struct GVCONFIG_VGA_ID
    {
        public ushort wVID { get; set; }
        public ushort wDID { get; set; }
        public ushort wSSID { get; set; }
        public ushort wSVID { get; set; }
    }

    ////////////////////////////////////////////////////////////////////////////////////

    internal class GvVGAConfigWrapper
    {
        /// <summary>
        /// Status codes returned by the native calls; only GVAPI_OK counts as success here.
        /// </summary>
        public const uint GVAPI_OK = 0;
        public const uint GVAPI_VGAERR_ERR_FOUNDREG = 536870913;
        public const uint GVAPI_VGAERR_ERR_CREATEREG = 536870914;
        public const uint GVAPI_VGAERR_ERR_WRITEREG = 536870915;
        public const uint GVAPI_VGAERR_ERR_READREG = 536870916;
        public const uint GVAPI_VGAERR_ERR_DECRYPT = 536870917;
        public const uint GVAPI_VGAERR_ERR_ENCRYPT = 536870918;
        /// <summary>
        /// Single-bit flags. They are combined into the dwPerfs mask that tells the native calls
        /// which performance fields to act on.
        /// </summary>
        public const uint GVCONFIG_PERF_GPUCLK = 1;
        public const uint GVCONFIG_PERF_MEMCLK = 2;
        public const uint GVCONFIG_PERF_GPUVOL = 4;
        public const uint GVCONFIG_PERF_POWER = 8;
        public const uint GVCONFIG_PERF_TEMPER = 16;
        public const uint GVCONFIG_PERF_FANMODE = 32;
        /// <summary>
        /// All 32 bits are set, so the get call covers every field.
        /// </summary>
        public const uint GVCONFIG_PERF_ALL = 4294967295;

        //////////////////////////////////////////////////////////////////////

        public delegate uint GvCfgGetPerformancesDelegate(uint dwPerfs, ref GVCONFIG_VGA_PERFORMANCE perfs, GVCONFIG_VGA_ID vgaId, int nCard);
        /// <summary>
        /// Assigned by CreateDelegates when the type is first used; Write and Read call it with
        /// GVCONFIG_PERF_ALL.
        /// </summary>
        public static GvCfgGetPerformancesDelegate GvCfgGetPerformances;

        public delegate uint GvCfgSetPerformancesDelegate(uint dwPerfs, ref GVCONFIG_VGA_PERFORMANCE perfs, GVCONFIG_VGA_ID vgaId, int nCard);
        public static GvCfgSetPerformancesDelegate GvCfgSetPerformances;

        //////////////////////////////////////////////////////////////////////

        private static string dllName;

        /// <summary>
        /// Describes the native function with a DllImportAttribute using the cdecl convention, a
        /// preserved signature and the given entry point, then hands it to PInvokeDelegateFactory
        /// to produce the delegate. dllName must be set before this runs.
        /// </summary>
        private static void GetDelegate<T>(string entryPoint, out T newDelegate)
        where T : class
        {
            var meta = new System.Runtime.InteropServices.DllImportAttribute(dllName);
            meta.CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl;
            meta.PreserveSig       = true;
            meta.EntryPoint        = entryPoint;
            PInvokeDelegateFactory.CreateDelegate<T>(meta, out newDelegate);
        }

        private static void CreateDelegates(string name)
        {
            // Platform values 4 and 128 select the .so suffix. Every other platform gets .dll,
            // giving GvVGAConfig.dll.
            int platform = (int)Environment.OSVersion.Platform;
            if (platform == 4 || platform == 128)
                dllName = name + ".so";
            else
                dllName = name + ".dll";

            GetDelegate<GvCfgGetPerformancesDelegate>("GvCfgGetPerformances", out GvCfgGetPerformances);
            GetDelegate<GvCfgSetPerformancesDelegate>("GvCfgSetPerformances", out GvCfgSetPerformances);
        }

        /// <summary>
        /// Runs once, before the delegates are first accessed. If binding throws, the exception
        /// surfaces at the first call site, which in Write and Read sits inside a try and becomes
        /// false.
        /// </summary>
        static GvVGAConfigWrapper()
        {
            CreateDelegates("GvVGAConfig");
        }
        /// <summary>
        /// The type is used only through its static members.
        /// </summary>
        private GvVGAConfigWrapper() { }
    }


    ////////////////////////////////////////////////////////////////////////////////////

    public class GvVGAConfigSync : IDisposable
    {
        /// <summary>
        /// Used to check that Subkey still exists before every read, write, start and stop.
        /// </summary>
        private RegistryKeyHandle m_registryKeyManager;
        private RegistryTreeChange m_configureRegistryTreeChangeMgr;
        /// <summary>
        /// Backing delegate for the public event; the accessors keep it to at most one handler.
        /// </summary>
        private event EventHandler m_configureRegistryTreeChanged;

        public GvVGAConfigSync()
        {
            InitObjects("VGA");
        }

        /// <summary>
        /// Accepts a single subscriber: while one handler is attached, further adds are ignored.
        /// Adding starts the watcher and removes the handler again if starting fails. Starting also
        /// fails when no watcher was created at construction.
        /// </summary>
        public event EventHandler ConfigureRegistryTreeChanged
        {
            add
            {
                if (this.m_configureRegistryTreeChanged != null &&
                    this.m_configureRegistryTreeChanged.GetInvocationList().Length > 0) return;

                this.m_configureRegistryTreeChanged += value;
                if (!BeginMonitor4RegistryTreeChanged())
                    this.m_configureRegistryTreeChanged -= value;
            }
            remove
            {
                // Removal stops the watcher first, whichever handler is passed.
                if (this.m_configureRegistryTreeChanged == null) return;
                if (this.m_configureRegistryTreeChanged.GetInvocationList().Length == 0) return;

                TerminateMonitor4RegistryTreeChanged();
                this.m_configureRegistryTreeChanged -= value;
            }
        }

        public string ProductName { get; protected set; }

        public RegistryHive BaseKey { get; protected set; }

        public string Subkey { get; protected set; }

        public bool IsDisposed { get; protected set; }

        /// <summary>
        /// Returns true only when the subkey exists, both structs can be built, the native read
        /// succeeds, at least one item differs and the native write succeeds. A call that changes
        /// nothing returns false. Offsets must fit Int16, and both ID values must be nonzero.
        /// </summary>
        public bool Write(
                   uint deviceVendorId,
                   uint subSystemId,
                   int adapterIndex,
                   int engineClockOffset,
                   int memoryClockOffset,
                   int minimumCoreVoltageOffset,
                   int powerTargetOffset,
                   int temperatureTargetOffset,
                   bool bFanAutoMode)
        {
            bool bResult          = false;
            uint dwResult         = 0;
            uint dwConfigureItems = 0;

            if (string.IsNullOrEmpty(this.Subkey)) return bResult;
            if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey)) return bResult;

            ////////////////////////////////////////////////////////
            // Prepare new VGA ID configure

            GVCONFIG_VGA_ID newVgaId;
            bResult = PrepareVgaID(deviceVendorId, subSystemId, out newVgaId);
            if (!bResult) return bResult;

            ////////////////////////////////////////////////////////
            // Prepare new configure

            GVCONFIG_VGA_PERFORMANCE newVgaPerformance;
            bResult = PrepareVgaPerformance(engineClockOffset, memoryClockOffset, minimumCoreVoltageOffset, powerTargetOffset, temperatureTargetOffset, bFanAutoMode, out newVgaPerformance);
            if (!bResult) return bResult;
            // Reset so that each later step must succeed again; every early return below reports
            // false.
            bResult = false;

            try
            {
                ////////////////////////////////////////////////////////
                // Get source configure

                GVCONFIG_VGA_PERFORMANCE currentVgaPerformance = new GVCONFIG_VGA_PERFORMANCE();
                // The current values are read first, so the set call can be limited to the items
                // that changed.
                dwResult = GvVGAConfigWrapper.GvCfgGetPerformances(GvVGAConfigWrapper.GVCONFIG_PERF_ALL, ref currentVgaPerformance, newVgaId, adapterIndex);
                if (dwResult != GvVGAConfigWrapper.GVAPI_OK) return bResult;

                ////////////////////////////////////////////////////////
                // Determine the configure items

                this.RetrieveConfigItem4VgaPerformance(currentVgaPerformance, newVgaPerformance, out dwConfigureItems);
                // Example: with a current GPU clock of 0 and memory clock of 0, a request of 50
                // and 0 with the same fan mode gives mask 1, so only the GPU clock is sent. An
                // empty mask ends here with false.
                if (dwConfigureItems == 0) return bResult;

                ////////////////////////////////////////////////////////
                // Apply the new configure

                dwResult = GvVGAConfigWrapper.GvCfgSetPerformances(dwConfigureItems, ref newVgaPerformance, newVgaId, adapterIndex);
                // The whole new struct is sent together with the mask. Any status other than
                // GVAPI_OK leaves bResult false.
                if (dwResult != GvVGAConfigWrapper.GVAPI_OK) return bResult;

                ////////////////////////////////////////////////////////
                // End the process procedure

                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// The outputs start at zero with fan auto set to true, and they keep those defaults
        /// whenever false is returned.
        /// </summary>
        public bool Read(uint deviceVendorId, uint subSystemId, int adapterIndex, out int pEngineClockOffset, out int pMemoryClockOffset, out int pMinimumCoreVoltageOffset, out int pPowerTargetOffset, out int pTemperatureTargetOffset, out bool bFanAutoMode)
        {
            bool bResult  = false;
            uint dwResult = 0;

            pEngineClockOffset      = 0;
            pMemoryClockOffset      = 0;
            pMinimumCoreVoltageOffset = 0;
            pPowerTargetOffset      = 0;
            pTemperatureTargetOffset = 0;
            bFanAutoMode            = true;

            if (string.IsNullOrEmpty(this.Subkey)) return bResult;
            if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey)) return bResult;


            ////////////////////////////////////////////////////////
            // Prepare new VGA ID configure

            GVCONFIG_VGA_ID newVgaId;
            bResult = this.PrepareVgaID(deviceVendorId, subSystemId, out newVgaId);
            if (!bResult) return bResult;
            bResult = false;

            try
            {
                ////////////////////////////////////////////////////////
                // Get application configure

                GVCONFIG_VGA_PERFORMANCE currentVgaPerformance = new GVCONFIG_VGA_PERFORMANCE();
                dwResult = GvVGAConfigWrapper.GvCfgGetPerformances(GvVGAConfigWrapper.GVCONFIG_PERF_ALL, ref currentVgaPerformance, newVgaId, adapterIndex);
                if (dwResult != GvVGAConfigWrapper.GVAPI_OK)
                {
                    return bResult;
                }

                // Copies the native values straight to the outputs.
                PrepareVgaPerformance(
                    currentVgaPerformance,
                    out pEngineClockOffset,
                    out pMemoryClockOffset,
                    out pMinimumCoreVoltageOffset,
                    out pPowerTargetOffset,
                    out pTemperatureTargetOffset,
                    out bFanAutoMode);

                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only stops the watcher; the watcher reference is not cleared. A second call does nothing
        /// because IsDisposed is set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.IsDisposed)
            {
                if (disposing)
                {
                    // Stop the object that monitor the vga registry

                    TerminateMonitor4RegistryTreeChanged();
                }

                this.IsDisposed = true;
            }
        }

        /// <summary>
        /// Called with "VGA" from the constructor. Exceptions from the path lookup or the key
        /// checks propagate out of the constructor. When the subkey is missing, the watcher is
        /// never created, so event subscriptions cannot start monitoring.
        /// </summary>
        private void InitObjects(string productName)
        {
            try
            {
                ////////////////////////////////////////////////////////////
                // Create the key object

                if (this.m_registryKeyManager == null) this.m_registryKeyManager = new RegistryKeyHandle();

                ////////////////////////////////////////////////////////////
                // Set the Product name

                this.ProductName = productName;

                ////////////////////////////////////////////////////////////
                // Set the base key

                this.BaseKey = RegistryHive.LocalMachine;

                ////////////////////////////////////////////////////////////
                // Retrieve the subkey list
                // There are vga item information in the subkeys

                string topPath      = null;
                string fullKeyPath  = null;

                // The full key path becomes Subkey under HKEY_LOCAL_MACHINE; topPath is not used.
                RegistryNorranoKeyPath.Get(productName, true, out topPath, out fullKeyPath);

                this.Subkey = fullKeyPath;

                if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey))
                {
                    return;
                }

                ////////////////////////////////////////////////////////////
                // Setup RegistryTreeChanged event

                this.InitConfigureRegistryTreeChangeObject();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Creates the watcher but does not start it; BeginMonitor4RegistryTreeChanged does that
        /// when a handler is added. Returns true at once if a watcher already exists.
        /// </summary>
        private bool InitConfigureRegistryTreeChangeObject()
        {
            bool bResult = false;

            if (this.m_configureRegistryTreeChangeMgr != null)
            {
                bResult = true;

                return bResult;
            }

            if (string.IsNullOrEmpty(this.Subkey)) return bResult;
            if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey)) return bResult;

            try
            {
                // Each backslash is doubled before the path goes to RegistryTreeChange; for
                // example, A\B becomes A\\B.
                string monitoringKey = this.Subkey.Replace("\\", "\\\\");

                if (string.IsNullOrEmpty(monitoringKey)) return bResult;

                this.m_configureRegistryTreeChangeMgr = new RegistryTreeChange(
                                                                    Registry.LocalMachine,
                                                                    monitoringKey
                                                                    );

                // The watcher's event is forwarded through GvVGAConfigSync_RegistryTreeChanged, so
                // subscribers see this object as the sender.
                this.m_configureRegistryTreeChangeMgr.RegistryTreeChanged += GvVGAConfigSync_RegistryTreeChanged;
                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Fails when no watcher exists or the subkey is gone. Exceptions from Start become false.
        /// </summary>
        private bool BeginMonitor4RegistryTreeChanged()
        {
            bool bResult = false;

            if (this.m_configureRegistryTreeChangeMgr == null) return bResult;

            if (string.IsNullOrEmpty(this.Subkey)) return bResult;
            if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey)) return bResult;

            try
            {
                this.m_configureRegistryTreeChangeMgr.Start();

                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Does nothing if the subkey no longer exists, and exceptions from Stop are ignored.
        /// </summary>
        private void TerminateMonitor4RegistryTreeChanged()
        {
            if (this.m_configureRegistryTreeChangeMgr == null) return;

            if (string.IsNullOrEmpty(this.Subkey)) return;
            if (!this.m_registryKeyManager.IsSubkeyExist(this.BaseKey, this.Subkey)) return;

            try
            {
                this.m_configureRegistryTreeChangeMgr.Stop();
            }
            catch
            {
            }
        }

        private void GvVGAConfigSync_RegistryTreeChanged(object sender, RegistryTreeChangedEventArgs e)
        {
            // The field is null when no handler is attached, and then the change is dropped.
            if (this.m_configureRegistryTreeChanged == null) return;

            this.m_configureRegistryTreeChanged(this, e);
        }

        /// <summary>
        /// Splits each 32-bit value into two 16-bit halves. For example, 0x12345678 as
        /// deviceVendorId gives wVID 0x5678 and wDID 0x1234. subSystemId splits the same way into
        /// wSVID (low half) and wSSID (high half). A zero for either input returns false with an
        /// all-zero ID.
        /// </summary>
        private bool PrepareVgaID(uint deviceVendorId, uint subSystemId, out GVCONFIG_VGA_ID pNewVgaID)
        {
            bool bResult = false;

            pNewVgaID = new GVCONFIG_VGA_ID();

            if (deviceVendorId == 0) return bResult;
            if (subSystemId == 0) return bResult;

            pNewVgaID.wVID  = 0;
            pNewVgaID.wDID  = 0;
            pNewVgaID.wSSID = 0;
            pNewVgaID.wSVID = 0;

            try
            {
                pNewVgaID.wVID  = (ushort)deviceVendorId;
                pNewVgaID.wDID  = (ushort)((deviceVendorId >> 0x10) & 0xffff);
                pNewVgaID.wSVID = (ushort)subSystemId;
                pNewVgaID.wSSID = (ushort)((subSystemId >> 0x10) & 0xffff);

                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        private bool PrepareVgaPerformance(
                          int engineClockOffset,
                          int memoryClockOffset,
                          int minimumCoreVoltageOffset,
                          int powerTargetOffset,
                          int temperatureTargetOffset,
                          bool bFanAutoMode,
                          out GVCONFIG_VGA_PERFORMANCE pNewVgaPerformance)
        {
            bool bResult = false;

            pNewVgaPerformance             = new GVCONFIG_VGA_PERFORMANCE();
            pNewVgaPerformance.nGpuClk     = 0;
            pNewVgaPerformance.nMemClk     = 0;
            pNewVgaPerformance.nGpuVol     = 0;
            pNewVgaPerformance.nPower      = 0;
            pNewVgaPerformance.nTemperature = 0;
            pNewVgaPerformance.nFanMode    = GVCONFIG_FANCTRL_MODE.GVCONFIG_FANCTRL_MODE_AUTO;


            try
            {
                // Convert.ToInt16 throws OverflowException outside -32768..32767, for example for
                // an offset of 40000. That makes this method, and so Write, return false.
                pNewVgaPerformance.nGpuClk      = System.Convert.ToInt16(engineClockOffset);
                pNewVgaPerformance.nMemClk      = System.Convert.ToInt16(memoryClockOffset);
                pNewVgaPerformance.nGpuVol      = System.Convert.ToInt16(minimumCoreVoltageOffset);
                pNewVgaPerformance.nPower       = System.Convert.ToInt16(powerTargetOffset);
                pNewVgaPerformance.nTemperature = System.Convert.ToInt16(temperatureTargetOffset);
                // false selects manual fan control; true selects automatic.
                pNewVgaPerformance.nFanMode     = ((bFanAutoMode == false) ? GVCONFIG_FANCTRL_MODE.GVCONFIG_FANCTRL_MODE_MANUAL : GVCONFIG_FANCTRL_MODE.GVCONFIG_FANCTRL_MODE_AUTO);

                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        private void PrepareVgaPerformance(
                       GVCONFIG_VGA_PERFORMANCE sourceConfig,
                       out int pEngineClockOffset,
                       out int pMemoryClockOffset,
                       out int pMinimumCoreVoltageOffset,
                       out int pPowerTargetOffset,
                       out int pTemperatureTargetOffset,
                       out bool pFanAutoManual)
        {
            pEngineClockOffset       = sourceConfig.nGpuClk;
            pMemoryClockOffset       = sourceConfig.nMemClk;
            pMinimumCoreVoltageOffset = sourceConfig.nGpuVol;
            pPowerTargetOffset       = sourceConfig.nPower;
            pTemperatureTargetOffset = sourceConfig.nTemperature;
            // Any fan mode other than automatic, including manual, reads back as false.
            pFanAutoManual           = (sourceConfig.nFanMode == GVCONFIG_FANCTRL_MODE.GVCONFIG_FANCTRL_MODE_AUTO);
        }

        /// <summary>
        /// Builds a bit mask of the fields that differ: GPU clock 1, memory clock 2, voltage 4,
        /// power 8, temperature 16, fan mode 32. If the GPU clock and power differ, the mask is 1 |
        /// 8 = 9; equal structs give 0.
        /// </summary>
        private void RetrieveConfigItem4VgaPerformance(
                       GVCONFIG_VGA_PERFORMANCE originalConfig,
                       GVCONFIG_VGA_PERFORMANCE targetConfig,
                       out uint dwPerfs)
        {
            dwPerfs = 0;

            if (!originalConfig.nGpuClk.Equals(targetConfig.nGpuClk)) dwPerfs |= GvVGAConfigWrapper.GVCONFIG_PERF_GPUCLK;
            if (!originalConfig.nMemClk.Equals(targetConfig.nMemClk)) dwPerfs |= GvVGAConfigWrapper.GVCONFIG_PERF_MEMCLK;
            if (!originalConfig.nGpuVol.Equals(targetConfig.nGpuVol)) dwPerfs |= GvVGAConfigWrapper.GVCONFIG_PERF_GPUVOL;
            if (!originalConfig.nPower.Equals(targetConfig.nPower)) dwPerfs |= GvVGAConfigWrapper.GVCONFIG_PERF_POWER;
            if (!originalConfig.nTemperature.Equals(targetConfig.nTemperature)) dwPerfs |= GvVGAConfigWrapper.GVCONFIG_PERF_TEMPER;
            if (!originalConfig.nFanMode.Equals(targetConfig.nFanMode)) dwPerfs |= GvVGAConfigWrapper.GVCONFIG_PERF_FANMODE;
        }

    }
}
