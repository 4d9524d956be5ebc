/*
 * Records the processor signature and the motherboard BIOS version and model under a per-project
 * registry subkey in HKEY_LOCAL_MACHINE, and later compares the current hardware against those
 * stored values. The abstract base builds the subkey path and holds the shared motherboard and
 * registry objects; the AMD and Intel subclasses read the processor vendor and signature and
 * create those objects in their constructors, which run after the base constructor has already set
 * ProjectName and SubkeyPath. CreateHardwareRegInfo writes the values, and IsHardwareDifferent
 * compares them and records in ChangeStatus the first kind of change it finds. Registry read
 * failures are caught and reported as no difference.
 */
using System;
using System.ServiceProcess;
using System.Management;
using W = Norrano.WinRegistry;
using C = Norrano.Processor;
using M = Norrano.ComputerSystemHardware.Mainboard;

namespace Norrano.EnvironmentControl.Diagnostics
{
    /// <summary>
    /// Base for the vendor-specific helpers; every registry access goes to LocalMachine under
    /// SubkeyPath, which joins the root path, the project name and the Verification folder with
    /// backslashes.
    /// </summary>
    internal abstract class HardwareAssistance
    {
        #region ** Consts / Statics**

        /// <summary>
        /// Last segment of the subkey path; the three value names below are the entries kept in
        /// that subkey.
        /// </summary>
        protected const string          REG_SUBKEY_FOLDER           = "Verification";
        protected const string          REG_DEFAULT_PROJECT_NAME    = "ThermalConsole";
        /// <summary>
        /// Stored as a DWORD; the BIOS version and model are stored as strings.
        /// </summary>
        protected const string          REG_CPU_SIGNATURE_NAME      = "ProcessorSignature";
        protected const string          REG_MB_VERSION_NAME         = "MoboBiosVersion";
        protected const string          REG_MB_MODEL_NAME           = "MoboModel";

        #endregion

        #region ** Members **

        /// <summary>
        /// Created by the subclass constructors, so it is null while the base constructor runs;
        /// CheckBiosDifferent and CheckModelDifferent report no difference while it is null.
        /// </summary>
        protected M.Motherboard                       m_mbInfo;
        /// <summary>
        /// Shared handle for writes and comparisons, also created only by the subclass
        /// constructors; IsHardwareRegInfoExist uses its own fresh handle instead.
        /// </summary>
        protected W.RegistryKeyHandle                 m_regHandler;

        #endregion

        #region ** Constructors / Desctructors **

        /// <summary>
        /// Runs before any subclass constructor, so the default project name and its subkey path
        /// are in place before the processor and motherboard objects exist.
        /// </summary>
        public HardwareAssistance()
        {
            InitBaseObjects( REG_DEFAULT_PROJECT_NAME );
        }

        #endregion

        #region ** Properties **

        public string ProjectName
        {
            get;
            protected set;
        }

        public string SubkeyPath
        {
            get;
            protected set;
        }

        /// <summary>
        /// Set to HwChange_None by InitBaseObjects; only the subclasses' IsHardwareDifferent
        /// changes it, and only when it finds a difference, so a later call that finds none leaves
        /// the earlier value in place.
        /// </summary>
        public HadwareChangeStatus ChangeStatus
        {
            get;
            protected set;
        }

        public C.ProcessorVendors ProcessorVendor
        {
            get;
            protected set;
        }

        /// <summary>
        /// Read from the processor at construction and compared with the stored DWORD; it is not
        /// refreshed afterwards.
        /// </summary>
        public UInt32 ProcessorSignature
        {
            get;
            protected set;
        }

        #endregion

        #region ** Methods **

        /// <summary>
        /// An empty name is ignored; otherwise the project name and subkey path are rebuilt and
        /// ChangeStatus goes back to HwChange_None. Values already written under the old subkey
        /// stay where they are.
        /// </summary>
        public virtual void ChangeProjectName( string projectName )
        {
            if ( projectName.Length == 0 )
            {
                return;
            }

            InitBaseObjects( projectName );
        }

