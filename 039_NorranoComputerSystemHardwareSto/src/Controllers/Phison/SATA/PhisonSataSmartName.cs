/*
 * Supplies display names for legacy SATA SMART attributes on Phison controllers, chosen by the
 * chip model given at construction. The list overload of Get clears the caller's list and then
 * either adds fixed text or hands off to a helper that switches on Model. A model not named in a
 * helper's switch gets the PS3111/PS3112 text only when PhisonSataConverter.IsContain matches it
 * against PS3111. Depending on attribute and model, the list ends with zero to five names.
 */
using System.Collections.Generic;

namespace Norrano.ComputerSystemHardware.Storage.Controllers.Phison.SATA
{
    internal class PhisonSataSmartName : PhisonSataSmartNameBase
    {
        public PhisonSataSmartName(PhisonControllerChipModels sourceChipsetModel)
        {
            // Model is set only here, and every model-dependent lookup below keys on it.
            Model = sourceChipsetModel;
        }

        /// <summary>
        /// This overload yields an empty name for every attribute ID and every model; only the list
        /// overload produces text.
        /// </summary>
        public override void Get(SmartLegacyAttributeIDs newSmartAttributeID, out string pSmartAttributeName)
        {
            string tmpString = string.Empty;
            pSmartAttributeName = string.Empty;
        }

