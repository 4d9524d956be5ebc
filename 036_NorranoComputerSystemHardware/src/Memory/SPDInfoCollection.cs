/*
 * Models memory module details as string properties and gathers SPDInfo entries in a collection
 * that reports its changes.
 */
using System;
using System.Collections.ObjectModel;

namespace Norrano.ComputerSystemHardware.Memory
{
    public class SPDInfo
    {
        public String Title { get; set; }
        public String Capacity { get; set; }
        public String Date { get; set; }
        public String Manufacture { get; set; }
        public String MaxFrequency { get; set; }
        public String Type { get; set; }
        public String SerialNumber { get; set; }
    }

    /// <summary>
    /// Inherits change notifications for additions, removals and replacements from
    /// ObservableCollection and adds no members.
    /// </summary>
    public class SPDInfoCollection : ObservableCollection<SPDInfo>
    {
    }
}
