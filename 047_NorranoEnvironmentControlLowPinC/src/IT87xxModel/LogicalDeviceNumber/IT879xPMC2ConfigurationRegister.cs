/*
 * Reads and writes the two base addresses of the PMC2 logical device, LDN 0x12, on the IT879x
 * through the constructor's port pair (0x4E/0x4F by default). WriteAddress and ReadAddress each
 * take the named mutex, enter configuration mode when TestCode asks for it, map the tunnel type to
 * an MSB/LSB register pair, select the device and then call RetrieveBaseAddress or
 * WriteBaseAddress. Their finally blocks exit configuration mode and release the mutex when these
 * were entered and acquired. The two private helpers take no lock and do no Select, so they depend
 * on the caller having selected the device first.
 */
namespace Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.LogicalDeviceNumber
{
    using System;
    using System.Threading;

    using Norrano.EnvironmentControl.LowPinCount.ITE.LogicalDeviceNumber;

    public class IT879xPMC2ConfigurationRegister : GlobalConfigurationRegister
    {
        protected const byte IT87_PMC2_CONFIGURATION_REGISTER_LDN = 0x12;


        public IT879xPMC2ConfigurationRegister()
            : this(ChipModels.Unknown, 0x4E, 0x4F)
        {

        }

        public IT879xPMC2ConfigurationRegister(
            ChipModels newChipModel, int newRegisterPort, int newValuePort)
            : base(newChipModel, newRegisterPort, newValuePort)
        {
            // LDN is set here, and both public methods pass it to Select.
            this.LDN = IT87_PMC2_CONFIGURATION_REGISTER_LDN;
        }

        /// <summary>
        /// Reads the current address first and skips the write when it already equals
        /// newBaseAddress, returning true. Otherwise the result is that of WriteBaseAddress.
        /// </summary>
        public bool WriteAddress(IT879xPMC2TunnelTypes tunnelSelection, ushort newBaseAddress)
        {
            bool ret = false;

            ushort targetRegisterPort = 0;
            ushort targetValuePort = 0;

            byte registerMsbIndex = 0;
            byte registerLsbIndex = 0;

            ushort currentBaseAddress = 0;

            bool ite87Enter = false;
            bool mbpnpEntry = false;
            Mutex mbpnpModeMutex = null;
            bool mbpnpModeMutexCreatedNew = false;
            bool mbpnpModeMutexOwned = false;

            try
            {
                targetRegisterPort = Convert.ToUInt16(this.RegisterPort);
                targetValuePort = Convert.ToUInt16(this.ValuePort);

                mbpnpModeMutex = new Mutex(mbpnpEntry, MutexName4MBPnPMode, out mbpnpModeMutexCreatedNew);
                // ReleaseMutex in finally depends on this flag, which becomes true only after a
                // successful or abandoned wait.
                mbpnpModeMutexOwned = mbpnpEntry & mbpnpModeMutexCreatedNew;
                if (!(mbpnpEntry & mbpnpModeMutexCreatedNew))
                {
                    try { mbpnpModeMutexOwned = mbpnpModeMutex.WaitOne(MutexTimeout4MBPnPMode); } catch (AbandonedMutexException) { mbpnpModeMutexOwned = true; }
                    if (!mbpnpModeMutexOwned)
                    {
                        return ret;
                    }
                }

                //IT87Enter(registerPort) if necessary
                if (this.TestCode(targetRegisterPort, targetValuePort, CHIP_ID_REGISTER, "Chip ID"))
                {
                    this.IT87Enter(targetRegisterPort);
                    ite87Enter = true;
                }

                this.RetrieveRegisterIndex(tunnelSelection, out registerMsbIndex, out registerLsbIndex);
                // A tunnel type other than Data or Command leaves both indexes zero and returns
                // false before any device is selected. Configuration mode, if entered, is still
                // exited in finally.
                if ((registerMsbIndex == 0) && (registerLsbIndex == 0))
                {
                    return ret;
                }

                // The indexed reads and writes below go to the selected device, so PMC2 must be
                // selected first.
                this.Select(targetRegisterPort, targetValuePort, Convert.ToByte(this.LDN));

                this.RetrieveBaseAddress(targetRegisterPort, targetValuePort, registerMsbIndex, registerLsbIndex, out currentBaseAddress);

                if (newBaseAddress == currentBaseAddress)
                {
                    ret = true;

                    return ret;
                }

                // No read-back follows the write; true means both bytes were written without an
                // exception.
                ret = this.WriteBaseAddress(targetRegisterPort, targetValuePort, registerMsbIndex, registerLsbIndex, newBaseAddress);
            }
            catch
            {
                ret = false;
            }
            finally
            {
                if (ite87Enter)
                {
                    this.IT87Exit(targetRegisterPort, targetValuePort);
                    ite87Enter = false;
                }
                if (mbpnpModeMutex != null)
                {
                    if (mbpnpModeMutexOwned)
                    {
                        mbpnpModeMutex.ReleaseMutex();
                    }
                    mbpnpModeMutex.Close();
                    mbpnpModeMutex = null;
                }
            }

            return ret;
        }

