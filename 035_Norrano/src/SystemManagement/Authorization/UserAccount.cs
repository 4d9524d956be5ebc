using System;
using System.Runtime.InteropServices;

namespace Norrano.SystemManagement.Authorization
{
    /// <summary>
    /// The Windows account of the current user: its names, whether it has a password, and the
    /// password change (netapi32 NetUserChangePassword).
    /// </summary>
    public class UserAccount
    {
        private const int LOGON32_LOGON_INTERACTIVE = 2;
        private const int LOGON32_PROVIDER_DEFAULT = 0;
        /// <summary>
        /// Windows refuses an interactive logon with a blank password with this error, so an
        /// account that answers it to a blank password has none.
        /// </summary>
        private const int ERROR_ACCOUNT_RESTRICTION = 1327;

        [DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
        private static extern uint NetUserChangePassword(string domainName, string userName, string oldPassword, string newPassword);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool LogonUser(string userName, string domain, string password, int logonType, int logonProvider, out IntPtr token);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr handle);

        public string UserName
        {
            get { return Environment.UserName; }
        }

        public string UserDomainName
        {
            get { return Environment.UserDomainName; }
        }

        /// <summary>
        /// True when the account has a password, i.e. a logon with a blank one fails for any
        /// reason other than the blank-password restriction.
        /// </summary>
        public bool IsRequirePassword()
        {
            IntPtr token;
            if (LogonUser(UserName, UserDomainName, string.Empty, LOGON32_LOGON_INTERACTIVE, LOGON32_PROVIDER_DEFAULT, out token))
            {
                CloseHandle(token);
                return false;
            }

            return Marshal.GetLastWin32Error() != ERROR_ACCOUNT_RESTRICTION;
        }

        /// <summary>
        /// Changes the account's password; an empty domain means this computer. Returns 0, or the
        /// Windows error code.
        /// </summary>
        public uint ChangePassword(string domainName, string userName, string oldPassword, string newPassword)
        {
            return NetUserChangePassword(string.IsNullOrEmpty(domainName) ? null : domainName, userName, oldPassword, newPassword);
        }
    }
}
