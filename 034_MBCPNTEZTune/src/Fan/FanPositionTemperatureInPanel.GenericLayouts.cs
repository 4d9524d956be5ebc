/*
 * Sets up the fan panel's temperature toggle buttons for one board layout, binding each used
 * button to a sensor input and moving it on the canvas. Each layout method works in two phases,
 * and the order matters. The first phase fills in the buttons one by one: a running index picks
 * each button's title and its input index. It then sets the position tag on the board that each
 * button stands for, and disables and hides the buttons the layout does not use. The second phase
 * turns each position tag into canvas coordinates. The AMD entry point picks a layout from the
 * parsed board group number and reports whether any layout was applied.
 */
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Intel;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber.Amd;
using Norrano.EnvironmentControl.Common.Mainboard;
using MB.CPNT.EZTune.Utilities.Temperature;
using System.Windows.Controls;
using System.Windows;

namespace MB.CPNT.EZTune.Fan
{
    public partial class FanPositionTemperatureInPanel : UserControl
    {
        /// <summary>
        /// Lays out the Intel variant with five or six sensor inputs. The first five buttons are
        /// always bound, in a fixed order: system 1, PCH, CPU, PCIe x16, then VRM. The sixth
        /// button, system 2, is bound only when its board position is not None. The method uses the
        /// form factor only for the coordinate lookup.
        /// </summary>
        private void ChangePosition4IntelTemperatureInputCount6(MotherboardFormFactors newMotherboardFormFactor, 
                                                                MotherboardLayoutComponentPositions system2MotherboardLayoutPosition)
        {
            // The running input index. Each block reads its title with this value and only then
            // increments it, so a button's title and its TemperatureInputIndex always refer to the
            // same input.
            int index = 0;
            string temperatureTitle = string.Empty;
            MotherboardFormFactors formfactor = newMotherboardFormFactor;

            // 溫度
            RetrieveTemperatureTitle(index, out temperatureTitle);
            system1ToggleButton.TemperatureTitle = temperatureTitle;
            // Post-increment stores 0 on this button and leaves index at 1 for the PCH block, so
            // the bound buttons get consecutive indexes in the order the blocks appear. Reordering
            // the blocks changes which sensor each button shows.
            system1ToggleButton.TemperatureInputIndex = index++;
            system1ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_1;
            system1ToggleButton.ECControlStatus = false;
            system1ToggleButton.IsEnabled = true;
            system1ToggleButton.Visibility = Visibility.Visible;
            // The position phase reads ComponentPosition back from the button, so it has to be set
            // here, before the coordinates are looked up.
            system1ToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.FrontOfLastPCIeSlot;

            RetrieveTemperatureTitle(index, out temperatureTitle);
            pchToggleButton.TemperatureTitle = temperatureTitle;
            pchToggleButton.TemperatureInputIndex = index++;
            pchToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCH;
            pchToggleButton.ECControlStatus = false;
            pchToggleButton.IsEnabled = true;
            pchToggleButton.Visibility = Visibility.Visible;
            pchToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.PCH;

            RetrieveTemperatureTitle(index, out temperatureTitle);
            cpuToggleButton.TemperatureTitle = temperatureTitle;
            cpuToggleButton.TemperatureInputIndex = index++;
            cpuToggleButton.TemperatureInputPosition = TemperatureInputPositions.Processor;
            cpuToggleButton.ECControlStatus = false;
            cpuToggleButton.IsEnabled = true;
            cpuToggleButton.Visibility = Visibility.Visible;
            cpuToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.CPU;

            RetrieveTemperatureTitle(index, out temperatureTitle);
            pcieX16ToggleButton.TemperatureTitle = temperatureTitle;
            pcieX16ToggleButton.TemperatureInputIndex = index++;
            pcieX16ToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCIEX16_1;
            pcieX16ToggleButton.ECControlStatus = false;
            pcieX16ToggleButton.IsEnabled = true;
            pcieX16ToggleButton.Visibility = Visibility.Visible;
            pcieX16ToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.PCIEX16;

            RetrieveTemperatureTitle(index, out temperatureTitle);
            vrmToggleButton.TemperatureTitle = temperatureTitle;
            vrmToggleButton.TemperatureInputIndex = index++;
            vrmToggleButton.TemperatureInputPosition = TemperatureInputPositions.VRM;
            vrmToggleButton.ECControlStatus = false;
            vrmToggleButton.IsEnabled = true;
            vrmToggleButton.Visibility = Visibility.Visible;
            vrmToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.RightSideOfCPU;

            // Example: with None, the five bound buttons get indexes 0 through 4 and system 2 is
            // hidden. With any other position, system 2 gets index 5 and takes the position it was
            // given.
            if (system2MotherboardLayoutPosition != MotherboardLayoutComponentPositions.None)
            {
                RetrieveTemperatureTitle(index, out temperatureTitle);
                system2ToggleButton.TemperatureTitle = temperatureTitle;
                system2ToggleButton.TemperatureInputIndex = index++;
                system2ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_2;
                system2ToggleButton.ECControlStatus = false;
                system2ToggleButton.IsEnabled = true;
                system2ToggleButton.Visibility = Visibility.Visible;
                system2ToggleButton.ComponentPosition = system2MotherboardLayoutPosition;
            }
            else
            {
                // In this branch, system 2's ComponentPosition is not assigned and keeps whatever
                // value an earlier layout left on it.
                HideUnusedTemperatureToggleButton(this.system2ToggleButton);
            }

            // Buttons this layout does not use are cleared of EC control and disabled before they
            // are hidden. The hide helper therefore starts from the same state for each of them.
            ec1ToggleButton.ECControlStatus = false;
            ec1ToggleButton.IsEnabled = false;
            pcie2ndX16ToggleButton.ECControlStatus = false;
            pcie2ndX16ToggleButton.IsEnabled = false;
            ec2ToggleButton.ECControlStatus = false;
            ec2ToggleButton.IsEnabled = false;
            HideUnusedTemperatureToggleButton(this.ec1ToggleButton);
            HideUnusedTemperatureToggleButton(this.pcie2ndX16ToggleButton);
            HideUnusedTemperatureToggleButton(this.ec2ToggleButton);
            // Every layout method in this file calls this after hiding its unused buttons.
            HideButton4VGA();

            // 位置
            Point location = TemperatureCoordinateAssistant.To(formfactor, system1ToggleButton.ComponentPosition);
            // The point returned for the form factor and the board position becomes the button's
            // Canvas.Left and Canvas.Top attached properties. These only affect layout when the
            // button sits inside a Canvas.
            Canvas.SetLeft(this.system1ToggleButton, location.X);
            Canvas.SetTop(this.system1ToggleButton, location.Y);

            location = TemperatureCoordinateAssistant.To(formfactor, pchToggleButton.ComponentPosition);
            Canvas.SetLeft(this.pchToggleButton, location.X);
            Canvas.SetTop(this.pchToggleButton, location.Y);

            location = TemperatureCoordinateAssistant.To(formfactor, cpuToggleButton.ComponentPosition);
            Canvas.SetLeft(this.cpuToggleButton, location.X);
            Canvas.SetTop(this.cpuToggleButton, location.Y);

            location = TemperatureCoordinateAssistant.To(formfactor, pcieX16ToggleButton.ComponentPosition);
            Canvas.SetLeft(this.pcieX16ToggleButton, location.X);
            Canvas.SetTop(this.pcieX16ToggleButton, location.Y);

            location = TemperatureCoordinateAssistant.To(formfactor, vrmToggleButton.ComponentPosition);
            Canvas.SetLeft(this.vrmToggleButton, location.X);
            Canvas.SetTop(this.vrmToggleButton, location.Y);

            // This check reads the button's own ComponentPosition, not the method parameter. In
            // the else branch above, that property was not reassigned.
            if (system2ToggleButton.ComponentPosition != MotherboardLayoutComponentPositions.None)
            {
                location = TemperatureCoordinateAssistant.To(formfactor, system2ToggleButton.ComponentPosition);
                Canvas.SetLeft(this.system2ToggleButton, location.X);
                Canvas.SetTop(this.system2ToggleButton, location.Y);
            }
        }

