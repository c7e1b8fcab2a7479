namespace BriteMex.Plugin.Aud.UI
{
    using System;
    using System.Windows.Input;

    /// <summary>
    /// Implements a structure storing necessary keyboard information for key input.
    /// </summary>
    public struct KeyboardTargetInfo
    {
        /// <summary>
        /// The caret index should be null when the key input is not handled by a TextBox.
        /// </summary>
        public KeyboardTargetInfo(
            IntPtr valueFromKeyboard, 
            ModifierKeys modifierKeys,
            int? textBoxCaretIndex)
        {
            // The struct is immutable, so every value has to be supplied here.
            ValueFromKeyboard = valueFromKeyboard;
            ModifierKeys = modifierKeys;
            TextBoxCaretIndex = textBoxCaretIndex;
        }

        /// <summary>
        /// Gets the key code of the pressed key.
        /// </summary>
        public IntPtr ValueFromKeyboard { get; }

        /// <summary>
        /// Gets the modifiers of the pressed key.
        /// </summary>
        public ModifierKeys ModifierKeys { get; }
        
        /// <summary>
        /// Gets the index of the TextBox caret. This property will be 
        /// null if input is not handled by a TextBox.
        /// </summary>
        public int? TextBoxCaretIndex { get; }
    }
}
