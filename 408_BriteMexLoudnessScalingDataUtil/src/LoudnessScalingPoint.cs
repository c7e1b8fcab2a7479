/*
 * Stores one measured point as an integer intensity in tenths and an integer loudness, plus a flag
 * that leaves it out of curve fitting. The point also converts to and from a graph Point.
 */
using System;
using System.Windows;

namespace BriteMex.LoudnessScaling.DataUtil
{
    public class LoudnessScalingPoint : ICloneable
    {
        public LoudnessScalingPoint()
        {
            this.Intensity = -32767;
            this.Loudness = -32767;
        }

        public LoudnessScalingPoint(short intensity, short loudness, bool excluded = false)
        {
            this.Intensity = intensity;
            this.Loudness = loudness;
            this.Excluded = excluded;
        }

        public LoudnessScalingPoint(Point point)
        {
            // X is scaled to tenths and both values are truncated by the casts: Point(65.57, 30.9)
            // gives Intensity 655 and Loudness 30. Excluded keeps its default of false.
            this.Intensity = (short)(point.X * 10);
            this.Loudness = (short)point.Y;
        }

        public short Intensity { get; set; }
        public short Loudness { get; set; }
        public bool Excluded { get; set; }

        public Point ToPoint()
        {
            return new Point(0.1 * this.Intensity, this.Loudness);
        }

        public object Clone()
        {
            return this.MemberwiseClone();
        }

        public bool EqualityWithoutExcluded(LoudnessScalingPoint lsPoint)
        {
            return this.Loudness == lsPoint.Loudness && this.Intensity == lsPoint.Intensity;
        }

        public override bool Equals(object obj)
        {
            LoudnessScalingPoint lsPoint = obj as LoudnessScalingPoint;
            if (lsPoint == null)
            {
                return false;
            }

            // Two points that both carry the -32767 intensity set by the parameterless constructor
            // count as equal whatever their loudness or flag.
            if (this.Intensity == -32767 && lsPoint.Intensity == -32767)
            {
                return true;
            }

            return this.Loudness == lsPoint.Loudness
                && this.Intensity == lsPoint.Intensity
                && this.Excluded == lsPoint.Excluded;
        }

        public override int GetHashCode()
        {
            // Returns a constant for the -32767 intensity to match Equals. Other points hash as
            // Intensity*100+Loudness, so 655 and 30 give 65530.
            if (this.Intensity == -32767)
            {
                return -30000;
            }

            return this.Intensity * 100 + this.Loudness;
        }
    }
}