        public override void Get(SmartLegacyAttributeIDs newSmartAttributeID, ref List<string> pSmartAttributeNameItems)
        {
            string tmpString = string.Empty;
            // A null list returns at once without throwing, so the caller sees no names and no
            // error.
            if (pSmartAttributeNameItems == null) { return; }
            // Clearing first means the list holds only names for this ID, even when the caller
            // reuses one list across IDs.
            if (pSmartAttributeNameItems.Count > 0) { pSmartAttributeNameItems.Clear(); }
            switch (newSmartAttributeID)
            {
                case SmartLegacyAttributeIDs.RawReadErrorRate:
                    // The helpers that return a single string give string.Empty for a model they
                    // don't know, and that empty string is still added. For example,
                    // RawReadErrorRate with an unmatched model returns a list of one empty entry,
                    // not an empty list.
                    RetrieveText4RawReadErrorRate(Model, out tmpString);
                    pSmartAttributeNameItems.Add(tmpString);
                    break;
                case SmartLegacyAttributeIDs.PowerOnHours:
                    tmpString = "Power-on Hours Count";
                    pSmartAttributeNameItems.Add(tmpString);
                    break;
                case SmartLegacyAttributeIDs.PowerCycleCount:
                    RetrieveText4PowerCycleCount(Model, out tmpString);
                    pSmartAttributeNameItems.Add(tmpString);
                    break;
                case SmartLegacyAttributeIDs.PhysicalErrorCount:
                    tmpString = "SATA PHY Error Count";
                    pSmartAttributeNameItems.Add(tmpString);
                    break;
                // This attribute maps to two names in a fixed order, early then later; EraseCount
                // below does the same with average then maximum.
                case SmartLegacyAttributeIDs.BadBlockCount:
                    tmpString = "Bad Block Count (Early)";
                    pSmartAttributeNameItems.Add(tmpString);
                    tmpString = "Bad Block Count (Later)";
                    pSmartAttributeNameItems.Add(tmpString);
                    break;
                case SmartLegacyAttributeIDs.EraseCount:
                    tmpString = "Erase count (avg erase count)";
                    pSmartAttributeNameItems.Add(tmpString);
                    tmpString = "Erase count (max erase count)";
                    pSmartAttributeNameItems.Add(tmpString);
                    break;
                case SmartLegacyAttributeIDs.UnexpectedPowerLossCount:
                    RetrieveText4UnexpectedPowerLossCount(Model, out tmpString);
                    pSmartAttributeNameItems.Add(tmpString);
                    break;
                // The list-filling helpers add nothing for a model they don't know, so unlike the
                // single-string cases the list stays empty here.
                case SmartLegacyAttributeIDs.HDATemperature:
                    RetrieveText4HDATemperature(Model, ref pSmartAttributeNameItems);
                    break;
                case SmartLegacyAttributeIDs.ReallocationCount:
                    RetrieveText4ReallocationCount(Model, ref pSmartAttributeNameItems);
                    break;
                case SmartLegacyAttributeIDs.CRCErrorCount:
                    RetrieveText4CRCErrorCount(Model, out tmpString);
                    pSmartAttributeNameItems.Add(tmpString);
                    break;
                case SmartLegacyAttributeIDs.LifeLeft:
                    tmpString = "Percetage of SSD Life";
                    pSmartAttributeNameItems.Add(tmpString);
                    break;
                case SmartLegacyAttributeIDs.LifetimeWriteFromHost:
                    RetrieveText4LifetimeWriteFromHost(Model, out tmpString);
                    pSmartAttributeNameItems.Add(tmpString);
                    break;
                // HardwareECCRecovered and any ID not listed leave the list empty, with no entry
                // at all.
                case SmartLegacyAttributeIDs.HardwareECCRecovered:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// PS3108 and PS3110 share one name and PS3111 and PS3112 share another; the default branch
        /// gives the PS3111 text to any other model that IsContain matches, and otherwise leaves
        /// the name empty.
        /// </summary>
        private void RetrieveText4RawReadErrorRate(PhisonControllerChipModels sourceModel, out string destinationName)
        {
            destinationName = string.Empty;
            switch (sourceModel)
            {
                case PhisonControllerChipModels.PS3107: destinationName = "Uncorrectable ECC Count"; break;
                case PhisonControllerChipModels.PS3110:
                case PhisonControllerChipModels.PS3108: destinationName = "Number of accumulation of uncorrectable error"; break;
                case PhisonControllerChipModels.PS3111:
                case PhisonControllerChipModels.PS3112: destinationName = "Number of ECC Error"; break;
                default:
                    if (PhisonSataConverter.IsContain(sourceModel, PhisonControllerChipModels.PS3111)) { destinationName = "Number of ECC Error"; }
                    break; 
            }
        }

        private void RetrieveText4PowerCycleCount(PhisonControllerChipModels sourceModel, out string destinationName)
        {
            destinationName = string.Empty;
            // Only PS3107 has its own wording; every other model, including unlisted ones, gets
            // the generic text, so this name is never empty.
            if (sourceModel == PhisonControllerChipModels.PS3107) { destinationName = "Drive Power Cycle Count"; }
            else { destinationName = "Power on/off cycles"; }
        }

        private void RetrieveText4UnexpectedPowerLossCount(PhisonControllerChipModels sourceModel, out string destinationName)
        {
            destinationName = string.Empty;
            switch (sourceModel)
            {
                case PhisonControllerChipModels.PS3107: destinationName = "Unexpected Power Loss Count"; break;
                case PhisonControllerChipModels.PS3110:
                case PhisonControllerChipModels.PS3108: destinationName = "Number of unexpected power loss count"; break;
                case PhisonControllerChipModels.PS3111:
                case PhisonControllerChipModels.PS3112: destinationName = "Unexpected Power Loss Count"; break;
                default:                    
                    if (PhisonSataConverter.IsContain(sourceModel, PhisonControllerChipModels.PS3111)) { destinationName = "Unexpected Power Loss Count"; }
                    break;
            }
        }

        private void RetrieveText4HDATemperature(PhisonControllerChipModels sourceModel, ref List<string> destinationName)
        {
            if (destinationName == null) { return; }
            // This repeats the caller's clear, so the helper also gives a list with only this
            // attribute's names when called on its own.
            if (destinationName.Count > 0) { destinationName.Clear(); }
            switch (sourceModel)
            {
                // The number and order of names differ by model: three for PS3107, five for
                // PS3108, and three each for PS3110 and PS3111/PS3112 in different orders
                // (highest, lowest, current versus current, min, max).
                case PhisonControllerChipModels.PS3107:
                    destinationName.Add("100-Current Temp");
                    destinationName.Add("100-Highest value");
                    destinationName.Add("Current Temp");                    
                    break;
                case PhisonControllerChipModels.PS3108:
                    destinationName.Add("100-Current Temp");
                    destinationName.Add("100-Highest value");
                    destinationName.Add("Current Temp");
                    destinationName.Add("Lowest Temp");
                    destinationName.Add("Highest Temp");
                    break;
                case PhisonControllerChipModels.PS3110:
                    destinationName.Add("Highest Temp");
                    destinationName.Add("Lowest Temp");
                    destinationName.Add("Current Temp");
                    break;
                case PhisonControllerChipModels.PS3111:
                case PhisonControllerChipModels.PS3112:
                    destinationName.Add("Current Temp");
                    destinationName.Add("Min Temp");
                    destinationName.Add("Max Temp");
                    break;
                default:
                    if (PhisonSataConverter.IsContain(sourceModel, PhisonControllerChipModels.PS3111))
                    {
                        destinationName.Add("Current Temp");
                        destinationName.Add("Min Temp");
                        destinationName.Add("Max Temp");
                    }
                    break;
            }
        }

        private void RetrieveText4ReallocationCount(PhisonControllerChipModels sourceModel, ref List<string> destinationName)
        {
            if (destinationName == null) { return; }
            if (destinationName.Count > 0) { destinationName.Clear(); }
            switch (sourceModel)
            {
                case PhisonControllerChipModels.PS3107:
                    // PS3107 lists four names; PS3108 is not named here, so it takes the default
                    // branch and gets a name only if IsContain matches it against PS3111.
                    destinationName.Add("100*(A-C))/A ");
                    destinationName.Add("Maximum Acceptable Number of Bad Block (Plane)");
                    destinationName.Add("Number of free block when 3107 system will be changing to Writing protect mode. (Plane)");
                    destinationName.Add("Number of Maximum Bad Block (Plane)");
                    break;
                case PhisonControllerChipModels.PS3110:
                case PhisonControllerChipModels.PS3111:
                case PhisonControllerChipModels.PS3112:
                    // PS3110, PS3111 and PS3112 share the single name Total Later Bad Count.
                    destinationName.Add("Total Later Bad Count");
                    break; 
                default:
                    if (PhisonSataConverter.IsContain(sourceModel, PhisonControllerChipModels.PS3111)) { destinationName.Add("Total Later Bad Count"); }
                    break; 
            }
        }

        private void RetrieveText4CRCErrorCount(PhisonControllerChipModels sourceModel, out string destinationName)
        {
            destinationName = string.Empty;
            switch (sourceModel)
            {
                // PS3107 and PS3108 share one wording here, unlike the other helpers, where PS3108
                // usually pairs with PS3110.
                case PhisonControllerChipModels.PS3107:
                case PhisonControllerChipModels.PS3108: destinationName = "Number of accumulation CRC error"; break;
                case PhisonControllerChipModels.PS3110:
                case PhisonControllerChipModels.PS3111:
                case PhisonControllerChipModels.PS3112: destinationName = "CRC Error Count"; break;
                default:                    
                    if (PhisonSataConverter.IsContain(sourceModel, PhisonControllerChipModels.PS3111)) { destinationName = "CRC Error Count"; }
                    break;
            }
        }

        private void RetrieveText4LifetimeWriteFromHost(PhisonControllerChipModels sourceModel, out string destinationName)
        {
            destinationName = string.Empty;
            switch (sourceModel)
            {
                // The unit in the name differs by model (sectors, GB written to flash, GB from
                // host, MB), so values for this attribute can't be compared across models without
                // knowing which one applies.
                case PhisonControllerChipModels.PS3107: destinationName = "Host Writes (Sector)"; break;
                case PhisonControllerChipModels.PS3108: destinationName = "Lifetime write to flash (GB)"; break;
                case PhisonControllerChipModels.PS3110: destinationName = "Lifetime write from host (each GB)"; break;
                case PhisonControllerChipModels.PS3111:
                case PhisonControllerChipModels.PS3112: destinationName = "Host Write (MB)"; break;
                default:                    
                    if (PhisonSataConverter.IsContain(sourceModel, PhisonControllerChipModels.PS3111)) { destinationName = "Host Write (MB)"; }
                    break;
            }
        }
    }
}
