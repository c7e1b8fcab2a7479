/*
 * Event payloads for pressure and probe-check notifications. Each class stores its constructor
 * arguments in properties with private setters, so a payload cannot be changed after it is built.
 * ProbeCheckStartedEvent carries no data: its type alone signals that a probe check has begun. The
 * two pressure events are excluded from code-coverage measurement.
 */
using IxbeVel.Immittance.Interface;
using System;
using System.Diagnostics.CodeAnalysis;

namespace IxbeVel.Immittance.Zodiac.Presentation
{
    [ExcludeFromCodeCoverage]
    public class PressureGaugeReadingEvent
    {
        #region Constructor

        /// <summary>
        /// The target pressure is an integer while the two averages are doubles; the unstable flag
        /// is stored as the caller passes it and is not derived from the readings here.
        /// </summary>
        public PressureGaugeReadingEvent(Int32 targetPressure, Double deviceAvgPressure, Double probeAvgPressure, Boolean unstable)
        {
            this.TargetPressure = targetPressure;
            this.DeviceAvgPressure = deviceAvgPressure;
            this.ProbeAvgPressure = probeAvgPressure;
            this.Unstable = unstable;
        }

        #endregion

        #region Properties

        public Int32 TargetPressure
        {
            get;
            private set;
        }

        public Double DeviceAvgPressure
        {
            get;
            private set;
        }

        public Double ProbeAvgPressure
        {
            get;
            private set;
        }

        public Boolean Unstable
        {
            get;
            private set;
        }

        #endregion
    }

    [ExcludeFromCodeCoverage]
    public class PressureReadingEvent
    {
        #region Constructor

        /// <summary>
        /// One timed sample of target, probe and pump pressure; all values are stored as given,
        /// with no checks or unit conversion.
        /// </summary>
        public PressureReadingEvent(double time, double targetPressure, double probePressure, double pumpPressure)
        {
            this.Time = time;
            this.TargetPressure = targetPressure;
            this.ProbePressure = probePressure;
            this.PumpPressure = pumpPressure;
        }

        #endregion

        #region Properties

        public double Time
        {
            get;
            private set;
        }

        public double TargetPressure
        {
            get;
            private set;
        }

        public double ProbePressure
        {
            get;
            private set;
        }

        public double PumpPressure
        {
            get;
            private set;
        }

        #endregion
    }

    public class ProbeCheckResultEvent
    {
        #region Constructor

        /// <summary>
        /// The result is stored as passed, and null is not rejected.
        /// </summary>
        public ProbeCheckResultEvent(ProbeCheckResult result)
        {
            this.Result = result;
        }

        #endregion

        #region Properties

        public ProbeCheckResult Result
        {
            get;
            private set;
        }

        #endregion
    }

    /// <summary>
    /// A payload with no members: subscribers react to the event's arrival alone.
    /// </summary>
    public class ProbeCheckStartedEvent
    {

    }
}
