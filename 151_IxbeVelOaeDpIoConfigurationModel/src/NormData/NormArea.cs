using System;
using System.Collections.Generic;
using System.Xml.Serialization;


namespace IxbeVel.Oae.DpIoConfigurationModel.Interface.NormData
{
  [Serializable]
  public class NormArea : INormArea
  {
    /// <summary>
    /// The list is kept by reference, not copied, so later changes to the caller's list show up
    /// here; a null list stays null.
    /// </summary>
    public NormArea(double frequency, List<LevelPoints> points)
    {
      Frequency = frequency;
      Points = points;
    }

    public NormArea() {}

    /// <summary>
    /// The DP frequency represented by this area
    /// </summary>
    /// <value>The frequency.</value>
    public double Frequency { get; set; }


    /// <summary>
    /// The level points defining this area
    /// </summary>
    /// <value>The points.</value>
    public List<LevelPoints> Points { get; set; }

    /// <summary>
    /// Hidden from XmlSerializer so the concrete Points list is written only once.
    /// </summary>
    [XmlIgnore]
    IEnumerable<ILevelPoint> INormArea.Points => Points;
  }
}
