using System.Collections.Generic;

namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
    /// <summary>
    /// Describes one PMBus item. The constructor sets every string to empty and Offsets to a new
    /// list, so lookups can compare them without null checks.
    /// </summary>
    class ITEPMBusDataMemorySpace
    {
        #region Constructors
        //-----------------------------------------------------------------
        // Constructors
        //-----------------------------------------------------------------
        //
        // Summary:
        //     Initializes a new instance of the Norrano.EnvironmentControl.LowPinCount.ITE.ITEPMBusDataMemorySpace class.
        public ITEPMBusDataMemorySpace()
        {
            Title = string.Empty;
            Unit = string.Empty;
            Offsets = new List<byte>();
            CommandCode = 0x00;
            CommandName = string.Empty;
        }
        #endregion

        #region Public Properties

        //
        // Summary:
        //     The title.
        public string Title { get; set; }
        //
        // Summary:
        //     The unit.
        public string Unit { get; set; }
        //
        // Summary:
        //     The offsets.
        public List<byte> Offsets { get; set; }
        //
        // Summary:
        //     The CommandCode/ Word Address.
        public byte CommandCode { get; set; }
        //
        // Summary:
        //     The CommandName of the CommandCode/ Word Address..
        public string CommandName { get; set; }
        #endregion
    }
}
