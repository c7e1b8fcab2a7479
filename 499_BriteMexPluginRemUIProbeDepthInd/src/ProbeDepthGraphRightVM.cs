/*
 * Mirror of the left view model: same 0 to 30 by 0 to 1 axes, but its one arrow shape sits at X =
 * 30, the right end of the range.
 */
using BriteMex.Plugin.Rem.UI.ProbeDepthIndicator.Shapes;
using BriteMex.Plugin.Rem.UI.ProbeDepthIndicator.Converters;

namespace BriteMex.Plugin.Rem.UI.ProbeDepthIndicator
{
    public class ProbeDepthGraphRightVM : XYGraphVMBase
    {
        public ProbeDepthGraphRightVM()
            : base("No debug string")
        {
            XMin = 0;
            XMax = 30;
            YMin = 0;
            YMax = 1;
            // X equals XMax and Y 0.5 is the midpoint of YMin to YMax, so the arrow rests at the
            // right edge, halfway up.
            UIElementShape arrowShape = new UIElementShape("No debug string") { ValuePoint = new System.Windows.Point(30, 0.5) };
            Shapes.Add(arrowShape);
        }

        //to make indicators flash adjacent to patch position
        public bool IsIndicatorFlashing
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        protected override IGraphViewConverter CreateXConverter(double width, double xMin, double xMax)
        {
            return new LinearGraphConverter(width, xMin, xMax, true, "No debug string");
        }
    }
}
