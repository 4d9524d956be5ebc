/*
 * Reads two extra temperature sensors through an index/data port pair on an IT8791E. The
 * constructor resets every property, then accepts only IT8791E with non-zero ports, reads the
 * firmware versions and both temperatures. It sets Supported, and Count to 2, only when a version
 * and at least one non-zero temperature come back. Read goes to the hardware for both sensors on
 * every call, and IsSensorConnected compares a fresh reading against a per-sensor no-probe value.
 * Temperatures are the 16-bit words at 0x18 and 0x1A, reinterpreted as signed.
 */
using System;
using System.Text;

namespace Norrano.EnvironmentControl.LowPinCount {
    class IT879XSubzero : SuperIO {
        /// <summary>
        /// There are two sensors, so index arguments are meaningful only as 0 or 1.
        /// </summary>
        private const int VAL_MAX_SUBZERO_COUNT = 2;
        private const int VAL_MAX_RANGE_SUBZERO = 200;
        private const int VAL_MIN_RANGE_SUBZERO = -200;
        // it's mean no probe plug in.
        private const int VAL_SUBZERO1_NO_PLUGIN = 65330;
        /// <summary>
        /// These are compared against a reading cast to UInt16. As signed 16-bit values they are
        /// -206 and -208, the form in which Read returns them.
        /// </summary>
        private const int VAL_SUBZERO2_NO_PLUGIN = 65328;
        // 10h-11h for IT879x Firmware Version.
        private const byte OFFSET_IT879X_FW_MAIN_VERSION = 0x10;
        private const byte OFFSET_IT879X_FW_SUB_VERSION = 0x11;
        // offset 12h-16h, IT895x Firmware Version.
        private const byte OFFSET_IT895X_FW_VERSION0 = 0x12;
        private const byte OFFSET_IT895X_FW_VERSION1 = 0x13;
        private const byte OFFSET_IT895X_FW_VERSION2 = 0x14;
        private const byte OFFSET_IT895X_FW_VERSION3 = 0x15;
        private const byte OFFSET_IT895X_FW_VERSION4 = 0x16;
        // IT879x Temperature Sensor #1 Integer.
        private const byte OFFSET_SUBZERO1_MSB = 0x18;
        // IT879x Temperature Sensor #1 Float.
        private const byte OFFSET_SUBZERO1_LSB = 0x19;
        //IT879x Temperature Sensor #2 Integer.
        private const byte OFFSET_SUBZERO2_MSB = 0x1A;
        // IT879x Temperature Sensor #2 Float.
        private const byte OFFSET_SUBZERO2_LSB = 0x1B;
        public IT879XSubzero(ChipModels targetChipset, uint indexPort, uint dataPort) {
            bool isSupport = false;
            uint it879xVersion = 0x0000;
            UInt64 it895xVersion = 0x0000000000000000;
            UInt16 currentIndexPort = 0;
            UInt16 currentDataPort = 0;
            int sensorTemperature1 = 0;
            int sensorTemperature2 = 0;
            // Every property is reset first, so any early return below leaves Supported false and
            // Count 0.
            Chipset = ChipModels.Unknown;
            IndexPort = 0x00;
            DataPort = 0x00;
            Supported = false;
            IT879xFirmwareVersion = 0x00;
            IT895xFirmwareVersion = 0x00;
            Count = 0;
            switch(targetChipset) {
                case ChipModels.IT8791E:
                    isSupport = true;
                    break;
                default:
                    isSupport = false;
                    break;
            }
            if(!isSupport) {
                return;
            }
            if(indexPort == 0x00) {
                return;
            }
            if(dataPort == 0x00) {
                return;
            }
            // Chipset and ports are stored before the firmware check, so they stay set even when
            // Supported ends up false.
            Chipset = targetChipset;
            IndexPort = indexPort;
            DataPort = dataPort;
            // Convert.ToUInt16 throws OverflowException for a port above 65535.
            currentIndexPort = Convert.ToUInt16(indexPort);
            currentDataPort = Convert.ToUInt16(dataPort);
            RetrieveFirmwareVersion(currentIndexPort, currentDataPort, out it879xVersion, out it895xVersion);
            // When both versions are zero, construction ends here with Supported false.
            if((it879xVersion == 0x0000) && (it895xVersion == 0x00000000)) {
                return;
            }
            IT879xFirmwareVersion = it879xVersion;
            IT895xFirmwareVersion = it895xVersion;
            RetrieveCurrentTemperature(currentIndexPort, currentDataPort, out sensorTemperature1, out sensorTemperature2);
            // At least one non-zero reading is needed: readings of 0 and 25 pass, while 0 and 0
            // fail.
            Supported = CheckSensorChipsetExist(sensorTemperature1, sensorTemperature2);
            if(Supported) {
                Count = VAL_MAX_SUBZERO_COUNT;
            }
        }
        public ChipModels Chipset {
            get;
            protected set;
        }
        /// <summary>
        /// Index register port number.
        /// </summary>
        public UInt32 IndexPort {
            get;
            protected set;
        }
        /// <summary>
        /// Data regiser port number.
        /// </summary>
        public UInt32 DataPort {
            get;
            protected set;
        }
        /// <summary>
        /// ITE IT879x SubZero MotherBoard check support Subzero feature.
        /// </summary>
        public bool Supported {
            get;
            protected set;
        }
        /// <summary>
        /// IT879x Firmware version.
        /// </summary>
        public UInt32 IT879xFirmwareVersion {
            get;
            protected set;
        }
        /// <summary>
        /// IT895x Firmware Version.
        /// </summary>
        public UInt64 IT895xFirmwareVersion {
            get;
            protected set;
        }
        /// <summary>
        /// IT879x Support Subzero Temperature Count; It's mean can read Temperature.
        /// </summary>
        public int Count {
            get;
            protected set;
        }
        /// <summary>
        /// IT879x Subzero  Temperature Sensor have any sensor probe plugin?
        /// </summary>
        /// <param name="targetIndex">Sensor index</param>
        /// <returns>if true, mean as plugin.</returns>
        public bool IsSensorConnected(int targetIndex) {
            bool bPlugin = false;
            int subzeroTemperature = 0;
            int temperature1 = 0;
            int temperature2 = 0;
            // Index 2 and above return false. A negative index passes this check but matches no
            // case in CheckTemperatureProbePlugIn, so it also gives false.
            if(targetIndex >= VAL_MAX_SUBZERO_COUNT) {
                return bPlugin;
            }
            if(!Supported) {
                return bPlugin;
            }
            // Both sensors are read from the hardware even though only one value is used.
            Read(out temperature1, out temperature2);
            if(targetIndex == 0) {
                subzeroTemperature = temperature1;
            }
            else {
                subzeroTemperature = temperature2;
            }
            bPlugin = CheckTemperatureProbePlugIn(targetIndex, subzeroTemperature);
            return bPlugin;
        }
        /// <summary>
        /// IT879x Subzero feature: read current temperature value.
        /// </summary>
        /// <param name="targetIndex">The Sensor Index you want to read temperature.</param>
        /// <param name="pTemperature">Return read ok, it's mean Temperature. should be check bool IsSensorConnected(int targetIndex) before reading.</param>
        public void Read(int targetIndex, out int pTemperature) {
            int temperature1 = 0;
            int temperature2 = 0;
            pTemperature = 0;
            if(targetIndex >= VAL_MAX_SUBZERO_COUNT) {
                return;
            }
            Read(out temperature1, out temperature2);
            // Index 0 picks sensor 1, and index 1 picks sensor 2.
            pTemperature = (targetIndex == 0) ? temperature1 : temperature2;
        }
        public void Read(out int pTemperature1, out int pTemperature2) {
            UInt16 currentIndexPort = 0;
            UInt16 currentDataPort = 0;
            pTemperature1 = 0;
            pTemperature2 = 0;
            // An unsupported instance returns 0 for both sensors without touching the ports.
            if(!Supported) {
                return;
            }
            currentIndexPort = Convert.ToUInt16(IndexPort);
            currentDataPort = Convert.ToUInt16(DataPort);
            RetrieveCurrentTemperature(currentIndexPort, currentDataPort, out pTemperature1, out pTemperature2);
        }
        private void RetrieveFirmwareVersion(UInt16 indexPort, UInt16 dataPort, out UInt32 it879xVersion, out UInt64 it895xVersion) {
            UInt16 rvalue = 0;
            byte vValue = 0x00;
            byte[] fwVersion = new byte[8];
            it879xVersion = 0x0000;
            it895xVersion = 0x0000000000000000;
            if(indexPort == 0x00) {
                return;
            }
            if(dataPort == 0x00) {
                return;
            }
            // A zero IT879x version word skips the five IT895x bytes, leaving that version 0.
            rvalue = ReadWord(indexPort, dataPort, OFFSET_IT879X_FW_MAIN_VERSION);
            it879xVersion = rvalue;
            if(it879xVersion == 0x0000) {
                return;
            }
            try {
                // Bytes from 0x12 to 0x16 go into fwVersion[4] down to fwVersion[0]. On a
                // little-endian machine BitConverter then makes 0x12 the most significant byte: 01
                // 02 03 04 05 gives 0x0000000102030405, and the top three bytes are always zero.
                vValue = ReadByte(indexPort, dataPort, OFFSET_IT895X_FW_VERSION0);
                fwVersion[4] = vValue;
                vValue = ReadByte(indexPort, dataPort, OFFSET_IT895X_FW_VERSION1);
                fwVersion[3] = vValue;
                vValue = ReadByte(indexPort, dataPort, OFFSET_IT895X_FW_VERSION2);
                fwVersion[2] = vValue;
                vValue = ReadByte(indexPort, dataPort, OFFSET_IT895X_FW_VERSION3);
                fwVersion[1] = vValue;
                vValue = ReadByte(indexPort, dataPort, OFFSET_IT895X_FW_VERSION4);
                fwVersion[0] = vValue;
                it895xVersion = BitConverter.ToUInt64(fwVersion, 0);
            }
            catch {
                // A read failure zeroes only the IT895x version; the IT879x word already read is
                // kept.
                it895xVersion = 0x0000000000000000;
            }
        }
        /// <summary>
        /// IT879x Subzero Sensor Temperature.
        /// </summary>
        /// <param name="indexPort"></param>
        /// <param name="dataPort"></param>
        /// <param name="pTemperature1"></param>
        /// <param name="pTemperature2"></param>
        private void RetrieveCurrentTemperature(UInt16 indexPort, UInt16 dataPort, out int pTemperature1, out int pTemperature2) {
            UInt16 rvalue = 0;
            pTemperature1 = 0;
            pTemperature2 = 0;
            if(indexPort == 0x00) {
                return;
            }
            if(dataPort == 0x00) {
                return;
            }
            try {
                // GetBytes followed by ToInt16 reinterprets the unsigned word as signed: 0x0019
                // gives 25 and 0xFF38 gives -200.
                rvalue = ReadWord(indexPort, dataPort, OFFSET_SUBZERO1_MSB);
                byte[] temperatureValue1 = BitConverter.GetBytes(rvalue);
                pTemperature1 = BitConverter.ToInt16(temperatureValue1, 0);
                rvalue = ReadWord(indexPort, dataPort, OFFSET_SUBZERO2_MSB);
                byte[] temperatureValue2 = BitConverter.GetBytes(rvalue);
                pTemperature2 = BitConverter.ToInt16(temperatureValue2, 0);
            }
            catch {
                // A failure zeroes both readings, which CheckSensorChipsetExist treats as no
                // sensor chip.
                pTemperature1 = 0;
                pTemperature2 = 0;
            }
        }
        /// <summary>
        /// IT879x Subzero check sensor chipset exist or not.
        /// </summary>
        /// <param name="temperature1">Temperature value for sensor 1</param>
        /// <param name="temperature2">Temperature value for sensor 2</param>
        /// <returns>if true, chipset exist and subzero support. if false, not support.</returns>
        private bool CheckSensorChipsetExist(int temperature1, int temperature2) {
            bool bExist = true;
            // Only two zero readings count as absent; a single zero still passes.
            if((temperature1 == 0) && (temperature2 == 0)) {
                bExist = false;
            }
            return bExist;
        }
        private bool CheckTemperatureProbePlugIn(int targetIndex, int targetTemperature) {
            bool bPlugin = false;
            if(targetIndex >= VAL_MAX_SUBZERO_COUNT) {
                return bPlugin;
            }
            // The signed reading is cast back to UInt16 before the comparison. For example, -206
            // becomes 65330, the no-probe value for sensor 0, so sensor 0 reports unplugged.
            switch(targetIndex) {
                case 0:
                    bPlugin = ((UInt16)targetTemperature != VAL_SUBZERO1_NO_PLUGIN);
                    break;
                case 1:
                    bPlugin = ((UInt16)targetTemperature != VAL_SUBZERO2_NO_PLUGIN);
                    break;
            }
            return bPlugin;
        }
    }
}
