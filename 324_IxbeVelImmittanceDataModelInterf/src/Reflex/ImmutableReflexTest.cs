/*
 * Frozen, serializable copy of a reflex test, including its ITest values. The copy constructor
 * reads every value once from another IReflexTest, and private setters then keep them fixed.
 * TestId is the only value that stays settable. The curve points are shared with the source rather
 * than copied. Mutation and cloning are refused with NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Runtime.Serialization;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using StimulusOutput = IxbeVel.Immittance.Interface.Reflex.StimulusOutput;

namespace IxbeVel.Immittance.DataModel.Interface.Reflex
{    
    [DataContract]
    public class ImmutableReflexTest : IReflexTest
    {
        /// <summary>
        /// Obsolete and empty: every value keeps its default, including a null Curve, DeviceName
        /// and SerialNo.
        /// </summary>
        [System.Obsolete]
        public ImmutableReflexTest()
        {
        }

        /// <summary>
        /// A null reflexTest throws on the first read. Values are read once, so later assignments
        /// on the source are not reflected here.
        /// </summary>
        public ImmutableReflexTest(IReflexTest reflexTest)
        {
            this.GroupId = reflexTest.GroupId;
            this.ProbeToneFrequency = reflexTest.ProbeToneFrequency;
            this.ReflexType = reflexTest.ReflexType;
            this.StimulusType = reflexTest.StimulusType;
            this.ReflexCriterion = reflexTest.ReflexCriterion;
            this.Pressure = reflexTest.Pressure;
            this.StimulusLevel = reflexTest.StimulusLevel;
            this.StimulusStartLevel = reflexTest.StimulusStartLevel;
            this.StimulusIncrementLevel = reflexTest.StimulusIncrementLevel;            
            this.StimulusMaxLevel = reflexTest.StimulusMaxLevel;
            this.StimulusOutput = reflexTest.StimulusOutput;
            this.PreTime = reflexTest.PreTime;
            this.StimTime = reflexTest.StimTime;
            this.PostTime = reflexTest.PostTime;
            this.ThresholdStatus = reflexTest.ThresholdStatus;
            this.ThresholdStatusDuringMeasurement = reflexTest.ThresholdStatusDuringMeasurement;
            this.Deflection = reflexTest.Deflection;
            this.HalfDeflectionTime = reflexTest.HalfDeflectionTime;
            this.MeasurementStart = reflexTest.MeasurementStart;
            // Only the reference is assigned, so this snapshot and the source share one curve
            // object. If that object is a deferred query, it runs again on each enumeration.
            this.Curve = reflexTest.Curve;
            this.Baseline = reflexTest.Baseline;
            this.IsRunning = reflexTest.IsRunning;
            this.Order = reflexTest.Order;

            // from ITest
            this.TestId = reflexTest.TestId;
            this.Ear = reflexTest.Ear;
            this.DeviceName = reflexTest.DeviceName;
            this.ProbeType = reflexTest.ProbeType;
            this.DataLevel = reflexTest.DataLevel;
            this.SerialNo = reflexTest.SerialNo;
        }

        [DataMember]
        public int GroupId { get; private set; }

        [DataMember]
        public int ProbeToneFrequency { get; private set; }

        [DataMember]
        public ReflexType ReflexType { get; private set; }

        [DataMember]
        public ReflexSignalType StimulusType { get; private set; }

        [DataMember]
        public double ReflexCriterion { get; private set; }

        [DataMember]
        public double Pressure { get; private set; }

        [DataMember]
        public double StimulusLevel { get; private set; }

        [DataMember]
        public double StimulusStartLevel { get; private set; }

        [DataMember]
        public double StimulusIncrementLevel { get; private set; }

        [DataMember]
        public double StimulusMaxLevel { get; private set; }

        [DataMember]
        public IxbeVel.Immittance.Interface.Reflex.StimulusOutput StimulusOutput { get; private set; }

        [DataMember]
        public double PreTime { get; private set; }

        [DataMember]
        public double StimTime { get; private set; }

        [DataMember]
        public double PostTime { get; private set; }

        [DataMember]
        public ThresholdStatus ThresholdStatus { get; private set; }

        [DataMember]
        public ThresholdStatus ThresholdStatusDuringMeasurement { get; private set; }

        /// <summary>
        /// Deflection and Baseline are complex here, while each curve point holds its magnitude and
        /// phase as doubles.
        /// </summary>
        [DataMember]
        public Complex Deflection { get; private set; }

        [DataMember]
        public double HalfDeflectionTime { get; private set; }

        /// <summary>
        /// ReflexTests orders tests by this value when it picks tests to store and when it picks a
        /// screening test.
        /// </summary>
        [DataMember]
        public DateTime MeasurementStart { get; private set; }

        [DataMember]
        public IEnumerable<DeflectionTimePoint> Curve { get; private set; }

        [DataMember]
        public Complex Baseline { get; private set; }

        /// <summary>
        /// ReflexTests leaves running tests out of TestsToStore and ranks them above finished tests
        /// when it picks a screening test.
        /// </summary>
        [DataMember]
        public bool IsRunning { get; private set; }

        [DataMember]
        public int Order { get; private set; }

        /// <summary>
        /// Unlike every other value, TestId has a public setter, so it can change after the
        /// snapshot is made.
        /// </summary>
        [DataMember]
        public int TestId { get; set; }

        [DataMember]
        public Immittance.Interface.Ear Ear { get; private set; }

        [DataMember]
        public string DeviceName { get; private set; }

        [DataMember]
        public Immittance.Interface.ProbeType ProbeType { get; private set; }

        [DataMember]
        public int DataLevel { get; private set; }

        [DataMember]
        public string SerialNo { get; private set; }

        public void AddPointsToCurve(IEnumerable<DeflectionTimePoint> points)
        {
            // Throws for any argument, so only the constructor or deserialization sets the curve.
            throw new NotSupportedException();            
        }

        public object Clone()
        {
            // Throws on every call, as TypedClone does. Each ReflexTests constructor calls
            // TypedClone on every test, so passing an instance of this class to one makes that
            // constructor throw.
            throw new NotSupportedException();
        }

        public IReflexTest TypedClone()
        {
            throw new NotSupportedException();
        }
    }
}
