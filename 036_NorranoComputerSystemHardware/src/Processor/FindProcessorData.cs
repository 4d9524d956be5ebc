/*
 * Finds the position of the first energy counter of a given sensor type in a list, returning -1
 * when the list is empty or has no match.
 */
using System;
using System.Collections.Generic;
using Norrano.ComputerSystemHardware.Processor.Intel;

namespace Norrano.ComputerSystemHardware.Processor
{
    internal static class FindProcessorData
    {        
        const int VAL_DATANOTFOUND = -1;

        public static int IndexOf(IntelEnergySensorTypes targetType,
                                  ref List<IntelEnergyCounter> sourceEnergyCounters)
        {
            int pos = 0;
            bool bFound = false;
            
            if (sourceEnergyCounters.Count == 0)
            {
                pos = VAL_DATANOTFOUND;
                return pos;
            }

            // pos counts the non-matching counters passed before the first match, so it equals
            // that counter's index; types [A, B, C] with target C give 2.
            foreach (IntelEnergyCounter counter in sourceEnergyCounters)
            {
                if (counter.Type != targetType)
                {
                    pos++;
                    continue;
                }

                bFound = true;
                break;
            }

            if (bFound == false)
            {
                pos = VAL_DATANOTFOUND;
            }

            return pos;
        }
    }
}
