/*
 * Positions and configures the temperature-sensor toggle buttons of this control for AMD boards
 * with five or four temperature inputs, and picks a layout routine from a motherboard group
 * description's TemperatureInputCount. Each layout routine walks a fixed sequence of buttons and
 * gives each one the next value of a running input index, a title from RetrieveTemperatureTitle, a
 * TemperatureInputPosition and enabled state. It then shows or passes to
 * HideUnusedTemperatureToggleButton the buttons that depend on a layout position argument,
 * disables the buttons the layout does not use, calls HideButton4VGA and finally places the
 * buttons on the canvas. The dispatch methods return true only when the count matched a routine
 * and no exception escaped it. All routines write to the same button fields, and some properties
 * such as DockPosition are written in only some branches, so values left by an earlier layout call
 * can carry over into a later one.
 */
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using MB.CPNT.EZTune.Utilities.Temperature;
using System.Windows;
using System.Windows.Controls;

namespace MB.CPNT.EZTune.Fan
{
    public partial class FanPositionTemperatureInPanel : UserControl
    {
        #region 依組合畫面上溫度感溫點的座標

        #region (XXXXXXXX) (XXXXXXXX)

        /// <summary>
        /// 依 Temperature Input Count == 5 (AMD_ATX_4MGID.4_(XXXX)_(XX)_(XX))
        /// </summary>
        private void ChangePosition4AmdTemperatureInputCount5ATX4MGID4XXX05XX(MotherboardLayoutComponentPositions pchMotherboardLayoutPosition, MotherboardLayoutComponentPositions vrmMotherboardLayoutPosition)
        {
            // Running input index shared by the blocks below: each button takes the current value
            // and post-increments it, so the order of the blocks fixes which input maps to which
            // button; here system1 gets 0, cpu 1, pcieX16 2, vrm 3 and pch 4.
            int ItemNo = 0;
            // Always overwritten by the out argument of RetrieveTemperatureTitle before it is
            // read, so the initial value is never shown.
            string temperatureTitle = string.Empty;

            // The title is fetched with ItemNo before the post-increment on the following lines,
            // so a button's TemperatureTitle and TemperatureInputIndex always refer to the same
            // input.
            RetrieveTemperatureTitle(ItemNo, out temperatureTitle);
            this.system1ToggleButton.TemperatureTitle = temperatureTitle;
            this.system1ToggleButton.TemperatureInputIndex = ItemNo++;
            this.system1ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_1;
            // Every button this routine configures has ECControlStatus set to false, so none of
            // them is left with the EC state from an earlier layout.
            this.system1ToggleButton.ECControlStatus = false;
            this.system1ToggleButton.IsEnabled = true;

            RetrieveTemperatureTitle(ItemNo, out temperatureTitle);
            this.cpuToggleButton.TemperatureTitle = temperatureTitle;
            this.cpuToggleButton.TemperatureInputIndex = ItemNo++;
            this.cpuToggleButton.TemperatureInputPosition = TemperatureInputPositions.Processor;
            this.cpuToggleButton.ECControlStatus = false;
            this.cpuToggleButton.IsEnabled = true;

            RetrieveTemperatureTitle(ItemNo, out temperatureTitle);
            this.pcieX16ToggleButton.TemperatureTitle = temperatureTitle;
            this.pcieX16ToggleButton.TemperatureInputIndex = ItemNo++;
            this.pcieX16ToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCIEX16_1;
            this.pcieX16ToggleButton.ECControlStatus = false;
            this.pcieX16ToggleButton.IsEnabled = true;

            // VRM and PCH take indices 3 and 4 even when their layout position is None and the
            // button is hidden further down, so the five inputs keep the indices 0 to 4 in every
            // case.
            RetrieveTemperatureTitle(ItemNo, out temperatureTitle);
            this.vrmToggleButton.TemperatureTitle = temperatureTitle;
            this.vrmToggleButton.TemperatureInputIndex = ItemNo++;
            this.vrmToggleButton.TemperatureInputPosition = TemperatureInputPositions.VRM;
            this.vrmToggleButton.ECControlStatus = false;
            this.vrmToggleButton.IsEnabled = true;

            RetrieveTemperatureTitle(ItemNo, out temperatureTitle);
            this.pchToggleButton.TemperatureTitle = temperatureTitle;
            this.pchToggleButton.TemperatureInputIndex = ItemNo++;
            this.pchToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCH;
            this.pchToggleButton.ECControlStatus = false;
            this.pchToggleButton.IsEnabled = true;

            // Visibility is assigned only when the button is not already Visible; the end state is
            // Visible either way, and system1, cpu and pcieX16 are shown unconditionally in this
            // layout.
            if (this.system1ToggleButton.Visibility != Visibility.Visible)
            {
                this.system1ToggleButton.Visibility = Visibility.Visible;
            }

            if (this.cpuToggleButton.Visibility != Visibility.Visible)
            {
                this.cpuToggleButton.Visibility = Visibility.Visible;
            }

            if (this.pcieX16ToggleButton.Visibility != Visibility.Visible)
            {
                this.pcieX16ToggleButton.Visibility = Visibility.Visible;
            }

            // A VRM layout position of None sends the button to HideUnusedTemperatureToggleButton;
            // any other value, including ones the switch below does not name, shows it.
            if (vrmMotherboardLayoutPosition != MotherboardLayoutComponentPositions.None)
            {
                if (this.vrmToggleButton.Visibility != Visibility.Visible)
                {
                    this.vrmToggleButton.Visibility = Visibility.Visible;
                }
            }
            else
            {
                this.HideUnusedTemperatureToggleButton(this.vrmToggleButton);
            }

            // Same rule for PCH; the group dispatcher in this file passes None here, so on that
            // path the PCH button goes to HideUnusedTemperatureToggleButton while keeping index 4
            // and its title.
            if (pchMotherboardLayoutPosition != MotherboardLayoutComponentPositions.None)
            {
                if (this.pchToggleButton.Visibility != Visibility.Visible)
                {
                    this.pchToggleButton.Visibility = Visibility.Visible;
                }
            }
            else
            {
                this.HideUnusedTemperatureToggleButton(this.pchToggleButton);
            }

            // The four buttons this five-input layout does not use are disabled and get
            // ECControlStatus false before being handed to HideUnusedTemperatureToggleButton.
            this.system2ToggleButton.ECControlStatus = false;
            this.system2ToggleButton.IsEnabled = false;
            this.ec1ToggleButton.ECControlStatus = false;
            this.ec1ToggleButton.IsEnabled = false;
            this.pcie2ndX16ToggleButton.ECControlStatus = false;
            this.pcie2ndX16ToggleButton.IsEnabled = false;
            this.ec2ToggleButton.ECControlStatus = false;
            this.ec2ToggleButton.IsEnabled = false;

            this.HideUnusedTemperatureToggleButton(this.system2ToggleButton);
            this.HideUnusedTemperatureToggleButton(this.ec1ToggleButton);
            this.HideUnusedTemperatureToggleButton(this.pcie2ndX16ToggleButton);
            this.HideUnusedTemperatureToggleButton(this.ec2ToggleButton);
            // Called after the per-button hide calls with no arguments, as in every layout routine
            // of this file.
            this.HideButton4VGA();

            // Canvas.SetLeft and SetTop set attached properties that a parent Canvas reads, in
            // device-independent units from its left and top edges; these three buttons get fixed
            // coordinates for this layout.
            Canvas.SetLeft(this.system1ToggleButton, 30);
            Canvas.SetTop(this.system1ToggleButton, 490);

            Canvas.SetLeft(this.cpuToggleButton, 220);
            Canvas.SetTop(this.cpuToggleButton, 150);

            Canvas.SetLeft(this.pcieX16ToggleButton, 120);
            Canvas.SetTop(this.pcieX16ToggleButton, 328);

            // Only FrontOfCPU gives (220,20); RightSideOfCPU, None and any other value fall
            // through to default at (30,150). Example: the dispatcher passes RightSideOfCPU, so
            // the VRM button lands at (30,150). A hidden VRM button is still moved.
            switch (vrmMotherboardLayoutPosition)
            {
                case MotherboardLayoutComponentPositions.FrontOfCPU:
                    Canvas.SetLeft(this.vrmToggleButton, 220);
                    Canvas.SetTop(this.vrmToggleButton, 20);
                    break;
                case MotherboardLayoutComponentPositions.RightSideOfCPU:
                default:
                    Canvas.SetLeft(this.vrmToggleButton, 30);
                    Canvas.SetTop(this.vrmToggleButton, 150);
                    break;
            }

            // PCH is placed at (330,400) whether it was shown or hidden above.
            Canvas.SetLeft(this.pchToggleButton, 330);
            Canvas.SetTop(this.pchToggleButton, 400);
        }

