/*
 * Places picture symbols on a graph at their frequency and level. The shorter GetOverlay defaults
 * to A-weighting and forwards to the full one. The full overload turns the symbol points into
 * curve points and maps HL to SPL when the SPL scale is shown. It rewrites the points for flat
 * weighting when that filter is chosen, then merges the converted points back into the symbol
 * points. Each symbol's string id is then resolved to a sized picture view model and placed in a
 * scatter shape.
 */
using System.Collections.Generic;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;
using IxbeVel.Audiometry.PictureSymbols.Interface;
using IxbeVel.Common.GlobalConfigurationModel.Interface;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.CommonPresentation.Utility;
using IxbeVel.Pmm.FreeStyleConfigurationModel.Interface;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using ValdaVan.Modules.Common.Hl2Spl.HlSplConverter.Interface;

namespace IxbeVel.Pmm.CommonPresentation.Overlays
{
	public class PicturesOverlay : AudiogramOverlay
	{
        public IGraphLayer GetOverlay(IGifPictureProvider pictureProvider, IHlSplConversionProvider splConversionProvider, Ear ear, FittingMode fittingMode, ISymbolPoints pictures, Scale scale, double size)
        {
            return GetOverlay(pictureProvider, splConversionProvider, ear, fittingMode, pictures, scale, size, FrequencyWeighting.AFilter);
        }
        
        public IGraphLayer GetOverlay(IGifPictureProvider pictureProvider, IHlSplConversionProvider splConversionProvider, Ear ear, FittingMode fittingMode, ISymbolPoints pictures, Scale scale, double size, FrequencyWeighting frequencyWeighting)
        {
            if (pictures == null) return null;

            IEnumerable<CurvePoint> points = ToCurvePoints(pictures);

            if (scale == Scale.dBSpl)
            {
                // HL to SPL uses pure-tone intermediate points, and a null result becomes an
                // exception rather than an empty layer.
                points =
                    splConversionProvider.Hl2Spl(points, ear, fittingMode, IntermediatePoints.PureTone);
                if(points == null) throw new HlSplConversionException(Scale.Intensity);
            }

		    if (frequencyWeighting == FrequencyWeighting.FlatFilter)
		    {
                points = PmmUtility.ConvertToFrequencyWeightingScale(points);
		    }
            pictures = GetConvertedSymbolPoints(pictures, points);

            ScatterShape shape = new ScatterShape();
            List<ISymbol> symbols = new List<ISymbol>();
            foreach (var symbolPoint in pictures)
            {
                // A Symbol that is not a string gives a null id, which is passed to the provider
                // as it is.
                string id = symbolPoint.Symbol as string;
                IGifPictureVM source = pictureProvider.GetGifPictureVm(id);

                // Each picture is set to a square of the requested size, the same value the
                // scatter shape gets as SymbolSize below.
                source.Height = size;
                source.Width = size;

                // The y value comes from HlIntensity of the merged point, after the conversions
                // above.
                PmmSymbol lbl = new PmmSymbol(symbolPoint.Point.Frequency, symbolPoint.Point.HlIntensity, source);
                symbols.Add(lbl);
            }
            shape.SymbolSize = size;
            shape.UseCenterConversion = true;
            shape.SetSymbols(symbols);
            return shape;
        }
    }
}
