/*
 * Callback interface a reflex device reports to. Each curve starts with ear, probe type and
 * measurement conditions, receives point batches, may pause at a stimulus level, and ends either
 * completed or aborted. Stored tests, threshold verification requests, Y-monitoring completion and
 * group id updates arrive through separate calls.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using IxbeVel.Immittance.DataModel.Interface.Reflex;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;

namespace IxbeVel.Immittance.TestModel.Interface.Reflex
{
    public interface IReflexDataSink
    {
        void ReflexCurveStarted(Ear ear, ProbeType probetype, IReflexMeasCond reflexMeasCond);
        void ReflexPointsMeasured(List<AdmittanceTimePoint> curve);
        void ReflexMeasurementPaused(double level);
        /// <summary>
        /// Reports the complex deflection and baseline, whether this curve closes a sequence,
        /// whether verification is needed, the threshold status, and the half-deflection time.
        /// </summary>
        void ReflexCurveCompleted(Complex deflection, bool lastCurveInSequence, bool verificationNeeded, ThresholdStatus thresholdStatus, Complex baseline, double halfDeflectionTime);
        void YMonitoringCurveCompleted();
        void ReflexCurveAborted();
        void ReflexCurvesReceived(List<IReflexTest> tests, DateTime dateOfMeasurement);
        void ThresholdVerification(StimulusOutput stimulusOutput, ReflexSignalType reflexSignalType, double stimulusLevel, ThresholdVerification thresholdVerification);
        void UpdateGroupId();
    }
}
