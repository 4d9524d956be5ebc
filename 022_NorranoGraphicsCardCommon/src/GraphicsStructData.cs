using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Norrano.GraphicsCard.Common.Amd;

namespace Norrano.GraphicsCard.Common
{
    [Serializable]
    //The SingleCollection class inherits ObserveableCollection allows to auto update UI elements.
    public class SingleCollection  : ObservableCollection<float>
    {
        public SingleCollection()
        {
        }
    }

    [Serializable]
    //The StringCollection class inherits ObserveableCollection allows to auto update UI elements.
    public class StringCollection : ObservableCollection<string>
    {
        public StringCollection()
        {
        }
    }

    [Serializable]
    public class ControlConfigDataRange
    {
        // Description:
        //  The maximum index of the tick frequency.
        public float Maximum { get; set; }
        // Description:
        //  The minimum index of the tick frequency.
        public float Minimum { get; set; }
        // Description:
        //  The step of the tick frequency.
        public float Step { get; set; }
        // Description:
        //  The tick frequency of the tick mark.
        public double TickFrequency { get; set; }

        // Description:
        //  Initial the ControlConfigDataRange with default values.
        public ControlConfigDataRange()
        {
        }
    }

    [Serializable]
    public class ControlConfigDataFanButtons
    {
        // Description:
        //  The information of the Automatic button.
        public FanButtonInfo AutomaticButton { get; set; }

        // Description:
        //  The inormation of the Manual button.
        public FanButtonInfo ManualButton { get; set; }

        // Description:
        //  The information of the UserDefined buttion.
        public FanButtonInfo UserDefineButton { get; set; }

        // Description:
        //  The information of the button to show UserDefine Window.
        public FanButtonInfo ShowUserDefineWindowButton { get; set; }

        // Description:
        //  Initial the ControlConfigDataFanButtons class with default values.
        public ControlConfigDataFanButtons()
        {
            // Every button info is created here, so code reading these properties on a new
            // instance does not meet null.
            AutomaticButton = new FanButtonInfo();
            ManualButton = new FanButtonInfo();
            UserDefineButton = new FanButtonInfo();
            ShowUserDefineWindowButton = new FanButtonInfo();
        }
    }
    /// <summary>
    /// One utilization reading: bPresent says whether the adapter reports this domain, Percentage
    /// is only meaningful when it is true.
    /// </summary>
    [Serializable]
    public class DomainUtilization
    {
        //
        // 摘要:
        //     object status
        public bool bPresent { get; set; }

        //
        // 摘要:
        //     Contains utilization value in percentage(0 - 100 )
        public uint Percentage { get; set; }
    }


    /// <summary>
    /// Linear searches that return the list position of the first entry matching an adapter index
    /// or a tuning feature id, or -1 for a null or empty list, an invalid key, or no match.
    /// </summary>
    public static class FindData
    {

        /// <summary>
        /// To find index of amdRadeonGpuTable according to adapterIndex
        /// </summary>
        /// <param name="adapterIndex">The index of adapter </param>
        /// <param name="amdRadeonGpuTable">The Amd gpu table</param>
        /// <returns>Return if not found: -1, Otherwise amdseriesadapterIndex</returns>
        public static int IndexOf(int adapterIndex, ref List<Norrano.GraphicsCard.Common.Amd.IAmdRadeonGraphicsWrapper> amdRadeonGpuTable)
        {
            int index = -1;
            bool bFound = false;

            // Check parameter
            if (amdRadeonGpuTable == null)
            {
                return index;
            }

            if (amdRadeonGpuTable.Count == 0)
            {
                return index;
            }

            if (adapterIndex < 0)
            {
                return index;
            }

            // The counter starts at zero only once the checks pass, so it tracks the list position
            // of the current item; with three items and a match on the third it ends at 2.
            index = 0;
            foreach (var item in amdRadeonGpuTable)
            {
                // Items are matched by their AdapterIndex property, not by their position, so the
                // returned value is a list position that can differ from adapterIndex itself.
                if (item.AdapterIndex != adapterIndex)
                {
                    index++;
                }
                else
                {
                    // The search stops at the first match, so with duplicate AdapterIndex values
                    // the earliest entry wins.
                    bFound = true;
                    break;
                }
            }

            // Without this reset a miss would return the table count, a valid-looking but
            // out-of-range position, instead of -1.
            if (!bFound)
            {
                index = -1;
            }

            return index;
        }

