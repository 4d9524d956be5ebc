using System;
using System.Globalization;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem;
using Norrano.EnvironmentControl.Common.Mainboard;
using Norrano.EnvironmentControl.Common.Mainboard.GroupNumber;
using Norrano.SIV.Profile.CoolingDevice.Fan;
using Norrano.SIV.Profile.CoolingDevice.Fan.CoordinateSystemDepositary;
using Norrano.SIV.Profile.CoolingDevice.Fan.MultiCurveDepositary;
using Norrano.SIV.Profile.CoolingDevice.Fan.Preferences;


namespace Norrano.SIV.UnifiedManagement.CoolingDevice.Fan.VRM
{
    /// <summary>
    /// Control motherboard VRM MOS Fan(4 / 1) implementation
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class ControlVrmMosFanHeaderBase< T >
    {
        /// <summary>
        /// The title implementation of the method rewrite fan control features of the control points motherboard Fan fan control features
        /// </summary>
        /// <param name="sourceGroupNumber">Numbers collections</param>
        /// <param name="targetFanControlIndex">Pointing to one of the fan in the data collection index</param>
        /// <param name="targetFanLevel">Speed level</param>
        /// <param name="targetSmartFanConfig">Clusters given fan speed configuration file</param>
        /// <param name="pbModifyContent">Whether to modify the contents of the profile</param>
        /// <returns></returns>
        public abstract bool ModifyProfile(ulong sourceGroupNumber, int targetFanControlIndex, SmartFanLevels targetFanLevel, ref T targetSmartFanConfig, out bool pbModifyContent);
        /// <summary>
        /// The title implementation of the method rewrite fan control features of the control points motherboard Fan fan control features
        /// </summary>
        /// <param name="sourceGroupNumber">Numbers collections</param>
        /// <param name="targetFanControlIndex">Pointing to one of the fan in the data collection index</param>
        /// <param name="fanSpeedDatas">Custom fan speed configuration collection</param>
        /// <param name="targetFanLevel">Speed level</param>
        /// <param name="targetSmartFanConfig">Clusters given fan speed configuration file</param>
        /// <param name="pbModifyContent">Whether to modify the contents of the profile</param>
        /// <returns></returns>
        public abstract bool ModifyProfile(ulong sourceGroupNumber, int targetFanControlIndex, SmartFanLevels targetFanLevel, FanSpeedDataCollection fanSpeedDatas, ref T targetSmartFanConfig, out bool pbModifyContent);
        /// <summary>
        /// The title implementation of the method rewrite fan control features of the control points motherboard Fan fan control features
        /// </summary>
        /// <param name="sourceGroupNumber">Numbers collections</param>
        /// <param name="targetFanControlIndex">Pointing to one of the fan in the data collection index</param>
        /// <param name="targetFanLevel">Speed level</param>
        /// <param name="targetSmartFanConfig">Clusters given fan speed configuration file</param>
        /// <param name="pbModifyContent">Whether to modify the contents of the profile</param>
        /// <returns></returns>
        public abstract bool WriteProfile(ulong sourceGroupNumber, int targetFanControlIndex, SmartFanLevels targetFanLevel, ref T targetSmartFanConfig, out bool pbModifyContent);
        /// <summary>
        /// The title implementation of the method rewrite fan control features of the control points motherboard Fan fan control features
        /// </summary>
        /// <param name="sourceGroupNumber">Numbers collections</param>
        /// <param name="targetFanControlIndex">Pointing to one of the fan in the data collection index</param>
        /// <param name="fanSpeedDatas">Custom fan speed configuration collection</param>
        /// <param name="targetFanLevel">Speed level</param>
        /// <param name="targetSmartFanConfig">Clusters given fan speed configuration file</param>
        /// <param name="pbModifyContent">Whether to modify the contents of the profile</param>
        /// <returns></returns>
        public abstract bool WriteProfile(ulong sourceGroupNumber, int targetFanControlIndex, SmartFanLevels targetFanLevel, FanSpeedDataCollection fanSpeedDatas, ref T targetSmartFanConfig, out bool pbModifyContent);

        public string FanControlTitle { get; protected set; }
        public FanControlGenerations SmartFanControlGeneration { get; protected set; }

        /// <summary>
        /// Looks up and caches the board's fan control title for this header, then reports whether
        /// one exists. An exception from the lookup reads as "not present".
        /// </summary>
        public bool IsExist(ulong sourceGroupNumber)
        {
            bool result = true;
            string temp = string.Empty;

            try
            {
                SmartFanProfilePreferences.GetFanControlTitle4Workload70At90DegreesCelsius( sourceGroupNumber , out temp );

                if ( ( string.IsNullOrEmpty( temp ) ) || ( string.IsNullOrWhiteSpace( temp ) ) )
                {
                    result = false;
                }
                else
                {
                    result = true;
                }
            } // try
            catch {
                result = false;
            }
            finally 
            {
                // The title is cached even when the lookup threw after it had already filled temp.
                if ( ( ! string.IsNullOrEmpty( temp ) ) && ( ! string.IsNullOrWhiteSpace( temp ) ) )
                {
                    FanControlTitle = temp;
                }
            } // try

            return result;
        }
        /// <summary>
        /// Determine whether the target fan control name has intersection
        /// </summary>
        /// <param name="sourceGroupNumber"></param>
        /// <param name="targetFanControlTitle"></param>
        /// <returns></returns>
        public bool IsFanControlTitle( ulong sourceGroupNumber , string targetFanControlTitle )
        {
            bool result = false;
            string fanControlTitle = string.Empty;

            if ( ( string.IsNullOrEmpty( targetFanControlTitle ) ) || ( string.IsNullOrWhiteSpace( targetFanControlTitle ) ) ) 
            {
                return result;
            }

            if ( ( string.IsNullOrEmpty( FanControlTitle ) ) || ( string.IsNullOrWhiteSpace( FanControlTitle ) ) )
            {
                SmartFanProfilePreferences.GetFanControlTitle4Workload70At90DegreesCelsius( sourceGroupNumber , out fanControlTitle );
                
                if ( ( string.IsNullOrEmpty( fanControlTitle ) ) || ( string.IsNullOrWhiteSpace( fanControlTitle ) ) )
                {
                    return result;
                }

                FanControlTitle = fanControlTitle;
            }
            else
            {
                fanControlTitle = FanControlTitle;
            }

            result = ( string.Compare( fanControlTitle , targetFanControlTitle , true , CultureInfo.InvariantCulture ) == 0 ) ? true : false;

            return result;
        }
    }

