/*
 * Builds or resets WPF Grid row and column layouts and creates split-line images for them. Each
 * Define method takes the grid by ref, creates a new Grid when it is null, clears the existing
 * definitions on its axis and then appends new ones. When split lines are on, a 2-pixel definition
 * goes before every entry after the first, so n entries yield 2n-1 definitions and content sits at
 * the even indices 0, 2, 4. Callers must use those indices for Grid.Row and Grid.Column.
 * CreateSplitline loads a bitmap from this assembly's resources for use as a divider.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Controls;

namespace Norrano.UserControls
{
    namespace ControlHelper
    {
        public static class GridAreaFunctions
        {
            /// <summary>
            /// Every content column gets an equal 1-star share. Example: columnCount 3 with
            /// bSplitLine true gives star, 2px, star, 2px, star, which is five columns. A negative
            /// count passes the zero check, so the grid is still created and cleared but ends with
            /// no columns.
            /// </summary>
            public static void DefineColumns(int columnCount, bool bSplitLine, ref Grid pNewGrid)
            {
                // Returning here comes before the null check, so a null grid stays null and the
                // old columns are kept.
                if (columnCount == 0) return;
                if (null == pNewGrid) pNewGrid = new Grid();
                if (pNewGrid.ColumnDefinitions.Count > 0) pNewGrid.ColumnDefinitions.Clear();

                int columns = columnCount;
                for (int k = 0; k < columns; k++)
                {
                    // The k != 0 test puts the spacer between columns only, never before the first
                    // one or after the last.
                    if (bSplitLine == true && k != 0)
                    {
                        ColumnDefinition colSp = new ColumnDefinition();
                        colSp.Width = new GridLength(2, GridUnitType.Pixel);
                        pNewGrid.ColumnDefinitions.Add(colSp);
                    }

                    ColumnDefinition col = new ColumnDefinition();
                    col.Width = new GridLength(1, GridUnitType.Star);
                    pNewGrid.ColumnDefinitions.Add(col);
                }
            }

            /// <summary>
            /// Each list value becomes a star weight. For example, {1, 2} gives the first column
            /// one third and the second two thirds of the width left after any 2-pixel spacers. A
            /// null list throws on Count.
            /// </summary>
            public static void DefineColumns(List<double> columnWidthDefinitions, bool bSplitLine, ref Grid pNewGrid)
            {
                if (columnWidthDefinitions.Count == 0) return;
                if (null == pNewGrid) pNewGrid = new Grid();
                if (pNewGrid.ColumnDefinitions.Count > 0) pNewGrid.ColumnDefinitions.Clear();

                int columns = columnWidthDefinitions.Count;
                for (int k = 0; k < columns; k++)
                {
                    if (bSplitLine == true && k != 0)
                    {
                        ColumnDefinition colSp = new ColumnDefinition();
                        colSp.Width = new GridLength(2, GridUnitType.Pixel);
                        pNewGrid.ColumnDefinitions.Add(colSp);
                    }

                    ColumnDefinition col = new ColumnDefinition();
                    // Indexing uses k from the list, not the definition count, so spacer insertion
                    // does not shift which weight a column gets.
                    double width = columnWidthDefinitions[k];
                    col.Width = new GridLength(width, GridUnitType.Star);
                    pNewGrid.ColumnDefinitions.Add(col);
                }
            }

            /// <summary>
            /// This is the row counterpart of the count-based column method, with equal 1-star
            /// heights. A zero count leaves the grid untouched.
            /// </summary>
            public static void DefineRows(int rowCount, bool bSplitLine, ref Grid pNewGrid)
            {
                if (rowCount == 0) return;
                if (null == pNewGrid) pNewGrid = new Grid();
                if (pNewGrid.RowDefinitions.Count > 0) pNewGrid.RowDefinitions.Clear();

                int rows = rowCount;
                for (int i = 0; i < rows; i++)
                {
                    if (bSplitLine == true && i != 0)
                    {
                        RowDefinition rowSp = new RowDefinition();
                        rowSp.Height = new GridLength(2, GridUnitType.Pixel);
                        pNewGrid.RowDefinitions.Add(rowSp);
                    }

                    RowDefinition row = new RowDefinition();
                    row.Height = new GridLength(1, GridUnitType.Star);
                    pNewGrid.RowDefinitions.Add(row);
                }
            }

            /// <summary>
            /// Each value is a star weight for one content row. The same spacer layout applies, so
            /// three values with split lines make five rows.
            /// </summary>
            public static void DefineRows(List<double> rowHightDefinitions, bool bSplitLine, ref Grid pNewGrid)
            {
                if (rowHightDefinitions.Count == 0) return;
                if (null == pNewGrid) pNewGrid = new Grid();
                if (pNewGrid.RowDefinitions.Count > 0) pNewGrid.RowDefinitions.Clear();

                int rows = rowHightDefinitions.Count;
                for (int i = 0; i < rows; i++)
                {
                    if (bSplitLine == true && i != 0)
                    {
                        RowDefinition rowSp = new RowDefinition();
                        rowSp.Height = new GridLength(2, GridUnitType.Pixel);
                        pNewGrid.RowDefinitions.Add(rowSp);
                    }

                    RowDefinition row = new RowDefinition();
                    double height = rowHightDefinitions[i];
                    row.Height = new GridLength(height, GridUnitType.Star);
                    pNewGrid.RowDefinitions.Add(row);
                }
            }

            /// <summary>
            /// bGridUnitTypePixel switches every content row to a fixed pixel height instead of a
            /// star weight. For example, {30, 40} gives rows of 30 and 40 pixels. Spacer rows stay
            /// 2 pixels either way.
            /// </summary>
            public static void DefineRows(List<double> rowHightDefinitions, bool bGridUnitTypePixel, bool bSplitLine, ref Grid pNewGrid)
            {
                if (rowHightDefinitions.Count == 0) return;
                if (null == pNewGrid) pNewGrid = new Grid();
                if (pNewGrid.RowDefinitions.Count > 0) pNewGrid.RowDefinitions.Clear();

                int rows = rowHightDefinitions.Count;
                for (int i = 0; i < rows; i++)
                {
                    if (bSplitLine == true && i != 0)
                    {
                        RowDefinition rowSp = new RowDefinition();
                        rowSp.Height = new GridLength(2, GridUnitType.Pixel);
                        pNewGrid.RowDefinitions.Add(rowSp);
                    }

                    RowDefinition row = new RowDefinition();
                    double height = rowHightDefinitions[i];
                    if (bGridUnitTypePixel == true)
                        row.Height = new GridLength(height, GridUnitType.Pixel);
                    else
                        row.Height = new GridLength(height, GridUnitType.Star);
                    pNewGrid.RowDefinitions.Add(row);
                }
            }

            /// <summary>
            /// This method has no early return. It clears both axes and adds no columns, so the
            /// grid acts as one column with two rows.
            /// </summary>
            public static void DefineCellGrid(ref Grid pNewGrid)
            {
                if (null == pNewGrid) pNewGrid = new Grid();
                if (pNewGrid.ColumnDefinitions.Count > 0) pNewGrid.ColumnDefinitions.Clear();
                if (pNewGrid.RowDefinitions.Count > 0) pNewGrid.RowDefinitions.Clear();

                // A transparent brush, unlike a null background, lets the empty area of the grid
                // receive mouse input.
                pNewGrid.Background = new SolidColorBrush(System.Windows.Media.Colors.Transparent);

                RowDefinition row1 = new RowDefinition();
                RowDefinition row2 = new RowDefinition();
                // With Auto, the first row sizes to its content and the 1 is ignored. The star row
                // below takes all the remaining height.
                row1.Height = new GridLength(1, GridUnitType.Auto);
                row2.Height = new GridLength(1, GridUnitType.Star);

                pNewGrid.RowDefinitions.Add(row1);
                pNewGrid.RowDefinitions.Add(row2);
            }

            /// <summary>
            /// pNewImage is nulled first, and any exception during loading is caught without
            /// rethrowing. Callers get null on failure and must check for it.
            /// </summary>
            public static void CreateSplitline(bool bVerticalLine, out Image pNewImage)
            {
                pNewImage = null;
                try
                {
                    BitmapImage imgSource = new BitmapImage();
                    // Properties set between BeginInit and EndInit are applied together, so
                    // UriSource has to be assigned inside this pair.
                    imgSource.BeginInit();
                    if (true == bVerticalLine)
                        imgSource.UriSource = new Uri("pack://application:,,,/Norrano.UserControls;component/WindowDecoration/splitline_vertical.jpg", UriKind.RelativeOrAbsolute);
                    else
                        imgSource.UriSource = new Uri("pack://application:,,,/Norrano.UserControls;component/WindowDecoration/splitline_horizontal.jpg", UriKind.RelativeOrAbsolute);

                    imgSource.EndInit();
                    pNewImage = new Image();
                    // Fill stretches the bitmap to whatever size the layout gives it and ignores
                    // its aspect ratio.
                    pNewImage.Stretch = Stretch.Fill;
                    pNewImage.Source = imgSource;
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
