/*
 * Binds the base asynchronous service controller to the service name EnvironmentalControlService.
 * Apart from passing that name to the base constructor, all behavior is inherited.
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
    public class EnvironmentControlServiceAsynchronizeManagement : EngineServiceAsynchronizeController
    {
        #region Private Const Fields

        private const string STR_NAME_SERVICE = "EnvironmentalControlService";
        
        #endregion Private Const Fields

        #region Constructors

        public EnvironmentControlServiceAsynchronizeManagement()
            : base(STR_NAME_SERVICE)
        {
        }

        #endregion Constructors
    }
}
