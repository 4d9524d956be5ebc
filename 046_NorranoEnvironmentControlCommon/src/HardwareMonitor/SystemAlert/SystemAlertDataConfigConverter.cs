/*
 * Converts between six per-sensor-type lists of SystemAlertDataConfig and one combined list, in
 * both directions. CopyTo passes each source list through SystemAlertSorter.Rearrange, feeding the
 * index each call returns into the next call. It then joins the lists in a fixed order into a new
 * list that holds the same item objects. CopyToiIdividual goes the other way: it empties the
 * caller's per-type lists and refills them with clones of the combined list's items, routed by
 * each item's Type.
 */
using System;
using System.Collections.Generic;

namespace Norrano.EnvironmentControl.Common.HardwareMonitor.SystemAlert
{
    /// <summary>
    /// Static and stateless; both methods work only on the lists passed to them.
    /// </summary>
    internal static class SystemAlertDataConfigConverter
    {
        /// <summary>
        /// Each source list must be non-null after it is rearranged, because its Count is read for
        /// the total. The out list is always a new instance whose capacity is exactly that total.
        /// </summary>
        public static void CopyTo(
            List<SystemAlertDataConfig> sourceFrequencyAlertConfigs, List<SystemAlertDataConfig> sourceVoltageAlertConfigs,
            List<SystemAlertDataConfig> sourceFanAlertConfigs, List<SystemAlertDataConfig> sourceTemperatureAlertConfigs,
            List<SystemAlertDataConfig> sourcePowerAlertConfigs, List<SystemAlertDataConfig> sourceSoundAlertConfigs,
            out List<SystemAlertDataConfig> destinationAllDatas)
        {
            // indexFrequency carries the start index handed to each Rearrange call, and each
            // indexNext* variable receives what that call returns. Despite its name,
            // indexFrequency is reused for every sensor type.
            Int32 indexFrequency = 0;           Int32 indexNextFrequency = 0;
            Int32 indexNextTemperature = 0;
            Int32 indexNextPower = 0;
            Int32 indexNextVoltage = 0;
            Int32 indexNextFan = 0;
            Int32 indexNextSound = 0;
            Int32 iTotal = 0;

            destinationAllDatas = null;
            indexFrequency = 0;             indexNextFrequency = 0;
            indexFrequency = 0;
            // Lists are processed in the order frequency, temperature, power, voltage, fan, sound,
            // which differs from the parameter order; the combined list below uses the same order.
            // The ref here rebinds only this method's parameter, not the caller's variable.
            SystemAlertSorter.Rearrange(ref sourceFrequencyAlertConfigs, indexFrequency, out indexNextFrequency);

            indexFrequency = indexNextFrequency;            indexNextFrequency = 0;
            SystemAlertSorter.Rearrange(ref sourceTemperatureAlertConfigs, indexFrequency, out indexNextTemperature);

            indexFrequency = indexNextTemperature;          indexNextTemperature = 0;
            SystemAlertSorter.Rearrange(ref sourcePowerAlertConfigs, indexFrequency, out indexNextPower);

            indexFrequency = indexNextPower;                indexNextPower = 0;
            SystemAlertSorter.Rearrange(ref sourceVoltageAlertConfigs, indexFrequency, out indexNextVoltage);

            indexFrequency = indexNextVoltage;              indexNextVoltage = 0;
            SystemAlertSorter.Rearrange(ref sourceFanAlertConfigs, indexFrequency, out indexNextFan);

            indexFrequency = indexNextFan;                  indexNextFan = 0;
            SystemAlertSorter.Rearrange(ref sourceSoundAlertConfigs, indexFrequency, out indexNextSound);

            // Example: counts of 2 frequency, 1 temperature, 0 power, 4 voltage, 3 fan and 0 sound
            // give iTotal 10. The result then holds frequency items at 0-1, temperature at 2,
            // voltage at 3-6 and fan at 7-9.
            iTotal = sourceFrequencyAlertConfigs.Count + sourceTemperatureAlertConfigs.Count + sourcePowerAlertConfigs.Count +
                sourceVoltageAlertConfigs.Count + sourceFanAlertConfigs.Count + sourceSoundAlertConfigs.Count;
            destinationAllDatas = new List<SystemAlertDataConfig>(iTotal);
            // AddRange copies references, so every item in the result is the same object as in its
            // source list, and later edits to one show in the other.
            destinationAllDatas.AddRange(sourceFrequencyAlertConfigs);
            destinationAllDatas.AddRange(sourceTemperatureAlertConfigs);
            destinationAllDatas.AddRange(sourcePowerAlertConfigs);
            destinationAllDatas.AddRange(sourceVoltageAlertConfigs);
            destinationAllDatas.AddRange(sourceFanAlertConfigs);
            destinationAllDatas.AddRange(sourceSoundAlertConfigs);
        }

