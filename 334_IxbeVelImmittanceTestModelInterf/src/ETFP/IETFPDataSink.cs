/*
 * Callback interface an ETFP device reports to. A curve starts with its ear, sweep speed,
 * direction and pressure limits, receives batches of points, and then ends either completed with
 * its tube openings or aborted. Stored tests arrive separately, together with their measurement
 * date.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Immittance.DataModel.Interface.ETFP;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.TestModel.Interface.ETFP
{
    public interface IETFPDataSink
    {
        void ETFPCurveStarted(Ear ear, int sweepSpeed, SweepDirection sweepDirection, double positivePressure, double negativePressure);
        void ETFPPointsMeasured(List<PressureTimePoint> curve);
        void ETFPCurveCompleted(List<ETFPTubeOpening> tubeOpenings);
        void ETFPCurveAborted();
        void ETFPCurvesReceived(List<IETFPTest> tests, DateTime dateOfMeasurement);
    }
}