        /// <summary>
        /// Lays out the Intel variant with four sensor inputs. The four inputs go, in order, to
        /// system 1, PCH, CPU and VRM, which get indexes 0 to 3. Unlike the six-input layout, the
        /// PCIe x16 button gets no input and is hidden along with system 2.
        /// </summary>
        private void ChangePosition4IntelTemperatureInputCount4(MotherboardFormFactors newMotherboardFormFactor)
        {
            int index = 0;
            string temperatureTitle = string.Empty;
            MotherboardFormFactors formfactor = newMotherboardFormFactor;

            // 溫度
            RetrieveTemperatureTitle(index, out temperatureTitle);
            system1ToggleButton.TemperatureTitle = temperatureTitle;
            system1ToggleButton.TemperatureInputIndex = index++;
            system1ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_1;
            system1ToggleButton.ECControlStatus = false;
            system1ToggleButton.IsEnabled = true;
            system1ToggleButton.Visibility = Visibility.Visible;
            system1ToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.FrontOfLastPCIeSlot;

            RetrieveTemperatureTitle(index, out temperatureTitle);
            pchToggleButton.TemperatureTitle = temperatureTitle;
            pchToggleButton.TemperatureInputIndex = index++;
            pchToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCH;
            pchToggleButton.ECControlStatus = false;
            pchToggleButton.IsEnabled = true;
            pchToggleButton.Visibility = Visibility.Visible;
            pchToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.PCH;

            RetrieveTemperatureTitle(index, out temperatureTitle);
            cpuToggleButton.TemperatureTitle = temperatureTitle;
            cpuToggleButton.TemperatureInputIndex = index++;
            cpuToggleButton.TemperatureInputPosition = TemperatureInputPositions.Processor;
            cpuToggleButton.ECControlStatus = false;
            cpuToggleButton.IsEnabled = true;
            cpuToggleButton.Visibility = Visibility.Visible;
            cpuToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.CPU;

            RetrieveTemperatureTitle(index, out temperatureTitle);
            vrmToggleButton.TemperatureTitle = temperatureTitle;
            vrmToggleButton.TemperatureInputIndex = index++;
            vrmToggleButton.TemperatureInputPosition = TemperatureInputPositions.VRM;
            vrmToggleButton.ECControlStatus = false;
            vrmToggleButton.IsEnabled = true;
            vrmToggleButton.Visibility = Visibility.Visible;
            vrmToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.RightSideOfCPU;

            // Five buttons are disabled and hidden here: the PCIe x16 button, both EC buttons, the
            // second PCIe x16 button and system 2. Only the four bound buttons stay enabled.
            pcieX16ToggleButton.ECControlStatus = false;
            pcieX16ToggleButton.IsEnabled = false;
            ec1ToggleButton.ECControlStatus = false;
            ec1ToggleButton.IsEnabled = false;
            pcie2ndX16ToggleButton.ECControlStatus = false;
            pcie2ndX16ToggleButton.IsEnabled = false;
            ec2ToggleButton.ECControlStatus = false;
            ec2ToggleButton.IsEnabled = false;
            system2ToggleButton.ECControlStatus = false;
            system2ToggleButton.IsEnabled = false;
            HideUnusedTemperatureToggleButton(this.pcieX16ToggleButton);
            HideUnusedTemperatureToggleButton(this.ec1ToggleButton);
            HideUnusedTemperatureToggleButton(this.pcie2ndX16ToggleButton);
            HideUnusedTemperatureToggleButton(this.ec2ToggleButton);
            HideUnusedTemperatureToggleButton(this.system2ToggleButton);
            HideButton4VGA();

            // The PCH button is docked to the left in this layout. Nothing in this method puts the
            // dock side back, so it keeps this value until some other code sets it.
            pchToggleButton.DockPosition = Dock.Left;

            // 位置
            Point location = TemperatureCoordinateAssistant.To(formfactor, system1ToggleButton.ComponentPosition);
            Canvas.SetLeft(this.system1ToggleButton, location.X);
            Canvas.SetTop(this.system1ToggleButton, location.Y);

            location = TemperatureCoordinateAssistant.To(formfactor, pchToggleButton.ComponentPosition);
            Canvas.SetLeft(this.pchToggleButton, location.X);
            Canvas.SetTop(this.pchToggleButton, location.Y);

            location = TemperatureCoordinateAssistant.To(formfactor, cpuToggleButton.ComponentPosition);
            Canvas.SetLeft(this.cpuToggleButton, location.X);
            Canvas.SetTop(this.cpuToggleButton, location.Y);

            location = TemperatureCoordinateAssistant.To(formfactor, vrmToggleButton.ComponentPosition);
            Canvas.SetLeft(this.vrmToggleButton, location.X);
            Canvas.SetTop(this.vrmToggleButton, location.Y);
        }

