/*
 * Drives two Renesas clock-generator chips over I2C: each class probes for the chip by reading one
 * register, reads the current clock back from PLL divider registers, and programs a new clock into
 * them. SetClock and GetClock convert between the public frequency and an internal value in
 * hundredths, so 100.0 becomes 10000. They then call UpdateClock or RetrieveClock, which do the
 * register work. IsExist, RetrieveClock and UpdateClock each do their bus accesses while holding a
 * Mutex opened by a fixed system-wide name, so anything using that name cannot interleave with
 * these register sequences. Both models take register offsets from a RenesasClockRegister with
 * integer offset 0xC6 and fractional offset 0xC8, and they differ only in the bits set in register
 * 0xC0 when a clock is applied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Norrano.ComputerSystemHardware.PCI.BusProtocol;
using Norrano.ComputerSystemHardware.PCI.BusProtocol.I2C;
using System.Threading;

namespace Norrano.VeldeNo.ClockGenerators.Renesas
{
    /// <summary>
    /// Pair of register addresses for a PLL divider: UpdateClock writes the integer part at
    /// IntOffset and RetrieveClock reads it there, and FloatOffset is the base of the four-byte
    /// fractional value.
    /// </summary>
    class RenesasClockRegister
    {
        /// <summary>
        /// The parameterless form leaves both offsets at zero; the chip classes use the
        /// two-argument form instead.
        /// </summary>
        public RenesasClockRegister(): this(0, 0)
        {
        }
        
        public RenesasClockRegister(uint newIntOffset, uint newFloatOffset)
        {
            this.IntOffset = newIntOffset;
            this.FloatOffset = newFloatOffset;
        }

        public uint IntOffset
        {
            get;
            set;
        }

        public uint FloatOffset
        {
            get;
            set;
        }

        /// <summary>
        /// Returns a new instance with the same two offsets, typed as object, so callers must cast
        /// it back.
        /// </summary>
        public object Clone()
        {
            RenesasClockRegister result = new RenesasClockRegister()
            {
                IntOffset = this.IntOffset,
                FloatOffset = this.FloatOffset
            };
            return result;
        }
    }

    /// <summary>
    /// RC26008A driver. Its default constructor targets the SB controller at slave address 0xD2.
    /// IsSupported is decided once at construction by IsExist, and SetClock and GetClock check it
    /// again together with a fresh IsExist probe on each call.
    /// </summary>
    class RenesasRC26008A : ProgrammableClockViaI2C, IRenesasClockBuffer
    {
        /// <summary>
        /// Default
        /// </summary>
        public RenesasRC26008A() : this(I2CControllerLocation.SBController, 0xD2)
        {

        }
        
        public RenesasRC26008A(I2CControllerLocation controllerLocation, uint deviceSalveAddress)
        {
            uint deviceID = 0x0;

            // Defaults are set before probing, so a failed InitObject leaves the instance marked
            // unsupported, and every public operation then returns early without touching the bus.
            IsSupported = false;
            IsInitialize = false;
            DeviceID = 0;
            SlaveAddress = deviceSalveAddress;
            ClockOffset = 0;
            // The integer divider is at 0xC6 and the fractional divider base is at 0xC8.
            // UpdateClock writes 0xC6, 0xC7 and 0xCB down to 0xC8; RetrieveClock reads two bytes
            // from 0xC6 and four from 0xC8.
            ClockRegisterOffset = new RenesasClockRegister(0xC6, 0xC8);
            // Every method that touches the bus opens a Mutex with this name, so all instances,
            // and any other code using the same name, take turns on the bus.
            MutexName = "Global\\Global\\Access_SMBUS.HTP.Method";
            Vendor = ClockGeneratorVendors.Renesas;
            Model = RenesasClockGeneratorModels.RC26008A;
            InitObject(controllerLocation, out m_i2cManager);
            if(m_i2cManager != null)
            {
                DeviceID = deviceID;
                // Probes the chip now; the result gates Initialize, SetClock and GetClock.
                IsSupported = IsExist();
            }
        }

        #region IRenesasClock Members

        public RenesasClockGeneratorModels Model
        {
            get;
            private set;
        }

        public RenesasClockRegister ClockRegisterOffset
        {
            get;
            private set;
        }

        #endregion

        /// <summary>
        /// Succeeds only if the chip is supported, still answers the probe and has an I2C manager.
        /// It then acquires and releases the shared mutex and returns true, and the IsInitialize
        /// branch returns the same true. An exception while opening or waiting on the mutex returns
        /// false.
        /// </summary>
        public override bool Initialize()
        {
            bool result = false;
            bool bCreatedMutex = false;
            Mutex globalMutex = null;
            bool bDefaultCreateMutexState = false;

            if (IsSupported == false)
            {
                return result;
            }

            if (IsExist() == false)
            {
                return result;
            }

            if (m_i2cManager == null)
            {
                return result;
            }

            try
            {
                // With initiallyOwned false, the condition below is always true, so WaitOne always
                // runs and blocks, with no timeout, until no other holder owns the named mutex.
                globalMutex = new Mutex(bDefaultCreateMutexState, MutexName, out bCreatedMutex);
                if (!(bDefaultCreateMutexState && bCreatedMutex))
                {
                    globalMutex.WaitOne();
                }

                if (IsInitialize)
                {
                    result = true;
                    return result;
                }

                result = true;
            }
            catch (Exception ex)
            {
                result = false;
                IsInitialize = false;
                return result;
            }
            finally
            {
                // Release and Close run on every exit from the try block, including the early
                // return inside it.
                if (null != globalMutex)
                {
                    globalMutex.ReleaseMutex();
                    globalMutex.Close();
                    globalMutex = null;
                }
            }

            return result;
        }
        
        /// <summary>
        /// Writes 0x00 to register 0xFD, then reads register 0x04, and counts the chip as present
        /// only if that byte is 0x22. Any bus exception, or an empty read that makes the index
        /// throw, gives false.
        /// </summary>
        public override bool IsExist()
        {
            bool result = false;
            I2CBulkDataParameter i2cGetDataParam = new I2CBulkDataParameter();
            List<byte> toWrotie = new List<byte>();
            List<byte> i2cReadData = new List<byte>();

            bool bCreatedMutex = false;
            Mutex globalMutex = null;
            const bool bDefaultCreateMutexState = false;

            if (m_i2cManager == null)
            {
                return result;
            }
            try
            {
                globalMutex = new Mutex(bDefaultCreateMutexState, MutexName, out bCreatedMutex);
                if (!(bDefaultCreateMutexState && bCreatedMutex))
                {
                    globalMutex.WaitOne();
                }

                i2cGetDataParam.ByteCount = 1;
                i2cGetDataParam.SlaveAddress = SlaveAddress;
                i2cGetDataParam.DeviceWithByteCount = I2CDeviceByteCountTypes.DATA;
                // Register 0xFD gets 0x00 here and 0x02 in RetrieveClock and UpdateClock, so each
                // sequence sets it itself rather than relying on what an earlier call left there.
                i2cGetDataParam.Command = 0xfd; //Reg1
                toWrotie.Add(0x00);
                m_i2cManager.Write(i2cGetDataParam, toWrotie);

                //read vendorID
                i2cGetDataParam.ByteCount = 1;
                i2cGetDataParam.Command = 0x04; //Reg4
                // Read fills the list passed by ref; only its first byte is compared.
                m_i2cManager.Read(i2cGetDataParam, ref i2cReadData);
                if(i2cReadData[0] == 0x22)
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                result = false;
            }
            finally
            {
                if (null != globalMutex)
                {
                    globalMutex.ReleaseMutex();
                    globalMutex.Close();
                    globalMutex = null;
                }
            }

            return result;
        }

        /// <summary>
        /// Converts the frequency to hundredths and hands it to UpdateClock; for example, 103.5
        /// becomes 10350. Zero, an unsupported chip or a failed probe returns false without any
        /// write.
        /// </summary>
        public override bool SetClock(float newClockFrequency)
        {
            bool result = false;
            uint clockValue = 0;

            if (newClockFrequency == 0)
            {
                return result;
            }

            if (this.IsSupported == false)
            {
                return result;
            }

            if (IsExist() == false)
            {
                return false;
            }

            // Convert.ToUInt32 rounds to the nearest integer and throws OverflowException when the
            // product is outside the uint range, such as for a negative frequency; nothing here
            // catches it.
            clockValue = Convert.ToUInt32(newClockFrequency * 100);
            result = UpdateClock(clockValue);

            return result;
        }

        /// <summary>
        /// Reports 0 when the chip is unsupported or absent. Otherwise it divides RetrieveClock's
        /// value by 100, so 10350 becomes 103.5.
        /// </summary>
        public override void GetClock(out float pClockFrequency)
        {
            uint pClockValue = 1000;
            pClockFrequency = 0;

            if (this.IsSupported == false)
            {
                return;
            }

            if (IsExist() == false)
            {
                return;
            }

            // RetrieveClock's return value is ignored, so its failure fallback of 1000 appears to
            // callers as 10.0.
            RetrieveClock(out pClockValue);
            if (pClockValue > 0)
            {
                pClockFrequency = (float)(pClockValue / 100f);
            }
        }

        /// <summary>
        /// Writes 0x02 to register 0xFD, then reads register 0xC1. If bit 1 of that register is
        /// clear, the result is a fixed 10000, which is 100.0. Otherwise the clock is rebuilt from
        /// the divider registers as 100000000 divided by (integer byte × 100 + fraction / 3000000),
        /// truncated to a multiple of 10.
        /// </summary>
        protected bool RetrieveClock(out uint pClockValue)
        {
            bool result = false;
            I2CBulkDataParameter chip1, chipMainOffset, chipSubOffset;
            List<byte> ChipValue1 = new List<byte>();
            List<byte> ChipValue2 = new List<byte>();
            List<byte> ChipValue3 = new List<byte>();
            List<byte> ChipValue4 = new List<byte>();

            uint n_m = 0x2710;
            // 0x5F5E100 is 100000000; UpdateClock uses the same constant, so the two conversions
            // undo each other apart from truncation.
            uint initialCounter = 0x5f5e100;
            bool bCreatedMutex = false;
            Mutex globalMutex = null;
            const bool bDefaultCreateMutexState = false;

            pClockValue = 0;

            if (m_i2cManager == null)
            {
                return result;
            }

            try
            {
                globalMutex = new Mutex(bDefaultCreateMutexState, MutexName, out bCreatedMutex);
                if (!(bDefaultCreateMutexState && bCreatedMutex))
                {
                    globalMutex.WaitOne();
                }
                //Select Control Register 1
                chip1 = new I2CBulkDataParameter();
                chip1.ByteCount = 1;
                chip1.SlaveAddress = SlaveAddress;
                chip1.DeviceWithByteCount = I2CDeviceByteCountTypes.DATA;
                chip1.Command = 0xfd; //Reg1
                ChipValue2.Add(0x02);
                m_i2cManager.Write(chip1, ChipValue2);

                //Read CPU Clock
                chip1.ByteCount = 1;
                chip1.SlaveAddress = SlaveAddress;
                chip1.DeviceWithByteCount = I2CDeviceByteCountTypes.DATA;
                chip1.Command = 0xc1; //Reg41,CPU clock
                m_i2cManager.Read(chip1, ref ChipValue1);

                // Only bit 1 of register 0xC1 is kept; UpdateClock sets bits 0 and 1 of this
                // register when it applies a clock.
                ChipValue1[0] &= 0x02;
                if (ChipValue1[0] == 0x00)
                {
                    pClockValue = 0x2710;
                }
                else
                {
                    //MN Integer
                    chipMainOffset = new I2CBulkDataParameter();
                    // Two bytes are read at the integer offset, but only the first feeds the
                    // computation.
                    chipMainOffset.ByteCount = 2;
                    chipMainOffset.SlaveAddress = SlaveAddress;
                    chipMainOffset.DeviceWithByteCount = I2CDeviceByteCountTypes.DATA;
                    chipMainOffset.Command = ClockRegisterOffset.IntOffset;
                    m_i2cManager.Read(chipMainOffset, ref ChipValue4);

                    //MN Float
                    chipSubOffset = new I2CBulkDataParameter();
                    chipSubOffset.ByteCount = 4;
                    chipSubOffset.SlaveAddress = SlaveAddress;
                    chipSubOffset.DeviceWithByteCount = I2CDeviceByteCountTypes.DATA;
                    chipSubOffset.Command = ClockRegisterOffset.FloatOffset;

                    m_i2cManager.Read(chipSubOffset, ref ChipValue3);

                    // BitConverter uses the machine's byte order, so on a little-endian machine
                    // the byte at FloatOffset is the least significant, matching the order
                    // UpdateClock writes. Dividing by 3000000 turns the stored fraction back into
                    // a two-digit step.
                    n_m = BitConverter.ToUInt32(ChipValue3.ToArray(), 0) / 3000000;

                    n_m += (Convert.ToUInt32(ChipValue4[0])) * 0x64;

                    // Worked example with the registers UpdateClock leaves for 103.5: 180000000 /
                    // 3000000 = 60, plus 96 × 100, gives n_m = 9660. Then 100000000 / 9660 =
                    // 10351, truncated below to 10350. A zero n_m throws DivideByZeroException,
                    // which the catch turns into the fallback.
                    pClockValue = initialCounter / n_m;

                    // Integer division followed by multiplication drops the last digit, in line
                    // with UpdateClock keeping only the tens of the remainder.
                    pClockValue = pClockValue / 0xA * 0xA;
                }
                result = true;
            }
            catch (Exception ex)
            {
                // Fallback on any failure is 1000, which GetClock shows as 10.0.
                pClockValue = 0x3e8;
                result = false;
            }
            finally
            {
                if (null != globalMutex)
                {
                    globalMutex.ReleaseMutex();
                    globalMutex.Close();
                    globalMutex = null;
                }
            }

            return result;
        }

        /// <summary>
        /// Splits 100000000 / newClockValue into an integer divider byte (the quotient divided by
        /// 100) and a fraction (the remainder by 100, truncated to tens and scaled by 3000000). It
        /// writes both into the PLL registers, sets control bits in 0xC0 and 0xC1, and writes 0x01
        /// to 0xCC. Returns false for zero input, no manager or any exception; writes made before
        /// an exception stay in place.
        /// </summary>
        protected bool UpdateClock(uint newClockValue)
        {
            bool result = false;
            I2CBulkDataParameter chip1, chip2, chip3, chip4;
            List<byte> ChipValue1 = new List<byte>();
            List<byte> ChipValue2 = new List<byte>();
            List<byte> ChipValue3 = new List<byte>();
            List<byte> ChipValue4 = new List<byte>();
            ChipValue3.Add(0x00);

            uint m_IntegerTmp = 0;
            uint m_FloatTmp = 0;
            const uint initialCounter = 0x5F5E100;
            string m_float_02;
            bool bCreatedMutex = false;
            Mutex globalMutex = null;
            const bool bDefaultCreateMutexState = false;

            if (newClockValue == 0)
            {
                return result;
            }
            if (m_i2cManager == null)
            {
                return result;
            }

            try
            {
                globalMutex = new Mutex(bDefaultCreateMutexState, MutexName, out bCreatedMutex);
                if (!(bDefaultCreateMutexState && bCreatedMutex))
                {
                    globalMutex.WaitOne();
                }
                // For 10350: 100000000 / 10350 = 9661, so the integer byte is 96; 9661 % 100 = 61,
                // truncated to 60, gives 180000000. For 10000 the quotient is exactly 10000, so
                // the integer byte is 100 and the fraction is 0.
                m_IntegerTmp = initialCounter / newClockValue / 0x64;
                m_FloatTmp = ((initialCounter / (newClockValue)) % 0x64) / 0xA * 0xA;
                m_FloatTmp *= 3000000;
                // The fraction can reach 90 × 3000000 = 270000000, so anything above 241618727 is
                // capped at that value, which still has seven hex digits.
                if (m_FloatTmp > 241618727)
                {
                    m_FloatTmp = 241618727;
                }
                //Select Control Register 2
                chip1 = new I2CBulkDataParameter();
                chip1.ByteCount = 1;
                chip1.SlaveAddress = SlaveAddress;
                chip1.DeviceWithByteCount = I2CDeviceByteCountTypes.DATA;
                chip1.Command = 0xfd; //Reg1
                ChipValue1.Add(0x02);
                m_i2cManager.Write(chip1, ChipValue1);

                //Set PLL
                chip2 = new I2CBulkDataParameter();
                chip2.ByteCount = 1;
                chip2.SlaveAddress = SlaveAddress;
                chip2.DeviceWithByteCount = I2CDeviceByteCountTypes.DATA;
                chip2.Command = ClockRegisterOffset.IntOffset; //INT
                // Convert.ToByte throws OverflowException once the integer part exceeds 255, which
                // happens for newClockValue of 3906 or less. The catch then returns false after
                // register 0xFD has already been written.
                ChipValue2.Add(Convert.ToByte(m_IntegerTmp));
                m_i2cManager.Write(chip2, ChipValue2);
                ChipValue2.Clear();
                // IntOffset + 1 is always written as 0x00.
                chip2.Command = ClockRegisterOffset.IntOffset + 1; //FRAC
                ChipValue2.Add(0x00);
                m_i2cManager.Write(chip2, ChipValue2);

                chip3 = new I2CBulkDataParameter();
                chip3.ByteCount = 1;
                chip3.SlaveAddress = SlaveAddress;
                chip3.DeviceWithByteCount = I2CDeviceByteCountTypes.DATA;
                // Fraction bytes go from FloatOffset + 3 down to FloatOffset, most significant
                // first, so the registers hold the value in little-endian order, which is how
                // RetrieveClock reads it.
                chip3.Command = ClockRegisterOffset.FloatOffset + 3; //MSB

                // The fraction is formatted as unpadded lowercase hexadecimal. Every nonzero value
                // lies between 30000000 and the cap, and all of these have exactly seven digits,
                // so only zero takes the else branch.
                m_float_02 = Convert.ToString(m_FloatTmp, 16);

                // With seven digits, the first digit alone is the top byte, and the pairs at
                // positions 1, 3 and 5 fill the next three bytes downward. Example: 180000000 is
                // aba9500, giving 0x0A at FloatOffset + 3, then 0xBA, 0x95 and 0x00.
                if (m_float_02.Count() == 7)
                {
                    ChipValue3[0] = Convert.ToByte(m_float_02.Substring(0, 1), 16);
                    m_i2cManager.Write(chip3, ChipValue3);
                    for (int i = 0; i < 3; i++)
                    {
                        chip3.Command = chip3.Command - 1; //LSB
                        ChipValue3[0] = Convert.ToByte(m_float_02.Substring(i * 2 + 1, 2), 16);
                        m_i2cManager.Write(chip3, ChipValue3);
                    }
                }
                else
                {
                    ChipValue3[0] = 0x00;
                    // For a zero fraction, the loop runs for i = 0 and 2, writing 0x00 to
                    // FloatOffset + 3 and FloatOffset + 2 only.
                    for (int i = 0; i < 4; i = i + 2)
                    {
                        m_i2cManager.Write(chip3, ChipValue3);
                        chip3.Command = chip3.Command - 1; //LSB
                    }
                }

                chip4 = new I2CBulkDataParameter();
                chip4.ByteCount = 1;
                chip4.SlaveAddress = SlaveAddress;
                chip4.DeviceWithByteCount = I2CDeviceByteCountTypes.DATA;
                // Read-modify-write on register 0xC0: bits 0xF3 are set and other bits are kept.
                // RC26012A sets 0x43 here instead.
                chip4.Command = 0xC0; //Reg40
                m_i2cManager.Read(chip4, ref ChipValue4);

                ChipValue4[0] |= 0xf3;
                m_i2cManager.Write(chip4, ChipValue4);
                ChipValue4.Clear();

                chip4.Command = 0xC1; //Reg41
                m_i2cManager.Read(chip4, ref ChipValue4);

                // Sets bits 0 and 1 of register 0xC1; bit 1 is the one RetrieveClock tests before
                // reading the dividers back.
                ChipValue4[0] |= 0x03;
                m_i2cManager.Write(chip4, ChipValue4);
                ChipValue4.Clear();

                // Register 0xCC gets 0x01 last, after all divider and control writes.
                chip4.Command = 0xCC; //Reg52
                ChipValue4.Add(0x01);
                m_i2cManager.Write(chip4, ChipValue4);

                result = true;
            }
            catch(Exception ex)
            {
                result = false;
            }
            finally
            {
                if (null != globalMutex)
                {
                    globalMutex.ReleaseMutex();
                    globalMutex.Close();
                    globalMutex = null;
                }
            }

            return result;
        }
    }

    /// <summary>
    /// RC26012A driver with the same defaults, probe, mutex and conversion math as RenesasRC26008A;
    /// only the mask ORed into register 0xC0 by UpdateClock differs.
    /// </summary>
    class RenesasRC26012A : ProgrammableClockViaI2C, IRenesasClockBuffer
    {
        public RenesasRC26012A() : this(I2CControllerLocation.SBController, 0xD2)
        {
        }
        
        /// <summary>
        /// As for the other model, a missing I2C manager leaves IsSupported false and blocks every
        /// operation.
        /// </summary>
        public RenesasRC26012A(I2CControllerLocation controllerLocation, uint deviceSalveAddress)
        {
            uint deviceID = 0x0;

            IsSupported = false;
            IsInitialize = false;
            DeviceID = 0;
            SlaveAddress = deviceSalveAddress;
            ClockOffset = 0;
            ClockRegisterOffset = new RenesasClockRegister(0xC6, 0xC8);
            MutexName = "Global\\Global\\Access_SMBUS.HTP.Method";
            Vendor = ClockGeneratorVendors.Renesas;
            Model = RenesasClockGeneratorModels.RC26012A;
            InitObject(controllerLocation, out m_i2cManager);
            if (m_i2cManager != null)
            {
                DeviceID = deviceID;
                IsSupported = IsExist();
            }
        }

        #region IRenesasClock Members

        public RenesasClockGeneratorModels Model
        {
            get;
            private set;
        }

        public RenesasClockRegister ClockRegisterOffset
        {
            get;
            private set;
        }

        #endregion

        /// <summary>
        /// Same gating and mutex sequence as the other model: returns true once the chip is
        /// supported, probed and the named mutex has been acquired.
        /// </summary>
        public override bool Initialize()
        {
            bool result = false;
            bool bCreatedMutex = false;
            Mutex globalMutex = null;
            bool bDefaultCreateMutexState = false;

            if (IsSupported == false)
            {
                return result;
            }

            if (IsExist() == false)
            {
                return result;
            }

            if (m_i2cManager == null)
            {
                return result;
            }

            try
            {
                globalMutex = new Mutex(bDefaultCreateMutexState, MutexName, out bCreatedMutex);
                if (!(bDefaultCreateMutexState && bCreatedMutex))
                {
                    globalMutex.WaitOne();
                }

                if (IsInitialize)
                {
                    result = true;
                    return result;
                }

                result = true;
            }
            catch (Exception ex)
            {
                result = false;
                IsInitialize = false;
                return result;
            }
            finally
            {
                if (null != globalMutex)
                {
                    globalMutex.ReleaseMutex();
                    globalMutex.Close();
                    globalMutex = null;
                }
            }

            return result;
        }

        /// <summary>
        /// Reads the same register and expects the same 0x22 as RenesasRC26008A, so this probe does
        /// not tell the two models apart; either class accepts a chip that answers this way at its
        /// address.
        /// </summary>
        public override bool IsExist()
        {
            bool result = false;
            I2CBulkDataParameter i2cGetDataParam = new I2CBulkDataParameter();
            List<byte> toWrotie = new List<byte>();
            List<byte> i2cReadData = new List<byte>();

            bool bCreatedMutex = false;
            Mutex globalMutex = null;
            const bool bDefaultCreateMutexState = false;

            if (m_i2cManager == null)
            {
                return result;
            }
            try
            {
                globalMutex = new Mutex(bDefaultCreateMutexState, MutexName, out bCreatedMutex);
                if (!(bDefaultCreateMutexState && bCreatedMutex))
                {
                    globalMutex.WaitOne();
                }

                i2cGetDataParam.ByteCount = 1;
                i2cGetDataParam.SlaveAddress = SlaveAddress;
                i2cGetDataParam.DeviceWithByteCount = I2CDeviceByteCountTypes.DATA;
                i2cGetDataParam.Command = 0xfd; //Reg1
                toWrotie.Add(0x00);
                m_i2cManager.Write(i2cGetDataParam, toWrotie);

                //read vendorID
                i2cGetDataParam.ByteCount = 1;
                i2cGetDataParam.Command = 0x04; //Reg4
                m_i2cManager.Read(i2cGetDataParam, ref i2cReadData);
                if (i2cReadData[0] == 0x22)
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                result = false;
            }
            finally
            {
                if (null != globalMutex)
                {
                    globalMutex.ReleaseMutex();
                    globalMutex.Close();
                    globalMutex = null;
                }
            }

            return result;
        }

        /// <summary>
        /// Scales by 100 before UpdateClock, so 100.0 becomes 10000, which gives integer divider
        /// 100 and a zero fraction.
        /// </summary>
        public override bool SetClock(float newClockFrequency)
        {
            bool result = false;
            uint clockValue = 0;

            if (newClockFrequency == 0)
            {
                return result;
            }

            if (this.IsSupported == false)
            {
                return result;
            }

            if (IsExist() == false)
            {
                return false;
            }

            clockValue = Convert.ToUInt32(newClockFrequency * 100);
            result = UpdateClock(clockValue);

            return result;
        }

        /// <summary>
        /// A result of zero means unsupported or absent; a RetrieveClock failure shows as 10.0.
        /// </summary>
        public override void GetClock(out float pClockFrequency)
        {
            uint pClockValue = 1000;
            pClockFrequency = 0;

            if (this.IsSupported == false)
            {
                return;
            }

            if (IsExist() == false)
            {
                return;
            }

            RetrieveClock(out pClockValue);
            if (pClockValue > 0)
            {
                pClockFrequency = (float)(pClockValue / 100f);
            }
        }

        /// <summary>
        /// Reads the clock back exactly as the other model does: with bit 1 of 0xC1 clear it yields
        /// 10000; otherwise it divides 100000000 by the divider in hundredths and truncates to
        /// tens.
        /// </summary>
        protected bool RetrieveClock(out uint pClockValue)
        {
            bool result = false;
            I2CBulkDataParameter chip1, chipMainOffset, chipSubOffset;
            List<byte> ChipValue1 = new List<byte>();
            List<byte> ChipValue2 = new List<byte>();
            List<byte> ChipValue3 = new List<byte>();
            List<byte> ChipValue4 = new List<byte>();

            uint n_m = 0x2710;
            uint initialCounter = 0x5f5e100;
            bool bCreatedMutex = false;
            Mutex globalMutex = null;
            const bool bDefaultCreateMutexState = false;

            pClockValue = 0;

            if (m_i2cManager == null)
            {
                return result;
            }

            try
            {
                globalMutex = new Mutex(bDefaultCreateMutexState, MutexName, out bCreatedMutex);
                if (!(bDefaultCreateMutexState && bCreatedMutex))
                {
                    globalMutex.WaitOne();
                }
                //Select Control Register 1
                chip1 = new I2CBulkDataParameter();
                chip1.ByteCount = 1;
                chip1.SlaveAddress = SlaveAddress;
                chip1.DeviceWithByteCount = I2CDeviceByteCountTypes.DATA;
                chip1.Command = 0xfd; //Reg1
                ChipValue2.Add(0x02);
                m_i2cManager.Write(chip1, ChipValue2);

                //Read CPU Clock
                chip1.ByteCount = 1;
                chip1.SlaveAddress = SlaveAddress;
                chip1.DeviceWithByteCount = I2CDeviceByteCountTypes.DATA;
                chip1.Command = 0xc1; //Reg41,CPU clock
                m_i2cManager.Read(chip1, ref ChipValue1);

                ChipValue1[0] &= 0x02;
                if (ChipValue1[0] == 0x00)
                {
                    pClockValue = 0x2710;
                }
                else
                {
                    //MN Integer
                    chipMainOffset = new I2CBulkDataParameter();
                    chipMainOffset.ByteCount = 2;
                    chipMainOffset.SlaveAddress = SlaveAddress;
                    chipMainOffset.DeviceWithByteCount = I2CDeviceByteCountTypes.DATA;
                    chipMainOffset.Command = ClockRegisterOffset.IntOffset;
                    m_i2cManager.Read(chipMainOffset, ref ChipValue4);

                    //MN Float
                    chipSubOffset = new I2CBulkDataParameter();
                    chipSubOffset.ByteCount = 4;
                    chipSubOffset.SlaveAddress = SlaveAddress;
                    chipSubOffset.DeviceWithByteCount = I2CDeviceByteCountTypes.DATA;
                    chipSubOffset.Command = ClockRegisterOffset.FloatOffset;

                    m_i2cManager.Read(chipSubOffset, ref ChipValue3);

                    // Example with the fraction bytes at zero and integer byte 100: n_m = 10000,
                    // giving 10000, which GetClock shows as 100.0.
                    n_m = BitConverter.ToUInt32(ChipValue3.ToArray(), 0) / 3000000;

                    n_m += (Convert.ToUInt32(ChipValue4[0])) * 0x64;

                    pClockValue = initialCounter / n_m;

                    pClockValue = pClockValue / 0xA * 0xA;
                }
                result = true;
            }
            catch (Exception ex)
            {
                pClockValue = 0x3e8;
                result = false;
            }
            finally
            {
                if (null != globalMutex)
                {
                    globalMutex.ReleaseMutex();
                    globalMutex.Close();
                    globalMutex = null;
                }
            }

            return result;
        }

        /// <summary>
        /// Same divider split, register order and error handling as the RC26008A version.
        /// </summary>
        protected bool UpdateClock(uint newClockValue)
        {
            bool result = false;
            I2CBulkDataParameter chip1, chip2, chip3, chip4;
            List<byte> ChipValue1 = new List<byte>();
            List<byte> ChipValue2 = new List<byte>();
            List<byte> ChipValue3 = new List<byte>();
            List<byte> ChipValue4 = new List<byte>();
            ChipValue3.Add(0x00);

            uint m_IntegerTmp = 0;
            uint m_FloatTmp = 0;
            const uint initialCounter = 0x5F5E100;
            string m_float_02;
            bool bCreatedMutex = false;
            Mutex globalMutex = null;
            const bool bDefaultCreateMutexState = false;

            if (newClockValue == 0)
            {
                return result;
            }
            if (m_i2cManager == null)
            {
                return result;
            }

            try
            {
                globalMutex = new Mutex(bDefaultCreateMutexState, MutexName, out bCreatedMutex);
                if (!(bDefaultCreateMutexState && bCreatedMutex))
                {
                    globalMutex.WaitOne();
                }
                // When newClockValue exceeds 100000000, the quotient is 0, so the integer byte and
                // the fraction are both zero.
                m_IntegerTmp = initialCounter / newClockValue / 0x64;
                m_FloatTmp = ((initialCounter / (newClockValue)) % 0x64) / 0xA * 0xA;
                m_FloatTmp *= 3000000;
                if (m_FloatTmp > 241618727)
                {
                    m_FloatTmp = 241618727;
                }
                
                //Select Control Register 2
                chip1 = new I2CBulkDataParameter();
                chip1.ByteCount = 1;
                chip1.SlaveAddress = SlaveAddress;
                chip1.DeviceWithByteCount = I2CDeviceByteCountTypes.DATA;
                chip1.Command = 0xfd; //Reg1
                ChipValue1.Add(0x02);
                m_i2cManager.Write(chip1, ChipValue1);

                //Set PLL
                chip2 = new I2CBulkDataParameter();
                chip2.ByteCount = 1;
                chip2.SlaveAddress = SlaveAddress;
                chip2.DeviceWithByteCount = I2CDeviceByteCountTypes.DATA;
                chip2.Command = ClockRegisterOffset.IntOffset; //INT
                ChipValue2.Add(Convert.ToByte(m_IntegerTmp));
                m_i2cManager.Write(chip2, ChipValue2);
                ChipValue2.Clear();
                chip2.Command = ClockRegisterOffset.IntOffset + 1; //FRAC
                ChipValue2.Add(0x00);
                m_i2cManager.Write(chip2, ChipValue2);

                chip3 = new I2CBulkDataParameter();
                chip3.ByteCount = 1;
                chip3.SlaveAddress = SlaveAddress;
                chip3.DeviceWithByteCount = I2CDeviceByteCountTypes.DATA;
                chip3.Command = ClockRegisterOffset.FloatOffset + 3; //MSB

                m_float_02 = Convert.ToString(m_FloatTmp, 16);

                if (m_float_02.Count() == 7)
                {
                    ChipValue3[0] = Convert.ToByte(m_float_02.Substring(0, 1), 16);
                    m_i2cManager.Write(chip3, ChipValue3);
                    for (int i = 0; i < 3; i++)
                    {
                        chip3.Command = chip3.Command - 1; //LSB
                        ChipValue3[0] = Convert.ToByte(m_float_02.Substring(i * 2 + 1, 2), 16);
                        m_i2cManager.Write(chip3, ChipValue3);
                    }
                }
                else
                {
                    ChipValue3[0] = 0x00;
                    for (int i = 0; i < 4; i = i + 2)
                    {
                        m_i2cManager.Write(chip3, ChipValue3);
                        chip3.Command = chip3.Command - 1; //LSB
                    }
                }

                chip4 = new I2CBulkDataParameter();
                chip4.ByteCount = 1;
                chip4.SlaveAddress = SlaveAddress;
                chip4.DeviceWithByteCount = I2CDeviceByteCountTypes.DATA;
                chip4.Command = 0xC0; //Reg40
                m_i2cManager.Read(chip4, ref ChipValue4);

                // ORs in 0x43 where RC26008A uses 0xF3; the rest of the sequence matches.
                ChipValue4[0] |= 0x43;
                m_i2cManager.Write(chip4, ChipValue4);
                ChipValue4.Clear();

                chip4.Command = 0xC1; //Reg41
                m_i2cManager.Read(chip4, ref ChipValue4);

                ChipValue4[0] |= 0x03;
                m_i2cManager.Write(chip4, ChipValue4);
                ChipValue4.Clear();

                // Written last, after the control bits, as in the other model.
                chip4.Command = 0xCC; //Reg52
                ChipValue4.Add(0x01);
                m_i2cManager.Write(chip4, ChipValue4);

                result = true;
            }
            catch (Exception ex)
            {
                result = false;
            }
            finally
            {
                if (null != globalMutex)
                {
                    globalMutex.ReleaseMutex();
                    globalMutex.Close();
                    globalMutex = null;
                }
            }

            return result;
        }

    }
}
