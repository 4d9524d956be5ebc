/*
 * Extends the I2C control settings with a sharing mode and a slave address. The defaults are
 * standard-mode speed, shared access, 7-bit addressing and slave address 0. Clone copies bus
 * speed, addressing mode, sharing mode and slave address into a new instance, and Equals compares
 * those same four values.
 */
namespace Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C
{
    using System;

    using Norrano.Win32.YCC;

    public class I2CConnectionSettings : I2CControlSettings, System.IEquatable<I2CConnectionSettings>
    {
        public I2CConnectionSettings() : base()
        {
            this.BusSpeed = I2CBusSpeed.StandardMode;
            this.SharingMode = I2CSharingMode.Shared;
            this.AddressingMode = I2CBitAddressingModes.TransferIn7bit;
            this.SlaveAddress = 0;
        }

        public I2CSharingMode SharingMode { get; set; }

        public uint SlaveAddress { get; set; }

        public override object Clone()
        {
            return new I2CConnectionSettings()
            {
                BusSpeed = this.BusSpeed,
                AddressingMode = this.AddressingMode,
                SharingMode = this.SharingMode,
                SlaveAddress = this.SlaveAddress,
            };
        }

        /// <summary>
        /// Stops at the first mismatch in the order speed, addressing, sharing, address. The
        /// properties of other are read directly, so other must not be null.
        /// </summary>
        public bool Equals(I2CConnectionSettings other)
        {
            bool ret = false;

            if (this.BusSpeed != other.BusSpeed)
            {
                return ret;
            }

            if (this.AddressingMode != other.AddressingMode)
            {
                return ret;
            }

            if (this.SharingMode != other.SharingMode)
            {
                return ret;
            }

            if (this.SlaveAddress != other.SlaveAddress)
            {
                return ret;
            }

            ret = true;

            return ret;
        }
    }
}
