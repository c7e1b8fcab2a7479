/*
 * Pairs one set of measurement conditions with the curve of points recorded under them, as a
 * data-contract type for serialization.
 */
namespace IxbeVel.Audiometry.DliModel.Interface {
  using System.Runtime.Serialization;
  using System.Collections.Generic;

  [DataContract]
  public class DliMeasurement {
    #region Properties
    [DataMember]
    public MeasurementConditions Condition { get; protected set; }
    [DataMember]
    public IEnumerable<DliPoint> Curve { get; protected set; }
    #endregion

    #region Construction & Destruction
    /// <summary>
    /// Neither argument is checked for null, and the curve is kept as the sequence passed in.
    /// </summary>
    public DliMeasurement(MeasurementConditions condition, IEnumerable<DliPoint> curve) {
      Condition = condition;
      Curve = curve;
    }
    #endregion
  }
}
