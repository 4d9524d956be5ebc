namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Screen
{
    public class ITH2RamOLedIT57xxBase : ITH2RamBase
    {
        /// <summary>
        /// Every mount maps this many bytes, starting at the function offset, so all field offsets
        /// must stay below 16.
        /// </summary>
        protected const int MAX_EC_SPACE_BUFFER_SIZE = 16;

        /// <summary>
        /// This is the window start for the V1.0 layout. Subclasses replace it through
        /// FunctionOffset.
        /// </summary>
        protected const int EC_SPACE_OFFSET_BASE = 0xC90;


        #region propertys
        /// <summary>
        /// Get the current version of EC Space Content. 
        /// If you unclear Use What the version of EC Space Content, 
        /// please check the document "piece of bread console function specification" 
        /// </summary>
        public System.Version ContentVersion { get; protected set; }

        #endregion propertys

    }
}
