using System.Collections.Generic;

namespace Norrano.EnvironmentControl.LowPinCount.ITE
{
    /// <summary>
    /// Groups the extra-vector fan registers. BankNumber defaults to 2, and the list starts empty
    /// rather than null.
    /// </summary>
    class FanExtraVectorGroupRegister
    {
        public FanExtraVectorGroupRegister()
        {
            BankNumber = 2;
            Registers = new List<FanExtraVectorRegister>();
        }

        //
        // Summary:
        //     The data that belongs to specified bank.
        public int BankNumber { get; set; }
        //
        // Summary:
        //     A fan extra vector register object.
        public List<FanExtraVectorRegister> Registers { get; set; }
    }
}