        /// <summary>
        /// Lays out the four-input Intel Mini-ITX board with the same input order as the four-input
        /// layout: system 1, PCH, CPU, VRM at indexes 0 to 3. It takes no form factor and sets no
        /// ComponentPosition. Instead, it places the buttons at fixed canvas coordinates, so the
        /// coordinate helper is not involved.
        /// </summary>
        private void ChangePosition4IntelTemperatureInputCount4MiniITX()
        {
            int index = 0;
            string temperatureTitle = string.Empty;

            RetrieveTemperatureTitle(index, out temperatureTitle);
            system1ToggleButton.TemperatureTitle = temperatureTitle;
            system1ToggleButton.TemperatureInputIndex = index++;
            system1ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_1;
            system1ToggleButton.ECControlStatus = false;
            system1ToggleButton.IsEnabled = true;

            RetrieveTemperatureTitle(index, out temperatureTitle);
            pchToggleButton.TemperatureTitle = temperatureTitle;
            pchToggleButton.TemperatureInputIndex = index++;
            pchToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCH;
            pchToggleButton.ECControlStatus = false;
            pchToggleButton.IsEnabled = true;

            RetrieveTemperatureTitle(index, out temperatureTitle);
            cpuToggleButton.TemperatureTitle = temperatureTitle;
            cpuToggleButton.TemperatureInputIndex = index++;
            cpuToggleButton.TemperatureInputPosition = TemperatureInputPositions.Processor;
            cpuToggleButton.ECControlStatus = false;
            cpuToggleButton.IsEnabled = true;

            RetrieveTemperatureTitle(index, out temperatureTitle);
            vrmToggleButton.TemperatureTitle = temperatureTitle;
            vrmToggleButton.TemperatureInputIndex = index++;
            vrmToggleButton.TemperatureInputPosition = TemperatureInputPositions.VRM;
            vrmToggleButton.ECControlStatus = false;
            vrmToggleButton.IsEnabled = true;

            // Each check sets Visible only when the button is not already visible. The end state
            // is the same as assigning Visible unconditionally.
            if (system1ToggleButton.Visibility != Visibility.Visible) { system1ToggleButton.Visibility = Visibility.Visible; }
            if (pchToggleButton.Visibility != Visibility.Visible) { pchToggleButton.Visibility = Visibility.Visible; }
            if (cpuToggleButton.Visibility != Visibility.Visible) { cpuToggleButton.Visibility = Visibility.Visible; }
            if (vrmToggleButton.Visibility != Visibility.Visible) { vrmToggleButton.Visibility = Visibility.Visible; }

            pcieX16ToggleButton.ECControlStatus = false;
            pcieX16ToggleButton.IsEnabled = false;
            ec1ToggleButton.ECControlStatus = false;
            ec1ToggleButton.IsEnabled = false;
            pcie2ndX16ToggleButton.ECControlStatus = false;
            pcie2ndX16ToggleButton.IsEnabled = false;
            ec2ToggleButton.ECControlStatus = false;
            ec2ToggleButton.IsEnabled = false;
            system2ToggleButton.ECControlStatus = false;
            system2ToggleButton.IsEnabled = false;
            HideUnusedTemperatureToggleButton(this.pcieX16ToggleButton);
            HideUnusedTemperatureToggleButton(this.ec1ToggleButton);
            HideUnusedTemperatureToggleButton(this.pcie2ndX16ToggleButton);
            HideUnusedTemperatureToggleButton(this.ec2ToggleButton);
            HideUnusedTemperatureToggleButton(this.system2ToggleButton);
            HideButton4VGA();

            // As in the four-input layout, the PCH button is docked to the left.
            pchToggleButton.DockPosition = Dock.Left;

            // These are fixed coordinates in WPF device-independent units. They do not depend on
            // the coordinate helper, so layout changes made there do not reach this board.
            Canvas.SetLeft(this.system1ToggleButton, 30);
            Canvas.SetTop(this.system1ToggleButton, 430);

            Canvas.SetLeft(this.pchToggleButton, 286);
            Canvas.SetTop(this.pchToggleButton, 380);

            Canvas.SetLeft(this.cpuToggleButton, 200);
            Canvas.SetTop(this.cpuToggleButton, 200);

            Canvas.SetLeft(this.vrmToggleButton, 80);
            Canvas.SetTop(this.vrmToggleButton, 200);
        }

