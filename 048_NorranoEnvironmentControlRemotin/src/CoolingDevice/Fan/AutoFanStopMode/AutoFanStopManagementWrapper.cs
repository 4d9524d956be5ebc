/*
 * Exposes the auto fan stop settings through a MarshalByRefObject by wrapping an
 * AutoFanStopManagement created in the constructor and forwarding reads and writes to it. The
 * counts, support flag and group number are copied from the manager once, at construction. A
 * successful Write or WritePollingTime raises Changed or PollingTimeChanged. Each subscriber is
 * started separately with BeginInvoke, and EndAsyncEvent later completes each call and prints any
 * exception it throws to the console.
 */
using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.AutoFanStopMode;
using Norrano.EnvironmentControl.CoolingDevice.Fan.AutoFanStopMode;

namespace Norrano.EnvironmentControl.Remoting.CoolingDevice.Fan.AutoFanStopMode
{
    [Serializable]
    public class AutoFanStopManagementWrapper : MarshalByRefObject, IAutoFanStopManagementWrapper, IAutoFanStopManagement
    {       
        #region Private Fields
        /// <summary>
        /// Private and assigned only in the constructor, so after construction it is never null;
        /// the null checks in the methods fall back to false.
        /// </summary>
        private AutoFanStopManagement m_autoFanStopManager;
        #endregion Private Fields

        #region Constructors
        /// <summary>
        /// public
        /// </summary>
        public AutoFanStopManagementWrapper()
        {
            // Defaults that stay in place when the manager reports no support: all counts are 0,
            // IsSupported is false and GroupNumber is 0.
            FanControlCount = 0;
            FanTachometerInputCount = 0;
            TemperatureInputCount = 0;
            IsSupported = false;
            GroupNumber = 0;

            m_autoFanStopManager = new AutoFanStopManagement();
            // The manager is kept even when unsupported, so Read and Write still forward to it;
            // only the copied properties keep their defaults.
            if (!m_autoFanStopManager.IsSupported) return;

            FanControlCount = m_autoFanStopManager.FanControlCount;
            FanTachometerInputCount = m_autoFanStopManager.FanTachometerInputCount;
            TemperatureInputCount = m_autoFanStopManager.TemperatureInputCount;
            IsSupported = m_autoFanStopManager.IsSupported;
            GroupNumber = m_autoFanStopManager.GroupNumber;
        }        
        #endregion Constructors

        #region Implement interface IAutoFanStopManagementWrapper
        /// <summary>
        /// Changed event
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// PollingTimeChanged event
        /// </summary>
        public event EventHandler PollingTimeChanged;

        public int FanControlCount { get; protected set; }

        public int FanTachometerInputCount { get; protected set; }

        public int TemperatureInputCount { get; protected set; }

        public bool IsSupported { get; protected set; }

        public ulong GroupNumber { get; protected set; }     

        public bool Read(ref List<AutoFanStopConfig> pCurrentZeroRPMFanModeFanStopConfigs)
        {
            bool bResult = false;
            if (m_autoFanStopManager == null) return bResult;
            // The caller's list is passed by ref, so the manager may fill it or replace it with
            // another list.
            bResult = m_autoFanStopManager.Read(ref pCurrentZeroRPMFanModeFanStopConfigs);
            return bResult;
        }

        public bool Write(List<AutoFanStopConfig> newZeroRPMFanModeFanStopConfigs)
        {
            bool bResult = false;
            if (m_autoFanStopManager == null) return bResult;
            bResult = m_autoFanStopManager.Write(newZeroRPMFanModeFanStopConfigs);

            // A failed write returns false without raising Changed, so subscribers hear only about
            // writes the manager accepted.
            if (!bResult) return bResult;            
            OnChanged(this, EventArgs.Empty);
            return bResult;
        }

        public bool ReadPollingTime(out int pCurrentPollingTime)
        {
            bool bResult = false;
            // The out parameter must be set before the early return; when the manager is present
            // its own output replaces this 2.
            pCurrentPollingTime = 2;
            if (m_autoFanStopManager == null) return bResult;
            bResult = m_autoFanStopManager.ReadPollingTime(out pCurrentPollingTime);
            return bResult;
        }
        
        public bool WritePollingTime(int newPollingTime)
        {
            bool bResult = false;
            if (m_autoFanStopManager == null) return bResult;
            bResult = m_autoFanStopManager.WritePollingTime(newPollingTime);

            if (!bResult) return bResult;
            // Raised only after the manager reports success, like Changed in Write.
            OnPollingTimeChanged(this, EventArgs.Empty);
            return bResult;
        }
        #endregion Implement interface IAutoFanStopManagementWrapper


        #region Event handler routine
        /// <summary>
        /// For sending event "Changed"        
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        protected virtual void OnChanged(Object sender, EventArgs e)
        {
            SafeInvokeChanged(sender, e);
        }

        /// <summary>
        /// For sending event "PollingTimeChanged"        
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        protected virtual void OnPollingTimeChanged(Object sender, EventArgs e)
        {
            SafeInvokePollingTimeChanged(sender, e);
        }
        #endregion Event handler routine

        #region Private Methods
        /// <summary>
        ///  Safely invoke Changed event
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void SafeInvokeChanged(object sender, EventArgs e)
        {
            if (Changed == null) return;
            // Walking the invocation list starts each subscriber on its own, so one subscriber
            // that fails does not stop the rest from being notified.
            foreach (EventHandler d in Changed.GetInvocationList())
            {
                try
                {
                    // BeginInvoke returns without waiting for the handler, so the write returns at
                    // once. EndAsyncEvent is the completion callback.
                    d.BeginInvoke(sender, e, EndAsyncEvent, null);
                }
                catch
                {
                    // A subscriber whose asynchronous call cannot be started is unsubscribed and
                    // is not tried again.
                    Changed -= d;
                }
            }
        }

        /// <summary>
        /// Safely invoke PollingTimeChanged event
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void SafeInvokePollingTimeChanged(object sender, EventArgs e)
        {
            if (PollingTimeChanged == null) return;
            foreach (EventHandler d in PollingTimeChanged.GetInvocationList())
            {
                try
                {
                    d.BeginInvoke(sender, e, EndAsyncEvent, null);
                }
                catch
                {
                    PollingTimeChanged -= d;
                }
            }
        }

        /// <summary>
        /// Completes each call begun in the SafeInvoke methods. EndInvoke rethrows any exception
        /// from the handler, and it is caught here so it never reaches the thread pool.
        /// </summary>
        private void EndAsyncEvent(IAsyncResult iar)
        {
            // The result from a delegate's BeginInvoke is an AsyncResult, whose AsyncDelegate
            // gives back the handler that was started.
            var ar = (System.Runtime.Remoting.Messaging.AsyncResult)iar;
            var invokedMethod = (EventHandler)ar.AsyncDelegate;

            try
            {
                invokedMethod.EndInvoke(iar);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        #endregion Private Methods
    }
}
