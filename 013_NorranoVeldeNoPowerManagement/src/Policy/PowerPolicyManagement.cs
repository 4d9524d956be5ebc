using System;
using System.Runtime.InteropServices;

namespace Norrano.VeldeNo.PowerManagement.Policy
{
    /// <summary>
    /// Reads and switches the active Windows power plan through powrprof.dll
    /// (PowerGetActiveScheme / PowerSetActiveScheme). Where powrprof.dll is absent the calls throw
    /// and the callers treat that as a failed switch.
    /// </summary>
    public class PowerPolicyManagement
    {
        private const uint ERROR_SUCCESS = 0;

        private static readonly Guid GUID_MAX_POWER_SAVINGS = new Guid("a1841308-3541-4fab-bc81-f71556f20b4a");
        private static readonly Guid GUID_TYPICAL_POWER_SAVINGS = new Guid("381b4222-f694-41f0-9685-ff5bb260df2e");
        private static readonly Guid GUID_MIN_POWER_SAVINGS = new Guid("8c5e7fda-e8bf-4a96-9a85-a6e23a8c635c");

        [DllImport("powrprof.dll")]
        private static extern uint PowerGetActiveScheme(IntPtr UserRootPowerKey, out IntPtr ActivePolicyGuid);

        [DllImport("powrprof.dll")]
        private static extern uint PowerSetActiveScheme(IntPtr UserRootPowerKey, ref Guid SchemeGuid);

        [DllImport("kernel32.dll")]
        private static extern IntPtr LocalFree(IntPtr hMem);

        public bool IsActive(PowerPlans plan)
        {
            IntPtr pActiveGuid = IntPtr.Zero;
            Guid activeGuid;

            if (PowerGetActiveScheme(IntPtr.Zero, out pActiveGuid) != ERROR_SUCCESS) { return false; }
            try
            {
                activeGuid = (Guid)Marshal.PtrToStructure(pActiveGuid, typeof(Guid));
            }
            finally
            {
                LocalFree(pActiveGuid);
            }
            return activeGuid == ToGuid(plan);
        }

        public bool SetActive(PowerPlans plan)
        {
            Guid schemeGuid = ToGuid(plan);
            return PowerSetActiveScheme(IntPtr.Zero, ref schemeGuid) == ERROR_SUCCESS;
        }

        private static Guid ToGuid(PowerPlans plan)
        {
            switch (plan)
            {
                case PowerPlans.PowerSaver: return GUID_MAX_POWER_SAVINGS;
                case PowerPlans.Balanced: return GUID_TYPICAL_POWER_SAVINGS;
                case PowerPlans.HighPerformance: return GUID_MIN_POWER_SAVINGS;
                default: throw new ArgumentOutOfRangeException("plan");
            }
        }
    }
}
