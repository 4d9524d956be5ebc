/*
 * Renders a fixed-speed fan curve in a WPF user control using an OxyPlot model: a four-point
 * stair-step line held at Value up to the full-speed temperature and at Maximum beyond it, over a
 * Celsius or Fahrenheit axis, with a shaded band over the full-speed region. The constructor
 * builds the model once. After that, static dependency-property callbacks pass each change to
 * instance handlers, which edit the existing axes, points and band in place and invalidate the
 * plot. Those handlers find elements by position (series 0, annotation 0, axes by edge), so they
 * rely on the layout CreatePlotModel produces. Setup, IsChanged and Changed track edits of Value
 * against OriginalValue.
 */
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

namespace Norrano.SolroDor.Fan
{
    /// <summary>
    /// FanConstantSpeedPlotModel.xaml 的互動邏輯
    /// </summary>
    public partial class FanConstantSpeedPlotModel : UserControl
    {
        /// <summary>
        /// Raised with EventArgs.Empty from OnChanged, which OnValueChanged calls whenever the
        /// effective Value changes. That includes changes made by Setup(true) and by the clamp in
        /// HandleOnMinimumChanged, not only edits from outside the control.
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// Lower bound of the fan-speed (Y) range, default 0. Its callback moves the left Y axis
        /// minimum, raises Value to the new bound when Value is lower, and moves the bottom edge of
        /// the full-speed band.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(double), typeof(FanConstantSpeedPlotModel), new PropertyMetadata(0.0, FanConstantSpeedPlotModel.OnMinimumChanged));
        /// <summary>
        /// Upper bound of the fan-speed range, default 100. Its callback moves the left Y axis
        /// maximum, lifts the two upper points of the stair-step line to the new value, and moves
        /// the top edge of the full-speed band.
        /// </summary>
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(double), typeof(FanConstantSpeedPlotModel), new PropertyMetadata(100.0, FanConstantSpeedPlotModel.OnMaximumChanged));
        /// <summary>
        /// Floor used by the slider handler, default 0, registered without a callback.
        /// FanSpeedSlider_ValueChanged rounds it to an int and pushes the slider back up to it. A
        /// value that rounds below zero makes that handler return without touching the line.
        /// </summary>
        public static readonly DependencyProperty AbsoluteMinimumProperty = DependencyProperty.Register("AbsoluteMinimum", typeof(double), typeof(FanConstantSpeedPlotModel), new PropertyMetadata(0.0, null));
        /// <summary>
        /// Constant fan speed, default 20. CreatePlotModel reads it for the height of the low step.
        /// Afterwards its callback only raises Changed, so the low step of the line is moved by
        /// FanSpeedSlider_ValueChanged and not by this property.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(FanConstantSpeedPlotModel), new PropertyMetadata(20.0, FanConstantSpeedPlotModel.OnValueChanged));
        /// <summary>
        /// Baseline speed compared and copied by Setup and IsChanged. It has no callback, so
        /// writing it raises nothing and redraws nothing.
        /// </summary>
        public static readonly DependencyProperty OriginalValueProperty = DependencyProperty.Register("OriginalValue", typeof(double), typeof(FanConstantSpeedPlotModel), new PropertyMetadata(0.0, null));
        /// <summary>
        /// Unit of the temperature axes, default Celsius. Its callback rescales the horizontal
        /// axes, converts the X values of the line points and moves the band. The range, step and
        /// symbol helpers treat TemperatureUnits.UNKNOWN like Celsius.
        /// </summary>
        public static readonly DependencyProperty TemperatureUnitProperty = DependencyProperty.Register("TemperatureUnit", typeof(TemperatureUnits), typeof(FanConstantSpeedPlotModel), new PropertyMetadata(TemperatureUnits.Celsius, FanConstantSpeedPlotModel.OnTemperatureUnitChanged));
        /// <summary>
        /// Model shown by the control, assigned by the constructor outside design mode. Every
        /// handler here reads it back and returns early while it is null.
        /// </summary>
        public static readonly DependencyProperty PlotModelProperty = DependencyProperty.Register("PlotModel", typeof(PlotModel), typeof(FanConstantSpeedPlotModel), new PropertyMetadata(default(PlotModel)));
        /// <summary>
        /// Text drawn inside the full-speed band. The callback copies each new value onto
        /// annotation 0.
        /// </summary>
        public static readonly DependencyProperty RectangleAnnotationTitleProperty = DependencyProperty.Register("RectangleAnnotationTitle", typeof(string), typeof(FanConstantSpeedPlotModel), new PropertyMetadata("Full Speed", FanConstantSpeedPlotModel.OnRectangleAnnotationTitleChanged));
        /// <summary>
        /// Font size of the band text. The default NaN is handed to the annotation unchanged, and
        /// OxyPlot then falls back to the model's default font size.
        /// </summary>
        public static readonly DependencyProperty RectangleAnnotationTitleFontSizeProperty = DependencyProperty.Register("RectangleAnnotationTitleFontSize", typeof(double), typeof(FanConstantSpeedPlotModel), new PropertyMetadata(Double.NaN, FanConstantSpeedPlotModel.OnRectangleAnnotationTitleFontSizeChanged));
        /// <summary>
        /// Fill of the full-speed band. The default has alpha 51 of 255, so the band is largely
        /// see-through over the line and grid.
        /// </summary>
        public static readonly DependencyProperty RectangleAnnotationColorProperty = DependencyProperty.Register("RectangleAnnotationColor", typeof(Color), typeof(FanConstantSpeedPlotModel), new PropertyMetadata(Color.FromArgb(51, 0, 110, 255), FanConstantSpeedPlotModel.OnRectangleAnnotationColorChanged));

        [Category("slider"), Description("最小的數值。")]
        public double Minimum
        {
            get { return (double)this.GetValue(MinimumProperty); }
            set { this.SetValue(MinimumProperty, value); }
        }
        [Category("slider"), Description("最大的數值。")]
        public double Maximum
        {
            get { return (double)this.GetValue(MaximumProperty); }
            set { this.SetValue(MaximumProperty, value); }
        }
        [Category("slider"), Description("絕對最小的數值。")]
        public double AbsoluteMinimum
        {
            get { return (double)this.GetValue(AbsoluteMinimumProperty); }
            set { this.SetValue(AbsoluteMinimumProperty, value); }
        }
        [Category("slider"), Description("風扇速度。")]
        public double Value
        {
            get { return (double)this.GetValue(ValueProperty); }
            set { this.SetValue(ValueProperty, value); }
        }
        [Category("slider"), Description("原始的風扇速度。")]
        public double OriginalValue
        {
            get { return (double)this.GetValue(OriginalValueProperty); }
            set { this.SetValue(OriginalValueProperty, value); }
        }
        [Category("Temperature"), Description("溫度單位。")]
        public TemperatureUnits TemperatureUnit
        {
            get { return (TemperatureUnits)this.GetValue(TemperatureUnitProperty); }
            set { this.SetValue(TemperatureUnitProperty, value); }
        }
        /// <summary>
        /// 溫度下限值
        /// </summary>
        [Category("Temperature"), Description("溫度下限值，攝氏預設值為0；華氏預設值為32。")]
        public double TemperatureValue4LowerLimit { get; protected set; }
        /// <summary>
        /// 溫度上限值
        /// </summary>
        [Category("Temperature"), Description("溫度上限值，攝氏預設值為100；華氏預設值為212。")]
        public double TemperatureValue4UpperLimit { get; protected set; }
        [Category("Plot"), Description("PlotModel物件。")]
        public PlotModel PlotModel
        {
            get { return (PlotModel)this.GetValue(PlotModelProperty); }
            set { this.SetValue(PlotModelProperty, value); }
        }
        [Category("Plot"), Description("矩形標註的文字。")]
        public string RectangleAnnotationTitle
        {
            get { return (string)this.GetValue(RectangleAnnotationTitleProperty); }
            set { this.SetValue(RectangleAnnotationTitleProperty, value); }
        }
        [Category("Plot"), Description("矩形標註的文字 size。")]
        public double RectangleAnnotationTitleFontSize
        {
            get { return (double)this.GetValue(RectangleAnnotationTitleFontSizeProperty); }
            set { this.SetValue(RectangleAnnotationTitleFontSizeProperty, value); }
        }
        [Category("Plot"), Description("矩形標註的顏色。")]
        public Color RectangleAnnotationColor
        {
            get { return (Color)this.GetValue(RectangleAnnotationColorProperty); }
            set { this.SetValue(RectangleAnnotationColorProperty, value); }
        }
        /// <summary>
        /// Set to false by the constructor when it runs outside design mode.
        /// </summary>
        public bool HasLoaded { get; protected set; }


        /// <summary>
        /// Builds the plot once from the property values current at construction: Value 20, Minimum
        /// 0, Maximum 100 and Celsius unless already changed. Values assigned afterwards reach the
        /// plot only through the change callbacks.
        /// </summary>
        public FanConstantSpeedPlotModel()
        {
            this.InitializeComponent();

            // In the designer the constructor stops before a PlotModel exists, so every later
            // handler sees a null model and returns early.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            this.HasLoaded = false;
            this.TemperatureValue4LowerLimit = 0.0;
            this.TemperatureValue4UpperLimit = 100;
            // Empty title and subtitle leave both unset, because CreatePlotModel skips blank text.
            // The optional flags keep their defaults, so the color axis is added and the plain
            // temperature axis is hidden at the top.
            this.PlotModel = CreatePlotModel(String.Empty, String.Empty);
        }


