/*
 * Lays out the temperature-source toggle buttons on the panel's canvas for the detected
 * motherboard. Each layout method gives the buttons it uses an input index, a title from
 * RetrieveTemperatureTitle, an input position, an EC control flag and a canvas location, then
 * disables and hides the rest. ChangePosition4IntelTemperatureInputCount parses the description's
 * group number and sends known Intel group identifiers to a per-family handler. Anything else goes
 * to a generic handler keyed on the board's temperature input count. The handlers only choose
 * which component positions to pass to the layout methods named for nine, six, four or three
 * inputs, and each reports success as a bool. Every layout writes to the same named buttons, so
 * each call rewrites whatever properties it sets on them.
 */
using Norrano.EnvironmentControl.Common.Mainboard;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using MB.CPNT.EZTune.Utilities.Temperature;
using System;
using System.Windows;
using System.Windows.Controls;

namespace MB.CPNT.EZTune.Fan
{
    /// <summary>
    /// Interaction logic for FanPositionTemperatureInPanel.xaml
    /// </summary>
    public partial class FanPositionTemperatureInPanel : UserControl
    {
        /// <summary>
        /// Three-input layout that uses fixed canvas coordinates instead of form-factor lookups.
        /// System1, PCH and CPU get inputs 0, 1 and 2 in that order, and every other button, VGA
        /// included, is disabled and hidden.
        /// </summary>
        private void ChangePosition4TemperatureInputCount3MicroATX()
        {
            // index counts the inputs handed out so far; it reaches 3 after the CPU button.
            int index = 0;
            string TempTitle = string.Empty;

            // The title is fetched with the current index before the post-increment below, so each
            // button's title and TemperatureInputIndex refer to the same input. For example,
            // System1 gets title and index 0, then index becomes 1 for PCH.
            RetrieveTemperatureTitle(index, out TempTitle);
            system1ToggleButton.TemperatureTitle = TempTitle;

            system1ToggleButton.TemperatureInputIndex = index++;
            system1ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_1;
            // EC control is off for all three motherboard sensors; ChangePosition4VGA is the only
            // method in this file that sets ECControlStatus to true.
            system1ToggleButton.ECControlStatus = false;
            system1ToggleButton.IsEnabled = true;

            RetrieveTemperatureTitle(index, out TempTitle);
            pchToggleButton.TemperatureTitle = TempTitle;

            pchToggleButton.TemperatureInputIndex = index++;
            pchToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCH;
            pchToggleButton.ECControlStatus = false;
            pchToggleButton.IsEnabled = true;

            RetrieveTemperatureTitle(index, out TempTitle);
            cpuToggleButton.TemperatureTitle = TempTitle;

            cpuToggleButton.TemperatureInputIndex = index++;
            cpuToggleButton.TemperatureInputPosition = TemperatureInputPositions.Processor;
            cpuToggleButton.ECControlStatus = false;
            cpuToggleButton.IsEnabled = true;

            // Visibility is written only when it differs, so buttons that are already visible are
            // left as they are.
            if (system1ToggleButton.Visibility != System.Windows.Visibility.Visible)
            {
                system1ToggleButton.Visibility = System.Windows.Visibility.Visible;
            }
            if (pchToggleButton.Visibility != System.Windows.Visibility.Visible)
            {
                pchToggleButton.Visibility = System.Windows.Visibility.Visible;
            }
            if (cpuToggleButton.Visibility != System.Windows.Visibility.Visible)
            {
                cpuToggleButton.Visibility = System.Windows.Visibility.Visible;
            }

            // The unused buttons are disabled before being hidden; HideButton4VGA also clears the
            // VGA button's EC flag, which these plain disables do not do for the others.
            vrmToggleButton.IsEnabled = false;
            pcieX16ToggleButton.IsEnabled = false;
            ec1ToggleButton.IsEnabled = false;
            pcie2ndX16ToggleButton.IsEnabled = false;
            ec2ToggleButton.IsEnabled = false;
            system2ToggleButton.IsEnabled = false;
            vgaToggleButton.IsEnabled = false;

            HideUnusedTemperatureToggleButton(pcieX16ToggleButton);
            HideUnusedTemperatureToggleButton(vrmToggleButton);
            HideUnusedTemperatureToggleButton(ec1ToggleButton);
            HideUnusedTemperatureToggleButton(pcie2ndX16ToggleButton);
            HideUnusedTemperatureToggleButton(ec2ToggleButton);
            HideUnusedTemperatureToggleButton(system2ToggleButton);
            HideButton4VGA();

            // Hard-coded positions for this layout: System1 at (20, 450), PCH at (340, 400) and
            // CPU at (200, 200), whatever the form factor.
            Canvas.SetLeft(system1ToggleButton, 20);
            Canvas.SetTop(system1ToggleButton, 450);

            Canvas.SetLeft(pchToggleButton, 340);
            Canvas.SetTop(pchToggleButton, 400);

            Canvas.SetLeft(cpuToggleButton, 200);
            Canvas.SetTop(cpuToggleButton, 200);
        }

