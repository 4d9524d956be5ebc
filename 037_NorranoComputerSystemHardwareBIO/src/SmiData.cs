/*
 * One cached SMI entry per function signature, plus a list type holding them that SmiDataFile
 * reads and writes.
 */
using System;
using System.Collections.Generic;

namespace Norrano.ComputerSystemHardware.BIOS.EasyMethods
{
    public class SmiData
    {
        public String Signature { get; set; }
        public Boolean Supported { get; set; }
        public Int32 Port { get; set; }
        public UInt64 BufferPhysicalAddress { get; set; }
    }

    public class SmiDataCollection : List<SmiData>
    {
    }
}
