/*
 * Stimulus marker shapes: ResetPoints places a 20-pixel vertical segment at the converted Value,
 * centered on the converted CenterValue; the two subclasses only tell onset from offset.
 */
using NorsaVel.GraphLibrary;
using System.Windows;

namespace IxbeVel.Immittance.UIElements
{
    public class StimMarkerShape : VerticalMarkerShape
    {
        protected override void ResetPoints()
        {
            var sx = XConverter.ConvertToView(Value);

            // The ±10 offsets are screen pixels, applied after conversion.
            ScreenP1 = new Point(sx, YConverter.ConvertToView(CenterValue) - 10);
            ScreenP2 = new Point(sx, YConverter.ConvertToView(CenterValue) + 10);
        }

        public double CenterValue { get { return GetValue<double>(); } set { SetValue(value); } }
    }

    public class StimBeginShape : StimMarkerShape
    {
    }

    public class StimEndShape : StimMarkerShape
    {
    }
}
