namespace IxbeVel.Immittance.Zodiac.Interface
{
    /// <summary>Represents the keyboard type of the device</summary>
    public enum ZodiacDeviceKeyboard
    {
        /// <summary>Device has no keyboard</summary>
        None = 0,
        /// <summary>Device has a numeric keyboard</summary>
        Keyboard1 = 1,
        /// <summary>Device has a keyboard with arrow keys too</summary>
        Keyboard2 = 2,
        // Members of the version 339 (the Zodiac device) uses.
        ZODIAC_DEVICE_KEYBOARD_SHORTCUT_WHEEL_TOUCHPAD = Keyboard1,
        ZODIAC_DEVICE_KEYBOARD_SHORTCUT_ROTARY_WHEEL = Keyboard2,
        DEVICE_KEYBOARD_MEMBRANE_NEW = 3,
        Alpha = 4,
    }
}
