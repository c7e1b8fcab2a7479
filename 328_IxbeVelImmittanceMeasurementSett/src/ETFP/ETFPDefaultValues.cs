/*
 * Supplies fixed ETFP default values: sweep speed 50, sweep direction UpDows, pressure limits of
 * -100.0 and 100.0, and an initial max time of s30.
 */
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.MeasurementSettings.ETFP
{
    class ETFPDefaultValues
    {
        internal int SweepSpeedDefault()
        {
            return 50;
        }

        internal SweepDirection GetSweepDirectionDefault()
        {
            return SweepDirection.UpDows;
        }

        internal double GetNegativePressureDefault()
        {
            return -100.0;
        }

        internal double GetPositivePressureDefault()
        {
            return 100.0;
        }

        /// <summary>
        /// Static, unlike the other defaults, so it is read without creating an instance.
        /// </summary>
        internal static InitialMaxTime InitialMaxTimeDefault
        {
            get { return InitialMaxTime.s30; }
        }
    }
}
