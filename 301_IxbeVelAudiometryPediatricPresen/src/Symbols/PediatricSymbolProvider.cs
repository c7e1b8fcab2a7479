/*
 * Turns pediatric responses into chart symbols. Each data overload reads the responses in order,
 * colours each by ear and marks it masked when a nonzero masking level is present, keeping at most
 * ten. It wraps them in a PediatricMergeSymbolViewModel and returns a PediatricSymbol at the given
 * point. The y value also serves as the level that picks the marker background. The type-only
 * overload builds a black symbol at 0,0 with a transparent background.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.GraphLibrary.Layers.Series;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.PediatricPresentation.Interface;
using IxbeVel.Audiometry.ToneModel.Interface.Pediatric;

namespace IxbeVel.Audiometry.PediatricPresentation.Symbols
{
    [RegisterTypeAttribute(typeof(IPediatricSymbolProvider))]
    [RegisterResourceAttribute(@"Symbols\PediatricSymbolMergeResource.xaml")]
    public class PediatricSymbolProvider : IPediatricSymbolProvider
    {
        /// <summary>
        /// Cap on the symbols merged into one marker; responses beyond it are ignored.
        /// </summary>
        private const short MAX_SYMBOLS_COUNT = 10;

        /// <summary>
        /// Places the symbol at 0,0 and uses the single-data constructor, so the level is NaN and
        /// the background is transparent.
        /// </summary>
        public ISymbol GetSymbol(PediatricResponseType symbolType, bool isMasked)
        {
            var mergeSymbolViewModel =
                new PediatricMergeSymbolViewModel(new PediatricResponseSymbolData(symbolType, new SolidColorBrush(Colors.Black), isMasked));
            return new PediatricSymbol(0, 0, mergeSymbolViewModel);
        }

        /// <summary>
        /// A null sequence returns null rather than a marker; an empty sequence still builds a
        /// marker with no symbols.
        /// </summary>
        public ISymbol GetSymbol(double xAxisValue, double yAxisValue, IEnumerable<AudiogramResponse> audiogramResponses)
        {
            if (audiogramResponses == null)
            {
                return null;
            }

            var audiogramResponse = audiogramResponses as AudiogramResponse[] ?? audiogramResponses.ToArray();
            var allSymbols = new List<PediatricResponseSymbolData>();
            foreach (var response in audiogramResponse)
            {
                // Masked only when a masking intensity exists and its level is neither NaN nor 0.
                // For example, a level of 30 counts as masked and 0 does not.
                var isMasked = response.MaskingIntensity != null && !double.IsNaN(response.MaskingIntensity.Level) &&
                               !response.MaskingIntensity.Level.Equals(0);
                var symbolData = new PediatricResponseSymbolData(response.Response, ToEarDefaultColor(response.Ear), isMasked);
                allSymbols.Add(symbolData);
                // Checked after adding, so the loop stops right after the tenth symbol.
                if (allSymbols.Count >= MAX_SYMBOLS_COUNT)
                    break;
            }
            var mergeSymbolViewModel = new PediatricMergeSymbolViewModel(allSymbols, yAxisValue);
            return new PediatricSymbol(xAxisValue, yAxisValue, mergeSymbolViewModel);
        }

        /// <summary>
        /// Applies the same masking, colour and cap rules as the audiogram overload to speech
        /// responses.
        /// </summary>
        public ISymbol GetSymbol(double xAxisValue, double yAxisValue, IEnumerable<SpeechResponse> speechResponses)
        {
            if (speechResponses == null)
            {
                return null;
            }

            var speechResponsesArray = speechResponses as SpeechResponse[] ?? speechResponses.ToArray();
            var pediatricResponseSymbolData = new List<PediatricResponseSymbolData>();
            foreach (var speechResponse in speechResponsesArray)
            {
                var isMasked = speechResponse.MaskingIntensity != null && !double.IsNaN(speechResponse.MaskingIntensity.Level) &&
                               !speechResponse.MaskingIntensity.Level.Equals(0);
                var symbolData = new PediatricResponseSymbolData(speechResponse.Response, ToEarDefaultColor(speechResponse.Ear), isMasked);
                pediatricResponseSymbolData.Add(symbolData);
                if (pediatricResponseSymbolData.Count >= MAX_SYMBOLS_COUNT)
                    break;
            }
            var mergeSymbolViewModel = new PediatricMergeSymbolViewModel(pediatricResponseSymbolData, yAxisValue);

            return new PediatricSymbol(xAxisValue, yAxisValue, mergeSymbolViewModel);
        }
        
        /// <summary>
        /// Left is blue and right is red; both ears and any other value fall back to black.
        /// </summary>
        private SolidColorBrush ToEarDefaultColor(Ears ear)
        {
            switch (ear)
            {
                case Ears.Left:
                    return Brushes.Blue;
                case Ears.Right:
                    return Brushes.Red;
                case Ears.Both:
                    return Brushes.Black;
                default:
                    return Brushes.Black;
            }
        }
    }
}
