/*
 * Maps each ear to the default brush used for its legend entries and holds a legend entry as a
 * content object and a brush. Both legend values are kept in the base class's keyed store through
 * GetValue and SetValue.
 */
using System.Windows;
using System.Windows.Media;
using NorsaVel.WpfMvvm;
using IxbeVel.Audiometry.Interface;

namespace IxbeVel.Audiometry.TonePresentation.ViewModel.ToneAudiogramLegend {
    static class Extension {
        public static Brush ToEarDefaultColor(this Ears ear) {
            switch (ear) {
                case Ears.LeftEar: return Brushes.Blue;
                case Ears.RightEar: return Brushes.Red;
                case Ears.BinauralEar: return Brushes.Black;
            }
            // Any Ears value not matched above also falls back to black, the same as binaural.
            return Brushes.Black;
        }
    }

    public class LegendViewModel : ViewModelBase {
        public object Content {
            get { return GetValue<object>("Content"); }
            set { SetValue<object>("Content", value); }
        }

        public Brush Color {
            get { return GetValue<Brush>("Color"); }
            set { SetValue<Brush>("Color", value); }
        }

        public LegendViewModel(object content, Brush color) {
            Content = content;
            Color = color;
        }
    }
}
