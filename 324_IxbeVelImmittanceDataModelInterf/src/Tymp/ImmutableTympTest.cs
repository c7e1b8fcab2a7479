/*
 * Read-only snapshot of an ITympTest. The constructor copies every interface property from a
 * source test, and private setters block later changes through this type, except for the publicly
 * settable TestId. It is data-contract serializable and travels inside TympCurvesDataReceivedEvent
 * and TympCurvesReceivedCommand. The mutating ITympTest members throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Runtime.Serialization;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;

namespace IxbeVel.Immittance.DataModel.Interface.Tymp
{
    /// <summary>
    /// A <see cref="IxbeVel.Immittance.DataModel.Interface.ITympTest"/>, which is immutable.
    /// </summary>
    [DataContract]
    public class ImmutableTympTest : ITympTest
    {
        #region Constructor, destructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="tympTest"> A <see cref="IxbeVel.Immittance.DataModel.Interface.ITympTest"/>, to be used as a base for this <see cref="IxbeVel.Immittance.DataModel.Interface.Tymp.ImmutableTympTest"/>. </param>
        public ImmutableTympTest(ITympTest tympTest)
        {
            // A null tympTest throws here, before any property is set.
            ProbeToneFrequency = tympTest.ProbeToneFrequency;
            // Keeps the source's own sequence object rather than copying its points. Changes made
            // in place to that sequence, such as TympTest.AddPointsToCurve on the source,
            // therefore show through this snapshot.
            Curve = tympTest.Curve;
            // Shares the same TympTestDerivedValues instance as the source, and that type has
            // public setters, so edits to it reach both objects.
            OriginalDerivedValues = tympTest.OriginalDerivedValues;
            IsRunning = tympTest.IsRunning;
            BaselineWhenRunning = tympTest.BaselineWhenRunning;
            TympTypeUser = tympTest.TympTypeUser;
            SweepSpeed = tympTest.SweepSpeed;
            SweepDirection = tympTest.SweepDirection;
            Included = tympTest.Included;
            HighSpeedWarning = tympTest.HighSpeedWarning;
            TppModifiedByUser = tympTest.TppModifiedByUser;
            TestId = tympTest.TestId;
            Ear = tympTest.Ear;
            DeviceName = tympTest.DeviceName;
            ProbeType = tympTest.ProbeType;
            DataLevel = tympTest.DataLevel;
            SerialNo = tympTest.SerialNo;
        }


        /// <summary>
        /// Leaves every property at its default, including a null Curve, for which NoOfPoints would
        /// throw.
        /// </summary>
        [Obsolete]
        public ImmutableTympTest()
        {
        }

        #endregion


        #region Public properties

        #region ITympTest members

        [DataMember] public int ProbeToneFrequency { get; private set; }
        [DataMember] public IEnumerable<AdmittancePressurePoint> Curve { get; private set; }

        /// <summary>
        /// Counts Curve again on every read through Enumerable.Count, which takes the count
        /// directly when the sequence is an ICollection.
        /// </summary>
        public int NoOfPoints => Curve.Count();

        [DataMember] public TympTestDerivedValues OriginalDerivedValues { get; private set; }
        [DataMember] public bool IsRunning { get; private set; }
        [DataMember] public Complex BaselineWhenRunning { get; private set; }
        [DataMember] public TympType? TympTypeUser { get; private set; }
        [DataMember] public TympSweepSpeed SweepSpeed { get; private set; }
        [DataMember] public SweepDirection SweepDirection { get; private set; }
        [DataMember] public bool Included { get; private set; }
        [DataMember] public bool HighSpeedWarning { get; private set; }
        [DataMember] public double? TppModifiedByUser { get; private set; }

        #endregion ITympTest members


        #region ITest members

        /// <summary>
        /// Unlike the other properties here, TestId has a public setter and can be reassigned after
        /// construction.
        /// </summary>
        [DataMember] public int TestId { get; set; }
        [DataMember] public Ear Ear { get; private set; }
        [DataMember] public string DeviceName { get; private set; }
        [DataMember] public ProbeType ProbeType { get; private set; }
        [DataMember] public int DataLevel { get; private set; }
        [DataMember] public string SerialNo { get; private set; }

        #endregion ITest members

        #endregion Public properties


        #region Public methods

        /// <summary>
        /// Always throws NotSupportedException, as do Clone and TypedClone below.
        /// </summary>
        public void AddPointsToCurve(IEnumerable<AdmittancePressurePoint> curve)
        {
            throw new NotSupportedException();
        }


        public object Clone()
        {
            throw new NotSupportedException();
        }


        public ITympTest TypedClone()
        {
            throw new NotSupportedException();
        }

        #endregion Public methods
    }
}
