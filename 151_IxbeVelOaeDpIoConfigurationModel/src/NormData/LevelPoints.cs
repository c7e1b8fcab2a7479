using System;
using System.Diagnostics.CodeAnalysis;


namespace IxbeVel.Oae.DpIoConfigurationModel.Interface.NormData
{
  /// <summary>
  /// The public parameterless constructor and settable properties let XmlSerializer rebuild points
  /// from stored norm data.
  /// </summary>
  [Serializable]
  [SuppressMessage("ReSharper", "InconsistentNaming")]
  public class LevelPoints : ILevelPoint
  {
    public LevelPoints() {}


    /// <summary>
    /// Values are stored as given, with no range or ordering check.
    /// </summary>
    public LevelPoints(double l1, double l2, double dpLevel)
    {
      L1 = l1;
      L2 = l2;
      DpLevel = dpLevel;
    }


    /// <summary>
    /// Input level at ear 1
    /// </summary>
    /// <value>Input level.</value>
    public double L1 { get; set; }


    /// <summary>
    /// Input level at ear 2
    /// </summary>
    /// <value>Input level.</value>
    public double L2 { get; set; }


    /// <summary>
    /// Resulting distortion product level
    /// </summary>
    public double DpLevel { get; set; }
  }
}
