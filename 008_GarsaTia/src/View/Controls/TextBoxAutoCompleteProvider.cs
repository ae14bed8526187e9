using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace GarsaTia.View.Controls
{
    /// <summary>
    /// Wraps the TextBox it holds as content with a suggestion list: each change of the text asks
    /// SearchMethod for suggestions and shows them in a popup below the box. Up / Down move the
    /// selection, Enter or a click chooses the selected suggestion (ItemChoosen), Escape closes
    /// the list.
    /// </summary>
    class TextBoxAutoCompleteProvider : ContentControl
    {
        private readonly Popup popup = new Popup();
        private readonly ListBox list = new ListBox();
        private TextBox textBox;
        /// <summary>Set while ItemChoosen runs, so the chosen text written back asks for nothing.</summary>
        private bool choosing;

        public event AutoCompleteEventHandler SearchMethod;
        public event RoutedEventHandler ItemChoosen;

        public TextBoxAutoCompleteProvider()
        {
            MaxResults = 20;
            list.DisplayMemberPath = "Description";
            list.MouseUp += new MouseButtonEventHandler(list_MouseUp);
            popup.Child = list;
            popup.Placement = PlacementMode.Bottom;
            popup.StaysOpen = false;
        }

        /// <summary>The most suggestions asked for (0: no limit).</summary>
        public int MaxResults { get; set; }

        public object SelectedItem
        {
            get { return list.SelectedItem; }
        }

        public int SelectedIndex
        {
            get { return list.SelectedIndex; }
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            if (textBox != null)
            {
                textBox.TextChanged -= new TextChangedEventHandler(textBox_TextChanged);
                textBox.PreviewKeyDown -= new KeyEventHandler(textBox_PreviewKeyDown);
            }
            textBox = newContent as TextBox;
            if (textBox != null)
            {
                textBox.TextChanged += new TextChangedEventHandler(textBox_TextChanged);
                textBox.PreviewKeyDown += new KeyEventHandler(textBox_PreviewKeyDown);
                popup.PlacementTarget = textBox;
            }
        }

        private void textBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (choosing)
            {
                return;
            }
            IEnumerable suggestions = null;
            if (SearchMethod != null && textBox.Text.Trim() != "")
            {
                suggestions = SearchMethod(textBox.Text, MaxResults);
            }
            list.ItemsSource = suggestions;
            list.SelectedIndex = -1;
            popup.Width = textBox.ActualWidth;
            popup.IsOpen = list.Items.Count > 0;
        }

        private void textBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!popup.IsOpen)
            {
                return;
            }
            switch (e.Key)
            {
                case Key.Down:
                    if (list.SelectedIndex < list.Items.Count - 1)
                    {
                        list.SelectedIndex++;
                        list.ScrollIntoView(list.SelectedItem);
                    }
                    e.Handled = true;
                    break;
                case Key.Up:
                    if (list.SelectedIndex > -1)
                    {
                        list.SelectedIndex--;
                    }
                    e.Handled = true;
                    break;
                case Key.Escape:
                    list.SelectedIndex = -1;
                    popup.IsOpen = false;
                    e.Handled = true;
                    break;
                case Key.Enter:
                    if (list.SelectedIndex != -1)
                    {
                        Choose();
                    }
                    break;
            }
        }

        private void list_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (list.SelectedIndex != -1)
            {
                Choose();
            }
        }

        private void Choose()
        {
            popup.IsOpen = false;
            choosing = true;
            try
            {
                if (ItemChoosen != null)
                {
                    ItemChoosen(this, new RoutedEventArgs());
                }
            }
            finally
            {
                choosing = false;
            }
            textBox.CaretIndex = textBox.Text.Length;
        }
    }
}