        /// <summary>
        /// 依 Temperature Input Count == 5 (AMD_MicroATX_4MGID.6_(XXXX)_(XX)_(XX))
        /// </summary>
        private void ChangePosition4AmdTemperatureInputCount5MicroATX4MGID6XXX05XX(MotherboardLayoutComponentPositions pchMotherboardLayoutPosition, MotherboardLayoutComponentPositions vrmMotherboardLayoutPosition, MotherboardLayoutComponentPositions vrmSocMotherboardLayoutPosition)
        {
            // Same index counter as the ATX routine, but with a different order: system1 gets 0,
            // pcieX16 1, cpu 2, vrm 3 and pch 4, so the cpu title comes from index 2 here, not 1.
            int ItemNo = 0;
            string temperatureTitle = string.Empty;

            RetrieveTemperatureTitle(ItemNo, out temperatureTitle);
            this.system1ToggleButton.TemperatureTitle = temperatureTitle;
            this.system1ToggleButton.TemperatureInputIndex = ItemNo++;
            this.system1ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_1;
            this.system1ToggleButton.ECControlStatus = false;
            this.system1ToggleButton.IsEnabled = true;

            RetrieveTemperatureTitle(ItemNo, out temperatureTitle);
            this.pcieX16ToggleButton.TemperatureTitle = temperatureTitle;
            this.pcieX16ToggleButton.TemperatureInputIndex = ItemNo++;
            // The pcieX16 button is reused for the VSOC input: its TemperatureInputPosition is
            // VSOC rather than PCIEX16_1, and its visibility and place follow
            // vrmSocMotherboardLayoutPosition.
            this.pcieX16ToggleButton.TemperatureInputPosition = TemperatureInputPositions.VSOC;
            this.pcieX16ToggleButton.ECControlStatus = false;
            this.pcieX16ToggleButton.IsEnabled = true;

            RetrieveTemperatureTitle(ItemNo, out temperatureTitle);
            this.cpuToggleButton.TemperatureTitle = temperatureTitle;
            this.cpuToggleButton.TemperatureInputIndex = ItemNo++;
            this.cpuToggleButton.TemperatureInputPosition = TemperatureInputPositions.Processor;
            this.cpuToggleButton.ECControlStatus = false;
            this.cpuToggleButton.IsEnabled = true;

            RetrieveTemperatureTitle(ItemNo, out temperatureTitle);
            this.vrmToggleButton.TemperatureTitle = temperatureTitle;
            this.vrmToggleButton.TemperatureInputIndex = ItemNo++;
            this.vrmToggleButton.TemperatureInputPosition = TemperatureInputPositions.VRM;
            this.vrmToggleButton.ECControlStatus = false;
            this.vrmToggleButton.IsEnabled = true;

            RetrieveTemperatureTitle(ItemNo, out temperatureTitle);
            this.pchToggleButton.TemperatureTitle = temperatureTitle;
            this.pchToggleButton.TemperatureInputIndex = ItemNo++;
            this.pchToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCH;
            this.pchToggleButton.ECControlStatus = false;
            this.pchToggleButton.IsEnabled = true;

            if (this.system1ToggleButton.Visibility != Visibility.Visible)
            {
                this.system1ToggleButton.Visibility = Visibility.Visible;
            }

            if (this.cpuToggleButton.Visibility != Visibility.Visible)
            {
                this.cpuToggleButton.Visibility = Visibility.Visible;
            }

            // The VSOC reading on the pcieX16 button is shown only when the VSOC layout position
            // is not None; with None it goes to HideUnusedTemperatureToggleButton but keeps index
            // 1.
            if (vrmSocMotherboardLayoutPosition != MotherboardLayoutComponentPositions.None)
            {
                if (this.pcieX16ToggleButton.Visibility != Visibility.Visible)
                {
                    this.pcieX16ToggleButton.Visibility = Visibility.Visible;
                }
            }
            else
            {
                this.HideUnusedTemperatureToggleButton(this.pcieX16ToggleButton);
            }

            if (vrmMotherboardLayoutPosition != MotherboardLayoutComponentPositions.None)
            {
                if (this.vrmToggleButton.Visibility != Visibility.Visible)
                {
                    this.vrmToggleButton.Visibility = Visibility.Visible;
                }
            }
            else
            {
                this.HideUnusedTemperatureToggleButton(this.vrmToggleButton);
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
                this.HideUnusedTemperatureToggleButton(this.pchToggleButton);
            }

            // The same four unused buttons as the ATX layout are disabled and hidden; pcieX16 is
            // not among them because it carries VSOC here.
            this.system2ToggleButton.ECControlStatus = false;
            this.system2ToggleButton.IsEnabled = false;
            this.ec1ToggleButton.ECControlStatus = false;
            this.ec1ToggleButton.IsEnabled = false;
            this.pcie2ndX16ToggleButton.ECControlStatus = false;
            this.pcie2ndX16ToggleButton.IsEnabled = false;
            this.ec2ToggleButton.ECControlStatus = false;
            this.ec2ToggleButton.IsEnabled = false;

            this.HideUnusedTemperatureToggleButton(this.system2ToggleButton);
            this.HideUnusedTemperatureToggleButton(this.ec1ToggleButton);
            this.HideUnusedTemperatureToggleButton(this.pcie2ndX16ToggleButton);
            this.HideUnusedTemperatureToggleButton(this.ec2ToggleButton);
            this.HideButton4VGA();

            // system1 at (20,450) and cpu at (200,200) are fixed for this layout.
            Canvas.SetLeft(this.system1ToggleButton, 20);
            Canvas.SetTop(this.system1ToggleButton, 450);

            Canvas.SetLeft(this.cpuToggleButton, 200);
            Canvas.SetTop(this.cpuToggleButton, 200);

            // FrontOfCPU places the VSOC button at (80,150) and leaves DockPosition untouched, so
            // a Dock.Right set by an earlier call stays in effect; default, which covers
            // RightSideOfCPU, None and other values, places it at (292,200) and docks it right.
            switch (vrmSocMotherboardLayoutPosition)
            {
                case MotherboardLayoutComponentPositions.FrontOfCPU:
                    Canvas.SetLeft(this.pcieX16ToggleButton, 80);
                    Canvas.SetTop(this.pcieX16ToggleButton, 150);
                    break;
                case MotherboardLayoutComponentPositions.RightSideOfCPU:
                default:
                    Canvas.SetLeft(this.pcieX16ToggleButton, 292);
                    Canvas.SetTop(this.pcieX16ToggleButton, 200);
                    this.pcieX16ToggleButton.DockPosition = Dock.Right;
                    break;
            }

            // VRM uses exactly the same coordinates as VSOC in each branch, so when both position
            // arguments are equal both buttons are put on the same spot, for example both
            // FrontOfCPU gives (80,150) for each.
            switch (vrmMotherboardLayoutPosition)
            {
                case MotherboardLayoutComponentPositions.FrontOfCPU:
                    Canvas.SetLeft(this.vrmToggleButton, 80);
                    Canvas.SetTop(this.vrmToggleButton, 150);
                    break;
                case MotherboardLayoutComponentPositions.RightSideOfCPU:
                default:
                    Canvas.SetLeft(this.vrmToggleButton, 292);
                    Canvas.SetTop(this.vrmToggleButton, 200);
                    this.vrmToggleButton.DockPosition = Dock.Right;
                    break;
            }

            // PCH is placed at (340,400) regardless of whether it was hidden above.
            Canvas.SetLeft(this.pchToggleButton, 340);
            Canvas.SetTop(this.pchToggleButton, 400);
        }

