/*
 * Holds the port pair, chip model, logical device number and the shared mutex name and timeout for
 * the chip's global configuration registers; the parameterless constructor uses ChipModels.Unknown
 * with ports 0x2E and 0x2F.
 */
namespace Norrano.EnvironmentControl.LowPinCount.ITE.LogicalDeviceNumber
{
    using System;
    using ChipModels = ITE.ChipModels;

    public class GlobalConfigurationRegister : SuperIO
    {
        protected const byte CHIP_ID_REGISTER = 0x20;
        protected const byte IT87_CHIP_VERSION_REGISTER = 0x22;

        public GlobalConfigurationRegister() : this(ChipModels.Unknown, 0x2E, 0x2F)
        {
        }

        public GlobalConfigurationRegister(ChipModels newChipModel, int newRegisterPort, int newValuePort)
        {
            this.ChipModel = newChipModel;

            this.RegisterPort = newRegisterPort;
            this.ValuePort = newValuePort;
            // LDN is fixed at 0 here, where the parallel-port and environment-controller classes
            // use 3 and 4.
            this.LDN = 0x00;

            this.MutexName4MBPnPMode = @"MBPnPModeMutex";
            this.MutexTimeout4MBPnPMode = TimeSpan.FromMilliseconds(800);
        }

        public ChipModels ChipModel { get; protected set; }

        public int RegisterPort { get; set; }
        public int ValuePort { get; set; }
        public int LDN { get; protected set; }
        public string MutexName4MBPnPMode { get; protected set; }
        public TimeSpan MutexTimeout4MBPnPMode { get; protected set; }
    }
}
