using System;
using Norrano.EasyFunctions.NativeAPI;

namespace Norrano.VeldeNo.Graphics {
  /// <summary>
  /// Caches minimum, maximum, default and current values for core clock, memory clock, core voltage
  /// and power, all read through NativeNVAPIMethods with the handle in hGPU. The clock and voltage
  /// setters turn an absolute target into an offset from the cached default.
  /// </summary>
  internal class NvidiaGPU {
    private int GPUClock;
    private int GPUClockDefault;
    
    private int GPUClockMax;
    
    private int GPUClockMin;
    
    /// <summary>
    /// Stays IntPtr.Zero until Initial fills it, so Initial has to run before the other methods
    /// pass this handle to the native calls.
    /// </summary>
    private IntPtr hGPU = IntPtr.Zero;
    private int MemoryClock;
    private int MemoryClockDefault;
    
    private int MemoryClockMax;
    
    private int MemoryClockMin;
    
    private int GPUVoltage;
    
    private int GPUVoltageDefault;
    
    private int GPUVoltageMax;
    
    private int GPUVoltageMin;
    
    private int GPUPower;
    
    private int GPUPowerDefault;
    
    private int GPUPowerMax;
    
    private int GPUPowerMin;
    
    /// <summary>
    /// result is 1 only when InitializeApi succeeds and all eight clock readings are positive;
    /// otherwise it stays 0. Voltage and power ranges are not read here and are filled later by
    /// their setters or range readers.
    /// </summary>
    public void Initial (out uint result) {
      int gpuId = 0;
      bool isInitialized = false;
      result = 0;
      isInitialized = NativeNVAPIMethods.InitializeApi (out hGPU, out gpuId);
      int infoType = 2;
      // The same reader is called with infoType 2, 3 and 4, and the results are kept as minimum,
      // maximum and default. GetCurrentCoreClock uses infoType 1 for the current value.
      GPUClockMin = NativeNVAPIMethods.GetGpuClock (hGPU, infoType);
      infoType = 3;
      GPUClockMax = NativeNVAPIMethods.GetGpuClock (hGPU, infoType);
      infoType = 4;
      GPUClockDefault = NativeNVAPIMethods.GetGpuClock (hGPU, infoType);
      GetCurrentCoreClock (out GPUClock);
      infoType = 2;
      MemoryClockMin = NativeNVAPIMethods.GetMemoryClock (hGPU, infoType);
      infoType = 3;
      MemoryClockMax = NativeNVAPIMethods.GetMemoryClock (hGPU, infoType);
      infoType = 4;
      MemoryClockDefault = NativeNVAPIMethods.GetMemoryClock (hGPU, infoType);
      GetCurrentMemoryClock (out MemoryClock);
      // A zero or negative reading from any query marks the whole initialization as failed, even
      // when InitializeApi returned true.
      if (GPUClockMin <= 0 || GPUClockMax <= 0 || GPUClockDefault <= 0 || GPUClock <= 0 || MemoryClockMin <= 0 || MemoryClockMax <= 0 || MemoryClockDefault <= 0 || MemoryClock <= 0) {
        isInitialized = false;
      }
      if (true == isInitialized) {
        result = 1;
      }
    }
    
    /// <summary>
    /// Frequency is an absolute target, and the native call receives its difference from the
    /// default. For example, 1800 with a default of 1500 sends 300, and a target below the default
    /// sends a negative offset.
    /// </summary>
    public void SetNewCoreClock (int Frequency) {
      int clockOffset = 0;
      // A default of 0 means Initial stored none or read 0, so the range is re-read before the
      // subtraction; without this, Frequency itself would be sent as the offset.
      if (GPUClockDefault == 0) {
        int stepSize = 0;
        GetGPUClock_Info(out GPUClockDefault, out GPUClockMax, out GPUClockMin, out stepSize);
      }
      clockOffset = Frequency - GPUClockDefault;
      NativeNVAPIMethods.ModifyGpuClock (hGPU, clockOffset);
    }
    
    /// <summary>
    /// Works like SetNewCoreClock, taking Frequency minus MemoryClockDefault as the offset passed
    /// to ModifyMemClock.
    /// </summary>
    public void SetNewMemoryClock (int Frequency) {
      int clockOffset = 0;
      if (MemoryClockDefault == 0) {
        int stepSize = 0;
        GetMemoryClock_Info(out MemoryClockDefault, out MemoryClockMax, out MemoryClockMin, out stepSize);
      }
      clockOffset = Frequency - MemoryClockDefault;
      NativeNVAPIMethods.ModifyMemClock (hGPU, clockOffset);
    }
    
    /// <summary>
    /// Initial never loads voltage values, so the first call reads the voltage range; later calls
    /// reuse the cached GPUVoltageDefault.
    /// </summary>
    public void SetNewCoreVoltage (int Voltage) {
      int voltageOffset = 0;
      if (GPUVoltageDefault == 0) {
        int stepSize = 0;
        GetCoreVoltage_Info(out GPUVoltageDefault, out GPUVoltageMax, out GPUVoltageMin, out stepSize);
      }
      voltageOffset = Voltage - GPUVoltageDefault;
      NativeNVAPIMethods.ModifyGpuVol (hGPU, voltageOffset);
    }
    
