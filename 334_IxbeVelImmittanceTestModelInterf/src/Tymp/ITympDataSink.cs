/*
 * Callback interface a tymp device reports to. A curve starts with ear, probe tone, sweep speed
 * and direction, probe type, and whether tymp type is calculated. It then receives point batches
 * and ends either completed or aborted, while stored tests arrive with their date.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;

namespace IxbeVel.Immittance.TestModel.Interface.Tymp
{
    public interface ITympDataSink
    {
        void TympCurveStarted(Ear ear, int probeToneFrequency, TympSweepSpeed sweepSpeed, SweepDirection sweepDirection, ProbeType probetype, bool tympTypeCalculationEnabled);
        void TympPointsMeasured(List<AdmittancePressurePoint> curve);
        /// <summary>
        /// Passes the high-speed warning flag at the moment the curve completes.
        /// </summary>
        void TympCurveCompleted(bool HighSpeedWarning);
        void TympCurveAborted();
        void TympCurvesReceived(List<ITympTest> tests, DateTime dateOfMeasurement);
    }
}
