using System;
using System.Collections.Generic;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan;
using Norrano.SolroDor.Fan;
using CoordinateSystem = Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem;

namespace MB.CPNT.EZTune.Fan
{
    /// <summary>
    ///  Workload Temperature Pair data convert funcs
    /// </summary>
    public static class WorkloadTemperaturePairConverter
    {
        /// <summary>
        ///  pwm max value
        /// </summary>
        private const float PwmMaxValue = 255f;

        /// <summary>
        ///  To Smart Guardian Data
        /// </summary>
        /// <param name="sourceDatas">source smart util config data</param>
        /// <param name="destinationDatas">dest. character line data reference</param>
        public static void To(SmartGuardianFanConfigCollection sourceDatas, ref List<WorkloadTemperaturePair> destinationDatas)
        {
            // Expands each config into chart points. The first config adds a flat run at start
            // duty from its fan-off to its fan-start temperature. Middle configs add one point
            // each. The last config adds a start point plus a full-speed point at 100%. A (100,
            // 100) tail follows. Null configs add no points, and a collection holding exactly one
            // config yields an empty list.
            int iCount = 0;

            SmartGuardianFanConfig smartGuardianFanConfig = null;

            double dTemperature = 0;
            double dWorkload = 0;
            double dPWelseM = 0;

            // destinate datas exitences test
            if (null == destinationDatas)
            {
                // failure : exit
                return;
            }

            // clear destinate datas
            if (destinationDatas.Count > 0)
            {
                // clear all array datas
                destinationDatas.Clear();
            }

            // source datas no exitences test
            if (null == sourceDatas)
            {
                // failure : exit
                return;
            }

            // source datas no exitences test
            if (sourceDatas.Count == 0)
            {
                // failure : exit
                return;
            }

            // init : prepare
            iCount = sourceDatas.Count - 1;

            // smart guardian data unknown error : no exitence the translation datas
            if (iCount == 0)
            {
                // failure : exit
                return;
            }

            // smart guardian data : to character line
            // add destnate initial data
            destinationDatas.Add(new WorkloadTemperaturePair());

            // Two configs give 6 points: the leading default pair, off0, start0, start1, full1 at
            // 100, and the (100, 100) tail. That is the length the chart-to-collection conversion
            // expects.
            for (int i = 0; i < sourceDatas.Count; i++)
            {
                // init
                smartGuardianFanConfig = null;

                // get smart guardian util config
                smartGuardianFanConfig = sourceDatas[i];

                // smart guardian util config exitences test
                if (null != smartGuardianFanConfig)
                {
                    // initialize data node?
                    if (0 == i)
                    {
                        // u node
                        dTemperature = smartGuardianFanConfig.TemperatureLimitValueOfFanOff;

                        // convert start pwm to percetage
                        dWorkload = SmartFanDutyCycleConverter.ToPercetage(PwmMaxValue, smartGuardianFanConfig.StartPWM);

                        // rounding
                        dPWelseM = Math.Round(dWorkload, 0);

                        // Duty is rounded to the nearest whole percent (halves to even), whereas
                        // the SmartFanControlConfig paths use Math.Floor.
                        destinationDatas.Add(new WorkloadTemperaturePair(dTemperature, dPWelseM));

                        // w node
                        dTemperature = smartGuardianFanConfig.TemperatureLimitValueOfFanStart;
                        // Uses the same duty as the fan-off node, so the segment from fan-off to
                        // fan-start is flat.
                        dPWelseM = Math.Round(dWorkload, 0);

                        destinationDatas.Add(new WorkloadTemperaturePair(dTemperature, dPWelseM));
                    }
                    else if (iCount == i)
                    {
                        // w node
                        dTemperature = smartGuardianFanConfig.TemperatureLimitValueOfFanStart;

                        // convert start pwm to percetage
                        dWorkload = SmartFanDutyCycleConverter.ToPercetage(PwmMaxValue, smartGuardianFanConfig.StartPWM);

                        // rounding
                        dPWelseM = Math.Round(dWorkload, 0);

                        destinationDatas.Add(new WorkloadTemperaturePair(dTemperature, dPWelseM));

                        // z node
                        dTemperature = smartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed;

                        // cycle 100%
                        dPWelseM = 100.0;

                        destinationDatas.Add(new WorkloadTemperaturePair(dTemperature, dPWelseM));
                    }
                    else
                    {
                        // w node
                        dTemperature = smartGuardianFanConfig.TemperatureLimitValueOfFanStart;

                        // convert start pwm to percetage
                        dWorkload = SmartFanDutyCycleConverter.ToPercetage(PwmMaxValue, smartGuardianFanConfig.StartPWM);

                        // rounding
                        dPWelseM = Math.Round(dWorkload, 0);

                        destinationDatas.Add(new WorkloadTemperaturePair(dTemperature, dPWelseM));
                    }
                }
            }

            // destinate data complete and add?
            if (destinationDatas.Count > 1)
            {
                // add smart guardian max y node with (100, 100)
                destinationDatas.Add(new WorkloadTemperaturePair(100.0, 100.0));
            }
        }

