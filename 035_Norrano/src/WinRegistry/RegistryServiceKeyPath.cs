/*
 * Builds the registry path of a Windows service's key under SYSTEM\CurrentControlSet\services from
 * the service name.
 */
namespace Norrano.WinRegistry
{
    public static class RegistryServiceKeyPath
    {
        #region [ Definitions ]
        /// <summary>
        /// [SYSTEM\CurrentControlSet\services]
        /// </summary>
        private const string REG_SUBKEY_ROOT_COMPANY = @"SYSTEM\CurrentControlSet\services";
        #endregion

        public static void Get(string serviceName, out string pKeyPath)
        {
            pKeyPath = string.Empty;
            // A null, empty or whitespace name leaves pKeyPath as string.Empty, so callers test
            // for that.
            if (string.IsNullOrEmpty(serviceName) || string.IsNullOrWhiteSpace(serviceName))
            {
                return;
            }

            // For example "Spooler" gives SYSTEM\CurrentControlSet\services\Spooler.
            pKeyPath = string.Format(
                "{0}\\{1}",
                REG_SUBKEY_ROOT_COMPANY,
                serviceName
            );
        }
    }
}
