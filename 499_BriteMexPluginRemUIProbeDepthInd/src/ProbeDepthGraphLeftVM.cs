/*
 * View model for the left probe depth graph: it fixes the axes at 0 to 30 by 0 to 1 and puts one
 * arrow shape at the left end, halfway up.
 */
using BriteMex.Plugin.Rem.UI.ProbeDepthIndicator.Shapes;
using BriteMex.Plugin.Rem.UI.ProbeDepthIndicator.Converters;
using System.Windows;

namespace BriteMex.Plugin.Rem.UI.ProbeDepthIndicator
{
    public class ProbeDepthGraphLeftVM : XYGraphVMBase
    {
        public ProbeDepthGraphLeftVM()
            : base("No debug string")
        {
            XMin = 0;
            XMax = 30;
            YMin = 0;
            YMax = 1;
            UIElementShape arrowShape = new UIElementShape("No debug string") { ValuePoint = new System.Windows.Point(0, 0.5) };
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
            // Passes false for the flag that the base class and the right view model pass as true,
            // so only the left graph builds its X converter with this setting.
            return new LinearGraphConverter(width, xMin, xMax, false, "No debug string");
        }
    }
}
