/*
 * Places and configures the temperature-sensor toggle buttons on the fan panel's canvas for two
 * AMD board layouts, one with nine temperature inputs and one with six. Each method walks the
 * buttons in a fixed order, fetches each title from RetrieveTemperatureTitle with a running index
 * and stores that same index on the button, so the order of the assignments decides which input
 * each button stands for. It then makes the needed buttons visible, hides the ones whose layout
 * position is None through HideUnusedTemperatureToggleButton, and sets absolute canvas
 * coordinates, some of them chosen from the layout-position arguments. Both methods write to the
 * same button fields and canvas attached properties, so the layout applied last decides what the
 * panel shows.
 */
using System.Windows;
using System.Windows.Controls;
using Norrano.HardwareMonitor;
using NLog;
using System.Windows.Threading;
using MB.CPNT.EZTune.Utilities;
using MB.CPNT.EZTune.Utilities.Temperature;

namespace MB.CPNT.EZTune.Fan
{
    /// <summary>
    /// FanPositionTemperatureInPanel.xaml 的互動邏輯
    /// </summary>
    public partial class FanPositionTemperatureInPanel : UserControl
    {

        /// <summary>
        /// Nine-input layout. bEnableIt8686 set to true enables the first six buttons (system1,
        /// ec1, cpu, pcieX16, vrm, pch) and disables the three marked with ECControlStatus true
        /// (pcie2ndX16, ec2, system2); false reverses this. Index trace: system1=0, ec1=1, cpu=2,
        /// pcieX16=3, vrm=4, pch=5, pcie2ndX16=6, ec2=7, system2=8. When
        /// ec2MotherboardLayoutPosition is None, ec2 is skipped and system2 gets 7.
        /// </summary>
        private void ChangePosition4AmdTemperatureInputCount9ATX4MGID4XXX09XX(bool bEnableIt8686, MotherboardLayoutComponentPositions pchMotherboardLayoutPosition, MotherboardLayoutComponentPositions vrmMotherboardLayoutPosition, MotherboardLayoutComponentPositions ec1MotherboardLayoutPosition, MotherboardLayoutComponentPositions ec2MotherboardLayoutPosition)
        {
            // idx is read for the title lookup and then post-incremented as it is stored, so every
            // button's title and input index refer to the same input.
            int idx = 0;
            string strTitle = string.Empty;

            // The same five steps repeat for each button: title, index, input position, EC flag
            // and enabled state. A new button must be inserted at the point in this sequence that
            // matches its input index.
            this.RetrieveTemperatureTitle(idx, out strTitle);
            this.system1ToggleButton.TemperatureTitle = strTitle;
            this.system1ToggleButton.TemperatureInputIndex = idx++;
            this.system1ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_1;
            this.system1ToggleButton.ECControlStatus = false;
            this.system1ToggleButton.IsEnabled = bEnableIt8686;
            this.RetrieveTemperatureTitle(idx, out strTitle);
            this.ec1ToggleButton.TemperatureTitle = strTitle;
            this.ec1ToggleButton.TemperatureInputIndex = idx++;
            this.ec1ToggleButton.TemperatureInputPosition = TemperatureInputPositions.EC_1;
            this.ec1ToggleButton.ECControlStatus = false;
            this.ec1ToggleButton.IsEnabled = bEnableIt8686;
            this.RetrieveTemperatureTitle(idx, out strTitle);
            this.cpuToggleButton.TemperatureTitle = strTitle;
            this.cpuToggleButton.TemperatureInputIndex = idx++;
            this.cpuToggleButton.TemperatureInputPosition = TemperatureInputPositions.Processor;
            this.cpuToggleButton.ECControlStatus = false;
            this.cpuToggleButton.IsEnabled = bEnableIt8686;
            this.RetrieveTemperatureTitle(idx, out strTitle);
            this.pcieX16ToggleButton.TemperatureTitle = strTitle;
            this.pcieX16ToggleButton.TemperatureInputIndex = idx++;
            this.pcieX16ToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCIEX16_1;
            this.pcieX16ToggleButton.ECControlStatus = false;
            this.pcieX16ToggleButton.IsEnabled = bEnableIt8686;
            this.RetrieveTemperatureTitle(idx, out strTitle);
            this.vrmToggleButton.TemperatureTitle = strTitle;
            this.vrmToggleButton.TemperatureInputIndex = idx++;
            this.vrmToggleButton.TemperatureInputPosition = TemperatureInputPositions.VRM;
            this.vrmToggleButton.ECControlStatus = false;
            this.vrmToggleButton.IsEnabled = bEnableIt8686;
            this.RetrieveTemperatureTitle(idx, out strTitle);
            this.pchToggleButton.TemperatureTitle = strTitle;
            this.pchToggleButton.TemperatureInputIndex = idx++;
            this.pchToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCH;
            this.pchToggleButton.ECControlStatus = false;
            this.pchToggleButton.IsEnabled = bEnableIt8686;
            this.RetrieveTemperatureTitle(idx, out strTitle);
            this.pcie2ndX16ToggleButton.TemperatureTitle = strTitle;
            this.pcie2ndX16ToggleButton.TemperatureInputIndex = idx++;
            this.pcie2ndX16ToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCIEX16_2;
            // From here on the buttons are marked as EC-controlled, and their enabled state is the
            // inverse of the flag used for the first six.
            this.pcie2ndX16ToggleButton.ECControlStatus = true;
            this.pcie2ndX16ToggleButton.IsEnabled = !bEnableIt8686;

            // Only ec2 is left out of the numbering when its position is None. pch is numbered
            // even when it is later hidden, so pch always keeps index 5 and pcie2ndX16 keeps 6.
            if (ec2MotherboardLayoutPosition != MotherboardLayoutComponentPositions.None)
            {
                this.RetrieveTemperatureTitle(idx, out strTitle);
                this.ec2ToggleButton.TemperatureTitle = strTitle;
                this.ec2ToggleButton.TemperatureInputIndex = idx++;
                this.ec2ToggleButton.TemperatureInputPosition = TemperatureInputPositions.EC_2;
                this.ec2ToggleButton.ECControlStatus = true;
                this.ec2ToggleButton.IsEnabled = !bEnableIt8686;
            }
            
            this.RetrieveTemperatureTitle(idx, out strTitle);
            this.system2ToggleButton.TemperatureTitle = strTitle;
            this.system2ToggleButton.TemperatureInputIndex = idx++;
            this.system2ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_2;
            this.system2ToggleButton.ECControlStatus = true;
            this.system2ToggleButton.IsEnabled = !bEnableIt8686;

            // The same enable flag is passed to ChangePosition4VGA together with two fixed values,
            // so the VGA button follows the same switch as the sensor buttons above.
            ChangePosition4VGA(bEnableIt8686,120, 272);

            // Visibility is written only when it differs from Visible, which avoids setting a
            // dependency property to the value it already holds. Buttons that are always part of
            // this layout are shown unconditionally.
            if (this.system1ToggleButton.Visibility != Visibility.Visible)
            {
                this.system1ToggleButton.Visibility = Visibility.Visible;
            }

            // pch is the only button in this layout whose visibility depends on the pch position.
            // A None position hides the button, but it keeps the title and index 5 that it was
            // given above.
            if (pchMotherboardLayoutPosition != MotherboardLayoutComponentPositions.None)
            {
                if (this.pchToggleButton.Visibility != Visibility.Visible)
                {
                    this.pchToggleButton.Visibility = Visibility.Visible;
                }
            }
            else
            {
                HideUnusedTemperatureToggleButton(this.pchToggleButton);
            }

            if (this.cpuToggleButton.Visibility != Visibility.Visible)
            {
                this.cpuToggleButton.Visibility = Visibility.Visible;
            }
            if (this.pcieX16ToggleButton.Visibility != Visibility.Visible)
            {
                this.pcieX16ToggleButton.Visibility = Visibility.Visible;
            }
            if (this.vrmToggleButton.Visibility != Visibility.Visible)
            {
                this.vrmToggleButton.Visibility = Visibility.Visible;
            }
            if (this.ec1ToggleButton.Visibility != Visibility.Visible)
            {
                this.ec1ToggleButton.Visibility = Visibility.Visible;
            }
            if (this.pcie2ndX16ToggleButton.Visibility != Visibility.Visible)
            {
                this.pcie2ndX16ToggleButton.Visibility = Visibility.Visible;
            }

            // ec2 is shown under the same None test that decided whether it was numbered, so a
            // hidden ec2 never holds an index from this call.
            if (ec2MotherboardLayoutPosition != MotherboardLayoutComponentPositions.None)
            {
                if (this.ec2ToggleButton.Visibility != Visibility.Visible)
                {
                    this.ec2ToggleButton.Visibility = Visibility.Visible;
                }
            }
            else
            {
                HideUnusedTemperatureToggleButton(this.ec2ToggleButton);
            }

            if (this.system2ToggleButton.Visibility != Visibility.Visible)
            {
                this.system2ToggleButton.Visibility = Visibility.Visible;
            }

            // Coordinates are absolute left/top canvas offsets. system1 sits at the lower left
            // (30,490) and system2 at the lower right (380,490).
            Canvas.SetLeft(this.system1ToggleButton, 30);
            Canvas.SetTop(this.system1ToggleButton, 490);

            // LeftSideOfATXPowerConnector24pin moves pch to (380,240). PCH and every other value,
            // including None when the button is hidden, use (330,400).
            switch (pchMotherboardLayoutPosition)
            {
                case MotherboardLayoutComponentPositions.LeftSideOfATXPowerConnector24pin:
                    Canvas.SetLeft(this.pchToggleButton, 380);
                    Canvas.SetTop(this.pchToggleButton, 240);
                    break;
                case MotherboardLayoutComponentPositions.PCH:
                default:
                    Canvas.SetLeft(this.pchToggleButton, 330);
                    Canvas.SetTop(this.pchToggleButton, 400);
                    break;
            }

            Canvas.SetLeft(this.cpuToggleButton, 220);
            Canvas.SetTop(this.cpuToggleButton, 150);

            Canvas.SetLeft(this.pcieX16ToggleButton, 120);
            Canvas.SetTop(this.pcieX16ToggleButton, 328);

            // FrontOfCPU puts vrm at (220,20), above the CPU button at (220,150). RightSideOfCPU
            // and any other value use (30,150), on the CPU button's left.
            switch (vrmMotherboardLayoutPosition)
            {
                case MotherboardLayoutComponentPositions.FrontOfCPU:
                    Canvas.SetLeft(this.vrmToggleButton, 220);
                    Canvas.SetTop(this.vrmToggleButton, 20);//放在1號風扇上方
                    break;
                case MotherboardLayoutComponentPositions.RightSideOfCPU:
                default:
                    Canvas.SetLeft(this.vrmToggleButton, 30);
                    Canvas.SetTop(this.vrmToggleButton, 150);//CPU左邊
                    break;
            }

            // ec1 can take one of five spots. The 24-pin-left position is (380,240), the last-slot
            // position is (261,521), FrontOfCPU is (220,20) and PCH is (330,400). RightSideOfCPU,
            // RightSideOfATXPowerConnector24pin and any other value use (380,41).
            switch (ec1MotherboardLayoutPosition)
            {
                case MotherboardLayoutComponentPositions.LeftSideOfATXPowerConnector24pin:
                    Canvas.SetLeft(this.ec1ToggleButton, 380);
                    Canvas.SetTop(this.ec1ToggleButton, 240);
                    break;
                case MotherboardLayoutComponentPositions.BackOfLastPCIeSlot:
                    Canvas.SetLeft(this.ec1ToggleButton, 261);
                    Canvas.SetTop(this.ec1ToggleButton, 521);
                    break;
                case MotherboardLayoutComponentPositions.FrontOfCPU:
                    //放在1號風扇上方，並換成撐開往左邊
                    Canvas.SetLeft(this.ec1ToggleButton, 220);
                    Canvas.SetTop(this.ec1ToggleButton, 20); 
                    // At the shared (220,20) spot the button is docked Left, so it opens to the
                    // left, as the existing comment says.
                    this.ec1ToggleButton.DockPosition = Dock.Left;
                    break;
                case MotherboardLayoutComponentPositions.PCH:
                    Canvas.SetLeft(this.ec1ToggleButton, 330);
                    Canvas.SetTop(this.ec1ToggleButton, 400);
                    break;
                case MotherboardLayoutComponentPositions.RightSideOfCPU:
                case MotherboardLayoutComponentPositions.RightSideOfATXPowerConnector24pin:
                default:
                    Canvas.SetLeft(this.ec1ToggleButton, 380);
                    Canvas.SetTop(this.ec1ToggleButton, 41);
                    break;
            }

            Canvas.SetLeft(this.pcie2ndX16ToggleButton, 120);
            Canvas.SetTop(this.pcie2ndX16ToggleButton, 400);

            // ec2 uses the same spots as ec1, except that the right-of-24-pin case is listed
            // explicitly. BackOfLastPCIeSlot is the default, so None also lands at (261,521),
            // where the button sits hidden.
            switch (ec2MotherboardLayoutPosition)
            {
                case MotherboardLayoutComponentPositions.LeftSideOfATXPowerConnector24pin:
                    Canvas.SetLeft(this.ec2ToggleButton, 380);
                    Canvas.SetTop(this.ec2ToggleButton, 240);
                    break;
                case MotherboardLayoutComponentPositions.RightSideOfATXPowerConnector24pin:
                    Canvas.SetLeft(this.ec2ToggleButton, 380);
                    Canvas.SetTop(this.ec2ToggleButton, 41);
                    break;
                case MotherboardLayoutComponentPositions.FrontOfCPU:
                    //放在1號風扇上方，並換成撐開往左邊
                    Canvas.SetLeft(this.ec2ToggleButton, 220);
                    Canvas.SetTop(this.ec2ToggleButton, 20); 
                    // As with ec1, FrontOfCPU also switches the dock side to Left.
                    this.ec2ToggleButton.DockPosition = Dock.Left;
                    break;
                case MotherboardLayoutComponentPositions.BackOfLastPCIeSlot:
                default:
                    Canvas.SetLeft(this.ec2ToggleButton, 261);
                    Canvas.SetTop(this.ec2ToggleButton, 521);
                    break;
            }

            Canvas.SetLeft(this.system2ToggleButton, 380);
            Canvas.SetTop(this.system2ToggleButton, 490);
        }

