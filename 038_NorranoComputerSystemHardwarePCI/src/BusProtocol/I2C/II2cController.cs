/*
 * Contract for an I2C controller: its location, base address, settings and mutex name, plus read
 * and write calls that report an I2CTransferStatus.
 */
using System.Collections.Generic;

namespace Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C
{
    public interface II2cController
    {
        PCIBaseAddressEx BaseAddress { get; }

        I2CControllerLocation Location { get; }

        I2CControlSettings ControlSettings { get; }
        string MutexName { get; set; }
        /// <summary>
        /// Because the list is passed by ref, an implementation may replace the caller's list, not
        /// just fill it.
        /// </summary>
        I2CTransferStatus Read(I2CBulkDataParameter sourceBulkDataParameter, ref List<byte> destinationBufArray);
        I2CTransferStatus Write(I2CBulkDataParameter sourceBulkDataParameter, List<byte> newBufArray);
    }
}
