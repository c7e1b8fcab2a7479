/*
 * Value pairing a probe tone frequency with a curve number, both set through the constructor.
 */
namespace IxbeVel.Immittance.DataController.Interface.Tymp
{
    public struct TympInfo
    {
        /// <summary>
        /// Chaining to this() assigns every field before the properties are set.
        /// </summary>
        public TympInfo(int probeToneFrequency, int curveNumber) : this()
        {
            ProbeToneFrequency = probeToneFrequency;
            CurveNumber = curveNumber;
        }

        public int CurveNumber { get; private set; }
        public int ProbeToneFrequency { get; private set; }
    }
}
