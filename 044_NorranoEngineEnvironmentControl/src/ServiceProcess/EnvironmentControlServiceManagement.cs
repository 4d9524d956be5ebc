/*
 * Picks the Windows service name that the base service controller should manage, based on which
 * engine flags EngineServiceProcessAgent reports as installed, and then initializes the base with
 * that name. The EnvironmentalControl engine takes precedence, the VeldeNo engine is the fallback,
 * and anything else gives an empty name.
 */
using System;
using System.Windows;
using System.Security;
using System.ServiceProcess;
using Microsoft.Win32;
using Norrano;
using Norrano.Engine;
using Norrano.Engine.ServiceProcess;

namespace Norrano.Engine.EnvironmentControl.ServiceProcess
{
    [Serializable]
    public class EnvironmentControlServiceManagement : EngineServiceController
    {
        #region Private Const Fields

        private const string STR_NAME_SERVICE = "EnvironmentalControlService";
        
        #endregion Private Const Fields

        #region Constructors

        public EnvironmentControlServiceManagement()
        {
            string strServiceName = string.Empty;
            EngineServiceProcessTypes currentServiceProcessTypes =
                EngineServiceProcessTypes.Unknown;

            EngineServiceProcessAgent.GetInstallEngine(
                out currentServiceProcessTypes);
            // When nothing is installed, the constructor returns before m_serviceName, IsDisposed
            // and InitObjects are touched, so the base class defaults remain.
            if (currentServiceProcessTypes == EngineServiceProcessTypes.Unknown)
            {
                //current no existed any service engine.
                return;
            }

            // HasFlag is checked in this order, so when both flags are set, the
            // EnvironmentalControl service name wins over VeldeNo.
            if (currentServiceProcessTypes.HasFlag(EngineServiceProcessTypes.EnvironmentalControl))
            {
                EngineServiceProcessAgent.GetServiceName(
                    EngineServiceProcessTypes.EnvironmentalControl,
                    out strServiceName);
            }
            else if (currentServiceProcessTypes.HasFlag(EngineServiceProcessTypes.VeldeNo))
            {
                //current service engine is VeldeNo (it serves EnvironmentControl, see IPCProtocolManagement).

                EngineServiceProcessAgent.GetServiceName(
                    EngineServiceProcessTypes.VeldeNo,
                    out strServiceName);
            }
            else
            {
                //current unknown any service engine type.
                strServiceName = string.Empty;
            }

            // The empty-name case also reaches this point, so InitObjects can be called with an
            // empty service name.
            IsDisposed = false;
            m_serviceName = strServiceName;
            InitObjects(strServiceName);
        }

        #endregion Constructors
    }
}
