/*
 * Implements one row of an update list: a WPF user control that shows an item's icon, name,
 * download progress and status text, and lets the user cancel or restart that item's update. The
 * UpdInfo constructor fills in the name, list index and icon. The owner then drives the row by
 * assigning Form3State, which runs SetFormState to toggle the waiting indicator, progress bar,
 * cancel border and update button, and by calling SetProgress while data arrives. User input flows
 * the other way: releasing the mouse on the cancel border, or clicking a button, raises
 * NotifyActionEvent with the item name, ufIdx, NdIdx and a bCancel flag, and the row swaps its
 * cancel and update controls itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Effects;
using System.Windows.Threading;

using ApCent.HelperClass;

namespace ApCent.myUserCtrl
{
    /// <summary>
    /// Payload of NotifyActionEvent. The two indices are fixed at construction, while szItem and
    /// bCancel stay writable so the raiser can set the action after building the object.
    /// </summary>
    public class ucForm3NotifydEventArgs : EventArgs
    {
        public int uFIdx
        {
            get;
            private set;
        }
        public int iNdIdx
        {
            get;
            private set;
        }

        public string szItem
        {
            get;
            set;
        }
        public bool bCancel
        {
            get;
            set;
        }

        /// <summary>
        /// Argument order is name, then the value for uFIdx, then the value for iNdIdx. bCancel
        /// starts false, so callers that request a cancel must set it afterwards.
        /// </summary>
        public ucForm3NotifydEventArgs(string itName, int idx, int idx2)
        {
            uFIdx = idx;
            iNdIdx = idx2;
            szItem = itName;
            bCancel = false;
        }
    }

    /// <summary>
    /// UserControl.xaml 的互動邏輯
    /// </summary>
    public partial class ucForm3 : UserControl
    {
        private string m_itemName = "";
        public string ItemName
        {
            get { return m_itemName; }
            set { m_itemName = value; }
        }
        /// <summary>
        /// Left at the enum's default until first assigned. Because the constructors never call
        /// SetFormState, assigning that default value is a no-op and leaves the layout exactly as
        /// the XAML defines it.
        /// </summary>
        private UpdateState m_form3state;
        public UpdateState Form3State
        {
            get { return m_form3state; }
            set
            {
                // Only a real change repaints. Assigning Downloading twice in a row therefore does
                // not reset the progress bar to 0 the second time.
                if (value != this.m_form3state)
                {
                    this.m_form3state = value;
                    this.SetFormState();
                }
            }
        }


        public int ufIdx { get; private set; }
        public int NdIdx { get; set; }

        /// <summary>
        /// Set on a left press over the cancel border and cleared when the cancel is raised on
        /// release.
        /// </summary>
        bool bCancelDLBtnDown;

        public event EventHandler<ucForm3NotifydEventArgs> NotifyActionEvent;

        #region 建構式

        public ucForm3()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Takes the display name, the list index (ufIdx) and the icon from the UpdInfo. NdIdx is
        /// not set here, so the owner must assign it before any notification is raised, or it stays
        /// 0.
        /// </summary>
        public ucForm3(UpdInfo ui)
        {
            this.InitializeComponent();
            //
            this.txb_DisplayName.Text = this.m_itemName = ui.name;

            //fill in download state text
            this.txb_DL_state.Text = App.strInfo153;

            this.ufIdx = ui.ListIdx;

            // The icon source depends on the update type. AP uses the three-step lookup in
            // SetIcon2. DRIVER builds a resource path from ApNum, so ApNum 5 gives
            // ".../drv_icon/dt5.png". BIOS and unknown types keep the XAML default image.
            switch (ui.UpdType)
            {
                default:
                    break;
                case UPDTYPE.AP:
                    this.SetIcon2(ui);
                    break;
                case UPDTYPE.DRIVER:
                    this.SetIcon(new Uri(string.Format(
                        "pack://application:,,,/resc;component/Images/drv_icon/dt{0}.png",
                        ui.ApNum)
                        )
                        );
                    break;
                case UPDTYPE.THIRD_PARTY:
                    // The name is lower-cased and compared with a fixed list of exact strings. Any
                    // other third-party name leaves the icon unchanged.
                    switch (ui.name.ToLower())
                    {
                        case "google chrome (r) a faster way to browse the web":
                            this.SetIcon(new Uri("pack://application:,,,/Images/third_party/gchrome.png"));
                            break;
                        case "google drive":
                            this.SetIcon(new Uri("pack://application:,,,/Images/third_party/gdrive.png"));
                            break;
                        case "norton internet security (nis)":
                            this.SetIcon(new Uri("pack://application:,,,/Images/third_party/nis.png"));
                            break;
                        case "intel(r) extreme tuning utility":
                            this.SetIcon(new Uri("pack://application:,,,/Images/third_party/xtu.png"));
                            break;
                        default:
                            break;
                    }
                    break;
                case UPDTYPE.BIOS:
                    break;


            }
        }
        #endregion

        #region 圖片路徑
        /// <summary>
        /// If building the bitmap from the given URI throws, for example because the pack resource
        /// is missing, the row shows the shared default image instead.
        /// </summary>
        public void SetIcon(Uri uri)
        {
            try
            {
                this.Img_app_ico.Source = new System.Windows.Media.Imaging.BitmapImage(uri);
            }
            catch (Exception)
            {
                //使用預設圖片Uri
                this.Img_app_ico.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Images/dt12.png"));
            }
        }

        /// <summary>
        /// Tries three sources in turn: the bundled image numbered by ApNum, then the UpdInfo's
        /// _icon string, then the shared default image. Each later step runs only if the one before
        /// it threw.
        /// </summary>
        public void SetIcon2(UpdInfo ui)
        {
            bool bres = true;
            BitmapImage bi = new BitmapImage();
            try
            {
                // BitmapImage.UriSource must be in a BeginInit/EndInit block.
                bi.BeginInit();
                // OnLoad makes the image decode during EndInit, so a missing resource throws
                // inside this try block rather than later when the image is drawn.
                bi.CacheOption = BitmapCacheOption.OnLoad;
                bi.UriSource = new Uri(
                    string.Format(
                    "pack://application:,,,/resc;component/Images/apico/apico{0}.png", ui.ApNum
                    ));
                bi.EndInit();

                this.Img_app_ico.Source = bi;
            }
            catch (Exception exp)
            {
                bres = false;
            }
            if (!bres)
            {
                try
                {
                    // new Uri throws for a null or relative string, which also sends control to
                    // the default image below.
                    this.Img_app_ico.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(ui._icon));
                }
                catch (Exception)
                {
                    //使用預設圖片Uri
                    this.Img_app_ico.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Images/dt12.png"));
                }
            }
        }
        #endregion

        #region 進度數值
        /// <summary>
        /// Shows the progress bar if it is hidden, then writes "received/total percent%". Both
        /// sizes are formatted by GetSizeReadable, so a call with iPercentage 40 ends the text with
        /// " 40%".
        /// </summary>
        public void SetProgress(int iPercentage, Int64 lReceiveBytes, Int64 lTotalSize)
        {
            if (this.spkProgressbar.Visibility != System.Windows.Visibility.Visible)
            {
                this.spkProgressbar.Visibility = System.Windows.Visibility.Visible;
            }
            this.spkProgressbar.Progress = iPercentage;

            //顯示其實ＭＢ數值
            this.txb_DL_state.Text = string.Format(
                "{0}/{1} {2}%",
                App.expFunc.GetSizeReadable(lReceiveBytes),
                App.expFunc.GetSizeReadable(lTotalSize),
                iPercentage
                );
        }
        #endregion

        #region 一般操作方法【函式】.................................................

        /// <summary>
        /// Each state sets only the controls listed under it; everything else keeps its earlier
        /// visibility. DownloadFail and UpdateDone therefore change just the text.
        /// </summary>
        private void SetFormState()
        {
            switch (this.m_form3state)
            {
                default:
                    break;
                // The reset state for a queued item: cancel shown, update hidden, waiting
                // indicator shown, bar hidden. It is the only state that makes the status text
                // visible again after UserSuspend hid it.
                case UpdateState.WaitForDownload:
                    this.CancelDLBtnBorder.Visibility = System.Windows.Visibility.Visible;
                    this.btn_Update.Visibility = System.Windows.Visibility.Hidden;

                    if (this.spkWaiting.Visibility == System.Windows.Visibility.Hidden)
                    {
                        this.spkWaiting.Visibility = Visibility.Visible;
                    }

                    if (this.spkProgressbar.Visibility == System.Windows.Visibility.Visible)
                    {
                        this.spkProgressbar.Visibility = System.Windows.Visibility.Hidden;
                    }
                    //fill in download state text
                    this.txb_DL_state.Visibility = System.Windows.Visibility.Visible;
                    this.txb_DL_state.Text = App.strInfo153;
                    break;
                case UpdateState.DownloadStart:
                    this.txb_DL_state.Text = App.strInfo151;
                    break;
                // Starts the bar from 0 and replaces the waiting indicator with it. SetProgress
                // then supplies the values.
                case UpdateState.Downloading:
                    this.spkProgressbar.Progress = 0;
                    this.spkWaiting.Visibility = Visibility.Hidden;
                    this.spkProgressbar.Visibility = Visibility.Visible;
                    break;
                // Cancel is hidden here, so the user cannot cancel an install once it has begun.
                case UpdateState.Installing:
                    this.CancelDLBtnBorder.Visibility = Visibility.Hidden;
                    this.spkProgressbar.Visibility = System.Windows.Visibility.Hidden;
                    this.spkWaiting.Visibility = System.Windows.Visibility.Visible;
                    this.txb_DL_state.Text = App.strInfo152;
                    break;
                case UpdateState.UpdateDone:
                    this.txb_DL_state.Text = App.strInfo65;
                    break;
                case UpdateState.UpdateFail:
                    this.CancelDLBtnBorder.Visibility = Visibility.Hidden;
                    this.spkProgressbar.Visibility = System.Windows.Visibility.Hidden;
                    this.spkWaiting.Visibility = System.Windows.Visibility.Hidden;
                    this.txb_DL_state.Text = App.strInfo155;
                    break;
                case UpdateState.DownloadFail:
                    this.txb_DL_state.Text = App.strInfo154;
                    break;
                // Collapsed removes the row from layout, so neighbouring rows close up the gap.
                case UpdateState.FormCollapse:
                    this.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                // Returns the row to its idle look, in which only the update button remains for
                // the user to restart.
                case UpdateState.UserSuspend:
                    this.txb_DL_state.Visibility = System.Windows.Visibility.Hidden;
                    this.CancelDLBtnBorder.Visibility = System.Windows.Visibility.Hidden;
                    this.btn_Update.Visibility = System.Windows.Visibility.Visible;
                    this.spkWaiting.Visibility = System.Windows.Visibility.Hidden;
                    this.spkProgressbar.Visibility = System.Windows.Visibility.Hidden;
                    break;
            }
        }

        #endregion

        #region For Templates
        //取得向量資源
        private Canvas GetVectCanvas2(string xkeyName)
        {
            // TryFindResource searches the application resources and returns null when the key is
            // not found. A resource that exists but is not a Canvas makes the cast throw.
            return ((Canvas)Application.Current.TryFindResource(xkeyName)); ;
        }
        #endregion

        #region 滑鼠事件
        /// <summary>
        /// Hover swaps the cancel border's background to the hover vector drawing, painted through
        /// a VisualBrush. If the resource is missing, the background is left as it was.
        /// </summary>
        private void border_MouseEnter(object sender, MouseEventArgs e)
        {
            Border b = sender as Border;
            if (b == null) return;

            Canvas cav;
            VisualBrush vb = new VisualBrush();
            switch (b.Name)
            {
                case "CancelDLBtnBorder":
                    cav = this.GetVectCanvas2("CloseHoverBtn");
                    if (cav == null) break;

                    vb.Visual = cav;
                    this.CancelDLBtnBorder.Background = vb;
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Restores the normal vector drawing when the pointer leaves the border.
        /// </summary>
        private void border_MouseLeave(object sender, MouseEventArgs e)
        {
            Border b = sender as Border;
            if (b == null) return;

            Canvas cav;
            VisualBrush vb = new VisualBrush();
            switch (b.Name)
            {
                case "CancelDLBtnBorder":
                    cav = this.GetVectCanvas2("CloseNorBtn");
                    if (cav == null) break;

                    vb.Visual = cav;
                    this.CancelDLBtnBorder.Background = vb;
                    break;
                default:
                    break;
            }
        }

        private void border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Border b = sender as Border;
            if (b == null) return;

            switch (b.Name)
            {
                case "CancelDLBtnBorder":
                    this.bCancelDLBtnDown = true;
                    break;
                default:
                    break;
            }
            //禁止傳遞事件
            e.Handled = true;
        }

        /// <summary>
        /// The cancel request is raised on button release. After the event, the row hides cancel
        /// and shows update at once, without waiting for Form3State to change.
        /// </summary>
        private void border_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Border b = sender as Border;
            if (b == null) return;

            Canvas cav;
            VisualBrush vb = new VisualBrush();
            ucForm3NotifydEventArgs argex;

            switch (b.Name)
            {
                case "CancelDLBtnBorder":
                    argex = new ucForm3NotifydEventArgs(this.m_itemName, this.ufIdx, this.NdIdx);
                    argex.bCancel = true; //取消下載與安裝
                    this.OnUcForm3Notify(argex);

                    this.bCancelDLBtnDown = false;
                    this.CancelDLBtnBorder.Visibility = System.Windows.Visibility.Hidden;
                    this.btn_Update.Visibility = System.Windows.Visibility.Visible;
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Copying the delegate to a local first means an unsubscribe between the null check and
        /// the call cannot make the call hit null.
        /// </summary>
        protected virtual void OnUcForm3Notify(ucForm3NotifydEventArgs e)
        {
            EventHandler<ucForm3NotifydEventArgs> handler = NotifyActionEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        #endregion

        #region 按下按鈕事件處理
        /// <summary>
        /// Any Button wired to this handler asks to continue the update (bCancel false) and then
        /// shows cancel in place of the update button, which mirrors the cancel path.
        /// </summary>
        private void btn_Click_Handler(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn == null) return;

            ucForm3NotifydEventArgs argex = new ucForm3NotifydEventArgs(this.m_itemName, this.ufIdx, this.NdIdx);
            argex.bCancel = false; //繼續下載與安裝
            this.OnUcForm3Notify(argex);
            this.CancelDLBtnBorder.Visibility = System.Windows.Visibility.Visible;
            this.btn_Update.Visibility = System.Windows.Visibility.Hidden;
        }
        #endregion

    }
}