        /// <summary>
        ///  To Smart Guardian Data
        /// </summary>
        /// <param name="sourceDatas">source character line data reference</param>
        /// <param name="destinationDatas">dest. smart util config data</param>
        public static void To(List<WorkloadTemperaturePair> sourceDatas, ref SmartGuardianFanConfigCollection destinationDatas)
        {
            // Builds one SmartGuardianFanConfig per curve segment and needs at least 5 points.
            // Point 0 and the final point are never read. The destination is cleared before any
            // check, so a failed call leaves it empty. A null point stops the walk but keeps the
            // configs already added.
            int iCount = 0;

            WorkloadTemperaturePair wtPair = null;
            WorkloadTemperaturePair wtPairU = null;
            WorkloadTemperaturePair wtPairZ = null;

            double dSlope = 0;
            double dPwmW = 0;
            double dPwmU = 0;
            double dTemperatureDif = 0;

            // destinate datas exitences test
            if (null == destinationDatas)
            {
                // failure : exit
                return;
            }

            // clear destinate datas
            if (destinationDatas.Count > 0)
            {
                // clear all array datas
                destinationDatas.Clear();
            }

            // source datas no exitences test
            if (null == sourceDatas)
            {
                // failure : exit
                return;
            }

            // source datas unit length test
            if (sourceDatas.Count < 5)
            {
                // failure : exit
                return;
            }

            // init : prepare
            iCount = sourceDatas.Count - 2;

            // smart guardian data unknown error : no exitence the translation datas
            if (iCount == 0)
            {
                // failure : exit
                return;
            }

            // With 6 points, i = 1 consumes points 1 to 3 and its extra i++ makes the next pass i
            // = 3, which pairs points 3 and 4. This is the layout the collection-to-chart
            // conversion produces for two configs.
            for (int i = 1; i < iCount; i++)
            {
                SmartGuardianFanConfig smartGuardianFanConfig = null;

                // w node
                wtPair = sourceDatas[i];

                // no exitences data check
                if (null == wtPair)
                {
                    // break for
                    break;
                }

                // smart guardian fan config unit
                smartGuardianFanConfig = new SmartGuardianFanConfig();

                // initialize data node?
                if (1 == i)
                {
                    // u node
                    wtPairU = sourceDatas[i + 1];

                    // no exitences data check
                    if (null == wtPairU)
                    {
                        // break for
                        break;
                    }

                    // z node
                    wtPairZ = sourceDatas[i + 2];

                    // no exitences data check
                    if (null == wtPairZ)
                    {
                        // break for
                        break;
                    }

                    // set smart guardian unit
                    smartGuardianFanConfig.StartPWM = Convert.ToByte(SmartFanDutyCycleConverter.ToPwm(PwmMaxValue, Convert.ToSingle(wtPair.Workload)));
                    // Math.Round rounds halves to even here, so 40.5 becomes 40 and 41.5 becomes
                    // 42. Convert.ToByte then throws OverflowException for anything outside
                    // 0..255.
                    smartGuardianFanConfig.TemperatureLimitValueOfFanOff = Convert.ToByte(Math.Round(wtPair.Temperature));
                    smartGuardianFanConfig.TemperatureLimitValueOfFanStart = Convert.ToByte(Math.Round(wtPairU.Temperature));
                    smartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed = Convert.ToByte(Math.Round(wtPairZ.Temperature));

                    // init
                    dTemperatureDif = smartGuardianFanConfig.TemperatureLimitValueOfFanOff - 0;
                    dSlope = 0.0;

                    // Same slope rule as the control-config path: PWM difference over temperature
                    // difference, rounded to two decimals with halves away from zero.
                    dPwmW = SmartFanDutyCycleConverter.ToPwm(PwmMaxValue, Convert.ToSingle(wtPairZ.Workload));
                    dPwmU = SmartFanDutyCycleConverter.ToPwm(PwmMaxValue, Convert.ToSingle(wtPairU.Workload));
                    // If the temperatures are equal or falling, the division is skipped and the
                    // slope stays 0.
                    dTemperatureDif = wtPairZ.Temperature - wtPairU.Temperature;

                    // no error test
                    if (dTemperatureDif > 0.0)
                    {
                        // calculate slope
                        dSlope = (dPwmW - dPwmU) / dTemperatureDif;
                    }

                    // set slope
                    smartGuardianFanConfig.Slope = Convert.ToSingle(Math.Round(dSlope, 2, MidpointRounding.AwayFromZero));

                    // initial 3 / set 3
                    smartGuardianFanConfig.DeltaTemperature = 3;

                    // initial 0 / set 0
                    smartGuardianFanConfig.TargetZoneBoundary = 0;

                    // next
                    i++;
                }
                else
                {
                    // Later configs get no fan-off limit here. The segment's own two temperatures
                    // become its start and full-speed limits.
                    wtPairU = sourceDatas[i + 1];

                    // no exitences data check
                    if (null == wtPairU)
                    {
                        // break for
                        break;
                    }

                    // set smart guardian unit
                    smartGuardianFanConfig.StartPWM = Convert.ToByte(SmartFanDutyCycleConverter.ToPwm(PwmMaxValue, Convert.ToSingle(wtPair.Workload)));
                    smartGuardianFanConfig.TemperatureLimitValueOfFanStart = Convert.ToByte(Math.Round(wtPair.Temperature));
                    smartGuardianFanConfig.TemperatureLimitValueOfFanFullSpeed = Convert.ToByte(Math.Round(wtPairU.Temperature));

                    // init
                    dTemperatureDif = 0;
                    dSlope = 0.0;

                    dPwmU = SmartFanDutyCycleConverter.ToPwm(PwmMaxValue, Convert.ToSingle(wtPairU.Workload));
                    dPwmW = SmartFanDutyCycleConverter.ToPwm(PwmMaxValue, Convert.ToSingle(wtPair.Workload));
                    dTemperatureDif = wtPairU.Temperature - wtPair.Temperature;

                    // no error test
                    if (dTemperatureDif > 0.0)
                    {
                        // calculate slope
                        dSlope = (dPwmU - dPwmW) / dTemperatureDif;
                    }

                    // set slope
                    smartGuardianFanConfig.Slope = Convert.ToSingle(Math.Round(dSlope, 2, MidpointRounding.AwayFromZero));

                    // initial 3 / set 3
                    smartGuardianFanConfig.DeltaTemperature = 3;

                    // initial 0 / set 0
                    smartGuardianFanConfig.TargetZoneBoundary = 0;
                }

                // add : initial
                destinationDatas.Add(smartGuardianFanConfig);
            }
        }

