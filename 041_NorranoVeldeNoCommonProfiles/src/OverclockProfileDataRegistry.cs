using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Win32;
using Norrano.WinRegistry;

namespace Norrano.VeldeNo.Common.Profiles
{
    /// <summary>
    /// Each profile is one string value under a single registry key. The value name is ProfileName
    /// and the value data is the profile serialised as XML text. The reads, writes and deletes of
    /// one profile all go to that same value.
    /// </summary>
    internal class OverclockProfileDataRegistry : OverclockProfileDataAccessBase
    {
        #region Constants
        /// <summary>
        /// Default root folder name of OC Profile for VeldeNo
        /// </summary>
        private const string REG_SUBKEY_DEFAULT_ROOT_FOLDER = "VeldeNo";

        /// <summary>
        /// Folder name of OC Profile for VeldeNo
        /// </summary>
        private const string REG_SUBKEY_FOLDER = "OverclockProfile";
        #endregion //Constants

        #region Variables
        /// <summary>
        /// Created once in InitObjects and never replaced. Every public operation checks it for
        /// null and quietly does nothing when it is missing.
        /// </summary>
        private RegistryKeyHandle m_registryKeyManager;
        #endregion //Variables

        #region Constructors
        /// <summary>
        /// Constructor to instance an OverclockProfileDataRegistry object.
        /// </summary>
        public OverclockProfileDataRegistry()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// Constructor to instance an OverclockProfileDataRegistry object by specific overclock profile name.
        /// </summary>
        /// <param name="targetProfileName">The specific overclock profile name. </param>
        public OverclockProfileDataRegistry(string targetProfileName)
        {
            // The default root folder constant is passed as the product name, so every instance
            // resolves the same registry location whatever profile name it is given.
            InitObjects(REG_SUBKEY_DEFAULT_ROOT_FOLDER, REG_SUBKEY_FOLDER, targetProfileName);
        }
        #endregion //Constructors

        #region Properties
        /// <summary>
        /// Gets whether the specified overclock profile name is exist.
        /// </summary>
        public override bool Exists
        {
            // Asks the registry on every access instead of caching, so the result follows
            // deletions and writes made through other instances.
            get { return CheckProfileExist(); }
        }

        /// <summary>
        /// Gets / Sets the product name of motherboard product.
        /// </summary>
        public string ProductName { get; protected set; }

        /// <summary>
        /// Gets the basic key handler of winregistry.
        /// </summary>
        public RegistryHive BaseKey { get; protected set; }

        /// <summary>
        /// Gets the subkey folder path of the winregistry.
        /// </summary>
        public string Subkey { get; protected set; }

        /// <summary>
        /// Gets / Sets the overclock profile name.
        /// </summary>
        public string ProfileName { get; set; }
        #endregion //Properties

        #region Member Function
        /// <summary>
        /// Reads the overclock profile data into a set of object list.
        /// </summary>
        /// <param name="pCoresDatas">The expected object list is used to store the specified overclock profile data of CPU cores.</param>
        /// <param name="pFrequencyDatas">The expected object list is used to store the specified overclock profile data of CPU Clock and Memory Clock.</param>
        /// <param name="pGraphicDatas">The expected object list is used to store the specified overclock profile data of Freezy VGA. </param>
        /// <param name="pVoltageDatas">The expected object list is used to store the specified overclock profile data of six voltages in BIOS setup.</param>
        public override void Read(ref List<OverclockProfileData> pCoresDatas,
                                  ref List<OverclockProfileData> pFrequencyDatas,
                                  ref List<OverclockProfileData> pGraphicDatas,
                                  ref List<OverclockProfileData> pVoltageDatas)
        {
            // The compatibility result is discarded here. This overload always passes true, so
            // data is returned even when the stored profile does not match the current system.
            bool tempIsCompatible = false;
            // The shared reader needs lists for every category. The categories this overload does
            // not expose are read into these locals and then dropped.
            List<OverclockProfileData> tempPowerLimitDatas = new List<OverclockProfileData>();
            List<OverclockProfileData> tempUncoreDatas = new List<OverclockProfileData>();

            // The caller's four lists are emptied before the read only when the profile value
            // exists. If it is absent, they keep whatever they held before the call.
            ReadWinRegistry(ref pCoresDatas, 
                            ref pFrequencyDatas, 
                            ref pGraphicDatas, 
                            ref pVoltageDatas, 
                            ref tempPowerLimitDatas,
                            ref tempUncoreDatas,
                            true,
                            out tempIsCompatible);

            // The power-limit entries were read only because the shared reader fills every
            // category. They are discarded so the caller sees only the four categories it asked
            // for.
            if (tempPowerLimitDatas.Count > 0)
            {
                //Meaningless to mix different power data into the specified list
                tempPowerLimitDatas.Clear();
            }
        }

        /// <summary>
        /// Reads the overclock profile data into a set of object list.
        /// </summary>
        /// <param name="pCoresDatas">The expected object list is used to store the specified overclock profile data of CPU cores.</param>
        /// <param name="pFrequencyDatas">The expected object list is used to store the specified overclock profile data of CPU Clock and Memory Clock.</param>
        /// <param name="pGraphicDatas">The expected object list is used to store the specified overclock profile data of Freezy VGA. </param>
        /// <param name="pVoltageDatas">The expected object list is used to store the specified overclock profile data of six voltages in BIOS setup.</param>
        /// <param name="pPowerLimitDatas">The expected object list is used to store the specified overclock profile data of power limit related overclock profile data.</param>
        public override void Read(ref List<OverclockProfileData> pCoresDatas,
                                  ref List<OverclockProfileData> pFrequencyDatas,
                                  ref List<OverclockProfileData> pGraphicDatas,
                                  ref List<OverclockProfileData> pVoltageDatas,
                                  ref List<OverclockProfileData> pPowerLimitDatas)
        {
            // Ignores compatibility like the four-list overload, but returns power-limit data to
            // the caller.
            bool tempIsCompatible = false;
            List<OverclockProfileData> tempUncoreDatas = new List<OverclockProfileData>();

            // Passing true for the ignore flag means an incompatible profile is still loaded into
            // the caller's lists.
            ReadWinRegistry(ref pCoresDatas, 
                            ref pFrequencyDatas, 
                            ref pGraphicDatas, 
                            ref pVoltageDatas, 
                            ref pPowerLimitDatas,
                            ref tempUncoreDatas,
                            true,
                            out tempIsCompatible);
        }

