namespace Norrano.VeldeNo.CPU
{
    /// <summary>
    /// Structure describes a library version. Returned by the GetLibVersion().
    /// </summary>    
    public struct IXTELIO_ICC_LIB_VERSION
    {
        /// <summary>Library build version</summary>
        public ushort Build;

        /// <summary>Library hotfix version</summary>
        public ushort Hotfix;

        /// <summary>Library major version</summary>
        public ushort Major;

        /// <summary>Library minor version</summary>
        public ushort Minor;
    }
}