        /// <summary>
        ///  To Smart Guardian Data
        /// </summary>
        /// <param name="sourceDatas">source character line data reference</param>
        /// <param name="destinationDatas">dest. smart util config data</param>
        public static void To(List<WorkloadTemperaturePair> sourceDatas, ref SmartFanControlConfig destinationDatas)
        {
            // Fills FanConfig from the first three chart points and adds one extra vector for each
            // later segment. Only ExtraVectorConfigs is cleared up front, so a null source or one
            // shorter than 5 points leaves FanConfig holding its earlier values. A null point
            // stops the walk and keeps whatever was already written.
            int iCount = 0;
            int jCount = 0;

            WorkloadTemperaturePair wtPair = null;
            WorkloadTemperaturePair wtPairU = null;
            WorkloadTemperaturePair wtPairZ = null;
            WorkloadTemperaturePair wtPairLast = null;

            double dSlope = 0;
            double dPwmW = 0;
            double dPwmU = 0;
            double dTemperatureDif = 0;

            // destinate datas exitences test
            if (null == destinationDatas)
            {
                // failure : exit
                return;
            }

            // clear destinate datas
            if (destinationDatas.ExtraVectorConfigs.Count > 0)
            {
                // clear all array datas
                destinationDatas.ExtraVectorConfigs.Clear();
            }

            // source datas no exitences test
            if (null == sourceDatas)
            {
                // failure : exit
                return;
            }

            // source datas unit length test
            if (sourceDatas.Count < 5)
            {
                // failure : exit
                return;
            }

            // init : prepare
            iCount = sourceDatas.Count - 2;

            // smart guardian data unknown error : no exitence the translation datas
            if (iCount == 0)
            {
                // failure : exit
                return;
            }

            // init : prepare
            jCount = sourceDatas.Count - 2;

            // With 8 points iCount is 6. Pass i = 1 reads points 1, 2 and 3, and its extra i++
            // makes the next pass i = 3. Segments 3→4, 4→5 and 5→6 then become extra vectors.
            // Point 7, the (100, 100) tail, is never read.
            for (int i = 1; i < iCount; i++)
            {
                FanExtraVectorConfig fanExtraVectorConfig = null;

                // w node
                wtPair = sourceDatas[i];

                // no exitences data check
                if (null == wtPair)
                {
                    // break for
                    break;
                }

                // init
                if (1 == i)
                {
                    // u node
                    wtPairU = sourceDatas[i + 1];

                    // no exitences data check
                    if (null == wtPairU)
                    {
                        // break for
                        break;
                    }

                    // z node
                    wtPairZ = sourceDatas[i + 2];

                    // no exitences data check
                    if (null == wtPairZ)
                    {
                        // break for
                        break;
                    }

                    // last node
                    wtPairLast = sourceDatas[jCount];

                    // no exitences data check
                    if (null == wtPairLast)
                    {
                        // break for
                        break;
                    }

                    // set smart guardian unit
                    destinationDatas.FanConfig.StartPWM = Convert.ToByte(SmartFanDutyCycleConverter.ToPwm(PwmMaxValue, Convert.ToSingle(wtPair.Workload)));
                    destinationDatas.FanConfig.TemperatureLimitValueOfFanOff = Convert.ToByte(Math.Round(wtPair.Temperature));
                    destinationDatas.FanConfig.TemperatureLimitValueOfFanStart = Convert.ToByte(Math.Round(wtPairU.Temperature));
                    // The full-speed temperature comes from point Count - 2, the last point before
                    // the (100, 100) tail. It is not taken from the z node used for the slope.
                    // With 5 points both are point 3.
                    destinationDatas.FanConfig.TemperatureLimitValueOfFanFullSpeed = Convert.ToByte(Math.Round(wtPairLast.Temperature));

                    // init
                    dTemperatureDif = destinationDatas.FanConfig.TemperatureLimitValueOfFanOff - 0;
                    dSlope = 0.0;

                    // Slope is in PWM units per degree from the u node to the z node. Example: PWM
                    // 102 at 40 and 255 at 70 gives 153 / 30 = 5.1. It is then rounded to two
                    // decimals with halves away from zero, so 1.125 becomes 1.13 instead of the
                    // to-even 1.12.
                    dPwmW = SmartFanDutyCycleConverter.ToPwm(PwmMaxValue, Convert.ToSingle(wtPairZ.Workload));
                    dPwmU = SmartFanDutyCycleConverter.ToPwm(PwmMaxValue, Convert.ToSingle(wtPairU.Workload));
                    // If the temperatures are equal or falling, the division is skipped and the
                    // slope stays 0.
                    dTemperatureDif = wtPairZ.Temperature - wtPairU.Temperature;

                    // no error test
                    if (dTemperatureDif > 0.0)
                    {
                        // calculate slope
                        dSlope = (dPwmW - dPwmU) / dTemperatureDif;
                    }

                    // set slope
                    destinationDatas.FanConfig.Slope = Convert.ToSingle(Math.Round(dSlope, 2, MidpointRounding.AwayFromZero));

                    // initial 3 / set 3
                    destinationDatas.FanConfig.DeltaTemperature = 3;

                    // initial 0 / set 0
                    destinationDatas.FanConfig.TargetZoneBoundary = 0;

                    // next
                    i++;
                }
                else
                {
                    // Each remaining segment i → i + 1 becomes one extra vector, and its start
                    // limit is point i's temperature (rounded, halves to even).
                    wtPairU = sourceDatas[i + 1];

                    // no exitences data check
                    if (null == wtPairU)
                    {
                        // break for
                        break;
                    }

                    // initial
                    fanExtraVectorConfig = new FanExtraVectorConfig();

                    // init
                    dTemperatureDif = 0;
                    dSlope = 0.0;

                    dPwmU = SmartFanDutyCycleConverter.ToPwm(PwmMaxValue, Convert.ToSingle(wtPairU.Workload));
                    dPwmW = SmartFanDutyCycleConverter.ToPwm(PwmMaxValue, Convert.ToSingle(wtPair.Workload));
                    dTemperatureDif = wtPairU.Temperature - wtPair.Temperature;

                    // no error test
                    if (dTemperatureDif > 0.0)
                    {
                        // calculate slope
                        dSlope = (dPwmU - dPwmW) / dTemperatureDif;
                    }

                    // set smart guardian unit
                    fanExtraVectorConfig.StartLimit = Convert.ToInt32(Math.Round(wtPair.Temperature));
                    fanExtraVectorConfig.Slope = Convert.ToSingle(Math.Round(dSlope, 2, MidpointRounding.AwayFromZero));
                    // Every extra vector gets input selection -1 and range 0. Only the start
                    // limit, slope and full limit come from the chart.
                    fanExtraVectorConfig.TemperatureInputSelection = -1;
                    fanExtraVectorConfig.RangeSelection = 0;
                    // full limit calculate
                    fanExtraVectorConfig.FullLimit = ((i == (iCount - 1)) ? 100 : 0);

                    // add extra vector unit
                    destinationDatas.ExtraVectorConfigs.Add(fanExtraVectorConfig);
                }
            }
        }

