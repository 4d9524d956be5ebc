using System.ServiceProcess;

namespace VeldeNoEngineService
{
    internal static class Program
    {
        private static void Main()
        {
            ServiceBase.Run(new VeldeNoEngineService());
        }
    }
}
