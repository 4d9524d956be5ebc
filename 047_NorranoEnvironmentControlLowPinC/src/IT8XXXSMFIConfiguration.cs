/*
 * Holds whether the SMFI setup is active and its H2RAM base address, which default to inactive and
 * zero.
 */
using System;


namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
	public class IT8XXXSMFIConfiguration : ICloneable
    {
		// Constructor
		public IT8XXXSMFIConfiguration()
        {
			this.Activate = false;
			this.H2RamBaseAddress = 0;
		}

		// Property
		public bool Activate { get; set; }

		public uint H2RamBaseAddress { get; set; }

		// Public Method
		public object Clone()
        {
			// Both properties are value types, so the clone shares no state with its source.
			IT8XXXSMFIConfiguration v_Config = new IT8XXXSMFIConfiguration() { 
				 Activate = this.Activate,
				 H2RamBaseAddress = this.H2RamBaseAddress
			};

			return v_Config;
		}
    }
}
