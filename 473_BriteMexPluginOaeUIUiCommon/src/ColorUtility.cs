namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Media;
    using BriteMex.Utility;

    /// <summary>
    /// Colour helpers of the OAE graphs and legends: the brush of a curve from the configured curve
    /// colours, and black or white text over a background.
    /// </summary>
    public static class ColorUtility
    {
        /// <summary>
        /// The curve's configured colour at the given opacity (0..1); black when no colour is
        /// configured for the curve, as SetCurveColor of the graphs does.
        /// </summary>
        public static Brush GetBrushFromCurveColors(int curveId, Dictionary<int, SerializableColor> colorCollection, double opacity)
        {
            SerializableColor color;
            if (colorCollection == null || !colorCollection.TryGetValue(curveId, out color) || color == null)
            {
                return Brushes.Black;
            }

            return new SolidColorBrush(Color.FromArgb((byte)Math.Round(opacity * 255), color.R, color.G, color.B));
        }

        /// <summary>
        /// White over a dark background, black over a light one (weighted perceived brightness
        /// below 130 of 255 counts as dark). Only works on a SolidColorBrush.
        /// </summary>
        public static Brush GetBlackOrWhite(Brush background)
        {
            Color c = ((SolidColorBrush)background).Color;
            int brightness = (int)Math.Sqrt(c.R * c.R * .241 + c.G * c.G * .691 + c.B * c.B * .068);
            return brightness < 130 ? new SolidColorBrush(Colors.White) : new SolidColorBrush(Colors.Black);
        }
    }
}
