using System.Windows.Media;
using NorsaVel.WpfMvvm;

namespace IxbeVel.Audiometry.SpeechPresentation.ViewModel.CompactSpeechLegendTable
{
    /// <summary>
    /// One legend cell: the speech symbol and the brush it is drawn with.
    /// </summary>
    public class SpeechLegendCompact : ViewModelBase
    {
        public object Symbol
        {
            get { return GetValue<object>("Symbol"); }
            set { SetValue<object>("Symbol", value); }
        }

        public Brush Color
        {
            get { return GetValue<Brush>("Color"); }
            set { SetValue<Brush>("Color", value); }
        }

        public SpeechLegendCompact(object symbol, Brush color)
        {
            Symbol = symbol;
            Color = color;
        }
    }
}
