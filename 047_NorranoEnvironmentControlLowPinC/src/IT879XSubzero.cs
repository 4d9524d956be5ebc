using System;
using System.Text;

namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
    /// <summary>
    /// Two extreme-cooling probe readings and the firmware versions, for IT8791E only. Count is 2
    /// only when the probes are detected.
    /// </summary>
    public class IT879XSubzero : SuperIO
    {
        private const int VAL_MAX_SUBZERO_COUNT = 2;
        private const int VAL_MAX_RANGE_SUBZERO = 200;
        private const int VAL_MIN_RANGE_SUBZERO = -200;
        private const int VAL_SUBZERO1_NO_PLUGIN = 0xFF32;
        private const int VAL_SUBZERO2_NO_PLUGIN = 0xFF30;

        // Offset of IT879x Base Management Firmware Version.
        private const byte OFFSET_IT879X_FW_MAIN_VERSION = 0x10;

        // Offset of IT879x Base Management Firmware Version.
        private const byte OFFSET_IT879X_FW_SUB_VERSION = 0x11;

        // Offset of IT895x Base Management FW Version 0
        private const byte OFFSET_IT895X_FW_VERSION0 = 0x12;

        // Offset of IT895x Base Management FW Version 1
        private const byte OFFSET_IT895X_FW_VERSION1 = 0x13;

        // Offset of IT895x Base Management FW Version 2
        private const byte OFFSET_IT895X_FW_VERSION2 = 0x14;

        // Offset of IT895x Base Management FW Version 3
        private const byte OFFSET_IT895X_FW_VERSION3 = 0x15;

        // Offset of IT895x Base Management FW Version 4
        private const byte OFFSET_IT895X_FW_VERSION4 = 0x16;

        // Offset of Subzero1 Extended Temperature MSB.
        private const byte OFFSET_SUBZERO1_MSB = 0x18;

        // Offset of Subzero1 Extended Temperature LSB.
        private const byte OFFSET_SUBZERO1_LSB = 0x19;

        // Offset of Subzero2 Extended Temperature MSB.
        private const byte OFFSET_SUBZERO2_MSB = 0x1A;

        // Offset of Subzero2 Extended Temperature LSB.
        private const byte OFFSET_SUBZERO2_LSB = 0x1B;

        /// <summary>
        /// If any check fails, the object stays unsupported with zeros. A zero firmware version on
        /// both chips also leaves it unsupported.
        /// </summary>
        public IT879XSubzero(ChipModels targetChipset, UInt32 indexPort, UInt32 dataPort)
        {
            bool bChipIc = false;
            UInt32 it879xVersion = 0;
            UInt64 it895xVersion = 0;

            UInt16 index = 0;
            UInt16 data = 0;
            Int32 subzero1Temp = 0;
            Int32 subzero2Temp = 0;

            this.Chipset = ChipModels.Unknown;
            this.IndexPort = 0;
            this.DataPort = 0;
            this.Supported = false;
            this.IT879xFirmwareVersion = 0;
            this.IT895xFirmwareVersion = 0;
            this.Count = 0;

            switch(targetChipset)
            {
                case ChipModels.IT8791E:
                    bChipIc = true;
                    break;

                default:
                    bChipIc = false;
                    break;
            }

            if (bChipIc == false)
                return;

            if (indexPort == 0)
                return;

            if (dataPort == 0)
                return;

            this.Chipset = targetChipset;
            this.IndexPort = indexPort;
            this.DataPort = dataPort;

            index = Convert.ToUInt16(indexPort);
            data = Convert.ToUInt16(dataPort);

            this.RetrieveFirmwareVersion(index, data, out it879xVersion, out it895xVersion);

            if (it879xVersion == 0 && it895xVersion == 0)
                return;

            this.IT879xFirmwareVersion = it879xVersion;
            this.IT895xFirmwareVersion = it895xVersion;

            this.RetrieveCurrentTemperature(index, data, out subzero1Temp, out subzero2Temp);
            // The chip counts as present unless both readings are exactly 0.
            this.Supported = this.CheckSensorChipsetExist(subzero1Temp, subzero2Temp);
            if(this.Supported)
            {
                this.Count = IT879XSubzero.VAL_MAX_SUBZERO_COUNT;
            }
        }

        /// <summary>
        /// Chipset.
        /// </summary>
        public ChipModels Chipset { get; protected set; }

        /// <summary>
        /// Contains the LPC I/O port address low byte.
        /// </summary>
        public UInt32 IndexPort { get; protected set; }

        /// <summary>
        /// Contains the LPC I/O port address high byte.
        /// </summary>
        public UInt32 DataPort { get; protected set; }

        /// <summary>
        /// Supports subzero sensor or not. This is subzero sensor chip.
        /// </summary>
        public bool Supported { get; protected set; }

        /// <summary>
        /// IT879x base management version BCD code.
        /// </summary>
        public UInt32 IT879xFirmwareVersion { get; protected set; }

        /// <summary>
        /// IT895x base management version BCD code.
        /// </summary>
        public UInt64 IT895xFirmwareVersion { get; protected set; }

        /// <summary>
        /// Subzero module count.
        /// </summary>
        public Int32 Count { get; protected set; }

        /// <summary>
        /// Target Subzero [0-1] is plugged into motherboard or not.
        /// </summary>
        /// <param name="targetIndex">Target subzero index for [0-1].</param>
        /// <returns>True> Plug in. False> No plug in.</returns>
        public bool IsSensorConnected(Int32 targetIndex)
        {
            bool bRetVal = false;

            Int32 pTemperature = 0;
            Int32 pTemperature1 = 0;
            Int32 pTemperature2 = 0;

            // A negative index is not rejected here. It falls to the second probe.
            if (targetIndex >= IT879XSubzero.VAL_MAX_SUBZERO_COUNT)
                return bRetVal;

            if (this.Supported == false)
                return bRetVal;

            this.Read(out pTemperature1, out pTemperature2);

            if (targetIndex == 0)
            {
                pTemperature = pTemperature1;
            }
            else
            {
                pTemperature = pTemperature2;
            }

            bRetVal = CheckTemperatureProbePlugIn(targetIndex, pTemperature);

            return bRetVal;
        }

        /// <summary>
        /// Target Subzero [0-1] temperature value.
        /// </summary>
        /// <param name="targetIndex">Target subzero index for [0-1].</param>
        /// <param name="pTemperature">Returns the target Subzero temperature value.</param>
        public void Read(Int32 targetIndex, out Int32 pTemperature)
        {
            Int32 pTemperature1 = 0;
            Int32 pTemperature2 = 0;

            pTemperature = 0;

            if (targetIndex >= IT879XSubzero.VAL_MAX_SUBZERO_COUNT)
                return;

            this.Read(out pTemperature1, out pTemperature2);

            pTemperature = (targetIndex == 0) ? pTemperature1 : pTemperature2;
        }

        /// <summary>
        /// Subzero1 and Subzero2 temperatures.
        /// </summary>
        /// <param name="pTemperature1">Subzero1 temperature in returned.</param>
        /// <param name="pTemperature2">Subzero2 temperature in returned.</param>
        public void Read(out Int32 pTemperature1, out Int32 pTemperature2)
        {
            UInt16 index = 0;
            UInt16 data = 0;

            pTemperature1 = 0;
            pTemperature2 = 0;

            if (this.Supported == false)
                return;

            index = Convert.ToUInt16(this.IndexPort);
            data = Convert.ToUInt16(this.DataPort);

            this.RetrieveCurrentTemperature(index, data, out pTemperature1, out pTemperature2);
        }

        /// <summary>
        /// Retrieve IT879x & IT895x firmware versions.
        /// </summary>
        /// <param name="indexPort">ITE I/O port.</param>
        /// <param name="dataPort">ITE I/O port.</param>
        /// <param name="it879xVersion">Return the IT879x BMC firmware version.</param>
        /// <param name="it895xVersion">Return the IT895x BMC firmware version.</param>
        private void RetrieveFirmwareVersion(UInt16 indexPort, UInt16 dataPort, out uint it879xVersion, out ulong it895xVersion)
        {
            UInt16 retVal16 = 0;
            byte retVal8 = 0;
            byte[] buffer = new byte[8];

            it879xVersion = 0;
            it895xVersion = 0;

            if (indexPort == 0)
                return;

            if (dataPort == 0)
                return;

            // IT879x Firmware Version.
            retVal16 = this.ReadWord(indexPort, dataPort, OFFSET_IT879X_FW_MAIN_VERSION);
            // A zero word here skips the IT895x read entirely.
            it879xVersion = retVal16;

            if (it879xVersion == 0)
                return;

            // IT895x Firmware Version.
            try
            {
                retVal8 = this.ReadByte(indexPort, dataPort, OFFSET_IT895X_FW_VERSION0);
                // Bytes from 0x12 to 0x16 are stored in reverse into buffer[4..0], so 0x12 becomes
                // the most significant of the five. Bytes 5 to 7 stay 0.
                buffer[4] = retVal8;

                retVal8 = this.ReadByte(indexPort, dataPort, OFFSET_IT895X_FW_VERSION1);
                buffer[3] = retVal8;

                retVal8 = this.ReadByte(indexPort, dataPort, OFFSET_IT895X_FW_VERSION2);
                buffer[2] = retVal8;

                retVal8 = this.ReadByte(indexPort, dataPort, OFFSET_IT895X_FW_VERSION3);
                buffer[1] = retVal8;

                retVal8 = this.ReadByte(indexPort, dataPort, OFFSET_IT895X_FW_VERSION4);
                buffer[0] = retVal8;

                it895xVersion = BitConverter.ToUInt64(buffer, 0);
            }
            catch
            {
                it895xVersion = 0;
            }
        }

        /// <summary>
        /// Retrieve current temperatures.
        /// </summary>
        /// <param name="indexPort">ITE I/O port.</param>
        /// <param name="dataPort">ITE I/O port.</param>
        /// <param name="pTemperature1">Returns the Subzero1 temperature.</param>
        /// <param name="pTemperature2">Returns the Subzero2 temperature.</param>
        private void RetrieveCurrentTemperature(UInt16 indexPort, UInt16 dataPort, out int pTemperature1, out int pTemperature2)
        {
            pTemperature1 = 0;
            pTemperature2 = 0;

            if (indexPort == 0)
                return;

            if (dataPort == 0)
                return;

            try
            {
                // Subzero1 Temperature.
                byte[] buffer1 = BitConverter.GetBytes(this.ReadWord(indexPort, dataPort, OFFSET_SUBZERO1_MSB));
                // Reading from the MSB offset, the word's bytes are reinterpreted as a signed
                // 16-bit value. Example: 0xFFCE becomes -50.
                pTemperature1 = BitConverter.ToInt16(buffer1, 0);

                // Subzero2 Temperature.
                byte[] buffer2 = BitConverter.GetBytes(this.ReadWord(indexPort, dataPort, OFFSET_SUBZERO2_MSB));
                pTemperature2 = BitConverter.ToInt16(buffer2, 0);
            }
            catch
            {
                pTemperature1 = 0;
                pTemperature2 = 0;
            }
        }

        /// <summary>
        /// Check Subzero sensor chip is exist or not!.
        /// </summary>
        /// <param name="temperature1">Subzero1 temperature value.</param>
        /// <param name="temperature2">Subzero2 temperature value.</param>
        /// <returns>True> Exist. False> Not Exist.</returns>
        private bool CheckSensorChipsetExist(Int32 temperature1, Int32 temperature2)
        {
            bool bRetVal = true;

            if (temperature1 == 0 && temperature2 == 0)
                bRetVal = false;

            return bRetVal;
        }

        /// <summary>
        /// Check Subzero temperature probe is plugin or not!.
        /// </summary>
        /// <param name="targetIndex">Target Index [0-1].</param>
        /// <param name="targetTemperature">Target Temperature value.</param>
        /// <returns>True> Plugin. False> No Plugin.</returns>
        private bool CheckTemperatureProbePlugIn(Int32 targetIndex, Int32 targetTemperature)
        {
            // Returns true unless the reading equals the no-plugin value. Each probe is compared
            // with its own no-plugin value.
            bool bRetVal = false;

            if (targetIndex >= IT879XSubzero.VAL_MAX_SUBZERO_COUNT)
                return bRetVal;

            switch (targetIndex)
            {
                // Subzero1 temperature probe.
                case 0:
                    bRetVal = ((targetTemperature & 0xFFFF) == IT879XSubzero.VAL_SUBZERO1_NO_PLUGIN) ? false : true;
                    break;

                // Subzero2 temperature probe.
                case 1:
                    bRetVal = ((targetTemperature & 0xFFFF) == IT879XSubzero.VAL_SUBZERO2_NO_PLUGIN) ? false : true;
                    break;

                default:
                    bRetVal = false;
                    break;
            }

            return bRetVal;
        }
    }
}
