using System.Windows;
using Norrano.EnvironmentControl.Common.Mainboard;

namespace MB.CPNT.EZTune.Utilities.Temperature
{
    /// <summary>
    /// Where a temperature button sits on the board picture of the fan position panel, by the
    /// component it measures. The coordinates are those the panel's fixed ATX layout places its
    /// buttons at (FanPositionTemperatureInPanel.AmdGroup4Layouts.cs); the code gives no other board's
    /// coordinates, so every form factor gets them. A position with none (None included) is the
    /// canvas origin.
    /// </summary>
    internal static class TemperatureCoordinateAssistant
    {
        public static Point To(MotherboardFormFactors formFactor, MotherboardLayoutComponentPositions componentPosition)
        {
            switch (componentPosition)
            {
                case MotherboardLayoutComponentPositions.CPU:
                    return new Point(220, 150);
                case MotherboardLayoutComponentPositions.FrontOfCPU:
                    return new Point(220, 20);
                case MotherboardLayoutComponentPositions.RightSideOfCPU:
                    return new Point(30, 150);
                case MotherboardLayoutComponentPositions.RightSideOfATXPowerConnector24pin:
                    return new Point(380, 41);
                case MotherboardLayoutComponentPositions.LeftSideOfATXPowerConnector24pin:
                    return new Point(380, 240);
                case MotherboardLayoutComponentPositions.PCIEX16Slot:
                    return new Point(120, 272);
                case MotherboardLayoutComponentPositions.PCIEX16:
                    return new Point(120, 328);
                case MotherboardLayoutComponentPositions.PCIEX16_2:
                    return new Point(120, 400);
                case MotherboardLayoutComponentPositions.BackOfLastPCIeSlot:
                    return new Point(261, 521);
                case MotherboardLayoutComponentPositions.FrontOfLastPCIeSlot:
                    return new Point(30, 490);
                case MotherboardLayoutComponentPositions.PCH:
                    return new Point(330, 400);
                case MotherboardLayoutComponentPositions.BottomLeftCornerOfPCH2:
                    return new Point(380, 490);
                default:
                    return new Point(0, 0);
            }
        }
    }
}
