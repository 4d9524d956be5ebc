using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Norrano.Globalization.Temperature;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.Wpf;

namespace Norrano.SolroDor.Fan
{
    /// <summary>
    /// The fan curve editor shared by <see cref="FanLinePlotModel"/> and
    /// <see cref="FanStairStepPlotModel"/> (used by MB.CPNT.EZTune): a chart of
    /// fan workload (%) over temperature whose inner points the user drags with the mouse.
    /// The points are held in Celsius; the chart shows them in <see cref="TemperatureUnit"/>.
    /// </summary>
    public abstract class FanWorkloadPlotModel : UserControl
    {
        /// <summary>
        /// Raised whenever the curve's points change: a drag by the user, Setup with new points,
        /// or Setup(true) going back to the original points. IsChanged says whether the curve now
        /// differs from the original points.
        /// </summary>
        public event EventHandler Changed;

        public static readonly DependencyProperty TemperatureUnitProperty = DependencyProperty.Register("TemperatureUnit", typeof(TemperatureUnits), typeof(FanWorkloadPlotModel), new PropertyMetadata(TemperatureUnits.Celsius, FanWorkloadPlotModel.OnTemperatureUnitChanged));
        /// <summary>
        /// The current temperature in Celsius, marked on the chart by a vertical line.
        /// </summary>
        public static readonly DependencyProperty TemperatureValueProperty = DependencyProperty.Register("TemperatureValue", typeof(double), typeof(FanWorkloadPlotModel), new PropertyMetadata(0.0, FanWorkloadPlotModel.OnTemperatureValueChanged));
        /// <summary>
        /// With auto fan stop on, the points may be dragged down to 0 % whatever the restricted
        /// minimum given to Setup.
        /// </summary>
        public static readonly DependencyProperty AutoFanStopStatusProperty = DependencyProperty.Register("AutoFanStopStatus", typeof(bool), typeof(FanWorkloadPlotModel), new PropertyMetadata(false));
        public static readonly DependencyProperty PlotModelProperty = DependencyProperty.Register("PlotModel", typeof(PlotModel), typeof(FanWorkloadPlotModel), new PropertyMetadata(default(PlotModel)));

        private readonly PlotView oxyPlotView;
        private List<DataPoint> m_currentDataPoints = new List<DataPoint>();
        private List<WorkloadTemperaturePair> m_originalDataPoints = new List<WorkloadTemperaturePair>();
        private bool m_restrictAxisYMinimumValueFlag;
        private double m_restrictAxisYMinimumValue;
        private int m_draggingIndex = -1;
        private bool m_draggingMoved;

        protected FanWorkloadPlotModel()
        {
            this.DeltaTemperatureInterval = 3.0;
            this.oxyPlotView = new PlotView();
            this.Content = this.oxyPlotView;

            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            this.PlotModel = this.CreatePlotModel();
            this.oxyPlotView.Model = this.PlotModel;
        }

        public TemperatureUnits TemperatureUnit
        {
            get { return (TemperatureUnits)this.GetValue(TemperatureUnitProperty); }
            set { this.SetValue(TemperatureUnitProperty, value); }
        }
        public double TemperatureValue
        {
            get { return (double)this.GetValue(TemperatureValueProperty); }
            set { this.SetValue(TemperatureValueProperty, value); }
        }
        public bool AutoFanStopStatus
        {
            get { return (bool)this.GetValue(AutoFanStopStatusProperty); }
            set { this.SetValue(AutoFanStopStatusProperty, value); }
        }
        public PlotModel PlotModel
        {
            get { return (PlotModel)this.GetValue(PlotModelProperty); }
            set { this.SetValue(PlotModelProperty, value); }
        }
        /// <summary>
        /// The least gap (°C) kept between the temperatures of neighbouring points while dragging.
        /// </summary>
        public double DeltaTemperatureInterval { get; set; }
        /// <summary>
        /// The workload (%) the curve gives at <see cref="TemperatureValue"/>.
        /// </summary>
        public double WorkloadValue { get; protected set; }

        /// <summary>
        /// Series for the curve: a LineSeries or a StairStepSeries.
        /// </summary>
        protected abstract LineSeries CreateSeries();
        /// <summary>
        /// The workload at a temperature (°C) along the curve's points.
        /// </summary>
        protected abstract double CalculateWorkload(List<DataPoint> dataPoints, double temperature);

