/*
 * Writes the text form of an unmanaged buffer, as built by PhisonDataConverter.ToText, to the
 * console, and writes nothing when that text is null, empty or only whitespace.
 */
using System;
using Norrano.Win32;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.Phison
{
    internal static class PhisonTextDebug
    {
        public static void ConsoleWriteLine(IntPtr unmanagedMemoryBuffer, int unmanagedMemoryBufferSize)
        {
            string          writeLine   = null;

            PhisonDataConverter.ToText(unmanagedMemoryBuffer, unmanagedMemoryBufferSize, out writeLine);
            if(!string.IsNullOrEmpty(writeLine) && !string.IsNullOrWhiteSpace(writeLine))
            {
                Console.WriteLine(writeLine);
            }
        }
    }
}
