/*
 * A graph layer that always reports itself visible and ignores converter updates; its two
 * percentage-converter flags are plain settable properties with no behaviour attached here.
 */
using NorsaVel.GraphLibrary;
using NorsaVel.WpfMvvm;

namespace IxbeVel.Immittance.UIElements.Shapes
{
    public class CursorShape : ViewModelBase, IGraphLayer
    {
        public bool XAxisUsePercentageConverter { get; set; }

        public bool YAxisUsePercentageConverter { get; set; }

        public void UpdateConverters(IGraphViewConverter xConverter, IGraphViewConverter yConverter)
        {
        }

        public bool IsVisibleShape => true;
    }
}