        /// <summary>
        /// Reads the overclock profile data into a set of object list.
        /// </summary>
        /// <param name="pCoresDatas">The expected object list is used to store the specified overclock profile data of CPU cores.</param>
        /// <param name="pFrequencyDatas">The expected object list is used to store the specified overclock profile data of CPU Clock and Memory Clock.</param>
        /// <param name="pGraphicDatas">The expected object list is used to store the specified overclock profile data of Freezy VGA. </param>
        /// <param name="pVoltageDatas">The expected object list is used to store the specified overclock profile data of six voltages in BIOS setup.</param>
        /// <param name="pPowerLimitDatas">The expected object list is used to store the specified overclock profile data of power limit related overclock profile data.</param>
        /// <param name="pUncoreDatas">The expected object list is used to store the specified overclock profile data of uncore profile data.</param>
        public override void Read(ref List<OverclockProfileData> pCoresDatas,
                                  ref List<OverclockProfileData> pFrequencyDatas,
                                  ref List<OverclockProfileData> pGraphicDatas,
                                  ref List<OverclockProfileData> pVoltageDatas,
                                  ref List<OverclockProfileData> pPowerLimitDatas,
                                  ref List<OverclockProfileData> pUncoreDatas)
        {
            // The compatibility result is computed by the reader but thrown away, because this
            // overload reports nothing back.
            bool tempIsCompatible = false;

            ReadWinRegistry(ref pCoresDatas, 
                            ref pFrequencyDatas, 
                            ref pGraphicDatas, 
                            ref pVoltageDatas, 
                            ref pPowerLimitDatas,
                            ref pUncoreDatas,
                            true,
                            out tempIsCompatible);
        }

        /// <summary>
        /// Reads the overclock profile data into a set of object list.
        /// </summary>
        /// <param name="pAllDatas">The expected object list is used to store all the specified overclock profile data. </param>
        public override void Read(ref List<OverclockProfileData> pAllDatas)
        {
            // The flat-list variant also passes true, so an incompatible profile is loaded in
            // full.
            bool tempIsCompatible = false;

            // All entries go into the one list, regardless of category.
            ReadWinRegistry(ref pAllDatas, 
                            true,
                            out tempIsCompatible);
        }

        /// <summary>
        /// Reads the overclock profile data into a set of object list.
        /// </summary>
        /// <param name="pCoresDatas">The expected object list is used to store the specified overclock profile data of CPU cores.</param>
        /// <param name="pFrequencyDatas">The expected object list is used to store the specified overclock profile data of CPU Clock and Memory Clock.</param>
        /// <param name="pGraphicDatas">The expected object list is used to store the specified overclock profile data of Freezy VGA. </param>
        /// <param name="pVoltageDatas">The expected object list is used to store the specified overclock profile data of six voltages in BIOS setup.</param>
        /// <param name="bIgnoreCompatibleCheck">Indicate whether considerring the compatible check between profile and system (CPU + motherboard)</param>
        /// <param name="pbCompatibleProfile">Response the final explore result after compatible check.</param>
        public override void Read(ref List<OverclockProfileData> pCoresDatas, 
                                  ref List<OverclockProfileData> pFrequencyDatas, 
                                  ref List<OverclockProfileData> pGraphicDatas, 
                                  ref List<OverclockProfileData> pVoltageDatas, 
                                  bool bIgnoreCompatibleCheck, 
                                  out bool pbCompatibleProfile)
        {
            // Set up front so the out parameter holds false on every early return inside the
            // reader, for example when the profile is missing.
            pbCompatibleProfile = false;
            List<OverclockProfileData> tempPowerLimitDatas = new List<OverclockProfileData>();
            List<OverclockProfileData> tempUncoreDatas = new List<OverclockProfileData>();

            // When bIgnoreCompatibleCheck is false and the profile does not match, the lists come
            // back emptied but unfilled, and pbCompatibleProfile is false.
            ReadWinRegistry(ref pCoresDatas, 
                            ref pFrequencyDatas, 
                            ref pGraphicDatas, 
                            ref pVoltageDatas, 
                            ref tempPowerLimitDatas,
                            ref tempUncoreDatas,
                            bIgnoreCompatibleCheck,
                            out pbCompatibleProfile);
            // Power-limit data read for the internal list is not returned by this overload.
            if (tempPowerLimitDatas.Count > 0)
            {
                //Meaningless to mix different power data into the specified list
                tempPowerLimitDatas.Clear();
            }
        }

