/*
 * A WPF user control shows a string property as plain text: each change to Html_Txt runs a static
 * callback that finds the element named Html_Text and copies the new value into its Text.
 */
using System.Windows;
using System.Windows.Controls;

namespace Driver_Lib
{
    public partial class Html_View : UserControl
    {

        /// <summary>
        /// Registered with no default value, so the property starts as null and the callback runs
        /// only on later changes.
        /// </summary>
        public static readonly DependencyProperty Html_TxtProperty =
            DependencyProperty.Register("Html_Txt", typeof(string),
                typeof(Html_View), new PropertyMetadata(OnCountChanged));


        public string Html_Txt
        {
            get
            {
                return (string)GetValue(Html_TxtProperty);
            }
            set { SetValue(Html_TxtProperty, value);
            }
        }

        private static void OnCountChanged(DependencyObject o,
            DependencyPropertyChangedEventArgs e)
        {
            string val = (string)e.NewValue;
            Html_View ucntrl = o as Html_View;
                // FindName searches the names declared in this control's markup, which
                // InitializeComponent loads.
                TextBlock tbHtm_Text = ucntrl.FindName("Html_Text") as TextBlock;
                tbHtm_Text.Text = val;
        }
        
        public Html_View()
        {
            InitializeComponent();
            
        }

    }
}