        /// <summary>
        ///     再同步結構中資料點的設置。
        /// </summary>
        /// <param name="bSynchronizeWithOriginalDataPoints">若為 true，則根據同步結構資料點的值來更新目前資料點的值；否則，根據目前資料點的值來更新同步結構資料點的值。</param>
        public void Setup(bool bSynchronizeWithOriginalDataPoints)
        {
            // true reverts the edit by copying OriginalValue into Value, which raises Changed if
            // the two differed. false commits the current Value as the new baseline and raises
            // nothing, since OriginalValue has no callback.
            if (bSynchronizeWithOriginalDataPoints)
            {
                this.Value = this.OriginalValue;
            }
            else
            {
                this.OriginalValue = this.Value;
            }
        }
        /// <summary>
        ///     檢查資料點是否更動。
        /// </summary>
        /// <returns>若為 true，表示更動過；否則，反之。</returns>
        public bool IsChanged()
        {
            // Exact double comparison: 20.0 against 20.0000001 counts as changed, and a NaN in
            // either property always reports a change.
            return !(this.Value == this.OriginalValue);
        }
        protected void OnChanged()
        {
            // The null check skips raising when no handler is attached. Handlers run synchronously
            // on the calling thread, inside the property-change callback that led here.
            if (this.Changed != null)
            {
                this.Changed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        ///     處理 DependencyProperty(MinimumProperty 屬性) 的新值發生 '變更' 事件後所需進行的作業。
        /// </summary>
        /// <param name="newMinimumValue">DependencyObject 發生變更後的新值</param>
        private void HandleOnMinimumChanged(double newMinimumValue)
        {
            int indexOfLinearAxes = 0;

            if (this.PlotModel == null)
            {
                return;
            }

            if (this.PlotModel.Axes.Count == 0)
            {
                return;
            }

            // Walks every axis. Only axes on the left or right edge count as Y axes and get the
            // new minimum; in the model built here that is the fan-speed axis at index 0.
            indexOfLinearAxes = this.PlotModel.Axes.Count;
            for (int iIndex = 0; iIndex < indexOfLinearAxes; iIndex++)
            {
                LinearAxis currentAxis = this.PlotModel.Axes[iIndex] as LinearAxis;
                // A non-LinearAxis ends the whole method, not just this pass, so the redraw, the
                // Value clamp and the band update below are skipped. LinearColorAxis derives from
                // LinearAxis, so the three axes built here all pass.
                if (currentAxis == null)
                {
                    return;
                }

                if (currentAxis.Position == AxisPosition.Left ||
                    currentAxis.Position == AxisPosition.Right)
                {
                    ChangeMinimum4LinearAxisY(newMinimumValue, ref currentAxis);
                }
            }

            //
            // Invalidate the PlotModel to update the Plot view
            //
            this.PlotModel.InvalidatePlot(true);

            // Keeps Value inside the new range. With Value 20 and a new Minimum of 30, Value
            // becomes 30, which in turn raises Changed. A Minimum at or below Value leaves Value
            // as it is.
            if (this.Value < newMinimumValue)
            {
                this.Value = newMinimumValue;
            }

            // The band's bottom follows the axis minimum, so the shaded full-speed area still
            // spans the whole visible height.
            ChangeMinimumY4RectangleAnnotation(newMinimumValue);
        }
        /// <summary>
        ///     處理 DependencyProperty(MaximumProperty 屬性) 的新值發生 '變更' 事件後所需進行的作業。
        /// </summary>
        /// <param name="newMaximumValue">DependencyObject 發生變更後的新值</param>
        private void HandleOnMaximumChanged(double newMaximumValue)
        {
            int indexOfLinearAxes = 0;

            if (this.PlotModel == null)
            {
                return;
            }

            if (this.PlotModel.Axes.Count == 0)
            {
                return;
            }

            // Same axis walk as HandleOnMinimumChanged, with the same early return when an axis is
            // not a LinearAxis.
            indexOfLinearAxes = this.PlotModel.Axes.Count;
            for (int iIndex = 0; iIndex < indexOfLinearAxes; iIndex++)
            {
                LinearAxis currentAxis = this.PlotModel.Axes[iIndex] as LinearAxis;
                if (currentAxis == null)
                {
                    return;
                }

                if (currentAxis.Position == AxisPosition.Left ||
                    currentAxis.Position == AxisPosition.Right)
                {
                    ChangeMaximum4LinearAxisY(newMaximumValue, ref currentAxis);
                    // Runs once for each vertical axis found. With the single Y axis here, the
                    // upper step of the line is moved once. Value is not clamped on this path.
                    ChangeMaximumYvalue4LineSeries(newMaximumValue);
                }
            }

            //
            // Invalidate the PlotModel to update the Plot view
            //
            this.PlotModel.InvalidatePlot(true);

            // The top edge of the band tracks the new maximum, matching the Y axis and the upper
            // step of the line.
            ChangeMaximumY4RectangleAnnotation(newMaximumValue);
        }
        /// <summary>
        /// 處理 Slider 控制項中 ValueChanged 事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FanSpeedSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Slider pSlider = null;
            Int32 iMininumValue = 0;

            // Handles a Slider's ValueChanged event; any other sender is ignored.
            pSlider = sender as Slider;
            if (pSlider == null)
            {
                return;
            }

            // Convert.ToInt32 rounds to the nearest integer with ties to even: an AbsoluteMinimum
            // of 12.5 gives 12, and 13.5 gives 14. A result below zero ends the handler without
            // updating the line.
            iMininumValue = Convert.ToInt32(this.AbsoluteMinimum);
            if (iMininumValue < 0)
            {
                return;
            }

            // Pushes the slider back to the floor. Setting its Value raises ValueChanged again, so
            // a nested call updates the line first, and this call then applies the same value
            // again. Example: floor 15, slider dragged to 10, the slider resets to 15 and the
            // first two line points get Y 15.
            if (pSlider.Value <= iMininumValue)
            {
                pSlider.Value = iMininumValue;
            }

            //
            // Change minimum value of the data point of the line series
            //
            ChangeMinimumYvalue4LineSeries(pSlider.Value);
        }
        
        private PlotModel CreatePlotModel(string plotModelTitle,
                                          string plotModelSubtitle,
                                          double plotModelLegendSymbolLength = 40.0,
                                          bool bAddTemperatureLinearAxis = true,
                                          bool bAddRangeColorAxis = true
                                          )
        {
            // Builds the model in a fixed layout that the handlers depend on. Series 0 is the
            // stair-step line and Axes[0] the left fan-speed axis. Axes[1] is the color axis when
            // bAddRangeColorAxis is true, followed by the plain temperature axis. Annotation 0 is
            // the full-speed band.
            PlotModel pPlotModel = null;
            StairStepSeries pLineSeries = null;
            LinearAxis pLinearAxis = null;
            LinearAxis pLinearAxis1 = null;
            LinearColorAxis pLinearColorAxis = null;
            double dFanSpeedMinimum = 0.0;
            double dFanSpeedMaximum = 0.0;
            double dFanSpeedFullSpeed = 0.0;
            RectangleAnnotation pRectangleAnnotation = null;

            //
            // Create plot model object
            //
            pPlotModel = new PlotModel();
            // A title is set only when it contains at least one non-whitespace character; the
            // subtitle below follows the same rule.
            if (!String.IsNullOrEmpty(plotModelTitle) &&
                !String.IsNullOrWhiteSpace(plotModelTitle)
                )
            {
                pPlotModel.Title = plotModelTitle;
            }
            if (!String.IsNullOrEmpty(plotModelSubtitle) &&
                !String.IsNullOrWhiteSpace(plotModelSubtitle)
                )
            {
                pPlotModel.Subtitle = plotModelSubtitle;
            }
            // The plot area gets borders only on its left and right sides, 4 units thick, with
            // none at the top or bottom.
            pPlotModel.PlotAreaBorderThickness = new OxyThickness(4, 0.0, 4, 0.0);
            pPlotModel.PlotAreaBorderColor = OxyColor.FromArgb(255, 125, 125, 125);


            //
            // Setup line series
            //
            dFanSpeedMinimum = this.Value;
            // The low step takes its height from Value and the high step from Maximum, so the line
            // starts out matching the property values at this moment.
            dFanSpeedMaximum = this.Maximum;
            pLineSeries = new StairStepSeries();
            SetupLineSeries(this.TemperatureUnit,
                            dFanSpeedMinimum,
                            dFanSpeedMaximum,
                            ref pLineSeries
                            );
            // This must stay the first series, because the slider, Maximum and unit handlers all
            // fetch Series[0].
            pPlotModel.Series.Add(pLineSeries);

            //
            // Hide legend.
            //
            pPlotModel.IsLegendVisible = false;


            //
            // Setup Linear axis (Y value)
            //
            dFanSpeedFullSpeed = this.Minimum;
            // The Y axis runs from Minimum to Maximum. Its absolute limits are set to the same
            // values, so it cannot be panned or zoomed past them.
            dFanSpeedMaximum = this.Maximum;
            SetupLinearAxisY(dFanSpeedFullSpeed,
                             dFanSpeedMaximum,
                             out pLinearAxis1
                             );
            pPlotModel.Axes.Add(pLinearAxis1);


            //
            // Setup Linear color axis
            //
            if (bAddRangeColorAxis)
            {
                // Axes are added in order, so this one lands at index 1 on the bottom edge and
                // shows the temperature scale as a colour gradient.
                pLinearColorAxis = null;
                SetupLinearColorAxis(this.TemperatureUnit,
                                     out pLinearColorAxis
                                     );
                pPlotModel.Axes.Add(pLinearColorAxis);
            }


            //
            // Setup Linear axis
            //
            pLinearAxis = null;
            SetupLinearAxisX(this.TemperatureUnit,
                             out pLinearAxis
                             );
            // With the colour axis present, it carries the visible temperature labels, so the
            // plain temperature axis is hidden at the top. Both take their range from
            // RetrieveTemperatureRange for the same unit.
            if (bAddRangeColorAxis)
            {
                pLinearAxis.Position = AxisPosition.Top;
                pLinearAxis.IsAxisVisible = false;
            }
            pPlotModel.Axes.Add(pLinearAxis);


            //
            // Setup Rectangle annotation
            //
            pRectangleAnnotation = null;
            SetupRectangleAnnotation(this.TemperatureUnit,
                                     out pRectangleAnnotation
                                     );
            // SetupRectangleAnnotation always assigns a new annotation, so the band is added here
            // as annotation 0. Every band handler reads that index.
            if (pRectangleAnnotation != null)
            {
                pPlotModel.Annotations.Add(pRectangleAnnotation);
            }


            return pPlotModel;
        }
        /// <summary>
        /// 建立  <see cref="StairStepSeries"/> 類別的實體(instance)
        /// </summary>
        /// <param name="targetTemperatureUnit">
        ///     <see cref="TemperatureUnits"/> 列舉型別的值
        /// </param>
        /// <param name="currentFanSpeed">風扇目前的速度</param>
        /// <param name="maximumFanSpeed">風扇最高的速度</param>
        /// <param name="pTargetLineSeries">目標 <see cref="StairStepSeries"/> 類別的實體，此參數是 傳址呼叫 (Call by Reference)</param>
        private void SetupLineSeries(TemperatureUnits targetTemperatureUnit,
                                     double currentFanSpeed,
                                     double maximumFanSpeed,
                                     ref StairStepSeries pTargetLineSeries)
        {
            // Fills the series with four points forming a step: flat at the current speed,
            // vertical at the full-speed temperature, then flat at the maximum. The four-output
            // RetrieveTemperatureRange fills minimum, full-speed, maximum in that order. So
            // dTemperatureMaximumValue receives the full-speed temperature and
            // dTemperatureFullSpeedValue the top of the range.
            double dTemperatureMinimumValue = 0.0;
            double dTemperatureMaximumValue = 0.0;
            double dTemperatureFullSpeedValue = 0.0;

            //
            // Clear data point of the line series
            //
            if (pTargetLineSeries.Points.Count > 0)
            {
                // Clearing first lets a series that already has points be refilled. The edit
                // methods below expect exactly these four points.
                pTargetLineSeries.Points.Clear();
            }

            //
            // Setup styles of the line series
            //
            pTargetLineSeries.Color = OxyColors.Orange;
            pTargetLineSeries.StrokeThickness = 2.0;

            //
            // Add data points for the line series
            //
            RetrieveTemperatureRange(targetTemperatureUnit,
                                     out dTemperatureMinimumValue,
                                     out dTemperatureMaximumValue,
                                     out dTemperatureFullSpeedValue
                                     );
            // Celsius, Value 20, Maximum 100 gives (40,20), (70,20), (70,100), (100,100);
            // Fahrenheit gives X values 100, 158, 158, 212. Points 0 and 1 are the low step edited
            // by ChangeMinimumYvalue4LineSeries. Points 2 and 3 are the high step edited by
            // ChangeMaximumYvalue4LineSeries.
            pTargetLineSeries.Points.Add(new DataPoint(dTemperatureMinimumValue, currentFanSpeed));
            pTargetLineSeries.Points.Add(new DataPoint(dTemperatureMaximumValue, currentFanSpeed));
            pTargetLineSeries.Points.Add(new DataPoint(dTemperatureMaximumValue, maximumFanSpeed));
            pTargetLineSeries.Points.Add(new DataPoint(dTemperatureFullSpeedValue, maximumFanSpeed));
        }
        /// <summary>
        /// 變更 <see cref="StairStepSeries"/> 類別的最小 Y 值
        /// </summary>
        /// <param name="minimumValue">變更後的最小 Y 值</param>
        private void ChangeMinimumYvalue4LineSeries(double minimumValue)
        {
            StairStepSeries pLineSeries = null;
            DataPoint pDataPoint1;
            DataPoint pDataPoint2;

            if (this.PlotModel == null ||
                this.PlotModel.Series.Count == 0)
            {
                return;
            }

            // Only series 0 is edited, and only when it is a StairStepSeries with at least two
            // points; otherwise the plot is left unchanged.
            pLineSeries = this.PlotModel.Series[0] as StairStepSeries;
            if (pLineSeries == null ||
                pLineSeries.Points.Count < 2)
            {
                return;
            }

            // X positions are kept and only Y changes. The new points are inserted back at indexes
            // 0 and 1, so the order of the four points holds. Example: moving the slider to 35 in
            // Celsius gives (40,35) and (70,35).
            pDataPoint1 = new DataPoint(pLineSeries.Points[0].X, minimumValue);
            pDataPoint2 = new DataPoint(pLineSeries.Points[1].X, minimumValue);

            //
            // Update the data point
            //
            pLineSeries.Points.RemoveAt(0);
            pLineSeries.Points.RemoveAt(0);
            pLineSeries.Points.Insert(0, pDataPoint1);
            pLineSeries.Points.Insert(1, pDataPoint2);

            //
            // Invalidate the PlotModel to update the Plot view
            //
            this.PlotModel.InvalidatePlot(true);
        }
        /// <summary>
        /// 變更 <see cref="StairStepSeries"/> 類別的最大 Y 值
        /// </summary>
        /// <param name="maximumValue">變更後的最大 Y 值</param>
        private void ChangeMaximumYvalue4LineSeries(double maximumValue)
        {
            StairStepSeries pLineSeries = null;
            DataPoint pDataPoint1;
            DataPoint pDataPoint2;

            if (this.PlotModel == null ||
                this.PlotModel.Series.Count == 0)
            {
                return;
            }

            // At least four points are needed, since the high step sits at indexes 2 and 3.
            pLineSeries = this.PlotModel.Series[0] as StairStepSeries;
            if (pLineSeries == null ||
                pLineSeries.Points.Count < 4)
            {
                return;
            }

            pDataPoint1 = new DataPoint(pLineSeries.Points[2].X, maximumValue);
            pDataPoint2 = new DataPoint(pLineSeries.Points[3].X, maximumValue);

            //
            // Update the data point
            //
            pLineSeries.Points.RemoveRange(2, 2);
            // RemoveRange followed by Add puts the new points back at indexes 2 and 3 because the
            // series holds exactly four points; a longer list would end up with them at its end.
            pLineSeries.Points.Add(pDataPoint1);
            pLineSeries.Points.Add(pDataPoint2);

            //
            // Invalidate the PlotModel to update the Plot view
            //
            this.PlotModel.InvalidatePlot(true);
        }

        /// <summary>
        /// 獲取 <see cref="TemperatureUnits"/> 列舉型別對應的單位類型
        /// </summary>
        /// <param name="targetTemperatureUnit">
        ///     <see cref="TemperatureUnits"/> 列舉型別的值
        /// </param>
        /// <param name="temperatureUnitText">單位的名稱，例如：CELSIUS(攝氏) 或 FAHRENHEIT(華氏)</param>
        private void RetrieveTemperatureUnit(TemperatureUnits targetTemperatureUnit,
                                             out string temperatureUnitText
                                             )
        {
            // Every unit other than Fahrenheit, UNKNOWN included, gets the Celsius symbol.
            if (targetTemperatureUnit == TemperatureUnits.Fahrenheit)
            {
                temperatureUnitText = "℉";
            }
            else
            {
                temperatureUnitText = "℃";
            }
        }
        /// <summary>
        /// 獲取 <see cref="TemperatureUnits"/> 列舉型別對應的溫度值(目標溫度單位開始值與目標溫度單位結束值)
        /// </summary>
        /// <param name="targetTemperatureUnit">
        ///     <see cref="TemperatureUnits"/> 列舉型別的值
        /// </param>
        /// <param name="minimumValue">目標溫度單位開始值</param>
        /// <param name="maximumValue">目標溫度單位結束值</param>
        private void RetrieveTemperatureRange(TemperatureUnits targetTemperatureUnit,
                                              out double minimumValue,
                                              out double maximumValue
                                              )
        {
            double fullSpeedValue = 0.0;

            // Delegates to the four-output overload and drops the full-speed value, so callers get
            // the 40–100 or 100–212 span.
            RetrieveTemperatureRange(targetTemperatureUnit,
                                     out minimumValue,
                                     out fullSpeedValue,
                                     out maximumValue
                                     );
        }
        /// <summary>
        /// 獲取 <see cref="TemperatureUnits"/> 列舉型別對應的溫度值
        /// </summary>
        /// <param name="targetTemperatureUnit">
        ///     <see cref="TemperatureUnits"/> 列舉型別的值
        /// </param>
        /// <param name="minimumValue">目標溫度單位開始值</param>
        /// <param name="fullSpeedValue">目標溫度單位中間值</param>
        /// <param name="maximumValue">目標溫度單位結束值</param>
        private void RetrieveTemperatureRange(TemperatureUnits targetTemperatureUnit,
                                              out double minimumValue,
                                              out double fullSpeedValue,
                                              out double maximumValue
                                              )
        {
            // Fixed values per unit for start, full-speed point and end: Fahrenheit gives 100,
            // 158, 212, anything else 40, 70, 100. The full-speed and end values match across
            // units, since 70 °C is 158 °F and 100 °C is 212 °F. The Fahrenheit start is not the
            // converted 40 °C, which is why RefreshDataPoints4LineSeries maps that end by hand.
            if (targetTemperatureUnit == TemperatureUnits.Fahrenheit)
            {
                minimumValue = 100.0;
                fullSpeedValue = 158.0;
                maximumValue = 212.0;
            }
            else
            {
                minimumValue = 40.0;
                fullSpeedValue = 70.0;
                maximumValue = 100.0;
            }
        }
        /// <summary>
        /// 獲取 <see cref="TemperatureUnits"/> 列舉型別對應的溫度步驟
        /// </summary>
        /// <param name="targetTemperatureUnit">
        ///     <see cref="TemperatureUnits"/> 列舉型別的值
        /// </param>
        /// <param name="majorStep">主要步驟</param>
        /// <param name="minorStep">次要步驟</param>
        private void RetrieveTemperatureStep(TemperatureUnits targetTemperatureUnit,
                                             out double majorStep,
                                             out double minorStep
                                             )
        {
            // Tick spacing per unit: major ticks every 20 with minor ticks every 10 in Fahrenheit,
            // and every 10 with minor ticks every 5 otherwise.
            if (targetTemperatureUnit == TemperatureUnits.Fahrenheit)
            {
                majorStep = 20.0;
                minorStep = 10.0;
            }
            else
            {
                majorStep = 10.0;
                minorStep = 5.0;
            }
        }
        /// <summary>
        ///     <para>更新 StairStepSeries 類別之 Points 屬性的 X 值；</para>
        ///     <para>原始 X 值的單位:攝氏，更新後 X 值的單位攝氏或華氏。</para>
        /// </summary>
        /// <param name="indexOfLinearAxis">PlotModel 類別之 Axes 屬性(<see cref="OxyPlot.PlotModel.Axes"/>) 的索引。</param>
        /// <param name="targetTemperatureUnit">溫度單位。</param>
        private void RefreshDataPoints4LineSeries(int indexOfLinearAxis,
                                                  TemperatureUnits targetTemperatureUnit
                                                  )
        {
            LineSeries pLineSeries = null;
            double newTemperatureValue = 0.0;
            double fanSpeedPercentage = 0.0;

            // UNKNOWN leaves the points and the tracker format as they are.
            if (targetTemperatureUnit == TemperatureUnits.UNKNOWN)
            {
                return;
            }

            if (this.PlotModel == null)
            {
                return;
            }

            if (this.PlotModel.Series == null)
            {
                return;
            }

            if (this.PlotModel.Series.Count == 0)
            {
                return;
            }

            if (indexOfLinearAxis < 0)
            {
                return;
            }

            if (indexOfLinearAxis > this.PlotModel.Series.Count)
            {
                return;
            }

            // The index selects a series, not an axis. HandleTemperatureUnit passes 0, the
            // stair-step line, which passes this cast because StairStepSeries derives from
            // LineSeries.
            pLineSeries = this.PlotModel.Series[indexOfLinearAxis] as LineSeries;
            if (pLineSeries == null)
            {
                return;
            }

            //
            // Update tracker format string
            //
            pLineSeries.TrackerFormatString = FanPlotModelText.ToTrackerFormatString(targetTemperatureUnit);

            // Rewrites every X on the assumption that the points currently hold values in the
            // other unit; each property change flips the unit, so the values alternate between the
            // two scales. The tracker format from FanPlotModelText is switched first, so hover
            // text shows the new unit.
            for (int iIndex = 0; iIndex < pLineSeries.Points.Count; iIndex++)
            {

                if (targetTemperatureUnit == TemperatureUnits.Fahrenheit)
                {
                    // 40 °C, the Celsius axis start, is mapped straight onto 100 °F, the
                    // Fahrenheit axis start, instead of going through the converter. This keeps
                    // the low end of the line on the left edge of the new axis. Every other X goes
                    // through TemperatureUnitConverter.
                    if (pLineSeries.Points[iIndex].X == 40.0)
                    {
                        newTemperatureValue = 100.0;    // 40.0 假設為目前風扇的最低溫度，而預設的華氏溫度區間為 100°F ~ 212°F
                    }
                    else
                    {
                        newTemperatureValue = TemperatureUnitConverter.CelsiusToFahrenheit(pLineSeries.Points[iIndex].X);
                    }
                }
                else
                {
                    // Reverse of the branch above: 100 °F returns to 40 °C and the remaining X
                    // values are converted. Only an exact match takes the shortcut, so a start
                    // value that differs by any rounding is converted instead.
                    if (pLineSeries.Points[iIndex].X == 100.0)
                    {
                        newTemperatureValue = 40.0;    // 100.0 假設為目前風扇的最低溫度，而預設的攝氏溫度區間為 40°C ~ 100°C
                    }
                    else
                    {
                        newTemperatureValue = TemperatureUnitConverter.FahrenheitToCelsius(pLineSeries.Points[iIndex].X);
                    }
                }

                //
                // Create new data point
                //
                fanSpeedPercentage = pLineSeries.Points[iIndex].Y;
                // Y, the fan-speed percentage, is kept; the point is replaced in the list with the
                // new X.
                pLineSeries.Points[iIndex] = new DataPoint(newTemperatureValue,
                                                           fanSpeedPercentage
                                                           );
            }
        }

        /// <summary>
        /// 處理 <see cref="TemperatureUnit"/> 屬性的新值發生 '變更' 事件後所需進行的作業。
        /// </summary>
        /// <param name="newValue">
        ///     <see cref="DependencyObject"/> 發生變更後的新值，
        ///     該值是 <see cref="TemperatureUnits"/> 列舉型別的值
        /// </param>
        private void HandleOnTemperatureUnitChanged(TemperatureUnits newValue)
        {
            // Axes and points are converted before the band is moved. The band's
            // InvalidatePlot(true) then redraws with all the updated data.
            HandleTemperatureUnit(0, newValue);
            ChangeRectangleAnnotation(newValue);
        }
        /// <summary>
        /// 處理更改溫度單位相關的作業。
        /// </summary>
        /// <param name="indexOfLinearAxis">PlotModel 類別之 Axes 屬性(<see cref="OxyPlot.PlotModel.Axes"/>) 的索引。</param>
        /// <param name="newValue">
        ///     <see cref="TemperatureUnits"/> 列舉型別的值
        /// </param>
        private void HandleTemperatureUnit(int indexOfLinearAxis,
                                           TemperatureUnits newValue
                                           )
        {
            double a_dMinimumValue = 0.0;
            double a_dMaximumValue = 0.0;
            int iCountOfLinearAxes = 0;

            if (this.PlotModel == null)
            {
                return;
            }

            //
            // Retrieve count of linear axes
            //
            if (this.PlotModel.Axes.Count == 0)
            {
                return;
            }
            // Order below: the horizontal axes are rescaled, then series 0 is converted, then the
            // oxyPlotView element is redrawn with updateData false. HandleOnTemperatureUnitChanged
            // then calls ChangeRectangleAnnotation, whose InvalidatePlot(true) also updates the
            // data.
            iCountOfLinearAxes = this.PlotModel.Axes.Count;

            //
            // Retrieve range of the temperature
            //
            RetrieveTemperatureRange(newValue,
                                     out a_dMinimumValue,
                                     out a_dMaximumValue);
            // Stores the span of the new unit, 40/100 in Celsius or 100/212 in Fahrenheit,
            // replacing the 0/100 set by the constructor.
            this.TemperatureValue4LowerLimit = a_dMinimumValue;
            this.TemperatureValue4UpperLimit = a_dMaximumValue;

            //
            //  Change range of the linear axes
            //
            for (int iIndex = 0; iIndex < iCountOfLinearAxes; iIndex++)
            {
                // Both horizontal axes are rescaled: the bottom colour axis and the hidden top
                // axis. As in the Y handlers, a non-LinearAxis ends the method, which skips the
                // point conversion and the redraw.
                LinearAxis pLinearAxis = this.PlotModel.Axes[iIndex] as LinearAxis;
                if (pLinearAxis == null)
                {
                    return;
                }

                //
                // If pLinearAxis is a horizontal axis, then invoke ChangeLinearAxisX method
                //
                if (pLinearAxis.Position == AxisPosition.Bottom ||
                    pLinearAxis.Position == AxisPosition.Top
                    )
                {
                    // Only the range, absolute limits and steps change; colours, palette and
                    // position stay as they were built.
                    ChangeLinearAxisX(newValue, ref pLinearAxis);
                }
            }

            //
            // Refresh data point of the line series
            //
            RefreshDataPoints4LineSeries(indexOfLinearAxis, newValue);

            //
            // Refresh the plot
            //
            oxyPlotView.InvalidatePlot(false);
        }
        
        /// <summary>
        /// 建立 <see cref="LinearColorAxis"/> 類別的實體(instance)
        /// </summary>
        /// <param name="temperatureUnit">
        ///     <see cref="TemperatureUnits"/> 列舉型別的值
        /// </param>
        /// <param name="newLinearAxis">
        ///     新的 <see cref="LinearColorAxis"/> 類別的實體
        /// </param>
        private void SetupLinearColorAxis(TemperatureUnits temperatureUnit,
                                          out LinearColorAxis newLinearAxis
                                          )
        {
            List<OxyColor> listOxyColor = null;
            double minimumValue = 0.0;
            double maximumValue = 0.0;
            double majorStepValue = 0.0;
            double minorStepValue = 0.0;
            OxyColor majorGridlineColor = OxyColor.FromArgb(255, 125, 125, 125);
            AxisPosition axisPosition = AxisPosition.Bottom;

            // Bottom colour axis spanning the temperature range. In the model built here it
            // carries the visible temperature ticks and labels.
            newLinearAxis = new LinearColorAxis();
            newLinearAxis.Position = axisPosition;

            //
            // Retrieve range of the temperature
            //
            RetrieveTemperatureRange(temperatureUnit, out minimumValue, out maximumValue);
            RetrieveTemperatureStep(temperatureUnit, out majorStepValue, out minorStepValue);
            // Range and absolute limits are equal and zoom and pan are turned off below, so the
            // axis stays on the whole span of the unit until ChangeLinearAxisX sets a new one.
            newLinearAxis.Minimum = minimumValue;
            newLinearAxis.Maximum = maximumValue;
            newLinearAxis.AbsoluteMinimum = minimumValue;
            newLinearAxis.AbsoluteMaximum = maximumValue;
            newLinearAxis.TickStyle = TickStyle.Inside;
            newLinearAxis.MajorStep = majorStepValue;
            newLinearAxis.MinorStep = minorStepValue;
            newLinearAxis.MajorGridlineThickness = 4.0;
            newLinearAxis.MajorGridlineStyle = LineStyle.Solid;
            newLinearAxis.MajorGridlineColor = OxyColor.FromRgb(125, 125, 125);
            // Major grid lines are solid and 4 units wide. Minor grid lines are turned off, while
            // minor ticks still follow MinorStep.
            newLinearAxis.MinorGridlineStyle = LineStyle.None;
            newLinearAxis.MinorGridlineColor = OxyColor.FromRgb(125, 125, 125);
            newLinearAxis.TicklineColor = OxyColor.FromRgb(125, 125, 125);
            newLinearAxis.TextColor = majorGridlineColor;
            newLinearAxis.IsZoomEnabled = false;
            newLinearAxis.IsPanEnabled = false;
            newLinearAxis.FontSize = 22.0;
            newLinearAxis.AxisDistance = 0.0;

            listOxyColor = new List<OxyColor>();
            listOxyColor.Add(OxyColor.FromRgb(0x00, 0x6E, 0xFF));   // 藍色
            listOxyColor.Add(OxyColor.FromRgb(0x00, 0xC8, 0x00));   // 綠色
            listOxyColor.Add(OxyColor.FromRgb(0xFF, 0xEE, 0x00));   // 黃色
            listOxyColor.Add(OxyColor.FromRgb(0xFF, 0x00, 0x00));   // 紅色
            listOxyColor.Add(OxyColor.FromRgb(0xFF, 0x64, 0x00));   // 橘色
            // The five listed colours are interpolated into 5000 steps spread from Minimum to
            // Maximum, so low temperatures draw blue and the top end orange. HighColor and
            // LowColor repeat the end colours for values outside the range.
            newLinearAxis.Palette = OxyPalette.Interpolate(5000, listOxyColor.ToArray());
            newLinearAxis.HighColor = OxyColor.FromRgb(0xFF, 0x64, 0x00);
            newLinearAxis.LowColor = OxyColor.FromRgb(0x00, 0x6E, 0xFF);
        }
        /// <summary>
        /// 建立 <see cref="RangeColorAxis"/> 類別的實體(instance)
        /// </summary>
        /// <param name="temperatureUnit">
        ///     <see cref="TemperatureUnits"/> 列舉型別的值
        /// </param>
        /// <param name="newLinearAxis">
        ///     新的 <see cref="RangeColorAxis"/> 類別的實體
        /// </param>
        private void CreateRangeColorAxis(TemperatureUnits temperatureUnit,
                                          out RangeColorAxis newLinearAxis
                                          )
        {
            List<DataPoint> rangeColorDataPoints = new List<DataPoint>();
            
            newLinearAxis = null;
            
            // Configured for the unit, then coloured from nine generated marker points;
            // RefreshColor4RangeColorAxis turns those points into ranges.
            newLinearAxis = new RangeColorAxis();
            SetupRangeColorAxis(temperatureUnit, ref newLinearAxis);

            //
            // Generate range color axis data point
            //
            GenerateDataPoint4RangeColorAxis(temperatureUnit, ref rangeColorDataPoints);

            //
            // Refresh color of the RangeColorAxis object
            //
            RefreshColor4RangeColorAxis(rangeColorDataPoints, ref newLinearAxis);
        }
        /// <summary>
        /// 產生 <see cref="RangeColorAxis"/> 類別的資料點。
        /// </summary>
        /// <param name="temperatureUnit">
        ///     <see cref="TemperatureUnits"/> 列舉型別的值
        /// </param>
        /// <param name="rangeColorDataPoints">
        ///     <see cref="RangeColorAxis"/> 類別的資料點
        /// </param>
        private void GenerateDataPoint4RangeColorAxis(TemperatureUnits temperatureUnit,
                                                      ref List<DataPoint> rangeColorDataPoints
                                                      )
        {
            double temperatureCoefficient = 0.0;
            double tempDataPoint2Xpos = 0.0;
            double tempDataPoint2Ypos = 0.0;
            Double distance1 = 10.0;
            Double distance2 = 20.0;
            Double distance3 = 100.0;

            // A null list stays null, since nothing is allocated here; an existing list is cleared
            // and refilled.
            if (rangeColorDataPoints == null)
            {
                return;
            }

            if (rangeColorDataPoints.Count > 0)
            {
                rangeColorDataPoints.Clear();
            }

            // Offsets per unit: start at 0 or 32, a first gap of 20 or 68, later gaps of 10 or 50,
            // and a fixed last X of 100 or 212.
            if (temperatureUnit == TemperatureUnits.Fahrenheit)
            {
                temperatureCoefficient = 32.0;
                distance1 = 50.0;
                distance2 = 68.0;
                distance3 = 212.0;
            }
            else
            {
                temperatureCoefficient = 0.0;
                distance1 = 10.0;
                distance2 = 20.0;
                distance3 = 100.0;
            }

            //
            // Generate 8 data points(X positions)
            //
            tempDataPoint2Xpos = 0.0;
            tempDataPoint2Ypos = 0.0;
            // Eight points accumulate X: the first at the start value, the second one first gap
            // later, and the rest one small gap apart. Celsius gives 0, 20, 30, 40, 50, 60, 70,
            // 80. Y stays 0, because only X is read when the points become ranges.
            for (int iIndex = 0; iIndex < 8; iIndex++)
            {
                switch (iIndex)
                {
                    case 0:
                        {
                            tempDataPoint2Xpos = temperatureCoefficient;
                            break;
                        }
                    case 1:
                        {
                            tempDataPoint2Xpos += distance2;
                            break;
                        }
                    default:
                        {
                            tempDataPoint2Xpos += distance1;
                            break;
                        }
                }

                rangeColorDataPoints.Add(new DataPoint(tempDataPoint2Xpos, tempDataPoint2Ypos));
            }

            //
            // Create last data point
            //
            tempDataPoint2Xpos = distance3;
            tempDataPoint2Ypos = 0.0;

            rangeColorDataPoints.Add(new DataPoint(tempDataPoint2Xpos, tempDataPoint2Ypos));
        }
        /// <summary>
        /// 設定 <see cref="RangeColorAxis"/> 類別相關的屬性
        /// </summary>
        /// <param name="targetTemperatureUnit">
        ///     <see cref="TemperatureUnits"/> 列舉型別的值
        /// </param>
        /// <param name="pTargetAxis">目標軸的類別，該類別型別為 <see cref="RangeColorAxis"/></param>
        private void SetupRangeColorAxis(TemperatureUnits targetTemperatureUnit,
                                         ref RangeColorAxis pTargetAxis
                                         )
        {
            double minimumValue = 0.0;
            double maximumValue = 0.0;
            string temperatureUnitText = string.Empty;

            // A null axis is left as it is and nothing is configured.
            if (pTargetAxis == null)
            {
                return;
            }

            RetrieveTemperatureRange(targetTemperatureUnit, out minimumValue, out maximumValue);
            RetrieveTemperatureUnit(targetTemperatureUnit, out temperatureUnitText);

            // Same bottom position and locked range as the colour axis, with the unit symbol from
            // RetrieveTemperatureUnit.
            pTargetAxis.Position = AxisPosition.Bottom;
            pTargetAxis.Minimum = minimumValue;
            pTargetAxis.Maximum = maximumValue;
            pTargetAxis.AbsoluteMinimum = minimumValue;
            pTargetAxis.AbsoluteMaximum = maximumValue;
            pTargetAxis.TickStyle = TickStyle.Inside;
            pTargetAxis.TicklineColor = OxyColor.FromArgb(255, 125, 125, 125);
            pTargetAxis.TitleColor = OxyColor.FromArgb(255, 125, 125, 125);
            pTargetAxis.TextColor = OxyColor.FromArgb(255, 125, 125, 125);
            pTargetAxis.Unit = temperatureUnitText;
            // In OxyPlot's axis title format, {0} is the title and {1} the unit, so only the unit
            // is shown in parentheses, for example (℃). TitlePosition 0.95 places it near the end
            // of the axis.
            pTargetAxis.TitleFormatString = "({1})";
            pTargetAxis.TitlePosition = 0.95;
            pTargetAxis.FontSize = 22.0;
        }
        /// <summary>
        /// 更新 <see cref="RangeColorAxis"/> 類別的 Color 及 Title。
        /// </summary>
        /// <param name="targetTemperatureUnit">
        ///     <see cref="TemperatureUnits"/> 列舉型別的值
        /// </param>
        private void RefreshColor4RangeColorAxis(TemperatureUnits targetTemperatureUnit)
        {
            LineSeries pLineSeries = null;
            RangeColorAxis pLinearColorAxis = null;

            // Reconfigures a RangeColorAxis for a new unit and recolours it from the points of
            // series 0. Nothing happens unless series 0 is a LineSeries and Axes[0] is a
            // RangeColorAxis.
            if (targetTemperatureUnit == TemperatureUnits.UNKNOWN)
            {
                return;
            }

            if (this.PlotModel == null)
            {
                return;
            }

            if (this.PlotModel.Series == null)
            {
                return;
            }

            if (this.PlotModel.Series.Count == 0)
            {
                return;
            }

            pLineSeries = this.PlotModel.Series[0] as LineSeries;
            if (pLineSeries == null)
            {
                return;
            }

            pLinearColorAxis = this.PlotModel.Axes[0] as RangeColorAxis;
            if (pLinearColorAxis == null)
            {
                return;
            }

            SetupRangeColorAxis(targetTemperatureUnit, ref pLinearColorAxis);
            // On this path the line's own points decide the colour ranges, not the generated
            // marker points.
            RefreshColor4RangeColorAxis(pLineSeries.Points);
        }
        /// <summary>
        /// 更新 <see cref="RangeColorAxis"/> 類別的 Color。
        /// </summary>
        /// <param name="sourceDataPoints">
        ///     <see cref="List{T}"/> 類別的實體(instance)；
        ///     該 <see cref="List{T}"/> 類別的實體內容為 <see cref="DataPoint"/> 類別
        /// </param>
        private void RefreshColor4RangeColorAxis(List<DataPoint> sourceDataPoints)
        {
            // Looks up Axes[0] as a RangeColorAxis and passes it on. Nothing happens when the
            // model has no axes or the first axis is another type.
            if (this.PlotModel.Axes == null)
            {
                return;
            }

            if (this.PlotModel.Axes.Count == 0)
            {
                return;
            }

            RangeColorAxis pLinearColorAxis = this.PlotModel.Axes[0] as RangeColorAxis;
            if (pLinearColorAxis == null)
            {
                return;
            }

            RefreshColor4RangeColorAxis(sourceDataPoints, ref pLinearColorAxis);
        }
        /// <summary>
        /// 更新 <see cref="RangeColorAxis"/> 類別的 Color。
        /// </summary>
        /// <param name="sourceDataPoints">
        ///     <see cref="List{T}"/> 類別的實體(instance)；
        ///     該 <see cref="List{T}"/> 類別的實體內容為 <see cref="DataPoint"/> 類別
        /// </param>
        /// <param name="targetAxis">目標的 <see cref="RangeColorAxis"/> 類別實體(instance)；
        ///     此參數為 傳址呼叫 (Call by Reference)。
        /// </param>
        private void RefreshColor4RangeColorAxis(List<DataPoint> sourceDataPoints,
                                                 ref RangeColorAxis targetAxis
                                                 )
        {
            Int32 iCountOfDataPoints = 0;
            Int32 iLastDataPointIndex = 0;
            Int32 iCurDataPoint2IndexNextDataPoint = 0;
            Color currentColor = Colors.White;
            double dataPoint1Xvalue = 0.0;
            double dataPoint2Xvalue = 0.0;

            // Null or empty input, or a null axis, returns before ClearRanges, so the existing
            // ranges are kept.
            if (sourceDataPoints == null)
            {
                return;
            }
            if (sourceDataPoints.Count == 0)
            {
                return;
            }

            if (targetAxis == null)
            {
                return;
            }

            //
            // Clear Color
            //
            targetAxis.ClearRanges();

            //
            // Generate Color for every data point
            //
            iCountOfDataPoints = sourceDataPoints.Count;
            // The first and last points only bound the loop. For n points there are n-2 ranges,
            // each running from point i (0 for the first range) to point i+1. With the nine
            // Celsius points: 0–30, 30–40, 40–50, 50–60, 60–70, 70–80, 80–100. Fewer than three
            // points leave the axis with no ranges after the clear.
            iLastDataPointIndex = iCountOfDataPoints - 1;
            for (int iIndex = 1; iIndex < iLastDataPointIndex; iIndex++)
            {   // 排除參數 sourceDataPoints 的同步構造之第一點和最後一點
                // ColorGenerator.Get receives the total point count and the current index.
                currentColor = ColorGenerator.Get(iCountOfDataPoints, iIndex);
                iCurDataPoint2IndexNextDataPoint = iIndex + 1;

                // The first range starts at 0 instead of at point 1, so it also covers everything
                // below point 2.
                if (iIndex == 1)
                {
                    dataPoint1Xvalue = 0.0;
                    dataPoint2Xvalue = sourceDataPoints[iCurDataPoint2IndexNextDataPoint].X;
                }
                else
                {
                    dataPoint1Xvalue = sourceDataPoints[iIndex].X;
                    dataPoint2Xvalue = sourceDataPoints[iCurDataPoint2IndexNextDataPoint].X;
                }

                // The WPF colour's alpha, red, green and blue channels are copied unchanged into
                // an OxyColor.
                targetAxis.AddRange(dataPoint1Xvalue,
                                    dataPoint2Xvalue,
                                    OxyColor.FromArgb(currentColor.A,
                                                      currentColor.R,
                                                      currentColor.G,
                                                      currentColor.B
                                                      )
                                    );
            }
        }

        /// <summary>
        /// 建立 <see cref="RectangleAnnotation"/> 類別的實體(instance)
        /// </summary>
        /// <param name="targetTemperatureUnit">
        ///     <see cref="TemperatureUnits"/> 列舉型別的值
        /// </param>
        /// <param name="newRectangleAnnotation">
        ///     新的 <see cref="RectangleAnnotation"/> 類別的實體
        /// </param>
        private void SetupRectangleAnnotation(TemperatureUnits targetTemperatureUnit,
                                              out RectangleAnnotation newRectangleAnnotation
                                              )
        {
            double temperature1 = 0.0;
            double temperature2 = 0.0;
            double tempUpperLimit = 0.0;

            newRectangleAnnotation = new RectangleAnnotation();
            // The fill is first copied from RectangleAnnotationColor here. Later changes to that
            // property reach the band through OnRectangleAnnotationColorChanged.
            newRectangleAnnotation.Fill = OxyColor.FromArgb(this.RectangleAnnotationColor.A,
                                                            this.RectangleAnnotationColor.R,
                                                            this.RectangleAnnotationColor.G,
                                                            this.RectangleAnnotationColor.B
                                                            );
            newRectangleAnnotation.Text = this.RectangleAnnotationTitle;
            newRectangleAnnotation.TextColor = OxyColor.FromRgb(125, 125, 125);
            // Text and font size are copied once here. Later changes arrive through
            // HandleOnRectangleAnnotationTitleChanged and
            // HandleOnRectangleAnnotationTitleFontSizeChanged.
            newRectangleAnnotation.FontSize = this.RectangleAnnotationTitleFontSize;

            //
            // Retrieve range of the temperature
            //
            RetrieveTemperatureRange(targetTemperatureUnit,
                                     out temperature1,
                                     out tempUpperLimit,
                                     out temperature2);

            // The outputs arrive as start, full-speed, end, so tempUpperLimit holds the full-speed
            // temperature. The band therefore spans 70–100 °C (158–212 °F), the same X span as the
            // high step of the line.
            newRectangleAnnotation.MinimumX = tempUpperLimit;
            newRectangleAnnotation.MaximumX = temperature2;
            // Y covers the whole fan-speed axis. The Minimum and Maximum handlers keep these edges
            // in step with the axis.
            newRectangleAnnotation.MinimumY = this.Minimum;
            newRectangleAnnotation.MaximumY = this.Maximum;
        }
        /// <summary>
        /// 變更 RectangleAnnotation 類別的 Temperature 及 Title 屬性的值
        /// </summary>
        /// <param name="targetTemperatureUnit">
        ///     <see cref="TemperatureUnits"/> 列舉型別的值
        /// </param>
        private void ChangeRectangleAnnotation(TemperatureUnits targetTemperatureUnit)
        {
            RectangleAnnotation pRectangleAnnotation = null;
            double tempLowerLimit = 0.0;
            double tempUpperLimit = 0.0;
            double tempFullTemp = 0.0;

            if (this.PlotModel == null ||
                this.PlotModel.Annotations.Count == 0)
            {
                return;
            }

            // The band is looked up as annotation 0, the only annotation CreatePlotModel adds.
            pRectangleAnnotation = this.PlotModel.Annotations[0] as RectangleAnnotation;
            if (pRectangleAnnotation == null)
            {
                return;
            }

            //
            // Update temperature value
            //
            RetrieveTemperatureRange(targetTemperatureUnit, out tempLowerLimit, out tempFullTemp, out tempUpperLimit);

            // Only X moves with the unit, for example from 70–100 °C to 158–212 °F. The Y edges
            // stay where the speed handlers put them.
            pRectangleAnnotation.MinimumX = tempFullTemp;
            pRectangleAnnotation.MaximumX = tempUpperLimit;

            //
            // Invalidate the PlotModel to update the Plot view
            //
            this.PlotModel.InvalidatePlot(true);
        }
        /// <summary>
        /// 更新 RectangleAnnotation 類別的 Y 座標(minimum)的值
        /// </summary>
        /// <param name="newMinimumY">Y 座標</param>
        private void ChangeMinimumY4RectangleAnnotation(double newMinimumY)
        {
            RectangleAnnotation pRectangleAnnotation = null;

            if (this.PlotModel == null ||
                this.PlotModel.Annotations.Count == 0)
            {
                return;
            }

            pRectangleAnnotation = this.PlotModel.Annotations[0] as RectangleAnnotation;
            if (pRectangleAnnotation == null)
            {
                return;
            }

            // Sets only the bottom edge; the X span and the top edge are left as they are.
            pRectangleAnnotation.MinimumY = newMinimumY;

            //
            // Invalidate the PlotModel to update the Plot view
            //
            this.PlotModel.InvalidatePlot(true);
        }
        /// <summary>
        /// 更新 RectangleAnnotation 類別的 Y 座標(maximum)的值
        /// </summary>
        /// <param name="newMaximumY">Y 座標</param>
        private void ChangeMaximumY4RectangleAnnotation(double newMaximumY)
        {
            RectangleAnnotation pRectangleAnnotation = null;

            if (this.PlotModel == null ||
                this.PlotModel.Annotations.Count == 0)
            {
                return;
            }

            pRectangleAnnotation = this.PlotModel.Annotations[0] as RectangleAnnotation;
            if (pRectangleAnnotation == null)
            {
                return;
            }

            // Sets only the top edge; the X span and the bottom edge are left as they are.
            pRectangleAnnotation.MaximumY = newMaximumY;

            //
            // Invalidate the PlotModel to update the Plot view
            //
            this.PlotModel.InvalidatePlot(true);
        }
        /// <summary>
        /// 處理 <see cref="RectangleAnnotationTitle"/> 屬性的新值發生 '變更' 事件後所需進行的作業。
        /// </summary>
        /// <param name="newTitle">
        ///     <see cref="DependencyObject"/> 發生變更後的新值，
        ///     該值是 <see cref="string"/> 類型的值
        /// </param>
        private void HandleOnRectangleAnnotationTitleChanged(string newTitle)
        {
            RectangleAnnotation pRectangleAnnotation = null;

            if (this.PlotModel == null ||
                this.PlotModel.Annotations.Count == 0)
            {
                return;
            }

            pRectangleAnnotation = this.PlotModel.Annotations[0] as RectangleAnnotation;
            if (pRectangleAnnotation == null)
            {
                return;
            }

            // The string is assigned exactly as the callback received it, null included.
            pRectangleAnnotation.Text = newTitle;

            this.PlotModel.InvalidatePlot(true);
        }
        /// <summary>
        /// 處理 <see cref="RectangleAnnotationTitleFontSize"/> 屬性的新值發生 '變更' 事件後所需進行的作業。
        /// </summary>
        /// <param name="newFontSize">
        ///     <see cref="DependencyObject"/> 發生變更後的新值，
        ///     該值是 <see cref="double"/> 類型的值
        /// </param>
        private void HandleOnRectangleAnnotationTitleFontSizeChanged(double newFontSize)
        {
            RectangleAnnotation pRectangleAnnotation = null;

            if (this.PlotModel == null ||
                this.PlotModel.Annotations.Count == 0)
            {
                return;
            }

            pRectangleAnnotation = this.PlotModel.Annotations[0] as RectangleAnnotation;
            if (pRectangleAnnotation == null)
            {
                return;
            }

            // The value is assigned unchecked, so NaN passes through here too.
            pRectangleAnnotation.FontSize = newFontSize;
            this.PlotModel.InvalidatePlot(true);
        }
        
        /// <summary>
        /// 建立 <see cref="LinearAxis"/> 類別的實體(instance)，其類別實體的 Position 屬性值為 <see cref="AxisPosition.Top"/>
        /// </summary>
        /// <param name="targetTemperatureUnit">
        ///     <see cref="TemperatureUnits"/> 列舉型別的值
        /// </param>
        /// <param name="newLinearAxis">
        ///     新的 <see cref="LinearAxis"/> 類別的實體
        /// </param>
        private void SetupLinearAxisX(TemperatureUnits targetTemperatureUnit,
                                      out LinearAxis newLinearAxis
                                      )
        {
            double minimumValue = 0.0;
            double maximumValue = 0.0;
            double majorStepValue = 0.0;
            double minorStepValue = 0.0;
            string unitsValue = string.Empty;
            OxyColor axisColor = OxyColor.FromArgb(255, 125, 125, 125);
            AxisPosition axisPosition = AxisPosition.Top;

            // Built on the top edge with the same range and steps as the colour axis;
            // CreatePlotModel hides it when the colour axis is present.
            newLinearAxis = new LinearAxis();

            //
            // Setup range and step
            //
            RetrieveTemperatureRange(targetTemperatureUnit, out minimumValue, out maximumValue);
            RetrieveTemperatureUnit(targetTemperatureUnit, out unitsValue);
            RetrieveTemperatureStep(targetTemperatureUnit, out majorStepValue, out minorStepValue);

            //
            // Setup temperature axis
            //
            newLinearAxis.Position = axisPosition;
            newLinearAxis.Minimum = minimumValue;
            newLinearAxis.Maximum = maximumValue;
            // Absolute limits equal the range and zoom and pan are off, so the axis stays locked
            // to the unit's span until ChangeLinearAxisX replaces it.
            newLinearAxis.AbsoluteMinimum = minimumValue;
            newLinearAxis.AbsoluteMaximum = maximumValue;
            newLinearAxis.MajorStep = majorStepValue;
            newLinearAxis.MinorStep = minorStepValue;
            newLinearAxis.MajorGridlineThickness = 4.0;
            newLinearAxis.MajorGridlineStyle = LineStyle.Solid;
            // Grid lines use alpha 90, fainter than the opaque gray of the ticks and labels.
            newLinearAxis.MajorGridlineColor = OxyColor.FromArgb(90, 125, 125, 125);
            newLinearAxis.TicklineColor = OxyColor.FromArgb(255, 125, 125, 125);
            newLinearAxis.TitleColor = OxyColor.FromArgb(255, 125, 125, 125);
            newLinearAxis.TextColor = axisColor;
            newLinearAxis.IsZoomEnabled = false;
            newLinearAxis.IsPanEnabled = false;
            newLinearAxis.FontSize = 22.0;
        }
        /// <summary>
        /// 建立 <see cref="LinearAxis"/> 類別的實體(instance)，其類別實體的 Position 屬性值為 <see cref="AxisPosition.Left"/>
        /// </summary>
        /// <param name="minimumValue">最小的 Y 座標值</param>
        /// <param name="maximumValue">最大的 Y 座標值</param>
        /// <param name="newLinearAxis">
        ///     新的 <see cref="LinearAxis"/> 類別的實體
        /// </param>
        private void SetupLinearAxisY(double minimumValue,
                                      double maximumValue,
                                      out LinearAxis newLinearAxis
                                      )
        {
            newLinearAxis = new LinearAxis();

            //
            // Setup range and step
            //
            newLinearAxis.Position = AxisPosition.Left;
            newLinearAxis.Minimum = minimumValue;
            newLinearAxis.Maximum = maximumValue;
            // Absolute limits equal Minimum and Maximum, so the axis can't be dragged past them.
            // ChangeMinimum4LinearAxisY and ChangeMaximum4LinearAxisY move each pair together.
            newLinearAxis.AbsoluteMinimum = minimumValue;
            newLinearAxis.AbsoluteMaximum = maximumValue;
            newLinearAxis.MajorGridlineThickness = 4.0;
            newLinearAxis.MajorGridlineStyle = LineStyle.Solid;
            newLinearAxis.MajorGridlineColor = OxyColor.FromArgb(90, 125, 125, 125);
            newLinearAxis.TicklineColor = OxyColor.FromArgb(255, 125, 125, 125);
            newLinearAxis.TitleColor = OxyColor.FromArgb(255, 125, 125, 125);
            newLinearAxis.TextColor = OxyColor.FromArgb(255, 125, 125, 125);
            newLinearAxis.TitleFormatString = "({1})";
            // TitlePosition 0 places the axis title at the start of the axis, the opposite end
            // from the colour axis title.
            newLinearAxis.TitlePosition = 0.0;
            newLinearAxis.IsZoomEnabled = false;
            newLinearAxis.IsPanEnabled = false;
            newLinearAxis.FontSize = 22.0;
        }
        /// <summary>
        /// 更改 <see cref="LinearAxis"/> 類別的實體(instance)
        /// </summary>
        /// <param name="targetTemperatureUnit">
        ///     <see cref="TemperatureUnits"/> 列舉型別的值
        /// </param>
        /// <param name="sourceLinearAxis">
        ///     已存在的 <see cref="LinearAxis"/> 類別的實體
        /// </param>
        private void ChangeLinearAxisX(TemperatureUnits targetTemperatureUnit,
                                       ref LinearAxis sourceLinearAxis
                                       )
        {
            double temperatureMinimum = 0.0;
            double temperatureMaximumValue = 0.0;
            double majorStepValue = 0.0;
            double minorStepValue = 0.0;

            if (sourceLinearAxis == null)
            {
                return;
            }

            //
            // Update minimum and maximum value
            //
            RetrieveTemperatureRange(targetTemperatureUnit, out temperatureMinimum, out temperatureMaximumValue);
            RetrieveTemperatureStep(targetTemperatureUnit, out majorStepValue, out minorStepValue);

            // The range and the absolute limits change together. Switching from 40–100 °C to
            // 100–212 °F while keeping the old AbsoluteMaximum of 100 would clamp the axis at 100.
            sourceLinearAxis.Minimum = temperatureMinimum;
            sourceLinearAxis.Maximum = temperatureMaximumValue;
            sourceLinearAxis.AbsoluteMinimum = temperatureMinimum;
            sourceLinearAxis.AbsoluteMaximum = temperatureMaximumValue;
            sourceLinearAxis.MajorStep = majorStepValue;
            sourceLinearAxis.MinorStep = minorStepValue;
        }
        /// <summary>
        /// 更改 <see cref="LinearAxis"/> 類別的最大 Y 座標值
        /// </summary>
        /// <param name="newMaximumValue">變更的最大 Y 座標值</param>
        /// <param name="sourceLinearAxis">
        ///     已存在的 <see cref="LinearAxis"/> 類別的實體
        /// </param>
        private void ChangeMaximum4LinearAxisY(double newMaximumValue,
                                               ref LinearAxis sourceLinearAxis
                                               )
        {
            if (sourceLinearAxis == null)
            {
                return;
            }

            //
            // Update maximum value
            //
            sourceLinearAxis.Maximum = newMaximumValue;
            // The absolute limit moves with the range. Raising Maximum from 100 to 120 while
            // keeping the old AbsoluteMaximum would leave the axis ending at 100.
            sourceLinearAxis.AbsoluteMaximum = newMaximumValue;
        }
        /// <summary>
        /// 更改 <see cref="LinearAxis"/> 類別的最小 Y 座標值
        /// </summary>
        /// <param name="newMinimumValue">變更的最小 Y 座標值</param>
        /// <param name="sourceLinearAxis">
        ///     已存在的 <see cref="LinearAxis"/> 類別的實體
        /// </param>
        private void ChangeMinimum4LinearAxisY(double newMinimumValue,
                                               ref LinearAxis sourceLinearAxis
                                               )
        {
            if (sourceLinearAxis == null)
            {
                return;
            }

            //
            // Update minimum value
            //
            sourceLinearAxis.Minimum = newMinimumValue;
            // The same pairing applies to the lower edge, so a Minimum below the old absolute
            // limit is shown.
            sourceLinearAxis.AbsoluteMinimum = newMinimumValue;
        }
        /// <summary>
        /// 處理 X 座標的標題
        /// </summary>
        /// <param name="newTitle">X 座標的標題</param>
        private void HandleOnTitleOfLinearAxisX(string newTitle)
        {
            string myNewTitle = string.Empty;

            if (this.PlotModel == null)
            {
                return;
            }

            //
            // Invalidate X-Coordinate title
            //
            if (this.PlotModel.Axes.Count == 0)
            {
                return;
            }

            if (!(this.PlotModel.Axes[0] is LinearAxis))
            {
                return;
            }

            if (String.IsNullOrEmpty(newTitle) ||
                String.IsNullOrWhiteSpace(newTitle))
            {
                myNewTitle = FanPlotModelText.STR_TITLE_TEMPERATURE;
            }
            else
            {
                myNewTitle = newTitle;
            }
        }
        /// <summary>
        /// 處理 Y 座標的標題
        /// </summary>
        /// <param name="newTitle">Y 座標的標題</param>
        private void HandleOnTitleOfLinearAxisY(string newTitle)
        {
            LinearAxis pLinearAxis = null;
            string myNewTitle = string.Empty;

            if (this.PlotModel == null)
            {
                return;
            }

            //
            // Invalidate Y-Coordinate title
            //
            if (this.PlotModel.Axes.Count == 0)
            {
                return;
            }

            // Axes[0] is the left fan-speed axis in the model built here. A blank title falls back
            // to FanPlotModelText.STR_TITLE_WORKLOAD.
            pLinearAxis = this.PlotModel.Axes[0] as LinearAxis;
            if (pLinearAxis == null)
            {
                return;
            }

            if (!String.IsNullOrEmpty(newTitle) &&
                !String.IsNullOrWhiteSpace(newTitle)
                )
            {
                myNewTitle = newTitle;
            }
            else
            {
                myNewTitle = FanPlotModelText.STR_TITLE_WORKLOAD;
            }

            pLinearAxis.Title = myNewTitle;
        }

        /// <summary>
        /// DependencyProperty MinimumProperty 屬性'變更' 的事件實作
        /// </summary>
        /// <param name="obj">
        ///     <see cref="DependencyObject"/> 的實體，
        ///     該實體為目前控制項
        /// </param>
        /// <param name="args">繫結在注入屬性的事件引數</param>
        private static void OnMinimumChanged(DependencyObject obj,
                                             DependencyPropertyChangedEventArgs args
                                             )
        {
            // One static callback serves every instance; the sender is cast back to the control,
            // and any other object is ignored.
            FanConstantSpeedPlotModel myControl = obj as FanConstantSpeedPlotModel;
            if (myControl == null)
            {
                return;
            }

            // Exceptions from the handler are caught and discarded. The property keeps its new
            // value whatever the plot update did.
            try
            {
                double newValue = 0.0;
                // NewValue arrives boxed as a double, because the property is registered with that
                // type.
                newValue = (double)args.NewValue;
                myControl.HandleOnMinimumChanged(newValue);
            }
            catch
            {
            }
        }
        /// <summary>
        /// DependencyProperty MaximumProperty 屬性'變更' 的事件實作
        /// </summary>
        /// <param name="obj">
        ///     <see cref="DependencyObject"/> 的實體，
        ///     該實體為目前控制項
        /// </param>
        /// <param name="args">繫結在注入屬性的事件引數</param>
        private static void OnMaximumChanged(DependencyObject obj,
                                             DependencyPropertyChangedEventArgs args
                                             )
        {
            FanConstantSpeedPlotModel myControl = obj as FanConstantSpeedPlotModel;
            if (myControl == null)
            {
                return;
            }

            try
            {
                double newValue = 0.0;
                newValue = (double)args.NewValue;
                myControl.HandleOnMaximumChanged(newValue);
            }
            catch
            {
            }
        }
        /// <summary>
        /// DependencyProperty ValueProperty 屬性'變更' 的事件實作
        /// </summary>
        /// <param name="obj">
        ///     <see cref="DependencyObject"/> 的實體，
        ///     該實體為目前控制項
        /// </param>
        /// <param name="args">繫結在注入屬性的事件引數</param>
        private static void OnValueChanged(DependencyObject obj, 
                                           DependencyPropertyChangedEventArgs args
                                           )
        {
            FanConstantSpeedPlotModel myControl = obj as FanConstantSpeedPlotModel;
            if (myControl == null)
            {
                return;
            }

            // A Value change redraws nothing here; it only raises Changed through OnChanged. That
            // happens inside a catch-all, so an exception from a Changed subscriber is lost.
            try
            {
                double newValue = 0;
                newValue = (double)args.NewValue;
                myControl.OnChanged();
            }
            catch
            {
            }
        }
        /// <summary>
        /// DependencyProperty TemperatureUnitProperty 屬性'變更' 的事件實作
        /// </summary>
        /// <param name="obj">
        ///     <see cref="DependencyObject"/> 的實體，
        ///     該實體為目前控制項
        /// </param>
        /// <param name="args">繫結在注入屬性的事件引數</param>
        private static void OnTemperatureUnitChanged(DependencyObject obj,
                                                     DependencyPropertyChangedEventArgs args
                                                     )
        {
            FanConstantSpeedPlotModel myControl = null;
            TemperatureUnits newValue = TemperatureUnits.UNKNOWN;

            myControl = obj as FanConstantSpeedPlotModel;
            if (myControl == null)
            {
                return;
            }

            try
            {
                // Runs the axis, point and band updates in order; an exception partway through is
                // discarded, leaving the steps before it applied.
                newValue = (TemperatureUnits)args.NewValue;
                myControl.HandleOnTemperatureUnitChanged(newValue);
            }
            catch
            {
            }
        }
        /// <summary>
        /// DependencyProperty RectangleAnnotationTitleProperty 屬性'變更' 的事件實作
        /// </summary>
        /// <param name="obj">
        ///     <see cref="DependencyObject"/> 的實體，
        ///     該實體為目前控制項
        /// </param>
        /// <param name="args">繫結在注入屬性的事件引數</param>
        private static void OnRectangleAnnotationTitleChanged(DependencyObject obj,
                                                              DependencyPropertyChangedEventArgs args
                                                              )
        {
            FanConstantSpeedPlotModel myControl = null;
            string newValue = String.Empty;

            myControl = obj as FanConstantSpeedPlotModel;
            if (myControl == null)
            {
                return;
            }

            try
            {
                // A null title casts to string without throwing and is passed on as null.
                newValue = (string)args.NewValue;
                myControl.HandleOnRectangleAnnotationTitleChanged(newValue);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// DependencyProperty RectangleAnnotationTitleFontSizeProperty 屬性'變更' 的事件實作
        /// </summary>
        /// <param name="obj">
        ///     <see cref="DependencyObject"/> 的實體，
        ///     該實體為目前控制項
        /// </param>
        /// <param name="args">繫結在注入屬性的事件引數</param>
        private static void OnRectangleAnnotationTitleFontSizeChanged(DependencyObject obj,
                                                                      DependencyPropertyChangedEventArgs args
                                                                      )
        {
            FanConstantSpeedPlotModel myControl = null;
            double newValue = 0.0;

            myControl = obj as FanConstantSpeedPlotModel;
            if (myControl == null)
            {
                return;
            }

            try
            {
                newValue = (double)args.NewValue;
                myControl.HandleOnRectangleAnnotationTitleFontSizeChanged(newValue);
            }
            catch (Exception)
            {
            }
        }
        private static void OnRectangleAnnotationColorChanged(DependencyObject obj,
                                                              DependencyPropertyChangedEventArgs args
                                                              )
        {
            // Unlike the other callbacks, this one has no try/catch; it checks for a built model
            // and an annotation itself.
            FanConstantSpeedPlotModel myControl = obj as FanConstantSpeedPlotModel;
            if (myControl == null ||
                myControl.PlotModel == null ||
                myControl.PlotModel.Annotations.Count == 0)
            {
                return;
            }

            RectangleAnnotation pRectangleAnnotation = myControl.PlotModel.Annotations[0] as RectangleAnnotation;
            if (pRectangleAnnotation == null)
            {
                return;
            }

            // All four channels, alpha included, are copied into the fill, so a fully transparent
            // colour makes the band invisible.
            Color newColor = (Color)args.NewValue;
            pRectangleAnnotation.Fill = OxyColor.FromArgb(newColor.A, newColor.R, newColor.G, newColor.B);
            myControl.PlotModel.InvalidatePlot(true);
        }
    }
}
