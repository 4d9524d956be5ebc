/*
 * Wraps the smart-fan interface's poke and poke-support calls behind two flags that both methods
 * set. Any call that returns false or throws sets FailedStatus. After that, Poke stops calling the
 * wrapper, and IsSupported stops too, because every call also sets TestPokeFlag. The flags have
 * public setters, so clearing FailedStatus from outside is the only way shown to enable the calls
 * again.
 */
namespace Norrano.EnvironmentControl.EasyFunctions
{
    internal class EasySmartFanSendManagement
    {
        public EasySmartFanSendManagement()
        {
            TestPokeFlag = false;
            FailedStatus = false;
        }

        public bool TestPokeFlag
        {
            get;
            set;
        }

        public bool FailedStatus
        {
            get;
            set;
        }

        public bool Poke()
        {
            bool bResult = false;
            ComputerSystemHardware.BIOS.EasyMethods.EasySmartFanComWrapper easySmartFanComWrapper = null;

            #region Check fail status
            // Only FailedStatus is checked here, so setting it from outside blocks pokes even
            // before any call has been made.
            if (FailedStatus == true)
            {
                return bResult;
            }
            #endregion

            try
            {
                easySmartFanComWrapper = ComputerSystemHardware.BIOS.EasyMethods.EasySmartFanComWrapper.Instance;
                if (easySmartFanComWrapper != null)
                {
                    bResult = easySmartFanComWrapper.Poke();
                }
            }
            catch
            {
                bResult = false;
            }

            TestPokeFlag = true;
            FailedStatus = (bResult == false);


            return bResult;
        }

        public bool IsSupported()
        {
            bool bResult = false;
            ComputerSystemHardware.BIOS.EasyMethods.EasySmartFanComWrapper easySmartFanComWrapper = null;

            #region Check fail status
            // Both flags must be set, so a FailedStatus set from outside without an earlier call
            // does not block this check.
            if (TestPokeFlag == true && FailedStatus == true)
            {
                return bResult;
            }
            #endregion

            try
            {
                easySmartFanComWrapper = ComputerSystemHardware.BIOS.EasyMethods.EasySmartFanComWrapper.Instance;
                if (easySmartFanComWrapper != null)
                {
                    bResult = easySmartFanComWrapper.IsPokeSupported();
                }
            }
            catch
            {
                bResult = false;
            }

            TestPokeFlag = true;
            FailedStatus = (bResult == false);

            return bResult;
        }
    }
}
