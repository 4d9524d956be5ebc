using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ApCent.myUserCtrl
{
    /// <summary>
    /// One group of the LiveUpdate list (apps, drivers, third-party programs or BIOS): a header
    /// with a "select all" box, a title and an expand arrow, and one check box line per update.
    /// GetSeletcedItem is what marks the chosen updates for the update thread: for each checked
    /// line it sets bUpdate and WAIT_TO_UPDATE on the entry in App.lstNeedUpd, adds the entry's
    /// index to App.lstUpdIdx, counts it in App.NumOfUpd and sets the group's bit in the flag
    /// (update tab: 1 apps, 2 third-party, 4 drivers; not-installed tab: 8, 16, 32; BIOS 64).
    /// </summary>
    public class ucExpander : UserControl
    {
        private sealed class Line
        {
            public int NeedIdx;
            public UpdInfo Info;
            public CheckBox Check;
            public TextBlock Title;
            public TextBlock Detail;
        }

        private readonly CheckBox chkAll = new CheckBox { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(4) };
        private readonly TextBlock title = new TextBlock { VerticalAlignment = VerticalAlignment.Center, FontWeight = FontWeights.Bold };
        private readonly Button arrow = new Button { Width = 22, Height = 22, Content = "\u25BC", Background = Brushes.Transparent, BorderThickness = new Thickness(0) };
        private readonly StackPanel body = new StackPanel { Margin = new Thickness(24, 0, 0, 4) };
        private readonly List<Line> lines = new List<Line>();

        public event EventHandler NotifySelectAllEvent;
        public event EventHandler NotifyChildSelectedEvent;

        public ucExpander()
        {
            DockPanel header = new DockPanel();
            DockPanel.SetDock(chkAll, Dock.Left);
            DockPanel.SetDock(arrow, Dock.Right);
            header.Children.Add(chkAll);
            header.Children.Add(arrow);
            header.Children.Add(title);
            StackPanel root = new StackPanel();
            root.Children.Add(header);
            root.Children.Add(body);
            Content = root;

            chkAll.Click += (s, e) => Raise(NotifySelectAllEvent);
            arrow.Click += (s, e) => Expand(body.Visibility != Visibility.Visible);
        }

        public string ExpanderTitle
        {
            get { return title.Text; }
            set { title.Text = value; }
        }

        public void AddItem(int idx, UpdInfo ui)
        {
            Line line = new Line
            {
                NeedIdx = FindNeedIndex(ui),
                Info = ui,
                Check = new CheckBox { IsChecked = ui.iInstall != 0, VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(0, 2, 6, 0) },
                Title = new TextBlock { FontWeight = FontWeights.SemiBold, TextWrapping = TextWrapping.Wrap },
                Detail = new TextBlock { TextWrapping = TextWrapping.Wrap, Foreground = Brushes.DimGray }
            };
            line.Check.Click += (s, e) =>
            {
                SyncHeader();
                if (line.Check.IsChecked == true)
                {
                    Raise(NotifyChildSelectedEvent);
                }
            };
            StackPanel text = new StackPanel();
            text.Children.Add(line.Title);
            text.Children.Add(line.Detail);
            DockPanel row = new DockPanel { Margin = new Thickness(0, 2, 0, 2) };
            DockPanel.SetDock(line.Check, Dock.Left);
            row.Children.Add(line.Check);
            row.Children.Add(text);

            if (idx >= 0 && idx <= lines.Count)
            {
                lines.Insert(idx, line);
                body.Children.Insert(idx, row);
            }
            else
            {
                lines.Add(line);
                body.Children.Add(row);
            }
            Describe(line);
            SyncHeader();
        }

        public void Show()
        {
            Visibility = Visibility.Visible;
        }

        public void Hide()
        {
            Visibility = Visibility.Collapsed;
        }

        public void Expand(bool bExpand)
        {
            body.Visibility = bExpand ? Visibility.Visible : Visibility.Collapsed;
            arrow.Content = bExpand ? "\u25B2" : "\u25BC";
        }

        public void Clear()
        {
            lines.Clear();
            body.Children.Clear();
            chkAll.IsChecked = false;
        }

        public void CheckedAllItem(bool bChecked)
        {
            foreach (Line line in lines)
            {
                line.Check.IsChecked = bChecked;
            }
            chkAll.IsChecked = bChecked;
        }

        /// <summary>Gives every line the state of the "select all" box.</summary>
        public void SelectAllItem()
        {
            CheckedAllItem(chkAll.IsChecked == true);
        }

        public void ChangChildLanguage()
        {
            foreach (Line line in lines)
            {
                Describe(line);
            }
        }

        public void GetSeletcedItem(ref int flag)
        {
            foreach (Line line in lines)
            {
                if (line.NeedIdx < 0 || line.NeedIdx >= App.lstNeedUpd.Count)
                {
                    continue;
                }
                UpdInfo ui = App.lstNeedUpd[line.NeedIdx];
                if (line.Check.IsChecked == true)
                {
                    ui.bUpdate = true;
                    ui.UpdState = UPD_STATE.WAIT_TO_UPDATE;
                    if (!App.lstUpdIdx.Contains(line.NeedIdx))
                    {
                        App.lstUpdIdx.Add(line.NeedIdx);
                    }
                    App.NumOfUpd++;
                    flag |= GroupBit(ui);
                }
                else
                {
                    ui.bUpdate = false;
                    App.lstUpdIdx.Remove(line.NeedIdx);
                }
                App.lstNeedUpd[line.NeedIdx] = ui;
            }
        }

        /// <summary>The BIOS group: as GetSeletcedItem, and the chosen BIOS becomes App.biosIdx.</summary>
        public void GetSeletcedItem2(ref int flag)
        {
            GetSeletcedItem(ref flag);
            foreach (Line line in lines)
            {
                if (line.Check.IsChecked == true && line.NeedIdx >= 0 && line.NeedIdx < App.lstNeedUpd.Count
                    && App.lstNeedUpd[line.NeedIdx].UpdType == UPDTYPE.BIOS)
                {
                    App.biosIdx = line.NeedIdx;
                    break;
                }
            }
        }

        private static int GroupBit(UpdInfo ui)
        {
            switch (ui.UpdType)
            {
                case UPDTYPE.AP: return ui.bNotInst ? 8 : 1;
                case UPDTYPE.THIRD_PARTY: return ui.bNotInst ? 16 : 2;
                case UPDTYPE.DRIVER: return ui.bNotInst ? 32 : 4;
                case UPDTYPE.BIOS: return 64;
                default: return 0;
            }
        }

        /// <summary>The entry of App.lstNeedUpd this line stands for (the first one no other line holds).</summary>
        private int FindNeedIndex(UpdInfo ui)
        {
            for (int i = 0; i < App.lstNeedUpd.Count; i++)
            {
                UpdInfo x = App.lstNeedUpd[i];
                if (x.UpdType == ui.UpdType && x.ApNum == ui.ApNum && x.name == ui.name
                    && x.bNotInst == ui.bNotInst && x.new_ver == ui.new_ver
                    && !lines.Exists(l => l.NeedIdx == i))
                {
                    return i;
                }
            }
            return -1;
        }

        private void Describe(Line line)
        {
            UpdInfo ui = line.Info;
            line.Title.Text = ui.name;
            line.Detail.Text = string.Format("{0}: {1}   {2}: {3}   {4}: {5}",
                App.strInfo81, ui.cur_ver, App.strInfo75, ui.new_ver, App.strInfo79, ui.readable_size);
            line.Check.ToolTip = ui.getDesc();
            line.Title.ToolTip = line.Check.ToolTip;
        }

        private void SyncHeader()
        {
            bool all = lines.Count > 0;
            foreach (Line line in lines)
            {
                if (line.Check.IsChecked != true)
                {
                    all = false;
                    break;
                }
            }
            chkAll.IsChecked = all;
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
