/*
 * Wraps one frequency with an input and an output value, which go to the BasePoint constructor and
 * are read back through the read-only IBasePoint properties.
 */
namespace IxbeVel.Pmm.ExternalReportingDataProvider
{
    internal class MeasurementPoint : BasePoint, IBasePoint
    {
        public MeasurementPoint(int frequency, int input, int output) : base(frequency, input, output)
        {
        }
        #region IBasePoint interface
        public int Frequency { get { return _frequency; } }
        /// <summary>
        /// Input and Output are exposed as double even though the constructor takes int values.
        /// </summary>
        public double Input { get { return _input; } }
        public double Output { get { return _output; } }
        #endregion
    }
}
