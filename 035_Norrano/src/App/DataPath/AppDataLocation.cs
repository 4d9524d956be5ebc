using System;

namespace Norrano.App.DataPath
{
    /// <summary>
    /// Where the application keeps its data (profiles go in its "Profile" subfolder): the folder
    /// the application is installed in, that is the base directory of the running program.
    /// </summary>
    public class AppDataLocation
    {
        public void GetPath(out string pPath)
        {
            pPath = AppDomain.CurrentDomain.BaseDirectory;
        }
    }
}
