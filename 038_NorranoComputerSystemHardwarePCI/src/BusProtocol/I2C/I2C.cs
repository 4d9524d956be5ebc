/*
 * Models I2C controller registers as 32-bit values and finds I2C controllers among Plug and Play
 * devices. Each register class keeps a raw value and decodes its bit fields into properties
 * whenever that value is set. I2CControl also writes property changes back into its raw value.
 * I2CSeeker reads the CPU vendor once when constructed. It asks the shared I2CPnPDeviceFinder for
 * the device summary at a controller location, then passes the location, the PCI address and the
 * settings to the Intel or AMD controller factory. The finder queries devices while its cache is
 * empty, caches the translated summaries, and hands out clones of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C.Amd;
using Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C.Intel;
using Norrano.ComputerSystemHardware.PCI.WMI;
using Norrano.Processor;

namespace Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C {
    /// <summary>
    /// Keeps a raw control register value and six decoded fields in step. Setting RawValue
    /// re-decodes every field, and setting a field sets or clears its bits in the raw value.
    /// </summary>
    public class I2CControl {
        /// <summary>
        /// Zero is both the default raw value and the value RefreshVariables returns early on,
        /// leaving every field at its default.
        /// </summary>
        const uint VAL_R_I2C_CTRL = 0x00000000;
        const uint VAL_I2C_TX_EMPTY_CTRL = 0x00000100;
        const uint VAL_I2C_SLAVE_DIS = 0x00000040;
        const uint VAL_I2C_RESTART_EN = 0x00000020;
        const uint VAL_I2C_10BIT_ADDR = 0x00000010;
        /// <summary>
        /// Mask for the speed field. RefreshVariables shifts the masked bits right by one, so a
        /// masked value of 0x4 decodes to speed value 2, and the Speed setter shifts left by one to
        /// write it back.
        /// </summary>
        const uint VAL_I2C_SPEED = 0x00000006;
        const uint VAL_I2C_MASTER = 0x00000001;

        /// <summary>
        /// Holds the register bits; the m_ fields below mirror them and are rebuilt from this value
        /// by RefreshVariables.
        /// </summary>
        private uint m_rawValue;
        private bool m_txEmptyControl;
        private bool m_icSlaveDisable;
        private bool m_restartEnable;
        private I2CBitAddressingModes m_bitAdressing7or10;
        private I2CBusSpeed m_speed;
        private bool m_masterMode;

        public I2CControl() : this(VAL_R_I2C_CTRL) {
        }

        /// <summary>
        /// Fields are reset and then decoded from newValue32. new I2CControl(0x163) starts with
        /// TX-empty control, slave disable and restart enabled, 7-bit addressing, speed value 1 and
        /// master mode on.
        /// </summary>
        public I2CControl(uint newValue32) {
            m_rawValue = newValue32;
            m_txEmptyControl = false;
            m_icSlaveDisable = false;
            m_restartEnable = false;
            m_bitAdressing7or10 = I2CBitAddressingModes.TransferIn7bit;
            m_speed = I2CBusSpeed.StandardMode;
            m_masterMode = false;
            RefreshVariables(newValue32);
        }

        /// <summary>
        /// Setting this replaces every bit at once and re-decodes all six fields from it.
        /// </summary>
        public uint RawValue {
            get {
                return m_rawValue;
            }
            set {
                m_rawValue = value;
                RefreshVariables(m_rawValue);
            }
        }

        /// <summary>
        /// Sets bit 8 (0x100) when true and clears it with the complemented mask when false; all
        /// other bits are left as they are.
        /// </summary>
        public bool TXEmptyControl {
            get {
                return m_txEmptyControl;
            }
            set {
                uint raw = VAL_I2C_TX_EMPTY_CTRL;
                uint mask = 0;

                // The bit is touched only when the flag changes. Because the flag mirrors bit 8 of
                // the raw value, an unchanged flag means the bit already matches.
                if (m_txEmptyControl != value) {
                    m_txEmptyControl = value;
                    if (m_txEmptyControl) {
                        m_rawValue = (m_rawValue | raw);
                    } else {
                        mask = ~(VAL_I2C_TX_EMPTY_CTRL);
                        m_rawValue = (m_rawValue & mask);
                    }
                }
            }
        }

        /// <summary>
        /// Same set-or-clear pattern, for bit 6 (0x40).
        /// </summary>
        public bool ICSlaveDisable {
            get {
                return m_icSlaveDisable;
            }
            set {
                uint raw = VAL_I2C_SLAVE_DIS;
                uint mask = 0;

                if (m_icSlaveDisable != value) {
                    m_icSlaveDisable = value;
                    if (m_icSlaveDisable) {
                        m_rawValue = (m_rawValue | raw);
                    } else {
                        mask = ~(VAL_I2C_SLAVE_DIS);
                        m_rawValue = (m_rawValue & mask);
                    }
                }
            }
        }

        /// <summary>
        /// Same set-or-clear pattern, for bit 5 (0x20).
        /// </summary>
        public bool RestartEnable {
            get {
                return m_restartEnable;
            }
            set {
                uint raw = VAL_I2C_RESTART_EN;
                uint mask = 0;

                if (m_restartEnable != value) {
                    m_restartEnable = value;
                    if (m_restartEnable) {
                        m_rawValue = (m_rawValue | raw);
                    } else {
                        mask = ~(VAL_I2C_RESTART_EN);
                        m_rawValue = (m_rawValue & mask);
                    }
                }
            }
        }

        /// <summary>
        /// Bit 4 (0x10) is set only for TransferIn10bit; any other mode clears it.
        /// </summary>
        public I2CBitAddressingModes BitAdressing7or10 {
            get {
                return m_bitAdressing7or10;
            }
            set {
                uint raw = VAL_I2C_10BIT_ADDR;
                uint mask = 0;

                if (m_bitAdressing7or10 != value) {
                    m_bitAdressing7or10 = value;
                    if (m_bitAdressing7or10 == I2CBitAddressingModes.TransferIn10bit) {
                        m_rawValue = (m_rawValue | raw);
                    } else {
                        mask = ~(VAL_I2C_10BIT_ADDR);
                        m_rawValue = (m_rawValue & mask);
                    }
                }
            }
        }

        public I2CBusSpeed Speed {
            get {
                return m_speed;
            }
            set {
                // Speed occupies bits 1..2.
                uint speedMask = VAL_I2C_SPEED;
                uint raw = 0;
                uint mask = 0;

                // Old speed bits are cleared before the new value is ORed in. Switching from speed
                // value 3 (bits 0x6) to speed value 1 therefore yields 0x2, not 0x6.
                if (m_speed != value) {
                    m_speed = value;
                    mask = ~speedMask;
                    m_rawValue = (m_rawValue & mask);
                    switch(m_speed) {
                    case I2CBusSpeed.StandardMode:
                    case I2CBusSpeed.FastMode:
                    case I2CBusSpeed.HighSpeedMode:
                        raw = (uint)(m_speed);
                        m_rawValue = (m_rawValue | (raw << 1));
                        break;
                    // For any other enum value, bits 1..2 stay cleared while m_speed still takes
                    // the new value.
                    default:
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Same set-or-clear pattern, for bit 0 (0x1).
        /// </summary>
        public bool MasterMode {
            get {
                return m_masterMode;
            }
            set {
                uint raw = VAL_I2C_MASTER;
                uint mask = 0;

                if (m_masterMode != value) {
                    m_masterMode = value;
                    if (m_masterMode) {
                        m_rawValue = (m_rawValue | raw);
                    } else {
                        mask = ~(VAL_I2C_MASTER);
                        m_rawValue = (m_rawValue & mask);
                    }
                }
            }
        }

        /// <summary>
        /// Every field is reset to its default before decoding, so bits that are clear in the new
        /// value also clear the matching fields.
        /// </summary>
        private void RefreshVariables(uint newValue32) {
            uint tmpSpeed = 0;

            m_txEmptyControl = false;
            m_icSlaveDisable = false;
            m_restartEnable = false;
            m_bitAdressing7or10 = I2CBitAddressingModes.TransferIn7bit;
            m_speed = I2CBusSpeed.StandardMode;
            m_masterMode = false;

            if (newValue32 == VAL_R_I2C_CTRL) {
                return;
            }

            m_txEmptyControl = ((newValue32 & VAL_I2C_TX_EMPTY_CTRL) != 0);
            m_icSlaveDisable = ((newValue32 & VAL_I2C_SLAVE_DIS) != 0);
            m_restartEnable = ((newValue32 & VAL_I2C_RESTART_EN) != 0);
            if ((newValue32 & VAL_I2C_10BIT_ADDR) != 0) {
                m_bitAdressing7or10 = I2CBitAddressingModes.TransferIn10bit;
            } else {
                m_bitAdressing7or10 = I2CBitAddressingModes.TransferIn7bit;
            }

            tmpSpeed = (newValue32 & VAL_I2C_SPEED);
            // A zero speed field leaves the speed at StandardMode rather than casting 0 to
            // I2CBusSpeed.
            if (tmpSpeed > VAL_R_I2C_CTRL) {
                m_speed = (I2CBusSpeed)(tmpSpeed >> 1);
            }

            m_masterMode = ((newValue32 & VAL_I2C_MASTER) != 0);
        }

    }

    /// <summary>
    /// Holds the bus speed and addressing mode that a controller is created with; the defaults are
    /// StandardMode and 7-bit addressing.
    /// </summary>
    public class I2CControlSettings : IEquatable<I2CControlSettings>, ICloneable {
        public I2CControlSettings() {
            this.BusSpeed = I2CBusSpeed.StandardMode;
            this.AddressingMode = I2CBitAddressingModes.TransferIn7bit;
        }

        public I2CBusSpeed BusSpeed {
            get;
            set;
        }

        public I2CBitAddressingModes AddressingMode {
            get;
            set;
        }

        /// <summary>
        /// Both members are enums, so copying them gives a fully independent object.
        /// </summary>
        public virtual object Clone() {
            I2CControlSettings newObject = new I2CControlSettings() {
                BusSpeed = this.BusSpeed,
                AddressingMode = this.AddressingMode
            };

            return newObject;
        }

        /// <summary>
        /// Two settings are equal only when both the bus speed and the addressing mode match; the
        /// early returns stop at the first difference.
        /// </summary>
        public bool Equals(I2CControlSettings other) {
            bool result = false;

            if (this.BusSpeed != other.BusSpeed) {
                return result;
            }

            if (this.AddressingMode != other.AddressingMode) {
                return result;
            }

            result = true;

            return result;
        }

    }

    /// <summary>
    /// Finds I2C controllers among Plug and Play devices, turns each into an I2CPnPDeviceSummary
    /// tagged with a controller location, and caches the result.
    /// </summary>
    public class I2CPnPDeviceFinder : PnPDeviceFinder {
        /// <summary>
        /// Shared instance, created on first access to Instance. I2CSeeker reads through it, so
        /// every seeker shares the cache in m_buffer.
        /// </summary>
        private static I2CPnPDeviceFinder m_instance;
        /// <summary>
        /// Cache of translated summaries. ReadInfo fills it while it is empty, and callers only
        /// ever receive clones, so they cannot change it.
        /// </summary>
        private List<I2CPnPDeviceSummary> m_buffer;

        public I2CPnPDeviceFinder() : base() {
            m_buffer = new List<I2CPnPDeviceSummary>();
        }

        public static I2CPnPDeviceFinder Instance {
            get {
                return m_instance ?? (m_instance = new I2CPnPDeviceFinder());
            }
        }

        /// <summary>
        /// Returns a clone of the first cached summary whose Location equals sourceLocation.
        /// Returns null when no device was found or none has that location.
        /// </summary>
        public void Read(I2CControllerLocation sourceLocation, out I2CPnPDeviceSummary destinationInfo) {
            List<I2CPnPDeviceSummary> tInfos = new List<I2CPnPDeviceSummary>();
            int findID = 0;

            destinationInfo = null;

            this.Read(ref tInfos);
            if (tInfos.Count == 0) {
                return;
            }

            findID = this.IndexOf(tInfos, sourceLocation);
            if (findID < 0) {
                return;
            }

            destinationInfo = (I2CPnPDeviceSummary)tInfos[findID].Clone();
        }

        /// <summary>
        /// A null list is ignored; otherwise its old contents are replaced by clones of the cache.
        /// </summary>
        public void Read(ref List<I2CPnPDeviceSummary> destinationInfos) {
            string classGuid = string.Empty;
            string keyword = string.Empty;

            if (destinationInfos == null) {
                return;
            }

            if (destinationInfos.Count > 0) {
                destinationInfos.Clear();
            }

            // The device query runs only while the cache is empty, so a machine with no matching
            // devices is queried again on every call.
            if (m_buffer.Count == 0) {
                //{4d36e97d-e325-11ce-bfc1-08002be10318}
                classGuid = "{4d36e97d-e325-11ce-bfc1-08002be10318}";
                keyword = "I2C";

                this.ReadInfo(classGuid, keyword, ref m_buffer);
            }

            //return ref obj
            foreach(I2CPnPDeviceSummary summary in m_buffer) {
                // Each summary is cloned, so edits to the returned entries do not reach m_buffer.
                I2CPnPDeviceSummary info = (I2CPnPDeviceSummary)summary.Clone();
                destinationInfos.Add(info);
            }
        }

        /// <summary>
        /// Builds summaries from the devices that Find returns for the class GUID and keyword.
        /// Entries whose caption contains LPSS are dropped unless every entry contains it. Each
        /// remaining entry gets a location, and its entity and driver info are cloned in.
        /// </summary>
        private void ReadInfo(string sourceClassGuid, string sourceKeyword, ref List<I2CPnPDeviceSummary> destinationInfos) {
            string classGuid = string.Empty;
            string keyword = string.Empty;
            List<PnPDeviceSummary> bufInfos = null;
            List<PnPDeviceSummary> cloneInfos = null;
            int count = 0;

            I2CControllerLocation index = I2CControllerLocation.I2C0;
            string captionExcludeKeyword = "LPSS";

            if (destinationInfos == null) {
                return;
            }

            if (destinationInfos.Count > 0) {
                destinationInfos.Clear();
            }

            classGuid = sourceClassGuid;
            keyword = sourceKeyword;

            bufInfos = new List<PnPDeviceSummary>();
            this.Find(classGuid, keyword, ref bufInfos);
            if (bufInfos.Count == 0) {
                return;
            }

            // Example: captions "A" and "B LPSS" keep only "A". Captions "X LPSS" and "Y LPSS" are
            // both kept, because removing them would leave nothing.
            if (CheckAnyEntityCaptionKeyword(bufInfos, captionExcludeKeyword) == true) {
                cloneInfos = new List<PnPDeviceSummary>();
                this.CloneWithoutEntityCaptionKeyword(bufInfos, captionExcludeKeyword, ref cloneInfos);
            } else {
                cloneInfos = bufInfos;
            }

            //Translate Device Info
            count = cloneInfos.Count;
            for(int i = 0; i < count; i++) {
                I2CPnPDeviceSummary destinationInfo = new I2CPnPDeviceSummary();

                // A non-ACPI device takes its position i in the filtered list as its location. The
                // third entry gets location value 2 even when earlier entries are ACPI devices.
                if (CheckACPIDevice(cloneInfos[i].Entity) == false) {
                    index = (I2CControllerLocation)i;
                } else {
                    //ACPI\GBT0015\7&2DC2AF7C&0,ACPI\GBT1116\0&1F0FC942&1 Both I2c0
                    index = I2CControllerLocation.I2C0;
                    // An ACPI device whose DeviceID yields no location is left out of the result.
                    if (TryParseLocation(cloneInfos[i].Entity, out index) == false) {
                        continue;
                    }
                }

                destinationInfo.Location = index;
                destinationInfo.Entity = (PnPEntityInfo)cloneInfos[i].Entity.Clone();
                destinationInfo.SignedDriver = (PnPSignedDriverInfo)cloneInfos[i].SignedDriver.Clone();

                destinationInfos.Add(destinationInfo);
            }
        }

        /// <summary>
        /// Linear search that returns the index of the first match, or -1 when no entry has
        /// targetLocation.
        /// </summary>
        private int IndexOf(List<I2CPnPDeviceSummary> sourceInfos, I2CControllerLocation targetLocation) {
            int index = -1;

            for(int i = 0; i < sourceInfos.Count; i++) {
                if (sourceInfos[i].Location == targetLocation) {
                    index = i;
                    break;
                }
            }

            return index;
        }

        /// <summary>
        /// Returns true when at least one caption does not contain the keyword, compared
        /// case-insensitively. Null or empty lists and blank keywords give false.
        /// </summary>
        private bool CheckAnyEntityCaptionKeyword(List<PnPDeviceSummary> sourceInfos, string captionKeyword) {
            bool result = false;

            if ((sourceInfos == null) || (sourceInfos.Count == 0)) {
                return result;
            }

            if (string.IsNullOrEmpty(captionKeyword) || string.IsNullOrWhiteSpace(captionKeyword)) {
                return result;
            }

            foreach(PnPDeviceSummary info in sourceInfos) {
                if (info.Entity.Caption.IndexOf(captionKeyword, StringComparison.InvariantCultureIgnoreCase) < 0) {
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Adds references (not copies) to the entries whose caption lacks the keyword, or to all
        /// entries when the keyword is blank. A null destination is ignored, and an existing one is
        /// cleared first.
        /// </summary>
        private void CloneWithoutEntityCaptionKeyword(List<PnPDeviceSummary> sourceInfos, string captionKeyword, ref List<PnPDeviceSummary> destinationInfos) {
            bool isAllClone = false;

            if (destinationInfos == null) {
                return;
            }

            if (destinationInfos.Count > 0) {
                destinationInfos.Clear();
            }

            if ((sourceInfos == null) || (sourceInfos.Count == 0)) {
                return;
            }

            if (string.IsNullOrEmpty(captionKeyword) || string.IsNullOrWhiteSpace(captionKeyword)) {
                isAllClone = true;
            }

            foreach(PnPDeviceSummary info in sourceInfos) {
                if (isAllClone) {
                    destinationInfos.Add(info);
                } else if(info.Entity.Caption.IndexOf(captionKeyword, StringComparison.InvariantCultureIgnoreCase) < 0) {
                    destinationInfos.Add(info);
                }
            }
        }

        /// <summary>
        /// True only when DeviceID begins with "ACPI" in any letter case; a null entity or a blank
        /// ID counts as non-ACPI.
        /// </summary>
        private bool CheckACPIDevice(PnPEntityInfo targetPnPEntityInfo) {
            bool result = false;

            if (targetPnPEntityInfo == null) {
                return result;
            }

            if (string.IsNullOrEmpty(targetPnPEntityInfo.DeviceID) || string.IsNullOrWhiteSpace(targetPnPEntityInfo.DeviceID)) {
                return result;
            }

            //ACPI\GBT0015\7&2DC2AF7C&0
            result = (targetPnPEntityInfo.DeviceID.IndexOf("ACPI", StringComparison.InvariantCultureIgnoreCase) == 0);

            return result;
        }

        /// <summary>
        /// Takes the last backslash-separated token of the DeviceID as a decimal number and casts
        /// it to a location; a DeviceID ending in "\2" gives location 2, one whose last token holds
        /// '&amp;' (a generated instance ID, as in the comments below) gives I2C0.
        /// </summary>
        private bool TryParseLocation(PnPEntityInfo sourcePnPEntityInfo, out I2CControllerLocation destinationLocation) {
            bool result = false;
            string[] deviceIDToken = null;
            int lastTokenID = 0;

            destinationLocation = I2CControllerLocation.I2C0;

            if (sourcePnPEntityInfo == null) {
                return result;
            }

            if (string.IsNullOrEmpty(sourcePnPEntityInfo.DeviceID) || string.IsNullOrWhiteSpace(sourcePnPEntityInfo.DeviceID)) {
                return result;
            }

            //ACPI\GBT0015\7&2DC2AF7C&0,ACPI\GBT1116\0&1F0FC942&0 Both
            //ACPI\GBT0015\7&3e986257&0&0000 I2C 0
            deviceIDToken = sourcePnPEntityInfo.DeviceID.Split(new char[] { '\\' });
            if (deviceIDToken.Count() == 0) {
                return result;
            }

            //Check index of Location 
            lastTokenID = (deviceIDToken.Count() - 1);
            int id;
            if (deviceIDToken[lastTokenID].IndexOf('&') >= 0) {
                return true;
            }
            // Any other last token that is not a plain integer leaves the location at I2C0 and
            // returns false.
            if (!int.TryParse(deviceIDToken[lastTokenID], out id)) {
                return result;
            }

            // The parsed number is cast without a range check, so a last token of "7" gives
            // location value 7 whether or not the enum names it.
            destinationLocation = (I2CControllerLocation)id;
            result = true;

            return result;
        }


    }

    /// <summary>
    /// Pairs a PnP device summary with the controller location that ReadInfo assigned to it.
    /// </summary>
    public class I2CPnPDeviceSummary : PnPDeviceSummary {
        public I2CControllerLocation Location { get; set; }

        /// <summary>
        /// Deep copy: Entity and SignedDriver are cloned through their own Clone methods, so both
        /// must be non-null.
        /// </summary>
        public override object Clone() {
            I2CPnPDeviceSummary newObject = new I2CPnPDeviceSummary() {
                Location = this.Location,
                Entity = (PnPEntityInfo)this.Entity.Clone(),
                SignedDriver = (PnPSignedDriverInfo)this.SignedDriver.Clone()
            };

            return newObject;
        }
    }

    /// <summary>
    /// Decodes a power-management register value into read-only flags and a power state; setting
    /// RawValue re-decodes them.
    /// </summary>
    public class I2CPowerManagementControlAndStatus {
        const uint VAL_R_I2C_PMCSR = 0x00000000;
        const uint VAL_I2C_PME_STS = 0x00008000;
        const uint VAL_I2C_PME_EN = 0x00000100;
        const uint VAL_I2C_NO_SFT_RESET = 0x00000008;
        const uint VAL_I2C_POWERSTATE = 0x00000003;

        private uint m_rawValue;

        public I2CPowerManagementControlAndStatus() : this(VAL_R_I2C_PMCSR) {
        }

        public I2CPowerManagementControlAndStatus(uint newValue32) {
            m_rawValue = newValue32;
            RefreshVariables(newValue32);
        }

        public uint RawValue {
            get {
                return m_rawValue;
            }
            set {
                m_rawValue = value;
                RefreshVariables(m_rawValue);
            }
        }

        public bool PMEStatus {
            get;
            private set;
        }

        public bool PMEEnable {
            get;
            private set;
        }

        public bool NoSoftReset {
            get;
            private set;
        }

        public I2CPowerState PowerState {
            get;
            private set;
        }

        /// <summary>
        /// Example: 0x8103 gives PMEStatus and PMEEnable true, NoSoftReset false and power state
        /// value 3. A zero value returns early with the same defaults that decoding would give.
        /// </summary>
        private void RefreshVariables(uint newValue32) {
            PMEStatus = false;
            PMEEnable = false;
            NoSoftReset = false;
            PowerState = I2CPowerState.D0;

            if (newValue32 == VAL_R_I2C_PMCSR) {
                return;
            }

            PMEStatus = ((newValue32 & VAL_I2C_PME_STS) != 0);
            PMEEnable = ((newValue32 & VAL_I2C_PME_EN) != 0);
            NoSoftReset = ((newValue32 & VAL_I2C_NO_SFT_RESET) != 0);
            // The low two bits are cast straight to I2CPowerState, so values 0 to 3 are possible.
            PowerState = (I2CPowerState)((int)(newValue32 & VAL_I2C_POWERSTATE));
        }

    }

    /// <summary>
    /// Decodes a receive FIFO level register. Only the low nine bits count, so the level ranges
    /// from 0 to 511.
    /// </summary>
    public class I2CReceiveFIFOLevel {
        const uint VAL_R_I2C_RXFIFOL = 0x00000000;
        const uint VAL_I2C_RXFIFOLEVEL = 0x000001FF;

        private uint m_rawValue;

        public I2CReceiveFIFOLevel() : this(VAL_R_I2C_RXFIFOL) {
        }

        public I2CReceiveFIFOLevel(uint newValue32) {
            m_rawValue = newValue32;
            RefreshVariables(newValue32);
        }

        public uint RawValue {
            get {
                return m_rawValue;
            }
            set {
                m_rawValue = value;
                RefreshVariables(m_rawValue);
            }
        }

        public uint ReceiveFIFOLevel {
            get;
            private set;
        }

        private void RefreshVariables(uint newValue32) {
            ReceiveFIFOLevel = VAL_R_I2C_RXFIFOL;

            if (newValue32 == VAL_R_I2C_RXFIFOL) {
                return;
            }

            // Example: 0xFFFF0123 gives a level of 0x123, which is 291.
            ReceiveFIFOLevel = (newValue32 & VAL_I2C_RXFIFOLEVEL);
        }

    }

    /// <summary>
    /// Decodes six single-bit flags from a status and command register value, at bits 29, 28, 20,
    /// 8, 2 and 1.
    /// </summary>
    public class I2CStatusAndCommand {
        const uint VAL_R_I2C_STATCMD = 0x00000000;
        const uint VAL_I2C_RX_MABORT = 0x20000000;
        const uint VAL_I2C_RXFIFODEPTH = 0x10000000;
        const uint VAL_I2C_CAPLIST = 0x00100000;
        const uint VAL_I2C_SERR_EN = 0x00000100;
        const uint VAL_I2C_BUSMASTEN = 0x00000004;
        const uint VAL_I2C_MEMSPCEN = 0x00000002;

        private uint m_rawValue;

        public I2CStatusAndCommand() : this(VAL_R_I2C_STATCMD) {
        }

        public I2CStatusAndCommand(uint newValue32) {
            m_rawValue = newValue32;
            RefreshVariables(newValue32);
        }

        public uint RawValue {
            get {
                return m_rawValue;
            }
            set {
                m_rawValue = value;
                RefreshVariables(m_rawValue);
            }
        }

        public bool ReceivedMasterAbort {
            get;
            private set;
        }

        public bool ReceiveFIFOCompletelyFull {
            get;
            private set;
        }

        public bool CapabilitiesList {
            get;
            private set;
        }

        public bool SERREnable {
            get;
            private set;
        }

        public bool BusMasterEnable {
            get;
            private set;
        }

        public bool MemorySpaceEnable {
            get;
            private set;
        }

        /// <summary>
        /// Example: 0x00100006 sets CapabilitiesList, BusMasterEnable and MemorySpaceEnable and
        /// leaves the other three false.
        /// </summary>
        private void RefreshVariables(uint newValue32) {
            ReceivedMasterAbort = false;
            ReceiveFIFOCompletelyFull = false;
            CapabilitiesList = false;
            SERREnable = false;
            BusMasterEnable = false;
            MemorySpaceEnable = false;

            if (newValue32 == VAL_R_I2C_STATCMD) {
                return;
            }

            ReceivedMasterAbort = ((newValue32 & VAL_I2C_RX_MABORT) != 0);
            ReceiveFIFOCompletelyFull = ((newValue32 & VAL_I2C_RXFIFODEPTH) != 0);
            CapabilitiesList = ((newValue32 & VAL_I2C_CAPLIST) != 0);
            SERREnable = ((newValue32 & VAL_I2C_SERR_EN) != 0);
            BusMasterEnable = ((newValue32 & VAL_I2C_BUSMASTEN) != 0);
            MemorySpaceEnable = ((newValue32 & VAL_I2C_MEMSPCEN) != 0);
        }
    }

    /// <summary>
    /// Decodes a target address register value into an addressing mode, two flags and a ten-bit
    /// address.
    /// </summary>
    public class I2CTargetAddress {
        const uint VAL_R_I2C_TAR = 0x00000000;
        const uint VAL_I2C_10BIT_ADDR = 0x00001000;
        const uint VAL_I2C_SPECIAL = 0x00000800;
        const uint VAL_I2C_GC_OR_START = 0x00000400;
        const uint VAL_I2C_TARGET_ADDR = 0x000003FF;

        private uint m_rawValue;

        public I2CTargetAddress() : this(VAL_R_I2C_TAR) {
        }

        public I2CTargetAddress(uint newValue32) {
            m_rawValue = newValue32;
            RefreshVariables(newValue32);
        }

        public uint RawValue {
            get {
                return m_rawValue;
            }
            set {
                m_rawValue = value;
                RefreshVariables(m_rawValue);
            }
        }

        public I2CBitAddressingModes BitAdressing7or10 {
            get;
            private set;
        }

        public bool Special {
            get;
            private set;
        }

        public bool GeneralCallOrStart {
            get;
            private set;
        }

        public uint TargetAddress {
            get;
            private set;
        }

        private void RefreshVariables(uint newValue32) {
            BitAdressing7or10 = I2CBitAddressingModes.TransferIn7bit;
            Special = false;
            GeneralCallOrStart = false;
            TargetAddress = VAL_R_I2C_TAR;

            if (newValue32 == VAL_R_I2C_TAR) {
                return;
            }

            if ((newValue32 & VAL_I2C_10BIT_ADDR) > 0) {
                BitAdressing7or10 = I2CBitAddressingModes.TransferIn10bit;
            } else {
                BitAdressing7or10 = I2CBitAddressingModes.TransferIn7bit;
            }

            Special = ((newValue32 & VAL_I2C_SPECIAL) != 0);
            GeneralCallOrStart = ((newValue32 & VAL_I2C_GC_OR_START) != 0);
            // Example: 0x1055 gives 10-bit addressing, Special and GeneralCallOrStart false, and
            // address 0x55, which is 85. The address is masked to bits 0..9 whatever the mode bit
            // says.
            TargetAddress = (newValue32 & VAL_I2C_TARGET_ADDR);
        }

    }

    /// <summary>
    /// Chooses an I2C controller implementation by CPU vendor. The vendor is read once in the
    /// constructor and used for every later Find.
    /// </summary>
    public class I2CSeeker {
        public I2CSeeker() {
            ProcessorVendors cpu = 0;

            this.Vendor = 0;
            RetrieveCPUVendor(out cpu);
            this.Vendor = cpu;
        }

        public ProcessorVendors Vendor {
            get;
            private set;
        }

        /// <summary>
        /// Looks up the PnP summary for sourceI2cLocation and creates a controller for it. Intel
        /// needs the driver's PCI location and also returns its text in destinationAddress. AMD
        /// creates a controller without that check and leaves destinationAddress null. A missing
        /// summary, or any other vendor, leaves both outputs null.
        /// </summary>
        public void Find(I2CControllerLocation sourceI2cLocation, I2CControlSettings sourceI2cSettings, out PCIAddressString destinationAddress, out II2cController destinationObject) {
            I2CPnPDeviceFinder i2cPnpFinder = null;
            I2CControllerLocation i2cLocation = I2CControllerLocation.I2C1;
            I2CPnPDeviceSummary i2cPnPSummary = null;

            destinationAddress = null;
            destinationObject = null;

            i2cPnpFinder = I2CPnPDeviceFinder.Instance;
            if (i2cPnpFinder == null) {
                return;
            }

            i2cLocation = sourceI2cLocation;
            i2cPnpFinder.Read(i2cLocation, out i2cPnPSummary);
            if (i2cPnPSummary == null) {
                return;
            }

            switch (this.Vendor) {
            case ProcessorVendors.Intel:
                //Change destination object -> PCI Address Value
                if (i2cPnPSummary.SignedDriver.Location == null) {
                    return;
                }

                // destinationAddress is a new object that carries only the LocationText, while the
                // controller is given the summary's own PCIAddressString.
                destinationAddress = new PCIAddressString();
                destinationAddress.LocationText = i2cPnPSummary.SignedDriver.Location.LocationText;
                this.Find(i2cLocation, i2cPnPSummary.SignedDriver.Location, sourceI2cSettings, out destinationObject);
                break;
            case ProcessorVendors.Amd:
                this.Find(i2cLocation, i2cPnPSummary.SignedDriver.Location, sourceI2cSettings, out destinationObject);
                break;
            default:
                break;
            }

        }

        /// <summary>
        /// Factory dispatch by vendor. The AMD factory receives only i2cLocation and the settings,
        /// not i2cPCIAddress.
        /// </summary>
        public void Find(I2CControllerLocation i2cLocation, PCIAddressString i2cPCIAddress, I2CControlSettings i2cSettings, out II2cController destinationObject) {
            destinationObject = null;

            switch (this.Vendor) {
            case ProcessorVendors.Intel:
                destinationObject = IntelI2cController.CreateInstance(i2cLocation, i2cPCIAddress, i2cSettings);
                break;
            case ProcessorVendors.Amd:
                destinationObject = AmdI2cController.CreateInstance(i2cLocation, i2cSettings);
                break;
            default:
                destinationObject = null;
                break;
            }
        }

        /// <summary>
        /// Only the vendor is kept; the version that GetManuature returns is discarded.
        /// </summary>
        private void RetrieveCPUVendor(out ProcessorVendors pCurrentCPUVendor) {
            uint dwCurrentCPUVersion = 0;

            pCurrentCPUVendor = 0;
            ProcessorInterpretor.GetManuature(out pCurrentCPUVendor, out dwCurrentCPUVersion);
        }


    }

}
