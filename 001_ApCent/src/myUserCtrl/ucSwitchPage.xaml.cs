/*
 * Provides a two-arrow pager control. It tracks CurPage against PageCount and raises
 * SwitchPageNotify with iPage -1 or +1 each time a step actually happens. The owner sets PageCount
 * and CurPage, and arrow visibility is updated only inside the click handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;


namespace ApCent.myUserCtrl
{
    /// <summary>
    /// iPage holds the step direction: -1 for back, 1 for forward.
    /// </summary>
    public class SwitchPageNotifydEventArgs:EventArgs
    {
       public int iPage
        {
            get;
            set;
        }
       public SwitchPageNotifydEventArgs()
       {
       }
    }

    /// <summary>
    /// UserControl.xaml 的互動邏輯
    /// </summary>
    public partial class ucSwitchPage : UserControl
    {
        public event EventHandler<SwitchPageNotifydEventArgs> SwitchPageNotify;
        #region property
        /// <summary>
        /// 頁面總數
        /// </summary>
        public int PageCount{get;set;}
        /// <summary>
        /// 目前第幾頁
        /// </summary>
        public int CurPage{get;set;}
        #endregion

        public ucSwitchPage()
        {
            this.InitializeComponent();
            // The back arrow starts hidden, which assumes the control opens on page 0.
            this.btnLeft.Visibility = System.Windows.Visibility.Hidden;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        #region 觸發事件
        protected virtual void OnPageSwitchNotify(SwitchPageNotifydEventArgs e)
        {
            EventHandler<SwitchPageNotifydEventArgs> handler = this.SwitchPageNotify;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        #endregion

        #region before first page;after last page 點下左右箭頭按鈕事件處理
        private void btn_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn == null) return;
            SwitchPageNotifydEventArgs ary1 = new SwitchPageNotifydEventArgs();
            if (btn.Name == "btnLeft")
            {
                // A step happens only while CurPage is above 0. Either way, the check below hides
                // the back arrow when the first page is reached.
                if (this.CurPage - 1 >= 0)
                {
                    this.CurPage--;
                    this.btnRight.Visibility = System.Windows.Visibility.Visible;
                    ary1.iPage = -1;//向前翻一頁
                    this.OnPageSwitchNotify(ary1);
                }

                if (this.CurPage == 0 && this.btnLeft.Visibility == System.Windows.Visibility.Visible)
                {
                    this.btnLeft.Visibility = System.Windows.Visibility.Hidden;
                    if (this.btnRight.Visibility == System.Windows.Visibility.Hidden)
                    {
                        this.btnRight.Visibility = System.Windows.Visibility.Visible;
                    }
                }
            }
            else
            {
                // A step happens only while CurPage + 1 < PageCount. With PageCount 3 and CurPage
                // 1, a forward click moves to page 2, raises +1, and then the check below hides
                // the forward arrow.
                if (this.CurPage + 1 < this.PageCount)
                {
                    this.CurPage++;
                    this.btnLeft.Visibility = System.Windows.Visibility.Visible;
                    ary1.iPage = 1;//向後翻一頁
                    this.OnPageSwitchNotify(ary1);
                }

                // Moving back from the last page shows the forward arrow again.
                if (this.CurPage == this.PageCount - 1 && this.btnRight.Visibility == System.Windows.Visibility.Visible)
                {

                    // With PageCount 1, a forward click raises no event but still hides this arrow
                    // and shows the back arrow.
                    this.btnRight.Visibility = System.Windows.Visibility.Hidden;

                    if (this.btnLeft.Visibility == System.Windows.Visibility.Hidden)
                    {
                        this.btnLeft.Visibility = System.Windows.Visibility.Visible;
                    }

                }

            }
        }
        #endregion

    }
}