        /// <summary>
        /// To find index of nvidiaGpuTable according to adapterIndex
        /// </summary>
        /// <param name="adapterIndex">The index of adapter</param>
        /// <param name="nvidiaGpuTable">The nvidia gpu table</param>
        /// <returns>Return if not found: -1, Otherwise nvidiaGpuTable index</returns>
        public static int IndexOf(int adapterIndex, ref List<Norrano.GraphicsCard.Common.Nvidia.INvidiaGeForceGraphicsWrapper> nvidiaGpuTable)
        {
            int index = -1;
            bool bFound = false;

            // Check parameter
            if (nvidiaGpuTable == null)
            {
                return index;
            }

            if (nvidiaGpuTable.Count == 0)
            {
                return index;
            }

            if (adapterIndex < 0)
            {
                return index;
            }

            index = 0;
            foreach (var item in nvidiaGpuTable)
            {
                if (item.AdapterIndex != adapterIndex)
                {
                    index++;
                }
                else
                {
                    bFound = true;
                    break;
                }
            }

            // Without this the count of the table would come back on a miss instead of -1.
            if (!bFound)
            {
                index = -1;
            }

            return index;
        }

        /// <summary>
        /// To find index of amdseriesconfigdatas according to featureID
        /// </summary>
        /// <param name="featureId">Id of AMD Radeon Tuning Features</param>
        /// <param name="pControlConfigDatas">the observable collection of amdseriesconfigdata</param>
        /// <returns>Return if not found: -1, Otherwise amdseriesconfigdatas index</returns>
        public static int IndexOf(AmdRadeonTunningFeatures featureId, ref ObservableCollection<ControlConfigData> pControlConfigDatas)
        {
            int index = -1;
            bool bFound = false;

            // Check parameter
            if (pControlConfigDatas == null)
            {
                return index;
            }

            if (pControlConfigDatas.Count == 0)
            {
                return index;
            }

            // Unknown is refused up front, so an entry whose feature is Unknown can never be found
            // through this method.
            if (featureId == AmdRadeonTunningFeatures.Unknown)
            {
                return index;
            }

            index = 0;
            foreach (var item in pControlConfigDatas)
            {
                // TunningFeature is cast to the AMD enum, so this search is only meaningful on a
                // collection filled with AMD feature ids; an NVIDIA id with the same numeric value
                // would also match.
                AmdRadeonTunningFeatures findFeatureId = (AmdRadeonTunningFeatures)item.TunningFeature;
                if (featureId != findFeatureId)
                {
                    index++;
                }
                else
                {
                    // First match wins; later entries with the same feature id are ignored.
                    bFound = true;
                    break;
                }
            }

            // Resetting to -1 keeps a miss from returning the collection count.
            if (!bFound)
            {
                index = -1;
            }

            return index;
        }

        /// <summary>
        /// To find index of nvidiaseriesconfigdatas according to featureID
        /// </summary>
        /// <param name="featureId">Id of Nvidia Tuning Features</param>
        /// <param name="pControlConfigDatas">the observable collection of nvidiaseriesconfigdata</param>
        /// <returns>Return if not found: -1, Otherwise NvidiaSeriesConfigDatas index</returns>
        public static int IndexOf(Nvidia.NvidiaTunningFeatures featureId, ref ObservableCollection<ControlConfigData> pControlConfigDatas)
        {
            int index = -1;
            bool bFound = false;

            // Check parameter
            if (pControlConfigDatas == null)
            {
                return index;
            }

            if (pControlConfigDatas.Count == 0)
            {
                return index;
            }

            // Unknown is refused up front, so an entry holding Unknown is never reported as found.
            if (featureId == Nvidia.NvidiaTunningFeatures.Unknown)
            {
                return index;
            }

            index = 0;
            foreach (var item in pControlConfigDatas)
            {
                // The same stored number is read as an NVIDIA feature here, so the collection has
                // to hold NVIDIA ids for the result to mean anything.
                Nvidia.NvidiaTunningFeatures findFeatureId = (Nvidia.NvidiaTunningFeatures)item.TunningFeature;
                if (featureId != findFeatureId)
                {
                    index++;
                }
                else
                {
                    bFound = true;
                    break;
                }
            }

            // A miss returns -1 rather than the collection count.
            if (!bFound)
            {
                index = -1;
            }

            return index;
        }

