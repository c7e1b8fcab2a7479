/*
 * Draws tinnitus pitch and loudness matches as scatter symbols on the audiogram. For each
 * evaluation, the chosen ear's result and the binaural result each go through
 * AddTinnitusSingleEval, which builds a one-point curve from the pitch frequency and loudness
 * level, converts it to SPL or to the frequency-weighting scale when asked, and makes a symbol
 * only for valid evaluations. GetSymbol colors each symbol by ear and sets its thickness by symbol
 * type, wrapping both in a TinnitusSymbolProvider, which SymbolTemplateSelector matches to the
 * DynamicTextSymbolTemplate resource.
 */
namespace IxbeVel.Pmm.CommonPresentation.Overlays
{
    using Jalvetro.Framework.DI.Interface.Register;
    using NorsaVel.WpfMvvm;
    using IxbeVel.Audiometry.Interface;
    using IxbeVel.Audiometry.TinnitusModel.Interface;
    using IxbeVel.Pmm.CommonPresentation.Interface;
    using IxbeVel.Pmm.FreeStyleConfigurationModel.Interface;
    using IxbeVel.Pmm.Interface;
    using Ear = IxbeVel.Pmm.Interface.Ear;
    using IxbeVel.Pmm.PmmConfigurationModel.Interface;
    using ValdaVan.Modules.Common.Hl2Spl.HlSplConverter.Interface;
    using NorsaVel.GraphLibrary;
    using NorsaVel.GraphLibrary.Layers.Series;
    using NorsaVel.GraphLibrary.Shape;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Media;

    public class TinnitusOverlay : AudiogramOverlay
    {
        public IGraphLayer GetOverlay(IHlSplConversionProvider hlSplConversionProvider, Ear earValue, FittingMode fittingMode, TinnitusTest tinnitusTest, Scale scale)
        {
            return GetOverlay(hlSplConversionProvider, earValue, fittingMode, tinnitusTest, scale, FrequencyWeighting.NoFrequencyWeighting);
        }

        public IGraphLayer GetOverlay(IHlSplConversionProvider hlSplConversionProvider, Ear earValue, FittingMode fittingMode, TinnitusTest tinnitusTest, Scale scale, FrequencyWeighting frequencyWeighting)
        {
            // A missing evaluation list gives no layer at all, whereas an empty list gives an
            // empty scatter shape.
            if (tinnitusTest.EvaluationList == null)
            {
                return null;
            }

            var scatterShape = new ScatterShape();
            Ears rearGraphEar;
            TinnitusEvalSingle eval;

            var symbols = new List<ISymbol>();

            foreach (var item in tinnitusTest.EvaluationList)
            {
                // Any ear value other than Ear.Left selects the right-ear result and the right-ear
                // color.
                if (earValue == Ear.Left)
                {
                    rearGraphEar = Ears.Left;
                    eval = item.Left;
                }
                else
                {
                    rearGraphEar = Ears.Right;
                    eval = item.Right;
                }

                var symbol = this.AddTinnitusSingleEval(eval, rearGraphEar, fittingMode, hlSplConversionProvider, scale, frequencyWeighting);

                if (symbol != null)
                {
                    symbols.Add(symbol);
                }

                // The binaural result is added for every item whichever ear is shown, and is drawn
                // in the Both color.
                eval = item.Binaural;

                symbol = this.AddTinnitusSingleEval(eval, Ears.Both, fittingMode, hlSplConversionProvider, scale, frequencyWeighting);

                if (symbol != null)
                {
                    symbols.Add(symbol);
                }
            }

            scatterShape.SetSymbols(symbols);
            scatterShape.UseCenterConversion = true;
            // One fixed size of 10 applies to the whole shape; the per-symbol thickness set in
            // GetSymbol is separate from it.
            scatterShape.SymbolSize = 10;

            return scatterShape;
        }

