using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace IxbeVel.Immittance.UIElements.Tymp
{
    /// <summary>
    /// Background colours of the tymp compare lists (screen and report): every test of one session
    /// (measurement id) gets the same background, and consecutive sessions alternate between the
    /// backgrounds, so the curves of one session stand together.
    /// </summary>
    public class ColorEngine
    {
        private static readonly Brush[] Backgrounds =
        {
            Brushes.White,
            new SolidColorBrush(Color.FromRgb(230, 236, 245))
        };

        private readonly Dictionary<DateTime, Brush> _sessionBackgrounds = new Dictionary<DateTime, Brush>();

        public Brush GetFirstBackground()
        {
            return Backgrounds[0];
        }

        public Brush GetBackGround(DateTime measurementId)
        {
            Brush background;
            if (!_sessionBackgrounds.TryGetValue(measurementId, out background))
            {
                background = Backgrounds[_sessionBackgrounds.Count % Backgrounds.Length];
                _sessionBackgrounds.Add(measurementId, background);
            }
            return background;
        }

        public void Clear()
        {
            _sessionBackgrounds.Clear();
        }
    }
}
