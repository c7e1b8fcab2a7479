using System;
using System.Globalization;

namespace BriteMex.Plugin.Aud.UI.Speech.ViewModel
{
    /// <summary>
    /// One key typed into a value of a speech result row (SpeechRowEntry.Update): the key's
    /// character is put into the old text at the caret (at the end when the input is not a text
    /// box; backspace removes the character before the caret), and for a number the new text is
    /// read as a double. An empty text reads as no value (NaN).
    /// </summary>
    internal class KeyboardInputHandler
    {
        private const char Backspace = '\b';

        private readonly KeyboardTargetPropertyId _propertyId;

        public KeyboardInputHandler(KeyboardTargetPropertyId propertyId, string oldValue, KeyboardTargetInfo info)
        {
            _propertyId = propertyId;
            UnvalidatedString = Apply(oldValue ?? string.Empty, info);
        }

        /// <summary>The text after the key, whether it is a valid value or not.</summary>
        public string UnvalidatedString { get; private set; }

        public bool ValidationSucceeded { get; private set; }

        /// <summary>The value of the text once ValidateDouble succeeded, else null.</summary>
        public double? ValidatedNewValue { get; private set; }

        public string GetUnvalidatedString()
        {
            return UnvalidatedString;
        }

        public void ValidateDouble()
        {
            var text = UnvalidatedString.Trim();
            if (text.Length == 0)
            {
                ValidatedNewValue = double.NaN;
                ValidationSucceeded = true;
                return;
            }

            double value;
            ValidationSucceeded = double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out value);
            ValidatedNewValue = ValidationSucceeded ? value : (double?)null;
        }

        public override string ToString()
        {
            return _propertyId + ": " + UnvalidatedString;
        }

        private static string Apply(string oldValue, KeyboardTargetInfo info)
        {
            var key = (char)info.ValueFromKeyboard.ToInt32();
            var caret = Math.Max(0, Math.Min(info.TextBoxCaretIndex ?? oldValue.Length, oldValue.Length));

            if (key == Backspace)
            {
                return caret > 0 ? oldValue.Remove(caret - 1, 1) : oldValue;
            }

            if (char.IsControl(key))
            {
                return oldValue;
            }

            return oldValue.Insert(caret, key.ToString());
        }
    }
}
