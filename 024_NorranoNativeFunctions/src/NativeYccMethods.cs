namespace Norrano.NativeFunctions
{
    /// <summary>
    /// The ycc.dll bindings under the name the hardware classes use (Norrano.NativeFunctions).
    /// The bindings themselves are Norrano.NativeAPI.NativeYccMethods (Norrano.dll); their static
    /// members are reached through this name, so the two names are one set of bindings.
    /// </summary>
    public class NativeYccMethods : Norrano.NativeAPI.NativeYccMethods
    {
    }
}