        /// <summary>
        /// Reads the overclock profile data into a set of object list.
        /// </summary>
        /// <param name="pCoresDatas">The expected object list is used to store the specified overclock profile data of CPU cores.</param>
        /// <param name="pFrequencyDatas">The expected object list is used to store the specified overclock profile data of CPU Clock and Memory Clock.</param>
        /// <param name="pGraphicDatas">The expected object list is used to store the specified overclock profile data of Freezy VGA. </param>
        /// <param name="pVoltageDatas">The expected object list is used to store the specified overclock profile data of six voltages in BIOS setup.</param>
        /// <param name="pPowerLimitDatas">The expected object list is used to store the specified overclock profile data of power limit related overclock profile data.</param>
        /// <param name="bIgnoreCompatibleCheck">Indicate whether considerring the compatible check between profile and system (CPU + motherboard)</param>
        /// <param name="pbCompatibleProfile">Response the final explore result after compatible check.</param>
        public override void Read(ref List<OverclockProfileData> pCoresDatas, 
                                  ref List<OverclockProfileData> pFrequencyDatas, 
                                  ref List<OverclockProfileData> pGraphicDatas, 
                                  ref List<OverclockProfileData> pVoltageDatas, 
                                  ref List<OverclockProfileData> pPowerLimitDatas, 
                                  bool bIgnoreCompatibleCheck, 
                                  out bool pbCompatibleProfile)
        {
            // False unless the reader reaches the compatibility check and it succeeds.
            pbCompatibleProfile = false;
            List<OverclockProfileData> tempUncoreDatas = new List<OverclockProfileData>();

            // The caller decides whether an incompatible profile is still loaded. The
            // compatibility verdict is reported either way once the XML has been parsed.
            ReadWinRegistry(ref pCoresDatas, 
                            ref pFrequencyDatas, 
                            ref pGraphicDatas, 
                            ref pVoltageDatas, 
                            ref pPowerLimitDatas,
                            ref tempUncoreDatas,
                            bIgnoreCompatibleCheck,
                            out pbCompatibleProfile);
        }

        /// <summary>
        /// Reads the overclock profile data into a set of object list.
        /// </summary>
        /// <param name="pCoresDatas">The expected object list is used to store the specified overclock profile data of CPU cores.</param>
        /// <param name="pFrequencyDatas">The expected object list is used to store the specified overclock profile data of CPU Clock and Memory Clock.</param>
        /// <param name="pGraphicDatas">The expected object list is used to store the specified overclock profile data of Freezy VGA. </param>
        /// <param name="pVoltageDatas">The expected object list is used to store the specified overclock profile data of six voltages in BIOS setup.</param>
        /// <param name="pPowerLimitDatas">The expected object list is used to store the specified overclock profile data of power limit related overclock profile data.</param>
        /// <param name="pUncoreDatas">The expected object list is used to store the specified overclock profile data of uncore profile data.</param>
        /// <param name="bIgnoreCompatibleCheck">Indicate whether considerring the compatible check between profile and system (CPU + motherboard)</param>
        /// <param name="pbCompatibleProfile">Response the final explore result after compatible check.</param>
        public override void Read(ref List<OverclockProfileData> pCoresDatas, 
                                  ref List<OverclockProfileData> pFrequencyDatas, 
                                  ref List<OverclockProfileData> pGraphicDatas, 
                                  ref List<OverclockProfileData> pVoltageDatas, 
                                  ref List<OverclockProfileData> pPowerLimitDatas, 
                                  ref List<OverclockProfileData> pUncoreDatas, 
                                  bool bIgnoreCompatibleCheck, 
                                  out bool pbCompatibleProfile)
        {
            // Stays false if the profile value is missing or empty, because the reader returns
            // before checking compatibility.
            pbCompatibleProfile = false;

            // Lets the caller choose whether compatibility is enforced, and returns all six
            // categories.
            ReadWinRegistry(ref pCoresDatas, 
                            ref pFrequencyDatas, 
                            ref pGraphicDatas, 
                            ref pVoltageDatas, 
                            ref pPowerLimitDatas,
                            ref pUncoreDatas,
                            bIgnoreCompatibleCheck,
                            out pbCompatibleProfile);
        }

        /// <summary>
        /// Reads the overclock profile data into a set of object list.
        /// </summary>
        /// <param name="pCoresDatas">The expected object list is used to store the specified overclock profile data of CPU cores.</param>
        /// <param name="pFrequencyDatas">The expected object list is used to store the specified overclock profile data of CPU Clock and Memory Clock.</param>
        /// <param name="pGraphicDatas">The expected object list is used to store the specified overclock profile data of Freezy VGA. </param>
        /// <param name="pVoltageDatas">The expected object list is used to store the specified overclock profile data of six voltages in BIOS setup.</param>
        /// <param name="pbCompatibleProfile">Indicate whether the specified profile is compatible with local system.</param>
        public override void Read(ref List<OverclockProfileData> pCoresDatas, 
                                  ref List<OverclockProfileData> pFrequencyDatas, 
                                  ref List<OverclockProfileData> pGraphicDatas, 
                                  ref List<OverclockProfileData> pVoltageDatas,
                                  out bool pbCompatibleProfile)
        {
            // These out-only overloads enforce compatibility. An incompatible profile yields
            // emptied lists and false.
            pbCompatibleProfile = false;
            List<OverclockProfileData> tempPowerLimitDatas = new List<OverclockProfileData>();
            List<OverclockProfileData> tempUncoreDatas = new List<OverclockProfileData>();

            // Passing false means the data is loaded only if the stored profile matches the
            // current system.
            ReadWinRegistry(ref pCoresDatas, 
                            ref pFrequencyDatas, 
                            ref pGraphicDatas, 
                            ref pVoltageDatas, 
                            ref tempPowerLimitDatas,
                            ref tempUncoreDatas,
                            false,
                            out pbCompatibleProfile);
            // Power-limit entries are not part of this overload's output and are dropped.
            if (tempPowerLimitDatas.Count > 0)
            {
                //Meaningless to mix different power data into the specified list
                tempPowerLimitDatas.Clear();
            }
        }

