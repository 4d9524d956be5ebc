/*
 * Provides an attached Text property for a RichTextBox that displays the string as one paragraph,
 * with segments wrapped in '#' marks shown as bold red and all other text as grey. Setting the
 * property calls OnTextChanged, which clears the document and rebuilds it from the regex matches.
 * Between and around the matches it adds grey runs, and for each match it adds a bold red run.
 * GetText(FlowDocument) reads the plain text back out of a document.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Norrano.MetroControls.Utilities
{
    /// <summary>
    /// when Richtextbox Text property set the # word Color to red
    /// https://stackoverflow.com/questions/2901427/highlight-text-in-a-wpf-richtextbox-control
    /// </summary>
    public class RichTextBoxHelper
    {


        public static readonly DependencyProperty TextProperty =
            DependencyProperty.RegisterAttached("Text", typeof(string), typeof
    (RichTextBoxHelper),
            new FrameworkPropertyMetadata(null, OnTextChanged));

        public static string GetText(DependencyObject d)
        {
            return (string)d.GetValue(TextProperty);
        }

        public static void SetText(DependencyObject d, string value)
        {
            d.SetValue(TextProperty, value);
        }

        private static void OnTextChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            // The direct cast throws InvalidCastException if the property is attached to anything
            // other than a RichTextBox.
            var richTextBox = (RichTextBox)d;
            // Returning before Clear means that setting null leaves the current content shown.
            if (e.NewValue == null) return;
            richTextBox.Document.Blocks.Clear();

            var input = e.NewValue.ToString();

            // The character class excludes '#', so each match ends at the next '#'. For example,
            // "a #b c# d" gives grey "a ", bold red "b c" and grey " d".
            var regex = new Regex("#[\\w ]*#");
            var matches = regex.Matches(input);
            // With no marked words, the whole input is shown as plain grey text.
            if (matches.Count == 0)
            {
                richTextBox.Document.Blocks.Add(new Paragraph(new Run(input)
                {
                    Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125))
                }));
                return;
            }


            var para = new Paragraph();

            var startPos = 0;
            foreach (Match m in matches)
            {
                // This is the text between the previous match's end and this match. Adjacent
                // matches give an empty grey run here.
                var normalText = input.Substring(startPos, m.Index - startPos);
                para.Inlines.Add(new Run
                {
                    Text = normalText,
                    Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125))
                });

                var highlightedText = new Bold();
                var str = input.Substring(m.Index, m.Length);
                // Trimming removes only the delimiting '#' marks at the ends. "##" becomes an
                // empty bold run.
                str = str.Trim(new char[] { '#' });
                highlightedText.Inlines.Add(new Run
                {
                    Text = str,
                    Foreground = Brushes.Red
                });
                para.Inlines.Add(highlightedText);
                startPos = m.Index + m.Length;
            }

            // Add remaining text after last highlight.
            if (startPos < input.Length)
            {
                para.Inlines.Add(new Run
                {
                    Text = input.Substring(startPos),
                    Foreground = new SolidColorBrush(Color.FromArgb(255, 125, 125, 125))
                });
            }

            richTextBox.Document.Blocks.Add(para);
        }

        public static string GetText(FlowDocument document)
        {
            // The result covers the whole document as plain text, without the bold or colour
            // formatting.
            return new TextRange(document.ContentStart, document.ContentEnd).Text;
        }
    }
}
