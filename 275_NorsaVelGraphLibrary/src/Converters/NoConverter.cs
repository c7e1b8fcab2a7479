/*
 * Identity converter: values pass through unchanged both ways, the view range argument is ignored,
 * scale and range both report 1, and any other NoConverter counts as equal.
 */
namespace NorsaVel.GraphLibrary.Converters
{
    public class NoConverter : IGraphViewConverter
    {
        public double ConvertToView(double value)
        {
            return ConvertToView(value, 1);
        }

        public double ConvertToView(double value, double viewRange)
        {
            return value;
        }

        public double ConvertFromView(double value)
        {
            return value;
        }

        public double AxisScale => 1;
        public double ViewRange => 1;

        public bool NearlyEquals(IGraphViewConverter other)
        {
            return other is NoConverter;
        }
    }
}
