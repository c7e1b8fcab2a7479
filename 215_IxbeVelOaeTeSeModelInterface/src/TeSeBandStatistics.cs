/*
 * Carries the computed figures for one band, together with its acceptance outcome and a
 * coefficient of determination derived from the correlation.
 */
using System.Runtime.Serialization;

namespace IxbeVel.Oae.TeSeModel.Interface
{
    [DataContract]
    public class TeSeBandStatistics
    {
        public TeSeBandStatistics(
            double frequency,
            double emissionStrength,
            double sNRatio, 
            double correlation, 
            AcceptanceCriteriaResult accepted)
        {
            Frequency = frequency;
            EmissionStrength = emissionStrength;
            SNRatio = sNRatio;
            Correlation = correlation;
            Accepted = accepted;
        }

        [DataMember]
        public double Frequency { get; protected set; }

        [DataMember]
        public double EmissionStrength { get; private set; }

        [DataMember]
        public double SNRatio { get; private set; }

        [DataMember]
        public double Correlation { get; private set; }

        [DataMember]
        public AcceptanceCriteriaResult Accepted { get; private set; }

        /// <summary>
        /// Computed on each read as Correlation squared times 100, so 0.9 gives 81 and -0.9 also
        /// gives 81; the empty setter lets the serializer write without any effect.
        /// </summary>
        [DataMember]
        public double CoefficientOfDetermination { get { return Correlation * Correlation * 100; } private set { } }
    }
}
