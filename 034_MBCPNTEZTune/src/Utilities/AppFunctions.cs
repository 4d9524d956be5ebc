/*
 * Enumerates app identifiers; None is 0 and the rest take 1 to 3 in declared order.
 */
using Microsoft.Win32;
using System.Windows;

using Norrano; // GBT_Comm_fun.dll
using Norrano.Processor;
using Norrano.VeldeNo.Common;

namespace MB.CPNT.EZTune.Utilities
{
    internal enum AppFunctions
    {
        None = 0,
        VeldeNo,
		SIV,
        SSDToolBox,
    }
}
