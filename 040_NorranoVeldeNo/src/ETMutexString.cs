using System;

using System.Security.AccessControl;
using System.Security.Principal;

namespace Norrano.VeldeNo
{
    internal static class ETMutexString
    {
        /// <summary>
        /// -1 is the value of Timeout.Infinite, so a wait given this value never times out.
        /// </summary>
        public const Int32 VAL_TIMEOUT_INFITE_INTERVAL = -1;

        // Intel CPU OC mailbox
        // IA_Core and GT_Slice domains
        public const String TXT_INTEL_OC_MAILBOX = @"Global\Access_Intel_OC_Mailbox";
    }
}
