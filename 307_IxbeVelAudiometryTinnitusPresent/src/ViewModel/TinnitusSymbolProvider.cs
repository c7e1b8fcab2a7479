/*
 * Creates graph symbols for tinnitus results. GetSymbol combines an ear-dependent color and a line
 * thickness that depends on the symbol type into a XamlSymbolViewModel placed at the given
 * frequency and level. GetDateSymbol places a text label at a point. The provider holds no state,
 * so calls are independent and each returns a new symbol.
 */
using System;
using System.Windows.Media;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.GraphLibrary.Layers.Series;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.TinnitusPresentation.Interface;
using IxbeVel.Audiometry.TinnitusPresentation.TinnitusSymbols;

namespace IxbeVel.Audiometry.TinnitusPresentation.ViewModel
{
    [RegisterType(typeof(ITinnitusSymbolProvider))]
    [RegisterResource("TinnitusSymbols\\SymbolResources.xaml")]
    public class TinnitusSymbolProvider : ITinnitusSymbolProvider
    {
        public const string textSymbolName = "87.emf";
        public const string threasHoldSymbolName = "66.emf";

        public event EventHandler SymbolsUpdated;

        /// <summary>
        /// Constructor
        /// </summary>
        public TinnitusSymbolProvider()
        {
        }

        public ISymbol GetSymbol(double frequency, double level, TinnitusSymbolType tinnitusSymbolType,
            Ears ear)
        {
            XamlSymbolViewModel model = null;

            SolidColorBrush color = GetSymbolColor(ear);
            double thickness = GetSymbolThickness(tinnitusSymbolType);

            model = new XamlSymbolViewModel(tinnitusSymbolType, thickness, color);

            return new TinnitusSymbol(frequency, level, model);
        }

        public ISymbol GetDateSymbol(double frequency, double level, string text)
        {
            return new DateSymbol(frequency, level, text);
        }

        /// <summary>
        /// Both loudness-matching types get thickness 40 and PitchMatching_Checked gets 70; every
        /// other symbol type falls through to 0.
        /// </summary>
        private static double GetSymbolThickness(TinnitusSymbolType tinnitusSymbolType)
        {
            double ret = 0;
            switch (tinnitusSymbolType)
            {
                case TinnitusSymbolType.LoudnessMatching_ToLoudFound:
                case TinnitusSymbolType.LoudnessMatching_OkFound:
                    ret = 40;
                    break;

                case TinnitusSymbolType.PitchMatching_Checked:
                    ret = 70;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Left is blue, Right red and Binaural black; any other Ears value leaves the brush null,
        /// and that null is passed on to the symbol view model. Each call creates a new brush.
        /// </summary>
        private static SolidColorBrush GetSymbolColor(Ears ear)
        {
            SolidColorBrush ret = null;
            switch (ear)
            {
                case Ears.Left:
                    ret = new SolidColorBrush(Colors.Blue);
                    break;

                case Ears.Right:
                    ret = new SolidColorBrush(Colors.Red);
                    break;

                case Ears.Binaural:
                    ret = new SolidColorBrush(Colors.Black);
                    break;
            }

            return ret;
        }
    }
}
