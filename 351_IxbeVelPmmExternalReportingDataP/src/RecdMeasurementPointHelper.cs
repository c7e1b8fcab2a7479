/*
 * Holds a frequency with a coupler value and a real-ear value, passed to BasePoint and read back
 * through read-only properties.
 */
namespace IxbeVel.Pmm.ExternalReportingDataProvider
{
    internal class RecdMeasurementPointHelper : BasePoint, IBasePoint
    {
        #region IBasePoint interface
        public int Frequency { get { return _frequency; } }
        /// <summary>
        /// The coupler value sits in the base input slot and the real-ear value in the output slot,
        /// in the same order as the constructor arguments.
        /// </summary>
        public double CouplerValue { get { return _input; } }
        public double RealEarValue { get { return _output; } }
        #endregion

        public RecdMeasurementPointHelper(int frequency, int couplerValue, int realEarValue) : base(frequency, couplerValue, realEarValue)
        {
        }
    }
}
