// Stand-in for Syncfusion.XForms.MaskedEdit (Syncfusion Essential Studio for Xamarin: SfMaskedEdit),
// built on a plain Xamarin.Forms Entry whose Value is the typed text, shaped by a simple or regex mask.
using System;
using System.Text;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace Syncfusion.XForms.MaskedEdit
{
    public enum MaskType { RegEx, Simple }

    public enum MaskFormat { IncludeLiterals, ExcludePromptAndLiterals }

    public enum InputValidationMode { LostFocus }

    public class ValueChangedEventArgs : EventArgs
    {
    }

    public delegate void ValueChangedEventHandler(object sender, ValueChangedEventArgs e);

    public class SfMaskedEdit : Entry
    {
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(object), typeof(SfMaskedEdit), null,
            propertyChanged: (b, o, n) => ((SfMaskedEdit)b).OnValueChanged());

        // Simple mask characters: 0 digit, 9 optional digit, # optional digit or space, L letter,
        // ? optional letter, A alphanumeric, a optional alphanumeric, & any character, C optional any.
        private const string MaskChars = "09#L?Aa&C";
        private const string Optional = "9#?aC";

        private bool updating;

        public SfMaskedEdit()
        {
            TextChanged += (s, e) => OnTextChanged();
        }

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public string Mask { get; set; }
        public MaskType MaskType { get; set; }
        public MaskFormat ValueMaskFormat { get; set; }
        public MaskFormat CutCopyMaskFormat { get; set; }
        public bool HidePromptOnLeave { get; set; }
        public bool SkipLiterals { get; set; }
        public InputValidationMode ValidationMode { get; set; }
        public Color BorderColor { get; set; }
        public Color ErrorBorderColor { get; set; }
        public double WatermarkFontSize { get; set; }

        public string Watermark
        {
            get { return Placeholder; }
            set { Placeholder = value; }
        }

        /// <summary>True when the text does not satisfy the mask.</summary>
        /// <summary>True when the text does not satisfy the mask.</summary>
        public bool HasError
        {
            get
            {
                if (string.IsNullOrEmpty(Mask))
                    return false;
                if (MaskType == MaskType.Simple)
                    return !Apply(Text ?? "", out _, out _);
                return !Regex.IsMatch(Text ?? "", "^(?:" + Mask + ")$");
            }
        }

        public event ValueChangedEventHandler ValueChanged;

        private bool Simple { get { return MaskType == MaskType.Simple && !string.IsNullOrEmpty(Mask); } }

        private void OnValueChanged()
        {
            if (!updating)
            {
                updating = true;
                string text = Value?.ToString() ?? "";
                if (Simple)
                    Apply(text, out text, out _);
                Text = text;
                updating = false;
            }
            ValueChanged?.Invoke(this, new ValueChangedEventArgs());
        }

        private void OnTextChanged()
        {
            if (updating)
                return;
            updating = true;
            string text = Text ?? "";
            if (Simple)
            {
                Apply(text, out string shaped, out string raw);
                if (shaped != text)
                    Text = shaped;
                text = ValueMaskFormat == MaskFormat.ExcludePromptAndLiterals ? raw : shaped;
            }
            Value = text;
            updating = false;
        }

        // Fits the text to the simple mask: literals are put in, characters that don't fit are
        // dropped. raw holds only the characters typed into mask positions.
        private bool Apply(string text, out string shaped, out string raw)
        {
            var withLiterals = new StringBuilder();
            var typed = new StringBuilder();
            bool valid = true;
            int j = 0;
            foreach (char m in Mask)
            {
                // A typed character that fits no slot is dropped without using one.
                while (Optional.IndexOf(m) < 0 && MaskChars.IndexOf(m) >= 0 && j < text.Length && !Fits(m, text[j]))
                    j++;
                if (MaskChars.IndexOf(m) < 0)
                {
                    if (j >= text.Length)
                        break;
                    if (text[j] == m)
                        j++;
                    withLiterals.Append(m);
                }
                else if (j < text.Length && Fits(m, text[j]))
                {
                    withLiterals.Append(text[j]);
                    typed.Append(text[j++]);
                }
                else if (Optional.IndexOf(m) < 0)
                    valid = false;
            }
            shaped = withLiterals.ToString();
            raw = typed.ToString();
            return valid && j >= text.Length;
        }

        private static bool Fits(char m, char c)
        {
            switch (m)
            {
                case '0': case '9': return char.IsDigit(c);
                case '#': return char.IsDigit(c) || c == ' ';
                case 'L': case '?': return char.IsLetter(c);
                case 'A': case 'a': return char.IsLetterOrDigit(c);
                default: return true;
            }
        }
    }
}
