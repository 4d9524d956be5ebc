using System.Collections.Generic;

namespace Norrano.VeldeNo.PowerManagement.Voltage.USB.Intel.BasinFalls
{
    #region Class - IntelX299SeriesPowerRegisterPlacementManagement

    /// <summary>
    /// Supplies the X299 USB power register placements: one rear DAC and two front DAC channels,
    /// all NCT3933 chips using an index lookup table with a 5.0 V base.
    /// </summary>
    public class IntelX299SeriesPowerRegisterPlacementManagement : IntelBasePowerRegisterPlacementManagement
    {
        #region Const

        // The definition of the slave address of the memory address of the EEPROM,
        // refer to EC code, it's always following the order. first equal rear , Second equal to Front branch A and follow B 
        private const uint SLAVE_ADDRESS_REAR_DAC_VOLTAGE = 0x28;
        /// <summary>
        /// Both front channels share this slave address and are told apart only by their setting
        /// address, 0x1 for A and 0x02 for B.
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
                // Any existing entries are discarded, so on success the list holds only this
                // platform's placements.
                pCurrentPowerRegisters.Clear();
            }

            // The helper checks for null and clears the list again, so calling it directly gives
            // the same result.
            bRet = RetrievePowerRegisterObject(ref pCurrentPowerRegisters);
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
            PowerRegister pPowerRegister1 = null;
            PowerRegister pPowerRegister2 = null;
            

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

            #region BasinFalls setting

            // ApplicationId is the key that writes use to find a register, so ids 112 to 114 must
            // stay unique within this list.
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
            // Range is 5.0 to 5.3 V in 0.1 V steps, which gives four selectable values: 5.0, 5.1,
            // 5.2 and 5.3.
            pPowerRegister.ValueRange.DefaultValue = 5.0;
            pPowerRegister.ValueRange.MinimumValue = 5.000;
            pPowerRegister.ValueRange.MaximumValue = 5.300;
            pPowerRegister.ValueRange.StepValue = 0.1;

            // The lookup table base matches the minimum value, so 5.0 V lines up with the first
            // table entry.
            pPowerRegister.IndexNumericLookupTable.BaseValue = 5.0;
            pPowerRegister.IndexNumericLookupTable.Type = PowerRegisterFomular.IndexNumericLookupTableTypes.Normal;

            pPowerRegister.SettingAddress.Add(new PowerRegisterAddressDescription()
            {
                Address = 0x1,//Set Bit7: Low voltage: High or Low, Bit 5: Turn on or off; Bit 5~0 
                ValueMask = 0xff
            });
            // Only the first GPIO entry is used to switch this port's power and to check whether
            // it is on; ValueMask selects bit 0.
            pPowerRegister.GPIOAddrss.Add(new PowerGPIOAddressDescription()
            {
                Address = 0xfdae0460,
                ValueMask = 0x1
            });
            // The list follows the order rear, front A, front B, matching the order described in
            // the constant comments.
            pCurrentPowerRegisters.Add(pPowerRegister);


            pPowerRegister1 = new PowerRegister()
            {
                ApplicationId = 113,
                SlaveAddress = SLAVE_ADDRESS_FRONT_DAC_VOLTAGE,
                ChipModel = PowerRegisterModels.NCT3933,
                Title = "Front DAC A Voltage",
                IsReadOnly = false,
                IsDVIDExist = true,
                FormulaType = PowerRegisterFomular.PowerRegisterFormulaTypes.IndexNumericLookupTable
            };
            pPowerRegister1.ValueRange.DefaultValue = 5.0;
            pPowerRegister1.ValueRange.MinimumValue = 5.000;
            pPowerRegister1.ValueRange.MaximumValue = 5.300;
            pPowerRegister1.ValueRange.StepValue = 0.1;

            pPowerRegister1.SettingAddress.Add(new PowerRegisterAddressDescription()
            {
                Address = 0x1,//Set Bit7: Low voltage: High or Low, Bit 5: Turn on or off; Bit 5~0 
                ValueMask = 0xff
            });
            pPowerRegister1.GPIOAddrss.Add(new PowerGPIOAddressDescription()
            {
                Address = 0xfdae0450,
                ValueMask = 0x1
            });
            // Here the table fields are set after the addresses rather than before; the order of
            // these assignments has no effect on the result.
            pPowerRegister1.IndexNumericLookupTable.BaseValue = 5.0;
            pPowerRegister1.IndexNumericLookupTable.Type = PowerRegisterFomular.IndexNumericLookupTableTypes.Normal;
            pCurrentPowerRegisters.Add(pPowerRegister1);

            pPowerRegister2 = new PowerRegister()
            {
                ApplicationId = 114,
                SlaveAddress = SLAVE_ADDRESS_FRONT_DAC_VOLTAGE,
                ChipModel = PowerRegisterModels.NCT3933,
                Title = "Front DAC B Voltage",
                IsReadOnly = false,
                IsDVIDExist = true,
                FormulaType = PowerRegisterFomular.PowerRegisterFormulaTypes.IndexNumericLookupTable
            };
            pPowerRegister2.ValueRange.DefaultValue = 5.0;
            pPowerRegister2.ValueRange.MinimumValue = 5.000;
            pPowerRegister2.ValueRange.MaximumValue = 5.300;
            pPowerRegister2.ValueRange.StepValue = 0.1;

            // Front B uses register 0x02 on the same chip as front A, which uses 0x1.
            pPowerRegister2.SettingAddress.Add(new PowerRegisterAddressDescription()
            {
                Address = 0x02,//Set Bit7: Low voltage: High or Low, Bit 5: Turn on or off; Bit 5~0 
                ValueMask = 0xff
            });
            pPowerRegister2.GPIOAddrss.Add(new PowerGPIOAddressDescription()
            {
                Address = 0xfdae0458,
                ValueMask = 0x1
            });
            pPowerRegister2.IndexNumericLookupTable.BaseValue = 5.0;
            pPowerRegister2.IndexNumericLookupTable.Type = PowerRegisterFomular.IndexNumericLookupTableTypes.Normal;
            pCurrentPowerRegisters.Add(pPowerRegister2);

            #endregion

            // This always returns true because the placements are fixed and no hardware is touched
            // here.
            bRet = true;
            return bRet;
        }
        #endregion
    }

    #endregion
}