        /// <summary>
        /// Reads the overclock profile data into a set of object list.
        /// </summary>
        /// <param name="pAllDatas">The expected object list is used to store all the specified overclock profile data. </param>
        /// <param name="pbCompatibleProfile">Indicate whether the specified profile is compatible with local system.</param>
        public override void Read(ref List<OverclockProfileData> pAllDatas, out bool pbCompatibleProfile)
        {
            // Unlike the other overloads that only take an out flag, this one passes true. The
            // flag is reported, but the data is loaded even when the profile is incompatible.
            ReadWinRegistry(ref pAllDatas, 
                            true,
                            out pbCompatibleProfile);
        }

        /// <summary>
        /// Reads the overclock profile data into a set of object list.
        /// </summary>
        /// <param name="pCoresDatas">The expected object list is used to store the specified overclock profile data of CPU cores.</param>
        /// <param name="pFrequencyDatas">The expected object list is used to store the specified overclock profile data of CPU Clock and Memory Clock.</param>
        /// <param name="pGraphicDatas">The expected object list is used to store the specified overclock profile data of Freezy VGA. </param>
        /// <param name="pVoltageDatas">The expected object list is used to store the specified overclock profile data of six voltages in BIOS setup.</param>
        /// <param name="pPowerLimitDatas">The expected object list is used to store the specified overclock profile data of power limit related overclock profile data.</param>
        /// <param name="pbCompatibleProfile">Indicate whether the specified profile is compatible with local system.</param>
        public override void Read(ref List<OverclockProfileData> pCoresDatas, 
                                  ref List<OverclockProfileData> pFrequencyDatas, 
                                  ref List<OverclockProfileData> pGraphicDatas, 
                                  ref List<OverclockProfileData> pVoltageDatas, 
                                  ref List<OverclockProfileData> pPowerLimitDatas, 
                                  out bool pbCompatibleProfile)
        {
            // The result starts as false and is replaced only once the stored XML has been parsed
            // and checked.
            pbCompatibleProfile = false;
            List<OverclockProfileData> tempUncoreDatas = new List<OverclockProfileData>();

            // Compatibility is enforced: nothing is loaded unless the profile matches the current
            // system.
            ReadWinRegistry(ref pCoresDatas, 
                            ref pFrequencyDatas, 
                            ref pGraphicDatas, 
                            ref pVoltageDatas, 
                            ref pPowerLimitDatas,
                            ref tempUncoreDatas,
                            false,
                            out pbCompatibleProfile);
        }

        /// <summary>
        /// Reads the overclock profile data into a set of object list.
        /// </summary>
        /// <param name="pCoresDatas">The expected object list is used to store the specified overclock profile data of CPU cores.</param>
        /// <param name="pFrequencyDatas">The expected object list is used to store the specified overclock profile data of CPU Clock and Memory Clock.</param>
        /// <param name="pGraphicDatas">The expected object list is used to store the specified overclock profile data of Freezy VGA. </param>
        /// <param name="pVoltageDatas">The expected object list is used to store the specified overclock profile data of six voltages in BIOS setup.</param>
        /// <param name="pPowerLimitDatas">The expected object list is used to store the specified overclock profile data of power limit related overclock profile data.</param>
        /// <param name="pUncoreDatas">The expected object list is used to store the specified overclock profile data of uncore profile data.</param>
        /// <param name="pbCompatibleProfile">Indicate whether the specified profile is compatible with local system.</param>
        public override void Read(ref List<OverclockProfileData> pCoresDatas, 
                                  ref List<OverclockProfileData> pFrequencyDatas, 
                                  ref List<OverclockProfileData> pGraphicDatas, 
                                  ref List<OverclockProfileData> pVoltageDatas, 
                                  ref List<OverclockProfileData> pPowerLimitDatas, 
                                  ref List<OverclockProfileData> pUncoreDatas, 
                                  out bool pbCompatibleProfile)
        {
            // Any early return leaves this flag false, for example when the profile is missing or
            // its stored text is empty.
            pbCompatibleProfile = false;

            // The strictest full read: all six categories are filled, but only for a compatible
            // profile.
            ReadWinRegistry(ref pCoresDatas, 
                            ref pFrequencyDatas, 
                            ref pGraphicDatas, 
                            ref pVoltageDatas, 
                            ref pPowerLimitDatas,
                            ref pUncoreDatas,
                            false,
                            out pbCompatibleProfile);
        }

        /// <summary>
        /// Read power data from WinRegistry.
        /// </summary>
        /// <param name="pFrequencyDatas"> The list to response Frequency data</param>
        /// <param name="pPhaseDatas"> The list to response phase data</param>
        /// <param name="pVoltageDatas"> The list to response Voltage data</param>
        public void ReadPower(ref List<OverclockProfileData> pFrequencyDatas, ref List<OverclockProfileData> pPhaseDatas, ref List<OverclockProfileData> pVoltageDatas)
        {
            // Reads the same registry value as the overclock reads, parsed into power categories
            // instead. No compatibility check is made.
            ReadWinRegistry_Power(ref pFrequencyDatas, 
                            ref pPhaseDatas, 
                            ref pVoltageDatas);
        }

