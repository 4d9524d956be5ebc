using System.Diagnostics;

namespace InstUpd
{
    /// <summary>
    /// Starts an installer or uninstaller process, optionally waiting until it exits.
    /// </summary>
    public class ProcessMgmt
    {
        public void Start(string command, string arguments, bool bWaitForExit)
        {
            ProcessStartInfo psi = new ProcessStartInfo(command.Trim().Trim('"'), arguments);
            psi.UseShellExecute = false;
            using (Process proc = Process.Start(psi))
            {
                if (bWaitForExit && proc != null)
                {
                    proc.WaitForExit();
                }
            }
        }
    }
}
