/*
 * Looks for PCI functions by their 24-bit class code, read as the dword at configuration offset 8
 * shifted right by 8 to drop the revision byte. The Find overload with out parameters walks every
 * bus, device and function and stops at the first match. The four-argument Find tests one given
 * function. GetClassCode returns one function's code unless its dword reads all ones. Every read
 * goes through PCIConfigurationSpaceAccess.ReadUInt32 with a new PCIAddress.
 */
namespace Norrano.ComputerSystemHardware.PCI
{
    public static class PciFindClassCodeRegister
    {
        /// <summary>
        /// Returns true with the lowest bus, then device, then function whose class code equals the
        /// target; a target of zero returns false at once without reading anything.
        /// </summary>
        public static bool Find(uint targetClassCodeValue,
            out uint pBusNumber, out uint pDeviceNumber, out uint pFunctionNumber)
        {
            uint readClassCodeRegisterValue = 0;
            bool bRt = false;

            pBusNumber = 0;
            pDeviceNumber = 0;
            pFunctionNumber = 0;
            if (targetClassCodeValue == 0)
            {
                return bRt;
            }
            try
            {
                // Covers 256 buses, 32 devices and 8 functions, which is 65536 reads when nothing
                // matches.
                for (uint indexBusNumber = 0; indexBusNumber <= 0x000000FF; indexBusNumber++)
                {
                    for (uint indexDeviceNumber = 0; indexDeviceNumber <= 0x1F; indexDeviceNumber++)
                    {
                        for (uint indexFunctionNumber = 0; indexFunctionNumber <= 0x07; indexFunctionNumber++)
                        {
                            // combine class code and revision id
                            readClassCodeRegisterValue = PCIConfigurationSpaceAccess.ReadUInt32(new PCIAddress(indexBusNumber, indexDeviceNumber, indexFunctionNumber), 0x8);
                            // get rid of revision id
                            readClassCodeRegisterValue = readClassCodeRegisterValue >> (8);
                            // Example: a dword of 0x01020304 becomes 0x010203 after the shift, so
                            // the target must be given without the revision byte.
                            if (targetClassCodeValue == readClassCodeRegisterValue)
                            {
                                pBusNumber = indexBusNumber;
                                pDeviceNumber = indexDeviceNumber;
                                pFunctionNumber = indexFunctionNumber;
                                bRt = true;
                                break;
                            }
                        }
                        // Each break leaves only its own loop, so the flag is checked again to
                        // stop the two outer loops.
                        if (bRt)
                        {
                            break;
                        }
                    }
                    if (bRt)
                    {
                        break;
                    }
                }
            }
            catch
            {
                // An exception from any read clears the outputs and reports not found, even when
                // earlier reads succeeded.
                pBusNumber = 0;
                pDeviceNumber = 0;
                pFunctionNumber = 0;
                bRt = false;
            }
            return bRt;
        }

        /// <summary>
        /// Tests one function with no exception handling, so read failures reach the caller; unlike
        /// the scan, a target of zero is compared like any other value.
        /// </summary>
        public static bool Find(uint targetClassCodeValue, uint busNumber, uint deviceNumber, uint functionNumber)
        {
            uint readClassCodeRegisterValue = 0;
            bool bRt = false;
            readClassCodeRegisterValue = PCIConfigurationSpaceAccess.ReadUInt32(new PCIAddress(busNumber, deviceNumber, functionNumber), 0x8);
            readClassCodeRegisterValue = readClassCodeRegisterValue >> 8;
            if (targetClassCodeValue == readClassCodeRegisterValue)
            {
                bRt = true;
            }
            return bRt;
        }

        public static bool GetClassCode(uint busNumber, uint deviceNumber, uint functionNumber, out uint pTargetClassCodeValue)
        {
            uint readClassCodeRegisterValue = 0;
            uint targetClassCodeValue = 0;
            bool bRt = false;
            pTargetClassCodeValue = 0;
            readClassCodeRegisterValue = PCIConfigurationSpaceAccess.ReadUInt32(new PCIAddress(busNumber, deviceNumber, functionNumber), 0x8);
            // Compares the whole dword with all ones (0xFFFFFFFF), so only that exact value
            // is treated as absent.
            if (readClassCodeRegisterValue == 0xFFFFFFFF)
            {
                // 0xFF 不存在
                return bRt;
            }
            // Example: 0x01020304 yields 0x010203; the output is set only on this path and stays
            // zero when the dword reads all ones.
            targetClassCodeValue = readClassCodeRegisterValue >> 8;
            pTargetClassCodeValue = targetClassCodeValue;
            bRt = true;
            return bRt;
        }
    }
}
