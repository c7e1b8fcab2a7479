/*
 * Places speech letters as text symbols on the audiogram: the letter points are optionally
 * replaced by customized ones for the target ear, their curve points are converted to SPL or to
 * the frequency-weighting scale when asked, and each letter is drawn as a PmmSymbol at the
 * resulting position. Unlike the speech banana, no intermediate points are added on either scale.
 */
namespace IxbeVel.Pmm.CommonPresentation.Overlays
{
    using IxbeVel.Audiometry.ToneModel.Interface;
    using IxbeVel.Common.GlobalConfigurationModel.Interface;
    using IxbeVel.Pmm.CommonPresentation.Interface;
    using IxbeVel.Pmm.CommonPresentation.Utility;
    using IxbeVel.Pmm.FreeStyleConfigurationModel.Interface;
    using IxbeVel.Pmm.Interface;
    using IxbeVel.Pmm.PmmConfigurationModel.Interface;
    using ValdaVan.Modules.Common.Hl2Spl.HlSplConverter.Interface;
    using NorsaVel.GraphLibrary;
    using NorsaVel.GraphLibrary.Layers.Series;
    using NorsaVel.GraphLibrary.Shape;
    using System.Collections.Generic;

    public class SpeechLettersOverlay : AudiogramOverlay
    {
        public IGraphLayer GetOverlay(IHlSplConversionProvider splConversionProvider, Ear ear, FittingMode fittingMode, ISymbolPoints speechLetters, Scale scale, double size, bool customized, Tone tone, IUclPredictionProvider uclPredictionProvider)
        {
            return GetOverlay(splConversionProvider, ear, fittingMode, speechLetters, scale, size, customized, tone, uclPredictionProvider, FrequencyWeighting.NoFrequencyWeighting);
        }

        public IGraphLayer GetOverlay(IHlSplConversionProvider splConversionProvider, Ear ear, FittingMode fittingMode, ISymbolPoints speechLetters, Scale scale, double size, bool customized, Tone tone, IUclPredictionProvider uclPredictionProvider, FrequencyWeighting frequencyWeighting)
        {
            if (speechLetters == null)
            {
                return null;
            }

            if (customized)
            {
                // As in the banana overlay, customization uses GetTargetEar(ear) while the SPL
                // conversion uses ear itself; a null result means nothing is drawn.
                speechLetters = PmmUtility.GetConvertedSpeechLetters(GetTargetEar(ear), fittingMode, speechLetters, tone, uclPredictionProvider, scale);

                if (speechLetters == null)
                {
                    return null;
                }
            }

            var curvePoints = ToCurvePoints(speechLetters);

            if (scale == Scale.Spl)
            {
                // Intermediate points are not requested here; a null result raises
                // HlSplConversionException instead of returning no layer.
                curvePoints = splConversionProvider.Hl2Spl(curvePoints, ear, fittingMode, IntermediatePoints.No);

                if (curvePoints == null)
                {
                    throw new HlSplConversionException(Scale.Hl);
                }
            }

            if (frequencyWeighting == FrequencyWeighting.FrequencyWeighting)
            {
                curvePoints = PmmUtility.ConvertToFrequencyWeightingScale(curvePoints);
            }

            // The positions read in the loop below come from the symbol points returned here, not
            // from the letters passed in.
            speechLetters = GetConvertedSymbolPoints(speechLetters, curvePoints);

            var result = new TextShape();
            var symbolList = new List<ISymbol>();
            foreach (var symbolPoint in speechLetters)
            {
                var symbol = new PmmSymbol(symbolPoint.Point.Frequency, symbolPoint.Point.HlIntensity, symbolPoint.Symbol);
                symbolList.Add(symbol);
            }

            // Every letter gets the single size passed in, and center conversion is switched on
            // for the whole shape.
            result.SymbolSize = size;
            result.SetCenterConversion(true);
            result.SetSymbols(symbolList);

            return result;
        }
    }
}
