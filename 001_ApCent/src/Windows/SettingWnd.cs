using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using dmLib;

namespace ApCent
{
    /// <summary>
    /// Preferences: language, skin colour, update schedule, start with Windows, time correction
    /// and BIOS language. OK stores the new values in App and marks each changed one in
    /// App.setting (SettingBit) for MainWindow.ApplySetting; the result is then true.
    /// </summary>
    public class SettingWnd : Window
    {
        private static readonly string[] Schedules = { "At start-up", "Daily", "Weekly", "Monthly", "Quarterly", "Never" };

        private readonly ComboBox cbLang = new ComboBox();
        private readonly ComboBox cbSkin = new ComboBox();
        private readonly ComboBox cbSchedule = new ComboBox();
        private readonly CheckBox chkAutorun = new CheckBox();
        private readonly CheckBox chkTime = new CheckBox();
        private readonly CheckBox chkBiosLang = new CheckBox();

        public SettingWnd()
        {
            Title = App.strInfo1;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;

            string langDir = Path.Combine(GVar.CurrentPath, "Lang");
            if (Directory.Exists(langDir))
            {
                foreach (string dir in Directory.GetDirectories(langDir))
                {
                    if (File.Exists(Path.Combine(dir, "data.xml")))
                    {
                        cbLang.Items.Add(Path.GetFileName(dir));
                    }
                }
            }
            if (!cbLang.Items.Contains(App.CurLangId))
            {
                cbLang.Items.Add(App.CurLangId);
            }
            cbLang.SelectedItem = App.CurLangId;

            for (int i = 0; i < App.iColor.Length; i++)
            {
                uint c = App.iColor[i];
                cbSkin.Items.Add(new Border
                {
                    Width = 60, Height = 14,
                    Background = new SolidColorBrush(Color.FromArgb((byte)(c >> 24), (byte)(c >> 16), (byte)(c >> 8), (byte)c))
                });
            }
            cbSkin.SelectedIndex = Math.Max(0, Math.Min(App.skin_color, App.iColor.Length - 1));

            foreach (string s in Schedules)
            {
                cbSchedule.Items.Add(s);
            }
            cbSchedule.SelectedIndex = Math.Max(0, Math.Min(App.UpdSchedule, Schedules.Length - 1));

            chkAutorun.Content = "Start with Windows";
            chkAutorun.IsChecked = App.bAutoRun;
            chkTime.Content = "Correct the time automatically";
            chkTime.IsChecked = App.AutTimeSync != 0;
            chkBiosLang.Content = "Set the BIOS language";
            chkBiosLang.IsChecked = App.AutBLang != 0;

            Grid grid = new Grid { Margin = new Thickness(16) };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(180) });
            AddRow(grid, "Language", cbLang);
            AddRow(grid, "Skin", cbSkin);
            AddRow(grid, "Check for updates", cbSchedule);
            AddRow(grid, null, chkAutorun);
            AddRow(grid, null, chkTime);
            AddRow(grid, null, chkBiosLang);

            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 12, 0, 0) };
            Button ok = new Button { Content = App.strInfo5, MinWidth = 80, IsDefault = true, Margin = new Thickness(0, 0, 8, 0) };
            Button cancel = new Button { Content = App.strInfo61, MinWidth = 80, IsCancel = true };
            ok.Click += Ok_Click;
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            AddRow(grid, null, buttons);
            Content = grid;
        }

        private static void AddRow(Grid grid, string label, UIElement control)
        {
            int row = grid.RowDefinitions.Count;
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            if (label != null)
            {
                TextBlock tb = new TextBlock { Text = label, Margin = new Thickness(0, 4, 12, 4), VerticalAlignment = VerticalAlignment.Center };
                Grid.SetRow(tb, row);
                grid.Children.Add(tb);
            }
            FrameworkElement fe = (FrameworkElement)control;
            fe.Margin = new Thickness(0, 4, 0, 4);
            Grid.SetRow(fe, row);
            Grid.SetColumn(fe, 1);
            grid.Children.Add(fe);
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            string lang = cbLang.SelectedItem as string;
            if (lang != null && lang != App.CurLangId)
            {
                App.CurLangId = lang;
                App.setting |= (uint)SettingBit.Language;
            }
            if (cbSkin.SelectedIndex >= 0 && cbSkin.SelectedIndex != App.skin_color)
            {
                App.skin_color = cbSkin.SelectedIndex;
                App.setting |= (uint)SettingBit.Skin;
            }
            if (cbSchedule.SelectedIndex >= 0 && cbSchedule.SelectedIndex != App.UpdSchedule)
            {
                App.UpdSchedule = cbSchedule.SelectedIndex;
                App.setting |= (uint)SettingBit.UpdSche;
            }
            if ((chkAutorun.IsChecked == true) != App.bAutoRun)
            {
                App.bAutoRun = chkAutorun.IsChecked == true;
                App.setting |= (uint)SettingBit.Autorun;
            }
            int time = chkTime.IsChecked == true ? 1 : 0;
            if (time != App.AutTimeSync)
            {
                App.AutTimeSync = time;
                App.setting |= (uint)SettingBit.Time;
            }
            int biosLang = chkBiosLang.IsChecked == true ? 1 : 0;
            if (biosLang != App.AutBLang)
            {
                App.AutBLang = biosLang;
                App.setting |= (uint)SettingBit.BiosLang;
            }
            DialogResult = true;
        }
    }
}
