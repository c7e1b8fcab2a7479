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
        Keyboard2 = 2
    }
}