        /// <summary>
        /// Creates the motherboard object if needed and rewrites only the stored model from it,
        /// leaving the stored signature and BIOS version as they were.
        /// </summary>
        public virtual void RenewModelInfo()
        {
            if ( m_mbInfo == null )
            {
                m_mbInfo                        = new M.Motherboard();
            }

            RenewModelInfo( m_mbInfo.Model );
        }

        /// <summary>
        /// A null or empty model writes nothing; the value goes under the current SubkeyPath, so a
        /// later ChangeProjectName points comparisons elsewhere.
        /// </summary>
        public virtual void RenewModelInfo( string mothboardModel )
        {
            if ( string.IsNullOrEmpty( mothboardModel ) )
            {
                return;
            }

            m_regHandler.WriteStringValue( Microsoft.Win32.RegistryHive.LocalMachine
            , SubkeyPath, REG_MB_MODEL_NAME, mothboardModel );
        }

        /// <summary>
        /// True when either the BIOS version or the model differs; unlike IsHardwareDifferent it
        /// never touches ChangeStatus.
        /// </summary>
        public virtual bool IsBiosVersionAndModelDifferent()
        {
            return CheckBiosVersionAndModelDifferent();
        }

        public virtual bool IsBiosDifferent()
        {
            return CheckBiosDifferent();
        }

        public virtual bool IsModelDifferent()
        {
            return CheckModelDifferent();
        }

        #endregion

        #region ** Functions (abstract) **

        public abstract void CreateHardwareRegInfo();
        public abstract bool IsHardwareDifferent();
        public abstract bool IsProcessorDifferent();

        #endregion

        #region ** Functions **

        /// <summary>
        /// A missing value, a read error or a stored signature of 0 all count as absent.
        /// </summary>
        public virtual bool IsHardwareRegInfoExist()
        {
            bool status                         = false;
            UInt32 data                         = 0;
            W.RegistryKeyHandle regHandler      = new W.RegistryKeyHandle();

            try
            {
                regHandler.ReadDwordValue( Microsoft.Win32.RegistryHive.LocalMachine
                    , SubkeyPath, REG_CPU_SIGNATURE_NAME, out data );

                // A stored signature of 0 is treated the same as no value at all.
                status                          = ( data != 0 ) ? true : false;
            }
            catch
            {
                status                          = false;
            }

            return status;
        }

        protected bool CheckBiosVersionAndModelDifferent()
        {
            bool status     = false;
            bool biosStatus = false;
            bool modelStatus= false;

            try
            {
                // Both checks run, BIOS first; each one already returns false on its own read
                // error.
                biosStatus                      = CheckBiosDifferent();

                modelStatus                     = CheckModelDifferent();

                status                          = ( biosStatus || modelStatus ) ? true : false;
            }
            catch
            {
                status                          = false;
            }

            return status;
        }

        protected bool CheckBiosDifferent()
        {
            bool status                         = false;
            string data                         = string.Empty;

            // Without motherboard data no comparison is made, so the result is not different.
            if ( m_mbInfo == null )
            {
                return status;
            }

            try
            {
                m_regHandler.ReadStringValue( Microsoft.Win32.RegistryHive.LocalMachine
                    , SubkeyPath, REG_MB_VERSION_NAME, out data );

                // Exact, case-sensitive match, so a BIOS string that differs only in case counts
                // as changed; a read error lands in the catch and counts as unchanged.
                status                          = ( m_mbInfo.BiosVersion != data ) ? true : false;
            }
            catch
            {
                status                          = false;
            }

            return status;
        }

        protected bool CheckModelDifferent()
        {
            bool status                         = false;
            string data                         = string.Empty;

            if ( m_mbInfo == null )
            {
                return status;
            }

            try
            {
                m_regHandler.ReadStringValue( Microsoft.Win32.RegistryHive.LocalMachine
                    , SubkeyPath, REG_MB_MODEL_NAME, out data );

                // Unlike the BIOS check, this comparison ignores case, so a stored "abc" against a
                // current "ABC" is not a change.
                status                          = ( string.Compare( m_mbInfo.Model, data, true ) == 0 ) ? false : true;
            }
            catch
            {
                status                          = false;
            }

            return status;
        }

