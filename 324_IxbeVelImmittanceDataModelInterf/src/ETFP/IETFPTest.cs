/*
 * The contract for an ETFP test: sweep speed and direction, pressure limits, a pressure-time curve
 * and tube openings, all read-only, plus AddPointsToCurve and a typed clone. ETFPTest implements
 * it mutably, and ImmutableETFPTest implements it as a snapshot.
 */
using System;
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.ETFP
{
    public interface IETFPTest : ITest, ICloneable, IDependency
    {
        void AddPointsToCurve(IEnumerable<PressureTimePoint> pressureTimePoints);

        int SweepSpeed { get; }
        SweepDirection SweepDirection { get; }
        double PositivePressure { get; }
        double NegativePressure { get; }
        IEnumerable<PressureTimePoint> Curve { get; }
        IEnumerable<ETFPTubeOpening> TubeOpenings { get; }

        IETFPTest TypedClone();
    }
}
