/*
 * Reads and writes per-adapter graphics performance offsets (engine clock, memory clock, minimum
 * core voltage, power target, temperature target and fan mode) through GvVGAConfigWrapper, and
 * relays change notices for one registry subtree under the local machine hive. The constructor
 * builds Subkey from a base path plus "VGA" and creates a RegistryTreeChange watcher only if that
 * key already exists. Read and Write each require the key to exist. They then pack the vendor and
 * subsystem IDs into a GVCONFIG_VGA_ID and fetch the current values with an all-bits mask. Write
 * then sets only the fields whose values differ. Subscribing to ConfigureRegistryTreeChanged
 * starts the watcher, and unsubscribing or Dispose stops it.
 */
using System;
using Norrano.WinRegistry;
using Microsoft.Win32;

namespace Norrano.GraphicsCard.Profile
{
    /// <summary>
    /// Holds one registry key manager and at most one tree watcher, both kept for the object's
    /// lifetime; neither is released in Dispose, which only stops the watcher.
    /// </summary>
    public class GvVGAConfigSync : IDisposable
    {
        #region Constructors & Destructor  
        /// <summary>
        /// The product name "VGA" becomes the last segment of Subkey, under the base path from
        /// RegistryNorranoKeyPath.
        /// </summary>
        public GvVGAConfigSync()
        {
            InitObjects("VGA");
        }
        #endregion

        #region Events
        /// <summary>
        /// Custom accessors allow a single subscriber and tie subscription to the watcher's Start
        /// and Stop, so the event never has more than one handler.
        /// </summary>
        public event EventHandler ConfigureRegistryTreeChanged
        {
            add
            {
                EventHandler localEvent = this.m_configureRegistryTreeChanged;
                // A second subscription is silently ignored while any handler is attached, so
                // callers cannot chain several handlers here.
                if ((localEvent != null) && (this.m_configureRegistryTreeChanged.GetInvocationList().Length > 0))
                {
                    return;
                }
                // The handler is attached before starting so that no change raised right after
                // Start is lost.
                this.m_configureRegistryTreeChanged += value;   
                // Start fails when no watcher was created at construction or the key is now
                // missing, and the handler is then detached again so the event stays empty.
                if (!BeginMonitor4RegistryTreeChanged())
                {
                    this.m_configureRegistryTreeChanged -= value;
                    return;
                }
            }
            remove
            {
                // Removal on an empty event does nothing and leaves the watcher alone.
                EventHandler localEvent = this.m_configureRegistryTreeChanged;
                if (localEvent == null)
                {
                    return;
                }
                if (this.m_configureRegistryTreeChanged.GetInvocationList().Length == 0)
                {
                    return;
                }
                // The watcher is stopped before detaching, and this happens even if value is not
                // the handler that was attached.
                TerminateMonitor4RegistryTreeChanged();
                this.m_configureRegistryTreeChanged -= value;
                return;
            }
        }
        #endregion

        #region Properties
        public string ProductName
        {
            get;
            protected set;
        }

        public RegistryHive HiveMemberName
        {
            get;
            protected set;
        }
          
        public string Subkey
        {
            get;
            protected set;
        }