        /// <summary>
        /// ProjectName must be set before RetrieveSubKey, which reads it to build the path.
        /// </summary>
        protected void InitBaseObjects( string projectName )
        {
            ProjectName                         = projectName;
            ChangeStatus                        = HadwareChangeStatus.HwChange_None;

            string subkeyPath                   = string.Empty;
            RetrieveSubKey( ref subkeyPath );
            SubkeyPath                          = subkeyPath;
        }

        protected void RetrieveSubKey( ref string pSubkey )
        {
            string rootPath;
            W.RegistryNorranoKeyPath.Get( out rootPath );

            // For the default project the result is the root path returned by the registry helper
            // followed by \ThermalConsole\Verification.
            pSubkey                             = string.Format( "{0}\\{1}\\{2}", rootPath, ProjectName, REG_SUBKEY_FOLDER );
        }

        #endregion
    }

    /// <summary>
    /// AMD helper: compares the processor signature as well as the BIOS version and model.
    /// </summary>
    internal class AmdHardwareAid : HardwareAssistance
    {
        #region ** Constructors / Desctructors **

        public AmdHardwareAid()
        {
            InitObjects( null );
        }

        #endregion

        #region ** Functions **

        public override void CreateHardwareRegInfo()
        {
            CreateInfo();
        }

        /// <summary>
        /// Checks in a fixed priority, processor, then BIOS version, then model, and stops at the
        /// first difference, so ChangeStatus names only that one even when several changed.
        /// </summary>
        public override bool IsHardwareDifferent()
        {
            bool status                         = false;

            status                              = CheckProcessorDifferent();

            if ( status )
            {
                ChangeStatus                    = HadwareChangeStatus.HwChange_Processor;
                return status;
            }

            status                              = CheckBiosDifferent();

            if ( status )
            {
                ChangeStatus                    = HadwareChangeStatus.HwChange_BiosVersion;
                return status;
            }

            
            status                              = CheckModelDifferent();

            if ( status )
            {
                ChangeStatus                    = HadwareChangeStatus.HwChange_MotherboardModel;
                return status;
            }

            return status;
        }

        public override bool IsProcessorDifferent()
        {
            return CheckProcessorDifferent();
        }

        /// <summary>
        /// Reads the vendor and signature once and creates the motherboard and registry objects
        /// only when they are missing, keeping any that already exist.
        /// </summary>
        private void InitObjects( C.GenericCPU genericCpu )
        {
            C.ProcessorVendors vendor           = 0;
            UInt32 signature                    = 0;

            C.ProcessorInterpretor.GetManuature( out vendor, out signature );
            ProcessorVendor                     = vendor;
            ProcessorSignature                  = signature;

            if ( m_mbInfo == null )
            {
                m_mbInfo                        = new M.Motherboard();
            }

            if ( m_regHandler == null )
            {
                m_regHandler                    = new W.RegistryKeyHandle();
            }
        }
        
        /// <summary>
        /// Creates the subkey if absent, then writes the signature as a DWORD and, when motherboard
        /// data exists, the BIOS version and model as strings, overwriting earlier values.
        /// </summary>
        private void CreateInfo()
        {
            UInt32 data                         = 0;

            if ( !m_regHandler.IsSubkeyExist( Microsoft.Win32.RegistryHive.LocalMachine, SubkeyPath ) )
            {
                m_regHandler.CreateSubKey( Microsoft.Win32.RegistryHive.LocalMachine, SubkeyPath );
            }

            data                                = ProcessorSignature;
            m_regHandler.WriteDwordValue( Microsoft.Win32.RegistryHive.LocalMachine
                , SubkeyPath, REG_CPU_SIGNATURE_NAME, data );

            if ( m_mbInfo != null )
            {
                m_regHandler.WriteStringValue( Microsoft.Win32.RegistryHive.LocalMachine
                , SubkeyPath, REG_MB_VERSION_NAME, m_mbInfo.BiosVersion );

                m_regHandler.WriteStringValue( Microsoft.Win32.RegistryHive.LocalMachine
                , SubkeyPath, REG_MB_MODEL_NAME, m_mbInfo.Model );
            }
        }