        /// <summary>
        /// Parses the board's group number into an AMD group identifier and hands off to the
        /// handler for that group's family. The handler's success flag is returned as is. Any
        /// identifier not listed falls through to the generic handler, which decides by sensor
        /// input count.
        /// </summary>
        private bool ChangePosition4AmdTemperatureInputCount(MotherboardFormFactors newFormFactor, MotherboardGroupIdentificationBasicDescription newDescription)
        {
            bool functionResult = false;
            AmdMotherboardGroupIdentification amdMGID;
            // A null description throws here when GroupNumber is read. This method does not catch
            // that exception.
            amdMGID = AmdMotherboardGroupParser.To(newDescription.GroupNumber);

            switch (amdMGID)
            {
                // Several group identifiers share one handler. Adding a new identifier to a family
                // means adding a case label under that family's call.
                case AmdMotherboardGroupIdentification.MGID_2008090D:
                case AmdMotherboardGroupIdentification.MGID_2108090D:
                case AmdMotherboardGroupIdentification.MGID_2208090D:
                    functionResult = this.ChangePosition4AmdTemperatureInputCount4MGID2XXXXXXX(newDescription);
                    break;
                case AmdMotherboardGroupIdentification.MGID_3108090B:
                    functionResult = this.ChangePosition4AmdTemperatureInputCount4MGID3XXXXXXX(newDescription);
                    break;
                case AmdMotherboardGroupIdentification.MGID_40030407:
                case AmdMotherboardGroupIdentification.MGID_40050607:
                case AmdMotherboardGroupIdentification.MGID_4008090A:
                case AmdMotherboardGroupIdentification.MGID_4008090B:
                case AmdMotherboardGroupIdentification.MGID_4108090B:
                case AmdMotherboardGroupIdentification.MGID_4208090B:
                case AmdMotherboardGroupIdentification.MGID_4308090B:
                // These identifiers go to the same handler as the group above them, even though
                // their names begin with a different digit.
                case AmdMotherboardGroupIdentification.MGID_80030407:
                case AmdMotherboardGroupIdentification.MGID_80060607:
                case AmdMotherboardGroupIdentification.MGID_8008090A:
                case AmdMotherboardGroupIdentification.MGID_800A090A:
                case AmdMotherboardGroupIdentification.MGID_8108090A:
                    functionResult = this.ChangePosition4AmdTemperatureInputCount4MGID4XXXXXXX(newDescription);
                    break;
                case AmdMotherboardGroupIdentification.MGID_5008090B:
                case AmdMotherboardGroupIdentification.MGID_5108090B:
                case AmdMotherboardGroupIdentification.MGID_5208090B:
                // This differently named member is routed together with the MGID_5 identifiers.
                case AmdMotherboardGroupIdentification.AM4_MICRO_ATX_MOTHERBOARD_X599_CHIPSET_GROUP_0X5308090A:
                    functionResult = this.ChangePosition4AmdTemperatureInputCount4MGID5XXXXXXX(newDescription);
                    break;
                case AmdMotherboardGroupIdentification.MGID_60030507:
                case AmdMotherboardGroupIdentification.MGID_60050607:
                case AmdMotherboardGroupIdentification.MGID_6008090B:
                case AmdMotherboardGroupIdentification.MGID_61020507:
                case AmdMotherboardGroupIdentification.MGID_61030507:
                case AmdMotherboardGroupIdentification.MGID_61050607:
                case AmdMotherboardGroupIdentification.MGID_6108090B:
                case AmdMotherboardGroupIdentification.MGID_70020507:
                case AmdMotherboardGroupIdentification.MGID_70030507:
                case AmdMotherboardGroupIdentification.MGID_70050607:
                case AmdMotherboardGroupIdentification.MGID_71020507:
                case AmdMotherboardGroupIdentification.MGID_71030507:
                case AmdMotherboardGroupIdentification.MGID_71050607:
                    // Of the family handlers, only this one and the MGID_9 handler also receive
                    // the form factor.
                    functionResult = this.ChangePosition4AmdTemperatureInputCount4MGID6XXXXXXX(newFormFactor, newDescription);
                    break;
                case AmdMotherboardGroupIdentification.MGID_90030506:
                case AmdMotherboardGroupIdentification.MGID_90030606:
                case AmdMotherboardGroupIdentification.MGID_90040606:
                case AmdMotherboardGroupIdentification.MGID_90050506:
                case AmdMotherboardGroupIdentification.MGID_90050606:
                case AmdMotherboardGroupIdentification.MGID_90060606:
                case AmdMotherboardGroupIdentification.MGID_90080909:
                case AmdMotherboardGroupIdentification.MGID_90090909:
                case AmdMotherboardGroupIdentification.MGID_900A0909:
                case AmdMotherboardGroupIdentification.MGID_91040606:
                    functionResult = this.ChangePosition4AmdTemperatureInputCount4MGID9XXXXXXX(newFormFactor, newDescription);
                    break;
                default:
                    // When no family matches, the layout is chosen from the number of temperature
                    // inputs alone.
                    functionResult = this.ChangePosition4AmdTemperatureInputCount4Generic(newFormFactor, newDescription);
                    break;
            }

            return functionResult;
        }

