/*
 * Groups a list of FanExtraVectorRegister entries under a bank number. A new instance has bank 2
 * and an empty list. Both properties have public setters, so callers may replace the list or
 * change the bank later.
 */
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.LowPinCount.ITE.Data
{
    class FanExtraVectorGroupRegister
    {

        #region Constructor
        public FanExtraVectorGroupRegister()
        {
            //Default bank is 2.
            this.BankNumber = 2;
            this.Registers = new List<FanExtraVectorRegister>();

        }//public FanExtraVectorGroupRegister()
        #endregion

        #region Properties

        public int BankNumber
        {
            get;
            set;
        }
        public List<FanExtraVectorRegister> Registers
        {
            get;
            set;
        }

        #endregion


    }//class FanExtraVectorGroupRegister
}//namespace
