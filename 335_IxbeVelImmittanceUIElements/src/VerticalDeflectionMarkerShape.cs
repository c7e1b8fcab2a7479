/*
 * A vertical marker that spans the full plot height. Both screen points use the converted X of
 * Value, with Y running from 0 to the Y view range.
 */
using System.Windows;

namespace IxbeVel.Immittance.UIElements
{
   public abstract class VerticalDeflectionMarkerShape : VerticalMarkerShape
   {


      protected override void ResetPoints()
      {
         double val = XConverter.ConvertToView(Value);
         ScreenP1 = new Point(val, 0);
         ScreenP2 = new Point(val, YConverter.ViewRange);
      }
   }
}
