/*
 * Client-side module that forwards the smart fan embedded control switch calls over .NET Remoting
 * IPC to a server object. The constructor builds the proxy URL, channel name, mutex name and a
 * port name carrying a fresh GUID. It then calls InitObjects, which reuses or registers a named
 * IPC channel, registers the interface as a well-known client type and obtains a remote proxy.
 * Each interface method forwards to that proxy, or returns false or zeros when there is none. A
 * static lock-guarded counter tracks the instances sharing the channel, so disposal unregisters it
 * only for the last one.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Serialization.Formatters;
using System.Collections;
using System.Collections.Generic;
using System.Security.Principal;

using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;


namespace Norrano.Engine.EnvironmentControl.CoolingDevice.Fan
{
    [Serializable]
    public class SmartFanEmbeddedControlSwitchModule : Norrano.Engine.EngineControlModule, ISmartFanEmbeddedControlSwitch, IDisposable
    {
        private const string STR_MAIN_FEATURE_NAME = "EnvironmentControl";
        private const string STR_SUB_FEATURE_NAME = "SmartFanEmbeddedControlSwitch";

        /// <summary>
        /// Remote proxy for the server object. Every interface method checks it for null before
        /// forwarding.
        /// </summary>
        private ISmartFanEmbeddedControlSwitch m_controlWrapper = null;

        private static readonly object s_channelLock = new object();
        /// <summary>
        /// Shared by all instances and read or written only under s_channelLock. It counts the
        /// instances that have counted themselves against the named channel.
        /// </summary>
        private static int s_channelUserCount = 0;
        /// <summary>
        /// Ensures this instance decrements the shared counter at most once, even if release runs
        /// again.
        /// </summary>
        private bool m_bChannelCounted = false;

        public SmartFanEmbeddedControlSwitchModule()
        {
            string strMutexName = string.Empty;

            //Intialize variables
            IsEngineSupported = false;
            
            ProxyURL = string.Format("ipc://{0}/{1}/{2}", ProxyPortName, STR_MAIN_FEATURE_NAME, STR_SUB_FEATURE_NAME);
            strMutexName = string.Format("{0}Mutex", ProxyPortName);

            ChannelGuid = Guid.NewGuid();
            ChannelName = string.Format("ipc{0}Channel", STR_SUB_FEATURE_NAME);
            // The GUID gives this instance's port a distinct name. It is used only when this
            // instance has to create the channel itself.
            PortName = string.Format("{0}Port.{1}", STR_SUB_FEATURE_NAME, ChannelGuid);
            MutexName = string.Format("{0}.{1}", strMutexName, STR_SUB_FEATURE_NAME);
            
            //Create object
            try
            {
                // Any exception from channel setup is swallowed here, so construction never
                // throws. Callers learn of failure through IsEngineSupported.
                InitObjects();
            }
            catch
            {
                IsEngineSupported = false;
            }
        }

        ~SmartFanEmbeddedControlSwitchModule()
        {
            // Passes false, so the finalizer never touches the remoting channel or the shared
            // counter. It only marks the object disposed.
            Dispose(false);
        }

        #region ISmartFanEmbeddedControl Members
        public bool Enable(bool bEnable)
        {
            bool bIsSucceed = false;

            if (m_controlWrapper == null)
            {
                return bIsSucceed;
            }

            // The remote call is not wrapped in a try block, so remoting exceptions reach the
            // caller.
            bIsSucceed = m_controlWrapper.Enable(bEnable);

            if (!bIsSucceed)
            {
                return bIsSucceed;
            }

            return bIsSucceed;
        }


        public bool IsEnable()
        {
            if (m_controlWrapper == null)
            {
                return false;
            }

            return m_controlWrapper.IsEnable();
        }


        public void GetFirmwareVersion(out int majorVersion, out int minorVersion)
        {
            // Outputs are zeroed first so they are defined when there is no proxy.
            majorVersion = 0;
            minorVersion = 0;

            if (m_controlWrapper == null)
            {
                return;
            }

            m_controlWrapper.GetFirmwareVersion(out majorVersion, out  minorVersion);
        }

        public void GetSmartFanVersion(out int majorVersion, out int minorVersion)
        {
            majorVersion = 0;
            minorVersion = 0;

            if (m_controlWrapper == null)
            {
                return;
            }

            m_controlWrapper.GetSmartFanVersion(out  majorVersion, out  minorVersion);
        }

        public void GetGroupNumber(out ulong pGroupNumber)
        {
            pGroupNumber = 0;

            if (m_controlWrapper == null)
            {
                return;
            }

            m_controlWrapper.GetGroupNumber(out  pGroupNumber);
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            // Runs after release so the finalizer does not run again for an already disposed
            // object.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The IsDisposed guard makes repeated Dispose calls do nothing.
            if (!IsDisposed)
            {
                if (disposing)
                {
                    // Dispose managed resources only if disposing is true.
                    ReleaseObjectResources();
                }

                // Set disposed flag to true, so that any Dispose or Closing calls won't run release resources again
                IsDisposed = true;
            }
        }

        #endregion

        //Create the variables used to connect to the remoting server
        private void InitObjects()
        {
            try
            {
                string strProxyURL = ProxyURL;
                string strChannelName = ChannelName;
                string strPortName = PortName;

                if (m_controlWrapper == null)
                {
                    //Create IPC client port and put the port into the singleton channel
                    m_ipcClientChannel = ChannelServices.GetChannel(strChannelName) as IpcChannel;
                    // The channel is looked up by name in the application domain. A new one is
                    // registered only when none exists, so later instances reuse the first one.
                    if (m_ipcClientChannel == null)
                    {
                        //Incoming calls on the client port accept only the basic remoting types
                        BinaryServerFormatterSinkProvider m_sinkProvider = new BinaryServerFormatterSinkProvider();
                        // Low limits which types incoming messages on this channel may
                        // deserialize.
                        m_sinkProvider.TypeFilterLevel = TypeFilterLevel.Low;
                        BinaryClientFormatterSinkProvider clientSinkProvider = new BinaryClientFormatterSinkProvider();
                        IDictionary dicOption = new Dictionary<string, string>();

                        //Specify the identity that client IPC need to match
                        SecurityIdentifier objSid = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);
                        // The built-in Administrators SID is translated to its account name,
                        // because the authorizedGroup option takes a group name.
                        NTAccount objNTAccount = objSid.Translate(typeof(NTAccount)) as NTAccount;


                        //Add the setting in dictionary
                        dicOption.Add("authorizedGroup", objNTAccount.Value);
                        dicOption.Add("portName", strPortName);
                        // With false, the named pipe is not claimed exclusively by this channel.
                        dicOption.Add("exclusiveAddressUse", "false");
                        dicOption.Add("name", strChannelName);


                        //Init IPC channel
                        m_ipcClientChannel = new IpcChannel(dicOption, clientSinkProvider, m_sinkProvider);


                        //Register client channel
                        ChannelServices.RegisterChannel(m_ipcClientChannel, false);


                        //Encapsulate interface and remote server object
                        WellKnownClientTypeEntry objRemoteClassType = RemotingConfiguration.IsWellKnownClientType(typeof(ISmartFanEmbeddedControlSwitch));
                        // The client type is registered only once per application domain. A second
                        // registration is skipped.
                        if (objRemoteClassType == null)
                        {
                            RemotingConfiguration.RegisterWellKnownClientType(new WellKnownClientTypeEntry(typeof(ISmartFanEmbeddedControlSwitch), strProxyURL));
                        }
                    }


                    // The count rises whether the channel was just created or reused, because
                    // release decrements it either way.
                    lock (s_channelLock)
                    {
                        s_channelUserCount++;
                        m_bChannelCounted = true;
                    }

                    //Connect remote server and get remote server instance
                    m_controlWrapper = (ISmartFanEmbeddedControlSwitch)Activator.GetObject(typeof(ISmartFanEmbeddedControlSwitch), strProxyURL);
                    // Activator.GetObject only builds a proxy and does not contact the server. A
                    // true value here does not prove the server is reachable; the first call does
                    // that.
                    this.IsEngineSupported = true;

                    //Link event proxy
                    InitEventProxy();
                }
            }
            catch
            {
                // Rethrows to the constructor, whose catch keeps IsEngineSupported false.
                throw;
            }
        }

        //Release all objects create in InitObjects
        private void ReleaseObjectResources()
        {

            //Release all objects create by InitObjects
            try
            {
                // Errors here are logged and ignored so that the channel release below still runs.
                ReleaseEventProxy();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            try
            {
                //Release all IPC channel
                if (m_ipcClientChannel != null)
                {
                    lock (s_channelLock)
                    {
                        if (m_bChannelCounted)
                        {
                            s_channelUserCount--;
                            m_bChannelCounted = false;
                        }
                        // The channel is unregistered only when no instance still counts on it.
                        // With two instances, the first disposal takes the count from 2 to 1 and
                        // keeps the channel; the second takes it to 0 and unregisters it.
                        if (s_channelUserCount == 0)
                        {
                            ChannelServices.UnregisterChannel(m_ipcClientChannel);
                        }
                    }
                    // Clearing the field keeps a later release from touching the channel again.
                    m_ipcClientChannel = null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        //Link event proxy
        private void InitEventProxy()
        {
        }

        //UnLink event proxy
        private void ReleaseEventProxy()
        {
        }

    }
}
