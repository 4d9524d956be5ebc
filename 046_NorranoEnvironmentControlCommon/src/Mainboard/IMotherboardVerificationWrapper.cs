namespace Norrano.EnvironmentControl.Common.Mainboard
{
    /// <summary>
    /// Remoting contract of the board verification: the engine's server object and the client
    /// module (009 MotherboardVerificationModule, EnvironmentControl/MotherboardVerification) share
    /// the verification API.
    /// </summary>
    public interface IMotherboardVerificationWrapper : IMotherboardVerification
    {
    }
}
