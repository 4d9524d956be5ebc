using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace ApCent.PageTransitions
{
    public enum PageTransitionType
    {
        LeftSlide,
        RightSlide
    }

    /// <summary>
    /// Shows one page at a time; a new page slides in from the right (LeftSlide) or from the left
    /// (RightSlide). The first page shows without animation.
    /// </summary>
    public class PageTransition : UserControl
    {
        private readonly Grid host = new Grid();

        public PageTransition()
        {
            ClipToBounds = true;
            Content = host;
        }

        public PageTransitionType TransitionType { get; set; }

        public void ShowPage(UIElement newPage)
        {
            bool animate = host.Children.Count > 0;
            host.Children.Clear();

            // A page can have one parent only: take it from where it was shown before.
            Panel oldPanel = VisualTreeHelper.GetParent(newPage) as Panel;
            if (oldPanel != null)
            {
                oldPanel.Children.Remove(newPage);
            }
            ContentControl oldOwner = LogicalTreeHelper.GetParent(newPage) as ContentControl;
            if (oldOwner != null && oldOwner.Content == newPage)
            {
                oldOwner.Content = null;
            }
            host.Children.Add(newPage);

            if (!animate)
            {
                return;
            }
            double width = ActualWidth > 0 ? ActualWidth : 800;
            TranslateTransform slide = new TranslateTransform();
            newPage.RenderTransform = slide;
            DoubleAnimation move = new DoubleAnimation
            {
                From = TransitionType == PageTransitionType.LeftSlide ? width : -width,
                To = 0,
                Duration = new Duration(TimeSpan.FromMilliseconds(300)),
                DecelerationRatio = 0.6
            };
            slide.BeginAnimation(TranslateTransform.XProperty, move);
        }
    }
}
