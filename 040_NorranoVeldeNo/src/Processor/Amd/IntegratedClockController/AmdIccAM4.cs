/*
 * Controls the base clock through an external programmable clock generator on SMBus. The
 * constructor detects the generator model and creates a matching driver object. From that model it
 * derives DeltaBaseClockInterval, the largest change written straight to the generator.
 * SetBaseClock compares a request with the value stored in the easy-setup table: a larger change
 * goes through the table update, which reports whether a reboot is needed, and a smaller one is
 * written directly. The driver object is initialized lazily on its first read or write.
 */
using System;
using Norrano.VeldeNo.ClockGenerators.IDT;
using Norrano.VeldeNo.ClockGenerators;
using Norrano.VeldeNo.Common;
using Norrano.VeldeNo.EasyFunctions;

namespace Norrano.VeldeNo.Processor.Amd.IntegratedClockController
{
    internal class AmdIccAM4 : AmdIcc
    {
        #region Fields

        /// <summary>
        /// Null when no supported generator was found. Every use checks it together with
        /// IsClockBufferSupported and the driver's own IsSupported.
        /// </summary>
        private ProgrammableClockViaSMBus m_programmableClockMgr;

        #endregion

        #region Constructor/Destructor Methods

        /// <summary>
        /// Instantiate this object to access ICC methods.
        /// </summary>
        public AmdIccAM4()
            : this(null)
        {

        }

        /// <summary>
        /// Instantiate this object to access ICC methods.
        /// </summary>
        /// <param name="oEasySetupTableManager">source easysetup table manager.</param>
        public AmdIccAM4(EasySetupTableManagement oEasySetupTableManager)
            : base(oEasySetupTableManager)
        {
            IDTClockGeneratorModels oCurrentClockGeneratorModel = IDTClockGeneratorModels.Unknown;

            // A starting value only; the finally block always replaces it.
            this.DeltaBaseClockInterval = 3d;

            try
            {
                if (oEasySetupTableManager != null)
                {
                    this.m_easySetupMgr = oEasySetupTableManager;
                }
                else
                {
                    this.m_easySetupMgr = null;
                }

                // The bool result is not used; support is judged only by whether a driver object
                // came back.
                this.InitClockBufferObject(out oCurrentClockGeneratorModel, out this.m_programmableClockMgr);
                this.IsClockBufferSupported = (this.m_programmableClockMgr != null);

                if (this.IsClockBufferSupported == true)
                {
                    this.IsClockDisabled = false;
                }
                else
                {
                    this.IsClockDisabled = true;
                }
            }
            catch
            {
                // Any exception during detection disables the clock, and the finally block then
                // sets the interval to 0.
                this.IsClockDisabled = true;
            }
            finally
            {
                if (this.IsClockDisabled == false)
                {
                    double dNewDeltaBaseClockInterval = 0;

                    // Only the two known models produce a driver, so an enabled clock gets 4.0 or
                    // 10.0 here.
                    this.RetrieveDeltaBaseClockInterval(oCurrentClockGeneratorModel, out dNewDeltaBaseClockInterval);

                    this.DeltaBaseClockInterval = Math.Round(dNewDeltaBaseClockInterval, 1);
                }
                else
                {
                    this.DeltaBaseClockInterval = 0d;
                }
            }
        }

        #endregion

        #region Properties

        public double DeltaBaseClockInterval { get; set; }

        #endregion

        #region Class Methods

