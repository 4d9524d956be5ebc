using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.Data.Fan
{
    /// <summary>
    /// Fan extra vector location
    /// </summary>
    public class FanExtraVectorLocation : IEquatable<FanExtraVectorLocation>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FanExtraVectorLocation"/> class.
        /// </summary>
        public FanExtraVectorLocation() : this(IT8XXXBankTypes.Bank0, FanExtraVectorZoneTypes.Unknown) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="FanExtraVectorLocation"/> class.
        /// </summary>
        /// <param name="newBankSelection">The new bank selection.</param>
        /// <param name="newFanExtraVectorZone">The new fan extra vector zone.</param>
        public FanExtraVectorLocation(IT8XXXBankTypes newBankSelection, FanExtraVectorZoneTypes newFanExtraVectorZone)
        {
            Bank = newBankSelection;
            Zone = newFanExtraVectorZone;
        }

        /// <summary>
        /// Gets or sets the bank.
        /// </summary>
        /// <value>
        /// The bank.
        /// </value>
        public IT8XXXBankTypes Bank
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the zone.
        /// </summary>
        /// <value>
        /// The zone.
        /// </value>
        public FanExtraVectorZoneTypes Zone
        {
            get;
            set;
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public object Clone()
        {
            // A location holds only two enum values, so a new instance made from them is a full
            // copy.
            FanExtraVectorLocation newObj = new FanExtraVectorLocation(Bank, Zone);

            return newObj;
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>true if the current object is equal to the <paramref name="other">other</paramref> parameter; otherwise, false.</returns>
        public bool Equals(FanExtraVectorLocation other)
        {
            bool match = false;

            if (Bank != other.Bank)
            {
                return match;
            }

            if (Zone != other.Zone)
            {
                return match;
            }

            match = true;

            return match;
        }
    }

    /// <summary>
    /// V3.xx of Fan's extra settings (SmartGuardian).
    /// </summary>
    public class FanExtraVectorGroupRegisterV3
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FanExtraVectorGroupRegisterV3"/> class.
        /// </summary>
        public FanExtraVectorGroupRegisterV3()
        {
            Registers = new List<FanExtraVectorRegisterV3>();
        }

        /// <summary>
        /// Gets or sets the registers.
        /// </summary>
        /// <value>
        /// The registers.
        /// </value>
        public List<FanExtraVectorRegisterV3> Registers
        {
            get;
            set;
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public object Clone()
        {
            FanExtraVectorGroupRegisterV3 newObj = new FanExtraVectorGroupRegisterV3();

            foreach (var item in Registers)
            {
                newObj.Registers.Add((FanExtraVectorRegisterV3)item.Clone());
            }

            return newObj;
        }
    }

    /// <summary>
    /// V3.xx of Fan's extra settings (SmartGuardian).
    /// </summary>
    public class FanExtraVectorRegisterV3 : IEquatable<FanExtraVectorRegisterV3>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FanExtraVectorRegisterV3"/> class.
        /// </summary>
        public FanExtraVectorRegisterV3()
        {
            Location = new FanExtraVectorLocation();

            StartLimit = new ITERegisterPattern<byte>();
            SlopeValue1 = new ITERegisterPattern<byte>();
            SlopeValue2 = new ITERegisterPattern<byte>();
            StartPWMRPMSetting = new ITERegisterPattern<byte>();
            ExtraVectorEnable = new ITERegisterPattern<byte>();
            SlopeSign = new ITERegisterPattern<byte>();
        }

        /// <summary>
        /// Gets or sets the information about current location.
        /// </summary>
        /// <value>
        /// The information about current location.
        /// </value>
        public FanExtraVectorLocation Location
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the start limit.
        /// </summary>
        /// <value>
        /// The start limit.
        /// </value>
        public ITERegisterPattern<byte> StartLimit
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the slope value1.
        /// </summary>
        /// <value>
        /// The slope value1.
        /// </value>
        public ITERegisterPattern<byte> SlopeValue1
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the slope value2.
        /// </summary>
        /// <value>
        /// The slope value2.
        /// </value>
        public ITERegisterPattern<byte> SlopeValue2
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the start PWM RPM setting.
        /// </summary>
        /// <value>
        /// The start PWM RPM setting.
        /// </value>
        public ITERegisterPattern<byte> StartPWMRPMSetting
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the extra vector enable.
        /// </summary>
        /// <value>
        /// The extra vector enable.
        /// </value>
        public ITERegisterPattern<byte> ExtraVectorEnable
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the slope sign.
        /// </summary>
        /// <value>
        /// The slope sign.
        /// </value>
        public ITERegisterPattern<byte> SlopeSign
        {
            get;
            set;
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public object Clone()
        {
            return new FanExtraVectorRegisterV3()
            {
                StartLimit = (ITERegisterPattern<byte>)StartLimit.Clone(),
                SlopeValue1 = (ITERegisterPattern<byte>)SlopeValue1.Clone(),
                SlopeValue2 = (ITERegisterPattern<byte>)SlopeValue2.Clone(),
                StartPWMRPMSetting = (ITERegisterPattern<byte>)StartPWMRPMSetting.Clone(),
                ExtraVectorEnable = (ITERegisterPattern<byte>)ExtraVectorEnable.Clone(),
                SlopeSign = (ITERegisterPattern<byte>)SlopeSign.Clone(),
                Location =
                {
                    Bank = Location.Bank,
                    Zone = Location.Zone
                }
            };
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>true if the current object is equal to the <paramref name="other">other</paramref> parameter; otherwise, false.</returns>
        public bool Equals(FanExtraVectorRegisterV3 other)
        {
            bool match = false;

            if (this.StartLimit != other.StartLimit)
            {
                return match;
            }

            if (this.SlopeValue1 != other.SlopeValue1)
            {
                return match;
            }

            if (this.SlopeValue2 != other.SlopeValue2)
            {
                return match;
            }

            if (this.StartPWMRPMSetting != other.StartPWMRPMSetting)
            {
                return match;
            }

            if (this.ExtraVectorEnable != other.ExtraVectorEnable)
            {
                return match;
            }

            if (this.SlopeSign != other.SlopeSign)
            {
                return match;
            }

            if (Location.Bank != other.Location.Bank)
            {
                return match;
            }

            if (Location.Zone != other.Location.Zone)
            {
                return match;
            }

            match = true;

            return match;
        }
    }

    /// <summary>
    /// IT8686E~IT8688E's FSCC smoothing setting information
    /// </summary>
    public class FanControlSmoothingControlRegister
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FanControlSmoothingControlRegister"/> class.
        /// </summary>
        public FanControlSmoothingControlRegister()
        {
            // Smoothing registers sit in Bank2 unless the caller changes Bank.
            Bank = IT8XXXBankTypes.Bank2;

            SlopeDecimalPart = new ITERegisterPattern<byte>(0x00, 0x00, 0x00);
        }

        /// <summary>
        /// Gets or sets the bank.
        /// </summary>
        /// <value>
        /// The bank.
        /// </value>
        public IT8XXXBankTypes Bank
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the slope decimal part.
        /// </summary>
        /// <value>
        /// The slope decimal part.
        /// </value>
        public ITERegisterPattern<byte> SlopeDecimalPart
        {
            get;
            set;
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            return new FanControlSmoothingControlRegister()
            {
                Bank = Bank,
                SlopeDecimalPart = (ITERegisterPattern<byte>)SlopeDecimalPart.Clone()
            };
        }
    }

    /// <summary>
    /// Fan Control Placement
    /// </summary>
    public class FanControlPlacement : IEquatable<FanControlPlacement>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FanControlPlacement" /> class.
        /// </summary>
        public FanControlPlacement()
        {
            // A value of -1 in the index fields means "not assigned". The lookup helpers use this
            // same convention for their results.
            Index = -1;
            Title = string.Empty;
            FanTachometerInputIndex = -1;
            ChipModel = ChipModels.Unknown;
            Mode = FanSpeedControlModes.Auto;
            TemperatureInputIndex = -1;
            HighAmpFanHeaderInfo = new HighAmpFanHeader();
        }

        /// <summary>
        /// Gets or sets the index.
        /// </summary>
        /// <value>
        /// The index.
        /// </value>
        public int Index
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public string Title
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the fan tachometer input index.
        /// </summary>
        /// <value>
        /// The fan tachometer input index.
        /// </value>
        public int FanTachometerInputIndex
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the type of the chip.
        /// </summary>
        /// <value>
        /// The type of the chip.
        /// </value>
        public ChipModels ChipModel
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the mode.
        /// </summary>
        /// <value>
        /// The mode.
        /// </value>
        public FanSpeedControlModes Mode
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the temperature input index.
        /// </summary>
        /// <value>The temperature input index.</value>
        public int TemperatureInputIndex
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the high AMP fan header information.
        /// </summary>
        /// <value>The high AMP fan header information.</value>
        public HighAmpFanHeader HighAmpFanHeaderInfo
        {
            get;
            set;
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public object Clone()
        {
            // The clone shares the same HighAmpFanHeader instance as the source, so a change to
            // one header object shows in both placements.
            return new FanControlPlacement()
            {
                Index = this.Index,
                Title = this.Title,
                FanTachometerInputIndex = this.FanTachometerInputIndex,
                ChipModel = this.ChipModel,
                Mode = this.Mode,
                TemperatureInputIndex = this.TemperatureInputIndex,
                HighAmpFanHeaderInfo = this.HighAmpFanHeaderInfo
            };
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>
        /// true if the current object is equal to the <paramref>
        ///         <name>other</name>
        ///     </paramref> parameter; otherwise, false.
        /// </returns>
        public bool Equals(FanControlPlacement other)
        {
            bool match = false;

            if (this.Index != other.Index)
            {
                return match;
            }

            if (this.Mode != other.Mode)
            {
                return match;
            }

            // Titles are compared case-insensitively with the invariant culture, so "CPU_FAN" and
            // "cpu_fan" are equal.
            if (string.Compare(Title, other.Title, true, CultureInfo.InvariantCulture) != 0)
            {
                return match;
            }

            if (this.FanTachometerInputIndex != other.FanTachometerInputIndex)
            {
                return match;
            }

            if (this.ChipModel != other.ChipModel)
            {
                return match;
            }

            if (this.TemperatureInputIndex != other.TemperatureInputIndex)
            {
                return match;
            }

            if (!EqualityComparer<HighAmpFanHeader>.Default.Equals(this.HighAmpFanHeaderInfo, other.HighAmpFanHeaderInfo))
            {
                return match;
            }

            match = true;

            return match;
        }
    }

    /// <summary>
    /// Fan Control Placement Convertor
    /// </summary>
    static class FanControlPlacementConvertor
    {
        /// <summary>
        /// Gets the sequential number.
        /// </summary>
        /// <param name="sourceArrayIndex">Index of the source array.</param>
        /// <param name="sourceFanControlPlacementList">The source fan control placement list.</param>
        /// <param name="bIT88686HasFiveFanControllers">if set to <c>true</c> [b it88686 has five fan controllers].</param>
        /// <returns>
        /// A sequential number of the specific FAN control block or - 1 when target is invalid.
        /// </returns>
        public static int GetSequentialNumber(int sourceArrayIndex, List<FanControlPlacement> sourceFanControlPlacementList, bool bIT88686HasFiveFanControllers)
        {
            int fixedNumber = -1;
            int anyChipUsedFanHeaderCount = 0;

            #region S0  Validate source data
            // An empty list, a negative index or an index past the end all give -1, so callers get
            // one invalid result and no exception.
            if (sourceFanControlPlacementList.Count == 0)
            {
                return fixedNumber;
            }

            if (sourceArrayIndex < 0)
            {
                return fixedNumber;
            }

            if (sourceArrayIndex >= sourceFanControlPlacementList.Count)
            {
                return fixedNumber;
            }
            #endregion S0  Validate source data

            #region S1  Calculate a sequential number
            // The number depends on the chip of the selected entry. Other chips are placed after
            // the IT8686E/IT8688E headers so that each header has its own number.
            switch (sourceFanControlPlacementList[sourceArrayIndex].ChipModel)
            {
                case ChipModels.IT8686E:
                case ChipModels.IT8688E:
                    {
                        fixedNumber = sourceFanControlPlacementList[sourceArrayIndex].Index;
                    }
                    break;
                case ChipModels.IT8791E:
                case ChipModels.IT8790F:
                    {
                        // When the flag is set, five headers are reserved ahead of this chip
                        // whatever the list holds.
                        if (bIT88686HasFiveFanControllers)
                        {
                            anyChipUsedFanHeaderCount = 5;
                        }
                        else
                        {
                            // Without the flag, the offset is the number of IT8686E entries in the
                            // list. The IT8688E count is used only when there are no IT8686E
                            // entries, so the two counts are never added together.
                            anyChipUsedFanHeaderCount = (from n in sourceFanControlPlacementList
                                                         where n.ChipModel == ChipModels.IT8686E
                                                         select n).Count();

                            if (anyChipUsedFanHeaderCount == 0)
                            {
                                anyChipUsedFanHeaderCount = (from n in sourceFanControlPlacementList
                                                             where n.ChipModel == ChipModels.IT8688E
                                                             select n).Count();
                            }
                        }

                        // For example, four IT8686E entries and an IT8791E entry with Index 2 give
                        // 4 + 2 = 6. With the flag set the same entry gives 5 + 2 = 7.
                        fixedNumber = anyChipUsedFanHeaderCount + sourceFanControlPlacementList[sourceArrayIndex].Index;
                    }
                    break;
                default:
                    {
                        // Any other chip model, including Unknown, has no sequential number.
                        fixedNumber = -1;
                    }
                    break;
            }
            #endregion S1  Calculate a sequential number

            return fixedNumber;
        }
    }

    /// <summary>
    /// Fan Control Placement Finder
    /// </summary>
    public static class FanControlPlacementFinder
    {
        /// <summary>
        /// Indexes the of.
        /// </summary>
        /// <param name="sourceFanControlPlacements">The source fan control placements.</param>
        /// <param name="targetKeyword">The target keyword.</param>
        /// <returns>The Index</returns>
        public static int IndexOf(List<FanControlPlacement> sourceFanControlPlacements, string targetKeyword)
        {
            int index = -1;

            if (sourceFanControlPlacements.Count == 0)
            {
                return index;
            }

            // This returns the first entry whose Title contains the keyword, ignoring case. It is
            // a substring match, so "FAN1" also matches a title like "SYS_FAN10". It returns -1
            // when no title matches.
            index = sourceFanControlPlacements.FindIndex((srcFanCtrlInfo) => (srcFanCtrlInfo.Title.IndexOf(targetKeyword, StringComparison.InvariantCultureIgnoreCase) == -1) ? false : true);

            return index;
        }

        /// <summary>
        /// Indexes the of high amperage fan header.
        /// </summary>
        /// <param name="sourceFanControlPlacements">The source fan control placements.</param>
        /// <returns>The Index</returns>
        public static int IndexOfHighAmperageFanHeader(List<FanControlPlacement> sourceFanControlPlacements)
        {
            int index = -1;

            if (sourceFanControlPlacements.Count == 0)
            {
                return index;
            }

            // Only the first header flagged as high-amperage is found. Any later ones are ignored.
            index = sourceFanControlPlacements.FindIndex((srcFanCtrlInfo) => srcFanCtrlInfo.HighAmpFanHeaderInfo.Status == true);

            return index;
        }
    }

    /// <summary>
    /// V1.xx (IT8516E~IT8519E) of Fan's extra settings (SmartGuardian).
    /// </summary>
    public class FanExtraVectorGroupRegister
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FanExtraVectorGroupRegister"/> class.
        /// </summary>
        public FanExtraVectorGroupRegister()
        {
            // Version 1 extra vectors default to bank number 2.
            BankNumber = 0x02;

            Registers = new List<FanExtraVectorRegister>();
        }

        /// <summary>
        /// Gets or sets the bank number.
        /// </summary>
        /// <value>
        /// The bank number.
        /// </value>
        public int BankNumber
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the extra vector registers.
        /// </summary>
        /// <value>
        /// The extra vector registers.
        /// </value>
        public List<FanExtraVectorRegister> Registers
        {
            get;
            set;
        }
    }

    /// <summary>
    /// V1.xx (IT8516E~IT8519E) of Fan's extra settings (SmartGuardian).
    /// </summary>
    public class FanExtraVectorRegister
    {
        /// <summary>
        /// Gets or sets the start limit.
        /// </summary>
        /// <value>
        /// The start limit.
        /// </value>
        public byte StartLimit
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the slope.
        /// </summary>
        /// <value>
        /// The slope.
        /// </value>
        public byte Slope
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the temperature input.
        /// </summary>
        /// <value>
        /// The temperature input.
        /// </value>
        public byte TemperatureInput
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the range selection.
        /// </summary>
        /// <value>
        /// The range selection.
        /// </value>
        public byte RangeSelection
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the full limit.
        /// </summary>
        /// <value>
        /// The full limit.
        /// </value>
        public byte FullLimit
        {
            get;
            set;
        }
    }

    /// <summary>
    /// This is a high AMP Fan header
    /// </summary>
    public class HighAmpFanHeader : IEquatable<HighAmpFanHeader>
    {
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="HighAmpFanHeader"/> is status.
        /// </summary>
        /// <value><c>true</c> if status; otherwise, <c>false</c>.</value>
        public bool Status
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the minimum duty cycle.
        /// </summary>
        /// <value>The minimum duty cycle.</value>
        public int MinimumDutyCyclePercentage
        {
            get;
            set;
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public object Clone()
        {
            // A memberwise copy is enough here because both members are value types.
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>
        /// true if the current object is equal to the <paramref >
        ///         <name>other</name>
        ///     </paramref> parameter; otherwise, false.
        /// </returns>
        public bool Equals(HighAmpFanHeader other)
        {
            bool match = false;

            if (Status != other.Status)
            {
                return match;
            }

            if (MinimumDutyCyclePercentage != other.MinimumDutyCyclePercentage)
            {
                return match;
            }

            match = true;

            return match;
        }
    }
}