        /// <summary>
        ///  To Smart Guardian Data
        /// </summary>
        /// <param name="sourceDatas">source smart util config data</param>
        /// <param name="destinationDatas">dest. character line data reference</param>
        public static void ToRpmFixedMode(SmartFanControlConfig sourceDatas, bool bProcessorFanControl, ref List<WorkloadTemperaturePair> destinationDatas)
        {
            // Builds a stepped curve. It rises vertically at the fan-off temperature from 0 to
            // start duty, then adds one point per GetStartPWMs entry. The last entry is then
            // replaced by the full-speed temperature at the previous point's duty, followed by a
            // jump to 100% and the (100, 100) tail. With a single entry, the start duty runs flat
            // to the full-speed temperature. With no entries, only the two fan-off points are
            // returned.
            double dTemperature = 0;
            double dWorkload = 0;
            Dictionary<int, int> temperatureStartPwmDictionary = null;

            // destinate datas exitences test
            if (null == destinationDatas)
            {
                // failure : exit
                return;
            }

            // clear destinate datas
            if (destinationDatas.Count > 0)
            {
                // clear all array datas
                destinationDatas.Clear();
            }

            // source datas no exitences test
            if (null == sourceDatas)
            {
                // failure : exit
                return;
            }

            // smart guardian data : to character line
            // add destnate initial data
            destinationDatas.Add(new WorkloadTemperaturePair(sourceDatas.FanConfig.TemperatureLimitValueOfFanOff, 0));

            // add destnate initial data
            dTemperature = sourceDatas.FanConfig.TemperatureLimitValueOfFanOff;
            // Floor rather than round, so 49.8 shows as 49. Values above 100 are capped.
            dWorkload = Math.Floor(SmartFanDutyCycleConverter.ToPercetage(PwmMaxValue, sourceDatas.FanConfig.StartPWM));
            if (dWorkload > 100)
            {
                dWorkload = 100;
            }
            destinationDatas.Add(new WorkloadTemperaturePair(dTemperature, dWorkload));

            // init
            temperatureStartPwmDictionary = new Dictionary<int, int>();

            SmartFanControlConfigConverter.GetStartPWMs(sourceDatas, ref temperatureStartPwmDictionary);

            if (temperatureStartPwmDictionary.Count == 0)
            {
                // end
                return;
            }

            // Points are appended in the dictionary's enumeration order. Nothing here sorts them
            // by temperature.
            foreach (KeyValuePair<int, int> item in temperatureStartPwmDictionary)
            {
                // u node
                dTemperature = item.Key;
                dWorkload = Math.Floor(SmartFanDutyCycleConverter.ToPercetage(PwmMaxValue, item.Value));
                if (dWorkload > 100)
                {
                    dWorkload = 100;
                }

                destinationDatas.Add(new WorkloadTemperaturePair(dTemperature, dWorkload));
            }

            // removed last node
            destinationDatas.RemoveAt(destinationDatas.Count - 1);

            // add destnate initial data
            destinationDatas.Add(new WorkloadTemperaturePair(sourceDatas.FanConfig.TemperatureLimitValueOfFanFullSpeed,
                                                             destinationDatas[destinationDatas.Count - 1].Workload));

            // add destnate initial data
            if (destinationDatas.Count > 1)
            {
                // The full-speed temperature appears twice in a row, once at the last step's duty
                // and here at 100, which gives a vertical edge.
                destinationDatas.Add(new WorkloadTemperaturePair(sourceDatas.FanConfig.TemperatureLimitValueOfFanFullSpeed, 100));
            }

            // add destnate initial data
            if (destinationDatas.Count > 1)
            {
                destinationDatas.Add(new WorkloadTemperaturePair(100, 100));
            }
        }

