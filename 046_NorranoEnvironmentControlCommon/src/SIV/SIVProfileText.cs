namespace Norrano.SIV.Profile
{
    /// <summary>
    /// 
    /// SIV Profile Text
    /// 
    /// </summary>
    public class SIVProfileText
    {
        // Singleton of SIVProfileText
        private static SIVProfileText m_instance;

        // Default REG_SubKey Root Folder
        private const string REG_SUBKEY_DEFAULT_ROOT_FOLDER = "ThermalConsole";

        //
        // Summary:
        //     Constructor  
        //
        public SIVProfileText()
            : this(REG_SUBKEY_DEFAULT_ROOT_FOLDER)
        {
            
        }

        /// <summary>
        /// A null, empty or whitespace-only name falls back to "ThermalConsole", so RootFolder is
        /// never blank after construction.
        /// </summary>
        public SIVProfileText(string newRootFolderName)
        {
            string temp = string.Empty;

            //
            // If new Root Folder Name is valid
            // Replace Default Root Folder
            //
            if( (string.IsNullOrEmpty(newRootFolderName) == true) ||
                (string.IsNullOrWhiteSpace(newRootFolderName) == true) )
            {
                temp = REG_SUBKEY_DEFAULT_ROOT_FOLDER;
            }
            else // it is valid Root Folder Name string 
            {
                temp = newRootFolderName;
            }

            this.RootFolder = temp;

        }

        /// <summary>
        /// 
        /// Singleton of SIVProfileText
        /// 
        /// </summary>
        public static SIVProfileText Instance
        {
            // Lazy creation without locking, so two threads reading this at once could each build
            // an instance.
            get
            {
                if ( m_instance == null )
                {
                    m_instance = new SIVProfileText();
                }
                return m_instance;
            }
        }

        /// <summary>
        /// Only the first call creates the instance; later calls return it and ignore
        /// newRootFolderName. If Instance was read first, the default root folder is already fixed.
        /// </summary>
        public static SIVProfileText CreateInstance ( string newRootFolderName )
        {
            if ( m_instance == null )
            {
                m_instance = new SIVProfileText ( newRootFolderName );
            }
            return m_instance;
        }

        //
        // Summary:
        //     getter & setter 
        //
        public string RootFolder { get; set; }

    }
}
