/*
 * Wraps a native AMD/ATI clock API behind one object that caches the GPU core and memory clock
 * limits. Initial must run first: it initializes the API and fills all eight cached fields through
 * type-coded reads. The GetCurrent and Get*_Info methods refresh those fields on later calls. The
 * setters send the requested frequency to the native API unchanged.
 */
using Norrano.EasyFunctions.NativeAPI;
using System;

namespace Norrano.VeldeNo.Graphics
{
    class AtiGPU
    {
        private IntPtr hGPU = IntPtr.Zero;
        /// <summary>
        /// Cached clock values. GetCurrent* refresh the current pair and Get*_Info refresh default,
        /// max and min. A zero default makes the matching setter reload the info before it writes.
        /// </summary>
        private int GPUClock;
        private int GPUClockDefault;
        private int GPUClockMax;
        private int GPUClockMin;
        private int MemoryClock;
        private int MemoryClockDefault;
        private int MemoryClockMax;
        private int MemoryClockMin;

        public AtiGPU()
        {
        }

        /// <summary>
        /// Reports success as result 1 and failure as result 0. Success needs the native
        /// initialization to return true and all ten queried values (min, max, default and step for
        /// both clocks, plus both current clocks) to be positive; otherwise the fields keep
        /// whatever was read.
        /// </summary>
        public void Initial(out UInt32 result)
        {
            bool beunload = false;
            // The type code chooses what each native getter returns: 1 is read as current, 2 as
            // minimum, 3 as maximum, 4 as default and 5 as step. The two step locals are only
            // checked here and are never stored.
            int SetClockType=2;
            int GPUClockStep=1;
            int MemoryClockStep=1;
            result = 0;

            beunload = NativeATIAPIMethods.InitializeApi_ATi();

            GPUClockMin = NativeATIAPIMethods.GetGpuClock_ATi(SetClockType);
            SetClockType = 3;
            GPUClockMax = NativeATIAPIMethods.GetGpuClock_ATi(SetClockType);
            SetClockType = 4;
            GPUClockDefault = NativeATIAPIMethods.GetGpuClock_ATi(SetClockType);
            SetClockType = 5;
            GPUClockStep = NativeATIAPIMethods.GetGpuClock_ATi(SetClockType);
            GetCurrentCoreClock(out GPUClock);
            SetClockType = 2;
            MemoryClockMin = NativeATIAPIMethods.GetMemoryClock_ATi(SetClockType);

            SetClockType = 3;
            MemoryClockMax = NativeATIAPIMethods.GetMemoryClock_ATi(SetClockType);
            SetClockType = 4;
            MemoryClockDefault = NativeATIAPIMethods.GetMemoryClock_ATi(SetClockType);
            SetClockType = 5;
            MemoryClockStep = NativeATIAPIMethods.GetMemoryClock_ATi(SetClockType);
            GetCurrentMemoryClock(out MemoryClock);

            // A zero or negative reading from any query counts as failure, even when the API
            // itself initialized.
            if ((GPUClockMin <= 0) || (GPUClockMax <= 0) || (GPUClockDefault <= 0) || (GPUClockStep <= 0) || (GPUClock <= 0) || (MemoryClockMin <= 0) || (MemoryClockMax <= 0) || (MemoryClockDefault <= 0) || (MemoryClockStep <= 0) || (MemoryClock <= 0))
            {
                beunload = false;
            }

            if (beunload)
            {
                result = 1;
            }
        }

        /// <summary>
        /// The requested frequency is passed through with no range or step check. The info refresh
        /// only fills the cached limits and does not change the value that is sent.
        /// </summary>
        public void SetNewCoreClock(int Frequency)
        {

            int ModifyValue = 0;


            if (GPUClockDefault == 0)
            {
                int StepSize = 0;

                // The out arguments are the fields themselves. Because the fallback branches in
                // GetGPUClock_Info read GPUClockDefault after it has already been assigned, a zero
                // default becomes 1000 and a zero max or min then also becomes 1000.
                GetGPUClock_Info(out GPUClockDefault, out GPUClockMax, out GPUClockMin, out StepSize);
            }

            ModifyValue = Frequency;

            NativeATIAPIMethods.ModifyGpuClock(ModifyValue);
        }