        /// <summary>
        ///  To Smart Guardian Data
        /// </summary>
        /// <param name="destinationDatas">dest. character line data reference</param>
        public static void ToFullSpeed(ref List<WorkloadTemperaturePair> destinationDatas)
        {
            // A fixed 8-point curve at 100% from temperature 0 upward. The leading (0, 0) point
            // and the count of 8 meet ToSmartMode's needs: at least 8 points and workload 0 in the
            // first.
            if (null == destinationDatas)
            {
                // failure : exit
                return;
            }

            // clear destinate datas
            if (destinationDatas.Count > 0)
            {
                // clear all array datas
                destinationDatas.Clear();
            }

            // (0, 0) followed by (0, 100) places the jump to full duty at temperature 0.
            destinationDatas.Add(new WorkloadTemperaturePair(0, 0));
            destinationDatas.Add(new WorkloadTemperaturePair(0, 100));
            destinationDatas.Add(new WorkloadTemperaturePair(20, 100));
            destinationDatas.Add(new WorkloadTemperaturePair(30, 100));
            destinationDatas.Add(new WorkloadTemperaturePair(40, 100));
            destinationDatas.Add(new WorkloadTemperaturePair(50, 100));
            destinationDatas.Add(new WorkloadTemperaturePair(65, 100));
            destinationDatas.Add(new WorkloadTemperaturePair(100, 100));
        }

        /// <summary>
        ///  To Smart Guardian Data
        /// </summary>
        /// <param name="sourceDatas">source smart util config data</param>
        /// <param name="destinationDatas">dest. character line data reference</param>
        public static void ToGeneric(SmartFanControlConfig sourceDatas, ref List<WorkloadTemperaturePair> destinationDatas)
        {
            // Same as ToRpmFixedMode, except the last start-PWM point is kept. The curve therefore
            // runs from that point to 100% at the full-speed temperature instead of holding its
            // duty flat up to it.
            double dTemperature = 0;
            double dWorkload = 0;
            Dictionary<int, int> temperatureStartPwmDictionary = null;

            // destinate datas exitences test
            if (null == destinationDatas)
            {
                // failure : exit
                return;
            }

            // clear destinate datas
            if (destinationDatas.Count > 0)
            {
                // clear all array datas
                destinationDatas.Clear();
            }

            // source datas no exitences test
            if (null == sourceDatas)
            {
                // failure : exit
                return;
            }

            // add destnate initial data
            destinationDatas.Add(new WorkloadTemperaturePair(sourceDatas.FanConfig.TemperatureLimitValueOfFanOff, 0));

            // add destnate initial data
            dTemperature = sourceDatas.FanConfig.TemperatureLimitValueOfFanOff;
            // Floor and cap at 100, as in ToRpmFixedMode.
            dWorkload = Math.Floor(SmartFanDutyCycleConverter.ToPercetage(PwmMaxValue, sourceDatas.FanConfig.StartPWM));
            if (dWorkload > 100)
            {
                dWorkload = 100;
            }
            destinationDatas.Add(new WorkloadTemperaturePair(dTemperature, dWorkload));

            // init
            temperatureStartPwmDictionary = new Dictionary<int, int>();

            SmartFanControlConfigConverter.GetStartPWMs(sourceDatas, ref temperatureStartPwmDictionary);

            if (temperatureStartPwmDictionary.Count == 0)
            {
                // end
                return;
            }

            foreach (KeyValuePair<int, int> item in temperatureStartPwmDictionary)
            {
                // u node
                dTemperature = item.Key;
                dWorkload = Math.Floor(SmartFanDutyCycleConverter.ToPercetage(PwmMaxValue, item.Value));
                if (dWorkload > 100)
                {
                    dWorkload = 100;
                }

                destinationDatas.Add(new WorkloadTemperaturePair(dTemperature, dWorkload));
            }

            // add destnate initial data
            if (destinationDatas.Count > 1)
            {
                destinationDatas.Add(new WorkloadTemperaturePair(sourceDatas.FanConfig.TemperatureLimitValueOfFanFullSpeed, 100));
            }

            // add destnate initial data
            if (destinationDatas.Count > 1)
            {
                destinationDatas.Add(new WorkloadTemperaturePair(100, 100));
            }
        }

        /// <summary>
        ///  To Smart Guardian Data
        /// </summary>
        /// <param name="sourceData">source smart util config data</param>
        /// <param name="destinationDatas">dest. character line data reference</param>
        public static void To(SmartGuardianFanConfig sourceData, ref List<WorkloadTemperaturePair> destinationDatas)
        {
            // Produces 7 points: a leading default pair; start duty at 0, 40, 50 and the fan-start
            // temperature; 100% at the fan-start temperature; and (100, 100). The 40 and 50
            // positions do not depend on the config. Seven points fall in the 5 to 7 range that
            // the count-based dispatcher sends to ToRpmFixedMode.
            double dTemperature = 0;
            double dWorkload = 0;

            // destinate datas exitences test
            if (null == destinationDatas)
            {
                // failure : exit
                return;
            }

            // clear destinate datas
            if (destinationDatas.Count > 0)
            {
                // clear all array datas
                destinationDatas.Clear();
            }

            // source datas no exitences test
            if (null == sourceData)
            {
                // failure : exit
                return;
            }

            // initial before data
            destinationDatas.Add(new WorkloadTemperaturePair());

            // add destnate initial data
            dTemperature = 0;
            // Rounded to the nearest percent (halves to even), unlike the Floor used by the
            // SmartFanControlConfig paths.
            dWorkload = Math.Round(SmartFanDutyCycleConverter.ToPercetage(PwmMaxValue, sourceData.StartPWM), 0);
            destinationDatas.Add(new WorkloadTemperaturePair(dTemperature, dWorkload));

            dTemperature = 40;
            destinationDatas.Add(new WorkloadTemperaturePair(dTemperature, dWorkload));

            dTemperature = 50;
            destinationDatas.Add(new WorkloadTemperaturePair(dTemperature, dWorkload));

            // add destnate initial data
            dTemperature = sourceData.TemperatureLimitValueOfFanStart;
            destinationDatas.Add(new WorkloadTemperaturePair(dTemperature, dWorkload));

            // add destnate initial data
            dTemperature = sourceData.TemperatureLimitValueOfFanStart;
            destinationDatas.Add(new WorkloadTemperaturePair(dTemperature, 100));

            // add destnate initial data
            destinationDatas.Add(new WorkloadTemperaturePair(100, 100));
        }