        /// <summary>
        /// To find index of PerformanceConfigs according to featureID
        /// </summary>
        /// <param name="featureId">Id of AMD Radeon Tuning Features</param>
        /// <param name="pPerformanceConfigs">the observable collection of PerformanceConfigs</param>
        /// <returns>Return if not found: -1, Otherwise PerformanceConfig index</returns>
        public static int IndexOf(AmdRadeonTunningFeatures featureId, ref List<Profiles.PerformanceConfig> pPerformanceConfigs)
        {
            int index = -1;
            bool bFound = false;

            // Check parameter
            if (pPerformanceConfigs == null)
            {
                return index;
            }

            if (pPerformanceConfigs.Count == 0)
            {
                return index;
            }

            // Unknown is refused, and a null or empty list also gives -1.
            if (featureId == AmdRadeonTunningFeatures.Unknown)
            {
                return index;
            }

            index = 0;
            foreach (Norrano.GraphicsCard.Common.Profiles.PerformanceConfig config in pPerformanceConfigs)
            {
                // FeatureId is a plain int in the saved profile, so it is compared after casting
                // to the AMD enum; the list has to come from an AMD profile.
                AmdRadeonTunningFeatures findFeatureId = (AmdRadeonTunningFeatures)config.FeatureId;
                if (featureId != findFeatureId)
                {
                    index++;
                }
                else
                {
                    bFound = true;
                    break;
                }
            }

            // A miss returns -1 rather than the list count.
            if (!bFound)
            {
                index = -1;
            }

            return index;
        }

        /// <summary>
        /// To find index of PerformanceConfigs according to featureID
        /// </summary>
        /// <param name="featureId">Id of Nvidia Tuning Features</param>
        /// <param name="pPerformanceConfigs">the observable collection of PerformanceConfigs</param>
        /// <returns>Return if not found: -1, Otherwise PerformanceConfig index</returns>
        public static int IndexOf(Nvidia.NvidiaTunningFeatures featureId, ref List<Profiles.PerformanceConfig> pPerformanceConfigs)
        {
            int index = -1;
            bool bFound = false;

            // Check parameter
            if (pPerformanceConfigs == null)
            {
                return index;
            }

            if (pPerformanceConfigs.Count == 0)
            {
                return index;
            }

            // Unknown is refused, and a null or empty list also gives -1.
            if (featureId == Nvidia.NvidiaTunningFeatures.Unknown)
            {
                return index;
            }

            index = 0;
            foreach (Norrano.GraphicsCard.Common.Profiles.PerformanceConfig config in pPerformanceConfigs)
            {
                // The saved int is read as an NVIDIA feature, so the list has to come from an
                // NVIDIA profile for a match to mean that feature.
                Nvidia.NvidiaTunningFeatures findFeatureId = (Nvidia.NvidiaTunningFeatures)config.FeatureId;
                if (featureId != findFeatureId)
                {
                    index++;
                }
                else
                {
                    bFound = true;
                    break;
                }
            }

            // A miss returns -1 rather than the list count.
            if (!bFound)
            {
                index = -1;
            }

            return index;
        }
    }

    [Serializable]
    public class GraphicsAdapterClockInfo
    {
        // Description: 
        //  Desc: The clock setting of memory.
        public GraphicsParameterSetting MemoryClock { get; set; }

        // Description: 
        //  Desc: The clock setting of engine.
        public GraphicsParameterSetting EngineClock { get; set; }

        //  Description: Initial the GraphicsAdapterClockInfo with default values
        public GraphicsAdapterClockInfo()
        {
            // Both settings are created up front so a new instance never holds a null clock
            // setting.
            MemoryClock = new GraphicsParameterSetting();
            EngineClock = new GraphicsParameterSetting();
        }
    }

    [Serializable]
    public class GraphicsAdapterInfo
    {
        //
        // Summary:
        //     Desc: The specific name of the display adapter. The string must be null terminated and not exceed ADL_MAX_PATH character
        public string AdapterName { get; set; }

        //
        // Summary:
        //     Desc: The unique index of the specific display adapter in the ADL environment. The index is ranged [0, n-1] where n is the total number of the display adapters in the system. Not used.
        public int AdapterIndex { get; set; }

        //
        // Summary:
        //     Desc: ADL_ADAPTER_BUSTYPE_PCI. Other bus types are not supported
        public int BusNumber { get; set; }

