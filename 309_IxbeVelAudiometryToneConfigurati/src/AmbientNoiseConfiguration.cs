/*
 * Supplies fixed display settings for ambient-noise status: a color for four noise evaluations,
 * and the position and name of the symbol shown when noise is OK.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Common.GlobalConfigurationModel.Interface;

namespace IxbeVel.Audiometry.ToneConfigurationModel.Interface
{
    public class AmbientNoiseConfiguration : ICloneable
    {
        private readonly Dictionary
           <AmbientNoiseEvaluation, Color> _ambientNoiseStatusColors;

        public SymbolPoint? AmbientNoiseOkSymbolPoint { get; private set; }

        public AmbientNoiseConfiguration()
        {
            // Ok maps to Transparent, so an acceptable evaluation draws no visible status color.
            _ambientNoiseStatusColors = new Dictionary<AmbientNoiseEvaluation, Color>
            {
               {AmbientNoiseEvaluation.Unknown, Colors.Gray},
               {AmbientNoiseEvaluation.Ok, Colors.Transparent},
               {AmbientNoiseEvaluation.Loud, Colors.Yellow},
               {AmbientNoiseEvaluation.TooLoud, Colors.LightSalmon}
            };

            AmbientNoiseOkSymbolPoint =
               new SymbolPoint(new HlPoint(10.0, 90.0), "AmbientNoiseOK");
        }

        public Color? GetAmbientNoiseStatusColor(
           AmbientNoiseEvaluation ambientNoiseEvaluation)
        {
            // On a missed key, TryGetValue leaves color at the default Color value. That value is
            // returned, so the result is not null even for an evaluation without an entry.
            _ambientNoiseStatusColors.TryGetValue(ambientNoiseEvaluation, out var color);
            return color;
        }

        public object Clone()
        {
            // Only the constructor sets the colors and the symbol point, so a freshly built
            // instance matches this one.
            return new AmbientNoiseConfiguration();
        }
    }
}