        /// <summary>
        /// Writes the overclock profile data into a specified overclock profile.
        /// </summary>
        /// <param name="profileIndex">The specified overclock profile index.</param>
        /// <param name="coresDatas">The object list contains the overclock profile data of CPU cores.</param>
        /// <param name="frequencyDatas">The object list contains the overclock profile data of CPU Clock and Memory Clock.</param>
        /// <param name="graphicDatas">The object list contains the overclock profile data of Freezy VGA.</param>
        /// <param name="voltageDatas">The object list contains the overclock profile data of six voltages in BIOS setup.</param>
        public override void Write(int profileIndex, 
                                  ref List<OverclockProfileData> coresDatas, 
                                  ref List<OverclockProfileData> frequencyDatas, 
                                  ref List<OverclockProfileData> graphicDatas, 
                                  ref List<OverclockProfileData> voltageDatas)
        {
            // The full writer requires lists for every category. The categories this overload does
            // not take are written from empty lists.
            List<OverclockProfileData> tempPowerLimitDatas = new List<OverclockProfileData>();
            List<OverclockProfileData> tempUncoreDatas = new List<OverclockProfileData>();

            // Replaces the entire stored value for ProfileName. Any power-limit or uncore data
            // previously saved under that name is not carried over.
            WriteWinRegistry(profileIndex, 
                             ref coresDatas, 
                             ref frequencyDatas, 
                             ref graphicDatas, 
                             ref voltageDatas, 
                             ref tempPowerLimitDatas,
                             ref tempUncoreDatas);
        }

        /// <summary>
        /// Writes the overclock profile data into a specified overclock profile.
        /// </summary>
        /// <param name="profileIndex">The specified overclock profile index.</param>
        /// <param name="coresDatas">The object list contains the overclock profile data of CPU cores.</param>
        /// <param name="frequencyDatas">The object list contains the overclock profile data of CPU Clock and Memory Clock.</param>
        /// <param name="graphicDatas">The object list contains the overclock profile data of Freezy VGA.</param>
        /// <param name="voltageDatas">The object list contains the overclock profile data of six voltages in BIOS setup.</param>
        /// <param name="powerLimitDatas">The object list contains the overclock profile data of power limit related overclock profile data.</param>
        public override void Write(int profileIndex, 
                                  ref List<OverclockProfileData> coresDatas, 
                                  ref List<OverclockProfileData> frequencyDatas, 
                                  ref List<OverclockProfileData> graphicDatas, 
                                  ref List<OverclockProfileData> voltageDatas, 
                                  ref List<OverclockProfileData> powerLimitDatas)
        {
            // Uncore data is written as an empty list, so it is lost from a previously saved
            // profile of the same name.
            List<OverclockProfileData> tempUncoreDatas = new List<OverclockProfileData>();

            // Throws ArgumentException when the cores or voltage list is empty.
            WriteWinRegistry(profileIndex, 
                             ref coresDatas, 
                             ref frequencyDatas, 
                             ref graphicDatas, 
                             ref voltageDatas, 
                             ref powerLimitDatas,
                             ref tempUncoreDatas);
        }

        /// <summary>
        /// Writes the overclock profile data into a specified overclock profile.
        /// </summary>
        /// <param name="profileIndex">The specified overclock profile index.</param>
        /// <param name="coresDatas">The object list contains the overclock profile data of CPU cores.</param>
        /// <param name="frequencyDatas">The object list contains the overclock profile data of CPU Clock and Memory Clock.</param>
        /// <param name="graphicDatas">The object list contains the overclock profile data of Freezy VGA.</param>
        /// <param name="voltageDatas">The object list contains the overclock profile data of six voltages in BIOS setup.</param>
        /// <param name="powerLimitDatas">The object list contains the overclock profile data of power limit related overclock profile data.</param>
        /// <param name="uncoreDatas">The object list contains the overclock profile data of uncore profile data.</param>
        public override void Write(int profileIndex, 
                                  ref List<OverclockProfileData> coresDatas, 
                                  ref List<OverclockProfileData> frequencyDatas, 
                                  ref List<OverclockProfileData> graphicDatas, 
                                  ref List<OverclockProfileData> voltageDatas, 
                                  ref List<OverclockProfileData> powerLimitDatas,
                                  ref List<OverclockProfileData> uncoreDatas)
        {
            // Every category is written in one string value, so a failure leaves the previous
            // value in place rather than a partly written one.
            WriteWinRegistry(profileIndex, 
                             ref coresDatas, 
                             ref frequencyDatas, 
                             ref graphicDatas, 
                             ref voltageDatas, 
                             ref powerLimitDatas,
                             ref uncoreDatas);
        }

        /// <summary>
        /// Writes the overclock profile data into a specified overclock profile.
        /// </summary>
        /// <param name="profileIndex">The specified overclock profile index.</param>
        /// <param name="allDatas">The object list contains all the overclock profile data.</param>
        public override void Write(int profileIndex, ref List<OverclockProfileData> allDatas)
        {
            // The flat-list write has no empty-list check, unlike the categorised writes.
            WriteWinRegistry(profileIndex, ref allDatas);
        }

