/*
 * Translates a SmartPCIeAttributeIDs value into the readable label held by CommonSmartNamePCIe,
 * using one switch. An identifier without a case falls back to the text Vendor Specific, so
 * callers always get a printable name.
 */
namespace Norrano.ComputerSystemHardware.Storage
{
    internal static class CommonSmartNamePCIeConverter
    {
        /// <summary>
        /// Returns a non-null string for every input: either one of the CommonSmartNamePCIe labels
        /// or the default text. Matching is done on named enum members, so a value cast from an
        /// arbitrary integer that matches no member also yields Vendor Specific.
        /// </summary>
        public static string ToName(SmartPCIeAttributeIDs sourceIdentifier)
        {
            // The default is assigned before the switch. That way, the empty default branch and
            // any identifier without a case leave it unchanged.
            string output = "Vendor Specific";

            switch (sourceIdentifier)
            {
                // Each case copies exactly one label and then breaks. C# does not allow falling
                // through into the next case, so every case needs its break.
                case SmartPCIeAttributeIDs.CriticalWarning:
                    output = CommonSmartNamePCIe.CriticalWarning;
                    break;
                case SmartPCIeAttributeIDs.CompositeTemperature:
                    output = CommonSmartNamePCIe.CompositeTemperature;
                    break;
                case SmartPCIeAttributeIDs.AvailableSpare:
                    output = CommonSmartNamePCIe.AvailableSpare;
                    break;
                case SmartPCIeAttributeIDs.AvailableSpareThreshold:
                    output = CommonSmartNamePCIe.AvailableSpareThreshold;
                    break;
                case SmartPCIeAttributeIDs.PercentageUsed:
                    output = CommonSmartNamePCIe.PercentageUsed;
                    break;
                case SmartPCIeAttributeIDs.DataUnitsRead:
                    output = CommonSmartNamePCIe.DataUnitsRead;
                    break;
                case SmartPCIeAttributeIDs.DataUnitsWritten:
                    output = CommonSmartNamePCIe.DataUnitsWritten;
                    break;
                case SmartPCIeAttributeIDs.HostReadCommands:
                    output = CommonSmartNamePCIe.HostReadCommands;
                    break;
                case SmartPCIeAttributeIDs.HostWriteCommands:
                    output = CommonSmartNamePCIe.HostWriteCommands;
                    break;
                // The label returned for ControllerBusyTime keeps the trailing space defined in
                // CommonSmartNamePCIe.
                case SmartPCIeAttributeIDs.ControllerBusyTime:
                    output = CommonSmartNamePCIe.ControllerBusyTime;
                    break;
                case SmartPCIeAttributeIDs.PowerCycles:
                    output = CommonSmartNamePCIe.PowerCycles;
                    break;
                case SmartPCIeAttributeIDs.PowerOnHours:
                    output = CommonSmartNamePCIe.PowerOnHours;
                    break;
                case SmartPCIeAttributeIDs.UnsafeShutdowns:
                    output = CommonSmartNamePCIe.UnsafeShutdowns;
                    break;
                case SmartPCIeAttributeIDs.MediaErrors:
                    output = CommonSmartNamePCIe.MediaErrors;
                    break;
                case SmartPCIeAttributeIDs.ErrorLogNumber:
                    output = CommonSmartNamePCIe.ErrorLogNumber;
                    break;
                case SmartPCIeAttributeIDs.WarningCompositeTemperatureTime:
                    output = CommonSmartNamePCIe.WarningCompositeTemperatureTime;
                    break;
                case SmartPCIeAttributeIDs.CriticalCompositeTemperatureTime:
                    output = CommonSmartNamePCIe.CriticalCompositeTemperatureTime;
                    break;
                // The eight temperature sensor identifiers map one-to-one onto the numbered
                // labels, so TemperatureSensor3 returns Temperature Sensor 3.
                case SmartPCIeAttributeIDs.TemperatureSensor1:
                    output = CommonSmartNamePCIe.TemperatureSensor1;
                    break;
                case SmartPCIeAttributeIDs.TemperatureSensor2:
                    output = CommonSmartNamePCIe.TemperatureSensor2;
                    break;
                case SmartPCIeAttributeIDs.TemperatureSensor3:
                    output = CommonSmartNamePCIe.TemperatureSensor3;
                    break;
                case SmartPCIeAttributeIDs.TemperatureSensor4:
                    output = CommonSmartNamePCIe.TemperatureSensor4;
                    break;
                case SmartPCIeAttributeIDs.TemperatureSensor5:
                    output = CommonSmartNamePCIe.TemperatureSensor5;
                    break;
                case SmartPCIeAttributeIDs.TemperatureSensor6:
                    output = CommonSmartNamePCIe.TemperatureSensor6;
                    break;
                case SmartPCIeAttributeIDs.TemperatureSensor7:
                    output = CommonSmartNamePCIe.TemperatureSensor7;
                    break;
                case SmartPCIeAttributeIDs.TemperatureSensor8:
                    output = CommonSmartNamePCIe.TemperatureSensor8;
                    break;
                // Nothing is reassigned here, so the Vendor Specific text set before the switch is
                // what gets returned.
                default:break;
            }

            // Adding a new attribute means adding both a label property and a case. Without the
            // case, the new identifier comes back as Vendor Specific.
            return output;
        }
    }
}