        /// <summary>
        /// Applies a layout chosen by the board's temperature input count: 9, 6, 5 or 3. It returns
        /// true when a layout ran to completion. It returns false for any other count or when an
        /// exception occurs.
        /// </summary>
        private bool ChangePosition4AmdTemperatureInputCount4Generic(MotherboardFormFactors newFormFactor, MotherboardGroupIdentificationBasicDescription newDescription)
        {
            bool functionResult = false;
            // Every exception thrown by the layout calls is caught and turned into false. Any
            // buttons already changed before the failure keep their new state.
            try
            {
                switch (newDescription.TemperatureInputCount)
                {
                    case 9:
                        // The nine-input case uses a shared helper. It passes a flag plus four
                        // board positions: PCH, right of the CPU, left of the 24-pin ATX power
                        // connector, and behind the last PCIe slot.
                        this.ChangePosition4TemperatureInputCount9(true, MotherboardLayoutComponentPositions.PCH, MotherboardLayoutComponentPositions.RightSideOfCPU, MotherboardLayoutComponentPositions.LeftSideOfATXPowerConnector24pin, MotherboardLayoutComponentPositions.BackOfLastPCIeSlot);
                        functionResult = true;
                        break;
                    case 6:
                        this.ChangePosition4AmdTemperatureInputCount6(newFormFactor);
                        functionResult = true;
                        break;
                    case 5:
                        // A five-input board with the MicroATX form factor gets the Mini-ITX
                        // variant. Every other form factor gets the standard five-input layout.
                        if (newFormFactor == MotherboardFormFactors.MicroATX)
                        {
                            this.ChangePosition4AmdTemperatureInputCount5MiniITX();
                        }
                        else
                        {
                            this.ChangePosition4AmdTemperatureInputCount5();
                        }
                        functionResult = true;
                        break;
                    case 3:
                        this.ChangePosition4TemperatureInputCount3ATX(newFormFactor);
                        functionResult = true;
                        break;
                    // For an unsupported count, no layout method runs, so the buttons are left
                    // exactly as they were.
                    default:
                        functionResult = false;
                        break;
                }
            }
            catch
            {
                functionResult = false;
            }

            return functionResult;
        }

