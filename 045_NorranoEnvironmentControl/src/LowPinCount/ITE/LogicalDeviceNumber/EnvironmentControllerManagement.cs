using System;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.LogicalDeviceNumber
{
    /// <summary>
    /// Logical Device Number: 04h
    /// </summary>
    /// <remarks>
    /// (2e, 2f) as the initial I/O address.
    /// </remarks>
	internal partial class EnvironmentControllerManagement : Norrano.EnvironmentControl.LowPinCount.ITE.SuperIO
	{
		/// <summary>
		/// Please refer to ITE LRM V0.4.4 or later
		/// 2.3.3. Chip ID Byte 1 ( Index = 20h )
		/// </summary>
		protected const byte CHIP_ID_REGISTER = 0x20;

		/// <summary>
		/// Please refer to ITE LRM V0.4.4 or later
		/// Chip Version ( Index = 22h )
		/// </summary>
		protected const byte IT87_CHIP_VERSION_REGISTER = 0x22;

		/// <summary>
		/// LDN: 04h
		/// </summary>
		protected const byte IT87_ENVIRONMENT_CONTROLLER_CONFIGURATION_REGISTER_LDN = 0x04;

		/// <summary>
		/// Please refer to ITE LRM V0.4.4 or later
		/// Index = F3h, The 128 pins IT87 series chips does not exist this register.
		/// </summary>
		protected const byte IT87_ENVIRONMENT_CONTROLLER_SPECIAL_CONFIGURATION_REGISTER = 0xF3;
		

		public EnvironmentControllerManagement()
			: this(0x2E, 0x2F)
		{
			
		}

		/// <summary>
		/// The default ports 0x2E/0x2F come from the parameterless constructor.
		/// </summary>
		public EnvironmentControllerManagement(int newRegisterPort, int newValuePort)
			: base()
		{
			this.RegisterPort = newRegisterPort;
			this.ValuePort = newValuePort;
			this.LDN = IT87_ENVIRONMENT_CONTROLLER_CONFIGURATION_REGISTER_LDN;
			this.MutexName4MBPnPMode = "MBPnPModeMutex";
			// Waits longer than this make the SMBus methods fail without touching the chip.
			this.MutexTimeout4MBPnPMode = TimeSpan.FromMilliseconds(800);
		}
		
		#region public properties

		public int RegisterPort { get; set; }
		public int ValuePort { get; set; }
		public int LDN { get; private set; }

		public string MutexName4MBPnPMode { get; protected set; }
		public TimeSpan MutexTimeout4MBPnPMode { get; protected set; }

        #endregion
	}
}
