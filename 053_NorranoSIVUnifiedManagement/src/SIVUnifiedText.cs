namespace Norrano.SIV.UnifiedManagement
{
    public class SIVUnifiedText
    {
        private static SIVUnifiedText m_instance;
        private const string REG_SUBKEY_DEFAULT_ROOT_FOLDER = "ThermalConsole";

        public SIVUnifiedText()
            : this(REG_SUBKEY_DEFAULT_ROOT_FOLDER)
        {
        }

        public SIVUnifiedText(string newRootFolderName)
        {
            string newName = string.Empty;
            // A null, empty or whitespace name falls back to the default folder name.
            if (string.IsNullOrEmpty(newRootFolderName)
                || string.IsNullOrWhiteSpace(newRootFolderName))
            {
                newName = REG_SUBKEY_DEFAULT_ROOT_FOLDER;
            }
            else
            {
                newName = newRootFolderName;
            }

            RootFolder = newName;
        }

        /// <summary>
        /// We provide a public static property that encapsulates our lazy instantiation,
        /// since callers aren't expecting side-effects, either.
        /// </summary>
        public static SIVUnifiedText Instance
        {
            get
            {
                return m_instance ?? (m_instance = new SIVUnifiedText());
            }
        }

        // Create a instance which named by user customize.
        public static SIVUnifiedText CreateInstance(string newRootFolderName)
        {
            // The name only takes effect if no instance exists yet. If Instance or an earlier call
            // already created one, the argument is ignored.
            return m_instance ?? (m_instance = new SIVUnifiedText(newRootFolderName));
        }

        public string RootFolder { get; set; }
    }
}
