namespace Norrano.Win32
{
    /// <summary>
    /// Win32 system error codes (winerror.h) the storage commands report.
    /// </summary>
    public static class CommonErrorCodes
    {
        public const int NO_ERROR = 0;

        public const int ERROR_INVALID_HANDLE = 6;

        public const int ERROR_INVALID_PARAMETER = 87;
    }
}
