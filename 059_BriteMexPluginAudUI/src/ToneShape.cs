using System;
using System.Windows.Media;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// The state flags an audiogram point symbol is drawn with, and the colour each state gives a
    /// symbol or a table cell.
    /// </summary>
    public partial class ToneShape
    {
        [Flags]
        public enum PointStatus
        {
            None = 0,
            Normal = 1,
            Connected = 2,
            Deactivated = 4,
            New = 8,
            NR = 16,
            Masking = 32,
            // the ambient noise states of a point
            Default = 64,
            OK = 128,
            Uncertain = 256,
            TooHigh = 512
        }

        /// <summary>
        /// Ambient noise states colour the point (green, yellow, red); a deactivated point is grey.
        /// Any other state leaves a background white and a symbol black.
        /// </summary>
        public static Color GetMediaColorFromStatus(PointStatus status, bool background, bool symbol)
        {
            if ((status & PointStatus.TooHigh) != 0)
                return Colors.Red;
            if ((status & PointStatus.Uncertain) != 0)
                return Colors.Gold;
            if ((status & PointStatus.OK) != 0)
                return Colors.LimeGreen;
            if (symbol && (status & PointStatus.Deactivated) != 0)
                return Colors.Gray;
            return background ? Colors.White : Colors.Black;
        }
    }
}
