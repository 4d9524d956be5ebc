namespace Norrano.EnvironmentControl.Remoting.PowerManagementProtocol
{
    using System;
    using System.Collections.Generic;
    using Common.PowerManagementProtocol;

    /// <summary>
    /// The wrapper of PSU management, include all action methods that provided to outside.
    /// </summary>
    [Serializable]
    public class PowerSupplyManagementWrapper
        : MarshalByRefObject, IPowerSupplyManagementWrapper
    {
        /// <summary>
        /// the target PSU management object
        /// </summary>
        private Norrano.EnvironmentControl.PowerManagementProtocol.PowerSupplyManagement m_targetManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Norrano.EnvironmentControl.Remoting.PowerManagementProtocol.PowerSupplyManagementWrapper" />
        /// class.
        /// Creates a PSU management of Remoting type.
        /// </summary>
        public PowerSupplyManagementWrapper()
        {
            // The wrapped manager is created here and never replaced, so the null checks in the
            // members below only matter if this assignment is removed or fails to produce an
            // instance.
            m_targetManager = new Norrano.EnvironmentControl.PowerManagementProtocol.PowerSupplyManagement();
        }

        /// <summary>
        /// Called when [changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="T:System.EventArgs" /> instance containing the event data.</param>
        protected virtual void OnChanged(object sender, EventArgs e)
        {
            // Every raise goes through the asynchronous path below, so a slow or disconnected
            // remote subscriber cannot block the call that changed the PSU state.
            SafeInvokeChanged(sender, e);
        }

        /// <summary>
        /// Safes the invoke changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="T:System.EventArgs" /> instance containing the event data.</param>
        private void SafeInvokeChanged(object sender, EventArgs e)
        {
            // Changed is null until the first subscriber attaches, and calling GetInvocationList
            // on null would throw.
            if (Changed == null) return;

            // This is declared outside the loop so the catch block can unsubscribe the delegate
            // that failed to start.
            EventHandler eventDelegate = null;
            // Walking the invocation list one delegate at a time makes each subscriber fail on its
            // own, where a single BeginInvoke on a multicast delegate would throw.
            foreach (Delegate dlgt in Changed.GetInvocationList())
            {
                try
                {
                    // If this cast throws, eventDelegate still holds the previous delegate (or
                    // null), and that is the one the catch removes.
                    eventDelegate = (EventHandler)dlgt;
                    // BeginInvoke returns at once; EndAsyncEvent gathers each subscriber's result
                    // or exception on a thread-pool thread.
                    eventDelegate.BeginInvoke(
                        sender,
                        e,
                        EndAsyncEvent,
                        null);
                }
                catch
                {
                    // A subscriber whose call could not even start is removed, so later raises do
                    // not keep failing on it.
                    Changed -= eventDelegate;
                }
            }
        }

        /// <summary>
        /// Ends the asynchronous event.
        /// </summary>
        /// <param name="iar">The iar.</param>
        private void EndAsyncEvent(IAsyncResult iar)
        {
            // Callbacks begun by BeginInvoke always hand back a remoting AsyncResult, which is how
            // the delegate that made the call is recovered.
            var dlgt = (EventHandler)((System.Runtime.Remoting.Messaging.AsyncResult)iar).AsyncDelegate;
            try
            {
                // EndInvoke must be called to finish the asynchronous call, and it rethrows any
                // exception the subscriber threw.
                dlgt.EndInvoke(iar);
            }
            catch (Exception ex)
            {
                // Subscriber exceptions are only written out here; the subscriber is not removed,
                // and nothing reaches the process that raised the event.
                Console.WriteLine(ex);
            }
        }

        #region IPowerSupplyManagementWrapper Members

        /// <summary>
        /// Occurs when [changed].
        /// </summary>
        public event EventHandler Changed;

        #endregion

        #region IPowerSupplyManagement Members

        /// <returns>True means support PSU management, otherwise, false.</returns>
        /// <summary>
        /// Gets a value indicating whether this instance is supported.
        /// </summary>
        /// <value>
        /// <c>True</c> means support PSU management, otherwise, <c>false</c>.
        /// </value>
        public bool IsSupported
        {
            get
            {
                // Every member falls back to a neutral value when there is no manager: false,
                // zero, or an untouched argument.
                if (m_targetManager == null)
                {
                    return false;
                }

                return m_targetManager.IsSupported;
            }
        }

        /// <returns>The main firmware version of the PSU.</returns>
        /// <summary>
        /// Gets the firmware main version.
        /// </summary>
        /// <value>The firmware main version.</value>
        public int FirmwareMainVersion
        {
            get
            {
                if (m_targetManager == null)
                {
                    return 0;
                }

                return m_targetManager.FirmwareMainVersion;
            }
        }

        /// <returns>The sub firmware version of the PSU.</returns>
        /// <summary>
        /// Gets the firmware sub version.
        /// </summary>
        /// <value>The firmware sub version.</value>
        public int FirmwareSubVersion
        {
            get
            {
                if (m_targetManager == null)
                {
                    return 0;
                }

                return m_targetManager.FirmwareSubVersion;
            }
        }

        /// <returns>indicates the health of PSU.</returns>
        /// <summary>
        /// Gets the health number.
        /// </summary>
        /// <value>The health number.</value>
        public uint HealthNumber
        {
            get
            {
                if (m_targetManager == null)
                {
                    return 0;
                }

                return m_targetManager.HealthNumber;
            }
        }

        /// <returns>the number of the PSU units.</returns>
        /// <summary>
        /// Gets the power supply unit count.
        /// </summary>
        /// <value>The power supply unit count.</value>
        public int PowerSupplyUnitCount
        {
            get
            {
                if (m_targetManager == null)
                {
                    return 0;
                }

                return m_targetManager.PowerSupplyUnitCount;
            }
        }

        /// <returns>the maximum PSU units.</returns>
        /// <summary>
        /// Gets the power supply unit maximum count.
        /// </summary>
        /// <value>The power supply unit maximum count.</value>
        public int PowerSupplyUnitMaximumCount
        {
            get
            {
                if (m_targetManager == null)
                {
                    return 0;
                }

                return m_targetManager.PowerSupplyUnitMaximumCount;
            }
        }

        /// <summary>
        /// Enables the specified enable.
        /// </summary>
        /// <param name="bEnable">True to enable, otherwise, false to disable the PSU.</param>
        public void Enable(bool bEnable)
        {
            if (m_targetManager == null)
            {
                return;
            }

            // Changed is raised only after the manager call returns; if Enable throws, subscribers
            // are not told.
            m_targetManager.Enable(bEnable);
            // Only Enable and SetPage raise Changed; ClearFaults and the getters never do.
            OnChanged(this, EventArgs.Empty);
        }

        /// <returns>True means enabled, otherwise, false.</returns>
        /// <summary>
        /// Determines whether this instance is enable.
        /// </summary>
        /// <returns>
        /// <c>True</c> means enabled, otherwise, <c>false</c>.
        /// </returns>
        public bool IsEnable()
        {
            if (m_targetManager == null)
            {
                return false;
            }

            return m_targetManager.IsEnable();
        }

        /// <param name="powerSupplyUnitIndex">Index of the power supply unit.</param>
        /// <returns>True means the PSU exists, otherwise, false.</returns>
        /// <summary>
        /// Determines whether the specified power supply unit index is exist.
        /// </summary>
        /// <param name="powerSupplyUnitIndex">Index of the power supply unit.</param>
        /// <returns>
        /// <c>True</c> means the PSU exists, otherwise, <c>false</c>.
        /// </returns>
        public bool IsExist(int powerSupplyUnitIndex)
        {
            if (m_targetManager == null)
            {
                return false;
            }

            return m_targetManager.IsExist(powerSupplyUnitIndex);
        }

        /// <summary>
        /// Gets the specified p manufacturer informations.
        /// </summary>
        /// <param name="pManufacturerInformations">The p manufacturer informations.</param>
        public void Get(ref List<ManufacturerInformation> pManufacturerInformations)
        {
            if (m_targetManager == null)
            {
                return;
            }

            m_targetManager.Get(ref pManufacturerInformations);
        }

        /// <summary>
        /// Gets the specified power supply unit index.
        /// </summary>
        /// <param name="powerSupplyUnitIndex">Index of the power supply unit.</param>
        /// <param name="pManufacturerInformation">The p manufacturer information.</param>
        public void Get(
                                     int powerSupplyUnitIndex,
                                     out ManufacturerInformation pManufacturerInformation)
        {
            // An out parameter has to be assigned on every path, so callers get null when there is
            // no manager.
            pManufacturerInformation = null;

            if (m_targetManager == null)
            {
                return;
            }

            m_targetManager.Get(
                                         powerSupplyUnitIndex,
                                         out pManufacturerInformation);
        }

        /// <summary>
        /// Gets the specified power supply unit index.
        /// </summary>
        /// <param name="powerSupplyUnitIndex">Index of the power supply unit.</param>
        /// <param name="pHardwareMonitoredDatas">The p hardware monitored datas.</param>
        public void Get(
                                     int powerSupplyUnitIndex,
                                     ref Common.HardwareMonitor.HardwareMonitoredDataCollection pHardwareMonitoredDatas)
        {
            if (m_targetManager == null)
            {
                return;
            }

            m_targetManager.Get(
                                         powerSupplyUnitIndex,
                                         ref pHardwareMonitoredDatas);
        }

        /// <summary>
        /// Sets the page.
        /// </summary>
        /// <param name="powerSupplyUnitIndex">Index of the power supply unit.</param>
        /// <param name="newPageIndex">New index of the page.</param>
        public void SetPage(int powerSupplyUnitIndex, byte newPageIndex)
        {
            if (m_targetManager == null)
            {
                return;
            }

            m_targetManager.SetPage(powerSupplyUnitIndex, newPageIndex);
            // A page change raises Changed because it affects what later Get calls on that unit
            // return.
            OnChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Get the page.
        /// </summary>
        /// <param name="powerSupplyUnitIndex">Index of the power supply unit.</param>
        /// <param name="pCurrentPageIndex">The p current page index.</param>
        public void GetPage(int powerSupplyUnitIndex, out byte pCurrentPageIndex)
        {
            // Zero is what callers get when there is no manager, the same value as a real page 0.
            pCurrentPageIndex = 0;

            if (m_targetManager == null)
            {
                return;
            }

            m_targetManager.GetPage(powerSupplyUnitIndex, out pCurrentPageIndex);
        }

        /// <summary>
        /// Clears the faults.
        /// </summary>
        /// <param name="powerSupplyUnitIndex">Index of the power supply unit.</param>
        public void ClearFaults(int powerSupplyUnitIndex)
        {
            if (m_targetManager == null)
            {
                return;
            }

            m_targetManager.ClearFaults(powerSupplyUnitIndex);
        }

        /// <summary>
        /// Obtains a lifetime service object to control the lifetime policy for this instance.
        /// </summary>
        /// <returns>
        /// Always <c>null</c>, so the remoted instance lives without a lease.
        /// </returns>
        public override object InitializeLifetimeService()
        {
            // Returning null gives the remoted object no lease, so it is not collected while
            // clients keep their proxies.
            return null;
        }

        #endregion
    }
}