        public bool IsDisposed
        {
            get;
            protected set;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns false when the key is missing, either ID is zero, an offset does not fit a
        /// 16-bit value, either wrapper call returns non-zero, or anything throws. It returns true
        /// when the set succeeds or when nothing differs.
        /// </summary>
        public bool Write(uint deviceVendorId, uint subSystemId,
                          int adapterIndex,
                          int engineClockOffset,
                          int memoryClockOffset,
                          int minimumCoreVoltageOffset,
                          int powerTargetOffset,
                          int temperatureTargetOffset,
                          bool bFanAutoMode)
        {                     
            bool bResult = false;
            uint resultFromWrapper = 0;
            // Bit mask of the fields that differ between the current and requested values, filled
            // by RetrieveConfigItem4VgaPerformance.
            uint dwPerfs = 0;

            if (String.IsNullOrEmpty(this.Subkey))
            {
                return bResult;
            }

            if (false == this.m_registryKeyMgr.IsSubkeyExist(this.HiveMemberName,
                                                             this.Subkey))
            {
                return bResult;
            }

            GVCONFIG_VGA_ID vgaID = new GVCONFIG_VGA_ID();
            bResult = this.PrepareVgaID(deviceVendorId, subSystemId, ref vgaID);
            if (false == bResult)
            {
                return bResult;
            }

            GVCONFIG_VGA_PERFORMANCE newVgaPerformance = new GVCONFIG_VGA_PERFORMANCE();
            bResult = this.PrepareVgaPerformance(engineClockOffset,
                                                 memoryClockOffset,
                                                 minimumCoreVoltageOffset,
                                                 powerTargetOffset,
                                                 temperatureTargetOffset,
                                                 bFanAutoMode,
                                                 ref newVgaPerformance);
            if (false == bResult)
            {
                return bResult;
            }

            try
            {      
                GVCONFIG_VGA_PERFORMANCE ogVgaPerformance = new GVCONFIG_VGA_PERFORMANCE();
                // Reads the current values with every mask bit set, the same call Read uses, so
                // they can be compared with the request before anything is written.
                resultFromWrapper = GvVGAConfigWrapper.GvCfgGetPerformances(0xFFFFFFFF,
                                                                            ref ogVgaPerformance,
                                                                            vgaID,
                                                                            adapterIndex);
                if (resultFromWrapper != 0)
                {
                    return false;
                }

                // Example: current nGpuClk 50 and requested 75, with all other fields equal, gives
                // dwPerfs 0x01, so only that one flag reaches GvCfgSetPerformances.
                this.RetrieveConfigItem4VgaPerformance(ogVgaPerformance
                                                     , newVgaPerformance
                                                     , out dwPerfs);
                // bResult is still true from PrepareVgaPerformance here, so a request equal to the
                // current values reports success without calling the set function.
                if (0 == dwPerfs)
                {
                    return bResult;
                }

                resultFromWrapper = GvVGAConfigWrapper.GvCfgSetPerformances(dwPerfs,
                                                                            ref newVgaPerformance,
                                                                            vgaID,
                                                                            adapterIndex);
                if (resultFromWrapper != 0)
                {
                    return false;
                }
        
                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;           
        }

        /// <summary>
        /// Returns true only when the wrapper read succeeds; on every failure path the outputs keep
        /// the defaults below.
        /// </summary>
        public bool Read(uint deviceVendorId, uint subSystemId,
                         int adapterIndex,
                         out int pEngineClockOffset,
                         out int pMemoryClockOffset,
                         out int pMinimumCoreVoltageOffset,
                         out int pPowerTargetOffset,
                         out int pTemperatureTargetOffset,
                         out bool bFanAutoMode)
        {
            bool bResult = false;
            uint resultFromWrapper = 0;

            // Outputs are set before any check because out parameters must be assigned on every
            // return path, and callers see zeros with automatic fan mode on failure.
            pEngineClockOffset = 0;
            pMemoryClockOffset = 0;
            pMinimumCoreVoltageOffset = 0;
            pPowerTargetOffset = 0;
            pTemperatureTargetOffset = 0;
            bFanAutoMode = true;

            if (String.IsNullOrEmpty(this.Subkey))
            {
                return bResult;
            }

            if (false == this.m_registryKeyMgr.IsSubkeyExist(this.HiveMemberName,
                                                             this.Subkey))
            {
                return bResult;
            }

            GVCONFIG_VGA_ID vgaID = new GVCONFIG_VGA_ID();
            bResult = this.PrepareVgaID(deviceVendorId, subSystemId, ref vgaID);
            if (false == bResult)
            {
                return bResult;
            }

            try
            {
                GVCONFIG_VGA_PERFORMANCE vgaPerformance = new GVCONFIG_VGA_PERFORMANCE();
                // When this call fails, the filled struct is discarded, so no partial values reach
                // the caller.
                resultFromWrapper = GvVGAConfigWrapper.GvCfgGetPerformances(0xFFFFFFFF,
                                                                            ref vgaPerformance,
                                                                            vgaID,
                                                                            adapterIndex);
                if (resultFromWrapper != 0)
                {
                    return false;
                }

                this.PrepareVgaPerformance(vgaPerformance, 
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
        #endregion

        #region Virtual Methods
        /// <summary>
        /// IsDisposed makes repeated calls harmless; the watcher is stopped only on an explicit
        /// Dispose, not from a finalizer path.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this.IsDisposed == false)
            {
                if (disposing == true)
                {
                    this.TerminateMonitor4RegistryTreeChanged();
                }
                this.IsDisposed = true;
            }
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// Failures from the registry manager or RegistryNorranoKeyPath.Get are rethrown, so the
        /// constructor throws instead of leaving a half-set object.
        /// </summary>
        private void InitObjects(string productName)
        {
            try
            {
                //  1. Prepare m_registryKeyMgr.
                if (null == this.m_registryKeyMgr)
                {
                    this.m_registryKeyMgr = new RegistryKeyHandle();
                }

                //  2. Produce "Product Name" to ProductName.
                this.ProductName = productName;

                //  3. Produce "Local Machine" to HiveMemberName
                this.HiveMemberName = RegistryHive.LocalMachine;

                //  4. Produce "SOFTWARE\Norrano\Product Name" to Subkey
                string baseNorranoKeyPath;
                RegistryNorranoKeyPath.Get(out baseNorranoKeyPath);
                // Example: a base path of "A\B" gives Subkey "A\B\VGA".
                this.Subkey = String.Format("{0}\\{1}",
                                            baseNorranoKeyPath,
                                            productName);

                // The watcher is created only if the key exists at construction; if the key
                // appears later, no watcher is made, so later subscriptions fail to start.
                if (this.m_registryKeyMgr.IsSubkeyExist(this.HiveMemberName,
                                                              this.Subkey))
                {
                    this.InitConfigureRegistryTreeChangeObject();
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Idempotent: an existing watcher counts as success, so it is never created twice.
        /// </summary>
        private bool InitConfigureRegistryTreeChangeObject()
        {
            bool bResult = false;

            if (null != this.m_configureRegistryTreeChangeMgr)
            {
                return true;
            }

            if (String.IsNullOrEmpty(this.Subkey))
            {
                return bResult;
            }

            if (false == this.m_registryKeyMgr.IsSubkeyExist(this.HiveMemberName,
                                                             this.Subkey))
            {
                return bResult;
            }

            try
            {
                // The watcher receives the path with each backslash doubled, so "A\B\VGA" becomes
                // "A\\B\\VGA"; the doubling is done before the RegistryTreeChange constructor is
                // called.
                string escapeBackslashesSubJectName = this.Subkey.Replace(@"\", @"\\");
                if (String.IsNullOrEmpty(escapeBackslashesSubJectName))
                {
                    return bResult; 
                }

                // The watcher is bound to Registry.LocalMachine directly, matching the
                // HiveMemberName set in InitObjects.
                this.m_configureRegistryTreeChangeMgr = new RegistryTreeChange(Registry.LocalMachine, 
                                                                               escapeBackslashesSubJectName);
                // Change notices from the watcher reach subscribers only through this forwarding
                // handler.
                this.m_configureRegistryTreeChangeMgr.RegistryTreeChanged += new EventHandler<RegistryTreeChangedEventArgs>(GvVGAConfigSync_RegistryTreeChanged);
                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Needs the watcher made in InitObjects and the key present at call time; an exception
        /// from Start is turned into false.
        /// </summary>
        private bool BeginMonitor4RegistryTreeChanged()
        {
            bool bResult = false;

            if (null == this.m_configureRegistryTreeChangeMgr)
            {
                return bResult;
            }
            
            if (String.IsNullOrEmpty(this.Subkey))
            {
                return bResult;
            }

            if (false == this.m_registryKeyMgr.IsSubkeyExist(this.HiveMemberName,
                                                             this.Subkey))
            {
                return bResult;
            }
            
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
        /// Skips Stop when the key no longer exists. Exceptions from Stop are swallowed, so both
        /// removing the event and Dispose always complete.
        /// </summary>
        private void TerminateMonitor4RegistryTreeChanged()
        {
            if (null == this.m_configureRegistryTreeChangeMgr)
            {
                return;
            }

            if (String.IsNullOrEmpty(this.Subkey))
            {
                return;
            }

            if (false == this.m_registryKeyMgr.IsSubkeyExist(this.HiveMemberName,
                                                             this.Subkey))
            {
                return;
            }
            
            try
            {
                this.m_configureRegistryTreeChangeMgr.Stop();
            }
            catch
            {
            }  
        }
        #endregion

        #region Callback Methods
        /// <summary>
        /// Forwards the watcher's event args unchanged, with this object as the sender instead of
        /// the watcher.
        /// </summary>
        void GvVGAConfigSync_RegistryTreeChanged(object sender, RegistryTreeChangedEventArgs e)
        {
            if (null != this.m_configureRegistryTreeChanged)
            {
                // The backing field is read twice, so a handler removed on another thread between
                // the check and the call could leave it null.
                this.m_configureRegistryTreeChanged(this, e);
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Splits each packed 32-bit ID into two 16-bit halves, with the low half first. Example:
        /// deviceVendorId 0x00200010 gives wVID 0x0010 and wDID 0x0020, and subSystemId is split
        /// the same way into wSVID and wSSID.
        /// </summary>
        private bool PrepareVgaID(uint deviceVendorId, uint subSystemId, ref GVCONFIG_VGA_ID pNewVgaID)
        {
            bool bResult = false;

            // A zero value in either ID is rejected before any field is touched, and Write or Read
            // then fails.
            if (0 == deviceVendorId)
            {
                return bResult;
            }

            if (0 == subSystemId)
            {
                return bResult;
            }

            pNewVgaID.wVID  = 0;
            pNewVgaID.wDID  = 0;
            pNewVgaID.wSSID = 0;
            pNewVgaID.wSVID = 0;

            try
            {
                // The ushort casts drop the high half in the default unchecked context, and the
                // high half is taken by shifting, so neither line throws.
                pNewVgaID.wVID  = (ushort)deviceVendorId;
                pNewVgaID.wDID  = (ushort)((deviceVendorId >> 16) & 0xFFFF);
                pNewVgaID.wSVID = (ushort)subSystemId;
                pNewVgaID.wSSID = (ushort)((subSystemId >> 16) & 0xFFFF);
                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Convert.ToInt16 throws OverflowException outside -32768 to 32767. For example, an engine
        /// clock offset of 40000 makes this return false, and Write then fails before any wrapper
        /// call.
        /// </summary>
        private bool PrepareVgaPerformance(int engineClockOffset, 
                                           int memoryClockOffset, 
                                           int minimumCoreVoltageOffset, 
                                           int powerTargetOffset, 
                                           int temperatureTargetOffset, 
                                           bool bFanAutoMode, 
                                           ref GVCONFIG_VGA_PERFORMANCE pNewVgaPerformance)
        {
            bool bResult = false;

            // Fields are reset first so that a failed conversion leaves zeros in the fields not
            // yet assigned.
            pNewVgaPerformance.nGpuClk = 0;
            pNewVgaPerformance.nMemClk = 0;
            pNewVgaPerformance.nGpuVol = 0;
            pNewVgaPerformance.nPower = 0;
            pNewVgaPerformance.nTemperature = 0;
            pNewVgaPerformance.nFanMode = GVCONFIG_FANCTRL_MODE.GVCONFIG_FANCTRL_MODE_AUTO;

            try
            {
                pNewVgaPerformance.nGpuClk = Convert.ToInt16(engineClockOffset);
                pNewVgaPerformance.nMemClk = Convert.ToInt16(memoryClockOffset);
                pNewVgaPerformance.nGpuVol = Convert.ToInt16(minimumCoreVoltageOffset);
                pNewVgaPerformance.nPower = Convert.ToInt16(powerTargetOffset);
                pNewVgaPerformance.nTemperature = Convert.ToInt16(temperatureTargetOffset);
                pNewVgaPerformance.nFanMode = (bFanAutoMode) 
                                            ? (GVCONFIG_FANCTRL_MODE.GVCONFIG_FANCTRL_MODE_AUTO)
                                            : (GVCONFIG_FANCTRL_MODE.GVCONFIG_FANCTRL_MODE_MAN);
                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Reverses the packing above: each short field widens to int without loss.
        /// </summary>
        private void PrepareVgaPerformance(GVCONFIG_VGA_PERFORMANCE sourceConfig,
                                           out int pEngineClockOffset,
                                           out int pMemoryClockOffset,
                                           out int pMinimumCoreVoltageOffset,
                                           out int pPowerTargetOffset,
                                           out int pTemperatureTargetOffset,
                                           out bool pFanAutoManual)
        {
            pEngineClockOffset = sourceConfig.nGpuClk;
            pMemoryClockOffset = sourceConfig.nMemClk;
            pMinimumCoreVoltageOffset = sourceConfig.nGpuVol;
            pPowerTargetOffset = sourceConfig.nPower;
            pTemperatureTargetOffset = sourceConfig.nTemperature;
            // Only the AUTO mode maps to true, and any other fan mode value reports manual.
            pFanAutoManual = (sourceConfig.nFanMode == GVCONFIG_FANCTRL_MODE.GVCONFIG_FANCTRL_MODE_AUTO)
                             ? (true)
                             : (false);
        }

        /// <summary>
        /// Sets one bit per differing field: 0x01 GPU clock, 0x02 memory clock, 0x04 voltage, 0x08
        /// power, 0x10 temperature, 0x20 fan mode. Equal structs give 0, which Write treats as
        /// nothing to set.
        /// </summary>
        private void RetrieveConfigItem4VgaPerformance(GVCONFIG_VGA_PERFORMANCE originalConfig,
                                                       GVCONFIG_VGA_PERFORMANCE targetConfig,
                                                       out uint dwPerfs)
        {
            dwPerfs = 0;

            if (originalConfig.nGpuClk != targetConfig.nGpuClk)
            {
                dwPerfs |= 0x01;
            }

            if (originalConfig.nMemClk != targetConfig.nMemClk)
            {
                dwPerfs |= 0x02;
            }

            if (originalConfig.nGpuVol != targetConfig.nGpuVol)
            {
                dwPerfs |= 0x04;
            }

            if (originalConfig.nPower != targetConfig.nPower)
            {
                dwPerfs |= 0x08;
            }

            if (originalConfig.nTemperature != targetConfig.nTemperature)
            {
                dwPerfs |= 0x10;
            }

            if (originalConfig.nFanMode != targetConfig.nFanMode)
            {
                dwPerfs |= 0x20;
            }
        }
        #endregion

        #region Members
        /// <summary>
        /// Backing delegate for ConfigureRegistryTreeChanged; its add accessor keeps it to at most
        /// one handler.
        /// </summary>
        event EventHandler m_configureRegistryTreeChanged;

        /// <summary>
        /// Created once in InitObjects and used for every existence check of Subkey.
        /// </summary>
        RegistryKeyHandle     m_registryKeyMgr;
        /// <summary>
        /// Null unless Subkey existed at construction; every start and stop path checks for that.
        /// </summary>
        RegistryTreeChange    m_configureRegistryTreeChangeMgr;
        #endregion
    }
}
