/*
 * Describes one PMBus reading entry by its title, unit, list of byte offsets and command code. A
 * new instance has empty strings, an empty offset list and the PAGE command code. ITEPMBusFindData
 * searches lists of these entries by their CommandCode.
 */
using Norrano.EnvironmentControl.Common.PMBus;
using System;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.Data
{
    class ITEPMBusDataMemorySpace
    {
        #region Constructor and Destructor

        public ITEPMBusDataMemorySpace()
        {
            this.Title = String.Empty;
            this.Unit = String.Empty;
            this.Offsets = new List<Byte>();
            this.CommandCode = PMBusCommandCodes.PAGE;
        }//public ITEPMBusDataMemorySpace()

        #endregion

        #region Properties

        public String Title { get; set; }
        public String Unit { get; set; }

        public List<Byte> Offsets { get; set; }

        public PMBusCommandCodes CommandCode { get; set; }

        #endregion
    }//class ITEPMBusDataMemorySpace
}//namespace
