/*
 * Forwards file and language-pack queries to an EasyTableComWrapper. The wrapper is either
 * supplied by the caller or, when the caller passes null, created here. Every member checks for a
 * missing wrapper and then returns an empty path or false. CreateFile turns any exception from
 * UpdateFile into false.
 */
namespace Norrano.ComputerSystemHardware.BIOS.EasyMethods {
    public class EasyFunctionAddressManagement {
        #region default construction
        /// <summary>
        /// Chains to the main constructor with null, which creates a new wrapper of its own.
        /// </summary>
        public EasyFunctionAddressManagement() : this(null){}
        #endregion
        private EasyTableComWrapper m_easyTableManager;
        public EasyFunctionAddressManagement(EasyTableComWrapper oEasyTableComWrapper) {
            if (oEasyTableComWrapper != null) {
                this.m_easyTableManager = oEasyTableComWrapper;
                return;
            }

            this.m_easyTableManager = new EasyTableComWrapper();
        }

        #region properties
        public string FilePath {
            get {
                if (this.m_easyTableManager == null) {
                    return string.Empty;
                }

                return this.m_easyTableManager.FilePath;
            }
        }

        public bool FileExists {
            get {
                if (this.m_easyTableManager == null) {
                    return false;
                }

                return this.m_easyTableManager.FileExists;
            }
        }
        #endregion

        #region functions

        public bool CreateFile() {
            bool result = false;

            if (this.m_easyTableManager == null) {
                return result;
            }

            try {
                // Success only means UpdateFile returned without throwing. Nothing is checked
                // afterwards, such as whether the file now exists.
                this.m_easyTableManager.UpdateFile();
                result = true;
            } catch {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Returns false when there is no wrapper; otherwise it passes on the wrapper's answer.
        /// </summary>
        public bool IsLanguagePackSupported() {
            if (this.m_easyTableManager == null) {
                return false;
            }

            return this.m_easyTableManager.IsLanguagePackSupported();
        }
        #endregion
    }
}
