using System;

namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
    /// <summary>
    /// Holds the base addresses and identity read from the chip's configuration space. A zero means
    /// not set or not supported.
    /// </summary>
    class IT8XXXConfigurationRegister
    {
        public IT8XXXConfigurationRegister()
        {
            this.ChipNumber = 0;
            this.EnvironmentControlerBaseAddress = 0;
            this.GPIOBaseAddress = 0;
            this.H2RamBaseAddress = 0;
            this.Version = 0;
            this.BRAMBank0BaseAddress = 0;
            this.BRAMBank1BaseAddress = 0;
        }
        public ushort ChipNumber { get; set; }

        /// <summary>
        /// Environment Control Controller.
        /// </summary>
        public ushort EnvironmentControlerBaseAddress { get; set; }

        /// <summary>
        /// Environment Control GPIO.
        /// </summary>
        public ushort GPIOBaseAddress { get; set; }

        /// <summary>
        /// H2 RAM BASE ADDRESS.
        /// </summary>
        public ushort H2RamBaseAddress
        {
            get;
            set;
        }

        public byte Version { set; get; }

        /// <summary>
        /// Base address of the block RAM of bank 0. If don't support, then value = 0.
        /// </summary>
        public ushort BRAMBank0BaseAddress { get; set; }

        /// <summary>
        /// Base address of the block RAM of bank 1. If don't support, then value = 0.
        /// </summary>
        public ushort BRAMBank1BaseAddress { get; set; }

        /// <summary>
        /// MemberwiseClone is a shallow copy. Every member is a value type, so the copy is fully
        /// independent.
        /// </summary>
        public object Clone()
        {
            object targetClonedObject = this.MemberwiseClone();
            return targetClonedObject;
        }

    }//class IT8XXXConfigurationRegister
}//namespace Norrano.EnvironmentControl.LowPinCount.ITE
