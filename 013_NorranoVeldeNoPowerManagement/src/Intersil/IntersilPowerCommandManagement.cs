namespace Norrano.VeldeNo.PowerManagement.Intersil
{
    /// <summary>
    /// Интерфейс обращения к конкретной модели микросхемы Intersil и получения данных адресации параметров PMBus
    /// </summary>
    public class IntersilPowerCommandManagement
    {
        public IntersilPowerCommandManagement() { }

        /// <summary>
        /// Получить данные параметра команды по ее типу
        /// </summary>
        /// <param name="sourceModel">Модель микросхемы Intersil, с которой работать</param>
        /// <param name="sourceCommandType">Команда PMBus для получения данных параметра</param>
        /// <param name="pPowerCommandAddressDescription">Указатель на размещение для данных адресации команды</param>
        /// <returns><value>True</value>, если данные параметра команде извлечены и <value>False</value> - в противном случае </returns>
        public bool GetParameter(
            IntersilChipModels sourceModel,
            PowerCommandTypes sourceCommandType,
            ref PowerCommandAddressDescription pPowerCommandAddressDescription)
        {
            // Stays false unless a retrieval helper reports success, so every early exit below
            // reports failure.
            bool bRes = false;

            // Check PMBus command data descriptor
            if (pPowerCommandAddressDescription == null)
                return bRes;

            // Reset data descriptor
            pPowerCommandAddressDescription.Type = PowerCommandTypes.Unknown;
            pPowerCommandAddressDescription.AccessMode = PowerRegisterAccessModes.Byte;
            pPowerCommandAddressDescription.Address = 0;
            pPowerCommandAddressDescription.ValueMask = 0;

            // Check source model value
            if (sourceModel == IntersilChipModels.Unknown)
                return bRes;

            // Check type of PMBus command source
            if (sourceCommandType == PowerCommandTypes.Unknown)
                return bRes;

        	// PMBus command source processing
            switch (sourceCommandType)
            {
                case PowerCommandTypes.Page:
                    bRes = RetrievePageCommandParameter(sourceModel, ref pPowerCommandAddressDescription);
                    break;

                case PowerCommandTypes.VOUT:
                    bRes = RetrieveVoutCommandParameter(sourceModel, ref pPowerCommandAddressDescription);
                    break;
            }

            // End of method
            return bRes;
        }

        /// <summary>
        /// Получить PMBus адрес для команды PAGE
        /// </summary>
        /// <param name="sourceModel">Модель микросхемы Intersil, с которой работать</param>
        /// <param name="pPowerCommandAddressDescription">>Указатель на размещение для данных адресации команды</param>
        /// <returns><value>True</value>, если данные команде извлечены и <value>False</value> - в противном случае </returns>
        private bool RetrievePageCommandParameter(
            IntersilChipModels sourceModel,
            ref PowerCommandAddressDescription pPowerCommandAddressDescription)
        {
            bool bRes = false;

            // Reset data descriptor
            pPowerCommandAddressDescription.Type = PowerCommandTypes.Unknown;
            pPowerCommandAddressDescription.AccessMode = PowerRegisterAccessModes.Byte;
            pPowerCommandAddressDescription.Address = 0;
            pPowerCommandAddressDescription.ValueMask = 0;

            // Check data place
            if (pPowerCommandAddressDescription == null)
                return bRes;
            
            // Check Intersil model source
            switch (sourceModel)
            {
                // Both models share one PAGE layout: a byte register at 0x00 where only bit 0 is
                // kept by the mask.
                case IntersilChipModels.ISL69133:
                case IntersilChipModels.ISL69138:
                    {
                        pPowerCommandAddressDescription.Type           = PowerCommandTypes.Page;
                        pPowerCommandAddressDescription.AccessMode     = PowerRegisterAccessModes.Byte;
                        pPowerCommandAddressDescription.Address        = 0x00;
                        pPowerCommandAddressDescription.ValueMask      = 0x01;
                        break;
                    }

                // Models without a PAGE mapping, including the ISL95866 rails, leave Type Unknown
                // and so return false.
                default:
                    {
                        break;
                    }
            }

            // Result evaluation
            bRes = (pPowerCommandAddressDescription.Type == PowerCommandTypes.Page);

            // End of method
            return bRes;
        }

        /// <summary>
        /// Получить PMBus адрес для команды VOUT
        /// </summary>
        /// <param name="sourceModel">Модель микросхемы Intersil, с которой работать</param>
        /// <param name="pPowerCommandAddressDescription">>Указатель на размещение для данных адресации команды</param>
        /// <returns><value>True</value>, если данные команде извлечены и <value>False</value> - в противном случае </returns>
        private bool RetrieveVoutCommandParameter(
            IntersilChipModels sourceModel,
            ref PowerCommandAddressDescription pPowerCommandAddressDescription)
        {
            bool bRes = false;

            // Reset data descriptor
            pPowerCommandAddressDescription.Type = PowerCommandTypes.Unknown;
            pPowerCommandAddressDescription.AccessMode = PowerRegisterAccessModes.Byte;
            pPowerCommandAddressDescription.Address = 0;
            pPowerCommandAddressDescription.ValueMask = 0;

            // Check data place
            if (pPowerCommandAddressDescription == null)
                return bRes;

            // Check Intersil model source
            switch (sourceModel)
            {
                case IntersilChipModels.ISL69133:
                case IntersilChipModels.ISL69138:
                    {
                        pPowerCommandAddressDescription.Type = PowerCommandTypes.VOUT;
                        // For these models VOUT is read as a word at 0xF0 with mask 0x30, so only
                        // bits 4 and 5 survive masking; for example, a raw word of 0x00F3 masks to
                        // 0x0030.
                        pPowerCommandAddressDescription.AccessMode = PowerRegisterAccessModes.Word;
                        pPowerCommandAddressDescription.Address = 0xF0;
                        pPowerCommandAddressDescription.ValueMask = 0x30;
                        break;
                    }

            	// Each ISL95866 rail has its own byte register, 0xD9 for VRA and 0xDA for VRB, and
            	// both keep only the two low bits through mask 0x03.
            	case IntersilChipModels.ISL95866_VRA:
            	{
					pPowerCommandAddressDescription.Type = PowerCommandTypes.VOUT;
					pPowerCommandAddressDescription.AccessMode = PowerRegisterAccessModes.Byte;
					pPowerCommandAddressDescription.Address = 0xD9; // VRA voltage VID
					pPowerCommandAddressDescription.ValueMask = 0x03;
            	}
            	break;

            	case IntersilChipModels.ISL95866_VRB:
            	{
					pPowerCommandAddressDescription.Type = PowerCommandTypes.VOUT;
					pPowerCommandAddressDescription.AccessMode = PowerRegisterAccessModes.Byte;
					pPowerCommandAddressDescription.Address = 0xDA; // VRB voltage VID
					pPowerCommandAddressDescription.ValueMask = 0x03;
            	}
            	break;

                // Any other model leaves Type Unknown, so the method returns false.
                default:
                    {
                        break;
                    }
            }

            // Result evaluation
            bRes = (pPowerCommandAddressDescription.Type == PowerCommandTypes.VOUT);

            // End of method
            return bRes;
        }
    }
}
