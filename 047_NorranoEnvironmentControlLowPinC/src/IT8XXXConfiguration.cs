/*
 * Holds one chip's settings as five section objects (global, environment controller, GPIO, SMFI,
 * BRAM), each created by the constructor. Clone builds a new instance and copies the listed values
 * into that instance's own section objects.
 */
using System;

namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
    public class IT8XXXConfiguration : ICloneable
    {
        /// <summary>
        /// Every section starts non-null; Clone depends on this because its nested initializers
        /// write into these objects instead of creating them.
        /// </summary>
        public IT8XXXConfiguration()
        {
            Global = new IT8XXXGlobalConfiguration();
            EnvironmentControler = new IT8XXXEnvironmentControllerConfiguration();
            GPIO = new IT8XXXGPIOConfiguration();
            SMFI = new IT8XXXSMFIConfiguration();
            BRAM = new IT8XXXBRAMConfiguration();
        }

        public IT8XXXGlobalConfiguration Global { get; set; }
        public IT8XXXEnvironmentControllerConfiguration EnvironmentControler { get; set; }
        public IT8XXXGPIOConfiguration GPIO { get; set; }
        public IT8XXXSMFIConfiguration SMFI { get; set; } //Shared Memory/Flash Interface
        public IT8XXXBRAMConfiguration BRAM { get; set; } //BRAM

        public object Clone()
        {
            // Nested initializers set properties on the sections the new constructor made, so only
            // the listed values are copied. If a caller has set a section of this instance to
            // null, reading it here throws NullReferenceException.
            return new IT8XXXConfiguration()
            {
                Global =
                {
                    ChipNumber = this.Global.ChipNumber,
                    Version = this.Global.Version,
                    ECMMIO = this.Global.ECMMIO
                },
                EnvironmentControler =
                {
                    BaseAddress = this.EnvironmentControler.BaseAddress
                },
                GPIO =
                {
                    BaseAddress = this.GPIO.BaseAddress
                },
                SMFI =
                {
                    Activate = this.SMFI.Activate,
                    H2RamBaseAddress = this.SMFI.H2RamBaseAddress
                },
                BRAM =
                {
                    Activate = this.BRAM.Activate,
                    Bank0BaseAddress = this.BRAM.Bank0BaseAddress,
                    Bank1BaseAddress = this.BRAM.Bank1BaseAddress
                }
            };
        }
    }
}
