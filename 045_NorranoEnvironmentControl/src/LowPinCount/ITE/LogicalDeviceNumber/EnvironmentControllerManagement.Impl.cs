using System;
using System.Threading;

using Norrano.EnvironmentControl.LowPinCount.ITE.LogicalDeviceNumber;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.LogicalDeviceNumber
{
	internal partial class EnvironmentControllerManagement
    {
        #region public methods

        /// <summary>
        /// Enable or disable SMBus slave 0.
        /// Bit 1 : SMBus slave 0 controls enable
        /// 1: The SMBus slave 0 is controlled by EC.
        /// 0: The SMBus slave 0 is controlled by Internal Embedded Controller.
        /// </summary>
        /// <param name="bEnable">[in]True means do enabling operation. False means do disabling operation.</param>
        /// <returns></returns>
        /// <remarks>
        /// IT8987E v0.2.9 10.4.1. CR F3 (LDN 04h)
        /// F3. Extra Control Register
        /// SMBus 0 Slave Address Enable
        /// Bit1(S0AEN):
        /// 1: The SMBus slave 0 is controlled by EC.
        /// 0: The SMBus slave 0 is controlled by Internal Embedded Controller.
        /// </remarks>
        public bool EnableSmbusSlave0(bool bEnable)
        {
           bool bRet = false;
            ushort portIndex = 0;
            ushort valuePort = 0;
            byte cRetrieveData = 0;
            byte cNewValue = 0;
            bool bNeedModify = false;
            string comments = string.Empty;
            bool bChipIdValidate = false;
            bool bEnterForSwitchMode = false;
            bool isNewMutexCreated = false;
            bool isMutexOwned = false;

            Mutex bmExit = null;
			try
			{
				portIndex = Convert.ToUInt16(this.RegisterPort);
				valuePort = Convert.ToUInt16(this.ValuePort);

				// The mutex name is shared across processes, so config-mode access is serialized
				// machine-wide.
				bmExit = new Mutex(true, this.MutexName4MBPnPMode, out isNewMutexCreated);
				// If the wait times out the mutex is not owned, so the method returns without
				// touching the hardware.
				try
				{
					isMutexOwned = isNewMutexCreated || bmExit.WaitOne(this.MutexTimeout4MBPnPMode);
				}
				catch (AbandonedMutexException)
				{
					isMutexOwned = true;
				}
				if (!isMutexOwned)
				{
					return bRet;
				}

				// the chip id checking procedure is equivalent of the 
				// piece of code in ITH2RamBaseMBDetector.DetectMB method
				bChipIdValidate = TestCode(portIndex, valuePort, CHIP_ID_REGISTER, "Chip ID");

				// Enter config mode only after the chip ID check passes, so the matching exit in
				// finally only runs when the enter was done.
				if (bChipIdValidate)
				{
					IT87Enter(portIndex);
					bEnterForSwitchMode = true;
				}

				// The logical device must be selected before the F3h read, or another device's
				// register would be read.
				Select(portIndex, valuePort, IT87_ENVIRONMENT_CONTROLLER_CONFIGURATION_REGISTER_LDN);
				cRetrieveData = ReadByte(portIndex, valuePort, IT87_ENVIRONMENT_CONTROLLER_SPECIAL_CONFIGURATION_REGISTER);
				// Checks if the SMbus Slave 0 is enabled.
				// If the bit 1 is 1, the SMBus slave 0 is controlled by EC.
				// If the bit 1 is 0, the SMBus slave 0 is controlled by Internal Embedded Controller.
				bNeedModify = (((cRetrieveData & 0x02) == 0x02) != bEnable);
				if (!bNeedModify)
				{
					bRet = true;
					return bRet;
				}

				if (!bEnable)
				{
					// Clears only bit 1 (0xFD) and keeps the other control bits.
					cNewValue = Convert.ToByte(cRetrieveData & 0xFD);
				}
				else
				{
					cNewValue = Convert.ToByte(cRetrieveData | 0x02);
				}

				WriteByte(portIndex, valuePort, IT87_ENVIRONMENT_CONTROLLER_SPECIAL_CONFIGURATION_REGISTER, cNewValue);
				bRet = true;
			}
			catch
            {
                bRet = false;
            }
            finally
			{
				// Config mode is exited on every path, including exceptions, so the chip is not
				// left in config mode.
				if (bEnterForSwitchMode)
				{
					IT87Exit(portIndex, valuePort);
					bEnterForSwitchMode = false;
				}
				if (bmExit != null && isMutexOwned)
				{
					bmExit.ReleaseMutex();
				}
			}

			return bRet;
        }

        /// <summary>
        /// Get SMBus slave 0 state.
        /// Bit 1 : SMBus slave 0 controls enable
        /// 1: The SMBus slave 0 is controlled by EC.
        /// 0: The SMBus slave 0 is controlled by Internal Embedded Controller.
        /// </summary>
        /// <returns>True means the SMBus slave 0 is controlled by EC.
        /// False means  the SMBus slave 0 is controlled by Internal Embedded Controller.</returns>
        public bool IsEnableSmbusSlave0()
        {
            bool bRet = false;
            ushort portIndex = 0;
            ushort valuePort = 0;
            byte cRetrieveData = 0;
            string comments = string.Empty;
            bool bChipIdValidate = false;
            bool bEnterForSwitchMode = false;
			bool isNewMutexCreated = false;
			bool isMutexOwned = false;

            Mutex bmExit = null;
			try
			{
				// Same sequence as EnableSmbusSlave0: mutex, chip ID check, enter, select the LDN,
				// then read.
				portIndex = Convert.ToUInt16(this.RegisterPort);
				valuePort = Convert.ToUInt16(this.ValuePort);

				bmExit = new Mutex(true, this.MutexName4MBPnPMode, out isNewMutexCreated);
				try
				{
					isMutexOwned = isNewMutexCreated || bmExit.WaitOne(this.MutexTimeout4MBPnPMode);
				}
				catch (AbandonedMutexException)
				{
					isMutexOwned = true;
				}
				if (!isMutexOwned)
				{
					return bRet;
				}

				// the chip id checking procedure is equivalent of the 
				// piece of code in ITH2RamBaseMBDetector.DetectMB method
				bChipIdValidate = TestCode(portIndex, valuePort, CHIP_ID_REGISTER, "Chip ID");

				if (bChipIdValidate)
				{
					IT87Enter(portIndex);
					bEnterForSwitchMode = true;
				}

				Select(portIndex, valuePort, IT87_ENVIRONMENT_CONTROLLER_CONFIGURATION_REGISTER_LDN);
				cRetrieveData = ReadByte(portIndex, valuePort, IT87_ENVIRONMENT_CONTROLLER_SPECIAL_CONFIGURATION_REGISTER);
				// Checks if the SMbus Slave 0 is enabled.
				// If the bit 1 is 1, the SMBus slave 0 is controlled by EC.
				// If the bit 1 is 0, the SMBus slave 0 is controlled by Internal Embedded Controller.
				bRet = (cRetrieveData & 0x02) == 0x02;
            }
            catch
            {
                bRet = false;
            }
            finally
			{
				if (bEnterForSwitchMode)
				{
					IT87Exit(portIndex, valuePort);
					bEnterForSwitchMode = false;
				}
				if (bmExit != null && isMutexOwned)
				{
					bmExit.ReleaseMutex();
				}
			}

			return bRet;
		}

		#endregion
	}
}