        /// <summary>
        /// Deletes the specified overclock profile from the winregistry.
        /// </summary>
        public override void DeleteFile()
        {
            // A missing profile, or missing key or name, is treated as nothing to delete, and no
            // error is raised.
            if (m_registryKeyManager == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(Subkey))
            {
                return;
            }

            if (string.IsNullOrEmpty(ProfileName))
            {
                return;
            }

            // Checking the key and the value first keeps DeleteValue from being called for names
            // that are not there.
            if (!m_registryKeyManager.IsSubkeyExist(BaseKey, Subkey))
            {
                return;
            }

            if (!m_registryKeyManager.IsValueNameExist(BaseKey, Subkey, ProfileName))
            {
                return;
            }

            // Any failure from the registry, such as lacking rights to change the key, is
            // swallowed. The caller cannot tell whether the value was actually removed.
            try
            {
                m_registryKeyManager.DeleteValue(BaseKey, Subkey, ProfileName);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Write power data into WinRegistry
        /// </summary>
        /// <param name="frequencyDatas"> The list for Frequency </param>
        /// <param name="phaseDatas"> The list for Phase </param>
        /// <param name="voltageDatas"> The list for Voltage </param>
        public void WritePower(ref List<OverclockProfileData> frequencyDatas, ref List<OverclockProfileData> phaseDatas, ref List<OverclockProfileData> voltageDatas)
        {
            // Writes under the same value name as the full profile, so it replaces any overclock
            // profile XML stored for ProfileName with power-only XML.
            WriteWinRegistry_Power(ref frequencyDatas, ref phaseDatas, ref voltageDatas);
        }
        #endregion //Member Function

        #region Private Function
        /// <summary>
        /// Initializes the necessary objects and variables when instance a new object.
        /// </summary>
        /// <param name="productName">The product name of motherboard product.</param>
        /// <param name="folderName">The folder name of the specified file path.</param>
        /// <param name="targetProfileName"> The specific overclock profile name. </param>
        private void InitObjects(string productName, string folderName, string targetProfileName)
        {
            // Any failure while building or creating the keys propagates to the constructor, so no
            // instance is returned in that case.
            try
            {
                if (m_registryKeyManager == null)
                {
                    m_registryKeyManager = new RegistryKeyHandle();
                }

                // RegistryNorranoKeyPath.Get fills three paths. They are created below in the
                // order given, so each parent key exists before its child.
                string tempfirstTypePath = string.Empty;
                string tempsecondTempPath = string.Empty;
                string tempThridTempPath = string.Empty;

                ProfileName = targetProfileName;

                ProductName = productName;

                // Profiles live under the local machine hive, so they are shared by all users of
                // the computer. Creating or writing keys there normally needs elevated rights.
                BaseKey = RegistryHive.LocalMachine;

                // Only the third path is kept as Subkey. The first two are used only to create the
                // parent keys.
                RegistryNorranoKeyPath.Get(productName, REG_SUBKEY_FOLDER, true, 
                                        out tempfirstTypePath, out tempsecondTempPath, out tempThridTempPath);

                Subkey = tempThridTempPath;

                // Creation is skipped when a key already exists, so building several instances
                // repeats no work and leaves existing profiles untouched.
                if (!m_registryKeyManager.IsSubkeyExist(BaseKey, tempfirstTypePath))
                {
                    m_registryKeyManager.CreateSubKey(BaseKey, tempfirstTypePath);
                }

                if (!m_registryKeyManager.IsSubkeyExist(BaseKey, tempsecondTempPath))
                {
                    m_registryKeyManager.CreateSubKey(BaseKey, tempsecondTempPath);
                }

                if (!m_registryKeyManager.IsSubkeyExist(BaseKey, tempThridTempPath))
                {
                    m_registryKeyManager.CreateSubKey(BaseKey, tempThridTempPath);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Works this object to detect whether the specific overclock profile name is exist.
        /// </summary>
        /// <returns>A bool value indicates whether the specific overclock profile name is exist.</returns>
        private bool CheckProfileExist()
        {
            // Returns false as soon as any piece is missing, so callers can use this as the single
            // gate before reading.
            bool bExist = false;
            string strGetValue = string.Empty;

            if (m_registryKeyManager == null)
            {
                return bExist;
            }

            if (string.IsNullOrEmpty(Subkey))
            {
                return bExist;
            }

            // An empty name would address the key's default value, so it is treated as no profile.
            if (string.IsNullOrEmpty(ProfileName))
            {
                return bExist;
            }

            if (!m_registryKeyManager.IsSubkeyExist(BaseKey, Subkey))
            {
                return bExist;
            }

            strGetValue = ProfileName;
            // Only the presence of the value name is tested. A value holding empty or malformed
            // text still counts as existing.
            if (!m_registryKeyManager.IsValueNameExist(BaseKey, Subkey, strGetValue))
            {
                return bExist;
            }

            bExist = true;

            return bExist;
        }

        /// <summary>
        /// Works this object to read the overclock profile data from a specified winregistry.
        /// </summary>
        /// <param name="pCoresDatas">The object list contains the overclock profile data of CPU cores.</param>
        /// <param name="pFrequencyDatas">The object list contains the overclock profile data of CPU Clock and Memory Clock.</param>
        /// <param name="pGraphicDatas">The object list contains the overclock profile data of Freezy VGA.</param>
        /// <param name="pVoltageDatas">The object list contains the overclock profile data of six voltages in BIOS setup.</param>
        /// <param name="pPowerLimitDatas">The object list contains the overclock profile data of power limit related overclock profile data.</param>
        /// <param name="pUncoreDatas">The object list contains the overclock profile data of uncore profile data.</param>
        /// <param name="bIgnoreCompatibleCheck">Indicate whether considerring the compatible check between profile and system (CPU + motherboard)</param>
        /// <param name="pbCompatibleProfile">Response the final explore result after compatible check.</param>
        private void ReadWinRegistry(ref List<OverclockProfileData> pCoresDatas,
                                     ref List<OverclockProfileData> pFrequencyDatas,
                                     ref List<OverclockProfileData> pGraphicDatas,
                                     ref List<OverclockProfileData> pVoltageDatas,
                                     ref List<OverclockProfileData> pPowerLimitDatas,
                                     ref List<OverclockProfileData> pUncoreDatas,
                                     bool bIgnoreCompatibleCheck,
                                     out bool pbCompatibleProfile)
        {
            // The profile text is read once and parsed twice: as a document for the compatibility
            // check on the root, and as an element to fill the output lists.
            string tempProfileStream = string.Empty;
            XDocument xmlDoc = null;
            XElement xmlLayerElement = null;

            pbCompatibleProfile = false;

            // Returns before any list is touched, so a missing profile leaves the caller's lists
            // as they were.
            if (!CheckProfileExist())
            {
                return;
            }

            // These repeat checks CheckProfileExist has already passed. They keep the method from
            // dereferencing anything that is missing.
            if (m_registryKeyManager == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(Subkey))
            {
                return;
            }

            if (string.IsNullOrEmpty(ProfileName))
            {
                return;
            }

            //Refresh the output datas if necessary
            if (pCoresDatas.Count > 0)
            {
                pCoresDatas.Clear();
            }

            if (pFrequencyDatas.Count > 0)
            {
                pFrequencyDatas.Clear();
            }

            if (pGraphicDatas.Count > 0)
            {
                pGraphicDatas.Clear();
            }

            if (pVoltageDatas.Count > 0)
            {
                pVoltageDatas.Clear();
            }

            if (pPowerLimitDatas.Count > 0)
            {
                pPowerLimitDatas.Clear();
            }

            if (pUncoreDatas.Count > 0)
            {
                pUncoreDatas.Clear();
            }

            try
            {
                m_registryKeyManager.ReadStringValue(BaseKey, Subkey, ProfileName, out tempProfileStream);
                // An empty stored value returns with the lists already emptied and compatibility
                // false.
                if (string.IsNullOrEmpty(tempProfileStream))
                {
                    return;
                }

                // Malformed XML throws from Parse and reaches the caller after the lists have been
                // emptied.
                xmlDoc = XDocument.Parse(tempProfileStream);
                // The verdict is stored before the ignore flag is consulted, so callers that
                // ignore compatibility still learn the result.
                pbCompatibleProfile = CheckRootAttribute(xmlDoc);
                // Skipping the load here leaves the lists empty, which callers can distinguish
                // only through the returned flag.
                if (!bIgnoreCompatibleCheck && !pbCompatibleProfile)
                {
                    return;
                }

                xmlLayerElement = XElement.Parse(tempProfileStream);

                // Fills the output lists from the element's children according to their category.
                UpdateOutputDataStructure(xmlLayerElement, 
                                          ref pCoresDatas, 
                                          ref pFrequencyDatas, 
                                          ref pGraphicDatas, 
                                          ref pVoltageDatas, 
                                          ref pPowerLimitDatas,
                                          ref pUncoreDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Works this object to write the overclock profile data into a specified winregistry.
        /// </summary>
        /// <param name="profileIndex"> The specified overclock profile index.</param>
        /// <param name="coresDatas">The object list contains the overclock profile data of CPU cores.</param>
        /// <param name="frequencyDatas">The object list contains the overclock profile data of CPU Clock and Memory Clock.</param>
        /// <param name="graphicDatas">The object list contains the overclock profile data of Freezy VGA.</param>
        /// <param name="voltageDatas">The object list contains the overclock profile data of six voltages in BIOS setup.</param>
        /// <param name="powerLimitDatas">The object list contains the overclock profile data of power limit related overclock profile data.</param>
        /// <param name="uncoreDatas">The object list contains the overclock profile data of uncore profile data.</param>
        private void WriteWinRegistry(int profileIndex,
                                      ref List<OverclockProfileData> coresDatas,
                                      ref List<OverclockProfileData> frequencyDatas,
                                      ref List<OverclockProfileData> graphicDatas,
                                      ref List<OverclockProfileData> voltageDatas,
                                      ref List<OverclockProfileData> powerLimitDatas,
                                      ref List<OverclockProfileData> uncoreDatas)
        {
            // Validation comes first. A missing key or a blank name returns silently, while
            // missing core or voltage data throws, so the two failures look different to the
            // caller.
            XElement xmlLayerElement = null;

            if (m_registryKeyManager == null)
            {
                return;
            }

            // IsNullOrWhiteSpace already covers the empty case. Names made only of spaces are
            // rejected on write, though reads and deletes accept them.
            if (string.IsNullOrEmpty(Subkey) || string.IsNullOrWhiteSpace(Subkey))
            {
                return;
            }

            if (string.IsNullOrEmpty(ProfileName) || string.IsNullOrWhiteSpace(ProfileName))
            {
                return;
            }

            // A profile must carry at least one core entry and one voltage entry. The frequency,
            // graphic, power-limit and uncore lists may be empty.
            if (coresDatas.Count == 0 || voltageDatas.Count == 0)
            {
                throw new ArgumentException();
            }

            try
            {
                GenerateXmlContent(profileIndex, 
                                    coresDatas, 
                                    frequencyDatas, 
                                    graphicDatas, 
                                    voltageDatas, 
                                    powerLimitDatas,
                                    uncoreDatas,
                                    out xmlLayerElement);

                // If no XML is produced, the existing stored value is left unchanged.
                if (xmlLayerElement == null)
                {
                    return;
                }

                // Overwrites the value in a single registry write. The XML text is stored with its
                // indentation, as produced by ToString.
                m_registryKeyManager.WriteStringValue(BaseKey, Subkey, ProfileName, xmlLayerElement.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Read power data from WinRegistry.
        /// </summary>
        /// <param name="pFrequencyDatas"> The list to response Frequency data</param>
        /// <param name="pPhaseDatas"> The list to response phase data</param>
        /// <param name="pVoltageDatas"> The list to response Voltage data</param>
        private void ReadWinRegistry_Power(ref List<OverclockProfileData> pFrequencyDatas, ref List<OverclockProfileData> pPhaseDatas, ref List<OverclockProfileData> pVoltageDatas)
        {
            // Unlike the overclock reads, this path performs no compatibility check and does not
            // empty the output lists first.
            string tempProfileStream = string.Empty;
            XElement xmlLayerElement = null;

            // A missing profile leaves the caller's lists unchanged.
            if (!CheckProfileExist())
            {
                return;
            }

            if (m_registryKeyManager == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(Subkey))
            {
                return;
            }

            if (string.IsNullOrEmpty(ProfileName))
            {
                return;
            }

            try
            {
                m_registryKeyManager.ReadStringValue(BaseKey, Subkey, ProfileName, out tempProfileStream);
                // Empty stored text is treated the same as a missing profile.
                if (string.IsNullOrEmpty(tempProfileStream))
                {
                    return;
                }

                // Malformed stored text throws here before any list is filled.
                XDocument xmlDoc = XDocument.Parse(tempProfileStream);
                xmlLayerElement = XElement.Parse(tempProfileStream);

                // Fills only the frequency, phase and voltage lists from the stored element.
                UpdateOutputPowerDataStructure(xmlLayerElement,
                                                ref pFrequencyDatas,
                                                ref pPhaseDatas,
                                                ref pVoltageDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Works this object to read the overclock profile data from a specified winregistry.
        /// </summary>
        /// <param name="pallDatas">The object list contains all the specified overclock profile data.</param>
        /// <param name="bIgnoreCompatibleCheck">Indicate whether considerring the compatible check between profile and system (CPU + motherboard)</param>
        /// <param name="pbCompatibleProfile">Response the final explore result after compatible check.</param>
        private void ReadWinRegistry(ref List<OverclockProfileData> pallDatas, bool bIgnoreCompatibleCheck, out bool pbCompatibleProfile)
        {
            // The flat-list reader follows the same steps as the categorised one, but never
            // empties pallDatas, so entries are added to whatever the list already holds.
            string tempProfileStream = string.Empty;
            XDocument xmlDoc = null;
            XElement xmlLayerElement = null;

            pbCompatibleProfile = false;

            // A missing profile returns false with pallDatas unchanged.
            if (!CheckProfileExist())
            {
                return;
            }

            if (m_registryKeyManager == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(Subkey))
            {
                return;
            }

            if (string.IsNullOrEmpty(ProfileName))
            {
                return;
            }

            try
            {
                m_registryKeyManager.ReadStringValue(BaseKey, Subkey, ProfileName, out tempProfileStream);
                // Empty stored text returns false without touching the list.
                if (string.IsNullOrEmpty(tempProfileStream))
                {
                    return;
                }

                xmlDoc = XDocument.Parse(tempProfileStream);
                // Reported to the caller even when bIgnoreCompatibleCheck is true.
                pbCompatibleProfile = CheckRootAttribute(xmlDoc);
                // An incompatible profile under enforcement leaves the list as it was passed in.
                if (!bIgnoreCompatibleCheck && !pbCompatibleProfile)
                {
                    return;
                }

                xmlLayerElement = XElement.Parse(tempProfileStream);

                UpdateOutputDataStructure(xmlLayerElement, ref pallDatas);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Works this object to write the overclock profile data into a specified winregistry.
        /// </summary>
        /// <param name="profileIndex"> The specified overclock profile index.</param>
        /// <param name="allDatas">The object list contains all the overclock profile data.</param>
        private void WriteWinRegistry(int profileIndex, ref List<OverclockProfileData> allDatas)
        {
            // No check on the content of allDatas is made here, so an empty list is passed
            // straight to the XML generator.
            XElement xmlLayerElement = null;

            if (m_registryKeyManager == null)
            {
                return;
            }

            // Whitespace-only key paths and names return without writing anything.
            if (string.IsNullOrEmpty(Subkey) || string.IsNullOrWhiteSpace(Subkey))
            {
                return;
            }

            if (string.IsNullOrEmpty(ProfileName) || string.IsNullOrWhiteSpace(ProfileName))
            {
                return;
            }

            try
            {
                GenerateXmlContent(profileIndex, allDatas, out xmlLayerElement);

                // A null result leaves any existing stored value intact.
                if (xmlLayerElement == null)
                {
                    return;
                }

                // Replaces the whole value stored under ProfileName.
                m_registryKeyManager.WriteStringValue(BaseKey, Subkey, ProfileName, xmlLayerElement.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Write power data into WinRegistry
        /// </summary>
        /// <param name="frequencyDatas"> The list for Frequency </param>
        /// <param name="phaseDatas"> The list for Phase </param>
        /// <param name="voltageDatas"> The list for Voltage </param>
        private void WriteWinRegistry_Power(ref List<OverclockProfileData> frequencyDatas, ref List<OverclockProfileData> phaseDatas, ref List<OverclockProfileData> voltageDatas)
        {
            // Shares the value name with the overclock profile, so the last writer of either kind
            // decides what the value holds.
            XElement xmlLayerElement = null;

            if (m_registryKeyManager == null)
            {
                return;
            }

            // Whitespace-only names return silently, without writing.
            if (string.IsNullOrEmpty(Subkey) || string.IsNullOrWhiteSpace(Subkey))
            {
                return;
            }

            if (string.IsNullOrEmpty(ProfileName) || string.IsNullOrWhiteSpace(ProfileName))
            {
                return;
            }

            try
            {
                // No list is required to be non-empty here, unlike the categorised overclock
                // write.
                GeneratePowerXmlContent(frequencyDatas, phaseDatas, voltageDatas, out xmlLayerElement);

                // Nothing is written when no XML is produced, so the previous value survives.
                if (xmlLayerElement == null)
                {
                    return;
                }

                // Overwrites any overclock profile XML previously stored under this name.
                m_registryKeyManager.WriteStringValue(BaseKey, Subkey, ProfileName, xmlLayerElement.ToString());
            }
            catch
            {
                throw;
            }
        }
        #endregion //Private Function
    }
}
