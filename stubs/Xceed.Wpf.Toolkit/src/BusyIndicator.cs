// Stand-in for the Xceed WPF toolkit (not served by the registries here): BusyIndicator, a content
// control that, while IsBusy, lays its BusyContent over the content and disables the content.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]
[assembly: XmlnsPrefix("http://schemas.xceed.com/wpf/xaml/toolkit", "xctk")]

namespace Xceed.Wpf.Toolkit
{
    public class BusyIndicator : ContentControl
    {
        public static readonly DependencyProperty IsBusyProperty = DependencyProperty.Register(
            "IsBusy", typeof(bool), typeof(BusyIndicator), new PropertyMetadata(false));

        public static readonly DependencyProperty BusyContentProperty = DependencyProperty.Register(
            "BusyContent", typeof(object), typeof(BusyIndicator), new PropertyMetadata("Please wait..."));

        public BusyIndicator()
        {
            Template = CreateTemplate();
        }

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        public object BusyContent
        {
            get { return GetValue(BusyContentProperty); }
            set { SetValue(BusyContentProperty, value); }
        }

        private static ControlTemplate CreateTemplate()
        {
            FrameworkElementFactory content = new FrameworkElementFactory(typeof(ContentPresenter));
            content.SetBinding(UIElement.IsEnabledProperty, new System.Windows.Data.Binding("IsBusy")
            {
                RelativeSource = System.Windows.Data.RelativeSource.TemplatedParent,
                Converter = new InverseBooleanConverter(),
            });

            FrameworkElementFactory busyText = new FrameworkElementFactory(typeof(ContentPresenter));
            busyText.SetValue(ContentPresenter.ContentProperty, new TemplateBindingExtension(BusyContentProperty));
            busyText.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            busyText.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);

            FrameworkElementFactory overlay = new FrameworkElementFactory(typeof(Border));
            overlay.SetValue(Border.BackgroundProperty, new SolidColorBrush(Color.FromArgb(0x80, 0xFF, 0xFF, 0xFF)));
            overlay.SetBinding(UIElement.VisibilityProperty, new System.Windows.Data.Binding("IsBusy")
            {
                RelativeSource = System.Windows.Data.RelativeSource.TemplatedParent,
                Converter = new BooleanToVisibilityConverter(),
            });
            overlay.AppendChild(busyText);

            FrameworkElementFactory root = new FrameworkElementFactory(typeof(Grid));
            root.AppendChild(content);
            root.AppendChild(overlay);

            return new ControlTemplate(typeof(BusyIndicator)) { VisualTree = root };
        }

        private sealed class InverseBooleanConverter : System.Windows.Data.IValueConverter
        {
            public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                return !(value is bool && (bool)value);
            }

            public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                return !(value is bool && (bool)value);
            }
        }
    }
}
