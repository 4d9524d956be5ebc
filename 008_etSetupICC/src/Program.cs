/*
 * Finds the Intel processor's code name and reads the chipset's identifier dword through the
 * standard PCI configuration ports. It uses the two to pick which bundled SetupICCS.exe to run.
 * Kaby Lake and Coffee Lake always get the IccService10 copy. Other Intel parts get IccService11
 * only when the chipset matches one of the listed series values. If nothing matches, or the file
 * is absent, it exits without launching anything.
 */
namespace etSetupICC
{
  using Norrano.Processor;
  using Norrano.Processor.Intel;
  using Norrano.Win32.YCC;
  using System;
  using System.Diagnostics;
  using System.IO;

  internal class Program
  {
    private const UInt32 VAL_X299SERIES = 0xA2D28086;  //X299
    private const UInt32 VAL_Z300SERIES = 0xA2C98086;  //Z370
    private const UInt32 VAL_B300SERIES = 0xA3018086;  //B360
    private const UInt32 VAL_H310SERIES = 0xA3038086;  //H310
    private const UInt32 VAL_H300SERIES = 0xA3048086;  //H370
    private const UInt32 VAL_H370SERIES = 0xA3088086;

    private const UInt32 VAL_H310CSERIES = 0xA2CA8086;
    private const UInt32 VAL_Z390SERIES = 0xA3058086;

    private static void Main(string[] args)
    {
      ProcessorVendors processorVendor = ProcessorVendors.Intel;
      UInt32 pProcessorIdentifiedNumberic = 0;
      IntelCodeNames pIntelCodeName = default(IntelCodeNames);
      string PathOfExecFile = string.Empty;
      UInt32 SeriesNumber = 0;

      //Step-1: check whether it is made by Intel ?
      ProcessorInterpretor.GetManuature(out processorVendor, out pProcessorIdentifiedNumberic);
      // Non-Intel processors end the program before any port access or launch.
      if (processorVendor != ProcessorVendors.Intel)
      {
        return;
      }

      // Step-2: check the CPU code-name is Kaby Lake or not...
      string currentModuleDir = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location); // the program's file (the process's main module is the runtime under Mono)
      // Points the working directory at the program's own folder, so relative paths used later
      // resolve there.
      System.IO.Directory.SetCurrentDirectory(currentModuleDir);

      IntelCPUParser.ToCodeName(pProcessorIdentifiedNumberic, out pIntelCodeName);
      RetrieveMotherboardSeriesNumber(out SeriesNumber);
      switch (pIntelCodeName)
      {
        case IntelCodeNames.KabyLake:
        case IntelCodeNames.CoffeeLake:
          PathOfExecFile = Path.Combine(currentModuleDir, "IccService10\\SetupICCS.exe");
          break;

        default:
          {
            // Only this inner switch uses SeriesNumber; a zero from a failed read matches no case
            // and leaves the path empty.
            switch (SeriesNumber)
            {
              case VAL_X299SERIES:
              case VAL_Z300SERIES:
              case VAL_B300SERIES:
              case VAL_H310SERIES:
              case VAL_H300SERIES:
              case VAL_H370SERIES:
                PathOfExecFile = Path.Combine(currentModuleDir, "IccService11\\SetupICCS.exe");
                break;
            }
          }
          break;
      }

      if (string.IsNullOrEmpty(PathOfExecFile) || string.IsNullOrWhiteSpace(PathOfExecFile))
      {
        return;
      }

      if (File.Exists(PathOfExecFile) == false)
      {
        return;
      }

      ProcessStartInfo startInfo = new ProcessStartInfo();
      startInfo.FileName = PathOfExecFile;
      startInfo.CreateNoWindow = true;
      startInfo.UseShellExecute = true;
      startInfo.WindowStyle = ProcessWindowStyle.Hidden;
      // Starts the installer hidden and returns without waiting for it to exit.
      new Process() { StartInfo = startInfo }.Start();
      return;
    }

    /// <summary>
    /// Reads one dword from PCI configuration space, using address port 0xCF8 and data port 0xCFC,
    /// and returns it. By the PCI standard, register 0 holds the device ID in its upper half and
    /// the vendor ID in its lower half.
    /// </summary>
    private static void RetrieveMotherboardSeriesNumber(out UInt32 pSeriesNumber)
    {
      UInt32 eax = 0;
      UInt32 ebx = 0;
      UInt32 ecx = 0;
      UInt32 edx = 0;
      UInt32 reg = 0;
      UInt32 cs = 0x80000000;
      UInt32 retVal = 0;

      try
      {
        ProcessorVendors vendors = ProcessorVendors.Intel;
        UInt32 preparationVal = 0;
        ProcessorInterpretor.GetProcessorManufacturerByPreparation(out vendors, out preparationVal);
        // Set first so every early return below leaves the caller with 0.
        pSeriesNumber = 0;
        if (vendors != ProcessorVendors.Intel && vendors == ProcessorVendors.AMD)
        {
          // This branch runs only when the manufacturer reports AMD.
          cs = 0xF80000C0;
          ebx = 0;
          ecx = 20;
          edx = 3;
          reg = 0;
          eax = cs;
          eax |= ((ebx & 0xFFFF) << 16);
          eax |= ((ecx & 0x1F) << (8 + 3));
          eax |= ((edx & 0x07) << 8);
          eax |= reg;
          NativeYccMethodWrapper.gb_outpd(0xCF8, eax);
          retVal = NativeYccMethodWrapper.gb_inpd(0xCFC);
          if (retVal == 0)
          {
            return;
          }
        }
        else
        {
          ebx = 0;
          // Builds the address for bus 0, device 31, function 0, register 0: 31 << 11 = 0xF800, so
          // eax = 0x8000F800, with bit 31 as the enable bit.
          ecx = 31;
          edx = 0;
          reg = 0;
          eax = cs;
          eax |= ((ebx & 0xFFFF) << 16);
          eax |= ((ecx & 0x1F) << (8 + 3));
          eax |= ((edx & 0x07) << 8);
          eax |= reg;
          NativeYccMethodWrapper.gb_outpd(0xCF8, eax);
          retVal = NativeYccMethodWrapper.gb_inpd(0xCFC);
          if (retVal == 0)
          {
            return;
          }
        }
        // Reached only with a non-zero read, from either branch.
        pSeriesNumber = retVal;
      }
      catch
      {
        throw;
      }
    }
  }
}
