namespace Norrano.ComputerSystemHardware.Storage.NANDFlash
{
    /// <summary>
    /// Builds all-zero and all-FF ID strings of a given byte width. Both strings are rebuilt
    /// whenever ByteCount is set.
    /// </summary>
    internal class NandFlashIDPattern
    {
        private int m_byteCount;

        public NandFlashIDPattern()
        {
            m_byteCount = 0;

            Default = string.Empty;
            Invalid = string.Empty;
        }
        
        public int ByteCount
        {
            get
            {
                return m_byteCount;
            }
            set
            {
                m_byteCount = value;
                
                Default = string.Empty;
                Invalid = string.Empty;

                // For example, a ByteCount of 3 gives "00 00 00" and "FF FF FF". A count of zero
                // or less gives empty strings.
                for (int i = 0; i < m_byteCount; i++)
                {
                    Default += "00 ";
                    Invalid += "FF ";
                }
                
                Default = Default.Trim();
                Invalid = Invalid.Trim();
            }
        }

        /// <summary>
        /// A string of bit 0000 0000 pattern, example, {00 00 00 00 00 00 00 00}
        /// </summary>
        public string Default { get; private set; }

        /// <summary>
        /// A string of bit 0xFFFF-FFFF-FFFF-FFFF pattern, example, {FF FF FF FF FF FF FF FF}
        /// </summary>
        public string Invalid { get; private set; }
    }
}