        /// <summary>
        /// 依 Temperature Input Count == 5 (AMD_MiniITX_4MGID.6_(XXXX)_(XX)_(XX))
        /// </summary>
        private void ChangePosition4AmdTemperatureInputCount5MiniITX4MGID6XXX05XX(MotherboardLayoutComponentPositions pchMotherboardLayoutPosition, MotherboardLayoutComponentPositions vrmMotherboardLayoutPosition, MotherboardLayoutComponentPositions vrmSocMotherboardLayoutPosition)
        {
            // Same index order, VSOC reuse of the pcieX16 button and visibility rules as the
            // MicroATX routine; only the coordinates differ.
            int ItemNo = 0;
            string temperatureTitle = string.Empty;

            RetrieveTemperatureTitle(ItemNo, out temperatureTitle);
            this.system1ToggleButton.TemperatureTitle = temperatureTitle;
            this.system1ToggleButton.TemperatureInputIndex = ItemNo++;
            this.system1ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_1;
            this.system1ToggleButton.ECControlStatus = false;
            this.system1ToggleButton.IsEnabled = true;

            RetrieveTemperatureTitle(ItemNo, out temperatureTitle);
            this.pcieX16ToggleButton.TemperatureTitle = temperatureTitle;
            this.pcieX16ToggleButton.TemperatureInputIndex = ItemNo++;
            this.pcieX16ToggleButton.TemperatureInputPosition = TemperatureInputPositions.VSOC;
            this.pcieX16ToggleButton.ECControlStatus = false;
            this.pcieX16ToggleButton.IsEnabled = true;

            RetrieveTemperatureTitle(ItemNo, out temperatureTitle);
            this.cpuToggleButton.TemperatureTitle = temperatureTitle;
            this.cpuToggleButton.TemperatureInputIndex = ItemNo++;
            this.cpuToggleButton.TemperatureInputPosition = TemperatureInputPositions.Processor;
            this.cpuToggleButton.ECControlStatus = false;
            this.cpuToggleButton.IsEnabled = true;

            RetrieveTemperatureTitle(ItemNo, out temperatureTitle);
            this.vrmToggleButton.TemperatureTitle = temperatureTitle;
            this.vrmToggleButton.TemperatureInputIndex = ItemNo++;
            this.vrmToggleButton.TemperatureInputPosition = TemperatureInputPositions.VRM;
            this.vrmToggleButton.ECControlStatus = false;
            this.vrmToggleButton.IsEnabled = true;

            RetrieveTemperatureTitle(ItemNo, out temperatureTitle);
            this.pchToggleButton.TemperatureTitle = temperatureTitle;
            this.pchToggleButton.TemperatureInputIndex = ItemNo++;
            this.pchToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCH;
            this.pchToggleButton.ECControlStatus = false;
            this.pchToggleButton.IsEnabled = true;

            if (this.system1ToggleButton.Visibility != Visibility.Visible)
            {
                this.system1ToggleButton.Visibility = Visibility.Visible;
            }

            if (this.cpuToggleButton.Visibility != Visibility.Visible)
            {
                this.cpuToggleButton.Visibility = Visibility.Visible;
            }

            if (vrmSocMotherboardLayoutPosition != MotherboardLayoutComponentPositions.None)
            {
                if (this.pcieX16ToggleButton.Visibility != Visibility.Visible)
                {
                    this.pcieX16ToggleButton.Visibility = Visibility.Visible;
                }
            }
            else
            {
                this.HideUnusedTemperatureToggleButton(this.pcieX16ToggleButton);
            }

            if (vrmMotherboardLayoutPosition != MotherboardLayoutComponentPositions.None)
            {
                if (this.vrmToggleButton.Visibility != Visibility.Visible)
                {
                    this.vrmToggleButton.Visibility = Visibility.Visible;
                }
            }
            else
            {
                this.HideUnusedTemperatureToggleButton(this.vrmToggleButton);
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
                this.HideUnusedTemperatureToggleButton(this.pchToggleButton);
            }

            this.system2ToggleButton.ECControlStatus = false;
            this.system2ToggleButton.IsEnabled = false;
            this.ec1ToggleButton.ECControlStatus = false;
            this.ec1ToggleButton.IsEnabled = false;
            this.pcie2ndX16ToggleButton.ECControlStatus = false;
            this.pcie2ndX16ToggleButton.IsEnabled = false;
            this.ec2ToggleButton.ECControlStatus = false;
            this.ec2ToggleButton.IsEnabled = false;

            this.HideUnusedTemperatureToggleButton(this.system2ToggleButton);
            this.HideUnusedTemperatureToggleButton(this.ec1ToggleButton);
            this.HideUnusedTemperatureToggleButton(this.pcie2ndX16ToggleButton);
            this.HideUnusedTemperatureToggleButton(this.ec2ToggleButton);
            this.HideButton4VGA();

            // system1 at (30,430) sits higher than in the MicroATX layout at (20,450); cpu stays
            // at (200,200).
            Canvas.SetLeft(this.system1ToggleButton, 30);
            Canvas.SetTop(this.system1ToggleButton, 430);

            Canvas.SetLeft(this.cpuToggleButton, 200);
            Canvas.SetTop(this.cpuToggleButton, 200);

            // FrontOfCPU here uses (80,200), level with the CPU button's top of 200, where the
            // MicroATX layout uses (80,150); as there, only the default branch sets Dock.Right.
            switch (vrmSocMotherboardLayoutPosition)
            {
                case MotherboardLayoutComponentPositions.FrontOfCPU:
                    Canvas.SetLeft(this.pcieX16ToggleButton, 80);
                    Canvas.SetTop(this.pcieX16ToggleButton, 200);
                    break;
                case MotherboardLayoutComponentPositions.RightSideOfCPU:
                default:
                    Canvas.SetLeft(this.pcieX16ToggleButton, 292);
                    Canvas.SetTop(this.pcieX16ToggleButton, 200);
                    this.pcieX16ToggleButton.DockPosition = Dock.Right;
                    break;
            }

            // VRM mirrors the VSOC coordinates again, so equal position arguments put both buttons
            // at the same place, for example (292,200) for RightSideOfCPU.
            switch (vrmMotherboardLayoutPosition)
            {
                case MotherboardLayoutComponentPositions.FrontOfCPU:
                    Canvas.SetLeft(this.vrmToggleButton, 80);
                    Canvas.SetTop(this.vrmToggleButton, 200);
                    break;
                case MotherboardLayoutComponentPositions.RightSideOfCPU:
                default:
                    Canvas.SetLeft(this.vrmToggleButton, 292);
                    Canvas.SetTop(this.vrmToggleButton, 200);
                    this.vrmToggleButton.DockPosition = Dock.Right;
                    break;
            }

            // PCH is placed at (340,400) even when hidden above.
            Canvas.SetLeft(this.pchToggleButton, 340);
            Canvas.SetTop(this.pchToggleButton, 400);
        }

