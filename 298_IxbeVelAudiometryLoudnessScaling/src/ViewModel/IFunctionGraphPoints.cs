using IxbeVel.Audiometry.LoudnessScalingModel.Interface;

namespace IxbeVel.Audiometry.LoudnessScalingPresentation.ViewModel
{
    /// <summary>
    /// An interface for contour graph points.
    /// </summary>
    public interface IFunctionGraphPoints
    {
        /// <summary>
        /// Gets the frequency of the run set.
        /// </summary>
        int Frequency { get; }

        /// <summary>
        /// Gets the floor point.
        /// </summary>
        ScalingPoint FloorPoint { get; }

        /// <summary>
        /// Gets the start point.
        /// </summary>
        ScalingPoint StartPoint { get; }

        /// <summary>
        /// Gets the Lower Bezier point.
        /// </summary>
        ScalingPoint LowerBezierPoint { get; }

        /// <summary>
        /// Gets the bezier control point.
        /// </summary>
        ScalingPoint BezierControlPoint { get; }

        /// <summary>
        /// Gets the upper bezier point.
        /// </summary>
        ScalingPoint UpperBezierPoint { get; }

        /// <summary>
        /// Gets end point.
        /// </summary>
        ScalingPoint EndPoint { get; }

        /// <summary>
        /// Gets the ceiling point.
        /// </summary>
        ScalingPoint CeilingPoint { get; }
    }
}
