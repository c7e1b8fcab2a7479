/*
 * Event raised when a reflex curve stops. Three constructors set IsCurveComplete and
 * LastCurveInSequence in different ways, and only the full form carries measured results.
 */
using System.Numerics;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.TestModel.Interface.Reflex
{
    public sealed class ReflexCurveStoppedEvent
    {
        /// <summary>
        /// Full result form: stores deflection, baseline, half-deflection time, threshold status
        /// and the sequence and verification flags, and marks the curve complete.
        /// </summary>
        public ReflexCurveStoppedEvent(AggregateId id, Complex deflection, bool lastCurveInSequence, bool verificationNeeded, ThresholdStatus thresholdStatus, Complex baseline, double halfDeflectionTime)
        {
            Id = id;
            Deflection = deflection;
            LastCurveInSequence = lastCurveInSequence;
            VerificationNeeded = verificationNeeded;
            ThresholdStatus = thresholdStatus;
            IsCurveComplete = true;
            Baseline = baseline;
            HalfDeflectionTime = halfDeflectionTime;
        }

        /// <summary>
        /// Interrupted form: IsCurveComplete is false, and every result field keeps its default,
        /// such as a zero Complex for Deflection and Baseline.
        /// </summary>
        public ReflexCurveStoppedEvent(AggregateId id)
        {
            Id = id;
            IsCurveComplete = false;
        }

        /// <summary>
        /// Marks the curve both complete and last in its sequence, while deflection, baseline,
        /// threshold status and timing all stay at their defaults.
        /// </summary>
        public ReflexCurveStoppedEvent(AggregateId id, Ear ear)
        {
            Id = id;
            IsCurveComplete = true;
            LastCurveInSequence = true;
        }

        public Complex Baseline { get; private set; }
        public bool IsCurveComplete { get; private set; }
        public AggregateId Id { get; private set; }
        public Complex Deflection { get; private set; }
        public bool LastCurveInSequence { get; private set; }
        public bool VerificationNeeded { get; private set; }
        public ThresholdStatus ThresholdStatus { get; private set; }
        public double HalfDeflectionTime { get; private set;}
    }
}
