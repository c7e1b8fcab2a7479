/*
 * Groups the measurements of one test with a free-text comment for each side, as a serializable
 * data contract.
 */
namespace IxbeVel.Audiometry.DliModel.Interface {
  using System.Runtime.Serialization;
  using System.Collections.Generic;

  [DataContract]
  public class DliTest {
    #region Properties
    [DataMember]
    public IEnumerable<DliMeasurement> Measurements { get; protected set; }
    [DataMember]
    public string CommentLeft { get; protected set; }
    [DataMember]
    public string CommentRight { get; protected set; }
    #endregion

    #region Construction & Destruction
    /// <summary>
    /// Arguments are stored unchecked; the measurements sequence is held by reference, so changes
    /// to a mutable source show through.
    /// </summary>
    public DliTest(IEnumerable<DliMeasurement> measurements, string commentLeft, string commentRight) {
      Measurements = measurements;
      CommentLeft = commentLeft;
      CommentRight = commentRight;
    }
    #endregion
  }
}
