/*
 * Holds the fixed display labels for PCIe SMART health attributes, with one read-only static
 * property per attribute. CommonSmartNamePCIeConverter reads these properties when it turns an
 * attribute identifier into text, so the labels are the single place where this wording lives.
 */
namespace Norrano.ComputerSystemHardware.Storage
{
    internal static class CommonSmartNamePCIe
    {
        /// <summary>
        /// Each getter has no setter and returns the same string literal on every call, so the
        /// labels cannot change at run time.
        /// </summary>
        public static string CriticalWarning
        {
            get
            {
                return "Critical Warning";
            }
        }

        /// <summary>
        /// Composite Temperature is its own label, separate from the eight numbered sensor labels
        /// further down.
        /// </summary>
        public static string CompositeTemperature
        {
            get
            {
                return "Composite Temperature";
            }
        }

        public static string AvailableSpare
        {
            get
            {
                return "Available Spare";
            }
        }

        public static string AvailableSpareThreshold
        {
            get
            {
                return "Available Spare Threshold";
            }
        }

        public static string PercentageUsed
        {
            get
            {
                return "Percentage Used";
            }
        }

        /// <summary>
        /// This class holds only label text. Counter values and their units are kept elsewhere, not
        /// here.
        /// </summary>
        public static string DataUnitsRead
        {
            get
            {
                return "Data Units Read";
            }
        }

        public static string DataUnitsWritten
        {
            get
            {
                return "Data Units Written";
            }
        }

        public static string HostReadCommands
        {
            get
            {
                return "Host Read Commands";
            }
        }

        public static string HostWriteCommands
        {
            get
            {
                return "Host Write Commands";
            }
        }

        /// <summary>
        /// Unlike the other labels, this one ends with a trailing space. Any exact comparison,
        /// dictionary key or lookup against it has to include that space, or it will not match.
        /// </summary>
        public static string ControllerBusyTime
        {
            get
            {
                return "Controller Busy Time ";
            }
        }

        public static string ReallocationEventCount
        {
            get
            {
                return "Reallocation Event Count";
            }
        }

        public static string PowerCycles
        {
            get
            {
                return "Power Cycles";
            }
        }

        public static string PowerOnHours
        {
            get
            {
                return "Power On Hours";
            }
        }

        public static string UnsafeShutdowns
        {
            get
            {
                return "Unsafe Shutdowns";
            }
        }

        public static string MediaErrors
        {
            get
            {
                return "Media Errors";
            }
        }

        public static string ErrorLogNumber
        {
            get
            {
                return "Error Log Number";
            }
        }

        /// <summary>
        /// The warning and critical composite-temperature time labels differ only in their first
        /// word. Renaming either one changes what the converter returns for the matching
        /// identifier.
        /// </summary>
        public static string WarningCompositeTemperatureTime
        {
            get
            {
                return "Warning Composite Temperature Time";
            }
        }

        public static string CriticalCompositeTemperatureTime
        {
            get
            {
                return "Critical Composite Temperature Time";
            }
        }

        /// <summary>
        /// Eight numbered sensor labels follow, Temperature Sensor 1 through 8. The converter maps
        /// each of the eight matching identifiers to its own label with the same number.
        /// </summary>
        public static string TemperatureSensor1
        {
            get
            {
                return "Temperature Sensor 1";
            }
        }

        public static string TemperatureSensor2
        {
            get
            {
                return "Temperature Sensor 2";
            }
        }

        public static string TemperatureSensor3
        {
            get
            {
                return "Temperature Sensor 3";
            }
        }

        public static string TemperatureSensor4
        {
            get
            {
                return "Temperature Sensor 4";
            }
        }

        public static string TemperatureSensor5
        {
            get
            {
                return "Temperature Sensor 5";
            }
        }

        public static string TemperatureSensor6
        {
            get
            {
                return "Temperature Sensor 6";
            }
        }

        public static string TemperatureSensor7
        {
            get
            {
                return "Temperature Sensor 7";
            }
        }

        public static string TemperatureSensor8
        {
            get
            {
                return "Temperature Sensor 8";
            }
        }
    }
}
