/*
 * Remotable object that reports a fixed service version, 8.0, through an out parameter.
 */
using System;

namespace Norrano.Engine.Remoting.ServiceProcess
{
    [Serializable]
    public class EngineServiceProcess : MarshalByRefObject
    {
        public void GetVersion(out Version pVeldeNoEngineServiceVersion)
        {
            pVeldeNoEngineServiceVersion = new Version(8, 0);
        }
    }
}