        /// <summary>
        /// 依 Temperature Input Count == 4 (AMD_MiniITX_4MGID.4_(XXXX)_(XX)_(XX))
        /// </summary>
        private void ChangePosition4AmdTemperatureInputCount4MiniITX(MotherboardLayoutComponentPositions pchMotherboardLayoutPosition)
        {
            // At most four inputs: system1 gets 0, cpu 1, vrm 2, and pch 3 only when a PCH
            // position is given. Unlike the five-input routines, Visibility is assigned directly
            // and ComponentPosition is set on each configured button.
            int ItemNo = 0;
            string temperatureTitle = string.Empty;

            RetrieveTemperatureTitle(ItemNo, out temperatureTitle);
            this.system1ToggleButton.TemperatureTitle = temperatureTitle;
            this.system1ToggleButton.TemperatureInputIndex = ItemNo++;
            this.system1ToggleButton.TemperatureInputPosition = TemperatureInputPositions.System_1;
            this.system1ToggleButton.ECControlStatus = false;
            this.system1ToggleButton.IsEnabled = true;
            // Among the layouts in this file, only this routine assigns ComponentPosition; the
            // five-input routines leave whatever value an earlier call set.
            this.system1ToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.FrontOfLastPCIeSlot;
            this.system1ToggleButton.Visibility = Visibility.Visible;

            RetrieveTemperatureTitle(ItemNo, out temperatureTitle);
            this.cpuToggleButton.TemperatureTitle = temperatureTitle;
            this.cpuToggleButton.TemperatureInputIndex = ItemNo++;
            this.cpuToggleButton.TemperatureInputPosition = TemperatureInputPositions.Processor;
            this.cpuToggleButton.ECControlStatus = false;
            this.cpuToggleButton.IsEnabled = true;
            this.cpuToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.CPU;
            this.cpuToggleButton.Visibility = Visibility.Visible;

            RetrieveTemperatureTitle(ItemNo, out temperatureTitle);
            this.vrmToggleButton.TemperatureTitle = temperatureTitle;
            this.vrmToggleButton.TemperatureInputIndex = ItemNo++;
            this.vrmToggleButton.TemperatureInputPosition = TemperatureInputPositions.VRM;
            this.vrmToggleButton.ECControlStatus = false;
            this.vrmToggleButton.IsEnabled = true;
            // VRM always gets ComponentPosition FrontOfCPU here, with no parameter to change it,
            // which matches the fixed coordinates at the end.
            this.vrmToggleButton.ComponentPosition = MotherboardLayoutComponentPositions.FrontOfCPU;
            this.vrmToggleButton.Visibility = Visibility.Visible;

            // PCH is the only conditional input: with None it gets no title, index or settings,
            // ItemNo stops at 3 and the button goes to HideUnusedTemperatureToggleButton;
            // otherwise it takes index 3, the passed ComponentPosition and DockPosition Left.
            if (pchMotherboardLayoutPosition != MotherboardLayoutComponentPositions.None)
            {
                RetrieveTemperatureTitle(ItemNo, out temperatureTitle);
                this.pchToggleButton.TemperatureTitle = temperatureTitle;
                this.pchToggleButton.TemperatureInputIndex = ItemNo++;
                this.pchToggleButton.TemperatureInputPosition = TemperatureInputPositions.PCH;
                this.pchToggleButton.ECControlStatus = false;
                this.pchToggleButton.IsEnabled = true;
                this.pchToggleButton.ComponentPosition = pchMotherboardLayoutPosition;
                this.pchToggleButton.Visibility = Visibility.Visible;
                this.pchToggleButton.DockPosition = Dock.Left;
            }
            else
            {
                this.HideUnusedTemperatureToggleButton(this.pchToggleButton);
            }

            // pcieX16 is disabled here as well because this layout has no VSOC or PCIe input, so
            // five buttons end up disabled and passed to HideUnusedTemperatureToggleButton.
            this.pcieX16ToggleButton.ECControlStatus = false;
            this.pcieX16ToggleButton.IsEnabled = false;
            this.ec1ToggleButton.ECControlStatus = false;
            this.ec1ToggleButton.IsEnabled = false;
            this.pcie2ndX16ToggleButton.ECControlStatus = false;
            this.pcie2ndX16ToggleButton.IsEnabled = false;
            this.ec2ToggleButton.ECControlStatus = false;
            this.ec2ToggleButton.IsEnabled = false;
            this.system2ToggleButton.ECControlStatus = false;
            this.system2ToggleButton.IsEnabled = false;

            this.HideUnusedTemperatureToggleButton(this.pcieX16ToggleButton);
            this.HideUnusedTemperatureToggleButton(this.ec1ToggleButton);
            this.HideUnusedTemperatureToggleButton(this.pcie2ndX16ToggleButton);
            this.HideUnusedTemperatureToggleButton(this.ec2ToggleButton);
            this.HideUnusedTemperatureToggleButton(this.system2ToggleButton);
            this.HideButton4VGA();

            Canvas.SetLeft(this.system1ToggleButton, 30);
            Canvas.SetTop(this.system1ToggleButton, 430);

            // PCH is moved to (286,380) even when it was hidden above.
            Canvas.SetLeft(this.pchToggleButton, 286);
            Canvas.SetTop(this.pchToggleButton, 380);

            Canvas.SetLeft(this.cpuToggleButton, 200);
            Canvas.SetTop(this.cpuToggleButton, 200);

            // VRM sits at fixed (80,200) without a switch, and its DockPosition is not written
            // here, so it keeps any value from an earlier layout call.
            Canvas.SetLeft(this.vrmToggleButton, 80);
            Canvas.SetTop(this.vrmToggleButton, 200);
        }
        #endregion (XXXXXXXX) (XXXXXXXX)

