/*
 * Describes one severity band: a headline, a lower and an upper bound on the same scale, and the
 * fill color.
 */
using System.Windows.Media;

namespace IxbeVel.Common.GlobalConfigurationModel.Interface
{
    public struct SeverityPoint
    {
        #region Properties
        public string Headline { get; set; }
        public double LowerBoundry { get; set; }
        public double UpperBoundry { get; set; }
        public Color Color { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Stores the bounds as given without checking that lower is below upper; this() zeroes the
        /// fields before they are set.
        /// </summary>
        public SeverityPoint(string headline, double lowerBoundry, double upperBoundry, Color color)
            : this()
        {
            Headline = headline;
            LowerBoundry = lowerBoundry;
            UpperBoundry = upperBoundry;
            Color = color;
        } 
        #endregion
    }
}