        private ISymbol AddTinnitusSingleEval(TinnitusEvalSingle evalData, Ears rearGraphEar, FittingMode fittingMode, IHlSplConversionProvider hlSplConversionProvider, Scale scale, FrequencyWeighting FrequencyWeighting)
        {
            ISymbol xSymbol = null;
            // Ears.Both maps to Ear.Right here, so binaural points are converted to SPL as
            // right-ear points.
            Ear earValue = Ears.Left == rearGraphEar ? Ear.Left : Ear.Right;
            // A missing pitch or loudness match becomes NaN, so a point can carry just one known
            // coordinate.
            var frequency = evalData.PitchMatching != null ? evalData.PitchMatching.Frequency : double.NaN;
            var level = evalData.LoudnessMatching != null ? evalData.LoudnessMatching.Level : double.NaN;
            var curvePoints = this.ToCurvePoints(frequency, level);

            if (scale == Scale.Spl)
            {
                // Conversion is skipped only when both coordinates are NaN; a point with a single
                // NaN coordinate is still passed to the provider.
                if (!double.IsNaN(frequency) || !double.IsNaN(level))
                {
                    curvePoints = hlSplConversionProvider.Hl2Spl(curvePoints, earValue, fittingMode, IntermediatePoints.No);

                    if (curvePoints == null)
                    {
                        throw new HlSplConversionException(Scale.Hl);
                    }
                }
            }

            if (FrequencyWeighting == FrequencyWeighting.FrequencyWeighting)
            {
                if (!double.IsNaN(frequency) || !double.IsNaN(level))
                {
                    curvePoints = IxbeVel.Pmm.CommonPresentation.Utility.PmmUtility.ConvertToFrequencyWeightingScale(curvePoints);
                }
            }

            // A symbol is made only if IsValid passes and the first point still has a number in at
            // least one coordinate; otherwise null is returned and the caller drops it. Every
            // symbol made here is of the unselected type.
            if (evalData.IsValid())
            {
                if (!double.IsNaN(curvePoints.FirstOrDefault().Frequency) || !double.IsNaN(curvePoints.FirstOrDefault().Level))
                {
                    xSymbol = this.GetSymbol(curvePoints.FirstOrDefault().Frequency, curvePoints.FirstOrDefault().Level, TinnitusSymbolType.UnselectedTinnitusSymbol, rearGraphEar);
                }
            }

            return xSymbol;
        }

        public ISymbol GetSymbol(double frequency, double level, TinnitusSymbolType tinnitusSymbolType, Ears ear)
        {
            TinnitusSymbolProvider symbolProvider = null;
            var symbolColor = GetSymbolColor(ear);
            var symbolThickness = GetSymbolThickness(tinnitusSymbolType);
            symbolProvider = new TinnitusSymbolProvider(tinnitusSymbolType, symbolColor, symbolThickness);

            return new PmmSymbol(frequency, level, symbolProvider);
        }

        /// <summary>
        /// Unselected and narrow-band-noise symbols get 40, selected ones 70, and any other type 0.
        /// </summary>
        private static double GetSymbolThickness(TinnitusSymbolType tinnitusSymbolType)
        {
            double symbolThickness = 0;

            switch (tinnitusSymbolType)
            {
                case TinnitusSymbolType.UnselectedTinnitusSymbol:
                case TinnitusSymbolType.TinnitusBandNarrowBandNoise:
                    symbolThickness = 40;
                break;
                case TinnitusSymbolType.SelectedTinnitusSymbol:
                    symbolThickness = 70;
                break;
            }

            return symbolThickness;
        }

        /// <summary>
        /// Left is blue, right red and both black; any other value gives a null brush, which then
        /// becomes the provider's fill color.
        /// </summary>
        private static SolidColorBrush GetSymbolColor(Ears ear)
        {
            SolidColorBrush symbolColor = null;

            switch (ear)
            {
                case Ears.Left:
                    symbolColor = new SolidColorBrush(Colors.Blue);
                    break;
                case Ears.Right:
                    symbolColor = new SolidColorBrush(Colors.Red);
                    break;
                case Ears.Both:
                    symbolColor = new SolidColorBrush(Colors.Black);
                    break;
            }

            return symbolColor;
        }
    }

    /// <summary>
    /// Provides data binding for the table row dependent symbol resource file.
    /// </summary>
    [RegisterResourceAttribute(@"Overlays\SymbolResources.xaml")]
    public class TinnitusSymbolProvider : ViewModelBase
    {
        /// <summary>
        /// Each property stores its value under a key that differs from its own name: SymbolType
        /// under "Data", FillColor under "TextColor" and Thickness under "Size".
        /// </summary>
        public object SymbolType
        {
            get
            {
                return this.GetValue<object>("Data");
            }

            set
            {
                this.SetValue<object>("Data", value);
            }
        }

        public SolidColorBrush FillColor
        {
            get
            {
                return this.GetValue<SolidColorBrush>("TextColor");
            }

            set
            {
                this.SetValue<SolidColorBrush>("TextColor", value);
            }
        }

        public double Thickness
        {
            get
            {
                return this.GetValue<double>("Size");
            }

            set
            {
                this.SetValue<double>("Size", value);
            }
        }

        /// <summary>
        /// Sets all three values once; GetSymbol creates a new provider for every symbol.
        /// </summary>
        public TinnitusSymbolProvider(TinnitusSymbolType data, SolidColorBrush color, double size)
        {
            this.SymbolType = data;
            this.FillColor = color;
            this.Thickness = size;
        }
    }
}
