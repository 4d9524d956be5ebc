namespace Norrano.EnvironmentControl.CoolingDevice.Fan
{
    /// <summary>
    /// Application for current supported hardware capability.
    /// </summary>
    /// <remarks>
    /// Using to separated *.SW project and main project.
    /// </remarks>
    public interface IFanSwitchControl
    {
        /// <summary>
        /// Retrieve the name of product.
        /// <br>"A-Cool System"</br>
        /// <br>"Hybrid-Cool System"</br>
        /// </summary>
        string ProductName { 
            // Describes the fan hardware on the board so the main project can use it without
            // depending on the *.SW project.
            get;
        }

        /// <summary>
        /// Retrieve the count of fan speed want to monitor.
        /// <br>"2"</br>
        /// <br>"3"</br>
        /// <br>"5"</br>
        /// </summary>
        int FanCount { 
            // FanCount is the number of tachometers read, and FanControlCount the number of
            // outputs driven; the two can differ.
            get; 
        }

        /// <summary>
        /// Retrieve the count of fan speed want to monitor.
        /// <br>"2"</br>
        /// <br>"3"</br>
        /// <br>"5"</br>
        /// </summary>
        int FanControlCount { 
            get; 
        }

        /// <summary>
        /// Retrieve the count of temperature input.
        /// <br>"2"</br>
        /// <br>"3"</br>
        /// <br>"4"</br>
        /// </summary>
        int TemperatureInputCount {
            // Fan control indexes elsewhere start at 0 and should stay below FanControlCount;
            // temperature inputs use TemperatureInputCount in the same way.
            get;
        }

        /// <summary>
        /// Retrieve health number.
        /// <br>Format YYYY only.</br>
        /// <br>"2009"</br>
        /// <br>"2012"</br>
        /// </summary>
        uint HealthNumber { get;
        }

        /// <summary>
        /// Retrieve the flag to monitor fan1~3 speed value.
        /// If report "False", mapping to SW Fan Speed.
        /// <br>'True' for Closed Loop system.</br>
        /// <br>"Non-Closed Loop has fan1, fan2 and fan3. 
        /// Closed Loop system has fan1, fan2 and pump.</br>
        /// <br>"False' for Closed Loop system.</br>
        /// </summary>
        void GetFanTachometerEnableStatus(out bool fanTac1Enable, out bool fanTac2Enable, out bool fanTac3Enable);

        /// <summary>
        /// Enable the flag to monitor fan1~3 speed value.
        /// Nothing to do with A-Cool and B-Cool.
        /// If "False", mapping to SW Fan Speed.
        /// <br>'True' for Closed Loop system.</br>
        /// <br>"Non-Closed Loop has fan1, fan2 and fan3. 
        /// Closed Loop system has fan1, fan2 and pump.</br>
        /// <br>"False' for Closed Loop system.</br>
        /// </summary>
        void EnableFanTachometerEnableStatus(bool fanTac1Enable, bool fanTac2Enable, bool fanTac3Enable);

        /// <summary>
        /// Retrieve the flag to monitor fan4~5 speed value.
        /// If report "False", mapping to SW Fan Speed.
        /// <br>'True' for Closed Loop system.</br>
        /// <br>"Non-Closed Loop has fan1, fan2 and fan3. 
        /// Closed Loop system has fan1, fan2 and pump.</br>
        /// <br>"False' for Closed Loop system.</br>
        /// </summary>
        void GetFanTachometer4And5EnableStatus(out bool fanTac4Enable, out bool fanTac5Enable);

        /// <summary>
        /// Enable the flag to monitor fan4~5 speed value.
        /// If report "False", mapping to SW Fan Speed.
        /// <br>'True' for Closed Loop system.</br>
        /// <br>"Non-Closed Loop has fan1, fan2 and fan3. 
        /// Closed Loop system has fan1, fan2 and pump.</br>
        /// </summary>
        void EnableFanTachometer4And5(bool fanTac4Enable, bool fanTac5Enable);

        /// <summary>
        /// Enabling fan tachometer register settings which to read fan speed.
        /// </summary>
        void SetupFanTachometers();

        /// <summary>
        /// This method only invoked once to enable secondary environment controller.
        /// </summary>
        void EnableFSPI4SecondaryEnvironmentController();

        /// <summary>
        /// Enabling smart guardian mode treeview, it's the SW Fan control flags.
        /// This function will setup the flag to specific index.
        /// </summary>
        void EnableSmartFanControl4Secondary(bool bEnable);
    }
}