        #region (2_XXXXXXXX) (Intel_MicroATX.5_XXXXXXXX)

        /// <summary>
        /// 依 Temperature Input Count == 9 (MGID_Intel_MicroATX.5_XXXXXXXX)
        /// </summary>
        private bool ChangePosition4AmdTemperatureInputCount4MGID2XXXXXXX(MotherboardGroupIdentificationBasicDescription newDescription)
        {
            // Stays false unless the nine-input branch completes without throwing.
            bool returnValue = false;

            try
            {
                // Only a nine-input description is handled; any other count returns false without
                // changing any button.
                if (newDescription.TemperatureInputCount == 9)
                {
                    // Hands the layout to ChangePosition4TemperatureInputCount9 with a fixed true
                    // flag and four fixed position values; what each argument controls is decided
                    // by that method.
                    this.ChangePosition4TemperatureInputCount9(true, MotherboardLayoutComponentPositions.PCH, MotherboardLayoutComponentPositions.FrontOfCPU, MotherboardLayoutComponentPositions.BackOfLastPCIeSlot, MotherboardLayoutComponentPositions.RightSideOfATXPowerConnector24pin);

                    returnValue = true;
                }
                else
                {
                    returnValue = false;
                }
            }
            catch
            {
                // Any exception from the layout call is swallowed and reported as false, so a
                // caller cannot tell a thrown error from an unmatched count.
                returnValue = false;
            }

            return returnValue;
        }
        #endregion (2_XXXXXXXX) (Intel_MicroATX.5_XXXXXXXX)

