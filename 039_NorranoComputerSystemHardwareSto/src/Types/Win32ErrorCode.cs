namespace Norrano.ComputerSystemHardware.Storage
{
    /// <summary>
    /// The Win32 system error codes the storage commands return (winerror.h values).
    /// </summary>
    internal static class Win32ErrorCode
    {
        public const int SUCCESSFUL = 0;
        public const int ERROR_SUCCESS = 0;
        public const int NO_ERROR = 0;
        public const int ERROR_FILE_NOT_FOUND = 2;
        public const int ERROR_ACCESS_DENIED = 5;
        public const int ERROR_INVALID_HANDLE = 6;
        public const int ERROR_OUTOFMEMORY = 14;
        public const int ERROR_NOT_SUPPORTED = 50;
        public const int ERROR_INVALID_PARAMETER = 87;
    }
}
