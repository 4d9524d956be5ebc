using System.ServiceProcess;

namespace OcButtonService
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[] 
			{ 
				new OcButtonService()
			};
            // Hosts only this service and blocks until it stops.
            ServiceBase.Run(ServicesToRun);
        }
    }
}
