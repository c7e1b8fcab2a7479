/*
 * Holds one legend entry for display: a curve id, a brush for its colour and a text describing its
 * measurement. Values are stored through the base class GetValue/SetValue by property name, and
 * the private setters mean only the constructor fills them.
 */
using System.Windows.Media;
using NorsaVel.WpfMvvm;

namespace IxbeVel.Pmm.SpeechMappingPresentation.ViewModel.SpeechMappingLegend
{
    public class SpeechMappingLegendRow : ViewModelBase
    {
        public int CurveId
        {
            get { return GetValue<int>("CurveId"); }
            private set { SetValue("CurveId", value); }
        }

        public Brush CurveColor
        {
            get { return GetValue<Brush>("CurveColor"); }
            private set { SetValue("CurveColor", value); }
        }

        public string MeasurementDescription
        {
            get { return GetValue<string>("MeasurementDescription"); }
            private set { SetValue("MeasurementDescription", value); }
        }

        public SpeechMappingLegendRow(int curveId, System.Drawing.Color curveColor, string measurementDescription)
        {
            CurveId = curveId;
            // The incoming colour is a System.Drawing type, so it is converted and wrapped in a
            // WPF brush for the view to use.
            CurveColor = new SolidColorBrush(ToColor(curveColor));
            MeasurementDescription = measurementDescription;
        }

        private System.Windows.Media.Color ToColor(System.Drawing.Color color)
        {
            // Copies all four channels unchanged, e.g. A=255, R=255, G=0, B=0 becomes opaque red.
            return System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
        }
    }
}
