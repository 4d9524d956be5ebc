/*
 * Maps the installed engine flags to the IPC port name used to build remoting URLs. The
 * EnvironmentalControl engine is checked first and the VeldeNo engine second. When neither flag is
 * present, the result stays empty, and EnvironmentControlBaseModule then keeps its inherited port
 * name.
 */
using System;
using System.Windows;
using Norrano.Engine.ServiceProcess;

namespace Norrano.Engine.EnvironmentControl.ServiceProcess
{
    [Serializable]
    public static class IPCProtocolManagement
    {
        private const string STR_IPC_PORT_NAME_VELDENO = "NorranoEngine";
        private const string STR_IPC_PORT_NAME_ENVIRONMENT_CONTROL = "NorranoECEngine";

        public static void GetProxyPortName(out string pCurrentProxyPortName)
        {
            EngineServiceProcessTypes currentServiceProcessTypes =
                EngineServiceProcessTypes.Unknown;
            pCurrentProxyPortName = string.Empty;

            EngineServiceProcessAgent.GetInstallEngine(out currentServiceProcessTypes);
            if (currentServiceProcessTypes.HasFlag(EngineServiceProcessTypes.EnvironmentalControl))
            {
                pCurrentProxyPortName = STR_IPC_PORT_NAME_ENVIRONMENT_CONTROL;
            }
            else if (currentServiceProcessTypes.HasFlag(EngineServiceProcessTypes.VeldeNo))
            {
                pCurrentProxyPortName = STR_IPC_PORT_NAME_VELDENO;
            }
        }
    }
}
