// Stand-in for Telerik UI for WPF, written for this project: RadAutoSuggestBox, a text box that
// lists suggestions (its ItemsSource) under it, and RadWatermarkTextBox.

using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Telerik.Windows.Controls.AutoSuggestBox;

namespace Telerik.Windows.Controls
{
    /// <summary>
    /// A text box (template part PART_TextBox) with a list of suggestions under it while it has
    /// the focus and ItemsSource holds any. Choosing a suggestion makes it the text.
    /// </summary>
    [TemplatePart(Name = "PART_TextBox", Type = typeof(RadWatermarkTextBox))]
    [TemplatePart(Name = "PART_Popup", Type = typeof(Popup))]
    [TemplatePart(Name = "PART_ListBox", Type = typeof(ListBox))]
    public class RadAutoSuggestBox : Control
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            nameof(Text), typeof(string), typeof(RadAutoSuggestBox),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnTextChanged));

        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            nameof(ItemsSource), typeof(IEnumerable), typeof(RadAutoSuggestBox),
            new PropertyMetadata(null, (d, e) => ((RadAutoSuggestBox)d).UpdateSuggestions()));

        private TextBox? textBox;
        private Popup? popup;
        private ListBox? listBox;
        private TextChangeReason? changeReason;
        private bool updatingTextBox;

        static RadAutoSuggestBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RadAutoSuggestBox), new FrameworkPropertyMetadata(typeof(RadAutoSuggestBox)));
            FocusableProperty.OverrideMetadata(typeof(RadAutoSuggestBox), new FrameworkPropertyMetadata(false));
        }

        /// <summary>
        /// Raised whenever Text changes; Reason tells whether the user typed it, chose a
        /// suggestion or the code set it.
        /// </summary>
        public event EventHandler<AutoSuggestBox.TextChangedEventArgs>? TextChanged;

        public string Text
        {
            get { return (string)this.GetValue(TextProperty); }
            set { this.SetValue(TextProperty, value); }
        }

        public IEnumerable? ItemsSource
        {
            get { return (IEnumerable?)this.GetValue(ItemsSourceProperty); }
            set { this.SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// True while the keyboard focus is in the text box.
        /// </summary>
        public new bool IsFocused
        {
            get { return this.IsKeyboardFocusWithin; }
        }

        public override void OnApplyTemplate()
        {
            if (this.textBox != null)
            {
                this.textBox.TextChanged -= this.TextBox_TextChanged;
                this.textBox.PreviewKeyDown -= this.TextBox_PreviewKeyDown;
                this.textBox.GotKeyboardFocus -= this.TextBox_GotKeyboardFocus;
                this.textBox.LostKeyboardFocus -= this.TextBox_LostKeyboardFocus;
            }

            if (this.listBox != null)
            {
                this.listBox.PreviewMouseLeftButtonUp -= this.ListBox_PreviewMouseLeftButtonUp;
            }

            base.OnApplyTemplate();

            this.textBox = this.GetTemplateChild("PART_TextBox") as TextBox;
            this.popup = this.GetTemplateChild("PART_Popup") as Popup;
            this.listBox = this.GetTemplateChild("PART_ListBox") as ListBox;

            if (this.textBox != null)
            {
                this.updatingTextBox = true;
                this.textBox.Text = this.Text;
                this.updatingTextBox = false;
                this.textBox.TextChanged += this.TextBox_TextChanged;
                this.textBox.PreviewKeyDown += this.TextBox_PreviewKeyDown;
                this.textBox.GotKeyboardFocus += this.TextBox_GotKeyboardFocus;
                this.textBox.LostKeyboardFocus += this.TextBox_LostKeyboardFocus;
            }

            if (this.listBox != null)
            {
                this.listBox.PreviewMouseLeftButtonUp += this.ListBox_PreviewMouseLeftButtonUp;
            }
        }

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (RadAutoSuggestBox)d;
            string text = (string?)e.NewValue ?? string.Empty;
            if (box.textBox != null && box.textBox.Text != text)
            {
                box.updatingTextBox = true;
                box.textBox.Text = text;
                box.textBox.CaretIndex = text.Length;
                box.updatingTextBox = false;
            }

            box.TextChanged?.Invoke(box, new AutoSuggestBox.TextChangedEventArgs(box.changeReason ?? TextChangeReason.ProgrammaticChange));
        }

        private void SetText(string text, TextChangeReason reason)
        {
            this.changeReason = reason;
            try
            {
                this.SetCurrentValue(TextProperty, text);
            }
            finally
            {
                this.changeReason = null;
            }
        }

        private void UpdateSuggestions()
        {
            if (this.popup == null)
            {
                return;
            }

            IEnumerator? suggestions = this.ItemsSource?.GetEnumerator();
            this.popup.IsOpen = this.textBox != null && this.textBox.IsKeyboardFocusWithin && suggestions != null && suggestions.MoveNext();
            if (this.listBox != null)
            {
                this.listBox.SelectedIndex = -1;
            }
        }

        private void Choose(object? suggestion)
        {
            if (this.popup != null)
            {
                this.popup.IsOpen = false;
            }

            // The chosen suggestion's text is always its ToString() in this stub, whereas
            // Telerik's RadAutoSuggestBox takes it from the property that TextMemberPath names
            // when that is set.
            this.SetText(suggestion?.ToString() ?? string.Empty, TextChangeReason.SuggestionChosen);
        }

        private void TextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (!this.updatingTextBox && this.textBox != null)
            {
                this.SetText(this.textBox.Text, TextChangeReason.UserInput);
            }
        }

        /// <summary>
        /// While the suggestions are shown, Up and Down move through them, Enter chooses the one
        /// marked and Escape hides them.
        /// </summary>
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (this.popup == null || !this.popup.IsOpen || this.listBox == null)
            {
                return;
            }

            switch (e.Key)
            {
                case Key.Down:
                    this.listBox.SelectedIndex = Math.Min(this.listBox.SelectedIndex + 1, this.listBox.Items.Count - 1);
                    this.listBox.ScrollIntoView(this.listBox.SelectedItem);
                    e.Handled = true;
                    break;
                case Key.Up:
                    this.listBox.SelectedIndex = Math.Max(this.listBox.SelectedIndex - 1, -1);
                    e.Handled = true;
                    break;
                // Enter only chooses the marked suggestion here, and nothing happens when none is
                // marked; Telerik's RadAutoSuggestBox raises QuerySubmitted for Enter, which this
                // stub does not have.
                case Key.Enter:
                    if (this.listBox.SelectedItem != null)
                    {
                        this.Choose(this.listBox.SelectedItem);
                        e.Handled = true;
                    }

                    break;
                case Key.Escape:
                    this.popup.IsOpen = false;
                    e.Handled = true;
                    break;
            }
        }

        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            this.UpdateSuggestions();
        }

        private void TextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (this.popup != null)
            {
                this.popup.IsOpen = false;
            }
        }

        private void ListBox_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (e.OriginalSource is DependencyObject source && (source as ListBoxItem ?? source.ParentOfType<ListBoxItem>()) is ListBoxItem item)
            {
                this.Choose(item.DataContext);
                e.Handled = true;
            }
        }
    }

    /// <summary>
    /// The text box of a RadAutoSuggestBox.
    /// </summary>
    public class RadWatermarkTextBox : TextBox
    {
    }
}

namespace Telerik.Windows.Controls.AutoSuggestBox
{
    public enum TextChangeReason
    {
        UserInput,
        ProgrammaticChange,
        SuggestionChosen,
    }

    /// <summary>
    /// Data of RadAutoSuggestBox.TextChanged.
    /// </summary>
    public class TextChangedEventArgs : EventArgs
    {
        internal TextChangedEventArgs(TextChangeReason reason)
        {
            this.Reason = reason;
        }

        public TextChangeReason Reason { get; }
    }
}
