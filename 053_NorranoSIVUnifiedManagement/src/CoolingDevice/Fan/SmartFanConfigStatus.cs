/*
 * Keeps one status record per fan control for three generations of smart-fan configuration. Each
 * record holds the title, mode, slope index, a software-monitor flag, the fan-start temperature
 * limits joined into a comma-separated string, and the previous and last update times. Each
 * generation's Initialize rebuilds the shared protected collection from its own config list, and
 * its Save overload refreshes one record from a single config. The base class supplies Reset, a
 * mode/slope Save, GetSlopeIndex and GetRecord, all of which work on that same collection.
 * Initialize must run first: until it creates the collection, every other call returns early,
 * returns 0 or hands back null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem;
using Norrano.SIV.Profile.CoolingDevice.Fan;
using Norrano.SIV.Profile.CoolingDevice.Fan.CoordinateSystemDepositary;
using Norrano.SIV.Profile.CoolingDevice.Fan.MultiCurveDepositary;


namespace Norrano.SIV.UnifiedManagement.CoolingDevice.Fan
{
    /// <summary>
    /// Observable list of status records that a generation manager fills in Initialize and updates
    /// in place through Save and Reset.
    /// </summary>
    public class SmartFanConfigStatusCollection : ObservableCollection<SmartFanConfigStatus>
    {
        public SmartFanConfigStatusCollection()
            : base()
        {
        }
    }

#region SmartFanConfigStatusBase
    /// <summary>
    /// Generic over the generation-specific config type T, while the stored records are always
    /// SmartFanConfigStatus.
    /// </summary>
    public abstract class SmartFanConfigStatusBase< T >
    {
        /// <summary>
        /// Implementations return without touching existing records when the list is empty, and
        /// otherwise clear the collection and rebuild it from the list.
        /// </summary>
        public abstract void Initialize( List< T > targetSmartFanConfigs );
        /// <summary>
        /// Implementations look up the record by position, copy mode and start-limit text from the
        /// config, and stamp the update times.
        /// </summary>
        public abstract void Save( int fanControlIndex , int targetSlopeIndex , T targetSmartFanMultiCurveConfig );

        public int FanControlCount { get; protected set; }
        
        /// <summary>
        /// Changes only records that are software-monitored and whose mode is not
        /// SpeedSpeciallyDefined; all other records keep their slope index and timestamps.
        /// </summary>
        public void Reset()
        {
            if ( m_smartFanConfigStatus == null )
            {
                return;
            }
            if ( m_smartFanConfigStatus.Count == 0 )
            {
                return;
            }
            foreach ( SmartFanConfigStatus item in m_smartFanConfigStatus )
            {
                if ( ( item.SwHardwareMonitor ) && ( item.Mode != FanConfigMode.SpeedSpeciallyDefined ) )
                {
                    item.SlopeIndex = -1; // Clear the record values
                    // The old LastUpdateTime is shifted into PreviousUpdateTime before it is
                    // overwritten, so each touched record keeps its last two change times.
                    item.PreviousUpdateTime = item.LastUpdateTime;
                    item.LastUpdateTime = DateTime.Now;
                }
            } // foreach ( SmartFanConfigStatus item in m_smartFanConfigStatus )
        }
        /// <summary>
        /// Fan control application mode modify list register status
        /// </summary>
        /// <param name="fanControlIndex"></param>
        /// <param name="targetFanMode"></param>
        /// <param name="targetSlopeIndex"></param>
        /// <param name="bIgnoreSlopeIndex"></param>
        public void Save(int fanControlIndex, FanConfigMode targetFanMode, int targetSlopeIndex, bool bIgnoreSlopeIndex)
        {
            SmartFanConfigStatus pCurrentSmartFanConfigStatus = null;

            if (m_smartFanConfigStatus == null)
            {
                return;
            } 
            if (m_smartFanConfigStatus.Count == 0 )
            {
                return;
            } 
            // An index past the end is ignored silently here, whereas the 1st-generation Save
            // throws in the same case.
            if ( fanControlIndex >= m_smartFanConfigStatus.Count )
            {
                return;
            }

            pCurrentSmartFanConfigStatus = m_smartFanConfigStatus[ fanControlIndex ];

            if ( pCurrentSmartFanConfigStatus == null )
            { 
                return;
            } 
            // Mode is always taken from the argument, so after this block the record matches
            // targetFanMode whether or not it changed.
            if ( pCurrentSmartFanConfigStatus.Mode != targetFanMode )
            {
                pCurrentSmartFanConfigStatus.Mode = targetFanMode;
            }
            // Callers pass bIgnoreSlopeIndex as true to change only the mode and keep the stored
            // slope index.
            if ( ! bIgnoreSlopeIndex )
            {
                if ( pCurrentSmartFanConfigStatus.SlopeIndex != targetSlopeIndex )
                {
                    pCurrentSmartFanConfigStatus.SlopeIndex = targetSlopeIndex;
                }
            }
            // Timestamps move on every call that gets past the guards, even if neither the mode
            // nor the slope index changed.
            pCurrentSmartFanConfigStatus.PreviousUpdateTime = pCurrentSmartFanConfigStatus.LastUpdateTime;
            pCurrentSmartFanConfigStatus.LastUpdateTime = DateTime.Now;
        }
        /// <summary>
        /// Retrieve the index of sampling parameters registers Slope
        /// </summary>
        /// <param name="fanControlIndex"></param>
        /// <returns></returns>
        public int GetSlopeIndex(int fanControlIndex )
        {
            // 0 is the fallback when no record exists, so a caller cannot tell a missing record
            // from one whose slope index really is 0.
            int fanSpeedIndex = 0;

            if ( m_smartFanConfigStatus == null )
            {
                return fanSpeedIndex;
            }
            if ( m_smartFanConfigStatus.Count == 0 )
            {
                return fanSpeedIndex;
            }
            if ( fanControlIndex >= m_smartFanConfigStatus.Count )
            {
                return fanSpeedIndex;
            }

            // After Reset this can be -1 for software-monitored records.
            fanSpeedIndex = m_smartFanConfigStatus[ fanControlIndex ].SlopeIndex;
            return fanSpeedIndex;
        }

        /// <summary>
        /// Hands back a clone rather than the stored record, so changes the caller makes to the
        /// result do not reach the collection. The result is null when the collection is missing or
        /// the index is past the end.
        /// </summary>
        public void GetRecord( int fanControlIndex , out SmartFanConfigStatus pCurrentSmartFanConfigStatus )
        {
            pCurrentSmartFanConfigStatus = null;
            if ( m_smartFanConfigStatus == null )
            {
                return;
            }
            if ( fanControlIndex >= m_smartFanConfigStatus.Count )
            {
                return;
            }

            pCurrentSmartFanConfigStatus = m_smartFanConfigStatus[ fanControlIndex ].Clone() as SmartFanConfigStatus;
        }

        /// <summary>
        /// Created lazily by the first Initialize and then reused, being cleared rather than
        /// replaced on later calls.
        /// </summary>
        protected SmartFanConfigStatusCollection m_smartFanConfigStatus;
    }
#endregion


#region SmartFanConfigStatus3rdGenerationManagement
    /// <summary>
    /// Smaet Fan 3rd generation of record maintenance sentence leaf
    /// </summary>
    public class SmartFanConfigStatus3rdGenerationManagement
        : SmartFanConfigStatusBase< SmartFanDataPointConfig >
    {
        public SmartFanConfigStatus3rdGenerationManagement()
            : base()
        {
        }

        /// <summary>
        /// Only configs that contain a SmartFanMode mode setting get a record, so record positions
        /// shift relative to the input list when some configs lack one. For example, inputs A, B, C
        /// where B lacks it give records A at 0 and C at 1.
        /// </summary>
        public override void Initialize(List< SmartFanDataPointConfig > targetSmartFanConfigs)
        {
            string fanStartTemperatureLimitValues = string.Empty;
            int modeSettingIndex = -1;

            // An empty input list leaves any earlier records in place instead of clearing them.
            if ( targetSmartFanConfigs.Count == 0 )
            {
                return;
            }

            if (m_smartFanConfigStatus == null)
            {
                m_smartFanConfigStatus = new SmartFanConfigStatusCollection();
            }

            // Clearing instead of recreating keeps the same ObservableCollection instance, so
            // observers of it get a reset and then one add per record.
            if (m_smartFanConfigStatus.Count > 0)
            {
                m_smartFanConfigStatus.Clear();
            }

            // enumerates the corresponding information
            foreach ( SmartFanDataPointConfig item in targetSmartFanConfigs ) 
            {
                fanStartTemperatureLimitValues = string.Empty;

                // Returns -1 when no SmartFanMode setting exists, and the loop then skips that
                // config.
                modeSettingIndex = item.IndexOfModeSettings( FanConfigMode.SmartFanMode );
                if ( modeSettingIndex != -1 )
                {
                    FanStartTemperatureLimitValuesToString( item.ModeSettings[ modeSettingIndex ].DataPoints , out fanStartTemperatureLimitValues );
                    // SwHardwareMonitor is false for every record built here, so Reset never
                    // changes records in this generation.
                    m_smartFanConfigStatus.Add( new SmartFanConfigStatus()
                                                    {
                                                        Title                           = item.Title
                                                        , Mode                           = item.Mode
                                                        , SwHardwareMonitor              = false
                                                        , FanStartTemperatureLimitValues = fanStartTemperatureLimitValues
                                                    } );
                } // if ( modeSettingIndex != -1 )
            } // foreach ( SmartFanDataPointConfig item in targetSmartFanConfigs )
        }
        /// <summary>
        /// Updates the record at fanControlIndex from a 3rd-generation config. The fan-start string
        /// is rebuilt from the SmartFanMode data points.
        /// </summary>
        public override void Save(int fanControlIndex, int targetSlopeIndex, SmartFanDataPointConfig targetSmartFanMultiCurveConfig)
        {
            SmartFanConfigStatus pCurrentSmartFanConfigStatus = null;
            bool allowMatchedTheConditions = true;
            string fanStartTemperatureLimitValues = string.Empty;
            int modeSettingIndex = 0;

            if ( m_smartFanConfigStatus == null )
            {
                return;
            } 
            if ( m_smartFanConfigStatus.Count == 0 )
            {
                return;
            } 
            if ( fanControlIndex >= m_smartFanConfigStatus.Count )
            {
                return;
            }
            
            pCurrentSmartFanConfigStatus = m_smartFanConfigStatus[ fanControlIndex ];

            if ( pCurrentSmartFanConfigStatus == null )
            {
                return;
            } 
            if ( pCurrentSmartFanConfigStatus.Mode != targetSmartFanMultiCurveConfig.Mode )
            {
                pCurrentSmartFanConfigStatus.Mode = targetSmartFanMultiCurveConfig.Mode;
            }
            // The flag is initialised to true, so this branch is skipped and targetSlopeIndex does
            // not reach the record in this generation.
            if ( ! allowMatchedTheConditions )
            {
                if ( pCurrentSmartFanConfigStatus.SlopeIndex != targetSlopeIndex )
                {
                    pCurrentSmartFanConfigStatus.SlopeIndex = targetSlopeIndex;
                }
            }

            // When the config has no SmartFanMode setting, the method returns here after the mode
            // update and the timestamps stay unchanged.
            modeSettingIndex = targetSmartFanMultiCurveConfig.IndexOfModeSettings( FanConfigMode.SmartFanMode );
            if ( modeSettingIndex == -1 )
            {
                return;
            } // if ( modeSettingIndex == -1 )
            FanStartTemperatureLimitValuesToString( targetSmartFanMultiCurveConfig.ModeSettings[ modeSettingIndex ].DataPoints , out fanStartTemperatureLimitValues );
            // A null stored value is replaced outright, because the case-insensitive compare below
            // would treat null and an empty string as different anyway.
            if (pCurrentSmartFanConfigStatus.FanStartTemperatureLimitValues == null)
            {
                pCurrentSmartFanConfigStatus.FanStartTemperatureLimitValues = fanStartTemperatureLimitValues;
            }
            else
            {
                // The compare ignores case with the invariant culture, and the field is written
                // only when the text differs.
                if (string.Compare(pCurrentSmartFanConfigStatus.FanStartTemperatureLimitValues, fanStartTemperatureLimitValues, true, CultureInfo.InvariantCulture) != 0)
                {
                    pCurrentSmartFanConfigStatus.FanStartTemperatureLimitValues = fanStartTemperatureLimitValues;
                }
            }

            // Reached only when a SmartFanMode setting was found, unlike the mode update above,
            // which happens either way.
            pCurrentSmartFanConfigStatus.PreviousUpdateTime = pCurrentSmartFanConfigStatus.LastUpdateTime;
            pCurrentSmartFanConfigStatus.LastUpdateTime = DateTime.Now;
        }

        /// <summary>
        /// Joins the X values of the inner data points, leaving out the first and last points. For
        /// example, points with X 0, 30, 50, 70, 100 give dataPointCount 4, the loop visits indexes
        /// 1 to 3, and the result is "30,50,70".
        /// </summary>
        private void FanStartTemperatureLimitValuesToString(List< SmartFanDataPoint > targetConfigs, out string pNewText)
        {
            string temp = string.Empty;
            int dataPointCount = 0;

            pNewText = string.Empty;
            // An empty list gives an empty string.
            if (targetConfigs.Count == 0)
            {
                return;
            } // if ( targetConfigs.Count == 0 )
            // exclude the first and last values
            dataPointCount = targetConfigs.Count - 1;
            // corresponding numerical processing
            if ( dataPointCount == 0 )
            {
                // A single point leaves nothing between the ends, and so does a list of two
                // points, which skips the loop, so both give an empty string.
                return;
            }
            // The first visited index starts the text without a leading comma, and each later one
            // appends ",value".
            for ( int index = 1 ; index < dataPointCount ; index++ )
            {
                if ( index == 1 )
                {
                    temp = targetConfigs[ index ].X.ToString();
                }
                else
                {
                    temp += string.Format( ",{0}", targetConfigs[ index ].X );
                }
            } // for ( int index = 1 ; index < dataPointCount ; index++ )
            // An empty or whitespace-only result leaves pNewText as the empty string set at the
            // top.
            if ( ( !string.IsNullOrEmpty( temp ) ) && ( !string.IsNullOrWhiteSpace( temp ) ) )
            {
                pNewText = temp;
            } // if ( ( ! string.IsNullOrEmpty( temp ) ) && ( ! string.IsNullOrWhiteSpace( temp ) ) )
        }
    } // public class SmartFanConfigStatus3rdGenerationManagement
#endregion


#region SmartFanConfigStatus1stGenerationManagement
    /// <summary>
    /// Smart Fan 1st generation of record maintenance sentence leaf
    /// </summary>
    public class SmartFanConfigStatus1stGenerationManagement
        : SmartFanConfigStatusBase< SmartFanConfig >
    {
        public SmartFanConfigStatus1stGenerationManagement()
            : base()
        {
        }

        /// <summary>
        /// Unlike the 3rd generation, every input config gets a record, so record positions match
        /// the input list. The software-monitor flag is copied from the config.
        /// </summary>
        public override void Initialize( List< SmartFanConfig > targetSmartFanConfigs )
        {
            string fanStartTemperatureLimitValues = string.Empty;
            SmartGuardianFanConfigCollection collection = null;
            
            if ( targetSmartFanConfigs.Count == 0 )
            {
                return;
            }

            if ( m_smartFanConfigStatus == null )
            {
                m_smartFanConfigStatus = new SmartFanConfigStatusCollection();
            }

            if ( m_smartFanConfigStatus.Count > 0 )
            {
                m_smartFanConfigStatus.Clear();
            }

            // enumerates the corresponding information
            foreach ( SmartFanConfig item in targetSmartFanConfigs )
            {
                fanStartTemperatureLimitValues = string.Empty;

                collection = item.SmartModeConfig;
                FanStartTemperatureLimitValuesToString( collection , out fanStartTemperatureLimitValues );

                // SwHardwareMonitor comes from the config here, so Reset can clear the slope index
                // of these records.
                m_smartFanConfigStatus.Add( new SmartFanConfigStatus()
                                                { 
                                                    Title                           = item.Title
                                                    , Mode                           = item.Mode
                                                    , SwHardwareMonitor              = item.SwHardwareMonitor
                                                    , FanStartTemperatureLimitValues = fanStartTemperatureLimitValues
                                                } );
            } // foreach ( SmartFanConfig item in targetSmartFanConfigs )
        }
        /// <summary>
        /// Updates the record at fanControlIndex from a 1st-generation config. The slope index is
        /// applied only when the config is in smart-fan mode with software monitoring on.
        /// </summary>
        public override void Save(int fanControlIndex, int targetSlopeIndex, SmartFanConfig fanControlConfig)
        {
            SmartFanConfigStatus pCurrentSmartFanConfigStatus = null;
            bool allowMatchedTheConditions = false;
            string fanStartTemperatureLimitValues = string.Empty;
            SmartGuardianFanConfigCollection collection = null;

            if ( m_smartFanConfigStatus == null )
            {
                return;
            } 
            if ( m_smartFanConfigStatus.Count == 0 )
            {
                return;
            } 
            // This generation throws ArgumentOutOfRangeException for an index past the end, while
            // a missing or empty collection still returns quietly.
            if ( fanControlIndex >= m_smartFanConfigStatus.Count)
            {
                throw new ArgumentOutOfRangeException();
            } 
            
            pCurrentSmartFanConfigStatus = m_smartFanConfigStatus[ fanControlIndex ];

            if ( pCurrentSmartFanConfigStatus == null )
            { 
                return;
            } 
            // The flag blocks the slope update unless Mode is SmartFanMode and SwHardwareMonitor
            // is true. For example, a config in SmartFanMode with SwHardwareMonitor false keeps
            // the stored slope index.
            if ( ( fanControlConfig.Mode != FanConfigMode.SmartFanMode ) || 
                 ( ! fanControlConfig.SwHardwareMonitor ) )
            {
                allowMatchedTheConditions = true;
            } 
            if ( pCurrentSmartFanConfigStatus.Mode != fanControlConfig.Mode )
            {
                pCurrentSmartFanConfigStatus.Mode = fanControlConfig.Mode;
            }
            // The check uses the incoming config, not the stored record, so the stored
            // software-monitor flag does not affect this decision.
            if ( ! allowMatchedTheConditions )
            {
                if ( pCurrentSmartFanConfigStatus.SlopeIndex != targetSlopeIndex )
                {
                    pCurrentSmartFanConfigStatus.SlopeIndex = targetSlopeIndex;
                }
            }
            // The fan-start string is rebuilt from the config's smart-mode collection on every
            // save and compared with the stored text below.
            collection = fanControlConfig.SmartModeConfig;
            FanStartTemperatureLimitValuesToString( collection , out fanStartTemperatureLimitValues );
            if (pCurrentSmartFanConfigStatus.FanStartTemperatureLimitValues == null)
            {
                pCurrentSmartFanConfigStatus.FanStartTemperatureLimitValues = fanStartTemperatureLimitValues;
            }
            else
            {
                if (string.Compare(pCurrentSmartFanConfigStatus.FanStartTemperatureLimitValues, fanStartTemperatureLimitValues, true, CultureInfo.InvariantCulture) != 0)
                {
                    pCurrentSmartFanConfigStatus.FanStartTemperatureLimitValues = fanStartTemperatureLimitValues;
                }
            }

            pCurrentSmartFanConfigStatus.PreviousUpdateTime = pCurrentSmartFanConfigStatus.LastUpdateTime;
            pCurrentSmartFanConfigStatus.LastUpdateTime = DateTime.Now;
        }

        /// <summary>
        /// Joins every TemperatureLimitValueOfFanStart in collection order with commas. For
        /// example, limits 40, 55 and 70 give "40,55,70", and an empty collection gives an empty
        /// string.
        /// </summary>
        private void FanStartTemperatureLimitValuesToString(SmartGuardianFanConfigCollection sourceConfigs, out string pNewText)
        {
            string temp = string.Empty;

            pNewText = string.Empty;
            if ( sourceConfigs.Count == 0 )
            {
                return;
            } // if ( sourceConfigs.Count == 0 )
            
            temp = string.Empty;
            // An empty temp marks the first item, which is written without a leading comma.
            foreach ( SmartGuardianFanConfig item in sourceConfigs )
            {
                if ( temp.Length == 0 )
                {
                    temp = item.TemperatureLimitValueOfFanStart.ToString();
                }
                else
                {
                    temp += string.Format( ",{0}" , item.TemperatureLimitValueOfFanStart );
                }
            } // foreach ( SmartGuardianFanConfig item in sourceConfigs )

            // Sets pNewText only when some text was built, so pNewText otherwise stays the empty
            // string.
            if ( temp.Length > 0 )
            {
                pNewText = temp;
            } // if ( temp.Length > 0 )
        }
    } // public class SmartFanConfigStatus1stGenerationManagement
#endregion


#region SmartFanConfigStatus2ndGenerationManagement
    /// <summary>
    /// Smart Fan 2nd generation of record maintenance sentence leaf
    /// </summary>
    public class SmartFanConfigStatus2ndGenerationManagement
        : SmartFanConfigStatusBase< SmartFanMultiCurveConfig >
    {
        public SmartFanConfigStatus2ndGenerationManagement()
            : base()
        {
        }

        /// <summary>
        /// Every config gets a record, as in the 1st generation. The software-monitor flag comes
        /// from SoftwareOperationMode.
        /// </summary>
        public override void Initialize(List< SmartFanMultiCurveConfig > targetSmartFanConfigs)
        {
            string fanStartTemperatureLimitValues = string.Empty;
            
            if ( targetSmartFanConfigs.Count == 0 )
            {
                return;
            }

            if ( m_smartFanConfigStatus == null )
            {
                m_smartFanConfigStatus = new SmartFanConfigStatusCollection();
            }

            if ( m_smartFanConfigStatus.Count > 0 )
            {
                m_smartFanConfigStatus.Clear();
            }

            // enumerates the corresponding information
            foreach ( SmartFanMultiCurveConfig item in targetSmartFanConfigs )
            {
                fanStartTemperatureLimitValues = string.Empty;

                FanStartTemperatureLimitValuesToString( item.SmartModeConfig , out fanStartTemperatureLimitValues );
                // SoftwareOperationMode is stored as SwHardwareMonitor, so Reset treats these
                // records the same way as the 1st-generation ones.
                m_smartFanConfigStatus.Add( new SmartFanConfigStatus()
                                                {
                                                    Title                           = item.Title
                                                    , Mode                           = item.Mode
                                                    , SwHardwareMonitor              = item.SoftwareOperationMode
                                                    , FanStartTemperatureLimitValues = fanStartTemperatureLimitValues
                                                } );
            } // foreach ( SmartFanMultiCurveConfig item in targetSmartFanConfigs )
        }
        /// <summary>
        /// Same flow as the 1st-generation Save, with SoftwareOperationMode in place of
        /// SwHardwareMonitor and a quiet return, not an exception, for an index past the end.
        /// </summary>
        public override void Save(int fanControlIndex, int targetSlopeIndex, SmartFanMultiCurveConfig targetSmartFanMultiCurveConfig)
        {
            SmartFanConfigStatus pCurrentSmartFanConfigStatus = null;
            bool allowMatchedTheConditions = false;
            string fanStartTemperatureLimitValues = string.Empty;

            if ( m_smartFanConfigStatus == null )
            {
                return;
            } 
            if ( m_smartFanConfigStatus.Count == 0 )
            {
                return;
            } 
            if ( fanControlIndex >= m_smartFanConfigStatus.Count )
            {
                return;
            }
            
            pCurrentSmartFanConfigStatus = m_smartFanConfigStatus[ fanControlIndex ];
            if ( pCurrentSmartFanConfigStatus == null )
            {
                return;
            } 
            // The slope index is written only for a smart-fan-mode config whose
            // SoftwareOperationMode is true.
            if ( ( targetSmartFanMultiCurveConfig.Mode != FanConfigMode.SmartFanMode ) || 
                 ( ! targetSmartFanMultiCurveConfig.SoftwareOperationMode ) )
            {
                allowMatchedTheConditions = true;
            } 
            if ( pCurrentSmartFanConfigStatus.Mode != targetSmartFanMultiCurveConfig.Mode )
            {
                pCurrentSmartFanConfigStatus.Mode = targetSmartFanMultiCurveConfig.Mode;
            }
            if ( ! allowMatchedTheConditions )
            {
                if ( pCurrentSmartFanConfigStatus.SlopeIndex != targetSlopeIndex )
                {
                    pCurrentSmartFanConfigStatus.SlopeIndex = targetSlopeIndex;
                }
            }
            
            // The start-limit text always begins with the base fan's limit, so it is not empty the
            // way the other generations' text can be.
            FanStartTemperatureLimitValuesToString( targetSmartFanMultiCurveConfig.SmartModeConfig , out fanStartTemperatureLimitValues );
            if (pCurrentSmartFanConfigStatus.FanStartTemperatureLimitValues == null)
            {
                pCurrentSmartFanConfigStatus.FanStartTemperatureLimitValues = fanStartTemperatureLimitValues;
            }
            else
            {
                if (string.Compare(pCurrentSmartFanConfigStatus.FanStartTemperatureLimitValues, fanStartTemperatureLimitValues, true, CultureInfo.InvariantCulture) != 0)
                {
                    pCurrentSmartFanConfigStatus.FanStartTemperatureLimitValues = fanStartTemperatureLimitValues;
                }
            }

            pCurrentSmartFanConfigStatus.PreviousUpdateTime = pCurrentSmartFanConfigStatus.LastUpdateTime;
            pCurrentSmartFanConfigStatus.LastUpdateTime = DateTime.Now;
        }

        /// <summary>
        /// Builds the text from the base FanConfig start limit followed by each extra vector's
        /// StartLimit. For example, a base limit of 40 with extra limits 60 and 75 gives
        /// "40,60,75".
        /// </summary>
        private void FanStartTemperatureLimitValuesToString(SmartFanControlConfig targetConfig , out string pNewText )
        {
            string temp = string.Empty;

            pNewText = string.Empty;
            
            // Because temp is seeded here, the length check in the loop takes the append branch
            // for every extra vector.
            temp = targetConfig.FanConfig.TemperatureLimitValueOfFanStart.ToString();
            foreach ( FanExtraVectorConfig item in targetConfig.ExtraVectorConfigs )
            {
                if ( temp.Length == 0 )
                {
                    temp = item.StartLimit.ToString();
                }
                else
                {
                    temp += string.Format( ",{0}" , item.StartLimit );
                }
            } // foreach ( FanExtraVectorConfig item in targetConfig.ExtraVectorConfigs )

            if ( temp.Length > 0 )
            {
                pNewText = temp;
            }
        }
    } // public class SmartFanConfigStatus2ndGenerationManagement
#endregion
}
