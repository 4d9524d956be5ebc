using System;

using Norrano.EnvironmentControl.Common.Mainboard;
using Norrano.EnvironmentControl.Mainboard;

namespace EnvironmentalControlService
{
    /// <summary>
    /// EnvironmentControl/MotherboardVerification: 045's MotherboardVerification (the board's
    /// stored registration and model) behind the verification contract.
    /// </summary>
    public class MotherboardVerificationWrapper : MarshalByRefObject, IMotherboardVerificationWrapper
    {
        private readonly MotherboardVerification m_verification = new MotherboardVerification();

        public void CreateHardwareRegInfo()
        {
            m_verification.CreateHardwareRegInfo();
        }

        public bool IsHardwareRegInfoExist()
        {
            return m_verification.IsHardwareRegInfoExist();
        }

        public void ReviseModel()
        {
            m_verification.ReviseModel();
        }

        public bool IsModelDifferent()
        {
            return m_verification.IsModelDifferent();
        }

        // Published for the life of the service.
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