        /// <summary>
        /// Reports 0 with precision 2 when the clock is disabled or InernalClockGen is true;
        /// otherwise it reads the external generator. Exceptions from the read reach the caller
        /// unchanged.
        /// </summary>
        public override void GetBaseClock(out float pClockValue, out IccBaseClockRanges pClockRange)
        {
            uint uiClockValue = 0;

            pClockValue = 0;
            pClockRange = new IccBaseClockRanges();
            pClockRange.Precision = 2;

            if (this.IsClockDisabled == true)
            {
                return;
            }

            if (this.InernalClockGen == true)
            {
                return;
            }
            try
            {
                // The bool result is not used; without a usable generator the read yields its
                // fallback of 100.
                this.RetrieveBaseClock4ExternalClockGen(out uiClockValue);

                pClockValue = uiClockValue;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// A request of 0 is ignored. An exception on either path is swallowed and leaves
        /// bRebootSystem false.
        /// </summary>
        public override void SetBaseClock(float clockValue, out bool bRebootSystem)
        {
            bool bStatus = false;

            bRebootSystem = false;

            if (clockValue == 0.0f)
            {
                return;
            }

            try
            {
                // Example with a table value of 100 and an interval of 4: a request of 103 gives a
                // delta of 3 and is written directly, while 105 gives a delta of 5 and goes to the
                // table. With an interval of 10, 105 would be written directly.
                if (this.CheckReboot4BclkFrequencyWithEasySetupTabele(clockValue) == true)
                {
                    this.UpdateBaseClockInEasySetupTable(clockValue, out bRebootSystem);
                }
                else
                {
                    // The status output is not used further.
                    this.UpdateBaseClock(clockValue, out bStatus);
                }
            }
            catch
            {
                bRebootSystem = false;
            }
        }

        /// <summary>
        /// Always false for this class, whatever the value.
        /// </summary>
        public override bool IsCauseSystemInstability(float clockValue)
        {
            bool bResult = false;

            return bResult;
        }

        /// <summary>
        /// Always false for this class, whatever the value.
        /// </summary>
        public override bool IsRequireIncreaseDdrVoltage(float clockValue)
        {
            bool bResult = false;

            return bResult;
        }

        #endregion

        #region Internal Class Methods

        /// <summary>
        /// Starts at 100 and returns true with 100 when no usable generator exists. It returns
        /// false, still with 100, only when lazy initialization fails. Convert.ToUInt32 rounds to
        /// nearest with ties to even, so 100.5 gives 100 and 101.5 gives 102.
        /// </summary>
        protected override bool RetrieveBaseClock4ExternalClockGen(out uint pBclkFrequency)
        {
            bool bResult = false;
            Single clock = 100.0f;

            pBclkFrequency = 100;

            if (this.IsClockBufferSupported == true &&
                this.m_programmableClockMgr != null &&
                this.m_programmableClockMgr.IsSupported == true)
            {
                if (this.m_programmableClockMgr.IsInitialize == false)
                {
                    bResult = this.m_programmableClockMgr.Initialize();

                    if (bResult == false)
                    {
                        return bResult;
                    }
                }

                this.m_programmableClockMgr.GetClock(out clock);

                pBclkFrequency = Convert.ToUInt32(clock);

                bResult = true;
            }
            else
            {
                bResult = true;
            }

            return bResult;
        }

        /// <summary>
        /// Returns true without writing when no usable generator exists; otherwise it returns the
        /// result of initialization or of the driver's SetClock.
        /// </summary>
        protected override bool UpdateBaseClock4ExternalClockGen(uint nBclkFrequency)
        {
            bool bResult = false;

            if (this.IsClockBufferSupported == true &&
                this.m_programmableClockMgr != null &&
                this.m_programmableClockMgr.IsSupported == true)
            {
                if (this.m_programmableClockMgr.IsInitialize == false)
                {
                    bResult = this.m_programmableClockMgr.Initialize();

                    if (bResult == false)
                    {
                        return bResult;
                    }
                }

                bResult = this.m_programmableClockMgr.SetClock(nBclkFrequency);
            }
            else
            {
                bResult = true;
            }

            return bResult;
        }
        #endregion

        #region Private Class Methods
        /// <summary>
        /// Returns false with a null driver when detection is unsupported, the model number reads
        /// 0, the model is not one of the two handled, or an exception occurs. The model is
        /// reported only when a driver was created.
        /// </summary>
        private bool InitClockBufferObject(out IDTClockGeneratorModels pCurrentClockGeneratorModel, out ProgrammableClockViaSMBus pNewProgrammableClock)
        {
            bool bResult = false;
            FindProgrammableClockDevice findProgrammableClockDevice = null;
            uint nModelNumber = 0;
            IDTClockGeneratorModels currentClockGeneratorModel = IDTClockGeneratorModels.Unknown;

            pCurrentClockGeneratorModel = IDTClockGeneratorModels.Unknown;
            pNewProgrammableClock = null;

            try
            {
                findProgrammableClockDevice = new FindProgrammableClockDevice();

                if (findProgrammableClockDevice.IsSupported == false)
                {
                    return bResult;
                }

                findProgrammableClockDevice.ReadDeviceNumber(out nModelNumber);

                if (nModelNumber == 0)
                {
                    return bResult;
                }

               
                IDTClockGeneratorModelConverter idtModelConvert = new IDTClockGeneratorModelConverter();

                idtModelConvert.ToEnum(nModelNumber, out currentClockGeneratorModel);

                switch (currentClockGeneratorModel)
                {
                    // This model's driver takes the controller's bus, device and function numbers.
                    case IDTClockGeneratorModels.IDT9FGP1214:
                        pNewProgrammableClock = new IDT1214ClockBuffer(
                            findProgrammableClockDevice.ControllerAddress.BusNumber,
                            findProgrammableClockDevice.ControllerAddress.DeviceNumber,
                            findProgrammableClockDevice.ControllerAddress.FunctionNumber);
                        break;

                    case IDTClockGeneratorModels.IDT6V41821:

                        // This model's driver takes the whole controller address plus two fixed
                        // arguments.
                        pNewProgrammableClock = new IDT41821ClockBuffer(
                            findProgrammableClockDevice.ControllerAddress, 0xD8, 1000);
                        break;
                }

                bResult = (pNewProgrammableClock != null);

                if (bResult == true)
                {
                    pCurrentClockGeneratorModel = currentClockGeneratorModel;
                }
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// Falls back to EasySetupTableManagement.Instance and caches it in the field. It uses
        /// CurrentValue when positive, else DefaultValue, divided by the first range's precision;
        /// for example, 10000 with precision 100 gives 100.0. Any exception, such as an empty
        /// ValueRanges, yields 0.
        /// </summary>
        private void RetrieveBaseClockInEasySetupTable(out float clockValue)
        {
            TuningConfigData newTuningConfigdata = null;
            float fCurrentValue = 0.0f;
            float fPrecision = 0.0f;
            float fNewClockValue = 0.0f;

            clockValue = 0;

            try
            {
                if (this.m_easySetupMgr == null)
                {
                    this.m_easySetupMgr = EasySetupTableManagement.Instance;
                }

                this.m_easySetupMgr.GetBaseClock(out newTuningConfigdata);

                fCurrentValue = newTuningConfigdata.CurrentValue > 0 ?
                    newTuningConfigdata.CurrentValue : newTuningConfigdata.DefaultValue;

                fPrecision = newTuningConfigdata.ValueRanges[0].Precision;
                fNewClockValue = fCurrentValue / fPrecision;

                clockValue = fNewClockValue;
            }
            catch
            {
                clockValue = 0.0f;
            }
        }

        /// <summary>
        /// Maps IDT9FGP1214 to 4 and IDT6V41821 to 10; any other model, or no usable generator,
        /// gives 0.
        /// </summary>
        private void RetrieveDeltaBaseClockInterval(IDTClockGeneratorModels currentClockGeneratorModel, out double pNewDeltaBaseClockInterval)
        {
            pNewDeltaBaseClockInterval = 0f;

            if (this.IsClockBufferSupported == true &&
                this.m_programmableClockMgr != null &&
                this.m_programmableClockMgr.IsSupported == true)
            {
                switch (currentClockGeneratorModel)
                {
                    case IDTClockGeneratorModels.IDT9FGP1214:
                        pNewDeltaBaseClockInterval = 4f;
                        break;

                    case IDTClockGeneratorModels.IDT6V41821:
                        pNewDeltaBaseClockInterval = 10f;
                        break;

                    default:
                        break;
                }

            }
        }

        /// <summary>
        /// A zero delta never takes the table path. Otherwise the delta, rounded to three decimals,
        /// is compared with the interval rounded to one. Because a failed table read returns 0, the
        /// delta then equals the request itself, for example 100 against 4, so the table path is
        /// taken. An exception here also chooses the table path.
        /// </summary>
        private bool CheckReboot4BclkFrequencyWithEasySetupTabele(float clockValue)
        {
            bool bResult = false;
            float fEasySetupBaseClockValue = 0;
            float fNewDeltaClockValue = 0;

            try
            {
                //get bclock with easysetup tabele
                this.RetrieveBaseClockInEasySetupTable(out fEasySetupBaseClockValue);
                // 比較 easysetuptabel 與 目前Bclock 資料
                fNewDeltaClockValue = Math.Abs(fEasySetupBaseClockValue - clockValue);

                if (fNewDeltaClockValue == 0)
                {
                    bResult = false;
                }
                else
                {
                    bResult = (Math.Round((double)fNewDeltaClockValue, 3) > Math.Round(this.DeltaBaseClockInterval, 1));
                }
            }
            catch
            {
                bResult = true;
            }

            return bResult;
        }


        /// <summary>
        /// bRebootSystem always ends false here. The driver is initialized first if needed, and the
        /// float value is written directly.
        /// </summary>
        private void UpdateBaseClock(float clockValue, out bool bRebootSystem)
        {
            bRebootSystem = false;

            if (this.IsClockBufferSupported == true &&
                this.m_programmableClockMgr != null &&
                this.m_programmableClockMgr.IsSupported == true)
            {
                if (this.m_programmableClockMgr.IsInitialize == false)
                {
                    this.m_programmableClockMgr.Initialize();
                }

                this.m_programmableClockMgr.SetClock(clockValue);
            }
        }
        #endregion
    }
}