        /// <summary>
        /// A missing value or a read error counts as unchanged; otherwise any mismatch with the
        /// current signature is a change.
        /// </summary>
        private bool CheckProcessorDifferent()
        {
            bool status = false;
            UInt32 data = 0;

            try
            {   
                // --- CPU Info ---
                m_regHandler.ReadDwordValue( Microsoft.Win32.RegistryHive.LocalMachine
                    , SubkeyPath, REG_CPU_SIGNATURE_NAME, out data );

                status                          = ( ProcessorSignature != data ) ? true : false;
                if ( status )
                {
                    return status;
                }
            }
            catch
            {
                status                          = false;
            }

            return status;
        }

        #endregion
    }

    /// <summary>
    /// Intel helper: stores the same three values as the AMD helper, but its IsHardwareDifferent
    /// leaves the processor out.
    /// </summary>
    internal class IntelHardwareAid : HardwareAssistance
    {
        #region ** Constructors / Desctructors **

        public IntelHardwareAid()
        {
            InitObjects( null );
        }

        #endregion

        #region ** Functions **

        public override void CreateHardwareRegInfo()
        {
            CreateInfo();
        }

        /// <summary>
        /// Only the BIOS version and then the model are checked, so ChangeStatus is never set to
        /// HwChange_Processor here; IsProcessorDifferent does the processor comparison on its own.
        /// </summary>
        public override bool IsHardwareDifferent()
        {
            bool status                         = false;

            status                              = CheckBiosDifferent();

            if ( status )
            {
                ChangeStatus                    = HadwareChangeStatus.HwChange_BiosVersion;
                return status;
            }


            status                              = CheckModelDifferent();

            if ( status )
            {
                ChangeStatus                    = HadwareChangeStatus.HwChange_MotherboardModel;
                return status;
            }

            return status;
        }

        public override bool IsProcessorDifferent()
        {
            return CheckProcessorDifferent();
        }

        /// <summary>
        /// Same setup as the AMD helper: vendor and signature are read once, and missing shared
        /// objects are created.
        /// </summary>
        private void InitObjects( C.GenericCPU genericCpu )
        {
            Norrano.Processor.ProcessorVendors vendor = 0;
            uint signature = 0;

            Norrano.Processor.ProcessorInterpretor.GetManuature( out vendor, out signature );
            ProcessorVendor                     = vendor;
            ProcessorSignature                  = signature;

            if ( m_mbInfo == null )
            {
                m_mbInfo                        = new M.Motherboard();
            }

            if ( m_regHandler == null )
            {
                m_regHandler                    = new W.RegistryKeyHandle();
            }
        }
        
        /// <summary>
        /// Writes the same three values in the same way as the AMD helper, creating the subkey
        /// first when needed.
        /// </summary>
        private void CreateInfo()
        {
            UInt32 data = 0;

            if ( !m_regHandler.IsSubkeyExist( Microsoft.Win32.RegistryHive.LocalMachine, SubkeyPath ) )
            {
                m_regHandler.CreateSubKey( Microsoft.Win32.RegistryHive.LocalMachine, SubkeyPath );
            }

            data                                = ProcessorSignature;
            m_regHandler.WriteDwordValue( Microsoft.Win32.RegistryHive.LocalMachine
                , SubkeyPath, REG_CPU_SIGNATURE_NAME, data );

            if ( m_mbInfo != null )
            {
                m_regHandler.WriteStringValue( Microsoft.Win32.RegistryHive.LocalMachine
                , SubkeyPath, REG_MB_VERSION_NAME, m_mbInfo.BiosVersion );

                m_regHandler.WriteStringValue( Microsoft.Win32.RegistryHive.LocalMachine
                , SubkeyPath, REG_MB_MODEL_NAME, m_mbInfo.Model );
            }
        }

        /// <summary>
        /// Same comparison as the AMD helper; a read error or missing value means unchanged.
        /// </summary>
        private bool CheckProcessorDifferent()
        {
            bool status = false;
            UInt32 data = 0;

            try
            {   
                // --- CPU Info ---
                m_regHandler.ReadDwordValue( Microsoft.Win32.RegistryHive.LocalMachine
                    , SubkeyPath, REG_CPU_SIGNATURE_NAME, out data );

                status                          = ( ProcessorSignature != data ) ? true : false;
                if ( status )
                {
                    return status;
                }
            }
            catch
            {
                status                          = false;
            }

            return status;
        }

        #endregion
    }
}
