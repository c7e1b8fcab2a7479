/*
 * Describes the setting a measurement was taken under: the intensity unit, the ear tested and the
 * transducer used, serialized as a data contract.
 */
namespace IxbeVel.Audiometry.DliModel.Interface {
  using System.Runtime.Serialization;
  using IxbeVel.Audiometry.Interface;
  using static IxbeVel.Audiometry.Interface.Intensity;

  [DataContract]
  public class MeasurementConditions {
    #region Properties
    [DataMember]
    public IntensityUnit IntensityUnit { get; protected set; }
    [DataMember]
    public Ear TargetEar { get; protected set; }
    [DataMember]
    public Transducer Transducer { get; protected set; }
    #endregion

    #region Construction & Destruction
    /// <summary>
    /// No argument is validated here; each value is stored exactly as passed.
    /// </summary>
    public MeasurementConditions(IntensityUnit intensityUnit, Ear targetEar, Transducer transducer) {
      IntensityUnit = intensityUnit;
      TargetEar = targetEar;
      Transducer = transducer;
    }
    #endregion
  }
}
