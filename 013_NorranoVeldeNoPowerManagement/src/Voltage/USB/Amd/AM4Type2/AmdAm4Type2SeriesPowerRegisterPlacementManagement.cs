using System.Collections.Generic;

namespace Norrano.VeldeNo.PowerManagement.Voltage.USB.Amd.AM4Type2
{
    #region Class - AmdAm4Type2SeriesPowerRegisterPlacementManagement

    /// <summary>
    /// Supplies a single rear DAC placement on an NCT3933 for the AM4 Type 2 processors; the front
    /// slave address is defined but not used.
    /// </summary>
    public class AmdAm4Type2SeriesPowerRegisterPlacementManagement : AmdBasePowerRegisterPlacementManagement
    {
        #region Const

        /* The definition of addresses with nct3933 chipset */
        // The definition of the slave address of the memory address of the EEPROM,
        // NCT3933 chipset support.
        private const uint SLAVE_ADDRESS_REAR_DAC_VOLTAGE = 0x28; 
        /// <summary>
        /// No register below uses this address.
        /// </summary>
        private const uint SLAVE_ADDRESS_FRONT_DAC_VOLTAGE = 0x22;
 
        #endregion

        #region Public Methods

        /// <summary>
        /// To read the set of PowerRegister object placements.
        /// </summary>
        /// <param name="pCurrentPowerRegisters">The PowerRegister container.</param>
        /// <returns>true on success, otherwise false.</returns>
        public override bool Read(ref List<PowerRegister> pCurrentPowerRegisters)
        {
            bool bRet = false;

            // Validate the given parameter.
            if (pCurrentPowerRegisters == null)
            {
                return bRet;
            }

            // Validate the count of item is grater than zero, and it will be removed it then add new item in this function.
            if (pCurrentPowerRegisters.Count > 0)
            {
                pCurrentPowerRegisters.Clear();
            }

            #region SolaceMR
            // Success depends only on the helper, which always succeeds for a non-null list.
            bRet = RetrievePowerRegisterObject(ref pCurrentPowerRegisters);
            #endregion

            return bRet;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// To retrieve the placement of a set of PowerRegister object defined in the given transaction.
        /// </summary>
        /// <param name="pCurrentPowerRegisters">The PowerRegister container.</param>
        /// <returns>On success, returns true, otherwise false.</returns>
        private bool RetrievePowerRegisterObject(ref List<PowerRegister> pCurrentPowerRegisters)
        {
            bool bRet = false;

            PowerRegister pPowerRegister = null;
             
            // Validate the given parameter.
            if (pCurrentPowerRegisters == null)
            {
                return bRet;
            }

            // Validate the count of item is grater than zero, and it will be removed it then add new item in this function.
            if (pCurrentPowerRegisters.Count > 0)
            {
                pCurrentPowerRegisters.Clear();
            }

            //SolaceMR setting
            pPowerRegister = new PowerRegister()
            {
                ApplicationId = 112,
                SlaveAddress = SLAVE_ADDRESS_REAR_DAC_VOLTAGE,
                ChipModel = PowerRegisterModels.NCT3933,
                Title = "Rear DAC Voltage",
                IsReadOnly = false,
                IsDVIDExist = true,
                FormulaType = PowerRegisterFomular.PowerRegisterFormulaTypes.IndexNumericLookupTable
            };
            // Range is 5.0 to 5.3 V in 0.1 V steps, with a table base of 5.0, the same as the X299
            // board.
            pPowerRegister.ValueRange.DefaultValue = 5.000;
            pPowerRegister.ValueRange.MinimumValue = 5.000; 
            pPowerRegister.ValueRange.MaximumValue = 5.300;
            pPowerRegister.ValueRange.StepValue = 0.1;
              
            pPowerRegister.IndexNumericLookupTable.BaseValue = 5.0;
            pPowerRegister.IndexNumericLookupTable.Type = PowerRegisterFomular.IndexNumericLookupTableTypes.Normal;
            
            pPowerRegister.SettingAddress.Add(new PowerRegisterAddressDescription()
            {
                Address = 0x1,//Set Bit7: Low voltage: High or Low, Bit 5: Turn on or off; Bit 5~0 
                ValueMask = 0xff
            });
            // Unlike the X299 GPIOs, this one uses a wider register mask, so the enable state is
            // bit 22 (0x400000).
            pPowerRegister.GPIOAddrss.Add(new PowerGPIOAddressDescription()
            {
                Address = 0xfed81650,
                ValueMask = 0x400000
            });
            pCurrentPowerRegisters.Add(pPowerRegister);

            bRet = true;
            return bRet;
        }

        #endregion
    }

    #endregion
}
