using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Norrano.UserControls.FileListView
{
    /// <summary>
    /// The file dialogs' folder listing: the sub folders of CurrentFolder (with ".." above them)
    /// and its files that match the pattern part of Filter chosen by FilterIndex, plus the file
    /// name box. Filter is a '|'-separated list of description and pattern pairs, e.g.
    /// "Text|*.txt|All|*.*", or a pattern alone; FilterIndex counts every part, descriptions too,
    /// as FilterExtractor.GetIndex gives it, and a description's index selects its own pattern.
    /// A pattern part may hold several patterns separated by ';'.
    /// </summary>
    public class FolderView : UserControl
    {
        private const string STR_PARENT_FOLDER = "..";

        private readonly TextBlock m_txtFolder = new TextBlock();
        private readonly ListBox m_lstEntries = new ListBox();
        private readonly TextBlock m_txtFileNameTitle = new TextBlock();
        private readonly TextBox m_txtFileName = new TextBox();

        private string m_currentFolder;
        private string m_filter = "*.*";
        private int m_filterIndex;

        public FolderView()
        {
            Grid grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            Grid.SetColumnSpan(m_txtFolder, 2);
            Grid.SetRow(m_lstEntries, 1);
            Grid.SetColumnSpan(m_lstEntries, 2);
            m_lstEntries.MinHeight = 240;
            m_lstEntries.MinWidth = 400;
            Grid.SetRow(m_txtFileNameTitle, 2);
            Grid.SetRow(m_txtFileName, 2);
            Grid.SetColumn(m_txtFileName, 1);
            m_txtFileNameTitle.Margin = new Thickness(0, 4, 8, 4);
            m_txtFileName.Margin = new Thickness(0, 4, 0, 4);

            grid.Children.Add(m_txtFolder);
            grid.Children.Add(m_lstEntries);
            grid.Children.Add(m_txtFileNameTitle);
            grid.Children.Add(m_txtFileName);
            this.Content = grid;

            m_lstEntries.SelectionChanged += OnEntrySelectionChanged;
            m_lstEntries.MouseDoubleClick += OnEntryDoubleClick;

            CurrentFolder = Directory.GetCurrentDirectory();
        }

        public string CurrentFolder
        {
            get { return m_currentFolder; }
            set
            {
                m_currentFolder = value;
                m_txtFolder.Text = value;
                RefreshEntries();
            }
        }

        public string CurrentFileName
        {
            get { return m_txtFileName.Text; }
            set { m_txtFileName.Text = value ?? string.Empty; }
        }

        public string Filter
        {
            get { return m_filter; }
            set
            {
                m_filter = value ?? string.Empty;
                RefreshEntries();
            }
        }

        public int FilterIndex
        {
            get { return m_filterIndex; }
            set
            {
                m_filterIndex = value;
                RefreshEntries();
            }
        }

        public string FileNameTitle
        {
            get { return m_txtFileNameTitle.Text; }
            set { m_txtFileNameTitle.Text = value; }
        }

        private void RefreshEntries()
        {
            m_lstEntries.Items.Clear();

            if (string.IsNullOrEmpty(m_currentFolder) || !Directory.Exists(m_currentFolder))
            {
                return;
            }

            if (Directory.GetParent(m_currentFolder) != null)
            {
                m_lstEntries.Items.Add(new ListBoxItem { Content = STR_PARENT_FOLDER, Tag = Directory.GetParent(m_currentFolder).FullName });
            }

            foreach (string folder in Directory.GetDirectories(m_currentFolder).OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
            {
                m_lstEntries.Items.Add(new ListBoxItem { Content = "[" + Path.GetFileName(folder) + "]", Tag = folder });
            }

            SortedSet<string> files = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (string pattern in RetrievePatterns())
            {
                files.UnionWith(Directory.GetFiles(m_currentFolder, pattern).Select(f => Path.GetFileName(f)));
            }

            foreach (string file in files)
            {
                m_lstEntries.Items.Add(new ListBoxItem { Content = file });
            }
        }

        private List<string> RetrievePatterns()
        {
            FilterExtractor filterExtractor = new FilterExtractor();
            List<string> filterParts = new List<string>();
            List<string> patterns = new List<string>();

            filterExtractor.GetFilterList(m_filter, ref filterParts);
            if (filterParts.Count == 0)
            {
                filterParts.Add("*.*");
            }

            string patternPart = filterParts[0];
            if (filterParts.Count > 1)
            {
                int patternIndex = (Math.Max(m_filterIndex, 0) / 2) * 2 + 1;
                patternPart = filterParts[Math.Min(patternIndex, filterParts.Count - 1)];
            }

            filterExtractor.GetFilterDetailList(patternPart, ref patterns);
            return patterns.Select(p => p.Trim()).Where(p => p.Length > 0).ToList();
        }

        private void OnEntrySelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBoxItem item = m_lstEntries.SelectedItem as ListBoxItem;
            if (item != null && item.Tag == null)
            {
                CurrentFileName = (string)item.Content;
            }
        }

        private void OnEntryDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ListBoxItem item = m_lstEntries.SelectedItem as ListBoxItem;
            if (item != null && item.Tag is string)
            {
                CurrentFolder = (string)item.Tag;
            }
        }
    }
}
