using System.ServiceProcess;

namespace OLEDDisplayService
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
				new OLEDDisplayService() 
			};
            // Blocks until the hosted service stops.
            ServiceBase.Run(ServicesToRun);
        }
    }
}
