/*
 * Exposes two routes to fan control through one object: a firmware-side service that reads and
 * writes per-zone fan configurations and presets, and device-side objects for fan-stop settings
 * and point-set curves. Firmware configurations are turned into a flat list of temperature/PWM
 * points and back: first the off temperature at PWM 0, then the start point, then up to five
 * middle points, and last the full-speed temperature at PWM 255. Both firmware write methods read
 * the current configuration, change it and write it back, so fields they do not set keep their
 * firmware values. The constructor probes the firmware once and records the outcome in
 * IsBiosSupported, which the other methods do not check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.CoordinateSystem;
using Norrano.EnvironmentControl.Common.CoolingDevice.Fan.AutoFanStopMode;
using Norrano.EnvironmentControl.CoolingDevice.Fan.AutoFanStopMode;

namespace Norrano.EnvironmentControl.CoolingDevice.Fan
{
    public class SmartFanControlBiosWrapper
    {
        /// <summary>
        /// Firmware configuration access; used by every firmware read and write here.
        /// </summary>
        private readonly GcSensorVar2Service _biosService;
        private readonly GcSensorFanModeService _fanModeService;
        private readonly SmartGuardianFanControlCoordinateSystem _coordinateSystem;
        private readonly AutoFanStopManagement _fanStopManagement;

        public SmartFanControlBiosWrapper()
        {
            _biosService = new GcSensorVar2Service();
            _fanModeService = new GcSensorFanModeService();
            // Shared instance, so any state it holds is shared with other users of the coordinate
            // system.
            _coordinateSystem = SmartGuardianFanControlCoordinateSystem.Instance;
            _fanStopManagement = new AutoFanStopManagement();

            // The probe is a single raw read; only InvalidOperationException marks firmware as
            // unsupported, and any other exception escapes the constructor.
            try
            {
                _biosService.ReadRaw();
                IsBiosSupported = true;
                LogHelper.Info("BIOS SensorVariable supported");
            }
            catch (InvalidOperationException)
            {
                IsBiosSupported = false;
                LogHelper.Warn("BIOS SensorVariable not supported");
            }
        }

        /// <summary>
        /// Comes from the coordinate system alone and does not depend on IsBiosSupported.
        /// </summary>
        public bool IsDeviceSupported => _coordinateSystem.IsSupported;
        public bool IsBiosSupported { get; private set; }

        public BiosFanCurveData ReadFanCurveFromBios(FanZone zone, int fanIndex)
        {
            LogHelper.Debug($"ReadFanCurveFromBios: zone={zone}, fanIndex={fanIndex}");
            // Mode, temperature-input and flag fields are copied unchanged; only the curve fields
            // are turned into points.
            var config = _biosService.ReadFanConfig(zone, fanIndex);
            var points = BuildPointsFromConfig(config);
            return new BiosFanCurveData
            {
                Points = points,
                FanCtrlMode = config.Ctrl,
                ControlMode = config.ControlMode,
                CurveMode = config.CurveMode,
                TempIn = config.TempIn,
                TempDelta = config.TempDelta,
                FanStopEnabled = config.FanStopEnabled,
                WarningEnabled = config.WarningEnabled
            };
        }

        public void WriteFanCurveToBios(FanZone zone, int fanIndex, BiosFanCurveData curveResult)
        {
            LogHelper.Debug($"WriteFanCurveToBios: zone={zone}, fanIndex={fanIndex}");
            // The current configuration is read first so that ApplyCurveResultToConfig only
            // overwrites what it sets; if it returns early, the configuration is written back
            // unchanged.
            var config = _biosService.ReadFanConfig(zone, fanIndex);
            ApplyCurveResultToConfig(curveResult, config);
            _biosService.WriteFanConfig(zone, fanIndex, config);
            LogHelper.Info($"WriteFanCurveToBios completed: zone={zone}, fanIndex={fanIndex}");
        }

        public BiosFanCurveData ReadFanModePreset(FanZone zone, int fanIndex, PresetMode mode)
        {
            LogHelper.Debug($"ReadFanModePreset: zone={zone}, fanIndex={fanIndex}, mode={mode}");
            var preset = _fanModeService.ReadPreset(zone, fanIndex, mode);
            var points = BuildPointsFromPreset(preset);
            // Silent and Turbo map to their matching control modes; every other preset becomes
            // Manual.
            var ctrlMode = mode switch
            {
                PresetMode.Silent => FanCtrlMode.Silent,
                PresetMode.Turbo => FanCtrlMode.Turbo,
                _ => FanCtrlMode.Manual,
            };
            // Only Points and FanCtrlMode are filled; the remaining fields keep their defaults.
            return new BiosFanCurveData
            {
                Points = points,
                FanCtrlMode = ctrlMode
            };
        }

        public bool ReadFanStopFromBios(FanZone zone, int fanIndex)
        {
            LogHelper.Debug($"ReadFanStopFromBios: zone={zone}, fanIndex={fanIndex}");
            var config = _biosService.ReadFanConfig(zone, fanIndex);
            return config.FanStopEnabled;
        }

        public void WriteFanStopToBios(FanZone zone, int fanIndex, bool enabled)
        {
            LogHelper.Debug($"WriteFanStopToBios: zone={zone}, fanIndex={fanIndex}, enabled={enabled}");
            // Read-modify-write: only the fan-stop flag changes before the configuration is
            // written back.
            var config = _biosService.ReadFanConfig(zone, fanIndex);
            config.FanStopEnabled = enabled;
            _biosService.WriteFanConfig(zone, fanIndex, config);
            LogHelper.Info($"WriteFanStopToBios completed: zone={zone}, fanIndex={fanIndex}, enabled={enabled}");
        }

        public List<AutoFanStopConfig> ReadDeviceFanStop()
        {
            LogHelper.Debug("ReadDeviceFanStop");
            var configs = new List<AutoFanStopConfig>();
            // The list is passed by ref, so Read may fill it or replace it; the returned list is
            // whichever one it holds afterwards.
            _fanStopManagement.Read(ref configs);
            return configs;
        }

        public bool ApplyDeviceFanStop(List<AutoFanStopConfig> configs)
        {
            LogHelper.Debug($"ApplyDeviceFanStop: {configs.Count} configs");
            return _fanStopManagement.Write(configs);
        }

        public SmartFanDataPointSet ReadDeviceFanSettings(int fanControlIndex)
        {
            LogHelper.Debug($"ReadDeviceFanSettings: fanControlIndex={fanControlIndex}");
            var pointSet = new SmartFanDataPointSet();
            // Same by-ref pattern as ReadDeviceFanStop.
            _coordinateSystem.Get(fanControlIndex, ref pointSet);
            return pointSet;
        }

        public void ApplyToDevice(int fanControlIndex, SmartFanDataPointSet pointSet)
        {
            LogHelper.Debug($"ApplyToDevice: fanControlIndex={fanControlIndex}");
            _coordinateSystem.Set(fanControlIndex, pointSet);
            LogHelper.Info($"ApplyToDevice completed: fanControlIndex={fanControlIndex}");
        }

        /// <summary>
        /// Example: OffTemp 30, StartTemp 40 with StartPwm 60, slots (50,100,s) plus four all-zero
        /// slots, FullSpeedTemp 80 gives (30,0), (40,60), (50,100), (80,255). The list holds three
        /// to eight points, and slopes are dropped.
        /// </summary>
        private List<SmartFanDataPoint> BuildPointsFromConfig(FanConfig config)
        {
            var points = new List<SmartFanDataPoint>();

            points.Add(new SmartFanDataPoint
            {
                X = config.OffTemp,
                Y = 0
            });

            points.Add(new SmartFanDataPoint
            {
                X = config.StartTemp,
                Y = config.StartPwm
            });

            if (config.CurvePoints != null)
            {
                // Entries beyond the fifth are ignored.
                int count = Math.Min(config.CurvePoints.Count, 5);
                for (int i = 0; i < count; i++)
                {
                    var cp = config.CurvePoints[i];
                    // A slot counts as empty only when temperature, PWM and slope are all zero, so
                    // a slot with only a slope still adds a point.
                    if (cp.StartTemp != 0 || cp.StartPwm != 0 || cp.Slope != 0)
                    {
                        points.Add(new SmartFanDataPoint
                        {
                            X = cp.StartTemp,
                            Y = cp.StartPwm
                        });
                    }
                }
            }

            points.Add(new SmartFanDataPoint
            {
                X = config.FullSpeedTemp,
                Y = 255
            });

            return points;
        }

        /// <summary>
        /// Builds the same point layout as BuildPointsFromConfig, but from preset data.
        /// </summary>
        private List<SmartFanDataPoint> BuildPointsFromPreset(PresetData preset)
        {
            var points = new List<SmartFanDataPoint>();

            points.Add(new SmartFanDataPoint
            {
                X = preset.OffTemp,
                Y = 0
            });

            points.Add(new SmartFanDataPoint
            {
                X = preset.StartTemp,
                Y = preset.StartPwm
            });

            if (preset.CurvePoints != null)
            {
                int count = Math.Min(preset.CurvePoints.Count, 5);
                for (int i = 0; i < count; i++)
                {
                    var cp = preset.CurvePoints[i];
                    if (cp.StartTemp != 0 || cp.StartPwm != 0 || cp.Slope != 0)
                    {
                        points.Add(new SmartFanDataPoint
                        {
                            X = cp.StartTemp,
                            Y = cp.StartPwm
                        });
                    }
                }
            }

            points.Add(new SmartFanDataPoint
            {
                X = preset.FullSpeedTemp,
                Y = 255
            });

            return points;
        }

        /// <summary>
        /// Reverse of BuildPointsFromConfig: the first point gives the off temperature, the second
        /// gives the start point, the last gives the full-speed temperature, and the points in
        /// between become curve slots.
        /// </summary>
        private void ApplyCurveResultToConfig(BiosFanCurveData curveResult, FanConfig config)
        {
            var points = curveResult.Points;
            // With fewer than three points, nothing is changed, including the mode and flag
            // fields.
            if (points.Count < 3)
                return;

            // The points are cast to byte with no range check.
            config.OffTemp = (byte)points[0].X;
            config.StartTemp = (byte)points[1].X;
            config.StartPwm = (byte)points[1].Y;

            // Only the last point's temperature is stored; its PWM is not written.
            config.FullSpeedTemp = (byte)points[points.Count - 1].X;

            var curvePoints = new List<CurvePoint>();
            // Middle points run from index 2 up to Count-2, and each gets a slope of 0.
            for (int i = 2; i < points.Count - 1; i++)
            {
                curvePoints.Add(new CurvePoint(
                    (byte)points[i].X,
                    (byte)points[i].Y,
                    0));
            }

            // Padding uses all-zero slots, which BuildPointsFromConfig skips when reading back.
            // For example, four points give one real slot plus four padding slots.
            while (curvePoints.Count < 5)
            {
                curvePoints.Add(new CurvePoint(0, 0, 0));
            }

            config.CurvePoints = curvePoints;
            config.Ctrl = curveResult.FanCtrlMode;
            config.ControlMode = curveResult.ControlMode;
            config.CurveMode = curveResult.CurveMode;
            config.TempIn = curveResult.TempIn;
            config.TempDelta = curveResult.TempDelta;
            config.FanStopEnabled = curveResult.FanStopEnabled;
            config.WarningEnabled = curveResult.WarningEnabled;
        }
    }

    /// <summary>
    /// Carries a curve between the wrapper and its callers; ReadFanModePreset fills only Points and
    /// FanCtrlMode.
    /// </summary>
    public class BiosFanCurveData
    {
        /// <summary>
        /// Starts as an empty list, so a default instance makes ApplyCurveResultToConfig return
        /// without changes.
        /// </summary>
        public List<SmartFanDataPoint> Points { get; set; } = new List<SmartFanDataPoint>();
        public FanCtrlMode FanCtrlMode { get; set; }
        public FanControlMode ControlMode { get; set; }
        public CurveMode CurveMode { get; set; }
        public int TempIn { get; set; }
        public int TempDelta { get; set; }
        public bool FanStopEnabled { get; set; }
        public bool WarningEnabled { get; set; }
    }
}