        /// <summary>
        /// ATX form of the three-input layout, with the same buttons and indices 0 to 2. Each
        /// button also records a MotherboardLayoutComponentPositions value, and its canvas point is
        /// looked up from the form factor and that position. Visibility is assigned unconditionally
        /// here, not only when it differs.
        /// </summary>
        private void ChangePosition4TemperatureInputCount3ATX(MotherboardFormFactors newMotherboardFormFactor)
        {
            int index = 0;
            string TempTitle = string.Empty;
            // The coordinate lookups below read this copy, which holds the same value as the
            // parameter.
            MotherboardFormFactors oldMotherboardFormFactor = newMotherboardFormFactor;

            // Default point; each lookup below overwrites it before it is used.
            Point coordinate = new Point();

            RetrieveTemperatureTitle(index, out TempTitle);
            system1ToggleButton.TemperatureTitle = TempTitle;

            system1ToggleButton.TemperatureInputIndex = index++;
            system1ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_1;
            system1ToggleButton.ECControlStatus = false;
            system1ToggleButton.IsEnabled = true;
            system1ToggleButton.Visibility = System.Windows.Visibility.Visible;
            // ComponentPosition must be set before the coordinate lookups at the end, which read
            // it back from the button.
            system1ToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.FrontOfLastPCIeSlot;

            RetrieveTemperatureTitle(index, out TempTitle);
            pchToggleButton.TemperatureTitle = TempTitle;

            pchToggleButton.TemperatureInputIndex = index++;
            pchToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCH;
            pchToggleButton.ECControlStatus = false;
            pchToggleButton.IsEnabled = true;
            pchToggleButton.Visibility = System.Windows.Visibility.Visible;
            pchToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.PCH;

            RetrieveTemperatureTitle(index, out TempTitle);
            cpuToggleButton.TemperatureTitle = TempTitle;

            cpuToggleButton.TemperatureInputIndex = index++;
            cpuToggleButton.TemperatureInputPosition = TemperatureInputPositions.Processor;
            cpuToggleButton.ECControlStatus = false;
            cpuToggleButton.IsEnabled = true;
            cpuToggleButton.Visibility = System.Windows.Visibility.Visible;
            cpuToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.CPU;

            vrmToggleButton.IsEnabled = false;
            pcieX16ToggleButton.IsEnabled = false;
            ec1ToggleButton.IsEnabled = false;
            pcie2ndX16ToggleButton.IsEnabled = false;
            ec2ToggleButton.IsEnabled = false;
            system2ToggleButton.IsEnabled = false;
            vgaToggleButton.IsEnabled = false;

            HideUnusedTemperatureToggleButton(pcieX16ToggleButton);
            HideUnusedTemperatureToggleButton(vrmToggleButton);
            HideUnusedTemperatureToggleButton(ec1ToggleButton);
            HideUnusedTemperatureToggleButton(pcie2ndX16ToggleButton);
            HideUnusedTemperatureToggleButton(ec2ToggleButton);
            HideUnusedTemperatureToggleButton(system2ToggleButton);
            HideButton4VGA();

            // TemperatureCoordinateAssistant.To maps a form factor and a component position to a
            // canvas Point; X becomes the Left offset and Y the Top offset.
            coordinate = TemperatureCoordinateAssistant.To(oldMotherboardFormFactor, system1ToggleButton.ComponentPosition);
            Canvas.SetLeft(system1ToggleButton, coordinate.X);
            Canvas.SetTop(system1ToggleButton, coordinate.Y);

            coordinate = TemperatureCoordinateAssistant.To(oldMotherboardFormFactor, pchToggleButton.ComponentPosition);
            Canvas.SetLeft(pchToggleButton, coordinate.X);
            Canvas.SetTop(pchToggleButton, coordinate.Y);

            coordinate = TemperatureCoordinateAssistant.To(oldMotherboardFormFactor, cpuToggleButton.ComponentPosition);
            Canvas.SetLeft(cpuToggleButton, coordinate.X);
            Canvas.SetTop(cpuToggleButton, coordinate.Y);
        }

