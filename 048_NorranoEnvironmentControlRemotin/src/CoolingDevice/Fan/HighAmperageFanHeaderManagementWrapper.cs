/*
 * Wraps one HighAmperageFanHeaderManagement for remote callers. It reads the PWM-to-voltage
 * settings, the control register, version and SMBus details, and writes new settings and register
 * values. The constructor copies IsSupported and GroupNumber from the manager once, and every
 * later call uses that snapshot. Each method and the version and SMBus properties check
 * IsSupported first and then the manager. If either check fails, they return false, 0 or -1 with
 * outputs left at their defaults. Successful writes raise Changed, which is delivered to each
 * subscriber asynchronously and completed in EndAsyncEvent.
 */
using System;
using System.Collections.Generic;

using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.CoolingDevice.Fan;

namespace Norrano.EnvironmentControl.Remoting.CoolingDevice.Fan
{
    public class HighAmperageFanHeaderManagementWrapper : MarshalByRefObject, IHighAmperageFanHeaderManagementWrapper
    {
        #region Member Variables
        HighAmperageFanHeaderManagement m_highAmperageFanHeaderManager = null;
        #endregion //Member Variables

        #region Constructors
        public HighAmperageFanHeaderManagementWrapper()
        {
            this.IsSupported = false;
            this.GroupNumber = 0;

            this.m_highAmperageFanHeaderManager = new HighAmperageFanHeaderManagement();

            // Read once here. Because IsSupported gates every later call, a change in the
            // manager's support state after construction is not seen by this wrapper.
            this.IsSupported = this.m_highAmperageFanHeaderManager.IsSupported;
            this.GroupNumber = this.m_highAmperageFanHeaderManager.GroupNumber;
        }
        #endregion //Constructors

        #region Events
        public event EventHandler Changed;
        #endregion //Events

        #region Properties
        public Boolean IsSupported
        {
            get;
            // The protected setter means only this class or a derived class can change the support
            // snapshot.
            protected set;
        }

        public UInt64 GroupNumber
        {
            get;
            protected set;
        }

        public int MainVersion
        {
            get
            {
                int version = 0;
                if (!this.IsSupported)
                    return version;

                if (this.m_highAmperageFanHeaderManager == null)
                    return version;

                version = this.m_highAmperageFanHeaderManager.MainVersion;

                return version;
            }
        }

        public int SubVersion
        {
            get
            {
                int version = 0;
                if (!this.IsSupported)
                    return version;

                if (this.m_highAmperageFanHeaderManager == null)
                    return version;

                version = this.m_highAmperageFanHeaderManager.SubVersion;

                return version;
            }
        }

        public int SMBusSlaveaddress
        {
            get
            {
                // The SMBus values fall back to -1, while the version properties fall back to 0,
                // when support or the manager is missing.
                int smbusSlaveaddress = -1;
                if (!this.IsSupported)
                    return smbusSlaveaddress;

                if (this.m_highAmperageFanHeaderManager == null)
                    return smbusSlaveaddress;

                smbusSlaveaddress = this.m_highAmperageFanHeaderManager.SMBusSlaveaddress;

                return smbusSlaveaddress;
            }
        }

        public int SMBusVoltageControlIndex
        {
            get
            {
                int smbusVoltageControlIndex = -1;
                if (!this.IsSupported)
                    return smbusVoltageControlIndex;

                if (this.m_highAmperageFanHeaderManager == null)
                    return smbusVoltageControlIndex;

                smbusVoltageControlIndex = this.m_highAmperageFanHeaderManager.SMBusVoltageControlIndex;

                return smbusVoltageControlIndex;
            }
        }
        #endregion //Properties

        #region Methods
        public Boolean IsEnable()
        {
            Boolean bEnable = false;
            if (!this.IsSupported)
                return bEnable;

            if (this.m_highAmperageFanHeaderManager == null)
                return bEnable;

            bEnable = this.m_highAmperageFanHeaderManager.IsEnable();

            return bEnable;
        }