        //
        // Summary:
        //     Desc: The unique index of the display device on the physical bus
        public int DeviceNumber { get; set; }

        //
        // Summary:
        //     Desc: The current function index of the display device
        public int FunctionNumber { get; set; }

        // Description: Initial the GraphicsAdapterInfo with default values
        public GraphicsAdapterInfo()
        {
        }
    }

    [Serializable]
    public class GraphicsCoolerSetting
    {
        //
        // Summary:
        //     Desc: To be used in order to control the support of the cooler setting type on GPUs.
        public bool Support { get; set; }

        //
        // Summary:
        //     Desc: To be used in order to control the manual setting of the fan speed on GPUs.
        public bool Manual { get; set; }

        //
        // Summary:
        //     Desc: To maintain the fan speed setting defined by the user.
        public GraphicsParameterSetting Config { get; set; }

        // Description: Initial the GraphicsCoolerSetting with default values
        public GraphicsCoolerSetting()
        {
            // A new cooler setting starts unsupported and in automatic mode, with an empty Config
            // rather than null.
            Support = false;
            Manual = false;
            Config = new GraphicsParameterSetting();
        }
    }

    [Serializable]
    public class GraphicsFanSpeedInfo
    {
        //
        // Summary:
        //     Desc: An ADL_FANCTRL_SPEED_TYPE value to return the supported speed control type.
        public int Flags { get; set; }

        //
        // Summary:
        //     Desc: To be returned when outputting ADL_DL_FANCTRL_SUPPORTS_PERCENT_READ or ADL_DL_FANCTRL_SUPPORTS_PERCENT_WRITE. The minimum percentage of the speed.
        public int MinPercent { get; set; }

        //
        // Summary:
        //     Desc: To be returned when outputting ADL_DL_FANCTRL_SUPPORTS_PERCENT_READ or ADL_DL_FANCTRL_SUPPORTS_PERCENT_WRITE. The maximum percentage of the speed.
        public int MaxPercent { get; set; }

        //
        // Summary:
        //     Desc: To be returned when outputting ADL_DL_FANCTRL_SUPPORTS_RPM_READ or ADL_DL_FANCTRL_SUPPORTS_RPM_WRITE. The minimum speed.
        public int MinRPM { get; set; }

        //
        // Summary:
        //     Desc:To be returned when outputting ADL_DL_FANCTRL_SUPPORTS_RPM_READ or ADL_DL_FANCTRL_SUPPORTS_RPM_WRITE. The maximum speed.
        public int MaxRPM { get; set; }

        // Description: Initial the GraphicsFanSpeedInfo with default values
        public GraphicsFanSpeedInfo()
        {
        }
    }
    [Serializable]
    public class GraphicsParameterRange
    {
        //
        // Summary:
        //     Desc: Minimum value of the control.
        public float Minimum { get; set; }

        //
        // Summary:
        //     Desc: Maximum value of control incremental.
        public float Maximum { get; set; }

        //
        // Summary:
        //     Desc: Minimum step of the control.
        public float Step { get; set; }

        // Description: Initial the GraphicsParameterRange with default values
        public GraphicsParameterRange()
        {
        }
    }

    [Serializable]
    public class GraphicsParameterSetting
    {
        //
        // Summary:
        //     Desc: The default value of the control.
        public float Default { get; set; }

        //
        // Summary:
        //     Desc: The current value of the control.
        public float Current { get; set; }

        //
        // Summary:
        //     Desc: The maximum value of control incremental.
        public float Maximum { get; set; }

        //
        // Summary:
        //     Desc: The minimum value of the control. 
        public float Minimum { get; set; }

        //
        // Summary:
        //     Desc: The requested value of the control.
        public float Requested { get; set; }

        //
        // Summary:
        //     Desc: The minimum step of the control.
        public float Step { get; set; }

        // Description: Initial the GraphicsParameterSetting with default values
        public GraphicsParameterSetting()
        {
        }
    }

    [Serializable]
    public class GraphicsPowerControlInfo
    {
        // Description:
        //  The default value of the control.
        public float  Default { get; set; }
        // Description:
        //  The current value of the control
        public float  Current { get; set; }
        // Description:
        //  The maximum value of the control.
        public float  Maximum { get; set; } 
        // Description:
        //  The minimum value of the control.
        public float  Minimum { get; set; } 
        // Description:
        //  The miniummm step of the control.
        public float  Step { get; set; }