        /// <summary>
        /// Six-input layout with every numbered button enabled and none EC-controlled. Index trace:
        /// system1=0, system2=1, cpu=2, pcieX16=3, vrm=4, pch=5. system2 therefore reads input 1
        /// here but input 7 or 8 in the nine-input layout. ec1, pcie2ndX16, ec2 and the VGA button
        /// are disabled and hidden.
        /// </summary>
        private void ChangePosition4AmdTemperatureInputCount6ATX4MGID4XXX06XX(MotherboardLayoutComponentPositions pchMotherboardLayoutPosition, MotherboardLayoutComponentPositions vrmMotherboardLayoutPosition)
        {
            int idx = 0;
            string strTitle = string.Empty;

            // Titles and indexes are assigned in the same way as in the nine-input method, but
            // system2 comes second here, so it takes index 1.
            this.RetrieveTemperatureTitle(idx, out strTitle);
            this.system1ToggleButton.TemperatureTitle = strTitle;
            this.system1ToggleButton.TemperatureInputIndex = idx++;
            this.system1ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_1;
            this.system1ToggleButton.ECControlStatus = false;
            this.system1ToggleButton.IsEnabled = true;
            this.RetrieveTemperatureTitle(idx, out strTitle);
            this.system2ToggleButton.TemperatureTitle = strTitle;
            this.system2ToggleButton.TemperatureInputIndex = idx++;
            this.system2ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_2;
            this.system2ToggleButton.ECControlStatus = false;
            this.system2ToggleButton.IsEnabled = true;
            this.RetrieveTemperatureTitle(idx, out strTitle);
            this.cpuToggleButton.TemperatureTitle = strTitle;
            this.cpuToggleButton.TemperatureInputIndex = idx++;
            this.cpuToggleButton.TemperatureInputPosition = TemperatureInputPositions.Processor;
            this.cpuToggleButton.ECControlStatus = false;
            this.cpuToggleButton.IsEnabled = true;
            this.RetrieveTemperatureTitle(idx, out strTitle);
            this.pcieX16ToggleButton.TemperatureTitle = strTitle;
            this.pcieX16ToggleButton.TemperatureInputIndex = idx++;
            this.pcieX16ToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCIEX16_1;
            this.pcieX16ToggleButton.ECControlStatus = false;
            this.pcieX16ToggleButton.IsEnabled = true;
            this.RetrieveTemperatureTitle(idx, out strTitle);
            this.vrmToggleButton.TemperatureTitle = strTitle;
            this.vrmToggleButton.TemperatureInputIndex = idx++;
            this.vrmToggleButton.TemperatureInputPosition = TemperatureInputPositions.VRM;
            this.vrmToggleButton.ECControlStatus = false;
            this.vrmToggleButton.IsEnabled = true;
            this.RetrieveTemperatureTitle(idx, out strTitle);
            this.pchToggleButton.TemperatureTitle = strTitle;
            this.pchToggleButton.TemperatureInputIndex = idx++;
            this.pchToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCH;
            this.pchToggleButton.ECControlStatus = false;
            this.pchToggleButton.IsEnabled = true;
            
            if (this.system1ToggleButton.Visibility != Visibility.Visible)
            {
                this.system1ToggleButton.Visibility = Visibility.Visible;
            }
            if (this.system2ToggleButton.Visibility != Visibility.Visible)
            {
                this.system2ToggleButton.Visibility = Visibility.Visible;
            }
            if (this.cpuToggleButton.Visibility != Visibility.Visible)
            {
                this.cpuToggleButton.Visibility = Visibility.Visible;
            }
            if (this.pcieX16ToggleButton.Visibility != Visibility.Visible)
            {
                this.pcieX16ToggleButton.Visibility = Visibility.Visible;
            }

            // Unlike the nine-input layout, the vrm button is shown here only when the layout
            // gives it a position. A None position hides it, and vrm still keeps index 4.
            if (vrmMotherboardLayoutPosition != MotherboardLayoutComponentPositions.None)
            {
                if (this.vrmToggleButton.Visibility != Visibility.Visible)
                {
                    this.vrmToggleButton.Visibility = Visibility.Visible;
                }
            }
            else
            {
                HideUnusedTemperatureToggleButton(this.vrmToggleButton);
            }

            if (pchMotherboardLayoutPosition != MotherboardLayoutComponentPositions.None)
            {
                if (this.pchToggleButton.Visibility != Visibility.Visible)
                {
                    this.pchToggleButton.Visibility = Visibility.Visible;
                }
            }
            else
            {
                HideUnusedTemperatureToggleButton(this.pchToggleButton);
            }

            // The three extra buttons are not given a new title or index in this layout, so they
            // keep whatever the last nine-input call set. Clearing the EC flag and disabling them
            // keeps them out of use while they are hidden.
            this.ec1ToggleButton.ECControlStatus = false;
            this.ec1ToggleButton.IsEnabled = false;
            this.pcie2ndX16ToggleButton.ECControlStatus = false;
            this.pcie2ndX16ToggleButton.IsEnabled = false;
            this.ec2ToggleButton.ECControlStatus = false;
            this.ec2ToggleButton.IsEnabled = false;

            HideUnusedTemperatureToggleButton(this.ec1ToggleButton);
            HideUnusedTemperatureToggleButton(this.pcie2ndX16ToggleButton);
            HideUnusedTemperatureToggleButton(this.ec2ToggleButton);
            // The VGA button is hidden here rather than placed through ChangePosition4VGA.
            this.HideButton4VGA();

            // These positions repeat the nine-input coordinates for system1, cpu and pcieX16, so
            // these buttons sit in the same place in both layouts.
            Canvas.SetLeft(this.system1ToggleButton, 30);
            Canvas.SetTop(this.system1ToggleButton, 490);

            Canvas.SetLeft(this.cpuToggleButton, 220);
            Canvas.SetTop(this.cpuToggleButton, 150);

            Canvas.SetLeft(this.pcieX16ToggleButton, 120);
            Canvas.SetTop(this.pcieX16ToggleButton, 328);

            // This is the same vrm placement rule as in the nine-input layout. None falls to the
            // default (30,150) while the button is hidden.
            switch (vrmMotherboardLayoutPosition)
            {
                case MotherboardLayoutComponentPositions.FrontOfCPU:
                    Canvas.SetLeft(this.vrmToggleButton, 220);
                    Canvas.SetTop(this.vrmToggleButton, 20);//放在1號風扇上方
                    break;
                case MotherboardLayoutComponentPositions.RightSideOfCPU:
                default:
                    Canvas.SetLeft(this.vrmToggleButton, 30);
                    Canvas.SetTop(this.vrmToggleButton, 150);//CPU左邊
                    break;
            }

            // pch always goes to (330,400) in this layout. Its position argument only decides
            // visibility, and the switch used in the nine-input layout has no counterpart here.
            Canvas.SetLeft(this.pchToggleButton, 330);
            Canvas.SetTop(this.pchToggleButton, 400);

            // system2 takes the lower-right spot in both layouts, even though it reads a different
            // input index in each.
            Canvas.SetLeft(this.system2ToggleButton, 380);
            Canvas.SetTop(this.system2ToggleButton, 490);
        }

    }//end of class FanPositionTemperatureInPanel
}//end of namespace MB.CPNT.EZTune.Fan