        /// <summary>
        /// Every non-null destination is emptied first, even when the source is empty, so old and
        /// new entries never mix. A null destination stays null, and items of its type are skipped.
        /// sourceAllDatas must be non-null. The ref parameters are read but never reassigned.
        /// </summary>
        public static void CopyToiIdividual(List<SystemAlertDataConfig> sourceAllDatas,
                                            ref List<SystemAlertDataConfig> destinationFrequencyAlertConfigs, ref List<SystemAlertDataConfig> destinationVoltageAlertConfigs,
                                            ref List<SystemAlertDataConfig> destinationFanAlertConfigs, ref List<SystemAlertDataConfig> destinationTemperatureAlertConfigs,
                                            ref List<SystemAlertDataConfig> destinationPowerAlertConfigs, ref List<SystemAlertDataConfig> destinationSoundAlertConfigs)
        {
            if (destinationFrequencyAlertConfigs != null && destinationFrequencyAlertConfigs.Count > 0)
            {
                destinationFrequencyAlertConfigs.Clear();
            }

            if (destinationVoltageAlertConfigs != null && destinationVoltageAlertConfigs.Count > 0)
            {
                destinationVoltageAlertConfigs.Clear();
            }

            if (destinationFanAlertConfigs != null && destinationFanAlertConfigs.Count > 0)
            {
                destinationFanAlertConfigs.Clear();
            }

            if (destinationTemperatureAlertConfigs != null && destinationTemperatureAlertConfigs.Count > 0)
            {
                destinationTemperatureAlertConfigs.Clear();
            }

            if (destinationPowerAlertConfigs != null && destinationPowerAlertConfigs.Count > 0)
            {
                destinationPowerAlertConfigs.Clear();
            }

            if (destinationSoundAlertConfigs != null && destinationSoundAlertConfigs.Count > 0)
            {
                destinationSoundAlertConfigs.Clear();
            }

            // An empty source returns here, after the clearing above, leaving each non-null
            // destination empty.
            if (sourceAllDatas.Count == 0)
            {
                return;
            }
            else
            {
                foreach (SystemAlertDataConfig item in sourceAllDatas)
                {
                    // Items keep their source order within each destination. An item whose Type
                    // matches none of the six cases is dropped without error.
                    switch (item.Type)
                    {
                        case SensorTypes.Frequency:
                            if (destinationFrequencyAlertConfigs != null)
                            {
                                // Adds the Clone result rather than the item itself, unlike
                                // CopyTo, which shares references.
                                destinationFrequencyAlertConfigs.Add((SystemAlertDataConfig)item.Clone());
                            }
                            break;

                        case SensorTypes.Voltage:
                            if (destinationVoltageAlertConfigs != null)
                            {
                                destinationVoltageAlertConfigs.Add((SystemAlertDataConfig)item.Clone());
                            }
                            break;

                        case SensorTypes.Fan:
                            if (destinationFanAlertConfigs != null)
                            {
                                destinationFanAlertConfigs.Add((SystemAlertDataConfig)item.Clone());
                            }
                            break;

                        case SensorTypes.Temperature:
                            if (destinationTemperatureAlertConfigs != null)
                            {
                                destinationTemperatureAlertConfigs.Add((SystemAlertDataConfig)item.Clone());
                            }
                            break;

                        case SensorTypes.Power:
                            if (destinationPowerAlertConfigs != null)
                            {
                                destinationPowerAlertConfigs.Add((SystemAlertDataConfig)item.Clone());
                            }
                            break;

                        case SensorTypes.Sound:
                            if (destinationSoundAlertConfigs != null)
                            {
                                destinationSoundAlertConfigs.Add((SystemAlertDataConfig)item.Clone());
                            }
                            break;
                    }
                }
            }
        }
    }
}
