using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.LoudnessScalingModel.Interface
{
    [DataContract]
    public class ScalingPoint
    {
        /// <summary>
        /// No range or null check is made; a percentage outside 0 to 100 passes through unchanged.
        /// </summary>
        public ScalingPoint(double level, double loudnessPercentage, bool excluded)
        {
            Level = level;
            LoudnessPercentage = loudnessPercentage;
            // Derived once here and stored with the point, so it stays half the percentage only
            // when built through this constructor, e.g. 70 % gives 35.
            Loudness50PointScale = loudnessPercentage/2;
            Excluded = excluded;
        }

        /// <summary>
        /// Level in decibels
        /// </summary>
        [DataMember]
        public double Level { get; private set; }

        /// <summary>
        /// Loudness in percentage (0-100)
        /// </summary>
        [DataMember]
        public double LoudnessPercentage { get; private set; }

        /// <summary>
        /// Loudness on a 50 point scale
        /// </summary>
        [DataMember]
        public double Loudness50PointScale { get; private set; }

        /// <summary>
        /// If a point has been excluded
        /// </summary>
        [DataMember] 
        public bool Excluded { get; private set; }
    }
}