        /// <summary>
        /// On success pCurrentBaseAddress holds MSB &lt;&lt; 8 | LSB. On any failure it stays 0, so
        /// 0 alone does not tell a failure from an address that really is zero.
        /// </summary>
        public bool ReadAddress(IT879xPMC2TunnelTypes tunnelSelection, out ushort pCurrentBaseAddress)
        {
            bool ret = false;

            ushort targetRegisterPort = 0;
            ushort targetValuePort = 0;

            byte registerMsbIndex = 0;
            byte registerLsbIndex = 0;


            bool ite87Enter = false;
            bool mbpnpEntry = false;
            Mutex mbpnpModeMutex = null;
            bool mbpnpModeMutexCreatedNew = false;
            bool mbpnpModeMutexOwned = false;
            pCurrentBaseAddress = 0;
            try
            {
                targetRegisterPort = Convert.ToUInt16(this.RegisterPort);
                targetValuePort = Convert.ToUInt16(this.ValuePort);

                mbpnpModeMutex = new Mutex(mbpnpEntry, MutexName4MBPnPMode, out mbpnpModeMutexCreatedNew);
                mbpnpModeMutexOwned = mbpnpEntry & mbpnpModeMutexCreatedNew;
                if (!(mbpnpEntry & mbpnpModeMutexCreatedNew))
                {
                    try { mbpnpModeMutexOwned = mbpnpModeMutex.WaitOne(MutexTimeout4MBPnPMode); } catch (AbandonedMutexException) { mbpnpModeMutexOwned = true; }
                    if (!mbpnpModeMutexOwned)
                    {
                        return ret;
                    }
                }

                //IT87Enter(registerPort) if necessary
                if (this.TestCode(targetRegisterPort, targetValuePort, CHIP_ID_REGISTER, "Chip ID"))
                {
                    this.IT87Enter(targetRegisterPort);
                    ite87Enter = true;
                }

                // Uses the same tunnel-to-register mapping as WriteAddress; an unknown tunnel
                // returns false with the address left at 0.
                this.RetrieveRegisterIndex(tunnelSelection, out registerMsbIndex, out registerLsbIndex);

                if ((registerMsbIndex == 0) && (registerLsbIndex == 0))
                {
                    return ret;
                }

                this.Select(targetRegisterPort, targetValuePort, Convert.ToByte(this.LDN));

                this.RetrieveBaseAddress(targetRegisterPort, targetValuePort, registerMsbIndex, registerLsbIndex, out pCurrentBaseAddress);

                ret = true;
            }
            catch (Exception)
            {
                ret = false;
            }
            finally
            {
                if (ite87Enter)
                {
                    this.IT87Exit(targetRegisterPort, targetValuePort);
                    ite87Enter = false;
                }
                if (mbpnpModeMutex != null)
                {
                    if (mbpnpModeMutexOwned)
                    {
                        mbpnpModeMutex.ReleaseMutex();
                    }
                    mbpnpModeMutex.Close();
                    mbpnpModeMutex = null;
                }
            }

            return ret;
        }

