// Stand-in for OxyPlot.Wpf's PlotView (not served by the registries here): a WPF control that
// shows a PlotModel of the real OxyPlot.Core. It attaches the model, lays the model out on each
// InvalidatePlot (so the axes transform screen points and series hit tests work) and hands the
// mouse to OxyPlot's controller, so that series and annotation mouse events reach the code that
// uses them. It draws nothing: drawing is the renderer's part, which this stand-in leaves out.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace OxyPlot.Wpf
{
    public class PlotView : Control, IPlotView
    {
        public static readonly DependencyProperty ModelProperty = DependencyProperty.Register(
            "Model", typeof(PlotModel), typeof(PlotView), new PropertyMetadata(null, OnModelChanged));

        private readonly PlotController defaultController = new PlotController();
        private PlotModel currentModel;

        public PlotView()
        {
            this.Focusable = true;
            this.SizeChanged += (s, e) => this.InvalidatePlot(false);
        }

        public PlotModel Model
        {
            get { return (PlotModel)this.GetValue(ModelProperty); }
            set { this.SetValue(ModelProperty, value); }
        }

        public IPlotController Controller { get; set; }

        public PlotModel ActualModel
        {
            get { return this.currentModel; }
        }

        Model IView.ActualModel
        {
            get { return this.currentModel; }
        }

        public IController ActualController
        {
            get { return this.Controller ?? this.defaultController; }
        }

        public OxyRect ClientArea
        {
            get { return new OxyRect(0, 0, this.ActualWidth, this.ActualHeight); }
        }

        public void InvalidatePlot(bool updateData = true)
        {
            IPlotModel model = this.currentModel;
            if (model == null)
            {
                return;
            }

            lock (this.currentModel.SyncRoot)
            {
                model.Update(updateData);
                if (this.ActualWidth > 0 && this.ActualHeight > 0)
                {
                    // Lays out the axes and series for the current size; nothing is drawn.
                    model.Render(new LayoutRenderContext(), new OxyRect(0, 0, this.ActualWidth, this.ActualHeight));
                }
            }
        }

        public void HideTracker()
        {
        }

        public void ShowTracker(TrackerHitResult trackerHitResult)
        {
        }

        public void HideZoomRectangle()
        {
        }

        public void ShowZoomRectangle(OxyRect rectangle)
        {
        }

        public void SetCursorType(CursorType cursorType)
        {
            switch (cursorType)
            {
                case CursorType.Pan:
                    this.Cursor = Cursors.Hand;
                    break;
                case CursorType.ZoomRectangle:
                case CursorType.ZoomHorizontal:
                case CursorType.ZoomVertical:
                    this.Cursor = Cursors.SizeAll;
                    break;
                default:
                    this.Cursor = Cursors.Arrow;
                    break;
            }
        }

        public void SetClipboardText(string text)
        {
            Clipboard.SetText(text);
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Handled)
            {
                return;
            }

            this.Focus();
            this.CaptureMouse();
            var args = new OxyMouseDownEventArgs
            {
                ChangedButton = ToOxyMouseButton(e.ChangedButton),
                ClickCount = e.ClickCount,
                Position = this.ToScreenPoint(e),
                ModifierKeys = ToModifierKeys(),
            };
            e.Handled = this.ActualController.HandleMouseDown(this, args);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Handled)
            {
                return;
            }

            var args = new OxyMouseEventArgs { Position = this.ToScreenPoint(e), ModifierKeys = ToModifierKeys() };
            e.Handled = this.ActualController.HandleMouseMove(this, args);
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Handled)
            {
                return;
            }

            this.ReleaseMouseCapture();
            var args = new OxyMouseEventArgs { Position = this.ToScreenPoint(e), ModifierKeys = ToModifierKeys() };
            e.Handled = this.ActualController.HandleMouseUp(this, args);
        }

        private static void OnModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((PlotView)d).OnModelChanged();
        }

        private void OnModelChanged()
        {
            if (this.currentModel != null)
            {
                ((IPlotModel)this.currentModel).AttachPlotView(null);
                this.currentModel = null;
            }

            if (this.Model != null)
            {
                // A model shows in one view at a time; OxyPlot throws if it is already attached.
                ((IPlotModel)this.Model).AttachPlotView(this);
                this.currentModel = this.Model;
            }

            this.InvalidatePlot(true);
        }

        private ScreenPoint ToScreenPoint(MouseEventArgs e)
        {
            Point point = e.GetPosition(this);
            return new ScreenPoint(point.X, point.Y);
        }

        private static OxyMouseButton ToOxyMouseButton(MouseButton button)
        {
            switch (button)
            {
                case MouseButton.Left:
                    return OxyMouseButton.Left;
                case MouseButton.Middle:
                    return OxyMouseButton.Middle;
                case MouseButton.Right:
                    return OxyMouseButton.Right;
                case MouseButton.XButton1:
                    return OxyMouseButton.XButton1;
                case MouseButton.XButton2:
                    return OxyMouseButton.XButton2;
            }

            return OxyMouseButton.None;
        }

        private static OxyModifierKeys ToModifierKeys()
        {
            var modifiers = OxyModifierKeys.None;
            if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0)
            {
                modifiers |= OxyModifierKeys.Shift;
            }

            if ((Keyboard.Modifiers & ModifierKeys.Control) != 0)
            {
                modifiers |= OxyModifierKeys.Control;
            }

            if ((Keyboard.Modifiers & ModifierKeys.Alt) != 0)
            {
                modifiers |= OxyModifierKeys.Alt;
            }

            return modifiers;
        }

        /// <summary>
        /// Measures text roughly (no fonts are drawn) so that OxyPlot can lay out its margins.
        /// </summary>
        private sealed class LayoutRenderContext : RenderContextBase
        {
            private int clipCount;

            public override int ClipCount
            {
                get { return this.clipCount; }
            }

            public override void PushClip(OxyRect clippingRectangle)
            {
                this.clipCount++;
            }

            public override void PopClip()
            {
                this.clipCount--;
            }

            public override void DrawLine(System.Collections.Generic.IList<ScreenPoint> points, OxyColor stroke, double thickness, EdgeRenderingMode edgeRenderingMode, double[] dashArray, LineJoin lineJoin)
            {
            }

            public override void DrawPolygon(System.Collections.Generic.IList<ScreenPoint> points, OxyColor fill, OxyColor stroke, double thickness, EdgeRenderingMode edgeRenderingMode, double[] dashArray, LineJoin lineJoin)
            {
            }

            public override void DrawText(ScreenPoint p, string text, OxyColor fill, string fontFamily, double fontSize, double fontWeight, double rotation, HorizontalAlignment halign, VerticalAlignment valign, OxySize? maxSize)
            {
            }

            public override OxySize MeasureText(string text, string fontFamily, double fontSize, double fontWeight)
            {
                if (string.IsNullOrEmpty(text))
                {
                    return OxySize.Empty;
                }

                string[] lines = text.Split('\n');
                int longest = 0;
                foreach (string line in lines)
                {
                    longest = Math.Max(longest, line.Length);
                }

                return new OxySize(longest * fontSize * 0.6, lines.Length * fontSize * 1.2);
            }
        }
    }
}