        /// <summary>
        /// Configures the graphics-card temperature button at a canvas point supplied by the
        /// caller. Its input index comes from ToVgaTemperatureInputIndex(0) rather than a running
        /// counter, and the title is fetched for that same index. The button is shown only when
        /// CheckGpuCardExist returns true; otherwise it is hidden but still positioned.
        /// </summary>
        private void ChangePosition4VGA(bool bEnableIt8686, double canvasLeft, double canvasTop)
        {
            int index = 0;
            string TempTitle = string.Empty;

            index = ToVgaTemperatureInputIndex(0);
            RetrieveTemperatureTitle(index, out TempTitle);
            vgaToggleButton.TemperatureTitle = TempTitle;

            vgaToggleButton.TemperatureInputIndex = index;
            vgaToggleButton.TemperatureInputPosition = TemperatureInputPositions.GraphicsCard;
            vgaToggleButton.ECControlStatus = true;
            // Enabled state is the inverse of the flag, so passing true leaves the button disabled
            // even when a GPU is found and the button is visible.
            vgaToggleButton.IsEnabled = (!bEnableIt8686);
            // The button records the PCIe x16 slot as its component position, but its canvas
            // location comes from the arguments rather than a coordinate lookup.
            vgaToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.PCIEX16Slot;

            if (CheckGpuCardExist() == true)
            {
                vgaToggleButton.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                HideUnusedTemperatureToggleButton(vgaToggleButton);
            }

            // Left and Top are applied in both branches, so the coordinates are updated even when
            // the button is hidden.
            Canvas.SetLeft(vgaToggleButton, canvasLeft);
            Canvas.SetTop(vgaToggleButton, canvasTop);
        }