    /// <summary>
    /// Unlike the other setters, this passes the percentage to SetPowerCap unchanged rather than as
    /// an offset. A value of 0 first refreshes the cached power range, and 0 is still sent
    /// afterwards.
    /// </summary>
    public void SetNewPower (int PowerPercentage) {
      if (0 == PowerPercentage) {
        int stepSize = 0;
        GetPower_Info(out GPUPowerDefault, out GPUPowerMax, out GPUPowerMin, out stepSize);
      }
      NativeNVAPIMethods.SetPowerCap (hGPU, PowerPercentage);
    }
    
    /// <summary>
    /// Each current-value getter reads with infoType 1, updates the matching cached field and
    /// returns that same value.
    /// </summary>
    public void GetCurrentCoreClock (out int Frequency) {
      int infoType = 1;
      GPUClock = NativeNVAPIMethods.GetGpuClock (hGPU, infoType);
      Frequency = GPUClock;
    }
    
    public void GetCurrentMemoryClock (out int Frequency) {
      int infoType = 1;
      MemoryClock = NativeNVAPIMethods.GetMemoryClock (hGPU, infoType);
      Frequency = MemoryClock;
    }
    
    public void GetCurrentCoreVoltage (out int Voltage) {
      int infoType = 1;
      GPUVoltage = NativeNVAPIMethods.GetGpuVoltage (hGPU, infoType);
      Voltage = GPUVoltage;
    }
    
    public void GetCurrentPower (out int PowerPercentage) {
      int infoType = 1;
      GPUPower = NativeNVAPIMethods.GetPowerInfo (hGPU, infoType);
      PowerPercentage = GPUPower;
    }
    
    /// <summary>
    /// StepSize is always 1. The min, max and default fields are overwritten on every call, so
    /// later setters use the most recent default.
    /// </summary>
    public void GetGPUClock_Info (out int FrequencyDefault, out int FrequencyMax, out int FrequencyMin, out int StepSize) {
      int infoType = 2;
      GPUClockMin = NativeNVAPIMethods.GetGpuClock (hGPU, infoType);
      infoType = 3;
      GPUClockMax = NativeNVAPIMethods.GetGpuClock (hGPU, infoType);
      infoType = 4;
      GPUClockDefault = NativeNVAPIMethods.GetGpuClock (hGPU, infoType);
      FrequencyDefault = GPUClockDefault;
      FrequencyMax = GPUClockMax;
      FrequencyMin = GPUClockMin;
      StepSize = 1;
    }
    
    public void GetMemoryClock_Info (out int FrequencyDefault, out int FrequencyMax, out int FrequencyMin, out int StepSize) {
      int infoType = 2;
      MemoryClockMin = NativeNVAPIMethods.GetMemoryClock (hGPU, infoType);
      infoType = 3;
      MemoryClockMax = NativeNVAPIMethods.GetMemoryClock (hGPU, infoType);
      infoType = 4;
      MemoryClockDefault = NativeNVAPIMethods.GetMemoryClock (hGPU, infoType);
      FrequencyDefault = MemoryClockDefault;
      FrequencyMax = MemoryClockMax;
      FrequencyMin = MemoryClockMin;
      StepSize = 1;
    }
    
    public void GetCoreVoltage_Info (out int VoltageDefault, out int VoltageMax, out int VoltageMin, out int StepSize) {
      int infoType = 2;
      GPUVoltageMin = NativeNVAPIMethods.GetGpuVoltage (hGPU, infoType);
      infoType = 3;
      GPUVoltageMax = NativeNVAPIMethods.GetGpuVoltage (hGPU, infoType);
      infoType = 4;
      GPUVoltageDefault = NativeNVAPIMethods.GetGpuVoltage (hGPU, infoType);
      VoltageDefault = GPUVoltageDefault;
      VoltageMax = GPUVoltageMax;
      VoltageMin = GPUVoltageMin;
      StepSize = 1;
    }
    
    /// <summary>
    /// Follows the same pattern as the other range readers, using GetPowerInfo; GPUPowerMin,
    /// GPUPowerMax and GPUPowerDefault are set only here.
    /// </summary>
    public void GetPower_Info (out int PowerDefault, out int PowerMax, out int PowerMin, out int StepSize) {
      int infoType = 2;
      GPUPowerMin = NativeNVAPIMethods.GetPowerInfo (hGPU, infoType);
      infoType = 3;
      GPUPowerMax = NativeNVAPIMethods.GetPowerInfo (hGPU, infoType);
      infoType = 4;
      GPUPowerDefault = NativeNVAPIMethods.GetPowerInfo (hGPU, infoType);
      PowerDefault = GPUPowerDefault;
      PowerMax = GPUPowerMax;
      PowerMin = GPUPowerMin;
      StepSize = 1;
    }
  }
}
