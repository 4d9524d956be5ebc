/*
 * Declares an AMD platform fault protection class with only an empty parameterless constructor, so
 * it holds no state or behaviour.
 */
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.PowerManagement;
using Norrano.ComputerSystemHardware;
using Norrano.Processor;

namespace Norrano.VeldeNo.PowerManagement.Protections.Amd 
{
    class AmdPlatformFaultProtection
    {
        public AmdPlatformFaultProtection()
        {
        }
    }
}
