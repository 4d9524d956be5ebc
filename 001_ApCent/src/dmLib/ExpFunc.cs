using System;
using System.Diagnostics;
using System.IO;

namespace dmLib
{
    /// <summary>Shared helpers of the in-house library: start-up values, sizes, folders, processes.</summary>
    public class ExpFunc
    {
        /// <summary>Fills GVar: the program's folder, the Windows version and the bitness.</summary>
        public void Initial()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            if (!dir.EndsWith("\\") && !dir.EndsWith("/"))
            {
                dir += "\\";
            }
            GVar.CurrentPath = dir;
            GVar.bIsX64 = Environment.Is64BitOperatingSystem;

            Version v = Environment.OSVersion.Version;
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                GVar.OsType = OSTYPE.UNKNOWN;
            else if (v.Major > 6)
                GVar.OsType = OSTYPE.WIN10;
            else if (v.Major == 6 && v.Minor >= 3)
                GVar.OsType = OSTYPE.WIN8_1;
            else if (v.Major == 6 && v.Minor == 2)
                GVar.OsType = OSTYPE.WIN8;
            else if (v.Major == 6 && v.Minor == 1)
                GVar.OsType = OSTYPE.WIN7;
            else
                GVar.OsType = OSTYPE.UNKNOWN;
        }

        /// <summary>1536 gives "1.5 KB"; below 1 KB the size is in bytes.</summary>
        public string GetSizeReadable(long size)
        {
            string[] units = { "Bytes", "KB", "MB", "GB", "TB" };
            double value = size;
            int unit = 0;
            while (Math.Abs(value) >= 1024 && unit < units.Length - 1)
            {
                value /= 1024;
                unit++;
            }
            return unit == 0 ? string.Format("{0} {1}", size, units[0])
                             : string.Format("{0:0.##} {1}", value, units[unit]);
        }

        /// <summary>Deletes everything inside the folder, keeping the folder itself.</summary>
        public void EmptyFolder(string path)
        {
            DirectoryInfo dir = new DirectoryInfo(path);
            foreach (FileInfo file in dir.GetFiles())
            {
                file.Attributes = FileAttributes.Normal;
                file.Delete();
            }
            foreach (DirectoryInfo sub in dir.GetDirectories())
            {
                sub.Delete(true);
            }
        }

        public void DirectoryCopy(string sourceDir, string destDir, bool copySubDirs)
        {
            DirectoryInfo dir = new DirectoryInfo(sourceDir);
            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException("Source folder not found: " + sourceDir);
            }
            Directory.CreateDirectory(destDir);
            foreach (FileInfo file in dir.GetFiles())
            {
                file.CopyTo(Path.Combine(destDir, file.Name), true);
            }
            if (copySubDirs)
            {
                foreach (DirectoryInfo sub in dir.GetDirectories())
                {
                    DirectoryCopy(sub.FullName, Path.Combine(destDir, sub.Name), true);
                }
            }
        }

        /// <summary>
        /// Runs the program and waits for it; exitCode gets its exit code. False when it could not
        /// be started. bUseShell starts it through the shell (so a setup can ask for elevation).
        /// </summary>
        public bool LaunchAndWait(string exe, string args, ref int exitCode, bool bUseShell)
        {
            try
            {
                ProcessStartInfo psi = new ProcessStartInfo(exe, args);
                psi.UseShellExecute = bUseShell;
                using (Process p = Process.Start(psi))
                {
                    if (p == null)
                    {
                        return false;
                    }
                    p.WaitForExit();
                    exitCode = p.ExitCode;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Ends every process with this name (no extension).</summary>
        public void KillProcess(string name)
        {
            foreach (Process p in Process.GetProcessesByName(name))
            {
                try
                {
                    p.Kill();
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
