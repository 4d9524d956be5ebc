/*
 * Sets the inherited ProxyPortName from IPCProtocolManagement during construction, before derived
 * constructors build names from it. If the lookup yields an empty or whitespace name, the base
 * class value is kept.
 */
using System;
using Microsoft.Win32;
using Norrano.Engine;
using Norrano.Engine.EnvironmentControl;

namespace Norrano.Engine.EnvironmentControl
{
    [Serializable]
    public class EnvironmentControlBaseModule : EngineControlModule
    {
        public EnvironmentControlBaseModule()
        {
            string strProxyPortName = string.Empty;

            EnvironmentControl.ServiceProcess.IPCProtocolManagement.GetProxyPortName(out strProxyPortName);
            if ((!string.IsNullOrEmpty(strProxyPortName)) && (!string.IsNullOrWhiteSpace(strProxyPortName)))
            {
                base.ProxyPortName = strProxyPortName;
            }
        }
    }
}
