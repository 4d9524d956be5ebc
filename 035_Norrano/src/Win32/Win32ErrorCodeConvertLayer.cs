namespace Norrano.Win32
{
    /// <summary>
    /// Win32 system error codes (winerror.h) that vendor error numbers are converted to.
    /// </summary>
    public static class Win32ErrorCodeConvertLayer
    {
        public const int ERROR_SUCCESS = 0;

        public const int ERROR_FILE_NOT_FOUND = 2;

        public const int ERROR_ACCESS_DENIED = 5;
    }
}
