/*
 * Loads and saves the system alert settings as an XML file whose root element carries a
 * CycleDetection attribute and whose children are serialized SystemAlertDataConfig entries. Each
 * Read overload fills caller lists by sensor type, handing each child element to XmlSerializer,
 * and each Write overload builds the whole document from the lists, saves it to a temporary file,
 * replaces the old file and marks it hidden. The overloads differ only in which sensor types they
 * handle, and every failure reaches the caller as an exception. FilePath must be non-empty before
 * any read or write.
 */
using System.IO;
using System.Xml.Serialization;
using Norrano.Xml;
using System;
using System.Xml.Linq;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.HardwareMonitor.SystemAlert
{
    /// <summary>
    /// FilePath and Exists come from XmlBaseFile; this class adds only the file layout and the
    /// replace-and-hide save.
    /// </summary>
    internal class SystemAlertDataConfigFile : XmlBaseFile
    {
        #region ** Members **

        /// <summary>
        /// Root element name written by every Write; Read does not check it and uses only the root
        /// attribute and children.
        /// </summary>
        private const string  STR_XML_ROOT_ELEMENT_NAME     = "SystemAlertDataConfig";
        /// <summary>
        /// Holds the detection cycle as an integer string, so CycleDetection="5" reads back as 5.
        /// </summary>
        private const string  STR_XML_ATRRIBYTE_SCANTIME    = "CycleDetection";

        #endregion
    
        #region ** Constructors / Destructor **

        /// <summary>
        /// With an empty path every Read and Write throws FileNotFoundException until FilePath is
        /// set.
        /// </summary>
        public SystemAlertDataConfigFile()
            : this( string.Empty )
        {
        }

        public SystemAlertDataConfigFile( string filePath )
        {
            FilePath                    = filePath;
        }

        #endregion

        #region ** Methods **

        /// <summary>
        /// Reads only the cycle value; the alert entries are not parsed, so this works even when
        /// they would not deserialize.
        /// </summary>
        public void Read( ref int cycleDetection )
        {
            // Zeroed first, so a caller sees 0 whenever the read throws.
            cycleDetection                      = 0;

            if ( this.FilePath.Length == 0 )
            {
                throw new FileNotFoundException();
            }

            // A missing file is reported with the same exception as an empty path.
            if ( !File.Exists( this.FilePath ) )
            {
                throw new FileNotFoundException();
            }
            
            try
            {
                
                XDocument document              = XDocument.Load( this.FilePath );
                // A root without the attribute makes Attribute return null, so the Value access
                // throws; a non-numeric value makes int.Parse throw FormatException.
                string strTime                  = document.Root.Attribute( STR_XML_ATRRIBYTE_SCANTIME ).Value;
                cycleDetection                  = int.Parse( strTime );
            }
            catch
            {
                // Rethrows unchanged, so the caller gets the original exception and stack trace.
                throw;
            }
        }

        /// <summary>
        /// Fan and temperature only; frequency and voltage entries are skipped, and entries of any
        /// other type match no test and are dropped as well.
        /// </summary>
        public void Read( ref int cycleDetection, ref List< SystemAlertDataConfig > pFanAlertConfigs, ref List< SystemAlertDataConfig > pTemperatureAlertConfigs )
        {
            cycleDetection                      = 0;

            if ( this.FilePath.Length == 0 )
            {
                throw new FileNotFoundException();
            }

            if ( !File.Exists( this.FilePath ) )
            {
                throw new FileNotFoundException();
            }

            // The lists are emptied before the file is parsed, so a failure midway leaves them
            // holding only the entries read before it.
            if ( pFanAlertConfigs.Count > 0 )
            {
                pFanAlertConfigs.Clear();
            }

            if ( pTemperatureAlertConfigs.Count > 0 )
            {
                pTemperatureAlertConfigs.Clear();
            }

            try
            {
                XDocument document              = XDocument.Load( this.FilePath );
                string strTime                  = document.Root.Attribute( STR_XML_ATRRIBYTE_SCANTIME ).Value;
                cycleDetection                  = int.Parse( strTime );

                // The file is loaded a second time as an XElement so its direct children can be
                // walked; the first load served only the root attribute.
                XElement myDocument             = XElement.Load( this.FilePath );
                SystemAlertDataConfig config    = null;
                foreach ( XElement element in myDocument.Elements() )
                {
                    // Every child of the root is deserialized, so one child that is not a valid
                    // SystemAlertDataConfig element stops the whole read with an exception.
                    config                      = DeSerializer( element );

                    if ( config.Type == SensorTypes.Frequency
                        || config.Type == SensorTypes.Voltage )
                    {
                        continue;
                    }

                    if ( config.Type == SensorTypes.Fan )
                    {
                        pFanAlertConfigs.Add( config );
                    }

                    if ( config.Type == SensorTypes.Temperature )
                    {
                        pTemperatureAlertConfigs.Add( config );
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Splits the four sensor types into their own lists in file order; entries of any other
        /// type are ignored.
        /// </summary>
        public void Read( ref int cycleDetection, ref List< SystemAlertDataConfig > pFrequencyAlertConfigs, ref List< SystemAlertDataConfig > pVoltageAlertConfigs, ref List< SystemAlertDataConfig > pFanAlertConfigs, ref List< SystemAlertDataConfig > pTemperatureAlertConfigs )
        {
            cycleDetection                      = 0;

            if ( this.FilePath.Length == 0 )
            {
                throw new FileNotFoundException();
            }

            if ( !File.Exists( this.FilePath ) )
            {
                throw new FileNotFoundException();
            }

            // All four lists are emptied before parsing, so they hold only this file's entries
            // afterwards, or a partial set if parsing fails.
            if ( pFrequencyAlertConfigs.Count > 0 )
            {
                pFrequencyAlertConfigs.Clear();
            }

            if ( pVoltageAlertConfigs.Count > 0 )
            {
                pVoltageAlertConfigs.Clear();
            }

            if ( pFanAlertConfigs.Count > 0 )
            {
                pFanAlertConfigs.Clear();
            }

            if ( pTemperatureAlertConfigs.Count > 0 )
            {
                pTemperatureAlertConfigs.Clear();
            }

            try
            {
                XDocument document              = XDocument.Load( this.FilePath );
                string strTime                  = document.Root.Attribute( STR_XML_ATRRIBYTE_SCANTIME ).Value;
                cycleDetection                  = int.Parse( strTime );

                XElement myDocument             = XElement.Load( this.FilePath );
                SystemAlertDataConfig config    = null;
                // Each entry goes to exactly one list, chosen by its Type; the tests are
                // independent, so adding a type needs its own test.
                foreach ( XElement element in myDocument.Elements() )
                {
                    config                      = DeSerializer( element );

                    if ( config.Type == SensorTypes.Frequency )
                    {
                        pFrequencyAlertConfigs.Add( config );
                    }

                    if ( config.Type == SensorTypes.Voltage )
                    {
                        pVoltageAlertConfigs.Add( config );
                    }

                    if ( config.Type == SensorTypes.Fan )
                    {
                        pFanAlertConfigs.Add( config );
                    }

                    if ( config.Type == SensorTypes.Temperature )
                    {
                        pTemperatureAlertConfigs.Add( config );
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Same as the four-list read plus power entries.
        /// </summary>
        public void Read( ref int cycleDetection, ref List< SystemAlertDataConfig > pFrequencyAlertConfigs, ref List< SystemAlertDataConfig > pVoltageAlertConfigs, ref List< SystemAlertDataConfig > pFanAlertConfigs, ref List< SystemAlertDataConfig > pTemperatureAlertConfigs, ref List< SystemAlertDataConfig > pPowerAlertConfigs )
        {
            cycleDetection                      = 0;

            if ( this.FilePath.Length == 0 )
            {
                throw new FileNotFoundException();
            }

            if ( !File.Exists( this.FilePath ) )
            {
                throw new FileNotFoundException();
            }

            if ( pFrequencyAlertConfigs.Count > 0 )
            {
                pFrequencyAlertConfigs.Clear();
            }

            if ( pVoltageAlertConfigs.Count > 0 )
            {
                pVoltageAlertConfigs.Clear();
            }

            if ( pFanAlertConfigs.Count > 0 )
            {
                pFanAlertConfigs.Clear();
            }

            if ( pTemperatureAlertConfigs.Count > 0 )
            {
                pTemperatureAlertConfigs.Clear();
            }

            // The power list alone may be null: it is then neither cleared nor filled, and power
            // entries are dropped.
            if ( pPowerAlertConfigs != null && pPowerAlertConfigs.Count > 0 )
            {
                pPowerAlertConfigs.Clear();
            }

            try
            {
                XDocument document              = XDocument.Load( this.FilePath );
                string strTime                  = document.Root.Attribute( STR_XML_ATRRIBYTE_SCANTIME ).Value;
                cycleDetection                  = int.Parse( strTime );

                XElement myDocument             = XElement.Load( this.FilePath );
                SystemAlertDataConfig config    = null;
                foreach ( XElement element in myDocument.Elements() )
                {
                    config                      = DeSerializer( element );

                    if ( config.Type == SensorTypes.Frequency )
                    {
                        pFrequencyAlertConfigs.Add( config );
                    }

                    if ( config.Type == SensorTypes.Voltage )
                    {
                        pVoltageAlertConfigs.Add( config );
                    }

                    if ( config.Type == SensorTypes.Fan )
                    {
                        pFanAlertConfigs.Add( config );
                    }

                    if ( config.Type == SensorTypes.Temperature )
                    {
                        pTemperatureAlertConfigs.Add( config );
                    }

                    // The null check keeps power entries out when no power list was given.
                    if ( config.Type == SensorTypes.Power && pPowerAlertConfigs != null )
                    {
                        pPowerAlertConfigs.Add( config );
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Both lists must be non-empty, else ArgumentException. A rejected call, or a failure while
        /// building or saving, leaves the existing file in place.
        /// </summary>
        public void Write( int cycleDetection, ref List< SystemAlertDataConfig > pFanAlertConfigs, ref List< SystemAlertDataConfig > pTemperatureAlertConfigs )
        {
            if ( this.FilePath.Length == 0 )
            {
                throw new FileNotFoundException();
            }
            
            // Both checks run before anything is built, so a rejected call never touches the disk.
            if ( pFanAlertConfigs.Count == 0 )
            {
                throw new ArgumentException();
            }

            if ( pTemperatureAlertConfigs.Count == 0 )
            {
                throw new ArgumentException();
            }

            try
            {
                // Root element carrying the cycle value; entries follow as children, fan ones
                // first, then temperature, and Read sorts them by Type, so order does not matter
                // to it.
                XElement document       = new XElement( STR_XML_ROOT_ELEMENT_NAME
                                                       , new XAttribute( STR_XML_ATRRIBYTE_SCANTIME, cycleDetection ) );

                {XElement element;
                    foreach ( SystemAlertDataConfig config in pFanAlertConfigs )
                    {
                        // XmlGenerater turns each config into its XML element, which DeSerializer
                        // later turns back into an object.
                        element         = XmlGenerater.ToXElement< SystemAlertDataConfig >( config );
                        document.Add( element );
                    }}

                {XElement element;
                    foreach ( SystemAlertDataConfig config in pTemperatureAlertConfigs )
                    {
                        element         = XmlGenerater.ToXElement< SystemAlertDataConfig >( config );
                        document.Add( element );
                    }}

                // Save to disk. Windows refuses to overwrite a hidden file with a create-always
                // open, which Save uses, so the new content goes to a temporary file and the old
                // hidden file is removed only after that save succeeded.
                string tempPath = this.FilePath + ".tmp";
                // Save creates the temporary file or overwrites one left by an earlier failed
                // write.
                document.Save( tempPath );

                // Try to delete the old profile.
                if ( File.Exists( this.FilePath ) )
                {
                    // File.Move throws when the target exists, so the old file is deleted first;
                    // between the delete and the move no file exists at FilePath, and if the move
                    // fails the new content stays in the .tmp file.
                    File.Delete( this.FilePath );
                }

                File.Move( tempPath, this.FilePath );

                // Make the file hidden.
                {FileAttributes attribute = File.GetAttributes( this.FilePath );
                    // The moved file keeps the temporary file's attributes, so Hidden is added
                    // after every write; only that bit is added and other attributes are kept.
                    if ( ( attribute & FileAttributes.Hidden ) != FileAttributes.Hidden )
                    {
                        File.SetAttributes( this.FilePath, File.GetAttributes( this.FilePath ) | FileAttributes.Hidden );
                    }}
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Same save steps as the two-list Write; all four lists must be non-empty, else
        /// ArgumentException before anything on disk changes.
        /// </summary>
        public void Write( int cycleDetection, ref List< SystemAlertDataConfig > pFrequencyAlertConfigs, ref List< SystemAlertDataConfig > pVoltageAlertConfigs, ref List< SystemAlertDataConfig > pFanAlertConfigs, ref List< SystemAlertDataConfig > pTemperatureAlertConfigs )
        {
            if ( this.FilePath.Length == 0 )
            {
                throw new FileNotFoundException();
            }

            if ( pFrequencyAlertConfigs.Count == 0
                || pVoltageAlertConfigs.Count == 0
                || pFanAlertConfigs.Count == 0
                || pTemperatureAlertConfigs.Count == 0 )
            {
                throw new ArgumentException();
            }

            try
            {
                // Entries go out grouped by list: frequency, voltage, fan, then temperature.
                XElement document       = new XElement( STR_XML_ROOT_ELEMENT_NAME
                                                       , new XAttribute( STR_XML_ATRRIBYTE_SCANTIME, cycleDetection ) );

                {XElement element;
                    foreach ( SystemAlertDataConfig config in pFrequencyAlertConfigs )
                    {
                        element         = XmlGenerater.ToXElement< SystemAlertDataConfig >( config );
                        document.Add( element );
                    }}

                {XElement element;
                    foreach ( SystemAlertDataConfig config in pVoltageAlertConfigs )
                    {
                        element         = XmlGenerater.ToXElement< SystemAlertDataConfig >( config );
                        document.Add( element );
                    }}

                {XElement element;
                    foreach ( SystemAlertDataConfig config in pFanAlertConfigs )
                    {
                        element         = XmlGenerater.ToXElement< SystemAlertDataConfig >( config );
                        document.Add( element );
                    }}

                {XElement element;
                    foreach ( SystemAlertDataConfig config in pTemperatureAlertConfigs )
                    {
                        element         = XmlGenerater.ToXElement< SystemAlertDataConfig >( config );
                        document.Add( element );
                    }}

                // Save to disk.
                string tempPath = this.FilePath + ".tmp";
                // Same temporary-file save as the two-list Write, so a failure before the delete
                // leaves the old file untouched.
                document.Save( tempPath );

                // Try to delete the old profile.
                if ( File.Exists( this.FilePath ) )
                {
                    File.Delete( this.FilePath );
                }

                // The old file is already gone here; the rename makes the new content the profile.
                File.Move( tempPath, this.FilePath );

                // Make the file hidden.
                {FileAttributes attribute = File.GetAttributes( this.FilePath );
                    // Hidden is re-applied because the renamed file carries the temporary file's
                    // attributes.
                    if ( ( attribute & FileAttributes.Hidden ) != FileAttributes.Hidden )
                    {
                        File.SetAttributes( this.FilePath, File.GetAttributes( this.FilePath ) | FileAttributes.Hidden );
                    }}
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Same as the four-list Write plus power entries, written last.
        /// </summary>
        public void Write( int cycleDetection, ref List< SystemAlertDataConfig > pFrequencyAlertConfigs, ref List< SystemAlertDataConfig > pVoltageAlertConfigs, ref List< SystemAlertDataConfig > pFanAlertConfigs, ref List< SystemAlertDataConfig > pTemperatureAlertConfigs, ref List< SystemAlertDataConfig > pPowerAlertConfigs )
        {
            if ( this.FilePath.Length == 0 )
            {
                throw new FileNotFoundException();
            }

            // The power list is not part of this check, so an empty one is accepted and writes no
            // power entries.
            if ( pFrequencyAlertConfigs.Count == 0
                || pVoltageAlertConfigs.Count == 0
                || pFanAlertConfigs.Count == 0
                || pTemperatureAlertConfigs.Count == 0 )
            {
                throw new ArgumentException();
            }

            try
            {
                XElement document       = new XElement( STR_XML_ROOT_ELEMENT_NAME
                                                       , new XAttribute( STR_XML_ATRRIBYTE_SCANTIME, cycleDetection ) );

                {XElement element;
                    foreach ( SystemAlertDataConfig config in pFrequencyAlertConfigs )
                    {
                        element         = XmlGenerater.ToXElement< SystemAlertDataConfig >( config );
                        document.Add( element );
                    }}

                {XElement element;
                    foreach ( SystemAlertDataConfig config in pVoltageAlertConfigs )
                    {
                        element         = XmlGenerater.ToXElement< SystemAlertDataConfig >( config );
                        document.Add( element );
                    }}

                {XElement element;
                    foreach ( SystemAlertDataConfig config in pFanAlertConfigs )
                    {
                        element         = XmlGenerater.ToXElement< SystemAlertDataConfig >( config );
                        document.Add( element );
                    }}

                {XElement element;
                    foreach ( SystemAlertDataConfig config in pTemperatureAlertConfigs )
                    {
                        element         = XmlGenerater.ToXElement< SystemAlertDataConfig >( config );
                        document.Add( element );
                    }}

                {XElement element;
                    foreach ( SystemAlertDataConfig config in pPowerAlertConfigs )
                    {
                        element         = XmlGenerater.ToXElement< SystemAlertDataConfig >( config );
                        document.Add( element );
                    }}

                // Save to disk.
                string tempPath = this.FilePath + ".tmp";
                // Same temporary-file save, delete, rename and hide sequence as the other Write
                // overloads.
                document.Save( tempPath );

                // Try to delete the old profile.
                if ( File.Exists( this.FilePath ) )
                {
                    File.Delete( this.FilePath );
                }

                File.Move( tempPath, this.FilePath );

                // Make the file hidden.
                {FileAttributes attribute = File.GetAttributes( this.FilePath );
                    if ( ( attribute & FileAttributes.Hidden ) != FileAttributes.Hidden )
                    {
                        File.SetAttributes( this.FilePath, File.GetAttributes( this.FilePath ) | FileAttributes.Hidden );
                    }}
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Does nothing when Exists reports no file; otherwise any deletion error reaches the
        /// caller.
        /// </summary>
        public void DeleteFile()
        {
            if ( !this.Exists )
            {
                return;
            }

            File.Delete( this.FilePath );
        }

        #endregion

        #region ** Helpers **

        private SystemAlertDataConfig DeSerializer( XElement element )
        {
            // A new serializer is built for each element; the element's name and contents must
            // match what XmlSerializer expects for SystemAlertDataConfig, or Deserialize throws.
            XmlSerializer serializer             = new XmlSerializer( typeof( SystemAlertDataConfig ) );

            return ( SystemAlertDataConfig )serializer.Deserialize( element.CreateReader() );
        }

        #endregion
    }
}
