/*
 * A value type for one point on a frequency/intensity plot, optionally tagged with a symbol
 * object.
 */
namespace IxbeVel.Common.GlobalConfigurationModel.Interface
{
    public struct HlPoint
    {
        public double HlIntensity
        {
            get; set;
        }
        public double Frequency
        {
            get; set;
        }
        public object Symbol
        {
            get; set;
        }


        /// <summary>
        /// Passes frequency first and intensity second, with a null symbol.
        /// </summary>
        public HlPoint(double frequency, double intensity) : this(frequency, intensity, null) { }
        /// <summary>
        /// Chaining to this() zeroes every field before the auto-properties are assigned.
        /// </summary>
        public HlPoint(double frequency, double intensity, object symbol) : this()
        {
            Frequency = frequency;
            HlIntensity = intensity;
            Symbol = symbol;
        }
    }
}
