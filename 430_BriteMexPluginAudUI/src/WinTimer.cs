using System;
using System.Windows.Forms;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// A Windows Forms timer (ticks on the UI thread) that a screen adds to its components, so
    /// that it is disposed with the screen.
    /// </summary>
    public class WinTimer : Timer
    {
        /// <summary>
        /// The interval of the default timer: half a second, the blink rate of the masking symbols
        /// of the tone screen.
        /// </summary>
        public const int DefaultInterval = 500;

        /// <summary>
        /// A running timer with the default interval that calls tick.
        /// </summary>
        public static WinTimer CreateDefaultTimer(EventHandler tick)
        {
            var timer = new WinTimer { Interval = DefaultInterval };
            timer.Tick += tick;
            timer.Start();
            return timer;
        }
    }
}
