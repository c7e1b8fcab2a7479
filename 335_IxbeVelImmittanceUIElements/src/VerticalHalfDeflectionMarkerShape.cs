/*
 * A deflection marker that also exposes its X converter's value-to-screen mapping to outside
 * callers.
 */
namespace IxbeVel.Immittance.UIElements
{
   public class VerticalHalfDeflectionMarkerShape : VerticalDeflectionMarkerShape
   {
      public double MarkerShapeConvertToView(double value)
      {
            return base.XConverter.ConvertToView(value);
      }
   }
}
