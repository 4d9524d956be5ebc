using Norrano.VeldeNo.PowerManagement.Intersil;

namespace Norrano.VeldeNo.PowerManagement.Voltage
{
    /// <summary>
    /// Base of the Intel platform voltage regulators. Adds the two PMBus steps the Intersil
    /// controllers need around a register access: selecting the register's page (loop) and
    /// acknowledging a new output voltage (the VOUT command bits IntersilPowerCommandManagement
    /// gives for the chip model).
    /// </summary>
    public abstract class IntelBaseVoltageRegulator : PowerRegulatorBase
    {
        /// <summary>
        /// Writes the PAGE command of the register's chip: page 1 for Loop2, else page 0.
        /// </summary>
        protected bool SwitchPage(PowerRegister sourcePowerRegister)
        {
            PowerCommandAddressDescription pageCommand = new PowerCommandAddressDescription();

            if (m_smbusCommandManager == null) { return false; }
            if (sourcePowerRegister.PageCommandLocation == PowerPageCommandLocations.Disable) { return false; }
            if (!new IntersilPowerCommandManagement().GetParameter(ToIntersilChipModel(sourcePowerRegister.ChipModel), PowerCommandTypes.Page, ref pageCommand))
            {
                return false;
            }

            byte page = (byte)(sourcePowerRegister.PageCommandLocation == PowerPageCommandLocations.Loop2 ? 1 : 0);
            return m_smbusCommandManager.WriteByte(sourcePowerRegister.SlaveAddress, pageCommand.Address, (byte)(page & pageCommand.ValueMask));
        }

        /// <summary>
        /// Sets the chip's VOUT acknowledge bits (read, OR the command's mask, write back), so the
        /// controller takes the voltage just written.
        /// </summary>
        protected bool AckISVLoltage(PowerRegister sourcePowerRegister)
        {
            PowerCommandAddressDescription voutCommand = new PowerCommandAddressDescription();
            bool result = false;

            if (m_smbusCommandManager == null) { return result; }
            if (!new IntersilPowerCommandManagement().GetParameter(ToIntersilChipModel(sourcePowerRegister.ChipModel), PowerCommandTypes.VOUT, ref voutCommand))
            {
                return result;
            }

            if (voutCommand.AccessMode == PowerRegisterAccessModes.Word)
            {
                ushort status = 0;
                result = m_smbusCommandManager.ReadWord(sourcePowerRegister.SlaveAddress, voutCommand.Address, out status);
                if (!result) { return result; }
                result = m_smbusCommandManager.WriteWord(sourcePowerRegister.SlaveAddress, voutCommand.Address, (ushort)(status | voutCommand.ValueMask));
            }
            else
            {
                byte status = 0;
                result = m_smbusCommandManager.ReadByte(sourcePowerRegister.SlaveAddress, voutCommand.Address, out status);
                if (!result) { return result; }
                result = m_smbusCommandManager.WriteByte(sourcePowerRegister.SlaveAddress, voutCommand.Address, (byte)(status | voutCommand.ValueMask));
            }

            return result;
        }

        private static IntersilChipModels ToIntersilChipModel(PowerRegisterModels sourceModel)
        {
            switch (sourceModel)
            {
                case PowerRegisterModels.ISL69133: return IntersilChipModels.ISL69133;
                case PowerRegisterModels.ISL69138: return IntersilChipModels.ISL69138;
                case PowerRegisterModels.ISL95866_VRA: return IntersilChipModels.ISL95866_VRA;
                case PowerRegisterModels.ISL95866_VRB: return IntersilChipModels.ISL95866_VRB;
                default: return IntersilChipModels.Unknown;
            }
        }
    }
}