        // Description:
        //  Initial the GraphicsPowerControlInfo with default values.
        public GraphicsPowerControlInfo()
        {
        }
    }

    [Serializable]
    public class GraphicsPowerManagementActivity
    {
        //
        // Summary:
        //     Contains core clock of the adapter in MHz.
        public int EngineClock { get; set; } // in MHz

        //
        // Summary:
        //     Contains memory clock of the adapter in MHz.
        public int MemoryClock { get; set; } // in MHz

        //
        // Summary:
        //     Contains core voltage of the adapter in mV.
        public int Vddc { get; set; } // in mV

        //
        // Summary:
        //     Contains activity reported by the adapter. The percentage of time where the
        //     adapter is busy within the previous sample period, measured in the range of
        //     0 to 100.
        public int ActivityPercent { get; set; } // in percentage(%), between - 0 - 100

        //
        // Summary:
        //     Contains the current performance level index of adaptor(0 based).
        public int CurrentPerformanceLevel { get; set; } //Current performance level

        //
        // Summary:
        //     Contains the current bus speed in MHz.
        public int CurrentBusSpeed { get; set; } // Current bus speed

        //
        // Summary:
        //     Contains the number of active bus PCIE lanes in use(i.e. 16x = 16).
        public int CurrentBusLanes { get; set; } // Number of active bus lanes

        //
        // Summary:
        //     Contains maximum possible number of PCIE bus lanes of the adapter(i.e. 16x
        //     = 16).
        public int MaximumBusLanes { get; set; } // Maximum possible number of bus lanes

        // Description: Initial the GraphicsPowerManagementActivity with default values
        public GraphicsPowerManagementActivity()
        {
        }
    }

    [Serializable]
    public class GraphicsPowerManagementActivityEx
    {
        //
        // Summary:
        //     Contains core clock of the adapter in MHz.
        public int EngineClock { get; set; } // in MHz

        //
        // Summary:
        //     Contains memory clock of the adapter in MHz.
        public int MemoryClock { get; set; } // in MHz

        //
        // Summary:
        //     Contains if the adapter supported EngineActivity and the EngineActivity
        public DomainUtilization EngineActivity { get; set; } // Utilization in percentage

        //
        // Summary:
        //     Contains if the adapter supported FrameBufferActivity and the FrameBufferActivity
        //     utilization in percentage
        public DomainUtilization FrameBufferActivity { get; set; }

        //
        // Summary:
        //     Contains if the adapter supported VideoEngineActivity and the VideoEngineActivity
        //     utilization in percentage
        public DomainUtilization VideoEngineActivity { get; set; }

        //
        // Summary:
        //     Contains if the adapter supported BusInterfaceActivity and the BusInterfaceActivity
        //     utilization in percentage
        public DomainUtilization BusInterfaceActivity { get; set; }

        public GraphicsPowerManagementActivityEx()
        {
            // All four activity readings are created here, so a new instance reports bPresent
            // false and 0 percent rather than null.
            EngineActivity = new DomainUtilization();
            FrameBufferActivity = new DomainUtilization();
            VideoEngineActivity = new DomainUtilization();
            BusInterfaceActivity = new DomainUtilization();
        }
    }

    [Serializable]
    public class GraphicsThermalControlInfo
    {
        // Description:
        //  The default value of the control.
        public float Default { get; set; }
        // Description:
        //  The current value of the control.
        public float Current { get; set; }
        // Description:
        //  The maximum value of the control.
        public float Maximum { get; set; }
        // Description:
        //  The minimum value of the control.
        public float Minimum { get; set; }
        // Description:
        //  The miniummm step of the control.
        public float Step { get; set; }

        // Description:
        //  Initial the GraphicsThermalControlInfo with default values.
        public GraphicsThermalControlInfo()
        {
        }
    }

    [Serializable]
    public class GraphicsVideoBiosInfo
    {
        // Description:
        //  The PartNumber of the display adapter.
        public string PartNumber { get; set; }
        // Description:
        //  The version of the display adapter.
        public string Version { get; set; }
        // Description:
        //  The biosdata of the display adapter.
        public string BiosDate { get; set; }

        // Description:
        //  Initial the GraphicsVideoBiosInfo with default values.
        public GraphicsVideoBiosInfo()
        {
        }
    }
}
