using System.Collections.Generic;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Interface to tone audiogram.
    /// </summary>
    public interface IToneAudiogram
    {
        /// <summary>
        /// Curve holds the points in list order; CurvePoints gives keyed access to the same points.
        /// </summary>
        IList<ITonePoint> Curve { get; }
        IDictionary<int, ITonePoint> CurvePoints { get; }
        IMeasCond MeasCond { get; }
    }
}
