/*
 * Declares a PCI device at a bus, slot and function that carries I2C connection settings and
 * virtual byte and block transfer methods. Each method here returns false and yields no data. They
 * are virtual, so a derived class can override them.
 */
using System.Collections.Generic;

namespace Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C {
    public class I2CDevice : PCIDevice {
        public I2CDevice(uint bus, uint slot, uint function) : base(bus, slot, function) {
        }

        public I2CConnectionSettings ConnectionSetting { get; set; }

        public virtual bool ReadByte(uint deviceIndex, out byte pCurrentValue) {
            bool result = false;

            pCurrentValue = 0x00;

            return result;
        }

        public virtual bool WriteByte(uint deviceIndex, byte newValue) {
            bool result = false;

            return result;
        }

        /// <summary>
        /// A non-null list is emptied before false is returned, so callers see no stale bytes.
        /// </summary>
        public virtual bool ReadBlock(uint deviceIndex, ref List<byte> pCurrentValues) {
            bool result = false;

            if (pCurrentValues == null) {
                return result;
            }

            if (pCurrentValues.Count > 0) {
                pCurrentValues.Clear();
            }

            return result;
        }

        public virtual bool WriteBlock(uint deviceIndex, List<byte> newValues) {
            bool result = false;

            return result;
        }


    }

}