        /// <summary>
        ///  To Smart Guardian Data Point set
        /// </summary>
        /// <param name="sourceDatas">source character line data reference</param>
        /// <param name="destinationDatas">dest. smart guardian data point set</param>
        public static void To(List<WorkloadTemperaturePair> sourceDatas, ref CoordinateSystem.SmartFanDataPointSet destinationDatas)
        {
            // The encoding is chosen from the point count alone: 8 or more goes to smart mode, 5
            // to 7 to RPM-fixed mode. Fewer than 5 leaves DataPoints empty and Mode as it was.
            int iCount = 0;

            // destinate datas exitences test
            if (null == destinationDatas)
            {
                // failure : exit
                return;
            }

            // clear destinate datas
            if (destinationDatas.DataPoints.Count > 0)
            {
                // clear all array datas
                destinationDatas.DataPoints.Clear();
            }

            iCount = sourceDatas.Count;

            if ((iCount >= 8))
            {
                ToSmartMode(sourceDatas, ref destinationDatas);
            }
            else
            {
                if ((iCount >= 5) && (iCount < 8))
                {
                    ToRpmFixedMode(sourceDatas, ref destinationDatas);
                }
            }
        }

        /// <summary>
        ///  To Smart Guardian Data
        /// </summary>
        /// <param name="sourceDatas">source smart util config data</param>
        /// <param name="destinationDatas">dest. character line data reference</param>
        public static void To(FanConfigMode sourceFanConfigMode, CoordinateSystem.SmartFanDataPointSet sourceDatas, bool bProcessorFanControl, ref List<WorkloadTemperaturePair> destinationDatas)
        {
            // The inverse of the point-set encoders. Y values are PWM and are turned back into
            // floored percentages. Each mode re-adds the points its encoder dropped, so the count
            // round-trips. Example: ToSmartMode keeps 6 of an 8-point list, and the leading point
            // plus the (100, 100) tail bring it back to 8.
            int iCount = 0;
            int iLast = 0;
            double dTemperature = 0;
            double dWorkload = 0;
            float fMaxPwm = PwmMaxValue;
            float fCalcPwm = 0;

            // destinate datas exitences test
            if (null == destinationDatas)
            {
                // failure : exit
                return;
            }

            // clear destinate datas
            if (destinationDatas.Count > 0)
            {
                // clear all array datas
                destinationDatas.Clear();
            }

            // source datas no exitences test
            if (sourceDatas.DataPoints.Count == 0)
            {
                // failure : exit
                return;
            }

            iCount = sourceDatas.DataPoints.Count;

            switch (sourceFanConfigMode)
            {
                case FanConfigMode.RpmFixedMode:
                    // Every point except the last takes the start duty, read from the first point or,
                    // when that is a zero-workload lead point, from the second (the lead point keeps
                    // 0), and the last is forced to 100. This matches ToRpmFixedMode, which sets the final Y to the
                    // PWM maximum and drops only the tail. Adding (100, 100) restores the count.
                    iLast = (iCount - 1);

                    dWorkload = Math.Floor(SmartFanDutyCycleConverter.ToPercetage(fMaxPwm, (float)sourceDatas.DataPoints[((0 == sourceDatas.DataPoints[0].Y) && (iCount > 2)) ? 1 : 0].Y));

                    for (int i = 0; i < iCount; i++)
                    {
                        dTemperature = sourceDatas.DataPoints[i].X;

                        if (i != iLast)
                        {
                            destinationDatas.Add(new WorkloadTemperaturePair(dTemperature, ((0 == i) && (0 == sourceDatas.DataPoints[0].Y)) ? 0.0 : dWorkload));
                        }
                        else
                        {
                            destinationDatas.Add(new WorkloadTemperaturePair(dTemperature, 100.0));
                        }
                    }

                    destinationDatas.Add(new WorkloadTemperaturePair(100.0, 100.0));

                    break;
                case FanConfigMode.StairStepMode:
                    // Cooperation starts the curve at the origin.
                    dTemperature = 0;
                    dWorkload = 0;

                    destinationDatas.Add(new WorkloadTemperaturePair(dTemperature, dWorkload));

                    for (int i = 0; i < iCount; i++)
                    {
                        dTemperature = sourceDatas.DataPoints[i].X;

                        fCalcPwm = (float)sourceDatas.DataPoints[i].Y;
                        dWorkload = Math.Floor(SmartFanDutyCycleConverter.ToPercetage(fMaxPwm, fCalcPwm));

                        destinationDatas.Add(new WorkloadTemperaturePair(dTemperature, dWorkload));
                    }

                    destinationDatas.Add(new WorkloadTemperaturePair(100.0, 100.0));
                    break;
                case FanConfigMode.SmartFanMode:
                    {
                        // Smart restores the zero-workload point that ToSmartMode requires at
                        // index 0 and skips, placing it at the first kept temperature.
                        dTemperature = sourceDatas.DataPoints[0].X;
                        dWorkload = 0;

                        destinationDatas.Add(new WorkloadTemperaturePair(dTemperature, dWorkload));

                        for (int i = 0; i < iCount; i++)
                        {
                            dTemperature = sourceDatas.DataPoints[i].X;

                            fCalcPwm = (float)sourceDatas.DataPoints[i].Y;
                            dWorkload = Math.Floor(SmartFanDutyCycleConverter.ToPercetage(fMaxPwm, fCalcPwm));

                            destinationDatas.Add(new WorkloadTemperaturePair(dTemperature, dWorkload));
                        }

                        destinationDatas.Add(new WorkloadTemperaturePair(100.0, 100.0));
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        ///  To Smart Guardian Data
        /// </summary>
        /// <param name="sourceDatas">source smart util config data</param>
        /// <param name="destinationDatas">dest. character line data reference</param>
        public static void To(FanConfigMode sourceFanConfigMode, List<WorkloadTemperaturePair> sourceDatas, ref CoordinateSystem.SmartFanDataPointSet destinationDatas)
        {
            // Unlike the count-based overload, the mode picks the encoder here. An unlisted mode
            // leaves DataPoints empty and Mode unchanged.
            int iCount = 0;

            // destinate datas exitences test
            if (null == destinationDatas)
            {
                // failure : exit
                return;
            }

            // clear destinate datas
            if (destinationDatas.DataPoints.Count > 0)
            {
                // clear all array datas
                destinationDatas.DataPoints.Clear();
            }

            iCount = sourceDatas.Count;

            switch (sourceFanConfigMode)
            {
                case FanConfigMode.SmartFanMode:
                    ToSmartMode(sourceDatas, ref destinationDatas);

                    break;
                case FanConfigMode.RpmFixedMode:
                    ToRpmFixedMode(sourceDatas, ref destinationDatas);
                    break;
                case FanConfigMode.StairStepMode:
                    ToStairStepMode(sourceDatas, ref destinationDatas);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        ///  To Smart Guardian Data
        /// </summary>
        /// <param name="sourceDatas">source character line data reference</param>
        /// <param name="destinationDatas">dest. smart guardian data point set</param>
        private static void ToSmartMode(List<WorkloadTemperaturePair> sourceDatas, ref CoordinateSystem.SmartFanDataPointSet destinationDatas)
        {
            // Keeps points 1 to Count - 2 and drops the first and final points, so an 8-point list
            // gives 6 data points. Requires at least 8 points with a workload of exactly 0 in the
            // first. Mode is reset to Unknown before validation, so any early return leaves it
            // Unknown with no points.
            int iCount = 0;

            WorkloadTemperaturePair wtPair = null;

            double dWorkload = 0;
            double dTemperature = 0;

            bool bError = false;

            // destinate datas exitences test
            if (null == destinationDatas)
            {
                // failure : exit
                return;
            }

            // clear destinate datas
            if (destinationDatas.DataPoints.Count > 0)
            {
                // clear all array datas
                destinationDatas.DataPoints.Clear();
            }

            destinationDatas.Mode = FanConfigMode.Unknown;

            // source datas no exitences test
            if (null == sourceDatas)
            {
                // failure : exit
                return;
            }

            // source data length test
            if (sourceDatas.Count < 8)
            {
                // failure : exit
                return;
            }

            // source data error unit
            if (sourceDatas[0].Workload != 0)
            {
                // failure : exit
                return;
            }

            destinationDatas.Mode = FanConfigMode.Unknown;

            iCount = sourceDatas.Count - 1;

            for (int i = 1; i < iCount; i++)
            {
                dWorkload = 0;
                dTemperature = 0;

                wtPair = sourceDatas[i];

                // no exitences data check
                if (null == wtPair)
                {
                    // set error flags
                    bError = true;

                    // break for
                    break;
                }

                // set temperature
                dTemperature = wtPair.Temperature;

                // A workload of zero or below maps to PWM 0 without calling the converter.
                if (wtPair.Workload > 0)
                {
                    dWorkload = SmartFanDutyCycleConverter.ToPwm(PwmMaxValue, Convert.ToSingle(wtPair.Workload));
                }

                destinationDatas.DataPoints.Add(new CoordinateSystem.SmartFanDataPoint(dTemperature, dWorkload));
            }

            // A null point discards every point already added, so the result is all or nothing.
            if (bError)
            {
                // clear destinate datas
                destinationDatas.DataPoints.Clear();

                destinationDatas.Mode = FanConfigMode.Unknown;
            }
            else
            {
                if (destinationDatas.DataPoints.Count > 0)
                {
                    // change mode
                    destinationDatas.Mode = FanConfigMode.SmartFanMode;
                }
            }
        }
        /// <summary>
        ///  To Smart Guardian Data
        /// </summary>
        /// <param name="sourceDatas">source character line data reference</param>
        /// <param name="destinationDatas">dest. smart guardian data point set</param>
        private static void ToRpmFixedMode(List<WorkloadTemperaturePair> sourceDatas, ref CoordinateSystem.SmartFanDataPointSet destinationDatas)
        {
            // Keeps every point except the last, the (100, 100) tail, and needs at least 5. Mode
            // is set to Unknown only after the length check, so a null or short source leaves it
            // as it was.
            int iCount = 0;

            int iLast = -1;

            WorkloadTemperaturePair wtPair = null;

            double dWorkload = 0;
            double dTemperature = 0;

            bool bError = false;

            // destinate datas exitences test
            if (null == destinationDatas)
            {
                // failure : exit
                return;
            }

            // clear destinate datas
            if (destinationDatas.DataPoints.Count > 0)
            {
                // clear all array datas
                destinationDatas.DataPoints.Clear();
            }

            // source datas no exitences test
            if (null == sourceDatas)
            {
                // failure : exit
                return;
            }

            // source data length test
            if (sourceDatas.Count < 5)
            {
                // failure : exit
                return;
            }

            // init
            destinationDatas.Mode = FanConfigMode.Unknown;

            iCount = sourceDatas.Count - 1;

            for (int i = 0; i < iCount; i++)
            {
                // default
                dWorkload = 0;
                dTemperature = 0;

                // A null point only stops the scan without setting the error flag. The points
                // before it are kept and still marked RpmFixed.
                wtPair = sourceDatas[i];

                // no exitences data check
                if (null == wtPair)
                {
                    // break for
                    break;
                }

                // node : 0
                if (0 == i)
                {
                    // Point 0 must sit at temperature exactly 0, and every later point must be
                    // above 0. A violation discards all points and leaves Mode Unknown.
                    if (wtPair.Temperature != 0)
                    {
                        // set error flags
                        bError = true;

                        // break for
                        break;
                    }

                    // set temperature
                    dTemperature = wtPair.Temperature;

                    if (wtPair.Workload > 0)
                    {
                        dWorkload = SmartFanDutyCycleConverter.ToPwm(PwmMaxValue, Convert.ToSingle(wtPair.Workload));
                    }
                }
                else
                    // node : 1 - m
                    // at least one data
                {
                    if (wtPair.Temperature <= 0)
                    {
                        // set error flags
                        bError = true;

                        // break for
                        break;
                    }

                    // set temperature
                    dTemperature = wtPair.Temperature;

                    if (wtPair.Workload > 0)
                    {
                        dWorkload = SmartFanDutyCycleConverter.ToPwm(PwmMaxValue, Convert.ToSingle(wtPair.Workload));
                    }
                }

                destinationDatas.DataPoints.Add(new CoordinateSystem.SmartFanDataPoint(dTemperature, dWorkload));
            }

            if (bError)
            {
                // clear destinate datas
                destinationDatas.DataPoints.Clear();

                destinationDatas.Mode = FanConfigMode.Unknown;
            }
            else
            {
                if (destinationDatas.DataPoints.Count > 0)
                {
                    iLast = destinationDatas.DataPoints.Count - 1;

                    // The last kept point is forced to PwmMaxValue (255) whatever its workload, so
                    // the final step is always full speed.
                    destinationDatas.DataPoints[iLast].Y = PwmMaxValue;

                    // change mode
                    destinationDatas.Mode = FanConfigMode.RpmFixedMode;
                }
            }

        }

        /// <summary>
        ///  To Smart Guardian Data
        /// </summary>
        /// <param name="sourceDatas">source character line data reference</param>
        /// <param name="destinationDatas">dest. smart guardian data point set</param>
        private static void ToStairStepMode(List<WorkloadTemperaturePair> sourceDatas, ref CoordinateSystem.SmartFanDataPointSet destinationDatas)
        {
            // Same selection and checks as ToSmartMode. Only the resulting Mode differs:
            // Cooperation.
            int iCount = 0;

            WorkloadTemperaturePair wtPair = null;

            double dWorkload = 0;
            double dTemperature = 0;

            bool bError = false;

            // destinate datas exitences test
            if (null == destinationDatas)
            {
                // failure : exit
                return;
            }

            // clear destinate datas
            if (destinationDatas.DataPoints.Count > 0)
            {
                // clear all array datas
                destinationDatas.DataPoints.Clear();
            }

            destinationDatas.Mode = FanConfigMode.Unknown;

            // source datas no exitences test
            if (null == sourceDatas)
            {
                // failure : exit
                return;
            }

            // source data length test
            if (sourceDatas.Count < 8)
            {
                // failure : exit
                return;
            }

            // source data error unit
            if (sourceDatas[0].Workload != 0)
            {
                // failure : exit
                return;
            }

            destinationDatas.Mode = FanConfigMode.Unknown;

            iCount = sourceDatas.Count - 1;

            for (int i = 1; i < iCount; i++)
            {
                dWorkload = 0;
                dTemperature = 0;

                wtPair = sourceDatas[i];

                // no exitences data check
                if (null == wtPair)
                {
                    // set error flags
                    bError = true;

                    // break for
                    break;
                }

                // set temperature
                dTemperature = wtPair.Temperature;

                if (wtPair.Workload > 0)
                {
                    dWorkload = SmartFanDutyCycleConverter.ToPwm(PwmMaxValue, Convert.ToSingle(wtPair.Workload));
                }

                destinationDatas.DataPoints.Add(new CoordinateSystem.SmartFanDataPoint(dTemperature, dWorkload));
            }

            if (bError)
            {
                // clear destinate datas
                destinationDatas.DataPoints.Clear();

                destinationDatas.Mode = FanConfigMode.Unknown;
            }
            else
            {
                if (destinationDatas.DataPoints.Count > 0)
                {
                    // change mode
                    destinationDatas.Mode = FanConfigMode.StairStepMode;
                }
            }

        }
    }
}
