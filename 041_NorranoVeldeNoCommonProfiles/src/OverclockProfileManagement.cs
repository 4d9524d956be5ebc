/*
 * Stores numbered overclock profile slots either in the Windows registry or as XML files, chosen
 * by ProfileSaveType. Index-based ReadConfig and WriteConfig overloads check the slot, convert
 * between SaveTunningConfigData or TuningConfigData and the stored OverclockProfileData form, and
 * dispatch through ReadProfileData or WriteProfileData to a registry or file variant. The slot
 * variants get their target from RetrieveProfileFilePath and re-point the shared accessor
 * m_profileCreater before using it. Successful index-based writes record the current slot in
 * m_xmlProfileIndexMgr. Initial switches storage by replacing that accessor together with
 * ProfileSaveType.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Norrano.App.DataPath;
using Norrano.VeldeNo.Common;

namespace Norrano.VeldeNo.Common.Profiles
{
    /// <summary>
    /// Instances carry mutable state: the accessor in m_profileCreater has its FilePath or
    /// ProfileName overwritten by whichever slot method runs next, so overlapping calls on one
    /// instance would share and re-point that one accessor. Callers choose storage with Initial and
    /// may narrow MaxCount or redirect ProfileDirectory, which later path lookups read again on
    /// every call.
    /// </summary>
    public class OverclockProfileManagement
    {
        /// <summary>
        /// Slots run from VAL_IDX_START_PROFILE (1) to VAL_MAX_PROFILE (2) inclusive, giving two
        /// slots, and RetrieveProfileFilePath enforces exactly these bounds whatever StartIndex and
        /// MaxCount currently hold.
        /// </summary>
        private const int VAL_MAX_PROFILE = 2;
        /// <summary>
        /// Lies outside the slot range 1..2, which is why GetCurrentProfileIndex can use it as the
        /// answer for "no valid current profile".
        /// </summary>
        private const int VAL_IDX_UNKNOW_PROFILE = 0;
        private const int VAL_IDX_START_PROFILE = 1;
        private const string STR_DEFAULT_ROOT_FOLDER = "VeldeNo";
        private const string STR_PROFILE_FOLDER_NAME = "Profile";
        private const string STR_PROFILE_EXTENSION_NAME = "xml";
        /// <summary>
        /// File names are built from this prefix, the slot number and the extension, e.g. slot 2
        /// gives "ocProfile2.xml"; the registry variants use the same name without extension,
        /// "ocProfile2", as the profile name.
        /// </summary>
        private const string STR_PROFILE_PREFIX_NAME = "ocProfile";

        #region Data member.
        /// <summary>
        /// Shared storage accessor: an OverclockProfileDataRegistry in registry mode, an
        /// OverclockProfileDataFile in file mode. The slot methods cast it to the type that matches
        /// ProfileSaveType, so the two must stay paired; Initial replaces both together, and a
        /// mismatch would surface as InvalidCastException from those casts.
        /// </summary>
        private OverclockProfileDataAccessBase                      m_profileCreater;
        /// <summary>
        /// Holds the record of the current slot (set after index-based writes, read by the
        /// current-index lookups) and of the last export path (read by GetExportFilePath). It is
        /// created once here and Initial does not replace it, so the record survives a change of
        /// save type.
        /// </summary>
        private XmlProfileIndexRegistry                             m_xmlProfileIndexMgr;
        #endregion

        #region Constructor & Destructor
        /// <summary>
        /// Starts in registry mode with slots 1..2 and a profile folder named "Profile" under the
        /// application data path from AppDataLocation. The folder is not created here;
        /// RetrieveProfileFilePath creates it on first use.
        /// </summary>
        public OverclockProfileManagement()
        {
            MaxCount                                                            = VAL_MAX_PROFILE;
            StartIndex                                                          = VAL_IDX_START_PROFILE;

            AppDataLocation appDataMgr                                          = new AppDataLocation();
            string rootFolderPath                                               = string.Empty;
            
            // GetPath fills rootFolderPath; if it stayed empty, Path.Combine below would yield
            // just "Profile", a path relative to the process working directory.
            appDataMgr.GetPath(out rootFolderPath);

            string profileFolderPath                                            = Path.Combine(rootFolderPath, STR_PROFILE_FOLDER_NAME);

            ProfileFolderName                                                   = STR_PROFILE_FOLDER_NAME;
            ProfileDirectory                                                    = profileFolderPath;
            
            // Set together with the registry accessor below; because Initial compares against this
            // value, Initial(WindowsRegistry) on a fresh instance returns at once and keeps this
            // accessor.
            ProfileSaveType                                                     = ProfileSaveTypes.WindowsRegistry;

            m_profileCreater                                                    = new OverclockProfileDataRegistry();
            m_xmlProfileIndexMgr                                                = new XmlProfileIndexRegistry();
        }
        #endregion

        #region Public Property
        /// <summary>
        /// Selects which private variant every dispatch switch uses. With its protected setter,
        /// outside code changes it only through Initial, which keeps it paired with
        /// m_profileCreater.
        /// </summary>
        public ProfileSaveTypes ProfileSaveType
        {
            get;
            protected set;
        }
        /// <summary>
        /// First slot number (1). The loops run StartIndex..MaxCount inclusive, so the number of
        /// slots visited is MaxCount - StartIndex + 1, which is 2 with the defaults.
        /// </summary>
        public int StartIndex
        {
            get;
            protected set;
        }
        /// <summary>
        /// Last slot number, publicly settable. Lowering it to 1 limits loops and index checks to
        /// slot 1. Raising it to 3 lets slot 3 pass the public range checks, but
        /// RetrieveProfileFilePath then throws IndexOutOfRangeException: existence checks catch it
        /// and report false, Delete swallows it, writes propagate it. Setting it below StartIndex
        /// makes the loops run zero times, so IsExist() returns false and Delete() only resets the
        /// index record.
        /// </summary>
        public int MaxCount
        {
            get;
            set;
        }
        /// <summary>
        /// Path building in this class reads ProfileDirectory rather than this name.
        /// </summary>
        public string ProfileFolderName
        {
            get;
            protected set;
        }
        /// <summary>
        /// Root for profile files, read afresh by RetrieveProfileFilePath and
        /// RetrieveCurrentProfileIndex4FileBase. Changing it after profiles were written points
        /// later reads, deletes and existence checks at the new folder; files in the old folder
        /// stay where they were.
        /// </summary>
        public string ProfileDirectory
        {
            get;
            set;
        }
        #endregion

        #region Public Method
        /// <summary>
        /// Switches storage mode. For both known save types ProfileSaveType and m_profileCreater
        /// are replaced together, which keeps the casts in the private variants valid. Profiles
        /// already stored in the old mode are not copied or moved, so a slot that existed before
        /// may read as missing afterwards.
        /// </summary>
        public void Initial( ProfileSaveTypes saveType )
        {
            // Returning early keeps the existing accessor, so a repeated call with the current
            // type leaves its FilePath or ProfileName as the last operation set it.
            if (ProfileSaveType == saveType)
            {
                return;
            }

            ProfileSaveType                                                     = saveType;

            switch (saveType)
            {
                case ProfileSaveTypes.WindowsRegistry:                          
                    m_profileCreater                                            = new OverclockProfileDataRegistry();                   break;
                case ProfileSaveTypes.File:                                  
                    m_profileCreater                                            = new OverclockProfileDataFile();                       break;                
            }
        }
        /// <summary>
        /// True only when every slot from StartIndex to MaxCount exists and reads without error.
        /// With the defaults: slot 1 missing returns false at once without checking slot 2; slots 1
        /// and 2 both present returns true. If MaxCount is below StartIndex the loop body never
        /// runs and the initial false is returned.
        /// </summary>
        public bool IsExist()
        {
            bool bIsExist                                                       = false;

            for( int intProfileIndex = StartIndex; intProfileIndex <= MaxCount; intProfileIndex++ )
            {
                bIsExist                                                        = CheckProfileExist(intProfileIndex);

                if (bIsExist == false)
                {
                    break;
                }
            }

            return (bIsExist);
        }
        /// <summary>
        /// Checks one slot without the StartIndex/MaxCount range test. An index outside 1..2 does
        /// not throw here, because the per-mode checks catch the exception from
        /// RetrieveProfileFilePath and answer false.
        /// </summary>
        public bool IsExist( int profileIndex )
        {
            bool bIsExist                                                       = CheckProfileExist(profileIndex);

            return (bIsExist);
        }
        /// <summary>
        /// Clears every slot in range, then resets the current-index record. DeleteFile swallows
        /// per-slot failures, so the reset runs even when a slot could not be removed.
        /// </summary>
        public void Delete()
        {
            for( int intProfileIndex = StartIndex; intProfileIndex <= MaxCount; intProfileIndex++ )
            {
                DeleteFile(intProfileIndex);
            }

            // The reset follows the loop; Delete(int) does not reset, so after deleting a single
            // slot the record can still name it and GetCurrentProfileIndex then reports 0 once the
            // accessor's Exists check fails for that slot.
            m_xmlProfileIndexMgr.ResetProfileIndexForOverclock(true);
        }
        /// <summary>
        /// Removes one slot. Out-of-range indexes return quietly and storage errors are discarded
        /// inside DeleteFile, so callers get no signal when nothing was removed.
        /// </summary>
        public void Delete( int profileIndex )
        {
            DeleteFile(profileIndex);
        }
        /// <summary>
        /// Yields the recorded current slot, or 0 (VAL_IDX_UNKNOW_PROFILE) when there is no record,
        /// its stored path is empty, the save type is unknown, or the stored profile no longer
        /// passes the accessor's Exists check.
        /// </summary>
        public void GetCurrentProfileIndex( out int profileIndex )
        {
            RetrieveCurrentProfileIndex(out profileIndex);
        }
        /// <summary>
        /// Gives an empty string when the index manager is missing; otherwise the path the manager
        /// holds, which the six-list WriteConfig(profileIndex, newXmlFilePath, ...) export sets
        /// after writing the file.
        /// </summary>
        public void GetExportFilePath(out string pCurrentExportFilePath)
        {
            pCurrentExportFilePath                                              = string.Empty;

            if (m_xmlProfileIndexMgr == null)
            {
                return;
            }

            m_xmlProfileIndexMgr.GetExportProfileIndexForOverclock(out pCurrentExportFilePath);
        }
        /// <summary>
        /// Index-based read of raw OverclockProfileData through the current save mode, into the
        /// caller's lists without clearing them first. pbCompatibleProfile stays false when the
        /// slot's path or name is empty, the accessor is null, the profile does not exist, or the
        /// save type is unknown. An index outside 1..2 throws IndexOutOfRangeException from
        /// RetrieveProfileFilePath; the catch-rethrow passes the original exception and stack trace
        /// on.
        /// </summary>
        public void ReadConfig(int profileIndex, ref List<OverclockProfileData> pCoresDatas, ref List<OverclockProfileData> pFrequencyDatas, ref List<OverclockProfileData> pGraphicDatas, ref List<OverclockProfileData> pVoltageDatas, ref List<OverclockProfileData> pPowerLimitDatas, bool bIgnoreCompatibleCheck, out bool pbCompatibleProfile)
        {
            try
            {
                ReadProfileData(profileIndex, ref pCoresDatas, ref pFrequencyDatas, ref pGraphicDatas, ref pVoltageDatas, ref pPowerLimitDatas, bIgnoreCompatibleCheck, out pbCompatibleProfile);
            }
            catch { throw; }
        }
        /// <summary>
        /// Same as the previous overload, also reading uncore settings into pUncoreDatas through
        /// the uncore-aware dispatch.
        /// </summary>
        public void ReadConfig(int profileIndex, ref List<OverclockProfileData> pCoresDatas, ref List<OverclockProfileData> pFrequencyDatas, ref List<OverclockProfileData> pGraphicDatas, ref List<OverclockProfileData> pVoltageDatas, ref List<OverclockProfileData> pPowerLimitDatas, ref List<OverclockProfileData> pUncoreDatas, bool bIgnoreCompatibleCheck, out bool pbCompatibleProfile)
        {
            try
            {
                ReadProfileData(profileIndex, ref pCoresDatas, ref pFrequencyDatas, ref pGraphicDatas, ref pVoltageDatas, ref pPowerLimitDatas, ref pUncoreDatas, bIgnoreCompatibleCheck, out pbCompatibleProfile);
            }
            catch { throw; }
        }
        /// <summary>
        /// Reads an arbitrary XML profile file regardless of ProfileSaveType: it uses its own
        /// OverclockProfileDataFile, so m_profileCreater's FilePath is not disturbed. The output
        /// lists must be non-null, since their Count is read before any argument check.
        /// </summary>
        public void ReadConfig( string xmlFilePath, ref List<OverclockProfileData> pCoresDatas, ref List<OverclockProfileData> pFrequencyDatas, ref List<OverclockProfileData> pGraphicDatas, ref List<OverclockProfileData> pVoltageDatas, ref List<OverclockProfileData> pPowerLimitDatas, bool bIgnoreCompatibleCheck, out bool pbCompatibleProfile )
        {
            pbCompatibleProfile                                                 = false;

            #region Clear parameters
            // Clearing first means every early return below leaves the caller with empty lists and
            // pbCompatibleProfile false, never with data from an earlier read.
            if( pCoresDatas.Count > 0 )                                         { pCoresDatas.Clear(); }
            if( pFrequencyDatas.Count > 0 )                                     { pFrequencyDatas.Clear(); }
            if( pGraphicDatas.Count > 0 )                                       { pGraphicDatas.Clear(); }
            if( pVoltageDatas.Count > 0 )                                       { pVoltageDatas.Clear(); }
            if( pPowerLimitDatas.Count > 0 )                                    { pPowerLimitDatas.Clear(); }
            #endregion

            #region Argument checking
            if ( string.IsNullOrEmpty(xmlFilePath) == true )                    { return; }
            // File.Exists also answers false for malformed paths and paths the process may not
            // inspect, so those cases end quietly here instead of throwing.
            if ( File.Exists(xmlFilePath) != true )                             { return; }
            #endregion

            OverclockProfileDataFile                                            xmlProfileFile;
            xmlProfileFile                                                      = new OverclockProfileDataFile();
            xmlProfileFile.FilePath                                             = xmlFilePath;

            // A second gate through the accessor's own Exists check; when it reports false the
            // method returns with the lists empty.
            if ( xmlProfileFile.Exists != true )                                { return; }

            try
            {
                xmlProfileFile.Read(ref pCoresDatas, ref pFrequencyDatas, ref pGraphicDatas, ref pVoltageDatas, ref pPowerLimitDatas, bIgnoreCompatibleCheck, out pbCompatibleProfile);
            }   
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Uncore-aware version of the file read above; pUncoreDatas is cleared with the other five
        /// lists, so it too must be non-null.
        /// </summary>
        public void ReadConfig(string xmlFilePath, ref List<OverclockProfileData> pCoresDatas, ref List<OverclockProfileData> pFrequencyDatas, ref List<OverclockProfileData> pGraphicDatas, ref List<OverclockProfileData> pVoltageDatas, ref List<OverclockProfileData> pPowerLimitDatas, ref List<OverclockProfileData> pUncoreDatas, bool bIgnoreCompatibleCheck, out bool pbCompatibleProfile)
        {
            pbCompatibleProfile                                                 = false;

            #region Clear parameters
            if( pCoresDatas.Count > 0 )                                         { pCoresDatas.Clear(); }
            if( pFrequencyDatas.Count > 0 )                                     { pFrequencyDatas.Clear(); }
            if( pGraphicDatas.Count > 0 )                                       { pGraphicDatas.Clear(); }
            if( pVoltageDatas.Count > 0 )                                       { pVoltageDatas.Clear(); }
            if( pPowerLimitDatas.Count > 0 )                                    { pPowerLimitDatas.Clear(); }
            if (pUncoreDatas.Count > 0)                                         { pUncoreDatas.Clear(); }
            #endregion

            #region Argument checking
            if ( string.IsNullOrEmpty(xmlFilePath) == true )                    { return; }
            if ( File.Exists(xmlFilePath) != true )                             { return; }
            #endregion

            OverclockProfileDataFile                                            xmlProfileFile;
            xmlProfileFile                                                      = new OverclockProfileDataFile();
            xmlProfileFile.FilePath                                             = xmlFilePath;

            if ( xmlProfileFile.Exists != true )                                { return; }

            try
            {
                xmlProfileFile.Read(ref pCoresDatas, ref pFrequencyDatas, ref pGraphicDatas, ref pVoltageDatas, ref pPowerLimitDatas, ref pUncoreDatas, bIgnoreCompatibleCheck, out pbCompatibleProfile);
            }   
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Index-based read converted to TuningConfigData, with bUpdateCurrentValue passed to every
        /// ToConfigData call. In file mode conversion is skipped for an incompatible profile unless
        /// bIgnoreCompatibleCheck is set; in registry mode conversion runs whatever Read reports,
        /// and pbCompatibleProfile tells the caller the verdict.
        /// </summary>
        public void ReadConfig(int profileIndex, ref List<TuningConfigData> pCoresDatas, ref List<TuningConfigData> pFrequencyDatas, ref List<TuningConfigData> pGraphicDatas, ref List<TuningConfigData> pVoltageDatas, ref List<TuningConfigData> pPowerLimitDatas, bool bUpdateCurrentValue, bool bIgnoreCompatibleCheck, out bool pbCompatibleProfile)
        {
            try
            {
                ReadProfileData(profileIndex, ref pCoresDatas, ref pFrequencyDatas, ref pGraphicDatas, ref pVoltageDatas, ref pPowerLimitDatas, bUpdateCurrentValue, bIgnoreCompatibleCheck, out pbCompatibleProfile);
            }
            catch { throw; }
        }
        /// <summary>
        /// Adds bUpdateIsEditable, which both storage variants pass to the voltage conversion
        /// alone.
        /// </summary>
        public void ReadConfig(int profileIndex, ref List<TuningConfigData> pCoresDatas, ref List<TuningConfigData> pFrequencyDatas, ref List<TuningConfigData> pGraphicDatas, ref List<TuningConfigData> pVoltageDatas, ref List<TuningConfigData> pPowerLimitDatas, bool bUpdateCurrentValue, bool bIgnoreCompatibleCheck, bool bUpdateIsEditable, out bool pbCompatibleProfile)
        {
            try
            {
                ReadProfileData(profileIndex, ref pCoresDatas, ref pFrequencyDatas, ref pGraphicDatas, ref pVoltageDatas, ref pPowerLimitDatas, bUpdateCurrentValue, bIgnoreCompatibleCheck, bUpdateIsEditable, out pbCompatibleProfile);
            }
            catch { throw; }
        }
        /// <summary>
        /// Uncore-aware TuningConfigData read; same compatibility behaviour per mode as the
        /// five-list form, plus pUncoreDatas.
        /// </summary>
        public void ReadConfig(int profileIndex, ref List<TuningConfigData> pCoresDatas, ref List<TuningConfigData> pFrequencyDatas, ref List<TuningConfigData> pGraphicDatas, ref List<TuningConfigData> pVoltageDatas, ref List<TuningConfigData> pPowerLimitDatas, ref List<TuningConfigData> pUncoreDatas, bool bUpdateCurrentValue, bool bIgnoreCompatibleCheck, out bool pbCompatibleProfile)
        {
            try
            {
                ReadProfileData(profileIndex, ref pCoresDatas, ref pFrequencyDatas, ref pGraphicDatas, ref pVoltageDatas, ref pPowerLimitDatas, ref pUncoreDatas, bUpdateCurrentValue, bIgnoreCompatibleCheck, out pbCompatibleProfile);
            }
            catch { throw; }
        }
        /// <summary>
        /// For callers without power-limit lists: a local list receives the power-limit category
        /// and is dropped on return, so that data is read but never reaches the caller.
        /// </summary>
        public void ReadConfig(int profileIndex, ref List<TuningConfigData> pCoresDatas, ref List<TuningConfigData> pFrequencyDatas, ref List<TuningConfigData> pGraphicDatas, ref List<TuningConfigData> pVoltageDatas, bool bUpdateCurrentValue, bool bIgnoreCompatibleCheck, out bool pbCompatibleProfile)
        {
            try
            {
                List<TuningConfigData> pPowerLimitDatas = new List<TuningConfigData>();
                ReadProfileData(profileIndex, ref pCoresDatas, ref pFrequencyDatas, ref pGraphicDatas, ref pVoltageDatas, ref pPowerLimitDatas, bUpdateCurrentValue, bIgnoreCompatibleCheck, out pbCompatibleProfile);
            }
            catch { throw; }
        }
        /// <summary>
        /// File-path read into TuningConfigData. Unlike the OverclockProfileData path overloads,
        /// the caller's lists are not cleared: on an early return or a rejected profile they keep
        /// whatever they held before the call.
        /// </summary>
        public void ReadConfig( string xmlFilePath, ref List<TuningConfigData> pCoresDatas, ref List<TuningConfigData> pFrequencyDatas, ref List<TuningConfigData> pGraphicDatas, ref List<TuningConfigData> pVoltageDatas, ref List<TuningConfigData> pPowerLimitDatas, bool bUpdateCurrentValue, bool bIgnoreCompatibleCheck, out bool pbCompatibleProfile )
        {
            pbCompatibleProfile                                                 = false;

            #region Argument checking
            if ( string.IsNullOrEmpty(xmlFilePath) == true )                    { return; }
            if ( File.Exists(xmlFilePath) != true )                             { return; }
            if ( m_profileCreater == null )                                     { return; }
            #endregion

            OverclockProfileDataFile                                            xmlProfileFile;
            xmlProfileFile                                                      = new OverclockProfileDataFile();
            xmlProfileFile.FilePath                                             = xmlFilePath;

            if ( xmlProfileFile.Exists != true )                                { return; }
            
            try
            {
                List<OverclockProfileData>                                      coresDatas;
                List<OverclockProfileData>                                      frequencyDatas;
                List<OverclockProfileData>                                      graphicDatas;
                List<OverclockProfileData>                                      voltageDatas;
                List<OverclockProfileData>                                      powerLimitDatas;

                coresDatas                                                      = new List<OverclockProfileData>();
                frequencyDatas                                                  = new List<OverclockProfileData>();
                graphicDatas                                                    = new List<OverclockProfileData>();
                voltageDatas                                                    = new List<OverclockProfileData>();
                powerLimitDatas                                                 = new List<OverclockProfileData>();

                // Raw data goes into local lists first, so a rejected profile never reaches the
                // caller's lists.
                xmlProfileFile.Read(ref coresDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas, ref powerLimitDatas, 
                                    bIgnoreCompatibleCheck, out pbCompatibleProfile);

                // Conversion runs when the caller ignores compatibility or the profile is
                // compatible. E.g. bIgnoreCompatibleCheck=false with pbCompatibleProfile=false
                // returns here; bIgnoreCompatibleCheck=true converts whatever Read produced, while
                // pbCompatibleProfile still carries Read's verdict.
                if ( (bIgnoreCompatibleCheck != true) && (pbCompatibleProfile != true) )
                {
                    return;
                }

                // One converter serves all categories; each raw list converts into its matching
                // output list, passing bUpdateCurrentValue along.
                TuningConfigDataConverter                                       converter;
                converter                                                       = new TuningConfigDataConverter();
                converter.ToConfigData(ref coresDatas, ref pCoresDatas, bUpdateCurrentValue);
                converter.ToConfigData(ref frequencyDatas, ref pFrequencyDatas, bUpdateCurrentValue);
                converter.ToConfigData(ref graphicDatas, ref pGraphicDatas, bUpdateCurrentValue);
                converter.ToConfigData(ref voltageDatas, ref pVoltageDatas, bUpdateCurrentValue);
                converter.ToConfigData(ref powerLimitDatas, ref pPowerLimitDatas, bUpdateCurrentValue);
            }   
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Uncore-aware form of the path read above, with the same compatibility gate and the same
        /// absence of clearing on the caller's lists.
        /// </summary>
        public void ReadConfig(string xmlFilePath, ref List<TuningConfigData> pCoresDatas, ref List<TuningConfigData> pFrequencyDatas, ref List<TuningConfigData> pGraphicDatas, ref List<TuningConfigData> pVoltageDatas, ref List<TuningConfigData> pPowerLimitDatas, ref List<TuningConfigData> pUncoreDatas, bool bUpdateCurrentValue, bool bIgnoreCompatibleCheck, out bool pbCompatibleProfile)
        {
            pbCompatibleProfile = false;

            #region Argument checking
            if (string.IsNullOrEmpty(xmlFilePath) == true) { return; }
            if (File.Exists(xmlFilePath) != true) { return; }
            if (m_profileCreater == null) { return; }
            #endregion

            OverclockProfileDataFile xmlProfileFile;
            xmlProfileFile = new OverclockProfileDataFile();
            xmlProfileFile.FilePath = xmlFilePath;

            if (xmlProfileFile.Exists != true) { return; }

            try
            {
                List<OverclockProfileData> coresDatas;
                List<OverclockProfileData> frequencyDatas;
                List<OverclockProfileData> graphicDatas;
                List<OverclockProfileData> voltageDatas;
                List<OverclockProfileData> powerLimitDatas;
                List<OverclockProfileData> uncoreDatas;

                coresDatas = new List<OverclockProfileData>();
                frequencyDatas = new List<OverclockProfileData>();
                graphicDatas = new List<OverclockProfileData>();
                voltageDatas = new List<OverclockProfileData>();
                powerLimitDatas = new List<OverclockProfileData>();
                uncoreDatas = new List<OverclockProfileData>();

                xmlProfileFile.Read(ref coresDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas, ref powerLimitDatas, ref uncoreDatas,
                                    bIgnoreCompatibleCheck, out pbCompatibleProfile);

                if ((bIgnoreCompatibleCheck != true) && (pbCompatibleProfile != true))
                {
                    return;
                }

                TuningConfigDataConverter converter;
                converter = new TuningConfigDataConverter();
                converter.ToConfigData(ref coresDatas, ref pCoresDatas, bUpdateCurrentValue);
                converter.ToConfigData(ref frequencyDatas, ref pFrequencyDatas, bUpdateCurrentValue);
                converter.ToConfigData(ref graphicDatas, ref pGraphicDatas, bUpdateCurrentValue);
                converter.ToConfigData(ref voltageDatas, ref pVoltageDatas, bUpdateCurrentValue);
                converter.ToConfigData(ref powerLimitDatas, ref pPowerLimitDatas, bUpdateCurrentValue);
                converter.ToConfigData(ref uncoreDatas, ref pUncoreDatas, bUpdateCurrentValue);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Read Energy profile from registry
        /// </summary>
        /// <param name="frequencyDatas"></param>
        /// <param name="phaseDatas"></param>
        /// <param name="voltageDatas"></param>
        public void ReadPowerConfig(ref List<SaveTunningConfigData> frequencyDatas, ref List<SaveTunningConfigData> phaseDatas, ref List<SaveTunningConfigData> voltageDatas)
        {
            try
            {
                // Energy settings use the fixed registry profile name "Powerfile" in either save
                // mode; they are read as OverclockProfileData into local lists and then converted
                // into the caller's lists with ToSaveTunningConfigData.
                List<OverclockProfileData> pFrequencyDatas = new List<OverclockProfileData>();
                List<OverclockProfileData> pPhaseDatas = new List<OverclockProfileData>();
                List<OverclockProfileData> pVoltageDatas = new List<OverclockProfileData>();
                ReadPowreProfileData4WinRegistry(ref pFrequencyDatas, ref pPhaseDatas, ref pVoltageDatas);

                TuningConfigDataConverter converter = new TuningConfigDataConverter();
                converter.ToSaveTunningConfigData(ref pFrequencyDatas, ref frequencyDatas, true);
                converter.ToSaveTunningConfigData(ref pPhaseDatas, ref phaseDatas, true);
                converter.ToSaveTunningConfigData(ref pVoltageDatas, ref voltageDatas, true);
            }
            catch { throw; }
        }
        /// <summary>
        /// Raw write without a power-limit list: a new empty list is passed as the power-limit
        /// category, after the range check.
        /// </summary>
        public void WriteConfig( int profileIndex, ref List<OverclockProfileData> coresDatas, ref List<OverclockProfileData> frequencyDatas, ref List<OverclockProfileData> graphicDatas, ref List<OverclockProfileData> voltageDatas )
        {
            #region Argument checking
            // Out-of-range indexes throw IndexOutOfRangeException here, before any storage is
            // touched; with the defaults the valid values are 1 and 2.
            if ( profileIndex < StartIndex )
            { throw new System.IndexOutOfRangeException(); }

            if ( profileIndex > MaxCount )
            { throw new System.IndexOutOfRangeException(); }
            #endregion

            try
            {
                List<OverclockProfileData> pPowerLimitDatas                     = new List<OverclockProfileData>();

                WriteProfileData(profileIndex, ref coresDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas, ref pPowerLimitDatas);
                // Recorded only after WriteProfileData returns; if the write throws, the record
                // keeps its earlier slot.
                m_xmlProfileIndexMgr.SetProfileIndexForOverclock(profileIndex);
            }
            catch { throw; }
        }
        /// <summary>
        /// SaveTunningConfigData write without power limits: an empty list takes that category,
        /// WriteProfileData converts all lists with ToProfileData, and the slot is then recorded as
        /// current.
        /// </summary>
        public void WriteConfig(int profileIndex, ref List<SaveTunningConfigData> coresDatas, ref List<SaveTunningConfigData> frequencyDatas, ref List<SaveTunningConfigData> graphicDatas, ref List<SaveTunningConfigData> voltageDatas)
        {
            #region Argument checking
            if ( profileIndex < StartIndex )
            { throw new System.IndexOutOfRangeException(); }

            if ( profileIndex > MaxCount )
            { throw new System.IndexOutOfRangeException(); }
            #endregion

            try
            {
                List<SaveTunningConfigData> pPowerLimitDatas                     = new List<SaveTunningConfigData>();

                WriteProfileData(profileIndex, ref coresDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas, ref pPowerLimitDatas);
                m_xmlProfileIndexMgr.SetProfileIndexForOverclock(profileIndex);
            }
            catch { throw; }
        }
        /// <summary>
        /// Five-category raw write: range check, write through the current save mode, then record
        /// the slot as current.
        /// </summary>
        public void WriteConfig( int profileIndex, ref List<OverclockProfileData> coresDatas, ref List<OverclockProfileData> frequencyDatas, ref List<OverclockProfileData> graphicDatas, ref List<OverclockProfileData> voltageDatas, ref List<OverclockProfileData> powerLimitDatas )
        {
            #region Argument checking
            if ( profileIndex < StartIndex )
            { throw new System.IndexOutOfRangeException(); }

            if ( profileIndex > MaxCount )
            { throw new System.IndexOutOfRangeException(); }
            #endregion

            try
            {
                WriteProfileData(profileIndex, ref coresDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas, ref powerLimitDatas);
                m_xmlProfileIndexMgr.SetProfileIndexForOverclock(profileIndex);
            }
            catch { throw; }
        }
        /// <summary>
        /// Uncore-aware raw write following the same order: range check, write, record.
        /// </summary>
        public void WriteConfig(int profileIndex, ref List<OverclockProfileData> coresDatas, ref List<OverclockProfileData> frequencyDatas, ref List<OverclockProfileData> graphicDatas, ref List<OverclockProfileData> voltageDatas, ref List<OverclockProfileData> powerLimitDatas, ref List<OverclockProfileData> uncoreDatas)
        {
            #region Argument checking
            if (profileIndex < StartIndex)
            { throw new System.IndexOutOfRangeException(); }

            if (profileIndex > MaxCount)
            { throw new System.IndexOutOfRangeException(); }
            #endregion

            try
            {
                WriteProfileData(profileIndex, ref coresDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas, ref powerLimitDatas, ref uncoreDatas);
                m_xmlProfileIndexMgr.SetProfileIndexForOverclock(profileIndex);
            }
            catch { throw; }
        }
        /// <summary>
        /// SaveTunningConfigData write: the matching WriteProfileData overload converts each list
        /// with ToProfileData before dispatching by save type; the slot is recorded after a
        /// successful write.
        /// </summary>
        public void WriteConfig( int profileIndex, ref List<SaveTunningConfigData> coresDatas, ref List<SaveTunningConfigData> frequencyDatas, ref List<SaveTunningConfigData> graphicDatas, ref List<SaveTunningConfigData> voltageDatas, ref List<SaveTunningConfigData> powerLimitDatas )
        {
            #region Argument checking
            if ( profileIndex < StartIndex )
            { throw new System.IndexOutOfRangeException(); }

            if ( profileIndex > MaxCount )
            { throw new System.IndexOutOfRangeException(); }
            #endregion

            try
            {
                WriteProfileData(profileIndex, ref coresDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas, ref powerLimitDatas);
                m_xmlProfileIndexMgr.SetProfileIndexForOverclock(profileIndex);
            }
            catch { throw; }
        }
        /// <summary>
        /// Uncore-aware SaveTunningConfigData write; conversion of all six lists happens inside
        /// WriteProfileData, and recording follows the write.
        /// </summary>
        public void WriteConfig(int profileIndex, ref List<SaveTunningConfigData> coresDatas, ref List<SaveTunningConfigData> frequencyDatas, ref List<SaveTunningConfigData> graphicDatas, ref List<SaveTunningConfigData> voltageDatas, ref List<SaveTunningConfigData> powerLimitDatas, ref List<SaveTunningConfigData> uncoreDatas)
        {
            #region Argument checking
            if (profileIndex < StartIndex)
            { throw new System.IndexOutOfRangeException(); }

            if (profileIndex > MaxCount)
            { throw new System.IndexOutOfRangeException(); }
            #endregion

            try
            {
                WriteProfileData(profileIndex, ref coresDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas, ref powerLimitDatas, ref uncoreDatas);
                m_xmlProfileIndexMgr.SetProfileIndexForOverclock(profileIndex);
            }
            catch { throw; }
        }
        /// <summary>
        /// Export to newXmlFilePath: validates, converts the five SaveTunningConfigData lists, then
        /// delegates to the OverclockProfileData export overload. A null or empty path throws
        /// ArgumentException before any conversion.
        /// </summary>
        public void WriteConfig(int profileIndex, string newXmlFilePath, ref List<SaveTunningConfigData> coresDatas, ref List<SaveTunningConfigData> frequencyDatas, ref List<SaveTunningConfigData> graphicDatas, ref List<SaveTunningConfigData> voltageDatas, ref List<SaveTunningConfigData> powerLimitDatas)
        {
            #region Argument checking
            if ( profileIndex < StartIndex )
            { throw new System.IndexOutOfRangeException(); }

            if ( profileIndex > MaxCount )
            { throw new System.IndexOutOfRangeException(); }

            if ( string.IsNullOrEmpty(newXmlFilePath) == true )
            { throw new System.ArgumentException(); }
            #endregion

            try
            {
                TuningConfigDataConverter                                       converter ;
                List<OverclockProfileData>                                      coresDatas_Converted;
                List<OverclockProfileData>                                      frequencyDatas_Converted;
                List<OverclockProfileData>                                      graphicDatas_Converted;
                List<OverclockProfileData>                                      voltageDatas_Converted;
                List<OverclockProfileData>                                      powerLimitDatas_Converted;
                
                converter                                                       = new TuningConfigDataConverter();
                coresDatas_Converted                                            = new List<OverclockProfileData>();
                frequencyDatas_Converted                                        = new List<OverclockProfileData>();
                graphicDatas_Converted                                          = new List<OverclockProfileData>();
                voltageDatas_Converted                                          = new List<OverclockProfileData>();
                powerLimitDatas_Converted                                       = new List<OverclockProfileData>();

                // Each category converts into its own freshly created OverclockProfileData list.
                converter.ToProfileData(ref coresDatas, ref coresDatas_Converted);
                converter.ToProfileData(ref frequencyDatas, ref frequencyDatas_Converted);
                converter.ToProfileData(ref graphicDatas, ref graphicDatas_Converted);;
                converter.ToProfileData(ref voltageDatas, ref voltageDatas_Converted);
                converter.ToProfileData(ref powerLimitDatas, ref powerLimitDatas_Converted);

                // The delegate repeats the same argument checks; this five-list export target
                // leaves the export-path record unchanged.
                WriteConfig( profileIndex, newXmlFilePath, ref coresDatas_Converted, ref frequencyDatas_Converted, ref graphicDatas_Converted, ref voltageDatas_Converted, ref powerLimitDatas_Converted);
            }
            catch { throw; }
        }
        /// <summary>
        /// Uncore-aware export: converts six lists, then delegates to the six-list
        /// OverclockProfileData export, which also records the export path.
        /// </summary>
        public void WriteConfig(int profileIndex, string newXmlFilePath, ref List<SaveTunningConfigData> coresDatas, ref List<SaveTunningConfigData> frequencyDatas, ref List<SaveTunningConfigData> graphicDatas, ref List<SaveTunningConfigData> voltageDatas, ref List<SaveTunningConfigData> powerLimitDatas, ref List<SaveTunningConfigData> uncoreDatas)
        {
            #region Argument checking
            if (profileIndex < StartIndex)
            { throw new System.IndexOutOfRangeException(); }

            if (profileIndex > MaxCount)
            { throw new System.IndexOutOfRangeException(); }

            if (string.IsNullOrEmpty(newXmlFilePath) == true)
            { throw new System.ArgumentException(); }
            #endregion

            try
            {
                TuningConfigDataConverter                                       converter;
                List<OverclockProfileData>                                      coresDatas_Converted;
                List<OverclockProfileData>                                      frequencyDatas_Converted;
                List<OverclockProfileData>                                      graphicDatas_Converted;
                List<OverclockProfileData>                                      voltageDatas_Converted;
                List<OverclockProfileData>                                      powerLimitDatas_Converted;
                List<OverclockProfileData>                                      uncoreDatas_Converted;
                
                converter                                                       = new TuningConfigDataConverter();
                coresDatas_Converted                                            = new List<OverclockProfileData>();
                frequencyDatas_Converted                                        = new List<OverclockProfileData>();
                graphicDatas_Converted                                          = new List<OverclockProfileData>();
                voltageDatas_Converted                                          = new List<OverclockProfileData>();
                powerLimitDatas_Converted                                       = new List<OverclockProfileData>();
                uncoreDatas_Converted                                           = new List<OverclockProfileData>();

                converter.ToProfileData(ref coresDatas, ref coresDatas_Converted);
                converter.ToProfileData(ref frequencyDatas, ref frequencyDatas_Converted);
                converter.ToProfileData(ref graphicDatas, ref graphicDatas_Converted);;
                converter.ToProfileData(ref voltageDatas, ref voltageDatas_Converted);
                converter.ToProfileData(ref powerLimitDatas, ref powerLimitDatas_Converted);
                converter.ToProfileData(ref uncoreDatas, ref uncoreDatas_Converted);

                WriteConfig(profileIndex, newXmlFilePath, ref coresDatas_Converted, ref frequencyDatas_Converted, ref graphicDatas_Converted, ref voltageDatas_Converted, ref powerLimitDatas_Converted, ref uncoreDatas_Converted);
            }
            catch { throw; }
        }
        /// <summary>
        /// Writes raw data to newXmlFilePath through a fresh OverclockProfileDataFile whatever
        /// ProfileSaveType is; m_profileCreater, the current-slot record and the export record are
        /// left as they were. profileIndex is passed to Write along with the data.
        /// </summary>
        public void WriteConfig(int profileIndex, string newXmlFilePath, ref List<OverclockProfileData> coresDatas, ref List<OverclockProfileData> frequencyDatas, ref List<OverclockProfileData> graphicDatas, ref List<OverclockProfileData> voltageDatas, ref List<OverclockProfileData> powerLimitDatas)
        {
            #region Argument checking
            if ( profileIndex < StartIndex )
            { throw new System.IndexOutOfRangeException(); }

            if ( profileIndex > MaxCount )
            { throw new System.IndexOutOfRangeException(); }

            if ( string.IsNullOrEmpty(newXmlFilePath) == true )
            { throw new System.ArgumentException(); }
            #endregion

            try
            {
                OverclockProfileDataFile                                        xmlProfileFile;
                xmlProfileFile                                                  = new OverclockProfileDataFile();
                xmlProfileFile.FilePath                                         = newXmlFilePath;

                xmlProfileFile.Write(profileIndex, ref coresDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas, ref powerLimitDatas);
            }
            catch { throw; }
        }
        /// <summary>
        /// Uncore-aware export through a fresh OverclockProfileDataFile, independent of the save
        /// mode.
        /// </summary>
        public void WriteConfig(int profileIndex, string newXmlFilePath, ref List<OverclockProfileData> coresDatas, ref List<OverclockProfileData> frequencyDatas, ref List<OverclockProfileData> graphicDatas, ref List<OverclockProfileData> voltageDatas, ref List<OverclockProfileData> powerLimitDatas, ref List<OverclockProfileData> uncoreDatas)
        {
            #region Argument checking
            if (profileIndex < StartIndex)
            { throw new System.IndexOutOfRangeException(); }

            if (profileIndex > MaxCount)
            { throw new System.IndexOutOfRangeException(); }

            if (string.IsNullOrEmpty(newXmlFilePath) == true)
            { throw new System.ArgumentException(); }
            #endregion

            try
            {
                OverclockProfileDataFile xmlProfileFile;
                xmlProfileFile = new OverclockProfileDataFile();
                xmlProfileFile.FilePath = newXmlFilePath;

                xmlProfileFile.Write(profileIndex, ref coresDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas, ref powerLimitDatas, ref uncoreDatas);
                // Stores slot and path for GetExportFilePath. A failing Write throws before this
                // line, so a failed export records nothing.
                m_xmlProfileIndexMgr.SetExportProfileIndexForOverclock(profileIndex, newXmlFilePath);
            }
            catch { throw; }
        }
        /// <summary>
        /// Write Energy profile to registry
        /// </summary>
        /// <param name="frequencyDatas"></param>
        /// <param name="phaseDatas"></param>
        /// <param name="voltageDatas"></param>
        public void WritePowerConfig(ref List<SaveTunningConfigData> frequencyDatas, ref List<SaveTunningConfigData> phaseDatas, ref List<SaveTunningConfigData> voltageDatas)
        {
            try
            {
                // Converts the three energy lists to OverclockProfileData and writes them under
                // the registry profile "Powerfile", whatever ProfileSaveType is.
                TuningConfigDataConverter converter = new TuningConfigDataConverter();
                List<OverclockProfileData>                                      pFrequencyDatas;
                List<OverclockProfileData>                                      pVoltageDatas = new List<OverclockProfileData>();
                List<OverclockProfileData>                                      pPhaseDatas;
                
                pFrequencyDatas = new List<OverclockProfileData>();
                pPhaseDatas = new List<OverclockProfileData>();
                
                converter.ToProfileData(ref phaseDatas, ref pPhaseDatas);
                converter.ToProfileData(ref frequencyDatas, ref pFrequencyDatas);
                converter.ToProfileData(ref voltageDatas, ref pVoltageDatas);
                WritePowerProfileData4WinRegistry(ref pFrequencyDatas, ref pPhaseDatas, ref pVoltageDatas);
            }
            catch { throw; }
        }
        /// <summary>
        /// Collects slots that are missing, unreadable or incompatible. With defaults, slot 1 valid
        /// and slot 2 absent gives [2]. A null table returns without checking anything; a non-null
        /// one is emptied first.
        /// </summary>
        public void VerifyCurrentProfiles( ref List<int> pIncorrectProfileIndexTable )
        {
            #region Clear parameters
            if ( pIncorrectProfileIndexTable == null )
            {
                return;
            }

            if ( pIncorrectProfileIndexTable.Count > 0 )
            {
                pIncorrectProfileIndexTable.Clear();
            }
            #endregion

            bool                                                                bIsCorrectProfile;
            // Every slot in StartIndex..MaxCount is checked; unlike IsExist(), the loop does not
            // stop at the first bad slot.
            for( int intProfileIndex = StartIndex; intProfileIndex <= MaxCount; intProfileIndex++ )
            {
                bIsCorrectProfile                                               = CheckProfileCorrectFormat(intProfileIndex);

                if ( bIsCorrectProfile != true )
                {
                    pIncorrectProfileIndexTable.Add(intProfileIndex);
                }
            }
        }
        /// <summary>
        /// Rewrites every slot with the same five lists, then marks slot 1 current. With defaults:
        /// slot 1 is deleted and written, slot 2 is deleted and written, and the record ends at 1
        /// although the last write set it to 2.
        /// </summary>
        public void CreateNewProfiles( ref List<SaveTunningConfigData> coresDatas, ref List<SaveTunningConfigData> frequencyDatas, ref List<SaveTunningConfigData> graphicDatas, ref List<SaveTunningConfigData> voltageDatas, ref List<SaveTunningConfigData> powerLimitDatas )
        {
            try
            {
                for( int intProfileIndex = StartIndex; intProfileIndex <= MaxCount; intProfileIndex++ )
                {
                    CreateNewProfiles(intProfileIndex, ref coresDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas, ref powerLimitDatas);
                }

                // Uses the constant VAL_IDX_START_PROFILE rather than StartIndex; both are 1
                // unless a derived class changes StartIndex through its protected setter.
                m_xmlProfileIndexMgr.SetProfileIndexForOverclock(VAL_IDX_START_PROFILE);
            }
            catch { throw; }
        }
        /// <summary>
        /// Recreates one slot: delete, write, record. This range check throws, whereas Delete(int)
        /// alone would ignore a bad index.
        /// </summary>
        public void CreateNewProfiles( int profileIndex, ref List<SaveTunningConfigData> coresDatas, ref List<SaveTunningConfigData> frequencyDatas, ref List<SaveTunningConfigData> graphicDatas, ref List<SaveTunningConfigData> voltageDatas, ref List<SaveTunningConfigData> powerLimitDatas )
        {
            #region Argument checking
            if ( profileIndex < StartIndex )
            { throw new System.IndexOutOfRangeException(); }

            if ( profileIndex > MaxCount )
            { throw new System.IndexOutOfRangeException(); }
            #endregion

            try
            {
                #region [ Delete Profile ]
                // Delete discards its own errors, so a slot that could not be removed still goes
                // on to the write, which then overwrites it or fails by itself.
                Delete(profileIndex);
                #endregion

                #region [ Rewrite Profile ]
                // This WriteConfig overload already records the slot after writing; the line below
                // records it again.
                WriteConfig(profileIndex, ref coresDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas, ref powerLimitDatas);
                #endregion

                m_xmlProfileIndexMgr.SetProfileIndexForOverclock( profileIndex );
            }
            catch { throw; }
        }
        #endregion

        #region Private Method
        /// <summary>
        /// Picks the existence check for the current save type; a type outside the two known ones
        /// yields false.
        /// </summary>
        private bool CheckProfileExist(int profileIndex)
        {
            bool                                                                bIsExist                            = false;

            switch (ProfileSaveType)
            {
                case ProfileSaveTypes.WindowsRegistry:
                    bIsExist                                                    = CheckProfileExist4WinRegistry(profileIndex);
                    break;
                case ProfileSaveTypes.File:
                    bIsExist                                                    = CheckProfileExist4FileBase(profileIndex);
                    break;
                default:
                    bIsExist                                                    = false;
                    break;
            }

            return (bIsExist);
        }
        /// <summary>
        /// A file slot exists when the accessor reports it present and a full Read completes
        /// without throwing; the data read is discarded. Any exception, including an out-of-range
        /// index or a failed cast of m_profileCreater, yields false.
        /// </summary>
        private bool CheckProfileExist4FileBase(int profileIndex)
        {
            bool                                                                bIsExist                                = false;
            string                                                              strProfileFilePath                      = string.Empty;

            try
            {
                OverclockProfileDataFile                                        profileCreater;
                // Also creates the profile folder when missing, as a side effect of
                // RetrieveProfileFilePath.
                RetrieveProfileFilePath(profileIndex, out strProfileFilePath);

                profileCreater                                                  = (OverclockProfileDataFile)m_profileCreater;
                profileCreater.FilePath                                         = strProfileFilePath;
                if (m_profileCreater.Exists != true)
                {
                    return (bIsExist);
                }

                List<OverclockProfileData>                                      coresDatas;
                List<OverclockProfileData>                                      frequencyDatas;
                List<OverclockProfileData>                                      graphicDatas;
                List<OverclockProfileData>                                      voltageDatas;
                List<OverclockProfileData>                                      powerLimitDatas;

                coresDatas                                                      = new List<OverclockProfileData>();
                frequencyDatas                                                  = new List<OverclockProfileData>();
                graphicDatas                                                    = new List<OverclockProfileData>();
                voltageDatas                                                    = new List<OverclockProfileData>();
                powerLimitDatas                                                 = new List<OverclockProfileData>();

                // Called without compatibility arguments; only the absence of an exception matters
                // for the answer.
                profileCreater.Read(ref coresDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas, ref powerLimitDatas);

                bIsExist                                                        = true;
            }
            catch
            {
                bIsExist                                                        = false; 
            }

            return (bIsExist);
        }
        /// <summary>
        /// Registry twin of the file check: the profile name is the slot's file name without
        /// extension, and existence means Exists is true and Read completes. Even in registry mode
        /// this creates ProfileDirectory on disk when missing, through RetrieveProfileFilePath.
        /// </summary>
        private bool CheckProfileExist4WinRegistry(int profileIndex)
        {
            bool                                                                bIsExist                                = false;
            string                                                              strProfileFilePath                      = string.Empty;

            try
            {
                RetrieveProfileFilePath(profileIndex, out strProfileFilePath);
                if( string.IsNullOrEmpty(strProfileFilePath) == true )
                {
                    return (bIsExist);
                }

                // E.g. the path of slot 1, "<ProfileDirectory>\ocProfile1.xml", gives
                // "ocProfile1".
                string                                                          strProfileName                      = System.IO.Path.GetFileNameWithoutExtension(strProfileFilePath);
                if( string.IsNullOrEmpty(strProfileName) == true )
                {
                    return (bIsExist);
                }

                OverclockProfileDataRegistry                                    profileCreater;
                profileCreater                                                  = (OverclockProfileDataRegistry)m_profileCreater;
                profileCreater.ProfileName                                      = strProfileName;

                if ( m_profileCreater.Exists != true )   
                {
                    return (bIsExist);
                }

                List<OverclockProfileData>                                      coresDatas;
                List<OverclockProfileData>                                      frequencyDatas;
                List<OverclockProfileData>                                      graphicDatas;
                List<OverclockProfileData>                                      voltageDatas;
                List<OverclockProfileData>                                      powerLimitDatas;

                coresDatas                                                      = new List<OverclockProfileData>();
                frequencyDatas                                                  = new List<OverclockProfileData>();
                graphicDatas                                                    = new List<OverclockProfileData>();
                voltageDatas                                                    = new List<OverclockProfileData>();
                powerLimitDatas                                                 = new List<OverclockProfileData>();

                profileCreater.Read(ref coresDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas, ref powerLimitDatas);

                bIsExist                                                        = true;
            }
            catch
            {
                bIsExist                                                        = false; 
            }

            return (bIsExist);
        }
        /// <summary>
        /// A slot is correct when it reads with compatibility checking on and Read reports it
        /// compatible. A missing slot gives false because the out flag starts false and nothing is
        /// read; any exception also gives false.
        /// </summary>
        private bool CheckProfileCorrectFormat(int profileIndex)
        {
            bool                                                                bIsCorrectProfile                       = false;
            bool                                                                bCompatibleProfile                      = false;
            
            try
            {
                List<OverclockProfileData>                                      coresDatas                              = new List<OverclockProfileData>();
                List<OverclockProfileData>                                      frequencyDatas                          = new List<OverclockProfileData>();
                List<OverclockProfileData>                                      graphicDatas                            = new List<OverclockProfileData>();
                List<OverclockProfileData>                                      voltageDatas                            = new List<OverclockProfileData>();
                List<OverclockProfileData>                                      powerLimitDatas                         = new List<OverclockProfileData>();

                // false is bIgnoreCompatibleCheck, so the verdict comes from Read; the five data
                // lists are discarded afterwards.
                ReadProfileData(profileIndex,
                                ref coresDatas,
                                ref frequencyDatas,
                                ref graphicDatas, 
                                ref voltageDatas, 
                                ref powerLimitDatas,
                                false,
                                out bCompatibleProfile );
                bIsCorrectProfile                                               = bCompatibleProfile;
            }
            catch
            {
                bIsCorrectProfile                                               = false;
            }

            return (bIsCorrectProfile);
        }
        /// <summary>
        /// Deletes one slot in the current storage mode. Out-of-range indexes return quietly and
        /// the empty catch discards any failure, so loops such as Delete() go on to the next slot.
        /// </summary>
        private void DeleteFile( int profileIndex )
        {
            #region Argument checking
            if ( profileIndex < StartIndex )                                                                            { return; }
            if ( profileIndex > MaxCount )                                                                              { return; }
            #endregion

            try
            {
                switch (ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        DeleteFile4WinRegistry(profileIndex);
                        break;
                    case ProfileSaveTypes.File:
                        DeleteFile4FileBase(profileIndex);
                        break;
                }
            }
            catch {}
        }
        /// <summary>
        /// Deletes the slot's XML file when present; a missing file or empty path is not an error.
        /// File.Delete failures propagate to DeleteFile, which discards them.
        /// </summary>
        private void DeleteFile4FileBase(int profileIndex)
        {
            string                                                              strProfileFilePath                      = string.Empty;

            RetrieveProfileFilePath(profileIndex, out strProfileFilePath);
            if (string.IsNullOrEmpty(strProfileFilePath) == true)
            {
                return;
            }

            if (File.Exists(strProfileFilePath) == false)
            {
                return;
            }
                                                                                                                        // Delete the profile
            try
            {
                File.Delete(strProfileFilePath);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Registry delete: resolves "ocProfileN", points the shared accessor at it, and calls
        /// DeleteFile only when Exists reports it present. The accessor keeps this ProfileName
        /// afterwards.
        /// </summary>
        private void DeleteFile4WinRegistry(int profileIndex)
        {
            try
            {
                string                                                          strProfileFilePath                      = string.Empty;

                RetrieveProfileFilePath(profileIndex, out strProfileFilePath);
                if( string.IsNullOrEmpty(strProfileFilePath) == true )
                {
                    return;
                }

                string                                                          strProfileName                          = System.IO.Path.GetFileNameWithoutExtension(strProfileFilePath);
                if( string.IsNullOrEmpty(strProfileName) == true )
                {
                    return;
                }
                                                                                                                        // Delete the profile
                OverclockProfileDataRegistry                                             profileCreater;
                profileCreater                                                  = (OverclockProfileDataRegistry)m_profileCreater;
                profileCreater.ProfileName                                      = strProfileName;

                if ( profileCreater.Exists != true )
                {
                    return;
                }

                // Exceptions from this call propagate to DeleteFile, which discards them.
                profileCreater.DeleteFile();
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Dispatches the raw five-category read by save type. If ProfileSaveType is neither known
        /// type, nothing is read and pbCompatibleProfile stays false.
        /// </summary>
        private void ReadProfileData( int profileIndex, ref List<OverclockProfileData> pCoresDatas, ref List<OverclockProfileData> pFrequencyDatas, ref List<OverclockProfileData> pGraphicDatas, ref List<OverclockProfileData> pVoltageDatas, ref List<OverclockProfileData> pPowerLimitDatas, bool bIgnoreCompatibleCheck, out bool pbCompatibleProfile )
        {
            pbCompatibleProfile                                                 = false;

            try
            {
                switch (ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        ReadProfileData4WinRegistry(profileIndex, ref pCoresDatas, ref pFrequencyDatas, ref pGraphicDatas, ref pVoltageDatas, ref pPowerLimitDatas, bIgnoreCompatibleCheck, out pbCompatibleProfile);
                        break;
                    case ProfileSaveTypes.File:
                        ReadProfileData4FileBase(profileIndex, ref pCoresDatas, ref pFrequencyDatas, ref pGraphicDatas, ref pVoltageDatas, ref pPowerLimitDatas, bIgnoreCompatibleCheck, out pbCompatibleProfile);
                        break;
                }
            }
            catch 
            { 
                throw;
            }
        }
        /// <summary>
        /// Uncore-aware raw dispatch with the same fallback for an unknown save type.
        /// </summary>
        private void ReadProfileData(int profileIndex, ref List<OverclockProfileData> pCoresDatas, ref List<OverclockProfileData> pFrequencyDatas, ref List<OverclockProfileData> pGraphicDatas, ref List<OverclockProfileData> pVoltageDatas, ref List<OverclockProfileData> pPowerLimitDatas, ref List<OverclockProfileData> pUncoreDatas, bool bIgnoreCompatibleCheck, out bool pbCompatibleProfile)
        {
            pbCompatibleProfile = false;
            try
            {
                switch (ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        ReadProfileData4WinRegistry(profileIndex, 
                                                    ref pCoresDatas, 
                                                    ref pFrequencyDatas, 
                                                    ref pGraphicDatas, 
                                                    ref pVoltageDatas, 
                                                    ref pPowerLimitDatas, 
                                                    ref pUncoreDatas, 
                                                    bIgnoreCompatibleCheck,
                                                    out pbCompatibleProfile);
                        break;
                    case ProfileSaveTypes.File:
                        ReadProfileData4FileBase(profileIndex, 
                                                    ref pCoresDatas, 
                                                    ref pFrequencyDatas, 
                                                    ref pGraphicDatas, 
                                                    ref pVoltageDatas, 
                                                    ref pPowerLimitDatas, 
                                                    ref pUncoreDatas, 
                                                    bIgnoreCompatibleCheck,
                                                    out pbCompatibleProfile);
                        break;
                }
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Registry raw read: derives "ocProfileN" from the slot path, points the shared accessor
        /// at it and reads straight into the caller's lists. Each early return leaves
        /// pbCompatibleProfile false and the lists as passed.
        /// </summary>
        private void ReadProfileData4WinRegistry(int profileIndex, ref List<OverclockProfileData> pCoresDatas, ref List<OverclockProfileData> pFrequencyDatas, ref List<OverclockProfileData> pGraphicDatas, ref List<OverclockProfileData> pVoltageDatas, ref List<OverclockProfileData> pPowerLimitDatas, bool bIgnoreCompatibleCheck, out bool pbCompatibleProfile )
        {
            try
            {
                pbCompatibleProfile                                             = false;

                string                                                          strProfileFilePath                  = string.Empty;

                RetrieveProfileFilePath(profileIndex, out strProfileFilePath);
                if( string.IsNullOrEmpty(strProfileFilePath) == true )
                {
                    return;
                }

                string                                                          strProfileName                      = System.IO.Path.GetFileNameWithoutExtension(strProfileFilePath);
                if( string.IsNullOrEmpty(strProfileName) == true )
                {
                    return;
                }

                if ( m_profileCreater == null )                                 { return; }                             // Invalid format

                OverclockProfileDataRegistry                                    profileCreater;
                profileCreater                                                  = (OverclockProfileDataRegistry)m_profileCreater;
                profileCreater.ProfileName                                      = strProfileName;
                if ( profileCreater.Exists != true )                            { return; }                             // Not exist or invalid file

                profileCreater.Read(ref pCoresDatas, ref pFrequencyDatas, ref pGraphicDatas, ref pVoltageDatas, ref pPowerLimitDatas,
                                    bIgnoreCompatibleCheck,
                                    out pbCompatibleProfile);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Uncore-aware registry raw read with the same gates, reading six categories into the
        /// caller's lists.
        /// </summary>
        private void ReadProfileData4WinRegistry(int profileIndex, ref List<OverclockProfileData> pCoresDatas, ref List<OverclockProfileData> pFrequencyDatas, ref List<OverclockProfileData> pGraphicDatas, ref List<OverclockProfileData> pVoltageDatas, ref List<OverclockProfileData> pPowerLimitDatas, ref List<OverclockProfileData> pUncoreDatas, bool bIgnoreCompatibleCheck, out bool pbCompatibleProfile)
        {
            try
            {
                pbCompatibleProfile = false;
                string strProfileFilePath = string.Empty;

                RetrieveProfileFilePath(profileIndex, out strProfileFilePath);
                if (string.IsNullOrEmpty(strProfileFilePath) == true)
                {
                    return;
                }

                string strProfileName = System.IO.Path.GetFileNameWithoutExtension(strProfileFilePath);
                if (string.IsNullOrEmpty(strProfileName) == true)
                {
                    return;
                }

                if (m_profileCreater == null) { return; }                             // Invalid format

                OverclockProfileDataRegistry profileCreater;
                profileCreater = (OverclockProfileDataRegistry)m_profileCreater;
                profileCreater.ProfileName = strProfileName;
                if (profileCreater.Exists != true) { return; }                             // Not exist or invalid file

                profileCreater.Read(ref pCoresDatas, ref pFrequencyDatas, ref pGraphicDatas, ref pVoltageDatas, ref pPowerLimitDatas, ref pUncoreDatas,
                                    bIgnoreCompatibleCheck,
                                    out pbCompatibleProfile);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// File raw read: points the shared accessor at the slot's full path; there is no file-name
        /// step as in the registry variant, since Read works from FilePath.
        /// </summary>
        private void ReadProfileData4FileBase(int profileIndex, ref List<OverclockProfileData> pCoresDatas, ref List<OverclockProfileData> pFrequencyDatas, ref List<OverclockProfileData> pGraphicDatas, ref List<OverclockProfileData> pVoltageDatas, ref List<OverclockProfileData> pPowerLimitDatas, bool bIgnoreCompatibleCheck, out bool pbCompatibleProfile )
        {
            pbCompatibleProfile                                                 = false;

            try
            {
                string                                                          strProfileFilePath                  = string.Empty;

                RetrieveProfileFilePath(profileIndex, out strProfileFilePath);
                if( string.IsNullOrEmpty(strProfileFilePath) == true )          
                {                                   
                    return;
                }

                if ( m_profileCreater == null )                                 { return; }                             // Invalid format

                OverclockProfileDataFile                                        profileCreater;
                profileCreater                                                  = (OverclockProfileDataFile)m_profileCreater;
                profileCreater.FilePath                                         = strProfileFilePath;
                if ( profileCreater.Exists != true )                            { return; }                             // Not exist or invalid file

                profileCreater.Read(ref pCoresDatas, ref pFrequencyDatas, ref pGraphicDatas, ref pVoltageDatas, ref pPowerLimitDatas, 
                                    bIgnoreCompatibleCheck,
                                    out pbCompatibleProfile);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Uncore-aware file raw read with the same gates.
        /// </summary>
        private void ReadProfileData4FileBase(int profileIndex, ref List<OverclockProfileData> pCoresDatas, ref List<OverclockProfileData> pFrequencyDatas, ref List<OverclockProfileData> pGraphicDatas, ref List<OverclockProfileData> pVoltageDatas, ref List<OverclockProfileData> pPowerLimitDatas, ref List<OverclockProfileData> pUncoreDatas, bool bIgnoreCompatibleCheck, out bool pbCompatibleProfile)
        {
            pbCompatibleProfile = false;

            try
            {
                string strProfileFilePath = string.Empty;

                RetrieveProfileFilePath(profileIndex, out strProfileFilePath);
                if (string.IsNullOrEmpty(strProfileFilePath) == true)
                {
                    return;
                }

                if (m_profileCreater == null) { return; }                             // Invalid format

                OverclockProfileDataFile profileCreater;
                profileCreater = (OverclockProfileDataFile)m_profileCreater;
                profileCreater.FilePath = strProfileFilePath;
                if (profileCreater.Exists != true) { return; }                             // Not exist or invalid file

                profileCreater.Read(ref pCoresDatas, ref pFrequencyDatas, ref pGraphicDatas, ref pVoltageDatas, ref pPowerLimitDatas, ref pUncoreDatas,
                                    bIgnoreCompatibleCheck,
                                    out pbCompatibleProfile);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Reads energy data from the registry profile "Powerfile". The as-cast with a fallback
        /// lets this run in file mode: a temporary registry accessor is created and
        /// m_profileCreater stays as it is. A null m_profileCreater still returns early, leaving
        /// the lists untouched.
        /// </summary>
        private void ReadPowreProfileData4WinRegistry(ref List<OverclockProfileData> pFrequencyDatas, ref List<OverclockProfileData> pPhaseDatas, ref List<OverclockProfileData> pVoltageDatas)
        {
            try
            {
                string strProfileName = "Powerfile";
                if (string.IsNullOrEmpty(strProfileName) == true)
                {
                    return;
                }

                if (m_profileCreater == null) { return; }                             // Invalid format

                OverclockProfileDataRegistry profileCreater;
                profileCreater = (m_profileCreater as OverclockProfileDataRegistry) ?? new OverclockProfileDataRegistry();
                profileCreater.ProfileName = strProfileName;
                if (profileCreater.Exists != true) { return; }                             // Not exist or invalid file

                profileCreater.ReadPower(ref pFrequencyDatas, ref pPhaseDatas, ref pVoltageDatas);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// TuningConfigData dispatch by save type; an unknown type leaves the outputs as passed and
        /// pbCompatibleProfile false.
        /// </summary>
        private void ReadProfileData(int profileIndex, ref List<TuningConfigData> pCoresDatas, ref List<TuningConfigData> pFrequencyDatas, ref List<TuningConfigData> pGraphicDatas, ref List<TuningConfigData> pVoltageDatas, ref List<TuningConfigData> pPowerLimitDatas, bool bUpdateCurrentValue, bool bIgnoreCompatibleCheck, out bool pbCompatibleProfile )
        {
            pbCompatibleProfile                                                 = false;

            try
            {
                switch (ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        ReadProfileData4WinRegistry(profileIndex, ref pCoresDatas, ref pFrequencyDatas, 
                            ref pGraphicDatas, ref pVoltageDatas, ref pPowerLimitDatas, bUpdateCurrentValue,
                            bIgnoreCompatibleCheck,
                            out pbCompatibleProfile);
                        break;
                    case ProfileSaveTypes.File:
                        ReadProfileData4FileBase(profileIndex, ref pCoresDatas, ref pFrequencyDatas,
                            ref pGraphicDatas, ref pVoltageDatas, ref pPowerLimitDatas, bUpdateCurrentValue,
                            bIgnoreCompatibleCheck,
                            out pbCompatibleProfile);
                        break;
                }
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Same dispatch with bUpdateIsEditable forwarded to both storage variants.
        /// </summary>
        private void ReadProfileData(int profileIndex, ref List<TuningConfigData> pCoresDatas, ref List<TuningConfigData> pFrequencyDatas, ref List<TuningConfigData> pGraphicDatas, ref List<TuningConfigData> pVoltageDatas, ref List<TuningConfigData> pPowerLimitDatas, bool bUpdateCurrentValue, bool bIgnoreCompatibleCheck, bool bUpdateIsEditable, out bool pbCompatibleProfile)
        {
            pbCompatibleProfile                                                 = false;

            try
            {
                switch (ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        ReadProfileData4WinRegistry(profileIndex, ref pCoresDatas, ref pFrequencyDatas,
                            ref pGraphicDatas, ref pVoltageDatas, ref pPowerLimitDatas, bUpdateCurrentValue,
                            bIgnoreCompatibleCheck,
                            bUpdateIsEditable,
                            out pbCompatibleProfile);
                        break;
                    case ProfileSaveTypes.File:
                        ReadProfileData4FileBase(profileIndex, ref pCoresDatas, ref pFrequencyDatas,
                            ref pGraphicDatas, ref pVoltageDatas, ref pPowerLimitDatas, bUpdateCurrentValue,
                            bIgnoreCompatibleCheck,
                            bUpdateIsEditable,
                            out pbCompatibleProfile);
                        break;
                }
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Uncore-aware TuningConfigData dispatch; an unknown type leaves pbCompatibleProfile
        /// false.
        /// </summary>
        private void ReadProfileData(int profileIndex, ref List<TuningConfigData> pCoresDatas, ref List<TuningConfigData> pFrequencyDatas, ref List<TuningConfigData> pGraphicDatas, ref List<TuningConfigData> pVoltageDatas, ref List<TuningConfigData> pPowerLimitDatas, ref List<TuningConfigData> pUncoreDatas, bool bUpdateCurrentValue, bool bIgnoreCompatibleCheck, out bool pbCompatibleProfile)
        {
            pbCompatibleProfile = false;
            try
            {
                switch (ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        ReadProfileData4WinRegistry(profileIndex, ref pCoresDatas, ref pFrequencyDatas,
                            ref pGraphicDatas, ref pVoltageDatas, ref pPowerLimitDatas, ref pUncoreDatas, bUpdateCurrentValue,
                            bIgnoreCompatibleCheck,
                            out pbCompatibleProfile);
                        break;
                    case ProfileSaveTypes.File:
                        ReadProfileData4FileBase(profileIndex, ref pCoresDatas, ref pFrequencyDatas,
                            ref pGraphicDatas, ref pVoltageDatas, ref pPowerLimitDatas, ref pUncoreDatas, bUpdateCurrentValue,
                            bIgnoreCompatibleCheck,
                            out pbCompatibleProfile);
                        break;
                }
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Dispatches the uncore-aware TuningConfigData read by save type; with neither type
        /// matched, pbCompatibleProfile stays false.
        /// </summary>
        private void ReadProfileData(int profileIndex, ref List<TuningConfigData> pCoresDatas, ref List<TuningConfigData> pFrequencyDatas, ref List<TuningConfigData> pGraphicDatas, ref List<TuningConfigData> pVoltageDatas, ref List<TuningConfigData> pPowerLimitDatas, ref List<TuningConfigData> pUncoreDatas, bool bUpdateCurrentValue, bool bIgnoreCompatibleCheck, bool bUpdateIsEditable, out bool pbCompatibleProfile)
        {
            pbCompatibleProfile                                                 = false;

            try
            {
                switch (ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        ReadProfileData4WinRegistry(profileIndex, ref pCoresDatas, ref pFrequencyDatas,
                            ref pGraphicDatas, ref pVoltageDatas, ref pPowerLimitDatas, ref pUncoreDatas, bUpdateCurrentValue,
                            bIgnoreCompatibleCheck,
                            out pbCompatibleProfile);
                        break;
                    case ProfileSaveTypes.File:
                        ReadProfileData4FileBase(profileIndex, ref pCoresDatas, ref pFrequencyDatas,
                            ref pGraphicDatas, ref pVoltageDatas, ref pPowerLimitDatas, ref pUncoreDatas, bUpdateCurrentValue,
                            bIgnoreCompatibleCheck,
                            out pbCompatibleProfile);
                        break;
                }
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Registry read into TuningConfigData: raw data goes into local lists and is converted
        /// into the caller's lists. There is no compatibility gate here, so an incompatible
        /// registry profile is still converted, with pbCompatibleProfile false telling the caller.
        /// </summary>
        private void ReadProfileData4WinRegistry(int profileIndex, ref List<TuningConfigData> pCoresDatas, ref List<TuningConfigData> pFrequencyDatas, ref List<TuningConfigData> pGraphicDatas, ref List<TuningConfigData> pVoltageDatas, ref List<TuningConfigData> pPowerLimitDatas, bool bUpdateCurrentValue, bool bIgnoreCompatibleCheck, out bool pbCompatibleProfile )
        {
            try
            {
                pbCompatibleProfile                                             = false;

                string                                                          strProfileFilePath                  = string.Empty;

                RetrieveProfileFilePath(profileIndex, out strProfileFilePath);
                if( string.IsNullOrEmpty(strProfileFilePath) == true )
                {
                    return;
                }

                string                                                          strProfileName                      = System.IO.Path.GetFileNameWithoutExtension(strProfileFilePath);
                if( string.IsNullOrEmpty(strProfileName) == true )
                {
                    return;
                }

                if ( m_profileCreater == null )                                 { return; }                             // Invalid format

                OverclockProfileDataRegistry                                    profileCreater;
                profileCreater                                                  = (OverclockProfileDataRegistry)m_profileCreater;
                profileCreater.ProfileName                                      = strProfileName;
                if ( profileCreater.Exists != true )                            { return; }                             // Not exist or invalid file

                List<OverclockProfileData>                                      coresDatas                          = new List<OverclockProfileData>();
                List<OverclockProfileData>                                      frequencyDatas                      = new List<OverclockProfileData>();
                List<OverclockProfileData>                                      graphicDatas                        = new List<OverclockProfileData>();
                List<OverclockProfileData>                                      voltageDatas                        = new List<OverclockProfileData>();
                List<OverclockProfileData>                                      powerLimitDatas                     = new List<OverclockProfileData>();

                // Read's verdict reaches the caller through pbCompatibleProfile, but the
                // conversion below runs whatever it says.
                profileCreater.Read(ref coresDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas, ref powerLimitDatas,
                                    bIgnoreCompatibleCheck,
                                    out pbCompatibleProfile);

                TuningConfigDataConverter                                       converter                           = new TuningConfigDataConverter();
                converter.ToConfigData(ref coresDatas, ref pCoresDatas, bUpdateCurrentValue);
                converter.ToConfigData(ref frequencyDatas, ref pFrequencyDatas, bUpdateCurrentValue);
                converter.ToConfigData(ref graphicDatas, ref pGraphicDatas, bUpdateCurrentValue);
                converter.ToConfigData(ref voltageDatas, ref pVoltageDatas, bUpdateCurrentValue);
                converter.ToConfigData(ref powerLimitDatas, ref pPowerLimitDatas, bUpdateCurrentValue);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Same registry read with bUpdateIsEditable forwarded to the voltage conversion, again
        /// without a compatibility gate.
        /// </summary>
        private void ReadProfileData4WinRegistry(int profileIndex, ref List<TuningConfigData> pCoresDatas, ref List<TuningConfigData> pFrequencyDatas, ref List<TuningConfigData> pGraphicDatas, ref List<TuningConfigData> pVoltageDatas, ref List<TuningConfigData> pPowerLimitDatas, bool bUpdateCurrentValue, bool bIgnoreCompatibleCheck, bool bUpdateIsEditable, out bool pbCompatibleProfile)
        {
            try
            {
                pbCompatibleProfile = false;

                string strProfileFilePath = string.Empty;

                RetrieveProfileFilePath(profileIndex, out strProfileFilePath);
                if (string.IsNullOrEmpty(strProfileFilePath) == true)
                {
                    return;
                }

                string strProfileName = System.IO.Path.GetFileNameWithoutExtension(strProfileFilePath);
                if (string.IsNullOrEmpty(strProfileName) == true)
                {
                    return;
                }

                if (m_profileCreater == null) { return; }                             // Invalid format

                OverclockProfileDataRegistry profileCreater;
                profileCreater = (OverclockProfileDataRegistry)m_profileCreater;
                profileCreater.ProfileName = strProfileName;
                if (profileCreater.Exists != true) { return; }                             // Not exist or invalid file

                List<OverclockProfileData> coresDatas = new List<OverclockProfileData>();
                List<OverclockProfileData> frequencyDatas = new List<OverclockProfileData>();
                List<OverclockProfileData> graphicDatas = new List<OverclockProfileData>();
                List<OverclockProfileData> voltageDatas = new List<OverclockProfileData>();
                List<OverclockProfileData> powerLimitDatas = new List<OverclockProfileData>();

                profileCreater.Read(ref coresDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas, ref powerLimitDatas,
                                    bIgnoreCompatibleCheck,
                                    out pbCompatibleProfile);

                TuningConfigDataConverter converter = new TuningConfigDataConverter();
                converter.ToConfigData(ref coresDatas, ref pCoresDatas, bUpdateCurrentValue);
                converter.ToConfigData(ref frequencyDatas, ref pFrequencyDatas, bUpdateCurrentValue);
                converter.ToConfigData(ref graphicDatas, ref pGraphicDatas, bUpdateCurrentValue);
                // Only the voltage category receives bUpdateIsEditable; the other four use the
                // three-argument ToConfigData.
                converter.ToConfigData(ref voltageDatas, ref pVoltageDatas, bUpdateCurrentValue, bUpdateIsEditable);
                converter.ToConfigData(ref powerLimitDatas, ref pPowerLimitDatas, bUpdateCurrentValue);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Uncore-aware registry read: six local lists, six conversions, no compatibility gate.
        /// </summary>
        private void ReadProfileData4WinRegistry(int profileIndex, ref List<TuningConfigData> pCoresDatas, ref List<TuningConfigData> pFrequencyDatas, ref List<TuningConfigData> pGraphicDatas, ref List<TuningConfigData> pVoltageDatas, ref List<TuningConfigData> pPowerLimitDatas, ref List<TuningConfigData> pUncoreDatas, bool bUpdateCurrentValue, bool bIgnoreCompatibleCheck, out bool pbCompatibleProfile)
        {
            try
            {
                pbCompatibleProfile = false;

                string strProfileFilePath = string.Empty;

                RetrieveProfileFilePath(profileIndex, out strProfileFilePath);
                if (string.IsNullOrEmpty(strProfileFilePath) == true)
                {
                    return;
                }

                string strProfileName = System.IO.Path.GetFileNameWithoutExtension(strProfileFilePath);
                if (string.IsNullOrEmpty(strProfileName) == true)
                {
                    return;
                }

                if (m_profileCreater == null) { return; }                             // Invalid format

                OverclockProfileDataRegistry profileCreater;
                profileCreater = (OverclockProfileDataRegistry)m_profileCreater;
                profileCreater.ProfileName = strProfileName;
                if (profileCreater.Exists != true) { return; }                             // Not exist or invalid file

                List<OverclockProfileData> coresDatas = new List<OverclockProfileData>();
                List<OverclockProfileData> frequencyDatas = new List<OverclockProfileData>();
                List<OverclockProfileData> graphicDatas = new List<OverclockProfileData>();
                List<OverclockProfileData> voltageDatas = new List<OverclockProfileData>();
                List<OverclockProfileData> powerLimitDatas = new List<OverclockProfileData>();
                List<OverclockProfileData> uncoreDatas = new List<OverclockProfileData>();

                profileCreater.Read(ref coresDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas, ref powerLimitDatas, ref uncoreDatas,
                                    bIgnoreCompatibleCheck,
                                    out pbCompatibleProfile);

                TuningConfigDataConverter converter = new TuningConfigDataConverter();
                converter.ToConfigData(ref coresDatas, ref pCoresDatas, bUpdateCurrentValue);
                converter.ToConfigData(ref frequencyDatas, ref pFrequencyDatas, bUpdateCurrentValue);
                converter.ToConfigData(ref graphicDatas, ref pGraphicDatas, bUpdateCurrentValue);
                converter.ToConfigData(ref voltageDatas, ref pVoltageDatas, bUpdateCurrentValue);
                converter.ToConfigData(ref powerLimitDatas, ref pPowerLimitDatas, bUpdateCurrentValue);
                converter.ToConfigData(ref uncoreDatas, ref pUncoreDatas, bUpdateCurrentValue);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// File read into TuningConfigData. The file must pass File.Exists and the accessor's
        /// Exists check before anything is read, and an incompatible profile stays unconverted
        /// unless bIgnoreCompatibleCheck is set, so on each of these exits the caller's lists stay
        /// as passed.
        /// </summary>
        private void ReadProfileData4FileBase(int profileIndex, ref List<TuningConfigData> pCoresDatas, ref List<TuningConfigData> pFrequencyDatas, ref List<TuningConfigData> pGraphicDatas, ref List<TuningConfigData> pVoltageDatas, ref List<TuningConfigData> pPowerLimitDatas, bool bUpdateCurrentValue, bool bIgnoreCompatibleCheck, out bool pbCompatibleProfile )
        {
            pbCompatibleProfile                                                 = false;
            string                                                              strProfileFilePath                  = string.Empty;

            RetrieveProfileFilePath(profileIndex, out strProfileFilePath);
            if( string.IsNullOrEmpty(strProfileFilePath) == true )              { return; }

            if ( File.Exists(strProfileFilePath) != true )                      { return; }                             // NotExist_File
            
            if ( m_profileCreater == null )                                     { return; }                             // InvalidFormat_File
            
            OverclockProfileDataFile                                            profileCreater;
            profileCreater                                                      = (OverclockProfileDataFile)m_profileCreater;
            profileCreater.FilePath                                             = strProfileFilePath;
            if ( profileCreater.Exists != true )                                { return; }                             // InvalidFormat_General
            
            try
            {                
                List<OverclockProfileData>                                      coresDatas;
                List<OverclockProfileData>                                      frequencyDatas;
                List<OverclockProfileData>                                      graphicDatas;
                List<OverclockProfileData>                                      voltageDatas;
                List<OverclockProfileData>                                      powerLimitDatas;

                coresDatas                                                      = new List<OverclockProfileData>();
                frequencyDatas                                                  = new List<OverclockProfileData>();
                graphicDatas                                                    = new List<OverclockProfileData>();
                voltageDatas                                                    = new List<OverclockProfileData>();
                powerLimitDatas                                                 = new List<OverclockProfileData>();

                profileCreater.Read(ref coresDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas, ref powerLimitDatas, 
                                    bIgnoreCompatibleCheck,
                                    out pbCompatibleProfile);

                // E.g. ignore=false with compatible=false returns before conversion; ignore=true
                // converts even an incompatible profile.
                if ( (bIgnoreCompatibleCheck != true) && (pbCompatibleProfile != true) )
                {
                    return;
                }

                TuningConfigDataConverter                                       converter;
                converter                                                       = new TuningConfigDataConverter();

                converter.ToConfigData(ref coresDatas, ref pCoresDatas, bUpdateCurrentValue);
                converter.ToConfigData(ref frequencyDatas, ref pFrequencyDatas, bUpdateCurrentValue);
                converter.ToConfigData(ref graphicDatas, ref pGraphicDatas, bUpdateCurrentValue);
                converter.ToConfigData(ref voltageDatas, ref pVoltageDatas, bUpdateCurrentValue);
                converter.ToConfigData(ref powerLimitDatas, ref pPowerLimitDatas, bUpdateCurrentValue);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// File read with bUpdateIsEditable: same gates as the overload above, with the flag
        /// reaching the voltage conversion alone.
        /// </summary>
        private void ReadProfileData4FileBase(int profileIndex, ref List<TuningConfigData> pCoresDatas, ref List<TuningConfigData> pFrequencyDatas, ref List<TuningConfigData> pGraphicDatas, ref List<TuningConfigData> pVoltageDatas, ref List<TuningConfigData> pPowerLimitDatas, bool bUpdateCurrentValue, bool bIgnoreCompatibleCheck, bool bUpdateIsEditable, out bool pbCompatibleProfile)
        {
            pbCompatibleProfile = false;
            string strProfileFilePath = string.Empty;

            RetrieveProfileFilePath(profileIndex, out strProfileFilePath);
            if (string.IsNullOrEmpty(strProfileFilePath) == true) { return; }

            if (File.Exists(strProfileFilePath) != true) { return; }                             // NotExist_File

            if (m_profileCreater == null) { return; }                             // InvalidFormat_File

            OverclockProfileDataFile profileCreater;
            profileCreater = (OverclockProfileDataFile)m_profileCreater;
            profileCreater.FilePath = strProfileFilePath;
            if (profileCreater.Exists != true) { return; }                             // InvalidFormat_General

            try
            {
                List<OverclockProfileData> coresDatas;
                List<OverclockProfileData> frequencyDatas;
                List<OverclockProfileData> graphicDatas;
                List<OverclockProfileData> voltageDatas;
                List<OverclockProfileData> powerLimitDatas;

                coresDatas = new List<OverclockProfileData>();
                frequencyDatas = new List<OverclockProfileData>();
                graphicDatas = new List<OverclockProfileData>();
                voltageDatas = new List<OverclockProfileData>();
                powerLimitDatas = new List<OverclockProfileData>();

                profileCreater.Read(ref coresDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas, ref powerLimitDatas,
                                    bIgnoreCompatibleCheck,
                                    out pbCompatibleProfile);

                if ((bIgnoreCompatibleCheck != true) && (pbCompatibleProfile != true))
                {
                    return;
                }

                TuningConfigDataConverter converter;
                converter = new TuningConfigDataConverter();

                converter.ToConfigData(ref coresDatas, ref pCoresDatas, bUpdateCurrentValue);
                converter.ToConfigData(ref frequencyDatas, ref pFrequencyDatas, bUpdateCurrentValue);
                converter.ToConfigData(ref graphicDatas, ref pGraphicDatas, bUpdateCurrentValue);
                converter.ToConfigData(ref voltageDatas, ref pVoltageDatas, bUpdateCurrentValue, bUpdateIsEditable);
                converter.ToConfigData(ref powerLimitDatas, ref pPowerLimitDatas, bUpdateCurrentValue);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Uncore-aware file read with the same gates and the same compatibility rule, converting
        /// six categories.
        /// </summary>
        private void ReadProfileData4FileBase(int profileIndex, ref List<TuningConfigData> pCoresDatas, ref List<TuningConfigData> pFrequencyDatas, ref List<TuningConfigData> pGraphicDatas, ref List<TuningConfigData> pVoltageDatas, ref List<TuningConfigData> pPowerLimitDatas, ref List<TuningConfigData> pUncoreDatas, bool bUpdateCurrentValue, bool bIgnoreCompatibleCheck, out bool pbCompatibleProfile)
        {
            pbCompatibleProfile = false;
            string strProfileFilePath = string.Empty;

            RetrieveProfileFilePath(profileIndex, out strProfileFilePath);
            if (string.IsNullOrEmpty(strProfileFilePath) == true) { return; }

            if (File.Exists(strProfileFilePath) != true) { return; }                             // NotExist_File

            if (m_profileCreater == null) { return; }                             // InvalidFormat_File

            OverclockProfileDataFile profileCreater;
            profileCreater = (OverclockProfileDataFile)m_profileCreater;
            profileCreater.FilePath = strProfileFilePath;
            if (profileCreater.Exists != true) { return; }                             // InvalidFormat_General

            try
            {
                List<OverclockProfileData> coresDatas;
                List<OverclockProfileData> frequencyDatas;
                List<OverclockProfileData> graphicDatas;
                List<OverclockProfileData> voltageDatas;
                List<OverclockProfileData> powerLimitDatas;
                List<OverclockProfileData> uncoreDatas;

                coresDatas = new List<OverclockProfileData>();
                frequencyDatas = new List<OverclockProfileData>();
                graphicDatas = new List<OverclockProfileData>();
                voltageDatas = new List<OverclockProfileData>();
                powerLimitDatas = new List<OverclockProfileData>();
                uncoreDatas = new List<OverclockProfileData>();

                profileCreater.Read(ref coresDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas, ref powerLimitDatas, ref uncoreDatas,
                                    bIgnoreCompatibleCheck,
                                    out pbCompatibleProfile);

                if ((bIgnoreCompatibleCheck != true) && (pbCompatibleProfile != true))
                {
                    return;
                }

                TuningConfigDataConverter converter;
                converter = new TuningConfigDataConverter();

                converter.ToConfigData(ref coresDatas, ref pCoresDatas, bUpdateCurrentValue);
                converter.ToConfigData(ref frequencyDatas, ref pFrequencyDatas, bUpdateCurrentValue);
                converter.ToConfigData(ref graphicDatas, ref pGraphicDatas, bUpdateCurrentValue);
                converter.ToConfigData(ref voltageDatas, ref pVoltageDatas, bUpdateCurrentValue);
                converter.ToConfigData(ref powerLimitDatas, ref pPowerLimitDatas, bUpdateCurrentValue);
                converter.ToConfigData(ref uncoreDatas, ref pUncoreDatas, bUpdateCurrentValue);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Converts five SaveTunningConfigData lists to OverclockProfileData, then writes through
        /// the current mode. The range check repeats the one in the public callers.
        /// </summary>
        private void WriteProfileData( int profileIndex, ref List<SaveTunningConfigData> coresDatas, ref List<SaveTunningConfigData> frequencyDatas, ref List<SaveTunningConfigData> graphicDatas, ref List<SaveTunningConfigData> voltageDatas, ref List<SaveTunningConfigData> powerLimitDatas )
        {
            #region Argument checking
            if ( profileIndex < StartIndex )
            { throw new System.IndexOutOfRangeException(); }

            if ( profileIndex > MaxCount )
            { throw new System.IndexOutOfRangeException(); }
            #endregion
            
            try
            {
                TuningConfigDataConverter converter                             = new TuningConfigDataConverter() ;
                List<OverclockProfileData>                                      coresDatas_Converted;
                List<OverclockProfileData>                                      frequencyDatas_Converted;
                List<OverclockProfileData>                                      graphicDatas_Converted;
                List<OverclockProfileData>                                      voltageDatas_Converted;
                List<OverclockProfileData>                                      powerLimitDatas_Converted;
                
                coresDatas_Converted                                            = new List<OverclockProfileData>();
                frequencyDatas_Converted                                        = new List<OverclockProfileData>();
                graphicDatas_Converted                                          = new List<OverclockProfileData>();
                voltageDatas_Converted                                          = new List<OverclockProfileData>();
                powerLimitDatas_Converted                                       = new List<OverclockProfileData>();

                converter.ToProfileData(ref coresDatas, ref coresDatas_Converted);
                converter.ToProfileData(ref frequencyDatas, ref frequencyDatas_Converted);
                converter.ToProfileData(ref graphicDatas, ref graphicDatas_Converted);;
                converter.ToProfileData(ref voltageDatas, ref voltageDatas_Converted);
                converter.ToProfileData(ref powerLimitDatas, ref powerLimitDatas_Converted);

                // An unknown save type matches no case, so nothing is written and the method
                // returns normally.
                switch (ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        WriteProfileData4WinRegistry(   profileIndex, 
                                                        ref coresDatas_Converted, 
                                                        ref frequencyDatas_Converted, 
                                                        ref graphicDatas_Converted, 
                                                        ref voltageDatas_Converted, 
                                                        ref powerLimitDatas_Converted);
                        break;
                    case ProfileSaveTypes.File:
                        WriteProfileData4FileBase(      profileIndex,
                                                        ref coresDatas_Converted,
                                                        ref frequencyDatas_Converted,
                                                        ref graphicDatas_Converted,
                                                        ref voltageDatas_Converted,
                                                        ref powerLimitDatas_Converted);
                        break;
                }
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Uncore-aware conversion and write, with the same range check and dispatch.
        /// </summary>
        private void WriteProfileData(int profileIndex, ref List<SaveTunningConfigData> coresDatas, ref List<SaveTunningConfigData> frequencyDatas, ref List<SaveTunningConfigData> graphicDatas, ref List<SaveTunningConfigData> voltageDatas, ref List<SaveTunningConfigData> powerLimitDatas, ref List<SaveTunningConfigData> uncoreDatas)
        {
            #region Argument checking
            if (profileIndex < StartIndex)
            { throw new System.IndexOutOfRangeException(); }

            if (profileIndex > MaxCount)
            { throw new System.IndexOutOfRangeException(); }
            #endregion

            try
            {
                TuningConfigDataConverter converter = new TuningConfigDataConverter();
                List<OverclockProfileData> coresDatas_Converted;
                List<OverclockProfileData> frequencyDatas_Converted;
                List<OverclockProfileData> graphicDatas_Converted;
                List<OverclockProfileData> voltageDatas_Converted;
                List<OverclockProfileData> powerLimitDatas_Converted;
                List<OverclockProfileData> uncoreDatas_Converted;

                coresDatas_Converted = new List<OverclockProfileData>();
                frequencyDatas_Converted = new List<OverclockProfileData>();
                graphicDatas_Converted = new List<OverclockProfileData>();
                voltageDatas_Converted = new List<OverclockProfileData>();
                powerLimitDatas_Converted = new List<OverclockProfileData>();
                uncoreDatas_Converted = new List<OverclockProfileData>();

                converter.ToProfileData(ref coresDatas, ref coresDatas_Converted);
                converter.ToProfileData(ref frequencyDatas, ref frequencyDatas_Converted);
                converter.ToProfileData(ref graphicDatas, ref graphicDatas_Converted); ;
                converter.ToProfileData(ref voltageDatas, ref voltageDatas_Converted);
                converter.ToProfileData(ref powerLimitDatas, ref powerLimitDatas_Converted);
                converter.ToProfileData(ref uncoreDatas, ref uncoreDatas_Converted);

                switch (ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        WriteProfileData4WinRegistry(profileIndex,
                                                        ref coresDatas_Converted,
                                                        ref frequencyDatas_Converted,
                                                        ref graphicDatas_Converted,
                                                        ref voltageDatas_Converted,
                                                        ref powerLimitDatas_Converted,
                                                        ref uncoreDatas_Converted);
                        break;
                    case ProfileSaveTypes.File:
                        WriteProfileData4FileBase(profileIndex,
                                                        ref coresDatas_Converted,
                                                        ref frequencyDatas_Converted,
                                                        ref graphicDatas_Converted,
                                                        ref voltageDatas_Converted,
                                                        ref powerLimitDatas_Converted,
                                                        ref uncoreDatas_Converted);
                        break;
                }
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Registry write: profile name from the slot path, e.g. slot 2 gives "ocProfile2", set on
        /// the shared accessor before Write. No existence check precedes Write.
        /// </summary>
        private void WriteProfileData4WinRegistry( int profileIndex, ref List<OverclockProfileData> coresDatas, ref List<OverclockProfileData> frequencyDatas, ref List<OverclockProfileData> graphicDatas, ref List<OverclockProfileData> voltageDatas, ref List<OverclockProfileData> powerLimitDatas )
        {
            if( m_profileCreater == null )                                      { return; }
            
            try
            {                                                                                                           // RetrieveProfileFilePath
                string                                                          strProfileFilePath                  = string.Empty;

                RetrieveProfileFilePath(profileIndex, out strProfileFilePath);
                if( string.IsNullOrEmpty(strProfileFilePath) == true )
                {
                    return;
                }

                string                                                          strProfileName                      = System.IO.Path.GetFileNameWithoutExtension(strProfileFilePath);
                if( string.IsNullOrEmpty(strProfileName) == true )
                {
                    return;
                }

                OverclockProfileDataRegistry profileCreater;
                profileCreater                                                  = (OverclockProfileDataRegistry)m_profileCreater;
                profileCreater.ProfileName                                      = strProfileName;

                profileCreater.Write(profileIndex, ref coresDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas, ref powerLimitDatas);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Uncore-aware registry write with the same name derivation.
        /// </summary>
        private void WriteProfileData4WinRegistry(int profileIndex, ref List<OverclockProfileData> coresDatas, ref List<OverclockProfileData> frequencyDatas, ref List<OverclockProfileData> graphicDatas, ref List<OverclockProfileData> voltageDatas, ref List<OverclockProfileData> powerLimitDatas, ref List<OverclockProfileData> uncoreDatas)
        {
            if (m_profileCreater == null) { return; }

            try
            {                                                                                                           // RetrieveProfileFilePath
                string strProfileFilePath = string.Empty;

                RetrieveProfileFilePath(profileIndex, out strProfileFilePath);
                if (string.IsNullOrEmpty(strProfileFilePath) == true)
                {
                    return;
                }

                string strProfileName = System.IO.Path.GetFileNameWithoutExtension(strProfileFilePath);
                if (string.IsNullOrEmpty(strProfileName) == true)
                {
                    return;
                }

                OverclockProfileDataRegistry profileCreater;
                profileCreater = (OverclockProfileDataRegistry)m_profileCreater;
                profileCreater.ProfileName = strProfileName;

                profileCreater.Write(profileIndex, ref coresDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas, ref powerLimitDatas, ref uncoreDatas);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// File write: the full slot path is set on the shared accessor, then Write runs.
        /// RetrieveProfileFilePath has already created the hidden profile folder if it was missing.
        /// </summary>
        private void WriteProfileData4FileBase( int profileIndex, ref List<OverclockProfileData> coresDatas, ref List<OverclockProfileData> frequencyDatas, ref List<OverclockProfileData> graphicDatas, ref List<OverclockProfileData> voltageDatas, ref List<OverclockProfileData> powerLimitDatas )
        {
                                                                                                                        // Scenario : 當根目錄與檔案路徑被異動時, 則一律進行強制寫入.
            if ( m_profileCreater == null )                                     { return; }

            try
            {                                                                                                           // RetrieveProfileFilePath
                string                                                          strProfileFilePath                  = string.Empty;    

                RetrieveProfileFilePath(profileIndex, out strProfileFilePath);
                if( string.IsNullOrEmpty(strProfileFilePath) == true )
                {
                    return;
                }

                OverclockProfileDataFile                                        profileCreater;
                profileCreater                                                  = (OverclockProfileDataFile)m_profileCreater;
                profileCreater.FilePath                                         = strProfileFilePath;

                profileCreater.Write(profileIndex, ref coresDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas, ref powerLimitDatas);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Uncore-aware file write with the same path handling.
        /// </summary>
        private void WriteProfileData4FileBase(int profileIndex, ref List<OverclockProfileData> coresDatas, ref List<OverclockProfileData> frequencyDatas, ref List<OverclockProfileData> graphicDatas, ref List<OverclockProfileData> voltageDatas, ref List<OverclockProfileData> powerLimitDatas, ref List<OverclockProfileData> uncoreDatas)
        {
            // Scenario : 當根目錄與檔案路徑被異動時, 則一律進行強制寫入.
            if (m_profileCreater == null) { return; }

            try
            {                                                                                                           // RetrieveProfileFilePath
                string strProfileFilePath = string.Empty;

                RetrieveProfileFilePath(profileIndex, out strProfileFilePath);
                if (string.IsNullOrEmpty(strProfileFilePath) == true)
                {
                    return;
                }

                OverclockProfileDataFile profileCreater;
                profileCreater = (OverclockProfileDataFile)m_profileCreater;
                profileCreater.FilePath = strProfileFilePath;

                profileCreater.Write(profileIndex, ref coresDatas, ref frequencyDatas, ref graphicDatas, ref voltageDatas, ref powerLimitDatas, ref uncoreDatas);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Writes energy data to the registry profile "Powerfile". Returns early when
        /// m_profileCreater is null; otherwise the as-cast fallback lets file mode use a temporary
        /// registry accessor without changing m_profileCreater.
        /// </summary>
        private void WritePowerProfileData4WinRegistry(ref List<OverclockProfileData> frequencyDatas, ref List<OverclockProfileData> phaseDatas, ref List<OverclockProfileData> voltageDatas)
        {
            if (m_profileCreater == null) { return; }

            try
            {
                string strProfileName = "Powerfile";

                OverclockProfileDataRegistry profileCreater;
                profileCreater = (m_profileCreater as OverclockProfileDataRegistry) ?? new OverclockProfileDataRegistry();
                profileCreater.ProfileName = strProfileName;

                profileCreater.WritePower(ref frequencyDatas, ref phaseDatas, ref voltageDatas);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Raw write dispatch by save type; the range is checked again here.
        /// </summary>
        private void WriteProfileData(int profileIndex, ref List<OverclockProfileData> coresDatas, ref List<OverclockProfileData> frequencyDatas, ref List<OverclockProfileData> graphicDatas, ref List<OverclockProfileData> voltageDatas, ref List<OverclockProfileData> powerLimitDatas)
        {
            #region Argument checking
            if ( profileIndex < StartIndex )
            { throw new System.IndexOutOfRangeException(); }

            if ( profileIndex > MaxCount )
            { throw new System.IndexOutOfRangeException(); }
            #endregion
            
            try
            {
                switch (ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        WriteProfileData4WinRegistry(   profileIndex, 
                                                        ref coresDatas, 
                                                        ref frequencyDatas, 
                                                        ref graphicDatas, 
                                                        ref voltageDatas, 
                                                        ref powerLimitDatas);
                        break;
                    case ProfileSaveTypes.File:
                        WriteProfileData4FileBase(      profileIndex,
                                                        ref coresDatas,
                                                        ref frequencyDatas,
                                                        ref graphicDatas,
                                                        ref voltageDatas,
                                                        ref powerLimitDatas);
                        break;
                }
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Uncore-aware raw write dispatch with the same range check.
        /// </summary>
        private void WriteProfileData(int profileIndex, ref List<OverclockProfileData> coresDatas, ref List<OverclockProfileData> frequencyDatas, ref List<OverclockProfileData> graphicDatas, ref List<OverclockProfileData> voltageDatas, ref List<OverclockProfileData> powerLimitDatas, ref List<OverclockProfileData> uncoreDatas)
        {
#region Argument checking
            if (profileIndex < StartIndex)
            { throw new System.IndexOutOfRangeException(); }

            if (profileIndex > MaxCount)
            { throw new System.IndexOutOfRangeException(); }
#endregion

            try
            {
                switch (ProfileSaveType)
                {
                    case ProfileSaveTypes.WindowsRegistry:
                        WriteProfileData4WinRegistry(profileIndex,
                                                        ref coresDatas,
                                                        ref frequencyDatas,
                                                        ref graphicDatas,
                                                        ref voltageDatas,
                                                        ref powerLimitDatas,
                                                        ref uncoreDatas);
                        break;
                    case ProfileSaveTypes.File:
                        WriteProfileData4FileBase(profileIndex,
                                                        ref coresDatas,
                                                        ref frequencyDatas,
                                                        ref graphicDatas,
                                                        ref voltageDatas,
                                                        ref powerLimitDatas,
                                                        ref uncoreDatas);
                        break;
                }
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Forwards energy writes to the registry variant.
        /// </summary>
        private void WritePowerProfileData(ref List<OverclockProfileData> frequencyDatas, ref List<OverclockProfileData> phaseDatas, ref List<OverclockProfileData> voltageDatas)
        {
            try
            {
                WritePowerProfileData4WinRegistry(ref frequencyDatas, ref phaseDatas, ref voltageDatas);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Picks the current-slot lookup by save type; an unknown type returns 0.
        /// </summary>
        private void RetrieveCurrentProfileIndex(out int profileIndex)
        {
            switch (ProfileSaveType)
            {
                case ProfileSaveTypes.WindowsRegistry:
                    RetrieveCurrentProfileIndex4WinRegistry(out profileIndex);
                    break;
                case ProfileSaveTypes.File:
                    RetrieveCurrentProfileIndex4FileBase(out profileIndex);
                    break;
                default:
                    profileIndex                                                = VAL_IDX_UNKNOW_PROFILE;
                    break;
            }
        }
        /// <summary>
        /// Registry lookup: the index manager supplies slot and stored path; the path's file name
        /// without extension becomes the profile name, and the slot is returned only if that
        /// profile exists. Any missing piece or exception returns 0.
        /// </summary>
        private void RetrieveCurrentProfileIndex4WinRegistry(out int profileIndex)
        {
            profileIndex                                                        = VAL_IDX_UNKNOW_PROFILE;

            if( m_profileCreater == null )                                      { return; }

            try
            {
                int                                                             intCurrentProfileIndex              = VAL_IDX_UNKNOW_PROFILE;
                string                                                          strCurrentProfilePath               = string.Empty;
                // The record comes from m_xmlProfileIndexMgr, not from the storage itself, so it
                // can name a slot that has since been deleted; the Exists check below catches
                // that.
                m_xmlProfileIndexMgr.GetProfileIndexForOverclock(out intCurrentProfileIndex, out strCurrentProfilePath );

                if( intCurrentProfileIndex == VAL_IDX_UNKNOW_PROFILE )
                {
                    return;
                }

                if( string.IsNullOrEmpty(strCurrentProfilePath) == true)
                {
                    return;
                }

                // Only the file name counts in registry mode, so a stored "...\ocProfile2.xml"
                // resolves to "ocProfile2" whatever its directory.
                string                                                          strProfileName                      = System.IO.Path.GetFileNameWithoutExtension(strCurrentProfilePath);
                if( string.IsNullOrEmpty(strProfileName) == true )
                {
                    return;
                }
                
                OverclockProfileDataRegistry profileCreater;
                profileCreater                                                  = (OverclockProfileDataRegistry)m_profileCreater;
                profileCreater.ProfileName                                      = strProfileName;

                profileIndex                                                    = (profileCreater.Exists == true) ?     
                                                                                    intCurrentProfileIndex              : 
                                                                                    VAL_IDX_UNKNOW_PROFILE;
            }
            catch
            {
                profileIndex                                                    = VAL_IDX_UNKNOW_PROFILE;
            }
        }
        /// <summary>
        /// File lookup: same record, but the stored path is resolved against ProfileDirectory and
        /// the file must exist there.
        /// </summary>
        private void RetrieveCurrentProfileIndex4FileBase(out int profileIndex)
        {
            profileIndex                                                        = VAL_IDX_UNKNOW_PROFILE;
            
            if ( m_profileCreater == null )                                     { return; }

            try
            {
                int                                                             intCurrentProfileIndex              = VAL_IDX_UNKNOW_PROFILE;
                string                                                          strCurrentProfilePath               = string.Empty;
                m_xmlProfileIndexMgr.GetProfileIndexForOverclock(out intCurrentProfileIndex, out strCurrentProfilePath );

                if( intCurrentProfileIndex == VAL_IDX_UNKNOW_PROFILE)           { return; }

                if( string.IsNullOrEmpty(strCurrentProfilePath) == true)        { return; }
                
                // Path.Combine drops ProfileDirectory when strCurrentProfilePath is already
                // rooted, so both a bare file name and an absolute path work. E.g.
                // "ocProfile1.xml" becomes "<ProfileDirectory>\ocProfile1.xml".
                string                                                          strCurrentProfileFilePath           = System.IO.Path.Combine(ProfileDirectory, strCurrentProfilePath);
                OverclockProfileDataFile                                        profileCreater;
                profileCreater                                                  = (OverclockProfileDataFile)m_profileCreater;
                profileCreater.FilePath                                         = strCurrentProfileFilePath;

                profileIndex                                                    = (profileCreater.Exists == true) ?     
                                                                                    intCurrentProfileIndex              : 
                                                                                    VAL_IDX_UNKNOW_PROFILE;
            }
            catch
            {
                profileIndex                                                    = VAL_IDX_UNKNOW_PROFILE;
            }
        }
        /// <summary>
        /// Builds the storage path for a slot, "&lt;ProfileDirectory&gt;\ocProfile&lt;N&gt;.xml",
        /// the common source of file paths and, without directory and extension, of registry names.
        /// Bounds are checked against the constants 1 and 2, not StartIndex and MaxCount.
        /// </summary>
        private void RetrieveProfileFilePath( int profileIndex, out string pProfileFilePath )
        {
            string                                                              strProfileDirectory = string.Empty;
            string                                                              strProfileFileName  = string.Empty;
            pProfileFilePath                                                    = string.Empty;

            #region Argument checking
            // Existence checks and DeleteFile catch this exception and turn it into false or a
            // skipped delete; read and write paths let it propagate.
            if ( profileIndex < VAL_IDX_START_PROFILE )
            { throw new System.IndexOutOfRangeException(); }

            if ( profileIndex > VAL_MAX_PROFILE )
            { throw new System.IndexOutOfRangeException(); }
            #endregion

            strProfileDirectory                                                 = ProfileDirectory;

            // Created on demand, so a slot operation in either mode leaves the folder existing
            // afterwards; Directory.CreateDirectory also creates missing parent folders.
            if( Directory.Exists(strProfileDirectory) == false )
            {
                DirectoryInfo                                                   tempDirectory;
                tempDirectory                                                   = Directory.CreateDirectory(strProfileDirectory);
                // Marks the new folder hidden. This runs only when the folder was just created; an
                // existing folder keeps its attributes.
                tempDirectory.Attributes                                        = FileAttributes.Hidden | FileAttributes.Directory;

                Console.WriteLine($"The directory was created successfully at {Directory.GetCreationTime(strProfileDirectory)}.");
            }

            // E.g. slot 1 gives "ocProfile1.xml".
            strProfileFileName                                                  = $"{STR_PROFILE_PREFIX_NAME}{profileIndex}.{STR_PROFILE_EXTENSION_NAME}";
            pProfileFilePath                                                    = Path.Combine(strProfileDirectory, strProfileFileName);
        }
        #endregion
    }
}
