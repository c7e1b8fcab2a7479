/*
 * Mutable holder for one probe mode's tymp parameters, written key by key by the query model's
 * SetSettings and read through ITympProbeSettings.
 */
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface.Tymp;

namespace IxbeVel.Immittance.MeasurementSettings
{
    public sealed class TympProbeSettings : ITympProbeSettings
    {
        private int _pumpSpeed;

        /// <summary>
        /// Every setter, this one included, stores the value as given, with no range check.
        /// </summary>
        public int PumpSpeed
        {
            get { return _pumpSpeed; }
            set
            {
                _pumpSpeed = value;
            }
        }

        public SweepDirection SweepDirection
        {
            get;
            set;
        }

        public int MinimumPressure
        {
            get;
            set;
        }

        public int MaximumPressure
        {
            get;
            set;
        }

        public TympMeasurementStopCriteria StopCriterium
        {
            get;
            set;
        }

        public bool TympTypeCalculationEnabled
        {
            get;
            set;
        }
    }
}
