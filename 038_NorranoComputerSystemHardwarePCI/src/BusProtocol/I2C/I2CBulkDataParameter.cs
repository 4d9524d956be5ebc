/*
 * Holds the slave address, command and byte count for an I2C bulk transfer, plus whether the
 * device expects the count to be sent. ToParameter builds an instance from raw values and derives
 * the count mode from the byte count. Clone makes a field-by-field copy, and Equals compares the
 * same four fields.
 */
using Norrano.Win32.YCC;

namespace Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C
{
    public class I2CBulkDataParameter : System.IEquatable<I2CBulkDataParameter>
    {

        public I2CBulkDataParameter()
        {
            this.SlaveAddress = 0;
            this.Command = 0;
            this.ByteCount = 0;
            this.DeviceWithByteCount = I2CDeviceByteCountTypes.NoByteCount;
        }

        public uint SlaveAddress { get; set; }

        public uint Command { get; set; }

        public uint ByteCount { get; set; }

        public I2CDeviceByteCountTypes DeviceWithByteCount { get; set; }

        public object Clone()
        {
            return new I2CBulkDataParameter()
            {
                SlaveAddress = this.SlaveAddress,
                Command = this.Command,
                ByteCount = this.ByteCount,
                DeviceWithByteCount = this.DeviceWithByteCount
            };
        }

        public static void ToParameter(uint sourceSlaveAddress, uint sourceCommand, uint sourceByteCount, out I2CBulkDataParameter destinationValue)
        {
            destinationValue = null;

            destinationValue = new I2CBulkDataParameter();
            destinationValue.SlaveAddress = sourceSlaveAddress;
            destinationValue.Command = sourceCommand;
            destinationValue.ByteCount = sourceByteCount;
            // Counts above 2 select SendByteCount. A count of 3 gives SendByteCount, while 2, 1 or
            // 0 give NoByteCount.
            destinationValue.DeviceWithByteCount = (sourceByteCount > 2) ? I2CDeviceByteCountTypes.SendByteCount : I2CDeviceByteCountTypes.NoByteCount;
        }

        /// <summary>
        /// Returns false at the first field that differs. The properties of other are read without
        /// a null check, so other must not be null.
        /// </summary>
        public bool Equals(I2CBulkDataParameter other)
        {
            bool ret = false;

            if (this.SlaveAddress != other.SlaveAddress)
            {
                return ret;
            }

            if (this.Command != other.Command)
            {
                return ret;
            }

            if (this.ByteCount != other.ByteCount)
            {
                return ret;
            }

            if (this.DeviceWithByteCount != other.DeviceWithByteCount)
            {
                return ret;
            }

            ret = true;

            return ret;
        }
    }
}
