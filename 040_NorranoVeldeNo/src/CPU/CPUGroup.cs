/*
 * Groups CPUID objects for the indexes 0..31 by their ProcessorId, skipping any index whose
 * constructor throws ArgumentOutOfRangeException. The outer array is ordered by ascending
 * ProcessorId, and each inner array keeps index order; with no processors the result is an empty
 * array.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Norrano.VeldeNo.CPU
{
    class CPUGroup
    {
        public static CPUID[][] GetProcessorThreads()
        {
            List<CPUID> lCIDs = new List<CPUID>();

            for (int i = 0; i < 32; i++)
            {

                    try
                    {
                        CPUID cid = new CPUID(i);
                        lCIDs.Add(cid);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                    }
            }
            

            SortedDictionary<UInt32, List<CPUID>> uniqueProcessors = new SortedDictionary<UInt32, List<CPUID>>();
            List<CPUID> clist = null;

            foreach (CPUID cid in lCIDs)
            {
                // TryGetValue sets clist to null on a miss, which is what triggers creating a new
                // bucket.
                uniqueProcessors.TryGetValue(cid.ProcessorId, out clist);
                if (clist == null)
                {
                    clist = new List<CPUID>();
                    uniqueProcessors.Add(cid.ProcessorId, clist);
                }
                clist.Add(cid);
            }

            CPUID[][] cidThreads = new CPUID[uniqueProcessors.Count][];
            int index = 0;
            foreach (List<CPUID> cids in uniqueProcessors.Values)
            {
                cidThreads[index] = cids.ToArray();
                index++;
            }

            return cidThreads;
        }
    }
}
