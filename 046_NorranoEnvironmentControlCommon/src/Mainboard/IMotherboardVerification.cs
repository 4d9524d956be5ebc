/*
 * Declares operations to create and check hardware registration info and to compare or revise the
 * model.
 */
namespace Norrano.EnvironmentControl.Common.Mainboard
{
    public interface IMotherboardVerification
    {
        void CreateHardwareRegInfo();

        bool IsHardwareRegInfoExist();

        void ReviseModel();

        bool IsModelDifferent();
    }
}
