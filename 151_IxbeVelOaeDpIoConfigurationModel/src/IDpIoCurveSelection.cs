using System;

using IxbeVel.Oae.Interface;

namespace IxbeVel.Oae.DpIoConfigurationModel.Interface
{
  /// <summary>
  /// Decides per ear, curve index and measurement time, so the same index can answer differently
  /// for different recordings.
  /// </summary>
  public interface IDpIoCurveSelection
  {
    /// <summary>
    /// Gets a value indicating whether to show a curve.
    /// Use this as the general decision for showing a curve.
    /// </summary>
    /// <returns><c>true</c> if show curve; otherwise, <c>false</c>.</returns>
    /// <param name="ear">Ear.</param>
    /// <param name="curveIx">Curve ix.</param>
    /// <param name="timeStamp">Time stamp.</param>
    bool ShowCurve(Ear ear, int curveIx, DateTime timeStamp);


    /// <summary>
    /// Checks if the curve is highlighted right now.
    /// </summary>
    /// <returns><c>true</c>, if curve is highlighted right now, <c>false</c> otherwise.</returns>
    /// <param name="ear">Ear.</param>
    /// <param name="curveIx">Curve ix.</param>
    /// <param name="timeStamp">Time stamp.</param>
    bool IsHighlightedCurve(Ear ear, int curveIx, DateTime timeStamp);
  }
}