        /// <summary>
        /// Data uses registers 0x60/0x61 and Command uses 0x62/0x63. Any other value gives 0/0,
        /// which both callers treat as invalid.
        /// </summary>
        private void RetrieveRegisterIndex(IT879xPMC2TunnelTypes tunnelSelection, out byte registerMsbIndex, out byte registerLsbIndex)
        {
            registerMsbIndex = 0;
            registerLsbIndex = 0;

            switch (tunnelSelection)
            {
                case IT879xPMC2TunnelTypes.Data:
                    registerMsbIndex = 0x60;
                    registerLsbIndex = 0x61;
                    break;
                case IT879xPMC2TunnelTypes.Command:
                    registerMsbIndex = 0x62;
                    registerLsbIndex = 0x63;
                    break;
                default:
                    break;
            }

        }

        

        /// <summary>
        /// Combines the MSB and LSB registers into one word and always returns true. Example: MSB
        /// 0x02 and LSB 0x68 give 0x0268. Skipping a zero byte leaves that half zero, the same
        /// result as combining it.
        /// </summary>
        private bool RetrieveBaseAddress(
            ushort targetRegisterPort,
            ushort targetValuePort,
            byte targetMsbIndex,
            byte targetLsbIndex,
            out ushort pBaseAddress)
        {
            ushort regPort = 0;
            ushort valPort = 0;

            byte regIdx = 0;
            byte tmpValue = 0;
            pBaseAddress = 0;


            regPort = targetRegisterPort;
            valPort = targetValuePort;

            regIdx = targetMsbIndex;

            tmpValue = this.ReadByte(regPort, valPort, regIdx);

            if (tmpValue > 0)
            {
                // The shifted value is at most 0xFF00, so the conversion to ushort cannot
                // overflow.
                pBaseAddress = Convert.ToUInt16(tmpValue << 8);
            }

            regIdx = targetLsbIndex;
            tmpValue = this.ReadByte(regPort, valPort, regIdx);

            if (tmpValue > 0)
            {
                pBaseAddress = Convert.ToUInt16(pBaseAddress | (tmpValue));
            }

            return true;
        }

        /// <summary>
        /// Returns false when either port is zero. Otherwise it writes the high byte to the MSB
        /// index and then the low byte to the LSB index. Example: 0x0268 writes 0x02 then 0x68, and
        /// 0x0068 writes 0x00 then 0x68.
        /// </summary>
        private bool WriteBaseAddress(
            ushort targetRegisterPort,
            ushort targetValuePort,
            byte targetMsbIndex,
            byte targetLsbIndex,
            ushort newBaseAddress)
        {
            bool ret = false;

            ushort regPort = 0;
            ushort valPort = 0;

            byte tmpValue = 0;
            byte regIdx = 0;
            ushort tmpW = 0;

            if ((targetRegisterPort == 0) || (targetValuePort == 0))
            {
                return ret;
            }

            regPort = targetRegisterPort;
            valPort = targetValuePort;

            tmpValue = 0;

            tmpW = Convert.ToUInt16(newBaseAddress & 0xFF00);
            // When the high byte is zero, tmpValue keeps the 0 it was reset to above, so the MSB
            // register is still written, with 0.
            if (tmpW > 0)
            {
                tmpValue = Convert.ToByte(tmpW >> 8);
            }
            regIdx = targetMsbIndex;
            this.WriteByte(regPort, valPort, regIdx, tmpValue);

            // Masking with 0x00FF keeps the value in byte range, so this conversion cannot throw.
            tmpValue = Convert.ToByte(newBaseAddress & 0x00FF);
            regIdx = targetLsbIndex;
            this.WriteByte(regPort, valPort, regIdx, tmpValue);

            ret = true;

            return ret;
        }
    }
}