        public void SetNewMemoryClock(int Frequency)
        {
            int ModifyValue = 0;

            if (MemoryClockDefault == 0)
            {
                int StepSize = 0;

                GetMemoryClock_Info(out MemoryClockDefault, out MemoryClockMax, out MemoryClockMin, out StepSize);
            }

            ModifyValue = Frequency;

            NativeATIAPIMethods.ModifyMemoryClock(ModifyValue);
        }

        /// <summary>
        /// Type code 1 reads the live clock. The value is stored in GPUClock and also returned.
        /// </summary>
        public void GetCurrentCoreClock(out int Frequency)
        {

            int SetClockType = 1;
            GPUClock = NativeATIAPIMethods.GetGpuClock_ATi(SetClockType);
            Frequency = GPUClock;
        }

        public void GetCurrentMemoryClock(out int Frequency)
        {
            int SetClockType = 1;
            MemoryClock = NativeATIAPIMethods.GetMemoryClock_ATi(SetClockType);
            Frequency = MemoryClock;
        }

        /// <summary>
        /// Rereads the four limits into the fields, then returns them with fallbacks. Example:
        /// native min 300, max 0, default 0, step 0 gives default 1000, max 0, min 300 and step 1
        /// when the caller passes locals, because max falls back to the field, which is still 0.
        /// The step is never returned as 0.
        /// </summary>
        public void GetGPUClock_Info(out int FrequencyDefault, out int FrequencyMax, out int FrequencyMin, out int StepSize)
        {

            int SetClockType = 2;
            int StepSizeTemp = 1;
            GPUClockMin = NativeATIAPIMethods.GetGpuClock_ATi(SetClockType); 
            SetClockType = 3;
            GPUClockMax = NativeATIAPIMethods.GetGpuClock_ATi(SetClockType);
            SetClockType = 4;
            GPUClockDefault = NativeATIAPIMethods.GetGpuClock_ATi(SetClockType);
            SetClockType = 5;
            StepSizeTemp = NativeATIAPIMethods.GetGpuClock_ATi(SetClockType);



            if (GPUClockDefault != 0)
            {
                FrequencyDefault = GPUClockDefault;
            }
            else
            {
                FrequencyDefault = 1000;
            }

            if (GPUClockMax != 0)
            {
                FrequencyMax = GPUClockMax;
            }
            else
            {
                FrequencyMax = GPUClockDefault;
            }

            if (GPUClockMin != 0)
            {
                FrequencyMin = GPUClockMin;
            }
            else
            {
                FrequencyMin = GPUClockDefault;
            }

            if (StepSizeTemp != 0)
            {
                StepSize = StepSizeTemp;
            }
            else
            {
                StepSize = 1;
            }
        }

        /// <summary>
        /// Mirrors GetGPUClock_Info for the memory clock, with the same type codes and the same
        /// fallbacks: 1000 for a zero default, the cached default for a zero max or min, and 1 for
        /// a zero step.
        /// </summary>
        public void GetMemoryClock_Info(out int FrequencyDefault, out int FrequencyMax, out int FrequencyMin, out int StepSize)
        {

            int SetClockType = 2;
            int StepSizeTemp = 1;
            MemoryClockMin = NativeATIAPIMethods.GetMemoryClock_ATi(SetClockType);
            SetClockType = 3;
            MemoryClockMax = NativeATIAPIMethods.GetMemoryClock_ATi(SetClockType);
            SetClockType = 4;
            MemoryClockDefault = NativeATIAPIMethods.GetMemoryClock_ATi(SetClockType);
            SetClockType = 5;
            StepSizeTemp = NativeATIAPIMethods.GetMemoryClock_ATi(SetClockType);




            if (MemoryClockDefault != 0)
            {
                FrequencyDefault = MemoryClockDefault;
            }
            else
            {
                FrequencyDefault = 1000;
            }

            if (MemoryClockMax != 0)
            {
                FrequencyMax = MemoryClockMax;
            }
            else
            {
                FrequencyMax = MemoryClockDefault;
            }

            if (MemoryClockMin != 0)
            {
                FrequencyMin = MemoryClockMin;

            }
            else
            {
                FrequencyMin = MemoryClockDefault;
            }
            if (StepSizeTemp != 0)
            {
                StepSize = StepSizeTemp;
            }
            else
            {
                StepSize = 1;
            }
        }
    }
}
