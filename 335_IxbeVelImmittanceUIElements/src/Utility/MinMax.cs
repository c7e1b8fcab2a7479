/*
 * An immutable pair of doubles holding a minimum and a maximum; the constructor does not check
 * their order.
 */
namespace IxbeVel.Immittance.UIElements.Utility
{
    public struct MinMax
    {
        public MinMax(double min, double max): this()
        {
            Min =  min;
            Max =  max;
        }

        public double  Min { get; private set; }
        public double Max { get; private set; }
    }
}
