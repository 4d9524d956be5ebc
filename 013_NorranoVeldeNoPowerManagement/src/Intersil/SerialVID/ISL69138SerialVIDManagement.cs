namespace Norrano.VeldeNo.PowerManagement.Intersil.SerialVID
{
    /// <summary>
    /// Holds the current and power LSB settings of an Intersil controller; the methods shown never
    /// talk to the chip.
    /// </summary>
    internal class ISL69138SerialVIDManagement
    {
        public ISL69138SerialVIDManagement()
        {
            // Starts unsupported with an unknown model; IsSupported can be changed only from this
            // class or a derived one.
            IsSupported = false;
            Model = IntersilChipModels.Unknown;
        }

        public bool IsSupported
        {
            get;
            protected set;
        }

        public IntersilChipModels Model
        {
            get;
            set;
        }

        /// <summary>
        /// Write Output Current LSB and Output Power LSB to the chip, as powers of 2.
        /// </summary>
        /// <param name="newOutputCurrentLSB">Active output currect LSB power</param>
        /// <param name="newOutputPowerLSB">Active output power LSB power</param>
        public bool Write(IntersilOutputCurrentLSBs newOutputCurrentLSB, IntersilOutputPowerLSBs newOutputPowerLSB)
        {
            // Nothing is sent to the chip, so this always returns false whatever arguments are
            // passed.
            bool bRes = false;

            return bRes;
        }

        /// <summary>
        /// Read Output Current LSB and Output Power LSB from the chip, as powers of 2.
        /// </summary>
        /// <param name="pCurrentOutputCurrentLSB">Ссылка на размещение для считываемого LSB тока</param>
        /// <param name="pCurrentOutputPowerLSB">Ссылка на размещение для считываемого LSB мощности</param>
        /// <returns><value>True</value>, если значения LSB успешно считаны и <value>False</value> - в противном случае</returns>
        public bool Read(
            out IntersilOutputCurrentLSBs pCurrentOutputCurrentLSB,
            out IntersilOutputPowerLSBs pCurrentOutputPowerLSB)
        {
            // Always ends false; callers must check the result before using the out values.
            bool bRes = false;

            // The out parameters must be assigned before returning, so these fixed values are set
            // even though nothing is read from the chip.
            pCurrentOutputCurrentLSB = IntersilOutputCurrentLSBs.One;
            pCurrentOutputPowerLSB = IntersilOutputPowerLSBs.Two;

            return bRes;
        }
    }
}
