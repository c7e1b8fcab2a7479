/*
 * Holds acceptance criteria for five fixed frequency bands plus a stop flag. A band can be reached
 * by position 0 to 4, by TeSeBand, or by enumerating all five in order. Both indexers map to the
 * same five properties, so position i and band value i + 1 return the same object.
 * AcceptanceCriteriaResult gives the outcome names, and TeAcceptanceCriteriaPerBand holds the
 * values stored for each band.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;

namespace IxbeVel.Oae.TeSeModel.Interface
{
    [DataContract]
    public class TeSeAcceptanceCriteria
    {
        public TeSeAcceptanceCriteria(
            TeAcceptanceCriteriaPerBand band1000,
            TeAcceptanceCriteriaPerBand band1500,
            TeAcceptanceCriteriaPerBand band2000,
            TeAcceptanceCriteriaPerBand band3000,
            TeAcceptanceCriteriaPerBand band4000,
            bool stopWhenAccepted)
        {
            Band1000 = band1000;
            Band1500 = band1500;
            Band2000 = band2000;
            Band3000 = band3000;
            Band4000 = band4000;
            StopWhenAccepted = stopWhenAccepted;
        }

        [DataMember]
        public TeAcceptanceCriteriaPerBand Band1000 { get; private set; }
        [DataMember]
        public TeAcceptanceCriteriaPerBand Band1500 { get; private set; }
        [DataMember]
        public TeAcceptanceCriteriaPerBand Band2000 { get; private set; }
        [DataMember]
        public TeAcceptanceCriteriaPerBand Band3000 { get; private set; }
        [DataMember]
        public TeAcceptanceCriteriaPerBand Band4000 { get; private set; }

        [DataMember]
        public bool StopWhenAccepted { get; private set; }

        /// <summary>
        /// Always 5; the empty private setter only gives the serializer a setter to call, and any
        /// value it writes is dropped.
        /// </summary>
        [DataMember]
        public int Count { get { return 5; } private set { } }

        /// <summary>
        /// Example: this[2] returns Band2000, while 5 or -1 throws IndexOutOfRangeException.
        /// </summary>
        public TeAcceptanceCriteriaPerBand this[int ix]
        {
            get
            {
                switch (ix)
                {
                    case 0: return Band1000;
                    case 1: return Band1500;
                    case 2: return Band2000;
                    case 3: return Band3000;
                    case 4: return Band4000;
                    default: throw new IndexOutOfRangeException("Only 0 .. 4 accepted");
                }
            }
        }

        /// <summary>
        /// Example: TeSeBand.f2kHz has value 3 and returns Band2000, the same object as this[2].
        /// Aliases such as B2000 share that value and hit the same case; Unknown, Overall and
        /// Wideband throw.
        /// </summary>
        public TeAcceptanceCriteriaPerBand this[TeSeBand band]
        {
            get
            {
                switch (band)
                {
                    case TeSeBand.f1kHz: return Band1000;
                    case TeSeBand.f1_5kHz: return Band1500;
                    case TeSeBand.f2kHz: return Band2000;
                    case TeSeBand.f3kHz: return Band3000;
                    case TeSeBand.f4kHz: return Band4000;
                    default: throw new IndexOutOfRangeException("Only TeSeBand.f1kHz .. TeSeBand.f4kHz accepted");
                }
            }
        }

        /// <summary>
        /// The class implements no IEnumerable interface, but foreach still binds to this public
        /// method; items arrive typed as object, in order from Band1000 to Band4000.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
            {
                yield return this[i];
            }
        }
    }

    public enum AcceptanceCriteriaResult
    {
        /// <summary>
        /// The aliases below share these values, so Pass, Passed and Accepted compare equal;
        /// turning a value back into a name may give any of the names that share it.
        /// </summary>
        NoAcceptanceCriteria = 0,
        NotAccepted = 1,
        Accepted = 2,
        // names the TE presentation (348) reads
        Undefined = NoAcceptanceCriteria,
        Passed = Accepted,
        // Names the OAE external reporting data provider (344) uses (aliases where the meaning is shown, else codes from 45056 up)
        Pass = Accepted, Fail = NotAccepted, None = NoAcceptanceCriteria,
    }

    [DataContract]
    public class TeAcceptanceCriteriaPerBand
    {
        /// <summary>
        /// Stores the three values as given; no range is checked.
        /// </summary>
        public TeAcceptanceCriteriaPerBand(
            bool selected,
            double minimumCrossCorrelation,
            double sNRatio)
        {
            Selected = selected;
            MinimumCrossCorrelation = minimumCrossCorrelation;
            SNRatio = sNRatio;
        }

        [DataMember]
        public bool Selected { get; private set; }
        [DataMember]
        public double MinimumCrossCorrelation { get; private set; }
        [DataMember]
        public double SNRatio { get; private set; }
    }
}
