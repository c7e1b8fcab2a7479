/*
 * The contract for one tympanometry test: probe tone frequency, an admittance-pressure curve with
 * its point count, and the original derived values. It also holds sweep speed and direction, an
 * included flag, a high-speed warning, nullable user overrides TympTypeUser and TppModifiedByUser,
 * and a running state with a complex baseline. It is cloneable, offers a typed clone, and lets
 * points be appended to its curve.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;

namespace IxbeVel.Immittance.DataModel.Interface.Tymp
{
    public interface ITympTest : ITest, ICloneable, IDependency
    {
        void AddPointsToCurve(IEnumerable<AdmittancePressurePoint> apPoints);

        int ProbeToneFrequency { get; }
        IEnumerable<AdmittancePressurePoint> Curve { get; }
        int NoOfPoints { get; }
        TympTestDerivedValues OriginalDerivedValues { get; }

        bool IsRunning { get; }
        Complex BaselineWhenRunning { get; }

        TympType? TympTypeUser { get; }
        TympSweepSpeed SweepSpeed { get; }
        SweepDirection SweepDirection { get; }

        bool Included { get; }
        bool HighSpeedWarning { get; }
        double? TppModifiedByUser { get; }

        ITympTest TypedClone();
    }
}