        /// <summary>
        /// Puts the VGA button in its inactive state: EC control off, disabled, and Hidden rather
        /// than Collapsed. Both three-input layouts call this.
        /// </summary>
        private void HideButton4VGA()
        {
            vgaToggleButton.ECControlStatus = false;
            vgaToggleButton.IsEnabled = false;

            // Visibility is written only when it is not already Hidden.
            if (vgaToggleButton.Visibility != Visibility.Hidden)
            {
                vgaToggleButton.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Chooses the layout for an Intel board. The parsed group identifier picks a family
        /// handler: the nine listed 2x and 5x identifiers share one, and the 7x, 8x and 9x families
        /// each have their own. Any other value, including None, goes to the generic handler, which
        /// is the only path that uses newFormFactor. The handler's bool is returned unchanged.
        /// </summary>
        private bool ChangePosition4IntelTemperatureInputCount(MotherboardFormFactors newFormFactor,
                                                               MotherboardGroupIdentificationBasicDescription newDescription)
        {
            bool bResult = false;
            MotherboardGroupIdentification intelMGID = MotherboardGroupIdentification.None;

            // This parse sits outside any try block, so an exception from the parser, or from a
            // null newDescription, reaches the caller instead of becoming false.
            intelMGID = MotherboardGroupParser.To(newDescription.GroupNumber);
            switch (intelMGID)
            {
                // These identifiers, the two 5x ones included, use the handler that chooses by
                // TemperatureInputCount.
                case MotherboardGroupIdentification.MGID20050809:
                case MotherboardGroupIdentification.MGID2005080B:
                case MotherboardGroupIdentification.MGID2008090B:
                case MotherboardGroupIdentification.MGID2108090B:
                case MotherboardGroupIdentification.MGID2208090B:
                case MotherboardGroupIdentification.MGID2308090B:
                case MotherboardGroupIdentification.MGID2408090B:
                case MotherboardGroupIdentification.MGID5008090A:
                case MotherboardGroupIdentification.MGID5108090A:
                    {
                        bResult = ChangePosition4IntelTemperatureInputCount4MGID2XXXXXXX(newDescription);
                    }
                    break;

                // The 7x, 8x and 9x handlers parse the group number again themselves and ignore
                // the input count.
                case MotherboardGroupIdentification.MGID7106090B:
                case MotherboardGroupIdentification.MGID7108090B:
                case MotherboardGroupIdentification.MGID710A090A:
                case MotherboardGroupIdentification.MGID710A090B:
                case MotherboardGroupIdentification.MGID7208090B:
                case MotherboardGroupIdentification.MGID730A090B:
                    {
                        bResult = ChangePosition4IntelTemperatureInputCount4MGID7XXXXXXX(newDescription);
                    }
                    break;

                case MotherboardGroupIdentification.MGID8008090A:
                case MotherboardGroupIdentification.MGID8008090B:
                case MotherboardGroupIdentification.MGID800A0909:
                case MotherboardGroupIdentification.MGID800A090A:
                case MotherboardGroupIdentification.MGID8108090A:
                case MotherboardGroupIdentification.MGID810A090A:
                    {
                        bResult = ChangePosition4IntelTemperatureInputCount4MGID8XXXXXXX(newDescription);
                    }
                    break;

                case MotherboardGroupIdentification.MGID9008090A:
                case MotherboardGroupIdentification.MGID9008090B:
                case MotherboardGroupIdentification.MGID900A0909:
                case MotherboardGroupIdentification.MGID900A090A:
                case MotherboardGroupIdentification.MGID9108090A:
                case MotherboardGroupIdentification.MGID910A090A:
                    {
                        bResult = ChangePosition4IntelTemperatureInputCount4MGID9XXXXXXX(newDescription);
                    }
                    break;

                default:
                    {
                        bResult = ChangePosition4IntelTemperatureInputCount4Generic(newFormFactor, newDescription);
                    }
                    break;
            }

            return bResult;
        }

        /// <summary>
        /// Fallback that chooses a layout from newDescription.TemperatureInputCount. Counts 9 and 8
        /// both use the nine-input method, with 8 passing None for the second PCIe x16 position.
        /// Counts 6 and 5 both use the Intel six-input method, with 5 passing None for the EC2
        /// position. Counts 4 and 3 have their own methods. Any other count, such as 7 or 0,
        /// returns false without touching the buttons.
        /// </summary>
        private bool ChangePosition4IntelTemperatureInputCount4Generic(MotherboardFormFactors newFormFactor,
                                                                       MotherboardGroupIdentificationBasicDescription newDescription)
        {
            bool bResult = false;
            int temperatureInputCount = 0;

            // Default component positions passed to the layout methods; the 8 and 5 cases replace
            // one of them with None before the call.
            MotherboardLayoutComponentPositions motherboardVrmComponentPosition = MotherboardLayoutComponentPositions.PCH;
            MotherboardLayoutComponentPositions motherboardSystem1ComponentPosition = MotherboardLayoutComponentPositions.RightSideOfCPU;
            MotherboardLayoutComponentPositions motherboardSystem2ComponentPosition = MotherboardLayoutComponentPositions.LeftSideOfATXPowerConnector24pin;
            MotherboardLayoutComponentPositions motherboardPCIE2ndX16ComponentPosition = MotherboardLayoutComponentPositions.BackOfLastPCIeSlot;
            MotherboardLayoutComponentPositions motherboardEC2ComponentPosition = MotherboardLayoutComponentPositions.BottomLeftCornerOfPCH2;


            // Any exception from reading the description or from a layout call yields false;
            // buttons changed before the throw keep their new values.
            try
            {
                temperatureInputCount = newDescription.TemperatureInputCount;
                switch (temperatureInputCount)
                {
                    case 9:
                        {
                            ChangePosition4TemperatureInputCount9(true, motherboardVrmComponentPosition, motherboardSystem1ComponentPosition, motherboardSystem2ComponentPosition, motherboardPCIE2ndX16ComponentPosition);
                            bResult = true;
                        }
                        break;
                    case 8:
                        {
                            motherboardPCIE2ndX16ComponentPosition = MotherboardLayoutComponentPositions.None;
                            ChangePosition4TemperatureInputCount9(true, motherboardVrmComponentPosition, motherboardSystem1ComponentPosition, motherboardSystem2ComponentPosition, motherboardPCIE2ndX16ComponentPosition);
                            bResult = true;
                        }
                        break;
                    case 6:
                        {
                            ChangePosition4IntelTemperatureInputCount6(newFormFactor, motherboardEC2ComponentPosition);
                            bResult = true;
                        }
                        break;
                    case 5:
                        {
                            motherboardEC2ComponentPosition = MotherboardLayoutComponentPositions.None;
                            ChangePosition4IntelTemperatureInputCount6(newFormFactor, motherboardEC2ComponentPosition);
                            bResult = true;
                        }
                        break;
                    case 4:
                        {
                            ChangePosition4IntelTemperatureInputCount4(newFormFactor);
                            bResult = true;
                        }
                        break;
                    case 3:
                        {
                            // Three inputs take the ATX variant, whose coordinates depend on
                            // newFormFactor.
                            ChangePosition4TemperatureInputCount3ATX(newFormFactor);
                            bResult = true;
                        }
                        break;
                    default:
                        {
                            bResult = false;
                        }
                        break;
                }
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Handler for the 2x and 5x group. It makes the same count-driven choice as the generic
        /// handler, but only for 9 and 8 inputs, with the system sensors at the front and right
        /// side of the CPU. Any other count returns false with no buttons changed.
        /// </summary>
        private bool ChangePosition4IntelTemperatureInputCount4MGID2XXXXXXX(MotherboardGroupIdentificationBasicDescription newDescription)
        {
            bool bResult = false;
            int temperatureInputCount = 0;

            MotherboardLayoutComponentPositions motherboardVrmComponentPosition = MotherboardLayoutComponentPositions.PCH;
            MotherboardLayoutComponentPositions motherboardSystem1ComponentPosition = MotherboardLayoutComponentPositions.FrontOfCPU;
            MotherboardLayoutComponentPositions motherboardSystem2ComponentPosition = MotherboardLayoutComponentPositions.RightSideOfCPU;
            MotherboardLayoutComponentPositions motherboardPCIE2ndX16ComponentPosition = MotherboardLayoutComponentPositions.BackOfLastPCIeSlot;

            try
            {
                temperatureInputCount = newDescription.TemperatureInputCount;
                switch (temperatureInputCount)
                {
                    // Nine inputs: all four positions are passed as initialized.
                    case 9:
                        {
                            ChangePosition4TemperatureInputCount9(true, motherboardVrmComponentPosition, motherboardSystem1ComponentPosition, motherboardSystem2ComponentPosition, motherboardPCIE2ndX16ComponentPosition);
                            bResult = true;
                        }
                        break;
                    case 8:
                        {
                            // Eight inputs: the same call with the second PCIe x16 position set to
                            // None.
                            motherboardPCIE2ndX16ComponentPosition = MotherboardLayoutComponentPositions.None;
                            ChangePosition4TemperatureInputCount9(true, motherboardVrmComponentPosition, motherboardSystem1ComponentPosition, motherboardSystem2ComponentPosition, motherboardPCIE2ndX16ComponentPosition);
                            bResult = true;
                        }
                        break;
                    default:
                        {
                            bResult = false;
                        }
                        break;
                }
            }
            catch
            {
                // Exceptions from the layout call are turned into false.
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Handler for the 7x family. It ignores TemperatureInputCount and always calls the
        /// nine-input layout, choosing the System2 and second PCIe x16 positions per identifier.
        /// The defaults RightSideOfDDR1 and RightSideOfDDR2 serve 710A090A, 710A090B and 730A090B.
        /// An identifier outside the switch returns false with no change.
        /// </summary>
        private bool ChangePosition4IntelTemperatureInputCount4MGID7XXXXXXX(MotherboardGroupIdentificationBasicDescription newDescription)
        {
            bool bResult = false;
            MotherboardGroupIdentification intelMGID = MotherboardGroupIdentification.None;

            MotherboardLayoutComponentPositions motherboardVrmComponentPosition = MotherboardLayoutComponentPositions.PCH;
            MotherboardLayoutComponentPositions motherboardSystem1ComponentPosition = MotherboardLayoutComponentPositions.FrontOfCPU;
            MotherboardLayoutComponentPositions motherboardSystem2ComponentPosition = MotherboardLayoutComponentPositions.RightSideOfDDR1;
            MotherboardLayoutComponentPositions motherboardPCIE2ndX16ComponentPosition = MotherboardLayoutComponentPositions.RightSideOfDDR2;

            try
            {
                // The group number is parsed again here, inside the try, so a parse failure in
                // this handler becomes false.
                intelMGID = MotherboardGroupParser.To(newDescription.GroupNumber);
                switch (intelMGID)
                {
                    case MotherboardGroupIdentification.MGID710A090A:
                    case MotherboardGroupIdentification.MGID710A090B:
                    case MotherboardGroupIdentification.MGID730A090B:
                        {
                            ChangePosition4TemperatureInputCount9(true, motherboardVrmComponentPosition, motherboardSystem1ComponentPosition, motherboardSystem2ComponentPosition, motherboardPCIE2ndX16ComponentPosition);
                            bResult = true;
                        }
                        break;
                    // Each remaining case overrides only System2 and the second x16 position; the
                    // VRM and System1 positions keep their defaults.
                    case MotherboardGroupIdentification.MGID7108090B:
                        {
                            motherboardSystem2ComponentPosition = MotherboardLayoutComponentPositions.BackOfLastPCIeSlot;
                            motherboardPCIE2ndX16ComponentPosition = MotherboardLayoutComponentPositions.LeftSideOfATXPowerConnector24pin;
                            ChangePosition4TemperatureInputCount9(true, motherboardVrmComponentPosition, motherboardSystem1ComponentPosition, motherboardSystem2ComponentPosition, motherboardPCIE2ndX16ComponentPosition);
                            bResult = true;
                        }
                        break;
                    case MotherboardGroupIdentification.MGID7208090B:
                        {
                            motherboardSystem2ComponentPosition = MotherboardLayoutComponentPositions.RightSideOfF_PANEL1;
                            motherboardPCIE2ndX16ComponentPosition = MotherboardLayoutComponentPositions.RightSideOfF_PANEL2;
                            ChangePosition4TemperatureInputCount9(true, motherboardVrmComponentPosition, motherboardSystem1ComponentPosition, motherboardSystem2ComponentPosition, motherboardPCIE2ndX16ComponentPosition);
                            bResult = true;
                        }
                        break;
                    case MotherboardGroupIdentification.MGID7106090B:
                        {
                            motherboardSystem2ComponentPosition = MotherboardLayoutComponentPositions.LeftSideOfPCH;
                            motherboardPCIE2ndX16ComponentPosition = MotherboardLayoutComponentPositions.BackOfLastPCIeSlot;
                            ChangePosition4TemperatureInputCount9(true, motherboardVrmComponentPosition, motherboardSystem1ComponentPosition, motherboardSystem2ComponentPosition, motherboardPCIE2ndX16ComponentPosition);
                            bResult = true;
                        }
                        break;

                    // An unlisted identifier leaves bResult false and makes no layout call.
                    default:
                        break;
                }
            }
            catch (Exception)
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Handler for the 8x family, built like the 7x one. It always uses the nine-input layout,
        /// varies only the System2 and second PCIe x16 positions by identifier, and returns false
        /// for an identifier the switch does not list.
        /// </summary>
        private bool ChangePosition4IntelTemperatureInputCount4MGID8XXXXXXX(MotherboardGroupIdentificationBasicDescription newDescription)
        {
            bool bResult = false;
            MotherboardGroupIdentification intelMGID = MotherboardGroupIdentification.None;

            MotherboardLayoutComponentPositions motherboardVrmComponentPosition = MotherboardLayoutComponentPositions.PCH;
            MotherboardLayoutComponentPositions motherboardSystem1ComponentPosition = MotherboardLayoutComponentPositions.FrontOfCPU;
            MotherboardLayoutComponentPositions motherboardSystem2ComponentPosition = MotherboardLayoutComponentPositions.RightSideOfDDR1;
            // 800A0909 and 800A090A use these defaults unchanged.
            MotherboardLayoutComponentPositions motherboardPCIE2ndX16ComponentPosition = MotherboardLayoutComponentPositions.RightSideOfDDR2;

            try
            {
                intelMGID = MotherboardGroupParser.To(newDescription.GroupNumber);
                switch (intelMGID)
                {
                    case MotherboardGroupIdentification.MGID800A0909:
                    case MotherboardGroupIdentification.MGID800A090A:
                        {
                            ChangePosition4TemperatureInputCount9(true, motherboardVrmComponentPosition, motherboardSystem1ComponentPosition, motherboardSystem2ComponentPosition, motherboardPCIE2ndX16ComponentPosition);
                            bResult = true;
                        }
                        break;
                    // 810A090A uses the same two positions as the 8008090A group below, but
                    // swapped: System2 to the left of the 24-pin connector and the second x16 to
                    // the left of the PCH.
                    case MotherboardGroupIdentification.MGID810A090A:
                        {
                            motherboardSystem2ComponentPosition = MotherboardLayoutComponentPositions.LeftSideOfATXPowerConnector24pin;
                            motherboardPCIE2ndX16ComponentPosition = MotherboardLayoutComponentPositions.LeftSideOfPCH;
                            ChangePosition4TemperatureInputCount9(true, motherboardVrmComponentPosition, motherboardSystem1ComponentPosition, motherboardSystem2ComponentPosition, motherboardPCIE2ndX16ComponentPosition);
                            bResult = true;
                        }
                        break;
                    // 8008090A, 8008090B and 8108090A put System2 to the left of the PCH and the
                    // second x16 to the left of the 24-pin connector.
                    case MotherboardGroupIdentification.MGID8008090A:
                    case MotherboardGroupIdentification.MGID8008090B:
                    case MotherboardGroupIdentification.MGID8108090A:
                        {
                            motherboardSystem2ComponentPosition = MotherboardLayoutComponentPositions.LeftSideOfPCH;
                            motherboardPCIE2ndX16ComponentPosition = MotherboardLayoutComponentPositions.LeftSideOfATXPowerConnector24pin;
                            ChangePosition4TemperatureInputCount9(true, motherboardVrmComponentPosition, motherboardSystem1ComponentPosition, motherboardSystem2ComponentPosition, motherboardPCIE2ndX16ComponentPosition);
                            bResult = true;
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Handler for the 9x family, again always the nine-input layout with per-identifier
        /// System2 and second x16 positions. Its defaults are the two 24-pin connector positions
        /// rather than the DDR-side ones used by the 7x and 8x handlers.
        /// </summary>
        private bool ChangePosition4IntelTemperatureInputCount4MGID9XXXXXXX(MotherboardGroupIdentificationBasicDescription newDescription)
        {
            bool bResult = false;
            MotherboardGroupIdentification intelMGID = MotherboardGroupIdentification.None;

            MotherboardLayoutComponentPositions motherboardVrmComponentPosition = MotherboardLayoutComponentPositions.PCH;
            MotherboardLayoutComponentPositions motherboardSystem1ComponentPosition = MotherboardLayoutComponentPositions.FrontOfCPU;
            MotherboardLayoutComponentPositions motherboardSystem2ComponentPosition = MotherboardLayoutComponentPositions.LeftSideOfATXPowerConnector24pin2;
            MotherboardLayoutComponentPositions motherboardPCIE2ndX16ComponentPosition = MotherboardLayoutComponentPositions.LeftSideOfATXPowerConnector24pin;

            try
            {
                intelMGID = MotherboardGroupParser.To(newDescription.GroupNumber);
                switch (intelMGID)
                {
                    // 900A0909, 900A090A and 910A090A take the DDR-side pair that the 7x and 8x
                    // handlers use as their defaults.
                    case MotherboardGroupIdentification.MGID900A0909:
                    case MotherboardGroupIdentification.MGID900A090A:
                    case MotherboardGroupIdentification.MGID910A090A:
                        {
                            motherboardSystem2ComponentPosition = MotherboardLayoutComponentPositions.RightSideOfDDR1;
                            motherboardPCIE2ndX16ComponentPosition = MotherboardLayoutComponentPositions.RightSideOfDDR2;
                            ChangePosition4TemperatureInputCount9(true, motherboardVrmComponentPosition, motherboardSystem1ComponentPosition, motherboardSystem2ComponentPosition, motherboardPCIE2ndX16ComponentPosition);
                            bResult = true;
                        }
                        break;
                    case MotherboardGroupIdentification.MGID9008090A:
                    case MotherboardGroupIdentification.MGID9108090A:
                        {
                            motherboardSystem2ComponentPosition = MotherboardLayoutComponentPositions.LeftSideOfPCH;
                            motherboardPCIE2ndX16ComponentPosition = MotherboardLayoutComponentPositions.LeftSideOfATXPowerConnector24pin;
                            ChangePosition4TemperatureInputCount9(true, motherboardVrmComponentPosition, motherboardSystem1ComponentPosition, motherboardSystem2ComponentPosition, motherboardPCIE2ndX16ComponentPosition);
                            bResult = true;
                        }
                        break;
                    // 9008090B gets the same pair as 9008090A and 9108090A, through its own case.
                    case MotherboardGroupIdentification.MGID9008090B:
                        {
                            motherboardSystem2ComponentPosition = MotherboardLayoutComponentPositions.LeftSideOfPCH;
                            motherboardPCIE2ndX16ComponentPosition = MotherboardLayoutComponentPositions.LeftSideOfATXPowerConnector24pin;
                            ChangePosition4TemperatureInputCount9(true, motherboardVrmComponentPosition, motherboardSystem1ComponentPosition, motherboardSystem2ComponentPosition, motherboardPCIE2ndX16ComponentPosition);
                            bResult = true;
                        }
                        break;

                    // Unlisted identifiers leave bResult false and make no layout call.
                    default:
                        break;
                }
            }
            catch (Exception)
            {
                bResult = false;
            }

            return bResult;
        }
    }
}
