using System;
using System.IO;
using System.Reflection;

namespace Norrano.Tests.DriverLib
{
    /// <summary>
    /// The xunit runner shadow-copies the assemblies under test, and Mono looks for a DllImport
    /// library beside the assembly that declares it: this puts the native stand-in built in bin/
    /// beside the shadow copy too.
    /// </summary>
    internal static class NativeStandIn
    {
        public static void Beside(Assembly assembly, string library)
        {
            string built = Path.Combine(Path.GetDirectoryName(new Uri(assembly.CodeBase).LocalPath), library);
            string loaded = Path.Combine(Path.GetDirectoryName(assembly.Location), library);
            if (!string.Equals(built, loaded, StringComparison.Ordinal) && !File.Exists(loaded))
            {
                File.Copy(built, loaded);
            }
        }
    }
}
