/*
 * The contract for one reflex test. It covers probe tone frequency, reflex and stimulus type, and
 * a stimulus level ramp given by start, increment and maximum. It also covers timing before,
 * during and after the stimulus, two threshold statuses, and a deflection-time curve with complex
 * baseline and deflection. Like the other test contracts it is cloneable, offers a typed clone,
 * and lets points be appended to its curve.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;

namespace IxbeVel.Immittance.DataModel.Interface.Reflex
{
    public interface IReflexTest : ITest, ICloneable, IDependency
    {
        int GroupId { get; }
        int ProbeToneFrequency { get; }
        ReflexType ReflexType { get; }
        ReflexSignalType StimulusType { get; }
        double ReflexCriterion { get; }
        double Pressure { get; }
        double StimulusLevel { get; }
        double StimulusStartLevel { get; }
        double StimulusIncrementLevel { get; }
        double StimulusMaxLevel { get; }
        StimulusOutput StimulusOutput { get; }
        double PreTime { get; }
        double StimTime { get; }
        double PostTime { get; }
        ThresholdStatus ThresholdStatus { get; }
        ThresholdStatus ThresholdStatusDuringMeasurement { get; }
        /// <summary>
        /// Deflection and Baseline are System.Numerics.Complex values, each holding a real and an
        /// imaginary part.
        /// </summary>
        Complex Deflection { get; }
        double HalfDeflectionTime { get; }
        DateTime MeasurementStart { get; }
        IEnumerable<DeflectionTimePoint> Curve { get; }
        Complex Baseline { get; }

        IReflexTest TypedClone();
        void AddPointsToCurve(IEnumerable<DeflectionTimePoint> points);
        bool IsRunning { get; }
        int Order { get; }
    }
}