        public void Setup(List<WorkloadTemperaturePair> newCoordinates, double newDeltaTemperatureInterval, bool bRefreshOriginalDataPoints = true)
        {
            this.Setup(newCoordinates, newDeltaTemperatureInterval, false, 0.0, bRefreshOriginalDataPoints);
        }
        /// <summary>
        /// Loads the curve. With bRefreshOriginalDataPoints the points also become the original
        /// points that IsChanged and Setup(true) compare with.
        /// </summary>
        public void Setup(List<WorkloadTemperaturePair> newCoordinates,
                          double newDeltaTemperatureInterval,
                          bool bRestrictAxisYMinimumValueFlag,
                          double newRestrictAxisYMinimumValue,
                          bool bRefreshOriginalDataPoints = true)
        {
            if (newCoordinates == null)
            {
                return;
            }

            this.DeltaTemperatureInterval = newDeltaTemperatureInterval;
            this.m_restrictAxisYMinimumValueFlag = bRestrictAxisYMinimumValueFlag;
            this.m_restrictAxisYMinimumValue = newRestrictAxisYMinimumValue;

            this.m_currentDataPoints = new List<DataPoint>();
            foreach (WorkloadTemperaturePair pair in newCoordinates)
            {
                this.m_currentDataPoints.Add(new DataPoint(pair.Temperature, pair.Workload));
            }

            if (bRefreshOriginalDataPoints)
            {
                this.m_originalDataPoints = new List<WorkloadTemperaturePair>();
                foreach (WorkloadTemperaturePair pair in newCoordinates)
                {
                    this.m_originalDataPoints.Add((WorkloadTemperaturePair)pair.Clone());
                }
            }

            this.RefreshPlot(true);
            this.OnChanged();
        }
        /// <summary>
        ///     再同步結構中資料點的設置。
        /// </summary>
        /// <param name="bSynchronizeWithOriginalDataPoints">若為 true，則根據同步結構資料點的值來更新目前資料點的值；否則，根據目前資料點的值來更新同步結構資料點的值。</param>
        public void Setup(bool bSynchronizeWithOriginalDataPoints)
        {
            List<WorkloadTemperaturePair> currentPairs = new List<WorkloadTemperaturePair>();

            if (bSynchronizeWithOriginalDataPoints)
            {
                this.Setup(this.m_originalDataPoints,
                           this.DeltaTemperatureInterval,
                           this.m_restrictAxisYMinimumValueFlag,
                           this.m_restrictAxisYMinimumValue,
                           false);
            }
            else
            {
                this.Get(ref currentPairs);
                this.m_originalDataPoints = currentPairs;
            }
        }
        /// <summary>
        /// Fills the list with the curve's points (temperature in Celsius, workload in %).
        /// </summary>
        public void Get(ref List<WorkloadTemperaturePair> pCurrentCoordinates)
        {
            if (pCurrentCoordinates == null)
            {
                return;
            }

            if (pCurrentCoordinates.Count > 0)
            {
                pCurrentCoordinates.Clear();
            }

            foreach (DataPoint point in this.m_currentDataPoints)
            {
                pCurrentCoordinates.Add(new WorkloadTemperaturePair(point.X, point.Y));
            }
        }
        /// <summary>
        ///     檢查資料點是否更動。
        /// </summary>
        /// <returns>若為 true，表示更動過；否則，反之。</returns>
        public bool IsChanged()
        {
            if (this.m_currentDataPoints.Count != this.m_originalDataPoints.Count)
            {
                return true;
            }

            for (int index = 0; index < this.m_currentDataPoints.Count; index++)
            {
                WorkloadTemperaturePair current = new WorkloadTemperaturePair(this.m_currentDataPoints[index].X, this.m_currentDataPoints[index].Y);
                if (!current.Equals(this.m_originalDataPoints[index]))
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Marks <see cref="TemperatureValue"/> again and redraws; with updateData the workload
        /// at that temperature is read from the curve again.
        /// </summary>
        public void InvalidateTemperatureProperty(bool updateData = true)
        {
            if (updateData)
            {
                this.WorkloadValue = this.CalculateWorkload(this.m_currentDataPoints, this.TemperatureValue);
            }

            this.MoveTemperatureLine();
            this.oxyPlotView.InvalidatePlot(updateData);
        }

        protected void OnChanged()
        {
            if (this.Changed != null)
            {
                this.Changed(this, EventArgs.Empty);
            }
        }

        private PlotModel CreatePlotModel()
        {
            PlotModel pPlotModel = new PlotModel();
            LinearAxis temperatureAxis = new LinearAxis();
            LinearAxis workloadAxis = new LinearAxis();
            LineSeries pLineSeries = this.CreateSeries();
            LineAnnotation temperatureLine = new LineAnnotation();

            pPlotModel.IsLegendVisible = false;
            pPlotModel.PlotAreaBorderThickness = new OxyThickness(4, 0.0, 4, 0.0);
            pPlotModel.PlotAreaBorderColor = OxyColor.FromArgb(255, 125, 125, 125);

            // Axes[0] is the temperature axis; the points are stored in Celsius and shown in
            // TemperatureUnit.
            temperatureAxis.Position = AxisPosition.Bottom;
            temperatureAxis.Minimum = FanCoordinateRules.VAL_XAXIS_ZERO_CELSIUS_UNIT;
            temperatureAxis.Maximum = FanCoordinateRules.VAL_XAXIS_UPPER_ABSOLUTE_LIMIT_CELSIUS_UNIT;
            temperatureAxis.AbsoluteMinimum = FanCoordinateRules.VAL_XAXIS_ZERO_CELSIUS_UNIT;
            temperatureAxis.AbsoluteMaximum = FanCoordinateRules.VAL_XAXIS_UPPER_ABSOLUTE_LIMIT_CELSIUS_UNIT;
            temperatureAxis.MajorGridlineStyle = LineStyle.Solid;
            temperatureAxis.MajorGridlineColor = OxyColor.FromArgb(90, 125, 125, 125);
            temperatureAxis.TextColor = OxyColor.FromArgb(255, 125, 125, 125);
            temperatureAxis.TitleColor = OxyColor.FromArgb(255, 125, 125, 125);
            temperatureAxis.Title = FanPlotModelText.STR_TITLE_TEMPERATURE;
            temperatureAxis.IsZoomEnabled = false;
            temperatureAxis.IsPanEnabled = false;
            pPlotModel.Axes.Add(temperatureAxis);

            // Axes[1] is the workload axis, 0 to 100 %.
            workloadAxis.Position = AxisPosition.Left;
            workloadAxis.Minimum = 0.0;
            workloadAxis.Maximum = FanCoordinateRules.VAL_YAXIS_MAXIMUM;
            workloadAxis.AbsoluteMinimum = 0.0;
            workloadAxis.AbsoluteMaximum = FanCoordinateRules.VAL_YAXIS_MAXIMUM;
            workloadAxis.MajorGridlineStyle = LineStyle.Solid;
            workloadAxis.MajorGridlineColor = OxyColor.FromArgb(90, 125, 125, 125);
            workloadAxis.TextColor = OxyColor.FromArgb(255, 125, 125, 125);
            workloadAxis.TitleColor = OxyColor.FromArgb(255, 125, 125, 125);
            workloadAxis.Title = FanPlotModelText.STR_TITLE_WORKLOAD;
            workloadAxis.Unit = "%";
            workloadAxis.IsZoomEnabled = false;
            workloadAxis.IsPanEnabled = false;
            pPlotModel.Axes.Add(workloadAxis);

            // Series[0] is the curve.
            pLineSeries.Color = OxyColors.Orange;
            pLineSeries.StrokeThickness = 2.0;
            pLineSeries.MarkerType = MarkerType.Circle;
            pLineSeries.MarkerSize = 6.0;
            pLineSeries.MouseDown += this.LineSeries_MouseDown;
            pLineSeries.MouseMove += this.LineSeries_MouseMove;
            pLineSeries.MouseUp += this.LineSeries_MouseUp;
            pPlotModel.Series.Add(pLineSeries);

            // Annotations[0] marks the current temperature; it shows once TemperatureValue is
            // above zero.
            temperatureLine.Type = LineAnnotationType.Vertical;
            temperatureLine.Color = OxyColor.FromArgb(255, 125, 125, 125);
            temperatureLine.LineStyle = LineStyle.Dash;
            temperatureLine.StrokeThickness = 0.0;
            pPlotModel.Annotations.Add(temperatureLine);

            this.ApplyTemperatureUnit(pPlotModel, this.TemperatureUnit);

            return pPlotModel;
        }
        /// <summary>
        /// Shows the points and their colour marks in the current unit and redraws.
        /// </summary>
        private void RefreshPlot(bool updateData)
        {
            LineSeries pLineSeries = null;
            List<DataPoint> displayPoints = new List<DataPoint>();

            if (this.PlotModel == null || this.PlotModel.Series.Count == 0)
            {
                return;
            }

            pLineSeries = this.PlotModel.Series[0] as LineSeries;
            foreach (DataPoint point in this.m_currentDataPoints)
            {
                displayPoints.Add(new DataPoint(this.ToDisplayTemperature(point.X), point.Y));
            }
            CoordinateGeometry.Copy(displayPoints, ref pLineSeries);
            if (displayPoints.Count == 0)
            {
                pLineSeries.Points.Clear();
            }

            this.RefreshPointAnnotations();

            this.WorkloadValue = this.CalculateWorkload(this.m_currentDataPoints, this.TemperatureValue);
            this.MoveTemperatureLine();
            this.PlotModel.InvalidatePlot(updateData);
        }
        /// <summary>
        /// One coloured mark per point (colours from <see cref="ColorGenerator"/>); the point being
        /// dragged takes the swapped colour of <see cref="PointAnnotationColorConverter"/>.
        /// </summary>
        private void RefreshPointAnnotations()
        {
            for (int index = this.PlotModel.Annotations.Count - 1; index > 0; index--)
            {
                this.PlotModel.Annotations.RemoveAt(index);
            }

            for (int index = 0; index < this.m_currentDataPoints.Count; index++)
            {
                Color pointColor = ColorGenerator.Get(this.m_currentDataPoints.Count, index);
                PointAnnotation pointMark = new PointAnnotation();

                pointMark.X = this.ToDisplayTemperature(this.m_currentDataPoints[index].X);
                pointMark.Y = this.m_currentDataPoints[index].Y;
                pointMark.Size = 5.0;
                pointMark.Shape = MarkerType.Circle;
                if (index == this.m_draggingIndex)
                {
                    pointMark.Fill = PointAnnotationColorConverter.To(pointColor);
                }
                else
                {
                    pointMark.Fill = OxyColor.FromArgb(pointColor.A, pointColor.R, pointColor.G, pointColor.B);
                }
                this.PlotModel.Annotations.Add(pointMark);
            }
        }
        private void MoveTemperatureLine()
        {
            LineAnnotation temperatureLine = null;

            if (this.PlotModel == null || this.PlotModel.Annotations.Count == 0)
            {
                return;
            }

            temperatureLine = this.PlotModel.Annotations[0] as LineAnnotation;
            if (temperatureLine == null)
            {
                return;
            }

            temperatureLine.X = this.ToDisplayTemperature(this.TemperatureValue);
            temperatureLine.StrokeThickness = this.TemperatureValue > 0.0 ? 1.0 : 0.0;
            temperatureLine.Text = String.Format("{0:F0}%", this.WorkloadValue);
        }
        private void ApplyTemperatureUnit(PlotModel pPlotModel, TemperatureUnits targetUnit)
        {
            LinearAxis temperatureAxis = pPlotModel.Axes[0] as LinearAxis;
            LineSeries pLineSeries = pPlotModel.Series[0] as LineSeries;

            if (targetUnit == TemperatureUnits.Fahrenheit)
            {
                temperatureAxis.Minimum = FanCoordinateRules.VAL_XAXIS_ZERO_FAHRENHEIT_UNIT;
                temperatureAxis.AbsoluteMinimum = FanCoordinateRules.VAL_XAXIS_ZERO_FAHRENHEIT_UNIT;
                temperatureAxis.Maximum = TemperatureUnitConverter.CelsiusToFahrenheit(FanCoordinateRules.VAL_XAXIS_UPPER_ABSOLUTE_LIMIT_CELSIUS_UNIT);
                temperatureAxis.AbsoluteMaximum = temperatureAxis.Maximum;
                temperatureAxis.MajorStep = FanCoordinateRules.VAL_XAXIS_TEMPERATURE_GAP_FAHRENHEIT_UNIT * 2;
                temperatureAxis.Unit = TemperatureUnitConverter.FahrenheitUnit;
            }
            else
            {
                temperatureAxis.Minimum = FanCoordinateRules.VAL_XAXIS_ZERO_CELSIUS_UNIT;
                temperatureAxis.AbsoluteMinimum = FanCoordinateRules.VAL_XAXIS_ZERO_CELSIUS_UNIT;
                temperatureAxis.Maximum = FanCoordinateRules.VAL_XAXIS_UPPER_ABSOLUTE_LIMIT_CELSIUS_UNIT;
                temperatureAxis.AbsoluteMaximum = FanCoordinateRules.VAL_XAXIS_UPPER_ABSOLUTE_LIMIT_CELSIUS_UNIT;
                temperatureAxis.MajorStep = FanCoordinateRules.VAL_XAXIS_TEMPERATURE_GAP_CELSIUS_UNIT * 5;
                temperatureAxis.Unit = TemperatureUnitConverter.CelsiusUnit;
            }
            pLineSeries.TrackerFormatString = FanPlotModelText.ToTrackerFormatString(targetUnit);
        }
        private double ToDisplayTemperature(double celsius)
        {
            return this.TemperatureUnit == TemperatureUnits.Fahrenheit ? TemperatureUnitConverter.CelsiusToFahrenheit(celsius) : celsius;
        }
        private double ToCelsius(double displayTemperature)
        {
            return this.TemperatureUnit == TemperatureUnits.Fahrenheit ? TemperatureUnitConverter.FahrenheitToCelsius(displayTemperature) : displayTemperature;
        }

        /// <summary>
        /// Picks the point nearest the press. The first and last points stay where they are.
        /// </summary>
        private void LineSeries_MouseDown(object sender, OxyMouseDownEventArgs e)
        {
            int nearestIndex = 0;

            if (e.ChangedButton != OxyMouseButton.Left || e.HitTestResult == null)
            {
                return;
            }

            nearestIndex = (int)Math.Round(e.HitTestResult.Index);
            if (nearestIndex <= 0 || nearestIndex >= this.m_currentDataPoints.Count - 1)
            {
                return;
            }

            this.m_draggingIndex = nearestIndex;
            this.m_draggingMoved = false;
            this.RefreshPointAnnotations();
            this.PlotModel.InvalidatePlot(false);
            e.Handled = true;
        }
        /// <summary>
        /// Moves the picked point, kept at least DeltaTemperatureInterval from its neighbours'
        /// temperatures, with a workload from the floor (0 %, or the restricted minimum unless
        /// auto fan stop is on) up to the workload of the next point and down to no less than the
        /// previous point's.
        /// </summary>
        private void LineSeries_MouseMove(object sender, OxyMouseEventArgs e)
        {
            LineSeries pLineSeries = sender as LineSeries;
            DataPoint position;
            double temperature = 0.0;
            double workload = 0.0;
            double floorValue = 0.0;

            if (this.m_draggingIndex < 0 || pLineSeries == null)
            {
                return;
            }

            position = pLineSeries.InverseTransform(e.Position);
            temperature = Math.Round(this.ToCelsius(position.X));
            workload = Math.Round(position.Y);

            temperature = Math.Max(temperature, this.m_currentDataPoints[this.m_draggingIndex - 1].X + this.DeltaTemperatureInterval);
            temperature = Math.Min(temperature, this.m_currentDataPoints[this.m_draggingIndex + 1].X - this.DeltaTemperatureInterval);

            if (this.m_restrictAxisYMinimumValueFlag && !this.AutoFanStopStatus)
            {
                floorValue = this.m_restrictAxisYMinimumValue;
            }
            workload = Math.Max(workload, Math.Max(floorValue, this.m_currentDataPoints[this.m_draggingIndex - 1].Y));
            workload = Math.Min(workload, this.m_currentDataPoints[this.m_draggingIndex + 1].Y);

            this.m_currentDataPoints[this.m_draggingIndex] = new DataPoint(temperature, workload);
            this.m_draggingMoved = true;
            this.RefreshPlot(false);
            e.Handled = true;
        }
        private void LineSeries_MouseUp(object sender, OxyMouseEventArgs e)
        {
            bool bMoved = this.m_draggingMoved;

            if (this.m_draggingIndex < 0)
            {
                return;
            }

            this.m_draggingIndex = -1;
            this.m_draggingMoved = false;
            this.RefreshPlot(false);
            e.Handled = true;

            if (bMoved)
            {
                this.OnChanged();
            }
        }

        private static void OnTemperatureUnitChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            FanWorkloadPlotModel myControl = obj as FanWorkloadPlotModel;
            if (myControl == null || myControl.PlotModel == null)
            {
                return;
            }

            try
            {
                myControl.ApplyTemperatureUnit(myControl.PlotModel, (TemperatureUnits)args.NewValue);
                myControl.RefreshPlot(true);
            }
            catch
            {
            }
        }
        private static void OnTemperatureValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            FanWorkloadPlotModel myControl = obj as FanWorkloadPlotModel;
            if (myControl == null)
            {
                return;
            }

            try
            {
                myControl.InvalidateTemperatureProperty(true);
            }
            catch
            {
            }
        }
    }
}
