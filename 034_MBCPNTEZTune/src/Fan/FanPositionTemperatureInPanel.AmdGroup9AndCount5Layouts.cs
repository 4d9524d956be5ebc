/*
 * Lays out the temperature-input toggle buttons on the motherboard panel for AMD boards with nine,
 * six or five temperature inputs, with one method per layout. Each method walks the buttons in a
 * fixed order: it asks RetrieveTemperatureTitle for the title at a running index, then stamps that
 * index, a TemperatureInputPosition, an EC flag and an enabled state onto the button, so the order
 * of the blocks decides which index each button gets. Buttons a layout does not use are disabled
 * or passed to HideUnusedTemperatureToggleButton, and the VGA button is either placed through
 * ChangePosition4VGA or hidden through HideButton4VGA. The nine- and six-input layouts turn each
 * button's ComponentPosition into canvas coordinates through TemperatureCoordinateAssistant.To,
 * while the two five-input layouts write fixed Canvas.Left and Canvas.Top values. All methods
 * write to the same shared button fields, so any property a method does not set keeps the value an
 * earlier layout gave it.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using MB.CPNT.EZTune.Utilities.Temperature;
using Norrano.EnvironmentControl.Common.Mainboard;

namespace MB.CPNT.EZTune.Fan
{
    /// <summary>
    /// FanPositionTemperatureInPanel.xaml 的互動邏輯
    /// </summary>
    public partial class FanPositionTemperatureInPanel : System.Windows.Controls.UserControl
    {

        #region 9ATX4MGID9XXX
        #region 09
        #region AT - IT8686
        #region 09XX - 9 Temperature Inputs
        /// <summary>
        /// Builds the nine-input layout. The first six buttons (system 1, PCH, CPU, PCIe x16, VRM,
        /// EC 1) are enabled when bEnableIt8686 is true, and the three EC-controlled buttons after
        /// them are enabled only when it is false. The two groups are therefore never enabled at
        /// the same time. The four position arguments anchor the PCH, VRM and two EC buttons, and
        /// the other buttons use fixed positions. Passing None for the PCH or EC 2 position hides
        /// that button.
        /// </summary>
        private void ChangePosition4AmdTemperatureInputCount9ATX4MGID9XXX09XX(
            bool bEnableIt8686,
            MotherboardLayoutComponentPositions pchMotherboardLayoutPosition,
            MotherboardLayoutComponentPositions vrmMotherboardLayoutPosition,
            MotherboardLayoutComponentPositions ec1MotherboardLayoutPosition,
            MotherboardLayoutComponentPositions ec2MotherboardLayoutPosition)
        {

            // Running input index. Each block reads the title for the current value and then
            // post-increments it, so indices follow the order of the blocks below.
            int iIndex = 0;
            String sTemperatureTitle = string.Empty;
            // Every coordinate lookup in this method uses this enum default, because the method
            // takes no form-factor argument.
            MotherboardFormFactors currentMBFormFactor = default(MotherboardFormFactors);
            System.Windows.Point pntCoordinate;


            //init temperature input control
            RetrieveTemperatureTitle(iIndex, out sTemperatureTitle);
            // Worked example: with iIndex at 0, the title comes from index 0, the button stores 0
            // and iIndex becomes 1. The PCH block then reads index 1, CPU reads 2, and so on.
            this.system1ToggleButton.TemperatureTitle = sTemperatureTitle;
            this.system1ToggleButton.TemperatureInputIndex = iIndex++;
            this.system1ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_1;
            this.system1ToggleButton.ECControlStatus = false;
            this.system1ToggleButton.IsEnabled = bEnableIt8686;
            // In this layout system 1 is anchored in front of the last PCIe slot whatever
            // arguments are passed.
            this.system1ToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.FrontOfLastPCIeSlot;


            // This block runs, and uses up index 1, even when pchMotherboardLayoutPosition is
            // None. Such a button is hidden further down but keeps its index, so CPU still gets
            // index 2.
            RetrieveTemperatureTitle(iIndex, out sTemperatureTitle);
            this.pchToggleButton.TemperatureTitle = sTemperatureTitle;
            this.pchToggleButton.TemperatureInputIndex = iIndex++;
            this.pchToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCH;
            this.pchToggleButton.ECControlStatus = false;
            this.pchToggleButton.IsEnabled = bEnableIt8686;
            // The PCH anchor comes straight from the caller and may be None; the visibility step
            // below tests this argument, not the stored property.
            this.pchToggleButton.ComponentPosition = pchMotherboardLayoutPosition;

            RetrieveTemperatureTitle(iIndex, out sTemperatureTitle);
            this.cpuToggleButton.TemperatureTitle = sTemperatureTitle;
            this.cpuToggleButton.TemperatureInputIndex = iIndex++;
            this.cpuToggleButton.TemperatureInputPosition = TemperatureInputPositions.Processor;
            this.cpuToggleButton.ECControlStatus = false;
            this.cpuToggleButton.IsEnabled = bEnableIt8686;
            // The CPU anchor is fixed, so this button is always shown and placed in this layout.
            this.cpuToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.CPU;


            RetrieveTemperatureTitle(iIndex, out sTemperatureTitle);
            this.pcieX16ToggleButton.TemperatureTitle = sTemperatureTitle;
            this.pcieX16ToggleButton.TemperatureInputIndex = iIndex++;
            this.pcieX16ToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCIEX16_1;
            this.pcieX16ToggleButton.ECControlStatus = false;
            this.pcieX16ToggleButton.IsEnabled = bEnableIt8686;
            // The first x16 slot input uses the PCIEX16 anchor. The VGA button placed further down
            // uses the separate PCIEX16Slot anchor.
            this.pcieX16ToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.PCIEX16;

            RetrieveTemperatureTitle(iIndex, out sTemperatureTitle);
            this.vrmToggleButton.TemperatureTitle = sTemperatureTitle;
            this.vrmToggleButton.TemperatureInputIndex = iIndex++;
            this.vrmToggleButton.TemperatureInputPosition = TemperatureInputPositions.VRM;
            this.vrmToggleButton.ECControlStatus = false;
            this.vrmToggleButton.IsEnabled = bEnableIt8686;
            // The VRM anchor is taken from the caller as is. Unlike PCH, a None here is not tested
            // and the button is still shown.
            this.vrmToggleButton.ComponentPosition = vrmMotherboardLayoutPosition;

            RetrieveTemperatureTitle(iIndex, out sTemperatureTitle);
            this.ec1ToggleButton.TemperatureTitle = sTemperatureTitle;
            this.ec1ToggleButton.TemperatureInputIndex = iIndex++;
            this.ec1ToggleButton.TemperatureInputPosition = TemperatureInputPositions.EC_1;
            this.ec1ToggleButton.ECControlStatus = false;
            this.ec1ToggleButton.IsEnabled = bEnableIt8686;
            // EC 1 is the last input in the enabled-with-IT8686 group. Its anchor also decides its
            // dock side further down.
            this.ec1ToggleButton.ComponentPosition = ec1MotherboardLayoutPosition;

            RetrieveTemperatureTitle(iIndex, out sTemperatureTitle);
            this.pcie2ndX16ToggleButton.TemperatureTitle = sTemperatureTitle;
            this.pcie2ndX16ToggleButton.TemperatureInputIndex = iIndex++;
            this.pcie2ndX16ToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCIEX16_2;
            // From here on ECControlStatus is true and the enabled state is inverted. With
            // bEnableIt8686 true these buttons are disabled; with it false, only they are enabled.
            this.pcie2ndX16ToggleButton.ECControlStatus = true;
            this.pcie2ndX16ToggleButton.IsEnabled = !bEnableIt8686;  //ECControlStatus == true  ! it8686
            this.pcie2ndX16ToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.PCIEX16_2;

            // The EC 2 block is skipped when its position is None, so no index is used for it.
            // System 2 then gets index 7 instead of 8, and the EC 2 button keeps the title, index
            // and flags set by whichever layout last configured it.
            if ((ec2MotherboardLayoutPosition != MotherboardLayoutComponentPositions.None))
            {
                RetrieveTemperatureTitle(iIndex, out sTemperatureTitle);
                this.ec2ToggleButton.TemperatureTitle = sTemperatureTitle;
                this.ec2ToggleButton.TemperatureInputIndex = iIndex++;
                this.ec2ToggleButton.TemperatureInputPosition = TemperatureInputPositions.EC_2;
                this.ec2ToggleButton.ECControlStatus = true;
                this.ec2ToggleButton.IsEnabled = !bEnableIt8686; //ECControlStatus == true  ! it8686
                this.ec2ToggleButton.ComponentPosition = ec2MotherboardLayoutPosition;
            }

            // System 2 is always the last input here, so its index is 8 with EC 2 present and 7
            // without it.
            RetrieveTemperatureTitle(iIndex, out sTemperatureTitle);
            this.system2ToggleButton.TemperatureTitle = sTemperatureTitle;
            this.system2ToggleButton.TemperatureInputIndex = iIndex++;
            this.system2ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_2;
            this.system2ToggleButton.ECControlStatus = true;
            this.system2ToggleButton.IsEnabled = !bEnableIt8686; //ECControlStatus == true  ! it8686
            // The system 2 anchor is fixed at the bottom-left corner of the PCH, independent of
            // where the PCH button itself is anchored.
            this.system2ToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.BottomLeftCornerOfPCH;

            //change temperature input position
            pntCoordinate = TemperatureCoordinateAssistant.To(
                                            currentMBFormFactor,
                                            MotherboardLayoutComponentPositions.PCIEX16Slot);
            // The VGA button goes to the PCIEX16Slot coordinates for the same form factor, and the
            // IT8686 flag is passed on to it.
            ChangePosition4VGA(bEnableIt8686, pntCoordinate.X, pntCoordinate.Y);

            // Each check writes Visible only when the button is not already visible. Only the PCH
            // and EC 2 buttons depend on whether their position argument is None.
            if (system1ToggleButton.Visibility != Visibility.Visible)
            {
                system1ToggleButton.Visibility = Visibility.Visible;
            }
            if (pchMotherboardLayoutPosition != MotherboardLayoutComponentPositions.None)
            {
                if (pchToggleButton.Visibility != Visibility.Visible)
                {
                    pchToggleButton.Visibility = Visibility.Visible;
                }
            }
            else
            {
                // Reached when the PCH position is None. The button was still given a title and an
                // index above.
                HideUnusedTemperatureToggleButton(pchToggleButton);
            }
            if (cpuToggleButton.Visibility != Visibility.Visible)
            {
                cpuToggleButton.Visibility = Visibility.Visible;
            }
            if (pcieX16ToggleButton.Visibility != Visibility.Visible)
            {
                pcieX16ToggleButton.Visibility = Visibility.Visible;
            }
            if (vrmToggleButton.Visibility != Visibility.Visible)
            {
                vrmToggleButton.Visibility = Visibility.Visible;
            }
            if (ec1ToggleButton.Visibility != Visibility.Visible)
            {
                ec1ToggleButton.Visibility = Visibility.Visible;
            }
            if (pcie2ndX16ToggleButton.Visibility != Visibility.Visible)
            {
                pcie2ndX16ToggleButton.Visibility = Visibility.Visible;
            }
            if (ec2MotherboardLayoutPosition != MotherboardLayoutComponentPositions.None)
            {
                if (ec2ToggleButton.Visibility != Visibility.Visible)
                {
                    ec2ToggleButton.Visibility = Visibility.Visible;
                }
            }
            else
            {
                // Reached when EC 2 was skipped above, so this hides a button whose properties
                // were not refreshed by this call.
                HideUnusedTemperatureToggleButton(ec2ToggleButton);
            }
            if (system2ToggleButton.Visibility != Visibility.Visible)
            {
                system2ToggleButton.Visibility = Visibility.Visible;
            }

            // Placement reads each button's ComponentPosition back, so it must run after the init
            // blocks above have assigned them.
            pntCoordinate = TemperatureCoordinateAssistant.To(
                                                        currentMBFormFactor,
                                                        system1ToggleButton.ComponentPosition);
            Canvas.SetLeft(system1ToggleButton, pntCoordinate.X);
            Canvas.SetTop(system1ToggleButton, pntCoordinate.Y);

            // PCH is placed even when it was hidden above, at whatever coordinates the lookup
            // returns for a None anchor.
            pntCoordinate = TemperatureCoordinateAssistant.To(
                                                        currentMBFormFactor,
                                                        pchToggleButton.ComponentPosition);
            Canvas.SetLeft(pchToggleButton, pntCoordinate.X);
            Canvas.SetTop(pchToggleButton, pntCoordinate.Y);

            pntCoordinate = TemperatureCoordinateAssistant.To(
                                                        currentMBFormFactor,
                                                        cpuToggleButton.ComponentPosition);
            Canvas.SetLeft(cpuToggleButton, pntCoordinate.X);
            Canvas.SetTop(cpuToggleButton, pntCoordinate.Y);

            pntCoordinate = TemperatureCoordinateAssistant.To(
                                                        currentMBFormFactor,
                                                        pcieX16ToggleButton.ComponentPosition);
            Canvas.SetLeft(pcieX16ToggleButton, pntCoordinate.X);
            Canvas.SetTop(pcieX16ToggleButton, pntCoordinate.Y);

            pntCoordinate = TemperatureCoordinateAssistant.To(
                                                        currentMBFormFactor,
                                                        vrmToggleButton.ComponentPosition);
            Canvas.SetLeft(vrmToggleButton, pntCoordinate.X);
            Canvas.SetTop(vrmToggleButton, pntCoordinate.Y);

            pntCoordinate = TemperatureCoordinateAssistant.To(
                                                        currentMBFormFactor,
                                                        ec1ToggleButton.ComponentPosition);
            Canvas.SetLeft(ec1ToggleButton, pntCoordinate.X);
            Canvas.SetTop(ec1ToggleButton, pntCoordinate.Y);
            // An EC 1 button anchored in front of the CPU is docked left. For any other anchor,
            // DockPosition is not touched and keeps its earlier value.
            if (ec1ToggleButton.ComponentPosition ==
                MotherboardLayoutComponentPositions.FrontOfCPU)
            {
                ec1ToggleButton.DockPosition = Dock.Left;
            }

            pntCoordinate = TemperatureCoordinateAssistant.To(
                                                        currentMBFormFactor,
                                                        pcie2ndX16ToggleButton.ComponentPosition);
            Canvas.SetLeft(pcie2ndX16ToggleButton, pntCoordinate.X);
            Canvas.SetTop(pcie2ndX16ToggleButton, pntCoordinate.Y);

            // EC 2 is placed here unconditionally, even when it was hidden above, using the
            // ComponentPosition it currently holds.
            pntCoordinate = TemperatureCoordinateAssistant.To(
                                                        currentMBFormFactor,
                                                        ec2ToggleButton.ComponentPosition);
            Canvas.SetLeft(ec2ToggleButton, pntCoordinate.X);
            Canvas.SetTop(ec2ToggleButton, pntCoordinate.Y);
            // Same dock rule as EC 1: only a FrontOfCPU anchor changes the dock side.
            if (ec2ToggleButton.ComponentPosition ==
                MotherboardLayoutComponentPositions.FrontOfCPU)
            {
                ec2ToggleButton.DockPosition = Dock.Left;
            }

            // System 2 is positioned last, from the fixed PCH-corner anchor set in its init block.
            pntCoordinate = TemperatureCoordinateAssistant.To(
                                                        currentMBFormFactor,
                                                        system2ToggleButton.ComponentPosition);
            Canvas.SetLeft(system2ToggleButton, pntCoordinate.X);
            Canvas.SetTop(system2ToggleButton, pntCoordinate.Y);
        }
        #endregion
        #region 06XX - 6 Temperature Inputs
        /// <summary>
        /// Builds the six-input layout. Every used button is enabled with ECControlStatus false.
        /// PCH, VRM and the system 2 button are optional and are skipped when their position
        /// argument is None. The EC 1, second PCIe x16 and EC 2 buttons are always disabled and
        /// hidden. Unlike the nine-input method, coordinate lookups use the form factor passed in.
        /// </summary>
        private void ChangePosition4AmdTemperatureInputCount6ATX4MGID9XXX06XX(
            MotherboardFormFactors newFormFactor,
            MotherboardLayoutComponentPositions pchMotherboardLayoutPosition,
            MotherboardLayoutComponentPositions vrmMotherboardLayoutPosition,
            MotherboardLayoutComponentPositions system2MotherboardLayoutPosition)
        {

            // Only configured buttons use up an index. For example, with PCH None, CPU reads index
            // 1 instead of 2, PCIe x16 reads 2, VRM 3 and system 2 4.
            Int32 iIndex = 0;
            String sTemperatureTitle = string.Empty;
            MotherboardFormFactors currentMBFormFactor = newFormFactor;
            System.Windows.Point pntCoordinate;

            //init temperature input control
            RetrieveTemperatureTitle(iIndex, out sTemperatureTitle);
            this.system1ToggleButton.TemperatureTitle = sTemperatureTitle;
            this.system1ToggleButton.TemperatureInputIndex = iIndex++;
            this.system1ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_1;
            this.system1ToggleButton.ECControlStatus = false;
            this.system1ToggleButton.IsEnabled = true;
            // System 1 uses the same fixed anchor as in the nine-input layout.
            this.system1ToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.FrontOfLastPCIeSlot;

            if (this.system1ToggleButton.Visibility != Visibility.Visible)
            {
                this.system1ToggleButton.Visibility = Visibility.Visible;
            }

            // When the PCH position is given, the button is configured and shown together.
            // Otherwise it is hidden and keeps its old title, index and anchor.
            if (pchMotherboardLayoutPosition != MotherboardLayoutComponentPositions.None)
            {
                RetrieveTemperatureTitle(iIndex, out sTemperatureTitle);
                this.pchToggleButton.TemperatureTitle = sTemperatureTitle;
                this.pchToggleButton.TemperatureInputIndex = iIndex++;
                this.pchToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCH;
                this.pchToggleButton.ECControlStatus = false;
                this.pchToggleButton.IsEnabled = true;
                this.pchToggleButton.ComponentPosition = pchMotherboardLayoutPosition;

                if (pchToggleButton.Visibility != Visibility.Visible)
                {
                    pchToggleButton.Visibility = Visibility.Visible;
                }
            }
            else
            {
                // This branch leaves the stored ComponentPosition unchanged, and the placement
                // step further down tests that stored value, not the argument.
                HideUnusedTemperatureToggleButton(pchToggleButton);
            }

            RetrieveTemperatureTitle(iIndex, out sTemperatureTitle);
            this.cpuToggleButton.TemperatureTitle = sTemperatureTitle;
            this.cpuToggleButton.TemperatureInputIndex = iIndex++;
            this.cpuToggleButton.TemperatureInputPosition = TemperatureInputPositions.Processor;
            this.cpuToggleButton.ECControlStatus = false;
            this.cpuToggleButton.IsEnabled = true;
            this.cpuToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.CPU;
            if (cpuToggleButton.Visibility != Visibility.Visible)
            {
                cpuToggleButton.Visibility = Visibility.Visible;
            }

            // PCIe x16 is always configured in this layout and uses up the next index after CPU.
            RetrieveTemperatureTitle(iIndex, out sTemperatureTitle);
            this.pcieX16ToggleButton.TemperatureTitle = sTemperatureTitle;
            this.pcieX16ToggleButton.TemperatureInputIndex = iIndex++;
            this.pcieX16ToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCIEX16_1;
            this.pcieX16ToggleButton.ECControlStatus = false;
            this.pcieX16ToggleButton.IsEnabled = true;
            this.pcieX16ToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.PCIEX16;
            if (pcieX16ToggleButton.Visibility != Visibility.Visible)
            {
                pcieX16ToggleButton.Visibility = Visibility.Visible;
            }

            // VRM follows the same optional pattern as PCH: it is configured and shown only when
            // an anchor is given.
            if (vrmMotherboardLayoutPosition != MotherboardLayoutComponentPositions.None)
            {
                RetrieveTemperatureTitle(iIndex, out sTemperatureTitle);
                this.vrmToggleButton.TemperatureTitle = sTemperatureTitle;
                this.vrmToggleButton.TemperatureInputIndex = iIndex++;
                this.vrmToggleButton.TemperatureInputPosition = TemperatureInputPositions.VRM;
                this.vrmToggleButton.ECControlStatus = false;
                this.vrmToggleButton.IsEnabled = true;
                this.vrmToggleButton.ComponentPosition = vrmMotherboardLayoutPosition;
                if (vrmToggleButton.Visibility != Visibility.Visible)
                {
                    vrmToggleButton.Visibility = Visibility.Visible;
                }
            }
            else
            {
                HideUnusedTemperatureToggleButton(vrmToggleButton);
            }

            // In this layout the system 2 button reports the VSOC input rather than a system
            // sensor, takes its anchor from the caller and is docked left.
            if (system2MotherboardLayoutPosition != MotherboardLayoutComponentPositions.None)
            {
                RetrieveTemperatureTitle(iIndex, out sTemperatureTitle);
                this.system2ToggleButton.TemperatureTitle = sTemperatureTitle;
                this.system2ToggleButton.TemperatureInputIndex = iIndex++;
                this.system2ToggleButton.TemperatureInputPosition = TemperatureInputPositions.VSOC;
                this.system2ToggleButton.ECControlStatus = false;
                this.system2ToggleButton.IsEnabled = true;
                this.system2ToggleButton.ComponentPosition = system2MotherboardLayoutPosition;
                this.system2ToggleButton.DockPosition = Dock.Left;

                if (system2ToggleButton.Visibility != Visibility.Visible)
                {
                    system2ToggleButton.Visibility = Visibility.Visible;
                }
            }
            else
            {
                // As with PCH and VRM, a skipped system 2 button is hidden with its earlier
                // properties left in place.
                HideUnusedTemperatureToggleButton(system2ToggleButton);
            }

            //init unused temperature input controls
            this.ec1ToggleButton.ECControlStatus = false;
            this.ec1ToggleButton.IsEnabled = false;
            // The unused buttons are cleared of EC control and disabled before being hidden, so
            // none stays enabled from a nine-input layout where bEnableIt8686 was false.
            this.pcie2ndX16ToggleButton.ECControlStatus = false;
            this.pcie2ndX16ToggleButton.IsEnabled = false;
            this.ec2ToggleButton.ECControlStatus = false;
            this.ec2ToggleButton.IsEnabled = false;
            HideUnusedTemperatureToggleButton(ec1ToggleButton);
            HideUnusedTemperatureToggleButton(pcie2ndX16ToggleButton);
            HideUnusedTemperatureToggleButton(ec2ToggleButton);

            //change temperature input visibility
            HideButton4VGA();

            //change temperature input position
            if (system1ToggleButton.ComponentPosition != MotherboardLayoutComponentPositions.None)
            {
                // Each button is placed only when its stored ComponentPosition is not None, and
                // the lookup uses the form factor passed in.
                pntCoordinate = TemperatureCoordinateAssistant.To(
                                            currentMBFormFactor,
                                            system1ToggleButton.ComponentPosition);
                Canvas.SetLeft(system1ToggleButton, pntCoordinate.X);
                Canvas.SetTop(system1ToggleButton, pntCoordinate.Y);
            }
            if (pchToggleButton.ComponentPosition != MotherboardLayoutComponentPositions.None)
            {
                pntCoordinate = TemperatureCoordinateAssistant.To(
                                            currentMBFormFactor,
                                            pchToggleButton.ComponentPosition);
                Canvas.SetLeft(pchToggleButton, pntCoordinate.X);
                Canvas.SetTop(pchToggleButton, pntCoordinate.Y);
            }
            if (cpuToggleButton.ComponentPosition != MotherboardLayoutComponentPositions.None)
            {
                pntCoordinate = TemperatureCoordinateAssistant.To(
                                            currentMBFormFactor,
                                            cpuToggleButton.ComponentPosition);
                Canvas.SetLeft(cpuToggleButton, pntCoordinate.X);
                Canvas.SetTop(cpuToggleButton, pntCoordinate.Y);
            }
            if (pcieX16ToggleButton.ComponentPosition != MotherboardLayoutComponentPositions.None)
            {
                pntCoordinate = TemperatureCoordinateAssistant.To(
                                            currentMBFormFactor,
                                            pcieX16ToggleButton.ComponentPosition);
                Canvas.SetLeft(pcieX16ToggleButton, pntCoordinate.X);
                Canvas.SetTop(pcieX16ToggleButton, pntCoordinate.Y);
            }
            if (vrmToggleButton.ComponentPosition != MotherboardLayoutComponentPositions.None)
            {
                pntCoordinate = TemperatureCoordinateAssistant.To(
                                            currentMBFormFactor,
                                            vrmToggleButton.ComponentPosition);
                Canvas.SetLeft(vrmToggleButton, pntCoordinate.X);
                Canvas.SetTop(vrmToggleButton, pntCoordinate.Y);
            }
            // The system 2 placement test reads the stored anchor, which is the argument only when
            // the branch above assigned it.
            if (system2ToggleButton.ComponentPosition != MotherboardLayoutComponentPositions.None)
            {
                pntCoordinate = TemperatureCoordinateAssistant.To(
                                            currentMBFormFactor,
                                            system2ToggleButton.ComponentPosition);
                Canvas.SetLeft(system2ToggleButton, pntCoordinate.X);
                Canvas.SetTop(system2ToggleButton, pntCoordinate.Y);
            }
        }
        #endregion
        #region 05XX - 5 Temperature Inputs
        /// <summary>
        /// Builds the plain five-input layout. System 1, PCH, CPU, VRM and a system 2 button
        /// reporting VSOC get indices 0 to 4 in that order, and all are enabled without EC control.
        /// No ComponentPosition is assigned, and no button here depends on an argument.
        /// </summary>
        private void ChangePosition4AmdTemperatureInputCount5()
        {
            Int32 iIndex = 0;
            String sTemperatureTitle = string.Empty;

            //init temperature input control
            RetrieveTemperatureTitle(iIndex, out sTemperatureTitle);
            // The title is looked up before the post-increment, so each button's title and stored
            // index refer to the same input.
            this.system1ToggleButton.TemperatureTitle = sTemperatureTitle;
            this.system1ToggleButton.TemperatureInputIndex = iIndex++;
            this.system1ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_1;
            this.system1ToggleButton.ECControlStatus = false;
            this.system1ToggleButton.IsEnabled = true;

            RetrieveTemperatureTitle(iIndex, out sTemperatureTitle);
            this.pchToggleButton.TemperatureTitle = sTemperatureTitle;
            this.pchToggleButton.TemperatureInputIndex = iIndex++;
            this.pchToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCH;
            this.pchToggleButton.ECControlStatus = false;
            this.pchToggleButton.IsEnabled = true;

            RetrieveTemperatureTitle(iIndex, out sTemperatureTitle);
            this.cpuToggleButton.TemperatureTitle = sTemperatureTitle;
            this.cpuToggleButton.TemperatureInputIndex = iIndex++;
            this.cpuToggleButton.TemperatureInputPosition = TemperatureInputPositions.Processor;
            this.cpuToggleButton.ECControlStatus = false;
            this.cpuToggleButton.IsEnabled = true;

            RetrieveTemperatureTitle(iIndex, out sTemperatureTitle);
            this.vrmToggleButton.TemperatureTitle = sTemperatureTitle;
            this.vrmToggleButton.TemperatureInputIndex = iIndex++;
            this.vrmToggleButton.TemperatureInputPosition = TemperatureInputPositions.VRM;
            this.vrmToggleButton.ECControlStatus = false;
            this.vrmToggleButton.IsEnabled = true;

            // System 2 takes the last index, 4, and reports VSOC, as in the six-input layout.
            RetrieveTemperatureTitle(iIndex, out sTemperatureTitle);
            this.system2ToggleButton.TemperatureTitle = sTemperatureTitle;
            this.system2ToggleButton.TemperatureInputIndex = iIndex++;
            this.system2ToggleButton.TemperatureInputPosition = TemperatureInputPositions.VSOC;
            this.system2ToggleButton.ECControlStatus = false;
            this.system2ToggleButton.IsEnabled = true;

            // All five used buttons are forced visible, since none of them is optional here.
            if (system1ToggleButton.Visibility != Visibility.Visible)
            {
                system1ToggleButton.Visibility = Visibility.Visible;
            }
            if (pchToggleButton.Visibility != Visibility.Visible)
            {
                pchToggleButton.Visibility = Visibility.Visible;
            }
            if (cpuToggleButton.Visibility != Visibility.Visible)
            {
                cpuToggleButton.Visibility = Visibility.Visible;
            }
            if (vrmToggleButton.Visibility != Visibility.Visible)
            {
                vrmToggleButton.Visibility = Visibility.Visible;
            }
            if (system2ToggleButton.Visibility != Visibility.Visible)
            {
                system2ToggleButton.Visibility = Visibility.Visible;
            }

            //init unused temperature input controls
            this.pcieX16ToggleButton.ECControlStatus = false;
            // Unlike the six-input layout, the first PCIe x16 button is also unused here and is
            // disabled and hidden with the EC and second x16 buttons.
            this.pcieX16ToggleButton.IsEnabled = false;
            this.ec1ToggleButton.ECControlStatus = false;
            this.ec1ToggleButton.IsEnabled = false;
            this.pcie2ndX16ToggleButton.ECControlStatus = false;
            this.pcie2ndX16ToggleButton.IsEnabled = false;
            this.ec2ToggleButton.ECControlStatus = false;
            this.ec2ToggleButton.IsEnabled = false;
            // Hiding follows disabling, so each unused button ends up both disabled and hidden.
            HideUnusedTemperatureToggleButton(pcieX16ToggleButton);
            HideUnusedTemperatureToggleButton(ec1ToggleButton);
            HideUnusedTemperatureToggleButton(pcie2ndX16ToggleButton);
            HideUnusedTemperatureToggleButton(ec2ToggleButton);

            //change temperature input visibility
            HideButton4VGA();

            //change position
            this.pchToggleButton.DockPosition = Dock.Left;
            // Only PCH and CPU are docked left here. VRM, system 1 and system 2 keep whatever
            // DockPosition an earlier layout left them.
            this.cpuToggleButton.DockPosition = Dock.Left;

            // Positions are fixed canvas pixels, not TemperatureCoordinateAssistant lookups. For
            // example, the left-docked CPU button goes to (210, 200), and the system 2 button to
            // (288, 200) on the same row, 78 pixels to its right.
            Canvas.SetLeft(system1ToggleButton, 20);
            Canvas.SetTop(system1ToggleButton, 450);
            Canvas.SetLeft(pchToggleButton, 340);
            Canvas.SetTop(pchToggleButton, 400);
            Canvas.SetLeft(cpuToggleButton, 210);
            Canvas.SetTop(cpuToggleButton, 200);
            // VRM at (80, 150) sits 50 pixels above the CPU/system 2 row.
            Canvas.SetLeft(vrmToggleButton, 80);
            Canvas.SetTop(vrmToggleButton, 150);
            Canvas.SetLeft(system2ToggleButton, 288);
            Canvas.SetTop(system2ToggleButton, 200);

        }
        #endregion
        #region 05XX MINI ITX - 5 Temperature Inputs
        /// <summary>
        /// Builds the Mini-ITX variant of the five-input layout. Titles, indices, input positions,
        /// enabled states and hidden buttons match the plain five-input method. Only the docking
        /// and the fixed canvas coordinates differ.
        /// </summary>
        private void ChangePosition4AmdTemperatureInputCount5MiniITX()
        {
            Int32 iIndex = 0;
            String sTemperatureTitle = string.Empty;

            //init temperature input control
            RetrieveTemperatureTitle(iIndex, out sTemperatureTitle);
            this.system1ToggleButton.TemperatureTitle = sTemperatureTitle;
            this.system1ToggleButton.TemperatureInputIndex = iIndex++;
            this.system1ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_1;
            this.system1ToggleButton.ECControlStatus = false;
            this.system1ToggleButton.IsEnabled = true;

            RetrieveTemperatureTitle(iIndex, out sTemperatureTitle);
            this.pchToggleButton.TemperatureTitle = sTemperatureTitle;
            this.pchToggleButton.TemperatureInputIndex = iIndex++;
            this.pchToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCH;
            this.pchToggleButton.ECControlStatus = false;
            this.pchToggleButton.IsEnabled = true;

            RetrieveTemperatureTitle(iIndex, out sTemperatureTitle);
            this.cpuToggleButton.TemperatureTitle = sTemperatureTitle;
            this.cpuToggleButton.TemperatureInputIndex = iIndex++;
            this.cpuToggleButton.TemperatureInputPosition = TemperatureInputPositions.Processor;
            this.cpuToggleButton.ECControlStatus = false;
            this.cpuToggleButton.IsEnabled = true;

            RetrieveTemperatureTitle(iIndex, out sTemperatureTitle);
            this.vrmToggleButton.TemperatureTitle = sTemperatureTitle;
            this.vrmToggleButton.TemperatureInputIndex = iIndex++;
            this.vrmToggleButton.TemperatureInputPosition = TemperatureInputPositions.VRM;
            this.vrmToggleButton.ECControlStatus = false;
            this.vrmToggleButton.IsEnabled = true;

            // System 2 again takes index 4 and reports VSOC.
            RetrieveTemperatureTitle(iIndex, out sTemperatureTitle);
            this.system2ToggleButton.TemperatureTitle = sTemperatureTitle;
            this.system2ToggleButton.TemperatureInputIndex = iIndex++;
            this.system2ToggleButton.TemperatureInputPosition = TemperatureInputPositions.VSOC;
            this.system2ToggleButton.ECControlStatus = false;
            this.system2ToggleButton.IsEnabled = true;

            // All five used buttons are forced visible, as in the plain five-input layout.
            if (system1ToggleButton.Visibility != Visibility.Visible)
            {
                system1ToggleButton.Visibility = Visibility.Visible;
            }
            if (pchToggleButton.Visibility != Visibility.Visible)
            {
                pchToggleButton.Visibility = Visibility.Visible;
            }
            if (cpuToggleButton.Visibility != Visibility.Visible)
            {
                cpuToggleButton.Visibility = Visibility.Visible;
            }
            if (vrmToggleButton.Visibility != Visibility.Visible)
            {
                vrmToggleButton.Visibility = Visibility.Visible;
            }
            if (system2ToggleButton.Visibility != Visibility.Visible)
            {
                system2ToggleButton.Visibility = Visibility.Visible;
            }

            //init unused temperature input controls
            this.pcieX16ToggleButton.ECControlStatus = false;
            this.pcieX16ToggleButton.IsEnabled = false;
            this.ec1ToggleButton.ECControlStatus = false;
            this.ec1ToggleButton.IsEnabled = false;
            this.pcie2ndX16ToggleButton.ECControlStatus = false;
            this.pcie2ndX16ToggleButton.IsEnabled = false;
            this.ec2ToggleButton.ECControlStatus = false;
            this.ec2ToggleButton.IsEnabled = false;
            // The same four buttons are hidden as in the plain five-input layout, after being
            // disabled above.
            HideUnusedTemperatureToggleButton(pcieX16ToggleButton);
            HideUnusedTemperatureToggleButton(ec1ToggleButton);
            HideUnusedTemperatureToggleButton(pcie2ndX16ToggleButton);
            HideUnusedTemperatureToggleButton(ec2ToggleButton);

            //change temperature input visibility
            HideButton4VGA();

            //change position
            this.pchToggleButton.DockPosition = Dock.Left;
            // Here PCH and system 2 are docked left instead of PCH and CPU, so the CPU button
            // keeps the DockPosition an earlier layout gave it.
            this.system2ToggleButton.DockPosition = Dock.Left;

            // Fixed Mini-ITX pixel positions. VRM at (80, 200) and system 2 at (80, 100) share a
            // column, with system 2 one hundred pixels higher, and VRM lines up with the CPU row
            // at y = 200.
            Canvas.SetLeft(system1ToggleButton, 30);
            Canvas.SetTop(system1ToggleButton, 430);
            Canvas.SetLeft(pchToggleButton, 286);
            Canvas.SetTop(pchToggleButton, 380);
            Canvas.SetLeft(cpuToggleButton, 200);
            Canvas.SetTop(cpuToggleButton, 200);
            Canvas.SetLeft(vrmToggleButton, 80);
            Canvas.SetTop(vrmToggleButton, 200);
            Canvas.SetLeft(system2ToggleButton, 80);
            Canvas.SetTop(system2ToggleButton, 100);
        }
        #endregion
        #endregion
        #endregion
        #endregion
    }
}
