using System.Diagnostics;

namespace dmLib.PowerFunc
{
    public enum PWR_FUNC
    {
        REBOOT
    }

    public static class PwrFunc
    {
        /// <summary>Asks Windows to restart now.</summary>
        public static void PwrFun(PWR_FUNC func)
        {
            switch (func)
            {
                case PWR_FUNC.REBOOT:
                    ProcessStartInfo psi = new ProcessStartInfo("shutdown.exe", "/r /t 0");
                    psi.CreateNoWindow = true;
                    psi.UseShellExecute = false;
                    Process.Start(psi);
                    break;
            }
        }
    }
}
