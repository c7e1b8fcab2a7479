using System.Collections.Generic;

namespace IxbeVel.Oae.DpIoConfigurationModel.Interface.NormData
{
  /// <summary>
  /// One area per frequency; the points give its shape.
  /// </summary>
  public interface INormArea
  {
    /// <summary>
    /// The DP frequency represented by this area
    /// </summary>
    /// <value>The frequency.</value>
    double                  Frequency { get; }


    /// <summary>
    /// The level points defining this area
    /// </summary>
    /// <value>The points.</value>
    IEnumerable<ILevelPoint> Points    { get; }
  }
}
