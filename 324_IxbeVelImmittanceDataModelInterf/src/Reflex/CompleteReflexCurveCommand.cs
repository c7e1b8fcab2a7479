/*
 * Command that closes one reflex curve and carries its results: a complex baseline and deflection,
 * the threshold status, the half-deflection time, and flags for the last curve in a group and for
 * needed verification.
 */
using System.Numerics;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.Reflex
{
    public class CompleteReflexCurveCommand : IxbeVel.Immittance.Interface.CommandBase<ReflexId>
    {
        /// <summary>
        /// Stores each argument unchanged; nothing here checks ranges or how baseline and
        /// deflection relate.
        /// </summary>
        public CompleteReflexCurveCommand(TransactionId transactionId, ReflexId reflexId, Complex deflection,
            bool lastCurveInGroup, bool verificationNeeded, ThresholdStatus thresholdStatus, Complex baseline, double halfDeflectionTime)
            : base(transactionId, reflexId)
        {
            this.Deflection = deflection;
            this.LastCurveInGroup = lastCurveInGroup;
            this.VerificationNeeded = verificationNeeded;
            this.ThresholdStatus = thresholdStatus; 
            this.Baseline = baseline;
            this.HalfDeflectionTime = halfDeflectionTime;
        }

        public Complex Baseline { get; private set; }

        /// <summary>
        /// Deflection stays complex here, unlike the magnitude and phase doubles of
        /// DeflectionTimePoint.
        /// </summary>
        public Complex Deflection { get; private set; }

        public bool LastCurveInGroup { get; private set; }

        public bool VerificationNeeded { get; private set; }

        public ThresholdStatus ThresholdStatus { get; private set; }

        public double HalfDeflectionTime { get; private set; }
    }
}
