/*
 * Extends the common DP setup with sweep settings: lower and upper frequency, L1 and L2, points
 * per octave, and an optional explicit frequency list. It also adds pass percentages and stop
 * flags.
 */
using System.Runtime.Serialization;

namespace BriteMex.Plugin.Oae.Common.Types
{
    [DataContract]
    public class DpGramMeasurementSetup : DpMeasurementSetup
    {
        private double lowerFrequency;
        private PointsPerOctave pointsPerOctave;
        private bool useAdvandedFrequencySelection;
        /// <summary>
        /// Starts as 48 zeros, but the setter accepts an array of any length, so readers cannot
        /// rely on NoOfAdvFrequencies entries after a replacement or after deserialization.
        /// </summary>
        private double[] advancedFrequencySelection = new double[NoOfAdvFrequencies];

        /// <summary>
        /// The field initializer above refers to this value, which is allowed because a const can
        /// be used before its declaration.
        /// </summary>
        public const int NoOfAdvFrequencies = 48;

        [DataMember]
        public double LowerFrequency
        {
            get { return lowerFrequency; }
            set { lowerFrequency = value; }
        }

        [DataMember]
        public double UpperFrequency { get; set; }

        [DataMember]
        public double L1 { get; set; }
                     
        [DataMember]
        public double L2 { get; set; }

        [DataMember]
        public PointsPerOctave PointsPerOctave
        {
            get { return pointsPerOctave; }
            set { pointsPerOctave = value; }
        }        

        [DataMember]
        public bool UseAdvandedFrequencySelection
        {
            get { return useAdvandedFrequencySelection; }
            set { useAdvandedFrequencySelection = value; }
        }

        [DataMember]
        public double[] AdvancedFrequencySelection
        {
            get { return advancedFrequencySelection; }
            set { advancedFrequencySelection = value; }
        }

        [DataMember]
        public int PercentPassedAllFrequencies { get; set; }

        [DataMember]
        public int PercentPassedEachOctave { get; set; }

        [DataMember]
        public bool StopWhenPassed { get; set; }

        [DataMember]
        public bool StopWhenNoChanceToPass { get; set; }

    }
}
