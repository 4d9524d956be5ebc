/*
 * Exposes advanced overclocking settings through a wrapper around OverclockAdvancedControlModule,
 * with a lazily created shared instance. The constructor probes the module once with the All
 * control type and marks the wrapper supported only when that probe returns data. When supported,
 * Get reads each control type in turn. When the module supports overclocking but the probe
 * returned nothing, Get falls back to the Default type. Set writes new values through the module
 * and reports whether a reboot is needed, and Refresh and Dispose forward to the module.
 */
using System;
using Norrano.VeldeNo.Common.Overclock;
using Norrano.Engine.VeldeNo.Overclock;
using System.Collections.Generic;
using Norrano.VeldeNo.Common;

namespace Norrano.IC.Engine.Overclock
{
    public class OverclockAdvancedTweak : IOverclockingAdvanced, IDisposable
    {
        #region -   Data   -
        private static OverclockAdvancedTweak m_instance;
        private OverclockAdvancedControlModule m_overclockAdvancedManager;
        /// <summary>
        /// Fixed at construction; only the constructor and derived classes can change it, through
        /// the protected setter.
        /// </summary>
        private bool m_bSupported;
        #endregion

        #region - Constructor and Destructor -
        public OverclockAdvancedTweak()
        {
            m_overclockAdvancedManager = null;
            this.IsSupported = false;
            this.IsDisposed = false;

            m_overclockAdvancedManager = new OverclockAdvancedControlModule();
            List<TuningConfigData> pCurrentTuningConfigDatas = new List<TuningConfigData>();

            // Support needs both the module's own support and at least one entry from the All
            // query; a module that supports overclocking but returns an empty list leaves
            // IsSupported false.
            if (m_overclockAdvancedManager.IsSupported)
            {
                m_overclockAdvancedManager.GetData(OverClockControlTypes.All, ref pCurrentTuningConfigDatas);
                this.IsSupported = pCurrentTuningConfigDatas.Count > 0;
            }
        }
        #endregion

        #region - Method -
        public static OverclockAdvancedTweak Instance
        {
            get
            {
                // Created on the first read and reused afterwards.
                return m_instance ?? (m_instance = new OverclockAdvancedTweak());
            }
        }
        public bool IsSupported
        {
            get
            {
                return m_bSupported;
            }
            protected set
            {
                m_bSupported = value;
            }
        }
        #endregion

        #region - Behavior -
        /// <summary>
        /// A null list is ignored; otherwise the list is emptied before any module call, so a
        /// missing module yields an empty list.
        /// </summary>
        public void Get(ref List<TuningConfigData> pCurrentTuningConfigDatas)
        {
            List<TuningConfigData> getTuningConfigDatas = null;

            if (pCurrentTuningConfigDatas == null)
            {
                return;
            }

            if (pCurrentTuningConfigDatas.Count > 0)
            {
                pCurrentTuningConfigDatas.Clear();
            }

            if (m_overclockAdvancedManager == null)
            {
                return;
            }

            if (this.IsSupported)
            {
                getTuningConfigDatas = new List<TuningConfigData>();
                // Walks every declared OverClockControlTypes value, including All and Default,
                // reusing one scratch list that is cleared on each pass; empty results are
                // skipped, and the rest go to OverclockDataConverter.CopyToSameClass together with
                // the caller's list.
                foreach (OverClockControlTypes overClockControlType in Enum.GetValues(typeof(OverClockControlTypes)))
                {
                    getTuningConfigDatas.Clear();
                    m_overclockAdvancedManager.GetData(overClockControlType, ref getTuningConfigDatas);
                    if (getTuningConfigDatas.Count == 0)
                    {
                        continue;
                    }

                    OverclockDataConverter.CopyToSameClass(getTuningConfigDatas, ref pCurrentTuningConfigDatas, true);
                }
            }
            else
            {
                // Fallback for when construction found no data: the Default type is read straight
                // into the caller's list.
                if (m_overclockAdvancedManager.IsSupported)
                {
                    OverClockControlTypes type = OverClockControlTypes.Default;
                    m_overclockAdvancedManager.GetData(type, ref pCurrentTuningConfigDatas);
                }
            }
        }

        /// <summary>
        /// pbRebootSystem stays false on each early exit (null or empty input, no module, or an
        /// unsupported module). The check uses the module's own support rather than IsSupported, so
        /// writes still go through when the All probe found nothing.
        /// </summary>
        public void Set(List<SaveTunningConfigData> newTuningConfigDatas, out bool pbRebootSystem)
        {
            pbRebootSystem = false;
            if (newTuningConfigDatas == null)
            {
                return;
            }

            if (newTuningConfigDatas.Count == 0)
            {
                return;
            }

            if (m_overclockAdvancedManager == null)
            {
                return;
            }

            if (m_overclockAdvancedManager.IsSupported)
            {
                m_overclockAdvancedManager.SetData(ref newTuningConfigDatas, out pbRebootSystem);
            }
        }
        
        /// <summary>
        /// Does nothing unless the construction probe found data.
        /// </summary>
        public void Refresh()
        {
            if (this.IsSupported == false)
            {
                return;
            }

            m_overclockAdvancedManager.Refresh();
        }
        #endregion

        #region - Resource -
        public bool IsDisposed
        {
            get;
            protected set;
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Repeated calls do nothing; the module is disposed only when disposing is true, and
        /// IsDisposed is set either way.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.IsDisposed)
            {
                if (disposing)
                {
                    if (m_overclockAdvancedManager != null)
                    {
                        m_overclockAdvancedManager.Dispose();
                    }
                }
                this.IsDisposed = true;
            }
        }
        #endregion
    }
}
