using System.ServiceProcess;

namespace EnvironmentalControlService
{
    internal static class Program
    {
        private static void Main()
        {
            ServiceBase.Run(new EnvironmentalControlService());
        }
    }
}
