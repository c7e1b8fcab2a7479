using System;
using System.Windows.Forms;

namespace BriteMex.Plugin
{
    /// <summary>
    /// ExtKeyEventArgs
    /// The standard KeyEventArgs does not provide the "extended" flag so
    /// in this wrapper class this as well as other extended information that is
    /// not supplied by the standard is provided.
    /// </summary>
    public class ExtKeyEventArgs
    {
        /// <summary>
        /// Wraps a WinForms KeyEventArgs and adds the fields of the Windows key-message lParam that
        /// KeyEventArgs does not expose.
        /// </summary>
        private readonly Int32 _lParam;
        private readonly KeyEventArgs _keyEventArgs;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="keyData">Keys</param>
        /// <param name="lParam">lParam</param>
        public ExtKeyEventArgs(Keys keyData, Int32 lParam)
        {
            _lParam = lParam;
            _keyEventArgs = new KeyEventArgs(keyData);
            // Bits 0-15 hold the repeat count, bits 16-23 the scan code, bit 24 the extended-key
            // flag and bit 30 the previous key state. Bit 31 is never read, so the sign of lParam
            // does not affect the > 0 tests.
            Repeat = _lParam & 0xFFFF;
            // Example: lParam 0x01480001 gives Repeat 1, ScanCode 0x48, ExtendedKey true and
            // PrevKeyState false.
            ScanCode = (_lParam & 0x00FF0000) >> 16;
            ExtendedKey = ((_lParam & 0x01000000) > 0);
            PrevKeyState = ((_lParam & 0x40000000) > 0);

        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="keyData">Keys</param>
        /// <param name="lParam">lParam</param>
        public ExtKeyEventArgs(Keys keyData, Int32 lParam, Int32 repeat, Int32 scanCode, bool extendedKey,
                               bool prevKeyState)
        {
            // Here the four values are taken from the arguments as given. lParam is stored but not
            // decoded, so the two can disagree.
            _lParam = lParam;
            _keyEventArgs = new KeyEventArgs(keyData);
            Repeat = repeat;
            ScanCode = scanCode;
            ExtendedKey = extendedKey;
            PrevKeyState = prevKeyState;
        }

        /// <summary>
        /// Gets the number of repetitions of the keystroke that are queued.
        /// </summary>
        /// <returns>The keystroke auto-repeat value. </returns>
        public Int32 Repeat { get; private set; }

        /// <summary>
        /// Gets the scan code.
        /// </summary>
        /// <returns>The scan code. </returns>
        public Int32 ScanCode { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the key event is an "extended-key".
        /// </summary>
        /// <returns>The extended-key flag. </returns> 
        public Boolean ExtendedKey { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the key was down before the event.
        /// </summary>
        /// <returns>The previous state of the key (down = true).</returns> 
        public Boolean PrevKeyState { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the alt key was pressed.
        /// </summary>
        /// <returns>true to indicate that the alt key was pressed, otherwise, false.</returns>
        public virtual bool Alt
        {
            get { return _keyEventArgs.Alt; }
        }

        /// <summary>
        /// Gets a value indicating whether the control key was pressed.
        /// </summary>
        /// <returns>true to indicate the control key was pressed, otherwise, false.</returns>
        public bool Control
        {
            get { return _keyEventArgs.Control; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the event was handled in an event handler.
        /// </summary>
        /// <returns>true to indicate the event was handled, otherwise, false.</returns>
        public bool Handled
        {
            // Reads and writes go to the wrapped KeyEventArgs, which holds the only copy of the
            // flag.
            get { return _keyEventArgs.Handled; }
            set { _keyEventArgs.Handled = value; }
        }

        /// <summary>
        /// Gets the keyboard code for a KeyDown or KeyUp event.
        /// </summary>
        /// <returns>A Keys value that is the key code for the event.</returns>
        public Keys KeyCode
        {
            get { return _keyEventArgs.KeyCode; }
        }

        /// <summary>
        /// Gets the key data for a KeyDown or KeyUp event.
        /// </summary>
        /// <returns>A Keys value representing the key data for the event. </returns>
        public Keys KeyData
        {
            // KeyData includes the modifier bits; KeyCode and Modifiers are the parts that
            // KeyEventArgs splits out of it.
            get { return _keyEventArgs.KeyData; }
        }

        /// <summary>
        /// Gets the keyboard value for a KeyDown or KeyUp event.
        /// </summary>
        /// <returns>A value representing the keyboard key for the event.</returns>
        public Int32 KeyValue
        {
            get { return _keyEventArgs.KeyValue; }
        }

        /// <summary>
        /// Gets the modifier flags for a KeyDown or KeyUp event for special keys (Shift, Alt...).
        /// </summary>
        /// <returns>A Keys value representing a combination of modifier flags. </returns> 
        public Keys Modifiers
        {
            get { return _keyEventArgs.Modifiers; }
        }

        /// <summary>
        /// Gets a value indicating whether the shift key was pressed.
        /// </summary>
        /// <returns>true to indicate the shift key was pressed, otherwise, false.</returns>
        public virtual bool Shift
        {
            get { return _keyEventArgs.Shift; }
        }

        /// <summary>
        /// Gets a value indicating whether to pass a keystroke that is being handled to the base control.
        /// </summary>
        /// <returns>true to indicate that the key event should not be passed to the base control, otherwise, false.</returns>
        public bool SuppressKeyPress
        {
            get { return _keyEventArgs.SuppressKeyPress; }
            // In WinForms, setting SuppressKeyPress also sets Handled to the same value.
            set { _keyEventArgs.SuppressKeyPress = value; }
        }
    }
}