        public Boolean ReadPwm2VoltageControlRegister(out int pCurrentChannelSelection, out Boolean pbEnableFanPwm2VoltageControl)
        {
            Boolean bResult = false;

            // Outputs are set before any check, so an unsupported or absent device yields channel
            // 0 and disabled along with a false result.
            pCurrentChannelSelection = 0;
            pbEnableFanPwm2VoltageControl = false;

            if (!this.IsSupported)
                return bResult;

            if (this.m_highAmperageFanHeaderManager == null)
                return bResult;

            bResult = this.m_highAmperageFanHeaderManager.ReadPwm2VoltageControlRegister(out pCurrentChannelSelection, out pbEnableFanPwm2VoltageControl);

            return bResult;
        }

        public Boolean WritePwm2VoltageControlRegister(int newChannelSelection, Boolean bEnableFanPwm2VoltageControl)
        {
            Boolean bResult = false;

            if (!this.IsSupported)
                return bResult;

            if (this.m_highAmperageFanHeaderManager == null)
                return bResult;

            bResult = this.m_highAmperageFanHeaderManager.WritePwm2VoltageControlRegister(newChannelSelection, bEnableFanPwm2VoltageControl);

            // Changed is raised only when the manager reports success. For example, a write
            // returning false raises no event and returns false to the caller.
            if (!bResult)
                return bResult;

            this.OnChanged(this, EventArgs.Empty);

            return bResult;
        }

        public Boolean Read(ref List<int> pCurrentPwm2VoltageSettings)
        {
            Boolean bResult = false;

            // A null list returns false without touching anything. Otherwise the list is cleared
            // before the support checks, so a list holding four items comes back empty with false
            // when the device is unsupported.
            if (pCurrentPwm2VoltageSettings == null)
                return bResult;

            if (pCurrentPwm2VoltageSettings.Count > 0)
                pCurrentPwm2VoltageSettings.Clear();

            if (!this.IsSupported)
                return bResult;

            if (this.m_highAmperageFanHeaderManager == null)
                return bResult;

            bResult = this.m_highAmperageFanHeaderManager.Read(ref pCurrentPwm2VoltageSettings);

            return bResult;
        }

        public Boolean Write(List<int> newPwm2VoltageSettings)
        {
            Boolean bResult = false;

            if (!this.IsSupported)
                return bResult;

            if (this.m_highAmperageFanHeaderManager == null)
                return bResult;

            // The list is passed to the manager as given; this wrapper does not check it for null
            // or length.
            bResult = this.m_highAmperageFanHeaderManager.Write(newPwm2VoltageSettings);

            if (!bResult)
                return bResult;

            this.OnChanged(this, EventArgs.Empty);

            return bResult;
        }

        public Boolean GetInfo(out string pCurrentTitle, out int pMinimumDutyCyclePercentage)
        {
            Boolean bResult = false;

            pCurrentTitle = String.Empty;
            pMinimumDutyCyclePercentage = 0;

            if (!this.IsSupported)
                return bResult;

            if (this.m_highAmperageFanHeaderManager == null)
                return bResult;

            bResult = this.m_highAmperageFanHeaderManager.GetInfo(out pCurrentTitle, out pMinimumDutyCyclePercentage);

            return bResult;
        }

        virtual protected void OnChanged(object sender, EventArgs e)
        {
            SafeInvokeChanged(sender, e);
        }

        void SafeInvokeChanged(object sender, EventArgs e)
        {
            // Each subscriber is started separately with BeginInvoke, because asynchronous
            // delegate invocation needs a single target. The invocation list is a snapshot, so a
            // subscriber whose call cannot be started is removed inside the loop while the rest
            // still run.
            if (this.Changed != null)
            {
                foreach (Delegate d in this.Changed.GetInvocationList())
                {
                    try
                    {
                        EventHandler eh = (EventHandler)d;
                        eh.BeginInvoke(sender, e, new AsyncCallback(this.EndAsyncEvent), null);
                    }
                    catch
                    {
                        this.Changed -= (EventHandler)d;
                    }
                }
            }
        }

        void EndAsyncEvent(IAsyncResult iar)
        {
            var ar = (System.Runtime.Remoting.Messaging.AsyncResult)iar;
            // Only Changed uses this callback, so the delegate is cast straight to EventHandler.
            // EndInvoke completes the call, and an exception from the handler is written to the
            // console instead of propagating.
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
        #endregion //Methods
    }
}