        #region (3_XXXXXXXX) (Intel_ATX.5_XXXXXXXX)

        /// <summary>
        /// 依 Temperature Input Count == 9 (MGID_Intel_ATX.5_XXXXXXXX)
        /// </summary>
        private bool ChangePosition4AmdTemperatureInputCount4MGID3XXXXXXX(MotherboardGroupIdentificationBasicDescription newDescription)
        {
            // Same pattern as the previous handler: false unless the nine-input call returns
            // normally.
            bool returnValue = false;

            try
            {
                // Only a nine-input description is handled; other counts return false with no
                // layout change.
                if (newDescription.TemperatureInputCount == 9)
                {
                    // Differs from the previous group only in the third and fourth position
                    // arguments: RightSideOfCPU and FrontOfCPU here, where that group passes
                    // FrontOfCPU and BackOfLastPCIeSlot.
                    this.ChangePosition4TemperatureInputCount9(true, MotherboardLayoutComponentPositions.PCH, MotherboardLayoutComponentPositions.RightSideOfCPU, MotherboardLayoutComponentPositions.FrontOfCPU, MotherboardLayoutComponentPositions.RightSideOfATXPowerConnector24pin);

                    returnValue = true;
                }
                else
                {
                    returnValue = false;
                }
            }
            catch
            {
                // Exceptions are turned into false, the same result as an unmatched count.
                returnValue = false;
            }

            return returnValue;
        }
        #endregion (3_XXXXXXXX) (Intel_ATX.5_XXXXXXXX)

