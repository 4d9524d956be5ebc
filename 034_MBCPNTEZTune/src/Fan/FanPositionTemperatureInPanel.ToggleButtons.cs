/*
 * Maps a chosen temperature-input index onto the motherboard-layout toggle buttons and controls
 * which buttons are enabled, visible and checked. A new selected index passes through
 * HandleOnSelectedIndex to a vendor handler. The handler clamps the index with
 * RetrieveIndex4TemperatureInputToggleButton, then either checks the matching button through a
 * count-specific selector or writes the clamped index back to SelectedIndex. Enable routines
 * chosen by vendor, input count and board id turn extra buttons on or off by fan control index.
 * m_temperatureVisibleTable records the inputs that HideTemperatureToggleButton collapsed, and
 * ShowTemperatureToggleButton re-shows only those, so a hide pass must come before the show pass
 * it undoes.
 */
using Norrano.EnvironmentControl.Common;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.HardwareMonitor;
using Norrano.EnvironmentControl.Common.Mainboard;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using MB.CPNT.EZTune.Utilities.Processor;
using MB.CPNT.EZTune.Utilities.Temperature;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace MB.CPNT.EZTune.Fan
{
    /// <summary>
    /// This is the logic of the UI used for displaying the temperature on fan position panel.
    /// </summary>
    public partial class FanPositionTemperatureInPanel : UserControl
    {
        /// <summary>
        /// Chooses a layout routine from the description's TemperatureInputCount alone. Returns
        /// true when one of the counts 9, 6, 5 or 4 ran its routine, and false for any other count
        /// or any exception.
        /// </summary>
        bool ChangePosition4AmdTemperatureInputCount4MGID6XXXXXXX(MotherboardFormFactors newFormFactor, MotherboardGroupIdentificationBasicDescription newDescription)
        {
            bool returnValue = false;
            // The maximum count of temperature input on Temperature Control interface.
            int count4Capacity = 0;

            // An exception from reading the description or from a layout routine is swallowed and
            // reported as false, so the caller cannot tell it apart from an unsupported count.
            try
            {
                count4Capacity = newDescription.TemperatureInputCount;
                switch (count4Capacity)
                {
                    case 9:
                        // The nine-input ATX routine receives the flag true plus four positions,
                        // in the order PCH, right of CPU, left of the 24-pin connector, behind the
                        // last PCIe slot.
                        ChangePosition4AmdTemperatureInputCount9ATX4MGID4XXX09XX(true, MotherboardLayoutComponentPositions.PCH, MotherboardLayoutComponentPositions.RightSideOfCPU, MotherboardLayoutComponentPositions.LeftSideOfATXPowerConnector24pin, MotherboardLayoutComponentPositions.BackOfLastPCIeSlot);
                        returnValue = true;
                        break;
                    case 6:
                        // Six inputs use the ATX routine with the PCH placeholder and the
                        // right-of-CPU position, whatever the form factor is.
                        ChangePosition4AmdTemperatureInputCount6ATX4MGID4XXX06XX(MotherboardLayoutComponentPositions.PCH, MotherboardLayoutComponentPositions.RightSideOfCPU);
                        returnValue = true;
                        break;
                    case 5:
                        // Only MiniITX gets its own five-input layout, and every other form
                        // factor, ATX included, falls back to the MicroATX routine with the same
                        // three positions.
                        if (newFormFactor == MotherboardFormFactors.MicroATX)
                        {
                            // The place holder is PCH position.
                            ChangePosition4AmdTemperatureInputCount5MicroATX4MGID6XXX05XX(MotherboardLayoutComponentPositions.PCH, MotherboardLayoutComponentPositions.FrontOfCPU, MotherboardLayoutComponentPositions.RightSideOfCPU);
                        }
                        else if (newFormFactor == MotherboardFormFactors.MiniITX)
                        {
                            // The place holder is PCH position.
                            ChangePosition4AmdTemperatureInputCount5MiniITX4MGID6XXX05XX(MotherboardLayoutComponentPositions.PCH, MotherboardLayoutComponentPositions.FrontOfCPU, MotherboardLayoutComponentPositions.RightSideOfCPU);
                        }
                        else
                        {
                            // The place holder is PCH position.
                            ChangePosition4AmdTemperatureInputCount5MicroATX4MGID6XXX05XX(MotherboardLayoutComponentPositions.PCH, MotherboardLayoutComponentPositions.FrontOfCPU, MotherboardLayoutComponentPositions.RightSideOfCPU);
                        }

                        returnValue = true;
                        break;
                    case 4:
                        // Four inputs always use the MiniITX layout, so newFormFactor is not
                        // consulted for this count.
                        ChangePosition4AmdTemperatureInputCount4MiniITX(MotherboardLayoutComponentPositions.PCH);
                        returnValue = true;
                        break;
                    default:
                        // Counts such as 3, 7 or 8 leave the current positions untouched.
                        returnValue = false;
                        break;
                }
            }
            catch
            {
                returnValue = false;
            }

            return returnValue;
        }
        /// <summary>
        /// Does the same as the MGID6 variant for another board group, using named locals for the
        /// positions. Counts 9, 6 and 5 are handled and return true, while 4 and every other count
        /// return false.
        /// </summary>
        bool ChangePosition4AmdTemperatureInputCount4MGID9XXXXXXX(MotherboardFormFactors newFormFactor, MotherboardGroupIdentificationBasicDescription newDescription)
        {
            bool returnValue = false;
            // The maximum count of temperature input on Temperature Control interface.
            int count4Capacity = 0;

            // The place holder.
            MotherboardLayoutComponentPositions placeHolderValue = MotherboardLayoutComponentPositions.PCH;

            // This is for extended temperature input, except 6.
            MotherboardLayoutComponentPositions rightSideOfCpuPosition = MotherboardLayoutComponentPositions.RightSideOfCPU;

            // This is for extended temperature input, only for 9.
            MotherboardLayoutComponentPositions frontSideOfCpuPosition = MotherboardLayoutComponentPositions.FrontOfCPU;

            // This is for extended temperature input, only for 9.
            MotherboardLayoutComponentPositions left2ndSideOfAtxPowerConnector24pin = MotherboardLayoutComponentPositions.LeftSideOfATXPowerConnector24pin2;
            // The first 24-pin position is passed after the second one in the nine-input call, so
            // the two locals must keep that argument order.
            MotherboardLayoutComponentPositions left1stSideOfAtxPowerConnector24pin = MotherboardLayoutComponentPositions.LeftSideOfATXPowerConnector24pin;

            try
            {
                count4Capacity = newDescription.TemperatureInputCount;
                switch (count4Capacity)
                {
                    case 9:
                        // Argument order is placeholder, right of CPU, second left-of-24-pin, then
                        // first left-of-24-pin, which differs from the MGID6 nine-input call.
                        ChangePosition4AmdTemperatureInputCount9ATX4MGID9XXX09XX(true, placeHolderValue, rightSideOfCpuPosition, left2ndSideOfAtxPowerConnector24pin, left1stSideOfAtxPowerConnector24pin);
                        returnValue = true;
                        break;

                    case 6:
                        // The six-input routine also takes newFormFactor, so form factor is
                        // decided inside that routine for this group.
                        ChangePosition4AmdTemperatureInputCount6ATX4MGID9XXX06XX(newFormFactor, placeHolderValue, rightSideOfCpuPosition, frontSideOfCpuPosition);
                        returnValue = true;
                        break;

                    case 5:
                        // Five inputs reuse the six-input routine, with None passed where the
                        // front-of-CPU position would go.
                        frontSideOfCpuPosition = MotherboardLayoutComponentPositions.None;
                        ChangePosition4AmdTemperatureInputCount6ATX4MGID9XXX06XX(newFormFactor, placeHolderValue, rightSideOfCpuPosition, frontSideOfCpuPosition);
                        returnValue = true;
                        break;
                    default:
                        returnValue = false;
                        break;
                }
            }
            catch
            {
                returnValue = false;
            }

            return returnValue;
        }

        /// <summary>
        /// Makes the ten buttons behave as one exclusive group. Each button's IsChecked becomes
        /// true only when it is the same object as sender, so exactly one is checked when sender is
        /// one of them.
        /// </summary>
        void SelectTemperatureInputToggleButton(object sender)
        {
            // A sender that is not a TemperatureToggleButton leaves every check state as it was. A
            // TemperatureToggleButton that is none of the ten would uncheck all ten.
            if (!(sender is TemperatureToggleButton))
            {
                return;
            }

            this.system1ToggleButton.IsChecked = system1ToggleButton == sender;
            this.pchToggleButton.IsChecked = pchToggleButton == sender;
            this.cpuToggleButton.IsChecked = cpuToggleButton == sender;
            this.pcieX16ToggleButton.IsChecked = pcieX16ToggleButton == sender;
            this.vrmToggleButton.IsChecked = vrmToggleButton == sender;
            this.ec1ToggleButton.IsChecked = ec1ToggleButton == sender;
            this.pcie2ndX16ToggleButton.IsChecked = pcie2ndX16ToggleButton == sender;
            this.ec2ToggleButton.IsChecked = ec2ToggleButton == sender;
            this.system2ToggleButton.IsChecked = system2ToggleButton == sender;
            this.vgaToggleButton.IsChecked = vgaToggleButton == sender;
        }

        /// <summary>
        /// Finds, among nine buttons (vgaToggleButton is excluded), the first whose
        /// TemperatureInputIndex equals selectedIndex and checks it exclusively. Returns true only
        /// on a match.
        /// </summary>
        bool SelectTemperatureInputToggleButton(int selectedIndex)
        {
            bool returnValue = false;

            if (selectedIndex < 0)
            {
                return returnValue;
            }
            // The bound uses greater-than, so an index equal to the description's count is still
            // searched. With a count of 9, index 9 passes and index 10 is rejected.
            if (selectedIndex > GroupIdentificationDescription.TemperatureInputCount)
            {
                return returnValue;
            }

            try
            {
                // Set to true before the search so that each early return after a match reports
                // success. Reaching the end without a match resets it to false.
                returnValue = true;

                if (this.system1ToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    SelectTemperatureInputToggleButton(this.system1ToggleButton);
                    return returnValue;
                }
                if (this.pchToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    SelectTemperatureInputToggleButton(this.pchToggleButton);
                    return returnValue;
                }
                if (this.cpuToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    SelectTemperatureInputToggleButton(this.cpuToggleButton);
                    return returnValue;
                }
                if (this.pcieX16ToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    SelectTemperatureInputToggleButton(this.pcieX16ToggleButton);
                    return returnValue;
                }
                if (this.vrmToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    SelectTemperatureInputToggleButton(this.vrmToggleButton);
                    return returnValue;
                }
                if (this.ec1ToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    SelectTemperatureInputToggleButton(this.ec1ToggleButton);
                    return returnValue;
                }
                if (this.pcie2ndX16ToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    SelectTemperatureInputToggleButton(this.pcie2ndX16ToggleButton);
                    return returnValue;
                }
                if (this.ec2ToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    SelectTemperatureInputToggleButton(this.ec2ToggleButton);
                    return returnValue;
                }
                if (this.system2ToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    SelectTemperatureInputToggleButton(this.system2ToggleButton);
                    return returnValue;
                }

                returnValue = false;
            }
            catch
            {
                returnValue = false;
            }

            return returnValue;
        }

        /// <summary>
        /// Ten-button selector used for nine-input layouts. It is the only one that includes
        /// vgaToggleButton. Apart from the negative check, it has no upper bound, so indexes beyond
        /// the motherboard count (for example a fan hub index left unchanged by the retrieve step)
        /// can still match a button.
        /// </summary>
        bool SelectTemperatureInputToggleButton10(int selectedIndex)
        {
            bool returnValue = false;

            if (selectedIndex < 0)
            {
                return returnValue;
            }

            try
            {
                returnValue = true;

                // Buttons are tested in a fixed order and the first match wins, so if two buttons
                // share a TemperatureInputIndex the earlier one in this chain is checked.
                if (this.system1ToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    SelectTemperatureInputToggleButton(this.system1ToggleButton);
                    return returnValue;
                }
                if (this.pchToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    SelectTemperatureInputToggleButton(this.pchToggleButton);
                    return returnValue;
                }
                if (this.cpuToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    SelectTemperatureInputToggleButton(this.cpuToggleButton);
                    return returnValue;
                }
                if (this.pcieX16ToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    SelectTemperatureInputToggleButton(this.pcieX16ToggleButton);
                    return returnValue;
                }
                if (this.vrmToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    SelectTemperatureInputToggleButton(this.vrmToggleButton);
                    return returnValue;
                }
                if (this.ec1ToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    SelectTemperatureInputToggleButton(this.ec1ToggleButton);
                    return returnValue;
                }
                if (this.pcie2ndX16ToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    SelectTemperatureInputToggleButton(this.pcie2ndX16ToggleButton);
                    return returnValue;
                }
                if (this.ec2ToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    SelectTemperatureInputToggleButton(this.ec2ToggleButton);
                    return returnValue;
                }
                if (this.system2ToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    SelectTemperatureInputToggleButton(this.system2ToggleButton);
                    return returnValue;
                }
                if (this.vgaToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    SelectTemperatureInputToggleButton(this.vgaToggleButton);
                    return returnValue;
                }

                returnValue = false;
            }
            catch
            {
                returnValue = false;
            }

            return returnValue;
        }
        /// <summary>
        /// Six-button selector (system1, PCH, CPU, PCIe x16, VRM, system2) used for most counts. It
        /// rejects indexes at or above the description's count but has no lower-bound check.
        /// </summary>
        bool SelectTemperatureInputToggleButton6(int selectedIndex)
        {
            bool returnValue = false;

            // With a count of 6, index 5 is searched and index 6 returns false. With a count of 8,
            // indexes 6 and 7 pass this check but match none of the six buttons unless one of them
            // carries that index.
            if (selectedIndex >= GroupIdentificationDescription.TemperatureInputCount)
            {
                return returnValue;
            }

            try
            {
                returnValue = true;

                if (this.system1ToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    SelectTemperatureInputToggleButton(this.system1ToggleButton);
                    return returnValue;
                }
                if (this.pchToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    SelectTemperatureInputToggleButton(this.pchToggleButton);
                    return returnValue;
                }
                if (this.cpuToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    SelectTemperatureInputToggleButton(this.cpuToggleButton);
                    return returnValue;
                }
                if (this.pcieX16ToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    SelectTemperatureInputToggleButton(this.pcieX16ToggleButton);
                    return returnValue;
                }
                if (this.vrmToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    SelectTemperatureInputToggleButton(this.vrmToggleButton);
                    return returnValue;
                }
                if (this.system2ToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    SelectTemperatureInputToggleButton(this.system2ToggleButton);
                    return returnValue;
                }

                returnValue = false;
            }
            catch
            {
                returnValue = false;
            }

            return returnValue;
        }
        /// <summary>
        /// Four-button selector over system1, PCH, CPU and VRM, bounded by the description's count.
        /// </summary>
        bool SelectTemperatureInputToggleButton4(int selectedIndex)
        {
            bool returnValue = false;

            if (selectedIndex >= GroupIdentificationDescription.TemperatureInputCount)
            {
                return returnValue;
            }

            try
            {
                returnValue = true;

                if (this.system1ToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    SelectTemperatureInputToggleButton(this.system1ToggleButton);
                    return returnValue;
                }
                if (this.pchToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    SelectTemperatureInputToggleButton(this.pchToggleButton);
                    return returnValue;
                }
                if (this.cpuToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    SelectTemperatureInputToggleButton(this.cpuToggleButton);
                    return returnValue;
                }
                if (this.vrmToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    SelectTemperatureInputToggleButton(this.vrmToggleButton);
                    return returnValue;
                }

                returnValue = false;
            }
            catch
            {
                returnValue = false;
            }

            return returnValue;
        }
        /// <summary>
        /// Five-button selector that adds system2 to the four-button set. Only the AMD handler uses
        /// it.
        /// </summary>
        bool SelectTemperatureInputToggleButton5(int selectedIndex)
        {
            bool returnValue = false;

            if (selectedIndex >= GroupIdentificationDescription.TemperatureInputCount)
            {
                return returnValue;
            }

            try
            {
                returnValue = true;

                if (this.system1ToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    SelectTemperatureInputToggleButton(this.system1ToggleButton);
                    return returnValue;
                }
                if (this.pchToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    SelectTemperatureInputToggleButton(this.pchToggleButton);
                    return returnValue;
                }
                if (this.cpuToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    SelectTemperatureInputToggleButton(this.cpuToggleButton);
                    return returnValue;
                }
                if (this.vrmToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    SelectTemperatureInputToggleButton(this.vrmToggleButton);
                    return returnValue;
                }
                if (this.system2ToggleButton.TemperatureInputIndex == selectedIndex)
                {
                    SelectTemperatureInputToggleButton(this.system2ToggleButton);
                    return returnValue;
                }

                returnValue = false;
            }
            catch
            {
                returnValue = false;
            }

            return returnValue;
        }

        /// <summary>
        /// Dispatches on the processor vendor. Vendors other than Intel and AMD leave the result
        /// false and change nothing.
        /// </summary>
        bool HandleOnSelectedIndex(int newSelectedIndex)
        {
            bool returnValue = false;
            bool bEnableIt8792 = false;

            switch (ProcessorBasicInfo.Instance.Vendor)
            {
                case Norrano.Processor.ProcessorVendors.Intel:
                    returnValue = HandleOnIntelSelectedIndex(newSelectedIndex);
                    break;
                case Norrano.Processor.ProcessorVendors.AMD:
                    returnValue = HandleOnAmdSelectedIndex(newSelectedIndex);
                    break;
                default:
                    break;
            }

            // After a successful selection and only once a fan control index is set, visibility is
            // refreshed from the control's own IsEnabled, so that a disabled control collapses
            // unchecked buttons.
            if (returnValue)
            {
                if (FanControlIndex >= 0)
                {
                    bEnableIt8792 = this.IsEnabled;
                    ShowTemperatureToggleButtonBySelfProperty(bEnableIt8792);
                }
            }

            return returnValue;
        }
        /// <summary>
        /// Clamps the requested index and, when clamping leaves it unchanged, checks the matching
        /// button with the selector chosen by this.TemperatureInputCount. The selectors themselves
        /// bound the index by GroupIdentificationDescription.TemperatureInputCount.
        /// </summary>
        bool HandleOnIntelSelectedIndex(int newSelectedIndex)
        {
            bool returnValue = false;
            int value = 0;

            try
            {
                // A result of -1 means the description reports no temperature inputs, and
                // selection then fails.
                RetrieveIndex4TemperatureInputToggleButton(newSelectedIndex, out value);
                if (value == -1)
                {
                    return returnValue;
                }

                // Display the temperature input if the new index is equal to the retrieved index.
                // To select the other StackPanel on UI.
                if (newSelectedIndex == value)
                {
                    // Nine inputs use the ten-button selector and four use the four-button one.
                    // Counts 3, 5, 7 and 8 are listed only to land on the default six-button
                    // selector, which differs from the AMD handler's treatment of 5.
                    switch (TemperatureInputCount)
                    {
                        case 9:
                            returnValue = SelectTemperatureInputToggleButton10(newSelectedIndex);
                            break;
                        case 4:
                            returnValue = SelectTemperatureInputToggleButton4(newSelectedIndex);
                            break;
                        case 3:
                        case 5:
                        case 7:
                        case 8:
                        default:
                            returnValue = SelectTemperatureInputToggleButton6(newSelectedIndex);
                            break;
                    }
                }
                else
                {
                    // When the index was clamped, for example a motherboard index 7 on a six-input
                    // board becoming 5, the clamped value is written to SelectedIndex instead and
                    // this call returns false.
                    SelectedIndex = value;
                }
            }
            catch
            {
                returnValue = false;
            }

            return returnValue;
        }
        /// <summary>
        /// Same flow as the Intel handler, except that five inputs use the five-button selector.
        /// </summary>
        bool HandleOnAmdSelectedIndex(int newSelectedIndex)
        {
            bool returnValue = false;
            int value = 0;

            try
            {
                // A -1 result, reported when there are no temperature inputs, ends the call with
                // false.
                RetrieveIndex4TemperatureInputToggleButton(newSelectedIndex, out value);
                if (value == -1)
                {
                    return returnValue;
                }

                // Display the temperature input if the new index is equal to the retrieved index.
                // To select the other StackPanel on UI.
                if (newSelectedIndex == value)
                {
                    switch (TemperatureInputCount)
                    {
                        case 9:
                            returnValue = SelectTemperatureInputToggleButton10(newSelectedIndex);
                            break;
                        case 4:
                            returnValue = SelectTemperatureInputToggleButton4(newSelectedIndex);
                            break;
                        case 5:
                            returnValue = SelectTemperatureInputToggleButton5(newSelectedIndex);
                            break;
                        case 3:
                        default:
                            returnValue = SelectTemperatureInputToggleButton6(newSelectedIndex);
                            break;
                    }
                }
                else
                {
                    // A clamped index is written back to SelectedIndex and false is returned, so
                    // no button is checked by this call.
                    SelectedIndex = value;
                }
            }
            catch (Exception)
            {
                returnValue = false;
            }

            return returnValue;
        }

        /// <summary>
        /// Derives a usable index from a button's TemperatureInputIndex and returns -1 when sender
        /// is not a TemperatureToggleButton or the description has no inputs.
        /// </summary>
        void RetrieveIndex4TemperatureInputToggleButton(object sender, out int pSelectedIndex4TemperatureInput)
        {
            TemperatureToggleButton temperatureInput = null;
            int value = 0;
            int retrievedIndex = 0;
            ProductDeviceTypes productDeviceType = ProductDeviceTypes.None;

            pSelectedIndex4TemperatureInput = -1;
            temperatureInput = sender as TemperatureToggleButton;

            if (temperatureInput == null)
            {
                return;
            }

            if (GroupIdentificationDescription.TemperatureInputCount == 0)
            {
                return;
            }

            value = temperatureInput.TemperatureInputIndex;
            productDeviceType = SmartFanMultiCurveConfigConverter.ToProductDeviceType(value);
            switch (productDeviceType)
            {
                // Fan hub and graphics card indexes pass through unchanged, because they are not
                // limited by the motherboard input count.
                case ProductDeviceTypes.FanHub:
                case ProductDeviceTypes.GraphicsCards:
                    retrievedIndex = value;
                    break;
                case ProductDeviceTypes.Motherboard:
                default:
                    // Motherboard and unrecognised indexes are clamped to the last input. With 6
                    // inputs, index 8 becomes 5 and index 3 stays 3.
                    if (value >= GroupIdentificationDescription.TemperatureInputCount)
                    {
                        retrievedIndex = GroupIdentificationDescription.TemperatureInputCount - 1;
                    }
                    else
                    {
                        retrievedIndex = value;
                    }
                    break;
            }

            pSelectedIndex4TemperatureInput = retrievedIndex;
        }
        /// <summary>
        /// Index-based counterpart used by the selection handlers. Unlike the button overload, only
        /// fan hub indexes pass through, and graphics card or unrecognised indexes map to the last
        /// motherboard input.
        /// </summary>
        void RetrieveIndex4TemperatureInputToggleButton(int sourceIndex, out int destinationIndex)
        {
            ProductDeviceTypes productDeviceType = ProductDeviceTypes.None;

            // Stays -1 only when the description reports zero inputs. Every device type otherwise
            // produces a non-negative value as long as the count is positive.
            destinationIndex = -1;

            if (GroupIdentificationDescription.TemperatureInputCount == 0)
            {
                return;
            }

            productDeviceType = SmartFanMultiCurveConfigConverter.ToProductDeviceType(sourceIndex);
            switch (productDeviceType)
            {
                case ProductDeviceTypes.Motherboard:
                    // With 9 inputs, a motherboard index of 9 or more becomes 8.
                    if (sourceIndex >= GroupIdentificationDescription.TemperatureInputCount)
                    {
                        destinationIndex = GroupIdentificationDescription.TemperatureInputCount - 1;
                    }
                    else
                    {
                        destinationIndex = sourceIndex;
                    }
                    break;
                case ProductDeviceTypes.FanHub:
                    destinationIndex = sourceIndex;
                    break;
                default:
                    // With 9 inputs, any index classified as neither motherboard nor fan hub
                    // becomes 8, so it never equals the requested index and the handlers write 8
                    // back to SelectedIndex.
                    destinationIndex = GroupIdentificationDescription.TemperatureInputCount - 1;
                    break;
            }
        }

        void EnableTemperatureInputToggleButton(int fanControlIndex)
        {
            // Vendors other than Intel and AMD leave every button's enabled state unchanged.
            switch (ProcessorBasicInfo.Instance.Vendor)
            {
                case Norrano.Processor.ProcessorVendors.Intel:
                    EnableTemperatureInputToggleButton4IntelPlatform(fanControlIndex);
                    break;
                case Norrano.Processor.ProcessorVendors.AMD:
                    EnableTemperatureInputToggleButton4AmdPlatform(fanControlIndex);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Default nine-input enable rule. The first six buttons are enabled in both branches, and
        /// only the four extra buttons depend on the fan control index.
        /// </summary>
        void EnableTemperatureInputToggleButton9(int fanControlIndex)
        {
            bool enableValue = false;
            bool enableIt8792 = false;

            // Fan control indexes 0 to 4 disable and collapse the four extra buttons, while 5 and
            // above enable and show them. For example, 4 hides vgaToggleButton and 5 shows it.
            if (fanControlIndex < 5)
            {
                enableValue = true;
                enableIt8792 = false;
            }
            else
            {
                enableValue = true;
                enableIt8792 = true;
            }

            this.system1ToggleButton.IsEnabled = enableValue;
            this.pchToggleButton.IsEnabled = enableValue;
            this.cpuToggleButton.IsEnabled = enableValue;
            this.pcieX16ToggleButton.IsEnabled = enableValue;
            this.vrmToggleButton.IsEnabled = enableValue;
            this.ec1ToggleButton.IsEnabled = enableValue;

            EnableTemperatureInputToggleButton4It8792(this.pcie2ndX16ToggleButton, enableIt8792);
            EnableTemperatureInputToggleButton4It8792(this.ec2ToggleButton, enableIt8792);
            EnableTemperatureInputToggleButton4It8792(this.system2ToggleButton, enableIt8792);
            EnableTemperatureInputToggleButton4It8792(this.vgaToggleButton, enableIt8792);
        }
        /// <summary>
        /// Sets IsEnabled and switches only between Visible and Collapsed. A button marked Hidden
        /// as unused matches neither branch and stays Hidden even when enabled.
        /// </summary>
        void EnableTemperatureInputToggleButton4It8792(TemperatureToggleButton obj, bool bEnableIt8792)
        {
            obj.IsEnabled = bEnableIt8792;

            if ((bEnableIt8792 == false) && (obj.Visibility == Visibility.Visible))
            {
                obj.Visibility = Visibility.Collapsed;
            }
            else if (bEnableIt8792 && (obj.Visibility == Visibility.Collapsed))
            {
                obj.Visibility = Visibility.Visible;
            }
        }

        void EnableTemperatureInputToggleButton4IntelPlatform(int fanControlIndex)
        {
            MotherboardGroupIdentification mbInfo = 0;

            // Uses this.TemperatureInputCount together with HealthNumber cast to a group id to
            // pick the enable rule. Any count other than 8 or 9 leaves the buttons as they are.
            switch (this.TemperatureInputCount)
            {
                case 8:
                    // Legacy.
                    mbInfo = (MotherboardGroupIdentification)this.HealthNumber;

                    switch (mbInfo)
                    {
                        case MotherboardGroupIdentification.X299_AORUS_MASTER_Rev10_MGID:
                        case MotherboardGroupIdentification.X299_DESIGNARE_EX_Rev10_MGID:
                            EnableTemperatureInputToggleButton84IntelMGID2005080B(fanControlIndex);
                            break;
                        default:
                            break;
                    }
                    break;

                case 9:
                    mbInfo = (MotherboardGroupIdentification)this.HealthNumber;
                    switch (mbInfo)
                    {
                        case MotherboardGroupIdentification.MGID_1006090B:
                            EnableTemperatureInputToggleButton94IntelMGID1006090B(fanControlIndex);
                            break;
                        case MotherboardGroupIdentification.MGID_4006090B:
                        case MotherboardGroupIdentification.MGID_4106090B:
                        case MotherboardGroupIdentification.MGID_6406090B:
                            EnableTemperatureInputToggleButton94IntelMGID4006090B(fanControlIndex);
                            break;
                        default:
                            // Nine-input boards not listed here use the generic rule with its
                            // threshold of 5.
                            EnableTemperatureInputToggleButton9(fanControlIndex);
                            break;
                    }
                    break;

                default:
                    break;

            }
        }

        /// <summary>
        /// Uses a threshold of 3 instead of 5 and touches only three extra buttons, so
        /// vgaToggleButton keeps whatever state it already had.
        /// </summary>
        void EnableTemperatureInputToggleButton94IntelMGID1006090B(int fanControlIndex)
        {
            bool enableValue = false;
            bool enableIt8792 = false;

            // Fan control index 2 collapses the extra buttons and index 3 shows them.
            if (fanControlIndex < 3)
            {
                enableValue = true;
                enableIt8792 = false;
            }
            else
            {
                enableValue = true;
                enableIt8792 = true;
            }

            this.system1ToggleButton.IsEnabled = enableValue;
            this.pchToggleButton.IsEnabled = enableValue;
            this.cpuToggleButton.IsEnabled = enableValue;
            this.pcieX16ToggleButton.IsEnabled = enableValue;
            this.vrmToggleButton.IsEnabled = enableValue;
            this.ec1ToggleButton.IsEnabled = enableValue;

            EnableTemperatureInputToggleButton4It8792(this.pcie2ndX16ToggleButton, enableIt8792);
            EnableTemperatureInputToggleButton4It8792(this.ec2ToggleButton, enableIt8792);
            EnableTemperatureInputToggleButton4It8792(this.system2ToggleButton, enableIt8792);
        }
        /// <summary>
        /// Same threshold of 3 as the 1006090B rule, but vgaToggleButton is included among the
        /// extra buttons.
        /// </summary>
        void EnableTemperatureInputToggleButton94IntelMGID4006090B(int fanControlIndex)
        {
            bool enableValue = false;
            bool enableIt8792 = false;

            if (fanControlIndex < 3)
            {
                enableValue = true;
                enableIt8792 = false;
            }
            else
            {
                enableValue = true;
                enableIt8792 = true;
            }

            this.system1ToggleButton.IsEnabled = enableValue;
            this.pchToggleButton.IsEnabled = enableValue;
            this.cpuToggleButton.IsEnabled = enableValue;
            this.pcieX16ToggleButton.IsEnabled = enableValue;
            this.vrmToggleButton.IsEnabled = enableValue;
            this.ec1ToggleButton.IsEnabled = enableValue;

            EnableTemperatureInputToggleButton4It8792(this.pcie2ndX16ToggleButton, enableIt8792);
            EnableTemperatureInputToggleButton4It8792(this.ec2ToggleButton, enableIt8792);
            EnableTemperatureInputToggleButton4It8792(this.system2ToggleButton, enableIt8792);
            EnableTemperatureInputToggleButton4It8792(this.vgaToggleButton, enableIt8792);
        }
        /// <summary>
        /// Only fan control index 4 enables the three extra buttons. Indexes 3 and 5 both collapse
        /// them, and vgaToggleButton is not touched.
        /// </summary>
        void EnableTemperatureInputToggleButton84IntelMGID2005080B(int fanControlIndex)
        {
            bool enableValue = false;
            bool enableIt8792 = false;

            if (fanControlIndex == 4)
            {
                enableValue = true;
                enableIt8792 = true;
            }
            else
            {
                enableValue = true;
                enableIt8792 = false;
            }

            this.system1ToggleButton.IsEnabled = enableValue;
            this.pchToggleButton.IsEnabled = enableValue;
            this.cpuToggleButton.IsEnabled = enableValue;
            this.pcieX16ToggleButton.IsEnabled = enableValue;
            this.vrmToggleButton.IsEnabled = enableValue;
            this.ec1ToggleButton.IsEnabled = enableValue;

            EnableTemperatureInputToggleButton4It8792(this.pcie2ndX16ToggleButton, enableIt8792);
            EnableTemperatureInputToggleButton4It8792(this.ec2ToggleButton, enableIt8792);
            EnableTemperatureInputToggleButton4It8792(this.system2ToggleButton, enableIt8792);
        }

        void EnableTemperatureInputToggleButton4AmdPlatform(int fanControlIndex)
        {
            // On AMD, only a nine-input layout changes enabled states, using the generic threshold
            // of 5.
            switch (this.TemperatureInputCount)
            {
                case 9:
                    EnableTemperatureInputToggleButton9(fanControlIndex);
                    break;
                default:
                    break;

            }
        }

        /// <summary>
        /// Copies sensor readings into every visible temperature button on MotherboardCanvas. Each
        /// button's input index is mapped to a sensor title, which is then looked up among the
        /// temperature entries.
        /// </summary>
        void ShowHardwareMonitor(HardwareMonitoredDataCollection newHardwareMonitoredDatas)
        {
            TemperatureToggleButton temperatureInput = null;
            int ts_index = 0;
            string temperatureTitle = string.Empty;
            int hardwareIndex = 0;

            // An empty reading collection or an empty canvas leaves every displayed value
            // unchanged.
            if (newHardwareMonitoredDatas.Count == 0)
            {
                return;
            }

            if (MotherboardCanvas.Children.Count == 0)
            {
                return;
            }

            for (int i = 0; i < MotherboardCanvas.Children.Count; i++)
            {
                temperatureInput = null;
                temperatureInput = MotherboardCanvas.Children[i] as TemperatureToggleButton;
                // Collapsed and Hidden buttons, and canvas children of other types, are skipped
                // without a lookup.
                if (temperatureInput != null && temperatureInput.Visibility == Visibility.Visible)
                {
                    ts_index = temperatureInput.TemperatureInputIndex;
                    // Smaller layouts read button index 8 as input 5. With exactly four inputs,
                    // button index 4 is read as input 3. A nine-input layout uses the index as it
                    // is.
                    if (this.TemperatureInputCount < 9)
                    {
                        if (ts_index == 8)
                        {
                            ts_index = 5;
                        }
                        else if ((this.TemperatureInputCount == 4) && (ts_index == 4))
                        {
                            ts_index = 3;
                        }
                    }

                    RetrieveTemperatureTitle(ts_index, out temperatureTitle);
                    hardwareIndex = FindData.IndexOf(
                        Norrano.EnvironmentControl.Common.HardwareMonitor.SensorTypes.Temperature,
                        temperatureTitle,
                        ref newHardwareMonitoredDatas);

                    // The first button without a matching sensor ends the whole pass, so buttons
                    // later in canvas order keep their previous values.
                    if (hardwareIndex == -1)
                    {
                        return;
                    }

                    temperatureInput.TemperatureValue = newHardwareMonitoredDatas[hardwareIndex].Value;
                }
            }
        }

        /// <summary>
        /// Show the temperature toggle button by self property.
        /// </summary>
        /// <param name="bEnableUserControl"></param>
        void ShowTemperatureToggleButtonBySelfProperty(bool bEnableUserControl)
        {
            // When enabled, every button is offered to ShowTemperatureToggleButton, which restores
            // only those whose input index was recorded by an earlier hide pass.
            if (bEnableUserControl)
            {
                ShowTemperatureToggleButton(this.system1ToggleButton);
                ShowTemperatureToggleButton(this.pchToggleButton);
                ShowTemperatureToggleButton(this.cpuToggleButton);
                ShowTemperatureToggleButton(this.pcieX16ToggleButton);
                ShowTemperatureToggleButton(this.vrmToggleButton);
                ShowTemperatureToggleButton(this.ec1ToggleButton);
                ShowTemperatureToggleButton(this.pcie2ndX16ToggleButton);
                ShowTemperatureToggleButton(this.ec2ToggleButton);
                ShowTemperatureToggleButton(this.system2ToggleButton);
                ShowTemperatureToggleButton(this.vgaToggleButton);
            }
            else
            {
                // When disabled, visible unchecked buttons are collapsed and recorded, and a
                // checked button keeps its visibility.
                HideTemperatureToggleButton(this.system1ToggleButton);
                HideTemperatureToggleButton(this.pchToggleButton);
                // For CPU temperature input.
                if ((this.cpuToggleButton.IsChecked == true) &&
                    (this.cpuToggleButton.Visibility != Visibility.Visible))
                {
                    // A checked CPU button that is not visible is forced visible here without
                    // being recorded in the table, so a later show pass does not act on it.
                    this.cpuToggleButton.Visibility = Visibility.Visible;
                }
                else
                {
                    HideTemperatureToggleButton(this.cpuToggleButton);
                }
                HideTemperatureToggleButton(this.pcieX16ToggleButton);
                HideTemperatureToggleButton(this.vrmToggleButton);
                HideTemperatureToggleButton(this.ec1ToggleButton);
                HideTemperatureToggleButton(this.pcie2ndX16ToggleButton);
                HideTemperatureToggleButton(this.ec2ToggleButton);
                HideTemperatureToggleButton(this.system2ToggleButton);
                HideTemperatureToggleButton(this.vgaToggleButton);
            }
        }
        /// <summary>
        /// Try to show the target toggle button according to the visible table.
        /// </summary>
        /// <param name="targetToggleButton"></param>
        void ShowTemperatureToggleButton(TemperatureToggleButton targetToggleButton)
        {
            // Restores one button collapsed by HideTemperatureToggleButton and consumes its table
            // entry, so each recorded hide is undone at most once.
            int index = 0;

            // A Hidden button counts as unused and is never shown, even if its index is in the
            // table.
            if (CheckUnusedTemperatureToggleButton(targetToggleButton))
            {
                return;
            }

            if (m_temperatureVisibleTable == null || m_temperatureVisibleTable.Count == 0)
            {
                return;
            }

            // The table is keyed by TemperatureInputIndex, so a button that was never hidden by a
            // hide pass has no entry and stays as it is.
            index = m_temperatureVisibleTable.IndexOf(targetToggleButton.TemperatureInputIndex);
            if (index == -1)
            {
                return;
            }

            // Remove the target item from list.
            m_temperatureVisibleTable.RemoveAt(index);

            if (targetToggleButton.Visibility != Visibility.Visible)
            {
                targetToggleButton.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// Try to hide the target toggle button.
        /// </summary>
        /// <param name="targetToggleButton"></param>
        void HideTemperatureToggleButton(TemperatureToggleButton targetToggleButton)
        {
            // The table is created on first use, so a show pass before any hide pass finds it null
            // or empty and does nothing.
            if (m_temperatureVisibleTable == null)
            {
                m_temperatureVisibleTable = new List<int>();
            }

            // Only buttons that are visible and explicitly unchecked are collapsed, and only those
            // are recorded. A null IsChecked does not equal false, so such a button stays visible.
            if (targetToggleButton.Visibility == Visibility.Visible && targetToggleButton.IsChecked == false)
            {
                if (targetToggleButton.Visibility != Visibility.Collapsed)
                {
                    targetToggleButton.Visibility = Visibility.Collapsed;
                }
                m_temperatureVisibleTable.Add(targetToggleButton.TemperatureInputIndex);
            }
        }
        /// <summary>
        /// Verify the visibility of target toggle button.
        /// </summary>
        /// <param name="targetToggleButton"></param>
        /// <returns></returns>
        bool CheckUnusedTemperatureToggleButton(TemperatureToggleButton targetToggleButton)
        {
            // Hidden, not Collapsed, is the marker for an unused input. Collapsed is used only for
            // temporarily hidden buttons.
            return targetToggleButton.Visibility == Visibility.Hidden;
        }
        /// <summary>
        /// To purify the visibility of target toggle button.
        /// </summary>
        /// <param name="targetToggleButton"></param>
        void HideUnusedTemperatureToggleButton(TemperatureToggleButton targetToggleButton)
        {
            // Setting Hidden excludes the button from both the show pass and the enable helper,
            // because each of those switches only between Visible and Collapsed.
            if (targetToggleButton.Visibility != Visibility.Hidden)
            {
                targetToggleButton.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Store the fan controller config index and the enable/disable attribute of Temperature Source.
        /// </summary>
        /// <param name="newFanControlIndex"></param>
        void HandleOnFanControlIndexChanged(int newFanControlIndex)
        {
            bool bEnableUserControl = false;

            // Negative fan control indexes are ignored, leaving enabled and visible states
            // unchanged.
            if (newFanControlIndex < 0)
            {
                return;
            }

            bEnableUserControl = this.IsEnabled;

            // Enable rules run first, so buttons they collapse or show are already in their new
            // state when the show or hide pass below reads Visibility.
            EnableTemperatureInputToggleButton(newFanControlIndex);

            // The visibility pass runs only once an input is selected, matching the condition used
            // by the IsEnabled change handler.
            if (this.SelectedIndex >= 0)
            {
                ShowTemperatureToggleButtonBySelfProperty(bEnableUserControl);
            }
        }

        /// <summary>
        /// Mark down the fan selection status.
        /// </summary>
        private void FanPositionTemperatureInPanel_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            bool bEnableUserControl = false;

            // The new IsEnabled value comes from the event arguments, because this handler reacts
            // to that property changing.
            bEnableUserControl = (bool)e.NewValue;

            // Both a fan control index and a selected input must be set before visibility follows
            // the enabled state. Otherwise the change is only noted and the buttons keep their
            // visibility.
            if (this.FanControlIndex >= 0 && this.SelectedIndex >= 0)
            {
                ShowTemperatureToggleButtonBySelfProperty(bEnableUserControl);
            }
        }
    }
}
