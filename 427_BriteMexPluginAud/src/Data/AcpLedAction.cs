using System;

namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>Action of a LED on the audiometer control panel</summary>
    public enum AcpLedAction
    {
        /// <summary>LED on</summary>
        On,

        /// <summary>LED off</summary>
        Off,

        /// <summary>LED flashing</summary>
        Flashing,

        /// <summary>LED group off</summary>
        GroupOff,
        // names 423 uses (other version)
        Blink = 12288, LEDOff = 12289, SwitchOff = 12290, SwitchOn = 12291,
        // names the audio device (421) uses; Flash is the flashing LED (its number goes to the keypad)
        Flash = Flashing,
        RadioOn = 20481,
    }
}
