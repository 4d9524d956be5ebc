using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ApCent.myUserCtrl
{
    /// <summary>
    /// Busy ring / progress ring: it spins until Progress is set, then shows the percentage.
    /// </summary>
    public class SprocketControl : UserControl
    {
        private readonly ProgressBar bar = new ProgressBar { Minimum = 0, Maximum = 100, IsIndeterminate = true, Width = 32, Height = 8 };
        private int progress;

        public SprocketControl()
        {
            Content = bar;
        }

        public int Progress
        {
            get { return progress; }
            set
            {
                progress = Math.Max(0, Math.Min(100, value));
                bar.IsIndeterminate = false;
                bar.Value = progress;
            }
        }
    }

    /// <summary>A one-line status banner.</summary>
    public class InfoBox1 : UserControl
    {
        private readonly TextBlock text = new TextBlock { Margin = new Thickness(8, 4, 8, 4), TextWrapping = TextWrapping.Wrap, FontWeight = FontWeights.Bold };

        public InfoBox1()
        {
            Content = text;
        }

        public void SetText(string msg)
        {
            text.Text = msg;
        }
    }

    /// <summary>
    /// The "Windows Update" line of the LiveUpdate list: a check box and a title. A click by the
    /// user raises NotifySelectEvent; setting IsSelected from code raises nothing.
    /// </summary>
    public class WinUpdItem : UserControl
    {
        private readonly CheckBox check = new CheckBox { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(4) };
        private readonly TextBlock title = new TextBlock { VerticalAlignment = VerticalAlignment.Center, TextWrapping = TextWrapping.Wrap };

        public event EventHandler NotifySelectEvent;

        public WinUpdItem()
        {
            DockPanel dock = new DockPanel();
            DockPanel.SetDock(check, Dock.Left);
            dock.Children.Add(check);
            dock.Children.Add(title);
            Content = dock;
            check.Click += (s, e) =>
            {
                EventHandler handler = NotifySelectEvent;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            };
        }

        public bool IsSelected
        {
            get { return check.IsChecked == true; }
            set { check.IsChecked = value; }
        }

        public string WUItemTitle
        {
            get { return title.Text; }
            set { title.Text = value; }
        }
    }

    /// <summary>
    /// A tab of the APP and LiveUpdate pages: its caption is the App tooltip of the same tab
    /// (GApp_Tab -> Tip_TabGApp, ...), it can be selected, hovered or disabled, and it can show a
    /// count in a circle.
    /// </summary>
    public class ucTabBtn : UserControl
    {
        private readonly Border face = new Border { CornerRadius = new CornerRadius(3, 3, 0, 0), Padding = new Thickness(6, 2, 6, 2) };
        private readonly TextBlock caption = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
        private readonly Grid numCircle = new Grid { Width = 17, Height = 17, Margin = new Thickness(6, 0, 0, 0), Visibility = Visibility.Collapsed };
        private readonly TextBlock numText = new TextBlock { FontSize = 10, Foreground = Brushes.White, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
        private bool selected, disabled, hover;

        public ucTabBtn()
        {
            numCircle.Children.Add(new Ellipse { Fill = Brushes.Red });
            numCircle.Children.Add(numText);
            StackPanel row = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center };
            row.Children.Add(caption);
            row.Children.Add(numCircle);
            face.Child = row;
            Content = face;
            Loaded += (s, e) => BindCaption();
            Paint();
        }

        private void BindCaption()
        {
            string prop = null;
            switch (Name)
            {
                case "GApp_Tab": prop = "Tip_TabGApp"; break;
                case "WSet_Tab": prop = "Tip_TabWSet"; break;
                case "Third_Tab": prop = "Tip_TabThird"; break;
                case "update_Tab": prop = "Tip_TabUpdate"; break;
                case "notInst_Tab": prop = "Tip_TabNotInst"; break;
            }
            if (prop != null && Application.Current != null)
            {
                caption.SetBinding(TextBlock.TextProperty, new Binding(prop) { Source = Application.Current });
            }
        }

        public bool bIsSelected
        {
            get { return selected; }
            set { selected = value; hover = false; Paint(); }
        }

        public bool bDisable
        {
            get { return disabled; }
            set { disabled = value; Paint(); }
        }

        public bool bShowNumCircle
        {
            get { return numCircle.Visibility == Visibility.Visible; }
            set { numCircle.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public void SetNumText(string num)
        {
            numText.Text = num;
        }

        public void SetHoverState(bool bHover)
        {
            hover = bHover;
            Paint();
        }

        private void Paint()
        {
            Opacity = disabled ? 0.4 : 1.0;
            face.Background = selected ? Brushes.SteelBlue : (hover ? Brushes.LightSteelBlue : Brushes.Transparent);
            caption.Foreground = selected ? Brushes.White : Brushes.Black;
        }
    }
}
