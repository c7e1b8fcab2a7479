/*
 * A read-only snapshot of an IETFPTest, filled once from a source and serialized through its
 * DataMember properties. Every property except TestId has a private setter. AddPointsToCurve,
 * Clone and TypedClone each throw NotSupportedException, so the snapshot can be neither grown nor
 * copied through the interface.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.ETFP
{
    /// <summary>
    /// A etfp test with immutable properties for asynchronous access from the client view layer.
    /// </summary>
    [DataContract]
    public class ImmutableETFPTest : IETFPTest
    {
        [Obsolete]
        public ImmutableETFPTest()
        { }

        /// <summary>
        /// Reads every member from the source; a null source throws a NullReferenceException on the
        /// first line.
        /// </summary>
        public ImmutableETFPTest(IETFPTest source)
        {
            SweepSpeed = source.SweepSpeed;
            SweepDirection = source.SweepDirection;
            PositivePressure = source.PositivePressure;
            NegativePressure = source.NegativePressure;
            // Curve and TubeOpenings keep the source's sequence references, not copies. For an
            // ETFPTest source they are that test's live lists, so points added to it later show up
            // here too.
            Curve = source.Curve;
            TubeOpenings = source.TubeOpenings;

            TestId = source.TestId;
            Ear = source.Ear;
            DeviceName = source.DeviceName;
            ProbeType = source.ProbeType;
            DataLevel = source.DataLevel;
            SerialNo = source.SerialNo;
        }

        [DataMember]
        public int SweepSpeed { get; private set; }

        [DataMember]
        public SweepDirection SweepDirection { get; private set; }

        [DataMember]
        public double PositivePressure { get; private set; }

        [DataMember]
        public double NegativePressure { get; private set; }

        [DataMember]
        public IEnumerable<PressureTimePoint> Curve { get; private set; }

        [DataMember]
        public IEnumerable<ETFPTubeOpening> TubeOpenings { get; private set; }

        /// <summary>
        /// TestId alone has a public setter, because ITest declares TestId with a setter.
        /// </summary>
        [DataMember]
        public int TestId { get; set; }

        [DataMember]
        public Ear Ear { get; private set; }

        [DataMember]
        public string DeviceName { get; private set; }

        [DataMember]
        public ProbeType ProbeType { get; private set; }

        [DataMember]
        public int DataLevel { get; private set; }

        [DataMember]
        public string SerialNo { get; private set; }


        public void AddPointsToCurve(IEnumerable<PressureTimePoint> pressureTimePoints)
        {
            throw new NotSupportedException();
        }

        public object Clone()
        {
            throw new NotSupportedException();
        }

        public IETFPTest TypedClone()
        {
            throw new NotSupportedException();
        }
    }
}
