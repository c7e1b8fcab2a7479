/*
 * Holds the settings of a loudness scaling measurement, such as frequency shuffling, double
 * presentation, points per measurement, level interval and method.
 */
namespace BriteMex.Data.LoudnessScaling.LoudnessScaling_110_1
{
    public class LoudnessScalingMeasurementSetting:System.ICloneable
    {
        public bool ShuffleFrequencies { get; set; }

        public bool ApplyDoublePresentation { get; set; }

        public int MeasurementsPerPoint { get; set; }

        public int LevelInterval { get; set; }

        public bool HfPhone { get; set; }

        public LoudnessScalingMethod Method { get; set; }

        public int DoublePresentationTime { get; set; }

        public int UclOffet { get; set; }

        public object Clone()
        {
            // Copies every backing field as it stands, so the bool and int settings on the copy
            // are independent of the original.
            return MemberwiseClone();
        }
    }
}