        #region (4_XXXXXXXX) (ATX.2_XXXXXXXX)

        /// <summary>
        /// Maps this group's TemperatureInputCount to a layout routine for nine, six, five or four
        /// inputs and returns false for any other count. Every branch passes None as the PCH
        /// position and, where a VRM position is taken, RightSideOfCPU.
        /// </summary>
        private bool ChangePosition4AmdTemperatureInputCount4MGID4XXXXXXX(MotherboardGroupIdentificationBasicDescription newDescription)
        {
            bool returnValue = false;
            int amdTemperatureInputCount = 0;

            try
            {
                // Read once into a local so the switch works on a single value of the
                // description's count.
                amdTemperatureInputCount = newDescription.TemperatureInputCount;

                switch (amdTemperatureInputCount)
                {
                    case 9:
                        // Nine inputs use the AMD ATX nine-input routine with a true flag and
                        // fixed positions, None first.
                        this.ChangePosition4AmdTemperatureInputCount9ATX4MGID4XXX09XX(true, MotherboardLayoutComponentPositions.None, MotherboardLayoutComponentPositions.RightSideOfCPU, MotherboardLayoutComponentPositions.LeftSideOfATXPowerConnector24pin, MotherboardLayoutComponentPositions.BackOfLastPCIeSlot);
                        returnValue = true;
                        break;
                    case 6:
                        // Six inputs: PCH None and VRM RightSideOfCPU are passed to the six-input
                        // ATX routine.
                        this.ChangePosition4AmdTemperatureInputCount6ATX4MGID4XXX06XX(MotherboardLayoutComponentPositions.None, MotherboardLayoutComponentPositions.RightSideOfCPU);
                        returnValue = true;
                        break;
                    case 5:
                        // Five inputs: with PCH None the PCH button is hidden though it still
                        // takes index 4, and with VRM RightSideOfCPU the VRM button is shown at
                        // (30,150).
                        this.ChangePosition4AmdTemperatureInputCount5ATX4MGID4XXX05XX(MotherboardLayoutComponentPositions.None, MotherboardLayoutComponentPositions.RightSideOfCPU);
                        returnValue = true;
                        break;
                    case 4:
                        // Four inputs reuse the MiniITX four-input routine; PCH None means only
                        // system1, cpu and vrm get indices 0 to 2.
                        this.ChangePosition4AmdTemperatureInputCount4MiniITX(MotherboardLayoutComponentPositions.None);
                        returnValue = true;
                        break;
                    default:
                        // Unlisted counts, including zero and negatives, change nothing and return
                        // false.
                        returnValue = false;
                        break;
                }
            }
            catch
            {
                // The five- and four-input routines set button properties one after another, so an
                // exception caught here leaves the properties already set in place while false is
                // returned.
                returnValue = false;
            }

            return returnValue;
        }
        #endregion (4_XXXXXXXX) (ATX.2_XXXXXXXX)

