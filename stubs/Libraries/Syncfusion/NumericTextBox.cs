// Stand-in for Syncfusion.SfNumericTextBox.XForms (Syncfusion Essential Studio for Xamarin: SfNumericTextBox),
// built on a plain Xamarin.Forms Entry that parses its text into Value and shows Value by FormatString.
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Syncfusion.SfNumericTextBox.XForms
{
    public enum ValueChangeMode { OnKeyFocus, OnLostFocus }

    public enum Parsers { Decimal, Double }

    public class ValueEventArgs : EventArgs
    {
    }

    public class SfNumericTextBox : Entry
    {
        public delegate void ValueEventHandler(object sender, ValueEventArgs e);

        private object value;
        private int? decimalDigits;
        private bool showing;

        public SfNumericTextBox()
        {
            Keyboard = Keyboard.Numeric;
            // Typed text is taken on each key, or once focus leaves (at once when not focused).
            TextChanged += (s, e) =>
            {
                if (!showing && (ValueChangeMode == ValueChangeMode.OnKeyFocus || !IsFocused))
                    Take();
            };
            Unfocused += (s, e) => { Take(); Show(); };
            Completed += (s, e) => Take();
        }

        public ValueChangeMode ValueChangeMode { get; set; }
        public Parsers ParserMode { get; set; }
        public string FormatString { get; set; }
        public bool AllowNull { get; set; }
        public Color BorderColor { get; set; }

        public int MaximumNumberDecimalDigits
        {
            get { return decimalDigits ?? 2; }
            set { decimalDigits = value; }
        }

        public string Watermark
        {
            get { return Placeholder; }
            set { Placeholder = value; }
        }

        /// <summary>
        /// Value is a plain property here, not a BindableProperty as in SfNumericTextBox, so a
        /// binding to Value has nothing to attach to.
        /// </summary>
        public object Value
        {
            get { return value; }
            set
            {
                if (Equals(this.value, value))
                    return;
                this.value = value;
                if (!IsFocused)
                    Show();
                ValueChanged?.Invoke(this, new ValueEventArgs());
            }
        }

        public event ValueEventHandler ValueChanged;

        private void Take()
        {
            string text = Text ?? "";
            decimal number;
            if (text.Trim() == "")
                SetTyped(AllowNull ? null : ParserMode == Parsers.Decimal ? (object)0m : 0d);
            else if (decimal.TryParse(text, NumberStyles.Any, CultureInfo.CurrentCulture, out number))
                SetTyped(ParserMode == Parsers.Decimal ? (object)number : (double)number);
        }

        private void SetTyped(object typed)
        {
            if (Equals(value, typed))
                return;
            value = typed;
            ValueChanged?.Invoke(this, new ValueEventArgs());
        }

        private void Show()
        {
            string format = FormatString ?? "";
            if (format.Length == 1 && decimalDigits.HasValue)
                format += decimalDigits.Value;
            showing = true;
            Text = value == null ? "" : string.Format(CultureInfo.CurrentCulture, "{0:" + format + "}", value);
            showing = false;
        }
    }
}
