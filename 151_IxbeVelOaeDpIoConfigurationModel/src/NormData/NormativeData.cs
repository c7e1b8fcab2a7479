using System;
using System.Collections.Generic;
using System.Xml.Serialization;


namespace IxbeVel.Oae.DpIoConfigurationModel.Interface.NormData
{
  [Serializable]
  public class NormativeData : IDpIoNormativeData
  {
    /// <summary>
    /// The list is stored by reference and may be null or empty; nothing here checks it.
    /// </summary>
    public NormativeData(string name, List<NormArea> normAreas)
    {
      Name = name;
      NormAreas = normAreas;
    }

    public NormativeData() {}


    /// <summary>
    /// The name of the norm.
    /// </summary>
    /// <value>The name.</value>
    public string Name { get; set; }


    /// <summary>
    /// The norm areas
    /// </summary>
    /// <value>The norm areas.</value>
    public List<NormArea> NormAreas { get; set; }

    /// <summary>
    /// Excluded from XML so only the concrete NormAreas list is serialized.
    /// </summary>
    [XmlIgnore]
    IEnumerable<INormArea> IDpIoNormativeData.NormAreas => NormAreas;
  }
}
