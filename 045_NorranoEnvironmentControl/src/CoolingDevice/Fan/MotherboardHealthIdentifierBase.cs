using Norrano.Processor;
namespace Norrano.EnvironmentControl.CoolingDevice.Fan
{
    using System;
    using Norrano.ComputerSystemHardware.BIOS.EasyMethods;
    using Norrano.ComputerSystemHardware.Mainboard;
    using Norrano.ComputerSystemHardware.Processor;

    //
    //  Provides properties identifying the Mother Board Health chip.
    //
    internal abstract class MotherboardHealthIdentifierBase
    {
        //
        //  Performs the class initialization.
        //
        public MotherboardHealthIdentifierBase()
        {
            // Initializes
            this.Vendor = ProcessorVendors.Intel;
        }

        /// <summary>
        /// Both fields are created on first use and then reused for the life of the identifier.
        /// </summary>
        protected Motherboard m_motherboardInfo = null;
        protected EasySmartFanComWrapper m_smartFanMgr = null;

        //
        //  Gets a indicator indicating the processors identify vendor.
        //
        public ProcessorVendors Vendor { get; protected set; }

        //
        //  Retrieves the group number.
        //
        public void GetGroupNumber(out UInt32 pGroupNumber)
        {
            // Gets
            this.RetrieveGroupNumber(out pGroupNumber);
        }

        /// <summary>
        /// The base class supports no group number, so each vendor subclass must override this for
        /// any group to be accepted.
        /// </summary>
        public virtual bool IsSupport(uint groupNumber)
        {
            return false;
        }

        //
        //  Retrieves the group number.
        //
        protected void RetrieveGroupNumber(out UInt32 pGroupNumber)
        {
            // Any failure while creating or calling the wrapper yields 0, which callers treat as
            // "no group number".
            try
            {
                // Validates
                if (this.m_smartFanMgr == null)
                {
                    // Creates
                    this.m_smartFanMgr = new EasySmartFanComWrapper();
                }

                // Gets
                this.m_smartFanMgr.GetGroupNumber(out pGroupNumber);
            }
            catch
            {
                // Initialize
                pGroupNumber = 0;
            }
        }
    }
}
