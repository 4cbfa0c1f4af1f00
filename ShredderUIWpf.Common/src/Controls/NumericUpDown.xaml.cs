/*
 * Integer spin box that keeps Value between MinValue and MaxValue. The buttons, Up and Down keys
 * and mouse wheel change Value by Increment, and only when the new value stays within both bounds.
 * Typed text, pasted text and Delete or Backspace are checked by building the text the box would
 * hold afterwards and rejecting it if it is empty or out of range. Cutting and drag-copying are
 * blocked, so the checked paths are the only ways to change the text.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Runtime.CompilerServices;
using Microsoft.Practices.Prism.Commands;

#pragma warning disable 1591

namespace ShredderUIWpf.Common.Controls
{
    /// <summary>
    /// Interaction logic for NumericUpDown.xaml
    /// </summary>
    public partial class NumericUpDown : INotifyPropertyChanged
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value",
            typeof (int), typeof (NumericUpDown), new UIPropertyMetadata(0));

        public static readonly DependencyProperty IncrementProperty = DependencyProperty.Register("Increment",
            typeof (int), typeof (NumericUpDown), new UIPropertyMetadata(1));

        /// <summary>
        /// Defaults are Value 0, Increment 1, MinValue 2, MaxValue 3. With these, stepping from 0
        /// gives 1 or -1, both outside 2..3, so nothing moves until a caller sets the range or the
        /// value.
        /// </summary>
        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register("MinValue",
            typeof (int), typeof (NumericUpDown), new UIPropertyMetadata(2));

        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register("MaxValue",
            typeof (int), typeof (NumericUpDown), new UIPropertyMetadata(3));

        private bool _isReadOnly;

        public NumericUpDown()
        {
            InitializeComponent();

            // Copy & Paste is prepared
            DataObject.AddPastingHandler(DigitsTextBox, Pasting);
            // Only drag-copies are cancelled; a normal clipboard copy still goes through.
            DataObject.AddCopyingHandler(DigitsTextBox, NoDragCopy);
            // Cut is prepared as well
            CommandManager.AddPreviewExecutedHandler(DigitsTextBox, NoCutting);
        }

        #region Accessors

        public DelegateCommand<int> ValueChanged { get; set; }

        public int Value
        {
            get { return (int) GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public int Increment
        {
            get { return (int) GetValue(IncrementProperty); }
            set { SetValue(IncrementProperty, value); }
        }

        public int MinValue
        {
            get { return (int) GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        public int MaxValue
        {
            get { return (int) GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        /// <summary>
        /// A plain field, not a dependency property; changes are reported only through
        /// PropertyChanged.
        /// </summary>
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                _isReadOnly = value;
                if(PropertyChanged!=null)
                PropertyChanged(this, new PropertyChangedEventArgs("IsReadOnly"));
            }
        }

        #endregion

        private void DecrementValue()
        {
            // Both bounds are checked so that a negative Increment is still limited. Example:
            // Value 3, Increment -1, MinValue 2 moves to 2, and a second press is refused.
            if (Value - Increment >= MinValue && Value - Increment <= MaxValue)
                Value -= Increment;
        }

        private void IncrementValue()
        {
            if (Value + Increment >= MinValue && Value + Increment <= MaxValue)
                Value += Increment;
        }

        private void DigitsTextBox_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Increment*|Delta|/Delta is +Increment for an upward notch and -Increment for a
            // downward one (Delta 120 gives +1, -120 gives -1 at Increment 1). The Delta != 0 test
            // short-circuits before any division by zero.
            if (e.Delta != 0 && Value + Increment*Math.Abs(e.Delta)/e.Delta >= MinValue &&
                Value + Increment*Math.Abs(e.Delta)/e.Delta <= MaxValue)
                Value += Increment*Math.Abs(e.Delta)/e.Delta;

            // Always handled, so the wheel never scrolls an enclosing container.
            e.Handled = true;
        }

        private void DigitsTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            base.OnPreviewTextInput(e);
            // Setting Handled drops the typed characters when the resulting text fails the check.
            e.Handled = !AreAllValidNumericChars(GetProposedText(DigitsTextBox, e.Text), DigitsTextBox.Text);
        }

        private bool AreAllValidNumericChars(string str, string oldstr)
        {
            var number = 0;

            var result = Int32.TryParse(str, out number);
            var oldNumber = 0;
            Int32.TryParse(oldstr, out oldNumber);
            // Each intermediate text must be in range and differ from the current number. Example
            // with range 2..3 and text "2": typing "5" gives "25" and is refused, and typing "0"
            // in front gives "02", which parses to 2 and is also refused. Old text that doesn't
            // parse counts as 0.
            return result && number >= MinValue && number <= MaxValue && oldNumber != number;
        }

        private static string GetProposedText(TextBox textBox, string newText)
        {
            var text = textBox.Text;

            try
            {
                // Removes the selection first, then inserts the new text at the caret.
                if (textBox.SelectionStart != -1)
                    text = text.Remove(textBox.SelectionStart, textBox.SelectionLength);
                text = text.Insert(textBox.CaretIndex, newText);
            }
            catch
            {
                // If Remove or Insert throws, the text built so far is written back into the box
                // and returned.
                textBox.Text = text;
            }

            return text;
        }

        public new event PropertyChangedEventHandler PropertyChanged;

        private void DigitsTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            #region Workaround for pressing up and down arrow keys

            // Up and Down step the value like the buttons, and handling them stops the text box
            // from moving the caret.
            if (e.Key == Key.Up)
            {
                IncrementValue();
                e.Handled = true;
                return;
            }
            if (e.Key == Key.Down)
            {
                DecrementValue();
                e.Handled = true;
                return;
            }

            #endregion

            if (e.Key == Key.Delete || e.Key == Key.Back)
            {
                // Starting point: the text with the selection removed.
                var text = DigitsTextBox.Text.Remove(DigitsTextBox.SelectionStart, DigitsTextBox.SelectionLength);
                if (e.Key == Key.Delete)
                {
                    // Delete with no selection removes the character after the caret, if there is
                    // one.
                    if (DigitsTextBox.SelectionLength == 0 && DigitsTextBox.SelectionStart < DigitsTextBox.Text.Length)
                        text = DigitsTextBox.Text.Remove(DigitsTextBox.SelectionStart, 1);
                    else

                        text = DigitsTextBox.Text.Remove(DigitsTextBox.SelectionStart, DigitsTextBox.SelectionLength);
                }
                if (e.Key == Key.Back)
                {
                    // Backspace with no selection removes the character before the caret, if there
                    // is one.
                    if (DigitsTextBox.SelectionLength == 0 && DigitsTextBox.SelectionStart >= 1 &&
                        DigitsTextBox.SelectionLength == 0)
                        text = DigitsTextBox.Text.Remove(DigitsTextBox.SelectionStart - 1, 1);

                    if (DigitsTextBox.SelectionLength == 0 && DigitsTextBox.SelectionLength != 0 &&
                        DigitsTextBox.Text.Length >= DigitsTextBox.SelectionLength)

                        text = DigitsTextBox.Text.Remove(0, DigitsTextBox.SelectionLength);

                    // Backspace over a selection removes the whole selection.
                    if (DigitsTextBox.SelectionLength > 0 &&
                        DigitsTextBox.SelectionStart >= 0)

                        text = DigitsTextBox.Text.Remove(DigitsTextBox.SelectionStart,
                            DigitsTextBox.SelectionLength);
                }
                int number;
                // Blocks any deletion that would empty the box or leave a number out of range.
                // Example with range 2..3 and text "3": Backspace would give "", so it is refused.
                // Text that doesn't parse as a number is not blocked here.
                if (String.IsNullOrWhiteSpace(text) ||
                    (Int32.TryParse(text, out number) && (number < MinValue || number > MaxValue)))
                    e.Handled = true;
            }
        }

        private void up_button_click(object sender, RoutedEventArgs e)
        {
            IncrementValue();
        }

        private void down_button_click(object sender, RoutedEventArgs e)
        {
            DecrementValue();
        }

        private void Pasting(object sender, DataObjectPastingEventArgs e)
        {
            var textBox = sender as TextBox;
            if (e.DataObject.GetDataPresent(typeof (String)))
            {
                var text = e.DataObject.GetData(typeof (String)) as String;
                var proposedText = GetProposedText(textBox, text);
                int number;
                // Cancels the paste if the resulting text is empty, doesn't parse, or falls
                // outside MinValue..MaxValue; unlike typing, a paste that leaves the same number
                // is allowed.
                if (String.IsNullOrWhiteSpace(proposedText) ||
                    (!Int32.TryParse(proposedText, out number) || (number < MinValue || number > MaxValue)))

                    e.CancelCommand();
            }
            else
            {
                // Anything that isn't plain string data is refused.
                e.CancelCommand();
            }
        }

        private static void NoCutting(object sender, ExecutedRoutedEventArgs e)
        {
            // Cut is swallowed for every selection, so text can only be removed through the Delete
            // and Backspace checks.
            if (e.Command == ApplicationCommands.Cut)
            {
                e.Handled = true;
            }
        }

        // Used to suppress dragging text from a text box
        private static void NoDragCopy(object sender, DataObjectCopyingEventArgs e)
        {
            if (e.IsDragDrop)
            {
                e.CancelCommand();
            }
        }
    }
}
