namespace BriteMex.LoudnessScaling.DataUtil
{
    using System.Collections.Generic;
    using System.Windows;

    /// <summary>
    /// Loudness test data for a single norm_NN 
    /// </summary>
    public class FittedNormDataCurve
    {
        /// <summary>
        /// Line through the points below norm mean
        /// </summary>
        public FunctionGraphFit Lower { get; private set; }

        /// <summary>
        /// Bezier taking the line though the points above 35% and below 85% and the are from (0%,0) through (50%,50%) 
        /// </summary>
        public FunctionGraphFit Mean { get; private set; }

        /// <summary>
        /// Line through the points above norm mean
        /// </summary>
        public FunctionGraphFit Upper { get; private set; }

        /// <summary>
        /// Frequency of the testing
        /// </summary>
        public int Frequency { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="curve"></param>
        public FittedNormDataCurve(LoudnessScalingNormCurve curve)
        {
            // A null norm curve yields a curve with no fits; callers must handle null Lower, Mean
            // and Upper.
            if(curve == null)
            {
                Lower = null;
                Mean = null;
                Upper = null;
                // Frequency still needs a value without a curve, so a fixed 1000 is used.
                Frequency = 1000; // arbitrary
                return;
            }
            Frequency = curve.Frequency;
            Lower = CreateFit(curve.Lower);
            Mean = CreateFit(curve.Mean);
            Upper = CreateFit(curve.Upper);
        }

        /// <summary>
        /// Returns null instead of throwing when the points cannot be fitted, so one bad norm
        /// segment does not fail the whole curve.
        /// </summary>
        private FunctionGraphFit CreateFit(List<Point> points)
        {
            if(!FunctionGraphFit.ArePointsValid(points))
            {
                return null;
            }

            return new FunctionGraphFit(points);
        }
    }
}
