/*
 * Reports where the executing assembly lives: its full file path, and the directory that contains
 * it.
 */
using System.IO;
using System.Reflection;

namespace Norrano.ComputerSystemHardware.Storage
{
    class CommonWorkspace
    {
        public static string GetFilePath() 
        {
            return Assembly.GetExecutingAssembly().Location;
        }

        public static string GetDirectory()
        {
            return Path.GetDirectoryName(GetFilePath());
        }
    }
}
