/*
 * Forwards smart-fan temperature inputs to a board-specific writer chosen once at construction.
 * The constructor maps the motherboard group number to a fan control generation. Second and third
 * generations pick different writer classes; any other generation leaves the writer null and
 * IsSupported false. Write passes non-empty lists through only while IsSupported is true, which
 * also keeps the null writer from being called.
 */
using System;
using System.Collections.Generic;

using Norrano.SystemInformation.Mainboard;

using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;

using Norrano.EnvironmentControl.Common.HardwareMonitor;

namespace Norrano.HardwareMonitor.Hardware.Mainboard
{
    public class MotherboardTemperatureTransmitter : TemperatureInputTransmitterBase
    {
        /// <summary>
        /// Assigned only for the second and third generations; otherwise it keeps its default
        /// value.
        /// </summary>
        public FanControlGenerations SmartFanControlGeneration { get; protected set; }
        private EnvironmentControl.LowPinCount.ExternalDeviceTemperatureBase m_h2ramManager;
        public MotherboardTemperatureTransmitter()
        {
            UInt64 currGroupNumber = 0;
            FanControlGenerations currSmarFanControlGeneration = FanControlGenerations.Unknown;
            // These defaults remain when no writer is chosen.
            this.IsSupported = false;
            this.TemperatureInputCount = 0;

            // The group number is the only input that decides which writer class is used.
            MotherboardGroupNumber.Instance.GetGroupNumber(out currGroupNumber);
            currSmarFanControlGeneration = FanControlPlatformAnalyst.Interpret(currGroupNumber);

            switch (currSmarFanControlGeneration)
            {
                case FanControlGenerations.Second:
                    {
                        this.m_h2ramManager = new Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.MultiCurves.ITH2RamExternalDeviceTemperature();
                        SmartFanControlGeneration = currSmarFanControlGeneration;
                    }
                    break;

                case FanControlGenerations.Third:
                    {
                        this.m_h2ramManager = new Norrano.EnvironmentControl.LowPinCount.ITE.IT87xxModel.H2RAM.Fan.CoordinateSystem.ITH2RamExternalDeviceTemperature();
                        SmartFanControlGeneration = currSmarFanControlGeneration;
                    }
                    break;

                // Unrecognised generations leave the board unsupported, with zero temperature
                // inputs.
                default:
                    this.m_h2ramManager = null;
                    break;
            }

            if (this.m_h2ramManager == null)
            {
                return;
            }

            // Support and input count come from the chosen writer, not from the generation alone.
            this.IsSupported = this.m_h2ramManager.IsSupported;
            this.TemperatureInputCount = this.m_h2ramManager.TemperatureInputCount;
        }

        #region "Function - For Toggle"

        /// <summary>
        /// Maps a device type to an index: GraphicsCard gives 0, Memory gives 1, and None or any
        /// other value gives -1, so callers must check for -1 before using it.
        /// </summary>
        public static Int32 ToIndex(ExternalTemperatureDeviceTypes targetDeviceType)
        {
            Int32 index = -1;

            switch (targetDeviceType)
            {
                case ExternalTemperatureDeviceTypes.GraphicsCard:
                    index = 0;
                    break;

                case ExternalTemperatureDeviceTypes.Memory:
                    index = 1;
                    break;
            }

            return index;
        }
        #endregion

        #region "Function - Transmit"

        /// <summary>
        /// Returns false for an empty list or an unsupported board, otherwise the writer's own
        /// result. The list must not be null, because Count is read first.
        /// </summary>
        public override bool Write(List<SmartFanTemperatureInputData> newTemperature)
        {
            Boolean bResult = false;

            if(newTemperature.Count == 0)
            {
                return bResult;
            }
            // IsSupported is true only after a writer was assigned, so this check also guards the
            // dereference below.
            if (!this.IsSupported)
            {
                return bResult;
            }

            bResult = this.m_h2ramManager.Write(newTemperature);
            return bResult;
        }
        #endregion
    }
}