        #region (5_XXXXXXXX) (Intel_Extend ATX.5_XXXXXXXX)


        /// <summary>
        /// 依 Temperature Input Count == 9 (MGID.5_XXXXXXXX)
        /// </summary>
        private bool ChangePosition4AmdTemperatureInputCount4MGID5XXXXXXX(MotherboardGroupIdentificationBasicDescription newDescription)
        {
            // False unless the nine-input branch completes without throwing.
            bool returnValue = false;

            try
            {
                // Only nine inputs are handled; every other count returns false.
                if (newDescription.TemperatureInputCount == 9)
                {
                    // Same arguments as the Intel MicroATX group's handler except the first
                    // position, which is None here instead of PCH.
                    this.ChangePosition4TemperatureInputCount9(true, MotherboardLayoutComponentPositions.None, MotherboardLayoutComponentPositions.FrontOfCPU, MotherboardLayoutComponentPositions.BackOfLastPCIeSlot, MotherboardLayoutComponentPositions.RightSideOfATXPowerConnector24pin);

                    returnValue = true;
                }
                else
                {
                    returnValue = false;
                }
            }
            catch
            {
                // Exceptions from the layout call are swallowed and reported as false.
                returnValue = false;
            }

            return returnValue;
        }
        #endregion (5_XXXXXXXX) (Intel_Extend ATX.5_XXXXXXXX)
        #endregion 依組合畫面上溫度感溫點的座標
    }
}
