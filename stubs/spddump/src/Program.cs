/*
 * spddump.exe: stand-in for the SPD dump tool that 036's MemorySPDCommand (and 001's main window)
 * runs beside the program, with no arguments, then reads SPD_Dump.XML beside it through
 * MemorySPDDumpFile. Not the tool: it finds the SMBus controller on the stand-in board's PCI bus
 * (class 0x0C05, I/O base in BAR 0x20) through the YCC port-I/O stand-in (ycc.dll: 0xCF8/0xCFC and
 * the controller's ports), reads the 512-byte SPD EEPROM of each DDR4 module at 0xA0-0xAE (pages
 * selected through 0x6C/0x6E) with byte-data transactions, and writes SPD_Dump.XML beside itself:
 * one MemorySPDInfo element per module (as XmlSerializer writes a List<MemorySPDInfo>), decoded from
 * the SPD bytes (JEDEC 21-C annex L; XMP 2.0 header at 0x180). Only the elements the suite reads are
 * written (the module strings and the XMP count and flags); TimingsTable and X140/X141/X1EF are not.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Linq;

namespace SpdDump
{
    internal static class Program
    {
        [DllImport("ycc.dll", CallingConvention = CallingConvention.Cdecl)] private static extern void gb_outp(uint port, byte value);
        [DllImport("ycc.dll", CallingConvention = CallingConvention.Cdecl)] private static extern byte gb_inp(uint port);
        [DllImport("ycc.dll", CallingConvention = CallingConvention.Cdecl)] private static extern void gb_outpd(uint port, ulong value);
        [DllImport("ycc.dll", CallingConvention = CallingConvention.Cdecl)] private static extern uint gb_inpd(uint port);

        private static int Main()
        {
            uint smbus = FindSMBus();
            if (smbus == 0)
            {
                Console.Error.WriteLine("spddump: no SMBus controller");
                return 1;
            }

            XElement modules = new XElement("ArrayOfMemorySPDInfo");
            for (int address = 0xA0; address <= 0xAE; address += 2)
            {
                byte[] spd = ReadSpd(smbus, address);
                if (spd != null && spd[2] == 0x0C)              // DDR4
                {
                    modules.Add(ToModule((address - 0xA0) / 2, spd));
                }
            }
            modules.Save(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SPD_Dump.XML"));
            return 0;
        }

        private static uint PciRead(uint device, uint function, uint offset)
        {
            gb_outpd(0xCF8, 0x80000000u | (device << 11) | (function << 8) | offset);
            return gb_inpd(0xCFC);
        }

        /// <summary>The I/O base of the SMBus controller (PCI class 0x0C05) on bus 0, or 0.</summary>
        private static uint FindSMBus()
        {
            for (uint device = 0; device < 32; device++)
            {
                for (uint function = 0; function < 8; function++)
                {
                    uint bar = PciRead(device, function, 0x20);
                    if (PciRead(device, function, 0x08) >> 8 == 0x0C0500 && (bar & 1) == 1)
                    {
                        return bar & 0xFFE0;
                    }
                }
            }
            return 0;
        }

        /// <summary>One SMBus transaction (protocol 0 quick, 2 byte data); the data byte, or -1 without an acknowledge.</summary>
        private static int Transact(uint smbus, int address, byte command, int protocol)
        {
            byte status = 0;
            gb_outp(smbus + 0, 0xFE);                                  // clear the status bits
            gb_outp(smbus + 4, (byte)address);
            gb_outp(smbus + 3, command);
            gb_outp(smbus + 2, (byte)(0x40 | (protocol << 2)));        // start
            for (int i = 0; i < 1000 && (status & 0x1E) == 0; i++)
            {
                status = gb_inp(smbus + 0);
            }
            return ((status & 0x02) != 0 && (status & 0x1C) == 0) ? gb_inp(smbus + 5) : -1;
        }

        /// <summary>The module's 512 SPD bytes, page 0 then page 1; null when no module answers.</summary>
        private static byte[] ReadSpd(uint smbus, int address)
        {
            byte[] spd = new byte[512];
            for (int page = 0; page < 2; page++)
            {
                Transact(smbus, page == 0 ? 0x6C : 0x6E, 0, 0);        // select the page
                for (int offset = 0; offset < 256; offset++)
                {
                    int value = Transact(smbus, address | 1, (byte)offset, 2);
                    if (value < 0)
                    {
                        Transact(smbus, 0x6C, 0, 0);
                        return null;
                    }
                    spd[page * 256 + offset] = (byte)value;
                }
            }
            Transact(smbus, 0x6C, 0, 0);
            return spd;
        }

        private static XElement ToModule(int slot, byte[] b)
        {
            long dieMbit = 256L << (b[4] & 0x0F);                       // SDRAM density per die
            int width = 4 << (b[12] & 7), ranks = ((b[12] >> 3) & 7) + 1, bus = 8 << (b[13] & 7);
            double tck = b[18] * 0.125 + (sbyte)b[125] * 0.001;        // tCKmin, ns (medium + fine timebase)
            int mhz = (int)((int)(1000.0 / tck * 3.0 / 100.0 + 0.5) * 100.0 / 3.0);   // to the 100/3 MHz step
            bool xmp = b[384] == 0x0C && b[385] == 0x4A;
            int xmp1 = xmp && (b[386] & 1) != 0 ? 1 : 0, xmp2 = xmp && (b[386] & 2) != 0 ? 1 : 0;

            return new XElement("MemorySPDInfo",
                new XElement("Title", "Slot #" + slot),
                new XElement("Capacity", string.Format(CultureInfo.InvariantCulture, "{0} MB", dieMbit / 8 * bus / width * ranks)),
                new XElement("Date", string.Format("Week {0:X} / 20{1:X2}", b[324], b[323])),
                new XElement("Manufacture", Maker(b[320], b[321])),
                new XElement("MaxFrequency", string.Format(CultureInfo.InvariantCulture, "DDR4-{0} ({1} MHz)", mhz * 2, mhz)),
                new XElement("Type", "DDR4"),
                new XElement("PartNumber", Encoding.ASCII.GetString(b, 329, 20).TrimEnd(' ', '\0')),
                new XElement("SerialNumber", string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", b[325], b[326], b[327], b[328])),
                new XElement("XMP_Count", xmp1 + xmp2),
                new XElement("XMP1_Support", xmp1),
                new XElement("XMP2_Support", xmp2));
        }

        /// <summary>The module maker from its JEDEC ID (continuation bank with parity, code).</summary>
        private static string Maker(byte bank, byte code)
        {
            var makers = new[]
            {
                new { Bank = 0x80, Code = 0xCE, Name = "Samsung" }, new { Bank = 0x80, Code = 0xAD, Name = "SK Hynix" },
                new { Bank = 0x80, Code = 0x2C, Name = "Micron Technology" }, new { Bank = 0x01, Code = 0x98, Name = "Kingston" },
                new { Bank = 0x04, Code = 0xCD, Name = "G.Skill" }, new { Bank = 0x02, Code = 0x9E, Name = "Corsair" },
                new { Bank = 0x05, Code = 0x1D, Name = "Crucial Technology" }, new { Bank = 0x06, Code = 0x9B, Name = "Team Group" },
                new { Bank = 0x83, Code = 0x0B, Name = "Nanya Technology" },
            };
            var maker = makers.FirstOrDefault(m => m.Bank == bank && m.Code == code);
            return maker == null ? "Unknown" : maker.Name;
        }
    }
}