        /// <summary>
        /// Lays out the AMD variant with six sensor inputs. All six buttons are always bound, with
        /// indexes 0 to 5: system 1, PCH, CPU, PCIe x16, VRM, then the system 2 button. Only the EC
        /// and second PCIe x16 buttons are hidden.
        /// </summary>
        private void ChangePosition4AmdTemperatureInputCount6(MotherboardFormFactors newMotherboardFormFactor)
        {
            int index = 0;
            string temperatureTitle = string.Empty;
            MotherboardFormFactors formfactor = newMotherboardFormFactor;

            // 溫度
            RetrieveTemperatureTitle(index, out temperatureTitle);
            system1ToggleButton.TemperatureTitle = temperatureTitle;
            system1ToggleButton.TemperatureInputIndex = index++;
            system1ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_1;
            system1ToggleButton.ECControlStatus = false;
            system1ToggleButton.IsEnabled = true;
            system1ToggleButton.Visibility = Visibility.Visible;
            system1ToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.FrontOfLastPCIeSlot;

            RetrieveTemperatureTitle(index, out temperatureTitle);
            pchToggleButton.TemperatureTitle = temperatureTitle;
            pchToggleButton.TemperatureInputIndex = index++;
            pchToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCH;
            pchToggleButton.ECControlStatus = false;
            pchToggleButton.IsEnabled = true;
            pchToggleButton.Visibility = Visibility.Visible;
            pchToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.PCH;

            RetrieveTemperatureTitle(index, out temperatureTitle);
            cpuToggleButton.TemperatureTitle = temperatureTitle;
            cpuToggleButton.TemperatureInputIndex = index++;
            cpuToggleButton.TemperatureInputPosition = TemperatureInputPositions.Processor;
            cpuToggleButton.ECControlStatus = false;
            cpuToggleButton.IsEnabled = true;
            cpuToggleButton.Visibility = Visibility.Visible;
            cpuToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.CPU;

            RetrieveTemperatureTitle(index, out temperatureTitle);
            pcieX16ToggleButton.TemperatureTitle = temperatureTitle;
            pcieX16ToggleButton.TemperatureInputIndex = index++;
            pcieX16ToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCIEX16_1;
            pcieX16ToggleButton.ECControlStatus = false;
            pcieX16ToggleButton.IsEnabled = true;
            pcieX16ToggleButton.Visibility = Visibility.Visible;
            pcieX16ToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.PCIEX16;

            RetrieveTemperatureTitle(index, out temperatureTitle);
            vrmToggleButton.TemperatureTitle = temperatureTitle;
            vrmToggleButton.TemperatureInputIndex = index++;
            vrmToggleButton.TemperatureInputPosition = TemperatureInputPositions.VRM;
            vrmToggleButton.ECControlStatus = false;
            vrmToggleButton.IsEnabled = true;
            vrmToggleButton.Visibility = Visibility.Visible;
            vrmToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.RightSideOfCPU;

            // Here the system 2 button is repurposed for the VSOC input and placed at the
            // bottom-left corner of the PCH. It gets index 5 and the title for that index.
            RetrieveTemperatureTitle(index, out temperatureTitle);
            system2ToggleButton.TemperatureTitle = temperatureTitle;
            system2ToggleButton.TemperatureInputIndex = index++;
            // Like the other bound buttons, this block sets Visibility.
            system2ToggleButton.TemperatureInputPosition = TemperatureInputPositions.VSOC;
            system2ToggleButton.ECControlStatus = false;
            system2ToggleButton.IsEnabled = true;
            system2ToggleButton.Visibility = Visibility.Visible;
            // This tag is also what the coordinate lookup at the end uses to place the button.
            system2ToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.BottomLeftCornerOfPCH;

            ec1ToggleButton.ECControlStatus = false;
            ec1ToggleButton.IsEnabled = false;
            pcie2ndX16ToggleButton.ECControlStatus = false;
            pcie2ndX16ToggleButton.IsEnabled = false;
            ec2ToggleButton.ECControlStatus = false;
            ec2ToggleButton.IsEnabled = false;
            HideUnusedTemperatureToggleButton(this.ec1ToggleButton);
            HideUnusedTemperatureToggleButton(this.pcie2ndX16ToggleButton);
            HideUnusedTemperatureToggleButton(this.ec2ToggleButton);
            HideButton4VGA();

            // The repurposed system 2 button is docked to the left. In the Intel layouts, the PCH
            // button is the one docked left instead.
            system2ToggleButton.DockPosition = Dock.Left;

            // 位置
            Point location = TemperatureCoordinateAssistant.To(formfactor, system1ToggleButton.ComponentPosition);
            Canvas.SetLeft(this.system1ToggleButton, location.X);
            Canvas.SetTop(this.system1ToggleButton, location.Y);

            location = TemperatureCoordinateAssistant.To(formfactor, pchToggleButton.ComponentPosition);
            Canvas.SetLeft(this.pchToggleButton, location.X);
            Canvas.SetTop(this.pchToggleButton, location.Y);

            location = TemperatureCoordinateAssistant.To(formfactor, cpuToggleButton.ComponentPosition);
            Canvas.SetLeft(this.cpuToggleButton, location.X);
            Canvas.SetTop(this.cpuToggleButton, location.Y);

            location = TemperatureCoordinateAssistant.To(formfactor, pcieX16ToggleButton.ComponentPosition);
            Canvas.SetLeft(this.pcieX16ToggleButton, location.X);
            Canvas.SetTop(this.pcieX16ToggleButton, location.Y);

            location = TemperatureCoordinateAssistant.To(formfactor, vrmToggleButton.ComponentPosition);
            Canvas.SetLeft(this.vrmToggleButton, location.X);
            Canvas.SetTop(this.vrmToggleButton, location.Y);

            // Unlike the Intel six-input layout, system 2 is positioned unconditionally, because
            // this method always binds it and always assigns its ComponentPosition.
            location = TemperatureCoordinateAssistant.To(formfactor, system2ToggleButton.ComponentPosition);
            Canvas.SetLeft(this.system2ToggleButton, location.X);
            Canvas.SetTop(this.system2ToggleButton, location.Y);
        }
    }
}