    /// <summary>
    /// Control the fan controller 3rd generationATX improved version of the motherboard VRM MOS fan head FanHeader(2 ) achieve
    /// </summary>
    public class ControlVrmMosFanHeader3rdGenerationManagement
        : ControlVrmMosFanHeaderBase< SmartFanDataPointConfig >
    {
        /// <summary>
        /// A lazily created single instance. Creation is not locked, so two threads that call it at
        /// the same time can each build their own instance.
        /// </summary>
        private static ControlVrmMosFanHeader3rdGenerationManagement m_instance = null;

        public ControlVrmMosFanHeader3rdGenerationManagement()
        {
            FanControlTitle = string.Empty;
            SmartFanControlGeneration = FanControlGenerations.Third;
        }

        public static ControlVrmMosFanHeader3rdGenerationManagement Instance
        {
            get
            {
                if ( m_instance == null )
                {
                    m_instance = new ControlVrmMosFanHeader3rdGenerationManagement();
                }

                return m_instance;
            }
        }

        /// <summary>
        /// In the method implementation of title fan control features rewrite Control MotherboardFan fan speed configuration file parameters
        /// </summary>
        /// <param name="sourceGroupNumber">Numbers collections</param>
        /// <param name="targetFanControlIndex">Aim to rewrite one of the fan speed configuration file collection index</param>
        /// <param name="targetFanLevel">Target speed setting</param>
        /// <param name="pbModifyContent">Ret value. whether the need to modify the contents of the profile</param>
        /// <returns></returns>
        public override bool ModifyProfile(ulong sourceGroupNumber, int targetFanControlIndex, SmartFanLevels targetFanLevel, ref SmartFanDataPointConfig targetSmartFanConfig, out bool pbModifyContent)
        {
            FanSpeedDataCollection fanSpeedDatas = null;

            fanSpeedDatas = new FanSpeedDataCollection();

            return ModifyProfile( sourceGroupNumber , targetFanControlIndex , targetFanLevel, fanSpeedDatas , ref targetSmartFanConfig , out pbModifyContent );
        }
        /// <summary>
        /// In the method implementation of rewriting fan control features motherboard fan speed control fan profile parameter
        /// </summary>
        /// <param name="sourceGroupNumber">Numbers collections</param>
        /// <param name="fanSpeedDatas">Fan speed custom configuration</param>
        /// <param name="targetFanControlIndex">Aim to rewrite one of the fan speed configuration file collection index</param>
        /// <param name="targetSmartFanConfig">Target fan speed</param>
        /// <param name="targetFanLevel">Speed level setting</param>
        /// <param name="pbModifyContent">return fan speed setting needs to modify the contents of the profile</param>
        /// <returns></returns>
        public override bool ModifyProfile( ulong sourceGroupNumber , int targetFanControlIndex , SmartFanLevels targetFanLevel , FanSpeedDataCollection fanSpeedDatas , ref SmartFanDataPointConfig targetSmartFanConfig , out bool pbModifyContent )
        {
            bool result = false;
            bool isVrmMos = false;
            SmartFanDataPointSet bestDataPointSet = null;
            string fanControlTitle = string.Empty;
            int VrmMosIndex = 0;

            pbModifyContent = false;

            if ( targetFanControlIndex < 0 )
            { // undefine
                return result;
            } // if ( targetFanControlIndex < 0 )
            if ( targetSmartFanConfig == null )
            { // undefine
                return result;
            } // if ( targetSmartFanConfig == null )

            // true here means "not this header's fan", not a success. Callers must check
            // pbModifyContent.
            result = true;
            fanControlTitle = targetSmartFanConfig.Title;
            if ( ! IsFanControlTitle( sourceGroupNumber , fanControlTitle ) )
            {
                return result;
            }

            try
            {
                result = false;

                // modify the configuration file from the source
                isVrmMos = ( fanControlTitle.IndexOf( "CPU" , StringComparison.InvariantCultureIgnoreCase ) == 0 );

                SmartFanCoordinateSystemProfileModulator modulator = new SmartFanCoordinateSystemProfileModulator();
                modulator.GetVrmMosProfile( targetFanLevel , isVrmMos , fanSpeedDatas , out bestDataPointSet );

                if ( bestDataPointSet == null )
                { // modulate fails
                    return result;
                } // if ( bestDataPointSet == null )
                // Mode is set to MultipleCurve even when the config has no such setting to
                // replace. In that case nothing is swapped and pbModifyContent stays false.
                targetSmartFanConfig.Mode = FanConfigMode.SmartFanMode;
                VrmMosIndex = targetSmartFanConfig.IndexOfModeSettings( FanConfigMode.SmartFanMode );
                if ( VrmMosIndex >= 0 )
                {
                    // Remove then Add moves the curve to the end of ModeSettings, so earlier
                    // settings shift down by one index.
                    targetSmartFanConfig.ModeSettings.RemoveAt( VrmMosIndex );
                    targetSmartFanConfig.ModeSettings.Add( bestDataPointSet );
                    pbModifyContent = true;
                }

                result = true;
            } // try
            catch ( Exception )
            {
                result = false;
            } // try

            return result;
        }
        /// <summary>
        /// In the method implementation of title fan control features rewrite Control Motherboard Fan Fan Configuration Files parameters
        /// </summary>
        /// <param name="sourceGroupNumber">Numbers collections</param>
        /// <param name="targetFanControlIndex">Aim to rewrite one of the fan speed configuration file collection index</param>
        /// <param name="targetFanLevel">Target speed setting</param>
        /// <param name="pbModifyContent">Ret value. Whether the need to modify the contents of the profile</param>
        /// <returns></returns>
        public override bool WriteProfile( ulong sourceGroupNumber , int targetFanControlIndex , SmartFanLevels targetFanLevel , ref SmartFanDataPointConfig targetSmartFanConfig , out bool pbModifyContent )
        {
            FanSpeedDataCollection fanSpeedDatas = null;

            fanSpeedDatas = new FanSpeedDataCollection();

            return WriteProfile( sourceGroupNumber , targetFanControlIndex , targetFanLevel , fanSpeedDatas , ref targetSmartFanConfig , out pbModifyContent );
        }
        /// <summary>
        /// Modifies the config and then saves it to the profile slot at targetFanControlIndex. The
        /// profile is written only when ModifyProfile both succeeded and changed the content.
        /// </summary>
        public override bool WriteProfile(ulong sourceGroupNumber, int targetFanControlIndex, SmartFanLevels targetFanLevel, FanSpeedDataCollection fanSpeedDatas, ref SmartFanDataPointConfig targetSmartFanConfig, out bool pbModifyContent)
        {
            bool result = false;
            int totalFanControlQ = 0;
            SmartFanDataPointConfigProfileManagement smartFanDataPointConfigProfileManagement = null;
            MotherboardGroupIdentificationBasicDescription description = null;
            string targetFanControlTitle = string.Empty;

            pbModifyContent = false;

            if ( targetFanControlIndex < 0 )
            { // undefine
                return result;
            } // if ( targetFanControlIndex < 0 )
            if ( targetSmartFanConfig == null )
            { // undefine
                return result;
            } // if ( targetSmartFanConfig == null )

            result = true;

            // get the fan control name
            targetFanControlTitle = targetSmartFanConfig.Title;
            // Same check that ModifyProfile repeats. It returns true without writing for a fan
            // outside this header.
            if ( ! IsFanControlTitle(sourceGroupNumber, targetFanControlTitle ) )
            {
                return result;
            }

            result = ModifyProfile( sourceGroupNumber , targetFanControlIndex , targetFanLevel , fanSpeedDatas , ref targetSmartFanConfig , out pbModifyContent );
            if ( ! result )
            {
                return result;
            } // if ( ! result )
            // pbModifyContent false with result true means nothing needs writing. The caller still
            // sees success.
            if ( ! pbModifyContent )
            { // Opportunity because the current fan of the profile is not written because
                return result;
            } // if
            try
            {
                result = false;
                MotherboardGroupBasicParser.ToDescription( sourceGroupNumber , out description );
                totalFanControlQ = description.FanControlCount;
                // A board description with no fan control count falls back to the count of the
                // multi-curve profile.
                if ( totalFanControlQ == 0 )
                {
                    totalFanControlQ = SmartFanMultiCurveConfigProfileManagement.GetCount();
                }
                smartFanDataPointConfigProfileManagement = new SmartFanDataPointConfigProfileManagement( totalFanControlQ );

                smartFanDataPointConfigProfileManagement.Write( targetFanControlIndex , targetSmartFanConfig );

                result = true;
            }
            catch ( Exception )
            {
                result = false;
            }
            finally
            {
                // Disposed in every case, including when Write throws.
                if ( smartFanDataPointConfigProfileManagement != null )
                {
                    smartFanDataPointConfigProfileManagement.Dispose();
                } // if ( smartFanDataPointConfigProfileManagement != null )
            } // try

            return result;
        }
    } // public class ControlVrmMosFanHeader3rdGenerationManagement
}
