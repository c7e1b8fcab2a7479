namespace IxbeVel.Oae.DpIoConfigurationModel.Interface.NormData
{
  /// <summary>
  /// Read-only view; XML load uses the LevelPoints class.
  /// </summary>
  public interface ILevelPoint
  {
    /// <summary>
    /// Input level at ear 1
    /// </summary>
    /// <value>Input level.</value>
    double L1 { get; }


    /// <summary>
    /// Input level at ear 2
    /// </summary>
    /// <value>Input level.</value>
    double L2 { get; }


    /// <summary>
    /// Resulting distortion product level
    /// </summary>
    double DpLevel { get; }
  }
}
