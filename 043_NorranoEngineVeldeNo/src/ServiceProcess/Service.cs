/*
 * Two thin controllers, one asynchronous and one synchronous, bind the engine's service control
 * base classes to the service name VeldeNoEngineService, and all behaviour comes from those bases.
 */
using Norrano.Engine.ServiceProcess;

namespace Norrano.Engine.VeldeNo.ServiceProcess
{
    #region Class

    [System.SerializableAttribute()]
    public class VeldeNoServiceAsynchronizeManagement : EngineServiceAsynchronizeController
    {
        /// <summary>
        /// Matches the name in VeldeNoServiceManagement below, so both controllers address the same
        /// service.
        /// </summary>
        private const string STR_NAME_SERVICE = "VeldeNoEngineService";

        #region Constructors

        public VeldeNoServiceAsynchronizeManagement()
            : base(STR_NAME_SERVICE)
        {
            
        }

        #endregion Constructors
    }

    [System.SerializableAttribute()]
    public class VeldeNoServiceManagement : EngineServiceController
    {
        private const string STR_NAME_SERVICE = "VeldeNoEngineService";

        #region Constructors

        public VeldeNoServiceManagement()
            : base(STR_NAME_SERVICE)
        {

        }

        #endregion Constructors
    }

    #endregion Class
}
